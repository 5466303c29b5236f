/*
 * Exports a ComponentReference, which has no value attributes, file streams or owned children of
 * its own and writes only a reference to its component package. Most of the work is dependency
 * marking: each of four optional parents (development template, release, update, patch) that is
 * set is marked for export and gets this reference registered as a child under
 * "ComponentReferences", and the component package is marked as well. Uuid, Ouid and Cuid come
 * straight from the entity, converted with XmlConvert.
 */
using System.Xml;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using NHibernate;

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
	public class ComponentReferenceExport : EntityExportBase<ComponentReference, ExportContext>
	{

		#region Overrides of EntityExportBase<ComponentReference,ExportContext>

		public override void WriteXmiValueAttributes(ComponentReference entity, XmlWriter writer, ExportContext context)
		{
            //Nothing to write as no value attribute.
		}

		public override void WriteXmiReferenceAttributes(ComponentReference entity, XmlWriter writer, ExportContext context)
		{
			// The package is written by its XMI id from the package exporter, not inlined, so the
			// package itself also has to be exported; MarkDependencies marks it for that.
			writer.WriteAttributeString("ComponentPackage", context.IPackageExportInstance.GetXmiId(entity.ComponentPackage, context));
		}

		public override void WriteFileStreamReferences(ComponentReference entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
		{
            //Nothing to write
		}

		public override void WriteFileStreams(ComponentReference entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
		{
            //Nothing to write
		}

		public override void WriteXmiObjectElements(ComponentReference entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
		{
			//Nothing to write
		}

		public override void MarkDependencies(ComponentReference entity, EntityIdentifier entityIdentifier, ExportContext context)
		{

			// The four parent checks are independent, not exclusive: a reference with both a
			// Release and a Patch set is marked under both parents, and HasParent becomes true if
			// any one of them is present. If none is set, HasParent is left as it was.
			EntityIdentifier parentDevelopmentTemplateIdentifier = GetParentDevelopmentTemplateIdentifier(entity, context);
			if (parentDevelopmentTemplateIdentifier != null)
			{
				entityIdentifier.HasParent = true;
				// The parent's exporter is chosen by the identifier's runtime type, so exporting a
				// reference also pulls its owning development template into the export.
				context.GetExporterInstance(parentDevelopmentTemplateIdentifier.Type).MarkForExport(parentDevelopmentTemplateIdentifier, context);
				AddMarkedChildEntity(parentDevelopmentTemplateIdentifier, "ComponentReferences", entityIdentifier, context);

			}


			EntityIdentifier parentReleaseIdentifier = GetParentReleaseIdentifier(entity, context);
			if (parentReleaseIdentifier != null)
			{
				entityIdentifier.HasParent = true;
				context.GetExporterInstance(parentReleaseIdentifier.Type).MarkForExport(parentReleaseIdentifier, context);
				AddMarkedChildEntity(parentReleaseIdentifier, "ComponentReferences", entityIdentifier, context);

			}

			EntityIdentifier parentUpdateIdentifier = GetParentUpdateIdentifier(entity, context);
			if (parentUpdateIdentifier != null)
			{
				entityIdentifier.HasParent = true;
				context.GetExporterInstance(parentUpdateIdentifier.Type).MarkForExport(parentUpdateIdentifier, context);
				AddMarkedChildEntity(parentUpdateIdentifier, "ComponentReferences", entityIdentifier, context);

			}

			EntityIdentifier parentPatchIdentifier = GetParentPatchIdentifier(entity, context);
			if (parentPatchIdentifier != null)
			{
				entityIdentifier.HasParent = true;
				context.GetExporterInstance(parentPatchIdentifier.Type).MarkForExport(parentPatchIdentifier, context);
				AddMarkedChildEntity(parentPatchIdentifier, "ComponentReferences", entityIdentifier, context);

			}

			// The component package is marked as a dependency only: HasParent is not set for it
			// and no child entry is registered, unlike the four parents above.
			EntityIdentifier componentPackageIdentifier = GetAssociatedComponentPackageIdentifier(entity, context);
			context.GetExporterInstance(componentPackageIdentifier.Type).MarkForExport(componentPackageIdentifier, context);

		}

		public override void MarkChildren(ComponentReference entity, EntityIdentifier entityIdentifier, ExportContext context)
		{
            //Nothing owned
		}

		public override string GetUuid(ComponentReference entity, ExportContext context)
		{
			// XmlConvert gives the culture-independent XML text form of the value, so the output
			// does not vary with the machine's locale.
			return XmlConvert.ToString(entity.Uuid);
		}

		public override string GetOuid(ComponentReference entity, ExportContext context)
		{
			return XmlConvert.ToString(entity.Ouid);
		}

		public override string GetCuid(ComponentReference entity, ExportContext context)
		{
			return XmlConvert.ToString(entity.Cuid);
		}

		private static EntityIdentifier GetParentDevelopmentTemplateIdentifier(ComponentReference entity, ExportContext context)
		{

			var parentDevelopmentTemplate = entity.DevelopmentTemplate;

			if (parentDevelopmentTemplate != null)
			{
				// GetType() is read from the live object, so the identifier carries the concrete
				// runtime type that GetExporterInstance later uses to choose an exporter.
				return new EntityIdentifier(parentDevelopmentTemplate.GetType(), EntityManager.GetIdentifier(parentDevelopmentTemplate, context));
			}
			return null;
		}

		private static EntityIdentifier GetParentReleaseIdentifier(ComponentReference entity, ExportContext context)
		{

			var parentRelease = entity.Release;

			if (parentRelease != null)
			{
				return new EntityIdentifier(parentRelease.GetType(), EntityManager.GetIdentifier(parentRelease, context));
			}
			return null;
		}

		private static EntityIdentifier GetParentUpdateIdentifier(ComponentReference entity, ExportContext context)
		{

			var parentUpdate = entity.Update;

			if (parentUpdate != null)
			{
				return new EntityIdentifier(parentUpdate.GetType(), EntityManager.GetIdentifier(parentUpdate, context));
			}
			return null;
		}

		private static EntityIdentifier GetParentPatchIdentifier(ComponentReference entity, ExportContext context)
		{

			var parentPatch = entity.Patch;

			if (parentPatch != null)
			{
				return new EntityIdentifier(parentPatch.GetType(), EntityManager.GetIdentifier(parentPatch, context));
			}
			return null;
		}

		private EntityIdentifier GetAssociatedComponentPackageIdentifier(ComponentReference entity, ExportContext context)
		{

			// Returns null when the reference has no component package set.
			var parentPatch = entity.ComponentPackage;

			if (parentPatch != null)
			{
				return new EntityIdentifier(parentPatch.GetType(), EntityManager.GetIdentifier(parentPatch, context));
			}
			return null;
		}

		#endregion

	}
}
