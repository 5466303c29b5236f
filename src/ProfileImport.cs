/*
 * Imports Profile entities from XML by adding profile-specific handling on top of the
 * IElementImportInstance importer held on the ImportContext. Many overrides pass straight through
 * to that importer. The others also deal with the IsBuildIn, IsPrivate and IsGlobal booleans, the
 * Project and Organization references, and the ProfileStereoTypes, ProfilePropertyTypes and
 * ProfileComponents child collections. Old reference ids are turned into newly imported entities
 * through the Project and Organization import instances, and ids that cannot be resolved are
 * recorded on the context. The CheckEquality methods follow the same defaults as the update
 * methods. Initialize registers deleted profile revisions when the import is not a merge and
 * exported data wins.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
    /// <summary>
    /// Ties the base class hooks to Profile and ImportContext. Every helper importer is reached
    /// through context properties and the class declares no fields, so an instance carries no
    /// import state of its own between calls.
    /// </summary>
    public class ProfileImport : EntityImportBase<Profile, ImportContext>
    {
        /// <summary>
        /// Profile adds no required references, so only the base importer's answer matters.
        /// StubFound is passed on unchanged, and every other base result, whatever it is, is
        /// reported as Ok.
        /// </summary>
        public override RequiredReferencesState UpdateRequiredReferences(Profile entity, object entityId, string oldId, EntityIdentifier parentEntity, string parentChildPropertyName, Dictionary<string, string> references, XmlReader xmlReader, ElementImportMode elementImportMode, ImportContext context)
        {
            var baseResult = context.IElementImportInstance.UpdateRequiredReferences(entity, entityId, oldId, parentEntity, parentChildPropertyName, references, xmlReader, elementImportMode, context);
            if (baseResult == RequiredReferencesState.StubFound)
                return RequiredReferencesState.StubFound;

            return RequiredReferencesState.Ok;
        }

        public override void UpdateAttributes(Profile entity, Dictionary<string, string> attributes, ImportContext context)
        {
            // The base importer's attributes are applied before the profile booleans, so a profile
            // value always wins if both write the same property.
            context.IElementImportInstance.UpdateAttributes(entity, attributes, context);
            // The ignore set is computed once and shared by the three checks below. Each attribute
            // is written only when ExecuteAttributeMerge returns true for its name and this set.
            var attributesToIgnoreByUpdate = GetAttributesToIgnoreByUpdate(entity, context);
            if (ExecuteAttributeMerge("IsBuildIn", attributesToIgnoreByUpdate))
            {
                if (attributes.ContainsKey("IsBuildIn"))
                {
                    // XmlConvert.ToBoolean accepts only "true", "false", "1" or "0" (surrounding
                    // whitespace allowed) and throws a FormatException for any other text, which
                    // aborts this update.
                    entity.IsBuildIn = System.Xml.XmlConvert.ToBoolean(attributes["IsBuildIn"]);
                }
                else
                {
                    // A missing attribute resets the flag to false instead of keeping the current
                    // value. This matches GetAttributes, which fills in "false" for each absent
                    // boolean.
                    entity.IsBuildIn = false;
                }
            }

            if (ExecuteAttributeMerge("IsPrivate", attributesToIgnoreByUpdate))
            {
                if (attributes.ContainsKey("IsPrivate"))
                {
                    entity.IsPrivate = System.Xml.XmlConvert.ToBoolean(attributes["IsPrivate"]);
                }
                else
                {
                    entity.IsPrivate = false;
                }
            }

            if (ExecuteAttributeMerge("IsGlobal", attributesToIgnoreByUpdate))
            {
                if (attributes.ContainsKey("IsGlobal"))
                {
                    entity.IsGlobal = System.Xml.XmlConvert.ToBoolean(attributes["IsGlobal"]);
                }
                else
                {
                    entity.IsGlobal = false;
                }
            }
        }

        public override void ReadFileStreamReference(Profile entity, System.Xml.XmlReader reader, ImportContext context)
        {
            // Profile adds nothing to file stream handling, so this and UpdateFileStream forward
            // the reader unchanged to the base importer.
            context.IElementImportInstance.ReadFileStreamReference(entity, reader, context);
        }

        public override void UpdateFileStream(Profile entity, string fileStreamColumnName, System.Xml.XmlReader reader, ImportContext context)
        {
            context.IElementImportInstance.UpdateFileStream(entity, fileStreamColumnName, reader, context);
        }

        public override void UpdateReferences(Profile entity, string oldId, Dictionary<string, string> references, bool removeReferences, ImportContext context)
        {
            // Base references are updated first. Each of Project and Organization then follows the
            // same rules. If the key is absent, the property is cleared only when removeReferences
            // is true. If the key is present with a null value, nothing changes. If the id
            // resolves, it is assigned. If it does not resolve, it is recorded as missing and the
            // current value is kept. Example: references holds Project="p7" and p7 has no new
            // entity yet, so AddMissingReferenceAttribute("p7", entity, oldId, "Project") is
            // called and entity.Project is left as it was.
            context.IElementImportInstance.UpdateReferences(entity, oldId, references, removeReferences, context);
            if (references.ContainsKey("Project"))
            {
                var referencedEntityId = references["Project"];
                if (referencedEntityId != null)
                {
                    // The id here is the one written in the imported data, not a database id. The
                    // Project importer maps it to the entity created or matched during this
                    // import.
                    var referencedEntity = context.ProjectImportInstance.QueryNewEntityForOldId(referencedEntityId, context);
                    if (referencedEntity != null)
                    {
                        entity.Project = referencedEntity;
                    }
                    else
                    {
                        context.AddMissingReferenceAttribute(referencedEntityId, entity, oldId, "Project");
                    }
                }
            }
            else if (removeReferences)
                entity.Project = null;

            // Same rules as Project, resolved through the Organization importer.
            if (references.ContainsKey("Organization"))
            {
                var referencedEntityId = references["Organization"];
                if (referencedEntityId != null)
                {
                    var referencedEntity = context.OrganizationImportInstance.QueryNewEntityForOldId(referencedEntityId, context);
                    if (referencedEntity != null)
                    {
                        entity.Organization = referencedEntity;
                    }
                    else
                    {
                        context.AddMissingReferenceAttribute(referencedEntityId, entity, oldId, "Organization");
                    }
                }
            }
            else if (removeReferences)
                entity.Organization = null;
        }

        public override ChildMergeState MergeChildElement(System.Xml.XmlReader xmlReader, EntityIdentifier entityIdentifier, string xmiId, string uuid, string ouid, string cuid, ImportContext context, ElementImportMode parentImportMode)
        {
            var baseResult = context.IElementImportInstance.MergeChildElement(xmlReader, entityIdentifier, xmiId, uuid, ouid, cuid, context, parentImportMode);
            // The base element importer gets the first chance at the child. Only Unhandled lets
            // the profile-specific collections below handle it.
            if (baseResult != ChildMergeState.Unhandled)
            {
                return baseResult;
            }

            // Child elements from any namespace other than the configured entities namespace are
            // not profile collections, so the decision is handed to subtypes.
            if (xmlReader.NamespaceURI != context.Configuration.EntitiesNamespace)
                return ChildMergeState.UseSubType;

            // Every child that reaches the collection switch must carry a type name, and a missing
            // one stops the import with an ImportException.
            var entityTypeName = GetEntityTypeName(xmlReader);
            if (entityTypeName == null)
                throw new ImportException("Child entity must provide a type name.");
            // This stays null in Merge mode. In other modes MergeChildCollection may set it
            // through ref before it is passed to MergeOrCreateEntity.
            EntityImportIdentifier parentEntity = null;
            switch (xmlReader.LocalName)
            {
                case "ProfileStereoTypes":
                    // MergeChildCollection runs only when the import mode is not Merge.
                    // MergeOrCreateEntity runs in every mode. The other two cases follow the same
                    // pattern for their collection names.
                    if (context.Configuration.ImportMode != ImportMode.Merge)
                    {
                        MergeChildCollection(xmlReader, entityIdentifier, "ProfileStereoTypes", entityTypeName, xmiId, uuid, ouid, cuid, context, parentImportMode, ref parentEntity);
                    }

                    return MergeOrCreateEntity(xmlReader, entityTypeName, entityIdentifier, "ProfileStereoTypes", parentEntity, context, parentImportMode);
                case "ProfilePropertyTypes":
                    if (context.Configuration.ImportMode != ImportMode.Merge)
                    {
                        MergeChildCollection(xmlReader, entityIdentifier, "ProfilePropertyTypes", entityTypeName, xmiId, uuid, ouid, cuid, context, parentImportMode, ref parentEntity);
                    }

                    return MergeOrCreateEntity(xmlReader, entityTypeName, entityIdentifier, "ProfilePropertyTypes", parentEntity, context, parentImportMode);
                case "ProfileComponents":
                    if (context.Configuration.ImportMode != ImportMode.Merge)
                    {
                        MergeChildCollection(xmlReader, entityIdentifier, "ProfileComponents", entityTypeName, xmiId, uuid, ouid, cuid, context, parentImportMode, ref parentEntity);
                    }

                    return MergeOrCreateEntity(xmlReader, entityTypeName, entityIdentifier, "ProfileComponents", parentEntity, context, parentImportMode);
            }

            // A child in the entities namespace whose local name is not one of the three
            // collections is left to subtypes.
            return ChildMergeState.UseSubType;
        }
        
        public override void SetParent(Profile entity, object parent, string parentChildPropertyName, ImportContext context)
        {
            context.IElementImportInstance.SetParent(entity, parent, parentChildPropertyName, context);
        }

        public override bool SupportsUniqueIdentifiers(ImportContext context)
        {
            // Unique identifier support, and the uuid, ouid, cuid and stub values below, are
            // handled entirely by the base importer. Profile stores none of them itself.
            return context.IElementImportInstance.SupportsUniqueIdentifiers(context);
        }
        
        public override void SetUuid(Profile entity, string uuid, ImportContext context)
        {
            context.IElementImportInstance.SetUuid(entity, uuid, context);
        }

        public override string GetUuid(Profile entity, ImportContext context)
        {
            return context.IElementImportInstance.GetUuid(entity, context);
        }

        public override void SetOuid(Profile entity, string ouid, ImportContext context)
        {
            context.IElementImportInstance.SetOuid(entity, ouid, context);
        }

        public override string GetOuid(Profile entity, ImportContext context)
        {
            return context.IElementImportInstance.GetOuid(entity, context);
        }

        public override void SetCuid(Profile entity, string cuid, ImportContext context)
        {
            context.IElementImportInstance.SetCuid(entity, cuid, context);
        }

        public override string GetCuid(Profile entity, ImportContext context)
        {
            return context.IElementImportInstance.GetCuid(entity, context);
        }

        public override void SetIsStub(Profile entity, bool value, ImportContext context)
        {
            context.IElementImportInstance.SetIsStub(entity, value, context);
        }

        public override bool IsXmiChildElement(string localName, ImportContext context)
        {
            // An element counts as an XMI child when the base importer says so or when its name is
            // one of the three profile collections. These names must stay in line with the cases
            // in MergeChildElement and the names used by ReadChildEntities and RemoveChildren.
            var baseRes = context.IElementImportInstance.IsXmiChildElement(localName, context);
            if (baseRes)
                return true;

            var result = false;
            switch (localName)
            {
                case "ProfileStereoTypes":
                    result = true;
                    break;
                case "ProfilePropertyTypes":
                    result = true;
                    break;
                case "ProfileComponents":
                    result = true;
                    break;
            }

            return result;
        }

        public override bool CheckForModificationsOnTarget(Profile entity, ImportContext context, ReplicationPointInformation mergeReplicationPoint)
        {
            // Looks up the revision recorded at the merge replication point. The target counts as
            // modified only when such a revision exists and its EntityVersion is below the current
            // Version. Example: revision version 3 and entity version 5 give true. Equal versions,
            // or no revision, give false.
            var revision = entity.GetRevisionByRevisionPointId(context.NHibernateSession, mergeReplicationPoint.Id);
            if (revision != null && revision.EntityVersion < entity.Version)
                return true;
            return false;
        }

        public override bool CheckEqualityOnAttributes(Profile entity, Dictionary<string, string> attributes, ImportContext context)
        {
            // Applies the same rules as UpdateAttributes and stops at the first difference. An
            // absent attribute means false. Example: entity.IsPrivate is true and the attributes
            // have no IsPrivate, so the result is false. Attributes excluded by
            // ExecuteAttributeMerge are not compared.
            var attributesToIgnoreByUpdate = GetAttributesToIgnoreByUpdate(entity, context);
            if (ExecuteAttributeMerge("IsBuildIn", attributesToIgnoreByUpdate))
            {
                if (attributes.ContainsKey("IsBuildIn"))
                {
                    if (entity.IsBuildIn != System.Xml.XmlConvert.ToBoolean(attributes["IsBuildIn"]))
                    {
                        return false;
                    }
                }
                else if (entity.IsBuildIn)
                {
                    return false;
                }
            }

            if (ExecuteAttributeMerge("IsPrivate", attributesToIgnoreByUpdate))
            {
                if (attributes.ContainsKey("IsPrivate"))
                {
                    if (entity.IsPrivate != System.Xml.XmlConvert.ToBoolean(attributes["IsPrivate"]))
                    {
                        return false;
                    }
                }
                else if (entity.IsPrivate)
                {
                    return false;
                }
            }

            if (ExecuteAttributeMerge("IsGlobal", attributesToIgnoreByUpdate))
            {
                if (attributes.ContainsKey("IsGlobal"))
                {
                    if (entity.IsGlobal != System.Xml.XmlConvert.ToBoolean(attributes["IsGlobal"]))
                    {
                        return false;
                    }
                }
                else if (entity.IsGlobal)
                {
                    return false;
                }
            }

            // The base attributes are compared only after all three profile booleans match.
            if (!context.IElementImportInstance.CheckEqualityOnAttributes(entity, attributes, context))
                return false;

            return true;
        }

        public override ComparisionState CheckEqualityOnReferences(Profile entity, Dictionary<string, string> references, ImportContext context)
        {
            // Project and Organization are checked in turn. If the key is absent, any set
            // reference counts as Different. If the key is present, a null reference counts as
            // Different. If the id does not resolve, the result is ReferencedEntitityMissing.
            // Otherwise the two are compared by Id. A present key with a null value passes once
            // the reference is set.
            if (references.ContainsKey("Project"))
            {
                if (entity.Project == null)
                    return ComparisionState.Different;
                var referencedEntityId = references["Project"];
                if (referencedEntityId != null)
                {
                    var referencedEntity = context.ProjectImportInstance.QueryNewEntityForOldId(referencedEntityId, context);
                    if (referencedEntity == null)
                        return ComparisionState.ReferencedEntitityMissing;
                    if (entity.Project.Id != referencedEntity.Id)
                        return ComparisionState.Different;
                }
            }
            else
            {
                if (entity.Project != null)
                    return ComparisionState.Different;
            }
            
            if (references.ContainsKey("Organization"))
            {
                if (entity.Organization == null)
                    return ComparisionState.Different;
                var referencedEntityId = references["Organization"];
                if (referencedEntityId != null)
                {
                    var referencedEntity = context.OrganizationImportInstance.QueryNewEntityForOldId(referencedEntityId, context);
                    if (referencedEntity == null)
                        return ComparisionState.ReferencedEntitityMissing;
                    if (entity.Organization.Id != referencedEntity.Id)
                        return ComparisionState.Different;
                }
            }
            else
            {
                if (entity.Organization != null)
                    return ComparisionState.Different;
            }
            
            // Base references are compared only after both profile references have passed, and any
            // non-Equal base state is returned as it stands.
            var result = context.IElementImportInstance.CheckEqualityOnReferences(entity, references, context);
            if (result != ComparisionState.Equal)
                return result;

            return ComparisionState.Equal;
        }

        public override ComparisionState PerformPreliminaryFileStreamCheck(Profile entity, XmlReader reader, ImportContext context)
        {
            // Profile has no file stream checks of its own, so the preliminary check and
            // CheckEqualityOnFileStreams below simply report the base importer's result.
            var baseResult = context.IElementImportInstance.PerformPreliminaryFileStreamCheck(entity, reader, context);
            if (baseResult != ComparisionState.Equal)
                return baseResult;

            return ComparisionState.Equal;
        }

        public override bool CheckEqualityOnFileStreams(Profile entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
        {
            var baseResult = context.IElementImportInstance.CheckEqualityOnFileStreams(entity, fileStreamColumnName, reader, context);
            if (baseResult == false)
                return false;

            return true;
        }

        public override Dictionary<string, string> GetAttributes(Dictionary<string, string> xmlAttributes, ImportContext context)
        {
            // Builds a new dictionary from the base importer's attributes, then adds the three
            // booleans. Absent booleans get XmlConvert.ToString(false), which is "false".
            // Dictionary.Add throws an ArgumentException if the base result already contains one
            // of these keys.
            var result = new Dictionary<string, string>();
            foreach (var item in context.IElementImportInstance.GetAttributes(xmlAttributes, context))
            {
                result.Add(item.Key, item.Value);
            }

            if (xmlAttributes.ContainsKey("IsBuildIn"))
            {
                result.Add("IsBuildIn", xmlAttributes["IsBuildIn"]);
            }
            else
                result.Add("IsBuildIn", System.Xml.XmlConvert.ToString(false));

            if (xmlAttributes.ContainsKey("IsPrivate"))
            {
                result.Add("IsPrivate", xmlAttributes["IsPrivate"]);
            }
            else
                result.Add("IsPrivate", System.Xml.XmlConvert.ToString(false));

            if (xmlAttributes.ContainsKey("IsGlobal"))
            {
                result.Add("IsGlobal", xmlAttributes["IsGlobal"]);
            }
            else
                result.Add("IsGlobal", System.Xml.XmlConvert.ToString(false));
            return result;
        }

        public override Dictionary<string, string> GetReferences(Dictionary<string, string> xmlReferences, ImportContext context)
        {
            // Unlike GetAttributes, no defaults are added. Project and Organization are copied
            // only when present, null values included, so UpdateReferences and
            // CheckEqualityOnReferences can still tell an absent key from a present one.
            var result = new Dictionary<string, string>();
            foreach (var item in context.IElementImportInstance.GetReferences(xmlReferences, context))
            {
                result.Add(item.Key, item.Value);
            }

            if (xmlReferences.ContainsKey("Project"))
            {
                result.Add("Project", xmlReferences["Project"]);
            }
            if (xmlReferences.ContainsKey("Organization"))
            {
                result.Add("Organization", xmlReferences["Organization"]);
            }
            return result;
        }

        public override void ReadChildEntities(EntityIdentifier entityIdentifier, ImportContext context)
        {
            // The base children are registered first, then the three profile collections. Each
            // helper loads the Profile again by the identifier's Id.
            context.IElementImportInstance.ReadChildEntities(entityIdentifier, context);
            ReadProfileStereoTypesChild(entityIdentifier, context);
            ReadProfilePropertyTypesChild(entityIdentifier, context);
            ReadProfileComponentsChild(entityIdentifier, context);
        }

        public override void RemoveChildren(EntityIdentifier entityIdentifier, ImportContext context, ReplicationPointInformation replicationPoint)
        {
            // The profile collections are cleared before the base importer's children, which is
            // the reverse of the order in ReadChildEntities.
            RemoveChildrenFromCollection("ProfileStereoTypes", entityIdentifier, context, replicationPoint);
            RemoveChildrenFromCollection("ProfilePropertyTypes", entityIdentifier, context, replicationPoint);
            RemoveChildrenFromCollection("ProfileComponents", entityIdentifier, context, replicationPoint);
            context.IElementImportInstance.RemoveChildren(entityIdentifier, context, replicationPoint);
        }

        public override bool TryGetValue(string attributeName, string attributeValue, ImportContext context, out object value)
        {
            value = null;
            var result = false;
            // The three profile names are always converted to booleans and reported as found. An
            // invalid value makes XmlConvert.ToBoolean throw. Any other name is passed to the base
            // importer, and the result is false when it does not recognise the name.
            switch (attributeName)
            {
                case "IsBuildIn":
                    value = System.Xml.XmlConvert.ToBoolean(attributeValue);
                    result = true;
                    break;
                case "IsPrivate":
                    value = System.Xml.XmlConvert.ToBoolean(attributeValue);
                    result = true;
                    break;
                case "IsGlobal":
                    value = System.Xml.XmlConvert.ToBoolean(attributeValue);
                    result = true;
                    break;
                default:
                    if (context.IElementImportInstance.TryGetValue(attributeName, attributeValue, context, out value))
                        result = true;
                    break;
            }

            return result;
        }

        public override long GetLastRevisionId(Profile entity, ImportContext context)
        {
            // Uses the revision point id of the profile's last revision, and falls back to the
            // base implementation when no revision exists.
            var revision = entity.GetLastRevision(context.NHibernateSession);
            if (revision != null)
            {
                return revision.ProfileRevisionPointId;
            }

            return base.GetLastRevisionId(entity, context);
        }

        public override void Initialize(ImportContextBase context)
        {
            // Runs only when the import mode is not Merge and ConflictResolutionMode is
            // ExportedWins. In that case every deleted Profile that GetDeletedEntities returns for
            // the target project is registered as a deleted entity.
            if (context.Configuration.ImportMode != ImportMode.Merge && context.Configuration.ConflictResolutionMode == ConflictResolutionMode.ExportedWins)
            {
                foreach (var entity in ProfileRevisionExtension.GetDeletedEntities(null, context.NHibernateSession, context.TargetProjectUuid))
                {
                    // Each deleted profile is identified by its ProfileId and revision point id,
                    // with empty strings for the uuid, ouid and cuid.
                    var entityIdentifier = new EntityRevisionImportIdentifier(typeof(Profile), entity.ProfileId, string.Empty, string.Empty, string.Empty, entity.ProfileRevisionPointId);
                    context.ImportInformation.AddDeletedEntity(entityIdentifier);
                }
            }
        }

        public override IEnumerable<string> GetReferenceNames(ImportContext context)
        {
            // The base reference names come first, followed by the two profile references.
            // GetAttributeNames below uses the opposite order, with the profile names first.
            foreach (var item in context.IElementImportInstance.GetReferenceNames(context))
                yield return item;

            yield return "Project";
            yield return "Organization";
        }

        public override IEnumerable<string> GetAttributeNames(ImportContext context)
        {
            yield return "IsBuildIn";
            yield return "IsPrivate";
            yield return "IsGlobal";
            foreach (var item in context.IElementImportInstance.GetAttributeNames(context))
                yield return item;
        }

        public override IEnumerable<string> GetSingleChildCollectionNames(ImportContext context)
        {
            // Profile adds no single-child collections, so only the base importer's names are
            // returned.
            foreach (var item in context.IElementImportInstance.GetSingleChildCollectionNames(context))
                yield return item;
        }

        public override void ResetRequiredReferences(Profile entity, ImportContext context)
        {
            context.IElementImportInstance.ResetRequiredReferences(entity, context);
        }

        public override void EnsureAttributeExists(Dictionary<string, string> attributes, ImportContext context)
        {
            base.EnsureAttributeExists(attributes, context);
        }

        
        /// <summary>
        /// Registers every stereotype of the loaded profile as a child under "ProfileStereoTypes".
        /// The identifier is built from the child's runtime type, its EntityManager id, and the
        /// uuid, ouid, cuid and deviance identifier from the ProfileStereoType importer.
        /// </summary>
        private void ReadProfileStereoTypesChild(EntityIdentifier entityIdentifier, ImportContext context)
        {
            var container = EntityManager.Load<Profile>(entityIdentifier.Id, context);
            // This filter accepts every child, so no stereotype is skipped.
            Func<Ixtevo.Objectif.Components.EntityComponent.Entities.ProfileStereoType, bool> filter = (ProfileStereoType childEntityInstance) =>
            {
                return true;
            };

            foreach (var child in container.ProfileStereoTypes.Where(filter))
            {
                context.ImportInformation.AddChildEntity(
                    entityIdentifier,
                    "ProfileStereoTypes",
                    new EntityImportIdentifier(child.GetType(), 
                        EntityManager.GetIdentifier(child, context), 
                        context.ProfileStereoTypeImportInstance.GetUuid(child, context),
                        context.ProfileStereoTypeImportInstance.GetOuid(child, context),
                        context.ProfileStereoTypeImportInstance.GetCuid(child, context),
                        context.ProfileStereoTypeImportInstance.GetDevianceEntityIdentifier(child, context)));
            }
        }

        /// <summary>
        /// Same pattern as ReadProfileStereoTypesChild, for ProfilePropertyTypes, with identifiers
        /// from the ProfilePropertyType importer. Its filter also accepts every child.
        /// </summary>
        private void ReadProfilePropertyTypesChild(EntityIdentifier entityIdentifier, ImportContext context)
        {
            var container = EntityManager.Load<Profile>(entityIdentifier.Id, context);
            Func<Ixtevo.Objectif.Components.EntityComponent.Entities.ProfilePropertyType, bool> filter = (ProfilePropertyType childEntityInstance) =>
            {
                return true;
            };

            foreach (var child in container.ProfilePropertyTypes.Where(filter))
            {
                context.ImportInformation.AddChildEntity(
                    entityIdentifier,
                    "ProfilePropertyTypes",
                    new EntityImportIdentifier(child.GetType(), 
                        EntityManager.GetIdentifier(child, context), 
                        context.ProfilePropertyTypeImportInstance.GetUuid(child, context),
                        context.ProfilePropertyTypeImportInstance.GetOuid(child, context),
                        context.ProfilePropertyTypeImportInstance.GetCuid(child, context),
                        context.ProfilePropertyTypeImportInstance.GetDevianceEntityIdentifier(child, context)));
            }
        }

        /// <summary>
        /// Same pattern again, for ProfileComponents, with identifiers taken from the
        /// ProfileComponent importer. Its filter accepts every child.
        /// </summary>
        private void ReadProfileComponentsChild(EntityIdentifier entityIdentifier, ImportContext context)
        {
            var container = EntityManager.Load<Profile>(entityIdentifier.Id, context);
            Func<Ixtevo.Objectif.Components.EntityComponent.Entities.ProfileComponent, bool> filter = (ProfileComponent childEntityInstance) =>
            {
                return true;
            };

            foreach (var child in container.ProfileComponents.Where(filter))
            {
                context.ImportInformation.AddChildEntity(
                    entityIdentifier,
                    "ProfileComponents",
                    new EntityImportIdentifier(child.GetType(), 
                        EntityManager.GetIdentifier(child, context), 
                        context.ProfileComponentImportInstance.GetUuid(child, context),
                        context.ProfileComponentImportInstance.GetOuid(child, context),
                        context.ProfileComponentImportInstance.GetCuid(child, context),
                        context.ProfileComponentImportInstance.GetDevianceEntityIdentifier(child, context)));
            }
        }
    }
}
