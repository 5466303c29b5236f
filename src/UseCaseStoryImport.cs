/*
 * Imports use case stories from an XMI-style XML stream into entities, passing almost every import
 * step to the element importer held by the import context and handling only the entity's own
 * "Note" attribute here. For "Note", attribute extraction, update, equality checking, value
 * conversion and name listing each follow the same rule: apply it only when the attribute is not
 * on the ignore list for updates. Revision lookups through the context's NHibernate session decide
 * whether the target changed since a replication point and which revision point was last recorded.
 * Initialize runs before entity processing and records deleted use case stories so that outdated
 * entities can be recognised later.
 */
using System.Collections.Generic;
using System.Xml;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
    /// <summary>
    /// Each override runs the context's element importer for the shared part of the work, then adds
    /// or checks the "Note" attribute where it applies.
    /// </summary>
    public class UseCaseStoryImport
        : EntityImportBase<UseCaseStory, ImportContext>
    {
        /// <summary>
        /// Reduces the delegate's result to two outcomes: Finished passes through, and every other
        /// state the delegate returns is reported as Update.
        /// </summary>
        public override RequiredReferencesState UpdateRequiredReferences(
            UseCaseStory entity,
            object entityId,
            string oldId,
            EntityIdentifier parentEntity,
            string parentChildPropertyName,
            Dictionary<string, string> references,
            XmlReader xmlReader,
            ElementImportMode elementImportMode,
            ImportContext context
        )
        {
            if (context.IElementImportInstance.UpdateRequiredReferences(
                    entity,
                    entityId,
                    oldId,
                    parentEntity,
                    parentChildPropertyName,
                    references,
                    xmlReader,
                    elementImportMode,
                    context
                ) == RequiredReferencesState.Finished)
            {
                return RequiredReferencesState.Finished;
            }
            return RequiredReferencesState.Update;
        }

        public override void UpdateAttributes(
            UseCaseStory entity,
            Dictionary<string, string> attributes,
            ImportContext context
        )
        {
            // The delegate runs first, so a "Note" value it may have set is overwritten by the
            // handling below.
            context.IElementImportInstance.UpdateAttributes(entity,
                attributes,
                context
            );
            var attributesToIgnore = GetAttributesToIgnoreByUpdate(entity, context);

            // When "Note" is mergeable but absent from the incoming attributes, the entity's note
            // is cleared to null rather than left as it was, so a missing attribute counts as an
            // empty value.
            if (ExecuteAttributeMerge("Note", attributesToIgnore))
            {
                if (attributes.ContainsKey("Note"))
                {
                    entity.Note = attributes["Note"];
                }
                else
                {
                    entity.Note = default(string);
                }
            }
        }

        public override void ReadFileStreamReference(
            UseCaseStory entity,
            XmlReader reader,
            ImportContext context
        )
        {
            context.IElementImportInstance.ReadFileStreamReference(entity,
                reader,
                context
            );
        }

        public override void UpdateFileStream(
            UseCaseStory entity,
            string fileStreamColumnName,
            XmlReader reader,
            ImportContext context
        )
        {
            context.IElementImportInstance.UpdateFileStream(entity,
                fileStreamColumnName,
                reader,
                context
            );
        }

        public override void UpdateReferences(
            UseCaseStory entity,
            string oldId,
            Dictionary<string, string> references,
            bool removeReferences,
            ImportContext context
        )
        {
            context.IElementImportInstance.UpdateReferences(entity,
                oldId,
                references,
                removeReferences,
                context
            );
        }

        /// <summary>
        /// Returns the delegate's state when it merged the element or says the element may belong
        /// to another class's import. Otherwise a foreign-namespace element is simply not merged.
        /// An element in the entities namespace without a type name is an error, and any other
        /// typed child is reported as not merged because a use case story has no child collections
        /// of its own here.
        /// </summary>
        public override ChildMergeState MergeChildElement(
            XmlReader xmlReader,
            EntityIdentifier entityIdentifier,
            string xmiId,
            string uuid,
            string ouid,
            string cuid,
            ImportContext context,
            ElementImportMode parentImportMode
        )
        {
            var mergeState = context.IElementImportInstance.MergeChildElement(
                xmlReader,
                entityIdentifier,
                xmiId,
                uuid,
                ouid,
                cuid,
                context,
                parentImportMode
            );
            if (mergeState ==
                ChildMergeState.ElementMerged || mergeState ==
                ChildMergeState.ElementMayBelongToOtherClassImport)
            {
                return mergeState;
            }
            if (xmlReader.NamespaceURI != context.Configuration.EntitiesNamespace)
            {
                return ChildMergeState.ElementNotMerged;
            }
            var entityType = GetEntityTypeName(xmlReader);
            if (entityType == null)
            {
                // Raised only for elements in the configured entities namespace; elements from
                // other namespaces were already returned as not merged above.
                throw new ImportException("Child entity must provide a type name.");
            }
            
            return ChildMergeState.ElementNotMerged;
        }

        public override void SetParent(
            UseCaseStory entity,
            object parent,
            string parentChildPropertyName,
            ImportContext context
        )
        {
            context.IElementImportInstance.SetParent(entity,
                parent,
                parentChildPropertyName,
                context
            );
        }

        /// <summary>
        /// The unique-identifier methods below (uuid, ouid, cuid and the stub flag) only forward to
        /// the delegate; this type adds no storage or checks of its own.
        /// </summary>
        public override bool SupportsUniqueIdentifiers(
            ImportContext context
        )
        {
            return context.IElementImportInstance.SupportsUniqueIdentifiers(context);
        }

        public override void SetUuid(
    UseCaseStory entity,
            string uuid,
            ImportContext context
        )
        {
            context.IElementImportInstance.SetUuid(entity,
                uuid,
                context
            );
        }

        public override string GetUuid(
    UseCaseStory entity,
            ImportContext context
        )
        {
            return context.IElementImportInstance.GetUuid(entity,
                context
            );
        }

        public override void SetOuid(
    UseCaseStory entity,
            string ouid,
            ImportContext context
        )
        {
            context.IElementImportInstance.SetOuid(entity,
                ouid,
                context
            );
        }

        public override string GetOuid(
    UseCaseStory entity,
            ImportContext context
        )
        {
            return context.IElementImportInstance.GetOuid(entity,
                context
            );
        }

        public override void SetCuid(
    UseCaseStory entity,
            string cuid,
            ImportContext context
        )
        {
            context.IElementImportInstance.SetCuid(entity,
                cuid,
                context
            );
        }

        public override string GetCuid(
    UseCaseStory entity,
            ImportContext context
        )
        {
            return context.IElementImportInstance.GetCuid(entity,
                context
            );
        }

        public override void SetIsStub(
    UseCaseStory entity,
            bool value,
            ImportContext context
        )
        {
            context.IElementImportInstance.SetIsStub(entity,
                value,
                context
            );
        }

        public override bool IsXmiChildElement(
            string localName,
            ImportContext context
        )
        {
            if (context.IElementImportInstance.IsXmiChildElement(localName, context))
            {
                return true;
            }
            return false;
        }

        public override bool CheckForModificationsOnTarget(
            UseCaseStory entity,
            ImportContext context,
            ReplicationPointInformation mergeReplicationPoint
        )
        {
            // Looks up the revision the entity had at the merge replication point, read through
            // the context's NHibernate session.
            var revision = entity.GetRevisionByRevisionPointId(context.NHibernateSession,
                mergeReplicationPoint.Id
            );
            // A target counts as modified when its current version is newer than the one recorded
            // at that point. For example, a revision with EntityVersion 3 against entity.Version 5
            // returns true, while equal versions or no recorded revision return false.
            if (revision != null && revision.EntityVersion <
                entity.Version)
            {
                return true;
            }
            return false;
        }

        public override bool CheckEqualityOnAttributes(
            UseCaseStory entity,
            Dictionary<string, string> attributes,
            ImportContext context
        )
        {
            var attributesToIgnore = GetAttributesToIgnoreByUpdate(entity, context);

            // "Note" is compared before the delegate so a difference returns false without running
            // the delegate's checks. An absent "Note" matches only a null note, so an entity
            // holding an empty string is reported as different.
            if (ExecuteAttributeMerge("Note", attributesToIgnore))
            {
                if (attributes.ContainsKey("Note"))
                {
                    if (entity.Note != attributes["Note"])
                    {
                        return false;
                    }
                }
                else
                {
                    if (entity.Note != default(string))
                    {
                        return false;
                    }
                }
            }
            // Reached only when "Note" matched or is ignored; the shared attributes then decide
            // the result.
            if (!context.IElementImportInstance.CheckEqualityOnAttributes(
                    entity,
                    attributes,
                    context
                ))
            {
                return false;
            }
            return true;
        }

        public override ComparisionState CheckEqualityOnReferences(
            UseCaseStory entity,
            Dictionary<string, string> references,
            ImportContext context
        )
        {
            // Both branches return the delegate's state, so the result is exactly what the
            // delegate reports.
            var state = context.IElementImportInstance.CheckEqualityOnReferences(entity,
                references,
                context
            );
            if (state != ComparisionState.Equal)
            {
                return state;
            }

            return ComparisionState.Equal;
        }

        public override ComparisionState PerformPreliminaryFileStreamCheck(
            UseCaseStory entity,
            XmlReader reader,
            ImportContext context
        )
        {
            // As with references, the delegate's state is returned unchanged whether or not it is
            // Equal.
            var state = context.IElementImportInstance.PerformPreliminaryFileStreamCheck(entity, reader, context);
            if (state != ComparisionState.Equal)
            {
                return state;
            }
            return ComparisionState.Equal;
        }

        public override bool CheckEqualityOnFileStreams(
            UseCaseStory entity,
            string fileStreamColumnName,
            XmlReader reader,
            ImportContext context
        )
        {
            if (!context.IElementImportInstance.CheckEqualityOnFileStreams(entity,
                    fileStreamColumnName,
                    reader,
                    context
                ))
            {
                return false;
            }
            return true;
        }

        public override Dictionary<string, string> GetAttributes(
            Dictionary<string, string> xmlAttributes,
            ImportContext context
        )
        {
            // Builds a fresh dictionary, so the caller's xmlAttributes and the delegate's result
            // are not modified.
            var attributes = new Dictionary<string, string>();
            foreach (var attribute in context.IElementImportInstance.GetAttributes(xmlAttributes,
                         context
                     ))
            {
                attributes.Add(attribute.Key, attribute.Value);
            }
            // Dictionary.Add throws ArgumentException if the delegate's result already contained a
            // "Note" key; only "Note" is added beyond what the delegate supplies.
            if (xmlAttributes.ContainsKey("Note"))
            {
                attributes.Add("Note", xmlAttributes["Note"]);
            }

            return attributes;
        }

        public override Dictionary<string, string> GetReferences(
            Dictionary<string, string> xmlReferences,
            ImportContext context
        )
        {
            // References are copied unchanged from the delegate; a use case story adds none of its
            // own.
            var references = new Dictionary<string, string>();
            foreach (var reference in context.IElementImportInstance.GetReferences(xmlReferences,
                         context
                     ))
            {
                references.Add(reference.Key, reference.Value);
            }
            return references;
        }

        public override void ReadChildEntities(
            EntityIdentifier entityIdentifier,
            ImportContext context
        )
        {
            context.IElementImportInstance.ReadChildEntities(entityIdentifier,
                context
            );
        }

        public override void RemoveChildren(
            EntityIdentifier entityIdentifier,
            ImportContext context,
            ReplicationPointInformation replicationPoint
        )
        {
            context.IElementImportInstance.RemoveChildren(entityIdentifier,
                context,
                replicationPoint
            );
        }

        /// <summary>
        /// "Note" is a plain string, so the raw attribute text is returned without conversion and
        /// the delegate is not consulted. Any other name gets whatever value and result the
        /// delegate produces.
        /// </summary>
        public override bool TryGetValue(string attributeName, string attributeValue, ImportContext context, out object value)
        {
            // The out parameter must be assigned on every path; it starts as null before either
            // branch sets it.
            value = null;
            if (attributeName == "Note")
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

        /// <summary>
        /// Uses the revision point id of the entity's latest revision, falling back to the base
        /// implementation when the entity has no revision yet.
        /// </summary>
        public override long GetLastRevisionId(UseCaseStory entity, ImportContext context)
        {
            var revision = entity.GetLastRevision(context.NHibernateSession);
            if (revision != null)
            {
                return revision.UseCaseStoryRevisionPointId;
            }
            return base.GetLastRevisionId(entity, context);
        }
        
        /// <summary>
        /// Runs only when the mode is something other than a plain Import and outdated entities are
        /// to be ignored. In that case every use case story recorded as deleted in the target
        /// project is registered with the import information, so later steps can recognise incoming
        /// elements that refer to them.
        /// </summary>
        public override void Initialize(ImportContextBase context)
        {
            if (context.Configuration.ImportMode != ImportMode.Import && context.Configuration.ConflictResolutionMode == ConflictResolutionMode.IgnoreOutdatedEntities)
            {
                var deletedEntities = UseCaseStoryRevisionExtension.GetDeletedEntities(null, context.NHibernateSession, context.TargetProjectUuid);

                foreach (var deletedEntity in deletedEntities)
                {
                    // Deleted entities are identified by type, entity id and revision point id
                    // only; the three string identifiers are passed as empty strings.
                    var entityRevisionImportIdentifier = new EntityRevisionImportIdentifier(
                        typeof(UseCaseStory),
                        deletedEntity.UseCaseStoryId,
                        string.Empty,
                        string.Empty,
                        string.Empty,
                        deletedEntity.UseCaseStoryRevisionPointId);
                    context.ImportInformation.AddDeletedEntity(entityRevisionImportIdentifier);
                }
            }
        }
        
        public override IEnumerable<string> GetReferenceNames(
            ImportContext context
        )
        {
            // These name lists are lazy iterators, so the delegate is not called until the caller
            // enumerates the result.
            foreach (var reference in context.IElementImportInstance.GetReferenceNames(context)) yield return reference;
        }
        public override IEnumerable<string> GetAttributeNames(
            ImportContext context
        )
        {
            // "Note" is yielded first, ahead of the names supplied by the delegate.
            yield return "Note";
            foreach (var attribute in context.IElementImportInstance.GetAttributeNames(context)) yield return attribute;
        }
        public override IEnumerable<string> GetSingleChildCollectionNames(
            ImportContext context
        )
        {
            foreach (var singleChildCollection in context.IElementImportInstance.GetSingleChildCollectionNames(context)) yield return singleChildCollection;
        }
        public override void ResetRequiredReferences(
            UseCaseStory entity,
            ImportContext context
        )
        {
            context.IElementImportInstance.ResetRequiredReferences(entity,
                context
            );
        }
        /// <summary>
        /// Adds no behaviour of its own; "Note" gets no special treatment, and the base class alone
        /// decides which attributes must exist.
        /// </summary>
        public override void EnsureAttributeExists(
            Dictionary<string, string> attributes,
            ImportContext context
        )
        {
            base.EnsureAttributeExists(attributes, context);
        }
    }
}
