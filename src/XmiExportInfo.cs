/*
 * Carries the settings of one export: a context id, a topmost organization id, the export context
 * kind, a map of entities to export fully with their types, and optional duplication info. All
 * values except the duplication info are set only through a constructor.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.Enumerations;

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
	public class XmiExportInfo
	{
		/// <summary>
		/// Passes null for the duplication info.
		/// </summary>
		public XmiExportInfo(long contextId, object topMostOrganizationId, ExportContextKind exportContextKind, Dictionary<object, Type> entitiesToExportFully)
			: this(contextId, topMostOrganizationId, exportContextKind, entitiesToExportFully, null)
		{
		}

		public XmiExportInfo(long contextId, object topMostOrganizationId, ExportContextKind exportContextKind, Dictionary<object, Type> entitiesToExportFully, EntityDuplicationExportInfo entityDuplicationExportInfo)
		{
			ContextId = contextId;

			TopMostOrganizationId = topMostOrganizationId;

			ExportContextKind = exportContextKind;

			EntitiesToExportFully = entitiesToExportFully;

			EntityDuplicationExportInfo = entityDuplicationExportInfo;
		}

		public long ContextId { get; private set; }

		public object TopMostOrganizationId { get; private set; }

		public Dictionary<object, Type> EntitiesToExportFully { get; private set; }

		public ExportContextKind ExportContextKind { get; private set; }

		/// <summary>
		/// The only property with a public setter, so duplication info can be attached after
		/// construction.
		/// </summary>
		public EntityDuplicationExportInfo EntityDuplicationExportInfo
		{
			get;
			set;
		}
	}
}
