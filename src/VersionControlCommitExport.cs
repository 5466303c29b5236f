/*
 * Writes a VersionControlCommit entity as XMI attributes, linking its RevisionPoint by reference
 * instead of nesting it. The core commit fields and the kind are always written. The three file
 * lists and the identifier and name pair appear only when the context exports that property and
 * the value is non-null. MarkDependencies marks the referenced RevisionPoint for export as well,
 * unless the commit has none. A commit has no children, file streams or unique identifiers.
 */
using System;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using System.Xml;

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport {
	public class VersionControlCommitExport : EntityExportBase<VersionControlCommit, ExportContext> {

		/// <summary>
		/// CommitTimeStamp is written in UTC serialization mode. The five optional string
		/// attributes are omitted when null rather than written empty.
		/// </summary>
		public override void WriteXmiValueAttributes(VersionControlCommit entity, XmlWriter writer, ExportContext context) {
			writer.WriteAttributeString("CommitId", entity.CommitId);
			writer.WriteAttributeString("CommitTreeId", entity.CommitTreeId);
			writer.WriteAttributeString("CommitMessage", entity.CommitMessage);
			writer.WriteAttributeString("CommitTimeStamp", XmlConvert.ToString(entity.CommitTimeStamp, XmlDateTimeSerializationMode.Utc));
			writer.WriteAttributeString("Author", entity.Author);
			writer.WriteAttributeString("CommitUrl", entity.CommitUrl);
			writer.WriteAttributeString("RepositoryId", entity.RepositoryId);
			writer.WriteAttributeString("RepositoryName", entity.RepositoryName);
			if(ExportProperty("AddedFiles", context) && entity.AddedFiles != null) {
				writer.WriteAttributeString("AddedFiles", entity.AddedFiles);
			}
			if(ExportProperty("ModifiedFiles", context) && entity.ModifiedFiles != null) {
				writer.WriteAttributeString("ModifiedFiles", entity.ModifiedFiles);
			}
			if(ExportProperty("RemovedFiles", context) && entity.RemovedFiles != null) {
				writer.WriteAttributeString("RemovedFiles", entity.RemovedFiles);
			}
			if(ExportProperty("VersionControlCommitIdentifier", context) && entity.VersionControlCommitIdentifier != null) {
				writer.WriteAttributeString("VersionControlCommitIdentifier", entity.VersionControlCommitIdentifier);
			}
			if(ExportProperty("VersionControlCommitName", context) && entity.VersionControlCommitName != null) {
				writer.WriteAttributeString("VersionControlCommitName", entity.VersionControlCommitName);
			}
			// The kind is converted through the context's XmlEnumConvert, so its XML spelling
			// comes from that converter and not from the enum's ToString.
			writer.WriteAttributeString("VersionControlCommitKind", context.XmlEnumConvert.ToString(entity.VersionControlCommitKind));
				}

		/// <summary>
		/// The RevisionPoint is written as the XMI id that the RevisionPoint exporter gives it, not
		/// as a nested element.
		/// </summary>
		public override void WriteXmiReferenceAttributes(VersionControlCommit entity, XmlWriter writer, ExportContext context) {
			writer.WriteAttributeString("RevisionPoint", context.RevisionPointExportInstance.GetXmiId(entity.RevisionPoint, context));
			}
		
		public override void WriteFileStreamReferences(VersionControlCommit entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context) {
			
		}

		public override void WriteFileStreams(VersionControlCommit entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context) {
			
		}
		
		/// <summary>
		/// Nothing is nested under a commit, and MarkChildren likewise marks nothing.
		/// </summary>
		public override void WriteXmiObjectElements(VersionControlCommit entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context) {
		}

		/// <summary>
		/// A commit without a RevisionPoint has no dependency to mark. Unlike a parent link, the
		/// revision point is only marked for export and is not recorded as owning this commit.
		/// </summary>
		public override void MarkDependencies(VersionControlCommit entity, EntityIdentifier entityIdentifier, ExportContext context) {
			EntityIdentifier assocRevisionPointIdentifier = GetAssociatedRevisionPointIdentifier(entity, context);
			if (assocRevisionPointIdentifier == null) {
				return;
			}
			context.GetExporterInstance(assocRevisionPointIdentifier.Type).MarkForExport(assocRevisionPointIdentifier, context);
						}
		
		public override void MarkChildren(VersionControlCommit entity, EntityIdentifier entityIdentifier, ExportContext context) {
		}

		/// <summary>
		/// Commits export no Uuid, Ouid or Cuid.
		/// </summary>
		public override string GetUuid(VersionControlCommit entity, ExportContext context) {
			return null;
		}
		/// <summary>
		/// Builds the identifier from the RevisionPoint's runtime type and EntityManager's id for
		/// it, or returns null when none is set.
		/// </summary>
		private EntityIdentifier GetAssociatedRevisionPointIdentifier(VersionControlCommit entity, ExportContext context) {
			RevisionPoint revisionPoint = entity.RevisionPoint;
			if (revisionPoint == null) {
				return null;
			}
			return new EntityIdentifier(revisionPoint.GetType(), EntityManager.GetIdentifier(revisionPoint, context));
		}
		public override string GetOuid(VersionControlCommit entity, ExportContext context) {
			return null;
		}
		
		public override string GetCuid(VersionControlCommit entity, ExportContext context) {
			return null;
		}
			}
}
