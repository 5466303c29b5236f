/*
 * Maps the XML attributes and child elements of an imported user onto a DatabaseUser entity and
 * compares them with what is already stored. Almost every override first hands the call to
 * context.IElementImportInstance, the shared element part, and then deals with the user's own
 * twenty-eight attributes and eight child properties. GetAttributes normalises the raw attribute
 * strings, CheckEqualityOnAttributes compares them with the entity, UpdateAttributes writes them
 * and TryGetValue converts a single one. The first three agree on what a missing attribute means:
 * Login becomes empty, the flags false and the remaining properties null. IsXmiChildElement,
 * MergeChildElement, ReadChildEntities and RemoveChildren each recognise the same eight child
 * property names, so a new child property has to be added to all four.
 */
using System;
using System.Xml;
using System.Collections.Generic;
using System.Linq;

using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;

using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;

using NHibernate.Criterion;

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
    /// <summary>
    /// The generic arguments bind every override to DatabaseUser and ImportContext. The context
    /// supplies two kinds of helper. IElementImportInstance carries the element-level behaviour
    /// that almost every method calls. The per-type instances, such as NewsfeedImportInstance or
    /// AccessTokenImportInstance, supply the uuid, ouid, cuid and deviance identifiers of existing
    /// children when they are registered. The class keeps no fields, so all state between calls
    /// lives in the context and its ImportInformation.
    /// </summary>
    public class DatabaseUserImport : EntityImportBase<DatabaseUser, ImportContext>    {
                /// <summary>
                /// A user adds no required references of its own, so the answer comes entirely from
                /// the element part. Resolved is passed through, and any other state, whatever its
                /// value, is reported as Unresolved. A caller therefore sees only these two
                /// outcomes from this override, even if the element part's enum gains more members.
                /// </summary>
                public override RequiredReferencesState UpdateRequiredReferences(DatabaseUser entity, object entityId, string oldId, EntityIdentifier parentEntity, string parentChildPropertyName, Dictionary<string, string> references, XmlReader xmlReader, ElementImportMode elementImportMode, ImportContext context)        {
            RequiredReferencesState requiredReferencesState = context.IElementImportInstance.UpdateRequiredReferences(entity, entityId, oldId, parentEntity, parentChildPropertyName, references, xmlReader, elementImportMode, context);            if (requiredReferencesState != RequiredReferencesState.Resolved)            {
                return RequiredReferencesState.Unresolved;            }

            return RequiredReferencesState.Resolved;        }

        /// <summary>
        /// The element part writes its attributes first, and then each user property is written in
        /// turn. A property named by GetAttributesToIgnoreByUpdate is left exactly as stored. Any
        /// other property whose key is absent from the dictionary is reset to its empty value, so a
        /// missing key clears a property rather than keeping it. A malformed value throws
        /// FormatException from Convert or XmlConvert after earlier properties have already been
        /// assigned, which leaves the entity partly updated.
        /// </summary>
        public override void UpdateAttributes(DatabaseUser entity, Dictionary<string, string> attributes, ImportContext context)        {
            context.IElementImportInstance.UpdateAttributes(entity, attributes, context);

            // The ignore list is fetched once for the entity and consulted through
            // ExecuteAttributeMerge before each property. One property can therefore be protected
            // from overwriting while the others are still merged. The same list is used by
            // CheckEqualityOnAttributes, so an ignored property can never make an update happen or
            // make a comparison fail.
            IList<string> attributesToIgnore = GetAttributesToIgnoreByUpdate(entity, context);
            if (ExecuteAttributeMerge("Login", attributesToIgnore))            {
                // Unlike the other text properties, Login is reset to String.Empty rather than
                // null when the key is missing. This matches the empty value GetAttributes inserts
                // for it and the String.Empty that CheckEqualityOnAttributes expects. Login is
                // also the attribute GetUniqueIdentifierAttribute names.
                if (attributes.ContainsKey("Login"))                {
                    entity.Login = attributes["Login"];                }                else                {
                    entity.Login = String.Empty;                }            }
            if (ExecuteAttributeMerge("FullName", attributesToIgnore))            {
                if (attributes.ContainsKey("FullName"))                {
                    entity.FullName = attributes["FullName"];                }                else                {
                    entity.FullName = null;                }            }
            if (ExecuteAttributeMerge("PasswordHash", attributesToIgnore))            {
                if (attributes.ContainsKey("PasswordHash"))                {
                    // Binary properties arrive as base64 text. For example, "AQID" decodes to the
                    // three bytes 1, 2 and 3. An empty attribute decodes to an empty array, not to
                    // null, so "present but empty" and "absent" store different values. Invalid
                    // base64 throws FormatException.
                    entity.PasswordHash = Convert.FromBase64String(attributes["PasswordHash"]);                }                else                {
                    entity.PasswordHash = null;                }            }
            if (ExecuteAttributeMerge("PasswordSalt", attributesToIgnore))            {
                if (attributes.ContainsKey("PasswordSalt"))                {
                    entity.PasswordSalt = Convert.FromBase64String(attributes["PasswordSalt"]);                }                else                {
                    entity.PasswordSalt = null;                }            }
            if (ExecuteAttributeMerge("IsDisabled", attributesToIgnore))            {
                if (attributes.ContainsKey("IsDisabled"))                {
                    // XmlConvert.ToBoolean accepts "true", "false", "1" and "0" after trimming
                    // whitespace, and throws FormatException for anything else such as "True" or
                    // "yes". A missing flag becomes false, the same value GetAttributes writes as
                    // the text "false".
                    entity.IsDisabled = XmlConvert.ToBoolean(attributes["IsDisabled"]);                }                else                {
                    entity.IsDisabled = false;                }            }
            if (ExecuteAttributeMerge("IsAdministrator", attributesToIgnore))            {
                if (attributes.ContainsKey("IsAdministrator"))                {
                    entity.IsAdministrator = XmlConvert.ToBoolean(attributes["IsAdministrator"]);                }                else                {
                    entity.IsAdministrator = false;                }            }
            if (ExecuteAttributeMerge("Photo", attributesToIgnore))            {
                if (attributes.ContainsKey("Photo"))                {
                    entity.Photo = Convert.FromBase64String(attributes["Photo"]);                }                else                {
                    entity.Photo = null;                }            }
            if (ExecuteAttributeMerge("CanLogin", attributesToIgnore))            {
                if (attributes.ContainsKey("CanLogin"))                {
                    entity.CanLogin = XmlConvert.ToBoolean(attributes["CanLogin"]);                }                else                {
                    entity.CanLogin = false;                }            }
            if (ExecuteAttributeMerge("EMail", attributesToIgnore))            {
                if (attributes.ContainsKey("EMail"))                {
                    entity.EMail = attributes["EMail"];                }                else                {
                    entity.EMail = null;                }            }
            if (ExecuteAttributeMerge("Initials", attributesToIgnore))            {
                if (attributes.ContainsKey("Initials"))                {
                    entity.Initials = attributes["Initials"];                }                else                {
                    entity.Initials = null;                }            }
            if (ExecuteAttributeMerge("Phone", attributesToIgnore))            {
                if (attributes.ContainsKey("Phone"))                {
                    entity.Phone = attributes["Phone"];                }                else                {
                    entity.Phone = null;                }            }
            if (ExecuteAttributeMerge("Mobile", attributesToIgnore))            {
                if (attributes.ContainsKey("Mobile"))                {
                    entity.Mobile = attributes["Mobile"];                }                else                {
                    entity.Mobile = null;                }            }
            if (ExecuteAttributeMerge("ActiveDirectorySecurityIdentifier", attributesToIgnore))            {
                if (attributes.ContainsKey("ActiveDirectorySecurityIdentifier"))                {
                    entity.ActiveDirectorySecurityIdentifier = attributes["ActiveDirectorySecurityIdentifier"];                }                else                {
                    entity.ActiveDirectorySecurityIdentifier = null;                }            }
            if (ExecuteAttributeMerge("IsNamedUserLicenseAssigned", attributesToIgnore))            {
                if (attributes.ContainsKey("IsNamedUserLicenseAssigned"))                {
                    entity.IsNamedUserLicenseAssigned = XmlConvert.ToBoolean(attributes["IsNamedUserLicenseAssigned"]);                }                else                {
                    entity.IsNamedUserLicenseAssigned = false;                }            }
            if (ExecuteAttributeMerge("ExportImportRights", attributesToIgnore))            {
                if (attributes.ContainsKey("ExportImportRights"))                {
                    // The enum is parsed through context.XmlEnumConvert rather than Enum.Parse, so
                    // the text form is whatever that converter defines. A missing attribute stores
                    // 0, the enum's default value.
                    entity.ExportImportRights = context.XmlEnumConvert.ToEnum<ExportImportRights>(attributes["ExportImportRights"]);                }                else                {
                    entity.ExportImportRights = 0;                }            }
            if (ExecuteAttributeMerge("TemporaryPasswordHash", attributesToIgnore))            {
                if (attributes.ContainsKey("TemporaryPasswordHash"))                {
                    entity.TemporaryPasswordHash = Convert.FromBase64String(attributes["TemporaryPasswordHash"]);                }                else                {
                    entity.TemporaryPasswordHash = null;                }            }
            if (ExecuteAttributeMerge("TemporaryPasswordSalt", attributesToIgnore))            {
                if (attributes.ContainsKey("TemporaryPasswordSalt"))                {
                    entity.TemporaryPasswordSalt = Convert.FromBase64String(attributes["TemporaryPasswordSalt"]);                }                else                {
                    entity.TemporaryPasswordSalt = null;                }            }
            if (ExecuteAttributeMerge("TemporaryPasswordExpirationDateTime", attributesToIgnore))            {
                if (attributes.ContainsKey("TemporaryPasswordExpirationDateTime"))                {
                    // Date attributes are parsed with XmlDateTimeSerializationMode.Utc, so text
                    // that carries an offset is converted to UTC before it is stored. The property
                    // is nullable and is cleared when the attribute is absent. The same mode is
                    // used for the other two date properties and in CheckEqualityOnAttributes and
                    // TryGetValue, which keeps stored and compared values on the same clock.
                    entity.TemporaryPasswordExpirationDateTime = XmlConvert.ToDateTime(attributes["TemporaryPasswordExpirationDateTime"], XmlDateTimeSerializationMode.Utc);                }                else                {
                    entity.TemporaryPasswordExpirationDateTime = null;                }            }
            if (ExecuteAttributeMerge("UseTwoFactorAuthentication", attributesToIgnore))            {
                if (attributes.ContainsKey("UseTwoFactorAuthentication"))                {
                    entity.UseTwoFactorAuthentication = XmlConvert.ToBoolean(attributes["UseTwoFactorAuthentication"]);                }                else                {
                    entity.UseTwoFactorAuthentication = false;                }            }
            if (ExecuteAttributeMerge("PasswordModificationDateTime", attributesToIgnore))            {
                if (attributes.ContainsKey("PasswordModificationDateTime"))                {
                    entity.PasswordModificationDateTime = XmlConvert.ToDateTime(attributes["PasswordModificationDateTime"], XmlDateTimeSerializationMode.Utc);                }                else                {
                    entity.PasswordModificationDateTime = null;                }            }
            if (ExecuteAttributeMerge("PasswordDoesNotExpire", attributesToIgnore))            {
                if (attributes.ContainsKey("PasswordDoesNotExpire"))                {
                    entity.PasswordDoesNotExpire = XmlConvert.ToBoolean(attributes["PasswordDoesNotExpire"]);                }                else                {
                    entity.PasswordDoesNotExpire = false;                }            }
            if (ExecuteAttributeMerge("UserCanNotChangePassword", attributesToIgnore))            {
                if (attributes.ContainsKey("UserCanNotChangePassword"))                {
                    entity.UserCanNotChangePassword = XmlConvert.ToBoolean(attributes["UserCanNotChangePassword"]);                }                else                {
                    entity.UserCanNotChangePassword = false;                }            }
            if (ExecuteAttributeMerge("PasswordHasToBeChangedAtNextLogin", attributesToIgnore))            {
                if (attributes.ContainsKey("PasswordHasToBeChangedAtNextLogin"))                {
                    entity.PasswordHasToBeChangedAtNextLogin = XmlConvert.ToBoolean(attributes["PasswordHasToBeChangedAtNextLogin"]);                }                else                {
                    entity.PasswordHasToBeChangedAtNextLogin = false;                }            }
            if (ExecuteAttributeMerge("IsTwoFactorAuthenticationConfigured", attributesToIgnore))            {
                if (attributes.ContainsKey("IsTwoFactorAuthenticationConfigured"))                {
                    entity.IsTwoFactorAuthenticationConfigured = XmlConvert.ToBoolean(attributes["IsTwoFactorAuthenticationConfigured"]);                }                else                {
                    entity.IsTwoFactorAuthenticationConfigured = false;                }            }
            if (ExecuteAttributeMerge("TwoFactorAuthenticationSecret", attributesToIgnore))            {
                if (attributes.ContainsKey("TwoFactorAuthenticationSecret"))                {
                    // The two-factor secrets follow the same base64 rule as the password hashes
                    // and salts: a present attribute is decoded into a new byte array, and an
                    // absent one sets the property to null.
                    entity.TwoFactorAuthenticationSecret = Convert.FromBase64String(attributes["TwoFactorAuthenticationSecret"]);                }                else                {
                    entity.TwoFactorAuthenticationSecret = null;                }            }
            if (ExecuteAttributeMerge("TemporaryTwoFactorAuthenticationSecret", attributesToIgnore))            {
                if (attributes.ContainsKey("TemporaryTwoFactorAuthenticationSecret"))                {
                    entity.TemporaryTwoFactorAuthenticationSecret = Convert.FromBase64String(attributes["TemporaryTwoFactorAuthenticationSecret"]);                }                else                {
                    entity.TemporaryTwoFactorAuthenticationSecret = null;                }            }
            if (ExecuteAttributeMerge("TemporaryTwoFactorAuthenticationSecretExpirationDateTime", attributesToIgnore))            {
                if (attributes.ContainsKey("TemporaryTwoFactorAuthenticationSecretExpirationDateTime"))                {
                    entity.TemporaryTwoFactorAuthenticationSecretExpirationDateTime = XmlConvert.ToDateTime(attributes["TemporaryTwoFactorAuthenticationSecretExpirationDateTime"], XmlDateTimeSerializationMode.Utc);                }                else                {
                    entity.TemporaryTwoFactorAuthenticationSecretExpirationDateTime = null;                }            }
            if (ExecuteAttributeMerge("CanOnlyAssignUsersFromOwnOrganization", attributesToIgnore))            {
                if (attributes.ContainsKey("CanOnlyAssignUsersFromOwnOrganization"))                {
                    entity.CanOnlyAssignUsersFromOwnOrganization = XmlConvert.ToBoolean(attributes["CanOnlyAssignUsersFromOwnOrganization"]);                }                else                {
                    entity.CanOnlyAssignUsersFromOwnOrganization = false;                }            }
        }

        /// <summary>
        /// Users handle no file-stream column of their own. Reading a stream reference, updating a
        /// stream, checking a stream in advance and comparing streams are all decided by the
        /// element part alone.
        /// </summary>
        public override void ReadFileStreamReference(DatabaseUser entity, XmlReader reader, ImportContext context)        {
            context.IElementImportInstance.ReadFileStreamReference(entity, reader, context);        }

        public override void UpdateFileStream(DatabaseUser entity, string fileStreamColumnName, XmlReader reader, ImportContext context)        {
            context.IElementImportInstance.UpdateFileStream(entity, fileStreamColumnName, reader, context);
        }

        /// <summary>
        /// Reference updates are handled entirely by the element part. This is consistent with
        /// GetReferences and GetReferenceNames, which add no user-specific reference names.
        /// </summary>
        public override void UpdateReferences(DatabaseUser entity, string oldId, Dictionary<string, string> references, bool removeReferences, ImportContext context)        {
            context.IElementImportInstance.UpdateReferences(entity, oldId, references, removeReferences, context);
        }

        /// <summary>
        /// Resolves one child element of a user. The inherited element part is tried first, and
        /// only an Unhandled result falls through to the user's own child collections. For any mode
        /// other than Create, an existing child is looked up first so that MergeOrCreateEntity can
        /// merge into it instead of creating a duplicate.
        /// </summary>
        public override ChildMergeState MergeChildElement(XmlReader xmlReader, EntityIdentifier entityIdentifier, string xmiId, string uuid, string ouid, string cuid, ImportContext context, ElementImportMode parentImportMode)        {
            // Only Unhandled, Merged and Delete are accepted from the element part. Merged and
            // Delete are returned unchanged, so the user's own child handling is skipped. Every
            // other value goes to the default branch, NotFound included, so the element part must
            // not report NotFound for an element it does not own.
            ChildMergeState childMerge = context.IElementImportInstance.MergeChildElement(xmlReader, entityIdentifier, xmiId, uuid, ouid, cuid, context, parentImportMode);            switch (childMerge)            {
                case ChildMergeState.Unhandled:                {
                    break;                }
                case ChildMergeState.Merged:                {
                    return childMerge;                }
                case ChildMergeState.Delete:                {
                    return childMerge;                }
                default:                {
                    // An unexpected merge state throws instead of being treated as Unhandled, so
                    // that a new state added to the enum cannot be silently skipped. Elements
                    // outside the entities namespace are not user children.
                    throw new Exception("Unknown child merge state");                }            }            if (xmlReader.NamespaceURI != context.Configuration.EntitiesNamespace)            {
                return ChildMergeState.NotFound;            }

            // GetEntityTypeName reads the concrete type of the child element. The type is needed
            // so that MergeOrCreateEntity can build a new child when no existing one is found. A
            // missing type name throws ImportException instead of producing a merge state.
            string childType = GetEntityTypeName(xmlReader);
            if (childType == null)            {
                throw new ImportException("Child entity must provide a type name.");            }
            // The identifier of an existing child stays null in Create mode because no lookup
            // runs. MergeOrCreateEntity then receives null as the existing child in every case. In
            // every other mode the lookup below may fill it through the out parameter.
            EntityImportIdentifier childEntityImportEntityIdentifier = null;            switch (xmlReader.LocalName)            {
                case "ElementNotifications":                {
                    if (context.Configuration.ImportMode != ImportMode.Create)                    {
                        // Collection-valued children are matched with MergeChildCollection, which
                        // receives the element's xmiId, uuid, ouid and cuid because a user can
                        // hold several children under this property. The same call shape is used
                        // for PersonalAccessTokens, AuthenticatedClients, PasswordHistory and
                        // GrantedEmployeeDataAuthorizations.
                        MergeChildCollection(xmlReader, entityIdentifier, "ElementNotifications", childType, xmiId, uuid, ouid, cuid, context, parentImportMode, out childEntityImportEntityIdentifier);
                    }                    return this.MergeOrCreateEntity(xmlReader, childType, entityIdentifier, "ElementNotifications", childEntityImportEntityIdentifier, context, parentImportMode);                }
                case "Newsfeed":                {
                    if (context.Configuration.ImportMode != ImportMode.Create)                    {
                        // Newsfeed is a single-valued child, one of the three names
                        // GetSingleChildCollectionNames adds. It is therefore looked up with
                        // MergeSingleChild instead of the collection variant, still with the
                        // element's identifiers.
                        MergeSingleChild(xmlReader, entityIdentifier, "Newsfeed", childType, xmiId, uuid, ouid, cuid, context, parentImportMode, out childEntityImportEntityIdentifier);
                    }                    return this.MergeOrCreateEntity(xmlReader, childType, entityIdentifier, "Newsfeed", childEntityImportEntityIdentifier, context, parentImportMode);                }
                // PersonalAccessTokens is also the one property name IsMergeOrCreateAllowed
                // refuses. ReadPersonalAccessTokensChild never registers an existing token either,
                // because its filter rejects every token.
                case "PersonalAccessTokens":                {
                    if (context.Configuration.ImportMode != ImportMode.Create)                    {
                        MergeChildCollection(xmlReader, entityIdentifier, "PersonalAccessTokens", childType, xmiId, uuid, ouid, cuid, context, parentImportMode, out childEntityImportEntityIdentifier);
                    }                    return this.MergeOrCreateEntity(xmlReader, childType, entityIdentifier, "PersonalAccessTokens", childEntityImportEntityIdentifier, context, parentImportMode);                }
                case "AuthenticatedClients":                {
                    if (context.Configuration.ImportMode != ImportMode.Create)                    {
                        MergeChildCollection(xmlReader, entityIdentifier, "AuthenticatedClients", childType, xmiId, uuid, ouid, cuid, context, parentImportMode, out childEntityImportEntityIdentifier);
                    }                    return this.MergeOrCreateEntity(xmlReader, childType, entityIdentifier, "AuthenticatedClients", childEntityImportEntityIdentifier, context, parentImportMode);                }
                case "PasswordHistory":                {
                    if (context.Configuration.ImportMode != ImportMode.Create)                    {
                        MergeChildCollection(xmlReader, entityIdentifier, "PasswordHistory", childType, xmiId, uuid, ouid, cuid, context, parentImportMode, out childEntityImportEntityIdentifier);
                    }                    return this.MergeOrCreateEntity(xmlReader, childType, entityIdentifier, "PasswordHistory", childEntityImportEntityIdentifier, context, parentImportMode);                }
                case "LoginAttemptHistory":                {
                    if (context.Configuration.ImportMode != ImportMode.Create)                    {
                        // LoginAttemptHistory is single-valued like Newsfeed, but it is looked up
                        // with FindSingleChild. That call receives only the parent identifier and
                        // the property name, so none of the identifiers read from the XML element
                        // can take part in choosing the existing child.
                        FindSingleChild(entityIdentifier, "LoginAttemptHistory", context, out childEntityImportEntityIdentifier);
                    }                    return this.MergeOrCreateEntity(xmlReader, childType, entityIdentifier, "LoginAttemptHistory", childEntityImportEntityIdentifier, context, parentImportMode);                }
                case "EmployeePresence":                {
                    if (context.Configuration.ImportMode != ImportMode.Create)                    {
                        // EmployeePresence is the third single-valued child. It follows the same
                        // MergeSingleChild path as Newsfeed, with the element's identifiers.
                        MergeSingleChild(xmlReader, entityIdentifier, "EmployeePresence", childType, xmiId, uuid, ouid, cuid, context, parentImportMode, out childEntityImportEntityIdentifier);
                    }                    return this.MergeOrCreateEntity(xmlReader, childType, entityIdentifier, "EmployeePresence", childEntityImportEntityIdentifier, context, parentImportMode);                }
                case "GrantedEmployeeDataAuthorizations":                {
                    if (context.Configuration.ImportMode != ImportMode.Create)                    {
                        MergeChildCollection(xmlReader, entityIdentifier, "GrantedEmployeeDataAuthorizations", childType, xmiId, uuid, ouid, cuid, context, parentImportMode, out childEntityImportEntityIdentifier);
                    }                    return this.MergeOrCreateEntity(xmlReader, childType, entityIdentifier, "GrantedEmployeeDataAuthorizations", childEntityImportEntityIdentifier, context, parentImportMode);                }

                // An element in the entities namespace whose local name is none of the eight user
                // children gives NotFound. This mirrors IsXmiChildElement returning false for the
                // same name, so the two switches must list the same names.
                default:                {
                    return ChildMergeState.NotFound;                }            }        }

        
        /// <summary>
        /// Parent assignment is left to the element part. The user itself sets no parent-specific
        /// property here.
        /// </summary>
        public override void SetParent(DatabaseUser entity, object parent, string parentChildPropertyName, ImportContext context)        {
            context.IElementImportInstance.SetParent(entity, parent, parentChildPropertyName, context);
        }

        
        /// <summary>
        /// Whether uuid, ouid and cuid values are supported, and where they are stored, is decided
        /// by the element part. The setters and getters below forward to it unchanged, so a user
        /// keeps no separate copy of these identifiers.
        /// </summary>
        public override bool SupportsUniqueIdentifiers(ImportContext context)        {
            return context.IElementImportInstance.SupportsUniqueIdentifiers(context);        }

        public override void SetUuid(DatabaseUser entity, string uuid, ImportContext context)        {
            context.IElementImportInstance.SetUuid(entity, uuid, context);        }
        
        public override string GetUuid(DatabaseUser entity, ImportContext context)        {
            return context.IElementImportInstance.GetUuid(entity, context);        }

        public override void SetOuid(DatabaseUser entity, string ouid, ImportContext context)        {
            context.IElementImportInstance.SetOuid(entity, ouid, context);        }
        
        public override string GetOuid(DatabaseUser entity, ImportContext context)        {
            return context.IElementImportInstance.GetOuid(entity, context);        }

        public override void SetCuid(DatabaseUser entity, string cuid, ImportContext context)        {
            context.IElementImportInstance.SetCuid(entity, cuid, context);        }

        public override string GetCuid(DatabaseUser entity, ImportContext context)        {
            return context.IElementImportInstance.GetCuid(entity, context);        }

        /// <summary>
        /// The stub flag is stored by the element part, so a user created as a stub is marked in
        /// the same way as any other element.
        /// </summary>
        public override void SetIsStub(DatabaseUser entity, bool value, ImportContext context)        {
            context.IElementImportInstance.SetIsStub(entity, value, context);        }

        
        /// <summary>
        /// A true answer from the element part ends the check. Otherwise only the eight user child
        /// property names count as child elements. The list must stay aligned with
        /// MergeChildElement's switch: a name accepted here but missing there would come back as
        /// NotFound.
        /// </summary>
        public override bool IsXmiChildElement(string localName, ImportContext context)        {
            if (context.IElementImportInstance.IsXmiChildElement(localName, context))            {                return true;            }
            bool isXmiChildNode = false;            switch (localName)            {                                case "ElementNotifications":                {                    isXmiChildNode = true;                    break;                }                case "Newsfeed":                {                    isXmiChildNode = true;                    break;                }                case "PersonalAccessTokens":                {                    isXmiChildNode = true;                    break;                }                case "AuthenticatedClients":                {                    isXmiChildNode = true;                    break;                }                case "PasswordHistory":                {                    isXmiChildNode = true;                    break;                }                case "LoginAttemptHistory":                {                    isXmiChildNode = true;                    break;                }                case "EmployeePresence":                {                    isXmiChildNode = true;                    break;                }                case "GrantedEmployeeDataAuthorizations":                {                    isXmiChildNode = true;                    break;                }                default:                {                    break;                }            }
            return isXmiChildNode;        }

        
        /// <summary>
        /// Reports whether the stored user changed after the merge replication point. The revision
        /// recorded at that point keeps the entity version it had then. For example, a revision at
        /// version 3 against a current version of 5 returns true, while equal versions return
        /// false. When no revision exists at that point, the answer is false.
        /// </summary>
        public override bool CheckForModificationsOnTarget(DatabaseUser entity, ImportContext context, ReplicationPointInformation mergeReplicationPoint)        {
            DatabaseUserRevision databaseUserRevision = entity.GetRevisionByRevisionPointId(context.NHibernateSession, mergeReplicationPoint.Id);            if (databaseUserRevision != null && databaseUserRevision.EntityVersion < entity.Version)            {
                return true;            }
            return false;        }
               /// <summary>
               /// Compares the normalised attributes with the stored entity and returns false at
               /// the first difference, so later properties are not examined. Ignored properties
               /// are skipped entirely. The element part's own comparison runs last and only when
               /// all user properties match. A missing key is compared against the same empty value
               /// that UpdateAttributes would write, so an equal result means an update would
               /// change nothing in these properties.
               /// </summary>
               public override bool CheckEqualityOnAttributes(DatabaseUser entity, Dictionary<string, string> attributes, ImportContext context)        {
            IList<string> attributesToIgnore = GetAttributesToIgnoreByUpdate(entity, context);
                        if (ExecuteAttributeMerge("Login", attributesToIgnore))            {
                if (attributes.ContainsKey("Login"))                {
                    if (entity.Login != attributes["Login"])                    {
                        return false;                    }                }                else                {
                    // A missing Login counts as equal only to String.Empty. A stored null Login
                    // therefore compares as different and returns false.
                    if (entity.Login != String.Empty)                    {
                        return false;                    }                }            }
            if (ExecuteAttributeMerge("FullName", attributesToIgnore))            {
                if (attributes.ContainsKey("FullName"))                {
                    if (entity.FullName != attributes["FullName"])                    {
                        return false;                    }                }                else                {
                    if (entity.FullName != null)                    {
                        return false;                    }                }            }
            if (ExecuteAttributeMerge("PasswordHash", attributesToIgnore))            {
                if (attributes.ContainsKey("PasswordHash"))                {
                    // Byte arrays are compared element by element with SequenceEqual, because ==
                    // on arrays compares references. A stored null is unequal to any present
                    // attribute, even one that decodes to an empty array. For example, stored
                    // bytes 1, 2, 3 match the text "AQID".
                    if (entity.PasswordHash == null ||                        !entity.PasswordHash.SequenceEqual(Convert.FromBase64String(attributes["PasswordHash"])))                    {
                        return false;                    }                }                else                {
                    if (entity.PasswordHash != null)                    {
                        return false;                    }                }            }
            if (ExecuteAttributeMerge("PasswordSalt", attributesToIgnore))            {
                if (attributes.ContainsKey("PasswordSalt"))                {
                    if (entity.PasswordSalt == null ||                        !entity.PasswordSalt.SequenceEqual(Convert.FromBase64String(attributes["PasswordSalt"])))                    {
                        return false;                    }                }                else                {
                    if (entity.PasswordSalt != null)                    {
                        return false;                    }                }            }
            if (ExecuteAttributeMerge("IsDisabled", attributesToIgnore))            {
                if (attributes.ContainsKey("IsDisabled"))                {
                    // The text is parsed before comparing, so "1" and "true" both match a stored
                    // true. A malformed flag throws FormatException instead of being treated as a
                    // difference.
                    if (entity.IsDisabled != XmlConvert.ToBoolean(attributes["IsDisabled"]))                    {
                        return false;                    }                }                else                {
                    if (entity.IsDisabled != false)                    {
                        return false;                    }                }            }
            if (ExecuteAttributeMerge("IsAdministrator", attributesToIgnore))            {
                if (attributes.ContainsKey("IsAdministrator"))                {
                    if (entity.IsAdministrator != XmlConvert.ToBoolean(attributes["IsAdministrator"]))                    {
                        return false;                    }                }                else                {
                    if (entity.IsAdministrator != false)                    {
                        return false;                    }                }            }
            if (ExecuteAttributeMerge("Photo", attributesToIgnore))            {
                if (attributes.ContainsKey("Photo"))                {
                    if (entity.Photo == null ||                        !entity.Photo.SequenceEqual(Convert.FromBase64String(attributes["Photo"])))                    {
                        return false;                    }                }                else                {
                    if (entity.Photo != null)                    {
                        return false;                    }                }            }
            if (ExecuteAttributeMerge("CanLogin", attributesToIgnore))            {
                if (attributes.ContainsKey("CanLogin"))                {
                    if (entity.CanLogin != XmlConvert.ToBoolean(attributes["CanLogin"]))                    {
                        return false;                    }                }                else                {
                    if (entity.CanLogin != false)                    {
                        return false;                    }                }            }
            if (ExecuteAttributeMerge("EMail", attributesToIgnore))            {
                if (attributes.ContainsKey("EMail"))                {
                    if (entity.EMail != attributes["EMail"])                    {
                        return false;                    }                }                else                {
                    if (entity.EMail != null)                    {
                        return false;                    }                }            }
            if (ExecuteAttributeMerge("Initials", attributesToIgnore))            {
                if (attributes.ContainsKey("Initials"))                {
                    if (entity.Initials != attributes["Initials"])                    {
                        return false;                    }                }                else                {
                    if (entity.Initials != null)                    {
                        return false;                    }                }            }
            if (ExecuteAttributeMerge("Phone", attributesToIgnore))            {
                if (attributes.ContainsKey("Phone"))                {
                    if (entity.Phone != attributes["Phone"])                    {
                        return false;                    }                }                else                {
                    if (entity.Phone != null)                    {
                        return false;                    }                }            }
            if (ExecuteAttributeMerge("Mobile", attributesToIgnore))            {
                if (attributes.ContainsKey("Mobile"))                {
                    if (entity.Mobile != attributes["Mobile"])                    {
                        return false;                    }                }                else                {
                    if (entity.Mobile != null)                    {
                        return false;                    }                }            }
            if (ExecuteAttributeMerge("ActiveDirectorySecurityIdentifier", attributesToIgnore))            {
                if (attributes.ContainsKey("ActiveDirectorySecurityIdentifier"))                {
                    if (entity.ActiveDirectorySecurityIdentifier != attributes["ActiveDirectorySecurityIdentifier"])                    {
                        return false;                    }                }                else                {
                    if (entity.ActiveDirectorySecurityIdentifier != null)                    {
                        return false;                    }                }            }
            if (ExecuteAttributeMerge("IsNamedUserLicenseAssigned", attributesToIgnore))            {
                if (attributes.ContainsKey("IsNamedUserLicenseAssigned"))                {
                    if (entity.IsNamedUserLicenseAssigned != XmlConvert.ToBoolean(attributes["IsNamedUserLicenseAssigned"]))                    {
                        return false;                    }                }                else                {
                    if (entity.IsNamedUserLicenseAssigned != false)                    {
                        return false;                    }                }            }
            if (ExecuteAttributeMerge("ExportImportRights", attributesToIgnore))            {
                if (attributes.ContainsKey("ExportImportRights"))                {
                    // The enum comparison uses the same XmlEnumConvert parsing as
                    // UpdateAttributes. When the key is missing, the stored value must be 0 to
                    // count as equal.
                    if (entity.ExportImportRights != context.XmlEnumConvert.ToEnum<ExportImportRights>(attributes["ExportImportRights"]))                    {
                        return false;                    }                }                else                {
                    if (entity.ExportImportRights != 0)                    {
                        return false;                    }                }            }
            if (ExecuteAttributeMerge("TemporaryPasswordHash", attributesToIgnore))            {
                if (attributes.ContainsKey("TemporaryPasswordHash"))                {
                    if (entity.TemporaryPasswordHash == null ||                        !entity.TemporaryPasswordHash.SequenceEqual(Convert.FromBase64String(attributes["TemporaryPasswordHash"])))                    {
                        return false;                    }                }                else                {
                    if (entity.TemporaryPasswordHash != null)                    {
                        return false;                    }                }            }
            if (ExecuteAttributeMerge("TemporaryPasswordSalt", attributesToIgnore))            {
                if (attributes.ContainsKey("TemporaryPasswordSalt"))                {
                    if (entity.TemporaryPasswordSalt == null ||                        !entity.TemporaryPasswordSalt.SequenceEqual(Convert.FromBase64String(attributes["TemporaryPasswordSalt"])))                    {
                        return false;                    }                }                else                {
                    if (entity.TemporaryPasswordSalt != null)                    {
                        return false;                    }                }            }
            if (ExecuteAttributeMerge("TemporaryPasswordExpirationDateTime", attributesToIgnore))            {
                if (attributes.ContainsKey("TemporaryPasswordExpirationDateTime"))                {
                    // A stored null date is unequal to any present attribute. DateTime inequality
                    // compares ticks only and ignores Kind, so a stored value with another Kind
                    // but the same ticks as the parsed UTC value counts as equal.
                    if (!entity.TemporaryPasswordExpirationDateTime.HasValue ||                        entity.TemporaryPasswordExpirationDateTime.Value != XmlConvert.ToDateTime(attributes["TemporaryPasswordExpirationDateTime"], XmlDateTimeSerializationMode.Utc))                    {
                        return false;                    }                }                else                {
                    if (entity.TemporaryPasswordExpirationDateTime != null)                    {
                        return false;                    }                }            }
            if (ExecuteAttributeMerge("UseTwoFactorAuthentication", attributesToIgnore))            {
                if (attributes.ContainsKey("UseTwoFactorAuthentication"))                {
                    if (entity.UseTwoFactorAuthentication != XmlConvert.ToBoolean(attributes["UseTwoFactorAuthentication"]))                    {
                        return false;                    }                }                else                {
                    if (entity.UseTwoFactorAuthentication != false)                    {
                        return false;                    }                }            }
            if (ExecuteAttributeMerge("PasswordModificationDateTime", attributesToIgnore))            {
                if (attributes.ContainsKey("PasswordModificationDateTime"))                {
                    if (!entity.PasswordModificationDateTime.HasValue ||                        entity.PasswordModificationDateTime.Value != XmlConvert.ToDateTime(attributes["PasswordModificationDateTime"], XmlDateTimeSerializationMode.Utc))                    {
                        return false;                    }                }                else                {
                    if (entity.PasswordModificationDateTime != null)                    {
                        return false;                    }                }            }
            if (ExecuteAttributeMerge("PasswordDoesNotExpire", attributesToIgnore))            {
                if (attributes.ContainsKey("PasswordDoesNotExpire"))                {
                    if (entity.PasswordDoesNotExpire != XmlConvert.ToBoolean(attributes["PasswordDoesNotExpire"]))                    {
                        return false;                    }                }                else                {
                    if (entity.PasswordDoesNotExpire != false)                    {
                        return false;                    }                }            }
            if (ExecuteAttributeMerge("UserCanNotChangePassword", attributesToIgnore))            {
                if (attributes.ContainsKey("UserCanNotChangePassword"))                {
                    if (entity.UserCanNotChangePassword != XmlConvert.ToBoolean(attributes["UserCanNotChangePassword"]))                    {
                        return false;                    }                }                else                {
                    if (entity.UserCanNotChangePassword != false)                    {
                        return false;                    }                }            }
            if (ExecuteAttributeMerge("PasswordHasToBeChangedAtNextLogin", attributesToIgnore))            {
                if (attributes.ContainsKey("PasswordHasToBeChangedAtNextLogin"))                {
                    if (entity.PasswordHasToBeChangedAtNextLogin != XmlConvert.ToBoolean(attributes["PasswordHasToBeChangedAtNextLogin"]))                    {
                        return false;                    }                }                else                {
                    if (entity.PasswordHasToBeChangedAtNextLogin != false)                    {
                        return false;                    }                }            }
            if (ExecuteAttributeMerge("IsTwoFactorAuthenticationConfigured", attributesToIgnore))            {
                if (attributes.ContainsKey("IsTwoFactorAuthenticationConfigured"))                {
                    if (entity.IsTwoFactorAuthenticationConfigured != XmlConvert.ToBoolean(attributes["IsTwoFactorAuthenticationConfigured"]))                    {
                        return false;                    }                }                else                {
                    if (entity.IsTwoFactorAuthenticationConfigured != false)                    {
                        return false;                    }                }            }
            if (ExecuteAttributeMerge("TwoFactorAuthenticationSecret", attributesToIgnore))            {
                if (attributes.ContainsKey("TwoFactorAuthenticationSecret"))                {
                    if (entity.TwoFactorAuthenticationSecret == null ||                        !entity.TwoFactorAuthenticationSecret.SequenceEqual(Convert.FromBase64String(attributes["TwoFactorAuthenticationSecret"])))                    {
                        return false;                    }                }                else                {
                    if (entity.TwoFactorAuthenticationSecret != null)                    {
                        return false;                    }                }            }
            if (ExecuteAttributeMerge("TemporaryTwoFactorAuthenticationSecret", attributesToIgnore))            {
                if (attributes.ContainsKey("TemporaryTwoFactorAuthenticationSecret"))                {
                    if (entity.TemporaryTwoFactorAuthenticationSecret == null ||                        !entity.TemporaryTwoFactorAuthenticationSecret.SequenceEqual(Convert.FromBase64String(attributes["TemporaryTwoFactorAuthenticationSecret"])))                    {
                        return false;                    }                }                else                {
                    if (entity.TemporaryTwoFactorAuthenticationSecret != null)                    {
                        return false;                    }                }            }
            if (ExecuteAttributeMerge("TemporaryTwoFactorAuthenticationSecretExpirationDateTime", attributesToIgnore))            {
                if (attributes.ContainsKey("TemporaryTwoFactorAuthenticationSecretExpirationDateTime"))                {
                    if (!entity.TemporaryTwoFactorAuthenticationSecretExpirationDateTime.HasValue ||                        entity.TemporaryTwoFactorAuthenticationSecretExpirationDateTime.Value != XmlConvert.ToDateTime(attributes["TemporaryTwoFactorAuthenticationSecretExpirationDateTime"], XmlDateTimeSerializationMode.Utc))                    {
                        return false;                    }                }                else                {
                    if (entity.TemporaryTwoFactorAuthenticationSecretExpirationDateTime != null)                    {
                        return false;                    }                }            }
            if (ExecuteAttributeMerge("CanOnlyAssignUsersFromOwnOrganization", attributesToIgnore))            {
                if (attributes.ContainsKey("CanOnlyAssignUsersFromOwnOrganization"))                {
                    if (entity.CanOnlyAssignUsersFromOwnOrganization != XmlConvert.ToBoolean(attributes["CanOnlyAssignUsersFromOwnOrganization"]))                    {
                        return false;                    }                }                else                {
                    if (entity.CanOnlyAssignUsersFromOwnOrganization != false)                    {
                        return false;                    }                }            }
                    // The element part's attributes are compared only after every user property
                    // has matched. Its answer decides the final result.
                    if (!context.IElementImportInstance.CheckEqualityOnAttributes(entity, attributes, context))            {
                return false;            }
            return true;                    }

        /// <summary>
        /// A user has no references of its own, so any non-Equal state from the element part is
        /// returned unchanged, and Equal is returned otherwise.
        /// </summary>
        public override ComparisionState CheckEqualityOnReferences(DatabaseUser entity, Dictionary<string, string> references, ImportContext context)        {
            ComparisionState elementNodeState = context.IElementImportInstance.CheckEqualityOnReferences(entity, references, context);            if (elementNodeState != ComparisionState.Equal)            {
                return elementNodeState;            }
                        return ComparisionState.Equal;        }

        /// <summary>
        /// The early file-stream check likewise depends only on the element part. Whatever state it
        /// gives other than Equal is passed straight back.
        /// </summary>
        public override ComparisionState PerformPreliminaryFileStreamCheck(DatabaseUser entity, XmlReader reader, ImportContext context)        {
            ComparisionState elementNodeState = context.IElementImportInstance.PerformPreliminaryFileStreamCheck(entity, reader, context);            if (elementNodeState != ComparisionState.Equal)            {
                return elementNodeState;            }
                        return ComparisionState.Equal;        }
                        /// <summary>
                        /// Stream equality is the element part's answer alone, because no
                        /// user-specific stream column exists.
                        /// </summary>
                        public override bool CheckEqualityOnFileStreams(DatabaseUser entity, string fileStreamColumnName, XmlReader reader, ImportContext context)        {
            if (!context.IElementImportInstance.CheckEqualityOnFileStreams(entity, fileStreamColumnName, reader, context))            {
                return false;            }                        return true;        }

        /// <summary>
        /// Builds the normalised attribute dictionary that CheckEqualityOnAttributes and
        /// UpdateAttributes consume. The element part's attributes are copied first. Each user
        /// attribute is then added either from the XML or, for Login, the flags and
        /// ExportImportRights, from a default. Nullable properties that are missing stay absent,
        /// which UpdateAttributes turns into null.
        /// </summary>
        public override Dictionary<string, string> GetAttributes(Dictionary<string, string> xmlAttributes, ImportContext context)        {
                        Dictionary<string, string> attributes = new Dictionary<string, string>();
            foreach (KeyValuePair<string, string> pair in context.IElementImportInstance.GetAttributes(xmlAttributes, context))            {
                // Dictionary.Add throws ArgumentException on a duplicate key. The element part
                // must therefore never return any of the user attribute names, or the additions
                // below would fail.
                attributes.Add(pair.Key, pair.Value);
            }
                                    // A missing Login becomes an empty string rather than being
                                    // left out. This keeps the key present for every user, in line
                                    // with its empty default elsewhere.
                                    if (xmlAttributes.ContainsKey("Login"))            {
                attributes.Add("Login", xmlAttributes["Login"]);            }            else            {
                attributes.Add("Login", String.Empty);            }
            if (xmlAttributes.ContainsKey("FullName"))            {
                // Optional attributes such as FullName and the password hash are copied only when
                // present. For example, XML without FullName yields no FullName key, and
                // UpdateAttributes then sets FullName to null.
                attributes.Add("FullName", xmlAttributes["FullName"]);            }            if (xmlAttributes.ContainsKey("PasswordHash"))            {
                attributes.Add("PasswordHash", xmlAttributes["PasswordHash"]);            }            if (xmlAttributes.ContainsKey("PasswordSalt"))            {
                attributes.Add("PasswordSalt", xmlAttributes["PasswordSalt"]);            }            if (xmlAttributes.ContainsKey("IsDisabled"))            {
                attributes.Add("IsDisabled", xmlAttributes["IsDisabled"]);            }            else            {
                // XmlConvert.ToString(false) produces "false". A missing flag and an explicit
                // "false" therefore end up as identical entries and compare and update the same
                // way.
                attributes.Add("IsDisabled", XmlConvert.ToString(false));            }
            if (xmlAttributes.ContainsKey("IsAdministrator"))            {
                attributes.Add("IsAdministrator", xmlAttributes["IsAdministrator"]);            }            else            {
                attributes.Add("IsAdministrator", XmlConvert.ToString(false));            }
            if (xmlAttributes.ContainsKey("Photo"))            {
                attributes.Add("Photo", xmlAttributes["Photo"]);            }            if (xmlAttributes.ContainsKey("CanLogin"))            {
                attributes.Add("CanLogin", xmlAttributes["CanLogin"]);            }            else            {
                attributes.Add("CanLogin", XmlConvert.ToString(false));            }
            if (xmlAttributes.ContainsKey("EMail"))            {
                attributes.Add("EMail", xmlAttributes["EMail"]);            }            if (xmlAttributes.ContainsKey("Initials"))            {
                attributes.Add("Initials", xmlAttributes["Initials"]);            }            if (xmlAttributes.ContainsKey("Phone"))            {
                attributes.Add("Phone", xmlAttributes["Phone"]);            }            if (xmlAttributes.ContainsKey("Mobile"))            {
                attributes.Add("Mobile", xmlAttributes["Mobile"]);            }            if (xmlAttributes.ContainsKey("ActiveDirectorySecurityIdentifier"))            {
                attributes.Add("ActiveDirectorySecurityIdentifier", xmlAttributes["ActiveDirectorySecurityIdentifier"]);            }            if (xmlAttributes.ContainsKey("IsNamedUserLicenseAssigned"))            {
                attributes.Add("IsNamedUserLicenseAssigned", xmlAttributes["IsNamedUserLicenseAssigned"]);            }            else            {
                attributes.Add("IsNamedUserLicenseAssigned", XmlConvert.ToString(false));            }
            if (xmlAttributes.ContainsKey("ExportImportRights"))            {
                attributes.Add("ExportImportRights", xmlAttributes["ExportImportRights"]);            }            else            {
                // A missing ExportImportRights is filled with the text XmlEnumConvert produces for
                // the enum's default value, which parses back to the 0 that UpdateAttributes uses
                // for an absent key.
                attributes.Add("ExportImportRights", context.XmlEnumConvert.ToString(default(ExportImportRights)));            }
            if (xmlAttributes.ContainsKey("TemporaryPasswordHash"))            {
                attributes.Add("TemporaryPasswordHash", xmlAttributes["TemporaryPasswordHash"]);            }            if (xmlAttributes.ContainsKey("TemporaryPasswordSalt"))            {
                attributes.Add("TemporaryPasswordSalt", xmlAttributes["TemporaryPasswordSalt"]);            }            if (xmlAttributes.ContainsKey("TemporaryPasswordExpirationDateTime"))            {
                attributes.Add("TemporaryPasswordExpirationDateTime", xmlAttributes["TemporaryPasswordExpirationDateTime"]);            }            if (xmlAttributes.ContainsKey("UseTwoFactorAuthentication"))            {
                attributes.Add("UseTwoFactorAuthentication", xmlAttributes["UseTwoFactorAuthentication"]);            }            else            {
                attributes.Add("UseTwoFactorAuthentication", XmlConvert.ToString(false));            }
            if (xmlAttributes.ContainsKey("PasswordModificationDateTime"))            {
                attributes.Add("PasswordModificationDateTime", xmlAttributes["PasswordModificationDateTime"]);            }            if (xmlAttributes.ContainsKey("PasswordDoesNotExpire"))            {
                attributes.Add("PasswordDoesNotExpire", xmlAttributes["PasswordDoesNotExpire"]);            }            else            {
                attributes.Add("PasswordDoesNotExpire", XmlConvert.ToString(false));            }
            if (xmlAttributes.ContainsKey("UserCanNotChangePassword"))            {
                attributes.Add("UserCanNotChangePassword", xmlAttributes["UserCanNotChangePassword"]);            }            else            {
                attributes.Add("UserCanNotChangePassword", XmlConvert.ToString(false));            }
            if (xmlAttributes.ContainsKey("PasswordHasToBeChangedAtNextLogin"))            {
                attributes.Add("PasswordHasToBeChangedAtNextLogin", xmlAttributes["PasswordHasToBeChangedAtNextLogin"]);            }            else            {
                attributes.Add("PasswordHasToBeChangedAtNextLogin", XmlConvert.ToString(false));            }
            if (xmlAttributes.ContainsKey("IsTwoFactorAuthenticationConfigured"))            {
                attributes.Add("IsTwoFactorAuthenticationConfigured", xmlAttributes["IsTwoFactorAuthenticationConfigured"]);            }            else            {
                attributes.Add("IsTwoFactorAuthenticationConfigured", XmlConvert.ToString(false));            }
            if (xmlAttributes.ContainsKey("TwoFactorAuthenticationSecret"))            {
                attributes.Add("TwoFactorAuthenticationSecret", xmlAttributes["TwoFactorAuthenticationSecret"]);            }            if (xmlAttributes.ContainsKey("TemporaryTwoFactorAuthenticationSecret"))            {
                attributes.Add("TemporaryTwoFactorAuthenticationSecret", xmlAttributes["TemporaryTwoFactorAuthenticationSecret"]);            }            if (xmlAttributes.ContainsKey("TemporaryTwoFactorAuthenticationSecretExpirationDateTime"))            {
                attributes.Add("TemporaryTwoFactorAuthenticationSecretExpirationDateTime", xmlAttributes["TemporaryTwoFactorAuthenticationSecretExpirationDateTime"]);            }            if (xmlAttributes.ContainsKey("CanOnlyAssignUsersFromOwnOrganization"))            {
                attributes.Add("CanOnlyAssignUsersFromOwnOrganization", xmlAttributes["CanOnlyAssignUsersFromOwnOrganization"]);            }            else            {
                attributes.Add("CanOnlyAssignUsersFromOwnOrganization", XmlConvert.ToString(false));            }
            return attributes;        }

        /// <summary>
        /// Only the element part's references are copied into a fresh dictionary, because users add
        /// no reference names of their own.
        /// </summary>
        public override Dictionary<string, string> GetReferences(Dictionary<string, string> xmlReferences, ImportContext context)        {
            Dictionary<string, string> references = new Dictionary<string, string>();
            foreach (KeyValuePair<string, string> pair in context.IElementImportInstance.GetReferences(xmlReferences, context))            {
                references.Add(pair.Key, pair.Value);
            }
                        return references;        }

        /// <summary>
        /// Registers in context.ImportInformation the children the stored user currently has. The
        /// element part's children come first, then the eight user properties in a fixed order.
        /// Each helper reloads the parent through EntityManager.Load by id, and ImportInformation
        /// receives an identifier for each child under its property name.
        /// </summary>
        public override void ReadChildEntities(EntityIdentifier entityIdentifier, ImportContext context)        {
            context.IElementImportInstance.ReadChildEntities(entityIdentifier, context);
                        ReadElementNotificationsChild(entityIdentifier, context);
            ReadNewsfeedChild(entityIdentifier, context);
            ReadPersonalAccessTokensChild(entityIdentifier, context);
            ReadAuthenticatedClientsChild(entityIdentifier, context);
            ReadPasswordHistoryChild(entityIdentifier, context);
            ReadLoginAttemptHistoryChild(entityIdentifier, context);
            ReadEmployeePresenceChild(entityIdentifier, context);
            ReadGrantedEmployeeDataAuthorizationsChild(entityIdentifier, context);
        }

        
        /// <summary>
        /// Removal runs in the opposite order to ReadChildEntities. The eight user child properties
        /// are cleared through RemoveChildrenFromCollection first, and only then are the element
        /// part's children removed. Each call receives the same replication point.
        /// </summary>
        public override void RemoveChildren(EntityIdentifier entityIdentifier, ImportContext context, ReplicationPointInformation replicationPoint)        {
            RemoveChildrenFromCollection("ElementNotifications", entityIdentifier, context, replicationPoint);            RemoveChildrenFromCollection("Newsfeed", entityIdentifier, context, replicationPoint);            RemoveChildrenFromCollection("PersonalAccessTokens", entityIdentifier, context, replicationPoint);            RemoveChildrenFromCollection("AuthenticatedClients", entityIdentifier, context, replicationPoint);            RemoveChildrenFromCollection("PasswordHistory", entityIdentifier, context, replicationPoint);            RemoveChildrenFromCollection("LoginAttemptHistory", entityIdentifier, context, replicationPoint);            RemoveChildrenFromCollection("EmployeePresence", entityIdentifier, context, replicationPoint);            RemoveChildrenFromCollection("GrantedEmployeeDataAuthorizations", entityIdentifier, context, replicationPoint);                        context.IElementImportInstance.RemoveChildren(entityIdentifier, context, replicationPoint);        }
                                /// <summary>
                                /// Converts one attribute's text into its typed value using the
                                /// same conversions as UpdateAttributes. For example,
                                /// ("IsDisabled", "1") yields a boxed true, and ("Photo", "AQID")
                                /// yields a three-byte array. Names the user does not define go to
                                /// the element part, whose out value and result become final. When
                                /// neither side knows the name, the result is false. Malformed text
                                /// throws instead of returning false.
                                /// </summary>
                                public override bool TryGetValue(string attributeName, string attributeValue, ImportContext context, out object value)        {
            // value starts as null so the out parameter is assigned before any branch returns.
            value = null;            if (attributeName == "Login")            {
                value = attributeValue;                return true;            }            if (attributeName == "FullName")            {
                value = attributeValue;                return true;            }            if (attributeName == "PasswordHash")            {
                value = Convert.FromBase64String(attributeValue);                return true;            }            if (attributeName == "PasswordSalt")            {
                value = Convert.FromBase64String(attributeValue);                return true;            }            if (attributeName == "IsDisabled")            {
                value = XmlConvert.ToBoolean(attributeValue);                return true;            }            if (attributeName == "IsAdministrator")            {
                value = XmlConvert.ToBoolean(attributeValue);                return true;            }            if (attributeName == "Photo")            {
                value = Convert.FromBase64String(attributeValue);                return true;            }            if (attributeName == "CanLogin")            {
                value = XmlConvert.ToBoolean(attributeValue);                return true;            }            if (attributeName == "EMail")            {
                value = attributeValue;                return true;            }            if (attributeName == "Initials")            {
                value = attributeValue;                return true;            }            if (attributeName == "Phone")            {
                value = attributeValue;                return true;            }            if (attributeName == "Mobile")            {
                value = attributeValue;                return true;            }            if (attributeName == "ActiveDirectorySecurityIdentifier")            {
                value = attributeValue;                return true;            }            if (attributeName == "IsNamedUserLicenseAssigned")            {
                value = XmlConvert.ToBoolean(attributeValue);                return true;            }            if (attributeName == "ExportImportRights")            {
                value = context.XmlEnumConvert.ToEnum<ExportImportRights>(attributeValue);                return true;            }            if (attributeName == "TemporaryPasswordHash")            {
                value = Convert.FromBase64String(attributeValue);                return true;            }            if (attributeName == "TemporaryPasswordSalt")            {
                value = Convert.FromBase64String(attributeValue);                return true;            }            if (attributeName == "TemporaryPasswordExpirationDateTime")            {
                value = XmlConvert.ToDateTime(attributeValue, XmlDateTimeSerializationMode.Utc);                return true;            }            if (attributeName == "UseTwoFactorAuthentication")            {
                value = XmlConvert.ToBoolean(attributeValue);                return true;            }            if (attributeName == "PasswordModificationDateTime")            {
                value = XmlConvert.ToDateTime(attributeValue, XmlDateTimeSerializationMode.Utc);                return true;            }            if (attributeName == "PasswordDoesNotExpire")            {
                value = XmlConvert.ToBoolean(attributeValue);                return true;            }            if (attributeName == "UserCanNotChangePassword")            {
                value = XmlConvert.ToBoolean(attributeValue);                return true;            }            if (attributeName == "PasswordHasToBeChangedAtNextLogin")            {
                value = XmlConvert.ToBoolean(attributeValue);                return true;            }            if (attributeName == "IsTwoFactorAuthenticationConfigured")            {
                value = XmlConvert.ToBoolean(attributeValue);                return true;            }            if (attributeName == "TwoFactorAuthenticationSecret")            {
                value = Convert.FromBase64String(attributeValue);                return true;            }            if (attributeName == "TemporaryTwoFactorAuthenticationSecret")            {
                value = Convert.FromBase64String(attributeValue);                return true;            }            if (attributeName == "TemporaryTwoFactorAuthenticationSecretExpirationDateTime")            {
                value = XmlConvert.ToDateTime(attributeValue, XmlDateTimeSerializationMode.Utc);                return true;            }            if (attributeName == "CanOnlyAssignUsersFromOwnOrganization")            {
                // The element part is consulted only after all twenty-eight user names have been
                // checked. A user name can therefore never be converted by the element part's
                // rules.
                value = XmlConvert.ToBoolean(attributeValue);                return true;            }            if (context.IElementImportInstance.TryGetValue(attributeName, attributeValue, context, out value))            {
                return true;            }            return false;        }

                        
        /// <summary>
        /// Returns the revision point id of the user's newest revision. When the user has no
        /// revision, the base class decides the id.
        /// </summary>
        public override long GetLastRevisionId(DatabaseUser entity, ImportContext context)        {
            DatabaseUserRevision databaseUserRevision = entity.GetLastRevision(context.NHibernateSession);            if (databaseUserRevision != null)            {
                return databaseUserRevision.DatabaseUserRevisionPointId;            }
            return base.GetLastRevisionId(entity, context);                    }

        public override void Initialize(ImportContextBase context)        {
            // Deleted users are collected only when updating an existing target, which means any
            // mode other than Create, and only under Standard conflict resolution. With any other
            // combination, nothing is added to ImportInformation.
            if (context.Configuration.ImportMode != ImportMode.Create && context.Configuration.ConflictResolutionMode == ConflictResolutionMode.Standard)            {
                foreach (DatabaseUserRevision revision in DatabaseUserRevisionExtension.GetDeletedEntities(null, context.NHibernateSession, context.TargetProjectUuid))                {
                    // Each deleted user revision in the target project is recorded with its user
                    // id and revision point id. The uuid, ouid and cuid are passed as empty
                    // strings because only the revision is available at this point.
                    EntityRevisionImportIdentifier identifier = new EntityRevisionImportIdentifier(typeof(DatabaseUser), revision.DatabaseUserId, string.Empty, string.Empty, string.Empty, revision.DatabaseUserRevisionPointId);                    context.ImportInformation.AddDeletedEntity(identifier);                }
            }        }

        /// <summary>
        /// Users contribute no reference names, so the sequence is exactly the element part's.
        /// </summary>
        public override IEnumerable<string> GetReferenceNames(ImportContext context)        {
            foreach (string name in context.IElementImportInstance.GetReferenceNames(context))            {
                yield return name;            }
        }
        
        /// <summary>
        /// The twenty-eight user names are yielded first, in the same order as UpdateAttributes,
        /// and then the element part's names. Because this is an iterator, the element part is
        /// asked only when a caller enumerates past the user names.
        /// </summary>
        public override IEnumerable<string> GetAttributeNames(ImportContext context)        {
            yield return "Login";            yield return "FullName";            yield return "PasswordHash";            yield return "PasswordSalt";            yield return "IsDisabled";            yield return "IsAdministrator";            yield return "Photo";            yield return "CanLogin";            yield return "EMail";            yield return "Initials";            yield return "Phone";            yield return "Mobile";            yield return "ActiveDirectorySecurityIdentifier";            yield return "IsNamedUserLicenseAssigned";            yield return "ExportImportRights";            yield return "TemporaryPasswordHash";            yield return "TemporaryPasswordSalt";            yield return "TemporaryPasswordExpirationDateTime";            yield return "UseTwoFactorAuthentication";            yield return "PasswordModificationDateTime";            yield return "PasswordDoesNotExpire";            yield return "UserCanNotChangePassword";            yield return "PasswordHasToBeChangedAtNextLogin";            yield return "IsTwoFactorAuthenticationConfigured";            yield return "TwoFactorAuthenticationSecret";            yield return "TemporaryTwoFactorAuthenticationSecret";            yield return "TemporaryTwoFactorAuthenticationSecretExpirationDateTime";            yield return "CanOnlyAssignUsersFromOwnOrganization";
            foreach (string name in context.IElementImportInstance.GetAttributeNames(context))            {
                yield return name;            }
        }
        
        
        /// <summary>
        /// The element part's single-valued children come first, followed by the user's three
        /// single-valued children. These are the same properties that the Read helpers handle with
        /// a null check instead of a loop, and that MergeChildElement looks up with
        /// MergeSingleChild or FindSingleChild.
        /// </summary>
        public override IEnumerable<string> GetSingleChildCollectionNames(ImportContext context)        {
            foreach (string name in context.IElementImportInstance.GetSingleChildCollectionNames(context))            {
                yield return name;            }

            yield return "Newsfeed";            yield return "LoginAttemptHistory";            yield return "EmployeePresence";        }
        
        /// <summary>
        /// Required references belong to the element part, so resetting them is left to it as well.
        /// </summary>
        public override void ResetRequiredReferences(DatabaseUser entity, ImportContext context)        {
            context.IElementImportInstance.ResetRequiredReferences(entity, context);        }

        
        /// <summary>
        /// Only ExportImportRights is guaranteed here. An existing value is left untouched, and a
        /// missing key receives the text for ExportImportRights.All. No other attribute is added by
        /// this method.
        /// </summary>
        public override void EnsureAttributeExists(Dictionary<string, string> attributes, ImportContext context)        {
                        if (!attributes.ContainsKey("ExportImportRights"))            {
                attributes.Add("ExportImportRights", context.XmlEnumConvert.ToString(ExportImportRights.All));            }        }
                /// <summary>
                /// Loads the user by its id and registers each existing element notification as a
                /// child. Each identifier carries the child's runtime type, its entity id, and the
                /// uuid, ouid, cuid and deviance identifier supplied by
                /// ElementNotificationImportInstance.
                /// </summary>
                private void ReadElementNotificationsChild(EntityIdentifier entityIdentifier, ImportContext context)        { 
            DatabaseUser parentEntity = EntityManager.Load<DatabaseUser>(entityIdentifier.Id, context);
            // The filter accepts every notification, so all of them are registered.
            Func<ElementNotification, bool> childFilter = childEntityInstance => true;
            
            foreach (ElementNotification childEntityInstance in
                parentEntity.ElementNotifications.Where(childFilter))            {
                context.ImportInformation.AddChildEntity(entityIdentifier, "ElementNotifications",
                    new EntityImportIdentifier(childEntityInstance.GetType(),
                        EntityManager.GetIdentifier(childEntityInstance, context),
                        context.ElementNotificationImportInstance.GetUuid(childEntityInstance, context),
                        context.ElementNotificationImportInstance.GetOuid(childEntityInstance, context),
                        context.ElementNotificationImportInstance.GetCuid(childEntityInstance, context),
						context.ElementNotificationImportInstance.GetDevianceEntityIdentifier(childEntityInstance, context)));            }        }

        /// <summary>
        /// Newsfeed is single-valued. A user without one registers nothing, and otherwise exactly
        /// one child is added under "Newsfeed".
        /// </summary>
        private void ReadNewsfeedChild(EntityIdentifier entityIdentifier, ImportContext context)        { 
            DatabaseUser parentEntity = EntityManager.Load<DatabaseUser>(entityIdentifier.Id, context);
            Newsfeed childEntityInstance = parentEntity.Newsfeed;
            if (childEntityInstance != null)            {
                context.ImportInformation.AddChildEntity(entityIdentifier, "Newsfeed",
                    new EntityImportIdentifier(childEntityInstance.GetType(),
                        EntityManager.GetIdentifier(childEntityInstance, context),
                        context.NewsfeedImportInstance.GetUuid(childEntityInstance, context),
                        context.NewsfeedImportInstance.GetOuid(childEntityInstance, context),
                        context.NewsfeedImportInstance.GetCuid(childEntityInstance, context),
						context.NewsfeedImportInstance.GetDevianceEntityIdentifier(childEntityInstance, context)));            }        }

        private void ReadPersonalAccessTokensChild(EntityIdentifier entityIdentifier, ImportContext context)        { 
            DatabaseUser parentEntity = EntityManager.Load<DatabaseUser>(entityIdentifier.Id, context);
            // This filter rejects every token. No existing personal access token is ever
            // registered in ImportInformation, which matches IsMergeOrCreateAllowed refusing this
            // property.
            Func<AccessToken, bool> childFilter = childEntityInstance => false;            
            foreach (AccessToken childEntityInstance in
                parentEntity.PersonalAccessTokens.Where(childFilter))            {
                context.ImportInformation.AddChildEntity(entityIdentifier, "PersonalAccessTokens",
                    new EntityImportIdentifier(childEntityInstance.GetType(),
                        EntityManager.GetIdentifier(childEntityInstance, context),
                        context.AccessTokenImportInstance.GetUuid(childEntityInstance, context),
                        context.AccessTokenImportInstance.GetOuid(childEntityInstance, context),
                        context.AccessTokenImportInstance.GetCuid(childEntityInstance, context),
						context.AccessTokenImportInstance.GetDevianceEntityIdentifier(childEntityInstance, context)));            }        }

        /// <summary>
        /// Every authenticated client the stored user holds is registered, with identifiers
        /// supplied by AuthenticatedClientImportInstance.
        /// </summary>
        private void ReadAuthenticatedClientsChild(EntityIdentifier entityIdentifier, ImportContext context)        { 
            DatabaseUser parentEntity = EntityManager.Load<DatabaseUser>(entityIdentifier.Id, context);
            Func<AuthenticatedClient, bool> childFilter = childEntityInstance => true;
            
            foreach (AuthenticatedClient childEntityInstance in
                parentEntity.AuthenticatedClients.Where(childFilter))            {
                context.ImportInformation.AddChildEntity(entityIdentifier, "AuthenticatedClients",
                    new EntityImportIdentifier(childEntityInstance.GetType(),
                        EntityManager.GetIdentifier(childEntityInstance, context),
                        context.AuthenticatedClientImportInstance.GetUuid(childEntityInstance, context),
                        context.AuthenticatedClientImportInstance.GetOuid(childEntityInstance, context),
                        context.AuthenticatedClientImportInstance.GetCuid(childEntityInstance, context),
						context.AuthenticatedClientImportInstance.GetDevianceEntityIdentifier(childEntityInstance, context)));            }        }

        /// <summary>
        /// Every password history entry is registered, with identifiers supplied by
        /// PasswordHistoryImportInstance.
        /// </summary>
        private void ReadPasswordHistoryChild(EntityIdentifier entityIdentifier, ImportContext context)        { 
            DatabaseUser parentEntity = EntityManager.Load<DatabaseUser>(entityIdentifier.Id, context);
            Func<PasswordHistory, bool> childFilter = childEntityInstance => true;
            
            foreach (PasswordHistory childEntityInstance in
                parentEntity.PasswordHistory.Where(childFilter))            {
                context.ImportInformation.AddChildEntity(entityIdentifier, "PasswordHistory",
                    new EntityImportIdentifier(childEntityInstance.GetType(),
                        EntityManager.GetIdentifier(childEntityInstance, context),
                        context.PasswordHistoryImportInstance.GetUuid(childEntityInstance, context),
                        context.PasswordHistoryImportInstance.GetOuid(childEntityInstance, context),
                        context.PasswordHistoryImportInstance.GetCuid(childEntityInstance, context),
						context.PasswordHistoryImportInstance.GetDevianceEntityIdentifier(childEntityInstance, context)));            }        }

        /// <summary>
        /// LoginAttemptHistory is single-valued. When the user has none, nothing is added.
        /// </summary>
        private void ReadLoginAttemptHistoryChild(EntityIdentifier entityIdentifier, ImportContext context)        { 
            DatabaseUser parentEntity = EntityManager.Load<DatabaseUser>(entityIdentifier.Id, context);
            LoginAttemptHistory childEntityInstance = parentEntity.LoginAttemptHistory;
            if (childEntityInstance != null)            {
                context.ImportInformation.AddChildEntity(entityIdentifier, "LoginAttemptHistory",
                    new EntityImportIdentifier(childEntityInstance.GetType(),
                        EntityManager.GetIdentifier(childEntityInstance, context),
                        context.LoginAttemptHistoryImportInstance.GetUuid(childEntityInstance, context),
                        context.LoginAttemptHistoryImportInstance.GetOuid(childEntityInstance, context),
                        context.LoginAttemptHistoryImportInstance.GetCuid(childEntityInstance, context),
						context.LoginAttemptHistoryImportInstance.GetDevianceEntityIdentifier(childEntityInstance, context)));            }        }

        /// <summary>
        /// EmployeePresence is single-valued. When the user has none, nothing is added.
        /// </summary>
        private void ReadEmployeePresenceChild(EntityIdentifier entityIdentifier, ImportContext context)        { 
            DatabaseUser parentEntity = EntityManager.Load<DatabaseUser>(entityIdentifier.Id, context);
            EmployeePresence childEntityInstance = parentEntity.EmployeePresence;
            if (childEntityInstance != null)            {
                context.ImportInformation.AddChildEntity(entityIdentifier, "EmployeePresence",
                    new EntityImportIdentifier(childEntityInstance.GetType(),
                        EntityManager.GetIdentifier(childEntityInstance, context),
                        context.EmployeePresenceImportInstance.GetUuid(childEntityInstance, context),
                        context.EmployeePresenceImportInstance.GetOuid(childEntityInstance, context),
                        context.EmployeePresenceImportInstance.GetCuid(childEntityInstance, context),
						context.EmployeePresenceImportInstance.GetDevianceEntityIdentifier(childEntityInstance, context)));            }        }

        /// <summary>
        /// Every granted employee data authorization is registered, with identifiers supplied by
        /// EmployeeDataAuthorizationImportInstance.
        /// </summary>
        private void ReadGrantedEmployeeDataAuthorizationsChild(EntityIdentifier entityIdentifier, ImportContext context)        { 
            DatabaseUser parentEntity = EntityManager.Load<DatabaseUser>(entityIdentifier.Id, context);
            Func<EmployeeDataAuthorization, bool> childFilter = childEntityInstance => true;
            
            foreach (EmployeeDataAuthorization childEntityInstance in
                parentEntity.GrantedEmployeeDataAuthorizations.Where(childFilter))            {
                context.ImportInformation.AddChildEntity(entityIdentifier, "GrantedEmployeeDataAuthorizations",
                    new EntityImportIdentifier(childEntityInstance.GetType(),
                        EntityManager.GetIdentifier(childEntityInstance, context),
                        context.EmployeeDataAuthorizationImportInstance.GetUuid(childEntityInstance, context),
                        context.EmployeeDataAuthorizationImportInstance.GetOuid(childEntityInstance, context),
                        context.EmployeeDataAuthorizationImportInstance.GetCuid(childEntityInstance, context),
						context.EmployeeDataAuthorizationImportInstance.GetDevianceEntityIdentifier(childEntityInstance, context)));            }        }

        /// <summary>
        /// Only the property name decides the answer. The reader, identifiers, context and import
        /// mode are not consulted.
        /// </summary>
        public override bool IsMergeOrCreateAllowed(
            XmlReader xmlReader,
            EntityIdentifier parentIdentifier, 
            string parentChildPropertyName, 
            EntityIdentifier childIdentifier,             
            ImportContextBase contextBase,
            ElementImportMode parentImportMode)
        {
            // PersonalAccessTokens is the only refused property. Every other child property of a
            // user, whether listed here or not, gets true.
            if (parentChildPropertyName == "PersonalAccessTokens")
            {
                return false;
            }
            
            return true;
        }

        /// <summary>
        /// Reads the attribute named by GetUniqueIdentifierAttribute, which is Login, from the
        /// current XML element. XmlReader.GetAttribute returns null when the element has no such
        /// attribute.
        /// </summary>
        public override string GetUniqueIdentifier(XmlReader xmlReader)        {
            return xmlReader.GetAttribute(GetUniqueIdentifierAttribute());
        }        
        /// <summary>
        /// Login serves as the user's unique identifier. GetUniqueIdentifier reads it from the XML,
        /// and GetAttributes always supplies at least an empty Login.
        /// </summary>
        public override string GetUniqueIdentifierAttribute()        {
            return "Login";        }        
    }
}
