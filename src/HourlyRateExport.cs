namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
    using System.Xml;
    using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;

    using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;

    /// <summary>
    /// Exports an hourly rate as one XMI element. It writes the validity dates, both rates and an
    /// optional note. It also marks every owner that is set (user, resource pool, project user,
    /// project group, project) so that each exports it under "HourlyRates".
    /// </summary>
    public class HourlyRateExport
        : EntityExportBase<global::Ixtevo.Objectif.Components.EntityComponent.Entities.HourlyRate, ExportContext>
    {
        /// <summary>
        ///    Writes all XMI value type attributes of the object
        /// </summary>
        /// <param name="entity">Indicates the object to be exported.</param>
        /// <param name="context">Contains all objects shared between entity exports.</param>
        /// <param name="writer">Instance of the XmlWriter class.</param>
        public override void WriteXmiValueAttributes(global::Ixtevo.Objectif.Components.EntityComponent.Entities.HourlyRate entity, XmlWriter writer, ExportContext context)
        {
            // ValidFrom is written only when the context includes it and the value is set.
            // Otherwise the attribute is absent, and readers must treat a missing attribute as an
            // open start.
            if (this.ExportProperty("ValidFrom", context))
            {
                if (entity.ValidFrom.HasValue)
                {
                    // Utc mode shifts local times to UTC, so the exported instant stays the same
                    // across time zones.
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

            // Both rates are written unconditionally. ExportProperty does not filter them, and
            // they are never omitted. XmlConvert keeps them culture-invariant, so a rate of 85.5
            // is written as "85.5".
            writer.WriteAttributeString("InternalHourlyRate", XmlConvert.ToString(entity.InternalHourlyRate));
            writer.WriteAttributeString("ExternalHourlyRate", XmlConvert.ToString(entity.ExternalHourlyRate));

            // A null note produces no attribute, while an empty string is still written as
            // Note="". The output therefore keeps the difference between the two.
            if (this.ExportProperty("Note", context))
            {
                if (entity.Note != null)
                {
                    writer.WriteAttributeString("Note", entity.Note);
                }
            }
        }

        /// <summary>
        ///    Writes all XMI reference type (relation) attributes of the object
        /// </summary>
        /// <param name="entity">Indicates the object to be exported.</param>
        /// <param name="context">Contains all objects shared between entity exports.</param>
        /// <param name="writer">Instance of the XmlWriter class.</param>
        public override void WriteXmiReferenceAttributes(global::Ixtevo.Objectif.Components.EntityComponent.Entities.HourlyRate entity, XmlWriter writer, ExportContext context)
        {
        }

        /// <summary>
        ///    Write the references of all properties implementing IFileStream
        /// </summary>
        /// <param name="entity">Indicates the object to be exported.</param>
        /// <param name="context">Contains all objects shared between entity exports.</param>
        /// <param name="entityIdentifier"><see cref="EntityIdentifier"/> to store information about entity for standard xml based transactions.</param>
        /// <param name="writer">Instance of the XmlWriter class.</param>
        public override void WriteFileStreamReferences(global::Ixtevo.Objectif.Components.EntityComponent.Entities.HourlyRate entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
        {
        }

        /// <summary>
        ///    Write the data of all properties implementing IFileStream
        /// </summary>
        /// <param name="entity">Indicates the object to be exported.</param>
        /// <param name="entityIdentifier"><see cref="EntityIdentifier"/> to store information about entity for standard xml based transactions.</param>
        /// <param name="context">Contains all objects shared between entity exports.</param>
        /// <param name="writer">Instance of the XmlWriter class.</param>
        public override void WriteFileStreams(global::Ixtevo.Objectif.Components.EntityComponent.Entities.HourlyRate entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
        {
        }

        /// <summary>
        ///    Writes all XMI object type elements (composition and relation) of the object
        /// </summary>
        /// <param name="entity">Indicates the object to be exported.</param>
        /// <param name="entityIdentifier"><see cref="EntityIdentifier"/> to store information about entity for standard xml based transactions.</param>
        /// <param name="context">Contains all objects shared between entity exports.</param>
        /// <param name="writer">Instance of the XmlWriter class.</param>
        public override void WriteXmiObjectElements(global::Ixtevo.Objectif.Components.EntityComponent.Entities.HourlyRate entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
        {
        }

        /// <summary>
        ///    Marks all XMI object type elements (composition and relation) of the object for export
        /// </summary>
        /// <param name="entity">Indicates the object to be exported.</param>
        /// <param name="entityIdentifier"><see cref="EntityIdentifier"/> to store information about entity for standard xml based transactions.</param>
        /// <param name="context">Contains all objects shared between entity exports.</param>
        public override void MarkDependencies(global::Ixtevo.Objectif.Components.EntityComponent.Entities.HourlyRate entity, EntityIdentifier entityIdentifier, ExportContext context)
        {
            // The five owners are checked independently rather than as alternatives. A rate that
            // has several owners set is added as a child to each of them. When none are set,
            // HasParent is left at whatever value it already had.
            var userEntityIdentifier = GetParentUserIdentifier(entity, context);

            if (userEntityIdentifier != null)
            {
                entityIdentifier.HasParent = true;

                // The exporter is looked up by the parent's runtime type, so the parent is handled
                // by its own export class.
                var parentEntityExportEngine = context.GetExporterInstance(userEntityIdentifier.Type);
                // The parent is marked before the child entry is added, so the owner is already
                // part of the export when the rate is linked to it.
                parentEntityExportEngine.MarkForExport(userEntityIdentifier, context);
                // "HourlyRates" is the collection name on the owner side, and the same name is
                // used for all five owners. Changing it breaks the link in the output.
                this.AddMarkedChildEntity(userEntityIdentifier, "HourlyRates", entityIdentifier, context);
            }

            var resourcePoolEntityIdentifier = GetParentResourcePoolIdentifier(entity, context);

            if (resourcePoolEntityIdentifier != null)
            {
                entityIdentifier.HasParent = true;

                var parentEntityExportEngine = context.GetExporterInstance(resourcePoolEntityIdentifier.Type);
                parentEntityExportEngine.MarkForExport(resourcePoolEntityIdentifier, context);
                this.AddMarkedChildEntity(resourcePoolEntityIdentifier, "HourlyRates", entityIdentifier, context);
            }

            var projectUserEntityIdentifier = GetParentProjectUserIdentifier(entity, context);

            if (projectUserEntityIdentifier != null)
            {
                entityIdentifier.HasParent = true;

                var parentEntityExportEngine = context.GetExporterInstance(projectUserEntityIdentifier.Type);
                parentEntityExportEngine.MarkForExport(projectUserEntityIdentifier, context);
                this.AddMarkedChildEntity(projectUserEntityIdentifier, "HourlyRates", entityIdentifier, context);
            }

            var projectGroupEntityIdentifier = GetParentProjectGroupIdentifier(entity, context);

            if (projectGroupEntityIdentifier != null)
            {
                entityIdentifier.HasParent = true;

                var parentEntityExportEngine = context.GetExporterInstance(projectGroupEntityIdentifier.Type);
                parentEntityExportEngine.MarkForExport(projectGroupEntityIdentifier, context);
                this.AddMarkedChildEntity(projectGroupEntityIdentifier, "HourlyRates", entityIdentifier, context);
            }

            var projectEntityIdentifier = GetParentProjectIdentifier(entity, context);

            if (projectEntityIdentifier != null)
            {
                entityIdentifier.HasParent = true;

                var parentEntityExportEngine = context.GetExporterInstance(projectEntityIdentifier.Type);
                parentEntityExportEngine.MarkForExport(projectEntityIdentifier, context);
                this.AddMarkedChildEntity(projectEntityIdentifier, "HourlyRates", entityIdentifier, context);
            }
        }

        /// <summary>
        ///    Marks all XMI composition element children of the object for export
        /// </summary>
        /// <param name="entity">Indicates the object to be exported.</param>
        /// <param name="context">Contains all objects shared between entity exports.</param>
        /// <param name="entityIdentifier"><see cref="EntityIdentifier"/> to store information about entity for standard xml based transactions.</param>
        public override void MarkChildren(global::Ixtevo.Objectif.Components.EntityComponent.Entities.HourlyRate entity, EntityIdentifier entityIdentifier, ExportContext context)
        {
        }

        /// <summary>
        ///    get the GUID of the object
        /// </summary>
        /// <param name="entity">Indicates the object to be exported.</param>
        /// <param name="context">Contains all objects shared between entity exports.</param>
        public override string GetUuid(global::Ixtevo.Objectif.Components.EntityComponent.Entities.HourlyRate entity, ExportContext context)
        {
            // XmlConvert writes the Guid in its hyphenated form, the same as Ouid and Cuid below.
            return XmlConvert.ToString(entity.Uuid);
        }

        /// <summary>
        ///    Gets the ouid of the entity to be exported
        /// </summary>
        /// <param name="entity">Indicates the object to be exported.</param>
        /// <param name="context">Contains all objects shared between entity exports.</param>
        public override string GetOuid(global::Ixtevo.Objectif.Components.EntityComponent.Entities.HourlyRate entity, ExportContext context)
        {
            return XmlConvert.ToString(entity.Ouid);
        }

        /// <summary>
        ///    Gets the cuid of the entity to be exported
        /// </summary>
        /// <param name="entity">Indicates the object to be exported.</param>
        /// <param name="context">Contains all objects shared between entity exports.</param>
        public override string GetCuid(global::Ixtevo.Objectif.Components.EntityComponent.Entities.HourlyRate entity, ExportContext context)
        {
            return XmlConvert.ToString(entity.Cuid);
        }

        /// <summary>
        ///    Gets the LastRevisionId of the entity to be exported
        /// </summary>
        /// <param name="entity">Indicates the object to be exported.</param>
        /// <param name="context">Contains all objects shared between entity exports.</param>
        public override long GetLastRevisionId(global::Ixtevo.Objectif.Components.EntityComponent.Entities.HourlyRate entity, ExportContext context)
        {
            // The newest revision point is read from the session passed in through the context.
            var lastRevisionPoint = HourlyRateRevisionExtension.GetLastRevision(entity, context.NHibernateSession);

            if (lastRevisionPoint != null)
            {
                return lastRevisionPoint.HourlyRateRevisionPointId;
            }

            // -1 marks a rate that has no revision point yet.
            return -1;
        }
        /// <summary>
        /// Returns null when no user owns the rate. The caller then skips that owner. The type
        /// comes from the runtime object.
        /// </summary>
        private static EntityIdentifier GetParentUserIdentifier(HourlyRate entity, ExportContext context)
        {
            var users = entity.User;

            if (users != null)
            {
                return new EntityIdentifier(users.GetType(), EntityManager.GetIdentifier(users, context));
            }

            return null;
        }

        /// <summary>
        /// Returns null when the rate has no resource pool. The caller then skips that owner.
        /// </summary>
        private static EntityIdentifier GetParentResourcePoolIdentifier(HourlyRate entity, ExportContext context)
        {
            var resourcePools = entity.ResourcePool;

            if (resourcePools != null)
            {
                return new EntityIdentifier(resourcePools.GetType(), EntityManager.GetIdentifier(resourcePools, context));
            }

            return null;
        }

        /// <summary>
        /// Returns null when the rate has no project user. The caller then skips that owner.
        /// </summary>
        private static EntityIdentifier GetParentProjectUserIdentifier(HourlyRate entity, ExportContext context)
        {
            var projectUsers = entity.ProjectUser;

            if (projectUsers != null)
            {
                return new EntityIdentifier(projectUsers.GetType(), EntityManager.GetIdentifier(projectUsers, context));
            }

            return null;
        }

        /// <summary>
        /// Returns null when the rate has no project group. The caller then skips that owner.
        /// </summary>
        private static EntityIdentifier GetParentProjectGroupIdentifier(HourlyRate entity, ExportContext context)
        {
            var projectGroups = entity.ProjectGroup;

            if (projectGroups != null)
            {
                return new EntityIdentifier(projectGroups.GetType(), EntityManager.GetIdentifier(projectGroups, context));
            }

            return null;
        }

        /// <summary>
        /// Returns null when the rate has no project. The caller then skips that owner.
        /// </summary>
        private static EntityIdentifier GetParentProjectIdentifier(HourlyRate entity, ExportContext context)
        {
            var projects = entity.Project;

            if (projects != null)
            {
                return new EntityIdentifier(projects.GetType(), EntityManager.GetIdentifier(projects, context));
            }

            return null;
        }
    }
}
