namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
   using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
   using Ixtevo.Objectif.Components.EntityComponent.Entities;
   using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
   using System;
   using System.Xml;
   
   #region Class ActivityWorkingTimeExport
   /// <summary>
   /// This class provides the export functionalities for instances of <see cref="ActivityWorkingTime"/>.
   /// You should only call the public methods on the export context object (<see cref="ExportContext"/>) expect in
   /// the <see cref="XmiGenerator{EntityType,ExportContext}.StartExport"/> or
   ///  <see cref="XmiGenerator{EntityType,ExportContext}.StartExportList"/> methods!
   /// All other methods of this class which are not overridden or defindes as class members of this as abstract are for 
   /// internal usage only and you should not call them directly. For this export you will find special 
   /// hints on methods that you should at most call in this class.
   /// </summary>
   public class ActivityWorkingTimeExport 
        : EntityExportBase<ActivityWorkingTime, ExportContext> // Base export class for xmi serialization
   {
      #region XMI serialization
      /// <summary>
      /// Writes the XMI value attributes of the entity to the export file
      /// </summary>
      /// <param name="entity">The entity to write</param>
      /// <param name="writer">Low level writer to use</param>
      /// <param name="context">The actual export context</param>
      public override void WriteXmiValueAttributes(ActivityWorkingTime entity, XmlWriter writer, ExportContext context)
      {
         // ExportProperty lets the context leave DateValue out. When it is excluded, or when the
         // date is null, no attribute is written at all, rather than an empty one.
         if (this.ExportProperty("DateValue", context))
         {
            if (entity.DateValue != null)
            {
               // With XmlDateTimeSerializationMode.Utc, a local time is converted to UTC and
               // written with a Z suffix. For example, 10:00 local at UTC+2 is written as 08:00Z.
               writer.WriteAttributeString("DateValue", XmlConvert.ToString(entity.DateValue.Value, XmlDateTimeSerializationMode.Utc));
            }
         }

         // The times and costs below are written unconditionally, because they are not optional
         // properties and cannot be filtered by ExportProperty.
         writer.WriteAttributeString("ActualWorkingTime", XmlConvert.ToString(entity.ActualWorkingTime));
         
         // Written in invariant culture, so a decimal point is used regardless of locale.
         writer.WriteAttributeString("InternalCosts", XmlConvert.ToString(entity.InternalCosts));
         
         writer.WriteAttributeString("ExternalCosts", XmlConvert.ToString(entity.ExternalCosts));
      }
      
      /// <summary>
      /// Writes the XMI reference attributes of the entity to the export file.
      /// <para/>
      /// Call the mark methods of <see cref="ExportContext"/> to mark child entities and dependant objects.
      /// </summary>
      /// <param name="entity">The entity to write</param>
      /// <param name="writer">Low level writer to use</param>
      /// <param name="context">The actual export context</param>
      public override void WriteXmiReferenceAttributes(ActivityWorkingTime entity, XmlWriter writer, ExportContext context)
      {
         // Only the XMI id of the project user is written. MarkDependencies marks that user so the
         // id resolves in the same export.
         writer.WriteAttributeString("ProjectUser", context.ProjectUserExportInstance.GetXmiId(entity.ProjectUser, context));
      }

      /// <summary>
      /// Writes the FileStreamReference of all attached LargeObjects
      /// </summary>
      /// <param name="entity">The entity to write</param>
      /// <param name="entityIdentifier">Internally used "tag"</param>
      /// <param name="writer">Low level writer to use</param>
      /// <param name="context">The actual export context</param>
      public override void WriteFileStreamReferences(ActivityWorkingTime entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
      {
      }

      /// <summary>
      /// Writes the XMI Streaming blobs of the entity to the export file
      /// </summary>
      /// <param name="entity">The entity to write</param>
      /// <param name="entityIdentifier">Internally used "tag"</param>
      /// <param name="writer">Low level writer to use</param>
      /// <param name="context">The actual export context</param>
      public override void WriteFileStreams(ActivityWorkingTime entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
      {
      }

      /// <summary>
      /// Writes the XMI value elements of the entity to the export file
      /// </summary>
      /// <param name="entity">The entity to write</param>
      /// <param name="entityIdentifier">Internally used "tag"</param>
      /// <param name="writer">Low level writer to use</param>
      /// <param name="context">The actual export context</param>
      public override void WriteXmiObjectElements(ActivityWorkingTime entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
      {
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
      public override void MarkDependencies(ActivityWorkingTime entity, EntityIdentifier entityIdentifier, ExportContext context)
      {
         // An activity working time is nested under its activity when it has one. Without an
         // activity, it is exported as a standalone element.
         EntityIdentifier parentActivityIdentifier = GetParentActivityIdentifier(entity, context);
         if (parentActivityIdentifier != null)
         {
            // HasParent tells the export that this entity is written inside its parent and not at
            // top level.
            entityIdentifier.HasParent = true;
            // The parent has to be marked so that its element exists to contain this child.
            context.GetExporterInstance(parentActivityIdentifier.Type).MarkForExport(parentActivityIdentifier, context);
            // Add the entity to the list of it's parent's children to get the export order right
            this.AddMarkedChildEntity(parentActivityIdentifier, "ActivityWorkingTimes", entityIdentifier, context);
         }
         
         // The project user is referenced, not owned. It is marked as a separate export root,
         // unlike the parent activity.
         EntityIdentifier associatedProjectUserIdentifier = this.GetAssociatedProjectUserIdentifier(entity, context);
         if (associatedProjectUserIdentifier != null)
         {
            context.GetExporterInstance(associatedProjectUserIdentifier.Type).MarkForExport(associatedProjectUserIdentifier, context);
         }
         }
      
      /// <summary>
      /// Marks the entities children for being exported.
      /// </summary>
      /// <param name="entity">The entity to be exported</param>
      /// <param name="entityIdentifier">The entityIdentifier of the current entity</param>
      /// <param name="context">The actual export context</param>
      public override void MarkChildren(ActivityWorkingTime entity, EntityIdentifier entityIdentifier, ExportContext context)
      {
      }
      
      /// <summary>
      /// Gets the UUID of the entity
      /// </summary>
      /// <param name="entity">The entity</param>
      /// <param name="context">The actual export context</param>
      /// <returns>The UUID as a string</returns>
      public override string GetUuid(ActivityWorkingTime entity, ExportContext context)
      {
         // This type has its own identifier fields, so XmlConvert formats them directly instead of
         // delegating.
         return XmlConvert.ToString(entity.Uuid);
      }

      /// <summary>
      /// Gets the OUID of the entity
      /// </summary>
      /// <param name="entity">The entity</param>
      /// <param name="context">The actual export context</param>
      /// <returns>The OUID as a string</returns>
      public override string GetOuid(ActivityWorkingTime entity, ExportContext context)
      {
         // Formatted with XmlConvert, like the UUID and CUID, so all three use the same
         // representation.
         return XmlConvert.ToString(entity.Ouid);
      }

      /// <summary>
      /// Gets the identifier of the parent entity, <c>null</c> if there is no parent
      /// </summary>
      /// <param name="entity">The entity</param>
      /// <param name="context">The actual export context</param>
      /// <returns>An instance of <see cref="EntityIdentifier"/> representing the parent or <c>null</c> if there is no parent</returns>
      private static EntityIdentifier GetParentActivityIdentifier(ActivityWorkingTime entity, ExportContext context)
      {
         // The Activity property is treated as the owning parent here. Null yields no parent
         // identifier.
         Activity parent = entity.Activity;
         if (parent != null)
         {
            // The runtime type selects the exporter, so subclasses of Activity use their own
            // exporter.
            return new EntityIdentifier(parent.GetType(), EntityManager.GetIdentifier(parent, context));
         }
         return null;
      }

      /// <summary>
      /// Gets the CUID of the entity
      /// </summary>
      /// <param name="entity">The entity</param>
      /// <param name="context">The actual export context</param>
      /// <returns>The CUID as a string</returns>
      public override string GetCuid(ActivityWorkingTime entity, ExportContext context)
      {
         // The CUID is taken from the entity itself, like the UUID and OUID.
         return XmlConvert.ToString(entity.Cuid);
      }

      /// <summary>
      /// Gets last revision id of the given entity.
      /// </summary>
      /// <param name="entity">the entity</param>
      /// <param name="context">The actual export context</param>
      /// <returns>The revision Id or -1 if there is no revision available</returns>
      public override Int64 GetLastRevisionId(ActivityWorkingTime entity, ExportContext context)
      {
         // The latest revision is read through the export's NHibernate session.
         ActivityWorkingTimeRevision revision = entity.GetLastRevision(context.NHibernateSession);
         if(revision != null)
            return revision.ActivityWorkingTimeRevisionPointId;
         // -1 means no revision exists. Any other value is the revision point id.
         return -1;
      }

      /// <summary>
      /// Gets the identifier of the associated entities.
      /// <para/>
      /// We need those identifiers to set the reference id to the associated entity (Only overridden by Revisions)
      /// </summary>
      /// <param name="entity">Container for the entity</param>
      /// <param name="context">The actual export context</param>
      /// <returns><c>null</c> if there is no associated entity, otherwise the identifier of the associated entity</returns>
      private EntityIdentifier GetAssociatedProjectUserIdentifier(ActivityWorkingTime entity, ExportContext context)
      {
         // The project user is a plain association. A null user produces no identifier.
         ProjectUser projectUser = entity.ProjectUser;
         if (projectUser != null)
         {
            // The identifier pairs the runtime type with the id EntityManager resolves for this
            // export context.
            return new EntityIdentifier(projectUser.GetType(), 
                                        EntityManager.GetIdentifier(projectUser, context));
         }
         return null;
      }
      #endregion
   }
   #endregion
}
