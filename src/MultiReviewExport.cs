/*
 * Exports a MultiReview to XMI by writing its own value attributes after those of the IElement
 * exporter in the context. References, file streams, object elements, dependency and child
 * marking, and the unique identifiers are delegated to that same exporter. The class adds Content,
 * DueDate, ReviewKind, IsNecessary and CumulativeReviewComments, and some of these depend on
 * ExportProperty selection. The last revision id comes from the NHibernate session, or -1 when
 * there is none.
 */
using System;
using System.Linq.Expressions;
using System.Xml;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
    /// <summary>
    /// Class containing the implementation of all abstract members needed for the entity MultiReview and its dependent entities.
    /// </summary>
    public class MultiReviewExport : EntityExportBase<MultiReview, ExportContext>
    {

        #region Export

        #region Add attributes

        public override void WriteXmiValueAttributes(MultiReview entity, XmlWriter writer, ExportContext context)
        {
            
            // Element-level attributes are written first, ahead of the review's own attributes.
            context.IElementExportInstance.WriteXmiValueAttributes(entity, writer, context);

            // Content is written only when it is selected and not null; an empty string is still
            // written.
            if ((this.ExportProperty("Content", context)) && (entity.Content != null))
            {
                writer.WriteAttributeString("Content", entity.Content);
            }

            // DueDate is nullable, so a selected but empty date writes no attribute. A set value
            // is serialized in UTC mode, which converts a Local or Unspecified time to UTC before
            // writing.
            if (this.ExportProperty("DueDate", context))
            {
                if (entity.DueDate.HasValue)
                    writer.WriteAttributeString("DueDate", System.Xml.XmlConvert.ToString(entity.DueDate.Value, System.Xml.XmlDateTimeSerializationMode.Utc));
            }

            // ReviewKind and IsNecessary are always written, whatever ExportProperty returns; the
            // enum text comes from context.XmlEnumConvert.
            writer.WriteAttributeString("ReviewKind", context.XmlEnumConvert.ToString(entity.ReviewKind));

            writer.WriteAttributeString("IsNecessary", XmlConvert.ToString(entity.IsNecessary));

            // Written under the same selection and non-null rule as Content.
            if ((this.ExportProperty("CumulativeReviewComments", context)) && (entity.CumulativeReviewComments != null))
            {
                writer.WriteAttributeString("CumulativeReviewComments", entity.CumulativeReviewComments);
            }
        }

        public override void WriteXmiReferenceAttributes(MultiReview entity, XmlWriter writer, ExportContext context)
        {
            context.IElementExportInstance.WriteXmiReferenceAttributes(entity, writer, context);
        }

        public override void WriteFileStreamReferences(MultiReview entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
        {
            context.IElementExportInstance.WriteFileStreamReferences(entity, entityIdentifier, writer, context);

        }

        public override void WriteFileStreams(MultiReview entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
        {
            context.IElementExportInstance.WriteFileStreams(entity, entityIdentifier, writer, context);

        }

        public override void WriteXmiObjectElements(MultiReview entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
        {
            context.IElementExportInstance.WriteXmiObjectElements(entity, entityIdentifier, writer, context);

        }
        #endregion Add attributes

        #region Writing the dependencies

        public override void MarkDependencies(MultiReview entity, EntityIdentifier entityIdentifier, ExportContext context)
        {
            context.IElementExportInstance.MarkDependencies(entity, entityIdentifier, context);
        }
        #endregion Writing the dependencies

        #region Writing the children

        /// <summary>
        /// No review-specific children are marked; the delegate decides which children are
        /// exported.
        /// </summary>
        public override void MarkChildren(MultiReview entity, EntityIdentifier entityIdentifier, ExportContext context)
        {
        context.IElementExportInstance.MarkChildren(entity, entityIdentifier, context);
        }

        #endregion Writing the children


        #region Attribute handling

        public override string GetUuid(MultiReview entity, ExportContext context)
        {
            return context.IElementExportInstance.GetUuid(entity, context);
        }
        public override string GetOuid(MultiReview entity, ExportContext context)
        {
            return context.IElementExportInstance.GetOuid(entity, context);
        }
        public override string GetCuid(MultiReview entity, ExportContext context)
        {
            return context.IElementExportInstance.GetCuid(entity, context);
        }
        #endregion Attribute handling

        #region Revision handling

        /// <summary>
        /// Returns the newest revision's revision point id, or -1 when no revision exists, matching
        /// the convention of the MultiReviewComment exporter.
        /// </summary>
        public override long GetLastRevisionId(MultiReview entity, ExportContext context)
        {
            MultiReviewRevision result = entity.GetLastRevision(context.NHibernateSession);
            if (result != null)
            {
                return result.MultiReviewRevisionPointId;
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
