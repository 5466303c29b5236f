using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ExportImportBaseComponent;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
	/// <summary>
	/// ExportImportComponent implementation for EntityComponent TextSnippet
	/// </summary>
	public class TextSnippetImport : EntityImportBase<TextSnippet, ImportContext>
	{
        /// <summary> Updates the required references of the entity. </summary>
        public override RequiredReferencesState UpdateRequiredReferences(TextSnippet entity, object entityId, string oldId, EntityIdentifier parentEntity, string parentChildPropertyName, Dictionary<string, string> references, XmlReader xmlReader, ElementImportMode elementImportMode, ImportContext context)
        {
            // Snippets have no required references, so nothing is set at this step.
            return RequiredReferencesState.Missing;
        }

		#region Event Implemetation

		/// <summary>
		/// Updates the attributes of the element.
        /// Required References must be set before updating the attributes
		/// </summary>
		public override void UpdateAttributes(TextSnippet entity, Dictionary<string, string> attributes, ImportContext context)
		{
            IList<string> attributesToIgnoreByUpdate = GetAttributesToIgnoreByUpdate(entity, context);
			// Attributes in the ignore list keep their target value untouched.
			if ( ExecuteAttributeMerge("Name", attributesToIgnoreByUpdate) ) 
			{
				if (attributes.ContainsKey("Name")) 
				{
					entity.Name = attributes["Name"];
				} 
				else 
				{
					// A missing attribute resets the value to empty rather than keeping the
					// current one. This matches the defaults in GetAttributes and
					// CheckEqualityOnAttributes.
					entity.Name = string.Empty;
				}
			}
			
			if ( ExecuteAttributeMerge("Content", attributesToIgnoreByUpdate) ) 
			{
				if (attributes.ContainsKey("Content")) 
				{
					entity.Content = attributes["Content"];
				} 
				else 
				{
					entity.Content = string.Empty;
				}
			}
			
			if ( ExecuteAttributeMerge("Position", attributesToIgnoreByUpdate) ) 
			{
				if (attributes.ContainsKey("Position")) 
				{
					// Throws a FormatException on a non-integer value or one outside the long
					// range. For example, "12" becomes 12.
					entity.Position = XmlConvert.ToInt64(attributes["Position"]);
				} 
				else 
				{
					entity.Position = 0;
				}
			}
		}
			
		/// <summary>
		/// Reads the expected file stream reference
		/// </summary>
		public override void ReadFileStreamReference(TextSnippet entity, XmlReader reader, ImportContext context)
        {
		}
			
		/// <summary>
		/// Updates the selected file stream.
		/// </summary>
		public override void UpdateFileStream(TextSnippet entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
		{
        } 

		/// <summary>
		/// Updates the references of the element.
		/// Entity must be in the database for being linked to it.
		/// </summary>
		public override void UpdateReferences(TextSnippet entity, string oldId, Dictionary<string, string> references, bool removeReferences, ImportContext context)
		{
            if (references.ContainsKey("ContextProject"))
            {
                string xmiRef = references["ContextProject"];
                if (xmiRef != null)
                {
                    // Resolves the exported XMI id to the entity already imported on this side. If
                    // that entity has not been imported yet, it comes back null.
                    Project refEntity = context.ProjectImportInstance.QueryNewEntityForOldId(xmiRef, context);
                    if (refEntity != null)
                    {
                        entity.ContextProject = refEntity;
                    }
                    else
                    {
                        // Insert the missing reference into the import information
                        context.AddMissingReferenceAttribute(xmiRef, entity, oldId, "ContextProject");
                    }
                }
            }
            else if (removeReferences)
            {
                entity.ContextProject = null;
            }
            
            if (references.ContainsKey("ContextOrganization"))
            {
                string xmiRef = references["ContextOrganization"];
                if (xmiRef != null)
                {
                    Organization refEntity = context.OrganizationImportInstance.QueryNewEntityForOldId(xmiRef, context);
                    if (refEntity != null)
                    {
                        entity.ContextOrganization = refEntity;
                    }
                    else
                    {
                        // Insert the missing reference into the import information
                        context.AddMissingReferenceAttribute(xmiRef, entity, oldId, "ContextOrganization");
                    }
                }
            }
            else if (removeReferences)
            {
                entity.ContextOrganization = null;
            }
        }

		/// <summary>
		/// Merges an xmi child element with its corresponding element.
		/// </summary>
        public override ChildMergeState MergeChildElement(XmlReader xmlReader, EntityIdentifier entityIdentifier, string xmiId, string uuid, string ouid, string cuid, ImportContext context, ElementImportMode parentImportMode)
        {
            // Elements from foreign namespaces are rejected without any further checks.
            if (xmlReader.NamespaceURI != context.Configuration.EntitiesNamespace)
            {
                return ChildMergeState.InvalidXmiElement;
            }
            
            // A typed element in the entities namespace still counts as invalid, because snippets
            // have no child elements to merge.
            if (GetEntityTypeName(xmlReader) == null)
            {
                throw new ImportException("Child entity must provide a type name.");
            }

        	return ChildMergeState.InvalidXmiElement;
        }
			 
		/// <summary>
		/// Sets the parent of the given entity, if the parent-collection has not been found.
		/// </summary>
		public override void SetParent(TextSnippet entity, object parent, string parentChildPropertyName, ImportContext context)
		{
            // Only a stereotype arriving through the "TextSnippets" collection can become the
            // parent. Any other parent or property name is ignored.
            if ((parent is IStereoType) && (parentChildPropertyName == "TextSnippets"))
            {
                entity.StereoType = (IStereoType) parent;
            }
		}

		/// <summary>
		/// Returns whether this element supports unique identifiers.
		/// </summary>
		public override bool SupportsUniqueIdentifiers(ImportContext context)
		{
			return true;
		}

		/// <summary>
		/// Updates the uuid of the entity.
		/// </summary>
		public override void SetUuid(TextSnippet entity, string uuid, ImportContext context)
		{
			entity.Uuid = XmlConvert.ToGuid(uuid);
		}

		/// <summary>
		/// Returns the uuid of the entity.
		/// </summary>
		public override string GetUuid(TextSnippet entity, ImportContext context)
		{
			return XmlConvert.ToString(entity.Uuid);
		}

		/// <summary>
		/// Updates the ouid of the entity.
		/// </summary>
		public override void SetOuid(TextSnippet entity, string ouid, ImportContext context)
		{
			entity.Ouid = XmlConvert.ToGuid(ouid);
		}

		/// <summary>
		/// Returns the ouid of the entity.
		/// </summary>
		public override string GetOuid(TextSnippet entity, ImportContext context)
		{
			return XmlConvert.ToString(entity.Ouid);
		}

		/// <summary>
		/// Updates the cuid of the entity.
		/// </summary>
		public override void SetCuid(TextSnippet entity, string cuid, ImportContext context)
		{
			entity.Cuid = XmlConvert.ToGuid(cuid);
		}

		/// <summary>
		/// Returns the cuid of the entity.
		/// </summary>
		public override string GetCuid(TextSnippet entity, ImportContext context)
		{
			return XmlConvert.ToString(entity.Cuid);
		}

		/// <summary>
		/// Updates the Stub status.
		/// </summary>
		public override void SetIsStub(TextSnippet entity, bool value, ImportContext context)
		{
			entity.Stub = value;
		}


        /// <summary>
        /// Returns whether the name is an xmi child element, e.g. connector element.
        /// </summary>
        public override bool IsXmiChildElement(string localName, ImportContext context)
        {
            return false;
        }
        
		/// <summary>
		/// Checks whether the given entity has been modified on the target site.
		/// </summary>
		public override bool CheckForModificationsOnTarget(TextSnippet entity, ImportContext context, ReplicationPointInformation mergeReplicationPoint)
		{
            TextSnippetRevision revisionOfMergePoint = entity.GetRevisionByRevisionPointId(context.NHibernateSession, mergeReplicationPoint.Id);
            // Counts as modified on the target only when the entity's version has moved past the
            // one stored at the merge point. If the merge point has no revision, the entity is
            // treated as unmodified.
            if (revisionOfMergePoint != null && revisionOfMergePoint.EntityVersion < entity.Version)
            {
                return true;
            }

			return false;
		}
			
		/// <summary>
		/// Checks for equality on attributes.
		/// </summary>
		public override bool CheckEqualityOnAttributes(TextSnippet entity, Dictionary<string, string> attributes, ImportContext context)
		{
            IList<string> attributesToIgnoreByUpdate = GetAttributesToIgnoreByUpdate(entity, context);
			if ( ExecuteAttributeMerge("Name", attributesToIgnoreByUpdate) ) 
			{
				if (attributes.ContainsKey("Name")) 
				{
					if (entity.Name != attributes["Name"]) 
					{
						return false;
					}
				} 
				else 
				{
					// A missing attribute counts as empty, which matches the default set by
					// UpdateAttributes.
					if (entity.Name != string.Empty) 
					{
						return false;
					}
				}
			}
			
			if ( ExecuteAttributeMerge("Content", attributesToIgnoreByUpdate) ) 
			{
				if (attributes.ContainsKey("Content")) 
				{
					if (entity.Content != attributes["Content"]) 
					{
						return false;
					}
				} 
				else 
				{
					if (entity.Content != string.Empty) 
					{
						return false;
					}
				}
			}
			
			if ( ExecuteAttributeMerge("Position", attributesToIgnoreByUpdate) ) 
			{
				if (attributes.ContainsKey("Position")) 
				{
					if (entity.Position != XmlConvert.ToInt64(attributes["Position"])) 
					{
						return false;
					}
				} 
				else 
				{
					if (entity.Position != 0) 
					{
						return false;
					}
				}
			}

			return true;
        }
			
		/// <summary>
		/// Checks for equality on references.
		/// </summary>
		public override ComparisionState CheckEqualityOnReferences(TextSnippet entity, Dictionary<string, string> references, ImportContext context)
		{
            if (references.ContainsKey("ContextProject"))
            {
                // The file has the reference but the target entity has none, so the entity counts
                // as modified.
                if (entity.ContextProject == null)
                {
                    return ComparisionState.Modified;
                }
                
                string xmiRef = references["ContextProject"];
                if (xmiRef != null)
                {
                    Project refEntity = context.ProjectImportInstance.QueryNewEntityForOldId(xmiRef, context);
                    // A missing target is reported separately from a difference, so the comparison
                    // can be retried once references are resolved.
                    if (refEntity == null)
                    {
                        return ComparisionState.MissingRefsToTargetEntities;
                    }
                    // Entities are compared by database id, not by object identity.
                    if (entity.ContextProject.Id != refEntity.Id)
                    {
                        return ComparisionState.Modified;
                    }
                }
            }
            else
            {
                // The reference is absent from the file while the target still holds one, so the
                // entity counts as modified.
                if (entity.ContextProject != null)
                {
                    return ComparisionState.Modified;
                }
            }
            
            if (references.ContainsKey("ContextOrganization"))
            {
                if (entity.ContextOrganization == null)
                {
                    return ComparisionState.Modified;
                }
                
                string xmiRef = references["ContextOrganization"];
                if (xmiRef != null)
                {
                    Organization refEntity = context.OrganizationImportInstance.QueryNewEntityForOldId(xmiRef, context);
                    if (refEntity == null)
                    {
                        return ComparisionState.MissingRefsToTargetEntities;
                    }
                    if (entity.ContextOrganization.Id != refEntity.Id)
                    {
                        return ComparisionState.Modified;
                    }
                }
            }
            else
            {
                if (entity.ContextOrganization != null)
                {
                    return ComparisionState.Modified;
                }
            }

			return ComparisionState.UpToDate;
        }

		 /// <summary>
        /// Performs the preliminary file stream check that is required before the real building/updating of the file stream objects can take place.
        /// This can be used to transform values, that are only available as a fileStreamReference	.
        /// </summary>
        public override ComparisionState PerformPreliminaryFileStreamCheck(TextSnippet entity, XmlReader reader, ImportContext context)
        {
            return ComparisionState.UpToDate;
        }

        /// <summary>
		/// Checks for equality on file streams.
		/// </summary>
		public override bool CheckEqualityOnFileStreams(TextSnippet entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
		{
            return true;
		}

		/// <summary>
		/// Returns the set of attributes based on the parsed attributes.
		/// </summary>
		public override Dictionary<string, string> GetAttributes(Dictionary<string, string> xmlAttributes, ImportContext context) 
		{
			// Every attribute is always present in the result, with missing ones defaulted. That
			// lets later lookups index the dictionary without checking keys first.
			var attributes = new Dictionary<string, string>();
			if ( xmlAttributes.ContainsKey("Name") ) 
			{
				attributes.Add("Name", xmlAttributes["Name"]);
			} 
			else 
			{
				attributes.Add("Name", string.Empty);
			}


			if ( xmlAttributes.ContainsKey("Content") ) 
			{
				attributes.Add("Content", xmlAttributes["Content"]);
			} 
			else 
			{
				attributes.Add("Content", string.Empty);
			}


			if ( xmlAttributes.ContainsKey("Position") ) 
			{
				attributes.Add("Position", xmlAttributes["Position"]);
			} 
			else 
			{
				attributes.Add("Position", XmlConvert.ToString(0));
			}

			return attributes;
		}

		/// <summary>
		/// Returns the set of references based on the parsed references.
		/// </summary>
		public override Dictionary<string, string> GetReferences(Dictionary<string, string> xmlReferences, ImportContext context) 
		{
			// Unlike attributes, absent references are left out rather than defaulted, because
			// UpdateReferences uses their absence to mean "clear or keep".
			var references = new Dictionary<string, string>();			
			if (xmlReferences.ContainsKey("ContextProject"))
            {
                references.Add("ContextProject", xmlReferences["ContextProject"]);
            }

			if (xmlReferences.ContainsKey("ContextOrganization"))
            {
                references.Add("ContextOrganization", xmlReferences["ContextOrganization"]);
            }


			return references;
		}
			
		/// <summary>
		/// Reads child entities, if the entity is included as xmi element.
		/// </summary>
		public override void ReadChildEntities(EntityIdentifier entityIdentifier, ImportContext context)
		{
		}

		/// <summary>
		/// Removes any child entities. Used on reimport.
		/// </summary>
		public override void RemoveChildren(EntityIdentifier entityIdentifier, ImportContext context, ReplicationPointInformation replicationPoint)
		{
		}

		public override bool TryGetValue(string attributeName, string attributeValue, ImportContext context, out object value)
		{
			value = null;
			if (attributeName == "Name")
			{
				value = attributeValue;
				return true;
			}

			if (attributeName == "Content")
			{
				value = attributeValue;
				return true;
			}

			if (attributeName == "Position")
			{
				// Parses the value the same way UpdateAttributes does, so a malformed position
				// throws here too.
				value = XmlConvert.ToInt64(attributeValue);
				return true;
			}

			return false;
		}

		/// <summary>
		/// Returns the id of the latest revision that is saved for this entity.
		/// </summary>
		public override long GetLastRevisionId(TextSnippet entity, ImportContext context)
		{
			TextSnippetRevision revision = entity.GetLastRevision(context.NHibernateSession);
			if (revision != null)
			{
				return revision.TextSnippetRevisionPointId;
			}
			else
			{
				// When no revision exists, the base implementation decides the id.
				return base.GetLastRevisionId(entity, context);
			}
		}

		public override void Initialize(ImportContextBase context)
		{
			// Deleted entities are tracked only in merge imports using default conflict
			// resolution. A copy import never registers them.
			if (context.Configuration.ImportMode != ImportMode.Copy && context.Configuration.ConflictResolutionMode == ConflictResolutionMode.Default)
				foreach (var revision in TextSnippetRevisionExtension.GetDeletedEntities(null, context.NHibernateSession, context.TargetProjectUuid))
				{
					// Only the id and revision point are known for a deleted snippet, so its uuid,
					// ouid and cuid are left empty.
					var deletedEntity = new EntityRevisionImportIdentifier(typeof(TextSnippet), revision.TextSnippetId, String.Empty, String.Empty, String.Empty, revision.TextSnippetRevisionPointId);
					context.ImportInformation.AddDeletedEntity(deletedEntity);
				}
		}
        #endregion

        /// <summary>
        /// Returns an enumeration of all reference names.
        /// </summary>
        public override IEnumerable<string> GetReferenceNames(ImportContext context)
        {
            yield return "ContextProject";
            yield return "ContextOrganization";
        }
        
        /// <summary>
        /// Returns an enumeration of all attribute names.
        /// </summary>
        public override IEnumerable<string> GetAttributeNames(ImportContext context)
        {
            yield return "Name";
            yield return "Content";
            yield return "Position";
        }
        
        /// <summary>
        /// Returns an enumeration of all collection names, that do not use ownership.
        /// </summary>
        public override IEnumerable<string> GetSingleChildCollectionNames(ImportContext context)
        {    
            return new List<string>();
        }

        public override void ResetRequiredReferences(TextSnippet entity, ImportContext context)
        {
        }

        public override void EnsureAttributeExists(Dictionary<string, string> attributes, ImportContext context)
        {
            base.EnsureAttributeExists(attributes, context);
        }
    }
}
