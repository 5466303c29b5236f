/*
 * Imports QueryInstanceReference entities from XMI mostly by forwarding each call to the context's
 * IDependsRelationshipImportInstance. Attributes, references, file streams, equality checks, name
 * lists and child removal are all handled there. A few members answer locally instead. The entity
 * supports no unique identifier, takes no stub flag, parent or child entities, and reports no file
 * stream difference in the preliminary check. EnsureAttributeExists is the only method that picks
 * its behaviour from the data. It fills required defaults itself for a Relationship and defers to
 * the shared importer for every other type name.
 */
using System.Linq;
using System.Collections.Generic;
using System.Xml;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
    public class QueryInstanceReferenceImport : EntityImportBase<QueryInstanceReference, ImportContext>
    {
        public override RequiredReferencesState UpdateRequiredReferences(QueryInstanceReference entity, object entityId, string oldId, EntityIdentifier parentEntity, string parentChildPropertyName, Dictionary<string, string> references, XmlReader xmlReader, ElementImportMode elementImportMode, ImportContext context)
        {
            // The state returned by the shared importer is also stored on the entity as
            // IsRequiredReferencesComplete. Later steps can then read completeness from the entity
            // itself, and the same value is returned to the caller.
            entity.IsRequiredReferencesComplete = context.IDependsRelationshipImportInstance.UpdateRequiredReferences(entity, entityId, oldId, parentEntity, parentChildPropertyName, references, xmlReader, elementImportMode, context);
            return entity.IsRequiredReferencesComplete;
        }

        public override void UpdateAttributes(QueryInstanceReference entity, Dictionary<string, string> attributes, ImportContext context)
        {
            context.IDependsRelationshipImportInstance.UpdateAttributes(entity, attributes, context);
        }

        public override void ReadFileStreamReference(QueryInstanceReference entity, XmlReader reader, ImportContext context)
        {
            context.IDependsRelationshipImportInstance.ReadFileStreamReference(entity, reader, context);
        }

        public override void UpdateFileStream(QueryInstanceReference entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
        {
            context.IDependsRelationshipImportInstance.UpdateFileStream(entity, fileStreamColumnName, reader, context);
        }

        public override void UpdateReferences(QueryInstanceReference entity, string oldId, Dictionary<string, string> references, bool removeReferences, ImportContext context)
        {
            context.IDependsRelationshipImportInstance.UpdateReferences(entity, oldId, references, removeReferences, context);
        }

        public override ChildMergeState MergeChildElement(System.Xml.XmlReader xmlReader, EntityIdentifier entityIdentifier, string xmiId, string uuid, string ouid, string cuid, ImportContext context, ElementImportMode parentImportMode)
        {
            // Child elements outside the configured entities namespace are not merged. Returning
            // Complete lets the caller move past them.
            if (xmlReader.NamespaceURI != context.Configuration.EntitiesNamespace)
            {
                return ChildMergeState.Complete;
            }

            // An element in the entities namespace that carries no entity type name counts as
            // malformed input, and the import stops with an ImportException.
            if(GetEntityTypeName(xmlReader) == null)
            {
                throw new ImportException("Child entity must provide a type name.");
            }

            // Only the default case exists. Any typed child in the entities namespace is therefore
            // accepted without being merged, and the method ends with Complete.
            switch(xmlReader.LocalName)
            {
                 default:
                    break;
            }

            return ChildMergeState.Complete;
        }

        public override void SetParent(QueryInstanceReference entity, object parent, string parentChildPropertyName, ImportContext context)
        {
        }
        /// <summary>
        /// Returning false declares that this type carries no unique identifier. In line with that,
        /// SetUuid discards its argument and GetUuid returns null.
        /// </summary>
        public override bool SupportsUniqueIdentifiers(ImportContext context)
        {
            return false;
        }
        /// <summary>
        /// The UUID passed in is not stored anywhere.
        /// </summary>
        public override void SetUuid(QueryInstanceReference entity, string uuid, ImportContext context)
        {                    
        }

        public override string GetUuid(QueryInstanceReference entity, ImportContext context)
        {
            return null;
        }

        /// <summary>
        /// The OUID passed in is not stored here.
        /// </summary>
        public override void SetOuid(QueryInstanceReference entity, string ouid, ImportContext context)
        {                    
        }

        /// <summary>
        /// Reading the OUID, and both reading and writing the CUID, go to the shared importer,
        /// unlike the UUID members above.
        /// </summary>
        public override string GetOuid(QueryInstanceReference entity, ImportContext context)
        {
            return context.IDependsRelationshipImportInstance.GetOuid(entity, context);
        }

        public override void SetCuid(QueryInstanceReference entity, string cuid, ImportContext context)
        {
            context.IDependsRelationshipImportInstance.SetCuid(entity, cuid, context);
        }

        public override string GetCuid(QueryInstanceReference entity, ImportContext context)
        {
            return context.IDependsRelationshipImportInstance.GetCuid(entity, context);
        }

        /// <summary>
        /// The stub flag is not recorded for this type.
        /// </summary>
        public override void SetIsStub(QueryInstanceReference entity, bool value, ImportContext context)
        {
        }

        public override bool IsXmiChildElement(string localName, ImportContext context)
        {
            return false;
        }

        public override bool CheckEqualityOnAttributes(QueryInstanceReference entity, Dictionary<string, string> attributes, ImportContext context)
        {        
            return context.IDependsRelationshipImportInstance.CheckEqualityOnAttributes(entity, attributes, context);
        }

        public override ComparisionState CheckEqualityOnReferences(QueryInstanceReference entity, Dictionary<string, string> references, ImportContext context)
        {                                        
            return context.IDependsRelationshipImportInstance.CheckEqualityOnReferences(entity, references, context);
        }

        /// <summary>
        /// Reports Identical without reading the stream, so the preliminary check never flags a
        /// file stream difference for this type. The full comparison in CheckEqualityOnFileStreams
        /// is still delegated.
        /// </summary>
        public override ComparisionState PerformPreliminaryFileStreamCheck(QueryInstanceReference entity, XmlReader reader, ImportContext context)
        {
            return ComparisionState.Identical;
        }

        public override bool CheckEqualityOnFileStreams(QueryInstanceReference entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
        {
            return context.IDependsRelationshipImportInstance.CheckEqualityOnFileStreams(entity, fileStreamColumnName, reader, context);
        }

        public override Dictionary<string, string> GetAttributes(Dictionary<string, string> xmlAttributes, ImportContext context)
        {
            return context.IDependsRelationshipImportInstance.GetAttributes(xmlAttributes, context);
        }

        public override Dictionary<string, string> GetReferences(Dictionary<string, string> xmlReferences, ImportContext context)
        {
            return context.IDependsRelationshipImportInstance.GetReferences(xmlReferences, context);
        }

        /// <summary>
        /// No child entities are read for this type.
        /// </summary>
        public override void ReadChildEntities(EntityIdentifier entityIdentifier, ImportContext context)
        {
        }

        public override void RemoveChildren(EntityIdentifier entityIdentifier, ImportContext context, ReplicationPointInformation replicationPoint)
        {
            context.IDependsRelationshipImportInstance.RemoveChildren(entityIdentifier, context, replicationPoint);
        }

        public override bool TryGetValue(string attributeName, string attributeValue, ImportContext context, out object value)
        {
            // The shared importer fills value on success. On failure value is set to null here, so
            // a false result always comes with null.
            if (context.IDependsRelationshipImportInstance.TryGetValue(attributeName, attributeValue, context, out value))
                return true;

            value = null;
            return false;
        }

        public override IEnumerable<string> GetReferenceNames(ImportContext context)
        {
            return context.IDependsRelationshipImportInstance.GetReferenceNames(context);                                
        }

        public override IEnumerable<string> GetAttributeNames(ImportContext context)
        {
            return context.IDependsRelationshipImportInstance.GetAttributeNames(context);
        }

        public override IEnumerable<string> GetSingleChildCollectionNames(ImportContext context)
        {
            return context.IDependsRelationshipImportInstance.GetSingleChildCollectionNames(context);        
        }

        public override void ResetRequiredReferences(QueryInstanceReference entity, ImportContext context)
        {
            context.IDependsRelationshipImportInstance.ResetRequiredReferences(entity, context);
        }

        public override void EnsureAttributeExists(Dictionary<string, string> attributes, ImportContext context)
        {
            // The indexer throws KeyNotFoundException when MagSysEntityTypeName is absent, so the
            // attributes must already carry the entity type name when this is called.
            switch(attributes["MagSysEntityTypeName"])
            {
                default:
                    // Every type name other than Relationship is left to the shared importer to
                    // complete.
                    context.IDependsRelationshipImportInstance.EnsureAttributeExists(attributes, context);
                    break;
                case "Relationship":
                    {
                        // A Relationship gets its defaults from the relationship entity
                        // configuration instead of from the shared importer.
                        var configuration = context.Configuration.EntityConfigurationProvider.GetIRelationshipEntityConfiguration();
                        // Only required properties are considered. Optional ones stay absent when
                        // the XMI omits them.
                        foreach(var propertyConfiguration in configuration.PropertyConfigurations.Where(p => p.Required))
                        {
                            // Keys that already exist are kept as they are, even when empty. A
                            // missing one gets DefaultValue, or DefaultValueAsString when
                            // DefaultValue is null. For example, a required property with
                            // DefaultValue null and DefaultValueAsString "0" is added as "0".
                            if(!attributes.ContainsKey(propertyConfiguration.Name))
                                attributes[propertyConfiguration.Name] = propertyConfiguration.DefaultValue ?? propertyConfiguration.DefaultValueAsString;
                        }
                        break;
                    }
            }
        }
    }
}
