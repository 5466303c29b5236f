/*
 * Exports a state machine guard to XMI as value attributes only, with no references, file streams
 * or nested elements. MarkDependencies decides whether it is nested: when the guard belongs to a
 * transition type, that owner is marked and the guard is filed under the owner's "Guards" role.
 * Otherwise nothing is marked and HasParent keeps its value. The identifier getters render Uuid,
 * Ouid and Cuid through XmlConvert, and the last revision id is read through the NHibernate
 * session.
 */
using System;
using System.Xml;

using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
  public class IStateMachineGuardExport: EntityExportBase<IStateMachineGuard, ExportContext>
  {
    public override void WriteXmiValueAttributes(IStateMachineGuard entity, System.Xml.XmlWriter writer, ExportContext context)
    {
      // ErrorDescription is optional and is skipped when the ExportProperty check fails or the
      // value is null. XmlConfiguration and FullTypeName below are written with no such check.
      if (this.ExportProperty("ErrorDescription", context) && entity.ErrorDescription != null)
      {
        writer.WriteAttributeString("ErrorDescription", entity.ErrorDescription);
      }

      writer.WriteAttributeString("XmlConfiguration", entity.XmlConfiguration);
      writer.WriteAttributeString("FullTypeName", entity.FullTypeName);
    }

    public override void WriteXmiReferenceAttributes(IStateMachineGuard entity, XmlWriter writer, ExportContext context)
    {
    }

    public override void WriteFileStreamReferences(IStateMachineGuard entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
    {
    }

    public override void WriteFileStreams(IStateMachineGuard entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
    {
    }

    public override void WriteXmiObjectElements(IStateMachineGuard entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
    {
    }

    /// <summary>
    /// A guard with a transition type is treated as nested: the parent transition type is marked and this guard is
    /// registered under its "Guards" role. That role name matches the one ITransitionTypeExport
    /// writes.
    /// </summary>
    public override void MarkDependencies(IStateMachineGuard entity, EntityIdentifier entityIdentifier, ExportContext context)
    {
      EntityIdentifier transitionTypeIdentifier = GetParentTransitionTypeIdentifier(entity, context);
      // A guard without a transition type returns early, leaving HasParent unchanged and marking
      // nothing.
      if (transitionTypeIdentifier == null)
      {
        return;
      }
      entityIdentifier.HasParent = true;
      context.GetExporterInstance(transitionTypeIdentifier.Type).MarkForExport(transitionTypeIdentifier, context);
      AddMarkedChildEntity(transitionTypeIdentifier, "Guards", entityIdentifier, context);
    }

    public override void MarkChildren(IStateMachineGuard entity, EntityIdentifier entityIdentifier, ExportContext context)
    {
    }

    public override string GetUuid(IStateMachineGuard entity, ExportContext context)
    {
      return XmlConvert.ToString(entity.Uuid);
    }

    public override string GetOuid(IStateMachineGuard entity, ExportContext context)
    {
      return XmlConvert.ToString(entity.Ouid);
    }

    /// <summary>
    /// Returns an identifier made of the owning transition type's runtime type and its
    /// EntityManager id, or null for a guard that has no transition type.
    /// </summary>
    private static EntityIdentifier GetParentTransitionTypeIdentifier(IStateMachineGuard entity, ExportContext context)
    {
      ITransitionType parent = entity.TransitionType;
      if (parent != null)
      {
        return new EntityIdentifier(parent.GetType(), EntityManager.GetIdentifier(parent, context));
      }
      return null;
    }

    public override string GetCuid(IStateMachineGuard entity, ExportContext context)
    {
      return XmlConvert.ToString(entity.Cuid);
    }

    /// <summary>
    /// Gives the point id of the latest revision, or -1 when GetLastRevision returns null.
    /// </summary>
    public override long GetLastRevisionId(IStateMachineGuard entity, ExportContext context)
    {
      IStateMachineGuardRevision lastRevision = entity.GetLastRevision(context.NHibernateSession);
      if (lastRevision != null)
      {
        return lastRevision.IStateMachineGuardRevisionPointId;
      }
      return -1;
    }
  }
}
