using System;
using System.Linq;
using System.Xml;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
   /// <summary>
   /// INamedCode
   /// </summary>
   public class INamedCodeExport:
      EntityExportBase <INamedCode, ExportContext>
   {
      /// <summary>
      /// Writes all value attributes
      /// </summary>
      /// <param name="entity">Entity</param>
      /// <param name="writer">XML writer</param>
      /// <param name="context">Context</param>
      public override void WriteXmiValueAttributes( INamedCode entity,XmlWriter writer, ExportContext context)
      {
         writer.WriteAttributeString( "Name", entity.Name);
         writer.WriteAttributeString( "String", entity.String);
         // XmlConvert writes the index as an invariant integer, so the ordering position survives
         // import unchanged.
         writer.WriteAttributeString( "Index", XmlConvert.ToString(  entity.Index));
         writer.WriteAttributeString( "IsHidden", XmlConvert.ToString(  entity.IsHidden));
      }
  
      /// <summary>
      /// Writes all reference attributes
      /// Should be overridden by base implementation for exporters of subclasses
      /// </summary>
      /// <param name="entity">Entity</param>
      /// <param name="writer">XML writer</param>
      /// <param name="context">Context</param>
      public override void WriteXmiReferenceAttributes( INamedCode entity,XmlWriter writer, ExportContext context)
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
      public override void WriteFileStreamReferences(INamedCode entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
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
      public override void WriteFileStreams(INamedCode entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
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
      public override void WriteXmiObjectElements(INamedCode entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
      {
   }

      /// <summary>
      /// Marks first level dependencies (marking those entities for export)
      /// </summary>
      /// <param name="entity">Entity</param>
      /// <param name="entityIdentifier">Entity identifier</param>
      /// <param name="context">Context</param>
      public override void MarkDependencies( INamedCode entity, EntityIdentifier entityIdentifier, ExportContext context)
      {
         // Get my parent identifier because my parent must be exported first
         EntityIdentifier parentIdentifier = GetParentCodeIdentifier(entity, context);
         // This marks the named code as nested inside its parent Code.
         entityIdentifier.HasParent = true; // To save the XMI value
         // If Code is null, the helper returns null and this throws. Every named code is expected
         // to belong to a Code.
         var parentExporter = context.GetExporterInstance( parentIdentifier.Type);
         // The owning Code is marked for export because the named code is written inside it.
         parentExporter.MarkForExport(parentIdentifier, context); // Mark parent for export

         // Let parent know that my identifier should be added in its Children
         AddMarkedChildEntity( parentIdentifier, "NamedCodes", entityIdentifier, context);
      }

      /// <summary>
      /// Marks first level children (marking those entities for export)
      /// </summary>
      /// <param name="entity">Entity</param>
      /// <param name="entityIdentifier">Entity identifier</param>
      /// <param name="context">Context</param>
      public override void MarkChildren( INamedCode entity, EntityIdentifier entityIdentifier, ExportContext context)
      {
      }
      
      /// <summary>
      /// Gets the UUID
      /// </summary>
      /// <param name="entity">Entity</param>
      /// <param name="context">Context</param>
      /// <returns>UUID</returns> 
      public override string GetUuid(INamedCode entity, ExportContext context)
      {
         // XmlConvert formatting keeps the UUID independent of the machine's culture.
         return XmlConvert.ToString(entity.Uuid);
      }

      /// <summary>
      /// Gets the OUID
      /// </summary>
      /// <param name="entity">Entity</param>
      /// <param name="context">Context</param>
      /// <returns>OUID</returns> 
      public override string GetOuid(INamedCode entity, ExportContext context)
      {
         return XmlConvert.ToString(entity.Ouid);
      }

      /// <summary>
      /// Gets the entity identifier of the Code
      /// </summary>
      /// <param name="entity">Entity</param>
      /// <param name="context">Context</param>
      /// <returns>Entity identifier of the Code</returns>
      private static EntityIdentifier GetParentCodeIdentifier(INamedCode entity, ExportContext context)
      {
         ICode parent = entity.Code;

         if (parent != null)
         {
            // The concrete runtime type is used so that the lookup finds the right Code exporter.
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
      public override string GetCuid(INamedCode entity, ExportContext context)
      {
         return XmlConvert.ToString(entity.Cuid);
      }
   
      /// <summary>
      /// Gets the ID of the last revision of the entity
      /// </summary>
      /// <param name="entity">Entity</param>
      /// <param name="context">Context</param>
      /// <returns>ID of the last revision of the entity</returns>
      public override long GetLastRevisionId(INamedCode entity, ExportContext context)
      {
         // The revision is resolved through the export session.
         var lastRevision = entity.GetLastRevision(context.NHibernateSession);
         if (lastRevision != null)
         {
            return lastRevision.INamedCodeRevisionPointId;
         }
         // -1 is returned when the named code has no revision.
         return -1;
      }

   }
}
