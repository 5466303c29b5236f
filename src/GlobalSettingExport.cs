namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
   using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
   using Ixtevo.Objectif.Components.EntityComponent.Entities;
   using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
   using System;
   using System.Xml;
   
   #region Class GlobalSettingExport
   /// <summary>
   /// Export Class for entities of type <see cref="GlobalSetting"/>.
   /// You should only call the public methods on the export context object (<see cref="ExportContext"/>) expect in
   /// the <see cref="XmiGenerator{EntityType,ExportContext}.StartExport"/> or
   ///  <see cref="XmiGenerator{EntityType,ExportContext}.StartExportList"/> methods!
   /// All other methods of this class which are not overridden or defindes as class members of this as abstract are for 
   /// internal usage only and you should not call them via reflection. For this export you will find special 
   /// hints on methods that you should at most call in this class.
   /// </summary>
   public class GlobalSettingExport : EntityExportBase<GlobalSetting, ExportContext>
   {
      #region XMI serialization
      /// <summary>
      /// Writes the XMI value attributes of the entity to the export file
      /// </summary>
      /// <param name="entity">The entity to write</param>
      /// <param name="writer">Low level writer to use</param>
      /// <param name="context">The actual export context</param>
      public override void WriteXmiValueAttributes(GlobalSetting entity, XmlWriter writer, ExportContext context)
      {
         // Name and Value are each written only when the context exports that property and the
         // value is not null.
         if (this.ExportProperty("Name", context))
         {
            if (entity.Name != null)
            {
               writer.WriteAttributeString("Name", entity.Name);
            }
         }
         // A null Value leaves the attribute out entirely.
         if (this.ExportProperty("Value", context))
         {
            if (entity.Value != null)
            {
               writer.WriteAttributeString("Value", entity.Value);
            }
         }
      }
      
      /// <summary>
      /// Writes the XMI reference attributes of the entity to the export file
      /// </summary>
      /// <param name="entity">The entity to write</param>
      /// <param name="writer">Low level writer to use</param>
      /// <param name="context">The actual export context</param>
      public override void WriteXmiReferenceAttributes(GlobalSetting entity, XmlWriter writer, ExportContext context)
      {

         // The group reference is written only when the context exports that reference and a group
         // is set. The same check in GetAssociatedGlobalSettingGroupIdentifier keeps writing and
         // marking in step.
         if (this.ExportReferenceEntity(entity, "GlobalSettingGroup", context)
            && (entity.GlobalSettingGroup != null))
             writer.WriteAttributeString("GlobalSettingGroup", context.GlobalSettingGroupExportInstance.GetXmiId(entity.GlobalSettingGroup, context));
      }

      /// <summary>
      /// Writes the FileStreamReference of all attached LargeObjects
      /// </summary>
      /// <param name="entity">The entity to write</param>
      /// <param name="entityIdentifier">Internally used "tag"</param>
      /// <param name="writer">Low level writer to use</param>
      /// <param name="context">The actual export context</param>
      public override void WriteFileStreamReferences(GlobalSetting entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
      {
      }

      /// <summary>
      /// Writes the XMI Streaming blobs of the entity to the export file
      /// </summary>
      /// <param name="entity">The entity to write</param>
      /// <param name="entityIdentifier">Internally used "tag"</param>
      /// <param name="writer">Low level writer to use</param>
      /// <param name="context">The actual export context</param>
      public override void WriteFileStreams(GlobalSetting entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
      {
      }

      /// <summary>
      /// Writes the XMI value elements of the entity to the export file
      /// </summary>
      /// <param name="entity">The entity to write</param>
      /// <param name="entityIdentifier">Internally used "tag"</param>
      /// <param name="writer">Low level writer to use</param>
      /// <param name="context">The actual export context</param>
      public override void WriteXmiObjectElements(GlobalSetting entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
      {

      }

      #endregion

      #region XMI serialization helpers

      /// <summary>
      /// Marks the entities dependencies for being exported that must be exported after the current entity.
      /// 
      /// This is required if an entity references another (The actual class contains a reference (clsXY) to an ExportEntityRoot
      /// , which could not be contained to the current stream).
      /// The child entities (entites of the current entity) should be exported always. This method should only mark such entities
      /// for export which are considered to be roots - They must not be exported but are marked if possible.
      /// </summary>
      /// <param name="entity">The entity to be exported</param>
      /// <param name="entityIdentifier">Internally used "tag"</param>
      /// <param name="context">The actual export context</param>
      public override void  MarkDependencies(GlobalSetting entity, EntityIdentifier entityIdentifier, ExportContext context)
      {
         // The group is marked only when it is both exportable and present. Otherwise the helper
         // returns null and nothing is marked.
         EntityIdentifier associatedGlobalSettingGroupIdentifier = this.GetAssociatedGlobalSettingGroupIdentifier(entity, context);
         if (associatedGlobalSettingGroupIdentifier != null)
            context.GetExporterInstance(associatedGlobalSettingGroupIdentifier.Type).MarkForExport(associatedGlobalSettingGroupIdentifier, context);
      }
      
      /// <summary>
      /// Marks the entities children for being exported.
      /// </summary>
      /// <param name="entity">The entity to be exported</param>
      /// <param name="entityIdentifier">The entityIdentifier of the current entity</param>
      /// <param name="context">The actual export context</param>
      public override void MarkChildren(GlobalSetting entity, EntityIdentifier entityIdentifier, ExportContext context)
      {
      }
      
      /// <summary>
      /// Gets the UUID of the given entity
      /// </summary>
      /// <param name="entity">the entity</param>
      /// <param name="context">The actual export context</param>
      /// <returns>The uuid as string</returns>
      public override string GetUuid(GlobalSetting entity, ExportContext context)
      {
         // Identifiers are formatted directly with XmlConvert.
         return XmlConvert.ToString(entity.Uuid);
      }
      
      /// <summary>
      /// Gets the identifier of the associated entities.
      /// 
      /// We need those identifiers to set the reference id to the associated entity (Only overridden by Revisions)
      /// </summary>
      /// <param name="entity">Container for the entity</param>
      /// <param name="context">The actual export context</param>
      /// <returns><c>null</c> if there is no associated entity, otherwise the identifier of the associated entity</returns>
      private EntityIdentifier GetAssociatedGlobalSettingGroupIdentifier(GlobalSetting entity, ExportContext context)
      {
         // The reference filter is checked first, so a group excluded from export is never marked
         // even when set.
         if (!this.ExportReferenceEntity(entity, "GlobalSettingGroup", context))
            return null;
         // A setting without a group returns null.
         GlobalSettingGroup associatedGlobalSettingGroup = entity.GlobalSettingGroup;
         if (associatedGlobalSettingGroup != null)
         {
            // The group's runtime type chooses its exporter.
            return new EntityIdentifier(associatedGlobalSettingGroup.GetType(),
               EntityManager.GetIdentifier(associatedGlobalSettingGroup, context));
         }
         return null;
      }

      /// <summary>
      /// Gets the OUID of the given entity
      /// </summary>
      /// <param name="entity">the entity</param>
      /// <param name="context">The actual export context</param>
      /// <returns>The OUID as string</returns>
      public override string GetOuid(GlobalSetting entity, ExportContext context)
      {
         // The OUID is formatted like the UUID.
         return XmlConvert.ToString(entity.Ouid);
      }

      /// <summary>
      /// Gets the CUID of the given entity
      /// </summary>
      /// <param name="entity">the entity</param>
      /// <param name="context">The actual export context</param>
      /// <returns>The CUID as string</returns>
      public override string GetCuid(GlobalSetting entity, ExportContext context)
      {
         // The CUID is formatted like the UUID.
         return XmlConvert.ToString(entity.Cuid);
      }

      /// <summary>
      /// Gets last revision id of the given entity.
      /// </summary>
      /// <param name="entity">the entity</param>
      /// <param name="context">The actual export context</param>
      /// <returns>The revision Id or -1 if there is no revision available</returns>
      public override Int64 GetLastRevisionId(GlobalSetting entity, ExportContext context)
      {
         // The latest revision comes from the export's NHibernate session.
         GlobalSettingRevision revision = entity.GetLastRevision(context.NHibernateSession);
         if(revision != null)
            return revision.GlobalSettingRevisionPointId;
         // -1 means the setting has no revision.
         return -1;
      }
      #endregion
   }
   #endregion
}
