/*
 * Imports ResourceRequest entities from an XMI-style XML stream, so that an import or merge can
 * create, update and compare them. Nearly every step first hands the same arguments to the
 * context's IElementImportInstance handler and then deals with the eight ResourceRequest
 * attributes and the ResourcePool and CreatingUser references. Raw XML values are first gathered
 * by GetAttributes and GetReferences and then applied by UpdateAttributes,
 * UpdateRequiredReferences and UpdateReferences. ResourcePool is resolved before the entity can be
 * saved and may leave it Pending. CreatingUser is resolved later and may be recorded as missing.
 * The CheckEquality methods decide whether incoming data differs from the stored entity.
 */
using Ixtevo.Objectif.Components.EntityComponent.Entities;

using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;

using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;


using System;

using System.Collections.Generic;


using System.Xml;

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
    /// <summary>
    /// Type-specific import handler for ResourceRequest, plugged into EntityImportBase with an
    /// ImportContext that carries the session, the configuration and the other type handlers it
    /// consults (User, ResourcePool, IElement).
    /// </summary>
    public class ResourceRequestImport : EntityImportBase<ResourceRequest, ImportContext>
    {
        /// <summary>
        /// Resolves the references the entity needs before it can be saved, and returns Pending
        /// when they cannot be resolved yet. The delegated handler is asked first, and its Pending
        /// result wins, so ResourcePool is only looked at once the inherited required references
        /// are settled. A missing ResourcePool key is not an error: the pool is then set to null.
        /// </summary>
        public override RequiredReferencesState UpdateRequiredReferences(ResourceRequest entity, object entityId, string oldId, EntityIdentifier parentEntity, string parentChildPropertyName, Dictionary<string, string> references, XmlReader xmlReader, ElementImportMode elementImportMode, ImportContext context)
        {
            // An early return here leaves ResourcePool untouched; the caller is expected to call
            // again once the blocking entity has been imported.
            if (context.IElementImportInstance.UpdateRequiredReferences(entity, entityId, oldId, parentEntity, parentChildPropertyName, references, xmlReader, elementImportMode, context) == RequiredReferencesState.Pending)
            {
                return RequiredReferencesState.Pending;
            }
            // Stays null when the references map has no ResourcePool entry, which makes the
            // assignment below clear any existing pool.
            ResourcePool resourcePoolReference = null;
            if (references.ContainsKey("ResourcePool"))
            {
                string referenceOldId = references["ResourcePool"];
                // When the reference check fails, the method reports Success without assigning, so
                // the entity keeps whatever ResourcePool it already had.
                if (!CheckReferenceIsValid(entity, entityId, oldId, referenceOldId, parentEntity, references, context))
                {
                    return RequiredReferencesState.Success;
                }
                // Maps the old id from the XML to the entity created or matched for it in this
                // import; null means that pool has not been imported yet.
                resourcePoolReference = context.ResourcePoolImportInstance.QueryNewEntityForOldId(referenceOldId, context);
                if (resourcePoolReference == null)
                {
                    // Registers this entity, together with its reader position and import mode, as
                    // waiting on the pool's old id, so it can be processed again once that pool
                    // exists.
                    context.AddDependentUnsavedEntity(referenceOldId, oldId, parentEntity, parentChildPropertyName, elementImportMode, xmlReader);
                    return RequiredReferencesState.Pending;
                }
                // Clears any earlier waiting entry now that the pool resolved, so the same entity
                // is not processed twice.
                context.RemoveDependentUnsavedEntityIfExists(referenceOldId, oldId, parentEntity, xmlReader);
            }
            // Reached both when the pool resolved and when no ResourcePool key was supplied; in
            // the second case the entity's pool is cleared.
            entity.ResourcePool = resourcePoolReference;
            return RequiredReferencesState.Success;
        }

        /// <summary>
        /// Copies the eight scalar attributes from the prepared attribute map onto the entity,
        /// after the delegated handler has applied the attributes it handles. An attribute is
        /// skipped when ExecuteAttributeMerge rejects it against the ignore list. An attribute that
        /// passes but is absent from the map is reset to null for strings and dates or to 0 for the
        /// numbers. Each attribute is merged independently, so a parse error on one leaves the
        /// earlier ones already written.
        /// </summary>
        public override void UpdateAttributes(ResourceRequest entity, Dictionary<string, string> attributes, ImportContext context)
        {
            // Runs before the type-specific attributes, so any attribute both handlers set ends
            // with the value written below.
            context.IElementImportInstance.UpdateAttributes(entity, attributes, context);
            // Computed once per call and reused for every attribute check below.
            IList<string> attributesToIgnore = GetAttributesToIgnoreByUpdate(entity, context);
            // CreationDate is kept as the raw string from the XML, with no date parsing, unlike
            // DateFrom and DateTo.
            if (ExecuteAttributeMerge("CreationDate", attributesToIgnore))
            {
                if (attributes.ContainsKey("CreationDate"))
                {
                    entity.CreationDate = attributes["CreationDate"];
                }
                else
                {
                    // An attribute missing from the map clears the stored value instead of keeping
                    // it; this is what lets an import remove a value.
                    entity.CreationDate= null;
                }
            }
            if (ExecuteAttributeMerge("RequestDescription", attributesToIgnore))
            {
                if(attributes.ContainsKey("RequestDescription"))
                {
                    entity.RequestDescription = attributes["RequestDescription"];
                }
                else
                {
                    entity.RequestDescription= null;
                }
            }
            if (ExecuteAttributeMerge("DateFrom", attributesToIgnore))
            {
                if(attributes.ContainsKey("DateFrom"))
                {
                    // XmlConvert parses the xs:dateTime text and converts it to UTC; a value
                    // written with a +02:00 offset is stored two hours earlier in UTC. Malformed
                    // text throws FormatException.
                    entity.DateFrom= XmlConvert.ToDateTime(attributes["DateFrom"], XmlDateTimeSerializationMode.Utc);
                }
                else
                {
                    entity.DateFrom= null;
                }
            }
            if (ExecuteAttributeMerge("DateTo", attributesToIgnore))
            {
                if(attributes.ContainsKey("DateTo"))
                {
                    entity.DateTo= XmlConvert.ToDateTime(attributes["DateTo"], XmlDateTimeSerializationMode.Utc);
                }
                else
                {
                    entity.DateTo= null;
                }
            }
            if (ExecuteAttributeMerge("WorkTime", attributesToIgnore))
            {
                if(attributes.ContainsKey("WorkTime"))
                {
                    // XmlConvert.ToInt64 throws FormatException on non-numeric text and
                    // OverflowException past the long range. The same parsing is used for
                    // ConfirmedWorkingTime and Probability.
                    entity.WorkTime= XmlConvert.ToInt64(attributes["WorkTime"]);
                }
                else
                {
                    // The numeric fields use 0 as their "absent" value, which matches the "0"
                    // default that GetAttributes inserts for them.
                    entity.WorkTime= 0L;
                }
            }
            if (ExecuteAttributeMerge("Parameter", attributesToIgnore))
            {
                if(attributes.ContainsKey("Parameter"))
                {
                    entity.Parameter = attributes["Parameter"];
                }
                else
                {
                    entity.Parameter= null;
                }
            }
            if (ExecuteAttributeMerge("ConfirmedWorkingTime", attributesToIgnore))
            {
                if(attributes.ContainsKey("ConfirmedWorkingTime"))
                {
                    entity.ConfirmedWorkingTime= XmlConvert.ToInt64(attributes["ConfirmedWorkingTime"]);
                }
                else
                {
                    entity.ConfirmedWorkingTime= 0L;
                }
            }
            if (ExecuteAttributeMerge("Probability", attributesToIgnore))
            {
                if(attributes.ContainsKey("Probability"))
                {
                    entity.Probability= XmlConvert.ToInt64(attributes["Probability"]);
                }
                else
                {
                    entity.Probability= 0L;
                }
            }
        }
        /// <summary>
        /// File stream reading and updating belong entirely to the delegated handler, since
        /// ResourceRequest adds no file stream columns of its own.
        /// </summary>
        public override void ReadFileStreamReference(ResourceRequest entity, XmlReader reader, ImportContext context)
        {
            context.IElementImportInstance.ReadFileStreamReference(entity, reader, context);
        }

        public override void UpdateFileStream(ResourceRequest entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
        {
            context.IElementImportInstance.UpdateFileStream(entity, fileStreamColumnName, reader, context);
        }

        /// <summary>
        /// Applies the optional CreatingUser reference after the delegated handler has applied its
        /// own. Unlike ResourcePool, an unresolved user never blocks the entity; it is recorded and
        /// fixed up later.
        /// </summary>
        public override void UpdateReferences(ResourceRequest entity, string oldId, Dictionary<string, string> references, bool removeReferences, ImportContext context)
        {
            context.IElementImportInstance.UpdateReferences(entity, oldId, references, removeReferences, context);

            // Three cases: key present with an id sets the user or records it as missing; key
            // present with a null value changes nothing; key absent clears the user only when
            // removeReferences is true.
            if (references.ContainsKey("CreatingUser"))
            {
                string referencedEntityId = references["CreatingUser"];
                // A null id leaves the current CreatingUser as it is, even though the key is
                // present.
                if (referencedEntityId != null)
                {
                    var referencedEntity = context.UserImportInstance.QueryNewEntityForOldId(referencedEntityId, context);
                    if (referencedEntity != null)
                    {
                        entity.CreatingUser = referencedEntity;
                    }
                    else
                    {
                        // Records the old user id against this entity and property name so the
                        // reference can be filled in once the user has been imported.
                        context.AddMissingReferenceAttribute(referencedEntityId, entity, oldId, "CreatingUser");
                    }
                }
            }
            else if (removeReferences)
            {
                // Without removeReferences, an absent key keeps the existing user, so partial XML
                // does not erase it.
                entity.CreatingUser = null;
            }
        }
        /// <summary>
        /// Decides whether a child XML element was merged. The delegated handler gets first chance;
        /// if it reports Error or Merged, that result is final. Otherwise the element must be in
        /// the configured entities namespace and must carry a type name, or the import fails.
        /// </summary>
        public override ChildMergeState MergeChildElement(XmlReader xmlReader, EntityIdentifier entityIdentifier, string xmiId, string uuid, string ouid, string cuid, ImportContext context, ElementImportMode parentImportMode)
        {
            ChildMergeState mergeResult = context.IElementImportInstance.MergeChildElement(xmlReader, entityIdentifier, xmiId, uuid, ouid, cuid, context, parentImportMode);
            // Any other delegated result falls through to the checks for this type.
            if (mergeResult == ChildMergeState.Error || mergeResult == ChildMergeState.Merged)
            {
                return mergeResult;
            }
            // An element from a foreign namespace is left for another handler and is not treated
            // as an error.
            if (xmlReader.NamespaceURI != context.Configuration.EntitiesNamespace)
            {
                return ChildMergeState.Unmerged;
            }
            // Checked before the element name is looked at, so an entities-namespace child without
            // a type name fails the import even though no child name is matched below.
            if (GetEntityTypeName(xmlReader) == null)
            {
                throw new ImportException("Child entity must provide a type name.");
            }

            // No child element names are listed for ResourceRequest, so every child that reaches
            // this point is reported Unmerged.
            switch (xmlReader.LocalName)
            {
                default:
                    return ChildMergeState.Unmerged;
            }
        }

        public override void SetParent(ResourceRequest entity, object parent, string parentChildPropertyName, ImportContext context)
        {
            context.IElementImportInstance.SetParent(entity, parent, parentChildPropertyName, context);
        }

        /// <summary>
        /// Whether unique identifiers are supported is decided entirely by the delegated handler.
        /// </summary>
        public override bool SupportsUniqueIdentifiers(ImportContext context)
        {
            return context.IElementImportInstance.SupportsUniqueIdentifiers(context);
        }

        /// <summary>
        /// Sets the Guid directly on the entity instead of delegating. XmlConvert.ToGuid throws
        /// FormatException when the text is not a Guid.
        /// </summary>
        public override void SetUuid(ResourceRequest entity, string uuid, ImportContext context)
        {
            entity.Uuid = XmlConvert.ToGuid(uuid);
        }

        public override string GetUuid(ResourceRequest entity, ImportContext context)
        {
            return context.IElementImportInstance.GetUuid(entity, context);
        }

        /// <summary>
        /// Sets the Ouid directly from the XML text, parsed the same way as Uuid; Cuid and the
        /// getters go through the delegated handler.
        /// </summary>
        public override void SetOuid(ResourceRequest entity, string ouid, ImportContext context)
        {
            entity.Ouid = XmlConvert.ToGuid(ouid);
        }

        public override string GetOuid(ResourceRequest entity, ImportContext context)
        {
            return context.IElementImportInstance.GetOuid(entity, context);
        }

        public override void SetCuid(ResourceRequest entity, string cuid, ImportContext context)
        {
            context.IElementImportInstance.SetCuid(entity, cuid, context);
        }

        public override string GetCuid(ResourceRequest entity, ImportContext context)
        {
            return context.IElementImportInstance.GetCuid(entity, context);
        }

        /// <summary>
        /// The stub flag is kept by the delegated handler.
        /// </summary>
        public override void SetIsStub(ResourceRequest entity, bool value, ImportContext context)
        {
            context.IElementImportInstance.SetIsStub(entity, value, context);
        }

        /// <summary>
        /// Reports whether a local name is an XMI child element. Only the delegated handler's names
        /// count; the switch adds none for this type.
        /// </summary>
        public override bool IsXmiChildElement(string localName, ImportContext context)
        {
            if (context.IElementImportInstance.IsXmiChildElement(localName, context))
            {
                return true;
            }
            switch (localName)
            {
                default:
                    return false;
            }
        }

        /// <summary>
        /// Reports whether the target entity changed after the given replication point. It compares
        /// the version stored in the revision for that point with the entity's current Version;
        /// with EntityVersion 3 and Version 5 the result is true. When no revision exists for the
        /// point, the result is false.
        /// </summary>
        public override bool CheckForModificationsOnTarget(ResourceRequest entity, ImportContext context, ReplicationPointInformation mergeReplicationPoint)
        {
            ResourceRequestRevision rev = entity.GetRevisionByRevisionPointId(context.NHibernateSession, mergeReplicationPoint.Id);
            // A revision with an equal or higher version means no later change was made to the
            // target.
            if (rev != null && rev.EntityVersion < entity.Version)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Returns true only when every type-specific attribute that is not ignored matches the
        /// stored value, and the delegated handler also reports equality. The absent-attribute
        /// rules mirror UpdateAttributes: a missing key counts as equal only when the stored value
        /// is null, or 0 for the numbers. Comparison stops at the first mismatch, in the same
        /// attribute order.
        /// </summary>
        public override bool CheckEqualityOnAttributes(ResourceRequest entity, Dictionary<string, string> attributes, ImportContext context)
        {
            IList<string> attributesToIgnore = GetAttributesToIgnoreByUpdate(entity, context);
            // CreationDate is compared as an exact string, so two equal instants written
            // differently count as different.
            if (ExecuteAttributeMerge("CreationDate", attributesToIgnore))
            {
                if (attributes.ContainsKey("CreationDate"))
                {
                    if (entity.CreationDate != attributes["CreationDate"])
                    {
                        return false;
                    }
                }
                else
                {
                    if (entity.CreationDate != null)
                    {
                      return false;
                    }
                }
            }
            if (ExecuteAttributeMerge("RequestDescription", attributesToIgnore))
            {
                if (attributes.ContainsKey("RequestDescription"))
                {
                    if (entity.RequestDescription != attributes["RequestDescription"])
                    {
                        return false;
                    }
                }
                else
                {
                    if (entity.RequestDescription != null)
                    {
                      return false;
                    }
                }
            }
            if (ExecuteAttributeMerge("DateFrom", attributesToIgnore))
            {
                if (attributes.ContainsKey("DateFrom"))
                {
                    // The incoming text is parsed to UTC before comparing, so different offsets
                    // for the same instant compare equal. Malformed text throws instead of
                    // returning false.
                    if (entity.DateFrom != XmlConvert.ToDateTime(attributes["DateFrom"], XmlDateTimeSerializationMode.Utc))
                    {
                        return false;
                    }
                }
                else
                {
                    if (entity.DateFrom != null)
                    {
                      return false;
                    }
                }
            }
            if (ExecuteAttributeMerge("DateTo", attributesToIgnore))
            {
                if (attributes.ContainsKey("DateTo"))
                {
                    if (entity.DateTo != XmlConvert.ToDateTime(attributes["DateTo"], XmlDateTimeSerializationMode.Utc))
                    {
                        return false;
                    }
                }
                else
                {
                    if (entity.DateTo != null)
                    {
                      return false;
                    }
                }
            }
            if (ExecuteAttributeMerge("WorkTime", attributesToIgnore))
            {
                if (attributes.ContainsKey("WorkTime"))
                {
                    // Values are compared numerically after parsing, so "007" equals a stored 7.
                    if (entity.WorkTime != XmlConvert.ToInt64(attributes["WorkTime"]))
                    {
                        return false;
                    }
                }
                else
                {
                    if (entity.WorkTime != 0L)
                    {
                      return false;
                    }
                }
            }
            if (ExecuteAttributeMerge("Parameter", attributesToIgnore))
            {
                if (attributes.ContainsKey("Parameter"))
                {
                    if (entity.Parameter != attributes["Parameter"])
                    {
                        return false;
                    }
                }
                else
                {
                    if (entity.Parameter != null)
                    {
                      return false;
                    }
                }
            }
            if (ExecuteAttributeMerge("ConfirmedWorkingTime", attributesToIgnore))
            {
                if (attributes.ContainsKey("ConfirmedWorkingTime"))
                {
                    if (entity.ConfirmedWorkingTime != XmlConvert.ToInt64(attributes["ConfirmedWorkingTime"]))
                    {
                        return false;
                    }
                }
                else
                {
                    if (entity.ConfirmedWorkingTime != 0L)
                    {
                      return false;
                    }
                }
            }
            if (ExecuteAttributeMerge("Probability", attributesToIgnore))
            {
                if (attributes.ContainsKey("Probability"))
                {
                    if (entity.Probability != XmlConvert.ToInt64(attributes["Probability"]))
                    {
                        return false;
                    }
                }
                else
                {
                    if (entity.Probability != 0L)
                    {
                      return false;
                    }
                }
            }
            // The delegated check runs last, after all type-specific attributes have already
            // matched.
            if (!context.IElementImportInstance.CheckEqualityOnAttributes(entity, attributes, context))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Compares the stored references with the incoming ones. The result is ReferenceMissing
        /// when the referenced entity has not been imported yet, and NotEqual on the first
        /// mismatch. ResourcePool is checked first, then CreatingUser, and only if both match is
        /// the delegated handler consulted.
        /// </summary>
        public override ComparisionState CheckEqualityOnReferences(ResourceRequest entity, Dictionary<string, string> references, ImportContext context)
        {
            // A present key with no stored pool is NotEqual at once, before any lookup, even if
            // the id in the map is null.
            if (references.ContainsKey("ResourcePool"))
            {
                if (entity.ResourcePool == null)
                {
                    return ComparisionState.NotEqual;
                }
                string referencedEntityId = references["ResourcePool"];

                // A null id in the map skips the id comparison, so any non-null stored pool counts
                // as matching.
                if (referencedEntityId != null)
                {
                    var referencedEntity = context.ResourcePoolImportInstance.QueryNewEntityForOldId(referencedEntityId, context);
                    if (referencedEntity == null)
                    {
                        // ReferenceMissing takes precedence over a possible mismatch: equality
                        // cannot be judged until the old id maps to an imported entity.
                        return ComparisionState.ReferenceMissing;
                    }
                    if (entity.ResourcePool.Id != referencedEntity.Id)
                    {
                        return ComparisionState.NotEqual;
                    }
                }
            }
            else
            {
                if (entity.ResourcePool != null)
                {
                    return ComparisionState.NotEqual;
                }
            }

            // Same rules as ResourcePool, resolved through the User handler.
            if (references.ContainsKey("CreatingUser"))
            {
                if (entity.CreatingUser == null)
                {
                    return ComparisionState.NotEqual;
                }
                string referencedEntityId = references["CreatingUser"];

                if (referencedEntityId != null)
                {
                    var referencedEntity = context.UserImportInstance.QueryNewEntityForOldId(referencedEntityId, context);
                    if (referencedEntity == null)
                    {
                        return ComparisionState.ReferenceMissing;
                    }
                    if (entity.CreatingUser.Id != referencedEntity.Id)
                    {
                        return ComparisionState.NotEqual;
                    }
                }
            }
            else
            {
                if (entity.CreatingUser != null)
                {
                    return ComparisionState.NotEqual;
                }
            }
            // Any result from the delegated handler other than Equal is passed through unchanged.
            ComparisionState baseResult = context.IElementImportInstance.CheckEqualityOnReferences(entity, references, context);
            if (baseResult != ComparisionState.Equal)
            {
                return baseResult;
            }

            return ComparisionState.Equal;
        }

        /// <summary>
        /// Adds no file stream checks of its own; the delegated result decides, and anything other
        /// than Equal is returned as it is.
        /// </summary>
        public override ComparisionState PerformPreliminaryFileStreamCheck(ResourceRequest entity, XmlReader reader, ImportContext context)
        {
            ComparisionState preliminaryFileStreamCheckResult = context.IElementImportInstance.PerformPreliminaryFileStreamCheck(entity, reader, context);
            if (preliminaryFileStreamCheckResult != ComparisionState.Equal)
            {
                return preliminaryFileStreamCheckResult;
            }
            return ComparisionState.Equal;
        }

        /// <summary>
        /// Equality of file streams is decided only by the delegated handler.
        /// </summary>
        public override bool CheckEqualityOnFileStreams(ResourceRequest entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
        {
            if (!context.IElementImportInstance.CheckEqualityOnFileStreams(entity, fileStreamColumnName, reader, context))
            {
                return false;
            }

            return true;
        }
        /// <summary>
        /// Builds the normalized attribute map from raw XML attributes. The delegated handler's
        /// entries come first, then the type-specific ones. The three numeric attributes always end
        /// up present, defaulting to "0", while the string and date attributes are added only when
        /// the XML has them. Dictionary.Add throws ArgumentException if the delegated map already
        /// holds one of these names, so the two sets of names must not overlap.
        /// </summary>
        public override Dictionary<string, string> GetAttributes(Dictionary<string, string> xmlAttributes, ImportContext context)
        {
            // A new map is built, so the caller's xmlAttributes is never changed.
            Dictionary<string, string> attributes = new Dictionary<string, string>();

            foreach (var attr in context.IElementImportInstance.GetAttributes(xmlAttributes, context))
            {
                attributes.Add(attr.Key, attr.Value);
            }

            if (xmlAttributes.ContainsKey("CreationDate"))
            {
                attributes.Add("CreationDate", xmlAttributes["CreationDate"]);
            }
            if (xmlAttributes.ContainsKey("RequestDescription"))
            {
                attributes.Add("RequestDescription", xmlAttributes["RequestDescription"]);
            }
            if (xmlAttributes.ContainsKey("DateFrom"))
            {
                attributes.Add("DateFrom", xmlAttributes["DateFrom"]);
            }
            if (xmlAttributes.ContainsKey("DateTo"))
            {
                attributes.Add("DateTo", xmlAttributes["DateTo"]);
            }
            // Example: XML without WorkTime gets WorkTime "0" here, which UpdateAttributes then
            // parses to 0. An absent DateFrom gets no entry, and UpdateAttributes sets it to null.
            if (xmlAttributes.ContainsKey("WorkTime"))
            {
                attributes.Add("WorkTime", xmlAttributes["WorkTime"]);
            }
            else
            {
                // XmlConvert.ToString(0) gives the invariant text "0", which XmlConvert.ToInt64
                // reads back later.
                attributes.Add("WorkTime", XmlConvert.ToString(0));
            }
            if (xmlAttributes.ContainsKey("Parameter"))
            {
                attributes.Add("Parameter", xmlAttributes["Parameter"]);
            }
            if (xmlAttributes.ContainsKey("ConfirmedWorkingTime"))
            {
                attributes.Add("ConfirmedWorkingTime", xmlAttributes["ConfirmedWorkingTime"]);
            }
            else
            {
                attributes.Add("ConfirmedWorkingTime", XmlConvert.ToString(0));
            }
            if (xmlAttributes.ContainsKey("Probability"))
            {
                attributes.Add("Probability", xmlAttributes["Probability"]);
            }
            else
            {
                attributes.Add("Probability", XmlConvert.ToString(0));
            }

            return attributes;
        }

        /// <summary>
        /// Collects the delegated references followed by ResourcePool and CreatingUser when the XML
        /// has them. An absent key is meaningful downstream: it clears ResourcePool and may clear
        /// CreatingUser. Duplicate names with the delegated map make Add throw.
        /// </summary>
        public override Dictionary<string, string> GetReferences(Dictionary<string, string> xmlReferences, ImportContext context)
        {
            Dictionary<string, string> references = new Dictionary<string, string>();
            foreach (var refElement in context.IElementImportInstance.GetReferences(xmlReferences, context))
            {
                references.Add(refElement.Key, refElement.Value);
            }

            if (xmlReferences.ContainsKey("ResourcePool"))
            {
                references.Add("ResourcePool", xmlReferences["ResourcePool"]);
            }

            if (xmlReferences.ContainsKey("CreatingUser"))
            {
                references.Add("CreatingUser", xmlReferences["CreatingUser"]);
            }

            return references;
        }

        /// <summary>
        /// Child entities are read and removed by the delegated handler only; this type contributes
        /// no child collections.
        /// </summary>
        public override void ReadChildEntities(EntityIdentifier entityIdentifier, ImportContext context)
        {
            context.IElementImportInstance.ReadChildEntities(entityIdentifier, context);
        }

        public override void RemoveChildren(EntityIdentifier entityIdentifier, ImportContext context, ReplicationPointInformation replicationPoint)
        {
            context.IElementImportInstance.RemoveChildren(entityIdentifier, context, replicationPoint);
        }

        /// <summary>
        /// Converts one named attribute's text to its typed value with the same rules as
        /// UpdateAttributes: strings as they are, dates to UTC, numbers to long. Names of this type
        /// are matched first, so they shadow any delegated attribute of the same name. For unknown
        /// names the delegated handler decides and also sets value.
        /// </summary>
        public override bool TryGetValue(string attributeName, string attributeValue, ImportContext context, out object value)
        {
            value = null;
            switch (attributeName)
            {
                case "CreationDate":
                    value = attributeValue;
                    return true;

                case "RequestDescription":
                    value = attributeValue;
                    return true;

                case "DateFrom":
                    // Parse failures throw instead of returning false; false is reserved for names
                    // that no handler knows.
                    value = XmlConvert.ToDateTime(attributeValue, XmlDateTimeSerializationMode.Utc);
                    return true;

                case "DateTo":
                    value = XmlConvert.ToDateTime(attributeValue, XmlDateTimeSerializationMode.Utc);
                    return true;

                case "WorkTime":
                    value = XmlConvert.ToInt64(attributeValue);
                    return true;

                case "Parameter":
                    value = attributeValue;
                    return true;

                case "ConfirmedWorkingTime":
                    value = XmlConvert.ToInt64(attributeValue);
                    return true;

                case "Probability":
                    value = XmlConvert.ToInt64(attributeValue);
                    return true;
            }
            // The out parameter is overwritten by the delegated call, so value is whatever that
            // handler leaves, even when it returns false.
            if (context.IElementImportInstance.TryGetValue(attributeName, attributeValue, context, out value))
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Returns the revision point id of the entity's last ResourceRequest revision, falling
        /// back to the base implementation when the entity has no revision.
        /// </summary>
        public override long GetLastRevisionId(ResourceRequest entity, ImportContext context)
        {
            ResourceRequestRevision rev = entity.GetLastRevision(context.NHibernateSession);
            if (rev != null)
            {
                // It is the revision point id that is returned, not the revision's own entity
                // version.
                return rev.ResourceRequestRevisionPointId;
            }
            else
            {
                return base.GetLastRevisionId(entity, context);
            }
        }

        /// <summary>
        /// Runs before the entities are processed. Outside plain Import mode and under Normal
        /// conflict resolution, it registers every ResourceRequest deleted in the target project,
        /// so later merge steps can see the deletion.
        /// </summary>
        public override void Initialize(ImportContextBase context)
        {
            // In plain Import mode, or under any other conflict resolution mode, no deletions are
            // registered.
            if (context.Configuration.ImportMode != ImportMode.Import && context.Configuration.ConflictResolutionMode == ConflictResolutionMode.Normal)
            {
                var deletedRevisions = ResourceRequestRevisionExtension.GetDeletedEntities(null, context.NHibernateSession, context.TargetProjectUuid);
                foreach (var rev in deletedRevisions)
                {
                    // Each deletion is keyed by entity type, the deleted entity's id and the
                    // revision point id of the deleting revision.
                    EntityRevisionImportIdentifier deletionIdentifier = new EntityRevisionImportIdentifier(typeof(ResourceRequest), rev.ResourceRequestId, string.Empty, string.Empty, string.Empty, rev.ResourceRequestRevisionPointId);
                    context.ImportInformation.AddDeletedEntity(deletionIdentifier);
                }
            }
        }

        /// <summary>
        /// Reference names come in the order delegated names, then ResourcePool, then CreatingUser,
        /// the same order GetReferences builds its map in.
        /// </summary>
        public override IEnumerable<string> GetReferenceNames(ImportContext context)
        {
            foreach (var item in (context.IElementImportInstance.GetReferenceNames(context)))
            {
                yield return item;
            }
            yield return "ResourcePool";
            yield return "CreatingUser";
            yield break;
        }

        /// <summary>
        /// Attribute names list this type's eight attributes first and the delegated names after
        /// them, the reverse of the order used for references.
        /// </summary>
        public override IEnumerable<string> GetAttributeNames(ImportContext context)
        {
            yield return "CreationDate";
            yield return "RequestDescription";
            yield return "DateFrom";
            yield return "DateTo";
            yield return "WorkTime";
            yield return "Parameter";
            yield return "ConfirmedWorkingTime";
            yield return "Probability";
            foreach (var item in (context.IElementImportInstance.GetAttributeNames(context)))
            {
                yield return item;
            }
            yield break;
        }

        /// <summary>
        /// No single-child collections are added beyond the delegated handler's.
        /// </summary>
        public override IEnumerable<string> GetSingleChildCollectionNames(ImportContext context)
        {
            foreach (var item in (context.IElementImportInstance.GetSingleChildCollectionNames(context)))
            {
                yield return item;
            }
            yield break;
        }

        /// <summary>
        /// Undoes UpdateRequiredReferences: the delegated required references are reset first, then
        /// ResourcePool, the one required reference this type resolves. CreatingUser is optional
        /// and is left in place.
        /// </summary>
        public override void ResetRequiredReferences(ResourceRequest entity, ImportContext context)
        {
            context.IElementImportInstance.ResetRequiredReferences(entity, context);
            entity.ResourcePool = null;
        }

        /// <summary>
        /// Adds nothing to the base behavior; no attribute of this type is forced to exist beyond
        /// what GetAttributes already defaults.
        /// </summary>
        public override void EnsureAttributeExists(Dictionary<string, string> attributes, ImportContext context)
        {
            base.EnsureAttributeExists(attributes, context);
        }
    }
}
