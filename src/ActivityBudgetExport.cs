namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
    using System.Xml;
    using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;

    using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;

    /// <summary>
    /// Exports an activity budget as one XMI element. It carries the validity dates and the budget,
    /// and it is always attached as a child under its activity's "Budgets" collection.
    /// </summary>
    public class ActivityBudgetExport
        : EntityExportBase<global::Ixtevo.Objectif.Components.EntityComponent.Entities.ActivityBudget, ExportContext>
    {
        /// <summary>
        ///    Writes all XMI value type attributes of the object
        /// </summary>
        /// <param name="entity">Indicates the object to be exported.</param>
        /// <param name="context">Contains all objects shared between entity exports.</param>
        /// <param name="writer">Instance of the XmlWriter class.</param>
        public override void WriteXmiValueAttributes(global::Ixtevo.Objectif.Components.EntityComponent.Entities.ActivityBudget entity, XmlWriter writer, ExportContext context)
        {
            // Each optional attribute is written only when the context allows the property and a
            // value exists. If either condition fails, the attribute is left out; no empty
            // attribute is written.
            if (this.ExportProperty("ValidFrom", context))
            {
                if (entity.ValidFrom.HasValue)
                {
                    // Utc mode converts a local time to UTC before formatting. For example, 10:00
                    // at UTC+2 is written as 08:00Z.
                    writer.WriteAttributeString("ValidFrom", XmlConvert.ToString(entity.ValidFrom.Value, XmlDateTimeSerializationMode.Utc));
                }
            }

            if (this.ExportProperty("ValidTo", context))
            {
                if (entity.ValidTo.HasValue)
                {
                    writer.WriteAttributeString("ValidTo", XmlConvert.ToString(entity.ValidTo.Value, XmlDateTimeSerializationMode.Utc));
                }
            }

            // Budget is written even when ExportProperty would exclude it. XmlConvert formats the
            // number culture-invariantly, so a value of 1500.5 becomes "1500.5" whatever the
            // thread culture is.
            writer.WriteAttributeString("Budget", XmlConvert.ToString(entity.Budget));
        }

        /// <summary>
        ///    Writes all XMI reference type (relation) attributes of the object
        /// </summary>
        /// <param name="entity">Indicates the object to be exported.</param>
        /// <param name="context">Contains all objects shared between entity exports.</param>
        /// <param name="writer">Instance of the XmlWriter class.</param>
        public override void WriteXmiReferenceAttributes(global::Ixtevo.Objectif.Components.EntityComponent.Entities.ActivityBudget entity, XmlWriter writer, ExportContext context)
        {
        }

        /// <summary>
        ///    Write the references of all properties implementing IFileStream
        /// </summary>
        /// <param name="entity">Indicates the object to be exported.</param>
        /// <param name="context">Contains all objects shared between entity exports.</param>
        /// <param name="entityIdentifier"><see cref="EntityIdentifier"/> to store information about entity for standard xml based transactions.</param>
        /// <param name="writer">Instance of the XmlWriter class.</param>
        public override void WriteFileStreamReferences(global::Ixtevo.Objectif.Components.EntityComponent.Entities.ActivityBudget entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
        {
        }

        /// <summary>
        ///    Write the data of all properties implementing IFileStream
        /// </summary>
        /// <param name="entity">Indicates the object to be exported.</param>
        /// <param name="entityIdentifier"><see cref="EntityIdentifier"/> to store information about entity for standard xml based transactions.</param>
        /// <param name="context">Contains all objects shared between entity exports.</param>
        /// <param name="writer">Instance of the XmlWriter class.</param>
        public override void WriteFileStreams(global::Ixtevo.Objectif.Components.EntityComponent.Entities.ActivityBudget entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
        {
        }

        /// <summary>
        ///    Writes all XMI object type elements (composition and relation) of the object
        /// </summary>
        /// <param name="entity">Indicates the object to be exported.</param>
        /// <param name="entityIdentifier"><see cref="EntityIdentifier"/> to store information about entity for standard xml based transactions.</param>
        /// <param name="context">Contains all objects shared between entity exports.</param>
        /// <param name="writer">Instance of the XmlWriter class.</param>
        public override void WriteXmiObjectElements(global::Ixtevo.Objectif.Components.EntityComponent.Entities.ActivityBudget entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
        {
        }

        /// <summary>
        ///    Marks all XMI object type elements (composition and relation) of the object for export
        /// </summary>
        /// <param name="entity">Indicates the object to be exported.</param>
        /// <param name="entityIdentifier"><see cref="EntityIdentifier"/> to store information about entity for standard xml based transactions.</param>
        /// <param name="context">Contains all objects shared between entity exports.</param>
        public override void MarkDependencies(global::Ixtevo.Objectif.Components.EntityComponent.Entities.ActivityBudget entity, EntityIdentifier entityIdentifier, ExportContext context)
        {
            // Every budget is treated as owned by an activity. GetParentActivityIdentifier returns
            // null when Activity is null; in that case there is no parent to mark.
            var activityEntityIdentifier = GetParentActivityIdentifier(entity, context);

            if (activityEntityIdentifier == null)
            {
                return;
            }

            // HasParent is set only when a parent is found, as the HourlyRate exporter does.
            entityIdentifier.HasParent = true;

            var parentEntityExportEngine = context.GetExporterInstance(activityEntityIdentifier.Type);
            // The activity is marked for export before the budget is registered as its child. This
            // way the parent is already in the export set when the child entry is added.
            parentEntityExportEngine.MarkForExport(activityEntityIdentifier, context);
            // "Budgets" is the collection name the child is filed under on the activity side.
            // Renaming it breaks the link between this budget and its activity in the output.
            this.AddMarkedChildEntity(activityEntityIdentifier, "Budgets", entityIdentifier, context);
        }

        /// <summary>
        ///    Marks all XMI composition element children of the object for export
        /// </summary>
        /// <param name="entity">Indicates the object to be exported.</param>
        /// <param name="context">Contains all objects shared between entity exports.</param>
        /// <param name="entityIdentifier"><see cref="EntityIdentifier"/> to store information about entity for standard xml based transactions.</param>
        public override void MarkChildren(global::Ixtevo.Objectif.Components.EntityComponent.Entities.ActivityBudget entity, EntityIdentifier entityIdentifier, ExportContext context)
        {
        }

        /// <summary>
        ///    get the GUID of the object
        /// </summary>
        /// <param name="entity">Indicates the object to be exported.</param>
        /// <param name="context">Contains all objects shared between entity exports.</param>
        public override string GetUuid(global::Ixtevo.Objectif.Components.EntityComponent.Entities.ActivityBudget entity, ExportContext context)
        {
            // XmlConvert writes the Guid in its hyphenated lowercase form, the same as Ouid and
            // Cuid below.
            return XmlConvert.ToString(entity.Uuid);
        }

        /// <summary>
        /// The entity type is taken from the runtime object, not the declared property type. The
        /// result is null when there is no activity.
        /// </summary>
        private static EntityIdentifier GetParentActivityIdentifier(ActivityBudget entity, ExportContext context)
        {
            var activities = entity.Activity;

            if (activities != null)
            {
                return new EntityIdentifier(activities.GetType(), EntityManager.GetIdentifier(activities, context));
            }

            return null;
        }
        
        /// <summary>
        ///    Gets the ouid of the entity to be exported
        /// </summary>
        /// <param name="entity">Indicates the object to be exported.</param>
        /// <param name="context">Contains all objects shared between entity exports.</param>
        public override string GetOuid(global::Ixtevo.Objectif.Components.EntityComponent.Entities.ActivityBudget entity, ExportContext context)
        {
            return XmlConvert.ToString(entity.Ouid);
        }

        /// <summary>
        ///    Gets the cuid of the entity to be exported
        /// </summary>
        /// <param name="entity">Indicates the object to be exported.</param>
        /// <param name="context">Contains all objects shared between entity exports.</param>
        public override string GetCuid(global::Ixtevo.Objectif.Components.EntityComponent.Entities.ActivityBudget entity, ExportContext context)
        {
            return XmlConvert.ToString(entity.Cuid);
        }

        /// <summary>
        ///    Gets the LastRevisionId of the entity to be exported
        /// </summary>
        /// <param name="entity">Indicates the object to be exported.</param>
        /// <param name="context">Contains all objects shared between entity exports.</param>
        public override long GetLastRevisionId(global::Ixtevo.Objectif.Components.EntityComponent.Entities.ActivityBudget entity, ExportContext context)
        {
            // Returns the id of the newest revision point read through the context's NHibernate
            // session.
            var lastRevisionPoint = ActivityBudgetRevisionExtension.GetLastRevision(entity, context.NHibernateSession);

            if (lastRevisionPoint != null)
            {
                return lastRevisionPoint.ActivityBudgetRevisionPointId;
            }

            // -1 means that no revision point exists for this budget.
            return -1;
        }
    }
}
