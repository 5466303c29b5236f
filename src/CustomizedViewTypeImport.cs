/*
 * Reads CustomizedViewType entities from the entities namespace of an XMI import and merges them
 * into the target store. Most operations first hand the work to the element handler on the context
 * (IElementImportInstance). They then apply this type's eight attributes, three references and two
 * child collections. The stereotype references are resolved through the stereotype handler, and
 * the children are described through the path and attribute handlers. UpdateAttributes and
 * CheckEqualityOnAttributes use the same attribute names and defaults, so a missing attribute
 * means the default in both. Revision lookups go through the context's NHibernate session.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using NHibernate;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
	/*
CustomizedViewType	
*/

    public class CustomizedViewTypeImport :
        EntityImportBase<CustomizedViewType, ImportContext>
    {
        
        /// <summary>
        /// Only the element handler's answer decides readiness. NotReady is passed on, and any
        /// other state it returns is reported as Ready, because this method checks no references of
        /// its own.
        /// </summary>
        public override RequiredReferencesState UpdateRequiredReferences(CustomizedViewType entity, object entityId, string oldId, EntityIdentifier parentEntity, 
            string parentChildPropertyName, Dictionary<string, string> references, XmlReader xmlReader, ElementImportMode elementImportMode, ImportContext context)
        {
            if (context.IElementImportInstance.UpdateRequiredReferences(entity, entityId, oldId, parentEntity, parentChildPropertyName, references, xmlReader, elementImportMode, context) == RequiredReferencesState.NotReady)
            {
                return RequiredReferencesState.NotReady;
            }
            return RequiredReferencesState.Ready;
        }    
		
        /// <summary>
        /// Base attributes are applied first, then each own attribute not excluded by
        /// GetAttributesToIgnoreByUpdate. An own attribute missing from the dictionary is reset
        /// rather than left alone: the two Guids go to Guid.Empty, the strings and Icon to null,
        /// and the enums to their DefaultValue. These are the same values that
        /// CheckEqualityOnAttributes accepts as unchanged.
        /// </summary>
        public override void UpdateAttributes(CustomizedViewType entity, Dictionary<string, string> attributes, ImportContext context)
        {
            context.IElementImportInstance.UpdateAttributes(entity, attributes, context);
            
            var attributesToIgnore = GetAttributesToIgnoreByUpdate(entity, context);
            
			// ExecuteAttributeMerge gates every attribute against the ignore list; a skipped
			// attribute keeps its current value on the entity.
			if (ExecuteAttributeMerge("ViewUuid", attributesToIgnore))
			{
				if (attributes.ContainsKey("ViewUuid"))
				{
				    // XmlConvert.ToGuid throws FormatException on text that is not a Guid, which
				    // stops the update partway, after the base attributes were already written.
				    entity.ViewUuid = XmlConvert.ToGuid(attributes["ViewUuid"]);
				}
				else
				{
					entity.ViewUuid = Guid.Empty;
				}
			}
			if (ExecuteAttributeMerge("CustomizedViewUuid", attributesToIgnore))
			{
				if (attributes.ContainsKey("CustomizedViewUuid"))
				{
				    entity.CustomizedViewUuid = XmlConvert.ToGuid(attributes["CustomizedViewUuid"]);
				}
				else
				{
					entity.CustomizedViewUuid = Guid.Empty;
				}
			}
			if (ExecuteAttributeMerge("Filter", attributesToIgnore))
			{
				if (attributes.ContainsKey("Filter"))
				{
					entity.Filter = attributes["Filter"];
				}
				else
				{
					entity.Filter = null;
				}
			}
			if (ExecuteAttributeMerge("WorkloadUnit", attributesToIgnore))
			{
				if (attributes.ContainsKey("WorkloadUnit"))
				{
					// Enum text is converted by the context's XmlEnumConvert, the same converter
					// GetAttributes uses to write the default, so a default written there reads
					// back as DefaultValue here.
					entity.WorkloadUnit = context.XmlEnumConvert.ToEnum<WorkloadUnit>(attributes["WorkloadUnit"]);
				}
				else
				{
					entity.WorkloadUnit = WorkloadUnit.DefaultValue;
				}
			}
			if (ExecuteAttributeMerge("TimeUnit", attributesToIgnore))
			{
				if (attributes.ContainsKey("TimeUnit"))
				{
					entity.TimeUnit = context.XmlEnumConvert.ToEnum<TimeUnit>(attributes["TimeUnit"]);
				}
				else
				{
					entity.TimeUnit = TimeUnit.DefaultValue;
				}
			}
			if (ExecuteAttributeMerge("AdditionalSettings", attributesToIgnore))
			{
				if (attributes.ContainsKey("AdditionalSettings"))
				{
					entity.AdditionalSettings = attributes["AdditionalSettings"];
				}
				else
				{
					entity.AdditionalSettings = null;
				}
			}
			if (ExecuteAttributeMerge("ContextMenuConfiguration", attributesToIgnore))
			{
				if (attributes.ContainsKey("ContextMenuConfiguration"))
				{
					entity.ContextMenuConfiguration = attributes["ContextMenuConfiguration"];
				}
				else
				{
					entity.ContextMenuConfiguration = null;
				}
			}
			if (ExecuteAttributeMerge("Icon", attributesToIgnore))
			{
				if (attributes.ContainsKey("Icon"))
				{
				    // Icon travels as base64 text; Convert.FromBase64String throws FormatException
				    // on malformed input.
				    entity.Icon = Convert.FromBase64String(attributes["Icon"]);
				}
				else
				{
				    entity.Icon = null;
				}
			}
        }
                
		/// <summary>
		/// Reading file stream references is forwarded unchanged to the element handler, as is
		/// UpdateFileStream below.
		/// </summary>
		public override void ReadFileStreamReference(CustomizedViewType entity, XmlReader reader, ImportContext context)
        {
            context.IElementImportInstance.ReadFileStreamReference(entity, reader, context);
        }
		
        public override void UpdateFileStream(CustomizedViewType entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
        {
            context.IElementImportInstance.UpdateFileStream(entity, fileStreamColumnName, reader, context);
        }
        
        /// <summary>
        /// After the base references are updated, each of the three references follows the same
        /// rules. A key with a non-null old id is mapped to the newly imported entity; if no such
        /// entity is found, the gap is recorded through AddMissingReferenceAttribute and the
        /// property keeps its value. A key with a null value changes nothing. An absent key clears
        /// the property only when removeReferences is set.
        /// </summary>
        public override void UpdateReferences(CustomizedViewType entity, string oldId, Dictionary<string, string> references, bool removeReferences, ImportContext context)
        {
            context.IElementImportInstance.UpdateReferences(entity, oldId, references, removeReferences, context);
			{ 
				if (references.ContainsKey("ContextElement"))
				{
					var referenceValue = references["ContextElement"];
					if (referenceValue != null)
					{
						// ContextElement is resolved through the element handler, while the two
						// stereotype references below are resolved through the stereotype handler.
						var newEntity = context.IElementImportInstance.QueryNewEntityForOldId(referenceValue, context);
						if (newEntity != null)
						{
							entity.ContextElement = newEntity;
						}
						else
						{
							// The unresolved old id, the owning entity, its own old id and the
							// property name are handed to the context; the property itself is not
							// touched here.
							context.AddMissingReferenceAttribute(referenceValue, entity, oldId, "ContextElement");
						}
					}
				}
				else if (removeReferences)
				{
					entity.ContextElement = null;
				}
			}
			{ 
				if (references.ContainsKey("SourceContextElementStereoType"))
				{
					var referenceValue = references["SourceContextElementStereoType"];
					if (referenceValue != null)
					{
						var newEntity = context.IStereoTypeImportInstance.QueryNewEntityForOldId(referenceValue, context);
						if (newEntity != null)
						{
							entity.SourceContextElementStereoType = newEntity;
						}
						else
						{
							context.AddMissingReferenceAttribute(referenceValue, entity, oldId, "SourceContextElementStereoType");
						}
					}
				}
				else if (removeReferences)
				{
					entity.SourceContextElementStereoType = null;
				}
			}
			{ 
				if (references.ContainsKey("TargetContextElementStereoType"))
				{
					var referenceValue = references["TargetContextElementStereoType"];
					if (referenceValue != null)
					{
						var newEntity = context.IStereoTypeImportInstance.QueryNewEntityForOldId(referenceValue, context);
						if (newEntity != null)
						{
							entity.TargetContextElementStereoType = newEntity;
						}
						else
						{
							context.AddMissingReferenceAttribute(referenceValue, entity, oldId, "TargetContextElementStereoType");
						}
					}
				}
				else if (removeReferences)
				{
					entity.TargetContextElementStereoType = null;
				}
			}
        }

        /// <summary>
        /// Returns the element handler's result when it has decided. Otherwise it handles only
        /// elements in the configured entities namespace whose local name is one of this type's two
        /// collections, and returns Unknown for anything else.
        /// </summary>
        public override ChildMergeState MergeChildElement(XmlReader xmlReader, EntityIdentifier entityIdentifier, string xmiId, string uuid, string ouid, string cuid, ImportContext context, ElementImportMode parentImportMode)
        {
            // The element handler gets the first chance at the child. Any result other than Unhandled
            // or MergedByBase means it has already decided, so this type's collections are not
            // tried.
            var mergeState = context.IElementImportInstance.MergeChildElement(xmlReader, entityIdentifier, xmiId, uuid, ouid, cuid, context, parentImportMode);
            if ((mergeState != ChildMergeState.Unhandled) && 
                (mergeState != ChildMergeState.MergedByBase))
            {
                return mergeState;
            }

            // Children from another namespace are not handled here, so Unknown is returned before
            // the type name is read.
            if (xmlReader.NamespaceURI != context.Configuration.EntitiesNamespace)
            {
                return ChildMergeState.Unknown;
            }

            // A child in the entities namespace without a type name is raised as an
            // ImportException instead of being skipped as Unknown.
            var entityName = GetEntityTypeName(xmlReader);
			if (entityName == null)
			{
				throw new ImportException("Child entity must provide a type name.");
			}

			// MergeChildCollection may fill this by ref with an existing child to be deleted, and
			// MergeOrCreateEntity then receives it.
			EntityImportIdentifier childEntityToDelete = null;
            switch (xmlReader.LocalName)
            {
                case "CustomizedViewTypePaths":
                    // In Create mode the collection merge step is skipped, so the child goes
                    // straight to MergeOrCreateEntity with childEntityToDelete still null.
                    if (context.Configuration.ImportMode != ImportMode.Create)
                    {
                        MergeChildCollection(xmlReader, entityIdentifier, "CustomizedViewTypePaths",
                            entityName, xmiId, uuid, ouid, cuid, context, parentImportMode, ref childEntityToDelete);
                    }
                    return MergeOrCreateEntity(xmlReader, entityName, entityIdentifier, "CustomizedViewTypePaths", childEntityToDelete, context, parentImportMode);

                case "CustomizedViewAttributes":
                    if (context.Configuration.ImportMode != ImportMode.Create)
                    {
                        MergeChildCollection(xmlReader, entityIdentifier, "CustomizedViewAttributes",
                            entityName, xmiId, uuid, ouid, cuid, context, parentImportMode, ref childEntityToDelete);
                    }
                    return MergeOrCreateEntity(xmlReader, entityName, entityIdentifier, "CustomizedViewAttributes", childEntityToDelete, context, parentImportMode);
		
				default:
        		    break;
            }
            return ChildMergeState.Unknown;
        }

        /// <summary>
        /// Parent assignment is left to the element handler for every child property name.
        /// </summary>
        public override void SetParent(CustomizedViewType entity, object parent, string parentChildPropertyName, ImportContext context)
        {
			context.IElementImportInstance.SetParent(entity, parent, parentChildPropertyName, context);
        }

        public override bool SupportsUniqueIdentifiers(ImportContext context)
        {
            return context.IElementImportInstance.SupportsUniqueIdentifiers(context);
        }

        /// <summary>
        /// Uuid, ouid, cuid and stub handling, like SupportsUniqueIdentifiers above, are forwarded
        /// unchanged to the element handler.
        /// </summary>
        public override void SetUuid(CustomizedViewType entity, string uuid, ImportContext context)
        {
            context.IElementImportInstance.SetUuid(entity, uuid, context);
        }
        
        public override string GetUuid(CustomizedViewType entity, ImportContext context)
        {
            return context.IElementImportInstance.GetUuid(entity, context);
        }        

        public override void SetOuid(CustomizedViewType entity, string ouid, ImportContext context)
        {
            context.IElementImportInstance.SetOuid(entity, ouid, context);
        }
        
        public override string GetOuid(CustomizedViewType entity, ImportContext context)
        {
            return context.IElementImportInstance.GetOuid(entity, context);
        }        

        public override void SetCuid(CustomizedViewType entity, string cuid, ImportContext context)
        {
            context.IElementImportInstance.SetCuid(entity, cuid, context);
        }
        
        public override string GetCuid(CustomizedViewType entity, ImportContext context)
        {
            return context.IElementImportInstance.GetCuid(entity, context);
        }        

        public override void SetIsStub(CustomizedViewType entity, bool value, ImportContext context)
        {
            context.IElementImportInstance.SetIsStub(entity, value, context);
        }

        /// <summary>
        /// The element handler's child names are accepted first. Of the remaining names, only the
        /// two collection names return true; every other name returns false.
        /// </summary>
        public override bool IsXmiChildElement(string localName, ImportContext context)
        {
            if (context.IElementImportInstance.IsXmiChildElement(localName, context))
            {
                return true;
            }
            
            var isXmiChildElement = false;
            switch(localName)
            {
					case "CustomizedViewTypePaths":
						isXmiChildElement = true;
						break;
					case "CustomizedViewAttributes":
						isXmiChildElement = true;
						break;
            }
            return isXmiChildElement;
        }

        public override bool CheckForModificationsOnTarget(CustomizedViewType entity, ImportContext context, ReplicationPointInformation mergeReplicationPoint)
        {
            // Looks up the revision recorded for this entity at the merge replication point. If
            // the entity's Version is now higher than the version stored in that revision, the
            // target changed after that point: revision EntityVersion 3 with entity Version 5
            // returns true. No revision at that point, or an equal version, returns false.
            var revision = entity.GetRevisionByRevisionPointId(context.NHibernateSession, mergeReplicationPoint.Id);
            if (revision != null && revision.EntityVersion < entity.Version)
            {
                return true;
            }

            return false;
        }
        
        /// <summary>
        /// Mirrors UpdateAttributes: each own attribute not on the ignore list must equal what
        /// UpdateAttributes would write, and a missing attribute must match the default. The first
        /// difference returns false at once. The base attributes are compared only after all own
        /// attributes pass.
        /// </summary>
        public override bool CheckEqualityOnAttributes(CustomizedViewType entity, Dictionary<string, string> attributes, ImportContext context)
        {
            var attributesToIgnore = GetAttributesToIgnoreByUpdate(entity, context);
            
			if (ExecuteAttributeMerge("ViewUuid", attributesToIgnore))
			{
				if (attributes.ContainsKey("ViewUuid"))
				{
                    if (entity.ViewUuid != XmlConvert.ToGuid(attributes["ViewUuid"]))
                    {
						return false;
					}
				}
				else if (entity.ViewUuid != Guid.Empty)
				{
					return false;
				}
			}
			if (ExecuteAttributeMerge("CustomizedViewUuid", attributesToIgnore))
			{
				if (attributes.ContainsKey("CustomizedViewUuid"))
				{
                    if (entity.CustomizedViewUuid != XmlConvert.ToGuid(attributes["CustomizedViewUuid"]))
                    {
						return false;
					}
				}
				else if (entity.CustomizedViewUuid != Guid.Empty)
				{
					return false;
				}
			}
			if (ExecuteAttributeMerge("Filter", attributesToIgnore))
			{
				if (attributes.ContainsKey("Filter"))
				{
					if (entity.Filter != attributes["Filter"])
					{
						return false;
					}
				}
				else if (entity.Filter != null)
				{
					return false;
				}
			}
			if (ExecuteAttributeMerge("WorkloadUnit", attributesToIgnore))
			{
				if (attributes.ContainsKey("WorkloadUnit"))
				{
                    if (entity.WorkloadUnit != context.XmlEnumConvert.ToEnum<WorkloadUnit>(attributes["WorkloadUnit"]))
                    {
						return false;
					}
				}
				else if (entity.WorkloadUnit != WorkloadUnit.DefaultValue)
				{
					return false;
				}
			}
			if (ExecuteAttributeMerge("TimeUnit", attributesToIgnore))
			{
				if (attributes.ContainsKey("TimeUnit"))
				{
                    if (entity.TimeUnit != context.XmlEnumConvert.ToEnum<TimeUnit>(attributes["TimeUnit"]))
                    {
						return false;
					}
				}
				else if (entity.TimeUnit != TimeUnit.DefaultValue)
				{
					return false;
				}
			}
			if (ExecuteAttributeMerge("AdditionalSettings", attributesToIgnore))
			{
				if (attributes.ContainsKey("AdditionalSettings"))
				{
					if (entity.AdditionalSettings != attributes["AdditionalSettings"])
					{
						return false;
					}
				}
				else if (entity.AdditionalSettings != null)
				{
					return false;
				}
			}
			if (ExecuteAttributeMerge("ContextMenuConfiguration", attributesToIgnore))
			{
				if (attributes.ContainsKey("ContextMenuConfiguration"))
				{
					if (entity.ContextMenuConfiguration != attributes["ContextMenuConfiguration"])
					{
						return false;
					}
				}
				else if (entity.ContextMenuConfiguration != null)
				{
					return false;
				}
			}
			if (ExecuteAttributeMerge("Icon", attributesToIgnore))
			{
				if (attributes.ContainsKey("Icon"))
				{
				    // Icon is compared byte by byte with SequenceEqual, and an entity without an
				    // icon is unequal to any Icon attribute that is present.
				    if (entity.Icon == null ||
				        !entity.Icon.SequenceEqual(Convert.FromBase64String(attributes["Icon"])))
				    {
						return false;
					}
				}
				else if (entity.Icon != null)
				{
					return false;
				}
			}
		    if (!context.IElementImportInstance.CheckEqualityOnAttributes(entity, attributes, context))
		    {
		        return false;
		    }
			return true;
        }

        /// <summary>
        /// Own references are compared before the base references, and the first result that is not
        /// Equal is returned. MissingReference means the old id has no imported entity yet, so
        /// equality cannot be decided. Referenced entities are matched by Id, not by instance.
        /// </summary>
        public override ComparisionState CheckEqualityOnReferences(CustomizedViewType entity, Dictionary<string, string> references, ImportContext context)
        {
			{ 
				if (references.ContainsKey("ContextElement"))
				{
					// When the key is present, the entity must already hold a reference, so this
					// returns NotEqual before the value is looked at, even when the value is null.
					// A present key with a null value and a set reference passes this check.
					if (entity.ContextElement == null)
					{
						return ComparisionState.NotEqual;
					}
					var referenceValue = references["ContextElement"];
					if (referenceValue != null)
					{
						var referencedEntity = context.IElementImportInstance.QueryNewEntityForOldId(referenceValue, context);
						if (referencedEntity == null)
						{
							return ComparisionState.MissingReference;
						}
						if (entity.ContextElement.Id != referencedEntity.Id)
						{
							return ComparisionState.NotEqual;
						}
					}
				}
				else if (entity.ContextElement != null)
				{
					return ComparisionState.NotEqual;
				}
			}
			{ 
				if (references.ContainsKey("SourceContextElementStereoType"))
				{
					if (entity.SourceContextElementStereoType == null)
					{
						return ComparisionState.NotEqual;
					}
					var referenceValue = references["SourceContextElementStereoType"];
					if (referenceValue != null)
					{
						var referencedEntity = context.IStereoTypeImportInstance.QueryNewEntityForOldId(referenceValue, context);
						if (referencedEntity == null)
						{
							return ComparisionState.MissingReference;
						}
						if (entity.SourceContextElementStereoType.Id != referencedEntity.Id)
						{
							return ComparisionState.NotEqual;
						}
					}
				}
				else if (entity.SourceContextElementStereoType != null)
				{
					return ComparisionState.NotEqual;
				}
			}
			{ 
				if (references.ContainsKey("TargetContextElementStereoType"))
				{
					if (entity.TargetContextElementStereoType == null)
					{
						return ComparisionState.NotEqual;
					}
					var referenceValue = references["TargetContextElementStereoType"];
					if (referenceValue != null)
					{
						var referencedEntity = context.IStereoTypeImportInstance.QueryNewEntityForOldId(referenceValue, context);
						if (referencedEntity == null)
						{
							return ComparisionState.MissingReference;
						}
						if (entity.TargetContextElementStereoType.Id != referencedEntity.Id)
						{
							return ComparisionState.NotEqual;
						}
					}
				}
				else if (entity.TargetContextElementStereoType != null)
				{
					return ComparisionState.NotEqual;
				}
			}

            // The base comparison runs only when all three own references agreed; any state it
            // reports other than Equal is returned as it is.
            var baseState = context.IElementImportInstance.CheckEqualityOnReferences(entity, references, context);
            if (baseState != ComparisionState.Equal)
            {
                return baseState;
            }
            return ComparisionState.Equal;
        }
        
        /// <summary>
        /// This method checks no file streams of its own, so the element handler's state decides
        /// the result.
        /// </summary>
        public override ComparisionState PerformPreliminaryFileStreamCheck(CustomizedViewType entity, XmlReader reader, ImportContext context)
        {
            var baseState = context.IElementImportInstance.PerformPreliminaryFileStreamCheck(entity, reader, context);
            if (baseState != ComparisionState.Equal)
            {
                return baseState;
            }
            return ComparisionState.Equal;
        }

        /// <summary>
        /// Returns true only when the element handler finds the named file stream equal.
        /// </summary>
        public override bool CheckEqualityOnFileStreams(CustomizedViewType entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
        {
            if (!context.IElementImportInstance.CheckEqualityOnFileStreams(entity, fileStreamColumnName, reader, context))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Builds the normalized attribute dictionary by copying the element handler's attributes
        /// first, then this type's. ViewUuid, CustomizedViewUuid, WorkloadUnit and TimeUnit are
        /// always present in the result, filled with the XML text of their defaults when absent.
        /// Filter, AdditionalSettings, ContextMenuConfiguration and Icon are copied only when
        /// given. Dictionary.Add throws ArgumentException if the element handler already returned
        /// one of these keys.
        /// </summary>
        public override Dictionary<string, string> GetAttributes(Dictionary<string, string> xmlAttributes, ImportContext context)
        {
            var resultingAttributes = new Dictionary<string, string>();
			foreach (var keyValuePair in context.IElementImportInstance.GetAttributes(xmlAttributes, context))
			{
				resultingAttributes.Add(keyValuePair.Key, keyValuePair.Value);
			}
			if (xmlAttributes.ContainsKey("ViewUuid"))
			{
				resultingAttributes.Add("ViewUuid", xmlAttributes["ViewUuid"]);
			}
			else
			{
				// XmlConvert.ToString writes Guid.Empty in the form XmlConvert.ToGuid reads back,
				// so a defaulted value round-trips through UpdateAttributes.
				resultingAttributes.Add("ViewUuid", XmlConvert.ToString(Guid.Empty));
			}
			if (xmlAttributes.ContainsKey("CustomizedViewUuid"))
			{
				resultingAttributes.Add("CustomizedViewUuid", xmlAttributes["CustomizedViewUuid"]);
			}
			else
			{
				resultingAttributes.Add("CustomizedViewUuid", XmlConvert.ToString(Guid.Empty));
			}
			if (xmlAttributes.ContainsKey("Filter"))
			{
				resultingAttributes.Add("Filter", xmlAttributes["Filter"]);
			}
			if (xmlAttributes.ContainsKey("WorkloadUnit"))
			{
				resultingAttributes.Add("WorkloadUnit", xmlAttributes["WorkloadUnit"]);
			}
			else
			{
				resultingAttributes.Add("WorkloadUnit", context.XmlEnumConvert.ToString(WorkloadUnit.DefaultValue));
			}
			if (xmlAttributes.ContainsKey("TimeUnit"))
			{
				resultingAttributes.Add("TimeUnit", xmlAttributes["TimeUnit"]);
			}
			else
			{
				resultingAttributes.Add("TimeUnit", context.XmlEnumConvert.ToString(TimeUnit.DefaultValue));
			}
			if (xmlAttributes.ContainsKey("AdditionalSettings"))
			{
				resultingAttributes.Add("AdditionalSettings", xmlAttributes["AdditionalSettings"]);
			}
			if (xmlAttributes.ContainsKey("ContextMenuConfiguration"))
			{
				resultingAttributes.Add("ContextMenuConfiguration", xmlAttributes["ContextMenuConfiguration"]);
			}
			if (xmlAttributes.ContainsKey("Icon"))
			{
				resultingAttributes.Add("Icon", xmlAttributes["Icon"]);
			}
            return resultingAttributes;
        }

        /// <summary>
        /// References are copied the same way but without defaults. An absent reference stays
        /// absent: CheckEqualityOnReferences then expects no reference on the entity, and
        /// UpdateReferences clears the property only when removeReferences is set.
        /// </summary>
        public override Dictionary<string, string> GetReferences(Dictionary<string, string> xmlReferences, ImportContext context)
        {
            var resultingReferences = new Dictionary<string, string>();
			foreach (var keyValuePair in context.IElementImportInstance.GetReferences(xmlReferences, context))
			{
				resultingReferences.Add(keyValuePair.Key, keyValuePair.Value);
			}
			if (xmlReferences.ContainsKey("ContextElement"))
			{
				resultingReferences.Add("ContextElement", xmlReferences["ContextElement"]);
			}
			if (xmlReferences.ContainsKey("SourceContextElementStereoType"))
			{
				resultingReferences.Add("SourceContextElementStereoType", xmlReferences["SourceContextElementStereoType"]);
			}
			if (xmlReferences.ContainsKey("TargetContextElementStereoType"))
			{
				resultingReferences.Add("TargetContextElementStereoType", xmlReferences["TargetContextElementStereoType"]);
			}
            return resultingReferences;
        }

        /// <summary>
        /// Registers the existing children with ImportInformation: the element handler's children
        /// first, then the paths, then the attributes.
        /// </summary>
        public override void ReadChildEntities(EntityIdentifier entityIdentifier, ImportContext context)
        {
            context.IElementImportInstance.ReadChildEntities(entityIdentifier, context);
            ReadCustomizedViewTypePathsChild(entityIdentifier, context);
			ReadCustomizedViewAttributesChild(entityIdentifier, context);
		}

        /// <summary>
        /// Removes this type's two collections before the element handler's children, the reverse
        /// of the order ReadChildEntities uses.
        /// </summary>
        public override void RemoveChildren(EntityIdentifier entityIdentifier, ImportContext context, ReplicationPointInformation replicationPoint)
        {
            RemoveChildrenFromCollection("CustomizedViewTypePaths", entityIdentifier, context, replicationPoint);
			RemoveChildrenFromCollection("CustomizedViewAttributes", entityIdentifier, context, replicationPoint);
			context.IElementImportInstance.RemoveChildren(entityIdentifier, context, replicationPoint);
        }

        /// <summary>
        /// Converts one attribute value to the type its property holds, using the same conversions
        /// as UpdateAttributes. Own names are tested first, so a same-named attribute of the
        /// element handler is never reached; TimeUnit with valid enum text, for example, returns
        /// true and the enum value. Other names fall through to the element handler, whose answer
        /// and value are returned.
        /// </summary>
        public override bool TryGetValue(string attributeName, string attributeValue, ImportContext context, out object value)
        {
            // value must be assigned before any return because it is an out parameter; the base
            // call below overwrites it.
            value = null;
            
                if (attributeName == "ViewUuid")
                {
                    // Parsing errors are not caught here: bad Guid or base64 text throws
                    // FormatException instead of returning false.
                    value = XmlConvert.ToGuid(attributeValue);
                    return true;
                }

                if (attributeName == "CustomizedViewUuid")
                {
                    value = XmlConvert.ToGuid(attributeValue);
                    return true;
                }

                if (attributeName == "Filter")
                {
                    value = attributeValue;
                    return true;
                }

                if (attributeName == "WorkloadUnit")
                {
                    value = context.XmlEnumConvert.ToEnum<WorkloadUnit>(attributeValue);
                    return true;
                }

                if (attributeName == "TimeUnit")
                {
                    value = context.XmlEnumConvert.ToEnum<TimeUnit>(attributeValue);
                    return true;
                }

                if (attributeName == "AdditionalSettings")
                {
                    value = attributeValue;
                    return true;
                }

                if (attributeName == "ContextMenuConfiguration")
                {
                    value = attributeValue;
                    return true;
                }

                if (attributeName == "Icon")
                {
                    value = Convert.FromBase64String(attributeValue);
                    return true;
                }

            if (context.IElementImportInstance.TryGetValue(attributeName, attributeValue, context, out value))
            {
                return true;
            }

            return false;
        }

		/// <summary>
		/// Prefers the revision point id of the entity's newest revision; an entity with no
		/// revision falls back to the base class result.
		/// </summary>
		public override long GetLastRevisionId(CustomizedViewType entity, ImportContext context)
		{
			var lastRevision = entity.GetLastRevision(context.NHibernateSession);
            if (lastRevision != null)
            {
                return lastRevision.CustomizedViewTypeRevisionPointId;
            }
			return base.GetLastRevisionId(entity, context);
		}
		
        public override void Initialize(ImportContextBase context)
        {
            // Runs only when merging into existing data with automatic conflict resolution. Each
            // entity returned by GetDeletedEntities for the target project is registered as
            // deleted, identified by its id and revision point id. The uuid, ouid and cuid parts
            // are left as empty strings.
            if (context.Configuration.ImportMode != ImportMode.Create && context.Configuration.ConflictResolutionMode == ConflictResolutionMode.Automatic)
            {
                var rootDeletedEntities = CustomizedViewTypeRevisionExtension.GetDeletedEntities(null, context.NHibernateSession, context.TargetProjectUuid);
                foreach (var rootDeletedEntity in rootDeletedEntities)
                {
                    var entityIdentifier = new EntityRevisionImportIdentifier(typeof(CustomizedViewType), rootDeletedEntity.CustomizedViewTypeId, string.Empty, string.Empty, string.Empty, rootDeletedEntity.CustomizedViewTypeRevisionPointId);
                    context.ImportInformation.AddDeletedEntity(entityIdentifier);
                }                
            }
        }

        /// <summary>
        /// Yields the element handler's reference names before this type's three; GetAttributeNames
        /// below uses the opposite order, own names first.
        /// </summary>
        public override IEnumerable<string> GetReferenceNames(ImportContext context)
		{
			foreach (var referenceName in context.IElementImportInstance.GetReferenceNames(context))
			{
				yield return referenceName;
			}
			yield return "ContextElement";
			yield return "SourceContextElementStereoType";
			yield return "TargetContextElementStereoType";
		}

        public override IEnumerable<string> GetAttributeNames(ImportContext context)
        {
			yield return "ViewUuid";
			yield return "CustomizedViewUuid";
			yield return "Filter";
			yield return "WorkloadUnit";
			yield return "TimeUnit";
			yield return "AdditionalSettings";
			yield return "ContextMenuConfiguration";
			yield return "Icon";
            foreach (var attributeName in context.IElementImportInstance.GetAttributeNames(context))
            {
                yield return attributeName;
            }            
        }

        /// <summary>
        /// No collection names of this type are added, so only the element handler's names are
        /// yielded.
        /// </summary>
        public override IEnumerable<string> GetSingleChildCollectionNames(ImportContext context)
        {
            foreach (var collectionName in context.IElementImportInstance.GetSingleChildCollectionNames(context))
            {
                yield return collectionName;
            }            
        }

        /// <summary>
        /// Nothing of this type is reset here; resetting required references is left to the element
        /// handler.
        /// </summary>
        public override void ResetRequiredReferences(CustomizedViewType entity, ImportContext context)
        {
            context.IElementImportInstance.ResetRequiredReferences(entity, context);
        }

		
        /// <summary>
        /// Only forwards to the base class; unlike most other overrides here, the element handler
        /// is not consulted.
        /// </summary>
        public override void EnsureAttributeExists(Dictionary<string, string> attributes, ImportContext context)
        {
            base.EnsureAttributeExists(attributes, context);
        }               

        /// <summary>
        /// Loads the parent through EntityManager and adds one identifier per existing path to
        /// ImportInformation under the CustomizedViewTypePaths name, the same name
        /// MergeChildElement and RemoveChildren use. The uuid, ouid, cuid and deviance identifier
        /// come from the path import handler. The parent is loaded again by
        /// ReadCustomizedViewAttributesChild.
        /// </summary>
        private void ReadCustomizedViewTypePathsChild(EntityIdentifier entityIdentifier, ImportContext context)
        {
            var parentEntity = EntityManager.Load<CustomizedViewType>(entityIdentifier.Id, context);
            foreach (CustomizedViewTypePath childEntity in parentEntity.CustomizedViewTypePaths)
            {
                var childIdentifier = new EntityImportIdentifier(childEntity.GetType(),
                    EntityManager.GetIdentifier(childEntity, context),
                    context.CustomizedViewTypePathImportInstance.GetUuid(childEntity, context),
                    context.CustomizedViewTypePathImportInstance.GetOuid(childEntity, context),
                    context.CustomizedViewTypePathImportInstance.GetCuid(childEntity, context),
                    context.CustomizedViewTypePathImportInstance.GetDevianceEntityIdentifier(childEntity, context));
                context.ImportInformation.AddChildEntity(entityIdentifier, "CustomizedViewTypePaths", childIdentifier);
            }
        }

        /// <summary>
        /// Works like the path reader, but for the attribute children under the
        /// CustomizedViewAttributes name, with identifiers taken from the attribute import handler.
        /// </summary>
        private void ReadCustomizedViewAttributesChild(EntityIdentifier entityIdentifier, ImportContext context)
        {
            var parentEntity = EntityManager.Load<CustomizedViewType>(entityIdentifier.Id, context);
            foreach (CustomizedViewAttribute childEntity in parentEntity.CustomizedViewAttributes)
            {
                var childIdentifier = new EntityImportIdentifier(childEntity.GetType(),
                    EntityManager.GetIdentifier(childEntity, context),
                    context.CustomizedViewAttributeImportInstance.GetUuid(childEntity, context),
                    context.CustomizedViewAttributeImportInstance.GetOuid(childEntity, context),
                    context.CustomizedViewAttributeImportInstance.GetCuid(childEntity, context),
                    context.CustomizedViewAttributeImportInstance.GetDevianceEntityIdentifier(childEntity, context));
                context.ImportInformation.AddChildEntity(entityIdentifier, "CustomizedViewAttributes", childIdentifier);
            }
        }
    }
}
