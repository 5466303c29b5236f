/*
 * Exports a domain element by adding its template and subtype names to the inherited element
 * attributes and by exporting its DomainElementProperties children. Every other step is passed on
 * to the element exporter on the context. Marking and writing are two passes that share state on
 * the context. MarkDependencies collects the property identifiers, marks each property together
 * with its own children, and records it under the key "DomainElementProperties" on this element's
 * identifier. WriteXmiObjectElements later reads back exactly those recorded identifiers and lets
 * each property's exporter write it. A property that was not recorded during marking is therefore
 * never written. The last revision id comes from the NHibernate session, or is -1 when no revision
 * exists.
 */
#region using declarations

using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Xml;

#endregion using declarations

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
	public class IDomainElementExport : EntityExportBase<IDomainElement, ExportContext>
	{
		public override void WriteXmiValueAttributes(IDomainElement entity, XmlWriter writer, ExportContext context)
		{
			context.IElementExportInstance.WriteXmiValueAttributes(entity, writer, context);
			if (ExportProperty(@"TemplateName", context) && entity.TemplateName != null) writer.WriteAttributeString(@"TemplateName", entity.TemplateName);
			// SubtypeName is written without an ExportProperty check or a null check, unlike
			// TemplateName on the line above.
			writer.WriteAttributeString(@"SubtypeName", entity.SubtypeName);
		}

		public override void WriteXmiReferenceAttributes(IDomainElement entity, XmlWriter writer, ExportContext context)
		{
			context.IElementExportInstance.WriteXmiReferenceAttributes(entity, writer, context);
		}

        public override void WriteFileStreamReferences(IDomainElement entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
        {
            context.IElementExportInstance.WriteFileStreamReferences(entity, entityIdentifier, writer, context);
        }

        public override void WriteFileStreams(IDomainElement entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
        {
            context.IElementExportInstance.WriteFileStreams(entity, entityIdentifier, writer, context);
        }

        public override void WriteXmiObjectElements(IDomainElement entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
		{
			context.IElementExportInstance.WriteXmiObjectElements(entity, entityIdentifier, writer, context);
			
			// The children come from what MarkDependencies recorded, not from
			// entity.DomainElementProperties, so this output depends on marking having run first
			// with the same key.
			foreach (EntityIdentifier domainElementPropertiesIdentifier in GetMarkedChildrenIdentifiers(entityIdentifier, @"DomainElementProperties", context))
			{
				// The exporter is chosen by the identifier's runtime type, so each property type
				// is written by its own exporter.
				context.GetExporterInstance(domainElementPropertiesIdentifier.Type).Write(domainElementPropertiesIdentifier, @"DomainElementProperties", writer, context);
			}
		}

		public override void MarkDependencies(IDomainElement entity, EntityIdentifier entityIdentifier, ExportContext context)
		{
			context.IElementExportInstance.MarkDependencies(entity, entityIdentifier, context);
			
			foreach (EntityIdentifier domainElementPropertiesIdentifier in GetChildDomainElementPropertiesIdentifiers(entity, context))
			{
				// Each property is marked together with its own children, so anything below it is
				// exported too.
				context.GetExporterInstance(domainElementPropertiesIdentifier.Type).MarkForExportWithChildren(domainElementPropertiesIdentifier, context);
				// Recording the property under "DomainElementProperties" is what lets
				// WriteXmiObjectElements find it later. The key must match the one read there.
				AddMarkedChildEntity(entityIdentifier, @"DomainElementProperties", domainElementPropertiesIdentifier, context);
			}
		}

		public override void MarkChildren(IDomainElement entity, EntityIdentifier entityIdentifier, ExportContext context)
		{
			context.IElementExportInstance.MarkChildren(entity, entityIdentifier, context);
		}

		public override string GetUuid(IDomainElement entity, ExportContext context)
		{
			return context.IElementExportInstance.GetUuid(entity, context);
		}

		private IEnumerable<EntityIdentifier> GetChildDomainElementPropertiesIdentifiers(IDomainElement entity, ExportContext context)
		{
			// When ExportChildEntities rejects the association, an empty sequence is returned, so
			// no property is marked or written.
			if (!ExportChildEntities(entity, @"DomainElementProperties", context)) return Enumerable.Empty<EntityIdentifier>();

			// This predicate accepts every child, so the Where below keeps all properties.
			Func<IDomainElementProperty, Boolean> selectPredicate = childEntityInstance => true;

			Collection<EntityIdentifier> childrenIdentifiers = new Collection<EntityIdentifier>();
			foreach (IDomainElementProperty childEntityInstance in entity.DomainElementProperties.Where(selectPredicate))
			{
				// A child is skipped when the context asks to ignore its id under the key
				// "IDomainElement.DomainElementProperties".
				if (context.IgnoreChildByExport("IDomainElement.DomainElementProperties", childEntityInstance.Id)) continue;
				EntityIdentifier currentIdentifier = new EntityIdentifier(childEntityInstance.GetType(), EntityManager.GetIdentifier(childEntityInstance, context));
				childrenIdentifiers.Add(currentIdentifier);
			}
			// The identifiers are collected into a list up front, so the entity's collection has
			// been read in full before any marking begins.
			return childrenIdentifiers;
		}

		public override string GetOuid(IDomainElement entity, ExportContext context)
		{
			return context.IElementExportInstance.GetOuid(entity, context);
		}

		public override string GetCuid(IDomainElement entity, ExportContext context)
		{
			return context.IElementExportInstance.GetCuid(entity, context);
		}

		public override long GetLastRevisionId(IDomainElement entity, ExportContext context)
		{
			// The revision is looked up through the context's NHibernate session. If it is
			// missing, -1 is returned in place of a revision point id.
			IDomainElementRevision lastRevision = IDomainElementRevisionExtension.GetLastRevision(entity, context.NHibernateSession);
			if (lastRevision != null)
			{
				return lastRevision.IDomainElementRevisionPointId;
			}
			else
			{
				return -1L;
			}
		}
	}
}
