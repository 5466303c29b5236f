/*
 * Serializes an ActivityPort into XMI. The parts it shares with dependency relationships are
 * delegated to the context's IDependsRelationship exporter; this class adds only the IsInput flag
 * and the AcceptedActivityPortStates children. MarkChildren collects the accepted states the
 * context allows, marks each one together with its own children, and records it under this port.
 * WriteXmiObjectElements reads that record back and asks each state's exporter to write it as a
 * nested element. Identifiers come from the shared delegate, and the revision id comes from the
 * port's latest revision in the NHibernate session.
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
    public class ActivityPortExport : EntityExportBase<ActivityPort, ExportContext>
    {
        /// <summary>
        /// The common relationship attributes are written first, then IsInput as XML boolean text,
        /// either true or false.
        /// </summary>
        public override void WriteXmiValueAttributes(ActivityPort entity, XmlWriter writer, ExportContext context)
        {
            context.IDependsRelationshipExportInstance.WriteXmiValueAttributes(entity, writer, context);
            writer.WriteAttributeString("IsInput", XmlConvert.ToString(entity.IsInput));
        }

        /// <summary>
        /// A port adds no references of its own beyond those of the dependency relationship.
        /// </summary>
        public override void WriteXmiReferenceAttributes(ActivityPort entity, XmlWriter writer, ExportContext context)
        {
            context.IDependsRelationshipExportInstance.WriteXmiReferenceAttributes(entity, writer, context);
        }


        /// <summary>
        /// File streams are handled entirely by the shared relationship exporter.
        /// </summary>
        public override void WriteFileStreamReferences(ActivityPort entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
        {
            context.IDependsRelationshipExportInstance.WriteFileStreamReferences(entity, entityIdentifier, writer, context);
        }
        public override void WriteFileStreams(ActivityPort entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
        {
            context.IDependsRelationshipExportInstance.WriteFileStreams(entity, entityIdentifier, writer, context);
        }

        /// <summary>
        /// Nested children come only from the marked list. A state that MarkChildren skipped, or
        /// that the context ignored, is not written even if the port holds it.
        /// </summary>
        public override void WriteXmiObjectElements(ActivityPort entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
        {
            context.IDependsRelationshipExportInstance.WriteXmiObjectElements(entity, entityIdentifier, writer, context);
            foreach (EntityIdentifier identifier in GetMarkedChildrenIdentifiers(entityIdentifier, "AcceptedActivityPortStates", context))
            {
                // Each child is written through the exporter for its runtime type, under the
                // AcceptedActivityPortStates role name.
                context.GetExporterInstance(identifier.Type).Write(identifier, "AcceptedActivityPortStates", writer, context);
            }
        }

        public override void MarkDependencies(ActivityPort entity, EntityIdentifier entityIdentifier, ExportContext context)
        {
            context.IDependsRelationshipExportInstance.MarkDependencies(entity, entityIdentifier, context);
        }

        /// <summary>
        /// MarkForExportWithChildren also marks each state's own subtree. AddMarkedChildEntity
        /// records the link that WriteXmiObjectElements later enumerates.
        /// </summary>
        public override void MarkChildren(ActivityPort entity, EntityIdentifier entityIdentifier, ExportContext context)
        {
            context.IDependsRelationshipExportInstance.MarkChildren(entity, entityIdentifier, context);
            foreach (EntityIdentifier childEntityIdentifier in GetChildAcceptedActivityPortStatesIdentifiers(entity, context))
            {
                context.GetExporterInstance(childEntityIdentifier.Type).MarkForExportWithChildren(childEntityIdentifier, context);
                AddMarkedChildEntity(entityIdentifier, "AcceptedActivityPortStates", childEntityIdentifier, context);
            }
        }

        /// <summary>
        /// All three identifiers are taken from the relationship exporter, so a port is identified
        /// the same way as any other dependency relationship.
        /// </summary>
        public override string GetUuid(ActivityPort entity, ExportContext context)
        {
            return context.IDependsRelationshipExportInstance.GetUuid(entity, context);
        }

        public override string GetOuid(ActivityPort entity, ExportContext context)
        {
            return context.IDependsRelationshipExportInstance.GetOuid(entity, context);
        }

        public override string GetCuid(ActivityPort entity, ExportContext context)
        {
            return context.IDependsRelationshipExportInstance.GetCuid(entity, context);
        }

        /// <summary>
        /// A result of -1 means GetLastRevision found no revision for this port in the session.
        /// </summary>
        public override long GetLastRevisionId(ActivityPort entity, ExportContext context)
        {
            ActivityPortRevision activityPortRevision = entity.GetLastRevision(context.NHibernateSession);
            if(activityPortRevision != null)
            {
                return activityPortRevision.ActivityPortRevisionPointId;
            }
            else
            {
                return -1;
            }
        }
            
        /// <summary>
        /// Returns an empty sequence when the context excludes the collection. Otherwise it keeps
        /// each state that is not ignored and identifies it by its runtime type and EntityManager
        /// id.
        /// </summary>
        private IEnumerable<EntityIdentifier> GetChildAcceptedActivityPortStatesIdentifiers(ActivityPort entity, ExportContext context)
        {
            if (!ExportChildEntities(entity, "AcceptedActivityPortStates", context))
            {
                return Enumerable.Empty<EntityIdentifier>();
            }
            Collection<EntityIdentifier> collection = new Collection<EntityIdentifier>();
            foreach (var childEntityInstance in entity.AcceptedActivityPortStates.Where(
                (AcceptedActivityPortState childEntityInstance) => true))
            {
                // The ignore key joins the owner type and the collection name into
                // "ActivityPort.AcceptedActivityPortStates" and is checked per child Id.
                if (!context.IgnoreChildByExport("ActivityPort" + ".AcceptedActivityPortStates", childEntityInstance.Id))
                {
                    EntityIdentifier identifier = new EntityIdentifier(childEntityInstance.GetType(), EntityManager.GetIdentifier(childEntityInstance, context));
                    collection.Add(identifier);
                }
            }
            return collection;
        }
    }
}
