/*
 * Exports ModelActivityElement entities. The generic element exporter writes the shared part
 * first, then this class adds the element's own attributes and its two optional references, to an
 * object class and to a called model activity. Optional values are written only when
 * ExportProperty or ExportReferenceEntity allows the named property and the value is non-null; a
 * missing value omits the attribute instead of writing an empty one. MarkDependencies uses the
 * same ExportReferenceEntity checks as the reference writer, so each target that can be named in
 * an attribute is also marked for export. Identity and the remaining writes go to
 * context.IElementExportInstance.
 */
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using System;
using System.Xml;

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
    public class ModelActivityElementExport : EntityExportBase<ModelActivityElement, ExportContext>
    {
        public override void WriteXmiValueAttributes(ModelActivityElement entity, XmlWriter writer, ExportContext context)
        {
            // Base element attributes come first, so the shared ones precede the activity-specific
            // ones on the element. Kind and ForkJoinKind are always written, using the context's
            // enum converter.
            context.IElementExportInstance.WriteXmiValueAttributes(entity, writer, context);
            writer.WriteAttributeString("Kind", context.XmlEnumConvert.ToString(entity.Kind));

            if (ExportProperty("Note", context) && (entity.Note != null))
            {
                writer.WriteAttributeString("Note", entity.Note);
            }

            if (ExportProperty("ObjectIsMultiple", context))
            {
                // ObjectIsMultiple is nullable. A null value leaves the attribute out, while false
                // is written as "false", so unset and false stay distinguishable in the output.
                if (entity.ObjectIsMultiple != null)
                {
                    writer.WriteAttributeString("ObjectIsMultiple", XmlConvert.ToString(entity.ObjectIsMultiple.Value));
                }
            }

            if (ExportProperty("ObjectState", context) && (entity.ObjectState != null))
            {
                writer.WriteAttributeString("ObjectState", entity.ObjectState);
            }

            writer.WriteAttributeString("ForkJoinKind", context.XmlEnumConvert.ToString(entity.ForkJoinKind));
        }

        public override void WriteXmiReferenceAttributes(ModelActivityElement entity, XmlWriter writer, ExportContext context)
        {
            context.IElementExportInstance.WriteXmiReferenceAttributes(entity, writer, context);

            // Add the ObjectClass reference attribute, if the property is valid. 
            if (ExportReferenceEntity(entity, "ObjectClass", context) && (entity.ObjectClass != null))
            {
                // The attribute holds the target's XMI id from the class exporter, not the object
                // itself. The target therefore has to be exported as well, which MarkDependencies
                // arranges.
                writer.WriteAttributeString("ObjectClass", context.IClassExportInstance.GetXmiId(entity.ObjectClass, context));
            }

            // Add the CalledModelActivity reference attribute, if the property is valid. 
            if (ExportReferenceEntity(entity, "CalledModelActivity", context) && (entity.CalledModelActivity != null))
            {
                writer.WriteAttributeString("CalledModelActivity", context.ModelActivityExportInstance.GetXmiId(entity.CalledModelActivity, context));
            }
        }

        public override void WriteFileStreamReferences(ModelActivityElement entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
        {
            context.IElementExportInstance.WriteFileStreamReferences(entity, entityIdentifier, writer, context);
        }

        public override void WriteFileStreams(ModelActivityElement entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
        {
            context.IElementExportInstance.WriteFileStreams(entity, entityIdentifier, writer, context);
        }

        public override void WriteXmiObjectElements(ModelActivityElement entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
        {
            context.IElementExportInstance.WriteXmiObjectElements(entity, entityIdentifier, writer, context);
        }

        public override void MarkDependencies(ModelActivityElement entity, EntityIdentifier entityIdentifier, ExportContext context)
        {
            // Runs the base element marking first, then marks the two referenced entities. Each
            // helper returns null when its reference is filtered out or empty, and in that case
            // nothing is marked for it.
            context.IElementExportInstance.MarkDependencies(entity, entityIdentifier, context);

            EntityIdentifier associatedObjectClassIdentifier = GetAssociatedObjectClassIdentifier(entity, context);
            if (associatedObjectClassIdentifier != null)
            {
                // The exporter is looked up by the target's runtime type, because ObjectClass is
                // only typed as IClass and can hold any implementing type.
                context.GetExporterInstance(associatedObjectClassIdentifier.Type).MarkForExport(associatedObjectClassIdentifier, context);
            }

            EntityIdentifier associatedCalledModelActivityIdentifier = GetAssociatedCalledModelActivityIdentifier(entity, context);
            if (associatedCalledModelActivityIdentifier != null)
            {
                context.GetExporterInstance(associatedCalledModelActivityIdentifier.Type).MarkForExport(associatedCalledModelActivityIdentifier, context);
            }
        }

        public override void MarkChildren(ModelActivityElement entity, EntityIdentifier entityIdentifier, ExportContext context)
        {
            context.IElementExportInstance.MarkChildren(entity, entityIdentifier, context);
        }

        public override string GetUuid(ModelActivityElement entity, ExportContext context)
        {
            return context.IElementExportInstance.GetUuid(entity, context);
        }

        public override string GetOuid(ModelActivityElement entity, ExportContext context)
        {
            return context.IElementExportInstance.GetOuid(entity, context);
        }

        /// <summary>
        /// Mirrors the ObjectClass gate in WriteXmiReferenceAttributes. If the two checks drift
        /// apart, a written reference could name an entity that was never exported, or an
        /// unreferenced class could be pulled into the export.
        /// </summary>
        private EntityIdentifier GetAssociatedObjectClassIdentifier(ModelActivityElement entity, ExportContext context)
        {
            if (!ExportReferenceEntity(entity, "ObjectClass", context))
            {
                return null;
            }

            IClass entityObjectClass = entity.ObjectClass;
            if (entityObjectClass != null)
            {
                Type entityObjectClassType = entityObjectClass.GetType();
                return new EntityIdentifier(entityObjectClassType, EntityManager.GetIdentifier(entityObjectClass, context));
            }

            return null;
        }

        public override string GetCuid(ModelActivityElement entity, ExportContext context)
        {
            return context.IElementExportInstance.GetCuid(entity, context);
        }

        /// <summary>
        /// Returns the revision point id of the newest revision read through the NHibernate
        /// session, or -1 when the entity has none.
        /// </summary>
        public override long GetLastRevisionId(ModelActivityElement entity, ExportContext context)
        {
            ModelActivityElementRevision revision = entity.GetLastRevision(context.NHibernateSession);
            if (revision != null)
            {
                return revision.ModelActivityElementRevisionPointId;
            }

            return -1;
        }

        /// <summary>
        /// Follows the same pattern as the ObjectClass helper. It is gated by ExportReferenceEntity
        /// on "CalledModelActivity", then builds the identifier from the concrete type and the id
        /// from EntityManager.
        /// </summary>
        private EntityIdentifier GetAssociatedCalledModelActivityIdentifier(ModelActivityElement entity, ExportContext context)
        {
            if (!ExportReferenceEntity(entity, "CalledModelActivity", context))
            {
                return null;
            }

            ModelActivity entityCalledModelActivity = entity.CalledModelActivity;
            if (entityCalledModelActivity != null)
            {
                Type entityCalledModelType = entityCalledModelActivity.GetType();
                return new EntityIdentifier(entityCalledModelType, EntityManager.GetIdentifier(entityCalledModelActivity, context));
            }

            return null;
        }
    }
}
