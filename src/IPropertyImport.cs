using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;

using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport.Extensions;

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
    /// <summary>
    /// Import handler for IProperty entities: copies typed values and references from the exchange
    /// file onto the entity, links it to its parent and property type, and compares incoming data
    /// with stored data so merges can find changes and conflicts.
    /// </summary>
    public class IPropertyImport : EntityImportBase<IProperty, ImportContext>
    {
        /// <summary>
		/// Merges the required references.
		/// </summary>
		/// <param name="entity">The entity to update.</param>
		/// <param name="references">The references to get the data from.</param>
		/// <param name="context">The current import context.</param>
		public override RequiredReferencesState UpdateRequiredReferences(IProperty entity, object entityId, string oldId, EntityIdentifier parentEntity, string parentChildPropertyName, Dictionary<string, string> references, XmlReader xmlReader, ElementImportMode elementImportMode, ImportContext context)
        {
            // Stays null when the file has no PropertyType reference, so the assignment below then
            // clears any existing property type on the entity.
            IPropertyType propertyType = null;
            if (references.ContainsKey("PropertyType"))
            {
                var referencedPropertyType = references["PropertyType"];

                // An invalid reference still reports Required and leaves the entity's property
                // type untouched, because this returns before the assignment below.
                if (!CheckReferenceIsValid(entity, entityId, oldId, referencedPropertyType, parentEntity, references, context))
                {
                    return RequiredReferencesState.Required;
                }

                // Resolves the old identifier from the file to the entity already created or
                // loaded in this import; null means the property type has not been imported yet.
                propertyType = context.IPropertyTypeImportInstance.QueryNewEntityForOldId(referencedPropertyType, context);

                if (propertyType == null)
                {
                    // Records this property as waiting on the property type, so it can be
                    // processed again once that type exists; the caller must not save it in this
                    // state.
                    context.AddDependentUnsavedEntity(referencedPropertyType, oldId, parentEntity, parentChildPropertyName, elementImportMode, xmlReader);
                    return RequiredReferencesState.ReferenceMissing;
                }
                else
                {
                    // The reference resolved, so any earlier wait entry for this same reference is
                    // dropped, and the entity is not processed a second time.
                    context.RemoveDependentUnsavedEntityIfExists(referencedPropertyType, oldId, parentEntity, xmlReader);
                }
            }

            entity.PropertyType = propertyType;

            return RequiredReferencesState.Required;
        }

        /// <summary>
        /// Updates non reference values.
        /// </summary>
        /// <param name="entity">The entity in which the attributes should be merged.</param>
        /// <param name="attributes">The new attributes.</param>
        /// <param name="context">The current filter context.</param>
        public override void UpdateAttributes(IProperty entity, Dictionary<string, string> attributes, ImportContext context)
        {
            // Attributes in this set keep their stored value; every other listed attribute is
            // overwritten, or set to null when the file omits it.
            var attributesToIgnore = GetAttributesToIgnoreByUpdate(entity, context);

            if (ExecuteAttributeMerge("ValueAsString", attributesToIgnore))
            {
                if (attributes.ContainsKey("ValueAsString"))
                {
                    entity.ValueAsString = attributes["ValueAsString"];
                }
                else
                {
                    // Missing means "no value": an absent attribute clears the stored value rather
                    // than keeping it, so the stored state matches the file exactly.
                    entity.ValueAsString = null;
                }
            }

            if (ExecuteAttributeMerge("ValueAsBool", attributesToIgnore))
            {
                if (attributes.ContainsKey("ValueAsBool"))
                {
                    // XmlConvert accepts only "true", "false", "1" or "0", and throws
                    // FormatException on anything else, which stops this entity's update.
                    entity.ValueAsBool = XmlConvert.ToBoolean(attributes["ValueAsBool"]);
                }
                else
                {
                    entity.ValueAsBool = null;
                }
            }

            if (ExecuteAttributeMerge("ValueAsLong", attributesToIgnore))
            {
                if (attributes.ContainsKey("ValueAsLong"))
                {
                    // XmlConvert throws OverflowException for values outside the Int64 range and
                    // FormatException for non-integer text.
                    entity.ValueAsLong = XmlConvert.ToInt64(attributes["ValueAsLong"]);
                }
                else
                {
                    entity.ValueAsLong = null;
                }
            }

            if (ExecuteAttributeMerge("ValueAsDateTime", attributesToIgnore))
            {
                if (attributes.ContainsKey("ValueAsDateTime"))
                {
                    // The Utc mode converts the parsed time to UTC; for example
                    // "2020-01-01T10:00:00+02:00" becomes 08:00 UTC, so stored values do not
                    // depend on the importing machine's time zone.
                    entity.ValueAsDateTime = XmlConvert.ToDateTime(attributes["ValueAsDateTime"], XmlDateTimeSerializationMode.Utc);
                }
                else
                {
                    entity.ValueAsDateTime = null;
                }
            }

            if (ExecuteAttributeMerge("ValueAsByteArray", attributesToIgnore))
            {
                if (attributes.ContainsKey("ValueAsByteArray"))
                {
                    // Throws FormatException on invalid Base64 input; an empty string gives an
                    // empty array, not null.
                    entity.ValueAsByteArray = Convert.FromBase64String(attributes["ValueAsByteArray"]);
                }
                else
                {
                    entity.ValueAsByteArray = null;
                }
            }

            if (ExecuteAttributeMerge("ValueAsByteArrayName", attributesToIgnore))
            {
                if (attributes.ContainsKey("ValueAsByteArrayName"))
                {
                    entity.ValueAsByteArrayName = attributes["ValueAsByteArrayName"];
                }
                else
                {
                    entity.ValueAsByteArrayName = null;
                }
            }

            if (ExecuteAttributeMerge("ValueAsDouble", attributesToIgnore))
            {
                if (attributes.ContainsKey("ValueAsDouble"))
                {
                    // XmlConvert uses invariant XML number formatting and also reads "INF", "-INF"
                    // and "NaN".
                    entity.ValueAsDouble = XmlConvert.ToDouble(attributes["ValueAsDouble"]);
                }
                else
                {
                    entity.ValueAsDouble = null;
                }
            }
            if (ExecuteAttributeMerge("OriginalValueAsString", attributesToIgnore))
            {
                if (attributes.ContainsKey("OriginalValueAsString"))
                {
                    entity.OriginalValueAsString = attributes["OriginalValueAsString"];
                }
                else
                {
                    entity.OriginalValueAsString = null;
                }
            }
        }

        /// <summary>
        /// Transfers FileStream reference from Xml to Architecture model.
        /// </summary>
        /// <param name="entity">The entity to update.</param>
        /// <param name="reader">The reader to get the byte array name from.</param>
        /// <param name="context">The current filter context.</param>
        public override void ReadFileStreamReference(IProperty entity, XmlReader reader, ImportContext context)
        {
        }

        /// <summary>
        /// Imports the file stream.
        /// </summary>
        /// <param name="entity">The entity to update.</param>
        /// <param name="fileStreamColumnName">File stream column name.</param>
        /// <param name="reader">The reader to update the file stream from.</param>
        /// <param name="context">The current import context.</param>
        public override void UpdateFileStream(IProperty entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
        {
        }

        /// <summary>
        /// Merges references.
        /// </summary>
        /// <param name="entity">The entity to update.</param>
        /// <param name="oldId">The old entity's identifier.</param>
        /// <param name="references">The references to get the data from.</param>
        /// <param name="removeReferences">True if references of the instance could be deleted if they are not specified in the references dictionary.</param>
        /// <param name="context">The current import context.</param>
        public override void UpdateReferences(IProperty entity, string oldId, Dictionary<string, string> references, bool removeReferences, ImportContext context)
        {
            // Unlike the required PropertyType, an unresolved value reference does not block
            // saving: it is recorded as a missing reference attribute and filled in later.
            if (references.ContainsKey("ValueAsReference"))
            {
                var referencedId = references["ValueAsReference"];
                // A key whose value is null leaves the current reference unchanged, even when
                // removeReferences is true.
                if (referencedId != null)
                {
                    var element = context.IElementImportInstance.QueryNewEntityForOldId(referencedId, context);

                    if (element != null)
                    {
                        entity.ValueAsReference = element;
                    }
                    else
                    {
                        // The current ValueAsReference is left as it is until the missing element
                        // arrives.
                        context.AddMissingReferenceAttribute(referencedId, entity, oldId, "ValueAsReference");
                    }
                }
            }
            else if (removeReferences)
            {
                // Only cleared when the caller allows removal; otherwise an omitted reference
                // keeps the stored value.
                entity.ValueAsReference = null;
            }

            if (references.ContainsKey("ValueAsEnumValue"))
            {
                var referencedId = references["ValueAsEnumValue"];
                if (referencedId != null)
                {
                    var enumValue = context.IEnumPropertyTypeValueImportInstance.QueryNewEntityForOldId(referencedId, context);

                    if (enumValue != null)
                    {
                        entity.ValueAsEnumValue = enumValue;
                    }
                    else
                    {
                        // The current enum value is kept until the referenced enum value is
                        // imported.
                        context.AddMissingReferenceAttribute(referencedId, entity, oldId, "ValueAsEnumValue");
                    }
                }
            }
            else if (removeReferences)
            {
                entity.ValueAsEnumValue = null;
            }
        }

        /// <summary>
        /// Merges the child element.
        /// </summary>
        /// <param name="xmlReader">The XmlReader.</param>
        /// <param name="entityIdentifier">Child entity identifier</param>
        /// <param name="xmiId">Used to store the old xmi id.</param>
        /// <param name="uuid">Unique identifier</param>
        /// <param name="ouid">Original unique identifier</param>
        /// <param name="cuid">cross-release-independent unique identifier</param>
        /// <param name="context">The current context.</param>
        /// <param name="parentImportMode">The import mode of the parent element.</param>
        public override ChildMergeState MergeChildElement(XmlReader xmlReader, EntityIdentifier entityIdentifier, string xmiId, string uuid, string ouid, string cuid, ImportContext context, ElementImportMode parentImportMode)
        {
            // Child elements from other namespaces are reported as handled, so they are skipped
            // without an error.
            if (xmlReader.NamespaceURI != context.Configuration.EntitiesNamespace)
            {
                return ChildMergeState.Handled;
            }

            var entityType = GetEntityTypeName(xmlReader);

            if (entityType == null)
            {
                throw new ImportException("Child entity must provide a type name.");
            }

            EntityImportIdentifier devianceIdentifier = null;

            // ElementPropertyReferences is the only child collection this entity takes; any other
            // child element name is ignored.
            if (xmlReader.LocalName == "ElementPropertyReferences")
            {
                // dont create deviance for new entities
                if (context.Configuration.ImportMode != ImportMode.Create)
                {
                    // Fills devianceIdentifier by reference, so that MergeOrCreateEntity can match
                    // the incoming child against an existing deviating entity.
                    MergeChildCollection(xmlReader, entityIdentifier, "ElementPropertyReferences", entityType, xmiId, uuid, ouid, cuid, context, parentImportMode, ref devianceIdentifier);
                }

                return MergeOrCreateEntity(
                  xmlReader,
                  entityType,
                  entityIdentifier,
                  "ElementPropertyReferences",
                  devianceIdentifier,
                  context,
                  parentImportMode);
            }

            return ChildMergeState.Handled;
        }

        /// <summary>
        /// Sets the parent of the current entity.
        /// </summary>
        /// <param name="entity">The entity to set the parent to.</param>
        /// <param name="parent">The parent of the entry.</param>
        /// <param name="parentChildPropertyName">The name of the property used to set the new parent.</param>
        /// <param name="context">The current import context.</param>
        public override void SetParent(IProperty entity, object parent, string parentChildPropertyName, ImportContext context)
        {
            // A property is either an element's property (AllProperties) or a property type's
            // default value (DefaultValue); any other pair leaves the parent links unchanged.
            if (parent is IElement && parentChildPropertyName == "AllProperties")
            {
                entity.Parent = (IElement)parent;
            }
            else if(parent is IPropertyType && parentChildPropertyName == "DefaultValue")
            {
                entity.PropertyTypeWhereIAmDefault = (IPropertyType)parent;
            }
        }

        /// <summary>
        /// Indicates whether entities using this import instance has unique identifiers (UUID).
        /// </summary>
        /// <param name="context">The current import context.</param>
        public override bool SupportsUniqueIdentifiers(ImportContext context)
        {
            return true;
        }

        /// <summary>
        /// Sets the unique identifier (UUID) of the specified entity.
        /// </summary>
        /// <param name="entity">The entity to set the unique identifier for.</param>
        /// <param name="uuid">The unique identifier to set.</param>
        /// <param name="context">The current import context.</param>
        public override void SetUuid(IProperty entity, string uuid, ImportContext context)
        {
            // XmlConvert.ToGuid throws FormatException for text that is not a valid GUID; the same
            // applies to SetOuid and SetCuid.
            entity.Uuid = XmlConvert.ToGuid(uuid);
        }

        /// <summary>
        /// Gets the unique identifier (UUID) of the specified entity.
        /// </summary>
        /// <param name="entity">The entity to get the unique identifier from.</param>
        /// <param name="context">The current import context.</param>
        public override string GetUuid(IProperty entity, ImportContext context)
        {
            return XmlConvert.ToString(entity.Uuid);
        }

        /// <summary>
        /// Sets the original unique identifier (OUID) of the specified entity.
        /// </summary>
        /// <param name="entity">The entity to set the original unique identifier for.</param>
        /// <param name="ouid">The original unique identifier to set.</param>
        /// <param name="context">The current import context.</param>
        public override void SetOuid(IProperty entity, string ouid, ImportContext context)
        {
            entity.Ouid = XmlConvert.ToGuid(ouid);
        }

        /// <summary>
        /// Gets the original unique identifier (OUID) of the specified entity.
        /// </summary>
        /// <param name="entity">The entity to get the original unique identifier from.</param>
        /// <param name="context">The current import context.</param>
        public override string GetOuid(IProperty entity, ImportContext context)
        {
            return XmlConvert.ToString(entity.Ouid);
        }

        /// <summary>
        /// Sets the cross release unique identifier (CUID) of the specified entity.
        /// </summary>
        /// <param name="entity">The entity to set the cross release unique identifier for.</param>
        /// <param name="cuid">The cross release unique identifier to set.</param>
        /// <param name="context">The current import context.</param>
        public override void SetCuid(IProperty entity, string cuid, ImportContext context)
        {
            entity.Cuid = XmlConvert.ToGuid(cuid);
        }

        /// <summary>
        /// Gets the cross release unique identifier (CUID) of the specified entity.
        /// </summary>
        /// <param name="entity">The entity to get the cross release unique identifier from.</param>
        /// <param name="context">The current import context.</param>
        public override string GetCuid(IProperty entity, ImportContext context)
        {
            return XmlConvert.ToString(entity.Cuid);
        }

        /// <summary>
        /// Sets if the entity shall be a stub.
        /// </summary>
        /// <param name="entity">The entity to set the stub flag for.</param>
        /// <param name="value">A value indicating whether the entity shall be a stub.</param>
        /// <param name="context">The current import context.</param>
        public override void SetIsStub(IProperty entity, bool value, ImportContext context)
        {
            entity.Stub = value;
        }

        /// <summary>
        /// Indicates whether the specified name is a Xmi child element.
        /// </summary>
        /// <param name="localName">The local name of the element to check.</param>
        /// <param name="context">The current import context.</param>
        public override bool IsXmiChildElement(string localName, ImportContext context)
        {
            var isXmiChildElement = false;

            if (localName == "ElementPropertyReferences")
            {
                isXmiChildElement = true;
            }

            return isXmiChildElement;
        }

        /// <summary>
        /// Check for modifications on target.
        /// </summary>
        /// <param name="entity">The entity to check for modifications.</param>
        /// <param name="context">The current import context.</param>
        public override bool CheckForModificationsOnTarget(IProperty entity, ImportContext context, ReplicationPointInformation mergeReplicationPoint)
        {
            // Looks for the revision written when the merge replication point was last applied to
            // this entity.
            var lastAppliedEntityRevision = entity.GetRevisionByRevisionPointId(context.NHibernateSession, mergeReplicationPoint.Id);

            // A version that is newer than that revision means the target changed after the last
            // replication. With no such revision, the target counts as unmodified.
            if (lastAppliedEntityRevision != null && lastAppliedEntityRevision.EntityVersion < entity.Version)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Determines whether the specified entity is equal to its database representation
        /// according to the values in the specified dictionary for the non-reference values.
        /// </summary>
        /// <param name="entity">The entity to check the values for.</param>
        /// <param name="attributes">The values to compare the entity's non-reference values with.</param>
        /// <param name="context">The current import context.</param>
        public override bool CheckEqualityOnAttributes(IProperty entity, Dictionary<string, string> attributes, ImportContext context)
        {
            // Must apply the same ignore set and the same null-on-missing rules as
            // UpdateAttributes; otherwise entities reported as equal could still be changed by the
            // update.
            var attributesToIgnore = GetAttributesToIgnoreByUpdate(entity, context);

            if (ExecuteAttributeMerge("ValueAsString", attributesToIgnore))
            {
                if (attributes.ContainsKey("ValueAsString"))
                {
                    if (entity.ValueAsString != attributes["ValueAsString"])
                    {
                        return false;
                    }
                }
                else if (entity.ValueAsString != null)
                {
                    return false;
                }
            }

            if (ExecuteAttributeMerge("ValueAsBool", attributesToIgnore))
            {
                if (attributes.ContainsKey("ValueAsBool"))
                {
                    if (entity.ValueAsBool != XmlConvert.ToBoolean(attributes["ValueAsBool"]))
                    {
                        return false;
                    }
                }
                else if (entity.ValueAsBool != null)
                {
                    return false;
                }
            }

            if (ExecuteAttributeMerge("ValueAsLong", attributesToIgnore))
            {
                if (attributes.ContainsKey("ValueAsLong"))
                {
                    if (entity.ValueAsLong != XmlConvert.ToInt64(attributes["ValueAsLong"]))
                    {
                        return false;
                    }
                }
                else if (entity.ValueAsLong != null)
                {
                    return false;
                }
            }

            if (ExecuteAttributeMerge("ValueAsDateTime", attributesToIgnore))
            {
                if (attributes.ContainsKey("ValueAsDateTime"))
                {
                    // Parsed with the same UTC mode as the update, so that equal instants given
                    // with different offsets compare as equal.
                    if (entity.ValueAsDateTime != XmlConvert.ToDateTime(attributes["ValueAsDateTime"], XmlDateTimeSerializationMode.Utc))
                    {
                        return false;
                    }
                }
                else if (entity.ValueAsDateTime != null)
                {
                    return false;
                }
            }

            if (ExecuteAttributeMerge("ValueAsByteArray", attributesToIgnore))
            {
                if (attributes.ContainsKey("ValueAsByteArray"))
                {
                    // A stored null array against a present attribute is a difference, even when
                    // the attribute decodes to an empty array.
                    if (entity.ValueAsByteArray == null || !entity.ValueAsByteArray.SequenceEqual(Convert.FromBase64String(attributes["ValueAsByteArray"])))
                    {
                        return false;
                    }
                }
                else if (entity.ValueAsByteArray != null)
                {
                    return false;
                }
            }

            if (ExecuteAttributeMerge("ValueAsByteArrayName", attributesToIgnore))
            {
                if (attributes.ContainsKey("ValueAsByteArrayName"))
                {
                    if (entity.ValueAsByteArrayName != attributes["ValueAsByteArrayName"])
                    {
                        return false;
                    }
                }
                else if (entity.ValueAsByteArrayName != null)
                {
                    return false;
                }
            }

            if (ExecuteAttributeMerge("ValueAsDouble", attributesToIgnore))
            {
                if (attributes.ContainsKey("ValueAsDouble"))
                {
                    // NaN never compares equal, so a stored NaN is always reported as a
                    // difference.
                    if (entity.ValueAsDouble != XmlConvert.ToDouble(attributes["ValueAsDouble"]))
                    {
                        return false;
                    }
                }
                else if (entity.ValueAsDouble != null)
                {
                    return false;
                }
            }

            if (ExecuteAttributeMerge("OriginalValueAsString", attributesToIgnore))
            {
                if (attributes.ContainsKey("OriginalValueAsString"))
                {
                    if (entity.OriginalValueAsString != attributes["OriginalValueAsString"])
                    {
                        return false;
                    }
                }
                else if (entity.OriginalValueAsString != null)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Determines whether the specified entity is equal to its database representation
        /// according to the values in the specified dictionary for the reference values.
        /// </summary>
        /// <param name="entity">The entity to check the values for.</param>
        /// <param name="references">The values to compare the entity's reference values with.</param>
        /// <param name="context">The current import context.</param>
        public override ComparisionState CheckEqualityOnReferences(IProperty entity, Dictionary<string, string> references, ImportContext context)
        {
            if (references.ContainsKey("PropertyType"))
            {
                // The file names a property type but the entity has none, so they differ whatever
                // the identifier is.
                if (entity.PropertyType == null)
                {
                    return ComparisionState.NotEqual;
                }

                var referenceId = references["PropertyType"];

                // A null identifier is not compared further; it counts as equal as long as the
                // entity has a property type.
                if (referenceId != null)
                {
                    var referencedPropertyType = context.IPropertyTypeImportInstance.QueryNewEntityForOldId(referenceId, context);

                    // Unresolved references are reported separately from NotEqual, so the caller
                    // can wait for the referenced entity rather than treat it as a conflict.
                    if (referencedPropertyType == null)
                    {
                        return ComparisionState.ReferenceMissing;
                    }
                    else if (entity.PropertyType.Id != referencedPropertyType.Id)
                    {
                        return ComparisionState.NotEqual;
                    }
                }
            }
            else if (entity.PropertyType != null)
            {
                return ComparisionState.NotEqual;
            }

            if (references.ContainsKey("ValueAsReference"))
            {
                if (entity.ValueAsReference == null)
                {
                    return ComparisionState.NotEqual;
                }

                var referenceId = references["ValueAsReference"];

                if (referenceId != null)
                {
                    var newElement = context.IElementImportInstance.QueryNewEntityForOldId(referenceId, context);

                    if (newElement == null)
                    {
                        return ComparisionState.ReferenceMissing;
                    }
                    else if (entity.ValueAsReference.Id != newElement.Id)
                    {
                        return ComparisionState.NotEqual;
                    }
                }
            }
            else if (entity.ValueAsReference != null)
            {
                return ComparisionState.NotEqual;
            }

            if (references.ContainsKey("ValueAsEnumValue"))
            {
                if (entity.ValueAsEnumValue == null)
                {
                    return ComparisionState.NotEqual;
                }

                var referenceId = references["ValueAsEnumValue"];

                if (referenceId != null)
                {
                    var newEnumValue = context.IEnumPropertyTypeValueImportInstance.QueryNewEntityForOldId(referenceId, context);

                    if (newEnumValue == null)
                    {
                        return ComparisionState.ReferenceMissing;
                    }
                    else if (entity.ValueAsEnumValue.Id != newEnumValue.Id)
                    {
                        return ComparisionState.NotEqual;
                    }
                }
            }
            else if (entity.ValueAsEnumValue != null)
            {
                return ComparisionState.NotEqual;
            }

            return ComparisionState.Equal;
        }

        /// <summary>
        /// Performs some checks for FileStream fields which shall be merged by compare based methods if both files do not exist.
        /// </summary>
        /// <param name="entity">The entity to check.</param>
        /// <param name="reader">The xml reader.</param>
        /// <param name="context">The current import context.</param>
        public override ComparisionState PerformPreliminaryFileStreamCheck(IProperty entity, XmlReader reader, ImportContext context)
        {
            // Property entities have no file streams, so the file stream checks and updates are
            // no-ops that always report equality.
            return ComparisionState.Equal;
        }

        /// <summary>
        /// Compares the file streams.
        /// </summary>
        /// <param name="entity">The entity to check the file streams for.</param>
        /// <param name="fileStreamColumnName">File stream column name.</param>
        /// <param name="reader">The entity to compare the file streams of.</param>
        /// <param name="context">The current import context.</param>
        public override bool CheckEqualityOnFileStreams(IProperty entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
        {
            return true;
        }

        /// <summary>
        /// Gets the attributes of a entity.
        /// </summary>
        /// <param name="xmlAttributes">The xml attributes.</param>
        /// <param name="context">The current import context.</param>
        /// <returns>All non reference attributes of the specified entity.</returns>
        public override Dictionary<string, string> GetAttributes(Dictionary<string, string> xmlAttributes, ImportContext context)
        {
            // Keeps only the attribute names this entity knows; other XML attributes are dropped,
            // and a name missing from the input is left out rather than added as null.
            var attributes = new Dictionary<string, string>();

            if (xmlAttributes.ContainsKey("ValueAsString"))
            {
                attributes.Add("ValueAsString", xmlAttributes["ValueAsString"]);
            }

            if (xmlAttributes.ContainsKey("ValueAsBool"))
            {
                attributes.Add("ValueAsBool", xmlAttributes["ValueAsBool"]);
            }

            if (xmlAttributes.ContainsKey("ValueAsLong"))
            {
                attributes.Add("ValueAsLong", xmlAttributes["ValueAsLong"]);
            }

            if (xmlAttributes.ContainsKey("ValueAsDateTime"))
            {
                attributes.Add("ValueAsDateTime", xmlAttributes["ValueAsDateTime"]);
            }

            if (xmlAttributes.ContainsKey("ValueAsByteArray"))
            {
                attributes.Add("ValueAsByteArray", xmlAttributes["ValueAsByteArray"]);
            }

            if (xmlAttributes.ContainsKey("ValueAsByteArrayName"))
            {
                attributes.Add("ValueAsByteArrayName", xmlAttributes["ValueAsByteArrayName"]);
            }

            if (xmlAttributes.ContainsKey("ValueAsDouble"))
            {
                attributes.Add("ValueAsDouble", xmlAttributes["ValueAsDouble"]);
            }
            if (xmlAttributes.ContainsKey("OriginalValueAsString"))
            {
                attributes.Add("OriginalValueAsString", xmlAttributes["OriginalValueAsString"]);
            }

            return attributes;
        }

        /// <summary>
        /// Gets the references of a entity.
        /// </summary>
        /// <param name="xmlReferences">The xml references.</param>
        /// <param name="context">The current import context.</param>
        /// <returns>All reference type attributes of the specified entity.</returns>
        public override Dictionary<string, string> GetReferences(Dictionary<string, string> xmlReferences, ImportContext context)
        {
            var references = new Dictionary<string, string>();
            if (xmlReferences.ContainsKey("PropertyType"))
            {
                references.Add("PropertyType", xmlReferences["PropertyType"]);
            }

            if (xmlReferences.ContainsKey("ValueAsReference"))
            {
                references.Add("ValueAsReference", xmlReferences["ValueAsReference"]);
            }

            if (xmlReferences.ContainsKey("ValueAsEnumValue"))
            {
                references.Add("ValueAsEnumValue", xmlReferences["ValueAsEnumValue"]);
            }

            return references;
        }

        /// <summary>
        /// Reads all collections of a single entity and save all child entity identifers into importContext.importInformation.
        /// </summary>
        /// <param name="entityIdentifier">The identifier of the entity to read the collections from.</param>
        /// <param name="context">The current import context.</param>
        public override void ReadChildEntities(EntityIdentifier entityIdentifier, ImportContext context)
        {
            this.ReadElementPropertyReferencesChild(entityIdentifier, context);
        }

        /// <summary>
        /// Removes all children.
        /// </summary>
        /// <param name="entityIdentifier">The identifier of the entity to remove the children from.</param>
        /// <param name="context">The current import context.</param>
        public override void RemoveChildren(EntityIdentifier entityIdentifier, ImportContext context, ReplicationPointInformation replicationPoint)
        {
            this.RemoveChildrenFromCollection("ElementPropertyReferences", entityIdentifier, context, replicationPoint);
        }

        /// <summary>
        /// Tries to convert the specified attribute value to a value.
        /// </summary>
        /// <param name="attributeName">Name of the attribute.</param>
        /// <param name="attributeValue">The attribute value to convert.</param>
        /// <param name="context">The import context.</param>
        /// <param name="value">The converted attribute value.</param>
        public override bool TryGetValue(string attributeName, string attributeValue, ImportContext context, out object value)
        {
            value = null;

            // The names and conversions here must match UpdateAttributes; an unknown name returns
            // false with value set to null.
            if (attributeName == "ValueAsString") 
            {
                value = attributeValue;
                return true; 
            } 
            if (attributeName == "ValueAsBool") 
            {
                value = XmlConvert.ToBoolean(attributeValue);
                return true; 
            } 
            if (attributeName == "ValueAsLong") 
            {
                value = XmlConvert.ToInt64(attributeValue);
                return true; 
            } 
            if (attributeName == "ValueAsDateTime") 
            {
                value = XmlConvert.ToDateTime(attributeValue, XmlDateTimeSerializationMode.Utc);
                return true; 
            } 
            if (attributeName == "ValueAsByteArray") 
            {
                value = Convert.FromBase64String(attributeValue);
                return true; 
            } 
            if (attributeName == "ValueAsByteArrayName") 
            {
                value = attributeValue;
                return true; 
            } 
            if (attributeName == "ValueAsDouble") 
            {
                value = XmlConvert.ToDouble(attributeValue);
                return true; 
            } 
            if (attributeName == "OriginalValueAsString") 
            {
                value = attributeValue;
                return true; 
            }
            return false;
        }

        /// <summary>
        /// Gets the last revision id for the specified entity (e.g. for update as replicate operations)
        /// </summary>
        /// <param name="entity">The entity to get the revision for.</param>
        /// <param name="context">The current import context.</param>
        public override long GetLastRevisionId(IProperty entity, ImportContext context)
        {
            var revision = entity.GetLastRevision(context.NHibernateSession);
            if (revision != null)
            {
                // Uses this entity's own revision point when there is one; otherwise falls back to
                // the base behaviour.
                return revision.IPropertyRevisionPointId;
            }
            else
            {
                return base.GetLastRevisionId(entity, context);
            }
        }

        /// <summary>
        /// Initializes the current import instance. This method is called once before the import instance will be used.
        /// Allows to execute some heavy operations only once per import.
        /// </summary>
        /// <param name="context">The import context.</param>
        public override void Initialize(ImportContextBase context)
        {
            // Deleted entities are registered only for merges where the source overwrites the
            // target; a Create import has no deleted entities to restore.
            if (context.Configuration.ImportMode != ImportMode.Create && context.Configuration.ConflictResolutionMode == ConflictResolutionMode.OverwriteTargetWithSource)
            {
                foreach (var deletedEntity in IPropertyRevisionExtension.GetDeletedEntities(null, context.NHibernateSession, context.TargetProjectUuid))
                {
                    // add a virtual identifier for a deleted entity, which consists of the id and the revisionPointId as id for the import-operation
                    var deviationIdentifier = new EntityRevisionImportIdentifier(typeof(IProperty), deletedEntity.IPropertyId, string.Empty, string.Empty, string.Empty, deletedEntity.IPropertyRevisionPointId);
                    context.ImportInformation.AddDeletedEntity(deviationIdentifier);
                }
            }
        }

        /// <summary>
        /// Gets the reference names to import for the current entity.
        /// </summary>
        /// <param name="context">The current import context.</param>
        /// <returns>The collection of the names of all references to import.</returns>
        public override IEnumerable<string> GetReferenceNames(ImportContext context)
        {
            // The order and set of names must match the keys handled in GetReferences and
            // UpdateReferences.
            yield return "PropertyType";
            yield return "ValueAsReference";
            yield return "ValueAsEnumValue";
        }

        /// <summary>
        /// Gets the attribute names to import for the current entity.
        /// </summary>
        /// <param name="context">The current import context.</param>
        /// <returns>The collection of the names of all all non reference attributes to import.</returns>
        public override IEnumerable<string> GetAttributeNames(ImportContext context)
        {
            yield return "ValueAsString";
            yield return "ValueAsBool";
            yield return "ValueAsLong";
            yield return "ValueAsDateTime";
            yield return "ValueAsByteArray";
            yield return "ValueAsByteArrayName";
            yield return "ValueAsDouble";
            yield return "OriginalValueAsString";
        }

        /// <summary>
        /// Gets the childEntity collectoin names to import for the current entity, which are single element collections.
        /// </summary>
        /// <param name="context">The current import context.</param>
        /// <returns>The collection of the names of all all single element collections to import.</returns>
        public override IEnumerable<string> GetSingleChildCollectionNames(ImportContext context)
        {
            return new List<string>();
        }

        /// <summary>
        /// Does reset required reference-property from the entity, if we are not abled to set these properties.
        /// </summary>
        /// <param name="entity">The entity to reset the property from.</param>
        /// <param name="context">The current import context.</param>
        public override void ResetRequiredReferences(IProperty entity, ImportContext context)
        {
            // Clears only the required PropertyType; the optional value references are kept.
            entity.PropertyType = null;
        }

        /// <summary>
        /// Ensures that the required xml attributes exist by using the inherited behavior.
        /// </summary>
        /// <param name="attributes">The attributes.</param>
        /// <param name="context">The current import context.</param>
        public override void EnsureAttributeExists(Dictionary<string, string> attributes, ImportContext context)
        {
            base.EnsureAttributeExists(attributes, context);
        }

        private void ReadElementPropertyReferencesChild(EntityIdentifier entityIdentifier, ImportContext context)
        {
            var entityInstance = EntityManager.Load<IProperty>(entityIdentifier.Id, context);

            // Matches every child, so all ElementPropertyReferences are registered.
            Func<ElementPropertyReference, bool> selector = childEntityInstance =>
            {
                return true;
            };

            foreach (var element in entityInstance.ElementPropertyReferences.Where(selector))
            {
                // Records each existing child with its identifiers and deviance id, so that
                // children missing from the file can be found and removed later.
                context.ImportInformation.AddChildEntity(
                  entityIdentifier,
                  "ElementPropertyReferences",
                  new EntityImportIdentifier(element.GetType(), EntityManager.GetIdentifier(element, context), context.ElementPropertyReferenceImportInstance.GetUuid(element, context), context.ElementPropertyReferenceImportInstance.GetOuid(element, context), context.ElementPropertyReferenceImportInstance.GetCuid(element, context), context.ElementPropertyReferenceImportInstance.GetDevianceEntityIdentifier(element, context)));
            }
        }

        /// <summary>
        /// Determines whether this entity can execute an extended merge operation on the specified property or collection.
        /// </summary>
        /// <param name="propertyOrCollectionName">The name of the property or collection.</param>
        public override bool CanExecuteExtendedMerge(string propertyOrCollectionName)
        {
            // Only the DefaultValue link, where a property is a property type's default, takes
            // part in the extended merge.
            return propertyOrCollectionName == "DefaultValue";
        }

        public override string GetDevianceEntityIdentifier(IProperty entity, ImportContext context)
        {
            return entity.GetPropertyDevianceId(context);
        }

        public override bool IsMergeOrCreateAllowed(XmlReader xmlReader, EntityIdentifier parentIdentifier, string parentChildPropertyName, EntityIdentifier childIdentifier, ImportContextBase contextBase, ElementImportMode parentImportMode)
        {
            // A default value has its own rules: a new child (null identifier) is always allowed,
            // but an existing default under a property type is not merged during a project or
            // organization merge or restore.
            if (parentChildPropertyName == "DefaultValue")
            {
                if (childIdentifier == null)
                {
                    return true;
                }
                else if(propertyTypeType.IsAssignableFrom(parentIdentifier.Type))
                {
                    return !contextBase.Configuration.IsMergeOrRestoreProjectOrOrganization();
                }
            }

            return true;
        }

        /// <summary>
        /// Cached type object, used for the assignability check on parent identifiers.
        /// </summary>
        static readonly Type propertyTypeType = typeof(IPropertyType);
    }
}
