using System;
using System.Xml;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
   /// <summary>
   /// StaticProperty
   /// </summary>
   public class StaticPropertyExport:
      EntityExportBase <StaticProperty, ExportContext>
   {
      /// <summary>
      /// Writes all value attributes
      /// </summary>
      /// <param name="entity">Entity</param>
      /// <param name="writer">XML writer</param>
      /// <param name="context">Context</param>
      public override void WriteXmiValueAttributes( StaticProperty entity,XmlWriter writer, ExportContext context)
      {
         // Name and ValueAsString are written as they are. The value is not interpreted here, so
         // its format is whatever the entity stores.
         writer.WriteAttributeString( "Name", entity.Name);
         writer.WriteAttributeString( "ValueAsString", entity.ValueAsString);
         writer.WriteAttributeString( "IsHidden", XmlConvert.ToString(  entity.IsHidden));

         // The attribute name "IsBuildIn" has to match the property name that the importer reads.
         writer.WriteAttributeString("IsBuildIn", XmlConvert.ToString(entity.IsBuildIn));
         writer.WriteAttributeString("IsFormat", XmlConvert.ToString(entity.IsFormat));
      }
  
      /// <summary>
      /// Writes all reference attributes
      /// Should be overridden by base implementation for exporters of subclasses
      /// </summary>
      /// <param name="entity">Entity</param>
      /// <param name="writer">XML writer</param>
      /// <param name="context">Context</param>
      public override void WriteXmiReferenceAttributes( StaticProperty entity,XmlWriter writer, ExportContext context)
      {
      }

      /// <summary>
      /// Writes all file stream reference elements
      /// Should be overridden by base implementation for exporters of subclasses
      /// </summary>
      /// <param name="entity">Entity</param>
      /// <param name="entityIdentifier">Entity identifier</param>
      /// <param name="writer">XML writer</param>
      /// <param name="context">Context</param>
      public override void WriteFileStreamReferences(StaticProperty entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
      {
      }

      /// <summary>
      /// Writes all file streams
      /// Should be overridden by base implementation for exporters of subclasses
      /// </summary>
      /// <param name="entity">Entity</param>
      /// <param name="entityIdentifier">Entity identifier</param>
      /// <param name="writer">XML writer</param>
      /// <param name="context">Context</param>
      public override void WriteFileStreams(StaticProperty entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
      {
      }

      /// <summary>
      /// Writes all object element objects or collections
      /// Should be overridden by base implementation for exporters of subclasses
      /// </summary>
      /// <param name="entity">Entity</param>
      /// <param name="entityIdentifier">Entity identifier</param>
      /// <param name="writer">XML writer</param>
      /// <param name="context">Context</param>
      public override void WriteXmiObjectElements(StaticProperty entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
      {
   }

      /// <summary>
      /// Marks first level dependencies (marking those entities for export)
      /// </summary>
      /// <param name="entity">Entity</param>
      /// <param name="entityIdentifier">Entity identifier</param>
      /// <param name="context">Context</param>
      public override void MarkDependencies( StaticProperty entity, EntityIdentifier entityIdentifier, ExportContext context)
      {
         // Get my parent identifier because my parent must be exported first
         EntityIdentifier parentIdentifier = GetParentParentIdentifier(entity, context);
         // This flags the entity as nested, so it is written inside its parent and not at the top
         // level.
         entityIdentifier.HasParent = true; // To save the XMI value
         // If Parent is null, the helper returns null and this throws. Every StaticProperty is
         // expected to have an IStereoType parent.
         var parentExporter = context.GetExporterInstance( parentIdentifier.Type);
         // The owning stereotype has to be exported first, because this property is emitted under
         // it.
         parentExporter.MarkForExport(parentIdentifier, context); // Mark parent for export

         // Let parent know that my identifier should be added in its Children
         AddMarkedChildEntity( parentIdentifier, "StaticProperties", entityIdentifier, context);
      }

      /// <summary>
      /// Marks first level children (marking those entities for export)
      /// </summary>
      /// <param name="entity">Entity</param>
      /// <param name="entityIdentifier">Entity identifier</param>
      /// <param name="context">Context</param>
      public override void MarkChildren( StaticProperty entity, EntityIdentifier entityIdentifier, ExportContext context)
      {
      }
      
      /// <summary>
      /// Gets the UUID
      /// </summary>
      /// <param name="entity">Entity</param>
      /// <param name="context">Context</param>
      /// <returns>UUID</returns> 
      public override string GetUuid(StaticProperty entity, ExportContext context)
      {
         // Culture-independent formatting keeps the identifier stable across machines.
         return XmlConvert.ToString(entity.Uuid);
      }

      /// <summary>
      /// Gets the OUID
      /// </summary>
      /// <param name="entity">Entity</param>
      /// <param name="context">Context</param>
      /// <returns>OUID</returns> 
      public override string GetOuid(StaticProperty entity, ExportContext context)
      {
         return XmlConvert.ToString(entity.Ouid);
      }

      /// <summary>
      /// Gets the entity identifier of the Parent
      /// </summary>
      /// <param name="entity">Entity</param>
      /// <param name="context">Context</param>
      /// <returns>Entity identifier of the Parent</returns>
      private static EntityIdentifier GetParentParentIdentifier(StaticProperty entity, ExportContext context)
      {
         IStereoType parent = entity.Parent;

         if (parent != null)
         {
            // The concrete type is used so that the parent is handled by the exporter for its
            // actual class.
            return new EntityIdentifier(parent.GetType(), EntityManager.GetIdentifier(parent, context));
         }

         return null;
      }
      
      /// <summary>
      /// Gets the CUID
      /// </summary>
      /// <param name="entity">Entity</param>
      /// <param name="context">Context</param>
      /// <returns>CUID</returns> 
      public override string GetCuid(StaticProperty entity, ExportContext context)
      {
         return XmlConvert.ToString(entity.Cuid);
      }
   
      /// <summary>
      /// Gets the ID of the last revision of the entity
      /// </summary>
      /// <param name="entity">Entity</param>
      /// <param name="context">Context</param>
      /// <returns>ID of the last revision of the entity</returns>
      public override long GetLastRevisionId(StaticProperty entity, ExportContext context)
      {
         // The revision is resolved through the export session.
         var lastRevision = entity.GetLastRevision(context.NHibernateSession);
         if (lastRevision != null)
         {
            return lastRevision.StaticPropertyRevisionPointId;
         }
         // -1 is returned when the property has no revision.
         return -1;
      }

   }
}
