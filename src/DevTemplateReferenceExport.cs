/*
 * Exports a DevTemplateReference entity to XMI. Its only output is one reference attribute
 * pointing at its development template; it writes no value attributes, file streams or nested
 * object elements. During marking, MarkDependencies finds each non-null owning release, update or
 * patch, marks it for export and registers this entity as its child under "DevTemplateReferences".
 * It also marks the referenced development template for export. The identity strings come from the
 * entity's Uuid, Ouid and Cuid, converted with XmlConvert.
 */
using System;
using System.Xml;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;


namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
	public class DevTemplateReferenceExport : EntityExportBase<DevTemplateReference, ExportContext>
	{

		public override void WriteXmiValueAttributes(DevTemplateReference entity, XmlWriter writer, ExportContext context)
		{
		}

		public override void WriteXmiReferenceAttributes(DevTemplateReference entity, XmlWriter writer, ExportContext context)
		{
			// The attribute value is the template's XMI id, obtained from the development template
			// exporter held by the shared export context.
			writer.WriteAttributeString("DevTemplate", context.DevelopmentTemplateExportInstance.GetXmiId(entity.DevTemplate, context));
		}

		public override void WriteFileStreamReferences(DevTemplateReference entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
		{
		}

		public override void WriteFileStreams(DevTemplateReference entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
		{
		}

		public override void WriteXmiObjectElements(DevTemplateReference entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
		{
		}

		public override void MarkDependencies(DevTemplateReference entity, EntityIdentifier entityIdentifier, ExportContext context)
		{
			// The parent is marked before this entity is added to it as a child, so the parent's
			// own export is set up when the child is attached.
			EntityIdentifier parent = GetParentReleaseIdentifier(entity, context);
			if (parent != null)
			{
				entityIdentifier.HasParent = true;
				context.GetExporterInstance(parent.Type).MarkForExport(parent, context);
				AddMarkedChildEntity(parent, "DevTemplateReferences", entityIdentifier, context);
			}
			// Release, update and patch are checked independently. An entity with several of them
			// set is attached to each one, and HasParent ends up true if any of them exists.
			EntityIdentifier updateParent = GetParentUpdateIdentifier(entity, context);
			if (updateParent != null)
			{
				entityIdentifier.HasParent = true;
				context.GetExporterInstance(updateParent.Type).MarkForExport(updateParent, context);
				AddMarkedChildEntity(updateParent, "DevTemplateReferences", entityIdentifier, context);
			}
			EntityIdentifier patchParent = GetParentPatchIdentifier(entity, context);
			if (patchParent != null)
			{
				entityIdentifier.HasParent = true;
				context.GetExporterInstance(patchParent.Type).MarkForExport(patchParent, context);
				AddMarkedChildEntity(patchParent, "DevTemplateReferences", entityIdentifier, context);
			}
			// The template is only marked for export, not treated as a parent, so HasParent is not
			// changed here.
			EntityIdentifier associatedDevTemplateIdentifier = GetAssociatedDevTemplateIdentifier(entity, context);
			if (associatedDevTemplateIdentifier != null)
			{
				context.GetExporterInstance(associatedDevTemplateIdentifier.Type).MarkForExport(associatedDevTemplateIdentifier, context);
			}

		}

		public override void MarkChildren(DevTemplateReference entity, EntityIdentifier entityIdentifier, ExportContext context)
		{
		}

		public override string GetUuid(DevTemplateReference entity, ExportContext context)
		{
			// XmlConvert gives the XML-schema text form of the value.
			return XmlConvert.ToString(entity.Uuid);
		}

		public override string GetOuid(DevTemplateReference entity, ExportContext context)
		{
			return XmlConvert.ToString(entity.Ouid);
		}

		public override string GetCuid(DevTemplateReference entity, ExportContext context)
		{
			return XmlConvert.ToString(entity.Cuid);
		}

		private static EntityIdentifier GetParentReleaseIdentifier(DevTemplateReference entity, ExportContext context)
		{
			Release parent = entity.Release;
			if (parent != null)
			{
				// The identifier uses the parent's runtime type, so GetExporterInstance selects
				// the exporter registered for that concrete type.
				return new EntityIdentifier(parent.GetType(), EntityManager.GetIdentifier(parent, context));
			}

			return null;
		}

		private static EntityIdentifier GetParentUpdateIdentifier(DevTemplateReference entity, ExportContext context)
		{
			Update parent = entity.Update;
			if (parent != null)
			{
				return new EntityIdentifier(parent.GetType(), EntityManager.GetIdentifier(parent, context));
			}

			return null;
		}

		private static EntityIdentifier GetParentPatchIdentifier(DevTemplateReference entity, ExportContext context)
		{
			Patch parent = entity.Patch;
			if (parent != null)
			{
				return new EntityIdentifier(parent.GetType(), EntityManager.GetIdentifier(parent, context));
			}

			return null;
		}

		private EntityIdentifier GetAssociatedDevTemplateIdentifier(DevTemplateReference entity, ExportContext context)
		{
			DevelopmentTemplate AssociatedDevelopmentTemplate = entity.DevTemplate;
			// Returns null when the reference has no template, and MarkDependencies then skips
			// marking it.
			return AssociatedDevelopmentTemplate == null ? null : new EntityIdentifier(AssociatedDevelopmentTemplate.GetType(), EntityManager.GetIdentifier(AssociatedDevelopmentTemplate, context));

		}
	}

}
