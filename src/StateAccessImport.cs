/*
 * Imports StateAccess entities from XMI: one enum attribute, StateAccessKind, and two references,
 * ProjectGroup and ProjectUser. GetAttributes and GetReferences first reduce the raw XML
 * dictionaries to these known names, and an absent StateAccessKind is filled in with the default
 * enum value. UpdateAttributes and UpdateReferences then apply the dictionaries to an entity. Old
 * ids are mapped to new entities through the project group and project user importers in the
 * context, and old ids that cannot be mapped are recorded as missing reference attributes.
 * CheckEqualityOnAttributes and CheckEqualityOnReferences follow the same rules as the updates, so
 * they report whether an update would change anything. StateAccess has no child elements or file
 * streams, and its parent is an IState reached through the StateAccess property.
 */
namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
    using System.Collections.Generic;
    using System.Xml;

    using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport.Extensions;
    using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
    using Ixtevo.RiaFramework.RiaAccessScopes;

    public class StateAccessImport : EntityImportBase<StateAccess, ImportContext>
    {
        private static readonly IList<string> AttributesToIgnore = new List<string> { nameof(StateAccess.StateAccessKind) };

        /// <summary>
        /// Returns Postponed for every entity, so no reference is resolved in this call. The
        /// ProjectGroup and ProjectUser links are set in UpdateReferences.
        /// </summary>
        public override RequiredReferencesState UpdateRequiredReferences(StateAccess entity, object entityId, string oldId, EntityIdentifier parentEntity, string parentChildPropertyName, Dictionary<string, string> references, XmlReader xmlReader, ElementImportMode elementImportMode, ImportContext context)
            => RequiredReferencesState.Postponed;

        public override void UpdateAttributes(StateAccess entity, Dictionary<string, string> attributes, ImportContext context)
        {
            var attributesToIgnoreByUpdate = this.GetAttributesToIgnoreByUpdate(entity, context);

            // When the ignore list excludes StateAccessKind, the current value is left untouched,
            // whether or not the attribute is present.
            if (this.ExecuteAttributeMerge(nameof(StateAccess.StateAccessKind), attributesToIgnoreByUpdate))
            {
                if (attributes.ContainsKey(nameof(StateAccess.StateAccessKind)))
                {
                    entity.StateAccessKind = context.XmlEnumConvert.ToEnum<AccessKind>(attributes[nameof(StateAccess.StateAccessKind)]);
                }
                else
                {
                    // A missing attribute resets the kind to default(AccessKind) rather than
                    // keeping the existing value. This matches GetAttributes, which supplies that
                    // default, and the equality check.
                    entity.StateAccessKind = default(AccessKind);
                }
            }
        }

        public override void ReadFileStreamReference(StateAccess entity, XmlReader reader, ImportContext context)
        {
        }

        public override void UpdateFileStream(StateAccess entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
        {
        }

        /// <summary>
        /// Handles each reference the same way. If the key holds an old id, the id is mapped to the
        /// new entity and assigned, or recorded as missing when no mapping exists. If the key is
        /// absent, the link is cleared only when removeReferences is true.
        /// </summary>
        public override void UpdateReferences(StateAccess entity, string oldId, Dictionary<string, string> references, bool removeReferences, ImportContext context)
        {
            if (references.ContainsKey(nameof(StateAccess.ProjectGroup)))
            {
                var otherOldId = references[nameof(StateAccess.ProjectGroup)];
                // A key present with a null id leaves the current reference unchanged, even when
                // removeReferences is true.
                if (otherOldId != null)
                {
                    var reference = context.ProjectGroupImportInstance.QueryNewEntityForOldId(otherOldId, context);
                    if (reference != null)
                    {
                        entity.ProjectGroup = reference;
                    }
                    else
                    {
                        // The entity keeps its previous ProjectGroup. The old ids of both sides
                        // and the property name are handed to the context so the link can be
                        // resolved by other code.
                        context.AddMissingReferenceAttribute(otherOldId, entity, oldId, nameof(StateAccess.ProjectGroup));
                    }
                }
            }
            else
            {
                if (removeReferences)
                {
                    entity.ProjectGroup = null;
                }
            }

            if (references.ContainsKey(nameof(StateAccess.ProjectUser)))
            {
                var otherOldId = references[nameof(StateAccess.ProjectUser)];
                if (otherOldId != null)
                {
                    var reference = context.ProjectUserImportInstance.QueryNewEntityForOldId(otherOldId, context);
                    if (reference != null)
                    {
                        entity.ProjectUser = reference;
                    }
                    else
                    {
                        context.AddMissingReferenceAttribute(otherOldId, entity, oldId, nameof(StateAccess.ProjectUser));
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
        }

        public override ChildMergeState MergeChildElement(XmlReader xmlReader, EntityIdentifier entityIdentifier, string xmiId, string uuid, string ouid, string cuid, ImportContext context, ElementImportMode parentImportMode)
        {
            // Elements outside the configured entities namespace are reported as Unknown before
            // any type name is read.
            if (xmlReader.NamespaceURI != context.Configuration.EntitiesNamespace)
            {
                return ChildMergeState.Unknown;
            }

            var xmlEntityName = this.GetEntityTypeName(xmlReader);
            if (xmlEntityName == null)
            {
                // A child in the entities namespace without a type name is an error, and this
                // check runs before the element name is looked at.
                throw new ImportException("Child entity must provide a type name.");
            }

            var xmiElementName = xmlReader.LocalName;

            // The switch has only a default branch, so every element name returns Unknown.
            switch (xmiElementName)
            {
                default:
                    return ChildMergeState.Unknown;
            }
        }

        public override void SetParent(StateAccess entity, object parent, string parentChildPropertyName, ImportContext context)
        {
            // Any other parent type or property name is ignored silently and State is left as it
            // was.
            if (parent is IState && parentChildPropertyName == nameof(IState.StateAccess))
            {
                entity.State = (IState)parent;
            }
        }

        public override bool SupportsUniqueIdentifiers(ImportContext context) => true;

        /// <summary>
        /// XmlConvert.ToGuid throws a FormatException for text that is not a valid GUID. The Ouid
        /// and Cuid setters parse in the same way.
        /// </summary>
        public override void SetUuid(StateAccess entity, string uuid, ImportContext context) => entity.Uuid = XmlConvert.ToGuid(uuid);

        public override string GetUuid(StateAccess entity, ImportContext context) => XmlConvert.ToString(entity.Uuid);

        public override void SetOuid(StateAccess entity, string ouid, ImportContext context) => entity.Ouid = XmlConvert.ToGuid(ouid);

        public override string GetOuid(StateAccess entity, ImportContext context) => XmlConvert.ToString(entity.Ouid);

        public override void SetCuid(StateAccess entity, string cuid, ImportContext context) => entity.Cuid = XmlConvert.ToGuid(cuid);

        public override string GetCuid(StateAccess entity, ImportContext context) => XmlConvert.ToString(entity.Cuid);

        public override void SetIsStub(StateAccess entity, bool value, ImportContext context) => entity.Stub = value;

        public override bool IsXmiChildElement(string localName, ImportContext context)
        {
            // Only the default branch exists, so no local name counts as an XMI child element.
            switch (localName)
            {
                default:
                    return false;
            }
        }

        /// <summary>
        /// Returns true when UpdateAttributes would leave the entity unchanged. For example, an
        /// entity with the default kind and no StateAccessKind attribute compares equal, because a
        /// missing attribute means the default.
        /// </summary>
        public override bool CheckEqualityOnAttributes(StateAccess entity, Dictionary<string, string> attributes, ImportContext context)
        {
            var attributesToIgnore = this.GetAttributesToIgnoreByUpdate(entity, context);

            if (this.ExecuteAttributeMerge(nameof(StateAccess.StateAccessKind), attributesToIgnore))
            {
                if (attributes.ContainsKey(nameof(StateAccess.StateAccessKind)))
                {
                    if (entity.StateAccessKind != context.XmlEnumConvert.ToEnum<AccessKind>(attributes[nameof(StateAccess.StateAccessKind)]))
                    {
                        return false;
                    }
                }
                else
                {
                    if (entity.StateAccessKind != default(AccessKind))
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Checks ProjectGroup and then ProjectUser and returns on the first difference. Mismatch
        /// means a link exists on only one side or points to a different Id. Undefined means an old
        /// id cannot be mapped yet, and Match is returned only when both references pass.
        /// </summary>
        public override ComparisionState CheckEqualityOnReferences(StateAccess entity, Dictionary<string, string> references, ImportContext context)
        {
            if (references.ContainsKey(nameof(StateAccess.ProjectGroup)))
            {
                if (entity.ProjectGroup == null)
                {
                    return ComparisionState.Mismatch;
                }
                else
                {
                    var otherOldId = references[nameof(StateAccess.ProjectGroup)];
                    // When the key holds a null id, no comparison is made, so any project group
                    // the entity already has counts as equal.
                    if (otherOldId != null)
                    {
                        var reference = context.ProjectGroupImportInstance.QueryNewEntityForOldId(otherOldId, context);
                        if (reference == null)
                        {
                            // Returning Undefined here ends the check, so ProjectUser is not
                            // examined.
                            return ComparisionState.Undefined;
                        }
                        else if (entity.ProjectGroup.Id != reference.Id)
                        {
                            return ComparisionState.Mismatch;
                        }
                    }
                }
            }
            else
            {
                // An absent key with an existing project group is a Mismatch, which corresponds to
                // UpdateReferences clearing the link when references are removed.
                if (entity.ProjectGroup != null)
                {
                    return ComparisionState.Mismatch;
                }
            }

            if (references.ContainsKey(nameof(StateAccess.ProjectUser)))
            {
                if (entity.ProjectUser == null)
                {
                    return ComparisionState.Mismatch;
                }
                else
                {
                    var otherOldId = references[nameof(StateAccess.ProjectUser)];
                    if (otherOldId != null)
                    {
                        var reference = context.ProjectUserImportInstance.QueryNewEntityForOldId(otherOldId, context);
                        if (reference == null)
                        {
                            return ComparisionState.Undefined;
                        }
                        else if (entity.ProjectUser.Id != reference.Id)
                        {
                            return ComparisionState.Mismatch;
                        }
                    }
                }
            }
            else
            {
                if (entity.ProjectUser != null)
                {
                    return ComparisionState.Mismatch;
                }
            }

            return ComparisionState.Match;
        }

        /// <summary>
        /// No file streams are imported for this type, so both file stream checks always report
        /// equality.
        /// </summary>
        public override ComparisionState PerformPreliminaryFileStreamCheck(StateAccess entity, XmlReader reader, ImportContext context) => ComparisionState.Match;

        public override bool CheckEqualityOnFileStreams(StateAccess entity, string fileStreamColumnName, XmlReader reader, ImportContext context) => true;

        /// <summary>
        /// Drops every attribute except StateAccessKind and always outputs that one. When it is
        /// absent, the default enum value is converted to its XML text so later steps see an
        /// explicit value.
        /// </summary>
        public override Dictionary<string, string> GetAttributes(Dictionary<string, string> xmlAttributes, ImportContext context)
        {
            var result = new Dictionary<string, string>();

            if (xmlAttributes.ContainsKey(nameof(StateAccess.StateAccessKind)))
            {
                result.Add(nameof(StateAccess.StateAccessKind), xmlAttributes[nameof(StateAccess.StateAccessKind)]);
            }
            else
            {
                result.Add(nameof(StateAccess.StateAccessKind), context.XmlEnumConvert.ToString(default(AccessKind)));
            }

            return result;
        }

        /// <summary>
        /// Copies only the two known references and leaves absent keys absent. That absence is what
        /// UpdateReferences and CheckEqualityOnReferences treat as "no link".
        /// </summary>
        public override Dictionary<string, string> GetReferences(Dictionary<string, string> xmlReferences, ImportContext context)
        {
            var result = new Dictionary<string, string>();
            if (xmlReferences.ContainsKey(nameof(StateAccess.ProjectGroup)))
            {
                result.Add(nameof(StateAccess.ProjectGroup), xmlReferences[nameof(StateAccess.ProjectGroup)]);
            }

            if (xmlReferences.ContainsKey(nameof(StateAccess.ProjectUser)))
            {
                result.Add(nameof(StateAccess.ProjectUser), xmlReferences[nameof(StateAccess.ProjectUser)]);
            }

            return result;
        }

        public override void ReadChildEntities(EntityIdentifier entityIdentifier, ImportContext context)
        {
        }

        public override void RemoveChildren(EntityIdentifier entityIdentifier, ImportContext context, ReplicationPointInformation replicationPoint)
        {
        }

        /// <summary>
        /// Only StateAccessKind is converted, to an AccessKind. For any other name the method
        /// returns false with value left null.
        /// </summary>
        public override bool TryGetValue(string attributeName, string attributeValue, ImportContext context, out object value)
        {
            value = null;

            switch (attributeName)
            {
                case nameof(StateAccess.StateAccessKind):
                    value = context.XmlEnumConvert.ToEnum<AccessKind>(attributeValue);
                    return true;

                default:
                    return false;
            }
        }

        /// <summary>
        /// The names listed here are the same ones GetReferences keeps and UpdateReferences
        /// applies.
        /// </summary>
        public override IEnumerable<string> GetReferenceNames(ImportContext context)
        {
            yield return nameof(StateAccess.ProjectGroup);
            yield return nameof(StateAccess.ProjectUser);
        }

        public override IEnumerable<string> GetAttributeNames(ImportContext context)
        {
            yield return nameof(StateAccess.StateAccessKind);
        }

        /// <summary>
        /// Returns a new empty list on each call.
        /// </summary>
        public override IEnumerable<string> GetSingleChildCollectionNames(ImportContext context) => new List<string>();

        public override void ResetRequiredReferences(StateAccess entity, ImportContext context)
        {
        }

        /// <summary>
        /// Only delegates to the base implementation, which adds nothing for StateAccess.
        /// </summary>
        public override void EnsureAttributeExists(Dictionary<string, string> attributes, ImportContext context)
        {
            base.EnsureAttributeExists(attributes, context);
        }

        /// <summary>
        /// A StateAccess reached through a parent's StateAccess property may be merged or created
        /// only when the configuration reports creating a variant project or organization. Any
        /// other property name is always allowed.
        /// </summary>
        public override bool IsMergeOrCreateAllowed(XmlReader xmlReader, EntityIdentifier parentIdentifier, string parentChildPropertyName, EntityIdentifier childIdentifier, ImportContextBase contextBase, ElementImportMode parentImportMode)
        {
            if (parentChildPropertyName != nameof(IState.StateAccess))
            {
                return true;
            }

            return contextBase.Configuration.IsCreateVariantProjectOrOrganization();
        }
    }
}
