namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
    using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
    using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
    using System.Xml;

    /// <summary>
    /// Exporter for ProjectBudget entities
    /// </summary>
    public partial class ProjectBudgetExport : EntityExportBase<ProjectBudget, ExportContext>
    {
        /// <summary>
        /// Writes the XMI value attributes.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="writer">The XML writer.</param>
        /// <param name="context">The context.</param>
        public override void WriteXmiValueAttributes(ProjectBudget entity, XmlWriter writer, ExportContext context)
        {
            // Budget is always written; the two dates depend on the export configuration and on
            // having a value.
            writer.WriteAttributeString("Budget", XmlConvert.ToString(entity.Budget));
            // Properties excluded by the export configuration are left out entirely instead of
            // being written empty.
            if (ExportProperty("ValidFrom", context))
            {
                if (entity.ValidFrom.HasValue)
                {
                    // Written in UTC so every repository reads the same instant whatever its local
                    // time zone.
                    writer.WriteAttributeString("ValidFrom", XmlConvert.ToString(entity.ValidFrom.Value, XmlDateTimeSerializationMode.Utc));
                }
            }

            if (ExportProperty("ValidTo", context))
            {
                if (entity.ValidTo.HasValue)
                {
                    // A null ValidTo writes no attribute at all, so an absent attribute on import
                    // means no end date.
                    writer.WriteAttributeString("ValidTo", XmlConvert.ToString(entity.ValidTo.Value, XmlDateTimeSerializationMode.Utc));
                }
            }
        }

        /// <summary>
        /// Writes the XMI reference attributes.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="writer">The XML writer.</param>
        /// <param name="context">The context.</param>
        public override void WriteXmiReferenceAttributes(ProjectBudget entity, XmlWriter writer, ExportContext context)
        {
        }

        /// <summary>
        /// Writes the file stream references.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="entityIdentifier">The entity identifier.</param>
        /// <param name="writer">The writer.</param>
        /// <param name="context">The context.</param>
        public override void WriteFileStreamReferences(ProjectBudget entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
        {
        }

        /// <summary>
        /// Writes the file streams.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="entityIdentifier">The entity identifier.</param>
        /// <param name="writer">The XML writer.</param>
        /// <param name="context">The context.</param>
        public override void WriteFileStreams(ProjectBudget entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
        {
        }

        /// <summary>
        /// Writes the XMI object elements.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="entityIdentifier">The entity identifier.</param>
        /// <param name="writer">The XML writer.</param>
        /// <param name="context">The context.</param>
        public override void WriteXmiObjectElements(ProjectBudget entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
        {
        }
    }
}
