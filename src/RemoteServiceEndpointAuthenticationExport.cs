/*
 * Exports a RemoteServiceEndpointAuthentication by reusing the context's
 * RemoteServiceAuthentication exporter for attributes, file streams, child elements, dependency
 * marking and all three identifiers. Only the extra ServiceEndpointUrl attribute and the revision
 * lookup are handled here. As a result the entity is written and marked like a plain
 * authentication entry, including its placement under the owning project.
 */
using System.Xml;

using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
	public class RemoteServiceEndpointAuthenticationExport : EntityExportBase<RemoteServiceEndpointAuthentication, ExportContext>
	{
		#region Write Xmi Object Attributes
		public override void WriteXmiValueAttributes(RemoteServiceEndpointAuthentication entity, XmlWriter writer, ExportContext context)
		{
			context.RemoteServiceAuthenticationExportInstance.WriteXmiValueAttributes(entity, writer, context);
			// The endpoint URL is written after the base attributes, so it follows them on the
			// element.
			writer.WriteAttributeString("ServiceEndpointUrl", entity.ServiceEndpointUrl);
		}

		public override void WriteXmiReferenceAttributes(RemoteServiceEndpointAuthentication entity, XmlWriter writer, ExportContext context)
		{
			context.RemoteServiceAuthenticationExportInstance.WriteXmiReferenceAttributes(entity, writer, context);
		}

		public override void WriteFileStreamReferences(RemoteServiceEndpointAuthentication entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
		{
			context.RemoteServiceAuthenticationExportInstance.WriteFileStreamReferences(entity, entityIdentifier, writer, context);
		}

		public override void WriteFileStreams(RemoteServiceEndpointAuthentication entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
		{
			context.RemoteServiceAuthenticationExportInstance.WriteFileStreams(entity, entityIdentifier, writer, context);
		}

		public override void WriteXmiObjectElements(RemoteServiceEndpointAuthentication entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
		{
			context.RemoteServiceAuthenticationExportInstance.WriteXmiObjectElements(entity, entityIdentifier, writer, context);
		}
		#endregion

		#region Mark Dependencies / Children
		public override void MarkDependencies(RemoteServiceEndpointAuthentication entity, EntityIdentifier entityIdentifier, ExportContext context)
		{
			// Parent marking, HasParent and the registration under "RemoteServiceAuthentications"
			// all come from the base exporter, so endpoint authentications are listed in the same
			// project collection.
			context.RemoteServiceAuthenticationExportInstance.MarkDependencies(entity, entityIdentifier, context);
		}

		public override void MarkChildren(RemoteServiceEndpointAuthentication entity, EntityIdentifier entityIdentifier, ExportContext context)
		{
			context.RemoteServiceAuthenticationExportInstance.MarkChildren(entity, entityIdentifier, context);
		}
		#endregion

		#region GetUuid
		public override string GetUuid(RemoteServiceEndpointAuthentication entity, ExportContext context)
		{
			// The identifier text is produced by the base exporter's XmlConvert formatting, so
			// both entity kinds format it the same way.
			return context.RemoteServiceAuthenticationExportInstance.GetUuid(entity, context);
		}
		#endregion

		#region GetUniqueElementIdentifier
		public override string GetOuid(RemoteServiceEndpointAuthentication entity, ExportContext context)
		{
			return context.RemoteServiceAuthenticationExportInstance.GetOuid(entity, context);
		}

		public override string GetCuid(RemoteServiceEndpointAuthentication entity, ExportContext context)
		{
			return context.RemoteServiceAuthenticationExportInstance.GetCuid(entity, context);
		}
		#endregion

		#region GetLastRevisionId
		/// <summary>
		/// Not delegated: the lookup uses this entity's own revision type and its
		/// RemoteServiceEndpointAuthenticationRevisionPointId.
		/// </summary>
		public override long GetLastRevisionId(RemoteServiceEndpointAuthentication entity, ExportContext context)
		{
			RemoteServiceEndpointAuthenticationRevision revision = entity.GetLastRevision(context.NHibernateSession);
			if (revision != null)
			{
				return revision.RemoteServiceEndpointAuthenticationRevisionPointId;
			}
			// As in the base exporter, -1 is returned when the entity has no revision.
			return -1;
		}
		#endregion
	}
}
