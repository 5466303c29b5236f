/*
 * Serializes a chat-to-project-group link into XMI and, beforehand, marks the records it depends
 * on for export. The group name is written as a value attribute, and the linked project group is
 * written as the XMI id that the project group exporter produces. MarkDependencies queues the
 * owning chat and registers this entry as its child, then queues the linked project group. Both
 * the dependency marking and the reference writing check ExportReferenceEntity for "ProjectGroup",
 * so the group is queued exactly when its id can be written. File streams, object elements and
 * children produce nothing here.
 */
namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
    using System.Xml;
    using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
    using EC = Ixtevo.Objectif.Components.EntityComponent.Entities;
    public class ChatProjectGroupExport : EntityExportBase<EC.ChatProjectGroup, ExportContext>
    {
        public override void WriteXmiValueAttributes(EC.ChatProjectGroup entity, XmlWriter writer, ExportContext context)
        {
            // A null name leaves the attribute out of the output entirely instead of writing an
            // empty value.
            if (ExportProperty("ProjectGroupName", context) && entity.ProjectGroupName != null)
            {
                writer.WriteAttributeString("ProjectGroupName", entity.ProjectGroupName);
            }
        }

        public override void WriteXmiReferenceAttributes(EC.ChatProjectGroup entity, XmlWriter writer, ExportContext context)
        {
            if (ExportReferenceEntity(entity, "ProjectGroup", context))
            {
                if (entity.ProjectGroup != null)
                {
                    // The value is the XMI id the project group exporter assigns, resolved through
                    // the shared context, not the group's own uuid, so the two exports refer to
                    // each other consistently.
                    writer.WriteAttributeString("ProjectGroup", context.ProjectGroupExportInstance.GetXmiId(entity.ProjectGroup, context));
                }
            }
        }

        public override void WriteFileStreamReferences(EC.ChatProjectGroup entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
        {
        }

        public override void WriteFileStreams(EC.ChatProjectGroup entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
        {
        }

        public override void WriteXmiObjectElements(EC.ChatProjectGroup entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
        {
        }

        public override void MarkDependencies(EC.ChatProjectGroup entity, EntityIdentifier entityIdentifier, ExportContext context)
        {
            // The identifier comes from entity.Chat; it is used unchecked for the exporter lookup
            // and the child registration below.
            var parentChat = GetParentChatIdentifier(entity, context);
            // The entry is flagged as parented, the chat is queued with the exporter for its
            // runtime type, and the entry is recorded under the chat's "ChatProjectGroups"
            // collection.
            entityIdentifier.HasParent = true;
            context.GetExporterInstance(parentChat.Type).MarkForExport(parentChat, context);
            AddMarkedChildEntity(parentChat, "ChatProjectGroups", entityIdentifier, context);
            // This is null when the "ProjectGroup" reference is excluded from export or the entry
            // has no group, and in both cases nothing more is queued.
            var associatedProjectGroup = GetAssociatedProjectGroupIdentifier(entity, context);
            if (associatedProjectGroup != null)
            {
                context.GetExporterInstance(associatedProjectGroup.Type).MarkForExport(associatedProjectGroup, context);
            }
        }

        public override void MarkChildren(EC.ChatProjectGroup entity, EntityIdentifier entityIdentifier, ExportContext context)
        {
        }

        public override string GetUuid(EC.ChatProjectGroup entity, ExportContext context)
        {
            return (XmlConvert.ToString(entity.Uuid));
        }

        private static EntityIdentifier GetParentChatIdentifier(EC.ChatProjectGroup entity, ExportContext context)
        {
            var parentEntity = entity.Chat;
            // GetType yields the runtime type of the chat, so a derived chat type is identified
            // and exported by its own exporter.
            if (parentEntity != null)
                return (new EntityIdentifier(parentEntity.GetType(), EntityManager.GetIdentifier(parentEntity, context)));
            return null;
        }

        public override string GetOuid(EC.ChatProjectGroup entity, ExportContext context)
        {
            return (XmlConvert.ToString(entity.Ouid));
        }

        private EntityIdentifier GetAssociatedProjectGroupIdentifier(EC.ChatProjectGroup entity, ExportContext context)
        {
            if (!ExportReferenceEntity(entity, "ProjectGroup", context))
                return (null);
            var chainedEntity = entity.ProjectGroup;
            if (chainedEntity != null)
                return (new EntityIdentifier(chainedEntity.GetType(), EntityManager.GetIdentifier(chainedEntity, context)));
            return (null);
        }

        public override string GetCuid(EC.ChatProjectGroup entity, ExportContext context)
        {
            return (XmlConvert.ToString(entity.Cuid));
        }
    }
}
