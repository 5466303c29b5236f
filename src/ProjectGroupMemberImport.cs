/*
 * Imports ProjectGroupMember entities from an XML entity document, merging three scalar attributes
 * and two references into new or existing entities. Raw attribute strings go through
 * GetAttributes, which fills in defaults, and then into UpdateAttributes or
 * CheckEqualityOnAttributes. References go through GetReferences and then UpdateReferences or
 * CheckEqualityOnReferences, which map old ids to imported entities using the project group and
 * project user importers held on the shared ImportContext. The entity has no children or file
 * streams, so those hooks do nothing or report equality. Initialize registers entities deleted on
 * the target before the merge when the import protects target changes.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Xml;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;


namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
    /// <summary>
    /// Per-entity importer whose overrides the generic EntityImportBase pipeline calls for each
    /// ProjectGroupMember element. It keeps no state of its own; everything shared lives on the
    /// ImportContext passed to each call.
    /// </summary>
    public class ProjectGroupMemberImport : EntityImportBase<ProjectGroupMember, ImportContext>
    {
        #region attribute strings
        /// <summary>
        /// These names serve as keys in the attribute and reference dictionaries. The first two are
        /// reference keys, and the remaining three are scalar attribute keys.
        /// </summary>
        private const string _attributeMemberProjectGroup = "MemberProjectGroup";
        private const string _attributeMemberProjectUser = "MemberProjectUser";
        private const string _attributeIsDefaultRoleMembership = "IsDefaultRoleMembership";
        private const string _attributeRoleWeight = "RoleWeight";
        private const string _attributeRelativeAvailability = "RelativeAvailability";
        #endregion

        public override RequiredReferencesState UpdateRequiredReferences(ProjectGroupMember entity, object entityId, string oldId, EntityIdentifier parentEntity, string parentChildPropertyName, Dictionary<string, string> references, XmlReader xmlReader, ElementImportMode elementImportMode, ImportContext context)
        {
            // Always reports success without reading its inputs, so no reference has to be
            // resolved before the entity can be created.
            return RequiredReferencesState.Successful;
        }

        public override void UpdateAttributes(ProjectGroupMember entity, Dictionary<string, string> attributes, ImportContext context)
        {
            // Any attribute in this list is skipped by ExecuteAttributeMerge and keeps its current
            // value on the entity.
            IList<string> attributesToIgnore = GetAttributesToIgnoreByUpdate(entity, context);

            if (ExecuteAttributeMerge(_attributeIsDefaultRoleMembership, attributesToIgnore))
            {
                if (attributes.ContainsKey(_attributeIsDefaultRoleMembership))
                {
                    // XmlConvert.ToBoolean accepts the XSD forms "true", "false", "1" and "0". Any
                    // other text throws a FormatException and aborts the update.
                    entity.IsDefaultRoleMembership = XmlConvert.ToBoolean(attributes[_attributeIsDefaultRoleMembership]);
                }
                else
                {
                    // A missing attribute resets the property to its default rather than keeping
                    // the old value. This matches GetAttributes, which writes the default text,
                    // and CheckEqualityOnAttributes, which compares against the default.
                    entity.IsDefaultRoleMembership = default(System.Boolean);
                }
            }

            if (ExecuteAttributeMerge(_attributeRoleWeight, attributesToIgnore))
            {
                if (attributes.ContainsKey(_attributeRoleWeight))
                {
                    // Non-integer text such as "1.5" throws a FormatException, and values outside
                    // the long range throw an OverflowException.
                    entity.RoleWeight = XmlConvert.ToInt64(attributes[_attributeRoleWeight]);
                }
                else
                {
                    entity.RoleWeight = default(System.Int64);
                }
            }

            if (ExecuteAttributeMerge(_attributeRelativeAvailability, attributesToIgnore))
            {
                if (attributes.ContainsKey(_attributeRelativeAvailability))
                {
                    entity.RelativeAvailability = XmlConvert.ToDouble(attributes[_attributeRelativeAvailability]);
                }
                else
                {
                    entity.RelativeAvailability = default(System.Double);
                }
            }
        }

        /// <summary>
        /// Both file stream hooks are empty because this entity stores no file stream columns.
        /// </summary>
        public override void ReadFileStreamReference(ProjectGroupMember entity, XmlReader reader, ImportContext context)
        {
            // Do nothing!
        }

        public override void UpdateFileStream(ProjectGroupMember entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
        {
            // Do nothing!
        }

        /// <summary>
        /// For each reference there are four cases. A present key with a non-null id sets the
        /// mapped entity. A present key with a null id leaves the property untouched. An absent key
        /// clears the property only when removeReferences is true.
        /// </summary>
        public override void UpdateReferences(ProjectGroupMember entity, string oldId, Dictionary<string, string> references, bool removeReferences, ImportContext context)
        {
            // handle reference MemberProjectGroup
            if (references.ContainsKey(_attributeMemberProjectGroup))
            {
                string referencedId = references[_attributeMemberProjectGroup];
                if(referencedId != null)
                {
                    // QueryNewEntityForOldId maps the id used in the document to the entity
                    // created or matched in this import. It returns null when that group has not
                    // been imported yet.
                    ProjectGroup referencedEntity = context.ProjectGroupImportInstance.QueryNewEntityForOldId(referencedId, context);
                    if (referencedEntity != null)
                    {
                        entity.MemberProjectGroup = referencedEntity;
                    }
                    else
                    {
                        // The entity, its old id and the reference name are recorded on the
                        // context, and the property keeps its previous value.
                        context.AddMissingReferenceAttribute(referencedId, entity, oldId, _attributeMemberProjectGroup);
                    }
                }
            }
            else if (removeReferences)
            {
                // This is only reached when the document omits the reference entirely, not when it
                // supplies a null id.
                entity.MemberProjectGroup = null;
            }
            // handle reference MemberProjectUser
            if (references.ContainsKey(_attributeMemberProjectUser))
            {
                string referencedId = references[_attributeMemberProjectUser];
                if(referencedId != null)
                {
                    ProjectUser referencedEntity = context.ProjectUserImportInstance.QueryNewEntityForOldId(referencedId, context);
                    if (referencedEntity != null)
                    {
                        entity.MemberProjectUser = referencedEntity;
                    }
                    else
                    {
                        context.AddMissingReferenceAttribute(referencedId, entity, oldId, _attributeMemberProjectUser);
                    }
                }
            }
            else if (removeReferences)
            {
                entity.MemberProjectUser = null;
            }
        }

        public override ChildMergeState MergeChildElement(XmlReader xmlReader, EntityIdentifier entityIdentifier, string xmiId, string uuid, string ouid, string cuid, ImportContext context, ElementImportMode parentImportMode)
        {
            // Elements from any other namespace are ignored without reading a type name.
            if (xmlReader.NamespaceURI != context.Configuration.EntitiesNamespace)
            {
                return ChildMergeState.Skipped;
            }
            string typeName = GetEntityTypeName(xmlReader);
            if(null == typeName)
            {
                // An element in the entities namespace that has no type name aborts the import.
                throw new ImportException("Child entity must provide a type name.");
            }
            string elementName = xmlReader.LocalName;
            // The switch has only a default case, so every child element in the entities namespace
            // also ends up Skipped.
            switch(elementName)
            {
                default:
                    break;
            }
            return ChildMergeState.Skipped;
        }

        public override void SetParent(ProjectGroupMember entity, object parent, string parentChildPropertyName, ImportContext context)
        {
            // The parent is linked only when it is a ProjectGroup and the property name is exactly
            // "ChildProjectGroupMembers". Otherwise entity.ProjectGroup stays unchanged.
            if(parent is ProjectGroup && "ChildProjectGroupMembers" == parentChildPropertyName)
                entity.ProjectGroup = (ProjectGroup) parent;
        }

        public override bool SupportsUniqueIdentifiers(ImportContext context)
        {
            // Returning true tells the pipeline to use the Uuid, Ouid and Cuid accessors below.
            return true;
        }

        public override void SetUuid(ProjectGroupMember entity, string uuid, ImportContext context)
        {
            // XmlConvert.ToGuid throws a FormatException on malformed text. The matching getters
            // format the value back with XmlConvert.ToString, so a value round-trips.
            entity.Uuid = XmlConvert.ToGuid(uuid);
        }

        public override string GetUuid(ProjectGroupMember entity, ImportContext context)
        {
            return XmlConvert.ToString(entity.Uuid);
        }

        public override void SetOuid(ProjectGroupMember entity, string ouid, ImportContext context)
        {
            entity.Ouid = XmlConvert.ToGuid(ouid);
        }

        public override string GetOuid(ProjectGroupMember entity, ImportContext context)
        {
            return XmlConvert.ToString(entity.Ouid);
        }

        public override void SetCuid(ProjectGroupMember entity, string cuid, ImportContext context)
        {
            entity.Cuid = XmlConvert.ToGuid(cuid);
        }

        public override string GetCuid(ProjectGroupMember entity, ImportContext context)
        {
            return XmlConvert.ToString(entity.Cuid);
        }

        public override void SetIsStub(ProjectGroupMember entity, bool value, ImportContext context)
        {
            entity.Stub = value;
        }

        public override bool IsXmiChildElement(string localName, ImportContext context)
        {
            return false;
        }

        public override bool CheckForModificationsOnTarget(ProjectGroupMember entity, ImportContext context, ReplicationPointInformation mergeReplicationPoint)
        {
            // The revision is looked up at the merge replication point. If that revision has
            // EntityVersion 3 and the entity now has Version 5, the target was changed and the
            // method returns true. When no revision exists, it returns false.
            ProjectGroupMemberRevision revision = entity.GetRevisionByRevisionPointId(context.NHibernateSession, mergeReplicationPoint.Id);
            if(null != revision && revision.EntityVersion < entity.Version)
                return true;
            return false;
        }

        public override bool CheckEqualityOnAttributes(ProjectGroupMember entity, Dictionary<string, string> attributes, ImportContext context)
        {
            // The checks mirror UpdateAttributes. Ignored attributes never cause a mismatch, and
            // the method returns false at the first differing attribute.
            IList<string> attributesToIgnore = GetAttributesToIgnoreByUpdate(entity, context);

            if (ExecuteAttributeMerge(_attributeIsDefaultRoleMembership, attributesToIgnore))
            {
                if (attributes.ContainsKey(_attributeIsDefaultRoleMembership))
                {
                    if (entity.IsDefaultRoleMembership != XmlConvert.ToBoolean(attributes[_attributeIsDefaultRoleMembership]))
                    {
                        return false;
                    }
                }
                else
                {
                    // A missing attribute counts as the default value. For example, an entity with
                    // RoleWeight 0 equals a document that omits RoleWeight.
                    if (entity.IsDefaultRoleMembership != default(System.Boolean))
                    {
                        return false;
                    }
                }
            }

            if (ExecuteAttributeMerge(_attributeRoleWeight, attributesToIgnore))
            {
                if (attributes.ContainsKey(_attributeRoleWeight))
                {
                    if (entity.RoleWeight != XmlConvert.ToInt64(attributes[_attributeRoleWeight]))
                    {
                        return false;
                    }
                }
                else
                {
                    if (entity.RoleWeight != default(System.Int64))
                    {
                        return false;
                    }
                }
            }

            if (ExecuteAttributeMerge(_attributeRelativeAvailability, attributesToIgnore))
            {
                if (attributes.ContainsKey(_attributeRelativeAvailability))
                {
                    if (entity.RelativeAvailability != XmlConvert.ToDouble(attributes[_attributeRelativeAvailability]))
                    {
                        return false;
                    }
                }
                else
                {
                    if (entity.RelativeAvailability != default(System.Double))
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Each reference is checked in turn, and the first non-Equal result is returned. So if the
        /// group reference is Postponed, a mismatching user reference is never examined.
        /// </summary>
        public override ComparisionState CheckEqualityOnReferences(ProjectGroupMember entity, Dictionary<string, string> references, ImportContext context)
        {
            //check references _attributeMemberProjectGroup
            if (references.ContainsKey(_attributeMemberProjectGroup))
            {
                if(entity.MemberProjectGroup == null)
                {
                    // A present key with a null entity reference is NotEqual even before the id is
                    // read.
                    return ComparisionState.NotEqual; // Reference is null and may never be null
                }
                string referencedId = references[_attributeMemberProjectGroup];
                // A present key with a null id counts as matching any existing reference.
                if(referencedId != null)
                {
                    ProjectGroup referencedEntity = context.ProjectGroupImportInstance.QueryNewEntityForOldId(referencedId, context);
                    if(referencedEntity == null)
                    {
                        // The referenced group is not imported yet, so the comparison cannot be
                        // decided now.
                        return ComparisionState.Postponed;
                    }
                    // Entities are compared by Id, not by reference identity.
                    if(entity.MemberProjectGroup.Id != referencedEntity.Id)
                    {
                        return ComparisionState.NotEqual;
                    }
                }
            }
            else if(entity.MemberProjectGroup != null)
            {
                // The document has no reference, but the entity still holds one.
                return ComparisionState.NotEqual;
            }
            //check references _attributeMemberProjectUser
            if (references.ContainsKey(_attributeMemberProjectUser))
            {
                if(entity.MemberProjectUser == null)
                {
                    return ComparisionState.NotEqual; // Reference is null and may never be null
                }
                string referencedId = references[_attributeMemberProjectUser];
                if(referencedId != null)
                {
                    ProjectUser referencedEntity = context.ProjectUserImportInstance.QueryNewEntityForOldId(referencedId, context);
                    if(referencedEntity == null)
                    {
                        return ComparisionState.Postponed;
                    }
                    if(entity.MemberProjectUser.Id != referencedEntity.Id)
                    {
                        return ComparisionState.NotEqual;
                    }
                }
            }
            else if(entity.MemberProjectUser != null)
            {
                return ComparisionState.NotEqual;
            }
            return ComparisionState.Equal;
        }

        /// <summary>
        /// Both file stream checks report equality because file streams are disabled for this
        /// entity.
        /// </summary>
        public override ComparisionState PerformPreliminaryFileStreamCheck(ProjectGroupMember entity, XmlReader reader, ImportContext context)
        {
            // fileStreams are disabled
            return ComparisionState.Equal;
        }

        public override bool CheckEqualityOnFileStreams(ProjectGroupMember entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
        {
            return true;      // fileStreams are disabled
        }

        public override Dictionary<string, string> GetAttributes(Dictionary<string, string> xmlAttributes, ImportContext context)
        {
            // The result always contains all three attribute keys, and any other keys in
            // xmlAttributes are dropped. Missing values are filled with the XmlConvert text of the
            // default: "false", "0" and "0".
            Dictionary<string, string> attributes = new Dictionary<string, string>();

            //get value for attribute _attributeIsDefaultRoleMembership
            if (xmlAttributes.ContainsKey(_attributeIsDefaultRoleMembership))
            {
                attributes.Add(_attributeIsDefaultRoleMembership, xmlAttributes[_attributeIsDefaultRoleMembership]);
            } 
            else 
            {
                attributes.Add(_attributeIsDefaultRoleMembership, XmlConvert.ToString(default(System.Boolean)));
            }
            //get value for attribute _attributeRoleWeight
            if (xmlAttributes.ContainsKey(_attributeRoleWeight))
            {
                attributes.Add(_attributeRoleWeight, xmlAttributes[_attributeRoleWeight]);
            } 
            else 
            {
                attributes.Add(_attributeRoleWeight, XmlConvert.ToString(default(System.Int64)));
            }
            //get value for attribute _attributeRelativeAvailability
            if (xmlAttributes.ContainsKey(_attributeRelativeAvailability))
            {
                attributes.Add(_attributeRelativeAvailability, xmlAttributes[_attributeRelativeAvailability]);
            } 
            else 
            {
                attributes.Add(_attributeRelativeAvailability, XmlConvert.ToString(default(System.Double)));
            }
            return attributes;
        }

        public override Dictionary<string, string> GetReferences(Dictionary<string, string> xmlReferences, ImportContext context)
        {
            // Unlike GetAttributes, missing reference keys get no default. Their absence is what
            // lets UpdateReferences and CheckEqualityOnReferences tell "omitted" apart from
            // "present".
            Dictionary<string, string> references = new Dictionary<string, string>();
            //get references from reference attribute _attributeMemberProjectGroup
            if(xmlReferences.ContainsKey(_attributeMemberProjectGroup))
            {
                references.Add(_attributeMemberProjectGroup, xmlReferences[_attributeMemberProjectGroup]);
            }
            //get references from reference attribute _attributeMemberProjectUser
            if(xmlReferences.ContainsKey(_attributeMemberProjectUser))
            {
                references.Add(_attributeMemberProjectUser, xmlReferences[_attributeMemberProjectUser]);
            }
            return references;
        }

        public override void ReadChildEntities(EntityIdentifier entityIdentifier, ImportContext context)
        {
            // ProjectGroupMember has no children
        }

        public override void RemoveChildren(EntityIdentifier entityIdentifier, ImportContext context, ReplicationPointInformation replicationPoint)
        {
            // ProjectGroupMember has no children
        }

        /// <summary>
        /// Names are matched by exact, case-sensitive string equality. An unknown name returns
        /// false with value null, while unparsable text throws instead of returning false.
        /// </summary>
        public override bool TryGetValue(string attributeName, string attributeValue, ImportContext context, out object value)
        {
            value = null;
            if("IsDefaultRoleMembership" == attributeName)
            {
                value = XmlConvert.ToBoolean(attributeValue);
                return true;
            }
            if("RoleWeight" == attributeName)
            {
                value = XmlConvert.ToInt64(attributeValue);
                return true;
            }
            if("RelativeAvailability" == attributeName)
            {
                value = XmlConvert.ToDouble(attributeValue);
                return true;
            }
            return false;
        }

        /// <inheritdoc />
        public override long GetLastRevisionId(ProjectGroupMember entity, ImportContext context)
        {
            // This returns the revision point of the entity's last revision. If the entity has
            // none, the base implementation decides.
            ProjectGroupMemberRevision revision = entity.GetLastRevision(context.NHibernateSession);
            if (null != revision)
            {
                return revision.ProjectGroupMemberRevisionPointId;
            }
            return base.GetLastRevisionId(entity, context);
        }

        /// <inheritdoc />
        public override void Initialize(ImportContextBase context)
        {
            // The lookup runs only when the import may touch existing entities and the conflict
            // mode is MergeProtectingTarget. Otherwise no deleted entities are registered.
            if (context.Configuration.ImportMode != ImportMode.InsertNewEntities && 
                context.Configuration.ConflictResolutionMode == ConflictResolutionMode.MergeProtectingTarget)
            {
                // Deleted-entity revisions are queried for the target project through the
                // NHibernate session.
                IEnumerable<ProjectGroupMemberRevision> revisions = ProjectGroupMemberRevisionExtension.GetDeletedEntities(null, context.NHibernateSession, context.TargetProjectUuid);
                foreach (ProjectGroupMemberRevision revision in revisions)
                {
                    // Each identifier carries the deleted entity's id and revision point, with
                    // empty strings in the three unique-id slots.
                    EntityRevisionImportIdentifier entityIdentifier = new EntityRevisionImportIdentifier(typeof (ProjectGroupMember), revision.ProjectGroupMemberId, string.Empty, string.Empty, string.Empty, revision.ProjectGroupMemberRevisionPointId);
                    context.ImportInformation.AddDeletedEntity(entityIdentifier);
                }
            }
        }

        /// <summary>
        /// The names match the reference keys read by GetReferences and UpdateReferences.
        /// </summary>
        public override IEnumerable<string> GetReferenceNames(ImportContext context)
        {
            yield return "MemberProjectGroup";
            yield return "MemberProjectUser";
        }

        /// <summary>
        /// The names match the attribute keys used by GetAttributes and TryGetValue.
        /// </summary>
        public override IEnumerable<string> GetAttributeNames(ImportContext context)
        {
            yield return "IsDefaultRoleMembership";
            yield return "RoleWeight";
            yield return "RelativeAvailability";
        }

        public override IEnumerable<string> GetSingleChildCollectionNames(ImportContext context)
        {
            // Each call returns a fresh empty list because this entity has no single-child
            // collections.
            return new List<string>();
        }

        /// <inheritdoc />
        public override void ResetRequiredReferences(ProjectGroupMember entity, ImportContext context)
        {
            // nothing to do
        }

        /// <inheritdoc />
        public override void EnsureAttributeExists(Dictionary<string, string> attributes, ImportContext context)
        {
            // This override adds nothing and delegates directly to the base implementation.
            base.EnsureAttributeExists(attributes, context);
        }
    }
}
