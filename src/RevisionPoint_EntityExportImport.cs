using System;
using System.Xml;

using log4net;

using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
    /// <summary>
    /// The export class for <see cref="RevisionPoint"/>.
    /// </summary>
	public class RevisionPointExport : EntityExportBase<RevisionPoint, ExportContext>
	{
 
		/// <summary>
		/// Writes the attributes of the given <see cref="RevisionPoint"/>  to the given XmlWriter.
		/// </summary>
		/// <param name="entity">The instance of the <see cref="RevisionPoint"/> to write the properties to.</param>
		/// <param name="writer">The XmlWriter to write XMI content to.</param>
		/// <param name="context">An instance of the export process provides required information for the export process, i.e., user, project, ...</param>
		public override void WriteXmiValueAttributes(RevisionPoint entity, XmlWriter writer, ExportContext context)
		{
			// Time is always written, with no ExportProperty check, and is serialised as UTC in
			// XmlConvert form.
			writer.WriteAttributeString("Time", System.Xml.XmlConvert.ToString(entity.Time, XmlDateTimeSerializationMode.Utc));

			// Optional values are written only when the property is enabled for export and has a
			// value. A null or empty nullable value leaves the attribute out entirely rather than
			// writing an empty string.
			if(ExportProperty("Description", context) && entity.Description != null)
			{
				writer.WriteAttributeString("Description", entity.Description);
			}

			if(ExportProperty("SystemUuid", context))
			{
				if(entity.SystemUuid.HasValue)
				{
					// XmlConvert writes the Guid in its standard hyphenated form without braces.
					writer.WriteAttributeString("SystemUuid", System.Xml.XmlConvert.ToString(entity.SystemUuid.Value));
				}
			}

			if(ExportProperty("UserName", context) && entity.UserName != null)
			{
				writer.WriteAttributeString("UserName", entity.UserName);
			}

			if(ExportProperty("DatabaseUserId", context))
			{
				if(entity.DatabaseUserId.HasValue)
				{
					writer.WriteAttributeString("DatabaseUserId", System.Xml.XmlConvert.ToString(entity.DatabaseUserId.Value));
				}
			}

			if(ExportProperty("IsPublished", context))
			{
				if(entity.IsPublished.HasValue)
				{
					// XmlConvert writes booleans as lowercase "true" or "false".
					writer.WriteAttributeString("IsPublished", System.Xml.XmlConvert.ToString(entity.IsPublished.Value));
				}
			}

		}

		/// <summary>
		/// Writes cross references of the given <see cref="RevisionPoint"/> to the given XmlWriter.
		/// </summary>
		/// <param name="entity">The instance of the <see cref="RevisionPoint"/> to write the references to.</param>
		/// <param name="writer">The XmlWriter to write XMI to.</param>
		/// <param name="context">An instance of the export process provides required information for the export process, i.e., user, project, ...</param>
		public override void WriteXmiReferenceAttributes(RevisionPoint entity, XmlWriter writer, ExportContext context)
		{
			// This condition is the same one GetAssociatedVersionControlCommitIdentifier uses. If
			// a commit is written here as an xmi id reference but never marked in
			// MarkDependencies, the export points at an element that is not in the output.
			if (ExportReferenceEntity(entity, "VersionControlCommit", context))
			{
				if(entity.VersionControlCommit != null)
				{
					writer.WriteAttributeString("VersionControlCommit", context.VersionControlCommitExportInstance.GetXmiId(entity.VersionControlCommit, context));
				}
			}
		}

		/// <summary>
		/// Writes relevant references to FileStreams to the export file
		/// </summary>
		/// <param name="entity">The entity to be exported.</param>
		/// <param name="entityIdentifier">The EntityIdentifier of the entity to be exported.</param>
		/// <param name="writer">The XmlWriter instance to write to.</param>
		/// <param name="context">An instance of the export process provides required information for the export process, i.e., user, project, ...</param>
		public override void WriteFileStreamReferences(RevisionPoint entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
		{
		}

		/// <summary>
		/// Writes relevant FileStreams to the export file
		/// </summary>
		/// <param name="entity">The entity to be exported.</param>
		/// <param name="entityIdentifier">The EntityIdentifier of the entity to be exported.</param>
		/// <param name="writer">The XmlWriter instance to write to.</param>
		/// <param name="context">An instance of the export process provides required information for the export process, i.e., user, project, ...</param>
		public override void WriteFileStreams(RevisionPoint entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
		{
		}

		/// <summary>
		/// Writes all 1:n children that should be stored as xmi child tags to the given XmlWriter.
		/// </summary>
		/// <param name="entity">The instance of the <see cref="RevisionPoint"/> to write the children to.</param>
		/// <param name="entityIdentifier">The EntityIdentifier of the entity to be exported.</param>
		/// <param name="writer">The XmlWriter instance.</param>
		/// <param name="context">An instance of the export process provides required information for the export process, i.e., user, project, ...</param>
		public override void WriteXmiObjectElements(RevisionPoint entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
		{			

		}

		/// <summary>
		/// Marks all related entities as to be exported.
		/// </summary>
		/// <param name="entity">The entity.</param>
		/// <param name="entityIdentifier">The entity identifier.</param>
		/// <param name="context">An instance of the export process provides required information for the export process, i.e., user, project, ...</param>
		public override void MarkDependencies(RevisionPoint entity, EntityIdentifier entityIdentifier, ExportContext context)
		{
			// A revision point only depends on its commit; it has no children to mark, which is
			// why MarkChildren is empty.
			var versionControlCommitIdentifier = GetAssociatedVersionControlCommitIdentifier(entity, context);

			if (versionControlCommitIdentifier != null)
			{
				// The exporter is chosen by the commit's runtime type from the identifier. If the
				// entity is a proxy or a subclass, that type is what gets looked up.
				context.GetExporterInstance(versionControlCommitIdentifier.Type).MarkForExport(versionControlCommitIdentifier, context);
			}
		}

		/// <summary>
		/// Marks all children as to be exported.
		/// </summary>
		/// <param name="entity">The instance of the <see cref="RevisionPoint"/>.</param>
		/// <param name="entityIdentifier">The EntityIdentifier of the entity to be exported.</param>
		/// <param name="context">An instance of the export process provides required information for the export process, i.e., user, project, ...</param>
		public override void MarkChildren(RevisionPoint entity, EntityIdentifier entityIdentifier, ExportContext context)
		{			
		}

		/// <summary>
		/// Returns the uuid of the given entity.
		/// </summary>
		/// <param name="entity">The entity.</param>
		/// <param name="context">An instance of the export process provides required information for the export process, i.e., user, project, ...</param>
		/// <returns>Always <c>null</c>, as revision points have no uuid.</returns>
		public override String GetUuid(RevisionPoint entity, ExportContext context)
		{
			// Revision points are exported without uuid, ouid or cuid, so they are matched by xmi
			// id only.
			return null;
		}

		/// <summary>
		/// Returns the ouid of the given entity.
		/// </summary>
		/// <param name="entity">The entity.</param>
		/// <param name="context">An instance of the export process provides required information for the export process, i.e., user, project, ...</param>
		/// <returns>Always <c>null</c>, as revision points have no ouid.</returns>
		public override String GetOuid(RevisionPoint entity, ExportContext context)
		{
			return null;
		}

		/// <summary>
		/// Returns the cuid of the given entity.
		/// </summary>
		/// <param name="entity">The entity.</param>
		/// <param name="context">An instance of the export process provides required information for the export process, i.e., user, project, ...</param>
		/// <returns>Always <c>null</c>, as revision points have no cuid.</returns>
		public override String GetCuid(RevisionPoint entity, ExportContext context)
		{
			return null;
		}

		private EntityIdentifier GetAssociatedVersionControlCommitIdentifier(RevisionPoint entity,
			ExportContext context)
		{
			if (ExportReferenceEntity(entity, "VersionControlCommit", context))
			{
				var entityObject = entity.VersionControlCommit;
				// The identifier is built from the commit's runtime type and the id that
				// EntityManager resolves. No identifier is produced when the commit is null or its
				// export is disabled.
				return entityObject != null
					? new EntityIdentifier(entityObject.GetType(), EntityManager.GetIdentifier(entityObject, context))
					: null;
			}

			return null;
		}
	}
}
