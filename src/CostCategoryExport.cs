namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
   using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
   using Ixtevo.Objectif.Components.EntityComponent.Entities;
   using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
   using System;
   using System.Xml;
   
   #region Class CostCategoryExport
   /// <summary>
   /// This class provides the export functionalities for instances of <see cref="CostCategory"/>.
   /// You should only call the public methods on the export context object (<see cref="ExportContext"/>) expect in
   /// the <see cref="XmiGenerator{EntityType,ExportContext}.StartExport"/> or
   ///  <see cref="XmiGenerator{EntityType,ExportContext}.StartExportList"/> methods!
   /// All other methods of this class which are not overridden or defindes as class members of this as abstract are for 
   /// internal usage only and you should not call them directly. For this export you will find special 
   /// hints on methods that you should at most call in this class.
   /// </summary>
   public class CostCategoryExport 
        : EntityExportBase<CostCategory, ExportContext> // Base export class for xmi serialization
   {
      #region XMI serialization
      /// <summary>
      /// Writes the XMI value attributes of the entity to the export file
      /// </summary>
      /// <param name="entity">The entity to write</param>
      /// <param name="writer">Low level writer to use</param>
      /// <param name="context">The actual export context</param>
      public override void WriteXmiValueAttributes(CostCategory entity, XmlWriter writer, ExportContext context)
      {
         // Name is written only if the context allows the property and it is not null. An absent
         // attribute and an empty one therefore stay distinct.
         if (this.ExportProperty("Name", context))
         {
            if (entity.Name != null)
            {
               writer.WriteAttributeString("Name", entity.Name);
            }
         }


         // Description follows the same rule: the attribute is omitted when it is filtered out or
         // null.
         if (this.ExportProperty("Description", context))
         {
            if (entity.Description != null)
            {
               writer.WriteAttributeString("Description", entity.Description);
            }
         }

      }
      
      /// <summary>
      /// Writes the XMI reference attributes of the entity to the export file.
      /// <para/>
      /// Call the mark methods of <see cref="ExportContext"/> to mark child entities and dependant objects.
      /// </summary>
      /// <param name="entity">The entity to write</param>
      /// <param name="writer">Low level writer to use</param>
      /// <param name="context">The actual export context</param>
      public override void WriteXmiReferenceAttributes(CostCategory entity, XmlWriter writer, ExportContext context)
      {
      }

      /// <summary>
      /// Writes the FileStreamReference of all attached LargeObjects
      /// </summary>
      /// <param name="entity">The entity to write</param>
      /// <param name="entityIdentifier">Internally used "tag"</param>
      /// <param name="writer">Low level writer to use</param>
      /// <param name="context">The actual export context</param>
      public override void WriteFileStreamReferences(CostCategory entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
      {
      }

      /// <summary>
      /// Writes the XMI Streaming blobs of the entity to the export file
      /// </summary>
      /// <param name="entity">The entity to write</param>
      /// <param name="entityIdentifier">Internally used "tag"</param>
      /// <param name="writer">Low level writer to use</param>
      /// <param name="context">The actual export context</param>
      public override void WriteFileStreams(CostCategory entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
      {
      }

      /// <summary>
      /// Writes the XMI value elements of the entity to the export file
      /// </summary>
      /// <param name="entity">The entity to write</param>
      /// <param name="entityIdentifier">Internally used "tag"</param>
      /// <param name="writer">Low level writer to use</param>
      /// <param name="context">The actual export context</param>
      public override void WriteXmiObjectElements(CostCategory entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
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
      public override void MarkDependencies(CostCategory entity, EntityIdentifier entityIdentifier, ExportContext context)
      {
         // A cost category with a project is nested under it, so it is registered as a child of
         // that project.
         EntityIdentifier parentProjectIdentifier = GetParentProjectIdentifier(entity, context);
         if (parentProjectIdentifier != null)
         {
            // HasParent makes the export write this category inside the project element instead of at
            // top level.
            entityIdentifier.HasParent = true;
            // The project is marked so that the parent element exists to hold the category.
            context.GetExporterInstance(parentProjectIdentifier.Type).MarkForExport(parentProjectIdentifier, context);
            // Add the entity to the list of it's parent's children to get the export order right
            this.AddMarkedChildEntity(parentProjectIdentifier, "CostCategories", entityIdentifier, context);
         }
         
         }
      
      /// <summary>
      /// Marks the entities children for being exported.
      /// </summary>
      /// <param name="entity">The entity to be exported</param>
      /// <param name="entityIdentifier">The entityIdentifier of the current entity</param>
      /// <param name="context">The actual export context</param>
      public override void MarkChildren(CostCategory entity, EntityIdentifier entityIdentifier, ExportContext context)
      {
      }
      
      /// <summary>
      /// Gets the UUID of the entity
      /// </summary>
      /// <param name="entity">The entity</param>
      /// <param name="context">The actual export context</param>
      /// <returns>The UUID as a string</returns>
      public override string GetUuid(CostCategory entity, ExportContext context)
      {
         // The UUID is formatted directly from the entity with XmlConvert.
         return XmlConvert.ToString(entity.Uuid);
      }

      /// <summary>
      /// Gets the identifier of the parent entity, <c>null</c> if there is no parent
      /// </summary>
      /// <param name="entity">The entity</param>
      /// <param name="context">The actual export context</param>
      /// <returns>An instance of <see cref="EntityIdentifier"/> representing the parent or <c>null</c> if there is no parent</returns>
      private static EntityIdentifier GetParentProjectIdentifier(CostCategory entity, ExportContext context)
      {
         // The Project property is the parent. Null returns no identifier.
         Project parent = entity.Project;
         if (parent != null)
         {
            // The runtime type of the project picks its exporter.
            return new EntityIdentifier(parent.GetType(), EntityManager.GetIdentifier(parent, context));
         }
         return null;
      }

      /// <summary>
      /// Gets the OUID of the entity
      /// </summary>
      /// <param name="entity">The entity</param>
      /// <param name="context">The actual export context</param>
      /// <returns>The OUID as a string</returns>
      public override string GetOuid(CostCategory entity, ExportContext context)
      {
         // The OUID is formatted with XmlConvert, like the UUID and CUID.
         return XmlConvert.ToString(entity.Ouid);
      }

      /// <summary>
      /// Gets the CUID of the entity
      /// </summary>
      /// <param name="entity">The entity</param>
      /// <param name="context">The actual export context</param>
      /// <returns>The CUID as a string</returns>
      public override string GetCuid(CostCategory entity, ExportContext context)
      {
         // The CUID is taken from the entity itself.
         return XmlConvert.ToString(entity.Cuid);
      }

      /// <summary>
      /// Gets last revision id of the given entity.
      /// </summary>
      /// <param name="entity">the entity</param>
      /// <param name="context">The actual export context</param>
      /// <returns>The revision Id or -1 if there is no revision available</returns>
      public override Int64 GetLastRevisionId(CostCategory entity, ExportContext context)
      {
         // The latest revision is read via the context's NHibernate session.
         CostCategoryRevision revision = entity.GetLastRevision(context.NHibernateSession);
         if(revision != null)
            return revision.CostCategoryRevisionPointId;
         // -1 is returned when the category has never been revised.
         return -1;
      }
      #endregion
   }
   #endregion
}
