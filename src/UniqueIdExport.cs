using System;
using System.Xml;
using System.Xml.Schema;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;

using Ixtevo.Objectif.Components.EntityComponent.Entities;
using UniqueId = Ixtevo.Objectif.Components.EntityComponent.Entities.UniqueId;


namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
    /// <summary>
    /// Exports UniqueId records: the identity value as a value attribute, the stereotype as a
    /// reference, and the organization or project parents as nesting. It writes no child elements
    /// and no file streams.
    /// </summary>
    public class UniqueIdExport : EntityExportBase<UniqueId, ExportContext>
    {
        /// <summary>
        /// 	<para>This method must write the XMI value attributes of the entity into the XMI file.</para>
        /// 	<para>To ensure faultless import the data is required to conform to the scheme information available at <see cref="XmiExportInformation.EntitiesSchema" />.</para>
        /// </summary>
        ///<param name="entity">The entity instance</param>
        ///<param name="writer">The XmlWriter instance for writing the data to the XMI file</param>
        ///<param name="context">The context instance offering target specific information for the operation</param>
        ///<seealso cref="Ixtevo.Objectif.Components.EntityComponent.Entities.UniqueId" />
        public override void WriteXmiValueAttributes(UniqueId entity, XmlWriter writer, ExportContext context)
        {
            // XmlConvert gives a culture-independent XML form, so the value reads back the same on
            // any machine locale.
            writer.WriteAttributeString("IdentityValue", XmlConvert.ToString(entity.IdentityValue));
        }

        /// <summary>
        /// 	<para>This method must write the XMI reference attributes of the entity into the XMI file.</para>
        /// 	<para>To ensure faultless import the data is required to conform to the scheme information available at <see cref="XmiExportInformation.EntitiesSchema" />.</para>
        /// </summary>
        ///<param name="entity">The entity instance</param>
        ///<param name="writer">The XmlWriter instance for writing the data to the XMI file</param>
        ///<param name="context">The context instance offering target specific information for the operation</param>
        ///<seealso cref="Ixtevo.Objectif.Components.EntityComponent.Entities.UniqueId" />
        public override void WriteXmiReferenceAttributes(UniqueId entity, XmlWriter writer, ExportContext context)
        {
            // The value is the stereotype's XMI id as produced by the stereotype exporter in the
            // same context. The import side resolves it back to the entity through that id.
            writer.WriteAttributeString("StereoType", context.IStereoTypeExportInstance.GetXmiId(entity.StereoType, context));
        }

        /// <summary>
        /// 	<para>This method must write file stream references into the XmlWriter instance.</para>
        /// 	<para>"writer.WriteElementString("logo", "IxtevoLogo.png");"</para>
        /// 	<para>To ensure faultless import the data is required to conform to the scheme information available at <see cref="XmiExportInformation.EntitiesSchema" />.</para>
        /// </summary>
        ///<param name="entity">The entity instance</param>
        ///<param name="entityIdentifier">The related entity instance identifier</param>
        ///<param name="writer">The XmlWriter instance for writing the data to the XMI file</param>
        ///<param name="context">The context instance offering target specific information for the operation</param>
        ///<seealso cref="Ixtevo.Objectif.Components.EntityComponent.Entities.UniqueId" />
        public override void WriteFileStreamReferences(UniqueId entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context) { }


        /// <summary>
        /// 	<para>This method must write file streams into the XmlWriter instance.</para>
        /// 	<para>"writer.WriteStartElement("FileStreams");
        /// writer.WriteStartElement("logo");
        /// // Write base64 string containing logo image data
        /// writer.WriteString(Convert.ToBase64String(entity.Logo));
        /// writer.WriteEndElement(); // logo
        /// writer.WriteEndElement(); // FileStreams"</para>
        /// </summary>
        ///<param name="entity">The entity instance</param>
        ///<param name="entityIdentifier">The related entity instance identifier</param>
        ///<param name="writer">The XmlWriter instance for writing the data to the XMI file</param>
        ///<param name="context">The context instance offering target specific information for the operation</param>
        ///<seealso cref="Ixtevo.Objectif.Components.EntityComponent.Entities.UniqueId" />
        public override void WriteFileStreams(UniqueId entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context) { }


        public override void WriteXmiObjectElements(UniqueId entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
		{
        }

        /// <summary>
        /// 	<para>This method must mark related defining entity instances for export.</para>
        /// 	<para>This method is called when the entity instance has already been marked for export.</para>
        /// </summary>
        ///<param name="entity">The entity instance</param>
        ///<param name="entityIdentifier">The related entity instance identifier</param>
        ///<param name="context">The context instance offering target specific information for the operation</param>
        ///<seealso cref="Ixtevo.Objectif.Components.EntityComponent.Entities.UniqueId" />
        public override void MarkDependencies(UniqueId entity, EntityIdentifier entityIdentifier, ExportContext context)
        {
            // A unique id may hang under an organization, a project or both. Each parent that is
            // set is marked for export and gets this record registered under its "UniqueIds"
            // collection, so the record is written nested inside that parent.
            var parentId = GetParentParentAsOrganizationIdentifier(entity, context);
            if (parentId != null)
            {
                // HasParent is set before the parent is marked, so the identifier already counts
                // as owned when the parent's export runs.
                entityIdentifier.HasParent = true;
                context.GetExporterInstance(parentId.Type).MarkForExport(parentId, context);
                // "UniqueIds" must match the child collection name the parent's importer expects,
                // or the nested record is not found on import.
                AddMarkedChildEntity(parentId, "UniqueIds", entityIdentifier, context);
            }
            // This check is separate from the organization check, not an else branch. When both
            // parents are set, the record is registered under both.
            var parentProjectId = GetParentParentAsProjectIdentifier(entity, context);
            if (parentProjectId != null)
            {
                entityIdentifier.HasParent = true;
                context.GetExporterInstance(parentProjectId.Type).MarkForExport(parentProjectId, context);
                AddMarkedChildEntity(parentProjectId, "UniqueIds", entityIdentifier, context);
            }

            // The stereotype is marked only as a dependency and not as a parent, so it is exported
            // on its own and referred to by XMI id from the "StereoType" attribute.
            var associatedStereoTypeId = GetAssociatedStereoTypeIdentifier(entity, context);
            if (associatedStereoTypeId != null)
                context.GetExporterInstance(associatedStereoTypeId.Type).MarkForExport(associatedStereoTypeId, context);
        }


        /// <summary>
        /// 	<para>This method must mark related child entity instances for export.</para>
        /// 	<para>This method is called when the entity instance has already been marked for export.</para>
        /// </summary>
        ///<param name="entity">The entity instance</param>
        ///<param name="entityIdentifier">The related entity instance identifier</param>
        ///<param name="context">The context instance offering target specific information for the operation</param>
        ///<seealso cref="Ixtevo.Objectif.Components.EntityComponent.Entities.UniqueId" />
        public override void MarkChildren(UniqueId entity, EntityIdentifier entityIdentifier, ExportContext context) { }


        #region Export Methods

        /// <summary>
        /// 	<para>This method must return the UUID for the given entity in string XMI representation</para>
        /// </summary>
        public override string GetUuid(UniqueId entity, ExportContext context)
        {
            // The Uuid, Ouid and Cuid strings use XmlConvert so they match the form that importers
            // parse with XmlConvert.ToGuid.
            return XmlConvert.ToString(entity.Uuid);
        }
            
        /// <summary>
        /// 	<para>This method must return the OUID for the given entity in string XMI representation</para>
        /// </summary>
        public override string GetOuid(UniqueId entity, ExportContext context)
        {
            return XmlConvert.ToString(entity.Ouid);
        }
        /// <summary>
        /// Returns null when the entity has no stereotype. Otherwise it pairs the runtime type with
        /// the identifier from EntityManager.
        /// </summary>
        private static EntityIdentifier GetParentStereoTypeIdentifier(UniqueId entity, ExportContext context)
        {
            var stereoTypeParent = entity.StereoType;
            if (stereoTypeParent != null)
            {
                return new EntityIdentifier(stereoTypeParent.GetType(), EntityManager.GetIdentifier(stereoTypeParent, context));
            }
            return null;
        }

        public override string GetCuid(UniqueId entity, ExportContext context)
        {
            return XmlConvert.ToString(entity.Cuid);
        }

        #endregion

        #region Methods

        /// <summary>
        /// Returns null when no organization parent is set. MarkDependencies then skips that
        /// parent.
        /// </summary>
        private static EntityIdentifier GetParentParentAsOrganizationIdentifier(UniqueId entity, ExportContext context)
        {
            var parentInstance = entity.ParentAsOrganization;
            if (parentInstance != null)
            {
                return new EntityIdentifier(parentInstance.GetType(), EntityManager.GetIdentifier(parentInstance, context));
            }
            return null;
        }

        /// <summary>
        /// Returns null when the entity has no stereotype.
        /// </summary>
        private EntityIdentifier GetAssociatedStereoTypeIdentifier(UniqueId entity, ExportContext context)
        {
            var associatedStereoTypeInstance = entity.StereoType;
            if (associatedStereoTypeInstance == null)
            {
                return null;
            }
            return new EntityIdentifier(associatedStereoTypeInstance.GetType(), EntityManager.GetIdentifier(associatedStereoTypeInstance, context));
        }

        /// <summary>
        /// Returns null when no project parent is set. MarkDependencies then skips that parent.
        /// </summary>
        private static EntityIdentifier GetParentParentAsProjectIdentifier(UniqueId entity, ExportContext context)
        {
            var parentInstance = entity.ParentAsProject;
            if (parentInstance != null)
            {
                return new EntityIdentifier(parentInstance.GetType(), EntityManager.GetIdentifier(parentInstance, context));
            }
            return null;
        }
        #endregion
    }
}
