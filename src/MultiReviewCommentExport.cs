/*
 * Exports a MultiReviewComment to XMI by delegating almost everything to the IDependsRelationship
 * exporter held in the context. References, file streams, object elements, dependency and child
 * marking, and the three unique identifiers all come from that delegate. This class adds only the
 * IsNecessary, Comment and CumulativeReviewComments attributes after the shared ones. The last
 * revision id is read through the NHibernate session, with -1 when there is none.
 */
using System;
using System.Xml;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
    /// <summary>
    /// Class containing the implementation of all abstract members needed for the entity MultiReviewComment and its dependent entities.
    /// </summary>
    public class MultiReviewCommentExport : EntityExportBase<MultiReviewComment, ExportContext>
    {

        #region Export

        #region Add attributes

        public override void WriteXmiValueAttributes(MultiReviewComment entity, XmlWriter writer, ExportContext context)
        {

            // Shared attributes are written first, so they come before this entity's own
            // attributes on the element.
            context.IDependsRelationshipExportInstance.WriteXmiValueAttributes(entity, writer, context);

            // Always written, whatever ExportProperty returns, as the XML boolean text "true" or
            // "false".
            writer.WriteAttributeString("IsNecessary", XmlConvert.ToString(entity.IsNecessary));

            // Written only when the property is selected for export and is not null; an empty
            // string still produces an attribute.
            if ((this.ExportProperty("Comment", context)) && (entity.Comment != null))
            {
                writer.WriteAttributeString("Comment", entity.Comment);
            }

            // Follows the same rule as Comment: the property must be selected and the value
            // non-null.
            if ((this.ExportProperty("CumulativeReviewComments", context)) && (entity.CumulativeReviewComments != null))
            {
                writer.WriteAttributeString("CumulativeReviewComments", entity.CumulativeReviewComments);
            }
        }

        public override void WriteXmiReferenceAttributes(MultiReviewComment entity, XmlWriter writer, ExportContext context)
        {
            context.IDependsRelationshipExportInstance.WriteXmiReferenceAttributes(entity, writer, context);
        }

        public override void WriteFileStreamReferences(MultiReviewComment entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
        {
            context.IDependsRelationshipExportInstance.WriteFileStreamReferences(entity, entityIdentifier, writer, context);

        }

        public override void WriteFileStreams(MultiReviewComment entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
        {
            context.IDependsRelationshipExportInstance.WriteFileStreams(entity, entityIdentifier, writer, context);

        }

        public override void WriteXmiObjectElements(MultiReviewComment entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
        {
            context.IDependsRelationshipExportInstance.WriteXmiObjectElements(entity, entityIdentifier, writer, context);

        }
        #endregion Add attributes

        #region Writing the dependencies

        public override void MarkDependencies(MultiReviewComment entity, EntityIdentifier entityIdentifier, ExportContext context)
        {
            context.IDependsRelationshipExportInstance.MarkDependencies(entity, entityIdentifier, context);
        }
        #endregion Writing the dependencies

        #region Writing the children

        /// <summary>
        /// Child marking is left entirely to the delegate, so this entity adds no children of its
        /// own to the export.
        /// </summary>
        public override void MarkChildren(MultiReviewComment entity, EntityIdentifier entityIdentifier, ExportContext context)
        {
        context.IDependsRelationshipExportInstance.MarkChildren(entity, entityIdentifier, context);
        }

        #endregion Writing the children


        #region Attribute handling

        /// <summary>
        /// The three identifiers are read through the delegate rather than from the entity
        /// directly, so they follow whatever format that exporter produces.
        /// </summary>
        public override string GetUuid(MultiReviewComment entity, ExportContext context)
        {
            return context.IDependsRelationshipExportInstance.GetUuid(entity, context);
        }
        public override string GetOuid(MultiReviewComment entity, ExportContext context)
        {
            return context.IDependsRelationshipExportInstance.GetOuid(entity, context);
        }
        public override string GetCuid(MultiReviewComment entity, ExportContext context)
        {
            return context.IDependsRelationshipExportInstance.GetCuid(entity, context);
        }
        #endregion Attribute handling

        #region Revision handling

        /// <summary>
        /// Returns the revision point id of the newest revision, or -1 when the entity has no
        /// revision at all.
        /// </summary>
        public override long GetLastRevisionId(MultiReviewComment entity, ExportContext context)
        {
            MultiReviewCommentRevision result = entity.GetLastRevision(context.NHibernateSession);
            if (result != null)
            {
                return result.MultiReviewCommentRevisionPointId;
            }
            else
            {
                return -1;
            }
        }
#endregion Revision handling
        #endregion Export
    }
}
