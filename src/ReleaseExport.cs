/*
 * Exports a Release entity as XMI-style XML attributes and child elements, filling in the template
 * methods of EntityExportBase. Marking and writing are separate passes that share state held in
 * the ExportContext. MarkDependencies marks the parent SoftwareProduct and the three single
 * references, and MarkChildren marks every child in the five collections and records each one
 * against this release's identifier with AddMarkedChildEntity. WriteXmiObjectElements later reads
 * those recorded identifiers back with GetMarkedChildrenIdentifiers, so which children are written
 * depends on what was marked before. Each related entity is handed to the exporter that the
 * context returns for its runtime type.
 */
#region

using System.Collections.Generic;
using System.Linq;
using System.Xml;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;

#endregion

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
	/// <summary>
	/// Exporter for Release. The base class supplies the gating helpers (ExportProperty,
	/// ExportReferenceEntity, ExportChildEntities) and the bookkeeping for marked children that
	/// these overrides call.
	/// </summary>
	public class ReleaseExport : EntityExportBase<Release, ExportContext>
	{
		/// <summary>
		/// Writes scalar values as attributes. ServerProductCode, ClientProductCode,
		/// IsRelativePath, Name and IsMajorRelease are written every time. Every other attribute
		/// first needs ExportProperty to allow it and then a non-null value, and it is left out if
		/// either test fails.
		/// </summary>
		public override void WriteXmiValueAttributes(Release entity, XmlWriter writer, ExportContext context)
		{
			#region Basic properties

			// These two attribute names are string literals rather than nameof, so renaming the
			// properties will not rename the attributes.
			writer.WriteAttributeString("ServerProductCode", XmlConvert.ToString(entity.ServerProductCode));
			writer.WriteAttributeString("ClientProductCode", XmlConvert.ToString(entity.ClientProductCode));

			// Both tests must pass. A null Path leaves the attribute out instead of writing it
			// with no value.
			if (ExportProperty(nameof(Release.Path), context) && entity.Path != null)
			{
				writer.WriteAttributeString(nameof(Release.Path), entity.Path);
			}
			writer.WriteAttributeString(nameof(Release.IsRelativePath), XmlConvert.ToString(entity.IsRelativePath));
			// Nullable properties are checked twice, first by the context gate and then by
			// HasValue, so an excluded property and an unset one both produce no attribute.
			if (ExportProperty(nameof(Release.MajorVersion), context))
			{
				if (entity.MajorVersion.HasValue)
				{
					writer.WriteAttributeString(nameof(Release.MajorVersion), XmlConvert.ToString(entity.MajorVersion.Value));
				}
			}
			if (ExportProperty(nameof(Release.MinorVersion), context))
			{
				if (entity.MinorVersion.HasValue)
				{
					writer.WriteAttributeString(nameof(Release.MinorVersion), XmlConvert.ToString(entity.MinorVersion.Value));
				}
			}
			if (ExportProperty(nameof(Release.LicenseServerProductCode), context))
			{
				if (entity.LicenseServerProductCode.HasValue)
				{
					writer.WriteAttributeString(nameof(Release.LicenseServerProductCode), XmlConvert.ToString(entity.LicenseServerProductCode.Value));
				}
			}
			if (ExportProperty(nameof(Release.LicenseClientProductCode), context))
			{
				if (entity.LicenseClientProductCode.HasValue)
				{
					writer.WriteAttributeString(nameof(Release.LicenseClientProductCode), XmlConvert.ToString(entity.LicenseClientProductCode.Value));
				}
			}
			if (ExportProperty(nameof(Release.WebClientProductCode), context))
			{
				if (entity.WebClientProductCode.HasValue)
				{
					writer.WriteAttributeString(nameof(Release.WebClientProductCode), XmlConvert.ToString(entity.WebClientProductCode.Value));
				}
			}
			if (ExportProperty(nameof(Release.LicenseWebClientProductCode), context))
			{
				if (entity.LicenseWebClientProductCode.HasValue)
				{
					writer.WriteAttributeString(nameof(Release.LicenseWebClientProductCode), XmlConvert.ToString(entity.LicenseWebClientProductCode.Value));
				}
			}
			if (ExportProperty(nameof(Release.BatchFilePath), context) && entity.BatchFilePath != null)
			{
				writer.WriteAttributeString(nameof(Release.BatchFilePath), entity.BatchFilePath);
			}
			// Name is written without an ExportProperty check, unlike the optional string
			// properties above.
			writer.WriteAttributeString(nameof(Release.Name), entity.Name);
			writer.WriteAttributeString(nameof(Release.IsMajorRelease), XmlConvert.ToString(entity.IsMajorRelease));

			if (ExportProperty(nameof(Release.TempDefaultBuildTime), context))
			{
				if (entity.TempDefaultBuildTime.HasValue)
				{
					writer.WriteAttributeString(nameof(Release.TempDefaultBuildTime), XmlConvert.ToString(entity.TempDefaultBuildTime.Value));
				}
			}
			#endregion
		}

		/// <summary>
		/// Writes each single-valued reference as an attribute holding the target's XMI id. The id
		/// comes from the exporter the context keeps for the target type: ReleaseExportInstance for
		/// the two Release references and UpdateExportInstance for ExtendedUpdate. The
		/// ExportReferenceEntity and null tests match the ones in the GetAssociated helpers, so a
		/// reference is written only under the same conditions in which MarkDependencies marked it.
		/// </summary>
		public override void WriteXmiReferenceAttributes(Release entity, XmlWriter writer, ExportContext context)
		{
			#region Referenced entity - ExtendingRelease

			if (ExportReferenceEntity(entity, nameof(Release.ExtendingRelease), context) && entity.ExtendingRelease != null)
			{
				writer.WriteAttributeString(nameof(Release.ExtendingRelease), context.ReleaseExportInstance.GetXmiId(entity.ExtendingRelease, context));
			}
			#endregion
			#region Referenced entity - ExtendedRelease

			if (ExportReferenceEntity(entity, nameof(Release.ExtendedRelease), context) && entity.ExtendedRelease != null)
			{
				writer.WriteAttributeString(nameof(Release.ExtendedRelease), context.ReleaseExportInstance.GetXmiId(entity.ExtendedRelease, context));
			}
			#endregion
			#region Referenced entity - ExtendedUpdate

			if (ExportReferenceEntity(entity, nameof(Release.ExtendedUpdate), context) && entity.ExtendedUpdate != null)
			{
				writer.WriteAttributeString(nameof(Release.ExtendedUpdate), context.UpdateExportInstance.GetXmiId(entity.ExtendedUpdate, context));
			}
			#endregion
		}

		/// <summary>
		/// Both file-stream overrides leave the writer untouched, so a Release emits no file stream
		/// references or file streams.
		/// </summary>
		public override void WriteFileStreamReferences(Release entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
		{
		}
		public override void WriteFileStreams(Release entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
		{

		}

		/// <summary>
		/// Writes the child collections as nested elements in a fixed order: ComponentReferences,
		/// DevTemplateReferences, ProductionSnapshots, Updates, Patches. Each pass reads the
		/// identifiers recorded under that property name, so the key used here must match the one
		/// MarkChildren passed to AddMarkedChildEntity.
		/// </summary>
		public override void WriteXmiObjectElements(Release entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
		{
			#region Referenced collection entity - ComponentReferences

			foreach (EntityIdentifier markedChildEntityIdentifier in GetMarkedChildrenIdentifiers(entityIdentifier, nameof(Release.ComponentReferences), context))
			{
				// The identifier's Type is the child's runtime type taken from GetType, so a
				// subclass of the collection's element type is sent to its own exporter. The
				// property name is passed along as the role of the element.
				context.GetExporterInstance(markedChildEntityIdentifier.Type).Write(markedChildEntityIdentifier, nameof(Release.ComponentReferences), writer, context);
			}
			#endregion
			#region Referenced collection entity - DevTemplateReferences

			foreach (EntityIdentifier markedChildEntityIdentifier in GetMarkedChildrenIdentifiers(entityIdentifier, nameof(Release.DevTemplateReferences), context))
			{
				context.GetExporterInstance(markedChildEntityIdentifier.Type).Write(markedChildEntityIdentifier, nameof(Release.DevTemplateReferences), writer, context);
			}
			#endregion
			#region Referenced collection entity - ProductionSnapshots

			foreach (EntityIdentifier markedChildEntityIdentifier in GetMarkedChildrenIdentifiers(entityIdentifier, nameof(Release.ProductionSnapshots), context))
			{
				context.GetExporterInstance(markedChildEntityIdentifier.Type).Write(markedChildEntityIdentifier, nameof(Release.ProductionSnapshots), writer, context);
			}
			#endregion
			#region Referenced collection entity - Updates

			foreach (EntityIdentifier markedChildEntityIdentifier in GetMarkedChildrenIdentifiers(entityIdentifier, nameof(Release.Updates), context))
			{
				context.GetExporterInstance(markedChildEntityIdentifier.Type).Write(markedChildEntityIdentifier, nameof(Release.Updates), writer, context);
			}
			#endregion
			#region Referenced collection entity - Patches

			foreach (EntityIdentifier markedChildEntityIdentifier in GetMarkedChildrenIdentifiers(entityIdentifier, nameof(Release.Patches), context))
			{
				context.GetExporterInstance(markedChildEntityIdentifier.Type).Write(markedChildEntityIdentifier, nameof(Release.Patches), writer, context);
			}
			#endregion
		}

		/// <summary>
		/// Marks the entities this release points to so they are included in the export. Each
		/// lookup helper returns null when the reference is excluded or unset, and marking is
		/// skipped in that case.
		/// </summary>
		public override void MarkDependencies(Release entity, EntityIdentifier entityIdentifier, ExportContext context)
		{
			#region Referenced entity - SoftwareProduct

			EntityIdentifier parentSoftwareProductIdentifier = GetParentSoftwareProductIdentifier(entity, context);
			if (parentSoftwareProductIdentifier != null)
			{
				// HasParent is set only when a SoftwareProduct exists. A release without one keeps
				// whatever value the identifier already had.
				entityIdentifier.HasParent = true;
				context.GetExporterInstance(parentSoftwareProductIdentifier.Type).MarkForExport(parentSoftwareProductIdentifier, context);
				// Records this release as a marked child of its product under
				// SoftwareProduct.Releases, in the same way that MarkChildren records this
				// release's own children.
				AddMarkedChildEntity(parentSoftwareProductIdentifier, nameof(SoftwareProduct.Releases), entityIdentifier, context);
			}
			#endregion
			#region Referenced entity - ExtendingRelease

			EntityIdentifier associatedExtendingReleaseIdentifier = GetAssociatedExtendingReleaseIdentifier(entity, context);
			if (associatedExtendingReleaseIdentifier != null)
			{
				// Associations are marked with MarkForExport, not MarkForExportWithChildren, so
				// only the referenced entity is marked here, not its collections.
				context.GetExporterInstance(associatedExtendingReleaseIdentifier.Type).MarkForExport(associatedExtendingReleaseIdentifier, context);
			}
			#endregion
			#region Referenced entity - ExtendedRelease

			EntityIdentifier associatedExtendedReleaseIdentifier = GetAssociatedExtendedReleaseIdentifier(entity, context);
			if (associatedExtendedReleaseIdentifier != null)
			{
				context.GetExporterInstance(associatedExtendedReleaseIdentifier.Type).MarkForExport(associatedExtendedReleaseIdentifier, context);
			}
			#endregion
			#region Referenced entity - ExtendedUpdate

			EntityIdentifier associatedExtendedUpdateIdentifier = GetAssociatedExtendedUpdateIdentifier(entity, context);
			if (associatedExtendedUpdateIdentifier != null)
			{
				context.GetExporterInstance(associatedExtendedUpdateIdentifier.Type).MarkForExport(associatedExtendedUpdateIdentifier, context);
			}
			#endregion
		}

		/// <summary>
		/// Marks every child of the five collections recursively through MarkForExportWithChildren,
		/// then records each one against this release under its property name. That record is what
		/// WriteXmiObjectElements later looks up.
		/// </summary>
		public override void MarkChildren(Release entity, EntityIdentifier entityIdentifier, ExportContext context)
		{
			#region Referenced collection entity - ComponentReferences

			foreach (EntityIdentifier childIdentifier in GetChildComponentReferencesIdentifiers(entity, context))
			{
				context.GetExporterInstance(childIdentifier.Type).MarkForExportWithChildren(childIdentifier, context);
				AddMarkedChildEntity(entityIdentifier, nameof(Release.ComponentReferences), childIdentifier, context);
			}
			#endregion
			#region Referenced collection entity - DevTemplateReferences

			foreach (EntityIdentifier childIdentifier in GetChildDevTemplateReferencesIdentifiers(entity, context))
			{
				context.GetExporterInstance(childIdentifier.Type).MarkForExportWithChildren(childIdentifier, context);
				AddMarkedChildEntity(entityIdentifier, nameof(Release.DevTemplateReferences), childIdentifier, context);
			}
			#endregion
			#region Referenced collection entity - ProductionSnapshots

			foreach (EntityIdentifier childIdentifier in GetChildProductionSnapshotsIdentifiers(entity, context))
			{
				context.GetExporterInstance(childIdentifier.Type).MarkForExportWithChildren(childIdentifier, context);
				AddMarkedChildEntity(entityIdentifier, nameof(Release.ProductionSnapshots), childIdentifier, context);
			}
			#endregion
			#region Referenced collection entity - Updates

			foreach (EntityIdentifier childIdentifier in GetChildUpdatesIdentifiers(entity, context))
			{
				context.GetExporterInstance(childIdentifier.Type).MarkForExportWithChildren(childIdentifier, context);
				AddMarkedChildEntity(entityIdentifier, nameof(Release.Updates), childIdentifier, context);
			}
			#endregion
			#region Referenced collection entity - Patches

			foreach (EntityIdentifier childIdentifier in GetChildPatchesIdentifiers(entity, context))
			{
				context.GetExporterInstance(childIdentifier.Type).MarkForExportWithChildren(childIdentifier, context);
				AddMarkedChildEntity(entityIdentifier, nameof(Release.Patches), childIdentifier, context);
			}
			#endregion
		}

		/// <summary>
		/// Each id getter returns the matching property of the entity in XmlConvert string form.
		/// </summary>
		public override string GetUuid(Release entity, ExportContext context)
		{
			return XmlConvert.ToString(entity.Uuid);
		}

		public override string GetOuid(Release entity, ExportContext context)
		{
			return XmlConvert.ToString(entity.Ouid);
		}

		/// <summary>
		/// Returns null when the context excludes ExtendingRelease or the reference is unset.
		/// Otherwise it returns an identifier built from the target's runtime type and the key from
		/// EntityManager.
		/// </summary>
		EntityIdentifier GetAssociatedExtendingReleaseIdentifier(Release entity, ExportContext context)
		{
			if (!ExportReferenceEntity(entity, nameof(Release.ExtendingRelease), context))
			{
				return null;
			}

			Release association = entity.ExtendingRelease;

			if (association == null)
			{
				return null;
			}

			// Using GetType rather than typeof(Release) keeps the runtime type, which later
			// decides which exporter handles the target.
			return new EntityIdentifier(association.GetType(), EntityManager.GetIdentifier(association, context));
		}
		public override string GetCuid(Release entity, ExportContext context)
		{
			return XmlConvert.ToString(entity.Cuid);
		}

		/// <summary>
		/// Works like the ExtendingRelease lookup, but for the ExtendedRelease reference.
		/// </summary>
		EntityIdentifier GetAssociatedExtendedReleaseIdentifier(Release entity, ExportContext context)
		{
			if (!ExportReferenceEntity(entity, nameof(Release.ExtendedRelease), context))
			{
				return null;
			}

			Release association = entity.ExtendedRelease;

			if (association == null)
			{
				return null;
			}

			return new EntityIdentifier(association.GetType(), EntityManager.GetIdentifier(association, context));
		}

		/// <summary>
		/// Works the same way for ExtendedUpdate, whose target is an Update.
		/// </summary>
		EntityIdentifier GetAssociatedExtendedUpdateIdentifier(Release entity, ExportContext context)
		{
			if (!ExportReferenceEntity(entity, nameof(Release.ExtendedUpdate), context))
			{
				return null;
			}

			Update association = entity.ExtendedUpdate;

			if (association == null)
			{
				return null;
			}

			return new EntityIdentifier(association.GetType(), EntityManager.GetIdentifier(association, context));
		}

		/// <summary>
		/// Collects identifiers for the ComponentReferences to export. It returns an empty sequence
		/// when ExportChildEntities refuses the collection, and it drops any child that the context
		/// ignores. For example, three references with one ignored by Id give two identifiers. The
		/// list is built immediately into a Collection, so callers get a fixed snapshot rather than
		/// a lazy query.
		/// </summary>
		IEnumerable<EntityIdentifier> GetChildComponentReferencesIdentifiers(Release entity, ExportContext context)
		{
			if (!ExportChildEntities(entity, nameof(Release.ComponentReferences), context))
			{
				return Enumerable.Empty<EntityIdentifier>();
			}

			ICollection<EntityIdentifier> identifiers = new System.Collections.ObjectModel.Collection<EntityIdentifier>();

			// The predicate accepts every element, so all children reach the loop and only
			// IgnoreChildByExport removes any.
			IEnumerable<ComponentReference> criteriaMatchingEntities = entity.ComponentReferences.Where(childEntityInstance => true);

			foreach(ComponentReference childEntityInstance in criteriaMatchingEntities)
			{
				// The ignore key is the literal "Release.ComponentReferences" combined with the
				// child's Id, so it has to match the key the context was configured with.
				if (context.IgnoreChildByExport("Release.ComponentReferences", childEntityInstance.Id))
				{
					continue;
				}
				EntityIdentifier identifier = new EntityIdentifier(childEntityInstance.GetType(), EntityManager.GetIdentifier(childEntityInstance, context));
				identifiers.Add(identifier);
			}
			return identifiers;
		}

		/// <summary>
		/// Follows the same pattern as the ComponentReferences helper, using the key
		/// "Release.DevTemplateReferences".
		/// </summary>
		IEnumerable<EntityIdentifier> GetChildDevTemplateReferencesIdentifiers(Release entity, ExportContext context)
		{
			if (!ExportChildEntities(entity, nameof(Release.DevTemplateReferences), context))
			{
				return Enumerable.Empty<EntityIdentifier>();
			}

			ICollection<EntityIdentifier> identifiers = new System.Collections.ObjectModel.Collection<EntityIdentifier>();

			IEnumerable<DevTemplateReference> criteriaMatchingEntities = entity.DevTemplateReferences.Where(childEntityInstance => true);

			foreach(DevTemplateReference childEntityInstance in criteriaMatchingEntities)
			{
				if (context.IgnoreChildByExport("Release.DevTemplateReferences", childEntityInstance.Id))
				{
					continue;
				}
				EntityIdentifier identifier = new EntityIdentifier(childEntityInstance.GetType(), EntityManager.GetIdentifier(childEntityInstance, context));
				identifiers.Add(identifier);
			}
			return identifiers;
		}

		/// <summary>
		/// Follows the same pattern for ProductionSnapshots, using the key
		/// "Release.ProductionSnapshots".
		/// </summary>
		IEnumerable<EntityIdentifier> GetChildProductionSnapshotsIdentifiers(Release entity, ExportContext context)
		{
			if (!ExportChildEntities(entity, nameof(Release.ProductionSnapshots), context))
			{
				return Enumerable.Empty<EntityIdentifier>();
			}

			ICollection<EntityIdentifier> identifiers = new System.Collections.ObjectModel.Collection<EntityIdentifier>();

			IEnumerable<ProductionSnapshot> criteriaMatchingEntities = entity.ProductionSnapshots.Where(childEntityInstance => true);

			foreach(ProductionSnapshot childEntityInstance in criteriaMatchingEntities)
			{
				if (context.IgnoreChildByExport("Release.ProductionSnapshots", childEntityInstance.Id))
				{
					continue;
				}
				EntityIdentifier identifier = new EntityIdentifier(childEntityInstance.GetType(), EntityManager.GetIdentifier(childEntityInstance, context));
				identifiers.Add(identifier);
			}
			return identifiers;
		}

		/// <summary>
		/// Follows the same pattern for Updates, using the key "Release.Updates".
		/// </summary>
		IEnumerable<EntityIdentifier> GetChildUpdatesIdentifiers(Release entity, ExportContext context)
		{
			if (!ExportChildEntities(entity, nameof(Release.Updates), context))
			{
				return Enumerable.Empty<EntityIdentifier>();
			}

			ICollection<EntityIdentifier> identifiers = new System.Collections.ObjectModel.Collection<EntityIdentifier>();

			IEnumerable<Update> criteriaMatchingEntities = entity.Updates.Where(childEntityInstance => true);

			foreach(Update childEntityInstance in criteriaMatchingEntities)
			{
				if (context.IgnoreChildByExport("Release.Updates", childEntityInstance.Id))
				{
					continue;
				}
				EntityIdentifier identifier = new EntityIdentifier(childEntityInstance.GetType(), EntityManager.GetIdentifier(childEntityInstance, context));
				identifiers.Add(identifier);
			}
			return identifiers;
		}

		/// <summary>
		/// Follows the same pattern for Patches, using the key "Release.Patches".
		/// </summary>
		IEnumerable<EntityIdentifier> GetChildPatchesIdentifiers(Release entity, ExportContext context)
		{
			if (!ExportChildEntities(entity, nameof(Release.Patches), context))
			{
				return Enumerable.Empty<EntityIdentifier>();
			}

			ICollection<EntityIdentifier> identifiers = new System.Collections.ObjectModel.Collection<EntityIdentifier>();

			IEnumerable<Patch> criteriaMatchingEntities = entity.Patches.Where(childEntityInstance => true);

			foreach(Patch childEntityInstance in criteriaMatchingEntities)
			{
				if (context.IgnoreChildByExport("Release.Patches", childEntityInstance.Id))
				{
					continue;
				}
				EntityIdentifier identifier = new EntityIdentifier(childEntityInstance.GetType(), EntityManager.GetIdentifier(childEntityInstance, context));
				identifiers.Add(identifier);
			}
			return identifiers;
		}

		/// <summary>
		/// Unlike the association helpers, this lookup has no ExportReferenceEntity check, so a
		/// parent product is always followed whenever one is set. It is static because it uses no
		/// instance state.
		/// </summary>
		static EntityIdentifier GetParentSoftwareProductIdentifier(Release entity, ExportContext context)
		{
			SoftwareProduct association = entity.SoftwareProduct;

			if (association != null)
			{
				return new EntityIdentifier(association.GetType(), EntityManager.GetIdentifier(association, context));
			}
			return null;
		}
	}
}
