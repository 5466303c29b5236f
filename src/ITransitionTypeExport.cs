////---------------------- original file name=ITransitionTypeExport.cs ---------------------------------//
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Xml;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
  /// <summary>
  /// Exports a transition type. Each step first delegates to the context's IDependsRelationship
  /// exporter and then adds this type's own data. MarkChildren fills three child roles, Actions,
  /// Guards and ProjectGroupAvailabilities, and WriteXmiObjectElements later reads them back by the
  /// same role strings, so the strings in the two methods must stay identical.
  /// </summary>
  public class ITransitionTypeExport:EntityExportBase<ITransitionType, ExportContext>
  {
    public override void WriteXmiValueAttributes(ITransitionType entity, XmlWriter writer, ExportContext context)
    {
      // The shared IDependsRelationship attributes are written first, so they come before this
      // type's own attributes on the element.
      context.IDependsRelationshipExportInstance.WriteXmiValueAttributes(entity, writer, context);
      writer.WriteAttributeString("IsHidden", XmlConvert.ToString(entity.IsHidden));
      // Optional text attributes (ErrorDescription, ContextMenuGroupName, Localizations) need both
      // a passing ExportProperty check and a non-null value. IsHidden, IsInternal,
      // IsTopLevelCommandInContextMenu and Weight are written on every call.
      if (this.ExportProperty("ErrorDescription", context) && entity.ErrorDescription != null)
      {
        writer.WriteAttributeString("ErrorDescription", entity.ErrorDescription);
      }
      writer.WriteAttributeString("IsInternal", XmlConvert.ToString(entity.IsInternal));
      writer.WriteAttributeString("IsTopLevelCommandInContextMenu", XmlConvert.ToString(entity.IsTopLevelCommandInContextMenu));
      if (this.ExportProperty("ContextMenuGroupName", context) && entity.ContextMenuGroupName != null)
      {
        writer.WriteAttributeString("ContextMenuGroupName", entity.ContextMenuGroupName);
      }

      if (this.ExportProperty("ContextMenuCommandIcon", context) && entity.ContextMenuCommandIcon != null)
      {
        // The icon bytes are written as Base64 text because an XML attribute holds text, not raw
        // bytes.
        writer.WriteAttributeString("ContextMenuCommandIcon", Convert.ToBase64String(entity.ContextMenuCommandIcon));
      }

      if (this.ExportProperty("Localizations", context) && entity.Localizations != null)
      {
        writer.WriteAttributeString("Localizations", entity.Localizations);
      }
      writer.WriteAttributeString("Weight", XmlConvert.ToString(entity.Weight));
    }

    public override void WriteXmiReferenceAttributes(ITransitionType entity, XmlWriter writer, ExportContext context)
    {
      context.IDependsRelationshipExportInstance.WriteXmiReferenceAttributes(entity, writer, context);
      // The event type is written as a reference to its XMI id rather than nested. It is emitted
      // only when ExportReferenceEntity allows the EventType reference and a value is set, the
      // same test GetAssociatedEventTypeIdentifier applies when marking.
      if (this.ExportReferenceEntity(entity, "EventType", context) && entity.EventType != null)
      {
        writer.WriteAttributeString("EventType", context.IEventTypeExportInstance.GetXmiId(entity.EventType, context));
      }
    }

    public override void WriteFileStreamReferences(ITransitionType entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
    {
      context.IDependsRelationshipExportInstance.WriteFileStreamReferences(entity, entityIdentifier, writer, context);
    }

    public override void WriteFileStreams(ITransitionType entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
    {
      context.IDependsRelationshipExportInstance.WriteFileStreams(entity, entityIdentifier, writer, context);
    }

    public override void WriteXmiObjectElements(ITransitionType entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
    {
      context.IDependsRelationshipExportInstance.WriteXmiObjectElements(entity, entityIdentifier, writer, context);
      // Children are written role by role: Actions, then Guards, then ProjectGroupAvailabilities.
      // Each one goes through the exporter chosen for the child's runtime type, and only
      // identifiers registered under that role are written.
      foreach (EntityIdentifier childEntityIdentifier in GetMarkedChildrenIdentifiers(entityIdentifier, "Actions", context))
      {
        context.GetExporterInstance(childEntityIdentifier.Type).Write(childEntityIdentifier, "Actions", writer, context);
      }
      foreach (EntityIdentifier childEntityIdentifier in GetMarkedChildrenIdentifiers(entityIdentifier, "Guards", context))
      {
        context.GetExporterInstance(childEntityIdentifier.Type).Write(childEntityIdentifier, "Guards", writer, context);
      }
      foreach (EntityIdentifier childEntityIdentifier in GetMarkedChildrenIdentifiers(entityIdentifier, "ProjectGroupAvailabilities", context))
      {
        context.GetExporterInstance(childEntityIdentifier.Type).Write(childEntityIdentifier, "ProjectGroupAvailabilities", writer, context);
      }
    }

    public override void MarkDependencies(ITransitionType entity, EntityIdentifier entityIdentifier, ExportContext context)
    {
      // The event type is marked with plain MarkForExport, not with its children. This makes the
      // entity whose XMI id WriteXmiReferenceAttributes writes itself part of the export, without
      // filing it as a child of this transition type.
      context.IDependsRelationshipExportInstance.MarkDependencies(entity, entityIdentifier, context);
      EntityIdentifier eventTypeIdentifier = GetAssociatedEventTypeIdentifier(entity, context);
      if (eventTypeIdentifier != null)
      {
        context.GetExporterInstance(eventTypeIdentifier.Type).MarkForExport(eventTypeIdentifier, context);
      }
    }

    public override void MarkChildren(ITransitionType entity, EntityIdentifier entityIdentifier, ExportContext context)
    {
      context.IDependsRelationshipExportInstance.MarkChildren(entity, entityIdentifier, context);
      // Each child is marked together with its own children and then registered under its role on
      // this transition type. Children rejected by ExportChildEntities or IgnoreChildByExport are
      // neither marked nor written.
      foreach (EntityIdentifier childIdentifier in GetChildActionsIdentifiers(entity, context))
      {
        context.GetExporterInstance(childIdentifier.Type).MarkForExportWithChildren(childIdentifier, context);
        AddMarkedChildEntity(entityIdentifier, "Actions", childIdentifier, context);
      }
      foreach (EntityIdentifier childIdentifier in GetChildGuardsIdentifiers(entity, context))
      {
        context.GetExporterInstance(childIdentifier.Type).MarkForExportWithChildren(childIdentifier, context);
        AddMarkedChildEntity(entityIdentifier, "Guards", childIdentifier, context);
      }
      foreach (EntityIdentifier childIdentifier in GetChildProjectGroupAvailabilitiesIdentifiers(entity, context))
      {
        context.GetExporterInstance(childIdentifier.Type).MarkForExportWithChildren(childIdentifier, context);
        AddMarkedChildEntity(entityIdentifier, "ProjectGroupAvailabilities", childIdentifier, context);
      }
    }

    /// <summary>
    /// Uuid, Ouid and Cuid all come from the IDependsRelationship exporter rather than from this
    /// type's own properties.
    /// </summary>
    public override string GetUuid(ITransitionType entity, ExportContext context)
    {
      return context.IDependsRelationshipExportInstance.GetUuid(entity, context);
    }

    public override string GetOuid(ITransitionType entity, ExportContext context)
    {
      return context.IDependsRelationshipExportInstance.GetOuid(entity, context);
    }

    /// <summary>
    /// Returns an empty sequence when ExportChildEntities rejects the Actions role. Otherwise it
    /// collects an identifier, built from the runtime type and EntityManager id, for every action
    /// that is not ignored.
    /// </summary>
    IEnumerable<EntityIdentifier> GetChildActionsIdentifiers(ITransitionType entity, ExportContext context)
    {
      if (!ExportChildEntities(entity, "Actions", context))
      {
        return Enumerable.Empty<EntityIdentifier>();
      }

      // This filter admits every action, so the IgnoreChildByExport check below is the only
      // per-child exclusion.
      Func<IStateMachineAction, bool> hasToBeExported = childEntityInstance => true;

      Collection<EntityIdentifier> childIdentifiers = new Collection<EntityIdentifier>();
      foreach (IStateMachineAction childEntityInstance in entity.Actions.Where(hasToBeExported))
      {
        // The ignore key joins type and property names, giving "ITransitionType.Actions", and is
        // checked together with the child's Id.
        if (context.IgnoreChildByExport(nameof(ITransitionType) + "." + nameof(ITransitionType.Actions),childEntityInstance.Id))
        {
          continue;
        }

        EntityIdentifier childEntityIdentifier = new EntityIdentifier(childEntityInstance.GetType(),
          // ReSharper disable once RedundantCast
          // resharper is wrong. Don't take out the cast
          (object) EntityManager.GetIdentifier(childEntityInstance, context));
        childIdentifiers.Add(childEntityIdentifier);
      }
      return childIdentifiers;
    }

    /// <summary>
    /// Same procedure as the actions lookup, for the Guards role and the key
    /// "ITransitionType.Guards".
    /// </summary>
    IEnumerable<EntityIdentifier> GetChildGuardsIdentifiers(ITransitionType entity, ExportContext context)
    {
      if (!ExportChildEntities(entity, "Guards", context))
      {
        return Enumerable.Empty<EntityIdentifier>();
      }

      Func<IStateMachineGuard, bool> hasToBeExported = childEntityInstance => true;

      Collection<EntityIdentifier> childIdentifiers = new Collection<EntityIdentifier>();
      foreach (IStateMachineGuard childEntityInstance in entity.Guards.Where(hasToBeExported))
      {
        if (context.IgnoreChildByExport(nameof(ITransitionType) + "." + nameof(ITransitionType.Guards),childEntityInstance.Id))
        {
          continue;
        }

        EntityIdentifier childEntityIdentifier = new EntityIdentifier(childEntityInstance.GetType(),
          // ReSharper disable once RedundantCast
          // resharper is wrong. Don't take out the cast
          (object) EntityManager.GetIdentifier(childEntityInstance, context));
        childIdentifiers.Add(childEntityIdentifier);
      }
      return childIdentifiers;
    }

    public override string GetCuid(ITransitionType entity, ExportContext context)
    {
      return context.IDependsRelationshipExportInstance.GetCuid(entity, context);
    }

    /// <summary>
    /// Returns the point id of the latest revision, or -1 when there is none.
    /// </summary>
    public override long GetLastRevisionId(ITransitionType entity, ExportContext context)
    {
      ITransitionTypeRevision lastRevision = entity.GetLastRevision(context.NHibernateSession);
      if (lastRevision != null)
      {
        return lastRevision.ITransitionTypeRevisionPointId;
      }
      return -1;
    }

    /// <summary>
    /// Returns null both when the EventType reference is not exported and when it is unset, so
    /// MarkDependencies then marks nothing for it.
    /// </summary>
    EntityIdentifier GetAssociatedEventTypeIdentifier(ITransitionType entity, ExportContext context)
    {
      if (!ExportReferenceEntity(entity, "EventType", context))
      {
        return null;
      }
      IEventType entityInstance = entity.EventType;
      if (entityInstance == null)
      {
        return null;
      }
      EntityIdentifier entityIdentifier = new EntityIdentifier(entityInstance.GetType(), EntityManager.GetIdentifier(entityInstance, context));
      return entityIdentifier;
    }

    /// <summary>
    /// Same procedure again for project group availabilities, with the ignore key
    /// "ITransitionType.ProjectGroupAvailabilities".
    /// </summary>
    IEnumerable<EntityIdentifier> GetChildProjectGroupAvailabilitiesIdentifiers(ITransitionType entity, ExportContext context)
    {
      if (!ExportChildEntities(entity, "ProjectGroupAvailabilities", context))
      {
        return Enumerable.Empty<EntityIdentifier>();
      }

      Func<ProjectGroupTransitionTypeAvailibility, bool> hasToBeExported = childEntityInstance => true ;

      Collection<EntityIdentifier> childIdentifiers = new Collection<EntityIdentifier>();
      foreach (ProjectGroupTransitionTypeAvailibility childEntityInstance in entity.ProjectGroupAvailabilities.Where(hasToBeExported))
      {
        if (context.IgnoreChildByExport(nameof(ITransitionType) + "." + nameof(ITransitionType.ProjectGroupAvailabilities),childEntityInstance.Id))
        {
          continue;
        }

        EntityIdentifier childEntityIdentifier = new EntityIdentifier(childEntityInstance.GetType(),
          // ReSharper disable once RedundantCast
          // resharper is wrong. Don't take out the cast
          (object) EntityManager.GetIdentifier(childEntityInstance, context));
        childIdentifiers.Add(childEntityIdentifier);
      }
      return childIdentifiers;
    }
  }
}
