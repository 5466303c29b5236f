/*
 * Imports IDomainElement entities from XML into the entity store during an export/import merge.
 * Almost every step is handed first to context.IElementImportInstance, the shared element
 * importer. This class adds the TemplateName and SubtypeName attributes and the
 * DomainElementProperties child collection on top of it. GetAttributes, UpdateAttributes and
 * CheckEqualityOnAttributes use the same defaults for missing values, so an entity that was just
 * updated compares equal to its source. Property children are matched by an identifier taken from
 * their PropertyName. Initialize, when it applies, registers deleted revisions before the merge
 * runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport.Extensions;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;


namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
    /// <summary>
    /// Importer for IDomainElement that layers its own attributes and one child collection over the
    /// base element importer reached through ImportContext.
    /// </summary>
    public class IDomainElementImport : EntityImportBase<IDomainElement, ImportContext>
    {
        /// <summary>
        /// Subtype value that IsMergeOrCreateAllowed reads from a child's SubtypeName attribute to
        /// limit creation directly under a Project.
        /// </summary>
        private const string TestSetExecutionSettingsSubTypeName = "Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper.TestSetExecutionSettings";
        /// <summary>
        /// Cached Project type that IsMergeOrCreateAllowed compares with the parent identifier's
        /// Type.
        /// </summary>
        private static readonly Type projectType = typeof(Project);

        #region override
        /// <summary>
        /// Only the base importer resolves references here. A FAILURE from it is passed on, and any
        /// other result it returns is reported as SUCCESS.
        /// </summary>
        public override RequiredReferencesState UpdateRequiredReferences(IDomainElement entity, object entityId, string oldId, EntityIdentifier parentEntity, string parentChildPropertyName, Dictionary<string, string> references, XmlReader xmlReader, ElementImportMode elementImportMode, ImportContext context)
        {
            if (context.IElementImportInstance.UpdateRequiredReferences(entity, entityId, oldId, parentEntity, parentChildPropertyName, references, xmlReader, elementImportMode, context) == RequiredReferencesState.FAILURE)
            {
                return RequiredReferencesState.FAILURE;
            }

            return RequiredReferencesState.SUCCESS;
        }

        /// <summary>
        /// Base attributes are applied first, then TemplateName and SubtypeName, unless the
        /// exclusion list from GetAttributesToIgnoreByUpdate stops them through
        /// ExecuteAttributeMerge. A missing TemplateName clears the property to null, and a missing
        /// SubtypeName sets it to an empty string. Example: attributes {TemplateName: "T"} give
        /// TemplateName "T" and SubtypeName "".
        /// </summary>
        public override void UpdateAttributes(IDomainElement entity, Dictionary<string, string> attributes, ImportContext context)
        {
            context.IElementImportInstance.UpdateAttributes(entity, attributes, context);

            IList<string> attributeExclusionList = GetAttributesToIgnoreByUpdate(entity, context);

            if (ExecuteAttributeMerge(nameof(IDomainElement.TemplateName), attributeExclusionList))
            {
                if (attributes.ContainsKey(nameof(IDomainElement.TemplateName)))
                {
                    entity.TemplateName = attributes[nameof(IDomainElement.TemplateName)];
                }
                else
                {
                    // Null here matches the null test in CheckEqualityOnAttributes; a different
                    // default would make an unchanged entity look modified.
                    entity.TemplateName = null;
                }
            }

            if (ExecuteAttributeMerge(nameof(IDomainElement.SubtypeName), attributeExclusionList))
            {
                if (attributes.ContainsKey(nameof(IDomainElement.SubtypeName)))
                {
                    entity.SubtypeName = attributes[nameof(IDomainElement.SubtypeName)];
                }
                else
                {
                    // An empty string, not null, matches both the GetAttributes default and the
                    // empty-string test in CheckEqualityOnAttributes.
                    entity.SubtypeName = string.Empty;
                }
            }
         
        }

        public override void ReadFileStreamReference(IDomainElement entity, XmlReader reader, ImportContext context)
        {
            context.IElementImportInstance.ReadFileStreamReference(entity, reader, context);
        }

        public override void UpdateFileStream(IDomainElement entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
        {
            context.IElementImportInstance.UpdateFileStream(entity, fileStreamColumnName, reader, context);
        }

        public override void UpdateReferences(IDomainElement entity, string oldId, Dictionary<string, string> references, bool removeReferences, ImportContext context)
        {
            context.IElementImportInstance.UpdateReferences(entity, oldId, references, removeReferences, context);
        }

        /// <summary>
        /// The base importer gets the first chance at every child. Only an Unhandled result falls
        /// through to the DomainElementProperties handling here. Elements outside the configured
        /// entities namespace, and any other local name, are reported as NOT_EXISTING.
        /// </summary>
        public override ChildMergeState MergeChildElement(XmlReader xmlReader, EntityIdentifier entityIdentifier, string xmiId, string uuid, string ouid, string cuid, ImportContext context, ElementImportMode parentImportMode)
        {
            ChildMergeState state = context.IElementImportInstance.MergeChildElement(xmlReader, entityIdentifier, xmiId, uuid, ouid, cuid, context, parentImportMode);
            if (state != ChildMergeState.Unhandled)
            {
                return state;
            }

            if (xmlReader.NamespaceURI != context.Configuration.EntitiesNamespace)
            {
                return ChildMergeState.NOT_EXISTING;
            }

            string typeName = GetEntityTypeName(xmlReader);
            // The type name is checked before the local name, so any child in the entities
            // namespace without a type name throws, even one this class would not handle.
            if (typeName == null)
            {
                throw new ImportException("Child entity must provide a type name.");
            }

            EntityImportIdentifier childIdentifier = null;

            if (xmlReader.LocalName == nameof(IDomainElement.DomainElementProperties))
            {
                // A parent being skipped skips its property children as well, before any lookup or
                // creation.
                if (parentImportMode == ElementImportMode.SKIP)
                {
                    return ChildMergeState.SKIPPED;
                }

                // In Create mode nothing existing is searched for, so childIdentifier stays null
                // when MergeOrCreateEntity receives it.
                if (context.Configuration.ImportMode != ImportMode.Create)
                {
                    MergeChildCollection(xmlReader, entityIdentifier, nameof(IDomainElement.DomainElementProperties), typeName, xmiId, uuid, ouid, cuid, context, parentImportMode, out childIdentifier);
                }

                return MergeOrCreateEntity(xmlReader, typeName, entityIdentifier, nameof(IDomainElement.DomainElementProperties), childIdentifier, context, parentImportMode);
            }

            return ChildMergeState.NOT_EXISTING;
        }

        public override void SetParent(IDomainElement entity, object parent, string parentChildPropertyName, ImportContext context)
        {
            context.IElementImportInstance.SetParent(entity, parent, parentChildPropertyName, context);
        }

        public override bool SupportsUniqueIdentifiers(ImportContext context)
        {
            return context.IElementImportInstance.SupportsUniqueIdentifiers(context);
        }

        public override void SetUuid(IDomainElement entity, string uuid, ImportContext context)
        {
            context.IElementImportInstance.SetUuid(entity, uuid, context);
        }

        public override string GetUuid(IDomainElement entity, ImportContext context)
        {
            return context.IElementImportInstance.GetUuid(entity, context);
        }

        public override void SetOuid(IDomainElement entity, string ouid, ImportContext context)
        {
            context.IElementImportInstance.SetOuid(entity, ouid, context);
        }

        public override string GetOuid(IDomainElement entity, ImportContext context)
        {
            return context.IElementImportInstance.GetOuid(entity, context);
        }

        public override void SetCuid(IDomainElement entity, string cuid, ImportContext context)
        {
            context.IElementImportInstance.SetCuid(entity, cuid, context);
        }
        public override string GetCuid(IDomainElement entity, ImportContext context)
        {
            return context.IElementImportInstance.GetCuid(entity, context);
        }
        public override void SetIsStub(IDomainElement entity, bool value, ImportContext context)
        {
            context.IElementImportInstance.SetIsStub(entity, value, context);
        }

        /// <summary>
        /// True when the base importer claims the name. Otherwise only DomainElementProperties
        /// counts as a child element.
        /// </summary>
        public override bool IsXmiChildElement(String localName, ImportContext context)
        {

            if (context.IElementImportInstance.IsXmiChildElement(localName, context))
            {
                return true;
            }

            bool ret = false;

            switch (localName)
            {
                case nameof(IDomainElement.DomainElementProperties):
                    {
                        ret = true;
                        break;
                    }
                default:
                    {
                        break;
                    }
            }

            return ret;
        }

        /// <summary>
        /// Looks up the entity's revision stored at the merge replication point and reports a
        /// change when the current version is newer. Example: revision version 3 and entity version
        /// 5 give true. When no revision exists at that point the result is false.
        /// </summary>
        public override bool CheckForModificationsOnTarget(IDomainElement entity, ImportContext context, ReplicationPointInformation mergeReplicationPoint)
        {
            var entityRevision = entity.GetRevisionByRevisionPointId(context.NHibernateSession, mergeReplicationPoint.Id);
            if (entityRevision != null && entityRevision.EntityVersion < entity.Version)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Works in step with UpdateAttributes: the same exclusions and the same defaults for
        /// missing values. Any difference returns false at once. The base importer's attributes are
        /// compared only after both local attributes match.
        /// </summary>
        public override bool CheckEqualityOnAttributes(IDomainElement entity, Dictionary<string, string> attributes, ImportContext context)
        {
            var attributeExclusionList = GetAttributesToIgnoreByUpdate(entity, context);

            if (ExecuteAttributeMerge(nameof(IDomainElement.TemplateName), attributeExclusionList))
            {
                if (attributes.ContainsKey(nameof(IDomainElement.TemplateName)))
                {
                    if (entity.TemplateName != attributes[nameof(IDomainElement.TemplateName)])
                    {
                        return false;
                    }
                }
                else
                {
                    // A missing attribute counts as equal only to the default UpdateAttributes
                    // would store: null for TemplateName, empty for SubtypeName. An entity whose
                    // SubtypeName is null therefore compares unequal.
                    if (entity.TemplateName != null)
                    {
                        return false;
                    }
                }
            }

            if (ExecuteAttributeMerge(nameof(IDomainElement.SubtypeName), attributeExclusionList))
           {
                if (attributes.ContainsKey(nameof(IDomainElement.SubtypeName)))
                {
                    if (entity.SubtypeName != attributes[nameof(IDomainElement.SubtypeName)])
                    {
                        return false;
                    }
                }
                else
                {
                    if (entity.SubtypeName != string.Empty)
                    {
                        return false;
                    }
                }
            }

            if (!context.IElementImportInstance.CheckEqualityOnAttributes(entity, attributes, context))
            {
                return false;
            }

            return true;
        }
        
        /// <summary>
        /// Adds no reference checks of its own; the result equals the base importer's result.
        /// </summary>
        public override ComparisionState CheckEqualityOnReferences(IDomainElement entity, Dictionary<string, string> references, ImportContext context)
        {
            var ret = context.IElementImportInstance.CheckEqualityOnReferences(entity, references, context);
            if (ret != ComparisionState.Equal)
            {
                return ret;
            }

            return ComparisionState.Equal;
        }

        /// <summary>
        /// Same as the reference check: the base importer's file stream comparison result is
        /// returned unchanged.
        /// </summary>
        public override ComparisionState PerformPreliminaryFileStreamCheck(IDomainElement entity, XmlReader reader, ImportContext context)
        {
            var ret = context.IElementImportInstance.PerformPreliminaryFileStreamCheck(entity, reader, context);
            if (ret != ComparisionState.Equal)
            {
                return ret;
            }

            return ComparisionState.Equal;
        }

        public override bool CheckEqualityOnFileStreams(IDomainElement entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
        {
            if (!context.IElementImportInstance.CheckEqualityOnFileStreams(entity, fileStreamColumnName, reader, context))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Copies the base importer's attributes, then adds the local ones. Dictionary.Add throws
        /// if the base already returned one of these keys. SubtypeName is always in the result, as
        /// an empty string when absent from the XML; TemplateName appears only when present.
        /// </summary>
        public override Dictionary<string, string> GetAttributes(Dictionary<string, string> xmlAttributes, ImportContext context)
        {
            var ret = new Dictionary<string, string>();
            foreach (var attr in context.IElementImportInstance.GetAttributes(xmlAttributes, context))
            {
                ret.Add(attr.Key, attr.Value);
            }

            if (xmlAttributes.ContainsKey(nameof(IDomainElement.TemplateName)))
            {
                ret.Add(nameof(IDomainElement.TemplateName), xmlAttributes[nameof(IDomainElement.TemplateName)]);
            }

            if (xmlAttributes.ContainsKey(nameof(IDomainElement.SubtypeName)))
            {
                ret.Add(nameof(IDomainElement.SubtypeName), xmlAttributes[nameof(IDomainElement.SubtypeName)]);
            }
            else
            {
                ret.Add(nameof(IDomainElement.SubtypeName), string.Empty);
            }

            return ret;
        }

        /// <summary>
        /// Builds a new dictionary holding exactly the base importer's references; this type
        /// defines none of its own.
        /// </summary>
        public override Dictionary<string, string> GetReferences(Dictionary<string, string> xmlReferences, ImportContext context)
        {
            var ret = new Dictionary<string, string>();

            foreach (var pair in context.IElementImportInstance.GetReferences(xmlReferences, context))
            {
                ret.Add(pair.Key, pair.Value);
            }

            return ret;
        }

        /// <summary>
        /// Base children are registered before the DomainElementProperties entries read from the
        /// stored entity.
        /// </summary>
        public override void ReadChildEntities(EntityIdentifier entityIdentifier, ImportContext context)
        {
            context.IElementImportInstance.ReadChildEntities(entityIdentifier, context);  
            ReadDomainElementPropertiesChild(entityIdentifier, context);
        }

        /// <summary>
        /// This collection is cleared before the base importer removes its own children, the
        /// reverse of the order in ReadChildEntities.
        /// </summary>
        public override void RemoveChildren(EntityIdentifier entityIdentifier, ImportContext context, ReplicationPointInformation replicationPoint)
        {
            RemoveChildrenFromCollection(nameof(IDomainElement.DomainElementProperties), entityIdentifier, context,  replicationPoint);
     
            context.IElementImportInstance.RemoveChildren(entityIdentifier, context, replicationPoint);
        }

        /// <summary>
        /// Both local attributes are plain strings and are returned unchanged. Every other name
        /// goes to the base importer. The out value stays null and the result is false when neither
        /// knows the attribute.
        /// </summary>
        public override bool TryGetValue(string attributeName, string attributeValue, ImportContext context, out object value)
        {
            value = null;

            switch (attributeName)
            {
                case nameof(IDomainElement.TemplateName):
                    {
                        value = attributeValue;
                        return true;
                    }
                case nameof(IDomainElement.SubtypeName):
                    {
                        value = attributeValue;
                        return true;
                    }
                default:
                    {
                        break;
                    }
            }

            if (context.IElementImportInstance.TryGetValue(attributeName, attributeValue, context, out value))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Prefers the revision point id of the entity's last stored revision and falls back to the
        /// base implementation when no revision exists.
        /// </summary>
        public override long GetLastRevisionId(IDomainElement entity, ImportContext context)
        {
            var entityRevision = entity.GetLastRevision(context.NHibernateSession);
            if (entityRevision != null)
            {
                return entityRevision.IDomainElementRevisionPointId;
            }

            return base.GetLastRevisionId(entity, context);
        }

        public override void Initialize(ImportContextBase context)
        {
            // Runs only when the import can merge, that is not in Create mode, and source data
            // wins conflicts.
            if (context.Configuration.ImportMode != ImportMode.Create && context.Configuration.ConflictResolutionMode == ConflictResolutionMode.UseSource)
            {
                // The extension method is called through a typed null, so only the session and
                // target project UUID select the deleted entities.
                var deletedEntityRevisions = IDomainElementRevisionExtension.GetDeletedEntities((IDomainElement)null, context.NHibernateSession, context.TargetProjectUuid);

                foreach (var deletedEntityRevision in deletedEntityRevisions)
                {
                    // Deleted entities carry no uuid, ouid or cuid here; their id and revision
                    // point id identify them.
                    var id = new EntityRevisionImportIdentifier(typeof(IDomainElement), deletedEntityRevision.IDomainElementId, string.Empty, string.Empty, string.Empty, deletedEntityRevision.IDomainElementRevisionPointId);
                    context.ImportInformation.AddDeletedEntity(id);
                }
            }
        }

        public override IEnumerable<string> GetReferenceNames(ImportContext context)
        {
            // Yields only the base importer's reference names; no local references exist.
            foreach (var name in context.IElementImportInstance.GetReferenceNames(context))
            {
                yield return name;
            }
        }
        /// <summary>
        /// The two local attribute names come first, then the base importer's names, in lazy
        /// iteration order.
        /// </summary>
        public override IEnumerable<string> GetAttributeNames(ImportContext context)
        {
            yield return nameof(IDomainElement.TemplateName);
            yield return nameof(IDomainElement.SubtypeName);

            foreach (var name in context.IElementImportInstance.GetAttributeNames(context))
            {
                yield return name;
            }
        }
        /// <summary>
        /// Single-child collections come only from the base importer; DomainElementProperties is
        /// not listed here.
        /// </summary>
        public override IEnumerable<string> GetSingleChildCollectionNames(ImportContext context)
        {
            foreach (var name in context.IElementImportInstance.GetSingleChildCollectionNames(context))
            {
                yield return name;
            }
        }

        public override void ResetRequiredReferences(IDomainElement entity, ImportContext context)
        {
            context.IElementImportInstance.ResetRequiredReferences(entity, context);
        }

        /// <summary>
        /// Adds nothing beyond the base class check.
        /// </summary>
        public override void EnsureAttributeExists(Dictionary<string, string> attributes, ImportContext context)
        {
            base.EnsureAttributeExists(attributes, context);
        }
        #endregion

        #region private

        /// <summary>
        /// Loads the stored entity and registers every current property child with the identifiers
        /// the property importer reports. MergeByDevianceEntityIdentifier later searches these
        /// entries. The includeEntity filter accepts every child, so nothing is left out.
        /// </summary>
        private void ReadDomainElementPropertiesChild(EntityIdentifier entityIdentifier, ImportContext context)
        {
            var instance = EntityManager.Load<IDomainElement>(entityIdentifier.Id, context);
            Func<IDomainElementProperty, bool> includeEntity = (IDomainElementProperty childEntityInstance) =>
            {
                return true;
            };

            foreach (var childEntityInstance in instance.DomainElementProperties.Where(includeEntity))
            {
                context.ImportInformation.AddChildEntity(entityIdentifier, nameof(IDomainElement.DomainElementProperties), new EntityImportIdentifier(childEntityInstance.GetType(), EntityManager.GetIdentifier(childEntityInstance, context), context.IDomainElementPropertyImportInstance.GetUuid(childEntityInstance, context), context.IDomainElementPropertyImportInstance.GetOuid(childEntityInstance, context), context.IDomainElementPropertyImportInstance.GetCuid(childEntityInstance, context), context.IDomainElementPropertyImportInstance.GetDevianceEntityIdentifier(childEntityInstance, context)));
            }
        }

        /// <summary>
        /// SubtypeName is the value this entity exposes for identifier-based matching; an empty
        /// SubtypeName yields an empty identifier.
        /// </summary>
        public override string GetDevianceEntityIdentifier(IDomainElement entity, ImportContext context)
        {
            return entity.SubtypeName;
        }

        /// <summary>
        /// Limits only children placed in a Project's OwnedElements. Every other parent type or
        /// collection is allowed. Within that collection, only the TestSetExecutionSettings subtype
        /// depends on the configuration.
        /// </summary>
        public override bool IsMergeOrCreateAllowed(XmlReader xmlReader, EntityIdentifier parentIdentifier, string parentChildPropertyName, EntityIdentifier childIdentifier, ImportContextBase contextBase, ElementImportMode parentImportMode)
        {
            if (parentChildPropertyName != nameof(Project.OwnedElements))
            {
                return true;
            }

            if (parentIdentifier.Type != projectType)
            {
                return true;
            }

           
            //TestSetExecutionSettings should be created, only if the Project was imported as 'Import as Variant' or a Project was created.
            if (xmlReader.GetAttribute(nameof(IDomainElement.SubtypeName)) == TestSetExecutionSettingsSubTypeName)
            {
                return contextBase.Configuration.IsCreateVariantProjectOrOrganization();
            }

            return true;
        }

        /// <summary>
        /// Returns null when the reader or candidate list is null, or for any collection other than
        /// DomainElementProperties. Matching compares the XML PropertyName with each candidate's
        /// DevianceEntityIdentifier recorded in ReadDomainElementPropertiesChild.
        /// </summary>
        public override EntityImportIdentifier MergeByDevianceEntityIdentifier(ImportContextBase context, EntityIdentifier parentIdentifier, XmlReader xmlReader, string collectionName, string childEntityType, IEnumerable<EntityImportIdentifier> childCollection)
        {
            if (xmlReader == null || childCollection == null)
            {
                return null;
            }

            EntityImportIdentifier childIdentifier = null;

            switch (collectionName)
            {
                case nameof(IDomainElement.DomainElementProperties):
                    {
                        string xmiValue = xmlReader.GetAttribute(nameof(IDomainElementProperty.PropertyName));
                        // A blank or whitespace PropertyName never matches, so no existing
                        // property is chosen for it.
                        if (!string.IsNullOrWhiteSpace(xmiValue))
                        {
                            // With duplicate identifiers the first candidate in collection order
                            // wins. Example: PropertyName "Color" with candidates "Size" and
                            // "Color" returns the second.
                            childIdentifier = childCollection.FirstOrDefault(ie => ie.DevianceEntityIdentifier == xmiValue);
                        }
                        break;
                    }
                default:
                    {
                        break;
                    }
            }

            return childIdentifier;
        }
        #endregion

    }

}
