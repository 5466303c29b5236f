/*
 * Imports SystemTemplate entities from XML, handling two attributes, Content (base64-encoded
 * bytes) and Name, along with three GUID identifiers and a stub flag. Raw attributes pass through
 * GetAttributes, which fills in any missing one with an empty string. They then go to
 * UpdateAttributes to write them, or to CheckEqualityOnAttributes to compare them, and both skip
 * any attribute that ExecuteAttributeMerge excludes given the ignore list. The entity has no
 * references, file streams or children, so those hooks do nothing or return a positive result. The
 * parent link is set only from a DevelopmentTemplate.
 */
namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Xml;

    using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;

    public class SystemTemplateImport : EntityImportBase<SystemTemplate, ImportContext>
    {
        /// <summary>
        /// The entity carries no references, so this reports that no reference handling is required
        /// without reading the reader or the dictionary.
        /// </summary>
        public override RequiredReferencesState UpdateRequiredReferences(
            SystemTemplate entity,
            object entityId,
            string oldId,
            EntityIdentifier parentEntity,
            string parentChildPropertyName,
            Dictionary<string, string> references,
            XmlReader xmlReader,
            ElementImportMode elementImportMode,
            ImportContext context)
        {
            return RequiredReferencesState.ReferencesStateHandleNotRequired;
        }
        
        public override void UpdateAttributes(SystemTemplate entity, Dictionary<string, string> attributes, ImportContext context)
        {
            // The ignore list is fetched once here and then checked separately for each attribute
            // before that attribute is touched.
            IList<string> attributesToIgnoreByUpdate = GetAttributesToIgnoreByUpdate(entity, context);
            if (this.ExecuteAttributeMerge("Content", attributesToIgnoreByUpdate))
            {
                if (attributes.ContainsKey("Content"))
                {
                    // Convert.FromBase64String throws a FormatException for text that is not valid
                    // base64, which aborts the update partway.
                    entity.Content = Convert.FromBase64String(attributes["Content"]);
                }
                else
                {
                    // Decoding an empty string yields a zero-length array, so a missing Content
                    // attribute clears the bytes to an empty array rather than null.
                    entity.Content = Convert.FromBase64String(string.Empty);
                }
            }

            if (this.ExecuteAttributeMerge("Name", attributesToIgnoreByUpdate))
            {
                if (attributes.ContainsKey("Name"))
                {
                    entity.Name = attributes["Name"];
                }
                else
                {
                    // A missing Name becomes an empty string, the same default that GetAttributes
                    // supplies.
                    entity.Name = string.Empty;
                }
            }
        }

        /// <summary>
        /// These hooks are left empty because the entity has no file stream columns or references
        /// to read or rewrite.
        /// </summary>
        public override void ReadFileStreamReference(SystemTemplate entity, XmlReader reader, ImportContext context)
        {
        }
        
        public override void UpdateFileStream(SystemTemplate entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
        {
        }

        public override void UpdateReferences(SystemTemplate entity, string oldId, Dictionary<string, string> references, bool removeReferences, ImportContext context)
        {
        }

        public override ChildMergeState MergeChildElement(XmlReader xmlReader, EntityIdentifier entityIdentifier, string xmiId, string uuid, string ouid, string cuid, ImportContext context, ElementImportMode parentImportMode)
        {
            // Elements outside the configured entities namespace are accepted without any check.
            if (xmlReader.NamespaceURI != context.Configuration.EntitiesNamespace)
            {
                return ChildMergeState.ChildMergeStateSuccess;
            }

            // An element in the entities namespace must carry a type name, otherwise an
            // ImportException stops the import. Passing the check merges nothing here.
            if (this.GetEntityTypeName(xmlReader) == null)
            {
                throw new ImportException("Child entity must provide a type name.");
            }

            return ChildMergeState.ChildMergeStateSuccess;
        }

        public override void SetParent(SystemTemplate entity, object parent, string parentChildPropertyName, ImportContext context)
        {
            // Both conditions must hold; any other parent type or property name leaves
            // DevelopmentTemplate unchanged.
            if (parent is DevelopmentTemplate && parentChildPropertyName == "SystemTemplates")
            {
                entity.DevelopmentTemplate = (DevelopmentTemplate) parent;
            }
            
        }
            
        public override bool SupportsUniqueIdentifiers(ImportContext context)
        {
            return true;
        }
        
        public override void SetUuid(SystemTemplate entity, string uuid, ImportContext context)
        {
            // XmlConvert.ToGuid throws a FormatException for text that is not a GUID. GetUuid
            // reverses this with XmlConvert.ToString, and the Ouid and Cuid pairs work the same
            // way.
            entity.Uuid = XmlConvert.ToGuid(uuid);
        }

        public override string GetUuid(SystemTemplate entity, ImportContext context)
        {
            return XmlConvert.ToString(entity.Uuid);
        }

        public override void SetOuid(SystemTemplate entity, string ouid, ImportContext context)
        {
            entity.Ouid = XmlConvert.ToGuid(ouid);
        }

        public override string GetOuid(SystemTemplate entity, ImportContext context)
        {
            return XmlConvert.ToString(entity.Ouid);
        }

        public override void SetCuid(SystemTemplate entity, string cuid, ImportContext context)
        {
            entity.Cuid = XmlConvert.ToGuid(cuid);
        }

        public override string GetCuid(SystemTemplate entity, ImportContext context)
        {
            return XmlConvert.ToString(entity.Cuid);
        }
            
        public override void SetIsStub(SystemTemplate entity, bool value, ImportContext context)
        {
            entity.Stub = value;
        }
        
        /// <summary>
        /// No element name is treated as an XMI child of this entity.
        /// </summary>
        public override bool IsXmiChildElement(string localName, ImportContext context)
        {
            return false;
        }
        
        public override bool CheckEqualityOnAttributes(SystemTemplate entity, Dictionary<string, string> attributes, ImportContext context)
        {
            IList<string> attributesToIgnoreByUpdate = GetAttributesToIgnoreByUpdate(entity, context);
            if (this.ExecuteAttributeMerge("Content", attributesToIgnoreByUpdate))
            {
                if (attributes.ContainsKey("Content"))
                {
                    // A null Content always counts as different, even when the incoming value is
                    // empty. For example, a stored null compared with a missing attribute is null
                    // against a zero-length array, so the result is false and an update writes the
                    // empty array. A second comparison after that update then matches.
                    if (entity.Content == null ||
                        !entity.Content.SequenceEqual(Convert.FromBase64String(attributes["Content"])))
                    {
                        return false;
                    }
                }
                else
                {
                    if (entity.Content == null ||
                        !entity.Content.SequenceEqual(Convert.FromBase64String(string.Empty)))
                    {
                        return false;
                    }
                }
            }
            if (this.ExecuteAttributeMerge("Name", attributesToIgnoreByUpdate))
            {
                if (attributes.ContainsKey("Name"))
                {
                    // String inequality is ordinal, so "Main" and "main" differ.
                    if (entity.Name != attributes["Name"])
                    {
                        return false;
                    }
                }
                else
                {
                    if (entity.Name != string.Empty)
                    {
                        return false;
                    }
                }
            }

            // True is returned only when every attribute that is not ignored matches.
            return true;
        }

        /// <summary>
        /// With no references, the comparison always reports equality.
        /// </summary>
        public override ComparisionState CheckEqualityOnReferences(SystemTemplate entity, Dictionary<string, string> references, ImportContext context)
        {
            return ComparisionState.True;
        }
        
        public override ComparisionState PerformPreliminaryFileStreamCheck(SystemTemplate entity, XmlReader reader, ImportContext context)
        {
            return ComparisionState.True;
        }

        public override bool CheckEqualityOnFileStreams(SystemTemplate entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
        {
            return true;
        }

        public override Dictionary<string, string> GetAttributes(Dictionary<string, string> xmlAttributes, ImportContext context)
        {
            // The result always has both keys, with a missing one defaulting to an empty string,
            // and any other input keys are dropped. For example, {Name: "A", X: "1"} gives
            // {Content: "", Name: "A"}.
            Dictionary<string, string> attributes = new Dictionary<string, string>();
            if (xmlAttributes.ContainsKey("Content"))
            {
                attributes.Add("Content", xmlAttributes["Content"]);
            }
            else
            {
                attributes.Add("Content", string.Empty);
            }

            if (xmlAttributes.ContainsKey("Name"))
            {
                attributes.Add("Name", xmlAttributes["Name"]);
            }
            else
            {
                attributes.Add("Name", string.Empty);
            }

            return attributes;
        }

        public override Dictionary<string, string> GetReferences(Dictionary<string, string> xmlReferences, ImportContext context)
        {
            // An empty dictionary is returned because the entity has no references.
            return new Dictionary<string, string>();
        }

        public override void ReadChildEntities(EntityIdentifier entityIdentifier, ImportContext context)
        {
        }

        public override void RemoveChildren(EntityIdentifier entityIdentifier, ImportContext context, ReplicationPointInformation replicationPoint)
        {
        }

        public override bool TryGetValue(string attributeName, string attributeValue,
            ImportContext context, out object value)
        {
            value = null;

            // Names are compared case-sensitively. An unknown name returns false and leaves value
            // null.
            if (attributeName == "Content")
            {
                // Invalid base64 throws here rather than making the method return false.
                value = Convert.FromBase64String(attributeValue);
                return true;
            }

            if (attributeName == "Name")
            {
                value = attributeValue;
                return true;
            }

            return false;
        }

        public override IEnumerable<string> GetReferenceNames(ImportContext context)
        {
            return new List<string>();
        }

        public override IEnumerable<string> GetAttributeNames(ImportContext context)
        {
            // These are the same two names that GetAttributes, UpdateAttributes and TryGetValue
            // handle, yielded lazily in the order Content, then Name.
            yield return "Content";
            yield return "Name";
        }

        public override IEnumerable<string> GetSingleChildCollectionNames(ImportContext context)
        {
            // No single-child collections exist, so an empty list is returned.
            return new List<string>();
        }

        public override void ResetRequiredReferences(SystemTemplate entity, ImportContext context)
        {
        }

        public override void EnsureAttributeExists(Dictionary<string, string> attributes, ImportContext context)
        {
            // The base check runs unchanged, with no extra attributes required by this entity.
            base.EnsureAttributeExists(attributes, context);
        }
    }
}
