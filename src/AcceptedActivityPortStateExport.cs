/*
 * Exports AcceptedActivityPortState entities to XMI, where the only attribute is a reference to
 * the associated state element. During marking, the state registers itself as a child of its
 * owning activity port. It marks that port for export, adds itself under the port's
 * "AcceptedActivityPortStates" collection and also marks the referenced state element. Unique
 * identifiers are written in XmlConvert's culture-invariant text form. The last revision point id
 * falls back to -1 when the entity has no revision.
 */
namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
    #region Using Directives
    
    using System;
    using System.Xml;
    using NHibernate;
    using NHibernate.Linq;
    using log4net;
    using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
    using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;


    #endregion

    /// <summary>
    /// Provides methods for writing xmi entities of type <see cref="AcceptedActivityPortState"/>. 
    /// </summary>
    public class AcceptedActivityPortStateExport : EntityExportBase<AcceptedActivityPortState, ExportContext>
    {
        public override void WriteXmiValueAttributes(AcceptedActivityPortState entity, XmlWriter writer, ExportContext context)
        {
        }

        public override void WriteXmiReferenceAttributes(AcceptedActivityPortState entity, XmlWriter writer, ExportContext context)
        {
            // The attribute carries the XMI id that the state element exporter assigns, not a
            // database key. MarkDependencies marks that same element, so the id names an entity
            // that belongs to this export.
            writer.WriteAttributeString("StateElement", context.IStateElementExportInstance.GetXmiId(entity.StateElement, context));
        }

        public override void WriteFileStreamReferences(AcceptedActivityPortState entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
        {
        }

        public override void WriteFileStreams(AcceptedActivityPortState entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
        {
        }

        public override void WriteXmiObjectElements(AcceptedActivityPortState entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
        {
        }

        public override void MarkDependencies(AcceptedActivityPortState entity, EntityIdentifier entityIdentifier, ExportContext context)
        {
            // The state is bound to its activity port: HasParent is set, the port is marked, and
            // the state is recorded under the port's "AcceptedActivityPortStates" key, which a
            // parent exporter reads back when it writes its nested children.
            var parentIdentifier = GetParentActivityPortIdentifier(entity, context);
            entityIdentifier.HasParent = true;
            context.GetExporterInstance(parentIdentifier.Type).MarkForExport(parentIdentifier, context);
            AddMarkedChildEntity(parentIdentifier, "AcceptedActivityPortStates", entityIdentifier, context);
            var stateIdentifierAttributeIdentifier = GetAssociatedStateElementIdentifier(entity, context);
            // The state element is optional; when the entity has none, nothing more is marked.
            if (stateIdentifierAttributeIdentifier != null)
            {
                context.GetExporterInstance(stateIdentifierAttributeIdentifier.Type).MarkForExport(stateIdentifierAttributeIdentifier, context);
            }
        }

        public override void MarkChildren(AcceptedActivityPortState entity, EntityIdentifier entityIdentifier, ExportContext context)
        {
        }

        public override string GetUuid(AcceptedActivityPortState entity, ExportContext context)
        {
            return XmlConvert.ToString(entity.Uuid);
        }

        public override string GetOuid(AcceptedActivityPortState entity, ExportContext context)
        {
            return XmlConvert.ToString(entity.Ouid);
        }

        /// <summary>
        /// Returns null when the entity has no activity port. The identifier uses the runtime type,
        /// so the matching exporter is looked up for the actual class.
        /// </summary>
        private static EntityIdentifier GetParentActivityPortIdentifier(AcceptedActivityPortState entity, ExportContext context)
        {
            var parent = entity.ActivityPort;
            if (parent != null)
            {
                return new EntityIdentifier(parent.GetType(), EntityManager.GetIdentifier(parent, context));
            }
            return null;
        }

        public override string GetCuid(AcceptedActivityPortState entity, ExportContext context)
        {
            return XmlConvert.ToString(entity.Cuid);
        }

        /// <summary>
        /// Returns null when no state element is set. Otherwise it pairs the element's runtime type
        /// with the key EntityManager resolves in this context.
        /// </summary>
        private EntityIdentifier GetAssociatedStateElementIdentifier(AcceptedActivityPortState entity, ExportContext context)
        {
            var associatedStateElement = entity.StateElement;
            if (associatedStateElement != null)
            {
                return new EntityIdentifier(associatedStateElement.GetType(), EntityManager.GetIdentifier(associatedStateElement, context));
            }
            return null;
        }

        public override long GetLastRevisionId(AcceptedActivityPortState entity, ExportContext context)
        {
            var lastRev = entity.GetLastRevision(context.NHibernateSession);
            if (lastRev != null)
            {
                return lastRev.AcceptedActivityPortStateRevisionPointId;
            }
            // -1 stands for "no revision recorded" for this entity.
            return -1;
        }
    }
}
