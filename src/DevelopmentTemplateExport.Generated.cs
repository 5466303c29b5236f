using System;
using System.Xml;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
#region additional using

#endregion
namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
	/// <summary>
	/// Class the exports instances of <see cref="Ixtevo.Objectif.Components.EntityComponent.Entities.DevelopmentTemplate">entity type DevelopmentTemplate</see> into XMI.
	/// </summary>
	public class DevelopmentTemplateExport : Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.EntityExportBase<Ixtevo.Objectif.Components.EntityComponent.Entities.DevelopmentTemplate, ExportContext>
	{

		/// <summary>
		/// Writes all XMI attributes that represent the value of the entity.
		/// </summary>
		/// <param name="entity">the entity</param>
		/// <param name="writer"> already opened XmlWriter to be used for output</param>
		/// <param name="context">the current context</param>
		public override void WriteXmiValueAttributes(Ixtevo.Objectif.Components.EntityComponent.Entities.DevelopmentTemplate entity, XmlWriter writer, ExportContext context)
		{
			// Path is optional. It is written only when the context allows the property and the
			// value is not null; every other value attribute is always written.
			if(ExportProperty("Path", context) && entity.Path != null)
			{
				writer.WriteAttributeString("Path", entity.Path);
			}
			// XmlConvert writes the XML Schema boolean form, lowercase "true" or "false", not the
			// "True" or "False" of bool.ToString.
			writer.WriteAttributeString("IsRelativePath", XmlConvert.ToString(entity.IsRelativePath));
			// This attribute and Name are written without a null check or an ExportProperty check,
			// unlike Path.
			writer.WriteAttributeString("DevTemplateVersion", entity.DevTemplateVersion);
			writer.WriteAttributeString("Name", entity.Name);
		}

		/// <summary>
		/// Writes all XMI attributes that reference other entities via OUID.
		/// </summary>
		/// <param name="entity">the entity</param>
		/// <param name="writer"> already opened XmlWriter to be used for output</param>
		/// <param name="context">the current context</param>
		public override void WriteXmiReferenceAttributes(Ixtevo.Objectif.Components.EntityComponent.Entities.DevelopmentTemplate entity, XmlWriter writer, ExportContext context)
		{
		}

		/// <summary>
		/// Writes XMI elements that represent references to file streams owned by the entity.
		/// </summary>
		/// <param name="entity">the entity</param>
		/// <param name="entityIdentifier">the identifier to use</param>
		/// <param name="writer"> already opened XmlWriter to be used for output</param>
		/// <param name="context">the current context</param>
		public override void WriteFileStreamReferences(Ixtevo.Objectif.Components.EntityComponent.Entities.DevelopmentTemplate entity, Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
		{
		}

		/// <summary>
		/// Writes XMI elements that represent the file streams owned by the entity.
		/// </summary>
		/// <param name="entity">the entity</param>
		/// <param name="entityIdentifier">the identifier to use</param>
		/// <param name="writer"> already opened XmlWriter to be used for output</param>
		/// <param name="context">the current context</param>
		public override void WriteFileStreams(Ixtevo.Objectif.Components.EntityComponent.Entities.DevelopmentTemplate entity, Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
		{
		}

		/// <summary>
		/// Writes XMI elements that represent the enclosed child entities and relations. What is exported depends 
		/// on the context and the export conditions.
		/// </summary>
		/// <param name="entity">the entity</param>
		/// <param name="entityIdentifier">the identifier to use</param>
		/// <param name="writer"> already opened XmlWriter to be used for output</param>
		/// <param name="context">the current context</param>
		public override void WriteXmiObjectElements(Ixtevo.Objectif.Components.EntityComponent.Entities.DevelopmentTemplate entity, Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
		{
			// Only children registered by MarkChildren under "ComponentReferences" are written.
			// They come before SystemTemplates, which fixes their order in the output.
			foreach(Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.EntityIdentifier childIdentifier in GetMarkedChildrenIdentifiers(entityIdentifier, "ComponentReferences", context))
			{
				// Each child is written by the exporter of its concrete type, under the element
				// name of the collection it belongs to.
				context.GetExporterInstance(childIdentifier.Type).Write(childIdentifier, "ComponentReferences", writer, context);
			}
			// The SystemTemplates children are written after all ComponentReferences children.
			foreach(Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.EntityIdentifier childIdentifier in GetMarkedChildrenIdentifiers(entityIdentifier, "SystemTemplates", context))
			{
				context.GetExporterInstance(childIdentifier.Type).Write(childIdentifier, "SystemTemplates", writer, context);
			}
		}

		/// <summary>
		/// Marks all directly dependend child entities to be exported.
		/// </summary>
		/// <param name="entity">the entity</param>
		/// <param name="entityIdentifier">the identifier to use</param>
		/// <param name="context">the current context</param>
		public override void MarkDependencies(Ixtevo.Objectif.Components.EntityComponent.Entities.DevelopmentTemplate entity, Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.EntityIdentifier entityIdentifier, ExportContext context)
		{
			// A template is exported as a child of its ParentAsPackage package, so that parent is
			// resolved first.
			Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.EntityIdentifier parentAsPackageIdentifier = GetParentParentAsPackageIdentifier(entity, context);
			if(parentAsPackageIdentifier != null)
			{
				// The identifier is flagged as having a parent, and the parent is marked for export,
				// so the template is written nested inside it.
				entityIdentifier.HasParent = true;
				context.GetExporterInstance(parentAsPackageIdentifier.Type).MarkForExport(parentAsPackageIdentifier, context);
				// Registering the template under the parent's "Features" lets the parent's exporter
				// write it there. Without this call it would not be written.
				AddMarkedChildEntity(parentAsPackageIdentifier, "Features", entityIdentifier, context);
			}
		}

		/// <summary>
		/// Marks all included composition entities to be exported.
		/// </summary>
		/// <param name="entity">the entity</param>
		/// <param name="entityIdentifier">the identifier to use</param>
		/// <param name="context">the current context</param>
		public override void MarkChildren(Ixtevo.Objectif.Components.EntityComponent.Entities.DevelopmentTemplate entity, Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.EntityIdentifier entityIdentifier, ExportContext context)
		{
			// Each ComponentReference is marked with its whole subtree and also registered as a
			// marked child, so WriteXmiObjectElements finds it under the same name.
			foreach(Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.EntityIdentifier childIdentifier in GetChildComponentReferencesIdentifiers(entity, context))
			{
				// MarkForExportWithChildren also pulls in the child's own composition children.
				context.GetExporterInstance(childIdentifier.Type).MarkForExportWithChildren(childIdentifier, context);
				AddMarkedChildEntity(entityIdentifier, "ComponentReferences", childIdentifier, context);
			}
			// SystemTemplates children are marked and registered in the same way as
			// ComponentReferences.
			foreach(Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.EntityIdentifier childIdentifier in GetChildSystemTemplatesIdentifiers(entity, context))
			{
				context.GetExporterInstance(childIdentifier.Type).MarkForExportWithChildren(childIdentifier, context);
				AddMarkedChildEntity(entityIdentifier, "SystemTemplates", childIdentifier, context);
			}
		}		

		/// <summary>
		/// Gets the value of the UUID attribute for the provided entity instance.
		/// </summary>
		/// <param name="entity">the entity</param>
		/// <returns>UUID</returns>
		public override string GetUuid(Ixtevo.Objectif.Components.EntityComponent.Entities.DevelopmentTemplate entity, ExportContext context)
		{
			// XmlConvert gives a culture-independent text form of the UUID.
			return XmlConvert.ToString(entity.Uuid);
		}
		/// <summary>
		/// Gets the value of the OUID attribute for the provided entity instance.
		/// </summary>
		/// <param name="entity">the entity</param>
		/// <returns>OUID</returns>
		public override string GetOuid(Ixtevo.Objectif.Components.EntityComponent.Entities.DevelopmentTemplate entity, ExportContext context)
		{
			// The OUID uses the same invariant conversion, which keeps OUID references comparable
			// on import.
			return XmlConvert.ToString(entity.Ouid);
		}
		/// <summary>
		/// Gets the value of the CUID attribute for the provided entity instance.
		/// </summary>
		/// <param name="entity">the entity</param>
		/// <returns>CUID</returns>
		public override string GetCuid(Ixtevo.Objectif.Components.EntityComponent.Entities.DevelopmentTemplate entity, ExportContext context)
		{
			// The CUID uses the same invariant conversion.
			return XmlConvert.ToString(entity.Cuid);
		}
		/// <summary>
		/// Returns an enumerable collection of <see cref="EntityIdentifier"/> instances for the ComponentReferences element.
		/// </summary>
		/// <param name="entity">the entity</param>
		/// <returns>an enumerable collection of <see cref="EntityIdentifier"/> instances</returns>
		private IEnumerable<Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.EntityIdentifier> GetChildComponentReferencesIdentifiers(Ixtevo.Objectif.Components.EntityComponent.Entities.DevelopmentTemplate entity, ExportContext context)
		{
			// When the context turns off export of this collection, no child is marked and none is
			// written.
			if(!ExportChildEntities(entity, "ComponentReferences", context)) { return System.Linq.Enumerable.Empty<Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.EntityIdentifier>(); }
			Collection<Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.EntityIdentifier> identifiers = new Collection<Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.EntityIdentifier>();
			// The predicate accepts every child, so every ComponentReference passes; only the
			// ignore check below drops any.
			Func<Ixtevo.Objectif.Components.EntityComponent.Entities.ComponentReference, bool> dependencyPredicate = (Ixtevo.Objectif.Components.EntityComponent.Entities.ComponentReference childEntityInstance) => {
				return true;
			};
			foreach(Ixtevo.Objectif.Components.EntityComponent.Entities.ComponentReference childEntityInstance in entity.ComponentReferences.Where(dependencyPredicate))
			{
				// Children that the context lists to ignore under this key and their Id are
				// skipped; all others get an identifier.
				if(context.IgnoreChildByExport("DevelopmentTemplate.ComponentReferences", childEntityInstance.Id)) continue;
				// The concrete runtime type of the child is stored, so the matching exporter
				// writes it later.
				Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.EntityIdentifier entityIdentifier = new Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.EntityIdentifier(childEntityInstance.GetType(), Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.EntityManager.GetIdentifier(childEntityInstance, context));
				identifiers.Add(entityIdentifier);
			}
			return identifiers;
		}
		/// <summary>
		/// Returns an enumerable collection of <see cref="EntityIdentifier"/> instances for the SystemTemplates element.
		/// </summary>
		/// <param name="entity">the entity</param>
		/// <returns>an enumerable collection of <see cref="EntityIdentifier"/> instances</returns>
		private IEnumerable<Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.EntityIdentifier> GetChildSystemTemplatesIdentifiers(Ixtevo.Objectif.Components.EntityComponent.Entities.DevelopmentTemplate entity, ExportContext context)
		{
			// When the context turns off export of this collection, no SystemTemplate is marked or
			// written.
			if(!ExportChildEntities(entity, "SystemTemplates", context)) { return System.Linq.Enumerable.Empty<Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.EntityIdentifier>(); }
			Collection<Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.EntityIdentifier> identifiers = new Collection<Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.EntityIdentifier>();
			// The predicate accepts every child; only the ignore check below filters any out.
			Func<Ixtevo.Objectif.Components.EntityComponent.Entities.SystemTemplate, bool> dependencyPredicate = (Ixtevo.Objectif.Components.EntityComponent.Entities.SystemTemplate childEntityInstance) => {
				return true;
			};
			foreach(Ixtevo.Objectif.Components.EntityComponent.Entities.SystemTemplate childEntityInstance in entity.SystemTemplates.Where(dependencyPredicate))
			{
				// SystemTemplates listed to ignore under this key and their Id are skipped.
				if(context.IgnoreChildByExport("DevelopmentTemplate.SystemTemplates", childEntityInstance.Id)) continue;
				Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.EntityIdentifier entityIdentifier = new Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.EntityIdentifier(childEntityInstance.GetType(), Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.EntityManager.GetIdentifier(childEntityInstance, context));
				identifiers.Add(entityIdentifier);
			}
			return identifiers;
		}
		/// <summary>
		/// Gets the ID of the ParentAsPackage and returns it as EntityIdentifier instance.
		/// </summary>
		/// <param name="entity">the entity</param>
		/// <returns>an instance of <see cref="EntityIdentifier"/> or<c>null</c></returns>
		private static Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.EntityIdentifier GetParentParentAsPackageIdentifier(Ixtevo.Objectif.Components.EntityComponent.Entities.DevelopmentTemplate entity, ExportContext context)
		{
			// A missing parent package gives null rather than an identifier.
			Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage parent_ParentAsPackage = entity.ParentAsPackage;
			if(parent_ParentAsPackage != null)
			{
				// The concrete package type is stored, so the matching package exporter marks and
				// writes the parent.
				Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.EntityIdentifier id_ParentAsPackage = new Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.EntityIdentifier(parent_ParentAsPackage.GetType(), Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.EntityManager.GetIdentifier(parent_ParentAsPackage, context));
				return id_ParentAsPackage;
			}
			return null;
		}
	}	
}
