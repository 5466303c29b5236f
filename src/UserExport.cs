using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Xml;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using NHibernate;

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
    /// <summary>
    /// XMI export implementation of User.
    /// </summary>
    public class UserExport : EntityExportBase<User, ExportContext>
    {
        /// <summary>
        /// Export value attributes as XMI.
        /// </summary>
        /// <param name="entity">Entity instance to be exported.</param>
        /// <param name="writer">XmlWriter instance to export to XMI.</param>
        /// <param name="context">Various export configuration.</param>
        public override void WriteXmiValueAttributes(User entity, XmlWriter writer, ExportContext context)
        {
            // The inherited element attributes are written before the user's own, so the user
            // attributes follow the base ones on the same XMI element.
            context.IElementExportInstance.WriteXmiValueAttributes(entity, writer, context);

            // Optional string attributes are left out entirely when the property is excluded or
            // null. An importer therefore sees a missing attribute, never an empty one.
            if (ExportProperty("Password", context) && entity.Password != null)
            {
                writer.WriteAttributeString("Password", entity.Password);
            }

            // XmlConvert gives culture-invariant text, so a boolean is always written as "true" or
            // "false" whatever the current culture is.
            writer.WriteAttributeString("LockedOut", XmlConvert.ToString(entity.LockedOut));

            // XmlConvert writes the number in invariant form, with no group separators.
            writer.WriteAttributeString("UserType", XmlConvert.ToString(entity.UserType));

            writer.WriteAttributeString("Rights", XmlConvert.ToString(entity.Rights));

            if (ExportProperty("LastLogin", context) && entity.LastLogin != null)
            {
                writer.WriteAttributeString("LastLogin", entity.LastLogin);
            }

            writer.WriteAttributeString("IsDisabled", XmlConvert.ToString(entity.IsDisabled));

            writer.WriteAttributeString("IsAdministrator", XmlConvert.ToString(entity.IsAdministrator));

            if (ExportProperty("DefaultRootPath", context) && entity.DefaultRootPath != null)
            {
                writer.WriteAttributeString("DefaultRootPath", entity.DefaultRootPath);
            }

            // This enum goes through the context's converter instead of XmlConvert, so its text
            // form is whatever that converter produces.
            writer.WriteAttributeString("ExportImportRights", context.XmlEnumConvert.ToString(entity.ExportImportRights));

            // This flag is always written, even when ExportImportRights is at its default.
            writer.WriteAttributeString("OverrideExportImportRights", XmlConvert.ToString(entity.OverrideExportImportRights));
        }

        /// <summary>
        /// Export reference attributes as XMI.
        /// </summary>
        /// <param name="entity">Entity instance to be exported.</param>
        /// <param name="writer">XmlWriter instance to export to XMI.</param>
        /// <param name="context">Various export configuration.</param>
        public override void WriteXmiReferenceAttributes(User entity, XmlWriter writer, ExportContext context)
        {
            context.IElementExportInstance.WriteXmiReferenceAttributes(entity, writer, context);

            // DatabaseUser is written with no ExportReferenceEntity check. This matches
            // MarkDependencies, which marks it for export whenever it is set.
            writer.WriteAttributeString("DatabaseUser", context.DatabaseUserExportInstance.GetXmiId(entity.DatabaseUser, context));

            // This uses the same gate as GetAssociatedGeographicalRegionIdentifier. A region
            // reference is therefore only written when the region was also marked as a dependency.
            if (ExportReferenceEntity(entity, "GeographicalRegion", context) && entity.GeographicalRegion != null)
            {
                writer.WriteAttributeString("GeographicalRegion", context.GeographicalRegionExportInstance.GetXmiId(entity.GeographicalRegion, context));
            }
        }

        /// <summary>
        /// Renders file streams directly referenced by entity.
        /// </summary>
        /// <param name="entity">Entity instance that holds file streams which need to be exported.</param>
        /// <param name="entityIdentifier">The entity identifier.</param>
        /// <param name="writer">XmlWriter instance to export to XMI.</param>
        /// <param name="context">Various export configuration.</param>
        public override void WriteFileStreamReferences(User entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
        {
            context.IElementExportInstance.WriteFileStreamReferences(entity, entityIdentifier, writer, context);
        }

        /// <summary>
        /// Exports file streams directly referenced by entity.
        /// </summary>
        /// <param name="entity">Entity instance that holds file streams which need to be exported.</param>
        /// <param name="entityIdentifier">The entity identifier.</param>
        /// <param name="writer">XmlWriter instance to export to XMI.</param>
        /// <param name="context">Various export configuration.</param>
        public override void WriteFileStreams(User entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
        {
            context.IElementExportInstance.WriteFileStreams(entity, entityIdentifier, writer, context);
        }

        /// <summary>
        /// Export objects which are owned by this entity instance.
        /// </summary>
        /// <param name="entity">Entity instance that owns the children which need to be exported.</param>
        /// <param name="entityIdentifier">The entity identifier.</param>
        /// <param name="writer">XmlWriter instance to export to XMI.</param>
        /// <param name="context">Various export configuration.</param>
        public override void WriteXmiObjectElements(User entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
        {
              // Children are written in a fixed order: calendars, working days, setting groups,
              // view group relationships, hourly rates, then access rights. Only identifiers that
              // MarkChildren recorded under the same key are written, so the key strings here must
              // match the ones used there exactly.
              context.IElementExportInstance.WriteXmiObjectElements(entity, entityIdentifier, writer, context);
              
              // If MarkChildren did not run for this identifier, or found no children, this yields
              // nothing and no calendar elements are written.
              foreach (var childCalendarsIdentifier in GetMarkedChildrenIdentifiers(entityIdentifier, "Calendars", context))
              {
                  // The exporter is chosen by the child's recorded runtime type. The key passed in
                  // becomes the role name of the nested element.
                  context.GetExporterInstance(childCalendarsIdentifier.Type).Write(childCalendarsIdentifier, "Calendars", writer, context);
              }
              
              foreach (var childWorkingDaysIdentifier in GetMarkedChildrenIdentifiers(entityIdentifier, "WorkingDays", context))
              {
                  context.GetExporterInstance(childWorkingDaysIdentifier.Type).Write(childWorkingDaysIdentifier, "WorkingDays", writer, context);
              }
              
              foreach (var childSettingGroupsIdentifier in GetMarkedChildrenIdentifiers(entityIdentifier, "SettingGroups", context))
              {
                  context.GetExporterInstance(childSettingGroupsIdentifier.Type).Write(childSettingGroupsIdentifier, "SettingGroups", writer, context);
              }
              
              foreach (var childViewGroupUserRelationshipsIdentifier in GetMarkedChildrenIdentifiers(entityIdentifier, "ViewGroupUserRelationships", context))
              {
                  context.GetExporterInstance(childViewGroupUserRelationshipsIdentifier.Type).Write(childViewGroupUserRelationshipsIdentifier, "ViewGroupUserRelationships", writer, context);
              }
              
              foreach (var childHourlyRatesIdentifier in GetMarkedChildrenIdentifiers(entityIdentifier, "HourlyRates", context))
              {
                  context.GetExporterInstance(childHourlyRatesIdentifier.Type).Write(childHourlyRatesIdentifier, "HourlyRates", writer, context);
              }
              
              // UserAccessRights is a single owned child. It gets null, not an empty list, when it
              // was not marked.
              var childUserAccessRightsIdentifier = GetMarkedChildIdentifier(entityIdentifier, "UserAccessRights", context);
              if (childUserAccessRightsIdentifier != null)
              {
                  context.GetExporterInstance(childUserAccessRightsIdentifier.Type).Write(childUserAccessRightsIdentifier, "UserAccessRights", writer, context);
              }
        }

        /// <summary>
        /// Marks all association entities which are referenced by this entity for export.
        /// </summary>
        /// <param name="entity">Entity which references the association entities which need to be exported.</param>
        /// <param name="entityIdentifier">The entity identifier.</param>
        /// <param name="context">Various export configuration.</param>
        public override void MarkDependencies(User entity, EntityIdentifier entityIdentifier, ExportContext context)
        {
            // Base dependencies are marked first, so inherited references are also available for
            // export.
            context.IElementExportInstance.MarkDependencies(entity, entityIdentifier, context);

            // The database user is marked whenever it is set, with no ExportReferenceEntity check,
            // because its reference is always written in WriteXmiReferenceAttributes.
            var associatedDatabaseUserIdentifier = GetAssociatedDatabaseUserIdentifier(entity, context);
            if (associatedDatabaseUserIdentifier != null)
            {
                context.GetExporterInstance(associatedDatabaseUserIdentifier.Type).MarkForExport(associatedDatabaseUserIdentifier, context);
            }

            // This is null when the region is excluded by configuration or not set. In that case
            // nothing is marked and no reference attribute is written.
            var associatedGeographicalRegionIdentifier = GetAssociatedGeographicalRegionIdentifier(entity, context);
            if (associatedGeographicalRegionIdentifier != null)
            {
                context.GetExporterInstance(associatedGeographicalRegionIdentifier.Type).MarkForExport(associatedGeographicalRegionIdentifier, context);
            }
        }

        /// <summary>
        /// Marks all entities which are owned by this entity instance for export.
        /// <remarks>
        /// Use the parameter entityIdentifier if the child entity needs a reference to this entity.
        /// Make sure that the identifier is saved by using AddMarkedChildEntity(entityIdentifier, key,childEntityIdentifier, context).
        /// </remarks>
        /// </summary>
        /// <param name="entity">Entity instance which references the entities which need to be exported.</param>
        /// <param name="entityIdentifier">The entity identifier.</param>
        /// <param name="context">Various export configuration.</param>
        public override void MarkChildren(User entity, EntityIdentifier entityIdentifier, ExportContext context)
        {
            // Base children are marked first, so inherited owned entities are recorded before the
            // user's own.
            context.IElementExportInstance.MarkChildren(entity, entityIdentifier, context);

            foreach (var childCalendarsIdentifier in GetChildCalendarsIdentifiers(entity, context))
            {
                // Each child is marked together with its own children before its identifier is
                // recorded under the key. WriteXmiObjectElements reads back exactly these recorded
                // identifiers.
                context.GetExporterInstance(childCalendarsIdentifier.Type).MarkForExportWithChildren(childCalendarsIdentifier, context);
                AddMarkedChildEntity(entityIdentifier, "Calendars", childCalendarsIdentifier, context);
            }
            
            foreach (var childWorkingDaysIdentifier in GetChildWorkingDaysIdentifiers(entity, context))
            {
                context.GetExporterInstance(childWorkingDaysIdentifier.Type).MarkForExportWithChildren(childWorkingDaysIdentifier, context);
                AddMarkedChildEntity(entityIdentifier, "WorkingDays", childWorkingDaysIdentifier, context);
            }
            
            foreach (var childSettingGroupsIdentifier in GetChildSettingGroupsIdentifiers(entity, context))
            {
                context.GetExporterInstance(childSettingGroupsIdentifier.Type).MarkForExportWithChildren(childSettingGroupsIdentifier, context);
                AddMarkedChildEntity(entityIdentifier, "SettingGroups", childSettingGroupsIdentifier, context);
            }
            
            foreach (var childViewGroupUserRelationshipsIdentifier in GetChildViewGroupUserRelationshipsIdentifiers(entity, context))
            {
                context.GetExporterInstance(childViewGroupUserRelationshipsIdentifier.Type).MarkForExportWithChildren(childViewGroupUserRelationshipsIdentifier, context);
                AddMarkedChildEntity(entityIdentifier, "ViewGroupUserRelationships", childViewGroupUserRelationshipsIdentifier, context);
            }
            
            foreach (var childHourlyRatesIdentifier in GetChildHourlyRatesIdentifiers(entity, context))
            {
                context.GetExporterInstance(childHourlyRatesIdentifier.Type).MarkForExportWithChildren(childHourlyRatesIdentifier, context);
                AddMarkedChildEntity(entityIdentifier, "HourlyRates", childHourlyRatesIdentifier, context);
            }
            
            // The single access rights child follows the same mark-then-record order as the
            // collections.
            var childUserAccessRightsIdentifier = GetChildUserAccessRightsIdentifier(entity, context);
            if (childUserAccessRightsIdentifier != null)
            {
                context.GetExporterInstance(childUserAccessRightsIdentifier.Type).MarkForExportWithChildren(childUserAccessRightsIdentifier, context);
                AddMarkedChildEntity(entityIdentifier, "UserAccessRights", childUserAccessRightsIdentifier, context);
            }
        }

        /// <summary>
        /// Gets the uuid of the given User instance (Uuid=UniqueIndentifier i.e GlobalId).
        /// </summary>
        /// <param name="entity">Entity instance.</param>
        /// <param name="context">Various export configuration.</param>
        public override string GetUuid(User entity, ExportContext context)
        {
            // Uuid, Ouid and Cuid all come from the element exporter, so a user is identified in
            // the same way as any other element.
            return context.IElementExportInstance.GetUuid(entity, context);
        }

        /// <summary>
        /// Gets the ouid of the given User instance (Ouid=UniqueIndentifier i.e GlobalId of application which owns the entity instance).
        /// </summary>
        /// <param name="entity">Entity instance.</param>
        /// <param name="context">Various export configuration.</param>
        public override string GetOuid(User entity, ExportContext context)
        {
            return context.IElementExportInstance.GetOuid(entity, context);
        }

        /// <summary>
        /// Gets the cuid of the given User instance (Cuid=ContentIndentifier i.e GlobalId version).
        /// </summary>
        /// <param name="entity">Entity instance.</param>
        /// <param name="context">Various export configuration.</param>
        public override string GetCuid(User entity, ExportContext context)
        {
            return context.IElementExportInstance.GetCuid(entity, context);
        }

        private IEnumerable<EntityIdentifier> GetChildCalendarsIdentifiers(User entity, ExportContext context)
        {
            if (!ExportChildEntities(entity, "Calendars", context))
            {
                // An excluded collection returns an empty sequence rather than null, so the
                // foreach in MarkChildren needs no null check.
                return Enumerable.Empty<EntityIdentifier>();
            }
            // This filter accepts every child. Narrowing it changes which calendars are both
            // marked and written, because writing only uses the identifiers that were marked.
            Func<Calendar, bool> filterChildFunc = childEntityInstance => true;
            Collection<EntityIdentifier> entityIdenitifers = new Collection<EntityIdentifier>();
            foreach (var childCalendars in entity.Calendars.Where(filterChildFunc))
            {
                // A single calendar can be skipped by its Id under the key "User.Calendars", even
                // when the collection as a whole is exported.
                if (!context.IgnoreChildByExport("User.Calendars", childCalendars.Id))
                {
                    // The runtime type of the child is stored, and GetExporterInstance later uses
                    // it to pick the exporter.
                    EntityIdentifier childCalendarsIdentifier = new EntityIdentifier(childCalendars.GetType(), EntityManager.GetIdentifier(childCalendars, context));
                    entityIdenitifers.Add(childCalendarsIdentifier);
                }
            }
            return entityIdenitifers;
        }
        
        /// <summary>
        /// Returns the last revision ID for the specified entity.
        /// </summary>
        /// <param name="entity">Entity instance.</param>
        /// <param name="context">The export context.</param>
        /// <returns>The last revision ID.</returns>
        public override long GetLastRevisionId(User entity, ExportContext context)
        {
            // The revision is looked up through the export's NHibernate session.
            var latestUserRevision = entity.GetLastRevision(context.NHibernateSession);
            if (latestUserRevision != null)
            {
                return latestUserRevision.UserRevisionPointId;
            }
            // -1 is returned when the user has no revision at all, for example when no revision
            // has been recorded for it.
            return -1;
        }

        private IEnumerable<EntityIdentifier> GetChildWorkingDaysIdentifiers(User entity, ExportContext context)
        {
            if (!ExportChildEntities(entity, "WorkingDays", context))
            {
                return Enumerable.Empty<EntityIdentifier>();
            }
            Func<WorkingDay, bool> filterChildFunc = childEntityInstance => true;
            Collection<EntityIdentifier> entityIdenitifers = new Collection<EntityIdentifier>();
            foreach (var childWorkingDays in entity.WorkingDays.Where(filterChildFunc))
            {
                // Individual working days can be skipped by Id under the key "User.WorkingDays".
                if (!context.IgnoreChildByExport("User.WorkingDays", childWorkingDays.Id))
                {
                    EntityIdentifier childWorkingDaysIdentifier = new EntityIdentifier(childWorkingDays.GetType(), EntityManager.GetIdentifier(childWorkingDays, context));
                    entityIdenitifers.Add(childWorkingDaysIdentifier);
                }
            }
            return entityIdenitifers;
        }

        private IEnumerable<EntityIdentifier> GetChildSettingGroupsIdentifiers(User entity, ExportContext context)
        {
            if (!ExportChildEntities(entity, "SettingGroups", context))
            {
                return Enumerable.Empty<EntityIdentifier>();
            }
            Func<SettingGroup, bool> filterChildFunc = childEntityInstance => true;
            Collection<EntityIdentifier> entityIdenitifers = new Collection<EntityIdentifier>();
            foreach (var childSettingGroups in entity.SettingGroups.Where(filterChildFunc))
            {
                // Individual setting groups can be skipped by Id under the key
                // "User.SettingGroups".
                if (!context.IgnoreChildByExport("User.SettingGroups", childSettingGroups.Id))
                {
                    EntityIdentifier childSettingGroupsIdentifier = new EntityIdentifier(childSettingGroups.GetType(), EntityManager.GetIdentifier(childSettingGroups, context));
                    entityIdenitifers.Add(childSettingGroupsIdentifier);
                }
            }
            return entityIdenitifers;
        }

        private IEnumerable<EntityIdentifier> GetChildViewGroupUserRelationshipsIdentifiers(User entity, ExportContext context)
        {
            if (!ExportChildEntities(entity, "ViewGroupUserRelationships", context))
            {
                return Enumerable.Empty<EntityIdentifier>();
            }
            Func<ViewGroupUserRelationship, bool> filterChildFunc = childEntityInstance => true;
            Collection<EntityIdentifier> entityIdenitifers = new Collection<EntityIdentifier>();
            foreach (var childViewGroupUserRelationships in entity.ViewGroupUserRelationships.Where(filterChildFunc))
            {
                // Individual view group relationships can be skipped by Id under the key
                // "User.ViewGroupUserRelationships".
                if (!context.IgnoreChildByExport("User.ViewGroupUserRelationships", childViewGroupUserRelationships.Id))
                {
                    EntityIdentifier childViewGroupUserRelationshipsIdentifier = new EntityIdentifier(childViewGroupUserRelationships.GetType(), EntityManager.GetIdentifier(childViewGroupUserRelationships, context));
                    entityIdenitifers.Add(childViewGroupUserRelationshipsIdentifier);
                }
            }
            return entityIdenitifers;
        }

        /// <summary>
        /// Unlike the region lookup, this one has no export-configuration check. It returns null
        /// only when no database user is set.
        /// </summary>
        private EntityIdentifier GetAssociatedDatabaseUserIdentifier(User entity, ExportContext context)
        {
            var associatedDatabaseUser = entity.DatabaseUser;
            if (associatedDatabaseUser == null)
            {
                return null;
            }
            return new EntityIdentifier(associatedDatabaseUser.GetType(), EntityManager.GetIdentifier(associatedDatabaseUser, context));
        }

        private EntityIdentifier GetAssociatedGeographicalRegionIdentifier(User entity, ExportContext context)
        {
            // The configuration check comes before the null check, so an excluded region is never
            // touched.
            if (!ExportReferenceEntity(entity, "GeographicalRegion", context))
            {
                return null;
            }
            var associatedGeographicalRegion = entity.GeographicalRegion;
            if (associatedGeographicalRegion == null)
            {
                return null;
            }
            return new EntityIdentifier(associatedGeographicalRegion.GetType(), EntityManager.GetIdentifier(associatedGeographicalRegion, context));
        }

        private IEnumerable<EntityIdentifier> GetChildHourlyRatesIdentifiers(User entity, ExportContext context)
        {
            if (!ExportChildEntities(entity, "HourlyRates", context))
            {
                return Enumerable.Empty<EntityIdentifier>();
            }
            Func<HourlyRate, bool> filterChildFunc = childEntityInstance => true;
            Collection<EntityIdentifier> entityIdenitifers = new Collection<EntityIdentifier>();
            foreach (var childHourlyRates in entity.HourlyRates.Where(filterChildFunc))
            {
                // Individual hourly rates can be skipped by Id under the key "User.HourlyRates".
                if (!context.IgnoreChildByExport("User.HourlyRates", childHourlyRates.Id))
                {
                    EntityIdentifier childHourlyRatesIdentifier = new EntityIdentifier(childHourlyRates.GetType(), EntityManager.GetIdentifier(childHourlyRates, context));
                    entityIdenitifers.Add(childHourlyRatesIdentifier);
                }
            }
            return entityIdenitifers;
        }

        private EntityIdentifier GetChildUserAccessRightsIdentifier(User entity, ExportContext context)
        {
            // ExportChildEntity is the single-child form of the collection check. It returns null
            // rather than an empty sequence, and callers test for null.
            if (!ExportChildEntity(entity, "UserAccessRights", context))
            {
                return null;
            }
            var childUserAccessRights = entity.UserAccessRights;
            if (childUserAccessRights == null)
            {
                return null;
            }
            return new EntityIdentifier(childUserAccessRights.GetType(), EntityManager.GetIdentifier(childUserAccessRights, context));
        }
    }
}
