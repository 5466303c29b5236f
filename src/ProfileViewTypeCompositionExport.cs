/*
 * Exports a profile view type composition to XMI. Its only value attribute is CompositionUuid, and
 * it supplies its Uuid, Ouid and Cuid as XML text along with its last revision point id. It writes
 * no reference attributes, file streams or child elements. Export marking treats the owning
 * profile component as the parent. It builds the parent's identifier from the component's runtime
 * type, has that type's exporter mark the parent, and then records this entity under the parent's
 * ProfileViewTypeCompositions collection.
 */
using System.Xml;

using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
	public class ProfileViewTypeCompositionExport : EntityExportBase<ProfileViewTypeComposition, ExportContext>
	{
		#region Public Methods

		/// <summary>
		/// XmlConvert gives the culture-independent XML text form, so the value reads back the same
		/// whatever the exporting machine's locale.
		/// </summary>
		public override void WriteXmiValueAttributes(ProfileViewTypeComposition entity, XmlWriter writer, ExportContext context)
		{
			writer.WriteAttributeString("CompositionUuid", XmlConvert.ToString(entity.CompositionUuid));
		}

		public override void WriteXmiReferenceAttributes(ProfileViewTypeComposition entity, XmlWriter writer, ExportContext context)
		{
			// Not applicable for this entity
		}

		public override void WriteFileStreamReferences(ProfileViewTypeComposition entity, EntityIdentifier entityIdentifier, XmlWriter writer,
													   ExportContext context)
		{
			// Not applicable for this entity
		}

		public override void WriteFileStreams(ProfileViewTypeComposition entity, EntityIdentifier entityIdentifier, XmlWriter writer,
											  ExportContext context)
		{
			// Not applicable for this entity
		}

		public override void WriteXmiObjectElements(ProfileViewTypeComposition entity, EntityIdentifier entityIdentifier, XmlWriter writer,
													ExportContext context)
		{
			// Not applicable for this entity
		}

		public override void MarkDependencies(ProfileViewTypeComposition entity, EntityIdentifier entityIdentifier, ExportContext context)
		{
			// The parent identifier comes from the helper below, and its Type selects which
			// exporter marks the parent on the next lines.
			var parentEntityIdentifier = GetParentProfileComponentIdentifier(entity, context);
			// The identifier is flagged as parented before the parent is marked and the link is
			// added, so the flag is already set when the child is registered under the collection
			// name.
			entityIdentifier.HasParent = true;

			context.GetExporterInstance(parentEntityIdentifier.Type).MarkForExport(parentEntityIdentifier, context);
			AddMarkedChildEntity(parentEntityIdentifier, "ProfileViewTypeCompositions", entityIdentifier, context);
		}

		public override void MarkChildren(ProfileViewTypeComposition entity, EntityIdentifier entityIdentifier, ExportContext context)
		{
			// Not applicable for this entity
		}

		public override string GetUuid(ProfileViewTypeComposition entity, ExportContext context)
		{
			return XmlConvert.ToString(entity.Uuid);
		}

		public override string GetOuid(ProfileViewTypeComposition entity, ExportContext context)
		{
			return XmlConvert.ToString(entity.Ouid);
		}

		/// <summary>
		/// GetType gives the component's runtime class rather than the declared property type, so
		/// the identifier names the concrete component class. It returns null when the entity has
		/// no ProfileComponent.
		/// </summary>
		private static EntityIdentifier GetParentProfileComponentIdentifier(ProfileViewTypeComposition entity, ExportContext context)
		{
			var component = entity.ProfileComponent;
			if (component != null)
			{
				var componentType = component.GetType();

				return new EntityIdentifier(componentType, EntityManager.GetIdentifier(component, context));
			}

			return null;
		}

		public override string GetCuid(ProfileViewTypeComposition entity, ExportContext context)
		{
			return XmlConvert.ToString(entity.Cuid);
		}

		public override long GetLastRevisionId(ProfileViewTypeComposition entity, ExportContext context)
		{
			// The latest revision is read through the context's NHibernate session. When the
			// entity has no revision, -1 is returned instead of a revision point id.
			var revision = entity.GetLastRevision(context.NHibernateSession);
			if (revision != null)
			{
				return revision.ProfileViewTypeCompositionRevisionPointId;
			}

			return -1;
		}

		#endregion
	}
}
