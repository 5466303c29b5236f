using System;
using System.Xml;
using NHibernate;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using log4net;

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
    /// <summary>
    /// Exporter for IClassProperty. Beyond the IElement part it writes the property's own values
    /// and references its Attribute and Type, marking both for export so the references resolve in
    /// the output.
    /// </summary>
    public class IClassPropertyExport : EntityExportBase<IClassProperty, ExportContext>
    {
        #region Override Methods
        /// <summary>
        /// Write Xmi value attributes. Base class Export() method is calling this method.
        /// </summary>
        /// <param name="entity">Entity to export.</param>
        /// <param name="writer">Xml Writer to produce xmi string.</param>
        /// <param name="context">Contextual information about exporter and source.</param>
        public override void WriteXmiValueAttributes(IClassProperty entity, XmlWriter writer, ExportContext context)
        {
            #region Object Elements (IClassProperty)

                {
                    context.IElementExportInstance.WriteXmiValueAttributes(entity, writer, context);
                }

                //TechnicalName
                 writer.WriteAttributeString("TechnicalName", entity.TechnicalName);

                // Note is optional: it is left out when the context excludes it or when it is
                // null, because a null value cannot be written as an attribute.
                if (ExportProperty("Note", context) && entity.Note != null)
                {
                    //Note
                    writer.WriteAttributeString("Note", entity.Note);
                }

                //HasGetterCode
                 writer.WriteAttributeString("HasGetterCode", XmlConvert.ToString(entity.HasGetterCode));

                //HasSetterCode
                 writer.WriteAttributeString("HasSetterCode", XmlConvert.ToString(entity.HasSetterCode));

                //StdAttribute
                 writer.WriteAttributeString("StdAttribute", XmlConvert.ToString(entity.StdAttribute));

                {
                    //GetterAccessType
                    writer.WriteAttributeString("GetterAccessType", context.XmlEnumConvert.ToString(entity.GetterAccessType));
                }

                {
                    //SetterAccessType
                    writer.WriteAttributeString("SetterAccessType", context.XmlEnumConvert.ToString(entity.SetterAccessType));
                }

                //IsAutoImplemented
                 writer.WriteAttributeString("IsAutoImplemented", XmlConvert.ToString(entity.IsAutoImplemented));

                //HasAutoAttribute
                 writer.WriteAttributeString("HasAutoAttribute", XmlConvert.ToString(entity.HasAutoAttribute));

                //MddId
                 writer.WriteAttributeString("MddId", XmlConvert.ToString(entity.MddId));

                {
                    //AccessType
                    writer.WriteAttributeString("AccessType", context.XmlEnumConvert.ToString(entity.AccessType));
                }

                //Specifiers
                 writer.WriteAttributeString("Specifiers", XmlConvert.ToString(entity.Specifiers));

            #endregion
        }
        
        /// <summary>
        /// Write Xmi reference attributes. Base class Export() method is calling this method.
        /// </summary>
        /// <param name="entity">Entity to export.</param>
        /// <param name="writer">Xml Writer to produce xmi string.</param>
        /// <param name="context">Contextual information about exporter and source.</param>
        public override void WriteXmiReferenceAttributes(IClassProperty entity, XmlWriter writer, ExportContext context)
        {
            #region Object Elements (IClassProperty)

                {
                    context.IElementExportInstance.WriteXmiReferenceAttributes(entity, writer, context);
                }

                // The reference is written only when the context exports the Attribute reference
                // and one is set. The same check in GetAssociatedAttributeIdentifier decides
                // whether the target is marked, so a written id always points to a marked entity.
                if (ExportReferenceEntity(entity, "Attribute", context) && 
                    entity.Attribute != null)
                {
                    // The value is the referenced entity's XMI id as produced by the IAttribute
                    // exporter, not its database id.
                    writer.WriteAttributeString("Attribute", context.IAttributeExportInstance.GetXmiId(entity.Attribute, context));
                }

                // The same rule as for Attribute applies, and it matches
                // GetAssociatedTypeIdentifier.
                if (ExportReferenceEntity(entity, "Type", context) && 
                    entity.Type != null)
                {
                    // The XMI id comes from the IType exporter, so it matches the id that exporter
                    // writes for the referenced type.
                    writer.WriteAttributeString("Type", context.ITypeExportInstance.GetXmiId(entity.Type, context));
                }



            #endregion
        }
        /// <summary>
        /// Write file stream reference attributes. Base class Export() method is calling this method.
        /// </summary>
        /// <param name="entity">Entity to export.</param>
        /// <param name="entityIdentifier">Entity identifier.</param>
        /// <param name="writer">Xml Writer to produce xmi string.</param>
        /// <param name="context">Contextual information about exporter and source.</param>
        public override void WriteFileStreamReferences(IClassProperty entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
        {
            #region Object Elements (IClassProperty)

                {
                    context.IElementExportInstance.WriteFileStreamReferences(entity, entityIdentifier, writer, context);
                }




            #endregion
        }
        
        /// <summary>
        /// Write file streams. Base class Export() method is calling this method.
        /// </summary>
        /// <param name="entity">Entity to export.</param>
        /// <param name="entityIdentifier">Entity identifier.</param>
        /// <param name="writer">Xml Writer to produce xmi string.</param>
        /// <param name="context">Contextual information about exporter and source.</param>
        public override void WriteFileStreams(IClassProperty entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
        {
            #region Object Elements (IClassProperty)

                {
                    context.IElementExportInstance.WriteFileStreams(entity, entityIdentifier, writer, context);
                }




            #endregion
        }
        
        /// <summary>
        /// Write Xmi object elements. Base class Export() method is calling this method.
        /// </summary>
        /// <param name="entity">Entity to export.</param>
        /// <param name="entityIdentifier">Entity identifier.</param>
        /// <param name="writer">Xml Writer to produce xmi string.</param>
        /// <param name="context">Contextual information about exporter and source.</param>
        public override void WriteXmiObjectElements(IClassProperty entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
        {
            #region Object Elements (IClassProperty)

                {
                    context.IElementExportInstance.WriteXmiObjectElements(entity, entityIdentifier, writer, context);
                }



            #endregion
            #region Marked Object Elements (IClassProperty)


            #endregion
        }
        /// <summary>
        /// Mark dependencies. Base export class init() methot is calling this method.
        /// </summary>
        /// <param name="entity">Entity to export.</param>
        /// <param name="entityIdentifier">Entity identifier.</param>
        /// <param name="context">Contextual information about exporter and source.</param>
        public override void MarkDependencies(IClassProperty entity, EntityIdentifier entityIdentifier, ExportContext context)
        {
            // IElement dependencies are marked first, then the two references this class adds.
            context.IElementExportInstance.MarkDependencies(entity, entityIdentifier, context);

            #region Child EntityRelations (IClassProperty)
            // The result is null when the reference is excluded by the context or not set; in that
            // case nothing is marked.
            var associatedAttributeIdentifier = GetAssociatedAttributeIdentifier(entity, context);
            if (associatedAttributeIdentifier != null) {
                // The exporter is chosen by the runtime type of the referenced entity, so a
                // subtype is handled by its own exporter.
                context.GetExporterInstance(associatedAttributeIdentifier.Type).MarkForExport(associatedAttributeIdentifier, context);
            }
            // Type is marked under the same rules as Attribute.
            var associatedTypeIdentifier = GetAssociatedTypeIdentifier(entity, context);
            if (associatedTypeIdentifier != null) {
                context.GetExporterInstance(associatedTypeIdentifier.Type).MarkForExport(associatedTypeIdentifier, context);
            }
            #endregion
        }

        /// <summary>
        /// Mark Children.
        /// </summary>
        /// <param name="entity">Entity to export.</param>
        /// <param name="entityIdentifier">Entity identifier.</param>
        /// <param name="context">Contextual information about exporter and source.</param>
        public override void MarkChildren(IClassProperty entity, EntityIdentifier entityIdentifier, ExportContext context)
        {
            context.IElementExportInstance.MarkChildren(entity, entityIdentifier, context);


        }
        /// <summary>
        /// Return Uuid to be used. Base export class init() method is calling this method.
        /// </summary>
        /// <param name="entity">Entity to export.</param>
        public override string GetUuid(IClassProperty entity, ExportContext context)
        {
			return context.IElementExportInstance.GetUuid(entity, context);
        }
        /// <summary>
        /// Return Ouid to be used.
        /// </summary>
        /// <param name="entity">Entity to export.</param>
        public override string GetOuid(IClassProperty entity, ExportContext context)
        {
			return context.IElementExportInstance.GetOuid(entity, context);
        }
        /// <summary>
        /// Return Cuid to be used.
        /// </summary>
        /// <param name="entity">Entity to export.</param>
        public override string GetCuid(IClassProperty entity, ExportContext context)
        {
			return context.IElementExportInstance.GetCuid(entity, context);
        }

        #region EntityIdentifier services
        /// <summary>
        /// Builds the identifier of the referenced Attribute, or returns null when it is not
        /// exported or not set. It must apply the same test as WriteXmiReferenceAttributes.
        /// </summary>
        private Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.EntityIdentifier GetAssociatedAttributeIdentifier(IClassProperty entity, ExportContext context)
        {
            if (!ExportReferenceEntity(entity, "Attribute", context))
            {
                return null;
            }
            var referenceEntity = entity.Attribute;
            if (referenceEntity != null) {
                // The runtime type is used rather than the declared one, so the identifier selects
                // the exporter for the concrete class.
                return new Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.EntityIdentifier(referenceEntity.GetType(), referenceEntity.GetIdentifier(context));
            } else {
                return null;
            }
        }
		/// <summary>
		/// Returns the revision point id of the latest revision, or -1 when there is none.
		/// </summary>
		public override long GetLastRevisionId(IClassProperty entity, ExportContext context)
        {
        	var revision = entity.GetLastRevision(context.NHibernateSession);
        	if (revision != null)
				return revision.IClassPropertyRevisionPointId;
			return -1;
        }

        /// <summary>
        /// This is the Type counterpart of GetAssociatedAttributeIdentifier and must agree with the
        /// Type check in WriteXmiReferenceAttributes.
        /// </summary>
        private Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.EntityIdentifier GetAssociatedTypeIdentifier(IClassProperty entity, ExportContext context)
        {
            if (!ExportReferenceEntity(entity, "Type", context))
            {
                return null;
            }
            var referenceEntity = entity.Type;
            if (referenceEntity != null) {
                return new Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.EntityIdentifier(referenceEntity.GetType(), referenceEntity.GetIdentifier(context));
            } else {
                return null;
            }
        }
        /// <summary>
        /// Unlike the Attribute and Type helpers, this one does not consult ExportReferenceEntity;
        /// it returns null only when the reference is not set.
        /// </summary>
        private static Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.EntityIdentifier GetAssociatedImplementedContainerAggregationIdentifier(IClassProperty entity, ExportContext context)
        {
            var referenceEntity = entity.ImplementedContainerAggregation;
            if (referenceEntity != null) {
                return new Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.EntityIdentifier(referenceEntity.GetType(), referenceEntity.GetIdentifier(context));
            } else {
                return null;
            }
        }
        private static Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.EntityIdentifier GetAssociatedImplementedPartAggregationIdentifier(IClassProperty entity, ExportContext context)
        {
            var referenceEntity = entity.ImplementedPartAggregation;
            if (referenceEntity != null) {
                return new Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.EntityIdentifier(referenceEntity.GetType(), referenceEntity.GetIdentifier(context));
            } else {
                return null;
            }
        }
        private static Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.EntityIdentifier GetAssociatedImplementedSecondAssociationIdentifier(IClassProperty entity, ExportContext context)
        {
            var referenceEntity = entity.ImplementedSecondAssociation;
            if (referenceEntity != null) {
                return new Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.EntityIdentifier(referenceEntity.GetType(), referenceEntity.GetIdentifier(context));
            } else {
                return null;
            }
        }
        private static Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.EntityIdentifier GetAssociatedImplementedFirstAssociationIdentifier(IClassProperty entity, ExportContext context)
        {
            var referenceEntity = entity.ImplementedFirstAssociation;
            if (referenceEntity != null) {
                return new Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.EntityIdentifier(referenceEntity.GetType(), referenceEntity.GetIdentifier(context));
            } else {
                return null;
            }
        }
        #endregion

        #endregion
    }
}
