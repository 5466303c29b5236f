using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using NHibernate;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using log4net;

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
    /// <summary>
    /// Exporter for IPackage. It writes package settings, references SolutionDirectory, and nests
    /// its Features as child elements.
    /// </summary>
    public class IPackageExport : EntityExportBase<IPackage, ExportContext>
    {
        #region Override Methods
        /// <summary>
        /// Write Xmi value attributes. Base class Export() method is calling this method.
        /// </summary>
        /// <param name="entity">Entity to export.</param>
        /// <param name="writer">Xml Writer to produce xmi string.</param>
        /// <param name="context">Contextual information about exporter and source.</param>
        public override void WriteXmiValueAttributes(IPackage entity, XmlWriter writer, ExportContext context)
        {
            #region Object Elements (IPackage)

                {
                    context.IElementExportInstance.WriteXmiValueAttributes(entity, writer, context);
                }

                //TechnicalName
                 writer.WriteAttributeString("TechnicalName", entity.TechnicalName);

                // Optional string attributes are written only when the context allows them and the
                // value is non-null. The same rule applies to Note, ParserConfiguration and Path.
                if (ExportProperty("AssignedLanguage", context) && entity.AssignedLanguage != null)
                {
                    //AssignedLanguage
                    writer.WriteAttributeString("AssignedLanguage", entity.AssignedLanguage);
                }
                //Public
                 writer.WriteAttributeString("Public", XmlConvert.ToString(entity.Public));

                if (ExportProperty("Note", context) && entity.Note != null)
                {
                    //Note
                    writer.WriteAttributeString("Note", entity.Note);
                }
                if (ExportProperty("ParserConfiguration", context) && entity.ParserConfiguration != null)
                {
                    //ParserConfiguration
                    writer.WriteAttributeString("ParserConfiguration", entity.ParserConfiguration);
                }
                //NameSpace
                 writer.WriteAttributeString("NameSpace", XmlConvert.ToString(entity.NameSpace));

                //Project
                 writer.WriteAttributeString("Project", XmlConvert.ToString(entity.Project));

                //Color
                 writer.WriteAttributeString("Color", XmlConvert.ToString(entity.Color));

                if (ExportProperty("Path", context) && entity.Path != null)
                {
                    //Path
                    writer.WriteAttributeString("Path", entity.Path);
                }
                //IsRelativePath
                 writer.WriteAttributeString("IsRelativePath", XmlConvert.ToString(entity.IsRelativePath));

                {
                    //PackageSortKind
                    writer.WriteAttributeString("PackageSortKind", context.XmlEnumConvert.ToString(entity.PackageSortKind));
                }

                {
                    //UploadFileSizeLimit
                    writer.WriteAttributeString("UploadFileSizeLimit", context.XmlEnumConvert.ToString(entity.UploadFileSizeLimit));
                }

                // MaxFileSize is nullable; when it has no value the attribute is left out entirely
                // rather than written empty.
                if (ExportProperty("MaxFileSize", context))
                {
                    if (entity.MaxFileSize.HasValue)
                    {
                        //MaxFileSize
                        writer.WriteAttributeString("MaxFileSize", XmlConvert.ToString(entity.MaxFileSize.Value));
                    }
                }

            #endregion
        }
        
        /// <summary>
        /// Write Xmi reference attributes. Base class Export() method is calling this method.
        /// </summary>
        /// <param name="entity">Entity to export.</param>
        /// <param name="writer">Xml Writer to produce xmi string.</param>
        /// <param name="context">Contextual information about exporter and source.</param>
        public override void WriteXmiReferenceAttributes(IPackage entity, XmlWriter writer, ExportContext context)
        {
            #region Object Elements (IPackage)

                {
                    context.IElementExportInstance.WriteXmiReferenceAttributes(entity, writer, context);
                }

                // The reference is written only when it is allowed and set, and
                // GetAssociatedSolutionDirectoryIdentifier applies the same test before marking
                // the target.
                if (ExportReferenceEntity(entity, "SolutionDirectory", context) && 
                    entity.SolutionDirectory != null)
                {
                    // The XMI id comes from the DirectoryProduct exporter so that it matches the
                    // id written for the referenced element.
                    writer.WriteAttributeString("SolutionDirectory", context.DirectoryProductExportInstance.GetXmiId(entity.SolutionDirectory, context));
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
        public override void WriteFileStreamReferences(IPackage entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
        {
            #region Object Elements (IPackage)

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
        public override void WriteFileStreams(IPackage entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
        {
            #region Object Elements (IPackage)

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
        public override void WriteXmiObjectElements(IPackage entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
        {
            #region Object Elements (IPackage)

                {
                    context.IElementExportInstance.WriteXmiObjectElements(entity, entityIdentifier, writer, context);
                }



            #endregion
            #region Marked Object Elements (IPackage)

            // Only children recorded by MarkChildren under "Features" are written here. That makes
            // MarkChildren a precondition: a feature that was not marked never appears, even if
            // the package holds it.
            foreach (var childEntityIdenitifier in GetMarkedChildrenIdentifiers(entityIdentifier, "Features", context))
            {
                var childExporter = context.GetExporterInstance(childEntityIdenitifier.Type);
                // Each child is written by the exporter for its own runtime type, nested under the
                // "Features" role.
                childExporter.Write(childEntityIdenitifier, "Features", writer, context);
            }

            #endregion
        }
        /// <summary>
        /// Mark dependencies. Base export class init() methot is calling this method.
        /// </summary>
        /// <param name="entity">Entity to export.</param>
        /// <param name="entityIdentifier">Entity identifier.</param>
        /// <param name="context">Contextual information about exporter and source.</param>
        public override void MarkDependencies(IPackage entity, EntityIdentifier entityIdentifier, ExportContext context)
        {
            // IElement dependencies are marked first, then SolutionDirectory when it is exported
            // and set.
            context.IElementExportInstance.MarkDependencies(entity, entityIdentifier, context);

            #region Child EntityRelations (IPackage)
            var associatedDirectoryProductIdentifier = GetAssociatedSolutionDirectoryIdentifier(entity, context);
            if (associatedDirectoryProductIdentifier != null) {
                context.GetExporterInstance(associatedDirectoryProductIdentifier.Type).MarkForExport(associatedDirectoryProductIdentifier, context);
            }
            #endregion
        }

        /// <summary>
        /// Mark Children.
        /// </summary>
        /// <param name="entity">Entity to export.</param>
        /// <param name="entityIdentifier">Entity identifier.</param>
        /// <param name="context">Contextual information about exporter and source.</param>
        public override void MarkChildren(IPackage entity, EntityIdentifier entityIdentifier, ExportContext context)
        {
            // IElement children are marked first, then each exported feature.
            context.IElementExportInstance.MarkChildren(entity, entityIdentifier, context);

            #region Child Entities (DevelopmentTemplate)

            // The list is empty when the context excludes Features; features the context says to
            // ignore are already filtered out.
            foreach (var childEntityIdentifier in GetChildFeaturesIdentifiers(entity, context))
            {
                var childExporter = context.GetExporterInstance(childEntityIdentifier.Type);
                // The feature is marked together with its own children, so nested content is
                // exported too.
                childExporter.MarkForExportWithChildren(childEntityIdentifier, context);
				// This records the feature under the package's "Features" role, which is what
				// WriteXmiObjectElements later reads back.
				AddMarkedChildEntity(entityIdentifier, "Features", childEntityIdentifier, context);
            }

            #endregion
        }
        /// <summary>
        /// Return Uuid to be used. Base export class init() method is calling this method.
        /// </summary>
        /// <param name="entity">Entity to export.</param>
        public override string GetUuid(IPackage entity, ExportContext context)
        {
			return context.IElementExportInstance.GetUuid(entity, context);
        }
        /// <summary>
        /// Return Ouid to be used.
        /// </summary>
        /// <param name="entity">Entity to export.</param>
        public override string GetOuid(IPackage entity, ExportContext context)
        {
			return context.IElementExportInstance.GetOuid(entity, context);
        }
        /// <summary>
        /// Return Cuid to be used.
        /// </summary>
        /// <param name="entity">Entity to export.</param>
        public override string GetCuid(IPackage entity, ExportContext context)
        {
			return context.IElementExportInstance.GetCuid(entity, context);
        }


		/// <summary>
		/// Returns the revision point id of the latest revision, or -1 when there is none.
		/// </summary>
		public override long GetLastRevisionId(IPackage entity, ExportContext context)
        {
        	var revision = entity.GetLastRevision(context.NHibernateSession);
        	if (revision != null)
				return revision.IPackageRevisionPointId;
			return -1;
        }

        #region EntityIdentifier services
        private Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.EntityIdentifier GetAssociatedSolutionDirectoryIdentifier(IPackage entity, ExportContext context)
        {
            if (!ExportReferenceEntity(entity, "SolutionDirectory", context))
            {
                return null;
            }
            var referenceEntity = entity.SolutionDirectory;
            if (referenceEntity != null) {
                return new Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.EntityIdentifier(referenceEntity.GetType(), referenceEntity.GetIdentifier(context));
            } else {
                return null;
            }
        }
        /// <summary>
        /// Collects identifiers of the package's features to export. Features ignored for
        /// "IPackage.Features" by their Id are dropped. The query is run once into a list so the
        /// session is read at marking time.
        /// </summary>
        private IEnumerable<EntityIdentifier> GetChildFeaturesIdentifiers(IPackage entity, ExportContext context)
        {
            if (ExportChildEntities(entity, "Features", context))
            {
                return entity.Features.Where(childEntityInstance => true)
                    .Select(childEntityInstance => new {ClassName = childEntityInstance.GetType(), ChildEntity = childEntityInstance})
                    .Where(foo => !context.IgnoreChildByExport("IPackage.Features", foo.ChildEntity.Id))
                    .Select(foo => new Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.EntityIdentifier(foo.ChildEntity.GetType(), foo.ChildEntity.GetIdentifier(context)))
                    .ToList();
            }
            // When child export of Features is off, an empty sequence is returned so callers need
            // no null check.
            return Enumerable.Empty<EntityIdentifier>();
        }
        #endregion

        #endregion
    }
}
