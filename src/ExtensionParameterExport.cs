/*
 * Writes ExtensionParameter entities to XMI, with all of their data carried as XML attributes.
 * Values are converted with XmlConvert or the context's enum converter, and optional ones are
 * written only when ExportProperty allows them and they hold a value. The type writes no reference
 * attributes, file streams or child object elements. During dependency marking the parent
 * Extension is marked for export and the parameter is registered under its ExtensionParameters
 * property.
 */
using System;
using System.Xml;
using System.Xml.Schema;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
	public class ExtensionParameterExport : EntityExportBase<ExtensionParameter, ExportContext>
	{
		/// <summary>
		/// Name, IsBuiltIn, Type, IsDynamic and IsRequired are always written. ValueAsString and
		/// SemanticName are skipped when null, and ValueAsBool and ValueAsDouble are skipped when
		/// they have no value. A reader must therefore treat a missing attribute as unset.
		/// </summary>
		public override void WriteXmiValueAttributes(ExtensionParameter entity, XmlWriter writer, ExportContext context)
		{
			writer.WriteAttributeString("Name", entity.Name);
			
			writer.WriteAttributeString("IsBuiltIn", XmlConvert.ToString(entity.IsBuiltIn));
			
			if(ExportProperty("ValueAsString", context) && entity.ValueAsString != null)
				writer.WriteAttributeString("ValueAsString", entity.ValueAsString);
			
			if(ExportProperty("ValueAsBool", context))
				if(entity.ValueAsBool.HasValue)
					writer.WriteAttributeString("ValueAsBool", XmlConvert.ToString(entity.ValueAsBool.Value));
			
			if(ExportProperty("ValueAsDouble", context))
				if(entity.ValueAsDouble.HasValue)
					writer.WriteAttributeString("ValueAsDouble", XmlConvert.ToString(entity.ValueAsDouble.Value));
			
			writer.WriteAttributeString("Type", context.XmlEnumConvert.ToString(entity.Type));
			
			if(ExportProperty("SemanticName", context) && entity.SemanticName != null)
				writer.WriteAttributeString("SemanticName", entity.SemanticName);
			
			writer.WriteAttributeString("IsDynamic", XmlConvert.ToString(entity.IsDynamic));
			
			writer.WriteAttributeString("IsRequired", XmlConvert.ToString(entity.IsRequired));
		}
		
		public override void WriteXmiReferenceAttributes(ExtensionParameter entity, XmlWriter writer, ExportContext context)
		{
			;
		}
		
		public override void WriteFileStreamReferences(ExtensionParameter entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
		{
			;
		}
		
		public override void WriteFileStreams(ExtensionParameter entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
		{
			;
		}
		
		public override void WriteXmiObjectElements(ExtensionParameter entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
		{
			;
		}
		
		/// <summary>
		/// The parameter is flagged as having a parent. The exporter for the parent's type then
		/// marks the Extension for export, and the parameter is added as a marked child under
		/// ExtensionParameters so that it is written in the parent's context.
		/// </summary>
		public override void MarkDependencies(ExtensionParameter entity, EntityIdentifier entityIdentifier, ExportContext context)
		{
			EntityIdentifier parentIdentifier = GetParentExtensionIdentifier(entity, context);
			
			entityIdentifier.HasParent = true;
			
			context.GetExporterInstance(parentIdentifier.Type).MarkForExport(parentIdentifier, context);
			AddMarkedChildEntity(parentIdentifier, "ExtensionParameters", entityIdentifier, context);
		}
		
		public override void MarkChildren(ExtensionParameter entity, EntityIdentifier entityIdentifier, ExportContext context)
		{
			;
		}
		
		public override string GetUuid(ExtensionParameter entity, ExportContext context)
		{
			return XmlConvert.ToString(entity.Uuid);
		}
		
		/// <summary>
		/// The identifier is built from the Extension's runtime type, which selects the exporter
		/// used in MarkDependencies. Returns null when the parameter has no Extension.
		/// </summary>
		static EntityIdentifier GetParentExtensionIdentifier(ExtensionParameter entity, ExportContext context)
		{
			Extension parentExtension = entity.Extension;
			if(parentExtension != null)
				return new EntityIdentifier(parentExtension.GetType(), EntityManager.GetIdentifier(parentExtension, context));
			return null;
		}
		
		public override string GetOuid(ExtensionParameter entity, ExportContext context)
		{
			return XmlConvert.ToString(entity.Ouid);
		}

		public override string GetCuid(ExtensionParameter entity, ExportContext context)
		{
			return XmlConvert.ToString(entity.Cuid);
		}
		
		/// <summary>
		/// Returns -1 when the entity has no revision, instead of deferring to a base
		/// implementation.
		/// </summary>
		public override long GetLastRevisionId(ExtensionParameter entity, ExportContext context)
		{
			ExtensionParameterRevision entityRevision = entity.GetLastRevision(context.NHibernateSession);
			if(entityRevision != null)
				return entityRevision.ExtensionParameterRevisionPointId;
			return -1;
		}
	}
}
