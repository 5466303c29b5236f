/*
 * Imports ElementHierarchyAccess entities from XMI. It turns XML attributes and references into
 * entity state, compares incoming data with an existing entity, and links the entity to its
 * parent. GetAttributes and GetReferences first reduce the raw XML dictionaries to the known keys,
 * and fill in ElementHierarchyAccessKind as Creator when it is absent. UpdateAttributes and
 * CheckEqualityOnAttributes then apply or compare that kind. UpdateReferences and
 * CheckEqualityOnReferences resolve the ProjectGroup, ProjectUser and User ids through the
 * context's per-type import instances. Targets that cannot be resolved are recorded on the context
 * as missing references instead of failing the import.
 */
using System.Collections.Generic;
using System.Xml;

using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport.Extensions;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using Ixtevo.RiaFramework.RiaAccessScopes;


namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
    // ElementHierarchyAccessImport
    public class ElementHierarchyAccessImport : EntityImportBase<ElementHierarchyAccess, ImportContext>
    {
        /// <summary>
        /// Returns FullyResolved without looking at the entity or the reader, so no reference of
        /// this entity counts as required before it can be created.
        /// </summary>
        public override RequiredReferencesState UpdateRequiredReferences(ElementHierarchyAccess entity, object entityId, string oldId, EntityIdentifier parentEntity, string parentChildPropertyName, Dictionary<string, string> references, XmlReader xmlReader, ElementImportMode elementImportMode, ImportContext context)
        {
            return RequiredReferencesState.FullyResolved;
        }

        /// <summary>
        /// Shared, single-entry list that GetAttributesToIgnoreByUpdate hands out for entities that
        /// are already persisted.
        /// </summary>
        private static readonly IList<string> AttributesToIgnore = new List<string> { nameof(ElementHierarchyAccess.ElementHierarchyAccessKind) };
        public override void UpdateAttributes(ElementHierarchyAccess entity, Dictionary<string, string> attributes, ImportContext context)
        {
            // Null for a transient entity and AttributesToIgnore for a persisted one, so whether
            // the kind is merged below depends on the entity's persistence state as judged by
            // ExecuteAttributeMerge.
            IList<string> attributesToIgnoreByUpdate = GetAttributesToIgnoreByUpdate(entity, context);
            if (ExecuteAttributeMerge(nameof(ElementHierarchyAccess.ElementHierarchyAccessKind), attributesToIgnoreByUpdate))
            {
                if (attributes.ContainsKey(nameof(ElementHierarchyAccess.ElementHierarchyAccessKind)))
                {
                    // XmlEnumConvert maps the XML text of the attribute to an AccessKind value.
                    entity.ElementHierarchyAccessKind = context.XmlEnumConvert.ToEnum<AccessKind>(attributes[nameof(ElementHierarchyAccess.ElementHierarchyAccessKind)]);
                }
                else
                {
                    // A missing attribute means Creator, the same default that GetAttributes and
                    // CheckEqualityOnAttributes use, so update and comparison agree.
                    entity.ElementHierarchyAccessKind = AccessKind.Creator;
                }
            }
        }

        public override void ReadFileStreamReference(ElementHierarchyAccess entity, XmlReader reader, ImportContext context)
        {
        }

        public override void UpdateFileStream(ElementHierarchyAccess entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
        {
        }

        /// <summary>
        /// Handles each of the three references the same way. If the key is present with a non-null
        /// id, that id is resolved and assigned, or recorded as missing when it cannot be resolved.
        /// If the key is present with a null value, the property is left untouched. If the key is
        /// absent, the property is cleared only when removeReferences is set. Example: for
        /// references {ProjectGroup: "g1"} with removeReferences true, ProjectGroup is resolved
        /// from "g1", and ProjectUser and User are set to null.
        /// </summary>
        public override void UpdateReferences(ElementHierarchyAccess entity, string oldId, Dictionary<string, string> references, bool removeReferences, ImportContext context)
        {
            if (references.ContainsKey(nameof(ElementHierarchyAccess.ProjectGroup)))
            {
                string targetObjectId = references[nameof(ElementHierarchyAccess.ProjectGroup)];
                if (targetObjectId != null)
                {
                    // Maps the id found in the file to the entity that this import has created or
                    // merged for it; null means that entity is not known yet.
                    ProjectGroup resolvedElement = context.ProjectGroupImportInstance.QueryNewEntityForOldId(targetObjectId, context);
                    if (resolvedElement != null)
                    {
                        entity.ProjectGroup = resolvedElement;
                    }
                    else
                    {
                        // Records the old target id, this entity, its own old id and the property
                        // name on the context, instead of throwing.
                        context.AddMissingReferenceAttribute(targetObjectId, entity, oldId, nameof(ElementHierarchyAccess.ProjectGroup));
                    }
                }
            }
            else
            {
                // Without removeReferences, an existing link that the file does not mention is
                // kept.
                if (removeReferences)
                {
                    entity.ProjectGroup = null;
                }
            }
            // Same handling as ProjectGroup, resolved through the ProjectUser import instance.
            if (references.ContainsKey(nameof(ElementHierarchyAccess.ProjectUser)))
            {
                string targetObjectId = references[nameof(ElementHierarchyAccess.ProjectUser)];
                if (targetObjectId != null)
                {
                    ProjectUser resolvedElement = context.ProjectUserImportInstance.QueryNewEntityForOldId(targetObjectId, context);
                    if (resolvedElement != null)
                    {
                        entity.ProjectUser = resolvedElement;
                    }
                    else
                    {
                        context.AddMissingReferenceAttribute(targetObjectId, entity, oldId, nameof(ElementHierarchyAccess.ProjectUser));
                    }
                }
            }
            else
            {
                if (removeReferences)
                {
                    entity.ProjectUser = null;
                }
            }
            // Same handling again for User, through the User import instance.
            if (references.ContainsKey(nameof(ElementHierarchyAccess.User)))
            {
                string targetObjectId = references[nameof(ElementHierarchyAccess.User)];
                if (targetObjectId != null)
                {
                    User resolvedElement = context.UserImportInstance.QueryNewEntityForOldId(targetObjectId, context);
                    if (resolvedElement != null)
                    {
                        entity.User = resolvedElement;
                    }
                    else
                    {
                        context.AddMissingReferenceAttribute(targetObjectId, entity, oldId, nameof(ElementHierarchyAccess.User));
                    }
                }
            }
            else
            {
                if (removeReferences)
                {
                    entity.User = null;
                }
            }
        }

        /// <summary>
        /// Rejects elements outside the configured entities namespace as Unknown. The switch has no
        /// cases, so every child that passes the type-name check also ends as Unknown.
        /// </summary>
        public override ChildMergeState MergeChildElement(XmlReader xmlReader, EntityIdentifier entityIdentifier, string xmiId, string uuid, string ouid, string cuid, ImportContext context, ElementImportMode parentImportMode)
        {
            if (xmlReader.NamespaceURI != context.Configuration.EntitiesNamespace)
            {
                return ChildMergeState.Unknown;
            }

            string entityTypeName = GetEntityTypeName(xmlReader);
            if (entityTypeName == null)
            {
                // A child in the entities namespace without a type name aborts the import with an
                // ImportException, even though the switch would reject it anyway.
                throw new ImportException("Child entity must provide a type name.");
            }

            string xmlLocalName = xmlReader.LocalName;

            switch (xmlLocalName)
            {

                default:
                    return ChildMergeState.Unknown;
            }

        }

        /// <summary>
        /// The parent link is chosen by both the parent's type and the property name. When neither
        /// pair matches, the method returns without setting any parent.
        /// </summary>
        public override void SetParent(ElementHierarchyAccess entity, object parent, string parentChildPropertyName, ImportContext context)
        {
            if ((parent is IElement) && (parentChildPropertyName == nameof(IElement.ElementHierarchyAccess)))
            {
                entity.Element = (IElement)parent;
            }
            else if ((parent is AccessToken) && (parentChildPropertyName == nameof(AccessToken.ElementHierarchyAccess)))
            {
                entity.AccessToken = (AccessToken)parent;
            }
        }

        public override bool SupportsUniqueIdentifiers(ImportContext context)
        {
            return true;
        }

        /// <summary>
        /// XmlConvert.ToGuid throws a FormatException for a string that is not a GUID, so a
        /// malformed uuid stops this call.
        /// </summary>
        public override void SetUuid(ElementHierarchyAccess entity, string uuid, ImportContext context)
        {
            entity.Uuid = XmlConvert.ToGuid(uuid);
        }

        /// <summary>
        /// Produces the same GUID text form that SetUuid parses, so an id can round-trip. The Ouid
        /// and Cuid pairs below follow the same pattern.
        /// </summary>
        public override string GetUuid(ElementHierarchyAccess entity, ImportContext context)
        {
            return XmlConvert.ToString(entity.Uuid);
        }

        public override void SetOuid(ElementHierarchyAccess entity, string ouid, ImportContext context)
        {
            entity.Ouid = XmlConvert.ToGuid(ouid);
        }

        public override string GetOuid(ElementHierarchyAccess entity, ImportContext context)
        {
            return XmlConvert.ToString(entity.Ouid);
        }

        public override void SetCuid(ElementHierarchyAccess entity, string cuid, ImportContext context)
        {
            entity.Cuid = XmlConvert.ToGuid(cuid);
        }

        public override string GetCuid(ElementHierarchyAccess entity, ImportContext context)
        {
            return XmlConvert.ToString(entity.Cuid);
        }

        public override void SetIsStub(ElementHierarchyAccess entity, bool value, ImportContext context)
        {
            entity.Stub = value;
        }

        /// <summary>
        /// No local name is treated as an XMI child element of this entity.
        /// </summary>
        public override bool IsXmiChildElement(string localName, ImportContext context)
        {
            return false;
        }

        /// <summary>
        /// Returns false only when the kind would be merged and differs from the incoming value,
        /// which is Creator when the attribute is absent. If the kind is excluded from the merge,
        /// the result is true whatever the values.
        /// </summary>
        public override bool CheckEqualityOnAttributes(ElementHierarchyAccess entity, Dictionary<string, string> attributes, ImportContext context)
        {
            IList<string> attributesToIgnoreByUpdate = GetAttributesToIgnoreByUpdate(entity, context);
            if (ExecuteAttributeMerge(nameof(ElementHierarchyAccess.ElementHierarchyAccessKind), attributesToIgnoreByUpdate))
            {
                if (attributes.ContainsKey(nameof(ElementHierarchyAccess.ElementHierarchyAccessKind)))
                {
                    if (entity.ElementHierarchyAccessKind != context.XmlEnumConvert.ToEnum<AccessKind>(attributes[nameof(ElementHierarchyAccess.ElementHierarchyAccessKind)]))
                    {
                        return false;
                    }
                }
                else
                {
                    if (entity.ElementHierarchyAccessKind != AccessKind.Creator)
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Checks ProjectGroup, then ProjectUser, then User, and returns at the first difference.
        /// An entity with no link while the key is present gives DifferentReferencesFound. A
        /// resolved target with a different Id also gives DifferentReferencesFound. A target that
        /// cannot be resolved gives QueryCountMismatch. An absent key while the entity has a link
        /// gives DifferentReferencesFound. A present key with a null value passes that reference.
        /// Example: references {User: "u1"}, where "u1" resolves to Id 5 and entity.User.Id is 7,
        /// returns DifferentReferencesFound.
        /// </summary>
        public override ComparisionState CheckEqualityOnReferences(ElementHierarchyAccess entity, Dictionary<string, string> references, ImportContext context)
        {
            if (references.ContainsKey(nameof(ElementHierarchyAccess.ProjectGroup)))
            {
                if (entity.ProjectGroup == null)
                {
                    return ComparisionState.DifferentReferencesFound;
                }
                string targetObjectId = references[nameof(ElementHierarchyAccess.ProjectGroup)];
                if (targetObjectId != null)
                {
                    ProjectGroup resolvedElement = context.ProjectGroupImportInstance.QueryNewEntityForOldId(targetObjectId, context);
                    if (resolvedElement != null)
                    {
                        if (entity.ProjectGroup.Id != resolvedElement.Id)
                        {
                            return ComparisionState.DifferentReferencesFound;
                        }
                    }
                    else
                    {
                        return ComparisionState.QueryCountMismatch;
                    }
                }
            }
            else
            {
                if (entity.ProjectGroup != null)
                {
                    return ComparisionState.DifferentReferencesFound;
                }
            }
            if (references.ContainsKey(nameof(ElementHierarchyAccess.ProjectUser)))
            {
                if (entity.ProjectUser == null)
                {
                    return ComparisionState.DifferentReferencesFound;
                }
                string targetObjectId = references[nameof(ElementHierarchyAccess.ProjectUser)];
                if (targetObjectId != null)
                {
                    ProjectUser resolvedElement = context.ProjectUserImportInstance.QueryNewEntityForOldId(targetObjectId, context);
                    if (resolvedElement != null)
                    {
                        if (entity.ProjectUser.Id != resolvedElement.Id)
                        {
                            return ComparisionState.DifferentReferencesFound;
                        }
                    }
                    else
                    {
                        return ComparisionState.QueryCountMismatch;
                    }
                }
            }
            else
            {
                if (entity.ProjectUser != null)
                {
                    return ComparisionState.DifferentReferencesFound;
                }
            }
            if (references.ContainsKey(nameof(ElementHierarchyAccess.User)))
            {
                if (entity.User == null)
                {
                    return ComparisionState.DifferentReferencesFound;
                }
                string targetObjectId = references[nameof(ElementHierarchyAccess.User)];
                if (targetObjectId != null)
                {
                    User resolvedElement = context.UserImportInstance.QueryNewEntityForOldId(targetObjectId, context);
                    if (resolvedElement != null)
                    {
                        if (entity.User.Id != resolvedElement.Id)
                        {
                            return ComparisionState.DifferentReferencesFound;
                        }
                    }
                    else
                    {
                        return ComparisionState.QueryCountMismatch;
                    }
                }
            }
            else
            {
                if (entity.User != null)
                {
                    return ComparisionState.DifferentReferencesFound;
                }
            }
            return ComparisionState.Identical;
        }

        /// <summary>
        /// This entity carries no file streams, so the check and the comparison below report no
        /// difference.
        /// </summary>
        public override ComparisionState PerformPreliminaryFileStreamCheck(ElementHierarchyAccess entity, XmlReader reader, ImportContext context)
        {
            return ComparisionState.Identical;
        }

        public override bool CheckEqualityOnFileStreams(ElementHierarchyAccess entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
        {
            return true;
        }

        /// <summary>
        /// Copies only ElementHierarchyAccessKind and drops every other XML attribute. When the
        /// kind is missing, it inserts the XML text of Creator, so later steps always find the key.
        /// </summary>
        public override Dictionary<string, string> GetAttributes(Dictionary<string, string> xmlAttributes, ImportContext context)
        {
            var attributes = new Dictionary<string, string>();

            if (xmlAttributes.ContainsKey(nameof(ElementHierarchyAccess.ElementHierarchyAccessKind)))
            {
                attributes.Add(nameof(ElementHierarchyAccess.ElementHierarchyAccessKind), xmlAttributes[nameof(ElementHierarchyAccess.ElementHierarchyAccessKind)]);
            }
            else
            {
                attributes.Add(nameof(ElementHierarchyAccess.ElementHierarchyAccessKind), context.XmlEnumConvert.ToString(AccessKind.Creator));
            }

            return attributes;
        }

        /// <summary>
        /// Keeps only the three known references. Unlike GetAttributes, it adds no defaults, so an
        /// absent key stays absent, and UpdateReferences reads that as "no link".
        /// </summary>
        public override Dictionary<string, string> GetReferences(Dictionary<string, string> xmlReferences, ImportContext context)
        {
            var references = new Dictionary<string, string>();

            if (xmlReferences.ContainsKey(nameof(ElementHierarchyAccess.ProjectGroup)))
            {
                references.Add(nameof(ElementHierarchyAccess.ProjectGroup), xmlReferences[nameof(ElementHierarchyAccess.ProjectGroup)]);
            }
            if (xmlReferences.ContainsKey(nameof(ElementHierarchyAccess.ProjectUser)))
            {
                references.Add(nameof(ElementHierarchyAccess.ProjectUser), xmlReferences[nameof(ElementHierarchyAccess.ProjectUser)]);
            }
            if (xmlReferences.ContainsKey(nameof(ElementHierarchyAccess.User)))
            {
                references.Add(nameof(ElementHierarchyAccess.User), xmlReferences[nameof(ElementHierarchyAccess.User)]);
            }

            return references;
        }

        public override void ReadChildEntities(EntityIdentifier entityIdentifier, ImportContext context)
        {
        }

        public override void RemoveChildren(EntityIdentifier entityIdentifier, ImportContext context, ReplicationPointInformation replicationPoint)
        {
        }

        /// <summary>
        /// Only ElementHierarchyAccessKind can be converted; any other name yields false with value
        /// null.
        /// </summary>
        public override bool TryGetValue(string attributeName, string attributeValue, ImportContext context, out object value)
        {
            value = null;
            switch (attributeName)
            {
                case nameof(ElementHierarchyAccess.ElementHierarchyAccessKind):

                    value = context.XmlEnumConvert.ToEnum<AccessKind>(attributeValue);
                    return true;

            }
            return false;
        }

        /// <summary>
        /// Lists the references in the same order in which UpdateReferences and
        /// CheckEqualityOnReferences process them.
        /// </summary>
        public override IEnumerable<string> GetReferenceNames(ImportContext context)
        {
            yield return nameof(ElementHierarchyAccess.ProjectGroup);
            yield return nameof(ElementHierarchyAccess.ProjectUser);
            yield return nameof(ElementHierarchyAccess.User);
        }

        public override IEnumerable<string> GetAttributeNames(ImportContext context)
        {
            yield return nameof(ElementHierarchyAccess.ElementHierarchyAccessKind);
        }

        /// <summary>
        /// Returns a new empty list: this entity has no single-child collections.
        /// </summary>
        public override IEnumerable<string> GetSingleChildCollectionNames(ImportContext context)
        {
            return new List<string>();

        }

        public override void ResetRequiredReferences(ElementHierarchyAccess entity, ImportContext context)
        {
        }

        /// <summary>
        /// Adds nothing to the base behaviour.
        /// </summary>
        public override void EnsureAttributeExists(Dictionary<string, string> attributes, ImportContext context)
        {
            base.EnsureAttributeExists(attributes, context);
        }

        /// <summary>
        /// Returns null, meaning nothing is ignored, for any object that is not an
        /// ElementHierarchyAccess or that is still transient. Persisted entities get
        /// AttributesToIgnore, which ExecuteAttributeMerge then receives.
        /// </summary>
        public override IList<string> GetAttributesToIgnoreByUpdate(object entityInstance, ImportContextBase context)
        {
            var entity = entityInstance as ElementHierarchyAccess;
            if (entity == null || entity.IsEntityTransient) return null;
            return AttributesToIgnore;
        }

        /// <summary>
        /// A child under any property other than IElement.ElementHierarchyAccess is always allowed.
        /// Under that property, merging or creating is allowed only when the configuration reports
        /// that a variant project or organization is being created.
        /// </summary>
        public override bool IsMergeOrCreateAllowed(XmlReader xmlReader, EntityIdentifier parentIdentifier, string parentChildPropertyName, EntityIdentifier childIdentifier, ImportContextBase contextBase, ElementImportMode parentImportMode)
        {
            if (parentChildPropertyName != nameof(IElement.ElementHierarchyAccess))
                return true;
            return contextBase.Configuration.IsCreateVariantProjectOrOrganization();
        }
    }
}
