#pragma warning disable 108 // Suppress warning regarding new keyword in private properties.

using System;
using System.Collections.Generic;
using System.Xml;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;

using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
    /// <summary>
    /// Implements PatternElementConfigurationImport.
    /// </summary>
    public class PatternElementConfigurationImport : EntityImportBase<PatternElementConfiguration, ImportContext>
    {
        #region XmiImpotInterface Members

        /// <summary>
        /// Sets references to other entities. The processing MUST happen inside this function. This method ops back to initial state when references are not yet available.
        /// </summary>
        /// <param name="entity">Entity to be processed.</param>
        /// <param name="entityId"></param>
        /// <param name="oldId">Old Id of Entity.</param>
        /// <param name="parentEntity">Parent entity. Null if entity is at root level.</param>
        /// <param name="parentChildPropertyName">Name of property defining the relation between parent and child, needed because 
        /// one parent can have more than one child collection.</param>
        /// <param name="references">Dictionary of references. Never null.</param>
        /// <param name="xmlReader">Containing the xml of the entity.</param>
        /// <param name="elementImportMode">ElementImportMode.New, ElementImportMode.Overwritable or ElementImportMode.ExternalReference.</param>
        /// <param name="context">Import context</param>
        /// <returns>Required References State</returns>
        public override RequiredReferencesState UpdateRequiredReferences(PatternElementConfiguration entity, object entityId, string oldId, EntityIdentifier parentEntity, string parentChildPropertyName, Dictionary<string, string> references, XmlReader xmlReader, ElementImportMode elementImportMode, ImportContext context)
        {
            // This stays null unless a PatternElement reference is present and resolves.
            IElement iElement = null;

            if (references.ContainsKey("PatternElement"))
            {
                string iElementId = references["PatternElement"];

                if (!CheckReferenceIsValid(entity, entityId, oldId, iElementId, parentEntity, references, context))
                {
                    // An invalid pattern element reference does not stop the import. The entity is
                    // reported as resolved, and its PatternElement stays null because the
                    // assignment further down is skipped.
                    return RequiredReferencesState.ReferenceOk;
                }

                iElement = context.IElementImportInstance.QueryNewEntityForOldId(iElementId, context);

                if (iElement == null)
                {
                    // The referenced element has not been imported yet. This entity is parked as a
                    // dependent of that element's old id, together with its reader, mode and
                    // parent, so it can be retried once the element exists.
                    context.AddDependentUnsavedEntity(iElementId, oldId, parentEntity, parentChildPropertyName, elementImportMode, xmlReader);
                    // The caller treats this state as "not done yet". Returning before the
                    // assignment leaves entity.PatternElement untouched for the retry.
                    return RequiredReferencesState.ReferenceDependenciesNotResolved;
                }

                // On a retry that now succeeds, the parked entry is dropped so the entity is not
                // processed a second time.
                context.RemoveDependentUnsavedEntityIfExists(iElementId, oldId, parentEntity, xmlReader);
            }

            // This runs for both outcomes. When no PatternElement reference was supplied, iElement
            // is still null, so any existing link is cleared. A missing reference therefore means
            // "no element", not "keep current".
            entity.PatternElement = iElement;

            return RequiredReferencesState.ReferenceOk;
		
        }

        /// <summary>
        /// Sets attributes to entity.
        /// </summary>
        /// <param name="entity">Entity to be processed.</param>
        /// <param name="attributes">Dictionary of attributes. Never null.</param>
        /// <param name="context">Import context.</param>
        public override void UpdateAttributes(PatternElementConfiguration entity, Dictionary<string, string> attributes, ImportContext context)
        {
            // Attributes named in this list are left as stored. Every other attribute is
            // overwritten, including with defaults when the incoming data lacks it.
            IList<string> ignoreNames = GetAttributesToIgnoreByUpdate(entity, context);

            if (ExecuteAttributeMerge("Label", ignoreNames))
            {
                if (attributes.ContainsKey("Label"))
                {
                    entity.Label = attributes["Label"];
                }
                else
                {
                    // A missing attribute resets the value rather than keeping it, so the entity
                    // ends up matching the incoming data exactly.
                    entity.Label = string.Empty;
                }


            }

            if (ExecuteAttributeMerge("Description", ignoreNames))
            {
                if (attributes.ContainsKey("Description"))
                {
                    entity.Description = attributes["Description"];
                }
                else
                {
                    entity.Description = string.Empty;
                }


            }

            if (ExecuteAttributeMerge("Position", ignoreNames))
            {
                if (attributes.ContainsKey("Position"))
                {
                    // This uses XML Schema lexical rules. For example, "42" gives 42, while "4.2"
                    // or an empty string throws.
                    entity.Position = XmlConvert.ToInt64(attributes["Position"]);
                }
                else
                {
                    // The default 0 must match the one used in GetAttributes and
                    // CheckEqualityOnAttributes.
                    entity.Position = 0;
                }


            }

            if (ExecuteAttributeMerge("IsNameReadOnly", ignoreNames))
            {
                if (attributes.ContainsKey("IsNameReadOnly"))
                {
                    // XmlConvert accepts "true", "false", "1" and "0". Any other text, such as
                    // "True", throws.
                    entity.IsNameReadOnly = XmlConvert.ToBoolean(attributes["IsNameReadOnly"]);
                }
                else
                {
                    entity.IsNameReadOnly = false;
                }


            }

            if (ExecuteAttributeMerge("ExcludeElementOnApplyPattern", ignoreNames))
            {
                if (attributes.ContainsKey("ExcludeElementOnApplyPattern"))
                {
                    entity.ExcludeElementOnApplyPattern = XmlConvert.ToBoolean(attributes["ExcludeElementOnApplyPattern"]);
                }
                else
                {
                    entity.ExcludeElementOnApplyPattern = false;
                }

            }



        }

        /// <summary>
        /// Reads XmlStream node for updating of a file stream property of an entity.
        /// </summary>
        /// <param name="entity">Entity to be processed.</param>
        /// <param name="reader">XmlReader.</param>
        /// <param name="context">Import context.</param>
        /// <remarks>This method must (!) be overwritten in entity implementations having non-esi file stream properties.</remarks>
        public override void ReadFileStreamReference(PatternElementConfiguration entity, XmlReader reader, ImportContext context)
        {
        }

        /// <summary>
        /// Sets file stream property of an entity.
        /// </summary>
        /// <param name="entity">Entity to be processed.</param>
        /// <param name="fileStreamColumnName">FileStreamColumnName.</param>
        /// <param name="reader">XmlReader.</param>
        /// <param name="context">Import context.</param>
        /// <remarks>This method must (!) be overwritten in entity implementations having non-esi file stream properties.</remarks>
        public override void UpdateFileStream(PatternElementConfiguration entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
        {
        }

        /// <summary>
        /// Sets references to other entities. The processing MUST happen inside this function.
        /// </summary>
        /// <param name="entity">Entity to be processed.</param>
        /// <param name="oldId">Old Id of Entity.</param>
        /// <param name="references">Dictionary of references. Never null.</param>
        /// <param name="removeReferences">Remove References to other entities.</param>
        /// <param name="context">Import context.</param>
        public override void UpdateReferences(PatternElementConfiguration entity, string oldId, Dictionary<string, string> references, bool removeReferences, ImportContext context)
        {
            // A present key with a null id leaves the current DefaultTargetElement unchanged. Only
            // an absent key, combined with removeReferences, clears it.
            if (references.ContainsKey("DefaultTargetElement"))
            {
                string iElementId = references["DefaultTargetElement"];
                if (iElementId != null)
                {
                    IElement iElement = context.IElementImportInstance.QueryNewEntityForOldId(iElementId, context);
                    if (iElement != null)
                    {
                        entity.DefaultTargetElement = iElement;
                    }
                    else
                    {
                        // The target element is not available yet. The property name is recorded
                        // so the link can be set later, and the current value stays as it is.
                        context.AddMissingReferenceAttribute(iElementId, entity, oldId, "DefaultTargetElement");
                    }
                }
            }
            else if (removeReferences)
            {
                // When the key is absent and removeReferences is false, the existing link is kept.
                // This lets partial data leave references alone.
                entity.DefaultTargetElement = null;
            }
            // This follows the same rules as DefaultTargetElement: null id means unchanged,
            // unresolved means deferred, and absent means cleared only when removeReferences is
            // true.
            if (references.ContainsKey("StereotypeRestrictionForTargetElement"))
            {
                string iStereoTypeId = references["StereotypeRestrictionForTargetElement"];
                if (iStereoTypeId != null)
                {
                    IStereoType iStereoType = context.IStereoTypeImportInstance.QueryNewEntityForOldId(iStereoTypeId, context);
                    if (iStereoType != null)
                    {
                        entity.StereotypeRestrictionForTargetElement = iStereoType;
                    }
                    else
                    {
                        // The stereotype is not imported yet, so the link is deferred under this
                        // property name.
                        context.AddMissingReferenceAttribute(iStereoTypeId, entity, oldId, "StereotypeRestrictionForTargetElement");
                    }
                }
            }
            else if (removeReferences)
            {
                entity.StereotypeRestrictionForTargetElement = null;
            }



        }

        /// <summary>
        /// Merges child entity to entity.
        /// </summary>
        /// <param name="xmlReader">Xml of child.</param>
        /// <param name="entityIdentifier">Parent entity identifier.</param>
        /// <param name="xmiId">Old id of child.</param>
        /// <param name="uuid">UUID of child.</param>
        /// <param name="ouid">OUID of child.</param>
        /// <param name="cuid">OUID of child.</param>
        /// <param name="context">Import Context.</param>
        /// <param name="parentImportMode"></param>
        /// <returns>Inner import task.</returns>
        public override ChildMergeState MergeChildElement(XmlReader xmlReader, EntityIdentifier entityIdentifier, string xmiId, string uuid, string ouid, string cuid, ImportContext context, ElementImportMode parentImportMode)
        {
            // Elements from other namespaces are not entities and are passed over.
            if (xmlReader.NamespaceURI != context.Configuration.EntitiesNamespace)
            {
                return ChildMergeState.Continue;
            }

            string entityTypeName = GetEntityTypeName(xmlReader);

            if (entityTypeName == null)
            {
                // An entity element without a type name cannot be dispatched, so the whole import
                // is aborted.
                throw new ImportException("Child entity must provide a type name.");
            }


            return ChildMergeState.Continue;
        }

        /// <summary>
        /// Sets parentchild relationship.
        /// </summary>
        /// <param name="entity">Entity to be processed.</param>
        /// <param name="parent">Parent of entity.</param>
        /// <param name="parentChildPropertyName">Property to set for parent child relationship.</param>
        /// <param name="context">Import context.</param>
        public override void SetParent(PatternElementConfiguration entity, object parent, string parentChildPropertyName, ImportContext context)
        {
            // The parent is linked only for this exact collection name on a Pattern. Any other
            // parent or property leaves entity.Pattern unset.
            if (parent is Pattern && parentChildPropertyName == "PatternElementConfigurations")
            {
                entity.Pattern = (Pattern)parent;
            }
        }



        /// <summary>
        /// Checks, if entity supports unique identifiers such as uuid, ouid, cuid
        /// </summary>
        /// <returns></returns>
        public override bool SupportsUniqueIdentifiers(ImportContext context)
        {
            // True makes the base import use uuid, ouid and cuid for matching. The setters below
            // therefore expect GUID text.
            return true;
        }

        /// <summary>
        /// Sets an uuid attribute of entity.
        /// </summary>
        /// <param name="entity">Entity to be processed.</param>
        /// <param name="uuid">Sets a string based uuid.</param>
        /// <param name="context">Import Context</param>
        public override void SetUuid(PatternElementConfiguration entity, string uuid, ImportContext context)
        {
            // XmlConvert.ToGuid throws on text that is not a valid GUID. GetUuid writes back in
            // the same XmlConvert form, so values round-trip.
            entity.Uuid = XmlConvert.ToGuid(uuid);
        }

        /// <summary>
        /// Gets an uuid attribute of entity.
        /// </summary>
        /// <param name="entity">Entity to query.</param>
        /// <param name="context">Import Context</param>
        /// <returns>String uuid attribute.</returns>
        public override string GetUuid(PatternElementConfiguration entity, ImportContext context)
        {
            return XmlConvert.ToString(entity.Uuid);
        }

        /// <summary>
        /// Sets an Ouid attribute of an entity.
        /// </summary>
        /// <param name="entity">Entity to be processed.</param>
        /// <param name="ouid">String based OUID.</param>
        /// <param name="context">Import Context.</param>
        public override void SetOuid(PatternElementConfiguration entity, string ouid, ImportContext context)
        {
            entity.Ouid = XmlConvert.ToGuid(ouid);
        }

        /// <summary>
        /// Gets an Ouid attribute of an entity.
        /// </summary>
        /// <param name="entity">Entity to query.</param>
        /// <param name="context">Import Context.</param>
        /// <returns>String based OUID.</returns>
        public override string GetOuid(PatternElementConfiguration entity, ImportContext context)
        {
            return XmlConvert.ToString(entity.Ouid);
        }


        /// <summary>
        /// Sets an OUID attribute of an entity.
        /// </summary>
        /// <param name="entity">Entity to be processed.</param>
        /// <param name="cuid">String OUID</param>
        /// <param name="context">Import Context.</param>
        public override void SetCuid(PatternElementConfiguration entity, string cuid, ImportContext context)
        {
            entity.Cuid = XmlConvert.ToGuid(cuid);
        }

        /// <summary>
        /// Gets an OUID attribute of entity.
        /// </summary>
        /// <param name="entity">Entity to query.</param>
        /// <param name="context">Import Context</param>
        /// <returns>String OUID.</returns>
        public override string GetCuid(PatternElementConfiguration entity, ImportContext context)
        {
            return XmlConvert.ToString(entity.Cuid);
        }

        /// <summary>
        /// Sets an IsStubattribute of entity.
        /// </summary>
        /// <param name="entity">Entity to be processed.</param>
        /// <param name="value">Value to set.</param>
        /// <param name="context">Import Context.</param>
        public override void SetIsStub(PatternElementConfiguration entity, bool value, ImportContext context)
        {
            entity.Stub = value;
        }

        /// <summary>
        /// Checks, if Entity contains local Xml child elements.
        /// </summary>
        /// <param name="localName">Checks, if entity contains entities directly as Xml Child element.</param>
        /// <param name="context">Import Context.</param>
        /// <returns>Returns true, if Entity contains Xml child elements.</returns>
        public override bool IsXmiChildElement(string localName, ImportContext context)
        {
            

            // All children are referenced, not nested as XML nodes.
            return false;
        }

        #endregion

        #region XmiImportMerge


        /// <summary>
        /// Check, if entity has been modified. This function is called only from ProjectImport within MergeFromExternalChangeSet.
        /// </summary>
        /// <param name="entity">Entity to be processed.</param>
        /// <param name="context">Import context.</param>
        /// <param name="mergeReplicationPoint">MergeReplicationPoint since last multi developing export.</param>
        /// <returns>true, if entity has modifications, otherwise false.</returns>
        public override bool CheckForModificationsOnTarget(PatternElementConfiguration entity, ImportContext context, ReplicationPointInformation mergeReplicationPoint)
        {
            // The revision is looked up through the NHibernate session by the replication point's
            // id, so mergeReplicationPoint must not be null.
            PatternElementConfigurationRevision lastMergedRevision = entity.GetRevisionByRevisionPointId(context.NHibernateSession, mergeReplicationPoint.Id);
            
            // Counts as modified only if a revision exists at the merge replication point and the
            // entity's version has moved past it. With no revision at that point, the result is
            // false, so an entity never captured at that point is not reported as changed.
            return (lastMergedRevision != null && lastMergedRevision.EntityVersion < entity.Version);
        }


        /// <summary>
        /// Checks, if attributes have equal values. This function is only called under following circumstances:
        /// - Elements, where entity exists and is overwriteable.
        /// - No modifiications have been done on target
        /// - Merge attempt
        /// </summary>
        /// <param name="entity">Entity to be processed.</param>
        /// <param name="attributes">Dictionary of attributes. Never null.</param>
        /// <param name="context">Import context.</param>
        /// <returns>true, if values of attributes are equal.</returns>
        public override bool CheckEqualityOnAttributes(PatternElementConfiguration entity, Dictionary<string, string> attributes, ImportContext context)
        {
            // Equality must honour the same ignore list as UpdateAttributes. Otherwise an ignored
            // attribute would report a change that the update would never apply.
            IList<string> ignoreNames = GetAttributesToIgnoreByUpdate(entity, context);
            
            if (ExecuteAttributeMerge("Label", ignoreNames))
            {
                if (attributes.ContainsKey("Label"))
                {
                    if (entity.Label != attributes["Label"])
                    {
                        return false;
                    }
                }
                else
                {
                    // An absent attribute stands for the default that UpdateAttributes would
                    // write, an empty string. A non-empty stored label is therefore a difference.
                    if (entity.Label != string.Empty)
                    {
                    	return false;
                    }
                }
                
                
                    
            }
            
            
            
            
            if (ExecuteAttributeMerge("Description", ignoreNames))
            {
                if (attributes.ContainsKey("Description"))
                {
                    if (entity.Description != attributes["Description"])
                    {
                        return false;
                    }
                }
                else
                {
                    if (entity.Description != string.Empty)
                    {
                    	return false;
                    }
                }
                
                
                    
            }
            
            
            
            
            if (ExecuteAttributeMerge("Position", ignoreNames))
            {
                if (attributes.ContainsKey("Position"))
                {
                    // XmlConvert.ToInt64 throws on text that is not a valid xsd:long, so a
                    // malformed Position stops the comparison with an exception rather than
                    // returning false.
                    if (entity.Position != XmlConvert.ToInt64(attributes["Position"]))
                    {
                        return false;
                    }
                }
                else
                {
                    // An absent Position compares against 0, which matches the default written by
                    // UpdateAttributes.
                    if (entity.Position != 0)
                    {
                    	return false;
                    }
                }
                
                
                    
            }
            
            
            
            
            if (ExecuteAttributeMerge("IsNameReadOnly", ignoreNames))
            {
                if (attributes.ContainsKey("IsNameReadOnly"))
                {
                    if (entity.IsNameReadOnly != XmlConvert.ToBoolean(attributes["IsNameReadOnly"]))
                    {
                        return false;
                    }
                }
                else
                {
                    // An absent flag means false, so a stored true is a difference.
                    if (entity.IsNameReadOnly)
                    {
                    	return false;
                    }
                }
                
                
                    
            }
            
            
            
            
            if (ExecuteAttributeMerge("ExcludeElementOnApplyPattern", ignoreNames))
            {
                if (attributes.ContainsKey("ExcludeElementOnApplyPattern"))
                {
                    if (entity.ExcludeElementOnApplyPattern != XmlConvert.ToBoolean(attributes["ExcludeElementOnApplyPattern"]))
                    {
                        return false;
                    }
                }
                else
                {
                    if (entity.ExcludeElementOnApplyPattern)
                    {
                    	return false;
                    }
                }
                
                
                    
            }
            

            return true;
        }

        /// <summary>
        /// Checks, if Related Entities are equal. This function is only called under following circumstances:
        /// - Elements, where entity exists and is overwriteable.
        /// - No modifiications have been done on target
        /// - Merge attempt
        /// </summary>
        /// <param name="entity">Entity to be processed.</param>
        /// <param name="references">Dictionary of references. Never null.</param>
        /// <param name="context">Import context.</param>
        /// <returns>State of comparision.</returns>
        public override ComparisionState CheckEqualityOnReferences(PatternElementConfiguration entity, Dictionary<string, string> references, ImportContext context)
        {
            // Checks run in a fixed order, and the first difference decides the result. A
            // NotComparable on one reference hides differences in the ones checked later.
            if (references.ContainsKey("PatternElement"))
            {
                // The stored side is checked before the id is resolved. A stored null against a
                // present key is NotEqual, even when the incoming id is null.
                if (entity.PatternElement == null)
                {
                    return ComparisionState.NotEqual;
                }

                string iElementId = references["PatternElement"];

                // A present key with a null id is not compared any further and counts as equal for
                // this reference.
                if (iElementId != null)
                {
                    IElement iElement = context.IElementImportInstance.QueryNewEntityForOldId(iElementId, context);
                    if (iElement == null)
                    {
                        // The incoming id cannot be mapped to a new entity yet, so no equality
                        // verdict is possible. This is different from NotEqual.
                        return ComparisionState.NotComparable;
                    }
                    // Comparison is by database Id of the resolved entity, not by object identity
                    // or uuid.
                    if (entity.PatternElement.Id != iElement.Id)
                    {
                        return ComparisionState.NotEqual;
                    }
                }
            }
            else
            {
                // An absent key means "no reference". A stored link therefore makes the entity
                // differ.
                if (entity.PatternElement != null)
                {
                    return ComparisionState.NotEqual;
                }
            }
            // This uses the same rules as PatternElement: stored null against a present key is
            // NotEqual, and an unresolved id is NotComparable.
            if (references.ContainsKey("DefaultTargetElement"))
            {
                if (entity.DefaultTargetElement == null)
                {
                    return ComparisionState.NotEqual;
                }

                string iElementId = references["DefaultTargetElement"];

                if (iElementId != null)
                {
                    IElement iElement = context.IElementImportInstance.QueryNewEntityForOldId(iElementId, context);
                    if (iElement == null)
                    {
                        return ComparisionState.NotComparable;
                    }
                    if (entity.DefaultTargetElement.Id != iElement.Id)
                    {
                        return ComparisionState.NotEqual;
                    }
                }
            }
            else
            {
                if (entity.DefaultTargetElement != null)
                {
                    return ComparisionState.NotEqual;
                }
            }
            // This uses the same rules, applied to the stereotype resolved through the stereotype
            // import instance.
            if (references.ContainsKey("StereotypeRestrictionForTargetElement"))
            {
                if (entity.StereotypeRestrictionForTargetElement == null)
                {
                    return ComparisionState.NotEqual;
                }

                string iStereoTypeId = references["StereotypeRestrictionForTargetElement"];

                if (iStereoTypeId != null)
                {
                    IStereoType iStereoType = context.IStereoTypeImportInstance.QueryNewEntityForOldId(iStereoTypeId, context);
                    if (iStereoType == null)
                    {
                        return ComparisionState.NotComparable;
                    }
                    if (entity.StereotypeRestrictionForTargetElement.Id != iStereoType.Id)
                    {
                        return ComparisionState.NotEqual;
                    }
                }
            }
            else
            {
                if (entity.StereotypeRestrictionForTargetElement != null)
                {
                    return ComparisionState.NotEqual;
                }
            }


            return ComparisionState.Equal;
        }


        /// <summary>
        /// Checks, if fast comparision of two file streams is possible. This function is only called under following circumstances:
        /// - Elements, where entity exists and is overwriteable.
        /// - No modifiications have been done on target
        /// - Merge attempt
        /// </summary>
        /// <param name="entity">Entity to be processed.</param>
        /// <param name="reader">XmlReader.</param>
        /// <param name="context">Import context.</param>
        /// <returns>State of comparision.</returns>
        public override ComparisionState PerformPreliminaryFileStreamCheck(PatternElementConfiguration entity, XmlReader reader, ImportContext context)
        {
            // This entity has no file streams, so the check always reports equal.
            return ComparisionState.Equal;
        }

        /// <summary>
        /// Checks, if values of file stream properties are equal. This function is only called under following circumstances:
        /// - Elements, where entity exists and is overwriteable.
        /// - No modifiications have been done on target
        /// - Merge attempt
        /// </summary>
        /// <param name="entity">Entity to be processed.</param>
        /// <param name="fileStreamColumnName">Column name of filestream.</param>
        /// <param name="reader">XmlReader.</param>
        /// <param name="context">Import context.</param>
        /// <returns>Returns true, if values are equal. This function will only be called if file streams are overwriteable.</returns>
        public override bool CheckEqualityOnFileStreams(PatternElementConfiguration entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
        {
            // There are no file stream properties to compare.
            return true;
        }

        #endregion

        /// <summary>
        /// Get Attributes to be stored for later usage
        /// </summary>
        /// <param name="xmlAttributes">Dictionary of XmlAttributes</param>
        /// <param name="context">Import Context</param>
        /// <returns>Returns Dictionary for later usage, containing all attributes of interest</returns>
        public override Dictionary<string, string> GetAttributes(Dictionary<string, string> xmlAttributes, ImportContext context)
        {
            // Every attribute is always present in the result. Absent ones are filled with the
            // same defaults that UpdateAttributes and the equality check assume, so later lookups
            // never miss a key.
            Dictionary<string, string> importedAttributes = new Dictionary<string, string>();

            
                
            if (xmlAttributes.ContainsKey("Label"))
            {
                importedAttributes.Add("Label", xmlAttributes["Label"]);
            }
            else
            {
                importedAttributes.Add("Label", string.Empty);
            }
            
            
            if (xmlAttributes.ContainsKey("Description"))
            {
                importedAttributes.Add("Description", xmlAttributes["Description"]);
            }
            else
            {
                importedAttributes.Add("Description", string.Empty);
            }
            
            
            if (xmlAttributes.ContainsKey("Position"))
            {
                importedAttributes.Add("Position", xmlAttributes["Position"]);
            }
            else
            {
                // XmlConvert.ToString(0) gives "0", which ToInt64 reads back as 0.
                importedAttributes.Add("Position", XmlConvert.ToString(0));
            }
            
            
            if (xmlAttributes.ContainsKey("IsNameReadOnly"))
            {
                importedAttributes.Add("IsNameReadOnly", xmlAttributes["IsNameReadOnly"]);
            }
            else
            {
                // XmlConvert.ToString(false) gives "false", the form that ToBoolean parses back.
                importedAttributes.Add("IsNameReadOnly", XmlConvert.ToString(false));
            }
            
            
            if (xmlAttributes.ContainsKey("ExcludeElementOnApplyPattern"))
            {
                importedAttributes.Add("ExcludeElementOnApplyPattern", xmlAttributes["ExcludeElementOnApplyPattern"]);
            }
            else
            {
                importedAttributes.Add("ExcludeElementOnApplyPattern", XmlConvert.ToString(false));
            }
            

            return importedAttributes;
        }

        /// <summary>
        /// Stores the references for later import
        /// </summary>
        /// <param name="xmlReferences"></param>
        /// <param name="context">Import Context</param>
        /// <returns>Returns Dictionary for later usage, containing all references of interest</returns>
        public override Dictionary<string, string> GetReferences(Dictionary<string, string> xmlReferences, ImportContext context)
        {
            // Unlike attributes, references are copied only when present. An absent key carries
            // meaning in UpdateReferences and CheckEqualityOnReferences, so no default is
            // inserted.
            Dictionary<string, string> importedReferences = new Dictionary<string, string>();

            if (xmlReferences.ContainsKey("PatternElement"))
            {
                importedReferences.Add("PatternElement", xmlReferences["PatternElement"]);
            }
            
            
            if (xmlReferences.ContainsKey("DefaultTargetElement"))
            {
                importedReferences.Add("DefaultTargetElement", xmlReferences["DefaultTargetElement"]);
            }
            
            
            if (xmlReferences.ContainsKey("StereotypeRestrictionForTargetElement"))
            {
                importedReferences.Add("StereotypeRestrictionForTargetElement", xmlReferences["StereotypeRestrictionForTargetElement"]);
            }
            

            return importedReferences;
        }

        /// <summary>
        /// Read XmlChildEntities after root element import
        /// </summary>
        public override void ReadChildEntities(EntityIdentifier entityIdentifier, ImportContext context)
        {
            // Entity does not contain child entities as Xml-nodes
        }

        /// <summary>
        /// Removes all children from a specified entity before merging new children
        /// </summary>
        public override void RemoveChildren(EntityIdentifier entityIdentifier, ImportContext context, ReplicationPointInformation replicationPoint)
        {
            // Entity does not contain child entities as Xml-nodes
        }

        /// <summary>
        /// This function is only necessary to allow the usage of all predicate-visitors/-expression (e.g. for default filter, etc.)
        /// </summary>
        /// <remarks>Please review solution and contact developer, if borders of attribute set are reached.</remarks>
        public override bool TryGetValue(string attributeName, string attributeValue, ImportContext context, out object value)
        {
            // Set before every return so the out parameter is defined even for unknown names,
            // which return false.
            value = null;

            if (attributeName == "Label")
            {
                value = attributeValue;
                return true;
            }
            
            
            if (attributeName == "Description")
            {
                value = attributeValue;
                return true;
            }
            
            
            if (attributeName == "Position")
            {
                // Values are typed as they are on the entity, long and bool, so predicates compare
                // like types.
                value = XmlConvert.ToInt64(attributeValue);
                return true;
            }
            
            
            if (attributeName == "IsNameReadOnly")
            {
                value = XmlConvert.ToBoolean(attributeValue);
                return true;
            }
            
            
            if (attributeName == "ExcludeElementOnApplyPattern")
            {
                value = XmlConvert.ToBoolean(attributeValue);
                return true;
            }
            

            return false;
        }

        /// <summary>
        /// Retrieves the id of the last revision an entity has (limited to database entities). Do not call on unsaved entities!
        /// </summary>
        /// <param name="entity"></param>
        /// <param name="context"></param>
        /// <returns></returns>
        public override long GetLastRevisionId(PatternElementConfiguration entity, ImportContext context)
        {
            PatternElementConfigurationRevision revision = entity.GetLastRevision(context.NHibernateSession);

            // If the entity has no revision yet, the base class supplies the value. Otherwise the
            // revision point id of the newest revision is used, not the revision's own id.
            return revision == null ? base.GetLastRevisionId(entity, context) : revision.PatternElementConfigurationRevisionPointId;
        }


        /// <summary>
        /// Function is called once at the before import start. You can save project specific informations.
        /// </summary>
        public override void Initialize(ImportContextBase context)
        {
            // Deleted entities are collected only when merging, not replacing, and only when local
            // deletions must override incoming data. In every other combination the list stays
            // empty.
            if (context.Configuration.ImportMode != ImportMode.Replace && context.Configuration.ConflictResolutionMode == ConflictResolutionMode.OverrideTheirChanges)
            {
                IEnumerable<PatternElementConfigurationRevision> deletedEntities = PatternElementConfigurationRevisionExtension.GetDeletedEntities(null, context.NHibernateSession, context.TargetProjectUuid);

                foreach (PatternElementConfigurationRevision deletedRevision in deletedEntities)
                {
                    // Only the entity id and its revision point id identify the deletion. The
                    // three unique-id strings are left empty because a deleted revision is matched
                    // by id here.
                    EntityRevisionImportIdentifier newDeletedImportIdentifier = new EntityRevisionImportIdentifier(typeof(PatternElementConfiguration), deletedRevision.PatternElementConfigurationId, string.Empty, string.Empty, string.Empty, deletedRevision.PatternElementConfigurationRevisionPointId);

                    context.ImportInformation.AddDeletedEntity(newDeletedImportIdentifier);
                }
            }
        }

        /// <summary>
        /// Returns all the references of PatternElementConfigurationImport.
        /// </summary>
        /// <param name="context">ImportContext</param>
        /// <returns>Names of references.</returns>
        public override IEnumerable<string> GetReferenceNames(ImportContext context)
        {
            // The order and spelling must match the keys used in GetReferences and
            // UpdateReferences.
            yield return "PatternElement";
            yield return "DefaultTargetElement";
            yield return "StereotypeRestrictionForTargetElement";
        }

        /// <summary>
        /// Returns all the attributes of PatternElementConfigurationImport.
        /// </summary>
        /// <param name="context">ImportContext.</param>
        /// <returns>Names of attributes.</returns>
        public override IEnumerable<string> GetAttributeNames(ImportContext context)
        {
            // These names must match the keys filled in GetAttributes and read in
            // UpdateAttributes.
            yield return "Label";
            yield return "Description";
            yield return "Position";
            yield return "IsNameReadOnly";
            yield return "ExcludeElementOnApplyPattern";
        }
        /// <summary>
        /// Returns names of child collection
        /// </summary>
        /// <param name="context">ImportContext</param>
        /// <returns>Names of Child collections.</returns>
        public override IEnumerable<string> GetSingleChildCollectionNames(ImportContext context)
        {
            // A fresh empty list is returned because this entity has no single child collections.
            List<string> names = new List<string>();
            
            return names;
        }

        /// <summary>
        /// Resets required references.
        /// </summary>
        /// <param name="entity">Entity to be processed.</param>
        /// <param name="context">Import context.</param>
        public override void ResetRequiredReferences(PatternElementConfiguration entity, ImportContext context)
        {
            // Only the required reference is reset. The optional references are handled by
            // UpdateReferences.
            entity.PatternElement = null;
        }

        /// <summary>
        /// Ensure that all attributes exist.
        /// </summary>
        /// <param name="attributes">Dictionary of attributes for proper entity import.</param>
        /// <param name="context">Import Context.</param>
        public override void EnsureAttributeExists(Dictionary<string, string> attributes, ImportContext context)
        {
            base.EnsureAttributeExists(attributes, context);
        }

        /// <summary>
        /// Function returns a string identifier for the deviance report.
        /// </summary>
        /// <param name="entity">Entity to be processed.</param>
        /// <param name="context">Import context.</param>
        /// <returns>Identifier for deviance report.</returns>
        public override string GetDevianceEntityIdentifier(PatternElementConfiguration entity, ImportContext context)
        {
            if(entity.PatternElement == null)
            {
                // An entity without a pattern element has an empty identifier in the deviance
                // report.
                return string.Empty;
            }

            // Guid.ToString gives the default "D" format with hyphens, which can differ from the
            // XmlConvert form used for uuids elsewhere.
            return entity.PatternElement.Uuid.ToString();
        }
    }
}
