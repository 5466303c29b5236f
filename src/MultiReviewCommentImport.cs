namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
    using System.Collections.Generic;
    using System.Xml;

    using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
    using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;

    #region " *** Main Class MultiReviewCommentImport *** "

    /// <summary>
    /// Import class to import Xmi
    /// </summary>
    public class MultiReviewCommentImport : EntityImportBase<MultiReviewComment, ImportContext>
    {
        public override RequiredReferencesState UpdateRequiredReferences(MultiReviewComment entity,
            object entityId, string oldId, EntityIdentifier parentEntity, string parentChildPropertyName,
            Dictionary<string, string> references, XmlReader xmlReader,
            ElementImportMode elementImportMode, ImportContext context)
        {
            // Update required references of the depends relationship
            if (RequiredReferencesState.Failure == context.IDependsRelationshipImportInstance.UpdateRequiredReferences
                (entity, entityId, oldId, parentEntity, parentChildPropertyName, references, xmlReader, elementImportMode, context))
            {
                return RequiredReferencesState.Failure;
            }

            return RequiredReferencesState.Success;
        }

        /// <summary>
        /// <para>Update the attribute value of the multi review comment entity according to the data in the import file.</para>
        /// <para>The attribute values in the import file are assigned to the session-independent (shelved) version of 
        /// the multi review comment entity.</para>
        /// </summary>
        /// <param name="entity">The session-independent instance of type MultiReviewComment. Its attributes will be updated.</param>
        /// <param name="attributes">The dictionary of values loaded from the import file. Attribute values are stored under their attribute 
        /// names (key).</param>
        /// <param name="context">The current import context containing all necessary information.</param>
        public override void UpdateAttributes(MultiReviewComment entity, Dictionary<string, string> attributes, ImportContext context)
        {
            // Attributes shared with the depends relationship are applied before this type's own
            // attributes. Any that the base importer also sets are then overwritten by the
            // assignments below.
            context.IDependsRelationshipImportInstance.UpdateAttributes(entity, attributes, context);
            // Attributes on this list are left untouched, so the stored value survives the merge
            // even when the import file has a different value or none.
            IList<string> attributesToIgnore = this.GetAttributesToIgnoreByUpdate(entity, context);

            // A missing IsNecessary attribute resets the flag to false, not to its stored value.
            // This matches the default that GetAttributes writes.
            if (ExecuteAttributeMerge("IsNecessary", attributesToIgnore))
            {
                if (attributes.ContainsKey("IsNecessary"))
                {
                    // XmlConvert.ToBoolean accepts only "true", "false", "1" and "0", with
                    // surrounding whitespace allowed. Any other text throws a FormatException and
                    // aborts this update.
                    entity.IsNecessary = System.Xml.XmlConvert.ToBoolean(attributes["IsNecessary"]);
                }
                else
                {
                    entity.IsNecessary = false;
                }
            }

            // A missing Comment attribute clears the stored comment to null. GetAttributes does
            // not supply a default for it.
            if (ExecuteAttributeMerge("Comment", attributesToIgnore))
            {
                if (attributes.ContainsKey("Comment"))
                {
                    entity.Comment = attributes["Comment"];
                }
                else
                {
                    entity.Comment = null;
                }
            }

            // Same rule as Comment: when the attribute is absent, the stored value is cleared to
            // null.
            if (ExecuteAttributeMerge("CumulativeReviewComments", attributesToIgnore))
            {
                if (attributes.ContainsKey("CumulativeReviewComments"))
                {
                    entity.CumulativeReviewComments = attributes["CumulativeReviewComments"];
                }
                else
                {
                    entity.CumulativeReviewComments = null;
                }
            }
        }

        /// <summary>
        /// <para>Update the file stream content of the multi review comment entity according to the data in the import file.</para>
        /// <para>The contents that was read from the import file is assigned to the session-independent (shelved) version of 
        /// the multi review comment entity.</para>
        /// </summary>
        /// <param name="entity">The session-independent instance of type MultiReviewComment. Its contents will be updated.</param>
        /// <param name="reader">The XmlReader streaming the import file.</param>
        /// <param name="context">The current import context containing all necessary information.</param>
        public override void ReadFileStreamReference(MultiReviewComment entity, XmlReader reader, ImportContext context)
        {
            // This type has no file stream content of its own, so reading is done entirely by the
            // depends relationship.
            context.IDependsRelationshipImportInstance.ReadFileStreamReference(entity, reader, context);
        }

        /// <summary>
        /// <para>Update the file stream content of the multi review comment entity according to the data in the import file.</para>
        /// <para>The contents that was read from the import file is assigned to the session-independent (shelved) version of 
        /// the multi review comment entity.</para>
        /// </summary>
        /// <param name="entity">The session-independent instance of type MultiReviewComment. Its contents will be updated.</param>
        /// <param name="fileStreamColumnName">The column name in the database (= name of the XML attribute) that is used to persist this
        /// file stream content.</param>
        /// <param name="reader">The XmlReader streaming the import file.</param>
        /// <param name="context">The current import context containing all necessary information.</param>
        public override void UpdateFileStream(MultiReviewComment entity, string fileStreamColumnName, XmlReader reader,
            ImportContext context)
        {
            // File stream columns belong to the depends relationship, so the column name is passed
            // through unchanged.
            context.IDependsRelationshipImportInstance.UpdateFileStream(entity, fileStreamColumnName, reader, context);
        }

        /// <summary>
        /// <para>Update the required and optional references of the multi review comment entity according to the data in the
        /// import file.</para>
        /// <para>References are performed using instances of type reference dictionary. Keys that are mapped to
        /// identifiers (such as UUID, OUID) are stored in the shelved session.</para>
        /// </summary>
        /// <param name="entity">The session-independent instance of type MultiReviewComment. Its references will be updated.</param>
        /// <param name="oldId">The old ID of the multi review comment.</param>
        /// <param name="references">The dictionary of references loaded from the import file.</param>
        /// <param name="removeReferences">True, if the references should be removed, false if they should be added.</param>
        /// <param name="context">The current import context containing all necessary information.</param>
        public override void UpdateReferences(MultiReviewComment entity, string oldId, Dictionary<string, string> references,
            bool removeReferences, ImportContext context)
        {
            // The same call serves both adding and removing references, as selected by
            // removeReferences. This type holds no references of its own.
            context.IDependsRelationshipImportInstance.UpdateReferences(entity, oldId, references, 
                removeReferences, context);
        }

        /// <summary>
        /// <para>Merges a child that is currently just read from an Xmi import file (that is positioned at the XML
        /// element containing the child's data).</para>
        /// <para>Child elements have to return their result state and the encountered node type. Either the child element
        /// has been completely read (full return value), or only the parent-child relation has been merged and the reader needs
        /// to proceed to read the actual child data (parent assignment return value).</para>
        /// </summary>
        /// <param name="xmlReader">The XmlReader streaming the import file.</param>
        /// <param name="entityIdentifier">The entity identifier of the child element. May be a StubIdentifier or a ToProjectPathIdentifier.</param>
        /// <param name="xmiId">The ID of the child, or null, if the value is not specified in the import data.</param>
        /// <param name="uuid">The UUID of the child, or null, if the value is not specified in the import data.</param>
        /// <param name="ouid">The OUID of the child, or null, if the value is not specified in the import data.</param>
        /// <param name="cuid">The CUID of the child, or null, if the value is not specified in the import data.</param>
        /// <param name="context">The current import context containing all necessary information.</param>
        /// <param name="parentImportMode">The import mode of the parent element.</param>
        /// <returns>The result state of the merge.</returns>
        public override ChildMergeState MergeChildElement(XmlReader xmlReader, EntityIdentifier entityIdentifier, string xmiId,
            string uuid, string ouid, string cuid, ImportContext context, ElementImportMode parentImportMode)
        {
            // The depends relationship importer gets the first chance to consume the child
            // element.
            ChildMergeState state = context.IDependsRelationshipImportInstance.MergeChildElement(xmlReader, entityIdentifier, xmiId, uuid, ouid, cuid, 
                context, parentImportMode);
            // Full success means the base importer read the child completely, and failure means
            // the merge cannot continue. In both cases the reader's position belongs to the base
            // importer, so the state is returned unchanged.
            if ((ChildMergeState.FullSuccess == state) || (ChildMergeState.Failure == state))
            {
                return state;
            }

            // Elements from any namespace other than the configured entities namespace are not
            // treated as entities. They are reported as partially merged.
            if (xmlReader.NamespaceURI != context.Configuration.EntitiesNamespace)
            {
                return ChildMergeState.PartialSuccess;
            }

            // An element in the entities namespace that has no type name cannot be mapped to an
            // importer, so the import stops with an ImportException.
            if (null == this.GetEntityTypeName(xmlReader))
            {
                throw new ImportException("Child entity must provide a type name.");
            }


            // Even for a valid entity element, only partial success is reported. The reader still
            // has to move on to the child's data.
            return ChildMergeState.PartialSuccess;
        }

        /// <summary>
        /// Assigns the parent object to the given entity.
        /// </summary>
        /// <param name="entity">The session-independent instance of type MultiReviewComment. The parent will be assigned to this instance.</param>
        /// <param name="parent">The parent object to be assigned.</param>
        /// <param name="parentChildPropertyName">The name of the asigned child array property in the parent.</param>
        /// <param name="context">The current import context containing all necessary information.</param>
        public override void SetParent(MultiReviewComment entity, object parent, string parentChildPropertyName, ImportContext context)
        {
            // The parent link is stored through the depends relationship, so this type keeps no
            // parent state itself.
            context.IDependsRelationshipImportInstance.SetParent(entity, parent, parentChildPropertyName, context);
        }

        /// <summary>
        /// Checks if the multi review comment supports unique identifiers. Usually, each multi review comment that is imported
        /// into the configuration management has to support UUIDs, OUIDs and CUIDs.
        /// </summary>
        /// <param name="context">The current import context containing all necessary information.</param>
        /// <returns>True, if the multi review comment supports UUIDs, OUIDs and CUIDs. False, if these identifiers are not supported. This is not
        /// usually the case.</returns>
        public override bool SupportsUniqueIdentifiers(ImportContext context)
        {
            // Identifier support follows the depends relationship, so this type and the base
            // importer always give the same answer.
            return context.IDependsRelationshipImportInstance.SupportsUniqueIdentifiers(context);
        }

        /// <summary>
        /// Assigns the given UUID to the multi review comment.
        /// </summary>
        /// <param name="entity">The session-independent instance of type MultiReviewComment. The UUID will be assigned to this instance.</param>
        /// <param name="uuid">The UUID of the current node.</param>
        /// <param name="context">The current import context containing all necessary information.</param>
        public override void SetUuid(MultiReviewComment entity, string uuid, ImportContext context)
        {
            // All identifier setters and getters pass the same entity, cast to the depends
            // relationship interface, so the identifiers are stored there.
            context.IDependsRelationshipImportInstance.SetUuid(entity, uuid, context);
        }

        /// <summary>
        /// Gets the UUID of the given multi review comment.
        /// </summary>
        /// <param name="entity">The session-independent instance of type MultiReviewComment. The UUID will be obtained from this instance.</param>
        /// <param name="context">The current import context containing all necessary information.</param>
        /// <returns>The UUID of the multi review comment, or null in case unique identifiers are not supported.</returns>
        public override string GetUuid(MultiReviewComment entity, ImportContext context)
        {
            return context.IDependsRelationshipImportInstance.GetUuid(entity, context);
        }

        /// <summary>
        /// Assigns the given OUID to the multi review comment.
        /// </summary>
        /// <param name="entity">The session-independent instance of type MultiReviewComment. The OUID will be assigned to this instance.</param>
        /// <param name="ouid">The OUID of the multi review comment.</param>
        /// <param name="context">The current import context containing all necessary information.</param>
        public override void SetOuid(MultiReviewComment entity, string ouid, ImportContext context)
        {
            context.IDependsRelationshipImportInstance.SetOuid(entity, ouid, context);
        }

        /// <summary>
        /// Gets the OUID of the given multi review comment.
        /// </summary>
        /// <param name="entity">The session-independent instance of type MultiReviewComment. The OUID will be obtained from this instance.</param>
        /// <param name="context">The current import context containing all necessary information.</param>
        /// <returns>The OUID of the multi review comment, or null in case unique identifiers are not supported.</returns>
        public override string GetOuid(MultiReviewComment entity, ImportContext context)
        {
            return context.IDependsRelationshipImportInstance.GetOuid(entity, context);
        }

        /// <summary>
        /// Assigns the given CUID to the multi review comment.
        /// </summary>
        /// <param name="entity">The session-independent instance of type MultiReviewComment. The CUID will be assigned to this instance.</param>
        /// <param name="cuid">The CUID of the multi review comment.</param>
        /// <param name="context">The current import context containing all necessary information.</param>
        public override void SetCuid(MultiReviewComment entity, string cuid, ImportContext context)
        {
            context.IDependsRelationshipImportInstance.SetCuid(entity, cuid, context);
        }

        /// <summary>
        /// Gets the CUID of the given multi review comment.
        /// </summary>
        /// <param name="entity">The session-independent instance of type MultiReviewComment. The CUID will be obtained from this instance.</param>
        /// <param name="context">The current import context containing all necessary information.</param>
        /// <returns>The CUID of the multi review comment, or null in case unique identifiers are not supported.</returns>
        public override string GetCuid(MultiReviewComment entity, ImportContext context)
        {
            return context.IDependsRelationshipImportInstance.GetCuid(entity, context);
        }

        /// <summary>
        /// Sets the is stub flag of the given multi review comment.
        /// </summary>
        /// <param name="entity">The session-independent instance of type MultiReviewComment. The is stub flag will be assigned to this instance.</param>
        /// <param name="value">True, if the multi review comment is a stub. False, otherwise.</param>
        /// <param name="context">The current import context containing all necessary information.</param>
        public override void SetIsStub(MultiReviewComment entity, bool value, ImportContext context)
        {
            // The stub flag is kept on the depends relationship part of the entity.
            context.IDependsRelationshipImportInstance.SetIsStub(entity, value, context);
        }

        /// <summary>
        /// Checks if the given element is a single element that has the multi review comment as parent. This method is
        /// called when a child element of the multi review comment is read from the Xmi file.
        /// </summary>
        /// <param name="localName">The local name of the element that is inspected.</param>
        /// <param name="context">The current import context containing all necessary information.</param>
        /// <returns>True, if the element is a single child element of the multi review comment, false otherwise.</returns>
        public override bool IsXmiChildElement(string localName, ImportContext context)
        {
            // This type declares no single child elements of its own, so the answer comes entirely
            // from the depends relationship.
            if (context.IDependsRelationshipImportInstance.IsXmiChildElement(localName, context))
            {
                return true;
            }

            return false;
        }        

        /// <summary>
        /// Checks if the given multi review comment (that is available in the current project) was modified in the actual project state compared
        /// to the given revision point.
        /// </summary>
        /// <param name="entity">The multi review comment.</param>
        /// <param name="context">The current import context containing all necessary information.</param>
        /// <param name="mergeReplicationPoint">The replication point obtained by the act of merging.</param>
        /// <returns>True, if the multi review comment was modified in the target project.</returns>
        public override bool CheckForModificationsOnTarget(MultiReviewComment entity, ImportContext context, 
            ReplicationPointInformation mergeReplicationPoint)
        {
            // Load the revision of the MultiReviewComment at the replication point that was generated when the configuration file was exported
            MultiReviewCommentRevision originalRevision = entity.GetRevisionByRevisionPointId(
                context.NHibernateSession, mergeReplicationPoint.Id);

            // A missing revision at the replication point counts as "not modified". Otherwise the
            // record counts as modified only when its current version is higher than the version
            // stored at that point. For example, a stored EntityVersion of 3 against a current
            // Version of 5 gives true, and 5 against 5 gives false.
            if ((null != originalRevision) && (originalRevision.EntityVersion < entity.Version))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Checks if the multi review comment (that is available in the current project) is equal to the given attribute dictionary.
        /// This is used to check equality of the multi review comment when a merge is carried out between two projects that have a
        /// common substantial revision point commit.
        /// </summary>
        /// <param name="entity">The multi review comment.</param>
        /// <param name="attributes">The dictionary containing the multi review comment data to check.</param>
        /// <param name="context">The current import context containing all necessary information.</param>
        /// <returns>True, if the attributes match, false otherwise.</returns>
        public override bool CheckEqualityOnAttributes(MultiReviewComment entity, Dictionary<string, string> attributes, ImportContext context)
        {
            // The same ignore list as in UpdateAttributes is used, so attributes skipped during an
            // update are also skipped when checking equality.
            IList<string> attributesToIgnore = this.GetAttributesToIgnoreByUpdate(entity, context);

            if (ExecuteAttributeMerge("IsNecessary", attributesToIgnore))
            {
                if (attributes.ContainsKey("IsNecessary"))
                {
                    // The incoming value is parsed with the same XmlConvert rules as in
                    // UpdateAttributes, so "1" and "true" compare equal to a stored true.
                    if (entity.IsNecessary != System.Xml.XmlConvert.ToBoolean(attributes["IsNecessary"]))
                    {
                        return false;
                    }
                }
                else if (entity.IsNecessary == true)
                {
                    return false;
                }
            }

            if (ExecuteAttributeMerge("Comment", attributesToIgnore))
            {
                if (attributes.ContainsKey("Comment"))
                {
                    // String inequality here is ordinal and case-sensitive, and an empty string
                    // differs from null. For example, a stored null against an incoming "" returns
                    // false.
                    if (entity.Comment != attributes["Comment"])
                    {
                        return false;
                    }
                }
                else if (entity.Comment != null)
                {
                    return false;
                }
            }

            if (ExecuteAttributeMerge("CumulativeReviewComments", attributesToIgnore))
            {
                if (attributes.ContainsKey("CumulativeReviewComments"))
                {
                    if (entity.CumulativeReviewComments != attributes["CumulativeReviewComments"])
                    {
                        return false;
                    }
                }
                else if (entity.CumulativeReviewComments != null)
                {
                    return false;
                }
            }
            // The shared depends relationship attributes are compared last. They are reached only
            // if all of this type's own attributes matched, so the first difference found decides
            // the result.
            if (false == context.IDependsRelationshipImportInstance.CheckEqualityOnAttributes(entity, attributes, context))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Checks if the multi review comment (that is available in the current project) is equal to the given reference dictionary.
        /// This is used to check equality of the multi review comment when a merge is carried out between two projects that have a
        /// common substantial revision point commit.
        /// </summary>
        /// <param name="entity">The multi review comment.</param>
        /// <param name="references">The dictionary containing the multi review comment data to check.</param>
        /// <param name="context">The current import context containing all necessary information.</param>
        /// <returns>
        /// <para>Full success, if the references match.</para>
        /// <para>Partial success, if required references are different.</para>
        /// <para>Failure, if optional references are different.</para>
        /// </returns>
        public override ComparisionState CheckEqualityOnReferences(MultiReviewComment entity, Dictionary<string, string> references,
            ImportContext context)
        {
            ComparisionState state = context.IDependsRelationshipImportInstance.CheckEqualityOnReferences(entity, 
                references, context);
            // Any state other than full success from the depends relationship is passed through
            // unchanged. Only a full match on the shared references counts as a full match here.
            if (state != ComparisionState.FullSuccess)
            {
                return state;
            }       
            return ComparisionState.FullSuccess;
        }

        /// <summary>
        /// Checks if the multi review comment (that is available in the current project) is equal to its state stored in
        /// the import file (stored in the Xml reader).
        /// This is used to check equality of the multi review comment's file stream when a merge is carried out between two projects that have a
        /// common substantial revision point commit.
        /// </summary>
        /// <param name="entity">The multi review comment.</param>
        /// <param name="reader">The Xml reader containing the data for the multi review comment.</param>
        /// <param name="context">The current import context containing all necessary information.</param>
        /// <returns>
        /// <para>Full success, if the file streams match.</para>
        /// <para>Partial success, if a file stream exists in the Xml data that does not exist in the multi review comment.</para>
        /// <para>Failure, if an error occurs.</para>
        /// </returns>
        public override ComparisionState PerformPreliminaryFileStreamCheck(MultiReviewComment entity, XmlReader reader, ImportContext context)
        {
            ComparisionState state = context.IDependsRelationshipImportInstance.PerformPreliminaryFileStreamCheck(entity, 
                reader, context);
            // The preliminary file stream check rests entirely on the depends relationship,
            // because this type has no file streams of its own.
            if (state != ComparisionState.FullSuccess)
            {
                return state;
            }
            return ComparisionState.FullSuccess;
        }

        /// <summary>
        /// Checks if the multi review comment (that is available in the current project) is equal to its state stored in
        /// the import file (stored in the Xml reader).
        /// This is used to check equality of the multi review comment's file stream when a merge is carried out between two projects that have a
        /// common substantial revision point commit.
        /// </summary>
        /// <param name="entity">The multi review comment.</param>
        /// <param name="fileStreamColumnName">The name of the file stream as stored in the database.</param>
        /// <param name="reader">The Xml reader containing the data for the multi review comment.</param>
        /// <param name="context">The current import context containing all necessary information.</param>
        /// <returns>True, if the file streams are equal</returns>
        public override bool CheckEqualityOnFileStreams(MultiReviewComment entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
        {
            // File stream equality is decided by the depends relationship alone.
            if (false == context.IDependsRelationshipImportInstance.CheckEqualityOnFileStreams(entity, fileStreamColumnName, 
                reader, context))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Gets the attributes of an xml element. This method is invoked when an import is performed since at that time, the actual
        /// object is not available from the session.
        /// </summary>
        /// <param name="xmlAttributes">The XML dictionary containing all attributes with their values.</param>
        /// <param name="context">The current import context containing all necessary information.</param>
        /// <returns>A dictionary that contains the attributes that are copied into the entity object. Attributes are
        /// used with their attribute names.</returns>
        public override Dictionary<string, string> GetAttributes(Dictionary<string, string> xmlAttributes, ImportContext context)
        {
            // A new dictionary is built, so the caller's xmlAttributes stay unchanged.
            Dictionary<string, string> dictionary = new Dictionary<string, string>();

            // Dictionary.Add throws an ArgumentException on a duplicate key. The names returned by
            // the depends relationship must therefore never include IsNecessary, Comment or
            // CumulativeReviewComments.
            foreach (KeyValuePair<string, string> pair in context.IDependsRelationshipImportInstance.GetAttributes(xmlAttributes, context))
            {
                dictionary.Add(pair.Key, pair.Value);
            }

            if (true == xmlAttributes.ContainsKey("IsNecessary"))
            {
                dictionary.Add("IsNecessary", xmlAttributes["IsNecessary"]);
            }
            else
            {
                // The default is written with XmlConvert, so it reads back through
                // XmlConvert.ToBoolean in UpdateAttributes and TryGetValue. A missing flag
                // therefore always arrives downstream as an explicit false.
                dictionary.Add("IsNecessary", System.Xml.XmlConvert.ToString(false));
            }
            // Comment and CumulativeReviewComments get no default. Their absence from the
            // dictionary is what makes UpdateAttributes assign null.
            if (true == xmlAttributes.ContainsKey("Comment"))
            {
                dictionary.Add("Comment", xmlAttributes["Comment"]);
            }
            if (true == xmlAttributes.ContainsKey("CumulativeReviewComments"))
            {
                dictionary.Add("CumulativeReviewComments", xmlAttributes["CumulativeReviewComments"]);
            }
            return dictionary;
        }

        /// <summary>
        /// Gets the required and optional references of an xml node from a given XML dictionary. This method is invoked when an
        /// import is performed since at that time, the actual object is not available from the session.
        /// </summary>
        /// <param name="xmlReferences">The XML dictionary containing all references of the current node (mapping from name to
        /// link ID string). The original definition of the link ID string can be obtained by querying the import information that is
        /// passed in the import context.</param>
        /// <param name="context">The current import context containing all necessary information.</param>
        /// <returns>A dictionary of reference groups. The key of each group is used as key for the dictionary value that contains
        /// a dictionary that maps from link ID string to instance of type Xml attribute.</returns>
        public override Dictionary<string, string> GetReferences(Dictionary<string, string> xmlReferences, ImportContext context)
        {
            // Only the depends relationship contributes references, copied into a new dictionary.
            // A duplicate key from the base importer would make Add throw.
            Dictionary<string, string> dictionary = new Dictionary<string, string>();

            foreach (KeyValuePair<string, string> pair in context.IDependsRelationshipImportInstance.GetReferences(xmlReferences, context))
            {
                dictionary.Add(pair.Key, pair.Value);
            }

            return dictionary;
        }

        /// <summary>
        /// Reads all child entities of the current entity.
        /// </summary>
        /// <param name="entityIdentifier">The entity identifier of this entity.</param>
        /// <param name="context">The current import context containing all necessary information.</param>
        public override void ReadChildEntities(EntityIdentifier entityIdentifier, ImportContext context)
        {
            // This type declares no child entities, so only the depends relationship's children
            // are read.
            context.IDependsRelationshipImportInstance.ReadChildEntities(entityIdentifier, context);
        }

        /// <summary>
        /// Removes all children of the multi review comment. This is used when the multi review comment is modified in
        /// remove mode.
        /// </summary>
        /// <param name="entityIdentifier">The entity identifier of the multi review comment.</param>
        /// <param name="context">The current import context containing all necessary information.</param>
        /// <param name="replicationPoint">The replication point information where the multi review comment last changed.</param>
        public override void RemoveChildren(EntityIdentifier entityIdentifier, ImportContext context, 
            ReplicationPointInformation replicationPoint)
        {
            // Removing children in remove mode affects only the children owned through the depends
            // relationship, at the given replication point.
            context.IDependsRelationshipImportInstance.RemoveChildren(entityIdentifier, context, replicationPoint);
        }

        /// <summary>
        /// <para>Converts string attribute data to its .NET type.</para>
        /// <para>This method informs the import logic about the type of the attributes. It must be able
        /// to convert all attributes into their respective .NET types based on the attribute name and
        /// data type.</para>
        /// </summary>
        /// <param name="attributeName">The attribute name.</param>
        /// <param name="attributeValue">The attribute value.</param>
        /// <param name="context">The current import context containing all necessary information.</param>
        /// <param name="value">The .NET value that is generated based on the given string value.</param>
        /// <returns>True, if the passed value was successfully converted, false otherwise.</returns>
        public override bool TryGetValue(string attributeName, string attributeValue, ImportContext context, out object value)
        {
            // The value is set to null first so that it is defined on every path, including the
            // false return at the end.
            value = null;

            // Names are matched with case-sensitive ordinal equality. This type's own attributes
            // are checked before the depends relationship, so they take precedence if a name is
            // shared.
            if (attributeName == "IsNecessary")
            {
                // An unparsable IsNecessary value throws from XmlConvert instead of returning
                // false. Only unknown attribute names lead to a false result.
                value = System.Xml.XmlConvert.ToBoolean(attributeValue);
                return true;
            }
            if (attributeName == "Comment")
            {
                // Text attributes are returned as given, including null or empty values.
                value = attributeValue;
                return true;
            }
            if (attributeName == "CumulativeReviewComments")
            {
                value = attributeValue;
                return true;
            }
            // Unknown names fall through to the depends relationship. On failure, the out value is
            // whatever that call assigned.
            if (true == context.IDependsRelationshipImportInstance.TryGetValue(attributeName, attributeValue, context, out value))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Gets the ID of the last revision point when the MultiReviewComment was modified.
        /// </summary>
        /// <param name="entity">The multi review comment.</param>
        /// <param name="context">The current import context containing all necessary information.</param>
        /// <returns>The revision point ID.</returns>
        public override long GetLastRevisionId(MultiReviewComment entity, ImportContext context)
        {
            // The revision point of the latest stored revision is preferred.
            MultiReviewCommentRevision lastRevision = entity.GetLastRevision(context.NHibernateSession);
            if (lastRevision != null)
            {
                return lastRevision.MultiReviewCommentRevisionPointId;
            }
            // When the record has no revision history, the base implementation supplies the id.
            return base.GetLastRevisionId(entity, context);
        }

        /// <summary>
        /// Initializes the multi review comment import.
        /// </summary>
        /// <param name="context">The import context.</param>
        public override void Initialize(ImportContextBase context)
        {
            // Deleted records are registered only when the import mode is not NORMAL and conflicts
            // are resolved automatically. In every other combination this method does nothing, and
            // no deleted entities are added to the import information.
            if ((context.Configuration.ImportMode != ImportMode.NORMAL) && (context.Configuration.ConflictResolutionMode == ConflictResolutionMode.AUTO))
            {
                // Each revision returned here stands for a review comment deleted in the target
                // project. It is identified by its entity id and the revision point at which it
                // was recorded.
                foreach (MultiReviewCommentRevision multiReviewCommentRevision in MultiReviewCommentRevisionExtension.GetDeletedEntities(null, context.NHibernateSession, context.TargetProjectUuid))
                {
                    // UUID, OUID and CUID are passed as empty strings because only the entity id
                    // and the revision point id come from the revision record.
                    EntityRevisionImportIdentifier entityIdentifier = new EntityRevisionImportIdentifier(typeof(MultiReviewComment),
                        multiReviewCommentRevision.MultiReviewCommentId, string.Empty, string.Empty, string.Empty,
                        multiReviewCommentRevision.MultiReviewCommentRevisionPointId);
                    context.ImportInformation.AddDeletedEntity(entityIdentifier);
                }
            }
        }

        /// <summary>
        /// Gets an enumerator that contains the reference names of all single elements that contain a link. The element name must match
        /// the name in the dictionary class IMultiReviewCommentDictionary.
        /// </summary>
        /// <param name="context">The current import context containing all necessary information.</param>
        /// <returns>An enumerator that returns all reference names of all single elements that contain a link.</returns>
        public override IEnumerable<string> GetReferenceNames(ImportContext context)
        {
            // This is a lazy iterator, so the depends relationship is queried only when the caller
            // enumerates the result, and again on each enumeration.
            foreach (string res in context.IDependsRelationshipImportInstance.GetReferenceNames(context))
            {
                yield return res;
            }
        }

        /// <summary>
        /// Gets an enumerator that contains the attribute names of all single elements that have an attribute for which no links are stored.
        /// The element name must match the name in the dictionary class ISingleElementDictionary.
        /// </summary>
        /// <param name="context">The current import context containing all necessary information.</param>
        /// <returns>An enumerator that returns all attribute names of all single elements without a link.</returns>
        public override IEnumerable<string> GetAttributeNames(ImportContext context)
        {
            // This type's own attribute names are yielded before the shared names from the depends
            // relationship. They must stay in step with the keys handled in UpdateAttributes,
            // GetAttributes and TryGetValue.
            yield return "IsNecessary";
            yield return "Comment";
            yield return "CumulativeReviewComments";
            foreach (string res in context.IDependsRelationshipImportInstance.GetAttributeNames(context))
            {
                yield return res;
            }
        }

        /// <summary>
        /// Gets an enumerator that contains the names of all single child elements that do not contain a link.
        /// The element name must match the name in the dictionary class IMultiReviewCommentDictionary.
        /// </summary>
        /// <param name="context">The current import context containing all necessary information.</param>
        /// <returns>An enumerator that returns all names of all single child elements without a link.</returns>
        public override IEnumerable<string> GetSingleChildCollectionNames(ImportContext context)
        {
            // This type adds no child collections, so only the depends relationship's names are
            // returned, and lazily.
            foreach (string res in context.IDependsRelationshipImportInstance.GetSingleChildCollectionNames(context))
            {
                yield return res;
            }
        }

        /// <summary>
        /// Resets the required references of the given multi review comment.
        /// </summary>
        /// <param name="entity">The session-independent instance of type MultiReviewComment. The required references will be reset.</param>
        /// <param name="context">The current import context containing all necessary information.</param>
        public override void ResetRequiredReferences(MultiReviewComment entity, ImportContext context)
        {
            // Required references live only on the depends relationship, so resetting them is left
            // entirely to that importer.
            context.IDependsRelationshipImportInstance.ResetRequiredReferences(entity, context);
        }

        /// <summary>
        /// Ensures that the attributes dictionary contains all known attributes. This used by certain import modes that have to use
        /// attribute values of objects in a session.
        /// </summary>
        /// <param name="attributes">The attributes dictionary.</param>
        /// <param name="context">The current import context containing all necessary information.</param>
        public override void EnsureAttributeExists(Dictionary<string, string> attributes, ImportContext context)
        {
            // This type adds nothing beyond the base behaviour. IsNecessary is already defaulted
            // separately in GetAttributes.
            base.EnsureAttributeExists(attributes, context);
        }

    }
    #endregion
}
