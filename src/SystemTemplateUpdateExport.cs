using System.Xml;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
	/// <summary>
	/// This class implements the export of SystemTemplateUpdate objects.
	/// </summary>
	public class SystemTemplateUpdateExport : EntityExportBase<SystemTemplateUpdate, ExportContext>
	{
		/// <summary>
		/// Writes all primitive property values for the given entity.
		/// </summary>
		/// <param name="entity">The entity for which all properties needs to be exported.</param>
		/// <param name="writer">The XmlWriter where the result is written to.</param>
		/// <param name="context">The context information that is needed during the export of the entity.</param>
		public override void WriteXmiValueAttributes(SystemTemplateUpdate entity, XmlWriter writer, ExportContext context)
		{
			// TemplateContent goes out as Base64 so the binary content survives as an XML
			// attribute value; UpdateAttributes and TryGetValue decode it with
			// Convert.FromBase64String.
			writer.WriteAttributeString("TemplateContent", System.Convert.ToBase64String(entity.TemplateContent));
			writer.WriteAttributeString("TemplateName", entity.TemplateName);
		}

		/// <summary>
		/// Exports references to other entities. <br />
		/// For example for Element entities:<br />
		///   &lt;Office_Element xsi:type="ClassEditorElement" Id="ClassEditorElement1" Name="General Machine" Description="" CurrentStatus="1" IsTemplate="false" IsReferenceDesign="false"&gt;
		///	&#160;&#160;&lt;Model xlink:type="simple" xlink:href="EAModel.xml#EAModel1" /&gt;
		/// </summary>
		/// <param name="entity">The entity for which references needs to be exported.</param>
		/// <param name="writer">The XmlWriter where the result is written to.</param>
		/// <param name="context">The context information that is needed during the export of the entity.</param>
		public override void WriteXmiReferenceAttributes(SystemTemplateUpdate entity, XmlWriter writer, ExportContext context)
		{
			// The reference is written as the XmiId issued by the DevelopmentTemplate exporter,
			// which is the value the import side later resolves with QueryNewEntityForOldId.
			writer.WriteAttributeString("DevelopmentTemplate", context.DevelopmentTemplateExportInstance.GetXmiId(entity.DevelopmentTemplate, context));
		}

		/// <summary>
		/// Exports references to FileStreams.
		/// </summary>
		/// <param name="entity">The entity for which references needs to be exported.</param>
		/// <param name="entityIdentifier">The EntityIdentifier that contains the type information and XmiId for the current entity.</param>
		/// <param name="writer">The XmlWriter where the result is written to.</param>
		/// <param name="context">The context information that is needed during the export of the entity.</param>
		public override void WriteFileStreamReferences(SystemTemplateUpdate entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
		{
		}

		/// <summary>
		/// Exports FileStreams.
		/// </summary>
		/// <param name="entity">The entity for which references needs to be exported.</param>
		/// <param name="entityIdentifier">The EntityIdentifier that contains the type information and XmiId for the current entity.</param>
		/// <param name="writer">The XmlWriter where the result is written to.</param>
		/// <param name="context">The context information that is needed during the export of the entity.</param>
		public override void WriteFileStreams(SystemTemplateUpdate entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
		{
		}

		/// <summary>
		/// Exports XmiObjectElements.
		/// </summary>
		/// <param name="entity">The entity for which references needs to be exported.</param>
		/// <param name="entityIdentifier">The EntityIdentifier that contains the type information and XmiId for the current entity.</param>
		/// <param name="writer">The XmlWriter where the result is written to.</param>
		/// <param name="context">The context information that is needed during the export of the entity.</param>
		public override void WriteXmiObjectElements(SystemTemplateUpdate entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
		{
		}

		/// <summary>
		/// Marks entity references to other entities for export.
		/// </summary>
		/// <param name="entity">The entity whose dependencies needs to be fetched and flagged.</param>
		/// <param name="entityIdentifier">The EntityIdentifier that contains the type information and XmiId for the current entity.</param>
		/// <param name="context">The context information that is needed during the export of the entity.</param>
		public override void MarkDependencies(SystemTemplateUpdate entity, EntityIdentifier entityIdentifier, ExportContext context)
		{
			// GetParentUpdateIdentifier returns null when the entity has no Update, and the next
			// two steps then dereference it, so an entity reaching this method is expected to have
			// a parent Update.
			EntityIdentifier parentUpdateIdentifier = GetParentUpdateIdentifier(entity, context);
			// HasParent is set before the parent is marked, so the entity is flagged as owned by
			// the Update it is registered under just below.
			entityIdentifier.HasParent = true;
			context.GetExporterInstance(parentUpdateIdentifier.Type).MarkForExport(parentUpdateIdentifier, context);
			// "SystemTemplateUpdates" must match the collection name that SetParent checks on
			// import; otherwise the imported entity is never attached to its Update.
			AddMarkedChildEntity(parentUpdateIdentifier, "SystemTemplateUpdates", entityIdentifier, context);
			// A null DevelopmentTemplate gives a null identifier here, and then no template is
			// marked.
			EntityIdentifier associatedDevelopmentTemplateIdentifier = GetAssociatedDevelopmentTemplateIdentifier(entity, context);
			if (associatedDevelopmentTemplateIdentifier != null)
			{
				context.GetExporterInstance(associatedDevelopmentTemplateIdentifier.Type).MarkForExport(associatedDevelopmentTemplateIdentifier, context);
			}
		}

		/// <summary>
		/// Marks children for export.
		/// </summary>
		/// <param name="entity">The entity whose children are to be flagged.</param>
		/// <param name="entityIdentifier">The EntityIdentifier that contains the type information and XmiId for the current entity.</param>
		/// <param name="context">The context information that is needed during the export of the entity.</param>
		public override void MarkChildren(SystemTemplateUpdate entity, EntityIdentifier entityIdentifier, ExportContext context)
		{
		}

		/// <summary>
		/// Returns the Uuid of a given entity.
		/// </summary>
		/// <param name="entity">The entity for which the Uuid is determined.</param>
		/// <param name="context">The context information that is needed during the export of the entity.</param>
		/// <returns>The Uuid of the given entity.</returns>
		public override string GetUuid(SystemTemplateUpdate entity, ExportContext context)
		{
			// XmlConvert gives the XML form of the Guid, which SetUuid on the import side reads
			// back with XmlConvert.ToGuid.
			return XmlConvert.ToString(entity.Uuid);
		}

		/// <summary>
		/// Returns the Ouid of a given entity.
		/// </summary>
		/// <param name="entity">The entity for which the Ouid is determined.</param>
		/// <param name="context">The context information that is needed during the export of the entity.</param>
		/// <returns>The Ouid of the given entity.</returns>
		public override string GetOuid(SystemTemplateUpdate entity, ExportContext context)
		{
			return XmlConvert.ToString(entity.Ouid);
		}

		/// <summary>
		/// Returns the Cuid of a given entity.
		/// </summary>
		/// <param name="entity">The entity for which the Cuid is determined.</param>
		/// <param name="context">The context information that is needed during the export of the entity.</param>
		/// <returns>The Cuid of the given entity.</returns>
		public override string GetCuid(SystemTemplateUpdate entity, ExportContext context)
		{
			return XmlConvert.ToString(entity.Cuid);
		}

		#region Utility Methods

		/// <summary>
		/// Returns null when the entity has no Update.
		/// </summary>
		private static EntityIdentifier GetParentUpdateIdentifier(SystemTemplateUpdate entity, ExportContext context)
		{
			Update parentUpdate = entity.Update;
			if (parentUpdate != null)
			{
				return new EntityIdentifier(parentUpdate.GetType(), EntityManager.GetIdentifier(parentUpdate, context));
			}
			return null;
		}

		/// <summary>
		/// Returns null when no DevelopmentTemplate is assigned.
		/// </summary>
		private EntityIdentifier GetAssociatedDevelopmentTemplateIdentifier(SystemTemplateUpdate entity, ExportContext context)
		{
			DevelopmentTemplate associatedDevelopmentTemplate = entity.DevelopmentTemplate;
			if (associatedDevelopmentTemplate == null)
			{
				return null;
			}
			return new EntityIdentifier(associatedDevelopmentTemplate.GetType(), EntityManager.GetIdentifier(associatedDevelopmentTemplate, context));
		}

		#endregion
	}
}
