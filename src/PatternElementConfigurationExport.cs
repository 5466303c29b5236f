using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using System;
using System.Xml;

#pragma warning disable CS0162 // Disable warning about unreachable code


namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
	/// <summary>
	/// Class with automatically generated methods used for
	/// writing model elements as XMI data.
	/// </summary>
	public class PatternElementConfigurationExport : EntityExportBase<PatternElementConfiguration, ExportContext>
	{
		#region IEntityExporter Methods

		/// <summary>
		/// Writes the XMI value attributes of the specified entity.
		/// </summary>
		/// <param name="entity">The entity.</param>
		/// <param name="writer">The writer.</param>
		/// <param name="context">The export context.</param>
		public override void WriteXmiValueAttributes(PatternElementConfiguration entity, XmlWriter writer, ExportContext context)
		{
			// Label and Description are passed without conversion; the other values go through
			// XmlConvert so booleans and numbers use XML schema formatting.
			writer.WriteAttributeString("Label", entity.Label);
			writer.WriteAttributeString("Description", entity.Description);
			writer.WriteAttributeString("Position", XmlConvert.ToString(entity.Position));
			writer.WriteAttributeString("IsNameReadOnly", XmlConvert.ToString(entity.IsNameReadOnly));
			writer.WriteAttributeString("ExcludeElementOnApplyPattern", XmlConvert.ToString(entity.ExcludeElementOnApplyPattern));
		}

		/// <summary>
		/// Writes the XMI reference attributes of the specified entity.
		/// </summary>
		/// <param name="entity">The entity.</param>
		/// <param name="writer">The writer.</param>
		/// <param name="context">The export context.</param>
		public override void WriteXmiReferenceAttributes(PatternElementConfiguration entity, XmlWriter writer, ExportContext context)
		{
			// PatternElement is written always, with no ExportReferenceEntity or null check,
			// unlike the two optional references below.
			writer.WriteAttributeString("PatternElement", context.IElementExportInstance.GetXmiId(entity.PatternElement, context));
			// An optional reference is written only when the export allows it and it is set;
			// otherwise the attribute is left out entirely.
			if (ExportReferenceEntity(entity, "DefaultTargetElement", context) && entity.DefaultTargetElement != null)
			{
				writer.WriteAttributeString("DefaultTargetElement", context.IElementExportInstance.GetXmiId(entity.DefaultTargetElement, context));
			}
			if (ExportReferenceEntity(entity, "StereotypeRestrictionForTargetElement", context) && entity.StereotypeRestrictionForTargetElement != null)
			{
				writer.WriteAttributeString("StereotypeRestrictionForTargetElement", context.IStereoTypeExportInstance.GetXmiId(entity.StereotypeRestrictionForTargetElement, context));
			}
		}

		/// <summary>
		/// Writes the file stream references of the specified entity.
		/// </summary>
		/// <param name="entity">The entity.</param>
		/// <param name="entityIdentifier">The entity identifier.</param>
		/// <param name="writer">The writer to be used.</param>
		/// <param name="context">The export context.</param>
		public override void WriteFileStreamReferences(PatternElementConfiguration entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
		{
		}

		/// <summary>
		/// Writes the file streams of the specified entity.
		/// </summary>
		/// <param name="entity">The entity.</param>
		/// <param name="entityIdentifier">The entity identifier.</param>
		/// <param name="writer">The writer to be used.</param>
		/// <param name="context">The export context.</param>
		public override void WriteFileStreams(PatternElementConfiguration entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
		{
		}

		/// <summary>
		/// Writes the XMI object elements of the specified entity.
		/// </summary>
		/// <param name="entity">The entity.</param>
		/// <param name="entityIdentifier">The entity identifier.</param>
		/// <param name="writer">The writer.</param>
		/// <param name="context">The export context.</param>
		public override void WriteXmiObjectElements(PatternElementConfiguration entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
		{
		}

		/// <summary>
		/// Marks this entity for export, and all the dependencies of this entity type for export.
		/// </summary>
		/// <param name="entity">The entity.</param>
		/// <param name="entityIdentifier">The entity identifier.</param>
		/// <param name="context">The export context.</param>
		public override void MarkDependencies(PatternElementConfiguration entity, EntityIdentifier entityIdentifier, ExportContext context)
		{
			// Returns null when the entity has no Pattern, and the lines below assume a non-null
			// identifier.
			EntityIdentifier parentPatternIdentifier = GetParentPatternIdentifier(entity, context);
			// Must be set before AddMarkedChildEntity so the identifier is produced relative to
			// its parent.
			entityIdentifier.HasParent = true; // Enforce parent identifier generation

			// The parent Pattern is marked first, because this entity is written as a child under
			// the parent's PatternElementConfigurations.
			context.GetExporterInstance(parentPatternIdentifier.Type).MarkForExport(parentPatternIdentifier, context);

			AddMarkedChildEntity(parentPatternIdentifier, "PatternElementConfigurations", entityIdentifier, context);

			EntityIdentifier associatedPatternElementIdentifier = this.GetAssociatedPatternElementIdentifier(entity, context);
			// The Type dereference assumes PatternElement is set, since its identifier helper
			// returns null without it.
			context.GetExporterInstance(associatedPatternElementIdentifier.Type).MarkForExport(associatedPatternElementIdentifier, context);

			EntityIdentifier associatedDefaultTargetElementIdentifier = this.GetAssociatedDefaultTargetElementIdentifier(entity, context);
			// A null identifier here means the reference is excluded from export or not set, so
			// there is nothing to mark.
			if (associatedDefaultTargetElementIdentifier != null)
			{
				context.GetExporterInstance(associatedDefaultTargetElementIdentifier.Type).MarkForExport(associatedDefaultTargetElementIdentifier, context);
			}

			EntityIdentifier associatedStereotypeRestrictionForTargetElementIdentifier = this.GetAssociatedStereotypeRestrictionForTargetElementIdentifier(entity, context);
			if (associatedStereotypeRestrictionForTargetElementIdentifier != null)
			{
				context.GetExporterInstance(associatedStereotypeRestrictionForTargetElementIdentifier.Type).MarkForExport(associatedStereotypeRestrictionForTargetElementIdentifier, context);
			}
		}

		/// <summary>
		/// Marks child entities for export, and all the dependencies of the child.
		/// </summary>
		/// <param name="entity">The entity.</param>
		/// <param name="entityIdentifier">The entity identifier.</param>
		/// <param name="context">The export context.</param>
		public override void MarkChildren(PatternElementConfiguration entity, EntityIdentifier entityIdentifier, ExportContext context)
		{
		}

		/// <summary>
		/// Gets the uniqueIdentifier of the entity
		/// </summary>
		/// <param name="entity">The entity.</param>
		/// <param name="context">The export context</param>
		/// <returns>A string that is the uuid of the entity.</returns>
		public override string GetUuid(PatternElementConfiguration entity, ExportContext context)
		{
			return XmlConvert.ToString(entity.Uuid);
		}

		/// <summary>
		/// Returns null for an entity without a Pattern.
		/// </summary>
		private static EntityIdentifier GetParentPatternIdentifier(PatternElementConfiguration entity, ExportContext context)
		{
			Pattern parentPattern = entity.Pattern;
			if (parentPattern != null)
			{
				return new EntityIdentifier(parentPattern.GetType(), EntityManager.GetIdentifier(parentPattern, context));
			}
			else
			{
				return null;
			}
		}

		/// <summary>
		/// Gets the ouid of the entity
		/// </summary>
		/// <param name="entity">The entity.</param>
		/// <param name="context">The export context</param>
		/// <returns>A string that is the ouid of the entity.</returns>
		public override string GetOuid(PatternElementConfiguration entity, ExportContext context)
		{
			return XmlConvert.ToString(entity.Ouid);
		}

		/// <summary>
		/// Gets the cuid of the entity
		/// </summary>
		/// <param name="entity">The entity.</param>
		/// <param name="context">The export context</param>
		/// <returns>A string that is the cuid of the entity.</returns>
		public override string GetCuid(PatternElementConfiguration entity, ExportContext context)
		{
			return XmlConvert.ToString(entity.Cuid);
		}

		/// <summary>
		/// Returns null when PatternElement is not set.
		/// </summary>
		private EntityIdentifier GetAssociatedPatternElementIdentifier(PatternElementConfiguration entity, ExportContext context)
		{
			IElement patternElement = entity.PatternElement;

			if (patternElement == null)
			{
				return null;
			}

			return new EntityIdentifier(patternElement.GetType(), EntityManager.GetIdentifier(patternElement, context));
		}
		/// <summary>
		/// Gets the last revision id of the entity
		/// </summary>
		/// <param name="entity">The entity.</param>
		/// <param name="context">The export context</param>
		/// <returns>The last revision id of the entity, or -1 if it has no revision.</returns>
		public override long GetLastRevisionId(PatternElementConfiguration entity, ExportContext context)
		{
			PatternElementConfigurationRevision lastRevision = entity.GetLastRevision(context.NHibernateSession);

			if (lastRevision != null)
			{
				return lastRevision.PatternElementConfigurationRevisionPointId;
			}

			// -1 is the "no revision" value for export, unlike the importer, which defers to the
			// base class.
			return -1;
		}

		private EntityIdentifier GetAssociatedDefaultTargetElementIdentifier(PatternElementConfiguration entity, ExportContext context)
		{
			// Checked here as well as in WriteXmiReferenceAttributes, so a reference that is not
			// written is never marked as a dependency either.
			if (!ExportReferenceEntity(entity, "DefaultTargetElement", context))
			{
				return null;
			}

			IElement defaultTargetElement = entity.DefaultTargetElement;

			if (defaultTargetElement == null)
			{
				return null;
			}

			return new EntityIdentifier(defaultTargetElement.GetType(), EntityManager.GetIdentifier(defaultTargetElement, context));
		}
		private EntityIdentifier GetAssociatedStereotypeRestrictionForTargetElementIdentifier(PatternElementConfiguration entity, ExportContext context)
		{
			// Uses the same filter as the attribute writer, so the marked dependencies match the
			// written references.
			if (!ExportReferenceEntity(entity, "StereotypeRestrictionForTargetElement", context))
			{
				return null;
			}

			IStereoType stereotypeRestrictionForTargetElement = entity.StereotypeRestrictionForTargetElement;

			if (stereotypeRestrictionForTargetElement == null)
			{
				return null;
			}

			return new EntityIdentifier(stereotypeRestrictionForTargetElement.GetType(), EntityManager.GetIdentifier(stereotypeRestrictionForTargetElement, context));
		}
		#endregion
	}
}
