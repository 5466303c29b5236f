/*
 * Imports UniqueId entities from XMI without an element importer, handling one 64-bit attribute
 * (IdentityValue), one optional StereoType reference, and the three Guid identifiers as XmlConvert
 * strings. The StereoType reference is resolved through the stereotype importer. A missing
 * IdentityValue means 0 both when writing and when comparing, and GetAttributes inserts that
 * default. The entity has no file streams, no child entities and no XMI child elements, so those
 * hooks do nothing or report equality. A UniqueId is attached to an Organization or a Project only
 * through the UniqueIds property, and merging or creating there is allowed only while a variant
 * project or organization is being created.
 */
using System.Collections.Generic;
using System.Xml;
using Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport.Extensions;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using UniqueId = Ixtevo.Objectif.Components.EntityComponent.Entities.UniqueId;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
    public class UniqueIdImport : EntityImportBase<UniqueId, ImportContext>
    {
        public override RequiredReferencesState UpdateRequiredReferences(UniqueId entity, object entityId, string oldId, EntityIdentifier parentEntity, string parentChildPropertyName, Dictionary<string, string> references, XmlReader xmlReader, ElementImportMode elementImportMode, ImportContext context)
        {
			// Starts as null so that, without a StereoType reference, the assignment below clears
			// any existing stereotype.
			IStereoType targetStereoType = null;
            if (references.ContainsKey("StereoType"))
            {
                string stereoTypeId = references["StereoType"];
                // An invalid reference returns NotInvolved early and leaves entity.StereoType
                // unchanged.
                if (!CheckReferenceIsValid(entity, entityId, oldId, stereoTypeId, parentEntity, references, context))
                {
                    return RequiredReferencesState.NotInvolved;
                }
                
                // Maps the old stereotype id from the file to the stereotype already imported for
                // it.
                targetStereoType = context.IStereoTypeImportInstance.QueryNewEntityForOldId(stereoTypeId, context);
                if (targetStereoType == null)
                {
                    // The stereotype is not imported yet, so the entity is registered as depending
                    // on it, and Unfulfilled is returned so the entity is not completed now.
                    context.AddDependentUnsavedEntity(stereoTypeId, oldId, parentEntity, parentChildPropertyName, elementImportMode, xmlReader);
                    return RequiredReferencesState.Unfulfilled;
                }
                // Once the stereotype is resolved, any dependency registered on an earlier attempt
                // is dropped.
                context.RemoveDependentUnsavedEntityIfExists(stereoTypeId, oldId, parentEntity, xmlReader); 
            }
            entity.StereoType = targetStereoType;
            return RequiredReferencesState.NotInvolved;
        }

        public override void UpdateAttributes(UniqueId entity, Dictionary<string, string> attributes, ImportContext context)
        {
                        IList<string> keys = GetAttributesToIgnoreByUpdate(entity, context);
            if (ExecuteAttributeMerge("IdentityValue", keys))
            {
                if (attributes.ContainsKey("IdentityValue"))
                {
                    // XmlConvert.ToInt64 throws on text that is not an integer and on values
                    // beyond the Int64 range.
                    entity.IdentityValue = System.Xml.XmlConvert.ToInt64(attributes["IdentityValue"]);
                }
                else
                {
                    // An absent attribute resets the value to 0, the same default that
                    // GetAttributes inserts.
                    entity.IdentityValue = 0;
                }
            }
        }

        public override void ReadFileStreamReference(UniqueId entity, XmlReader reader, ImportContext context)
        {
        }

        public override void UpdateFileStream(UniqueId entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
        {
        }

        public override void UpdateReferences(UniqueId entity, string oldId, Dictionary<string, string> references, bool removeReferences, ImportContext context)
        {
        }

        public override ChildMergeState MergeChildElement(XmlReader xmlReader, EntityIdentifier entityIdentifier, string xmiId, string uuid, string ouid, string cuid, ImportContext context, ElementImportMode parentImportMode)
        {
            // Elements outside the entities namespace are skipped; an entity element without a
            // type name throws an ImportException, and one with a type name is ignored because
            // UniqueId has no child entities.
            if (xmlReader.NamespaceURI != context.Configuration.EntitiesNamespace)
            {
                return ChildMergeState.Ignore;
            }
            if (this.GetEntityTypeName(xmlReader) == null)
            {
                 throw new ImportException("Child entity must provide a type name.");  
            }
            return ChildMergeState.Ignore;
        }

        public override void SetParent(UniqueId entity, object parent, string parentChildPropertyName, ImportContext context)
        {
            // Only the UniqueIds property links a parent; any other parent type or property name
            // leaves the entity unchanged.
            if(parent is Organization && parentChildPropertyName == "UniqueIds")
            {
                entity.ParentAsOrganization = (Organization) parent;
            }
            else if(parent is Project && parentChildPropertyName == "UniqueIds")
            {
                entity.ParentAsProject = (Project) parent;
            }
        }

        public override bool SupportsUniqueIdentifiers(ImportContext context)
        {
            // Uuid, Ouid and Cuid are kept on the entity itself and converted with XmlConvert in
            // both directions; a malformed string makes the setters throw.
            return true;
        }

        public override void SetUuid(UniqueId entity, string uuid, ImportContext context)
        {
            entity.Uuid = System.Xml.XmlConvert.ToGuid(uuid);
        }

        public override string GetUuid(UniqueId entity, ImportContext context)
        {
            return System.Xml.XmlConvert.ToString(entity.Uuid);
        }

        public override void SetOuid(UniqueId entity, string ouid, ImportContext context)
        {
            entity.Ouid = System.Xml.XmlConvert.ToGuid(ouid);
        }

        public override string GetOuid(UniqueId entity, ImportContext context)
        {
            return System.Xml.XmlConvert.ToString(entity.Ouid);
        }

        public override void SetCuid(UniqueId entity, string cuid, ImportContext context)
        {
            entity.Cuid = System.Xml.XmlConvert.ToGuid(cuid);
        }

        public override string GetCuid(UniqueId entity, ImportContext context)
        {
            return System.Xml.XmlConvert.ToString(entity.Cuid);
        }

        public override void SetIsStub(UniqueId entity, bool value, ImportContext context)
        {
            entity.Stub = value;
        }

        public override bool IsXmiChildElement(string localName, ImportContext context)
        {
            return false;
        }

        public override bool CheckEqualityOnAttributes(UniqueId entity, Dictionary<string, string> attributes, ImportContext context)
        {
			// IdentityValue is compared only if the ignore list allows it, so an excluded
			// attribute never causes inequality.
			IList<string> keys = GetAttributesToIgnoreByUpdate(entity, context);
            if (ExecuteAttributeMerge("IdentityValue", keys))
            {
                if (attributes.ContainsKey("IdentityValue"))
                {
                    if (entity.IdentityValue != System.Xml.XmlConvert.ToInt64(attributes["IdentityValue"]))
                    {
                        return false;
                    }
                }
                else
                {
                    // Without the attribute, only the default 0 counts as equal.
                    if (entity.IdentityValue != 0)
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        public override ComparisionState CheckEqualityOnReferences(UniqueId entity, Dictionary<string, string> references, ImportContext context)
        {
            // If a reference is given but the entity has no stereotype, the result is Inequal. A
            // null id skips the check and gives Equal, and an id whose stereotype is not imported
            // yet gives Unknown. Differing ids give Inequal, as does no reference while the entity
            // still has a stereotype.
            if (references.ContainsKey("StereoType"))
            {
                if (entity.StereoType == null)
                {
                    return ComparisionState.Inequal;
                }
                var stereoTypeId = references["StereoType"];
                if (stereoTypeId != null)
                {
                    var sourceStereoType = context.IStereoTypeImportInstance.QueryNewEntityForOldId(stereoTypeId, context);
                    if (sourceStereoType == null)
                    {
                        return ComparisionState.Unknown;
                    }
                    if (entity.StereoType.Id != sourceStereoType.Id)
                    {
                        return ComparisionState.Inequal;
                    }
                }
            }
            else if (entity.StereoType != null)
            {
                return ComparisionState.Inequal;
            }
			return ComparisionState.Equal;
		}

        public override ComparisionState PerformPreliminaryFileStreamCheck(UniqueId entity, XmlReader reader, ImportContext context)
        {
            // UniqueId has no file streams, so both file stream checks report equality.
            return ComparisionState.Equal;
        }

        public override bool CheckEqualityOnFileStreams(UniqueId entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
        {
            return true;
        }

        public override Dictionary<string, string> GetAttributes(Dictionary<string, string> xmlAttributes, ImportContext context)
        {
            Dictionary<string, string> attributes = new Dictionary<string, string>();
			if(xmlAttributes.ContainsKey("IdentityValue"))
            {
                attributes.Add("IdentityValue", xmlAttributes["IdentityValue"]);
            } else
            {
                // A missing IdentityValue becomes the string "0", so later parsing yields the same
                // default as UpdateAttributes.
                attributes.Add("IdentityValue", System.Xml.XmlConvert.ToString(0));
            }
            return attributes;
        }

        public override Dictionary<string, string> GetReferences(Dictionary<string, string> xmlReferences, ImportContext context)
        {
            var references = new Dictionary<string, string>();
            if (xmlReferences.ContainsKey("StereoType"))
            {
                // Only StereoType is copied; every other entry of the XML references is dropped.
                references.Add("StereoType", xmlReferences["StereoType"]);
            }
            
            return references;
        }

        public override void ReadChildEntities(EntityIdentifier entityIdentifier, ImportContext context)
        {
        }

        public override void RemoveChildren(EntityIdentifier entityIdentifier, ImportContext context, ReplicationPointInformation replicationPoint)
        {
        }

        public override bool TryGetValue(string attributeName, string attributeValue, ImportContext context, out object value)
        {
            value = null;
            // IdentityValue parses to a long; every other name returns false with value null.
            if (attributeName == "IdentityValue")
            {
                value = System.Xml.XmlConvert.ToInt64(attributeValue);
                return true;
            }
            
            return false;
        }

        public override IEnumerable<string> GetReferenceNames(ImportContext context)
        {
            // StereoType is the only reference name, just as IdentityValue is the only attribute
            // name below.
            yield return "StereoType";
        }

        public override IEnumerable<string> GetAttributeNames(ImportContext context)
        {
            yield return "IdentityValue";
        }

        public override IEnumerable<string> GetSingleChildCollectionNames(ImportContext context)
        {
            // The list stays empty because UniqueId has no single-child collections.
            var names = new List<string>();
            
            return names;
        }

        public override void ResetRequiredReferences(UniqueId entity, ImportContext context)
        {
            // Clearing the stereotype undoes what UpdateRequiredReferences assigned.
            entity.StereoType = null;
        }

        public override void EnsureAttributeExists(Dictionary<string, string> attributes, ImportContext context)
        {
            // Forwarded to the base class.
            base.EnsureAttributeExists(attributes, context);
        }

        public override bool IsMergeOrCreateAllowed(XmlReader xmlReader, EntityIdentifier parentIdentifier, string parentChildPropertyName, EntityIdentifier childIdentifier, ImportContextBase contextBase, ElementImportMode parentImportMode)
        {
            // Merging or creating is allowed under any parent property other than UniqueIds, and
            // under UniqueIds only while the configuration creates a variant project or
            // organization. For example, a UniqueId under an Organization's UniqueIds in an
            // ordinary import returns false.
            return 
                parentChildPropertyName != "UniqueIds" || 
                contextBase.Configuration.IsCreateVariantProjectOrOrganization();
        }
    }
}
