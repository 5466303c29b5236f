using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using System.Xml;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using System.Linq;
using NHibernate;

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{

    /// <summary>
    /// Importer for ProjectGroup entities.
    /// </summary>
    public class ProjectGroupImport : EntityImportBase<ProjectGroup, ImportContext>
    {

        #region Methods

        /// <summary>
        /// Updates the required references of the entity by delegating to the IElement importer.
        /// </summary>
        /// <param name="entity">The object instance.</param>
        /// <param name="entityId">The entity ID.</param>
        /// <param name="oldId">The old ID (from before the merge/export).</param>
        /// <param name="parentEntity">The identifier object for the parent entity instance (or null).</param>
        /// <param name="parentChildPropertyName">The property name of the child collection this element is part of (or null).</param>
        /// <param name="references">Dictionary of old UUIDs mapped to new UUIDs (not IDs!).</param>
        /// <param name="xmlReader">The XmlReader instance.</param>
        /// <param name="elementImportMode">Indicates if the entity was imported in standalone or in composite mode.</param>
        /// <param name="context">Import context parameter.</param>
        /// <returns>RequiredReferencesState flags.</returns>
        public override RequiredReferencesState UpdateRequiredReferences(ProjectGroup entity, object entityId, string oldId, Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.EntityIdentifier parentEntity, string parentChildPropertyName, Dictionary<string, string> references, XmlReader xmlReader, ElementImportMode elementImportMode,
                                                             ImportContext context)
        {
            // Any state from the base importer other than N is reported as Y, so this type adds no
            // required references of its own and the result depends only on the inherited element
            // part.
            if (context.IElementImportInstance.UpdateRequiredReferences(entity, entityId, oldId, parentEntity, parentChildPropertyName, references, xmlReader, elementImportMode, context) == RequiredReferencesState.N)
            {
                return RequiredReferencesState.N;
            }

            return RequiredReferencesState.Y;
        }

        /// <summary>
        /// Assigns all attribute values from the attributes dictionary.
        /// </summary>
        /// <param name="entity">Entity object to be updated.</param>
        /// <param name="attributes">Dictionary of attribute name/value pairs.</param>
        /// <param name="context">Import context parameter.</param>
        public override void UpdateAttributes(ProjectGroup entity, Dictionary<string, string> attributes,
                                                ImportContext context)
        {
            // The inherited element attributes are applied first; the attributes of this type
            // follow and are filtered by the same ignore list.
            context.IElementImportInstance.UpdateAttributes(entity, attributes, context);

            // Attributes named in this list keep their current value on the entity; every
            // attribute not in it is overwritten below, even when the XML omits it.
            IList<string> attributesToIgnore = GetAttributesToIgnoreByUpdate(entity, context);
            
            

            // IsDisabled
            if (ExecuteAttributeMerge("IsDisabled",
                                      attributesToIgnore))
            {
                // A missing attribute means the default value, not "keep the old value": the
                // property is reset to false. CheckEqualityOnAttributes and GetAttributes use the
                // same default, so the three places must change together.
                if (attributes.ContainsKey("IsDisabled"))
                {
                    // XmlConvert.ToBoolean accepts "true", "false", "1" and "0" (surrounding
                    // whitespace allowed); any other text throws a FormatException and aborts the
                    // update of this entity.
                    entity.IsDisabled = XmlConvert.ToBoolean(attributes["IsDisabled"]);
                }
                else
                {
                    // Default for a missing IsDisabled; it must match the false used in
                    // CheckEqualityOnAttributes and GetAttributes.
                    entity.IsDisabled = false;
                }
            }
            // IsProjectAdministrator
            if (ExecuteAttributeMerge("IsProjectAdministrator",
                                      attributesToIgnore))
            {
                // Same rule as IsDisabled: an absent attribute resets the flag to false rather
                // than leaving it as it was.
                if (attributes.ContainsKey("IsProjectAdministrator"))
                {
                    entity.IsProjectAdministrator = XmlConvert.ToBoolean(attributes["IsProjectAdministrator"]);
                }
                else
                {
                    // Default for a missing IsProjectAdministrator, kept in step with the equality
                    // check and GetAttributes.
                    entity.IsProjectAdministrator = false;
                }
            }
            // Rights
            if (ExecuteAttributeMerge("Rights",
                                      attributesToIgnore))
            {
                // Rights is read as a 64-bit value; a missing attribute clears all rights to 0.
                if (attributes.ContainsKey("Rights"))
                {
                    // XmlConvert.ToInt64 throws a FormatException for non-numeric text and an
                    // OverflowException for values outside the long range, for example
                    // "9223372036854775808".
                    entity.Rights = XmlConvert.ToInt64(attributes["Rights"]);
                }
                else
                {
                    // Default for a missing Rights value; GetAttributes writes the same default as
                    // the string "0".
                    entity.Rights = 0l;
                }
            }
            // GroupId
            if (ExecuteAttributeMerge("GroupId",
                                      attributesToIgnore))
            {
                // A missing GroupId resets the link to Guid.Empty instead of keeping the existing
                // group.
                if (attributes.ContainsKey("GroupId"))
                {
                    // XmlConvert.ToGuid throws a FormatException when the text is not a valid
                    // GUID.
                    entity.GroupId = XmlConvert.ToGuid(attributes["GroupId"]);
                }
                else
                {
                    // Default for a missing GroupId; CheckEqualityOnAttributes treats Guid.Empty
                    // as "no value" the same way.
                    entity.GroupId = Guid.Empty;
                }
            }
            // NotifyOnIncomingMails
            if (ExecuteAttributeMerge("NotifyOnIncomingMails",
                                      attributesToIgnore))
            {
                if (attributes.ContainsKey("NotifyOnIncomingMails"))
                {
                    entity.NotifyOnIncomingMails = XmlConvert.ToBoolean(attributes["NotifyOnIncomingMails"]);
                }
                else
                {
                    // Default for a missing NotifyOnIncomingMails, matching the equality check and
                    // GetAttributes.
                    entity.NotifyOnIncomingMails = false;
                }
            }
            // EMail
            if (ExecuteAttributeMerge("EMail",
                                      attributesToIgnore))
            {
                // EMail is taken as given, without parsing; an empty string is stored as empty and
                // stays distinct from null.
                if (attributes.ContainsKey("EMail"))
                {
                    entity.EMail = attributes["EMail"];
                }
                else
                {
                    // A missing EMail is stored as null, which the equality check expects for an
                    // absent attribute.
                    entity.EMail = null;
                }
            }
            // LDAPPath
            if (ExecuteAttributeMerge("LDAPPath",
                                      attributesToIgnore))
            {
                // LDAPPath is stored unchanged; as with EMail, an empty string and null are
                // different values.
                if (attributes.ContainsKey("LDAPPath"))
                {
                    entity.LDAPPath = attributes["LDAPPath"];
                }
                else
                {
                    // A missing LDAPPath is stored as null so a later equality check on the same
                    // XML reports a match.
                    entity.LDAPPath = null;
                }
            }
        }

        /// <summary>
        /// Reads a FileStream reference.
        /// </summary>
        /// <param name="entity">The object instance.</param>
        /// <param name="reader">The XmlReader instance.</param>
        /// <param name="context">Import context parameter.</param>
        public override void ReadFileStreamReference(ProjectGroup entity, XmlReader reader, ImportContext context)
        {
            context.IElementImportInstance.ReadFileStreamReference(entity, reader, context);
        }

        /// <summary>
        /// Decodes and assigns a FileStream from xml to a database object.
        /// </summary>
        /// <param name="entity">The object instance.</param>
        /// <param name="fileStreamColumnName">The column name of the FileStream property.</param>
        /// <param name="reader">The XmlReader instance.</param>
        /// <param name="context">Import context parameter.</param>
        public override void UpdateFileStream(ProjectGroup entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
        {
            context.IElementImportInstance.UpdateFileStream(entity, fileStreamColumnName, reader, context);
        }

        /// <summary>
        /// Assigns all referenced objects from the references dictionary.
        /// </summary>
        /// <param name="entity">Entity object to be updated.</param>
        /// <param name="oldId">ID of set (from before the merge/export).</param>
        /// <param name="references">Dictionary of reference name/oldId pairs.</param>
        /// <param name="removeReferences">True to remove references, false to add new references.</param>
        /// <param name="context">Import context parameter.</param>
        public override void UpdateReferences(ProjectGroup entity, string oldId, Dictionary<string, string> references, bool removeReferences, ImportContext context)
        {
            context.IElementImportInstance.UpdateReferences(entity, oldId, references, removeReferences, context);
        }

        /// <summary>
        /// Handles XML elements within the given element and imports them.
        /// </summary>
        /// <param name="xmlReader">The XmlReader instance.</param>
        /// <param name="entityIdentifier">Identifier of the parent entity instance.</param>
        /// <param name="xmiId">The xmi:id of the child instance.</param>
        /// <param name="uuid">The uuid of the child instance.</param>
        /// <param name="ouid">The original uuid of the child instance.</param>
        /// <param name="cuid">The copy uuid of the child instance.</param>
        /// <param name="context">Import context parameter.</param>
        /// <param name="parentImportMode">Indicates if the entity was imported in standalone or in composite mode.</param>
        /// <returns>Indicates if the next element was read.</returns>
        public override ChildMergeState MergeChildElement(XmlReader xmlReader, EntityIdentifier entityIdentifier, string xmiId, string uuid, string ouid, string cuid, ImportContext context, ElementImportMode parentImportMode)
        {
            // The inherited element importer gets the first chance at every child element; when it
            // has consumed the element the reader has moved on and its state must be returned
            // unchanged.
            var mergeState = context.IElementImportInstance.MergeChildElement(xmlReader, entityIdentifier, xmiId, uuid, ouid, cuid, context, parentImportMode);
            if (mergeState == ChildMergeState.NextElementRead
                || mergeState == ChildMergeState.NextNodeRead)
                return mergeState;

            // Elements from any other namespace are not handled here and are left unread for the
            // caller.
            if (xmlReader.NamespaceURI != context.Configuration.EntitiesNamespace)
            {
                return ChildMergeState.NextElementNotRead;
            }

            // Every child collection element must carry a type name because it is passed on to
            // choose the importer for the child; a missing one stops the import.
            string xsiType = GetEntityTypeName(xmlReader);
            if (xsiType == null)
                throw new ImportException("Child entity must provide a type name.");

            // Stays null in CreateOnly mode, where no existing child is looked up, so
            // MergeOrCreateEntity then receives no identifier of an existing child.
            EntityImportIdentifier childEntityIdentifier = null;
            switch (xmlReader.LocalName)
            {
                case "ChildProjectGroupMembers":
                    // Only in modes other than CreateOnly is the child matched against the
                    // collection already stored on the parent.
                    if (context.Configuration.ImportMode != ImportMode.CreateOnly)
                    {
                        MergeChildCollection(xmlReader, entityIdentifier, "ChildProjectGroupMembers", xsiType, xmiId, uuid, ouid, cuid, context, parentImportMode, out childEntityIdentifier);
                    }
                    // Runs in every mode; with a matched identifier it merges into the existing
                    // member, otherwise it gets no identifier to merge into.
                    return MergeOrCreateEntity(xmlReader, xsiType, entityIdentifier, "ChildProjectGroupMembers", childEntityIdentifier, context, parentImportMode);
                case "HourlyRates":
                    // Same pattern as ChildProjectGroupMembers: matching against stored hourly
                    // rates is skipped in CreateOnly mode.
                    if (context.Configuration.ImportMode != ImportMode.CreateOnly)
                    {
                        MergeChildCollection(xmlReader, entityIdentifier, "HourlyRates", xsiType, xmiId, uuid, ouid, cuid, context, parentImportMode, out childEntityIdentifier);
                    }
                    return MergeOrCreateEntity(xmlReader, xsiType, entityIdentifier, "HourlyRates", childEntityIdentifier, context, parentImportMode);
                case "FunctionalScopeAssignments":
                    // Same pattern for the scope assignments: the lookup of existing children runs
                    // only outside CreateOnly mode.
                    if (context.Configuration.ImportMode != ImportMode.CreateOnly)
                    {
                        MergeChildCollection(xmlReader, entityIdentifier, "FunctionalScopeAssignments", xsiType, xmiId, uuid, ouid, cuid, context, parentImportMode, out childEntityIdentifier);
                    }
                    return MergeOrCreateEntity(xmlReader, xsiType, entityIdentifier, "FunctionalScopeAssignments", childEntityIdentifier, context, parentImportMode);
            }

            // Element names not listed above are left unread so the caller can handle or skip
            // them.
            return ChildMergeState.NextElementNotRead;
        }

        /// <summary>
        /// Sets the parent on the entity.
        /// </summary>
        /// <param name="entity">Entity object to be updated.</param>
        /// <param name="parent">Parent object instance.</param>
        /// <param name="parentChildPropertyName">Name of the child property in parent entity instance that holds entity.</param>
        /// <param name="context">Import context parameter.</param>
        public override void SetParent(ProjectGroup entity, Object parent, string parentChildPropertyName, ImportContext context)
        {
            context.IElementImportInstance.SetParent(entity, parent, parentChildPropertyName, context);
        }

        /// <summary>
        /// Overridden to return whether this entity supports unique identifiers.
        /// </summary>
        /// <param name="context">Import context.</param>
        /// <returns>True if unique identifiers are supported, else false.</returns>
        public override bool SupportsUniqueIdentifiers(ImportContext context)
        {
            return context.IElementImportInstance.SupportsUniqueIdentifiers(context);
        }

        #region UUID support

        /// <summary>
        /// Sets the UUID of the element.
        /// </summary>
        /// <param name="entity">The object instance.</param>
        /// <param name="uuid">The uuid to set.</param>
        /// <param name="context">Import context parameter.</param>
        public override void SetUuid(ProjectGroup entity, string uuid, ImportContext context)
        {
            context.IElementImportInstance.SetUuid(entity, uuid, context);
        }

        /// <summary>
        /// Gets the uuid of the element.
        /// </summary>
        /// <param name="entity">The object instance.</param>
        /// <param name="context">Import context parameter.</param>
        /// <returns>The uuid of the element.</returns>
        public override string GetUuid(ProjectGroup entity, ImportContext context)
        {
            return context.IElementImportInstance.GetUuid(entity, context);
        }

        /// <summary>
        /// Sets the ouid of the element.
        /// </summary>
        /// <param name="entity">The object instance.</param>
        /// <param name="ouid">The ouid to set.</param>
        /// <param name="context">Import context parameter.</param>
        public override void SetOuid(ProjectGroup entity, string ouid, ImportContext context)
        {
            context.IElementImportInstance.SetOuid(entity, ouid, context);
        }

        /// <summary>
        /// Gets the ouid of the element.
        /// </summary>
        /// <param name="entity">The object instance.</param>
        /// <param name="context">Import context parameter.</param>
        /// <returns>The ouid of the element.</returns>
        public override string GetOuid(ProjectGroup entity, ImportContext context)
        {
            return context.IElementImportInstance.GetOuid(entity, context);
        }

        /// <summary>
        /// Sets the cuid of the element.
        /// </summary>
        /// <param name="entity">The object instance.</param>
        /// <param name="cuid">The cuid to set.</param>
        /// <param name="context">Import context parameter.</param>
        public override void SetCuid(ProjectGroup entity, string cuid, ImportContext context)
        {
            context.IElementImportInstance.SetCuid(entity, cuid, context);
        }

        /// <summary>
        /// Gets the cuid of the element.
        /// </summary>
        /// <param name="entity">The object instance.</param>
        /// <param name="context">Import context parameter.</param>
        /// <returns>The cuid of the element.</returns>
        public override string GetCuid(ProjectGroup entity, ImportContext context)
        {
            return context.IElementImportInstance.GetCuid(entity, context);
        }

        /// <summary>
        /// Sets the isStub value.
        /// </summary>
        /// <param name="entity">The object instance.</param>
        /// <param name="value">Value to set.</param>
        /// <param name="context">Import context parameter.</param>
        public override void SetIsStub(ProjectGroup entity, bool value, ImportContext context)
        {
            context.IElementImportInstance.SetIsStub(entity, value, context);
        }

        #endregion

        #region XMLMapping Behavior

        /// <summary>
        /// Gets a value indicating whether an XML element localName references a XMI child element.
        /// </summary>
        /// <param name="localName">XML element name.</param>
        /// <param name="context">Import context.</param>
        /// <returns>A value indicating whether an XML element localName references a XMI child element.</returns>
        public override bool IsXmiChildElement(string localName, ImportContext context)
        {
            // Names known to the inherited element importer take precedence over the three
            // collections of this type.
            if (context.IElementImportInstance.IsXmiChildElement(localName, context))
            {
                return true;
            }

            bool result = false;
            // This list must name the same collections as the switch in MergeChildElement and the
            // readers in ReadChildEntities; a name missing here is not treated as a child element.
            switch (localName)
            {
                case "ChildProjectGroupMembers":
                    result = true;
                    break;
                case "HourlyRates":
                    result = true;
                    break;
                case "FunctionalScopeAssignments":
                    result = true;
                    break;
            }

            return result;
        }

        /// <summary>
        /// Overridden to compare version of target object with a provided revision instance.
        /// </summary>
        /// <param name="entity">The object instance to check.</param>
        /// <param name="context">Import context.</param>
        /// <param name="mergeReplicationPoint">The merge replication point.</param>
        /// <returns>True if the entity was updated after the revision at the merge replication point, else false.</returns>
        public override bool CheckForModificationsOnTarget(ProjectGroup entity, ImportContext context,
                                                        ReplicationPointInformation mergeReplicationPoint)
        {
            // The revision recorded for the merge replication point is looked up; there may be
            // none.
            var matchingRevision =
                entity.GetRevisionByRevisionPointId(context.NHibernateSession,
                                                    mergeReplicationPoint.Id);
            // The entity counts as modified on the target only when a revision exists for that
            // point and the current version is newer, for example a stored version 3 against a
            // current version 5. Without a revision at that point the result is false.
            if (matchingRevision != null && matchingRevision.EntityVersion < entity.Version)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Prerequisite: The UUIDs and entity ID must exist. Checks whether the set attribute values on the XML element match the set values on the .NET object instance.
        /// </summary>
        /// <param name="entity">The object instance.</param>
        /// <param name="attributes">Collection of attribute name/string value pairs.</param>
        /// <param name="context">Import context parameter.</param>
        /// <returns>True when all values match, else false.</returns>
        public override bool CheckEqualityOnAttributes(ProjectGroup entity, Dictionary<string, string> attributes,
                                                          ImportContext context)
        {
            // Attributes on the ignore list are skipped here just as they are skipped in
            // UpdateAttributes, so an ignored difference never counts as a mismatch.
            IList<string> attributesToIgnore = GetAttributesToIgnoreByUpdate(entity, context);

            // IsDisabled
            if (ExecuteAttributeMerge("IsDisabled",
                                      attributesToIgnore))
            {
                // The comparison uses the same defaults as UpdateAttributes, so an entity just
                // updated from these attributes compares equal to them.
                if (attributes.ContainsKey("IsDisabled"))
                {
                    // A value that cannot be parsed makes XmlConvert throw here instead of giving
                    // a mismatch.
                    if (entity.IsDisabled != XmlConvert.ToBoolean(attributes["IsDisabled"]))
                    {
                        return false;
                    }
                }
                else
                {
                    // An absent attribute means false; only a set flag on the entity counts as a
                    // difference.
                    if (entity.IsDisabled)
                    {
                        return false;
                    }
                }
            }
            // IsProjectAdministrator
            if (ExecuteAttributeMerge("IsProjectAdministrator",
                                      attributesToIgnore))
            {
                if (attributes.ContainsKey("IsProjectAdministrator"))
                {
                    if (entity.IsProjectAdministrator != XmlConvert.ToBoolean(attributes["IsProjectAdministrator"]))
                    {
                        return false;
                    }
                }
                else
                {
                    if (entity.IsProjectAdministrator)
                    {
                        return false;
                    }
                }
            }
            // Rights
            if (ExecuteAttributeMerge("Rights",
                                      attributesToIgnore))
            {
                if (attributes.ContainsKey("Rights"))
                {
                    // Rights are compared as whole 64-bit values, so any single differing bit is a
                    // mismatch.
                    if (entity.Rights != XmlConvert.ToInt64(attributes["Rights"]))
                    {
                        return false;
                    }
                }
                else
                {
                    // An absent Rights attribute matches only an entity whose rights are 0.
                    if (entity.Rights != 0l)
                    {
                        return false;
                    }
                }
            }
            // GroupId
            if (ExecuteAttributeMerge("GroupId",
                                      attributesToIgnore))
            {
                if (attributes.ContainsKey("GroupId"))
                {
                    if (entity.GroupId != XmlConvert.ToGuid(attributes["GroupId"]))
                    {
                        return false;
                    }
                }
                else
                {
                    // An absent GroupId matches only an entity linked to Guid.Empty.
                    if (entity.GroupId != Guid.Empty)
                    {
                        return false;
                    }
                }
            }
            // NotifyOnIncomingMails
            if (ExecuteAttributeMerge("NotifyOnIncomingMails",
                                      attributesToIgnore))
            {
                if (attributes.ContainsKey("NotifyOnIncomingMails"))
                {
                    if (entity.NotifyOnIncomingMails != XmlConvert.ToBoolean(attributes["NotifyOnIncomingMails"]))
                    {
                        return false;
                    }
                }
                else
                {
                    if (entity.NotifyOnIncomingMails)
                    {
                        return false;
                    }
                }
            }
            // EMail
            if (ExecuteAttributeMerge("EMail",
                                      attributesToIgnore))
            {
                if (attributes.ContainsKey("EMail"))
                {
                    // The string comparison is ordinal and case-sensitive, so an address that
                    // differs only in case counts as changed.
                    if (entity.EMail != attributes["EMail"])
                    {
                        return false;
                    }
                }
                else
                {
                    // An absent EMail matches only null; an entity holding an empty string counts
                    // as different.
                    if (entity.EMail != null)
                    {
                        return false;
                    }
                }
            }
            // LDAPPath
            if (ExecuteAttributeMerge("LDAPPath",
                                      attributesToIgnore))
            {
                if (attributes.ContainsKey("LDAPPath"))
                {
                    if (entity.LDAPPath != attributes["LDAPPath"])
                    {
                        return false;
                    }
                }
                else
                {
                    // An absent LDAPPath matches only null, mirroring the default set in
                    // UpdateAttributes.
                    if (entity.LDAPPath != null)
                    {
                        return false;
                    }
                }
            }
            // The inherited element attributes are compared last, so a mismatch in an attribute of
            // this type returns false before the base check runs.
            if (context.IElementImportInstance.CheckEqualityOnAttributes(entity, attributes, context) == false)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Prerequisite: The UUIDs and entity ID must exist. Checks whether referenced objects match the given references.
        /// </summary>
        /// <param name="entity">The object instance.</param>
        /// <param name="references">String IDs mapped by reference names.</param>
        /// <param name="context">Import context parameter.</param>
        /// <returns>The comparison state of the referenced objects and the given references.</returns>
        public override ComparisionState CheckEqualityOnReferences(ProjectGroup entity,
                                                                  Dictionary<string, string> references,
                                                                  ImportContext context)
        {
            // This type has no references of its own, so the result of the element part is the
            // whole result.
            var compareResult = context.IElementImportInstance.CheckEqualityOnReferences(entity, references,
                                                                                         context);
            if (compareResult != ComparisionState.Equal)
                return compareResult;
            
            return ComparisionState.Equal;
        }

        /// <summary>
        /// Prerequisite: The UUIDs and entity Id must exist. Checks whether the FileStreams match.
        /// </summary>
        /// <param name="entity">The object instance.</param>
        /// <param name="reader">The XmlReader instance.</param>
        /// <param name="context">Import context parameter.</param>
        /// <returns>The comparison state of the FileStreams.</returns>
        public override ComparisionState PerformPreliminaryFileStreamCheck(ProjectGroup entity,
                                                                         XmlReader reader, ImportContext context)
        {
            // The FileStream check is the base check alone; this type adds no FileStream columns.
            ComparisionState equalityState = context.IElementImportInstance.PerformPreliminaryFileStreamCheck(entity, reader, context);
            if (equalityState != ComparisionState.Equal)
                return equalityState;
            
            return ComparisionState.Equal;
        }

        /// <summary>
        /// Prerequisite: The UUIDs and entity Id must exist. Checks whether the FileStreams match.
        /// </summary>
        /// <param name="entity">The object instance.</param>
        /// <param name="fileStreamColumnName">The FileStream column name.</param>
        /// <param name="reader">The XmlReader instance.</param>
        /// <param name="context">Import context parameter.</param>
        /// <returns>True when the FileStreams match, else false.</returns>
        public override bool CheckEqualityOnFileStreams(ProjectGroup entity,
                                                                string fileStreamColumnName,
                                                                XmlReader reader, ImportContext context)
        {
            // The FileStream comparison depends entirely on the inherited element part.
            if (context.IElementImportInstance.CheckEqualityOnFileStreams(entity, fileStreamColumnName, reader, context) == false)
                return false;

            return true;
        }

        /// <summary>
        /// Returns a new dictionary that contains all attributes necessary to correctly identify this entity type.
        /// </summary>
        /// <param name="xmlAttributes">Xml attributes.</param>
        /// <param name="context">Import context.</param>
        /// <returns>Dictionary of attributes that identify this entity.</returns>
        public override Dictionary<string, string> GetAttributes(Dictionary<string, string> xmlAttributes, ImportContext context)
        {
            // The base attributes are copied first; Dictionary.Add throws an ArgumentException if
            // the base already returned one of the names added below.
            var result = new Dictionary<string, string>();
            // The inherited element attributes are copied into a new dictionary, so the caller's
            // xmlAttributes are never changed here.
            foreach (KeyValuePair<string, string> attributePair in context.IElementImportInstance.GetAttributes(xmlAttributes, context))
            {
                result.Add(attributePair.Key, attributePair.Value);
            }

            // IsDisabled
            if (xmlAttributes.ContainsKey("IsDisabled"))
            {
                // The raw string is copied without parsing, so an invalid value is only detected
                // when it is converted later.
                result.Add("IsDisabled", xmlAttributes["IsDisabled"]);
            }
            else
            {
                // A missing flag is filled in as the XML text for false, so two elements that
                // differ only by omitting the default still produce equal dictionaries.
                result.Add("IsDisabled", XmlConvert.ToString(false));
            }
            // IsProjectAdministrator
            if (xmlAttributes.ContainsKey("IsProjectAdministrator"))
            {
                result.Add("IsProjectAdministrator", xmlAttributes["IsProjectAdministrator"]);
            }
            else
            {
                result.Add("IsProjectAdministrator", XmlConvert.ToString(false));
            }
            //  Rights
            if (xmlAttributes.ContainsKey("Rights"))
            {
                result.Add("Rights", xmlAttributes["Rights"]);
            }
            else
            {
                // Filled in as "0", the same default that UpdateAttributes applies to Rights.
                result.Add("Rights", XmlConvert.ToString(0));
            }
            // GroupId
            if (xmlAttributes.ContainsKey("GroupId"))
            {
                result.Add("GroupId", xmlAttributes["GroupId"]);
            }
            else
            {
                // Filled in as the text of Guid.Empty, the default for a missing group link.
                result.Add("GroupId", XmlConvert.ToString(Guid.Empty));
            }
            // NotifyOnIncomingMails
            if (xmlAttributes.ContainsKey("NotifyOnIncomingMails"))
            {
                result.Add("NotifyOnIncomingMails", xmlAttributes["NotifyOnIncomingMails"]);
            }
            else
            {
                result.Add("NotifyOnIncomingMails", XmlConvert.ToString(false));
            }
            // EMail
            if (xmlAttributes.ContainsKey("EMail"))
            {
                // Unlike the other attributes, EMail gets no default entry; its absence is kept so
                // that it stands for null.
                result.Add("EMail", xmlAttributes["EMail"]);
            }
            // LDAPPath
            if (xmlAttributes.ContainsKey("LDAPPath"))
            {
                // LDAPPath likewise stays absent when missing, which matches the null default used
                // on update and comparison.
                result.Add("LDAPPath", xmlAttributes["LDAPPath"]);
            }

            return result;
        }

        /// <summary>
        /// Returns a new dictionary that contains all references necessary to correctly identify this entity type.
        /// </summary>
        /// <param name="xmlReferences">Xml references.</param>
        /// <param name="context">Import context.</param>
        /// <returns>Dictionary of references that identify this entity.</returns>
        public override Dictionary<string, string> GetReferences(Dictionary<string, string> xmlReferences, ImportContext context)
        {
            // This type adds no references, so the result is only a copy of the base references.
            var result = new Dictionary<string, string>();
            foreach (KeyValuePair<string, string> referencePair in context.IElementImportInstance.GetReferences(xmlReferences, context))
            {
                result.Add(referencePair.Key, referencePair.Value);
            }
            return result;
        }

        #region Maintenance

        /// <summary>
        /// Reads all child entities (one-to-many).
        /// </summary>
        /// <param name="entityIdentifier">Identifier of the parent entity instance.</param>
        /// <param name="context">Import context parameter.</param>
        public override void ReadChildEntities(EntityIdentifier entityIdentifier, ImportContext context)
        {
            // The base children are read first, then the three collections of this type; each
            // reader loads the parent again by its ID.
            context.IElementImportInstance.ReadChildEntities(entityIdentifier, context);

            ReadChildProjectGroupMembersChild(entityIdentifier, context);
            ReadHourlyRatesChild(entityIdentifier, context);
            ReadFunctionalScopeAssignmentsChild(entityIdentifier, context);
        }

        /// <summary>
        /// Removes the objects that are identified by the child entity identifiers.
        /// </summary>
        /// <param name="entityIdentifier">Identifier of the parent entity instance.</param>
        /// <param name="context">Import context parameter.</param>
        /// <param name="replicationPoint">Information at which replication point the children should be removed.</param>
        public override void RemoveChildren(EntityIdentifier entityIdentifier, ImportContext context, ReplicationPointInformation replicationPoint)
        {
            // The collections of this type are cleared before the inherited element children, the
            // reverse of the order in ReadChildEntities.
            RemoveChildrenFromCollection("ChildProjectGroupMembers", entityIdentifier, context, replicationPoint);
            RemoveChildrenFromCollection("HourlyRates", entityIdentifier, context, replicationPoint);
            RemoveChildrenFromCollection("FunctionalScopeAssignments", entityIdentifier, context, replicationPoint);
            context.IElementImportInstance.RemoveChildren(entityIdentifier, context, replicationPoint);
        }

        /// <summary>
        /// Tries to parse the string value of an attribute into its typed value.
        /// </summary>
        /// <param name="attributeName">The attribute name.</param>
        /// <param name="attributeValue">The attribute value (as string).</param>
        /// <param name="context">Import context parameter.</param>
        /// <param name="value">The value instance.</param>
        /// <returns><b>True</b> if parsing succeeded.</returns>
        /// <remarks>This method is necessary to support parsing of special object data types and XmlMapping support.</remarks>
        public override bool TryGetValue(string attributeName, string attributeValue, ImportContext context, out object value)
        {
            // value is null whenever false is returned.
            value = null;
            // IsDisabled
            if (attributeName == "IsDisabled")
            {
                // Parse errors throw from XmlConvert instead of returning false, even though the
                // method is named TryGetValue.
                value = XmlConvert.ToBoolean(attributeValue);
                return true;
            }
            // IsProjectAdministrator
            if (attributeName == "IsProjectAdministrator")
            {
                value = XmlConvert.ToBoolean(attributeValue);
                return true;
            }
            // Rights
            if (attributeName == "Rights")
            {
                // Throws an OverflowException for values outside the long range instead of
                // returning false.
                value = XmlConvert.ToInt64(attributeValue);
                return true;
            }
            // GroupId
            if (attributeName == "GroupId")
            {
                value = XmlConvert.ToGuid(attributeValue);
                return true;
            }
            // NotifyOnIncomingMails
            if (attributeName == "NotifyOnIncomingMails")
            {
                value = XmlConvert.ToBoolean(attributeValue);
                return true;
            }
            // EMail
            if (attributeName == "EMail")
            {
                value = attributeValue;
                return true;
            }
            // LDAPPath
            if (attributeName == "LDAPPath")
            {
                value = attributeValue;
                return true;
            }

            // Names not known to this type are passed on to the inherited element importer; false
            // only when neither knows the name.
            if (context.IElementImportInstance.TryGetValue(attributeName, attributeValue, context, out value))
                return true;

            return false;
        }

        /// <summary>
        /// Returns the last revision ID seen by the this entity. This allows faster import because local target changes don't have to be revised.
        /// </summary>
        /// <param name="entity">The entity instance from which the merge originates.</param>
        /// <param name="context">Method context.</param>
        /// <returns>The last revision ID seen by this entity or the base implementation's value if no revision is available.</returns>
        public override long GetLastRevisionId(ProjectGroup entity, ImportContext context)
        {
            // The newest revision of the entity gives its replication point ID; without any
            // revision the base value is used.
            ProjectGroupRevision revision = entity.GetLastRevision(context.NHibernateSession);
            if (revision != null)
                return revision.ProjectGroupRevisionPointId;

            return base.GetLastRevisionId(entity, context);
        }

        /// <summary>
        /// Initializes members required for <see cref="EntityImportBase{T,TContext}"/>/the implementing sub class.
        /// </summary>
        /// <param name="context">Import context.</param>
        public override void Initialize(ImportContextBase context)
        {
            // Deleted entities are collected only when existing data may be changed and conflicts
            // are ignored; in every other mode nothing is registered here.
            if (context.Configuration.ImportMode != ImportMode.CreateOnly &&
                context.Configuration.ConflictResolutionMode == ConflictResolutionMode.IgnoreConflicts)
            {
                // Deleted group entries are looked up for the target project only.
                var deletedEntities = ProjectGroupRevisionExtension.GetDeletedEntities(null, context.NHibernateSession, context.TargetProjectUuid);
                foreach (var deletedEntity in deletedEntities)
              {
                // Deleted entities are identified by ID and revision point alone; the three UUID
                // fields are left as empty strings.
                var revisionImportIdentifier = new EntityRevisionImportIdentifier(typeof(ProjectGroup), deletedEntity.ProjectGroupId,
                                                                                  string.Empty, string.Empty, string.Empty,
                                                                                  deletedEntity.ProjectGroupRevisionPointId);
                context.ImportInformation.AddDeletedEntity(revisionImportIdentifier);
              }
            }
        }

        /// <summary>
        /// Gets the collection of reference names that are used by this entity.
        /// </summary>
        /// <param name="context">Import context parameter.</param>
        /// <returns>Collection of reference names.</returns>
        public override IEnumerable<string> GetReferenceNames(ImportContext context)
        {
            // The enumeration is lazy: the base importer is called only when the caller iterates
            // the result.
            foreach (var baseResult in context.IElementImportInstance.GetReferenceNames(context))
            {
                yield return baseResult;
            }

        }

        /// <summary>
        /// Gets the collection of attribute names that are used by this entity.
        /// </summary>
        /// <param name="context">Import context parameter.</param>
        /// <returns>Collection of attribute names.</returns>
        public override IEnumerable<string> GetAttributeNames(ImportContext context)
        {
            // The attributes of this type come first, followed by those of the base; the list is
            // built anew on every iteration.
            yield return "IsDisabled";
            yield return "IsProjectAdministrator";
            yield return "Rights";
            yield return "GroupId";
            yield return "NotifyOnIncomingMails";
            yield return "EMail";
            yield return "LDAPPath";

            // The base attribute names are appended after the seven names of this type.
            foreach (var baseResult in context.IElementImportInstance.GetAttributeNames(context))
            {
                yield return baseResult;
            }
        }

        /// <summary>
        /// Gets the collection of collection names that contain single-child-items (one-to-one) used by this entity.
        /// </summary>
        /// <param name="context">Import context parameter.</param>
        /// <returns>Collection of single-child collection names.</returns>
        public override IEnumerable<string> GetSingleChildCollectionNames(ImportContext context)
        {
            // This type declares no one-to-one child collections of its own.
            foreach (var baseResult in context.IElementImportInstance.GetSingleChildCollectionNames(context))
            {
                yield return baseResult;
            }
        }

        /// <summary>
        /// Prepares RequiredReferences Flags in the given element.
        /// </summary>
        /// <param name="entity">The object instance.</param>
        /// <param name="context">Import context parameter.</param>
        public override void ResetRequiredReferences(ProjectGroup entity, ImportContext context)
        {
            context.IElementImportInstance.ResetRequiredReferences(entity, context);
        }

        /// <summary>
        /// Ensures that the attribute exists.
        /// </summary>
        /// <param name="attributes">The attribute collection.</param>
        /// <param name="context">Import context parameter.</param>
        public override void EnsureAttributeExists(Dictionary<string, string> attributes, ImportContext context)
        {
            // Only the base behavior applies; the defaults for the attributes of this type are
            // supplied in GetAttributes.
            base.EnsureAttributeExists(attributes, context);
        }

        #endregion

        #region Child Handling

        /// <summary>
        /// Reads the ChildProjectGroupMembers children.
        /// </summary>
        /// <param name="entityIdentifier">Identifier of the parent entity instance.</param>
        /// <param name="context">Import context parameter.</param>
        private void ReadChildProjectGroupMembersChild(EntityIdentifier entityIdentifier, ImportContext context)
        {
            // The parent is loaded again by ID in every reader, not shared between them.
            ProjectGroup entity = EntityManager.Load<ProjectGroup>(entityIdentifier.Id, context);
            // Accepts every child, so every member in the stored collection is registered.
            Func<ProjectGroupMember, bool> selector = (childEntityInstance) => (true);

            foreach (var entityInstance in entity.ChildProjectGroupMembers.Where<ProjectGroupMember>(selector))
            {
                // Each child is registered with its type, database identifier, the three UUID
                // values and its deviance identifier, all taken from the member importer.
                context.ImportInformation.AddChildEntity(entityIdentifier, "ChildProjectGroupMembers", new EntityImportIdentifier(entityInstance.GetType(), EntityManager.GetIdentifier(entityInstance, context),
                                                                 context.ProjectGroupMemberImportInstance.GetUuid(entityInstance, context), context.ProjectGroupMemberImportInstance.GetOuid(entityInstance, context),
                                                                 context.ProjectGroupMemberImportInstance.GetCuid(entityInstance, context), context.ProjectGroupMemberImportInstance.GetDevianceEntityIdentifier(entityInstance, context)));
            }
        }

        /// <summary>
        /// Reads the HourlyRates children.
        /// </summary>
        /// <param name="entityIdentifier">Identifier of the parent entity instance.</param>
        /// <param name="context">Import context parameter.</param>
        private void ReadHourlyRatesChild(EntityIdentifier entityIdentifier, ImportContext context)
        {
            ProjectGroup entity = EntityManager.Load<ProjectGroup>(entityIdentifier.Id, context);
            // Accepts every child, so all stored hourly rates are registered.
            Func<HourlyRate, bool> selector = (childEntityInstance) => (true);

            foreach (var entityInstance in entity.HourlyRates.Where<HourlyRate>(selector))
            {
                context.ImportInformation.AddChildEntity(entityIdentifier, "HourlyRates", new EntityImportIdentifier(entityInstance.GetType(), EntityManager.GetIdentifier(entityInstance, context),
                                                                 context.HourlyRateImportInstance.GetUuid(entityInstance, context), context.HourlyRateImportInstance.GetOuid(entityInstance, context),
                                                                 context.HourlyRateImportInstance.GetCuid(entityInstance, context), context.HourlyRateImportInstance.GetDevianceEntityIdentifier(entityInstance, context)));
            }
        }

        /// <summary>
        /// Reads the FunctionalScopeAssignments children.
        /// </summary>
        /// <param name="entityIdentifier">Identifier of the parent entity instance.</param>
        /// <param name="context">Import context parameter.</param>
        private void ReadFunctionalScopeAssignmentsChild(EntityIdentifier entityIdentifier, ImportContext context)
        {
            ProjectGroup entity = EntityManager.Load<ProjectGroup>(entityIdentifier.Id, context);
            // Accepts every child, so all stored scope assignments are registered.
            Func<ProjectGroupFunctionalScopeAssignment, bool> selector = (childEntityInstance) => (true);

            foreach (var entityInstance in entity.FunctionalScopeAssignments.Where<ProjectGroupFunctionalScopeAssignment>(selector))
            {
                context.ImportInformation.AddChildEntity(entityIdentifier, "FunctionalScopeAssignments", new EntityImportIdentifier(entityInstance.GetType(), EntityManager.GetIdentifier(entityInstance, context),
                                                                 context.ProjectGroupFunctionalScopeAssignmentImportInstance.GetUuid(entityInstance, context), context.ProjectGroupFunctionalScopeAssignmentImportInstance.GetOuid(entityInstance, context),
                                                                 context.ProjectGroupFunctionalScopeAssignmentImportInstance.GetCuid(entityInstance, context), context.ProjectGroupFunctionalScopeAssignmentImportInstance.GetDevianceEntityIdentifier(entityInstance, context)));
            }
        }

        #endregion

        #endregion

        #endregion
    }
}
