using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
    /// <summary>
    /// Business logic entity import <see cref="QueryProperty"/>.
    /// </summary>
    /// <seealso cref="EntityImportBase{QueryProperty, ImportContext}" />
    public class QueryPropertyImport : EntityImportBase<QueryProperty, ImportContext>
    {
        /// <summary>
        /// Are references that have to be defined before the entity can be created defined correctly.
        /// </summary>
        /// <param name="entity">The entity to update.</param>
        /// <param name="entityId">The id of this element in the new database.</param>
        /// <param name="oldId">The old id of this element in the database from which the backup was created.</param>
        /// <param name="parentEntity">The parent object.</param>
        /// <param name="parentChildPropertyName">The parent child property.</param>
        /// <param name="references">All element fields references.</param>
        /// <param name="xmlReader">The XML reader to read the elements.</param>
        /// <param name="elementImportMode">A value indicating the element import mode to apply on children.</param>
        /// <param name="context">The import context.</param>
        /// <returns>Returns a value indicating the required references state.</returns>
        public override RequiredReferencesState UpdateRequiredReferences(QueryProperty entity, object entityId, string oldId, EntityIdentifier parentEntity, string parentChildPropertyName, Dictionary<string, string> references, System.Xml.XmlReader xmlReader, ElementImportMode elementImportMode, ImportContext context)
        {
            // The record has no required references of its own, so the common element import
            // decides the state alone.
            return context.IElementImportInstance.UpdateRequiredReferences(entity, entityId, oldId, parentEntity, parentChildPropertyName, references, xmlReader, elementImportMode, context);
        }

        /// <summary>
        /// Updates the attributes on the entity.
        /// </summary>
        /// <param name="entity">The entity to update.</param>
        /// <param name="attributes">The attributes to apply.</param>
        /// <param name="context">The import context.</param>
        public override void UpdateAttributes(QueryProperty entity, Dictionary<string, string> attributes, ImportContext context)
        {
            // Common element attributes are applied before the query property's own attributes.
            context.IElementImportInstance.UpdateAttributes(entity, attributes, context);
            // Attributes in this list keep their stored value. CheckEqualityOnAttributes uses the
            // same list, so skipped attributes are never counted as differences.
            IList<string> attributesToIgnoreByUpdate = GetAttributesToIgnoreByUpdate(entity, context);
            if (ExecuteAttributeMerge("DisplayName", attributesToIgnoreByUpdate))
            {
                // An attribute missing from the file resets the stored value to its default; it
                // does not leave the value untouched. Here the default is the empty string.
                // GetAttributes and CheckEqualityOnAttributes assume the same defaults, so all
                // three must change together.
                if (attributes.ContainsKey("DisplayName"))
                {
                    entity.DisplayName = attributes["DisplayName"];
                }
                else
                {
                    entity.DisplayName = string.Empty;
                }
            }
            if (ExecuteAttributeMerge("PropertyKind", attributesToIgnoreByUpdate))
            {
                if (attributes.ContainsKey("PropertyKind"))
                {
                    // The text is mapped to the enum through the context's converter, not through
                    // Enum.Parse.
                    entity.PropertyKind = context.XmlEnumConvert.ToEnum<EntityEnums.QueryPropertyKind>(attributes["PropertyKind"]);
                }
                else
                {
                    entity.PropertyKind = default;
                }
            }
            if (ExecuteAttributeMerge("SortIndex", attributesToIgnoreByUpdate))
            {
                if (attributes.ContainsKey("SortIndex"))
                {
                    // XmlConvert.ToInt64 throws FormatException on text such as "1.5". It throws
                    // OverflowException on values outside the long range, which stops the update
                    // of this record.
                    entity.SortIndex = System.Xml.XmlConvert.ToInt64(attributes["SortIndex"]);
                }
                else
                {
                    entity.SortIndex = default;
                }
            }
            if (ExecuteAttributeMerge("SortOrder", attributesToIgnoreByUpdate))
            {
                if (attributes.ContainsKey("SortOrder"))
                {
                    entity.SortOrder = context.XmlEnumConvert.ToEnum<EntityEnums.SortOrderKind>(attributes["SortOrder"]);
                }
                else
                {
                    entity.SortOrder = default;
                }
            }
            if (ExecuteAttributeMerge("DateTimeFormat", attributesToIgnoreByUpdate))
            {
                if (attributes.ContainsKey("DateTimeFormat"))
                {
                    entity.DateTimeFormat = context.XmlEnumConvert.ToEnum<EntityEnums.DateTimeFormat>(attributes["DateTimeFormat"]);
                }
                else
                {
                    entity.DateTimeFormat = default;
                }
            }
            if (ExecuteAttributeMerge("IsHidden", attributesToIgnoreByUpdate))
            {
                if (attributes.ContainsKey("IsHidden"))
                {
                    // XmlConvert.ToBoolean accepts "true", "false", "1" and "0", with surrounding
                    // whitespace trimmed. Any other text throws FormatException.
                    entity.IsHidden = System.Xml.XmlConvert.ToBoolean(attributes["IsHidden"]);
                }
                else
                {
                    entity.IsHidden = false;
                }
            }

        }

        /// <summary>
        /// Read a FileStreamReference from the xml doc and set its RowGuid on the entity
        /// </summary>
        /// <param name="entity">Entity to be updated.</param>
        /// <param name="reader">XML reader.</param>
        /// <param name="context">The context.</param>
        public override void ReadFileStreamReference(QueryProperty entity, System.Xml.XmlReader reader, ImportContext context)
        {
            context.IElementImportInstance.ReadFileStreamReference(entity, reader, context);
        }

        /// <summary>
        /// Updates the file stream columns on the entity.
        /// </summary>
        /// <param name="entity">The entity to update.</param>
        /// <param name="fileStreamColumnName">Name of the file stream column to update.</param>
        /// <param name="reader">XML reader.</param>
        /// <param name="context">The context.</param>
        public override void UpdateFileStream(QueryProperty entity, string fileStreamColumnName, System.Xml.XmlReader reader, ImportContext context)
        {
            context.IElementImportInstance.UpdateFileStream(entity, fileStreamColumnName, reader, context);
        }

        /// <summary>
        /// Updates the references on the entity.
        /// </summary>
        /// <param name="entity">The entity to update.</param>
        /// <param name="oldId">The old identifier.</param>
        /// <param name="references">The references to update.</param>
        /// <param name="removeReferences">Indicates if references should be removed.</param>
        /// <param name="context">The import context.</param>
        public override void UpdateReferences(QueryProperty entity, string oldId, Dictionary<string, string> references, bool removeReferences, ImportContext context)
        {
            // Common element references are resolved before the query property's own references.
            context.IElementImportInstance.UpdateReferences(entity, oldId, references, removeReferences, context);
            // A key that is present but holds a null id leaves the current link unchanged.
            if (references.ContainsKey("QueryJoin"))
            {
                var entityId = references["QueryJoin"];
                if (entityId != null)
                {
                    // The id in the file belongs to the source database, so it is translated to
                    // the record created for it in this import.
                    var queryJoin = context.QueryJoinImportInstance.QueryNewEntityForOldId(entityId, context);
                    if (queryJoin != null)
                    {
                        entity.QueryJoin = queryJoin;
                    }
                    else
                    {
                        // If the target has not been imported (yet), the link is left as it is.
                        // The gap is recorded under the old id so it can be reported or resolved
                        // later.
                        context.AddMissingReferenceAttribute(entityId, entity, oldId, "QueryJoin");
                    }
                }
            }
            else
            {
                // An absent key clears the link only when the caller asks for removal. Otherwise
                // the existing link is kept.
                if (removeReferences)
                {
                    entity.QueryJoin = null;
                }
            }
            if (references.ContainsKey("QueryType"))
            {
                var entityId = references["QueryType"];
                if (entityId != null)
                {
                    var queryType = context.QueryTypeImportInstance.QueryNewEntityForOldId(entityId, context);
                    if (queryType != null)
                    {
                        entity.QueryType = queryType;
                    }
                    else
                    {
                        // This follows the same rule as QueryJoin: the link is unchanged and the
                        // missing target is recorded.
                        context.AddMissingReferenceAttribute(entityId, entity, oldId, "QueryType");
                    }
                }
            }
            else
            {
                if (removeReferences)
                {
                    entity.QueryType = null;
                }
            }

        }

        /// <summary>
        /// Merges the child elements.
        /// </summary>
        /// <param name="xmlReader">The XML reader to read the element.</param>
        /// <param name="entityIdentifier">The entity identifier for this element.</param>
        /// <param name="xmiId">The XMI identifier.</param>
        /// <param name="uuid">The uuid.</param>
        /// <param name="ouid">The ouid.</param>
        /// <param name="cuid">The cuid.</param>
        /// <param name="context">The import context.</param>
        /// <param name="parentImportMode">The element import mode of the parent element.</param>
        /// <returns>Returns a value indicating the merge state of the child element.</returns>
        public override ChildMergeState MergeChildElement(System.Xml.XmlReader xmlReader, EntityIdentifier entityIdentifier, string xmiId, string uuid, string ouid, string cuid, ImportContext context, ElementImportMode parentImportMode)
        {
            // The common element import gets the first chance at every child. Its result is used
            // unless it ignores the child.
            var mergeResult = context.IElementImportInstance.MergeChildElement(xmlReader, entityIdentifier, xmiId, uuid, ouid, cuid, context, parentImportMode);
            if (mergeResult != ChildMergeState.Unhandled)
            {
                return mergeResult;
            }

            // Only children in the configured entities namespace are considered. Others are
            // skipped rather than failing the import.
            if (xmlReader.NamespaceURI != context.Configuration.EntitiesNamespace)
            {
                return ChildMergeState.IgnoreChild; // Unable to handle non Entities namespace.
            }

            var entityTypeName = GetEntityTypeName(xmlReader);
            if (entityTypeName == null)
            {
                // A child in the entities namespace without a type name is treated as malformed
                // input, and the import stops.
                throw new ImportException("Child entity must provide a type name.");
            }

            string elementName = xmlReader.LocalName;
            // A query property has no child collections of its own, so every remaining child is
            // ignored.
            switch (elementName)
            {
                default:
                    return ChildMergeState.IgnoreChild; // ImportContext does not contain child.
            }
        }

        /// <summary>
        /// Sets the parent of the entity.
        /// </summary>
        /// <param name="entity">The entity to update.</param>
        /// <param name="parent">The parent.</param>
        /// <param name="parentChildPropertyName">The parent child property name.</param>
        /// <param name="context">The import context.</param>
        public override void SetParent(QueryProperty entity, object parent, string parentChildPropertyName, ImportContext context)
        {
            context.IElementImportInstance.SetParent(entity, parent, parentChildPropertyName, context);
        }

        /// <summary>
        /// Sees if this object supports unique identifiers.
        /// </summary>
        /// <param name="context">The import context.</param>
        /// <returns>True if this type supports the uuid, ouid and cuid, otherwise false.</returns>
        public override bool SupportsUniqueIdentifiers(ImportContext context)
        {
            return context.IElementImportInstance.SupportsUniqueIdentifiers(context);
        }

        /// <summary>
        /// Sets uuid of an entity.
        /// </summary>
        /// <param name="entity">The entity to set.</param>
        /// <param name="uuid">The new uuid to set.</param>
        /// <param name="context">The import context.</param>
        public override void SetUuid(QueryProperty entity, string uuid, ImportContext context)
        {
            context.IElementImportInstance.SetUuid(entity, uuid, context);
        }

        /// <summary>
        /// Gets uuid of an entity.
        /// </summary>
        /// <param name="entity">The entity to get.</param>
        /// <param name="context">The import context.</param>
        /// <returns>The uuid of the entity.</returns>
        public override string GetUuid(QueryProperty entity, ImportContext context)
        {
            return context.IElementImportInstance.GetUuid(entity, context);
        }

        /// <summary>
        /// Sets ouid of an entity.
        /// </summary>
        /// <param name="entity">The entity to set.</param>
        /// <param name="ouid">The new ouid to set.</param>
        /// <param name="context">The import context.</param>
        public override void SetOuid(QueryProperty entity, string ouid, ImportContext context)
        {
            context.IElementImportInstance.SetOuid(entity, ouid, context);
        }

        /// <summary>
        /// Gets ouid of an entity.
        /// </summary>
        /// <param name="entity">The entity to get.</param>
        /// <param name="context">The import context.</param>
        /// <returns>The ouid of the entity.</returns>
        public override string GetOuid(QueryProperty entity, ImportContext context)
        {
            return context.IElementImportInstance.GetOuid(entity, context);
        }

        /// <summary>
        /// Sets cuid of an entity.
        /// </summary>
        /// <param name="entity">The entity to set.</param>
        /// <param name="cuid">The new cuid to set.</param>
        /// <param name="context">The import context.</param>
        public override void SetCuid(QueryProperty entity, string cuid, ImportContext context)
        {
            context.IElementImportInstance.SetCuid(entity, cuid, context);
        }

        /// <summary>
        /// Gets cuid of an entity.
        /// </summary>
        /// <param name="entity">The entity to get.</param>
        /// <param name="context">The import context.</param>
        /// <returns>The cuid of the entity.</returns>
        public override string GetCuid(QueryProperty entity, ImportContext context)
        {
            return context.IElementImportInstance.GetCuid(entity, context);
        }

        /// <summary>
        /// Sets stub value of an entity. This identifies if the entity is a stubbed one that is populated later.
        /// </summary>
        /// <param name="entity">The entity to set.</param>
        /// <param name="value">The value to set. True when the entity is a stub.</param>
        /// <param name="context">The import context.</param>
        public override void SetIsStub(QueryProperty entity, bool value, ImportContext context)
        {
            context.IElementImportInstance.SetIsStub(entity, value, context);
        }

        /// <summary>
        /// Checks if the entity is valid child element.
        /// </summary>
        /// <param name="localName">Name of the entity.</param>
        /// <param name="context">The import context.</param>
        /// <returns>True if a valid child element, false otherwise.</returns>
        public override bool IsXmiChildElement(string localName, ImportContext context)
        {
            if (context.IElementImportInstance.IsXmiChildElement(localName, context))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Checks if entity has been modified from target project
        /// </summary>
        /// <param name="entity">The entity we are preparing for it import it to target project</param>
        /// <param name="context">The import context.</param>
        /// <param name="mergeReplicationPoint">The merge replication point</param>
        /// <returns>The true if any modifications are detected</returns>
        public override bool CheckForModificationsOnTarget(QueryProperty entity, ImportContext context, ReplicationPointInformation mergeReplicationPoint)
        {
            // This looks up the revision the record had at the merge replication point.
            var targetEntityRevision = entity.GetRevisionByRevisionPointId(context.NHibernateSession, mergeReplicationPoint.Id);
            // The record counts as modified only when a revision exists at that point and its
            // version is lower than the current one. Example: revision version 3 and current
            // version 5 gives true. If there is no revision at that point, the result is false.
            if (targetEntityRevision != null && targetEntityRevision.EntityVersion < entity.Version)
            {
                // has been modified
                return true;
            }

            return false;
        }

        /// <summary>
        /// Check if the attributes in the xml file have the same value as the entity.
        /// </summary>
        /// <param name="entity">The entity to compare with.</param>
        /// <param name="attributes">The attributes from the import file.</param>
        /// <param name="context">The export context.</param>
        /// <returns>Returns true if the attributes are equal, false otherwise.</returns>
        public override bool CheckEqualityOnAttributes(QueryProperty entity, Dictionary<string, string> attributes, ImportContext context)
        {
            // This uses the same ignore list as UpdateAttributes, so equality means "an update
            // would change nothing".
            IList<string> attributesToIgnoreByUpdate = GetAttributesToIgnoreByUpdate(entity, context);
            // Each attribute compares against the same default UpdateAttributes would write when
            // the attribute is absent. The first difference returns false.
            if (ExecuteAttributeMerge("DisplayName", attributesToIgnoreByUpdate))
            {
                if (attributes.ContainsKey("DisplayName"))
                {
                    if (entity.DisplayName != attributes["DisplayName"])
                    {
                        return false;
                    }
                }
                else
                {
                    if (entity.DisplayName != string.Empty)
                    {
                        return false;
                    }
                }
            }
            if (ExecuteAttributeMerge("PropertyKind", attributesToIgnoreByUpdate))
            {
                if (attributes.ContainsKey("PropertyKind"))
                {
                    if (entity.PropertyKind != context.XmlEnumConvert.ToEnum<EntityEnums.QueryPropertyKind>(attributes["PropertyKind"]))
                    {
                        return false;
                    }
                }
                else
                {
                    if (entity.PropertyKind != default)
                    {
                        return false;
                    }
                }
            }
            if (ExecuteAttributeMerge("SortIndex", attributesToIgnoreByUpdate))
            {
                if (attributes.ContainsKey("SortIndex"))
                {
                    // This throws on text that is not a valid long, the same as UpdateAttributes.
                    if (entity.SortIndex != System.Xml.XmlConvert.ToInt64(attributes["SortIndex"]))
                    {
                        return false;
                    }
                }
                else
                {
                    if (entity.SortIndex != default)
                    {
                        return false;
                    }
                }
            }
            if (ExecuteAttributeMerge("SortOrder", attributesToIgnoreByUpdate))
            {
                if (attributes.ContainsKey("SortOrder"))
                {
                    if (entity.SortOrder != context.XmlEnumConvert.ToEnum<EntityEnums.SortOrderKind>(attributes["SortOrder"]))
                    {
                        return false;
                    }
                }
                else
                {
                    if (entity.SortOrder != default)
                    {
                        return false;
                    }
                }
            }
            if (ExecuteAttributeMerge("DateTimeFormat", attributesToIgnoreByUpdate))
            {
                if (attributes.ContainsKey("DateTimeFormat"))
                {
                    if (entity.DateTimeFormat != context.XmlEnumConvert.ToEnum<EntityEnums.DateTimeFormat>(attributes["DateTimeFormat"]))
                    {
                        return false;
                    }
                }
                else
                {
                    if (entity.DateTimeFormat != default)
                    {
                        return false;
                    }
                }
            }
            if (ExecuteAttributeMerge("IsHidden", attributesToIgnoreByUpdate))
            {
                if (attributes.ContainsKey("IsHidden"))
                {
                    if (entity.IsHidden != System.Xml.XmlConvert.ToBoolean(attributes["IsHidden"]))
                    {
                        return false;
                    }
                }
                else
                {
                    if (entity.IsHidden != false)
                    {
                        return false;
                    }
                }
            }
            // Common element attributes are compared last. They are reached only when all of the
            // query property's own attributes match.
            if (!context.IElementImportInstance.CheckEqualityOnAttributes(entity, attributes, context))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Check if the references in the xml file have the same value as the entity.
        /// </summary>
        /// <param name="entity">The entity to compare with.</param>
        /// <param name="references">The references from the import file.</param>
        /// <param name="context">The export context.</param>
        /// <returns>Returns true if the references are equal, false otherwise.</returns>
        public override ComparisionState CheckEqualityOnReferences(QueryProperty entity, Dictionary<string, string> references, ImportContext context)
        {
            // A reference key in the file requires a stored link, even when the key holds a null
            // id.
            if (references.ContainsKey("QueryJoin"))
            {
                if (entity.QueryJoin == null)
                {
                    return ComparisionState.AreNotEqual;
                }
                var oldEntityId = references["QueryJoin"];
                if (oldEntityId != null)
                {
                    // The old id is translated into this import's record before the ids are
                    // compared.
                    var referenceEntity = context.QueryJoinImportInstance.QueryNewEntityForOldId(oldEntityId, context);
                    if (referenceEntity == null)
                    {
                        // An unresolved target is reported separately from a real difference. This
                        // lets the caller tell a missing dependency apart from changed data.
                        return ComparisionState.DependentChildDoesNotExist;
                    }

                    if (entity.QueryJoin.Id != referenceEntity.Id)
                    {
                        return ComparisionState.AreNotEqual;
                    }
                }
            }
            else
            {
                // With no key in the file, any stored link counts as a difference.
                if (entity.QueryJoin != null)
                {
                    return ComparisionState.AreNotEqual;
                }
            }

            if (references.ContainsKey("QueryType"))
            {
                if (entity.QueryType == null)
                {
                    return ComparisionState.AreNotEqual;
                }
                var oldEntityId = references["QueryType"];
                if (oldEntityId != null)
                {
                    var referenceEntity = context.QueryTypeImportInstance.QueryNewEntityForOldId(oldEntityId, context);
                    if (referenceEntity == null)
                    {
                        return ComparisionState.DependentChildDoesNotExist;
                    }

                    if (entity.QueryType.Id != referenceEntity.Id)
                    {
                        return ComparisionState.AreNotEqual;
                    }
                }
            }
            else
            {
                if (entity.QueryType != null)
                {
                    return ComparisionState.AreNotEqual;
                }
            }


            // Common element references are compared only after both of the query property's own
            // links match. Any non-equal base result is returned unchanged.
            var baseResult = context.IElementImportInstance.CheckEqualityOnReferences(entity, references, context);
            if (baseResult != ComparisionState.Equal)
            {
                return baseResult;
            }

            return ComparisionState.Equal;
        }

        /// <summary>
        /// Will perfrom a preliminary file stream value equality check for performance. If this indicates that the existing value is a clear difference one, we don't have to check further down which would otherwise mean retrieving the larger blob value.
        /// </summary>
        /// <param name="entity">Entity to be compared.</param>
        /// <param name="reader">XML read stream.</param>
        /// <param name="context">The context.</param> 
        public override ComparisionState PerformPreliminaryFileStreamCheck(QueryProperty entity, System.Xml.XmlReader reader, ImportContext context)
        {
            // All file stream handling belongs to the common element import. A query property adds
            // no file stream columns.
            ComparisionState result = context.IElementImportInstance.PerformPreliminaryFileStreamCheck(entity, reader, context);

            if (result != ComparisionState.Equal)
            {
                return result;
            }

            return ComparisionState.Equal;
        }

        /// <summary>
        /// Check if the file stream columns have the same value as the entity.
        /// </summary>
        /// <param name="entity">The entity to compare with.</param>
        /// <param name="fileStreamColumnName">Name of the file stream column to update.</param>
        /// <param name="reader">XML read stream.</param>
        /// <param name="context">The export context.</param>
        /// <returns>Returns true if the file stream columns are equal, false otherwise.</returns>
        public override bool CheckEqualityOnFileStreams(QueryProperty entity, string fileStreamColumnName, System.Xml.XmlReader reader, ImportContext context)
        {
            if (!context.IElementImportInstance.CheckEqualityOnFileStreams(entity, fileStreamColumnName, reader, context))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Removes the child.
        /// </summary>
        /// <param name="entityIdentifier">The entity identifier for the child to remove.</param>
        /// <param name="context">The import context.</param>
        /// <param name="replicationPoint">Active replication point for merging.</param>
        public override void RemoveChildren(EntityIdentifier entityIdentifier, ImportContext context, ReplicationPointInformation replicationPoint)
        {
            context.IElementImportInstance.RemoveChildren(entityIdentifier, context, replicationPoint);
        }

        /// <summary>
        /// Gets xml attributes and adds entity specific attributes to use for performing comparison.
        /// </summary>
        /// <param name="xmlAttributes">The XML attributes.</param>
        /// <param name="context">The context.</param>
        public override Dictionary<string, string> GetAttributes(Dictionary<string, string> xmlAttributes, ImportContext context)
        {
            // A fresh dictionary is built so the caller's attributes are not altered.
            // Dictionary.Add throws ArgumentException if the base result already holds one of the
            // names added below.
            var result = new Dictionary<string, string>();

            foreach (var attribute in context.IElementImportInstance.GetAttributes(xmlAttributes, context))
            {
                result.Add(attribute.Key, attribute.Value);
            }

            // Missing attributes are filled with the text form of the default UpdateAttributes
            // would apply. This way a comparison sees the same value an update would store.
            if (xmlAttributes.ContainsKey("DisplayName"))
            {
                result.Add("DisplayName", xmlAttributes["DisplayName"]);
            }
            else
            {
                result.Add("DisplayName", string.Empty);
            }
            if (xmlAttributes.ContainsKey("PropertyKind"))
            {
                result.Add("PropertyKind", xmlAttributes["PropertyKind"]);
            }
            else
            {
                result.Add("PropertyKind", context.XmlEnumConvert.ToString(default(EntityEnums.QueryPropertyKind)));
            }
            if (xmlAttributes.ContainsKey("SortIndex"))
            {
                result.Add("SortIndex", xmlAttributes["SortIndex"]);
            }
            else
            {
                result.Add("SortIndex", System.Xml.XmlConvert.ToString(0L));
            }
            if (xmlAttributes.ContainsKey("SortOrder"))
            {
                result.Add("SortOrder", xmlAttributes["SortOrder"]);
            }
            else
            {
                result.Add("SortOrder", context.XmlEnumConvert.ToString(default(EntityEnums.SortOrderKind)));
            }
            if (xmlAttributes.ContainsKey("DateTimeFormat"))
            {
                result.Add("DateTimeFormat", xmlAttributes["DateTimeFormat"]);
            }
            else
            {
                result.Add("DateTimeFormat", context.XmlEnumConvert.ToString(default(EntityEnums.DateTimeFormat)));
            }
            if (xmlAttributes.ContainsKey("IsHidden"))
            {
                result.Add("IsHidden", xmlAttributes["IsHidden"]);
            }
            else
            {
                // XmlConvert.ToString(false) produces "false", which matches what ToBoolean reads
                // back.
                result.Add("IsHidden", System.Xml.XmlConvert.ToString(false));
            }

            return result;
        }

        /// <summary>
        /// Gets XML references and adds entity specific references to use for performing comparison.
        /// </summary>
        /// <param name="xmlReferences">The XML references.</param>
        /// <param name="context">The context.</param>
        public override Dictionary<string, string> GetReferences(Dictionary<string, string> xmlReferences, ImportContext context)
        {
            // This follows the same pattern as GetAttributes: the base references come first. A
            // duplicate name makes Add throw.
            var result = new Dictionary<string, string>();

            foreach (var reference in context.IElementImportInstance.GetReferences(xmlReferences, context))
            {
                result.Add(reference.Key, reference.Value);
            }

            // References are copied only when present. There is no default, because an absent key
            // means "no link".
            if (xmlReferences.ContainsKey("QueryJoin"))
            {
                result.Add("QueryJoin", xmlReferences["QueryJoin"]);
            }
            if (xmlReferences.ContainsKey("QueryType"))
            {
                result.Add("QueryType", xmlReferences["QueryType"]);
            }

            return result;
        }

        /// <summary>
        /// Reads the child entities and performs all needed actions.
        /// </summary>
        /// <param name="entityIdentifier">The entity identifier for this element.</param>
        /// <param name="context">The import context.</param>
        public override void ReadChildEntities(EntityIdentifier entityIdentifier, ImportContext context)
        {
            context.IElementImportInstance.ReadChildEntities(entityIdentifier, context);
        }

        /// <summary>
        /// Converts an attribute value from the import file into the typed value of the entity attribute.
        /// </summary>
        /// <param name="attributeName">The name of the attribute.</param>
        /// <param name="attributeValue">The attribute value from the import file.</param>
        /// <param name="context">The import context.</param>
        /// <param name="value">The converted value.</param>
        /// <returns>True if the attribute is known, false otherwise.</returns>
        public override bool TryGetValue(string attributeName, string attributeValue, ImportContext context, out object value)
        {
            // The value stays null whenever the name is unknown and false is returned.
            value = null;
            // Own attribute names are checked first, so the common element import sees only names
            // this type does not handle. The conversions throw on malformed text in the same way
            // UpdateAttributes does.
            if (attributeName == "DisplayName")
            {
                value = attributeValue;
                return true;
            }
            if (attributeName == "PropertyKind")
            {
                value = context.XmlEnumConvert.ToEnum<EntityEnums.QueryPropertyKind>(attributeValue);
                return true;
            }
            if (attributeName == "SortIndex")
            {
                value = System.Xml.XmlConvert.ToInt64(attributeValue);
                return true;
            }
            if (attributeName == "SortOrder")
            {
                value = context.XmlEnumConvert.ToEnum<EntityEnums.SortOrderKind>(attributeValue);
                return true;
            }
            if (attributeName == "DateTimeFormat")
            {
                value = context.XmlEnumConvert.ToEnum<EntityEnums.DateTimeFormat>(attributeValue);
                return true;
            }
            if (attributeName == "IsHidden")
            {
                value = System.Xml.XmlConvert.ToBoolean(attributeValue);
                return true;
            }
            // Names unknown here are delegated, and the common element import's converted value is
            // passed through.
            if (context.IElementImportInstance.TryGetValue(attributeName, attributeValue, context, out value))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Gets the last revision id for an entity.
        /// </summary>
        /// <param name="entity">The entity to get the revision id for.</param>
        /// <param name="context">The import context.</param>
        /// <returns>The revision id</returns>
        public override long GetLastRevisionId(QueryProperty entity, ImportContext context)
        {
            // When the record has a revision history, the id of its latest revision point is used.
            var lastRevision = entity.GetLastRevision(context.NHibernateSession);
            if (lastRevision != null)
            {
                return lastRevision.QueryPropertyRevisionPointId;
            }
            // A record with no revision falls back to the id the base class gives.
            return base.GetLastRevisionId(entity, context);
        }

        /// <summary>
        /// Initializes the specified context.
        /// </summary>
        /// <param name="context">The context.</param>
        public override void Initialize(ImportContextBase context)
        {
            // Deleted records are registered only when this is not a RestoreUserData import and
            // local changes are always kept. Registering them here, before any element is read,
            // lets the merge see that a record was deleted in the target project. That deletion is
            // then kept rather than the record being recreated from the file.
            if (context.Configuration.ImportMode != Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.ImportMode.RestoreUserData
                && context.Configuration.ConflictResolutionMode == ConflictResolutionMode.AlwaysKeepLocalChanges)
            {
                // handle deletions, since we want to keep local changes but apply whatever we can
                foreach (QueryPropertyRevision entityRevision in QueryPropertyRevisionExtension.GetDeletedEntities(default(QueryProperty), context.NHibernateSession, context.TargetProjectUuid))
                {
                    // The record is identified by its stored id and the revision point of its
                    // deletion. The uuid, ouid and cuid slots are passed empty because the deleted
                    // revision is looked up by id here.
                    var entityIdentifier = new EntityRevisionImportIdentifier(typeof(QueryProperty), entityRevision.QueryPropertyId, string.Empty, string.Empty, string.Empty, entityRevision.QueryPropertyRevisionPointId);
                    context.ImportInformation.AddDeletedEntity(entityIdentifier);
                }
            }
        }

        /// <summary>
        /// Gets the names of references.
        /// </summary>
        /// <param name="context">The import context.</param>
        /// <returns>Returns the reference names.</returns>
        public override IEnumerable<string> GetReferenceNames(ImportContext context)
        {
            // Common element reference names come first, followed by the two links of this type.
            foreach (var reference in context.IElementImportInstance.GetReferenceNames(context))
            {
                yield return reference;
            }
            yield return "QueryJoin";
            yield return "QueryType";
        }

        /// <summary>
        /// Gets the names of attributes.
        /// </summary>
        /// <param name="context">The import context.</param>
        /// <returns>Returns the attribute names.</returns>
        public override IEnumerable<string> GetAttributeNames(ImportContext context)
        {
            // For attributes, the order is reversed: this type's own names come first, followed by
            // the common element names.
            yield return "DisplayName";
            yield return "PropertyKind";
            yield return "SortIndex";
            yield return "SortOrder";
            yield return "DateTimeFormat";
            yield return "IsHidden";

            foreach (var reference in context.IElementImportInstance.GetAttributeNames(context))
            {
                yield return reference;
            }
        }

        /// <summary>
        /// Gets the children that should be imported after the element itself has been fixed.
        /// </summary>
        /// <param name="context">The import context.</param>
        /// <returns>Returns the names of the child collections.</returns>
        public override IEnumerable<string> GetSingleChildCollectionNames(ImportContext context)
        {
            // A query property adds no collections that must be imported after the element itself.
            foreach (var collection in context.IElementImportInstance.GetSingleChildCollectionNames(context))
            {
                yield return collection;
            }
        }

        /// <summary>
        /// Sets required references to null when target is a dictionary the source entity references are conflicting with.
        /// </summary>
        /// <param name="entity">Entity to be updated.</param>
        /// <param name="context">The context.</param>
        public override void ResetRequiredReferences(QueryProperty entity, ImportContext context)
        {
            // This type has no required references of its own to reset.
            context.IElementImportInstance.ResetRequiredReferences(entity, context);
        }

        /// <summary>
        /// Ensure attribute default value if attribute does not exist in the given collection of attributes
        /// </summary>
        /// <param name="attributes">Collection of attributes</param>
        /// <param name="context">The context.</param>
        public override void EnsureAttributeExists(Dictionary<string, string> attributes, ImportContext context)
        {
            // There are no type-specific defaults here. The base class fills in any missing
            // attributes.
            base.EnsureAttributeExists(attributes, context);
        }
    }
}
