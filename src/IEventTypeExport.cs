/*
 * Exports an event type entity to XMI. It writes a single value attribute, Name, and no reference
 * attributes, file streams or nested elements, and it marks no children of its own. During marking
 * it looks for up to two owners, the state machine and the stereotype. It marks each owner it
 * finds for export and registers the event as a marked child under that owner's "Events" or
 * "StaticEvents" role. The identifier getters render Uuid, Ouid and Cuid through XmlConvert.
 */
using System;
using System.Xml;

using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
  public class IEventTypeExport: EntityExportBase<IEventType, ExportContext>
  {
    public override void WriteXmiValueAttributes(IEventType entity, System.Xml.XmlWriter writer, ExportContext context)
    {
      writer.WriteAttributeString("Name", entity.Name);
    }

    /// <summary>
    /// Reports the entity as built in exactly when it has a stereotype; the same StereoType
    /// property selects the "StaticEvents" owner in MarkDependencies.
    /// </summary>
    public override bool IsBuildIn(IEventType entity, ExportContext context)
    {
      return entity.StereoType != null;
    }

    public override void WriteXmiReferenceAttributes(IEventType entity, XmlWriter writer, ExportContext context)
    {
    }

    public override void WriteFileStreamReferences(IEventType entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
    {
    }

    public override void WriteFileStreams(IEventType entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
    {
    }

    public override void WriteXmiObjectElements(IEventType entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
    {
    }

    /// <summary>
    /// The two blocks run independently. An event with both a state machine and a stereotype sets
    /// HasParent, marks both owners and is registered under both roles. With neither owner,
    /// HasParent is left untouched and nothing is marked.
    /// </summary>
    public override void MarkDependencies(IEventType entity, EntityIdentifier entityIdentifier, ExportContext context)
    {
      {
        EntityIdentifier eventIdentifier = GetParentStateMachineIdentifier(entity, context);

        if (eventIdentifier != null)
        {
          // HasParent is set on the identifier passed in before the owner is marked, so later
          // steps see that this event has an owner.
          entityIdentifier.HasParent = true;
          context.GetExporterInstance(eventIdentifier.Type).MarkForExport(eventIdentifier, context);
          AddMarkedChildEntity(eventIdentifier, "Events", entityIdentifier, context);
        }
      }
      {
        EntityIdentifier eventIdentifier = GetParentStereoTypeIdentifier(entity, context);
        if (eventIdentifier != null)
        {
          entityIdentifier.HasParent = true;
          context.GetExporterInstance(eventIdentifier.Type).MarkForExport(eventIdentifier, context);
          AddMarkedChildEntity(eventIdentifier, "StaticEvents", entityIdentifier, context);
        }
      }
    }

    public override void MarkChildren(IEventType entity, EntityIdentifier entityIdentifier, ExportContext context)
    {
    }

    public override string GetUuid(IEventType entity, ExportContext context)
    {
      return XmlConvert.ToString(entity.Uuid);
    }

    public override string GetOuid(IEventType entity, ExportContext context)
    {
      return XmlConvert.ToString(entity.Ouid);
    }

    public override string GetCuid(IEventType entity, ExportContext context)
    {
      return XmlConvert.ToString(entity.Cuid);
    }

    /// <summary>
    /// Returns the point id of the latest revision read through the context's NHibernate session,
    /// or -1 when GetLastRevision returns null.
    /// </summary>
    public override long GetLastRevisionId(IEventType entity, ExportContext context)
    {
      IEventTypeRevision lastRevision = entity.GetLastRevision(context.NHibernateSession);
      if (lastRevision != null)
      {
        return lastRevision.IEventTypeRevisionPointId;
      }
      return -1;
    }

    /// <summary>
    /// Builds an identifier from the parent's runtime type and the id EntityManager gives it in
    /// this context. It returns null when the event has no state machine, which makes
    /// MarkDependencies skip that branch.
    /// </summary>
    private static EntityIdentifier GetParentStateMachineIdentifier(IEventType entity, ExportContext context)
    {
      IStateMachine parent = entity.StateMachine;
      if(parent != null)
      {
        return new EntityIdentifier(parent.GetType(), EntityManager.GetIdentifier(parent, context));
      }
      return null;
    }

    /// <summary>
    /// Same shape as the state machine lookup, applied to the stereotype owner.
    /// </summary>
    private static EntityIdentifier GetParentStereoTypeIdentifier(IEventType entity, ExportContext context)
    {
      IStereoType parent = entity.StereoType;
      if (parent != null)
      {
        return new EntityIdentifier(parent.GetType(), EntityManager.GetIdentifier(parent, context));
      }
      return null;
    }
  }
}
