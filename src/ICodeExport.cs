/*
 * Exports a code item as a child of its element; it writes no attributes of its own but nests its
 * marked NamedCodes and FromCodeReferences children inside it. Marking runs in two directions.
 * MarkDependencies marks the owning element and files the code under that element's "Code" child
 * list. MarkChildren marks each eligible child together with that child's own children and files
 * it under this code's matching list. WriteXmiObjectElements later reads those same lists, so only
 * children recorded during marking are written, with NamedCodes written before FromCodeReferences.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
    public class ICodeExport : EntityExportBase<ICode, ExportContext>
    {
        public override void WriteXmiValueAttributes(ICode entity, XmlWriter writer, ExportContext context)
        {
        }
        public override void WriteXmiReferenceAttributes(ICode entity, XmlWriter writer, ExportContext context)
        {
        }
        public override void WriteFileStreamReferences(ICode entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
        {
        }
        public override void WriteFileStreams(ICode entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
        {
        }
        public override void WriteXmiObjectElements(ICode entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
        {
            // Only identifiers recorded by AddMarkedChildEntity under "NamedCodes" come back here;
            // each is written by the exporter for its runtime type, with the same list name passed
            // along.
            foreach (var childEntityIdentifier in GetMarkedChildrenIdentifiers(entityIdentifier, "NamedCodes", context))
            {
                context.GetExporterInstance(childEntityIdentifier.Type).Write(childEntityIdentifier, "NamedCodes", writer, context);
            }
            // These come after all NamedCodes, so in the output a code's named codes precede its
            // references.
            foreach (var childEntityIdentifier in GetMarkedChildrenIdentifiers(entityIdentifier, "FromCodeReferences", context))
            {
                context.GetExporterInstance(childEntityIdentifier.Type).Write(childEntityIdentifier, "FromCodeReferences", writer, context);
            }
        }
        public override void MarkDependencies(ICode entity, EntityIdentifier entityIdentifier, ExportContext context)
        {
            // Null when the code item has no element, in which case there is no parent to mark.
            EntityIdentifier parentElementIdentifier = GetParentElementIdentifier(entity, context);
            if (parentElementIdentifier == null)
            {
                return;
            }
            // From here on the code has an element: it is flagged as having a parent, the element
            // is marked, and the code is filed under the element's "Code" list, the same mechanism
            // this class uses for its own children.
            entityIdentifier.HasParent = true;
            context.GetExporterInstance(parentElementIdentifier.Type).MarkForExport(parentElementIdentifier, context);
            AddMarkedChildEntity(parentElementIdentifier, "Code", entityIdentifier, context);
        }
        public override void MarkChildren(ICode entity, EntityIdentifier entityIdentifier, ExportContext context)
        {
            foreach (var childEntityIdentifier in GetChildNamedCodesIdentifiers(entity, context))
            {
                // MarkForExportWithChildren is used so that a named code's own children are marked
                // too; the child is then recorded so WriteXmiObjectElements finds it.
                context.GetExporterInstance(childEntityIdentifier.Type).MarkForExportWithChildren(childEntityIdentifier, context);
                AddMarkedChildEntity(entityIdentifier, "NamedCodes", childEntityIdentifier, context);
            }
            foreach (var childEntityIdentifier in GetChildFromCodeReferencesIdentifiers(entity, context))
            {
                context.GetExporterInstance(childEntityIdentifier.Type).MarkForExportWithChildren(childEntityIdentifier, context);
                AddMarkedChildEntity(entityIdentifier, "FromCodeReferences", childEntityIdentifier, context);
            }
        }
        public override string GetUuid(ICode entity, ExportContext context)
        {
            return XmlConvert.ToString(entity.Uuid);
        }
        /// <summary>
        /// Yields nothing when ExportChildEntities refuses the NamedCodes list. Otherwise it skips
        /// each child whose Id the context ignores under the key "ICode.NamedCodes", which differs
        /// from the plain list name used for marking.
        /// </summary>
        private IEnumerable<EntityIdentifier> GetChildNamedCodesIdentifiers(ICode entity, ExportContext context)
        {
            if (!ExportChildEntities(entity, "NamedCodes", context))
            {
                return Enumerable.Empty<EntityIdentifier>();
            }
            // The query is deferred, so the ignore checks and identifier lookups run only when
            // MarkChildren enumerates it.
            return from childEntityInstance in entity.NamedCodes
                   where !context.IgnoreChildByExport("ICode.NamedCodes", childEntityInstance.Id)
                   select new EntityIdentifier(childEntityInstance.GetType(), EntityManager.GetIdentifier(childEntityInstance, context));
        }
        public override string GetOuid(ICode entity, ExportContext context)
        {
            return XmlConvert.ToString(entity.Ouid);
        }
        /// <summary>
        /// Uses the same gating and filtering as the NamedCodes helper, with the
        /// "FromCodeReferences" list and the "ICode.FromCodeReferences" ignore key.
        /// </summary>
        private IEnumerable<EntityIdentifier> GetChildFromCodeReferencesIdentifiers(ICode entity, ExportContext context)
        {
            if (!ExportChildEntities(entity, "FromCodeReferences", context))
            {
                return Enumerable.Empty<EntityIdentifier>();
            }
            return from childEntityInstance in entity.FromCodeReferences
                   where !context.IgnoreChildByExport("ICode.FromCodeReferences", childEntityInstance.Id)
                   select new EntityIdentifier(childEntityInstance.GetType(), EntityManager.GetIdentifier(childEntityInstance, context));
        }
        public override string GetCuid(ICode entity, ExportContext context)
        {
            return XmlConvert.ToString(entity.Cuid);
        }
        public override long GetLastRevisionId(ICode entity, ExportContext context)
        {
            var revision = entity.GetLastRevision(context.NHibernateSession);
            if (revision != null)
            {
                return revision.ICodeRevisionPointId;
            }
            return -1;
        }

        private static EntityIdentifier GetParentElementIdentifier(ICode entity, ExportContext context)
        {
            IElement parentElement = entity.Element;
            if (parentElement != null)
            {
                // The runtime type is used, so the exporter resolved for the parent is the one for
                // the concrete element class.
                return new EntityIdentifier(parentElement.GetType(), EntityManager.GetIdentifier(parentElement, context));
            }
            return null;
        }
    }
}
