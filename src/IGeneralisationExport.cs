using System;
using System.Xml;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
   /// <summary>
   /// IGeneralisation
   /// </summary>
   public class IGeneralisationExport:
      EntityExportBase <IGeneralisation, ExportContext>
   {
      /// <summary>
      /// Writes all value attributes
      /// </summary>
      /// <param name="entity">Entity</param>
      /// <param name="writer">XML writer</param>
      /// <param name="context">Context</param>
      public override void WriteXmiValueAttributes( IGeneralisation entity,XmlWriter writer, ExportContext context)
      {
         // Inherited element attributes are written first, before the generalisation's own
         // attributes.
         context.IElementExportInstance.WriteXmiValueAttributes(entity, writer, context);

         // The access type goes through the shared enum converter, so it is spelled the same as in
         // other exporters.
         writer.WriteAttributeString( "AccessType", context.XmlEnumConvert.ToString(  entity.AccessType));
         writer.WriteAttributeString( "Virtual", XmlConvert.ToString(  entity.Virtual));
         writer.WriteAttributeString( "IsImplementsRelationship", XmlConvert.ToString(  entity.IsImplementsRelationship));

         // Note is optional in two ways: the context can turn it off, and a null note writes no
         // attribute at all instead of an empty one.
         if (this.ExportProperty("Note", context) && entity.Note != null)
         {
            writer.WriteAttributeString("Note", entity.Note);
         }
         
      }
  
      /// <summary>
      /// Writes all reference attributes
      /// Should be overridden by base implementation for exporters of subclasses
      /// </summary>
      /// <param name="entity">Entity</param>
      /// <param name="writer">XML writer</param>
      /// <param name="context">Context</param>
      public override void WriteXmiReferenceAttributes( IGeneralisation entity,XmlWriter writer, ExportContext context)
      {
   		// Inherited references come first, then SuperClass.
   		context.IElementExportInstance.WriteXmiReferenceAttributes(entity, writer, context);

         // Add the SuperClass object reference            
         writer.WriteAttributeString( "SuperClass", context.IClassExportInstance.GetXmiId( entity.SuperClass, context) );
      }

      /// <summary>
      /// Writes all file stream reference elements
      /// Should be overridden by base implementation for exporters of subclasses
      /// </summary>
      /// <param name="entity">Entity</param>
      /// <param name="entityIdentifier">Entity identifier</param>
      /// <param name="writer">XML writer</param>
      /// <param name="context">Context</param>
      public override void WriteFileStreamReferences(IGeneralisation entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
      {
         context.IElementExportInstance.WriteFileStreamReferences(entity, entityIdentifier, writer, context);
      }

      /// <summary>
      /// Writes all file streams
      /// Should be overridden by base implementation for exporters of subclasses
      /// </summary>
      /// <param name="entity">Entity</param>
      /// <param name="entityIdentifier">Entity identifier</param>
      /// <param name="writer">XML writer</param>
      /// <param name="context">Context</param>
      public override void WriteFileStreams(IGeneralisation entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
      {
         context.IElementExportInstance.WriteFileStreams(entity, entityIdentifier, writer, context);
      }

      /// <summary>
      /// Writes all object element objects or collections
      /// Should be overridden by base implementation for exporters of subclasses
      /// </summary>
      /// <param name="entity">Entity</param>
      /// <param name="entityIdentifier">Entity identifier</param>
      /// <param name="writer">XML writer</param>
      /// <param name="context">Context</param>
      public override void WriteXmiObjectElements(IGeneralisation entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
      {
		   // Only inherited object elements are written. SuperClass is a reference attribute, not
		   // a nested element.
		   context.IElementExportInstance.WriteXmiObjectElements(entity, entityIdentifier, writer, context);
   }

      /// <summary>
      /// Marks first level dependencies (marking those entities for export)
      /// </summary>
      /// <param name="entity">Entity</param>
      /// <param name="entityIdentifier">Entity identifier</param>
      /// <param name="context">Context</param>
      public override void MarkDependencies( IGeneralisation entity, EntityIdentifier entityIdentifier, ExportContext context)
      {
         // Mark inherited first level dependencies
         context.IElementExportInstance.MarkDependencies(entity, entityIdentifier, context);

         // Mark the associated SuperClass must be exported as an independent entity
         EntityIdentifier associatedSuperClassIdentifier = GetAssociatedSuperClassIdentifier(entity, context);
         // If SuperClass is null, the identifier is null and this throws. Every generalisation is
         // expected to have a superclass.
         var associatedSuperClassExporter = context.GetExporterInstance(associatedSuperClassIdentifier.Type);
         // The superclass is exported as an independent entity so that the SuperClass reference
         // can be resolved on import.
         associatedSuperClassExporter.MarkForExport(associatedSuperClassIdentifier, context);
      }

      /// <summary>
      /// Marks first level children (marking those entities for export)
      /// </summary>
      /// <param name="entity">Entity</param>
      /// <param name="entityIdentifier">Entity identifier</param>
      /// <param name="context">Context</param>
      public override void MarkChildren( IGeneralisation entity, EntityIdentifier entityIdentifier, ExportContext context)
      {
         // Mark inherited first level children
         context.IElementExportInstance.MarkChildren(entity, entityIdentifier, context);
      }
   
      /// <summary>
      /// Gets the UUID
      /// </summary>
      /// <param name="entity">Entity</param>
      /// <param name="context">Context</param>
      /// <returns>UUID</returns> 
      public override string GetUuid(IGeneralisation entity, ExportContext context)
      {
         // The identifiers are taken from the element exporter, so a generalisation gets the same
         // identity scheme as any element.
         return context.IElementExportInstance.GetUuid(entity, context);
      }

      /// <summary>
      /// Gets the OUID
      /// </summary>
      /// <param name="entity">Entity</param>
      /// <param name="context">Context</param>
      /// <returns>OUID</returns> 
      public override string GetOuid(IGeneralisation entity, ExportContext context)
      {
         return context.IElementExportInstance.GetOuid(entity, context);
      }

      /// <summary>
      /// Gets the entity identifier of the associated SuperClass
      /// </summary>
      /// <param name="entity">Entity</param>
      /// <param name="context">Context</param>
      /// <returns>Entity identifier of the associated SuperClass</returns>
      private EntityIdentifier GetAssociatedSuperClassIdentifier(IGeneralisation entity, ExportContext context)
      {
         IClass superClass = entity.SuperClass;

         if (superClass != null)
         {
            // The runtime type selects the exporter for the concrete class.
            return new EntityIdentifier(superClass.GetType(), EntityManager.GetIdentifier(superClass, context));
         }

         return null;
      }
      
      /// <summary>
      /// Gets the CUID
      /// </summary>
      /// <param name="entity">Entity</param>
      /// <param name="context">Context</param>
      /// <returns>CUID</returns> 
      public override string GetCuid(IGeneralisation entity, ExportContext context)
      {
         return context.IElementExportInstance.GetCuid(entity, context);
      }
   
      /// <summary>
      /// Gets the ID of the last revision of the entity
      /// </summary>
      /// <param name="entity">Entity</param>
      /// <param name="context">Context</param>
      /// <returns>ID of the last revision of the entity</returns>
      public override long GetLastRevisionId(IGeneralisation entity, ExportContext context)
      {
         // The last revision is looked up through the export's NHibernate session.
         var lastRevision = entity.GetLastRevision(context.NHibernateSession);
         if (lastRevision != null)
         {
            return lastRevision.IGeneralisationRevisionPointId;
         }
         // -1 means the generalisation has no revision.
         return -1;
      }

   }
}
