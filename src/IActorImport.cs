/*
 * Imports actor entities from XML into the entity store by adding three actor attributes
 * (Abstract, ActorDescription, Identifier) on top of a generic element importer held in the import
 * context as IElementImportInstance. Most overrides only forward to that importer, and some then
 * handle the actor attributes for merging, equality checks, attribute normalization and value
 * conversion. UpdateAttributes and CheckEqualityOnAttributes both ask
 * GetAttributesToIgnoreByUpdate which attributes to skip, so writing and comparing skip the same
 * ones. Revision lookups through the NHibernate session in the context find changes made on the
 * target and record deleted actors when Initialize runs.
 */
using System.Collections.Generic;
using System.Xml;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
    /// <summary>
    /// Generic importer for IActor that adds handling for the three actor attributes and forwards
    /// the other steps to the element importer in the context.
    /// </summary>
    public class IActorImport : EntityImportBase<IActor, ImportContext>
    {
        /// <summary>
        /// Returned as is by GetAttributesToIgnoreByUpdate in variant projects. It holds only
        /// Identifier, so Abstract and ActorDescription are still merged there. The same static
        /// instance goes to every caller, so callers must not modify it.
        /// </summary>
        private static readonly IList<string> AttributesToIgnore = new List<string>
        {
            "Identifier"
        };

        public override RequiredReferencesState UpdateRequiredReferences(IActor entity, object entityId, string oldId, EntityIdentifier parentEntity, string parentChildPropertyName, Dictionary<string, string> references, XmlReader xmlReader, ElementImportMode elementImportMode, ImportContext context)
        {
            // Only Error from the generic importer is passed through. Any other state it returns
            // is reported as Successful, because the actor adds no required references of its own.
            if (context.IElementImportInstance.UpdateRequiredReferences(entity, entityId, oldId, parentEntity, parentChildPropertyName, references, xmlReader, elementImportMode, context).Equals(RequiredReferencesState.Error))
            {
                return RequiredReferencesState.Error;
            }
            return RequiredReferencesState.Successful;
        }

        public override void UpdateAttributes(IActor entity, Dictionary<string, string> attributes, ImportContext context)
        {
            // Generic attributes are applied first, so the actor-specific values below take effect
            // after them.
            context.IElementImportInstance.UpdateAttributes(entity, attributes, context);

            var attributesToIgnore = GetAttributesToIgnoreByUpdate(entity, context);

            // An attribute is handled only if ExecuteAttributeMerge allows it for the ignore list.
            // A key missing from the dictionary resets the property to its default instead of
            // leaving the old value, so an absent attribute clears it.
            if (ExecuteAttributeMerge(nameof(IActor.Abstract), attributesToIgnore))
            {
                if (attributes.ContainsKey(nameof(IActor.Abstract)))
                    entity.Abstract = XmlConvert.ToBoolean(attributes[nameof(IActor.Abstract)]);
                else
                    entity.Abstract = default(bool);
            }
            if (ExecuteAttributeMerge(nameof(IActor.ActorDescription), attributesToIgnore))
            {
                if (attributes.ContainsKey(nameof(IActor.ActorDescription)))
                    entity.ActorDescription = attributes[nameof(IActor.ActorDescription)];
                else
                    entity.ActorDescription = default(string);
            }
            if (ExecuteAttributeMerge(nameof(IActor.Identifier), attributesToIgnore))
            {
                if (attributes.ContainsKey(nameof(IActor.Identifier)))
                    entity.Identifier = attributes[nameof(IActor.Identifier)];
                else
                    entity.Identifier = string.Empty;
            }
        }

        public override void ReadFileStreamReference(IActor entity, XmlReader reader, ImportContext context)
        {
            context.IElementImportInstance.ReadFileStreamReference(entity, reader, context);
        }

        public override void UpdateFileStream(IActor entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
        {
            context.IElementImportInstance.UpdateFileStream(entity, fileStreamColumnName, reader, context);
        }

        public override void UpdateReferences(IActor entity, string oldId, Dictionary<string, string> references, bool removeReferences, ImportContext context)
        {
            context.IElementImportInstance.UpdateReferences(entity, oldId, references, removeReferences, context);
        }

        public override ChildMergeState MergeChildElement(XmlReader xmlReader, EntityIdentifier entityIdentifier, string xmiId, string uuid, string ouid, string cuid, ImportContext context, ElementImportMode parentImportMode)
        {
            var result = context.IElementImportInstance.MergeChildElement(xmlReader, entityIdentifier, xmiId, uuid, ouid, cuid, context, parentImportMode);
            // Handled or Error from the generic importer ends the merge here, and its result is
            // returned unchanged.
            if (result.Equals(ChildMergeState.Handled) || (result.Equals(ChildMergeState.Error)))
                return result;

            // Child elements outside the configured entities namespace are accepted as Successful
            // without further processing.
            if (xmlReader.NamespaceURI != context.Configuration.EntitiesNamespace)
                return ChildMergeState.Successful;

            string entityTypeName = GetEntityTypeName(xmlReader);
            // An entity-namespace child without a type name is a hard failure. With a type name it
            // is accepted, since nothing actor-specific follows.
            if (entityTypeName == null)
                throw new ImportException("Child entity must provide a type name.");


            return ChildMergeState.Successful;
        }

        public override void SetParent(IActor entity, object parent, string parentChildPropertyName, ImportContext context)
        {
            context.IElementImportInstance.SetParent(entity, parent, parentChildPropertyName, context);
        }

        public override bool SupportsUniqueIdentifiers(ImportContext context)
        {
            return context.IElementImportInstance.SupportsUniqueIdentifiers(context);
        }

        public override void SetUuid(IActor entity, string uuid, ImportContext context)
        {
            context.IElementImportInstance.SetUuid(entity, uuid, context);
        }

        public override string GetUuid(IActor entity, ImportContext context)
        {
            return context.IElementImportInstance.GetUuid(entity, context);
        }

        public override void SetOuid(IActor entity, string ouid, ImportContext context)
        {
            context.IElementImportInstance.SetOuid(entity, ouid, context);
        }

        public override string GetOuid(IActor entity, ImportContext context)
        {
            return context.IElementImportInstance.GetOuid(entity, context);
        }

        public override void SetCuid(IActor entity, string cuid, ImportContext context)
        {
            context.IElementImportInstance.SetCuid(entity, cuid, context);
        }

        public override string GetCuid(IActor entity, ImportContext context)
        {
            return context.IElementImportInstance.GetCuid(entity, context);
        }

        public override void SetIsStub(IActor entity, bool value, ImportContext context)
        {
            context.IElementImportInstance.SetIsStub(entity, value, context);
        }

        public override bool IsXmiChildElement(string localName, ImportContext context)
        {
            if (context.IElementImportInstance.IsXmiChildElement(localName, context))
                return true;

            return false;
        }

        public override bool CheckForModificationsOnTarget(IActor entity, ImportContext context, ReplicationPointInformation mergeReplicationPoint)
        {
            // Looks up the actor's revision recorded at the merge replication point. A lower
            // version there means the entity changed on the target since that point. For example,
            // revision version 3 and entity version 5 gives true. If no revision exists at that
            // point, the result is false.
            var entityInCurrentRevision = entity.GetRevisionByRevisionPointId(context.NHibernateSession, mergeReplicationPoint.Id);

            if ((entityInCurrentRevision != null) && (entityInCurrentRevision.EntityVersion < entity.Version))
                return true;

            return false;
        }

        public override bool CheckEqualityOnAttributes(IActor entity, Dictionary<string, string> attributes, ImportContext context)
        {
            var attributesToIgnore = GetAttributesToIgnoreByUpdate(entity, context);

            // Uses the same checks and defaults as UpdateAttributes, so an actor updated from a
            // dictionary compares equal to that dictionary. Actor attributes are checked before
            // the generic ones, and the first mismatch returns false.
            if (ExecuteAttributeMerge(nameof(IActor.Abstract), attributesToIgnore))
            {
                if (attributes.ContainsKey(nameof(IActor.Abstract)))
                {
                    // A malformed boolean string throws here instead of counting as a mismatch.
                    if (entity.Abstract != XmlConvert.ToBoolean(attributes[nameof(IActor.Abstract)]))
                        return false;
                }
                else
                {
                    if (entity.Abstract != default(bool))
                        return false;
                }
            }
            if (ExecuteAttributeMerge(nameof(IActor.ActorDescription), attributesToIgnore))
            {
                if (attributes.ContainsKey(nameof(IActor.ActorDescription)))
                {
                    if (entity.ActorDescription != attributes[nameof(IActor.ActorDescription)])
                        return false;
                }
                else
                {
                    // An absent ActorDescription matches only a null value. An empty string counts
                    // as different.
                    if (entity.ActorDescription != default(string))
                        return false;
                }
            }
            if (ExecuteAttributeMerge(nameof(IActor.Identifier), attributesToIgnore))
            {
                if (attributes.ContainsKey(nameof(IActor.Identifier)))
                {
                    if (entity.Identifier != attributes[nameof(IActor.Identifier)])
                        return false;
                }
                else
                {
                    // An absent Identifier matches only an empty string, which is the value
                    // UpdateAttributes stores in that case.
                    if (entity.Identifier != string.Empty)
                        return false;
                }
            }
            if (!context.IElementImportInstance.CheckEqualityOnAttributes(entity, attributes, context))
            {
                return false;
            }
            return true;
        }

        public override ComparisionState CheckEqualityOnReferences(IActor entity, Dictionary<string, string> references, ImportContext context)
        {
            ComparisionState comparisionResult = context.IElementImportInstance.CheckEqualityOnReferences(entity, references, context);
            // The actor has no references of its own, so the generic comparison result decides the
            // outcome.
            if (comparisionResult != ComparisionState.Identical)
                return comparisionResult;

            return ComparisionState.Identical;
        }

        public override ComparisionState PerformPreliminaryFileStreamCheck(IActor entity, XmlReader reader, ImportContext context)
        {
            ComparisionState comparisionResult = context.IElementImportInstance.PerformPreliminaryFileStreamCheck(entity, reader, context);
            if (comparisionResult != ComparisionState.Identical)
                return comparisionResult;

            return ComparisionState.Identical;
        }

        public override bool CheckEqualityOnFileStreams(IActor entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
        {
            if (!context.IElementImportInstance.CheckEqualityOnFileStreams(entity, fileStreamColumnName, reader, context))
            {
                return false;
            }
            return true;
        }

        public override Dictionary<string, string> GetAttributes(Dictionary<string, string> xmlAttributes, ImportContext context)
        {
            // Builds a normalized dictionary with the generic attributes first, then the actor's.
            // Dictionary.Add throws ArgumentException if the generic importer already returned one
            // of these keys.
            Dictionary<string, string> attributeValues = new Dictionary<string, string>();
            foreach (var pair in context.IElementImportInstance.GetAttributes(xmlAttributes, context))
            {
                attributeValues.Add(pair.Key, pair.Value);
            }
            if (xmlAttributes.ContainsKey("Abstract"))
                attributeValues.Add("Abstract", xmlAttributes["Abstract"]);
            else
                attributeValues.Add("Abstract", XmlConvert.ToString(false));
            if (xmlAttributes.ContainsKey("ActorDescription"))
                attributeValues.Add("ActorDescription", xmlAttributes["ActorDescription"]);
            if (xmlAttributes.ContainsKey("Identifier"))
                attributeValues.Add("Identifier", xmlAttributes["Identifier"]);
            else
                attributeValues.Add("Identifier", string.Empty);
            return attributeValues;
        }

        public override Dictionary<string, string> GetReferences(Dictionary<string, string> xmlReferences, ImportContext context)
        {
            Dictionary<string, string> referenceValues = new Dictionary<string, string>();
            foreach (var pair in context.IElementImportInstance.GetReferences(xmlReferences, context))
            {
                referenceValues.Add(pair.Key, pair.Value);
            }
            return referenceValues;
        }

        public override void ReadChildEntities(EntityIdentifier entityIdentifier, ImportContext context)
        {
            context.IElementImportInstance.ReadChildEntities(entityIdentifier, context);
        }

        public override void RemoveChildren(EntityIdentifier entityIdentifier, ImportContext context, ReplicationPointInformation replicationPoint)
        {
            context.IElementImportInstance.RemoveChildren(entityIdentifier, context, replicationPoint);
        }

        public override bool TryGetValue(string attributeName, string attributeValue, ImportContext context, out object value)
        {
            // The out value is assigned before the early returns so that every path sets it. The
            // generic call below overwrites it for names the actor does not handle.
            value = default(object);
            if (attributeName == "Abstract")
            {
                // Abstract is converted to a boolean, which can throw FormatException. The other
                // two actor attributes are returned as the raw string.
                value = XmlConvert.ToBoolean(attributeValue);
                return true;
            }
            if (attributeName == "ActorDescription")
            {
                value = attributeValue;
                return true;
            }
            if (attributeName == "Identifier")
            {
                value = attributeValue;
                return true;
            }
            if (context.IElementImportInstance.TryGetValue(attributeName, attributeValue, context, out value))
            {
                return true;
            }
            return false;
        }

        public override long GetLastRevisionId(IActor entity, ImportContext context)
        {
            // Returns the revision point id of the actor's latest revision. If the actor has no
            // revisions, the base implementation decides the id.
            var lastEntityRevision = entity.GetLastRevision(context.NHibernateSession);
            if (lastEntityRevision != null)
                return lastEntityRevision.IActorRevisionPointId;
            return base.GetLastRevisionId(entity, context);
        }

        public override void Initialize(ImportContextBase context)
        {
            // Runs only when the import mode is not Default and conflict resolution is Default. In
            // that case every deleted actor revision in the target project is recorded before the
            // import starts.
            if (context.Configuration.ImportMode != ImportMode.Default && context.Configuration.ConflictResolutionMode == ConflictResolutionMode.Default)
            {
                // The extension method is called statically with null as its extended argument, so
                // the query depends only on the session and the project uuid.
                IEnumerable<IActorRevision> deletedEntities = IActorRevisionExtension.GetDeletedEntities(null, context.NHibernateSession, context.TargetProjectUuid);
                foreach (IActorRevision item in deletedEntities)
                {
                    // The identifier holds the actor type, the actor id and the revision point id.
                    // Its three unique-identifier strings are empty.
                    EntityRevisionImportIdentifier id = new EntityRevisionImportIdentifier(typeof(IActor), item.IActorId, string.Empty, string.Empty, string.Empty, item.IActorRevisionPointId);
                    context.ImportInformation.AddDeletedEntity(id);
                }
            }
        }

        public override IEnumerable<string> GetReferenceNames(ImportContext context)
        {
            // Actors add no reference names, so this yields only the generic ones. As an iterator,
            // it does not call the generic importer until the sequence is enumerated.
            var referenceNames = context.IElementImportInstance.GetReferenceNames(context);
            foreach (var s in referenceNames)
            {
                yield return s;
            }
        }
        public override IEnumerable<string> GetAttributeNames(ImportContext context)
        {
            // The actor attribute names come first. The generic importer is queried only once
            // enumeration gets past these three.
            yield return nameof(IActor.Abstract);
            yield return nameof(IActor.ActorDescription);
            yield return nameof(IActor.Identifier);

            var entityAttributes = context.IElementImportInstance.GetAttributeNames(context);
            foreach (var s in entityAttributes)
            {
                yield return s;
            }
        }

        public override IEnumerable<string> GetSingleChildCollectionNames(ImportContext context)
        {

            // The actor declares no single-child collections of its own and only passes on the
            // generic names.
            var baseSingleChildCollectionNames = context.IElementImportInstance.GetSingleChildCollectionNames(context);
            foreach (var s in baseSingleChildCollectionNames)
            {
                yield return s;
            }
        }

        public override void ResetRequiredReferences(IActor entity, ImportContext context)
        {
            context.IElementImportInstance.ResetRequiredReferences(entity, context);
        }

        public override void EnsureAttributeExists(Dictionary<string, string> attributes, ImportContext context)
        {
            base.EnsureAttributeExists(attributes, context);
        }

        public override IList<string> GetAttributesToIgnoreByUpdate(object entityInstance, ImportContextBase context)
        {
            // Returning null means no attribute is ignored, which is the case outside variant
            // projects.
            if (!context.Configuration.IsVariantInProject)
                return null;

            var entity = entityInstance as IActor;
            // A non-IActor instance, a transient actor, or an actor without an Identifier gets
            // null. In those cases the import can set Identifier. Otherwise an existing Identifier
            // in a variant project is neither overwritten nor compared.
            if (entity == null || entity.IsEntityTransient || entity.Identifier == null)
            {
                return null;
            }
            return AttributesToIgnore;
        }
    }
}
