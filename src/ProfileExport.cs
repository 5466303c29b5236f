/*
 * Exports a Profile entity on top of the exporter held in the context as IElementExportInstance,
 * which handles the inherited part of every step except the revision lookup. It adds three boolean
 * attributes, optional Project and Organization references, and three child collections:
 * ProfileStereoTypes, ProfilePropertyTypes and ProfileComponents. Export runs in two passes that
 * share state through the context. First, MarkDependencies and MarkChildren flag related entities
 * and record each child under a role name. Then WriteXmiObjectElements reads those records back by
 * the same role names to write the children. In both passes, the ExportReferenceEntity and
 * ExportChildEntities gates decide what is included.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Xml;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
    public class ProfileExport : EntityExportBase<Profile, ExportContext>
    {
        #region Public Methods
        public override void WriteXmiValueAttributes(Profile entity, XmlWriter writer, ExportContext context)
        {
            context.IElementExportInstance.WriteXmiValueAttributes(entity, writer, context);
            // XmlConvert.ToString turns each bool into the lowercase XML Schema form, true or
            // false.
            writer.WriteAttributeString("IsBuildIn", XmlConvert.ToString(entity.IsBuildIn));
            writer.WriteAttributeString("IsPrivate", XmlConvert.ToString(entity.IsPrivate));
            writer.WriteAttributeString("IsGlobal", XmlConvert.ToString(entity.IsGlobal));
        }

        public override void WriteXmiReferenceAttributes(Profile entity, XmlWriter writer, ExportContext context)
        {
            context.IElementExportInstance.WriteXmiReferenceAttributes(entity, writer, context);

            // The same ExportReferenceEntity check guards GetAssociatedProjectIdentifier, so the
            // Project attribute is written only when MarkDependencies also marked that project. A
            // profile without a project gets no attribute at all rather than an empty one.
            if (this.ExportReferenceEntity(entity, "Project", context))
            {
                if (entity.Project != null)
                {
                    writer.WriteAttributeString("Project", context.ProjectExportInstance.GetXmiId(entity.Project, context));
                }
            }


            // Organization follows the same rule as Project: it is gated by ExportReferenceEntity,
            // skipped when null, and written as the XMI id that the organization exporter
            // produces.
            if (this.ExportReferenceEntity(entity, "Organization", context))
            {
                if (entity.Organization != null)
                {
                    writer.WriteAttributeString("Organization", context.OrganizationExportInstance.GetXmiId(entity.Organization, context));
                }
            }
        }

        public override void WriteFileStreamReferences(Profile entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
        {
            context.IElementExportInstance.WriteFileStreamReferences(entity, entityIdentifier, writer, context);
        }

        public override void WriteFileStreams(Profile entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
        {
            context.IElementExportInstance.WriteFileStreams(entity, entityIdentifier, writer, context);
        }

        /// <summary>
        /// Children are written in a fixed order: stereotypes, then property types, then
        /// components, each under its own role name.
        /// </summary>
        public override void WriteXmiObjectElements(Profile entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
        {
            context.IElementExportInstance.WriteXmiObjectElements(entity, entityIdentifier, writer, context);

            // GetMarkedChildrenIdentifiers returns what MarkChildren recorded with
            // AddMarkedChildEntity for this role, so the role strings here must match those used
            // there. Each child is then written by the exporter that GetExporterInstance returns
            // for its type.
            foreach (var childIdentifier in GetMarkedChildrenIdentifiers(entityIdentifier, "ProfileStereoTypes", context))
            {
                context.GetExporterInstance(childIdentifier.Type).Write(childIdentifier, "ProfileStereoTypes", writer, context);
            }

            foreach (var childIdentifier in GetMarkedChildrenIdentifiers(entityIdentifier, "ProfilePropertyTypes", context))
            {
                context.GetExporterInstance(childIdentifier.Type).Write(childIdentifier, "ProfilePropertyTypes", writer, context);
            }

            foreach (var childIdentifier in GetMarkedChildrenIdentifiers(entityIdentifier, "ProfileComponents", context))
            {
                context.GetExporterInstance(childIdentifier.Type).Write(childIdentifier, "ProfileComponents", writer, context);
            }
        }

        /// <summary>
        /// Marks the project and organization this profile refers to so that they are exported too.
        /// Each helper returns null when its reference is gated off or empty, and nothing is marked
        /// in that case.
        /// </summary>
        public override void MarkDependencies(Profile entity, EntityIdentifier entityIdentifier, ExportContext context)
        {
            context.IElementExportInstance.MarkDependencies(entity, entityIdentifier, context);

            var associatedProjectIdentifier = this.GetAssociatedProjectIdentifier(entity, context);
            if (associatedProjectIdentifier != null)
            {
                context.GetExporterInstance(associatedProjectIdentifier.Type).MarkForExport(associatedProjectIdentifier, context);
            }

            var associatedOrganizationIdentifier = this.GetAssociatedOrganizationIdentifier(entity, context);
            if (associatedOrganizationIdentifier != null)
            {
                context.GetExporterInstance(associatedOrganizationIdentifier.Type).MarkForExport(associatedOrganizationIdentifier, context);
            }
        }

        /// <summary>
        /// For each child collection, a child is marked together with its own children and then
        /// recorded under the role name that WriteXmiObjectElements later reads back. A child
        /// dropped by ExportChildEntities or IgnoreChildByExport is neither marked nor recorded, so
        /// it is not written either.
        /// </summary>
        public override void MarkChildren(Profile entity, EntityIdentifier entityIdentifier, ExportContext context)
        {
            context.IElementExportInstance.MarkChildren(entity, entityIdentifier, context);

            foreach (var childIdentifier in this.GetChildProfileStereoTypesIdentifiers(entity, context))
            {
                context.GetExporterInstance(childIdentifier.Type).MarkForExportWithChildren(
                  childIdentifier, context);
                this.AddMarkedChildEntity(entityIdentifier, "ProfileStereoTypes", childIdentifier, context);
            }

            foreach (var childIdentifier in this.GetChildProfilePropertyTypesIdentifiers(entity, context))
            {
                context.GetExporterInstance(childIdentifier.Type).MarkForExportWithChildren(
                  childIdentifier, context);
                this.AddMarkedChildEntity(entityIdentifier, "ProfilePropertyTypes", childIdentifier, context);
            }

            foreach (var childIdentifier in this.GetChildProfileComponentsIdentifiers(entity, context))
            {
                context.GetExporterInstance(childIdentifier.Type).MarkForExportWithChildren(
                  childIdentifier, context);
                this.AddMarkedChildEntity(entityIdentifier, "ProfileComponents", childIdentifier, context);
            }
        }

        public override string GetUuid(Profile entity, ExportContext context)
        {
            return context.IElementExportInstance.GetUuid(entity, context);
        }

        public override string GetOuid(Profile entity, ExportContext context)
        {
            return context.IElementExportInstance.GetOuid(entity, context);
        }
        /// <summary>
        /// Builds identifiers for the ProfileStereoTypes children that pass two filters. The
        /// collection-wide ExportChildEntities gate returns an empty sequence when it is off. The
        /// per-child IgnoreChildByExport check is keyed by the qualified name
        /// Profile.ProfileStereoTypes and the child's Id.
        /// </summary>
        private IEnumerable<EntityIdentifier> GetChildProfileStereoTypesIdentifiers(Profile entity, ExportContext context)
        {
            if (!this.ExportChildEntities(entity, "ProfileStereoTypes", context))
            {
                return Enumerable.Empty<EntityIdentifier>();
            }

            // The predicate admits every child, so only IgnoreChildByExport removes entries.
            var entitiesToExport = entity.ProfileStereoTypes.Where(childEntityInstance => true);

            var childrenIdentifiers = new Collection<EntityIdentifier>();

            foreach (var childEntityInstance in entitiesToExport)
            {
                if (context.IgnoreChildByExport("Profile.ProfileStereoTypes", childEntityInstance.Id))
                {
                    continue;
                }

                // The identifier carries the child's runtime type, which MarkChildren and
                // WriteXmiObjectElements pass to GetExporterInstance to pick the exporter for that
                // child.
                var identifier = new EntityIdentifier(childEntityInstance.GetType(), EntityManager.GetIdentifier(childEntityInstance, context));
                childrenIdentifiers.Add(identifier);
            }

            return childrenIdentifiers;
        }

        public override string GetCuid(Profile entity, ExportContext context)
        {
            return context.IElementExportInstance.GetCuid(entity, context);
        }

        /// <summary>
        /// Returns ProfileRevisionPointId of the newest revision, read through the context's
        /// NHibernate session, or -1 when none exists.
        /// </summary>
        public override long GetLastRevisionId(Profile entity, ExportContext context)
        {
            ProfileRevision profileRevision = entity.GetLastRevision(context.NHibernateSession);

            if (profileRevision != null)
            {
                return profileRevision.ProfileRevisionPointId;
            }

            return -1;
        }
        /// <summary>
        /// Applies the same two filters as the stereotype lookup to ProfilePropertyTypes, with the
        /// ignore key Profile.ProfilePropertyTypes. The result is a filled collection, so it can be
        /// enumerated more than once.
        /// </summary>
        private IEnumerable<EntityIdentifier> GetChildProfilePropertyTypesIdentifiers(Profile entity, ExportContext context)
        {
            if (!this.ExportChildEntities(entity, "ProfilePropertyTypes", context))
            {
                return Enumerable.Empty<EntityIdentifier>();
            }

            var entitiesToExport = entity.ProfilePropertyTypes.Where(childEntityInstance => true);

            var childrenIdentifiers = new Collection<EntityIdentifier>();

            foreach (var childEntityInstance in entitiesToExport)
            {
                if (context.IgnoreChildByExport("Profile.ProfilePropertyTypes", childEntityInstance.Id))
                {
                    continue;
                }

                var identifier = new EntityIdentifier(childEntityInstance.GetType(), EntityManager.GetIdentifier(childEntityInstance, context));
                childrenIdentifiers.Add(identifier);
            }

            return childrenIdentifiers;
        }

        /// <summary>
        /// Works like the other child lookups, for ProfileComponents, with the ignore key
        /// Profile.ProfileComponents.
        /// </summary>
        private IEnumerable<EntityIdentifier> GetChildProfileComponentsIdentifiers(Profile entity, ExportContext context)
        {
            if (!this.ExportChildEntities(entity, "ProfileComponents", context))
            {
                return Enumerable.Empty<EntityIdentifier>();
            }

            var entitiesToExport = entity.ProfileComponents.Where(childEntityInstance => true);

            var childrenIdentifiers = new Collection<EntityIdentifier>();

            foreach (var childEntityInstance in entitiesToExport)
            {
                if (context.IgnoreChildByExport("Profile.ProfileComponents", childEntityInstance.Id))
                {
                    continue;
                }

                var identifier = new EntityIdentifier(childEntityInstance.GetType(), EntityManager.GetIdentifier(childEntityInstance, context));
                childrenIdentifiers.Add(identifier);
            }

            return childrenIdentifiers;
        }

        /// <summary>
        /// Returns null both when the Project reference is excluded from export and when the
        /// profile has no project, so MarkDependencies has a single case to skip. Otherwise the
        /// identifier pairs the project's runtime type with its EntityManager identifier.
        /// </summary>
        private EntityIdentifier GetAssociatedProjectIdentifier(Profile entity, ExportContext context)
        {
            if (!this.ExportReferenceEntity(entity, "Project", context))
            {
                return null;
            }

            Project referenceEntity = entity.Project;

            if (referenceEntity == null)
            {
                return null;
            }

            return new EntityIdentifier(referenceEntity.GetType(), EntityManager.GetIdentifier(referenceEntity, context));
        }

        /// <summary>
        /// Mirrors the project lookup for Organization, returning null when the reference is gated
        /// off or unset.
        /// </summary>
        private EntityIdentifier GetAssociatedOrganizationIdentifier(Profile entity, ExportContext context)
        {
            if (!this.ExportReferenceEntity(entity, "Organization", context))
            {
                return null;
            }

            Organization referenceEntity = entity.Organization;

            if (referenceEntity == null)
            {
                return null;
            }

            return new EntityIdentifier(referenceEntity.GetType(), EntityManager.GetIdentifier(referenceEntity, context));
        }
        #endregion Public Methods
    }
}
