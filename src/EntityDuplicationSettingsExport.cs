#pragma warning disable15003
using System;
using System.Linq;
using System.Xml;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using NHibernate;
using NHibernate.Linq;
using log4net;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;


namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
    /// <summary>
    /// Class that exports instances of the class <see cref="Ixtevo.Objectif.Components.EntityComponent.Entities.EntityDuplicationSettings"/>
    /// </summary>
    public class EntityDuplicationSettingsExport : Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.EntityExportBase<Ixtevo.Objectif.Components.EntityComponent.Entities.EntityDuplicationSettings, Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport.ExportContext>
    {
        /// <summary>
        /// This method writes the xmi value attributes of an <see cref="Ixtevo.Objectif.Components.EntityComponent.Entities.EntityDuplicationSettings"/> instance to the xml stream.
        /// </summary>
        /// <param name="entity">an instance that is to be written</param>
        /// <param name="writer">a valid xml stream</param>
        /// <param name="context">the export context</param>
        /// <returns></returns>
        public override void WriteXmiValueAttributes(Ixtevo.Objectif.Components.EntityComponent.Entities.EntityDuplicationSettings entity, XmlWriter writer, Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport.ExportContext context)
        {
            // Both values are written as they stand; XmlWriter.WriteAttributeString writes a null
            // value as an empty attribute, so a null and an empty string look the same after
            // export.
            writer.WriteAttributeString("EntityTypeName", entity.EntityTypeName);
            writer.WriteAttributeString("Configuration", entity.Configuration);
        }

        /// <summary>
        /// This method writes the xmi reference attributes of an <see cref="Ixtevo.Objectif.Components.EntityComponent.Entities.EntityDuplicationSettings"/> instance to the xml stream.
        /// </summary>
        /// <param name="entity">an instance that is to be written</param>
        /// <param name="writer">a valid xml stream</param>
        /// <param name="context">the export context</param>
        /// <returns></returns>
        public override void WriteXmiReferenceAttributes(Ixtevo.Objectif.Components.EntityComponent.Entities.EntityDuplicationSettings entity, XmlWriter writer, Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport.ExportContext context)
        {
            // A reference is written only when the export settings allow it and it is set, so a
            // reference filtered out by ExportReferenceEntity is missing from the output rather
            // than empty.
            if (ExportReferenceEntity(entity, "ContextStereoType", context) && entity.ContextStereoType != null)
            {
                // The referenced entity gets its xmi id from its own exporter, so the id matches
                // the one on that entity's element, which MarkDependencies has scheduled for
                // export.
                writer.WriteAttributeString("ContextStereoType", context.IStereoTypeExportInstance.GetXmiId(entity.ContextStereoType, context));
            }
            if (ExportReferenceEntity(entity, "ProjectUser", context) && entity.ProjectUser != null)
            {
                writer.WriteAttributeString("ProjectUser", context.ProjectUserExportInstance.GetXmiId(entity.ProjectUser, context));
            }
        }

        /// <summary>
        /// This method exports named file stream references XmlElements from an instance.
        /// </summary>
        /// <param name="entity">the instance that is to be exported</param>
        /// <param name="entityIdentifier"></param>
        /// <param name="writer">a valid xml stream</param>
        /// <param name="context">the export context</param>
        public override void WriteFileStreamReferences(Ixtevo.Objectif.Components.EntityComponent.Entities.EntityDuplicationSettings entity, Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
        {
        }

        /// <summary>
        /// This method exports named file stream XmlElements from an instance.
        /// </summary>
        /// <param name="entity">the instance that is to be exported</param>
        /// <param name="entityIdentifier"></param>
        /// <param name="writer">a valid xml stream</param>
        /// <param name="context">the export context</param>
        public override void WriteFileStreams(Ixtevo.Objectif.Components.EntityComponent.Entities.EntityDuplicationSettings entity, Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
        {
        }

        /// <summary>
        /// This method will create and write xmi child elements to the xml stream from the value attributes
        /// of an entity instance.
        /// </summary>
        /// <param name="entity"></param>
        /// <param name="entityIdentifier">The identifier for the instance for which child elements should be written.</param>
        /// <param name="writer">The xml stream to write to.</param>
        /// <param name="context">the context.</param>
        public override void WriteXmiObjectElements(Ixtevo.Objectif.Components.EntityComponent.Entities.EntityDuplicationSettings entity, Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.EntityIdentifier entityIdentifier, XmlWriter writer, Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport.ExportContext context)
        {
        }

        /// <summary>
        /// Populates given entityIdentifier with dependency information from values in given entity.
        /// Typically, this method must be implemented for each exporter.
        /// </summary>
        /// <param name="entityIdentifier">The entityIdentifier to add dependency information to</param>
        /// <param name="entity">Entity that holds dependency information</param>
        /// <param name="context">The export context</param>
        public override void MarkDependencies(Ixtevo.Objectif.Components.EntityComponent.Entities.EntityDuplicationSettings entity, Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.EntityIdentifier entityIdentifier, ExportContext context)
        {
            // This assumes the entity always belongs to a Project: GetParentProjectIdentifier
            // returns null without one, and the next exporter lookup would then fail on a null
            // identifier.
            Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.EntityIdentifier parentCompositeEntityIdentifier = GetParentProjectIdentifier(entity, context);
            // The entity is written nested under its project, not at top level, so the project
            // must be marked for export and this entity registered as one of its children.
            entityIdentifier.HasParent = true;
            context.GetExporterInstance(parentCompositeEntityIdentifier.Type).MarkForExport(parentCompositeEntityIdentifier, context);
            // "EntityDuplicationSettings" is the child collection name on the parent project that
            // this entity is written under.
            this.AddMarkedChildEntity(parentCompositeEntityIdentifier, "EntityDuplicationSettings", entityIdentifier, context);
            
            // The stereotype and project user are marked for export so that the ids written by
            // WriteXmiReferenceAttributes point to elements that are in the same export; a null
            // identifier means the reference is filtered or unset.
            Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.EntityIdentifier associatedContextStereoTypeIdentifier = GetAssociatedContextStereoTypeIdentifier(entity, context);
            if (associatedContextStereoTypeIdentifier != null)
            {
                context.GetExporterInstance(associatedContextStereoTypeIdentifier.Type).MarkForExport(associatedContextStereoTypeIdentifier, context);
            }
            
            Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.EntityIdentifier associatedProjectUserIdentifier = GetAssociatedProjectUserIdentifier(entity, context);
            if (associatedProjectUserIdentifier != null)
            {
                context.GetExporterInstance(associatedProjectUserIdentifier.Type).MarkForExport(associatedProjectUserIdentifier, context);
            }
        }

        /// <summary>
        /// Populates given entityIdentifier with dependency information from values in children of given entity.
        /// </summary>
        /// <param name="entityIdentifier">The entityIdentifier to add dependency information to</param>
        /// <param name="entity">Entity that holds dependency information</param>
        /// <param name="context">The export context</param>
        public override void MarkChildren(Ixtevo.Objectif.Components.EntityComponent.Entities.EntityDuplicationSettings entity, Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.EntityIdentifier entityIdentifier, ExportContext context)
        {
        }

        /// <summary>
        /// This method retrieves the UUID from an entity instance.
        /// </summary>
        /// <param name="entity">an entity instance</param>
        /// <param name="context">the export context</param>
        /// <returns>a UUID in string representation</returns>
        public override string GetUuid(Ixtevo.Objectif.Components.EntityComponent.Entities.EntityDuplicationSettings entity, ExportContext context)
        {
            return XmlConvert.ToString(entity.Uuid);
        }
        private static Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.EntityIdentifier GetParentProjectIdentifier(Ixtevo.Objectif.Components.EntityComponent.Entities.EntityDuplicationSettings entity, Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport.ExportContext context) 
        {
            Ixtevo.Objectif.Components.EntityComponent.Entities.Project parentProject = entity.Project;
            if (parentProject != null)
            {
                // The runtime type is used, not the declared Project type, so a subclass is handed
                // to its own exporter.
                return new Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.EntityIdentifier(parentProject.GetType(), Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.EntityManager.GetIdentifier(parentProject, context));
            }
            return null;
        }

        /// <summary>
        /// This method retrieves the OUID from an entity instance.
        /// </summary>
        /// <param name="entity">an entity instance</param>
        /// <param name="context">the export context</param>
        /// <returns>a OUID in string representation</returns>
        public override string GetOuid(Ixtevo.Objectif.Components.EntityComponent.Entities.EntityDuplicationSettings entity, ExportContext context)
        {
            return XmlConvert.ToString(entity.Ouid);
        }


        private Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.EntityIdentifier GetAssociatedContextStereoTypeIdentifier(Ixtevo.Objectif.Components.EntityComponent.Entities.EntityDuplicationSettings entity, Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport.ExportContext context)
        {
            if (!ExportReferenceEntity(entity, "ContextStereoType", context))
            {
                return null;
            }
            Ixtevo.Objectif.Components.EntityComponent.Entities.IStereoType associatedContextStereoType = entity.ContextStereoType;
            if (associatedContextStereoType == null)
            {
                return null;
            }
            // The runtime type of the IStereoType decides which exporter marks it, since the
            // property is declared only as an interface.
            return new Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.EntityIdentifier(associatedContextStereoType.GetType(), Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.EntityManager.GetIdentifier(associatedContextStereoType, context));
        }
        
        /// <summary>
        /// This method retrieves the CUID from an entity instance.
        /// </summary>
        /// <param name="entity">an entity instance</param>
        /// <param name="context">the export context</param>
        /// <returns>a CUID in string representation</returns>
        public override string GetCuid(Ixtevo.Objectif.Components.EntityComponent.Entities.EntityDuplicationSettings entity, ExportContext context)
        {
            return XmlConvert.ToString(entity.Cuid);
        }

        /// <summary>
        /// Returns null both when the export settings exclude the reference and when it is unset,
        /// matching the conditions in WriteXmiReferenceAttributes so that only written references
        /// are marked.
        /// </summary>
        private Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.EntityIdentifier GetAssociatedProjectUserIdentifier(Ixtevo.Objectif.Components.EntityComponent.Entities.EntityDuplicationSettings entity, Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport.ExportContext context)
        {
            if (!ExportReferenceEntity(entity, "ProjectUser", context))
            {
                return null;
            }
            Ixtevo.Objectif.Components.EntityComponent.Entities.ProjectUser associatedProjectUser = entity.ProjectUser;
            if (associatedProjectUser == null)
            {
                return null;
            }
            return new Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.EntityIdentifier(associatedProjectUser.GetType(), Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.EntityManager.GetIdentifier(associatedProjectUser, context));
        }

        /// <summary>
        /// This method returns the last revision id that holds the latest state of this entity.
        /// </summary>
        /// <param name="entity"></param>
        /// <param name="context"></param>
        /// <returns></returns>
        public override long GetLastRevisionId(EntityDuplicationSettings entity, ExportContext context)
        {
            var lastEntityDuplicationSettingsRevision = entity.GetLastRevision(context.NHibernateSession);
            // -1 means there is no revision for this entity; revision point ids are otherwise
            // taken as they come from the last revision.
            return lastEntityDuplicationSettingsRevision != null ? lastEntityDuplicationSettingsRevision.EntityDuplicationSettingsRevisionPointId : -1;
        }
    }
}
#pragma warning restore15003
