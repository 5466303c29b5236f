/*
 * Imports StaticProperty entities, which have five attributes (Name, ValueAsString, IsHidden,
 * IsBuildIn, IsFormat) and no references. GetAttributes normalizes the XML attributes so that
 * every name is present, using an empty string for the text attributes and XmlConvert's "false"
 * for the flags. UpdateAttributes and CheckEqualityOnAttributes then use the same defaults, so
 * writing and comparing agree. Both skip any attribute that GetAttributesToIgnoreByUpdate
 * excludes, checked with ExecuteAttributeMerge. TryGetValue converts a single attribute string
 * into its typed value, SetParent attaches the entity to an IStereoType, and Initialize registers
 * deleted revisions for merges with manual conflict resolution.
 */
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
    public class StaticPropertyImport : EntityImportBase<StaticProperty, ImportContext>
    {
        /// <summary>
        /// The entity has no required references, so there is never anything missing to wait for.
        /// </summary>
        public override RequiredReferencesState UpdateRequiredReferences(StaticProperty entity, object entityId, string oldId, EntityIdentifier parentEntity, string parentChildPropertyName, Dictionary<string, string> references, XmlReader xmlReader, ElementImportMode elementImportMode, ImportContext context)
        {
            return RequiredReferencesState.Set;
        }

        public override void UpdateAttributes(StaticProperty entity, Dictionary<string, string> attributes, ImportContext context)
        {
            // Attributes on this list are not merged and keep the entity's current values. Each
            // attribute below is checked against it on its own.
            IList<string> attributesToIgnore = this.GetAttributesToIgnoreByUpdate(entity, context);
            
            if (ExecuteAttributeMerge("Name", attributesToIgnore))
            {
                // A missing key resets Name to an empty string instead of keeping the old value,
                // so an absent attribute always means the default.
                if (attributes.ContainsKey("Name"))
                {
                    entity.Name = attributes["Name"];
                }
                else
                {
                    entity.Name = String.Empty;
                }
            }
            
            if (ExecuteAttributeMerge("ValueAsString", attributesToIgnore))
            {
                if (attributes.ContainsKey("ValueAsString"))
                {
                    entity.ValueAsString = attributes["ValueAsString"];
                }
                else
                {
                    // An absent ValueAsString becomes an empty string, the same default that
                    // GetAttributes fills in.
                    entity.ValueAsString = String.Empty;
                }
            }
            
            if (ExecuteAttributeMerge("IsHidden", attributesToIgnore))
            {
                if (attributes.ContainsKey("IsHidden"))
                {
                    // XmlConvert.ToBoolean accepts "true", "false", "1" and "0", ignoring
                    // surrounding whitespace, and throws a FormatException for any other text. The
                    // same applies to IsBuildIn and IsFormat.
                    entity.IsHidden = XmlConvert.ToBoolean(attributes["IsHidden"]);
                }
                else
                {
                    // An absent flag resets to false, matching the "false" that GetAttributes
                    // inserts.
                    entity.IsHidden = false;
                }
            }
            
            if (ExecuteAttributeMerge("IsBuildIn", attributesToIgnore))
            {
                if (attributes.ContainsKey("IsBuildIn"))
                {
                    entity.IsBuildIn = XmlConvert.ToBoolean(attributes["IsBuildIn"]);
                }
                else
                {
                    entity.IsBuildIn = false;
                }
            }
            
            if (ExecuteAttributeMerge("IsFormat", attributesToIgnore))
            {
                if (attributes.ContainsKey("IsFormat"))
                {
                    entity.IsFormat = XmlConvert.ToBoolean(attributes["IsFormat"]);
                }
                else
                {
                    entity.IsFormat = false;
                }
            }
            
        }
        
        public override void ReadFileStreamReference(StaticProperty entity, XmlReader reader, ImportContext context)
        {
        }
        
        public override void UpdateFileStream(StaticProperty entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
        {
            return;
        }

        public override void UpdateReferences(StaticProperty entity, string oldId, Dictionary<string, string> references, bool removeReferences, ImportContext context)
        {
        }
        
        /// <summary>
        /// StaticProperty has no child types. Elements outside the entities namespace are rejected,
        /// an element without a type name throws an ImportException, and any named type still ends
        /// as WrongEntity.
        /// </summary>
        public override ChildMergeState MergeChildElement(XmlReader xmlReader, EntityIdentifier entityIdentifier, string xmiId, string uuid, string ouid, string cuid, ImportContext context, ElementImportMode parentImportMode)
        
        {
            if (xmlReader.NamespaceURI != context.Configuration.EntitiesNamespace)
            {
                return ChildMergeState.WrongEntity;
            }
            var typeName = GetEntityTypeName(xmlReader);
            if (typeName == null)
            {
                throw new ImportException("Child entity must provide a type name.");
            }
            
            return ChildMergeState.WrongEntity;
        }
        
        public override void SetParent(StaticProperty entity, object parent, string parentChildPropertyName, ImportContext context)
        {
				// The parent is set only for an IStereoType reached through "StaticProperties";
				// any other combination is ignored and Parent stays unchanged.
				if (parent is IStereoType && parentChildPropertyName == "StaticProperties")
				{
					entity.Parent = (IStereoType)parent;
				}
            			
        }
        
        public override bool SupportsUniqueIdentifiers(ImportContext context)
        {
            return true;
        }

        
        /// <summary>
        /// XmlConvert.ToGuid throws a FormatException on text that is not a valid GUID; the Ouid
        /// and Cuid setters behave the same way.
        /// </summary>
        public override void SetUuid(StaticProperty entity, string uuid, ImportContext context)
        {
            entity.Uuid = XmlConvert.ToGuid(uuid);
        }

        public override string GetUuid(StaticProperty entity, ImportContext context)
        {
            return XmlConvert.ToString(entity.Uuid);
        }
        
        public override void SetOuid(StaticProperty entity, string ouid, ImportContext context)
        {
            entity.Ouid = XmlConvert.ToGuid(ouid);
        }

        public override string GetOuid(StaticProperty entity, ImportContext context)
        {
            return XmlConvert.ToString(entity.Ouid);
        }
        
        public override void SetCuid(StaticProperty entity, string cuid, ImportContext context)
        {
            entity.Cuid = XmlConvert.ToGuid(cuid);
        }

        public override string GetCuid(StaticProperty entity, ImportContext context)
        {
            return XmlConvert.ToString(entity.Cuid);
        }

        public override void SetIsStub(StaticProperty entity, bool value, ImportContext context)
        {
            entity.Stub = value;
        }
        
        public override bool IsXmiChildElement(string localName, ImportContext context)
        {
            return false;
        }
		
        /// <summary>
        /// Returns true only when a revision exists at the merge replication point and the entity's
        /// version is now higher. For example, revision EntityVersion 2 with entity.Version 4 means
        /// the target was changed after that point.
        /// </summary>
        public override bool CheckForModificationsOnTarget(StaticProperty entity, ImportContext context, ReplicationPointInformation mergeReplicationPoint)
        {
            var revision = entity.GetRevisionByRevisionPointId(context.NHibernateSession, mergeReplicationPoint.Id);
			
			if (revision != null && revision.EntityVersion < entity.Version)
            {
                return true;
            }
              
            return false;
        }	

        /// <summary>
        /// Mirrors UpdateAttributes check by check and returns false at the first difference. A
        /// missing key is compared with the same default that UpdateAttributes would write. For
        /// example, with no "IsHidden" key and entity.IsHidden true, the result is false. Ignored
        /// attributes never cause a mismatch.
        /// </summary>
        public override bool CheckEqualityOnAttributes(StaticProperty entity, Dictionary<string, string> attributes, ImportContext context)
        {
            IList<string> attributesToIgnore = this.GetAttributesToIgnoreByUpdate(entity, context);
            
            if (ExecuteAttributeMerge("Name", attributesToIgnore))
            {
                if (attributes.ContainsKey("Name"))
                {
                    // String != in C# compares by ordinal value, so a difference only in letter
                    // case already counts as a change.
                    if (entity.Name != attributes["Name"])
                    {
                        return false;
                    }
                }
                else if (entity.Name != String.Empty)
                {
                    return false;
                }
            }
            
            if (ExecuteAttributeMerge("ValueAsString", attributesToIgnore))
            {
                if (attributes.ContainsKey("ValueAsString"))
                {
                    if (entity.ValueAsString != attributes["ValueAsString"])
                    {
                        return false;
                    }
                }
                else if (entity.ValueAsString != String.Empty)
                {
                    return false;
                }
            }
            
            if (ExecuteAttributeMerge("IsHidden", attributesToIgnore))
            {
                if (attributes.ContainsKey("IsHidden"))
                {
                    // Flags are compared after parsing, so "1" in the XML equals an entity value
                    // of true. Text that does not parse throws instead of returning false.
                    if (entity.IsHidden != XmlConvert.ToBoolean(attributes["IsHidden"]))
                    {
                        return false;
                    }
                }
                else if (entity.IsHidden != false)
                {
                    return false;
                }
            }
            
            if (ExecuteAttributeMerge("IsBuildIn", attributesToIgnore))
            {
                if (attributes.ContainsKey("IsBuildIn"))
                {
                    if (entity.IsBuildIn != XmlConvert.ToBoolean(attributes["IsBuildIn"]))
                    {
                        return false;
                    }
                }
                else if (entity.IsBuildIn != false)
                {
                    return false;
                }
            }
            
            if (ExecuteAttributeMerge("IsFormat", attributesToIgnore))
            {
                if (attributes.ContainsKey("IsFormat"))
                {
                    if (entity.IsFormat != XmlConvert.ToBoolean(attributes["IsFormat"]))
                    {
                        return false;
                    }
                }
                else if (entity.IsFormat != false)
                {
                    return false;
                }
            }
            
            return true;
        }

        /// <summary>
        /// No references exist, so the references can never differ.
        /// </summary>
        public override ComparisionState CheckEqualityOnReferences(StaticProperty entity, Dictionary<string, string> references, ImportContext context)
        {
            return ComparisionState.Equal;
        }

        /// <summary>
        /// There are no file streams, so both file-stream checks report equality.
        /// </summary>
        public override ComparisionState PerformPreliminaryFileStreamCheck(StaticProperty entity, XmlReader reader, ImportContext context)
        {
            return ComparisionState.Equal;
        }

        public override bool CheckEqualityOnFileStreams(StaticProperty entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
        {
            return true;
        }
		
        /// <summary>
        /// The result always holds all five keys, whatever the input contains, and any other XML
        /// attribute is dropped. For example, {"Name": "Size"} becomes Name "Size", ValueAsString
        /// "" and "false" for IsHidden, IsBuildIn and IsFormat.
        /// </summary>
        public override Dictionary<string, string> GetAttributes(Dictionary<string, string> xmlAttributes, ImportContext context)
        {
            Dictionary<string, string> attributes = new Dictionary<string, string>();

			if (xmlAttributes.ContainsKey("Name"))
            {
                attributes.Add("Name", xmlAttributes["Name"]);
            }
            else
            {
                attributes.Add("Name", String.Empty);
            }
            
			if (xmlAttributes.ContainsKey("ValueAsString"))
            {
                attributes.Add("ValueAsString", xmlAttributes["ValueAsString"]);
            }
            else
            {
                attributes.Add("ValueAsString", String.Empty);
            }
            
        	if (xmlAttributes.ContainsKey("IsHidden"))
            {
                attributes.Add("IsHidden", xmlAttributes["IsHidden"]);
            }
            else
            {
                // XmlConvert.ToString(false) writes "false", which the XmlConvert.ToBoolean calls
                // elsewhere read back as false.
                attributes.Add("IsHidden", XmlConvert.ToString(false));
            }
            
			if (xmlAttributes.ContainsKey("IsBuildIn"))
            {
                attributes.Add("IsBuildIn", xmlAttributes["IsBuildIn"]);
            }
            else
            {
                attributes.Add("IsBuildIn", XmlConvert.ToString(false));
            }
            
			if (xmlAttributes.ContainsKey("IsFormat"))
            {
                attributes.Add("IsFormat", xmlAttributes["IsFormat"]);
            }
            else
            {
                attributes.Add("IsFormat", XmlConvert.ToString(false));
            }
            
			
            return attributes;
        }

        /// <summary>
        /// The XML references are ignored because the entity has none.
        /// </summary>
        public override Dictionary<string, string> GetReferences(Dictionary<string, string> xmlReferences, ImportContext context)
        {
            return new Dictionary<string, string>();
        }

        public override void ReadChildEntities(EntityIdentifier entityIdentifier, ImportContext context)
        {
        }
		
        public override void RemoveChildren(EntityIdentifier entityIdentifier, ImportContext context, ReplicationPointInformation replicationPoint)
        {
        }
        
        /// <summary>
        /// Returns true with a typed value for the five known names, and false with a null value
        /// for any other name. Boolean attributes are parsed here and throw on text that is not a
        /// valid boolean.
        /// </summary>
        public override bool TryGetValue(string attributeName, string attributeValue, ImportContext context, out object value)
        {
            value = null;
            
            if (attributeName == "Name")
            {
                value = attributeValue;
                return true;
            }
            
            if (attributeName == "ValueAsString")
            {
                value = attributeValue;
                return true;
            }
            
            if (attributeName == "IsHidden")
            {
                value = XmlConvert.ToBoolean(attributeValue);
                return true;
            }
            
            if (attributeName == "IsBuildIn")
            {
                value = XmlConvert.ToBoolean(attributeValue);
                return true;
            }
            
            if (attributeName == "IsFormat")
            {
                value = XmlConvert.ToBoolean(attributeValue);
                return true;
            }
            

            return false;
        }

        /// <summary>
        /// Uses the revision point of the entity's last revision and falls back to the base
        /// implementation when the entity has no revision.
        /// </summary>
        public override long GetLastRevisionId(StaticProperty entity, ImportContext context)
        {
            var revision = entity.GetLastRevision(context.NHibernateSession);
            if (revision != null)
            {
                return revision.StaticPropertyRevisionPointId;
            }
            return base.GetLastRevisionId(entity, context);
        }

        /// <summary>
        /// Runs only for merges that are not SimpleImport and use manual conflict resolution. Each
        /// deleted StaticProperty of the target project is registered with its ID and revision
        /// point, and empty strings are passed for the other identifier arguments.
        /// </summary>
        public override void Initialize(ImportContextBase context)
        {
            if (context.Configuration.ImportMode != ImportMode.SimpleImport && context.Configuration.ConflictResolutionMode == ConflictResolutionMode.Manual)
            {
				var deletedEntities = StaticPropertyRevisionExtension.GetDeletedEntities(null, context.NHibernateSession, context.TargetProjectUuid);

                foreach (var ser in deletedEntities)
                {
                    EntityRevisionImportIdentifier deletedId = new EntityRevisionImportIdentifier(typeof(StaticProperty), ser.StaticPropertyId, string.Empty, string.Empty, string.Empty, ser.StaticPropertyRevisionPointId);
                    context.ImportInformation.AddDeletedEntity(deletedId);
                }
            }
        }

        public override IEnumerable<string> GetReferenceNames(ImportContext context)
        {
            return new List<string>();
        }
        
        /// <summary>
        /// These are the same five names, in the same order, that GetAttributes, UpdateAttributes
        /// and TryGetValue handle.
        /// </summary>
        public override IEnumerable<string> GetAttributeNames(ImportContext context)
        {
            yield return "Name";
            yield return "ValueAsString";
            yield return "IsHidden";
            yield return "IsBuildIn";
            yield return "IsFormat";
        }
        
        public override IEnumerable<string> GetSingleChildCollectionNames(ImportContext context)
        {
            return new List<string>();
        }

        /// <summary>
        /// The entity has no required references, so there is nothing to reset.
        /// </summary>
        public override void ResetRequiredReferences(StaticProperty entity, ImportContext context)
        {
			
        }

        public override void EnsureAttributeExists(Dictionary<string, string> attributes, ImportContext context)
        {
                
            base.EnsureAttributeExists(attributes, context);
            
        }
    }
}
