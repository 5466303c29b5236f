/*
 * Exports use cases to XMI by extending the generic element exporter with use-case fields and an
 * ArchitectureComponent reference. Every write, mark and id call first delegates to
 * IElementExportInstance, so inherited attributes, streams, object elements and children come from
 * that exporter. This class then appends Abstract, the optional text fields, Identifier,
 * PlannedWorkload and IsFixed. The ArchitectureComponent package is written as a reference using
 * the package exporter's XMI id. Under the same ExportReferenceEntity check, it is also marked for
 * export in MarkDependencies.
 */
using System.Xml;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
	public class IUseCaseExport : EntityExportBase<IUseCase, ExportContext>
	{
		public override void WriteXmiValueAttributes(IUseCase entity, XmlWriter writer, ExportContext context)
		{
			// Element attributes come first. Abstract, Identifier, PlannedWorkload and IsFixed are
			// written unconditionally, while the four text fields are optional.
			context.IElementExportInstance.WriteXmiValueAttributes(entity, writer, context);
			writer.WriteAttributeString("Abstract", XmlConvert.ToString(entity.Abstract));
			// Each text field needs both ExportProperty permission and a non-null value, so a null
			// PreCondition, for example, simply leaves the attribute out.
			if (ExportProperty("ShortDescription", context) && entity.ShortDescription != null)
			{
				writer.WriteAttributeString("ShortDescription", entity.ShortDescription);
			}
			if (ExportProperty("PreCondition", context) && entity.PreCondition != null)
			{
				writer.WriteAttributeString("PreCondition", entity.PreCondition);
			}
			if (ExportProperty("SuccessGuarantee", context) && entity.SuccessGuarantee != null)
			{
				writer.WriteAttributeString("SuccessGuarantee", entity.SuccessGuarantee);
			}
			if (ExportProperty("MinimalGuarantee", context) && entity.MinimalGuarantee != null)
			{
				writer.WriteAttributeString("MinimalGuarantee", entity.MinimalGuarantee);
			}
			writer.WriteAttributeString("Identifier", entity.Identifier);
			// XmlConvert formats the workload and the IsFixed flag in invariant culture.
			writer.WriteAttributeString("PlannedWorkload", XmlConvert.ToString(entity.PlannedWorkload));
			writer.WriteAttributeString("IsFixed", XmlConvert.ToString(entity.IsFixed));
		}

		public override void WriteXmiReferenceAttributes(IUseCase entity, XmlWriter writer, ExportContext context)
		{
			context.IElementExportInstance.WriteXmiReferenceAttributes(entity, writer, context);
			if (ExportReferenceEntity(entity, "ArchitectureComponent", context) && entity.ArchitectureComponent != null)
			{
				// The id comes from the package exporter because ArchitectureComponent is typed as
				// IPackage.
				writer.WriteAttributeString("ArchitectureComponent", context.IPackageExportInstance.GetXmiId(entity.ArchitectureComponent, context));
			}
		}

		public override void WriteFileStreamReferences(IUseCase entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
		{
			context.IElementExportInstance.WriteFileStreamReferences(entity, entityIdentifier, writer, context);
		}

		public override void WriteFileStreams(IUseCase entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
		{
			context.IElementExportInstance.WriteFileStreams(entity, entityIdentifier, writer, context);
		}

		public override void WriteXmiObjectElements(IUseCase entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
		{
			context.IElementExportInstance.WriteXmiObjectElements(entity, entityIdentifier, writer, context);
		}

		/// <summary>
		/// Element dependencies are marked first, then the architecture component package if
		/// GetAssociatedArchitectureComponentIdentifier returns an identifier.
		/// </summary>
		public override void MarkDependencies(IUseCase entity, EntityIdentifier entityIdentifier, ExportContext context)
		{
			context.IElementExportInstance.MarkDependencies(entity, entityIdentifier, context);
			EntityIdentifier associatedArchitectureComponentIdentifier = GetAssociatedArchitectureComponentIdentifier(entity, context);
			if (associatedArchitectureComponentIdentifier != null)
			{
				context.GetExporterInstance(associatedArchitectureComponentIdentifier.Type).MarkForExport(associatedArchitectureComponentIdentifier, context);
			}
		}

		public override void MarkChildren(IUseCase entity, EntityIdentifier entityIdentifier, ExportContext context)
		{
			context.IElementExportInstance.MarkChildren(entity, entityIdentifier, context);
		}

		public override string GetUuid(IUseCase entity, ExportContext context)
		{
			return context.IElementExportInstance.GetUuid(entity, context);
		}

		public override string GetOuid(IUseCase entity, ExportContext context)
		{
			return context.IElementExportInstance.GetOuid(entity, context);
		}

		public override string GetCuid(IUseCase entity, ExportContext context)
		{
			return context.IElementExportInstance.GetCuid(entity, context);
		}

		/// <summary>
		/// Returns -1L when GetLastRevision finds no revision through the NHibernate session;
		/// otherwise returns the last revision's point id.
		/// </summary>
		public override long GetLastRevisionId(IUseCase entity, ExportContext context)
		{
			IUseCaseRevision lastRevision = entity.GetLastRevision(context.NHibernateSession);
			if (lastRevision != null)
			{
				return lastRevision.IUseCaseRevisionPointId;
			}
			return -1L;
		}

		/// <summary>
		/// Returns null when ExportReferenceEntity excludes ArchitectureComponent or the use case
		/// has none. Otherwise it returns the package's concrete type and its EntityManager id,
		/// which selects the exporter that MarkDependencies uses.
		/// </summary>
		private EntityIdentifier GetAssociatedArchitectureComponentIdentifier(IUseCase entity, ExportContext context)
		{
			if (!ExportReferenceEntity(entity, "ArchitectureComponent", context))
			{
				return null;
			}
			IPackage architectureComponent = entity.ArchitectureComponent;
			if (architectureComponent != null)
			{
				return new EntityIdentifier(architectureComponent.GetType(), EntityManager.GetIdentifier(architectureComponent, context));
			}
			return null;
		}

	}
}
