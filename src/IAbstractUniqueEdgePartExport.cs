using System;
using System.Xml;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
   /// <summary>
   /// IAbstractUniqueEdgePart
   /// </summary>
   public class IAbstractUniqueEdgePartExport:
      EntityExportBase <IAbstractUniqueEdgePart, ExportContext>
   {
      /// <summary>
      /// Writes all value attributes
      /// </summary>
      /// <param name="entity">Entity</param>
      /// <param name="writer">XML writer</param>
      /// <param name="context">Context</param>
      public override void WriteXmiValueAttributes( IAbstractUniqueEdgePart entity,XmlWriter writer, ExportContext context)
      {
         // Base-type attributes come first, so every diagram-element attribute is written before
         // the edge-part attributes on the same element.
         context.IDiagramElementExportInstance.WriteXmiValueAttributes(entity, writer, context);

         // Written as given. The waypoints are not parsed or checked here, so the importer reads
         // back exactly what the entity holds.
         writer.WriteAttributeString( "WaypointsAsString", entity.WaypointsAsString);
         // XmlConvert writes booleans as lowercase "true" or "false" regardless of the current
         // culture, so the file reads the same on every machine.
         writer.WriteAttributeString( "IsLabelVisible", XmlConvert.ToString(  entity.IsLabelVisible));
         // XmlConvert gives invariant-culture numbers. A comma decimal separator from a local
         // culture would break re-import.
         writer.WriteAttributeString( "LabelX", XmlConvert.ToString(  entity.LabelX));
         writer.WriteAttributeString( "LabelY", XmlConvert.ToString(  entity.LabelY));
         // Enums go through the context's converter, so all exporters spell enum values the same
         // way.
         writer.WriteAttributeString( "LabelAnchor", context.XmlEnumConvert.ToString(  entity.LabelAnchor));
         
      }
  
      /// <summary>
      /// Writes all reference attributes
      /// Should be overridden by base implementation for exporters of subclasses
      /// </summary>
      /// <param name="entity">Entity</param>
      /// <param name="writer">XML writer</param>
      /// <param name="context">Context</param>
      public override void WriteXmiReferenceAttributes( IAbstractUniqueEdgePart entity,XmlWriter writer, ExportContext context)
      {
   		// Inherited reference attributes are written before UniqueElement, the same order used for
   		// the value attributes.
   		context.IDiagramElementExportInstance.WriteXmiReferenceAttributes(entity, writer, context);

         // Add the UniqueElement object reference            
         writer.WriteAttributeString( "UniqueElement", context.IDiagramElementExportInstance.GetXmiId( entity.UniqueElement, context) );
      }

      /// <summary>
      /// Writes all file stream reference elements
      /// Should be overridden by base implementation for exporters of subclasses
      /// </summary>
      /// <param name="entity">Entity</param>
      /// <param name="entityIdentifier">Entity identifier</param>
      /// <param name="writer">XML writer</param>
      /// <param name="context">Context</param>
      public override void WriteFileStreamReferences(IAbstractUniqueEdgePart entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
      {
         // This type adds no file streams of its own and hands the whole job to the
         // diagram-element exporter.
         context.IDiagramElementExportInstance.WriteFileStreamReferences(entity, entityIdentifier, writer, context);
      }

      /// <summary>
      /// Writes all file streams
      /// Should be overridden by base implementation for exporters of subclasses
      /// </summary>
      /// <param name="entity">Entity</param>
      /// <param name="entityIdentifier">Entity identifier</param>
      /// <param name="writer">XML writer</param>
      /// <param name="context">Context</param>
      public override void WriteFileStreams(IAbstractUniqueEdgePart entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
      {
         context.IDiagramElementExportInstance.WriteFileStreams(entity, entityIdentifier, writer, context);
      }

      /// <summary>
      /// Writes all object element objects or collections
      /// Should be overridden by base implementation for exporters of subclasses
      /// </summary>
      /// <param name="entity">Entity</param>
      /// <param name="entityIdentifier">Entity identifier</param>
      /// <param name="writer">XML writer</param>
      /// <param name="context">Context</param>
      public override void WriteXmiObjectElements(IAbstractUniqueEdgePart entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
      {
		   // Only inherited object elements are written. UniqueElement is written as a reference
		   // attribute, not nested.
		   context.IDiagramElementExportInstance.WriteXmiObjectElements(entity, entityIdentifier, writer, context);
   }

      /// <summary>
      /// Marks first level dependencies (marking those entities for export)
      /// </summary>
      /// <param name="entity">Entity</param>
      /// <param name="entityIdentifier">Entity identifier</param>
      /// <param name="context">Context</param>
      public override void MarkDependencies( IAbstractUniqueEdgePart entity, EntityIdentifier entityIdentifier, ExportContext context)
      {
         // Mark inherited first level dependencies
         context.IDiagramElementExportInstance.MarkDependencies(entity, entityIdentifier, context);

         // Mark the associated UniqueElement must be exported as an independent entity
         EntityIdentifier associatedUniqueElementIdentifier = GetAssociatedUniqueElementIdentifier(entity, context);
         // If UniqueElement is null, the identifier helper returns null and there is nothing
         // to mark.
         if (associatedUniqueElementIdentifier != null)
         {
            var associatedUniqueElementExporter = context.GetExporterInstance(associatedUniqueElementIdentifier.Type);
            // Marking the referenced element makes sure the XMI id written in the UniqueElement
            // attribute resolves to an exported entity.
            associatedUniqueElementExporter.MarkForExport(associatedUniqueElementIdentifier, context);
         }
      }

      /// <summary>
      /// Marks first level children (marking those entities for export)
      /// </summary>
      /// <param name="entity">Entity</param>
      /// <param name="entityIdentifier">Entity identifier</param>
      /// <param name="context">Context</param>
      public override void MarkChildren( IAbstractUniqueEdgePart entity, EntityIdentifier entityIdentifier, ExportContext context)
      {
         // Mark inherited first level children
         context.IDiagramElementExportInstance.MarkChildren(entity, entityIdentifier, context);
      }
   
      /// <summary>
      /// Gets the UUID
      /// </summary>
      /// <param name="entity">Entity</param>
      /// <param name="context">Context</param>
      /// <returns>UUID</returns> 
      public override string GetUuid(IAbstractUniqueEdgePart entity, ExportContext context)
      {
         // The three identifiers (UUID, OUID, CUID) come from the diagram-element exporter, so an
         // edge part is identified the same way as its base type.
         return context.IDiagramElementExportInstance.GetUuid(entity, context);
      }

      /// <summary>
      /// Gets the OUID
      /// </summary>
      /// <param name="entity">Entity</param>
      /// <param name="context">Context</param>
      /// <returns>OUID</returns> 
      public override string GetOuid(IAbstractUniqueEdgePart entity, ExportContext context)
      {
         return context.IDiagramElementExportInstance.GetOuid(entity, context);
      }

      /// <summary>
      /// Gets the entity identifier of the associated UniqueElement
      /// </summary>
      /// <param name="entity">Entity</param>
      /// <param name="context">Context</param>
      /// <returns>Entity identifier of the associated UniqueElement</returns>
      private EntityIdentifier GetAssociatedUniqueElementIdentifier(IAbstractUniqueEdgePart entity, ExportContext context)
      {
         // Null is handled here, and MarkDependencies skips marking when the result is null.
         IDiagramElement uniqueElement = entity.UniqueElement;

         if (uniqueElement != null)
         {
            // The runtime type, not the declared interface, is used so that GetExporterInstance
            // picks the exporter for the concrete class.
            return new EntityIdentifier(uniqueElement.GetType(), EntityManager.GetIdentifier(uniqueElement, context));
         }

         return null;
      }
      
      /// <summary>
      /// Gets the CUID
      /// </summary>
      /// <param name="entity">Entity</param>
      /// <param name="context">Context</param>
      /// <returns>CUID</returns> 
      public override string GetCuid(IAbstractUniqueEdgePart entity, ExportContext context)
      {
         return context.IDiagramElementExportInstance.GetCuid(entity, context);
      }
   
      /// <summary>
      /// Gets the ID of the last revision of the entity
      /// </summary>
      /// <param name="entity">Entity</param>
      /// <param name="context">Context</param>
      /// <returns>ID of the last revision of the entity</returns>
      public override long GetLastRevisionId(IAbstractUniqueEdgePart entity, ExportContext context)
      {
         // The revision is looked up through the export's NHibernate session, so the entity has to
         // belong to that session.
         var lastRevision = entity.GetLastRevision(context.NHibernateSession);
         if (lastRevision != null)
         {
            return lastRevision.IAbstractUniqueEdgePartRevisionPointId;
         }
         // -1 marks an entity that has no revision yet. Real revision ids are expected to differ
         // from it.
         return -1;
      }

   }
}
