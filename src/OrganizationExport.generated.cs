/*
 * Exports an Organization entity to XMI in two phases over a shared ExportContext. In the marking
 * phase, MarkDependencies puts the referenced GeographicalRegion into the export, and MarkChildren
 * collects each child relation through the private GetChild helpers, marks every child with its
 * own children, and records it under a relation name. In the writing phase,
 * WriteXmiValueAttributes and WriteXmiReferenceAttributes emit attributes, and
 * WriteXmiObjectElements reads back the recorded identifiers by the same relation names to write
 * nested child elements. So marking must run before writing for children to appear. Every override
 * except GetLastRevisionId and ExecuteAdditionalExportAction first hands the entity to
 * context.IElementExportInstance.
 */
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using UniqueId = Ixtevo.Objectif.Components.EntityComponent.Entities.UniqueId;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Xml;
using System.Xml.Serialization;

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
    /// <summary>
    /// Holds no state of its own; everything it needs, including the per-type exporters, the
    /// NHibernate session and the set of exported organizations, comes from the ExportContext
    /// passed to each call.
    /// </summary>
    public class OrganizationExport : EntityExportBase<EntityComponent.Entities.Organization, ExportContext>
    {
        /// <summary>
        /// Most optional properties are written only when ExportProperty returns true and the value
        /// is non-null. OrganizationKind, UploadFileSizeLimit, DeleteProtectionDisabled,
        /// IsMigratedFromOtherSystem and MigrationGuid are not gated and are written on every call.
        /// </summary>
        public override void WriteXmiValueAttributes(EntityComponent.Entities.Organization entity, XmlWriter writer, ExportContext context)
        {
            // The shared IElement attributes are written first, so they precede the
            // Organization-specific attributes on the same element.
            context.IElementExportInstance.WriteXmiValueAttributes(entity, writer, context);
            // A null Note produces no attribute at all, rather than an empty one; the same pattern
            // holds for ShortName, OrgWizardConfiguration, CurrencyUnit and DefaultFontName below.
            if (ExportProperty("Note", context) && entity.Note != null)
            {
                writer.WriteAttributeString("Note", entity.Note);
            }

            // Not checked against ExportProperty, so the kind is always present; the text form
            // comes from context.XmlEnumConvert rather than from the value's own ToString.
            writer.WriteAttributeString("OrganizationKind", context.XmlEnumConvert.ToString(entity.OrganizationKind));
            if (ExportProperty("ShortName", context) && entity.ShortName != null)
            {
                writer.WriteAttributeString("ShortName", entity.ShortName);
            }

            if (ExportProperty("AllocationDateTime", context))
            {
                // When the property is selected but the nullable value is empty, nothing is
                // written, exactly as when the property is not selected.
                if (entity.AllocationDateTime.HasValue)
                {
                    // The Utc serialization mode gives the attribute a UTC time-zone designator,
                    // so the text does not depend on the exporting machine's zone.
                    writer.WriteAttributeString("AllocationDateTime", XmlConvert.ToString(entity.AllocationDateTime.Value, XmlDateTimeSerializationMode.Utc));
                }
            }

            if (ExportProperty("OrgWizardConfiguration", context) && entity.OrgWizardConfiguration != null)
            {
                writer.WriteAttributeString("OrgWizardConfiguration", entity.OrgWizardConfiguration);
            }

            if (ExportProperty("CurrencyUnit", context) && entity.CurrencyUnit != null)
            {
                writer.WriteAttributeString("CurrencyUnit", entity.CurrencyUnit);
            }

            // Like OrganizationKind, this is always written and passes through the context's
            // XmlEnumConvert.
            writer.WriteAttributeString("UploadFileSizeLimit", context.XmlEnumConvert.ToString(entity.UploadFileSizeLimit));
            if (ExportProperty("MaxFileSize", context))
            {
                if (entity.MaxFileSize.HasValue)
                {
                    // XmlConvert formats numbers culture-invariantly, so a value such as 1048576
                    // is written as 1048576 with no group separators on any locale.
                    writer.WriteAttributeString("MaxFileSize", XmlConvert.ToString(entity.MaxFileSize.Value));
                }
            }

            if (ExportProperty("DefaultFontName", context) && entity.DefaultFontName != null)
            {
                writer.WriteAttributeString("DefaultFontName", entity.DefaultFontName);
            }

            if (ExportProperty("DefaultFontSize", context))
            {
                if (entity.DefaultFontSize.HasValue)
                {
                    writer.WriteAttributeString("DefaultFontSize", XmlConvert.ToString(entity.DefaultFontSize.Value));
                }
            }

            // Always written; XmlConvert renders a bool as lowercase true or false.
            writer.WriteAttributeString("DeleteProtectionDisabled", XmlConvert.ToString(entity.DeleteProtectionDisabled));
            if (ExportProperty("GridPagingIsEnabled", context))
            {
                if (entity.GridPagingIsEnabled.HasValue)
                {
                    writer.WriteAttributeString("GridPagingIsEnabled", XmlConvert.ToString(entity.GridPagingIsEnabled.Value));
                }
            }

            if (ExportProperty("GridPagingDefaultSize", context))
            {
                if (entity.GridPagingDefaultSize.HasValue)
                {
                    writer.WriteAttributeString("GridPagingDefaultSize", XmlConvert.ToString(entity.GridPagingDefaultSize.Value));
                }
            }

            // IsMigratedFromOtherSystem and MigrationGuid are unconditional, so every exported
            // organization carries both attributes.
            writer.WriteAttributeString("IsMigratedFromOtherSystem", XmlConvert.ToString(entity.IsMigratedFromOtherSystem));
            writer.WriteAttributeString("MigrationGuid", XmlConvert.ToString(entity.MigrationGuid));
        }

        /// <summary>
        /// Writes only the XMI id of the referenced GeographicalRegion, not its content. The
        /// region's own element comes from MarkDependencies, which applies the same
        /// ExportReferenceEntity check.
        /// </summary>
        public override void WriteXmiReferenceAttributes(EntityComponent.Entities.Organization entity, XmlWriter writer, ExportContext context)
        {
            context.IElementExportInstance.WriteXmiReferenceAttributes(entity, writer, context);
            if (ExportReferenceEntity(entity, "GeographicalRegion", context) && entity.GeographicalRegion != null)
            {
                // The id comes from the region's own exporter in the context, so it matches the id
                // that exporter gives the region's element.
                writer.WriteAttributeString("GeographicalRegion", context.GeographicalRegionExportInstance.GetXmiId(entity.GeographicalRegion, context));
            }
        }

        /// <summary>
        /// Organization adds no file stream references of its own, so the IElement behaviour is the
        /// whole result.
        /// </summary>
        public override void WriteFileStreamReferences(EntityComponent.Entities.Organization entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
        {
            context.IElementExportInstance.WriteFileStreamReferences(entity, entityIdentifier, writer, context);
        }
        /// <summary>
        /// Pure delegation; any file streams written belong to the IElement part of the entity.
        /// </summary>
        public override void WriteFileStreams(EntityComponent.Entities.Organization entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
        {
            context.IElementExportInstance.WriteFileStreams(entity, entityIdentifier, writer, context);
        }
        /// <summary>
        /// Writes children as nested elements in a fixed relation order: SettingGroups,
        /// UniqueIdSettings, ContextStereoTypes, UniqueIds, ObjectifTaskConfigurations,
        /// StereotypeSettings, then OrganizationConfiguration. It reads only what MarkChildren
        /// recorded, so each relation name here must match the one passed to AddMarkedChildEntity.
        /// </summary>
        public override void WriteXmiObjectElements(EntityComponent.Entities.Organization entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
        {
            context.IElementExportInstance.WriteXmiObjectElements(entity, entityIdentifier, writer, context);
            foreach (var markedEntityIdentifier in GetMarkedChildrenIdentifiers(entityIdentifier, "SettingGroups", context))
            {
                // The exporter is looked up by the identifier's recorded runtime type, so a child
                // whose concrete type differs from the collection's element type gets its own
                // exporter.
                var childExport = context.GetExporterInstance(markedEntityIdentifier.Type);
                // The relation name is handed to the child writer along with the identifier; the
                // same loop shape repeats for each collection below.
                childExport.Write(markedEntityIdentifier, "SettingGroups", writer, context);
            }

            foreach (var markedEntityIdentifier in GetMarkedChildrenIdentifiers(entityIdentifier, "UniqueIdSettings", context))
            {
                var childExport = context.GetExporterInstance(markedEntityIdentifier.Type);
                childExport.Write(markedEntityIdentifier, "UniqueIdSettings", writer, context);
            }

            foreach (var markedEntityIdentifier in GetMarkedChildrenIdentifiers(entityIdentifier, "ContextStereoTypes", context))
            {
                var childExport = context.GetExporterInstance(markedEntityIdentifier.Type);
                childExport.Write(markedEntityIdentifier, "ContextStereoTypes", writer, context);
            }

            foreach (var markedEntityIdentifier in GetMarkedChildrenIdentifiers(entityIdentifier, "UniqueIds", context))
            {
                var childExport = context.GetExporterInstance(markedEntityIdentifier.Type);
                childExport.Write(markedEntityIdentifier, "UniqueIds", writer, context);
            }

            foreach (var markedEntityIdentifier in GetMarkedChildrenIdentifiers(entityIdentifier, "ObjectifTaskConfigurations", context))
            {
                var childExport = context.GetExporterInstance(markedEntityIdentifier.Type);
                childExport.Write(markedEntityIdentifier, "ObjectifTaskConfigurations", writer, context);
            }

            foreach (var markedEntityIdentifier in GetMarkedChildrenIdentifiers(entityIdentifier, "StereotypeSettings", context))
            {
                var childExport = context.GetExporterInstance(markedEntityIdentifier.Type);
                childExport.Write(markedEntityIdentifier, "StereotypeSettings", writer, context);
            }

            // OrganizationConfiguration is single-valued, so one identifier or null comes back
            // instead of a sequence.
            EntityIdentifier markedEntityIdentifier2 = GetMarkedChildIdentifier(entityIdentifier, "OrganizationConfiguration", context);

            // Null means no configuration was recorded during marking, and no element is written.
            if (markedEntityIdentifier2 != null)
            {
                var childExport = context.GetExporterInstance(markedEntityIdentifier2.Type);
                childExport.Write(markedEntityIdentifier2, "OrganizationConfiguration", writer, context);
            }
        }

        /// <summary>
        /// The referenced region is marked with MarkForExport, not the WithChildren variant used in
        /// MarkChildren, so it is included in the export but is not recorded as a nested child of
        /// the organization.
        /// </summary>
        public override void MarkDependencies(EntityComponent.Entities.Organization entity, EntityIdentifier entityIdentifier, ExportContext context)
        {
            context.IElementExportInstance.MarkDependencies(entity, entityIdentifier, context);
            // Null when the reference is not selected or not set; in both cases nothing further is
            // marked.
            var associatedGeographicalRegionIdentifier = GetAssociatedGeographicalRegionIdentifier(entity, context);

            if (associatedGeographicalRegionIdentifier != null)
            {
                var associatedEntityExportInstance = context.GetExporterInstance(associatedGeographicalRegionIdentifier.Type);
                associatedEntityExportInstance.MarkForExport(associatedGeographicalRegionIdentifier, context);
            }
        }

        /// <summary>
        /// For each child relation, it marks every collected child together with its own
        /// descendants and records it against this organization's identifier. Those records are the
        /// only input WriteXmiObjectElements uses.
        /// </summary>
        public override void MarkChildren(EntityComponent.Entities.Organization entity, EntityIdentifier entityIdentifier, ExportContext context)
        {
            context.IElementExportInstance.MarkChildren(entity, entityIdentifier, context);
            foreach (var entityIdentifierSettingGroups in GetChildSettingGroupsIdentifiers(entity, context))
            {
                var childExport = context.GetExporterInstance(entityIdentifierSettingGroups.Type);
                // Marking happens before recording, so the child's subtree is already in the
                // export when the parent link is stored.
                childExport.MarkForExportWithChildren(entityIdentifierSettingGroups, context);
                // Stores the child under the relation name that WriteXmiObjectElements later
                // queries with GetMarkedChildrenIdentifiers.
                AddMarkedChildEntity(entityIdentifier, "SettingGroups", entityIdentifierSettingGroups, context);
            }

            foreach (var entityIdentifierUniqueIdSettings in GetChildUniqueIdSettingsIdentifiers(entity, context))
            {
                var childExport = context.GetExporterInstance(entityIdentifierUniqueIdSettings.Type);
                childExport.MarkForExportWithChildren(entityIdentifierUniqueIdSettings, context);
                AddMarkedChildEntity(entityIdentifier, "UniqueIdSettings", entityIdentifierUniqueIdSettings, context);
            }

            foreach (var entityIdentifierContextStereoTypes in GetChildContextStereoTypesIdentifiers(entity, context))
            {
                var childExport = context.GetExporterInstance(entityIdentifierContextStereoTypes.Type);
                childExport.MarkForExportWithChildren(entityIdentifierContextStereoTypes, context);
                AddMarkedChildEntity(entityIdentifier, "ContextStereoTypes", entityIdentifierContextStereoTypes, context);
            }

            foreach (var entityIdentifierUniqueIds in GetChildUniqueIdsIdentifiers(entity, context))
            {
                var childExport = context.GetExporterInstance(entityIdentifierUniqueIds.Type);
                childExport.MarkForExportWithChildren(entityIdentifierUniqueIds, context);
                AddMarkedChildEntity(entityIdentifier, "UniqueIds", entityIdentifierUniqueIds, context);
            }

            // GetChildObjectifTaskConfigurationsIdentifiers yields no identifiers, so this loop
            // never executes and this relation gets no records.
            foreach (var entityIdentifierObjectifTaskConfigurations in GetChildObjectifTaskConfigurationsIdentifiers(entity, context))
            {
                var childExport = context.GetExporterInstance(entityIdentifierObjectifTaskConfigurations.Type);
                childExport.MarkForExportWithChildren(entityIdentifierObjectifTaskConfigurations, context);
                AddMarkedChildEntity(entityIdentifier, "ObjectifTaskConfigurations", entityIdentifierObjectifTaskConfigurations, context);
            }

            foreach (var entityIdentifierStereotypeSettings in GetChildStereotypeSettingsIdentifiers(entity, context))
            {
                var childExport = context.GetExporterInstance(entityIdentifierStereotypeSettings.Type);
                childExport.MarkForExportWithChildren(entityIdentifierStereotypeSettings, context);
                AddMarkedChildEntity(entityIdentifier, "StereotypeSettings", entityIdentifierStereotypeSettings, context);
            }

            // The single OrganizationConfiguration child follows the same mark-then-record steps
            // as the collections, guarded by a null check.
            EntityIdentifier entityIdentifierOrganizationConfiguration = GetChildOrganizationConfigurationIdentifier(entity, context);

            if (entityIdentifierOrganizationConfiguration != null)
            {
                var childExport = context.GetExporterInstance(entityIdentifierOrganizationConfiguration.Type);
                childExport.MarkForExportWithChildren(entityIdentifierOrganizationConfiguration, context);
                AddMarkedChildEntity(entityIdentifier, "OrganizationConfiguration", entityIdentifierOrganizationConfiguration, context);
            }
        }

        /// <summary>
        /// Organization adds nothing to the identifier; the IElement exporter computes it, and
        /// GetOuid and GetCuid below work the same way.
        /// </summary>
        public override string GetUuid(EntityComponent.Entities.Organization entity, ExportContext context)
        {
            return context.IElementExportInstance.GetUuid(entity, context);
        }

        public override string GetOuid(EntityComponent.Entities.Organization entity, ExportContext context)
        {
            return context.IElementExportInstance.GetOuid(entity, context);
        }

        public override string GetCuid(EntityComponent.Entities.Organization entity, ExportContext context)
        {
            return context.IElementExportInstance.GetCuid(entity, context);
        }

        /// <summary>
        /// Asks the revision extension for the latest revision through the context's NHibernate
        /// session and returns its OrganizationRevisionPointId. When no revision exists it returns
        /// -1, for example for an organization that has never been revisioned.
        /// </summary>
        public override long GetLastRevisionId(EntityComponent.Entities.Organization entity, ExportContext context)
        {
            var revision = EntityComponent.EntityRevisions.OrganizationRevisionExtension.GetLastRevision(entity, context.NHibernateSession);
            return revision != null ? revision.OrganizationRevisionPointId : -1;
        }

        /// <summary>
        /// Returns null in two cases: when ExportReferenceEntity rejects the GeographicalRegion
        /// reference, or when the reference is unset.
        /// </summary>
        private EntityIdentifier GetAssociatedGeographicalRegionIdentifier(EntityComponent.Entities.Organization entity, ExportContext context)
        {
            if (!ExportReferenceEntity(entity, "GeographicalRegion", context))
            {
                return null;
            }

            var referenceEntityInstance = entity.GeographicalRegion;

            if (referenceEntityInstance == null)
            {
                return null;
            }

            // The identifier pairs the instance's runtime type, which drives later exporter
            // lookup, with the id that EntityManager resolves through the context.
            var referenceEntityIdentifier = new EntityIdentifier(referenceEntityInstance.GetType(), EntityManager.GetIdentifier(referenceEntityInstance, context));
            return referenceEntityIdentifier;
        }

        /// <summary>
        /// Each collection helper follows the same steps: a relation-level gate, a per-element
        /// predicate, a per-child ignore check, then conversion to identifiers. The list is built
        /// eagerly, so later enumeration does not touch the entity's collection again. An empty
        /// collection, or a rejected gate, yields an empty result.
        /// </summary>
        private IEnumerable<EntityIdentifier> GetChildSettingGroupsIdentifiers(EntityComponent.Entities.Organization entity, ExportContext context)
        {
            if (!ExportChildEntities(entity, "SettingGroups", context))
            {
                return Enumerable.Empty<EntityIdentifier>();
            }

            // This predicate accepts every element, so Where passes the collection through
            // unchanged.
            Func<SettingGroup, bool> childCustomExportBehaviour = childEntityInstance =>
            {
                return true;
            };

            Collection<EntityIdentifier> childEntityIdentifiers = new Collection<EntityIdentifier>();
            foreach (var childEntityInstance in entity.SettingGroups.Where(childCustomExportBehaviour))
            {
                // The ignore rule is keyed by the dotted path Organization.SettingGroups plus the
                // child's Id, so a child can be excluded individually even when its relation is
                // exported.
                if (!context.IgnoreChildByExport("Organization.SettingGroups", childEntityInstance.Id))
                {
                    var childEntityIdentifier = new EntityIdentifier(childEntityInstance.GetType(), EntityManager.GetIdentifier(childEntityInstance, context));
                    childEntityIdentifiers.Add(childEntityIdentifier);
                }
            }
            return childEntityIdentifiers;
        }

        /// <summary>
        /// Same steps as the SettingGroups helper, using the UniqueIdSettings collection and the
        /// Organization.UniqueIdSettings ignore key.
        /// </summary>
        private IEnumerable<EntityIdentifier> GetChildUniqueIdSettingsIdentifiers(EntityComponent.Entities.Organization entity, ExportContext context)
        {
            if (!ExportChildEntities(entity, "UniqueIdSettings", context))
            {
                return Enumerable.Empty<EntityIdentifier>();
            }

            Func<UniqueIdSettings, bool> childCustomExportBehaviour = childEntityInstance =>
            {
                return true;
            };

            Collection<EntityIdentifier> childEntityIdentifiers = new Collection<EntityIdentifier>();
            foreach (var childEntityInstance in entity.UniqueIdSettings.Where(childCustomExportBehaviour))
            {
                if (!context.IgnoreChildByExport("Organization.UniqueIdSettings", childEntityInstance.Id))
                {
                    var childEntityIdentifier = new EntityIdentifier(childEntityInstance.GetType(), EntityManager.GetIdentifier(childEntityInstance, context));
                    childEntityIdentifiers.Add(childEntityIdentifier);
                }
            }
            return childEntityIdentifiers;
        }

        /// <summary>
        /// Same steps for ContextStereoTypes; elements are typed as IStereoType, and the recorded
        /// type is each instance's concrete runtime type.
        /// </summary>
        private IEnumerable<EntityIdentifier> GetChildContextStereoTypesIdentifiers(EntityComponent.Entities.Organization entity, ExportContext context)
        {
            if (!ExportChildEntities(entity, "ContextStereoTypes", context))
            {
                return Enumerable.Empty<EntityIdentifier>();
            }

            Func<IStereoType, bool> childCustomExportBehaviour = childEntityInstance =>
            {
                return true;
            };

            Collection<EntityIdentifier> childEntityIdentifiers = new Collection<EntityIdentifier>();
            foreach (var childEntityInstance in entity.ContextStereoTypes.Where(childCustomExportBehaviour))
            {
                if (!context.IgnoreChildByExport("Organization.ContextStereoTypes", childEntityInstance.Id))
                {
                    var childEntityIdentifier = new EntityIdentifier(childEntityInstance.GetType(), EntityManager.GetIdentifier(childEntityInstance, context));
                    childEntityIdentifiers.Add(childEntityIdentifier);
                }
            }
            return childEntityIdentifiers;
        }

        /// <summary>
        /// Same steps for UniqueIds; UniqueId here resolves through the alias in the using
        /// directives to the entity type, not to another type of that name.
        /// </summary>
        private IEnumerable<EntityIdentifier> GetChildUniqueIdsIdentifiers(EntityComponent.Entities.Organization entity, ExportContext context)
        {
            if (!ExportChildEntities(entity, "UniqueIds", context))
            {
                return Enumerable.Empty<EntityIdentifier>();
            }

            Func<UniqueId, bool> childCustomExportBehaviour = childEntityInstance =>
            {
                return true;
            };

            Collection<EntityIdentifier> childEntityIdentifiers = new Collection<EntityIdentifier>();
            foreach (var childEntityInstance in entity.UniqueIds.Where(childCustomExportBehaviour))
            {
                if (!context.IgnoreChildByExport("Organization.UniqueIds", childEntityInstance.Id))
                {
                    var childEntityIdentifier = new EntityIdentifier(childEntityInstance.GetType(), EntityManager.GetIdentifier(childEntityInstance, context));
                    childEntityIdentifiers.Add(childEntityIdentifier);
                }
            }
            return childEntityIdentifiers;
        }

        /// <summary>
        /// Passes the same relation gate as the other helpers, but its final predicate rejects
        /// every element.
        /// </summary>
        private IEnumerable<EntityIdentifier> GetChildObjectifTaskConfigurationsIdentifiers(EntityComponent.Entities.Organization entity, ExportContext context)
        {
            if (!ExportChildEntities(entity, "ObjectifTaskConfigurations", context))
            {
                return Enumerable.Empty<EntityIdentifier>();
            }

            Func<ObjectifTaskConfiguration, bool> childCustomExportBehaviour = childEntityInstance =>
            {
                return true;
            };
            // This assignment replaces the accept-all predicate, so Where drops every
            // configuration and the loop body never runs. The method returns an empty collection
            // even when ExportChildEntities allows the relation.
            childCustomExportBehaviour = childEntityInstance =>
            {
                return false;
            };

            Collection<EntityIdentifier> childEntityIdentifiers = new Collection<EntityIdentifier>();
            foreach (var childEntityInstance in entity.ObjectifTaskConfigurations.Where(childCustomExportBehaviour))
            {
                if (!context.IgnoreChildByExport("Organization.ObjectifTaskConfigurations", childEntityInstance.Id))
                {
                    var childEntityIdentifier = new EntityIdentifier(childEntityInstance.GetType(), EntityManager.GetIdentifier(childEntityInstance, context));
                    childEntityIdentifiers.Add(childEntityIdentifier);
                }
            }
            return childEntityIdentifiers;
        }

        /// <summary>
        /// Same steps for StereotypeSettings, with the Organization.StereotypeSettings ignore key.
        /// </summary>
        private IEnumerable<EntityIdentifier> GetChildStereotypeSettingsIdentifiers(EntityComponent.Entities.Organization entity, ExportContext context)
        {
            if (!ExportChildEntities(entity, "StereotypeSettings", context))
            {
                return Enumerable.Empty<EntityIdentifier>();
            }

            Func<StereotypeSettings, bool> childCustomExportBehaviour = childEntityInstance =>
            {
                return true;
            };

            Collection<EntityIdentifier> childEntityIdentifiers = new Collection<EntityIdentifier>();
            foreach (var childEntityInstance in entity.StereotypeSettings.Where(childCustomExportBehaviour))
            {
                if (!context.IgnoreChildByExport("Organization.StereotypeSettings", childEntityInstance.Id))
                {
                    var childEntityIdentifier = new EntityIdentifier(childEntityInstance.GetType(), EntityManager.GetIdentifier(childEntityInstance, context));
                    childEntityIdentifiers.Add(childEntityIdentifier);
                }
            }
            return childEntityIdentifiers;
        }

        /// <summary>
        /// Records each exported organization in the context, keyed by Id, for use outside this
        /// exporter.
        /// </summary>
        public override void ExecuteAdditionalExportAction(EntityComponent.Entities.Organization entity, EntityIdentifier entityIdentifier, ExportContext exportContext)
        {
            // A repeated call for an Id already present returns early, so Add is not called twice
            // and the first stored instance is kept.
            if (exportContext.ExportedOrganizations.ContainsKey(entity.Id))
            {
                return;
            }

            exportContext.ExportedOrganizations.Add(entity.Id, entity);
        }

        /// <summary>
        /// The gate uses ExportChildEntity, the singular form, and unlike the collection helpers no
        /// IgnoreChildByExport check is applied. Null is returned when the gate rejects the child
        /// or no configuration is set.
        /// </summary>
        private EntityIdentifier GetChildOrganizationConfigurationIdentifier(EntityComponent.Entities.Organization entity, ExportContext context)
        {
            if (!ExportChildEntity(entity, "OrganizationConfiguration", context))
            {
                return null;
            }

            var childEntityInstance = entity.OrganizationConfiguration;

            if (childEntityInstance == null)
            {
                return null;
            }

            var childEntityIdentifier = new EntityIdentifier(childEntityInstance.GetType(), EntityManager.GetIdentifier(childEntityInstance, context));
            return childEntityIdentifier;
        }
    }
}
