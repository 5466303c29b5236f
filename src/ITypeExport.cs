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
    /// Exporter for IType. Everything except Scope and TechnicalName is delegated to the shared
    /// IElement exporter, so IType adds no references, file streams or child elements of its own.
    /// </summary>
    public class ITypeExport : EntityExportBase<IType, ExportContext>
    {
        #region Override Methods
        /// <summary>
        /// Write Xmi value attributes. Base class Export() method is calling this method.
        /// </summary>
        /// <param name="entity">Entity to export.</param>
        /// <param name="writer">Xml Writer to produce xmi string.</param>
        /// <param name="context">Contextual information about exporter and source.</param>
        public override void WriteXmiValueAttributes(IType entity, XmlWriter writer, ExportContext context)
        {
            #region Object Elements (IType)


                {
                    // The IElement attributes are written first, so the type's own attributes
                    // follow them on the same element; attributes must all be written before any
                    // child content, which is why this runs ahead of the object elements.
                    context.IElementExportInstance.WriteXmiValueAttributes(entity, writer, context);
                }


                {
                    //Scope
                    writer.WriteAttributeString("Scope", context.XmlEnumConvert.ToString(entity.Scope));
                }


                //TechnicalName
                writer.WriteAttributeString("TechnicalName", entity.TechnicalName);


            #endregion
        }
        
        /// <summary>
        /// Write Xmi reference attributes. Base class Export() method is calling this method.
        /// </summary>
        /// <param name="entity">Entity to export.</param>
        /// <param name="writer">Xml Writer to produce xmi string.</param>
        /// <param name="context">Contextual information about exporter and source.</param>
        public override void WriteXmiReferenceAttributes(IType entity, XmlWriter writer, ExportContext context)
        {
            #region Object Elements (IType)


                {
                    // IType has no reference attributes of its own; only the IElement references
                    // are written.
                    context.IElementExportInstance.WriteXmiReferenceAttributes(entity, writer, context);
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
        public override void WriteFileStreamReferences(IType entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
        {
            #region Object Elements (IType)


                {
                    // Only the IElement file stream references exist for IType.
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
        public override void WriteFileStreams(IType entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
        {
            #region Object Elements (IType)


                {
                    // Only the IElement file streams exist for IType.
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
        public override void WriteXmiObjectElements(IType entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
        {
            #region Object Elements (IType)

                {
                    // IType contributes no object elements or marked children beyond those of
                    // IElement.
                    context.IElementExportInstance.WriteXmiObjectElements(entity, entityIdentifier, writer, context);
                }



            #endregion
            #region Marked Object Elements (IType)


            #endregion
        }
        /// <summary>
        /// Mark dependencies. Base export class init() methot is calling this method.
        /// </summary>
        /// <param name="entity">Entity to export.</param>
        /// <param name="entityIdentifier">Entity identifier.</param>
        /// <param name="context">Contextual information about exporter and source.</param>
        public override void MarkDependencies(IType entity, EntityIdentifier entityIdentifier, ExportContext context)
        {
            // Dependencies come only from IElement; IType marks no referenced entities itself.
            context.IElementExportInstance.MarkDependencies(entity, entityIdentifier, context);

        }

        /// <summary>
        /// Mark Children.
        /// </summary>
        /// <param name="entity">Entity to export.</param>
        /// <param name="entityIdentifier">Entity identifier.</param>
        /// <param name="context">Contextual information about exporter and source.</param>
        public override void MarkChildren(IType entity, EntityIdentifier entityIdentifier, ExportContext context)
        {
            // Children come only from IElement; IType marks no child entities itself.
            context.IElementExportInstance.MarkChildren(entity, entityIdentifier, context);


        }
        /// <summary>
        /// Return Uuid to be used. Base export class init() method is calling this method.
        /// </summary>
        /// <param name="entity">Entity to export.</param>
        public override string GetUuid(IType entity, ExportContext context)
        {
			// The identifier is the one computed for the IElement part, so the same entity gets
			// one Uuid whichever exporter is asked.
			return context.IElementExportInstance.GetUuid(entity, context);
        }
        /// <summary>
        /// Return Ouid to be used.
        /// </summary>
        /// <param name="entity">Entity to export.</param>
        public override string GetOuid(IType entity, ExportContext context)
        {
			// Ouid is taken from the IElement exporter for the same reason as Uuid.
			return context.IElementExportInstance.GetOuid(entity, context);
        }
        /// <summary>
        /// Return Cuid to be used.
        /// </summary>
        /// <param name="entity">Entity to export.</param>
        public override string GetCuid(IType entity, ExportContext context)
        {
			// Cuid is taken from the IElement exporter for the same reason as Uuid.
			return context.IElementExportInstance.GetCuid(entity, context);
        }


		/// <summary>
		/// Returns the revision point id of the entity's latest revision, read through the export's
		/// NHibernate session.
		/// </summary>
		public override long GetLastRevisionId(IType entity, ExportContext context)
        {
        	var revision = entity.GetLastRevision(context.NHibernateSession);
        	if (revision != null)
				return revision.ITypeRevisionPointId;
			// -1 marks an entity with no recorded revision, kept apart from any real revision
			// point id.
			return -1;
        }

        #endregion
    }
}
