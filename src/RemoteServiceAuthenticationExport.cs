/*
 * Writes a RemoteServiceAuthentication to XMI as six plain attributes, with no reference
 * attributes, file streams or child elements. Marking it for export also marks its owning Project
 * and registers it under that project's "RemoteServiceAuthentications" child collection. Uuid,
 * Ouid and Cuid are turned into text with XmlConvert, and the last revision point id is -1 when no
 * revision exists.
 */
using System;
using System.Xml;

using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
	/// <summary>
	/// This class exports the entity "RemoteServiceAuthentication"
	/// </summary>
	public class RemoteServiceAuthenticationExport : EntityExportBase<RemoteServiceAuthentication, ExportContext>
	{
		#region Write Xmi Object Attributes
		public override void WriteXmiValueAttributes(RemoteServiceAuthentication entity, XmlWriter writer, ExportContext context)
		{
			// Values are written exactly as the entity holds them, in this order.
			writer.WriteAttributeString("Name", entity.Name);
			writer.WriteAttributeString("ServiceUrl", entity.ServiceUrl);
			writer.WriteAttributeString("ClientId", entity.ClientId);
			writer.WriteAttributeString("ClientSecret", entity.ClientSecret);
			writer.WriteAttributeString("AccessToken", entity.AccessToken);
			writer.WriteAttributeString("RefreshToken", entity.RefreshToken);
		}

		/// <summary>
		/// Left empty, so the entity writes no reference attributes; the file stream and child
		/// element overrides below are empty in the same way.
		/// </summary>
		public override void WriteXmiReferenceAttributes(RemoteServiceAuthentication entity, XmlWriter writer, ExportContext context)
		{
		}

		public override void WriteFileStreamReferences(RemoteServiceAuthentication entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
		{
		}

		public override void WriteFileStreams(RemoteServiceAuthentication entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
		{
		}

		public override void WriteXmiObjectElements(RemoteServiceAuthentication entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
		{
		}
		#endregion

		#region Mark Dependencies / Children
		/// <summary>
		/// Without an owning project the method returns before HasParent is set, and nothing else
		/// is marked.
		/// </summary>
		public override void MarkDependencies(RemoteServiceAuthentication entity, EntityIdentifier entityIdentifier, ExportContext context)
		{
			EntityIdentifier parentIdentifier = GetParentProjectIdentifier(entity, context);
			if (parentIdentifier == null)
			{
				return;
			}
			entityIdentifier.HasParent = true;
			// The project's exporter is chosen by the parent identifier's type, and the project is
			// marked before this entity is added as its child.
			context.GetExporterInstance(parentIdentifier.Type).MarkForExport(parentIdentifier, context);
			AddMarkedChildEntity(parentIdentifier, "RemoteServiceAuthentications", entityIdentifier, context);
		}

		public override void MarkChildren(RemoteServiceAuthentication entity, EntityIdentifier entityIdentifier, ExportContext context)
		{
		}
		#endregion

		#region GetUuid
		public override string GetUuid(RemoteServiceAuthentication entity, ExportContext context)
		{
			return XmlConvert.ToString(entity.Uuid);
		}
		#endregion

		#region GetParents
		/// <summary>
		/// Returns null when the entity has no project, which MarkDependencies uses to skip parent
		/// marking.
		/// </summary>
		private static EntityIdentifier GetParentProjectIdentifier(RemoteServiceAuthentication entity, ExportContext context)
		{
			Project parent = entity.Project;
			if (parent != null)
			{
				// The runtime type is used, so a subclass of Project is exported by the exporter
				// registered for that subclass.
				Type parentType = parent.GetType();
				return new EntityIdentifier(parentType, EntityManager.GetIdentifier(parent, context));
			}
			return null;
		}
		#endregion

		#region GetUniqueElementIdentifier
		public override string GetOuid(RemoteServiceAuthentication entity, ExportContext context)
		{
			return XmlConvert.ToString(entity.Ouid);
		}

		public override string GetCuid(RemoteServiceAuthentication entity, ExportContext context)
		{
			return XmlConvert.ToString(entity.Cuid);
		}
		#endregion
		
		#region GetLastRevisionId
		public override long GetLastRevisionId(RemoteServiceAuthentication entity, ExportContext context)
		{
			RemoteServiceAuthenticationRevision revision = entity.GetLastRevision(context.NHibernateSession);
			if (revision != null)
			{
				return revision.RemoteServiceAuthenticationRevisionPointId;
			}
			// -1 stands for an entity that has no revision yet.
			return -1;
		}
		#endregion
	}
}
