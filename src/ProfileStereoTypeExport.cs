using System;
using System.Xml;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
   /// <summary>
   /// ProfileStereoType
   /// </summary>
   public class ProfileStereoTypeExport: 
      EntityExportBase <ProfileStereoType, ExportContext>
   {
      /// <summary>
      /// Writes all value attributes
      /// </summary>
      /// <param name="entity">Entity</param>
      /// <param name="writer">XML writer</param>
      /// <param name="context">Context</param>
      public override void WriteXmiValueAttributes( ProfileStereoType entity,XmlWriter writer, ExportContext context)
      {
       
      }
  
      /// <summary>
      /// Writes all reference attributes
      /// Should be overridden by base implementation for exporters of subclasses
      /// </summary>
      /// <param name="entity">Entity</param>
      /// <param name="writer">XML writer</param>
      /// <param name="context">Context</param>
      public override void WriteXmiReferenceAttributes( ProfileStereoType entity,XmlWriter writer, ExportContext context)
      {
         // Add the StereoType object reference
         writer.WriteAttributeString( "StereoType", context.IStereoTypeExportInstance.GetXmiId( entity.StereoType, context) );
      }

      /// <summary>
      /// Writes all file stream reference elements
      /// Should be overridden by base implementation for exporters of subclasses
      /// </summary>
      /// <param name="entity">Entity</param>
      /// <param name="entityIdentifier">Entity identifier</param>
      /// <param name="writer">XML writer</param>
      /// <param name="context">Context</param>
      public override void WriteFileStreamReferences(ProfileStereoType entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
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
      public override void WriteFileStreams(ProfileStereoType entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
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
      public override void WriteXmiObjectElements(ProfileStereoType entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
      {
   }

      /// <summary>
      /// Marks first level dependencies (marking those entities for export)
      /// </summary>
      /// <param name="entity">Entity</param>
      /// <param name="entityIdentifier">Entity identifier</param>
      /// <param name="context">Context</param>
      public override void MarkDependencies( ProfileStereoType entity, EntityIdentifier entityIdentifier, ExportContext context)
      {
         // Get my parent identifier because my parent must be exported first
         EntityIdentifier parentIdentifier = GetParentProfileIdentifier(entity, context);
         // Set before the parent is marked, so the value is already recorded when the XMI for this
         // entity is written.
         entityIdentifier.HasParent = true; // To save the XMI value
         // GetParentProfileIdentifier returns null when Profile is null, and this line then
         // throws. Every ProfileStereoType is expected to belong to a Profile.
         var parentExporter = context.GetExporterInstance( parentIdentifier.Type);
         // The parent has to be marked because the stereotype is written as a child of its
         // Profile, not on its own.
         parentExporter.MarkForExport(parentIdentifier, context); // Mark parent for export

         // Let parent know that my identifier should be added in its Children
         AddMarkedChildEntity( parentIdentifier, "ProfileStereoTypes", entityIdentifier, context);

         // Mark the associated StereoType must be exported as an independent entity
         EntityIdentifier associatedStereoTypeIdentifier = GetAssociatedStereoTypeIdentifier(entity, context);
         // The same null rule applies here. A missing StereoType throws instead of being skipped.
         var associatedStereoTypeExporter = context.GetExporterInstance(associatedStereoTypeIdentifier.Type);
         // This makes the XMI id in the StereoType attribute point to an entity that is present in
         // the file.
         associatedStereoTypeExporter.MarkForExport(associatedStereoTypeIdentifier, context);
      }

      /// <summary>
      /// Marks first level children (marking those entities for export)
      /// </summary>
      /// <param name="entity">Entity</param>
      /// <param name="entityIdentifier">Entity identifier</param>
      /// <param name="context">Context</param>
      public override void MarkChildren( ProfileStereoType entity, EntityIdentifier entityIdentifier, ExportContext context)
      {
      }
   
      /// <summary>
      /// Gets the UUID
      /// </summary>
      /// <param name="entity">Entity</param>
      /// <param name="context">Context</param>
      /// <returns>UUID</returns> 
      public override string GetUuid(ProfileStereoType entity, ExportContext context)
      {
         // XmlConvert formats the value in a culture-independent form, so the identifiers
         // round-trip on import.
         return XmlConvert.ToString(entity.Uuid);
      }

      /// <summary>
      /// Gets the OUID
      /// </summary>
      /// <param name="entity">Entity</param>
      /// <param name="context">Context</param>
      /// <returns>OUID</returns> 
      public override string GetOuid(ProfileStereoType entity, ExportContext context)
      {
         return XmlConvert.ToString(entity.Ouid);
      }

      /// <summary>
      /// Gets the entity identifier of the parent Profile
      /// </summary>
      /// <param name="entity">Entity</param>
      /// <param name="context">Context</param>
      /// <returns>Entity identifier of the parent Profile</returns>
      private static EntityIdentifier GetParentProfileIdentifier(ProfileStereoType entity, ExportContext context)
      {
         Profile parent = entity.Profile;

         if (parent != null)
         {
            // The concrete runtime type is used so that the exporter lookup finds the Profile's
            // own exporter.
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
      public override string GetCuid(ProfileStereoType entity, ExportContext context)
      {
         return XmlConvert.ToString(entity.Cuid);
      }
   
      /// <summary>
      /// Gets the ID of the last revision of the entity
      /// </summary>
      /// <param name="entity">Entity</param>
      /// <param name="context">Context</param>
      /// <returns>ID of the last revision of the entity</returns>
      public override long GetLastRevisionId(ProfileStereoType entity, ExportContext context)
      {
         // The lookup uses the export's session. The entity must be reachable through that
         // session.
         var lastRevision = entity.GetLastRevision(context.NHibernateSession);
         if (lastRevision != null)
         {
            return lastRevision.ProfileStereoTypeRevisionPointId;
         }
         // -1 means no revision has been recorded for this stereotype link.
         return -1;
      }

      /// <summary>
      /// Gets the entity identifier of the associated StereoType
      /// </summary>
      /// <param name="entity">Entity</param>
      /// <param name="context">Context</param>
      /// <returns>Entity identifier of the associated StereoType</returns>
      private EntityIdentifier GetAssociatedStereoTypeIdentifier(ProfileStereoType entity, ExportContext context)
      {
         IStereoType stereoType = entity.StereoType;

         if (stereoType != null)
         {
            // The runtime type decides which stereotype exporter is used when this reference is
            // marked.
            return new EntityIdentifier(stereoType.GetType(), EntityManager.GetIdentifier(stereoType, context));
         }

         return null;
      }
   }
}
