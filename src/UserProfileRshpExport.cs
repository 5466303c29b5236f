/*
 * Exports UserProfileRshp relationship entities by forwarding every XMI writing, file stream,
 * dependency-marking and identifier call to context.IDependsRelationshipExportInstance. This
 * produces its output through the same shared export instance, with no attributes of its own. Only
 * GetLastRevisionId is handled here, from the entity's revision history in the NHibernate session.
 */
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using System.Xml;

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{


	/// <summary>
	/// Holds no state of its own; all behaviour depends on the ExportContext passed into each call.
	/// </summary>
	public class UserProfileRshpExport : EntityExportBase<UserProfileRshp, ExportContext>
	{

		public override void WriteXmiValueAttributes(UserProfileRshp entity, XmlWriter writer, ExportContext context)
		{
			context.IDependsRelationshipExportInstance.WriteXmiValueAttributes(entity, writer, context);
		}
		
		public override void WriteXmiReferenceAttributes(UserProfileRshp entity, XmlWriter writer, ExportContext context)
		{
			context.IDependsRelationshipExportInstance.WriteXmiReferenceAttributes(entity, writer, context);
		}
		
		public override void WriteFileStreamReferences(UserProfileRshp entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
		{
			context.IDependsRelationshipExportInstance.WriteFileStreamReferences(entity, entityIdentifier, writer, context);
		}

		public override void WriteFileStreams(UserProfileRshp entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
		{
			context.IDependsRelationshipExportInstance.WriteFileStreams(entity, entityIdentifier, writer, context);
		}

		public override void WriteXmiObjectElements(UserProfileRshp entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
		{		
			context.IDependsRelationshipExportInstance.WriteXmiObjectElements(entity, entityIdentifier, writer, context);
		}

		public override void MarkDependencies(UserProfileRshp entity, EntityIdentifier entityIdentifier, ExportContext context)
		{
			// Dependency and child marking are both left to the shared instance, so this class
			// adds no related entities to the export.
			context.IDependsRelationshipExportInstance.MarkDependencies(entity, entityIdentifier, context);
		}

		public override void MarkChildren(UserProfileRshp entity, EntityIdentifier entityIdentifier, ExportContext context)
		{
			context.IDependsRelationshipExportInstance.MarkChildren(entity, entityIdentifier, context);
		}

		public override string GetUuid(UserProfileRshp entity, ExportContext context)
		{
			return context.IDependsRelationshipExportInstance.GetUuid(entity, context);
		}

		public override string GetOuid(UserProfileRshp entity, ExportContext context)
		{
			return context.IDependsRelationshipExportInstance.GetOuid(entity, context);
		}

		public override string GetCuid(UserProfileRshp entity, ExportContext context)
		{
			return context.IDependsRelationshipExportInstance.GetCuid(entity, context);
		}

		public override long GetLastRevisionId(UserProfileRshp entity, ExportContext context)
        {
            // Fetches the most recent revision through context.NHibernateSession and returns its
            // UserProfileRshpRevisionPointId.
            UserProfileRshpRevision lastRevision = entity.GetLastRevision(context.NHibernateSession);
            if (lastRevision != null)
            {
				return lastRevision.UserProfileRshpRevisionPointId;			
            }

            // An entity without any revision yields -1 rather than the base class result, so
            // callers must treat -1 as "no revision".
            return -1;
        }
	}
}
