/*
 * Exports an association entity to XMI by first delegating to the shared IElement exporter from
 * the context and then adding the association's own data: scalar values for both ends, and XMI id
 * references to the classes, class properties and attributes at each end. MarkDependencies must
 * run before writing. It marks every referenced entity for export, so the ids written by
 * WriteXmiReferenceAttributes point at entities that are also in the output. The private
 * identifier helpers apply the same ExportReferenceEntity checks as the writer. This keeps what
 * gets marked and what gets referenced in step.
 */
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using System.Xml;

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
    /// <summary>
    /// Export class for objects that support the IAssociation interface
    /// </summary>
    public class IAssociationExport : EntityExportBase<IAssociation, ExportContext>
    {

        #region IAssociation Support

        /// <summary>
        /// Base IElement attributes are written first, then the cardinality, ordering, uniqueness
        /// and standard flags, and the role name of each end. The flags go through XmlConvert, so
        /// they come out as the XML boolean forms "true" or "false" whatever the current culture
        /// is.
        /// </summary>
        public override void WriteXmiValueAttributes(IAssociation entity, XmlWriter writer, ExportContext context)
        {
            context.IElementExportInstance.WriteXmiValueAttributes(entity, writer, context);

            writer.WriteAttributeString("FirstCardinality", entity.FirstCardinality);
            writer.WriteAttributeString("FirstIsOrdered", XmlConvert.ToString(entity.FirstIsOrdered));
            writer.WriteAttributeString("FirstIsUnique", XmlConvert.ToString(entity.FirstIsUnique));
            writer.WriteAttributeString("FirstIsStandard", XmlConvert.ToString(entity.FirstIsStandard));
            writer.WriteAttributeString("SecondCardinality", entity.SecondCardinality);
            writer.WriteAttributeString("SecondIsOrdered", XmlConvert.ToString(entity.SecondIsOrdered));
            writer.WriteAttributeString("SecondIsUnique", XmlConvert.ToString(entity.SecondIsUnique));
            writer.WriteAttributeString("SecondIsStandard", XmlConvert.ToString(entity.SecondIsStandard));
            writer.WriteAttributeString("FirstRoleName", entity.FirstRoleName);
            writer.WriteAttributeString("SecondRoleName", entity.SecondRoleName);
            
            // Constraints and Note are optional. Each is written only when the context allows that
            // property and the value is non-null, so a missing attribute can mean either that the
            // value was excluded or that it was null.
            if (ExportProperty("Constraints", context) && entity.Constraints != null)
            {
                writer.WriteAttributeString("Constraints", entity.Constraints);
            }

            if (ExportProperty("Note", context) && entity.Note != null)
            {
                writer.WriteAttributeString("Note", entity.Note);
            }
        }

        /// <summary>
        /// Each reference becomes an attribute holding the target's XMI id, taken from the exporter
        /// for the target's kind (class property, class or attribute) in the context.
        /// </summary>
        public override void WriteXmiReferenceAttributes(IAssociation entity, XmlWriter writer, ExportContext context)
        {
            context.IElementExportInstance.WriteXmiReferenceAttributes(entity, writer, context);

            // The property and attribute ends are written only when ExportReferenceEntity allows
            // that reference name and the end is set. GetAssociatedFirstPropertyIdentifier and its
            // siblings make the same checks for marking.
            if (ExportReferenceEntity(entity, "FirstProperty", context) && entity.FirstProperty != null)
            {
                writer.WriteAttributeString("FirstProperty", context.IClassPropertyExportInstance.GetXmiId(entity.FirstProperty, context));
                
            }

            if (ExportReferenceEntity(entity, "SecondProperty", context) && entity.SecondProperty != null)
            {
                writer.WriteAttributeString("SecondProperty", context.IClassPropertyExportInstance.GetXmiId(entity.SecondProperty, context));
                
            }

            // The class ends are written for every association, with no ExportReferenceEntity
            // check. This matches MarkDependencies, which also marks both classes for every
            // association.
            writer.WriteAttributeString("FirstClass", context.IClassExportInstance.GetXmiId(entity.FirstClass, context));
            writer.WriteAttributeString("SecondClass", context.IClassExportInstance.GetXmiId(entity.SecondClass, context));

            if (ExportReferenceEntity(entity, "FirstAttribute", context) && entity.FirstAttribute != null)
            {
                writer.WriteAttributeString("FirstAttribute", context.IAttributeExportInstance.GetXmiId(entity.FirstAttribute, context));
                
            }

            if (ExportReferenceEntity(entity, "SecondAttribute", context) && entity.SecondAttribute != null)
            {
                writer.WriteAttributeString("SecondAttribute", context.IAttributeExportInstance.GetXmiId(entity.SecondAttribute, context));
                
            }
        }

        /// <summary>
        /// File streams, the object elements below and child marking come only from the IElement
        /// exporter; associations add nothing of their own to these.
        /// </summary>
        public override void WriteFileStreamReferences(IAssociation entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
        {
            context.IElementExportInstance.WriteFileStreamReferences(entity, entityIdentifier, writer, context);
        }

        public override void WriteFileStreams(IAssociation entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
        {
            context.IElementExportInstance.WriteFileStreams(entity, entityIdentifier, writer, context);
        }

        public override void WriteXmiObjectElements(IAssociation entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
        {
            context.IElementExportInstance.WriteXmiObjectElements(entity, entityIdentifier, writer, context);
        }

        /// <summary>
        /// The base dependencies are marked first. Then each referenced entity is sent to the
        /// exporter chosen by its runtime type, so its XMI id can be resolved when the reference
        /// attributes are written. A null identifier from a helper means the reference was excluded
        /// or unset, and nothing is marked for it.
        /// </summary>
        public override void MarkDependencies(IAssociation entity, EntityIdentifier entityIdentifier, ExportContext context)
        {
            context.IElementExportInstance.MarkDependencies(entity, entityIdentifier, context);

            EntityIdentifier firstPropertySourceIdentifier = GetAssociatedFirstPropertyIdentifier(entity, context);
            if (firstPropertySourceIdentifier != null)
            {
                context.GetExporterInstance(firstPropertySourceIdentifier.Type).MarkForExport(firstPropertySourceIdentifier, context);
                
            }

            EntityIdentifier secondPropertySourceIdentifier = GetAssociatedSecondPropertyIdentifier(entity, context);
            if (secondPropertySourceIdentifier != null)
            {
                context.GetExporterInstance(secondPropertySourceIdentifier.Type).MarkForExport(secondPropertySourceIdentifier, context);
                
            }
            
            // The class ends are marked without the null check used for the other ends, which
            // mirrors their unconditional write in WriteXmiReferenceAttributes.
            EntityIdentifier firstClassSourceIdentifier = GetAssociatedFirstClassIdentifier(entity, context);            
            context.GetExporterInstance(firstClassSourceIdentifier.Type).MarkForExport(firstClassSourceIdentifier, context);
           
            
            EntityIdentifier secondClassSourceIdentifier = GetAssociatedSecondClassIdentifier(entity, context);            
            context.GetExporterInstance(secondClassSourceIdentifier.Type).MarkForExport(secondClassSourceIdentifier, context);
            
            
            EntityIdentifier firstAttributeSourceIdentifier = GetAssociatedFirstAttributeIdentifier(entity, context);
            if (firstAttributeSourceIdentifier != null)
            {
                context.GetExporterInstance(firstAttributeSourceIdentifier.Type).MarkForExport(firstAttributeSourceIdentifier, context);
                
            }

            EntityIdentifier secondAttributeSourceIdentifier = GetAssociatedSecondAttributeIdentifier(entity, context);
            if (secondAttributeSourceIdentifier != null)
            {
                context.GetExporterInstance(secondAttributeSourceIdentifier.Type).MarkForExport(secondAttributeSourceIdentifier, context);
                
            }
        }

        public override void MarkChildren(IAssociation entity, EntityIdentifier entityIdentifier, ExportContext context)
        {
            context.IElementExportInstance.MarkChildren(entity, entityIdentifier, context);
        }

        /// <summary>
        /// All three ids come from the IElement exporter, so an association is identified exactly
        /// like any other element.
        /// </summary>
        public override string GetUuid(IAssociation entity, ExportContext context)
        {
            return context.IElementExportInstance.GetUuid(entity, context);
        }

        public override string GetOuid(IAssociation entity, ExportContext context)
        {
            return context.IElementExportInstance.GetOuid(entity, context);
        }

        public override string GetCuid(IAssociation entity, ExportContext context)
        {
            return context.IElementExportInstance.GetCuid(entity, context);
        }


        /// <summary>
        /// Returns null when the context excludes the FirstProperty reference or the association
        /// has no first property. Otherwise it builds an identifier from the property's runtime
        /// type and EntityManager's identifier for it.
        /// </summary>
        EntityIdentifier GetAssociatedFirstPropertyIdentifier(IAssociation entity, ExportContext context)
        {
            if (!ExportReferenceEntity(entity, "FirstProperty", context))
            {
                return null;
            }

            IClassProperty child = entity.FirstProperty;

            if (child == null)
            {
                return null;
            }

            // The runtime type is used, not IClassProperty, because MarkDependencies passes this
            // Type to GetExporterInstance to pick the exporter.
            return new EntityIdentifier(child.GetType(), EntityManager.GetIdentifier(child, context));
        }

        /// <summary>
        /// Gives the revision point id of the latest revision loaded through the context's
        /// NHibernate session, or -1 when the association has no revision.
        /// </summary>
        public override long GetLastRevisionId(IAssociation entity, ExportContext context)
        {
            IAssociationRevision revision = entity.GetLastRevision(context.NHibernateSession);
            return revision == null ? -1L : revision.IAssociationRevisionPointId;
        }


        EntityIdentifier GetAssociatedSecondPropertyIdentifier(IAssociation entity, ExportContext context)
        {
            if (!ExportReferenceEntity(entity, "SecondProperty", context))
            {
                return null;
            }

            IClassProperty child = entity.SecondProperty;

            if (child == null)
            {
                return null;
            }

            return new EntityIdentifier(child.GetType(), EntityManager.GetIdentifier(child, context));
        }

        /// <summary>
        /// Unlike the property and attribute helpers, the class helpers skip the
        /// ExportReferenceEntity check and return null only when the class end is unset.
        /// </summary>
        EntityIdentifier GetAssociatedFirstClassIdentifier(IAssociation entity, ExportContext context)
        {
            IClass child = entity.FirstClass;

            if (child == null)
            {
                return null;
            }

            return new EntityIdentifier(child.GetType(), EntityManager.GetIdentifier(child, context));
        }

        EntityIdentifier GetAssociatedSecondClassIdentifier(IAssociation entity, ExportContext context)
        {
            IClass child = entity.SecondClass;

            if (child == null)
            {
                return null;
            }

            return new EntityIdentifier(child.GetType(), EntityManager.GetIdentifier(child, context));
        }

        /// <summary>
        /// Same pattern as GetAssociatedFirstPropertyIdentifier, applied to the FirstAttribute
        /// reference and an IAttribute end.
        /// </summary>
        EntityIdentifier GetAssociatedFirstAttributeIdentifier(IAssociation entity, ExportContext context)
        {
            if (!ExportReferenceEntity(entity, "FirstAttribute", context))
            {
                return null;
            }

            IAttribute child = entity.FirstAttribute;

            if (child == null)
            {
                return null;
            }

            return new EntityIdentifier(child.GetType(), EntityManager.GetIdentifier(child, context));
        }

        EntityIdentifier GetAssociatedSecondAttributeIdentifier(IAssociation entity, ExportContext context)
        {
            if (!ExportReferenceEntity(entity, "SecondAttribute", context))
            {
                return null;
            }

            IAttribute child = entity.SecondAttribute;

            if (child == null)
            {
                return null;
            }

            return new EntityIdentifier(child.GetType(), EntityManager.GetIdentifier(child, context));
        }

        #endregion
    }
}
