/*
 * Exports an enum property type by delegating to the IPropertyType exporter in the context and
 * then handling its Values collection as child entities. MarkChildren must run before
 * WriteXmiObjectElements. It marks each eligible value, along with that value's own children, for
 * export and records it under the "Values" key. The writer later reads that record back and writes
 * each value through the exporter for its runtime type.
 */
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Xml;

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
    /// <summary>
    /// Export class for objects that support the IEnumPropertyType interface
    /// </summary>
    public class IEnumPropertyTypeExport : EntityExportBase<IEnumPropertyType, ExportContext>
    {

        #region IEnumPropertyType Support

        public override void WriteXmiValueAttributes(IEnumPropertyType entity, XmlWriter writer, ExportContext context)
        {
            context.IPropertyTypeExportInstance.WriteXmiValueAttributes(entity, writer, context);

        }

        /// <summary>
        /// Passes the entity's own IsBuildIn flag through rather than deferring to the property
        /// type exporter.
        /// </summary>
        public override bool IsBuildIn(IEnumPropertyType entity, ExportContext context)
        {
            return entity.IsBuildIn;
        }


        public override void WriteXmiReferenceAttributes(IEnumPropertyType entity, XmlWriter writer, ExportContext context)
        {
            context.IPropertyTypeExportInstance.WriteXmiReferenceAttributes(entity, writer, context);
        }

        public override void WriteFileStreamReferences(IEnumPropertyType entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
        {
            context.IPropertyTypeExportInstance.WriteFileStreamReferences(entity, entityIdentifier, writer, context);
        }

        public override void WriteFileStreams(IEnumPropertyType entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
        {
            context.IPropertyTypeExportInstance.WriteFileStreams(entity, entityIdentifier, writer, context);
        }

        public override void WriteXmiObjectElements(IEnumPropertyType entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
        {
            context.IPropertyTypeExportInstance.WriteXmiObjectElements(entity, entityIdentifier, writer, context);

            // Only values recorded by MarkChildren under "Values" are written here, so a value
            // that was filtered out or ignored during marking never appears in the output.
            foreach (EntityIdentifier element in GetMarkedChildrenIdentifiers(entityIdentifier, "Values", context))
            {
                context.GetExporterInstance(element.Type).Write(element, "Values", writer, context);
            }
        }

        public override void MarkDependencies(IEnumPropertyType entity, EntityIdentifier entityIdentifier, ExportContext context)
        {
            context.IPropertyTypeExportInstance.MarkDependencies(entity, entityIdentifier, context);
        }

        public override void MarkChildren(IEnumPropertyType entity, EntityIdentifier entityIdentifier, ExportContext context)
        {
            context.IPropertyTypeExportInstance.MarkChildren(entity, entityIdentifier, context);

            // Each value is marked together with its children before it is recorded against this
            // entity. The "Values" key here must match the one WriteXmiObjectElements reads back.
            foreach (EntityIdentifier element in GetChildValuesIdentifiers(entity, context))
            {
                context.GetExporterInstance(element.Type).MarkForExportWithChildren(element, context);
                AddMarkedChildEntity(entityIdentifier, "Values", element, context);
            }
        }

        public override string GetUuid(IEnumPropertyType entity, ExportContext context)
        {
            return context.IPropertyTypeExportInstance.GetUuid(entity, context);
        }

        public override string GetOuid(IEnumPropertyType entity, ExportContext context)
        {
            return context.IPropertyTypeExportInstance.GetOuid(entity, context);
        }

        public override string GetCuid(IEnumPropertyType entity, ExportContext context)
        {
            return context.IPropertyTypeExportInstance.GetCuid(entity, context);
        }

        /// <summary>
        /// Returns -1 when the session finds no revision for this enum type; otherwise it returns
        /// the latest revision's point id.
        /// </summary>
        public override long GetLastRevisionId(IEnumPropertyType entity, ExportContext context)
        {
            IEnumPropertyTypeRevision revision = entity.GetLastRevision(context.NHibernateSession);
            return revision == null ? -1L : revision.IEnumPropertyTypeRevisionPointId;
        }


        /// <summary>
        /// Returns an empty sequence when the context disables export of the Values children.
        /// Otherwise it returns one identifier per value, built from the value's runtime type and
        /// its EntityManager identifier.
        /// </summary>
        IEnumerable<EntityIdentifier> GetChildValuesIdentifiers(IEnumPropertyType entity, ExportContext context)
        {
            if (!ExportChildEntities(entity, "Values", context))
            {
                return Enumerable.Empty<EntityIdentifier>();
            }

            // This filter accepts every value, so only the ignore check below removes any.
            Func<IEnumPropertyTypeValue, bool> filter = childEntityInstance =>
            {
                return true;
            };

            Collection<EntityIdentifier> identifiers = new Collection<EntityIdentifier>();
            foreach (IEnumPropertyTypeValue childInstance in entity.Values.Where(filter))
            {
                // Values are skipped by Id when the context lists them for the key
                // "IEnumPropertyType.Values", so they are neither marked nor written.
                if (context.IgnoreChildByExport("IEnumPropertyType.Values", childInstance.Id))
                {
                    continue;
                }

                EntityIdentifier childIdentifier = new EntityIdentifier(childInstance.GetType(), EntityManager.GetIdentifier(childInstance, context));
                identifiers.Add(childIdentifier);
            }
            return identifiers;
        }
        #endregion
    }
}
