using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using System;
using System.Diagnostics.Contracts;
using System.Xml;

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
	/// <summary>
	/// Export Class for IObjectifTaskConfiguration
	/// </summary>
	public class ObjectifTaskConfigurationExport : EntityExportBase<ObjectifTaskConfiguration, ExportContext>
	{
		/// <summary>
		/// Writes the entity attributes as xml.
		/// </summary>
		/// <param name="entity">The entity.</param>
		/// <param name="writer">The writer.</param>
		/// <param name="context">Export action parameters.</param>
		public override void WriteXmiValueAttributes(ObjectifTaskConfiguration entity, XmlWriter writer, ExportContext context)
		{
			#region Name
			// Write string property values.
			writer.WriteAttributeString("Name", entity.Name);
			#endregion
			#region Start
			// Write DateTime values.
			writer.WriteAttributeString("Start", XmlConvert.ToString(entity.Start, XmlDateTimeSerializationMode.Utc));
			#endregion
			#region End
			if (ExportProperty("End", context))
			{
				// A null End is left out of the file entirely rather than written as an empty
				// attribute, so import sees it as absent.
				if (entity.End != null)
				{
					// Utc mode converts local times to UTC and adds a "Z" suffix, so a value of
					// 10:00 at UTC+2 is written as 08:00Z.
					writer.WriteAttributeString("End", XmlConvert.ToString((System.DateTime)entity.End, XmlDateTimeSerializationMode.Utc));
				}
			}
			#endregion
			// Write enum values.
			#region Interval
			// Writes enum properties with the direct values.
			writer.WriteAttributeString("Interval", context.XmlEnumConvert.ToString(entity.Interval));
			#endregion
			#region TaskTypeFullName
			// Write string property values.
			writer.WriteAttributeString("TaskTypeFullName", entity.TaskTypeFullName);
			#endregion
			#region ExtendedTaskConfigurationAsXml
			// Write string property values.
			writer.WriteAttributeString("ExtendedTaskConfigurationAsXml", entity.ExtendedTaskConfigurationAsXml);
			#endregion
			#region ErrorLog
			// Write string property values.
			writer.WriteAttributeString("ErrorLog", entity.ErrorLog);
			#endregion
			#region Disabled
			// Write boolean values.
			writer.WriteAttributeString("Disabled", XmlConvert.ToString(entity.Disabled));
			#endregion
			#region LastExecution
			if (ExportProperty("LastExecution", context))
			{
				if (entity.LastExecution != null)
				{
					// LastExecution follows the same rules as End: it needs ExportProperty to
					// allow it and a non-null value, and it is written in UTC.
					writer.WriteAttributeString("LastExecution", XmlConvert.ToString((System.DateTime)entity.LastExecution, XmlDateTimeSerializationMode.Utc));
				}
			}
			#endregion
		}

		/// <summary>
		/// Writes the entity references as xml.
		/// </summary>
		/// <param name="entity">The entity whose references are to be written.</param>
		/// <param name="writer">The writer.</param>
		/// <param name="context">Export action parameters.</param>
		public override void WriteXmiReferenceAttributes(ObjectifTaskConfiguration entity, XmlWriter writer, ExportContext context)
		{
			// A reference attribute is written only when the export rules allow that reference and
			// a target exists. The same checks gate the marking of dependencies, so every XMI id
			// written here belongs to an entity that is also marked.
			if (ExportReferenceEntity(entity, "ContextElement", context) && entity.ContextElement != null)
			{
				writer.WriteAttributeString("ContextElement", context.IElementExportInstance.GetXmiId(entity.ContextElement, context));
			}
			if (ExportReferenceEntity(entity, "ExecutedExtension", context) && entity.ExecutedExtension != null)
			{
				writer.WriteAttributeString("ExecutedExtension", context.ExtensionExportInstance.GetXmiId(entity.ExecutedExtension, context));
			}
			if (ExportReferenceEntity(entity, "GeneratedDocumentTemplate", context) && entity.GeneratedDocumentTemplate != null)
			{
				writer.WriteAttributeString("GeneratedDocumentTemplate", context.AvailableDocumentTemplateForStereotypeExportInstance.GetXmiId(entity.GeneratedDocumentTemplate, context));
			}
		}

		/// <summary>
		/// Writes the entity FileStreams references.
		/// </summary>
		/// <param name="entity">The entity.</param>
		/// <param name="entityIdentifier">Project information of the entity being currently exported.</param>
		/// <param name="writer">The writer.</param>
		/// <param name="context">Export action parameters.</param>
		public override void WriteFileStreamReferences(ObjectifTaskConfiguration entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
		{
		}

		/// <summary>
		/// Writes the entity FileStreams.
		/// </summary>
		/// <param name="entity">The entity whose FileStreams are to be written.</param>
		/// <param name="entityIdentifier">Project information of the entity being currently exported.</param>
		/// <param name="writer">The writer.</param>
		/// <param name="context">Export action parameters.</param>
		public override void WriteFileStreams(ObjectifTaskConfiguration entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
		{
		}

		/// <summary>
		/// Write all xmi elements that represent child objects of an xmi element.
		/// </summary>
		/// <param name="entity">The xmi entity whose xmi child elements are to be written.</param>
		/// <param name="entityIdentifier">The entity identifier.</param>
		/// <param name="writer">The xml writer.</param>
		/// <param name="context">Export action parameters.</param>
		/// <remarks>Tool specific experimental</remarks>
		public override void WriteXmiObjectElements(ObjectifTaskConfiguration entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
		{
		}

		/// <summary>
		/// Marks the association dependencies for a given entity for export.
		/// </summary>
		/// <param name="entity">The entity.</param>
		/// <param name="entityIdentifier">The entity identifier.</param>
		/// <param name="context">Export action parameters.</param>
		public override void MarkDependencies(ObjectifTaskConfiguration entity, EntityIdentifier entityIdentifier, ExportContext context)
		{
			// A configuration can hang under an organization, a project, or both. Each existing
			// owner is marked for export and gets this entity recorded in its
			// ObjectifTaskConfigurations collection.
			var associatedOrganizationIdentifier = GetParentOrganizationIdentifier(entity, context);
			if (associatedOrganizationIdentifier != null)
			{
				// HasParent tells the exporter that this entity is written inside its owner rather
				// than at the top level.
				entityIdentifier.HasParent = true;
				// Pass the export flag forward
				context.GetExporterInstance(associatedOrganizationIdentifier.Type).MarkForExport(associatedOrganizationIdentifier, context);
				// Add collection info
				AddMarkedChildEntity(associatedOrganizationIdentifier, "ObjectifTaskConfigurations", entityIdentifier, context);
			}
			var associatedProjectIdentifier = GetParentProjectIdentifier(entity, context);
			if (associatedProjectIdentifier != null)
			{
				entityIdentifier.HasParent = true;
				// Pass the export flag forward
				context.GetExporterInstance(associatedProjectIdentifier.Type).MarkForExport(associatedProjectIdentifier, context);
				// Add collection info
				AddMarkedChildEntity(associatedProjectIdentifier, "ObjectifTaskConfigurations", entityIdentifier, context);
			}
			// Referenced entities are only marked for export and are not linked as children,
			// because the file points to them through XMI id attributes.
			var associatedContextElementIdentifier = this.GetAssociatedContextElementIdentifier(entity, context);
			if (associatedContextElementIdentifier != null)
			{
				// Pass the export flag forward
				context.GetExporterInstance(associatedContextElementIdentifier.Type).MarkForExport(associatedContextElementIdentifier, context);
			}
			var associatedExecutedExtensionIdentifier = this.GetAssociatedExecutedExtensionIdentifier(entity, context);
			if (associatedExecutedExtensionIdentifier != null)
			{
				// Pass the export flag forward
				context.GetExporterInstance(associatedExecutedExtensionIdentifier.Type).MarkForExport(associatedExecutedExtensionIdentifier, context);
			}
			var associatedGeneratedDocumentTemplateIdentifier = this.GetAssociatedGeneratedDocumentTemplateIdentifier(entity, context);
			if (associatedGeneratedDocumentTemplateIdentifier != null)
			{
				// Pass the export flag forward
				context.GetExporterInstance(associatedGeneratedDocumentTemplateIdentifier.Type).MarkForExport(associatedGeneratedDocumentTemplateIdentifier, context);
			}
		}

		/// <summary>
		/// Marks the children for export.
		/// </summary>
		/// <param name="entity">The entity.</param>
		/// <param name="entityIdentifier">The entity identifier.</param>
		/// <param name="context">Export action parameters.</param>
		public override void MarkChildren(ObjectifTaskConfiguration entity, EntityIdentifier entityIdentifier, ExportContext context)
		{
			// No children in current version.
		}

		/// <summary>
		/// Gets the UUID.
		/// </summary>
		/// <param name="entity">The entity.</param>
		/// <param name="context">The context.</param>
		/// <returns></returns>
		public override string GetUuid(ObjectifTaskConfiguration entity, ExportContext context)
		{
			return XmlConvert.ToString(entity.Uuid);
		}

		private static EntityIdentifier GetParentOrganizationIdentifier(ObjectifTaskConfiguration entity, ExportContext context)
		{
			var parentOrganization = entity.Organization;
			if (parentOrganization != null)
			{
				var parentOrganizationId = EntityManager.GetIdentifier(parentOrganization, context);
				// The runtime type is used, so the identifier names the concrete class. This
				// matters when the property returns a proxy or a derived type.
				return new EntityIdentifier(parentOrganization.GetType(), parentOrganizationId);
			}
			return null;
		}

		/// <summary>
		/// Gets the OUID.
		/// </summary>
		/// <param name="entity">The entity.</param>
		/// <param name="context">The context.</param>
		/// <returns></returns>
		public override string GetOuid(ObjectifTaskConfiguration entity, ExportContext context)
		{
			return XmlConvert.ToString(entity.Ouid);
		}

		private static EntityIdentifier GetParentProjectIdentifier(ObjectifTaskConfiguration entity, ExportContext context)
		{
			var parentProject = entity.Project;
			if (parentProject != null)
			{
				var parentProjectId = EntityManager.GetIdentifier(parentProject, context);
				return new EntityIdentifier(parentProject.GetType(), parentProjectId);
			}
			return null;
		}

		/// <summary>
		/// Gets the CUID.
		/// </summary>
		/// <param name="entity">The entity.</param>
		/// <param name="context">The context.</param>
		/// <returns></returns>
		public override string GetCuid(ObjectifTaskConfiguration entity, ExportContext context)
		{
			return XmlConvert.ToString(entity.Cuid);
		}

		/// <summary>
		/// Gets the revision point id last saved on the entity, or "-1" if the entity has no revision.
		/// </summary>
		/// <param name="entity">The entity for which the revision count is of interest</param>
		/// <param name="context">Export action parameters.</param>
		/// <returns>Returns the last revision point id, or -1 if there is no revision.</returns>
		public override long GetLastRevisionId(ObjectifTaskConfiguration entity, ExportContext context)
		{
			var lastObjectifTaskConfigurationRevision = entity.GetLastRevision(context.NHibernateSession);
			if (lastObjectifTaskConfigurationRevision != null)
			{
				return lastObjectifTaskConfigurationRevision.ObjectifTaskConfigurationRevisionPointId;
			}
			// -1 marks an entity with no saved revision, since revision point ids from stored
			// revisions are expected to be real ids.
			return -1;
		}


		private EntityIdentifier GetAssociatedContextElementIdentifier(ObjectifTaskConfiguration entity, ExportContext context)
		{
			// This repeats the filter used in WriteXmiReferenceAttributes, so a reference that is
			// not written is also not pulled into the export.
			if (!ExportReferenceEntity(entity, "ContextElement", context))
			{
				return null;
			}
			var referencedContextElement = entity.ContextElement;
			if (referencedContextElement == null)
			{
				return null;
			}
			var referencedContextElementId = EntityManager.GetIdentifier(referencedContextElement, context);
			return new EntityIdentifier(referencedContextElement.GetType(), referencedContextElementId);
		}

		private EntityIdentifier GetAssociatedExecutedExtensionIdentifier(ObjectifTaskConfiguration entity, ExportContext context)
		{
			if (!ExportReferenceEntity(entity, "ExecutedExtension", context))
			{
				return null;
			}
			var referencedExecutedExtension = entity.ExecutedExtension;
			if (referencedExecutedExtension == null)
			{
				return null;
			}
			var referencedExecutedExtensionId = EntityManager.GetIdentifier(referencedExecutedExtension, context);
			return new EntityIdentifier(referencedExecutedExtension.GetType(), referencedExecutedExtensionId);
		}

		private EntityIdentifier GetAssociatedGeneratedDocumentTemplateIdentifier(ObjectifTaskConfiguration entity, ExportContext context)
		{
			if (!ExportReferenceEntity(entity, "GeneratedDocumentTemplate", context))
			{
				return null;
			}
			var referencedGeneratedDocumentTemplate = entity.GeneratedDocumentTemplate;
			if (referencedGeneratedDocumentTemplate == null)
			{
				return null;
			}
			var referencedGeneratedDocumentTemplateId = EntityManager.GetIdentifier(referencedGeneratedDocumentTemplate, context);
			return new EntityIdentifier(referencedGeneratedDocumentTemplate.GetType(), referencedGeneratedDocumentTemplateId);
		}
	}
}
