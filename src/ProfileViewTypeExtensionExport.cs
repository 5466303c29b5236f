/*
 * Exports a profile view type extension to XMI, writing ExtensionUuid as its single value
 * attribute. Its Uuid, Ouid and Cuid identifiers and its last revision point id are supplied as
 * text. References, file streams and child elements are left empty. During dependency marking the
 * owning profile component becomes the parent. That component is located by its runtime type and
 * marked through its own exporter, and this extension is then linked under the parent's
 * ProfileViewTypeExtensions collection.
 */
using System.Xml;

using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
	public class ProfileViewTypeExtensionExport : EntityExportBase<ProfileViewTypeExtension, ExportContext>
	{
		#region Public Methods

		public override void WriteXmiValueAttributes(ProfileViewTypeExtension entity, XmlWriter writer, ExportContext context)
		{
			// The value is converted with XmlConvert, which yields locale-independent XML text.
			writer.WriteAttributeString("ExtensionUuid", XmlConvert.ToString(entity.ExtensionUuid));
		}

		public override void WriteXmiReferenceAttributes(ProfileViewTypeExtension entity, XmlWriter writer, ExportContext context)
		{
			// Not applicable for this entity
		}

		public override void WriteFileStreamReferences(ProfileViewTypeExtension entity, EntityIdentifier entityIdentifier, XmlWriter writer,
													   ExportContext context)
		{
			// Not applicable for this entity
		}

		public override void WriteFileStreams(ProfileViewTypeExtension entity, EntityIdentifier entityIdentifier, XmlWriter writer,
											  ExportContext context)
		{
			// Not applicable for this entity
		}

		public override void WriteXmiObjectElements(ProfileViewTypeExtension entity, EntityIdentifier entityIdentifier, XmlWriter writer,
													ExportContext context)
		{
			// Not applicable for this entity
		}

		public override void MarkDependencies(ProfileViewTypeExtension entity, EntityIdentifier entityIdentifier, ExportContext context)
		{
			// The returned identifier's Type decides which registered exporter is asked to mark
			// the parent component.
			var parentEntityIdentifier = GetParentProfileComponentIdentifier(entity, context);
			// HasParent is set on this identifier before the parent is marked and before
			// AddMarkedChildEntity attaches it as a child.
			entityIdentifier.HasParent = true;

			context.GetExporterInstance(parentEntityIdentifier.Type).MarkForExport(parentEntityIdentifier, context);
			AddMarkedChildEntity(parentEntityIdentifier, "ProfileViewTypeExtensions", entityIdentifier, context);
		}

		public override void MarkChildren(ProfileViewTypeExtension entity, EntityIdentifier entityIdentifier, ExportContext context)
		{
			// Not applicable for this entity
		}

		public override string GetUuid(ProfileViewTypeExtension entity, ExportContext context)
		{
			return XmlConvert.ToString(entity.Uuid);
		}

		public override string GetOuid(ProfileViewTypeExtension entity, ExportContext context)
		{
			return XmlConvert.ToString(entity.Ouid);
		}

		/// <summary>
		/// The identifier uses the concrete class from GetType together with the id from
		/// EntityManager. Null comes back when ProfileComponent is not set.
		/// </summary>
		private static EntityIdentifier GetParentProfileComponentIdentifier(ProfileViewTypeExtension entity, ExportContext context)
		{
			var component = entity.ProfileComponent;
			if (component != null)
			{
				var componentType = component.GetType();

				return new EntityIdentifier(componentType, EntityManager.GetIdentifier(component, context));
			}

			return null;
		}

		public override string GetCuid(ProfileViewTypeExtension entity, ExportContext context)
		{
			return XmlConvert.ToString(entity.Cuid);
		}

		public override long GetLastRevisionId(ProfileViewTypeExtension entity, ExportContext context)
		{
			// The last revision is loaded with the context's NHibernate session. The result is its
			// revision point id, or -1 when no revision exists.
			var revision = entity.GetLastRevision(context.NHibernateSession);
			if (revision != null)
			{
				return revision.ProfileViewTypeExtensionRevisionPointId;
			}

			return -1;
		}

		#endregion
	}
}
