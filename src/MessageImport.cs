/*
 * Maps imported XML data onto Message entities: it normalises the raw attribute and reference
 * dictionaries, compares them with an existing entity, and writes them onto it. The nine
 * attributes are handled by name in GetAttributeNames, GetAttributes, TryGetValue,
 * UpdateAttributes and CheckEqualityOnAttributes. The single reference, SharedElement, is resolved
 * through QueryNewEntityForOldId in both UpdateReferences and CheckEqualityOnReferences. The only
 * child element kind, ReceivingUserMessageNotificationStatus, is routed by MergeChildElement,
 * recognised by IsXmiChildElement, listed by ReadChildEntities and cleared by RemoveChildren. The
 * class has no fields, so all shared state passes through the ImportContext argument.
 */
using System;
using System.Xml;
using System.Collections.Generic;
using System.Linq;
using System.Collections;
using NHibernate.Criterion;
using NHibernate;
using log4net;
using NHibernate.Util;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.EntityComponent.EntityConflicts;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.EntityComponent;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
    /// <summary>
    /// Import handler for Message; it keeps no state of its own, and every lookup, converter and
    /// configuration value comes from the ImportContext passed into each call.
    /// </summary>
    public class MessageImport : EntityImportBase<Message,ImportContext>
    {
        #region Abstract Methods
        
        /// <summary>
        /// Returns SetOptional for every call and ignores all arguments, including the references
        /// dictionary and the reader.
        /// </summary>
        public override RequiredReferencesState UpdateRequiredReferences(Message entity, object entityId, string oldId, EntityIdentifier parentEntity, string parentChildPropertyName, Dictionary<string, string> references, XmlReader xmlReader, ElementImportMode elementImportMode, ImportContext context)
        {
            return RequiredReferencesState.SetOptional;
        }
        
        public override void UpdateAttributes(Message entity,Dictionary<string, string> attributes,ImportContext context)
        {
        	// Each attribute below is written only when ExecuteAttributeMerge allows it for this
        	// list; CheckEqualityOnAttributes builds the same list so both methods consider the
        	// same attributes.
        	IList<string> attributesToIgnoreForModification = GetAttributesToIgnoreByUpdate(entity, context);



        	// A missing Content becomes an empty string rather than null, the same default that
        	// GetAttributes inserts and CheckEqualityOnAttributes compares against.
        	if(ExecuteAttributeMerge("Content", attributesToIgnoreForModification))
			{
				if(attributes.ContainsKey("Content"))
                {
                    entity.Content = attributes["Content"];
                }
                else
            	{
                    entity.Content = string.Empty;
				}
            }
        	// Unlike the other attributes, a missing SendDate leaves the current value untouched
        	// because there is no else branch; CheckEqualityOnAttributes likewise skips it when
        	// absent.
        	if(ExecuteAttributeMerge("SendDate", attributesToIgnoreForModification))
			{
				if(attributes.ContainsKey("SendDate"))
                {
                    // Utc mode converts a value carrying an offset to UTC, so a text with +01:00
                    // is stored one hour earlier on the clock; XmlConvert throws FormatException
                    // on text it cannot parse.
                    entity.SendDate = System.Xml.XmlConvert.ToDateTime(attributes["SendDate"], System.Xml.XmlDateTimeSerializationMode.Utc);
                }
            }
        	// A missing attribute clears the stored value to null, so an import overwrites any
        	// earlier name.
        	if(ExecuteAttributeMerge("SharedElementName", attributesToIgnoreForModification))
			{
				if(attributes.ContainsKey("SharedElementName"))
                {
                    entity.SharedElementName = attributes["SharedElementName"];
                }
                else
            	{
                    entity.SharedElementName = null;
				}
            }
        	if(ExecuteAttributeMerge("SharedElementUuid", attributesToIgnoreForModification))
			{
				if(attributes.ContainsKey("SharedElementUuid"))
                {
                    // XmlConvert.ToGuid throws FormatException for malformed text; a missing
                    // attribute sets the nullable property to null.
                    entity.SharedElementUuid = System.Xml.XmlConvert.ToGuid(attributes["SharedElementUuid"]);
                }
                else
            	{
                    entity.SharedElementUuid = null;
				}
            }
        	if(ExecuteAttributeMerge("SharedElementStereoTypeName", attributesToIgnoreForModification))
			{
				if(attributes.ContainsKey("SharedElementStereoTypeName"))
                {
                    entity.SharedElementStereoTypeName = attributes["SharedElementStereoTypeName"];
                }
                else
            	{
                    entity.SharedElementStereoTypeName = null;
				}
            }
        	if(ExecuteAttributeMerge("SharedElementCurrentStateName", attributesToIgnoreForModification))
			{
				if(attributes.ContainsKey("SharedElementCurrentStateName"))
                {
                    entity.SharedElementCurrentStateName = attributes["SharedElementCurrentStateName"];
                }
                else
            	{
                    entity.SharedElementCurrentStateName = null;
				}
            }
        	if(ExecuteAttributeMerge("SharedElementTargetStateName", attributesToIgnoreForModification))
			{
				if(attributes.ContainsKey("SharedElementTargetStateName"))
                {
                    entity.SharedElementTargetStateName = attributes["SharedElementTargetStateName"];
                }
                else
            	{
                    entity.SharedElementTargetStateName = null;
				}
            }
        	if(ExecuteAttributeMerge("SharedElementOwnerName", attributesToIgnoreForModification))
			{
				if(attributes.ContainsKey("SharedElementOwnerName"))
                {
                    entity.SharedElementOwnerName = attributes["SharedElementOwnerName"];
                }
                else
            	{
                    entity.SharedElementOwnerName = null;
				}
            }
        	// The enum text is parsed by the context's converter rather than Enum.Parse, so the
        	// accepted spellings depend on that converter.
        	if(ExecuteAttributeMerge("ReasonForSendingNotification", attributesToIgnoreForModification))
			{
				if(attributes.ContainsKey("ReasonForSendingNotification"))
                {
                    entity.ReasonForSendingNotification = context.XmlEnumConvert.ToEnum<ReasonForSendingSystemNotification>(attributes["ReasonForSendingNotification"]);
                }
                else
            	{
                    // NewMessageAvailable is the default for a missing value, matching the string
                    // GetAttributes inserts and the value CheckEqualityOnAttributes expects.
                    entity.ReasonForSendingNotification = ReasonForSendingSystemNotification.NewMessageAvailable;
				}
            }
        }
        
        /// <summary>
        /// Message has no file-stream columns, so there is nothing to read.
        /// </summary>
        public override void ReadFileStreamReference(Message entity,XmlReader reader,ImportContext context)
        {
        }
        
        /// <summary>
        /// No file-stream columns exist for Message, so this does nothing.
        /// </summary>
        public override void UpdateFileStream(Message entity,string fileStreamColumnName,XmlReader reader,ImportContext context)
        {
        }
        
        /// <summary>
        /// Sets SharedElement from the imported reference. A present key whose value is null
        /// changes nothing, and an absent key clears the reference only when removeReferences is
        /// true.
        /// </summary>
        public override void UpdateReferences(Message entity, string oldId, Dictionary<string, string> references,bool removeReferences,ImportContext context)
        {
            if (references.ContainsKey("SharedElement"))
            {
                var sharedElementId = references["SharedElement"];
                if (sharedElementId != null)
                {
                    // Translates the id used in the import file into the entity already created or
                    // matched in this import run.
                    var sharedElementEntity = context.IElementImportInstance.QueryNewEntityForOldId(sharedElementId,context);
                    if(sharedElementEntity != null)
                    {
                        entity.SharedElement = sharedElementEntity;
                    }
                    else
                    {
                        // The target has not been imported yet, so the old id, owner and property
                        // name are recorded for the context to resolve later.
                        context.AddMissingReferenceAttribute(sharedElementId, entity, oldId, "SharedElement");
                    }
                }
            }
            else
            {
                if (removeReferences)
                {
                    entity.SharedElement = null;
                }
            }
        }
        

        /// <summary>
        /// Routes a child XML element of a Message: elements outside the configured entities
        /// namespace, or with an unknown local name, return Unknown and are left to the caller.
        /// </summary>
        public override ChildMergeState MergeChildElement(XmlReader xmlReader, EntityIdentifier entityIdentifier, string xmiId, string uuid, string ouid, string cuid, ImportContext context, ElementImportMode parentImportMode)
        {
            if (xmlReader.NamespaceURI != context.Configuration.EntitiesNamespace)
            {
                return ChildMergeState.Unknown;
            }
            else
            {
                var entityTypeName = GetEntityTypeName(xmlReader);
                if (entityTypeName == null)
                {
                    // Checked before the switch, so an element in the entities namespace without a
                    // type name fails even if its local name is not a known child.
                    throw new ImportException("Child entity must provide a type name.");
                }
                switch(xmlReader.LocalName)
                {
					case "ReceivingUserMessageNotificationStatus":
						// Stays null unless the import mode is Normal, so in other modes
						// MergeOrCreateEntity gets no key from an earlier match.
						EntityImportIdentifier receivingUserMessageNotificationStatusKey = null;
						if (context.Configuration.ImportMode == ImportMode.Normal)
						{
							// In Normal mode MergeChildCollection tries to match the element
							// against the existing collection and returns the matching key through
							// the out parameter.
							MergeChildCollection(xmlReader, entityIdentifier, "ReceivingUserMessageNotificationStatus", entityTypeName, xmiId, uuid, ouid, cuid, context, parentImportMode, out receivingUserMessageNotificationStatusKey);
						}
						return MergeOrCreateEntity(xmlReader, entityTypeName, entityIdentifier, "ReceivingUserMessageNotificationStatus", receivingUserMessageNotificationStatusKey, context, parentImportMode);
                    default:
                        return ChildMergeState.Unknown;
                }
			}
        }
        
        /// <summary>
        /// Message is not a child of another entity here, so no parent property is set.
        /// </summary>
        public override void SetParent(Message entity,object parent,string parentChildPropertyName,ImportContext context)
        {
        }

        #endregion
        #region Abstract Unique Identifier Methods

        /// <summary>
        /// Returning true means the Uuid, Ouid and Cuid accessors below take part in matching.
        /// </summary>
        public override bool SupportsUniqueIdentifiers(ImportContext context) { return true; }

        /// <summary>
        /// XmlConvert.ToGuid throws FormatException on malformed text; GetUuid formats the value
        /// back with XmlConvert.ToString, so the text round-trips in the same form.
        /// </summary>
        public override void SetUuid(Message entity, string uuid, ImportContext context)
        {
            entity.Uuid = XmlConvert.ToGuid(uuid);
        }

        public override string GetUuid(Message entity, ImportContext context)
        {
            return XmlConvert.ToString(entity.Uuid);
        }

        /// <summary>
        /// Same parsing and round-trip rule as SetUuid, applied to Ouid.
        /// </summary>
        public override void SetOuid(Message entity, string ouid, ImportContext context)
        {
            entity.Ouid = XmlConvert.ToGuid(ouid);
        }

        public override string GetOuid(Message entity, ImportContext context)
        {
            return XmlConvert.ToString(entity.Ouid);
        }

        /// <summary>
        /// Same parsing and round-trip rule as SetUuid, applied to Cuid.
        /// </summary>
        public override void SetCuid(Message entity, string cuid, ImportContext context)
        {
            entity.Cuid = XmlConvert.ToGuid(cuid);
        }

        public override string GetCuid(Message entity, ImportContext context)
        {
            return XmlConvert.ToString(entity.Cuid);
        }

        /// <summary>
        /// Copies the flag straight onto the entity's Stub property.
        /// </summary>
        public override void SetIsStub(Message entity, bool value, ImportContext context)
        {
            entity.Stub = value;
        }
        
        #endregion
		#region Common Information

        /// <summary>
        /// Only ReceivingUserMessageNotificationStatus counts as a child; this name must stay in
        /// step with MergeChildElement, RemoveChildren and ReadChildEntities.
        /// </summary>
        public override bool IsXmiChildElement(string localName, ImportContext context)
        {
            var childElement = false;
            switch(localName)
            {
                case "ReceivingUserMessageNotificationStatus":
                    childElement = true;
                    break;
                default:
                    childElement = false;
                    break;
			}
            return childElement;
        }
        
        /// <summary>
        /// Mirrors UpdateAttributes: it uses the same ignore list, the same defaults and the same
        /// parsing, and returns true when applying the attributes would leave the entity unchanged.
        /// </summary>
        public override bool CheckEqualityOnAttributes(Message entity, Dictionary<string, string> attributes,ImportContext context)
        {
        	IList<string> attributesToIgnoreForModification = GetAttributesToIgnoreByUpdate(entity, context);

			// In the lines below, == binds tighter than &, so each step computes equal & (a == b).
			// Because & does not short-circuit, every comparison still runs after a mismatch, and
			// malformed text still throws.
			var equal = true ;
			
			if(ExecuteAttributeMerge("Content", attributesToIgnoreForModification))
			{
				if(attributes.ContainsKey("Content"))
				{
                	equal = equal & entity.Content == attributes["Content"];
                }
                else
                {
                	equal = equal & entity.Content == string.Empty;
                }
            }
            // An absent SendDate is not compared at all, matching UpdateAttributes, which leaves
            // the date as it is.
            if(ExecuteAttributeMerge("SendDate", attributesToIgnoreForModification) && attributes.ContainsKey("SendDate"))
			{
                equal = equal & entity.SendDate == System.Xml.XmlConvert.ToDateTime(attributes["SendDate"], System.Xml.XmlDateTimeSerializationMode.Utc);
            }
            if(ExecuteAttributeMerge("SharedElementName", attributesToIgnoreForModification))
			{
				if(attributes.ContainsKey("SharedElementName"))
				{
                	equal = equal & entity.SharedElementName == attributes["SharedElementName"];
                }
                else
                {
                	equal = equal & entity.SharedElementName == null;
                }
            }
            if(ExecuteAttributeMerge("SharedElementUuid", attributesToIgnoreForModification))
			{
				if(attributes.ContainsKey("SharedElementUuid"))
				{
                	// This compares a nullable Guid with a Guid, so an entity whose value is null
                	// never equals a present attribute.
                	equal = equal & entity.SharedElementUuid == System.Xml.XmlConvert.ToGuid(attributes["SharedElementUuid"]);
                }
                else
                {
                	equal = equal & entity.SharedElementUuid == null;
                }
            }
            if(ExecuteAttributeMerge("SharedElementStereoTypeName", attributesToIgnoreForModification))
			{
				if(attributes.ContainsKey("SharedElementStereoTypeName"))
				{
                	equal = equal & entity.SharedElementStereoTypeName == attributes["SharedElementStereoTypeName"];
                }
                else
                {
                	equal = equal & entity.SharedElementStereoTypeName == null;
                }
            }
            if(ExecuteAttributeMerge("SharedElementCurrentStateName", attributesToIgnoreForModification))
			{
				if(attributes.ContainsKey("SharedElementCurrentStateName"))
				{
                	equal = equal & entity.SharedElementCurrentStateName == attributes["SharedElementCurrentStateName"];
                }
                else
                {
                	equal = equal & entity.SharedElementCurrentStateName == null;
                }
            }
            if(ExecuteAttributeMerge("SharedElementTargetStateName", attributesToIgnoreForModification))
			{
				if(attributes.ContainsKey("SharedElementTargetStateName"))
				{
                	equal = equal & entity.SharedElementTargetStateName == attributes["SharedElementTargetStateName"];
                }
                else
                {
                	equal = equal & entity.SharedElementTargetStateName == null;
                }
            }
            if(ExecuteAttributeMerge("SharedElementOwnerName", attributesToIgnoreForModification))
			{
				if(attributes.ContainsKey("SharedElementOwnerName"))
				{
                	equal = equal & entity.SharedElementOwnerName == attributes["SharedElementOwnerName"];
                }
                else
                {
                	equal = equal & entity.SharedElementOwnerName == null;
                }
            }
            if(ExecuteAttributeMerge("ReasonForSendingNotification", attributesToIgnoreForModification))
			{
				if(attributes.ContainsKey("ReasonForSendingNotification"))
				{
                	// The text is converted with the same context converter as UpdateAttributes,
                	// so equal spellings compare the same way.
                	equal = equal & entity.ReasonForSendingNotification == context.XmlEnumConvert.ToEnum<ReasonForSendingSystemNotification>(attributes["ReasonForSendingNotification"]);
                }
                else
                {
                	equal = equal & entity.ReasonForSendingNotification == ReasonForSendingSystemNotification.NewMessageAvailable;
                }
            }
			return equal;
		}
		
		/// <summary>
		/// Compares SharedElement with the imported reference. Equal and NotEqual are final
		/// answers, while Retry means the target is not yet resolvable in this import.
		/// </summary>
		public override ComparisionState CheckEqualityOnReferences(Message entity, Dictionary<string, string> references,ImportContext context)
        {
            if (references.ContainsKey("SharedElement"))
            {
                // A present key with no current reference is NotEqual before the value is looked
                // at, even if that value is null.
                if (entity.SharedElement == null)
                {
                    return ComparisionState.NotEqual;
                }
                var sharedElementId = references["SharedElement"];
                if (sharedElementId != null)
                {
                    var sharedElementEntity = context.IElementImportInstance.QueryNewEntityForOldId(sharedElementId,context);
                    if(sharedElementEntity == null)
                    {
                        // The referenced entity is not known yet, so the caller may compare again
                        // once more entities exist.
                        return ComparisionState.Retry;
                    }
                    else if (entity.SharedElement.Id == sharedElementEntity.Id)
                    {
                        return ComparisionState.Equal;
                    }
                    else 
                    {
                        return ComparisionState.NotEqual;
                    }
                }
            }
            else
            {
                // With no imported reference, only an empty SharedElement counts as equal.
                if (entity.SharedElement != null)
                {
                    return ComparisionState.NotEqual;
                }
            }
            // Also reached when the key is present with a null value and the entity already has a
            // reference.
            return ComparisionState.Equal;
        }
        
        /// <summary>
        /// There are no file streams to check, so the result is always Equal.
        /// </summary>
        public override ComparisionState PerformPreliminaryFileStreamCheck(Message entity,XmlReader reader,ImportContext context)
        {
            return ComparisionState.Equal;
        }
        
        /// <summary>
        /// No file-stream columns exist, so this always returns true.
        /// </summary>
        public override bool CheckEqualityOnFileStreams(Message entity,string fileStreamColumnName,XmlReader reader,ImportContext context)
        {
            return true;
        }
        
        /// <summary>
        /// Builds a new dictionary holding only the nine known attribute names and drops any other
        /// keys. Content and ReasonForSendingNotification are always present, filled with defaults
        /// when missing, while the others appear only when supplied.
        /// </summary>
        public override Dictionary<string, string> GetAttributes(Dictionary<string,string> xmlAttributes,ImportContext context)
        {
            var entityAttributes = new Dictionary<string, string>();
            if(xmlAttributes.ContainsKey("Content"))
            {
            entityAttributes.Add("Content", xmlAttributes["Content"]);
            }
            else
            {
            entityAttributes.Add("Content", string.Empty);
            }
            if(xmlAttributes.ContainsKey("SendDate"))
            {
            entityAttributes.Add("SendDate", xmlAttributes["SendDate"]);
            }
            if(xmlAttributes.ContainsKey("SharedElementName"))
            {
            entityAttributes.Add("SharedElementName", xmlAttributes["SharedElementName"]);
            }
            if(xmlAttributes.ContainsKey("SharedElementUuid"))
            {
            entityAttributes.Add("SharedElementUuid", xmlAttributes["SharedElementUuid"]);
            }
            if(xmlAttributes.ContainsKey("SharedElementStereoTypeName"))
            {
            entityAttributes.Add("SharedElementStereoTypeName", xmlAttributes["SharedElementStereoTypeName"]);
            }
            if(xmlAttributes.ContainsKey("SharedElementCurrentStateName"))
            {
            entityAttributes.Add("SharedElementCurrentStateName", xmlAttributes["SharedElementCurrentStateName"]);
            }
            if(xmlAttributes.ContainsKey("SharedElementTargetStateName"))
            {
            entityAttributes.Add("SharedElementTargetStateName", xmlAttributes["SharedElementTargetStateName"]);
            }
            if(xmlAttributes.ContainsKey("SharedElementOwnerName"))
            {
            entityAttributes.Add("SharedElementOwnerName", xmlAttributes["SharedElementOwnerName"]);
            }
            if(xmlAttributes.ContainsKey("ReasonForSendingNotification"))
            {
            entityAttributes.Add("ReasonForSendingNotification", xmlAttributes["ReasonForSendingNotification"]);
            }
            else
            {
            // The default is stored as text through the same converter that ToEnum later uses to
            // parse it back.
            entityAttributes.Add("ReasonForSendingNotification", context.XmlEnumConvert.ToString(ReasonForSendingSystemNotification.NewMessageAvailable));
            }
            return entityAttributes;
        }

        /// <summary>
        /// Keeps only SharedElement, whose value may be null; every other reference key is dropped.
        /// </summary>
        public override Dictionary<string, string> GetReferences(Dictionary<string,string> xmlReferences,ImportContext context)
        {
            var entityReferences = new Dictionary<string, string>();
            if (xmlReferences.ContainsKey("SharedElement"))
            {
                entityReferences.Add("SharedElement", xmlReferences["SharedElement"]);
            }
            return entityReferences;
        }

        /// <summary>
        /// Registers the children that already exist on the stored Message, so later merging can
        /// match them.
        /// </summary>
        public override void ReadChildEntities(EntityIdentifier entityIdentifier, ImportContext context)
        {
			ReadReceivingUserMessageNotificationStatusChild(entityIdentifier, context);
		}

        /// <summary>
        /// Delegates to the base collection helper for the single child collection, passing the
        /// replication point through.
        /// </summary>
        public override void RemoveChildren(EntityIdentifier entityIdentifier, ImportContext context, ReplicationPointInformation replicationPoint)
        {
			RemoveChildrenFromCollection("ReceivingUserMessageNotificationStatus", entityIdentifier, context, replicationPoint);
        }

        /// <summary>
        /// Turns one attribute's text into its typed value, using the same conversions as
        /// UpdateAttributes. Unknown names return false with value null, and malformed dates or
        /// guids throw.
        /// </summary>
        public override bool TryGetValue(string attributeName, string attributeValue, ImportContext context, out object value)
        {
            value = null;
            if(attributeName == "Content")
            {
                // String attributes pass through unchanged, including a null value.
                value = attributeValue;
                return true;
            }
            if(attributeName == "SendDate")
            {
                // Utc mode here matches UpdateAttributes, so both produce the same DateTime for
                // the same text.
                value = XmlConvert.ToDateTime(attributeValue, System.Xml.XmlDateTimeSerializationMode.Utc);
                return true;
            }
            if(attributeName == "SharedElementName")
            {
                value = attributeValue;
                return true;
            }
            if(attributeName == "SharedElementUuid")
            {
                value = XmlConvert.ToGuid(attributeValue);
                return true;
            }
            if(attributeName == "SharedElementStereoTypeName")
            {
                value = attributeValue;
                return true;
            }
            if(attributeName == "SharedElementCurrentStateName")
            {
                value = attributeValue;
                return true;
            }
            if(attributeName == "SharedElementTargetStateName")
            {
                value = attributeValue;
                return true;
            }
            if(attributeName == "SharedElementOwnerName")
            {
                value = attributeValue;
                return true;
            }
            if(attributeName == "ReasonForSendingNotification")
            {
                value = context.XmlEnumConvert.ToEnum<ReasonForSendingSystemNotification>(attributeValue);
                return true;
            }
            return false;
		}

        #endregion
		#region Static Information

        /// <summary>
        /// SharedElement is the only reference name, matching GetReferences and both reference
        /// methods.
        /// </summary>
        public override IEnumerable<string> GetReferenceNames(ImportContext context)
        {
			yield return "SharedElement";
        }

        /// <summary>
        /// Adding an attribute means updating this list as well as GetAttributes, TryGetValue,
        /// UpdateAttributes and CheckEqualityOnAttributes, which all handle the same nine names.
        /// </summary>
        public override IEnumerable<string> GetAttributeNames(ImportContext context)
        {
			yield return "Content";
			yield return "SendDate";
			yield return "SharedElementName";
			yield return "SharedElementUuid";
			yield return "SharedElementStereoTypeName";
			yield return "SharedElementCurrentStateName";
			yield return "SharedElementTargetStateName";
			yield return "SharedElementOwnerName";
			yield return "ReasonForSendingNotification";
        }

        /// <summary>
        /// Returns a new empty list on each call, so Message declares no single-child collections.
        /// </summary>
        public override IEnumerable<string> GetSingleChildCollectionNames(ImportContext context)
        {
			return new List<string>();
        }

		/// <summary>
		/// Nothing to reset, as UpdateRequiredReferences makes no reference required.
		/// </summary>
		public override void ResetRequiredReferences(Message entity, ImportContext context)
		{
		}
	
		/// <summary>
		/// Only delegates to the base implementation and adds nothing for Message.
		/// </summary>
		public override void EnsureAttributeExists(Dictionary<string,string> attributes,ImportContext context)
		{
			base.EnsureAttributeExists(attributes, context);
		}
		#endregion

		/// <summary>
		/// Loads the stored Message and records each existing
		/// ReceivingUserMessageNotificationStatus child under that collection name in the import
		/// information.
		/// </summary>
		private void ReadReceivingUserMessageNotificationStatusChild(EntityIdentifier entityIdentifier, ImportContext context)
		{
			var entity = EntityManager.Load<Message>(entityIdentifier.Id, context);
			// The predicate accepts every child, so the whole collection is registered.
			Func<ReceivingUserMessageNotificationStatus, bool> predicate = childEntityInstance => true;
			foreach (var childEntityInstance in entity.ReceivingUserMessageNotificationStatus.Where(predicate))
			{
				// Each child is identified by its runtime type, its entity id, and the Uuid, Ouid,
				// Cuid and deviance identifier taken from the child type's own import instance.
				context.ImportInformation.AddChildEntity(
					entityIdentifier,
					"ReceivingUserMessageNotificationStatus",
					new EntityImportIdentifier(
						childEntityInstance.GetType(),
						EntityManager.GetIdentifier(childEntityInstance, context),
						context.ReceivingUserMessageNotificationStatusImportInstance.GetUuid(childEntityInstance, context),
						context.ReceivingUserMessageNotificationStatusImportInstance.GetOuid(childEntityInstance, context),
						context.ReceivingUserMessageNotificationStatusImportInstance.GetCuid(childEntityInstance, context),
						context.ReceivingUserMessageNotificationStatusImportInstance.GetDevianceEntityIdentifier(childEntityInstance, context)
					)
				);
			}
		}
	}
}
