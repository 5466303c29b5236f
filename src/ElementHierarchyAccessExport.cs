/*
 * Writes ElementHierarchyAccess entities to XMI and marks the entities they depend on so those are
 * exported too. Value attributes carry the access kind, and reference attributes carry the XMI ids
 * of the linked project group, project user and user. MarkDependencies treats the owning element
 * and access token as parents and registers this entity as a marked child of each. It marks the
 * three referenced entities for export without a parent link. No file streams, nested object
 * elements or children are written.
 */
using System.Xml;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
	public class ElementHierarchyAccessExport : EntityExportBase<ElementHierarchyAccess, ExportContext>
	{
		/// <inheritdoc />
		public override void WriteXmiValueAttributes(ElementHierarchyAccess entity, XmlWriter writer, ExportContext context)
		{
			// The attribute text comes from the context's XmlEnumConvert, so the written value is
			// whatever that converter produces for the kind.
			writer.WriteAttributeString("ElementHierarchyAccessKind", context.XmlEnumConvert.ToString(entity.ElementHierarchyAccessKind));
		}

		/// <inheritdoc />
		public override void WriteXmiReferenceAttributes(ElementHierarchyAccess entity, XmlWriter writer, ExportContext context)
		{
			// Each reference is written only when ExportReferenceEntity allows it for this entity
			// and the property is set; the value is the XMI id from the referenced type's own
			// exporter in the context.
			if (ExportReferenceEntity(entity, "ProjectGroup", context) && entity.ProjectGroup != null)
			{
				writer.WriteAttributeString("ProjectGroup", context.ProjectGroupExportInstance.GetXmiId(entity.ProjectGroup, context));
			}
			if (ExportReferenceEntity(entity, "ProjectUser", context) && entity.ProjectUser != null)
			{
				writer.WriteAttributeString("ProjectUser", context.ProjectUserExportInstance.GetXmiId(entity.ProjectUser, context));
			}
			if (ExportReferenceEntity(entity, "User", context) && entity.User != null)
			{
				writer.WriteAttributeString("User", context.UserExportInstance.GetXmiId(entity.User, context));
			}
		}

		/// <inheritdoc />
		public override void WriteFileStreamReferences(ElementHierarchyAccess entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
		{
		}

		/// <inheritdoc />
		public override void WriteFileStreams(ElementHierarchyAccess entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
		{
		}

		/// <inheritdoc />
		public override void WriteXmiObjectElements(ElementHierarchyAccess entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
		{
		}

		/// <inheritdoc />
		public override void MarkDependencies(ElementHierarchyAccess entity, EntityIdentifier entityIdentifier, ExportContext context)
		{
			// An entity can have two parents, the element and the access token; for each one
			// found, HasParent is set, the parent is marked for export, and this entity is
			// registered under "ElementHierarchyAccess".
			var parentElementIdentifier = GetParentElementIdentifier(entity, context);
			if (parentElementIdentifier != null)
			{
				entityIdentifier.HasParent = true;
				// The exporter is chosen by the parent's runtime type, so a derived element type
				// gets its own exporter.
				var exporter = context.GetExporterInstance(parentElementIdentifier.Type);
				exporter.MarkForExport(parentElementIdentifier, context);
				AddMarkedChildEntity(parentElementIdentifier, "ElementHierarchyAccess", entityIdentifier, context);
			}
			var parentAccessTokenIdentifier = GetParentAccessTokenIdentifier(entity, context);
			if (parentAccessTokenIdentifier != null)
			{
				entityIdentifier.HasParent = true;
				var exporter = context.GetExporterInstance(parentAccessTokenIdentifier.Type);
				exporter.MarkForExport(parentAccessTokenIdentifier, context);
				AddMarkedChildEntity(parentAccessTokenIdentifier, "ElementHierarchyAccess", entityIdentifier, context);
			}

			// Referenced entities are marked but not treated as parents. The lookups return null
			// when ExportReferenceEntity excludes a reference, which matches
			// WriteXmiReferenceAttributes: a reference that is not written is not marked either.
			var projectGroupIdentifier = GetAssociatedProjectGroupIdentifier(entity, context);
			if (projectGroupIdentifier != null)
			{
				var exporter = context.GetExporterInstance(projectGroupIdentifier.Type);
				exporter.MarkForExport(projectGroupIdentifier, context);
			}
			var projectUserIndentifier = GetAssociatedProjectUserIdentifier(entity, context);
			if (projectUserIndentifier != null)
			{
				var exporter = context.GetExporterInstance(projectUserIndentifier.Type);
				exporter.MarkForExport(projectUserIndentifier, context);
			}
			var userIndentifier = GetAssociatedUserIdentifier(entity, context);
			if (userIndentifier != null)
			{
				var exporter = context.GetExporterInstance(userIndentifier.Type);
				exporter.MarkForExport(userIndentifier, context);
			}
		}

		/// <inheritdoc />
		public override void MarkChildren(ElementHierarchyAccess entity, EntityIdentifier entityIdentifier, ExportContext context)
		{
		}

		/// <inheritdoc />
		public override string GetUuid(ElementHierarchyAccess entity, ExportContext context)
		{
			return XmlConvert.ToString(entity.Uuid);
		}

		/// <summary>
		/// Identifies the element by runtime type and EntityManager identifier, or returns null
		/// when there is none; unlike the reference lookups, it ignores ExportReferenceEntity.
		/// </summary>
		private static EntityIdentifier GetParentElementIdentifier(ElementHierarchyAccess entity, ExportContext context)
		{
			var parentElement = entity.Element;

			if (parentElement != null)
			{
				return new EntityIdentifier(parentElement.GetType(), EntityManager.GetIdentifier(parentElement, context));
			}
			return null;
		}

		///<inheritdoc />
		public override string GetOuid(ElementHierarchyAccess entity, ExportContext context)
		{
			return XmlConvert.ToString(entity.Ouid);
		}

		/// <summary>
		/// Returns null when ExportReferenceEntity excludes the ProjectGroup reference or when the
		/// reference is unset.
		/// </summary>
		private EntityIdentifier GetAssociatedProjectGroupIdentifier(ElementHierarchyAccess entity, ExportContext context)
		{
			if (!ExportReferenceEntity(entity, "ProjectGroup", context))
			{
				return null;
			}
			var projectGroup = entity.ProjectGroup;
			if (projectGroup == null)
			{
				return null;
			}
			return new EntityIdentifier(projectGroup.GetType(), EntityManager.GetIdentifier(projectGroup, context));
		}

		///<inheritdoc />
		public override string GetCuid(ElementHierarchyAccess entity, ExportContext context)
		{
			return XmlConvert.ToString(entity.Cuid);
		}

		/// <summary>
		/// Same filter and null handling as the project group lookup, applied to ProjectUser.
		/// </summary>
		private EntityIdentifier GetAssociatedProjectUserIdentifier(ElementHierarchyAccess entity, ExportContext context)
		{
			if (!ExportReferenceEntity(entity, "ProjectUser", context))
			{
				return null;
			}
			var projectUser = entity.ProjectUser;
			if (projectUser == null)
			{
				return null;
			}
			return new EntityIdentifier(projectUser.GetType(), EntityManager.GetIdentifier(projectUser, context));
		}

		private EntityIdentifier GetAssociatedUserIdentifier(ElementHierarchyAccess entity, ExportContext context)
		{
			if (!ExportReferenceEntity(entity, "User", context))
			{
				return null;
			}
			var user = entity.User;
			if (user == null)
			{
				return null;
			}
			return new EntityIdentifier(user.GetType(), EntityManager.GetIdentifier(user, context));
		}



		/// <summary>
		/// Same as GetParentElementIdentifier, applied to the second possible parent, the access
		/// token.
		/// </summary>
		private static EntityIdentifier GetParentAccessTokenIdentifier(ElementHierarchyAccess entity, ExportContext context)
		{
			var parentAccessToken = entity.AccessToken;
			if (parentAccessToken != null)
			{
				return new EntityIdentifier(parentAccessToken.GetType(), EntityManager.GetIdentifier(parentAccessToken, context));
			}
			return null;
		}
	}
}
