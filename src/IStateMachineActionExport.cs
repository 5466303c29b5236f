/*
 * Writes a state machine action into XMI: its value fields become attributes, and its three
 * optional references (extension, document template for stereotype, AI assistant) become
 * attributes holding the XMI ids of the referenced entities. MarkDependencies runs separately: it
 * marks the owning transition or state for export, registers the action in that parent's "Actions"
 * collection, and marks each referenced entity for export. Reference attributes and marking both
 * go through ExportReferenceEntity, so a reference it declines is neither written nor pulled into
 * the export. The file-stream, object-element and child hooks write nothing, and the three
 * identifiers are formatted with XmlConvert.
 */
namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
  using System.Xml;
  using Ixtevo.Objectif.Components.EntityComponent.Entities;
  using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
  using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;

  /// <summary>
  /// Export class for the entity <see cref="IStateMachineAction"/>.
  /// </summary>
  public class IStateMachineActionExport : EntityExportBase<IStateMachineAction, ExportContext>
  {
    /// <inheritdoc />
    public override void WriteXmiValueAttributes(IStateMachineAction entity, XmlWriter writer, ExportContext context)
    {
      // The enum is rendered through the context's converter, while Position goes through
      // XmlConvert so the number is written culture-invariant.
      writer.WriteAttributeString("InvokeType", context.XmlEnumConvert.ToString(entity.InvokeType));
      writer.WriteAttributeString("Position", XmlConvert.ToString(entity.Position));
      // XmlConfiguration is stored as one attribute value, so any markup inside it is escaped by
      // the writer rather than nested as elements.
      writer.WriteAttributeString("XmlConfiguration", entity.XmlConfiguration);
      writer.WriteAttributeString("FullTypeName", entity.FullTypeName);
    }

    /// <inheritdoc />
    public override void WriteXmiReferenceAttributes(IStateMachineAction entity, XmlWriter writer, ExportContext context)
    {
      // ExportReferenceEntity is checked first and short-circuits; a null reference writes no
      // attribute at all, so an absent attribute means either no reference or a reference excluded
      // from this export.
      if (ExportReferenceEntity(entity, "Extension", context) && entity.Extension != null)
      {
        // The referenced entity's id comes from the exporter instance for its type that the
        // context holds, so it matches the id that exporter writes for the entity itself.
        writer.WriteAttributeString("Extension", context.ExtensionExportInstance.GetXmiId(entity.Extension, context));
      }

      if (ExportReferenceEntity(entity, "AvailableDocumentTemplateForStereotype", context) && entity.AvailableDocumentTemplateForStereotype != null)
      {
        writer.WriteAttributeString("AvailableDocumentTemplateForStereotype", context.AvailableDocumentTemplateForStereotypeExportInstance.GetXmiId(entity.AvailableDocumentTemplateForStereotype, context));
      }

      if (ExportReferenceEntity(entity, "ConfigurableAiAssistant", context) && entity.ConfigurableAiAssistant != null)
      {
        writer.WriteAttributeString("ConfigurableAiAssistant", context.ConfigurableAiAssistantExportInstance.GetXmiId(entity.ConfigurableAiAssistant, context));
      }
    }

    /// <inheritdoc />
    public override void WriteFileStreamReferences(IStateMachineAction entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
    {
    }

    /// <inheritdoc />
    public override void WriteFileStreams(IStateMachineAction entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
    {
    }

    /// <inheritdoc />
    public override void WriteXmiObjectElements(IStateMachineAction entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
    {
    }

    /// <inheritdoc />
    public override void MarkDependencies(IStateMachineAction entity, EntityIdentifier entityIdentifier, ExportContext context)
    {
      // Transition and state parents are checked independently; if both were set, the action would
      // be marked and registered under each of them.
      var parentParent_Transition = GetParentParentAsTransitionIdentifier(entity, context);
      if (parentParent_Transition != null)
      {
        // The identifier is flagged as owned before the parent is marked and this child is added
        // to the parent.
        entityIdentifier.HasParent = true;
        // The exporter is looked up by the parent's runtime type, taken from parent.GetType() in
        // the helper.
        context.GetExporterInstance(parentParent_Transition.Type).MarkForExport(parentParent_Transition, context);
        // Registers this action under the parent's "Actions" collection so the parent's export can
        // find it among its marked children.
        AddMarkedChildEntity(parentParent_Transition, "Actions", entityIdentifier, context);
      }

      var parentParent_State = GetParentParentAsStateIdentifier(entity, context);
      if (parentParent_State != null)
      {
        entityIdentifier.HasParent = true;
        context.GetExporterInstance(parentParent_State.Type).MarkForExport(parentParent_State, context);
        AddMarkedChildEntity(parentParent_State, "Actions", entityIdentifier, context);
      }

      // These helpers return null when ExportReferenceEntity declines the reference, so marking
      // follows the same filter as WriteXmiReferenceAttributes.
      var associatedExtension = this.GetAssociatedExtensionIdentifier(entity, context);
      if (associatedExtension != null)
      {
        context.GetExporterInstance(associatedExtension.Type).MarkForExport(associatedExtension, context);
      }

      var associatedAvailableDocumentTemplateForStereotype = this.GetAssociatedAvailableDocumentTemplateForStereotypeIdentifier(entity, context);
      if (associatedAvailableDocumentTemplateForStereotype != null)
      {
        context.GetExporterInstance(associatedAvailableDocumentTemplateForStereotype.Type).MarkForExport(associatedAvailableDocumentTemplateForStereotype, context);
      }

      var associatedConfigurableAiAssistant = this.GetAssociatedConfigurableAiAssistantIdentifier(entity, context);
      if (associatedConfigurableAiAssistant != null)
      {
        context.GetExporterInstance(associatedConfigurableAiAssistant.Type).MarkForExport(associatedConfigurableAiAssistant, context);
      }
    }

    /// <inheritdoc />
    public override void MarkChildren(IStateMachineAction entity, EntityIdentifier entityIdentifier, ExportContext context)
    {
    }

    /// <inheritdoc />
    public override string GetUuid(IStateMachineAction entity, ExportContext context)
    {
      // XmlConvert gives the same culture-invariant text for Uuid, Ouid and Cuid.
      return XmlConvert.ToString(entity.Uuid);
    }

    /// <inheritdoc />
    public override string GetOuid(IStateMachineAction entity, ExportContext context)
    {
      return XmlConvert.ToString(entity.Ouid);
    }

    /// <inheritdoc />
    public override string GetCuid(IStateMachineAction entity, ExportContext context)
    {
      return XmlConvert.ToString(entity.Cuid);
    }

    /// <summary>
    /// Returns null when the action has no transition parent, which MarkDependencies treats as "no
    /// transition to mark".
    /// </summary>
    private static EntityIdentifier GetParentParentAsTransitionIdentifier(IStateMachineAction entity, ExportContext context)
    {
      ITransitionType parent = entity.ParentAsTransition;
      if (parent != null)
      {
        // The identifier pairs the parent's runtime type with the key EntityManager assigns it in
        // this context.
        return new EntityIdentifier(parent.GetType(), EntityManager.GetIdentifier(parent, context));
      }

      return null;
    }

    /// <inheritdoc />
    public override long GetLastRevisionId(IStateMachineAction entity, ExportContext context)
    {
      // The revision is looked up through the context's NHibernate session; with no revision
      // stored the method returns -1, e.g. a newly created action with no revisions exports -1.
      IStateMachineActionRevision lastRevision = entity.GetLastRevision(context.NHibernateSession);
      if (lastRevision != null)
      {
        return lastRevision.IStateMachineActionRevisionPointId;
      }

      return -1;
    }

    /// <summary>
    /// Same pattern as the transition case, for an action owned by a state; returns null when there
    /// is no state parent.
    /// </summary>
    private static EntityIdentifier GetParentParentAsStateIdentifier(IStateMachineAction entity, ExportContext context)
    {
      IState parent = entity.ParentAsState;
      if (parent != null)
      {
        return new EntityIdentifier(parent.GetType(), EntityManager.GetIdentifier(parent, context));
      }

      return null;
    }

    /// <summary>
    /// Returns null either when the reference is excluded from this export or when the action has
    /// no extension; callers cannot tell the two cases apart.
    /// </summary>
    private EntityIdentifier GetAssociatedExtensionIdentifier(IStateMachineAction entity, ExportContext context)
    {
      if (!ExportReferenceEntity(entity, "Extension", context))
      {
        return null;
      }

      Extension associatedObject = entity.Extension;
      if (associatedObject != null)
      {
        return new EntityIdentifier(associatedObject.GetType(), EntityManager.GetIdentifier(associatedObject, context));
      }

      return null;
    }

    /// <summary>
    /// Same rule as the extension helper: null when excluded by ExportReferenceEntity or when no
    /// template is set.
    /// </summary>
    private EntityIdentifier GetAssociatedAvailableDocumentTemplateForStereotypeIdentifier(IStateMachineAction entity, ExportContext context)
    {
      if (!ExportReferenceEntity(entity, "AvailableDocumentTemplateForStereotype", context))
      {
        return null;
      }

      AvailableDocumentTemplateForStereotype associatedObject = entity.AvailableDocumentTemplateForStereotype;
      if (associatedObject != null)
      {
        return new EntityIdentifier(associatedObject.GetType(), EntityManager.GetIdentifier(associatedObject, context));
      }

      return null;
    }

    /// <summary>
    /// Same rule again for the AI assistant reference: excluded or unset both yield null, so
    /// nothing is marked.
    /// </summary>
    private EntityIdentifier GetAssociatedConfigurableAiAssistantIdentifier(IStateMachineAction entity, ExportContext context)
    {
      if (!ExportReferenceEntity(entity, "ConfigurableAiAssistant", context))
      {
        return null;
      }

      ConfigurableAiAssistant associatedObject = entity.ConfigurableAiAssistant;
      if (associatedObject != null)
      {
        return new EntityIdentifier(associatedObject.GetType(), EntityManager.GetIdentifier(associatedObject, context));
      }

      return null;
    }
  }
}
