/*
 * Writes a DatabaseSchema entity as XMI attributes for export. The schema name, number and
 * last-upgrade time are always written, and the product name only when the context allows it and
 * the value is set. The entity has no references, file streams, child elements, dependencies or
 * unique identifiers, so those overrides write nothing or return null. The only lookup is the
 * revision id, which goes through the NHibernate session held by the context.
 */
using System.Xml;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
    public class DatabaseSchemaExport : EntityExportBase<Ixtevo.Objectif.Components.EntityComponent.Entities.DatabaseSchema, ExportContext>
    {
        public override void WriteXmiValueAttributes(Ixtevo.Objectif.Components.EntityComponent.Entities.DatabaseSchema entity, XmlWriter writer, ExportContext context)
        {
            writer.WriteAttributeString("SchemaName", entity.SchemaName);
            // Numbers go through XmlConvert so the text matches what the import parses with
            // XmlConvert.ToInt64; a SchemaNumber of 42 is written as "42".
            writer.WriteAttributeString("SchemaNumber", XmlConvert.ToString(entity.SchemaNumber));
            // Utc mode converts a local-time value to UTC before writing, and the import reads it
            // back in the same mode.
            writer.WriteAttributeString("LastUpgradedAt", XmlConvert.ToString(entity.LastUpgradedAt, XmlDateTimeSerializationMode.Utc));
            // A null ProductName is left out rather than written. The import turns a missing
            // ProductName back into null.
            if (this.ExportProperty("ProductName", context) && entity.ProductName != null)
                writer.WriteAttributeString("ProductName", entity.ProductName);
        }

        public override void WriteXmiReferenceAttributes(Ixtevo.Objectif.Components.EntityComponent.Entities.DatabaseSchema entity, XmlWriter writer, ExportContext context)
        {
        }

        public override void WriteFileStreamReferences(Ixtevo.Objectif.Components.EntityComponent.Entities.DatabaseSchema entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
        {
        }

        public override void WriteFileStreams(Ixtevo.Objectif.Components.EntityComponent.Entities.DatabaseSchema entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
        {
        }

        public override void WriteXmiObjectElements(Ixtevo.Objectif.Components.EntityComponent.Entities.DatabaseSchema entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
        {
        }

        public override void MarkDependencies(Ixtevo.Objectif.Components.EntityComponent.Entities.DatabaseSchema entity, EntityIdentifier entityIdentifier, ExportContext context)
        {
        }

        public override void MarkChildren(Ixtevo.Objectif.Components.EntityComponent.Entities.DatabaseSchema entity, EntityIdentifier entityIdentifier, ExportContext context)
        {
        }

        /// <summary>
        /// Null uuid, ouid and cuid mean a schema is exported without these identifiers, which
        /// matches the import side, where SupportsUniqueIdentifiers returns false.
        /// </summary>
        public override string GetUuid(Ixtevo.Objectif.Components.EntityComponent.Entities.DatabaseSchema entity, ExportContext context)
        {
            return (string)null;
        }

        public override string GetOuid(Ixtevo.Objectif.Components.EntityComponent.Entities.DatabaseSchema entity, ExportContext context)
        {
            return (string)null;
        }

        public override string GetCuid(Ixtevo.Objectif.Components.EntityComponent.Entities.DatabaseSchema entity, ExportContext context)
        {
            return (string)null;
        }

        /// <summary>
        /// Returns the revision point id of the latest DatabaseSchemaRevision found through the
        /// context's session, or -1 when no revision is recorded.
        /// </summary>
        public override long GetLastRevisionId(Ixtevo.Objectif.Components.EntityComponent.Entities.DatabaseSchema entity, ExportContext context)
        {
            DatabaseSchemaRevision lastRevision = DatabaseSchemaRevisionExtension.GetLastRevision(entity, context.NHibernateSession);
            if (lastRevision != null)
                return lastRevision.DatabaseSchemaRevisionPointId;
            return -1;
        }

    }
}
