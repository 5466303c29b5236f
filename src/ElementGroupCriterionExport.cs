/*
 * Produces the XMI export for an element group criterion. The only data it writes is a reference
 * attribute to the criterion's stereotype; value attributes, file streams and object elements are
 * left empty. MarkDependencies runs before writing: it attaches the criterion as a child of its
 * element group and marks both the group and any stereotype for export. The identifier getters
 * format the entity's uuid, ouid and cuid with XmlConvert. GetLastRevisionId reads the newest
 * revision through the NHibernate session held on the export context.
 */
using System;
using System.Xml;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
    public class ElementGroupCriterionExport : EntityExportBase<ElementGroupCriterion, ExportContext>
    {

        public override void WriteXmiValueAttributes(ElementGroupCriterion/*!*/ entity, XmlWriter writer, ExportContext/*!*/ context)
        {
        }

        public override void WriteXmiReferenceAttributes(ElementGroupCriterion/*!*/ entity, XmlWriter writer, ExportContext/*!*/ context)
        {
            // The stereotype is not written inline. It is written as a reference whose XMI id
            // comes from the stereotype exporter kept on the context.
            writer.WriteAttributeString("StereoType", context.IStereoTypeExportInstance.GetXmiId(entity.StereoType, context));
        }

        public override void WriteFileStreamReferences(ElementGroupCriterion/*!*/ entity, EntityIdentifier/*!*/ entityIdentifier, XmlWriter/*!*/ writer, ExportContext/*!*/ context)
        {
        }

        public override void WriteFileStreams(ElementGroupCriterion/*!*/ entity, EntityIdentifier/*!*/ entityIdentifier, XmlWriter/*!*/ writer, ExportContext/*!*/ context)
        {
        }

        public override void WriteXmiObjectElements(ElementGroupCriterion/*!*/ entity, EntityIdentifier/*!*/ entityIdentifier, XmlWriter/*!*/ writer, ExportContext/*!*/ context)
        {
        }

        /// <summary>
        /// A criterion is exported as a child of its element group, under ElementGroupCriteria, so
        /// the group is marked for export before the child is attached to it. The group lookup returns
        /// null when the group is missing, and the following .Type access then throws; a missing
        /// stereotype is not marked.
        /// </summary>
        public override void MarkDependencies(ElementGroupCriterion/*!*/ entity, EntityIdentifier entityIdentifier, ExportContext/*!*/ context)
        {

            EntityIdentifier parentElementGroupIdentifier = GetParentElementGroupIdentifier(entity, context);
            // The HasParent flag on this criterion's identifier records that the criterion is
            // nested under another entity rather than exported at the top level.
            entityIdentifier.HasParent = true;
            context.GetExporterInstance(parentElementGroupIdentifier.Type).MarkForExport(parentElementGroupIdentifier, context);
            AddMarkedChildEntity(parentElementGroupIdentifier, "ElementGroupCriteria", entityIdentifier, context);
            // The stereotype is optional, so it is marked for export only when the criterion has
            // one.
            EntityIdentifier associatedStereoTypeIdentifier = GetAssociatedStereoTypeIdentifier(entity, context);
            if (associatedStereoTypeIdentifier != null)
            {
                // The exporter is looked up from the identifier's runtime type, so the exporter
                // for the stereotype's concrete class does the marking.
                context.GetExporterInstance(associatedStereoTypeIdentifier.Type).MarkForExport(associatedStereoTypeIdentifier, context);
            }
        }

        public override void MarkChildren(ElementGroupCriterion/*!*/ entity, EntityIdentifier/*!*/ entityIdentifier, ExportContext/*!*/ context)
        {
        }

        public override string GetUuid(ElementGroupCriterion entity, ExportContext context)
        {
            // XmlConvert gives a culture-independent XML text form of the identifier. GetOuid and
            // GetCuid below use the same conversion.
            return XmlConvert.ToString(entity.Uuid);
        }

        /// <summary>
        /// Returns null when the criterion has no element group. Otherwise the identifier pairs the
        /// group's runtime type with the id that EntityManager gives it within this export context.
        /// </summary>
        private static EntityIdentifier GetParentElementGroupIdentifier(ElementGroupCriterion/*!*/ entity, ExportContext/*!*/ context)
        {
            ElementGroup parentelementgroup = entity.ElementGroup;
            if (parentelementgroup != null)
            {
                return new EntityIdentifier(parentelementgroup.GetType(), EntityManager.GetIdentifier(parentelementgroup, context));
            }
            return null;
        }

        public override string GetOuid(ElementGroupCriterion entity, ExportContext context)
        {
            return XmlConvert.ToString(entity.Ouid);
        }

        /// <summary>
        /// Same pattern as the group lookup: a null stereotype yields null, which MarkDependencies
        /// checks before marking.
        /// </summary>
        private EntityIdentifier GetAssociatedStereoTypeIdentifier(ElementGroupCriterion/*!*/ entity, ExportContext/*!*/ context)
        {

            IStereoType associatedstereotype = entity.StereoType;
            if (associatedstereotype == null) return null;

            return new EntityIdentifier(associatedstereotype.GetType(), EntityManager.GetIdentifier(associatedstereotype, context));
        }

        public override string GetCuid(ElementGroupCriterion/*!*/ entity, ExportContext context)
        {
            return XmlConvert.ToString(entity.Cuid);
        }

        public override long GetLastRevisionId(ElementGroupCriterion/*!*/ entity, ExportContext/*!*/ context)
        {
            // The revision is read through the session on the context, so this needs an open
            // NHibernate session.
            ElementGroupCriterionRevision revision = entity.GetLastRevision(context.NHibernateSession);
            if (revision != null)
            {
                return revision.ElementGroupCriterionRevisionPointId;
            }
            // Without any revision, -1 is returned in place of a revision point id.
            return -1;
        }
    }
}
