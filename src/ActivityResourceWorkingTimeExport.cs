namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
   using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
   using Ixtevo.Objectif.Components.EntityComponent.Entities;
   using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
   using System;
   using System.Xml;
   
   #region Class ActivityResourceWorkingTimeExport
   /// <summary>
   /// This class provides the export functionalities for instances of <see cref="ActivityResourceWorkingTime"/>.
   /// You should only call the public methods on the export context object (<see cref="ExportContext"/>) expect in
   /// the <see cref="XmiGenerator{EntityType,ExportContext}.StartExport"/> or
   ///  <see cref="XmiGenerator{EntityType,ExportContext}.StartExportList"/> methods!
   /// All other methods of this class which are not overridden or defindes as class members of this as abstract are for 
   /// internal usage only and you should not call them directly. For this export you will find special 
   /// hints on methods that you should at most call in this class.
   /// </summary>
   public class ActivityResourceWorkingTimeExport 
        : EntityExportBase<ActivityResourceWorkingTime, ExportContext> // Base export class for xmi serialization
   {
      #region XMI serialization
      /// <summary>
      /// Writes the XMI value attributes of the entity to the export file
      /// </summary>
      /// <param name="entity">The entity to write</param>
      /// <param name="writer">Low level writer to use</param>
      /// <param name="context">The actual export context</param>
      public override void WriteXmiValueAttributes(ActivityResourceWorkingTime entity, XmlWriter writer, ExportContext context)
      {
         // Attributes shared through the IElement export are written first, so they come before
         // the attributes specific to this record in the element. Keep this call first so every
         // record type that delegates to it writes attributes in the same order.
         context.IElementExportInstance.WriteXmiValueAttributes(entity, writer, context);
         
         // XmlConvert writes the offset in invariant culture, so the export file reads the same on
         // any machine locale.
         writer.WriteAttributeString("OffsetFromStart", XmlConvert.ToString(entity.OffsetFromStart));
         writer.WriteAttributeString("OffsetFromFinish", XmlConvert.ToString(entity.OffsetFromFinish));
         // The unit goes through the context's enum converter rather than ToString(), so the name
         // written is the one the export format expects. PlannedWorkingTime is only meaningful
         // together with this unit.
         writer.WriteAttributeString("PlannedWorkingTimeUnit", context.XmlEnumConvert.ToString(entity.PlannedWorkingTimeUnit));
         writer.WriteAttributeString("PlannedWorkingTime", XmlConvert.ToString(entity.PlannedWorkingTime));
      }
      
      /// <summary>
      /// Writes the XMI reference attributes of the entity to the export file.
      /// <para/>
      /// Call the mark methods of <see cref="ExportContext"/> to mark child entities and dependant objects.
      /// </summary>
      /// <param name="entity">The entity to write</param>
      /// <param name="writer">Low level writer to use</param>
      /// <param name="context">The actual export context</param>
      public override void WriteXmiReferenceAttributes(ActivityResourceWorkingTime entity, XmlWriter writer, ExportContext context)
      {
         // References held through the IElement export are written before the Activity reference,
         // matching the order used for the value attributes.
         context.IElementExportInstance.WriteXmiReferenceAttributes(entity, writer, context);
         
         // The activity is written as its XMI id, not embedded. The activity element must
         // therefore be present in the same export, which MarkDependencies arranges.
         writer.WriteAttributeString("Activity", context.ActivityExportInstance.GetXmiId(entity.Activity, context));
      }

      /// <summary>
      /// Writes the FileStreamReference of all attached LargeObjects
      /// </summary>
      /// <param name="entity">The entity to write</param>
      /// <param name="entityIdentifier">Internally used "tag"</param>
      /// <param name="writer">Low level writer to use</param>
      /// <param name="context">The actual export context</param>
      public override void WriteFileStreamReferences(ActivityResourceWorkingTime entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
      {
         // This record has no large objects of its own, so it only forwards to the IElement
         // export.
         context.IElementExportInstance.WriteFileStreamReferences(entity, entityIdentifier, writer, context);
      }

      /// <summary>
      /// Writes the XMI Streaming blobs of the entity to the export file
      /// </summary>
      /// <param name="entity">The entity to write</param>
      /// <param name="entityIdentifier">Internally used "tag"</param>
      /// <param name="writer">Low level writer to use</param>
      /// <param name="context">The actual export context</param>
      public override void WriteFileStreams(ActivityResourceWorkingTime entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
      {
         // Forwards to the IElement export, because the only streamed blobs are the ones that part
         // owns.
         context.IElementExportInstance.WriteFileStreams(entity, entityIdentifier, writer, context);
      }

      /// <summary>
      /// Writes the XMI value elements of the entity to the export file
      /// </summary>
      /// <param name="entity">The entity to write</param>
      /// <param name="entityIdentifier">Internally used "tag"</param>
      /// <param name="writer">Low level writer to use</param>
      /// <param name="context">The actual export context</param>
      public override void WriteXmiObjectElements(ActivityResourceWorkingTime entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
      {
         // Object elements come only from the IElement export; this type adds no nested elements.
         context.IElementExportInstance.WriteXmiObjectElements(entity, entityIdentifier, writer, context);

      }

      #endregion

      #region XMI serialization helpers
      
      /// <summary>
      /// Marks the entities dependencies for being exported that must be exported after the current entity.
      /// <para/>
      /// This is required if an entity references another (The actual class contains a reference (clsXY) to an ExportEntityRoot
      /// , which could not be contained to the current stream).
      /// The child entities (entites of the current entity) should be exported always. This method should only mark such entities
      /// for export which are considered to be roots - They must not be exported but are marked if possible.
      /// <para/>
      /// </summary>
      /// <param name="entity">The entity to be exported</param>
      /// <param name="entityIdentifier">Internally used "tag"</param>
      /// <param name="context">The actual export context</param>
      public override void MarkDependencies(ActivityResourceWorkingTime entity, EntityIdentifier entityIdentifier, ExportContext context)
      {
         // The IElement export marks its own dependencies first, then the activity referenced by
         // the Activity attribute is marked.
         context.IElementExportInstance.MarkDependencies(entity, entityIdentifier, context);
         
         // The referenced activity is marked as an export root rather than a parent. The Activity
         // attribute written in WriteXmiReferenceAttributes only resolves if the activity is in
         // the same file.
         EntityIdentifier associatedActivityIdentifier = this.GetAssociatedActivityIdentifier(entity, context);
         if (associatedActivityIdentifier != null)
            context.GetExporterInstance(associatedActivityIdentifier.Type).MarkForExport(associatedActivityIdentifier, context);

         }
      
      /// <summary>
      /// Marks the entities children for being exported.
      /// </summary>
      /// <param name="entity">The entity to be exported</param>
      /// <param name="entityIdentifier">The entityIdentifier of the current entity</param>
      /// <param name="context">The actual export context</param>
      public override void MarkChildren(ActivityResourceWorkingTime entity, EntityIdentifier entityIdentifier, ExportContext context)
      {
         // There are no children beyond those the IElement export owns.
         context.IElementExportInstance.MarkChildren(entity, entityIdentifier, context);
      }
      
      /// <summary>
      /// Gets the UUID of the entity
      /// </summary>
      /// <param name="entity">The entity</param>
      /// <param name="context">The actual export context</param>
      /// <returns>The UUID as a string</returns>
      public override string GetUuid(ActivityResourceWorkingTime entity, ExportContext context)
      {
         // The identifiers come from the IElement export, so this record keeps the same UUID as
         // that shared part.
         return context.IElementExportInstance.GetUuid(entity, context);
      }

      /// <summary>
      /// Gets the identifier of the associated entities.
      /// <para/>
      /// We need those identifiers to set the reference id to the associated entity (Only overridden by Revisions)
      /// </summary>
      /// <param name="entity">Container for the entity</param>
      /// <param name="context">The actual export context</param>
      /// <returns><c>null</c> if there is no associated entity, otherwise the identifier of the associated entity</returns>
      private EntityIdentifier GetAssociatedActivityIdentifier(ActivityResourceWorkingTime entity, ExportContext context)
      {
         // Null means no activity is set. The caller gets null back instead of an identifier.
         Activity activity = entity.Activity;
         if (activity != null)
         {
            // The runtime type is used rather than Activity, so the exporter registered for a
            // derived activity class is the one chosen.
            return new EntityIdentifier(activity.GetType(), 
                                        EntityManager.GetIdentifier(activity, context));
         }
         return null;
      }

      /// <summary>
      /// Gets the OUID of the entity
      /// </summary>
      /// <param name="entity">The entity</param>
      /// <param name="context">The actual export context</param>
      /// <returns>The OUID as a string</returns>
      public override string GetOuid(ActivityResourceWorkingTime entity, ExportContext context)
      {
         // The OUID comes from the same shared IElement export as the UUID and CUID.
         return context.IElementExportInstance.GetOuid(entity, context);
      }

      /// <summary>
      /// Gets the CUID of the entity
      /// </summary>
      /// <param name="entity">The entity</param>
      /// <param name="context">The actual export context</param>
      /// <returns>The CUID as a string</returns>
      public override string GetCuid(ActivityResourceWorkingTime entity, ExportContext context)
      {
         // The CUID comes from the IElement export, consistent with GetUuid and GetOuid.
         return context.IElementExportInstance.GetCuid(entity, context);
      }

      /// <summary>
      /// Gets last revision id of the given entity.
      /// </summary>
      /// <param name="entity">the entity</param>
      /// <param name="context">The actual export context</param>
      /// <returns>The revision Id or -1 if there is no revision available</returns>
      public override Int64 GetLastRevisionId(ActivityResourceWorkingTime entity, ExportContext context)
      {
         // The revision is loaded through the context's NHibernate session, so it reflects the
         // data that session sees during the export.
         ActivityResourceWorkingTimeRevision revision = entity.GetLastRevision(context.NHibernateSession);
         if (revision != null)
            return revision.ActivityResourceWorkingTimeRevisionPointId;
         // -1 is the marker for "no revision yet". Real revision point ids are written unchanged.
         return -1;
      }
      #endregion
   }
   #endregion
}
