/*
 * Writes UniqueIdSettings entities to XMI and decides which related entities must be exported with
 * them. Value attributes carry the identifier pattern and the identity seed and increment. The
 * single reference attribute carries the stereotype's XMI id, obtained from the stereotype
 * exporter. MarkDependencies marks the owning organization and project, each only when set, and
 * registers this entity as a UniqueIdSettings child under each. It also marks the stereotype. File
 * streams, object elements and children are not written.
 */
using System;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.Extensions;
using System.Xml;

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
    public class UniqueIdSettingsExport : EntityExportBase<UniqueIdSettings, ExportContext>
    {
        public override void WriteXmiValueAttributes(UniqueIdSettings entity, XmlWriter writer, ExportContext context)
        {
            writer.WriteAttributeString(@"IdentifierPattern", entity.IdentifierPattern);
            // XmlConvert writes numbers in culture-independent form, so the seed and increment
            // text does not vary with locale.
            writer.WriteAttributeString(@"IdentitySeed", XmlConvert.ToString(entity.IdentitySeed));
            writer.WriteAttributeString(@"IdentityIncrement", XmlConvert.ToString(entity.IdentityIncrement));
        }

        public override void WriteXmiReferenceAttributes(UniqueIdSettings entity, XmlWriter writer, ExportContext context)
        {
            // The stereotype is written as a reference by XMI id rather than inline;
            // MarkDependencies is what puts that stereotype into the export.
            writer.WriteAttributeString(@"StereoType", context.IStereoTypeExportInstance.GetXmiId(entity.StereoType, context));
        }

        public override void WriteFileStreamReferences(UniqueIdSettings entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
        {
        }

        public override void WriteFileStreams(UniqueIdSettings entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
        {
        }

        public override void WriteXmiObjectElements(UniqueIdSettings entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
        {
        }

        public override void MarkDependencies(UniqueIdSettings entity, EntityIdentifier entityIdentifier, ExportContext context)
        {
            // When an organization owns this entity, the organization is marked and this entity is
            // recorded as its UniqueIdSettings child with HasParent set. The project branch below
            // does the same, so an entity with both parents is attached to both.
            EntityIdentifier parentAsOrganizationIdentifier = GetParentParentAsOrganizationIdentifier(entity, context);
            if (parentAsOrganizationIdentifier != null)
            {
                entityIdentifier.HasParent = true;
                context.GetExporterInstance(parentAsOrganizationIdentifier.Type).MarkForExport(parentAsOrganizationIdentifier, context);
                AddMarkedChildEntity(parentAsOrganizationIdentifier, @"UniqueIdSettings", entityIdentifier, context);
            }
            EntityIdentifier associatedProjectIdentifier = GetParentParentAsProjectIdentifier(entity, context);
            if (associatedProjectIdentifier != null)
            {
                entityIdentifier.HasParent = true;
                context.GetExporterInstance(associatedProjectIdentifier.Type).MarkForExport(associatedProjectIdentifier, context);
                AddMarkedChildEntity(associatedProjectIdentifier, @"UniqueIdSettings", entityIdentifier, context);
            }
            // Like the parents, the stereotype is marked only when one is assigned.
            EntityIdentifier stereoTypeIdentifier = GetAssociatedStereoTypeIdentifier(entity, context);
            if (stereoTypeIdentifier != null)
            {
                context.GetExporterInstance(stereoTypeIdentifier.Type).MarkForExport(stereoTypeIdentifier, context);
            }
        }

        public override void MarkChildren(UniqueIdSettings entity, EntityIdentifier entityIdentifier, ExportContext context)
        {
        }

        public override string GetUuid(UniqueIdSettings entity, ExportContext context)
        {
            return XmlConvert.ToString(entity.Uuid);
        }

        public override string GetOuid(UniqueIdSettings entity, ExportContext context)
        {
            return XmlConvert.ToString(entity.Ouid);
        }

        /// <summary>
        /// Builds the identifier from the runtime type and the EntityManager id, or returns null
        /// when there is no organization parent; GetParentParentAsProjectIdentifier does the same
        /// for the project.
        /// </summary>
        private static EntityIdentifier GetParentParentAsOrganizationIdentifier(UniqueIdSettings entity, ExportContext context)
        {
            Organization parentAsOrganization = entity.ParentAsOrganization;
            if (parentAsOrganization != null)
            {
                return new EntityIdentifier(parentAsOrganization.GetType(), EntityManager.GetIdentifier(parentAsOrganization, context));
            }

            return null;
        }

        public override string GetCuid(UniqueIdSettings entity, ExportContext context)
        {
            return XmlConvert.ToString(entity.Cuid);
        }

        /// <summary>
        /// Returns -1 when there is no stored revision, whereas the import side defers to its base
        /// class in that case.
        /// </summary>
        public override long GetLastRevisionId(UniqueIdSettings entity, ExportContext context)
        {
            var revision = entity.GetLastRevision(context.NHibernateSession);
            if (revision != null)
            {
                return revision.UniqueIdSettingsRevisionPointId;
            }
            else
                return -1;
        }

        /// <summary>
        /// Returns null when no stereotype is assigned, which makes MarkDependencies skip marking
        /// it.
        /// </summary>
        private EntityIdentifier GetAssociatedStereoTypeIdentifier(UniqueIdSettings entity, ExportContext context)
        {
            IStereoType associatedStereoType = entity.StereoType;
            if (associatedStereoType is null)
            {
                return null;
            }
            else
                return new EntityIdentifier(associatedStereoType.GetType(), EntityManager.GetIdentifier(associatedStereoType, context));

        }

        private static EntityIdentifier GetParentParentAsProjectIdentifier(UniqueIdSettings entity, ExportContext context)
        {
            Project parentAsProject = entity.ParentAsProject;
            if (parentAsProject != null)
            {
                return new EntityIdentifier(parentAsProject.GetType(), EntityManager.GetIdentifier(parentAsProject, context));
            }

            return null;
        }
    }
}
