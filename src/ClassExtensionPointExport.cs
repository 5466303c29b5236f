/*
 * Exports a class extension point by passing the shared element parts to the context's element
 * exporter and adding only its own Note attribute and its nested constraints. Marking and writing
 * are linked through the "Constraints" role. MarkChildren walks the Constraints collection, marks
 * each kept constraint with its children and records it under that role. WriteXmiObjectElements
 * later reads the identifiers recorded under the role and asks each one's exporter to write it as
 * a nested element. A constraint marked on its own also records itself here through its
 * MarkDependencies, so it is written even when the class extension point's children were not
 * walked.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport {
	public class ClassExtensionPointExport : EntityExportBase<ClassExtensionPoint, ExportContext> {
		#region IEntityExport Members
		
		public override void WriteXmiValueAttributes(ClassExtensionPoint entity, XmlWriter writer, ExportContext context) {
			// The shared element attributes come first. Note follows only when the property is
			// exported and non-null.
			context.IElementExportInstance.WriteXmiValueAttributes(entity, writer, context);
			if (ExportProperty("Note", context)) {
				if (entity.Note != null) {
					writer.WriteAttributeString("Note", entity.Note);
			}
			}
		}


		public override void WriteXmiReferenceAttributes(ClassExtensionPoint entity, XmlWriter writer, ExportContext context) {
			context.IElementExportInstance.WriteXmiReferenceAttributes(entity, writer, context);
		}


		public override void WriteFileStreamReferences(ClassExtensionPoint entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context) {
			context.IElementExportInstance.WriteFileStreamReferences(entity, entityIdentifier, writer, context);
		}


		public override void WriteFileStreams(ClassExtensionPoint entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context) {
			context.IElementExportInstance.WriteFileStreams(entity, entityIdentifier, writer, context);
		}


		public override void WriteXmiObjectElements(ClassExtensionPoint entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context) {
			context.IElementExportInstance.WriteXmiObjectElements(entity, entityIdentifier, writer, context);
			// Only constraints recorded under "Constraints" during marking are written here, so
			// marking has to happen before writing. Each child's exporter is looked up from its
			// runtime type.
			foreach (var markedChildrenIdentifier in GetMarkedChildrenIdentifiers(entityIdentifier, "Constraints", context)) {
				IEntityExporter childEntityExporter = context.GetExporterInstance(markedChildrenIdentifier.Type);
				childEntityExporter.Write(markedChildrenIdentifier, "Constraints", writer, context);
			}
		}


		public override void MarkDependencies(ClassExtensionPoint entity, EntityIdentifier entityIdentifier, ExportContext context) {
			context.IElementExportInstance.MarkDependencies(entity, entityIdentifier, context);
		}


		public override void MarkChildren(ClassExtensionPoint entity, EntityIdentifier entityIdentifier, ExportContext context) {
			context.IElementExportInstance.MarkChildren(entity, entityIdentifier, context);
			// Constraints
			foreach (EntityIdentifier markedChildEntityIdentifier in GetChildConstraintsIdentifiers(entity, context)) {
				IEntityExporter childEntityExporter = context.GetExporterInstance(markedChildEntityIdentifier.Type);
				// The constraint is marked together with its own children. Recording it under
				// "Constraints" is what makes WriteXmiObjectElements emit it later.
				childEntityExporter.MarkForExportWithChildren(markedChildEntityIdentifier, context);
				this.AddMarkedChildEntity(entityIdentifier, "Constraints", markedChildEntityIdentifier, context);
			}
		}


		public override string GetUuid(ClassExtensionPoint entity, ExportContext context) {
			return context.IElementExportInstance.GetUuid(entity, context);
		}

		/// <summary>
		/// Yields no identifiers when the context excludes the Constraints children. Otherwise it
		/// keeps every constraint except those the context skips by id under the key
		/// "ClassExtensionPoint.Constraints".
		/// </summary>
		private IEnumerable<EntityIdentifier> GetChildConstraintsIdentifiers(ClassExtensionPoint entity, ExportContext context) {
			if (!ExportChildEntities(entity, "Constraints", context)) {
				return Enumerable.Empty<EntityIdentifier>();
			}
			// The predicate accepts every constraint, so the Where call filters nothing and only
			// IgnoreChildByExport removes entries.
			Func<ClassExtensionPointConstraint, bool> childPredicate = childEntityInstance => true;
			// The identifiers go into a built collection, so enumerating the result again does not
			// run the filter or the identifier lookups a second time.
			var result = new System.Collections.ObjectModel.Collection<EntityIdentifier>();
			foreach(var childEntityInstance in entity.Constraints.Where(childPredicate)) {
				if (context.IgnoreChildByExport("ClassExtensionPoint.Constraints", childEntityInstance.Id)) {
					continue;
				}
				// The runtime type is used so that MarkChildren resolves the exporter of the
				// concrete constraint class.
				EntityIdentifier entityIdentifier = new EntityIdentifier(childEntityInstance.GetType(), EntityManager.GetIdentifier(childEntityInstance, context));
				result.Add(entityIdentifier);
			}
			return result;
		}

		public override string GetOuid(ClassExtensionPoint entity, ExportContext context) {
			return context.IElementExportInstance.GetOuid(entity, context);
		}

		public override string GetCuid(ClassExtensionPoint entity, ExportContext context) {
			return context.IElementExportInstance.GetCuid(entity, context);
		}


		public override long GetLastRevisionId(ClassExtensionPoint entity, ExportContext context) {
			ClassExtensionPointRevision revision = entity.GetLastRevision(context.NHibernateSession);
			if (revision != null) {
				return revision.ClassExtensionPointRevisionPointId;
			}
			else {
				// -1 stands for a class extension point with no revision in the session.
				return -1;
			}
		}
		#endregion
	}
}
