/*
 * Writes one organization export as an XMI document into a caller-supplied XmlWriter. The two
 * public overloads accept either an Organization or a Project as the context element and pass it
 * to one internal routine. That routine opens the root and writes an ExportInfo header listing the
 * product and the exported organizations and projects. It then writes the parentless entities, the
 * organization itself and a FileStreams section, and closes the root. The actual entity
 * serialization is delegated to per-type exporters fetched from the ExportContext, which also
 * carries the shared state these steps read: remaining entities, exported organizations and
 * projects, and recorded file streams.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.Enumerations;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
    public static class XmiExport
    {
        public static void WriteOrganizationAsXmi(object organizationId, Organization exportContextProjectOrOrganization,
                                                    XmlWriter xmlWriter, ExportContext exportContext)
        {
            // The overload only limits the context element to an Organization at compile time; the
            // element itself may be null, because the internal routine does not check it and
            // IsExportContextProjectOrOrganization treats null as no match.
            InternalWriteOrganizationAsXmi(organizationId, exportContextProjectOrOrganization, xmlWriter, exportContext);
        }

        public static void WriteOrganizationAsXmi(object organizationId, Project exportContextProjectOrOrganization,
                                                    XmlWriter xmlWriter, ExportContext exportContext)
        {
            InternalWriteOrganizationAsXmi(organizationId, exportContextProjectOrOrganization, xmlWriter, exportContext);
        }

        /// <summary>
        /// Only organizationId, xmlWriter and exportContext are required; a null context element
        /// just makes every IsExportContext attribute false.
        /// </summary>
        private static void InternalWriteOrganizationAsXmi(object organizationId, IElement exportContextProjectOrOrganization,
                                                            XmlWriter xmlWriter, ExportContext exportContext)
        {
            if (organizationId == null)
            {
                throw new ArgumentNullException("organizationId");
            }

            if (xmlWriter == null)
            {
                throw new ArgumentNullException("xmlWriter");
            }

            if (exportContext == null)
            {
                throw new ArgumentNullException("exportContext");
            }

            // Every step appends to the same writer, so this call order is the element order of
            // the output: root start, header, remaining parentless entities, the organization,
            // file streams recorded in the context by that point, and the root end tag.
            WriteXmiRootStart(xmlWriter);
            WriteExportInfo(xmlWriter, exportContextProjectOrOrganization, exportContext);
            WriteTopLevelEntityAsXmi(xmlWriter, exportContext);
            // The organization is addressed by type and id rather than by a loaded instance, and
            // its exporter resolves it from the context.
            WriteEntity(new EntityIdentifier(typeof(Organization), organizationId), xmlWriter, exportContext);
            WriteFileStreams(xmlWriter, exportContext);
            WriteXmiRootEnd(xmlWriter);
        }

        private static void WriteExportInfo(XmlWriter xmlWriter, IElement exportContextProjectOrOrganization,
                                            ExportContext exportContext)
        {
            // The product attributes must be written before either info method starts a child
            // element. XmlWriter rejects attributes once element content has begun, so reordering
            // these calls would throw.
            xmlWriter.WriteStartElement("ExportInfo");
            {
                WriteProductExportInfo(xmlWriter, exportContext);
                WriteOrganizationExportInfos(xmlWriter, exportContextProjectOrOrganization, exportContext);
                WriteProjectExportInfos(xmlWriter, exportContextProjectOrOrganization, exportContext);
            }
            xmlWriter.WriteEndElement();
        }

        private static void WriteOrganizationExportInfos(XmlWriter xmlWriter, IElement exportContextProjectOrOrganization,
                                                    ExportContext exportContext)
        {
            // Organization entries appear only for a single-organization export, and only for the
            // export types accepted below; in every other case the header holds no
            // OrganizationExportInfo elements.
            if (exportContext.ExportContextKind != ExportContextKind.SingleOrganization)
            {
                return;
            }

            if (!IsValidOrganizationExportContextForOrganizationExportInfo(exportContext))
            {
                return;
            }

            foreach (KeyValuePair<long, object> exportedOrganizationInformation in exportContext.ExportedOrganizations)
            {
                // Entries whose value is not an Organization, including null values, are skipped
                // without output.
                var exportedOrganization = exportedOrganizationInformation.Value as Organization;

                if (exportedOrganization != null)
                {
                    var isInInitialExportContext = exportContext.ContainsProjectOrOrganization(exportedOrganizationInformation.Key);
                    var shouldBeMarkedAsExternal = exportContext.ContainsOrganizationIdToMarkAsExternal(exportedOrganizationInformation.Key);

                    // An organization is listed if it belongs to the initial context or is flagged
                    // as external. Only the flag sets IsExternal, so an organization that is both
                    // in the context and flagged is written once with IsExternal="true".
                    if (isInInitialExportContext || shouldBeMarkedAsExternal)
                    {
                        var xmiId = exportContext.OrganizationExportInstance.GetXmiId(exportedOrganization, exportContext);

                        AddOrganizationExportedContextInfo(xmlWriter, exportContextProjectOrOrganization,
                                                            exportedOrganization, xmiId, shouldBeMarkedAsExternal);
                    }
                }
            }
        }

        /// <summary>
        /// Returns true for exactly three export types; any other value, including ones added to
        /// the enum later, yields false.
        /// </summary>
        private static bool IsValidOrganizationExportContextForOrganizationExportInfo(ExportContext exportContext)
        {
            switch (exportContext.ExportType)
            {
                case ExportType.FileExport:
                case ExportType.SingleObjectExport:
                case ExportType.WeSpeakExport:
                    return true;
                default:
                    break;
            }

            return false;
        }

        private static void WriteProjectExportInfos(XmlWriter xmlWriter, IElement exportContextProjectOrOrganization,
                                                    ExportContext exportContext)
        {
            // Projects are listed regardless of the context kind. Unlike organizations, IsExternal
            // is derived as the opposite of context membership, so a project whose key is not in
            // the initial context is written with IsExternal="true".
            foreach (KeyValuePair<long, object> exportedProjectInformations in exportContext.ExportedProjects)
            {
                var exportedProject = exportedProjectInformations.Value as Project;

                if (exportedProject != null)
                {
                    var xmiId = exportContext.ProjectExportInstance.GetXmiId(exportedProject, exportContext);

                    AddProjectExportedContextInfo(xmlWriter, exportContextProjectOrOrganization, exportedProject,
                                                xmiId, !exportContext.ContainsProjectOrOrganization(exportedProjectInformations.Key));
                }
            }
        }

        private static void WriteProductExportInfo(XmlWriter xmlWriter, ExportContext exportContext)
        {
            // These calls add attributes to the already open ExportInfo element rather than
            // creating elements. The context kind is converted through the context's enum
            // converter so it matches the XML enum spelling.
            xmlWriter.WriteAttributeString("SchemaVersion", exportContext.NHibernateSession.GetCurrentDatabaseSchemaVersion());
            xmlWriter.WriteAttributeString("Product", ProductExtensions.GetProductName());
            xmlWriter.WriteAttributeString("ProductVersion", ProductExtensions.GetProductVersion());
            xmlWriter.WriteAttributeString("ExportContext", exportContext.XmlEnumConvert.ToString(exportContext.ExportContextKind));
        }

        private static void AddProjectExportedContextInfo(XmlWriter xmlWriter, IElement exportContextProjectOrOrganization,
                                                            Project exportedProject, string xmiId, bool isExternal)
        {
            // Attributes go on a fresh ProjectExportInfo child, which is closed at the end of the
            // method so the next info element becomes a sibling.
            xmlWriter.WriteStartElement("ProjectExportInfo");
            xmlWriter.WriteAttributeString("XmiId", xmiId);
            xmlWriter.WriteAttributeString("Name", exportedProject.Name);
            xmlWriter.WriteAttributeString("ShortName", exportedProject.ShortName);

            // For projects, IsTemplate means ProjectKind.Template; the organization counterpart
            // fills the same attribute from OrganizationKind.Demo instead.
            AddBaseExportContextInfo(xmlWriter, exportedProject,
                IsExportContextProjectOrOrganization(exportContextProjectOrOrganization, exportedProject),
                (exportedProject.ProjectKind == ProjectKind.Template), isExternal);

            AddContextMigrationInfo(xmlWriter, exportedProject.IsMigratedFromOtherSystem, exportedProject.MigrationGuid);
            xmlWriter.WriteEndElement();
        }

        private static void AddOrganizationExportedContextInfo(XmlWriter xmlWriter, IElement exportContextProjectOrOrganization,
                                                            Organization exportedOrganization, string xmiId, bool isExternal)
        {
            // Mirrors the project variant with the same attribute layout, so readers can treat
            // both info elements alike apart from the element name.
            xmlWriter.WriteStartElement("OrganizationExportInfo");
            xmlWriter.WriteAttributeString("XmiId", xmiId);
            xmlWriter.WriteAttributeString("Name", exportedOrganization.Name);
            xmlWriter.WriteAttributeString("ShortName", exportedOrganization.ShortName);

            AddBaseExportContextInfo(xmlWriter, exportedOrganization,
                IsExportContextProjectOrOrganization(exportContextProjectOrOrganization, exportedOrganization),
                (exportedOrganization.OrganizationKind == OrganizationKind.Demo), isExternal);

            AddContextMigrationInfo(xmlWriter, exportedOrganization.IsMigratedFromOtherSystem, exportedOrganization.MigrationGuid);
            xmlWriter.WriteEndElement();
        }

        private static void AddBaseExportContextInfo(XmlWriter xmlWriter, IElement exportedProjectOrOrganization,
                                                    bool isExportContext, bool isTemplate, bool isExternal)
        {
            // The three identifiers use their own ToString, while the booleans go through
            // XmlConvert, which yields lowercase "true"/"false" as XML expects rather than
            // "True"/"False" from bool.ToString.
            xmlWriter.WriteAttributeString("Uuid", exportedProjectOrOrganization.Uuid.ToString());
            xmlWriter.WriteAttributeString("Ouid", exportedProjectOrOrganization.Ouid.ToString());
            xmlWriter.WriteAttributeString("Cuid", exportedProjectOrOrganization.Cuid.ToString());
            xmlWriter.WriteAttributeString("IsExportContext", XmlConvert.ToString(isExportContext));
            xmlWriter.WriteAttributeString("IsTemplate", XmlConvert.ToString(isTemplate));
            xmlWriter.WriteAttributeString("IsExternal", XmlConvert.ToString(isExternal));
        }

        private static bool IsExportContextProjectOrOrganization(IElement exportContextProjectOrOrganization,
                                                                    IElement exportedProjectOrOrganization)
        {
            // A missing context element or missing exported element means no match rather than an
            // exception.
            if ((exportContextProjectOrOrganization == null) || (exportedProjectOrOrganization == null))
            {
                return false;
            }

            // Matching is by Id, not by reference, so a separately loaded instance of the context
            // element still counts as the export context.
            return exportContextProjectOrOrganization.Id == exportedProjectOrOrganization.Id;
        }

        private static void AddContextMigrationInfo(XmlWriter xmlWriter, bool isMigratedFromOtherSystem, Guid migrationGuid)
        {
            xmlWriter.WriteAttributeString("IsMigratedFromOtherSystem", XmlConvert.ToString(isMigratedFromOtherSystem));
            // Guid.ToString uses the hyphenated 32-digit form, so a never-set Guid is written as
            // zeros rather than omitted.
            xmlWriter.WriteAttributeString("MigrationGuid", migrationGuid.ToString());
        }

        private static void WriteTopLevelEntityAsXmi(XmlWriter xmlWriter, ExportContext context)
        {
            // Selects the entities still waiting for export that have no parent and are neither
            // organizations nor projects; organizations and projects are handled by their own
            // steps.
            bool IsRemainingEntityToExport(EntityIdentifier entityIdentifier)
            {
                return (!entityIdentifier.HasParent &&
                        entityIdentifier.Type != typeof(Organization) &&
                        entityIdentifier.Type != typeof(Project));
            }

            // The count is re-evaluated after each pass, so the loop keeps going until no matching
            // entity is left in the remaining set, including ones that became remaining during the
            // previous pass.
            while (context.EntityExportInformation.RemainingEntitiesToExport.Count(IsRemainingEntityToExport) > 0)
            {
                foreach (EntityIdentifier entityIdentifier in context.EntityExportInformation.RemainingEntitiesToExport.Where(IsRemainingEntityToExport))
                {
                    WriteEntity(entityIdentifier, xmlWriter, context);
                }
            }
        }

        private static void WriteReplicationPointsAsXmi(XmlWriter xmlWriter, ExportContext context, object systemId)
        {
            if (context.AreRevisionsEnabled)
            {
                var system = EntityManager.Load<Project>(systemId, context);
                var pointToExport = EntityManager.Load<ReplicationPoint>(context.ReplicationPointId, context);
                var replicationPoints = new List<ReplicationPoint> {pointToExport};

                if (context.EntityExportInformation.EntitiesToExportFully.Count() > 0)
                {
                    var ids = new List<object>();
                    for (int nEntity = 0;
                        nEntity < context.EntityExportInformation.EntitiesToExportFully.Count();
                        nEntity++)
                    {
                        ids.Add(context.EntityExportInformation.EntitiesToExportFully.ElementAt(nEntity).Id);
                    }

                    string replicationPointsQueryString = GetReplicationPointsQueryString();

                    var groupedReplicationPoints = context.NHibernateSession
                            .CreateQuery(replicationPointsQueryString)
                            .SetParameter("systemUuid", system.Uuid)
                            .SetParameterList("entityIds", ids)
                            .List<ReplicationPoint>();

                    foreach (ReplicationPoint groupedReplicationPoint in groupedReplicationPoints)
                    {
                        if (!replicationPoints.Contains(groupedReplicationPoint))
                        {
                            replicationPoints.Add(groupedReplicationPoint);
                        }
                    }
                }

                foreach (var replicationPoint in replicationPoints)
                {
                    MarkForExportAndWriteEntity(
                        new EntityIdentifier(typeof(ReplicationPoint), replicationPoint.Id), xmlWriter, context);
                }
            }
        }

        private static string GetReplicationPointsQueryString()
        {
            StringBuilder stringBuilder = new StringBuilder();
            return (stringBuilder
                .AppendLine("from ReplicationPoint as point")
                .AppendLine("where point.id in (")
                .AppendLine("   select MAX(subPoint.id)")
                .AppendLine("   from ReplicationPoint as subPoint")
                .AppendLine("   inner join subPoint.ReplicationPointEntities subPointEntity")
                .AppendLine("   where subPoint.SystemUuid = :systemUuid and")
                .AppendLine("         subPointEntity.EntityId in (:entityIds)")
                .AppendLine("   group by subPointEntity.EntityId)")
                .ToString());
        }

        /// <summary>
        /// The exporter is chosen by the identifier's type, and the type's simple name becomes the
        /// element name; an Organization identifier, for example, is written under the name
        /// "Organization".
        /// </summary>
        private static void WriteEntity(EntityIdentifier entityIdentifier, XmlWriter xmlWriter,
                                        ExportContext exportContext)
        {
            exportContext
                .GetExporterInstance(entityIdentifier.Type)
                .Write(entityIdentifier, entityIdentifier.Type.Name, xmlWriter, exportContext);
        }

        /// <summary>
        /// Differs from WriteEntity only by marking the entity and its children for export before
        /// writing, so the exporter sees them as selected when Write runs.
        /// </summary>
        private static void MarkForExportAndWriteEntity(EntityIdentifier entityIdentifier, XmlWriter xmlWriter,
                                                        ExportContext exportContext)
        {
            var entityExport = exportContext.GetExporterInstance(entityIdentifier.Type);
            entityExport.MarkForExportWithChildren(entityIdentifier, exportContext);
            entityExport.Write(entityIdentifier, entityIdentifier.Type.Name, xmlWriter, exportContext);
        }

        private static void WriteFileStreams(XmlWriter xmlWriter, ExportContext exportContext)
        {
            // The FileStreams element is always emitted, empty when no streams were recorded, so
            // the document layout stays the same for readers.
            xmlWriter.WriteStartElement("FileStreams");
            {
                // For each entity with recorded streams the entity is loaded again by type and id,
                // and its exporter writes all of its streams at once.
                foreach (var entityIdentifier in exportContext.FileStreamInformation.GetFileStreams().Select(fileStream => fileStream.EntityIdentifier).Distinct().ToList())
                {
                    var entity = EntityManager.Get(entityIdentifier.Type, entityIdentifier.EntityId, exportContext);
                    exportContext.GetExporterInstance(entityIdentifier.Type).WriteFileStreams(entity, entityIdentifier, xmlWriter, exportContext);
                }
            }
            xmlWriter.WriteEndElement();
        }

        private static void WriteXmiRootStart(XmlWriter xmlWriter)
        {
            // The root element is created in the XMI namespace under the xmi prefix; the version
            // attribute is written in the same namespace so it carries the same prefix.
            const string prefix = "xmi";
            string elementName = "XMI";
            const string nameSpace = "http://www.omg.org/XMI";

            xmlWriter.WriteStartElement(prefix, elementName, nameSpace);
            xmlWriter.WriteAttributeString(prefix, "version", nameSpace, "2.1");
        }

        private static void WriteXmiRootEnd(XmlWriter xmlWriter)
        {
            // Each nested step closes its own elements, so the only element still open here is the
            // root started by WriteXmiRootStart.
            xmlWriter.WriteEndElement();
        }
    }
}
