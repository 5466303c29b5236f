/*
 * Writes a RevisionPoint to XMI as six value attributes plus one reference attribute for its
 * VersionControlCommit. It adds no file streams, child elements or children. Optional values are
 * written only when set, so RevisionPointImport reads an absent attribute as null. The commit is
 * written as the universal identifier the commit exporter produces, and MarkDependencies registers
 * it with the context as a dependency. UUID, OUID and CUID come straight from the entity's own
 * identifier fields.
 */
using System;
using System.Xml;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport 
{
    public class RevisionPointExport : EntityExportBase<RevisionPoint, ExportContext>
    {
        /// <summary>
        /// Attributes are written in a fixed order, Time first. Each uses the XmlConvert format
        /// that RevisionPointImport parses back.
        /// </summary>
        public override void WriteXmiValueAttributes(RevisionPoint entity, XmlWriter writer, ExportContext context)
        {
            if(entity.Time != null)
                writer.WriteAttributeString("Time", XmlConvert.ToString(entity.Time, XmlDateTimeSerializationMode.Utc));

            if(entity.Description != null)
                writer.WriteAttributeString("Description", entity.Description);

            if(entity.SystemUuid != null)
                writer.WriteAttributeString("SystemUuid", XmlConvert.ToString(entity.SystemUuid.GetValueOrDefault()));

            if(entity.UserName != null)
                writer.WriteAttributeString("UserName", entity.UserName);

            if(entity.DatabaseUserId != null)
                writer.WriteAttributeString("DatabaseUserId", XmlConvert.ToString(entity.DatabaseUserId.GetValueOrDefault()));

            if(entity.IsPublished != null)
                writer.WriteAttributeString("IsPublished", XmlConvert.ToString(entity.IsPublished.GetValueOrDefault()));

        }

        public override void WriteXmiReferenceAttributes(RevisionPoint entity, XmlWriter writer, ExportContext context)
        {

            // The commit is referenced by its universal identifier rather than embedded in the
            // element. When the commit is null, no attribute is written.
            if(entity.VersionControlCommit != null)
                writer.WriteAttributeString("VersionControlCommit", context.VersionControlCommitExportInstance.GetUniversalIdentifier(entity.VersionControlCommit, context));
        }

        public override void WriteFileStreamReferences(RevisionPoint entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
        {
        }


        public override void WriteFileStreams(RevisionPoint entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
        {
        }

        public override void WriteXmiObjectElements(RevisionPoint entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
        {
        }

        public override void MarkDependencies(RevisionPoint entity, EntityIdentifier entityIdentifier, ExportContext context)
        {
            if(entity.VersionControlCommit != null)
            {
                // Registers the commit under the VersionControlCommit property name together with
                // the commit metadata from the context. The call is skipped when no commit is set.
                this.MarkDependenciesOfEntity(entity, nameof(entity.VersionControlCommit), entity.VersionControlCommit, context.VersionControlCommitMeta, true, context);
            }
        }

        public override void MarkChildren(RevisionPoint entity, EntityIdentifier entityIdentifier, ExportContext context)
        {
        }

        /// <summary>
        /// Identifiers are read directly from the entity's __UniqueId, __ObjectId and
        /// __ConfigurationId fields, not from any shared exporter.
        /// </summary>
        public override String GetUuid(RevisionPoint entity, ExportContext context)
        {
            return entity.__UniqueId;
        }
        public override String GetOuid(RevisionPoint entity, ExportContext context)
        {
            return entity.__ObjectId;
        }
        public override String GetCuid(RevisionPoint entity, ExportContext context)
        {
            return entity.__ConfigurationId;
        }

        public override Int64 GetLastRevisionId(RevisionPoint entity, ExportContext context)
        {
            // Returns the RevisionPointId of the last revision, or -1 when the session finds none.
            var entityRevision = entity.GetLastRevision(context.NHibernateSession);
            if (entityRevision != null)
                return entityRevision.RevisionPointId;
            else
                return -1;
        }
    }
}
