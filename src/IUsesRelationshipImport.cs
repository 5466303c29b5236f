namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
    using System;
    using System.Collections.Generic;
    using System.Reflection;
    using System.Xml;
	using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
	using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
    using Ixtevo.Objectif.Components.EntityComponent.Entities;

    /// <summary>
    /// Class for importing objects of type IUsesRelationship.
    /// </summary>
    public class IUsesRelationshipImport : EntityImportBase<IUsesRelationship, ImportContext>
    {
        /// <summary>
        /// Update required references.
        /// </summary>
        /// <param name="entity">Entity to update.</param>
        /// <param name="entityId">Entity identifier object.</param>
        /// <param name="oldId">Old entity id.</param>
        /// <param name="parentEntity">Entity identifier object of parent entity.</param>
        /// <param name="parentChildPropertyName">Child property name of parent entity.</param>
        /// <param name="references">References to update.</param>
        /// <param name="xmlReader">XML reader object.</param>
        /// <param name="elementImportMode">Element import mode.</param>
        /// <param name="context">Import context.</param>
        public override RequiredReferencesState UpdateRequiredReferences(IUsesRelationship entity, object entityId, string oldId, EntityIdentifier parentEntity, string parentChildPropertyName, Dictionary<string, string> references, XmlReader xmlReader, ElementImportMode elementImportMode, ImportContext context)
        {
            // The base element references are resolved first. If any of them is missing, the
            // entity stays pending and the use case reference is not looked at.
            if (context.IElementImportInstance.UpdateRequiredReferences(entity, entityId, oldId, parentEntity, parentChildPropertyName, references, xmlReader, elementImportMode, context) == RequiredReferencesState.Missing)
            {
                return RequiredReferencesState.Missing;
            }

			IUseCase includedUseCase = null;

			if (references.ContainsKey("IncludedUseCase"))
			{
				string includedUseCaseId = references["IncludedUseCase"];

				// An invalid reference id is treated as present. The entity can then be saved
				// without the included use case, and it is not queued to wait for it.
				if (!this.CheckReferenceIsValid(entity, entityId, oldId, includedUseCaseId, parentEntity, references, context))
				{
					return RequiredReferencesState.Present;
				}

				// The old id from the exchange file is mapped to the use case already created by
				// this import. A null result means that use case has not been imported yet.
				includedUseCase = context.IUseCaseImportInstance.QueryNewEntityForOldId(includedUseCaseId, context);

				if (includedUseCase == null)
				{
					// The entity is queued as dependent on the use case that is still unsaved. It
					// will be retried once that use case exists, so it is not saved with a
					// dangling reference.
					context.AddDependentUnsavedEntity(includedUseCaseId, oldId, parentEntity, parentChildPropertyName, elementImportMode, xmlReader);

					return RequiredReferencesState.Missing;
				}
				else
				{
					// Once the target resolves, any earlier pending entry is cleared, so the same
					// entity is not retried again.
					context.RemoveDependentUnsavedEntityIfExists(includedUseCaseId, oldId, parentEntity, xmlReader);
				}
			}

            // When the file has no IncludedUseCase reference, this clears any existing value. The
            // target then matches the incoming data.
            entity.IncludedUseCase = includedUseCase;

            return RequiredReferencesState.Present;
        }

        /// <summary>
        /// Updates the attributes of an entity.
        /// </summary>
        /// <param name="entity">Entity to update.</param>
        /// <param name="attributes">Dictionary of the attributes to update.</param>
        /// <param name="context">Import context.</param>
        public override void UpdateAttributes(IUsesRelationship entity, Dictionary<string, string> attributes, ImportContext context)
        {
            context.IElementImportInstance.UpdateAttributes(entity, attributes, context);

            var attributesToIgnore = GetAttributesToIgnoreByUpdate(entity, context);

            // The note is merged only when it is not in the ignore set for this entity. A note
            // missing from the attributes clears the stored note, so it is not kept.
            if (ExecuteAttributeMerge(nameof(IUsesRelationship.Note), attributesToIgnore))
            {
                if (attributes.ContainsKey(nameof(IUsesRelationship.Note)))
                {
                    entity.Note = attributes[nameof(IUsesRelationship.Note)];
                }
                else
                {
                    entity.Note = null;
                }
            }
        }

        /// <summary>
        /// Reads a file stream reference.
        /// </summary>
        /// <param name="entity">Entity for which file stream is read.</param>
        /// <param name="reader">XML reader.</param>
        /// <param name="context">Import context.</param>
        public override void ReadFileStreamReference(IUsesRelationship entity, XmlReader reader, ImportContext context)
        {
            context.IElementImportInstance.ReadFileStreamReference(entity, reader, context);
        }

        /// <summary>
        /// Updates the file stream.
        /// </summary>
        /// <param name="entity">Entity to update.</param>
        /// <param name="fileStreamColumnName">File stream column name.</param>
        /// <param name="reader">XML reader.</param>
        /// <param name="context">Import context.</param>
        public override void UpdateFileStream(IUsesRelationship entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
        {
            context.IElementImportInstance.UpdateFileStream(entity, fileStreamColumnName, reader, context);
        }

        /// <summary>
        /// Updates the references of an entity.
        /// </summary>
        /// <param name="entity">Entity to update.</param>
        /// <param name="oldId">Old entity id.</param>
        /// <param name="references">Dictionary of references to update.</param>
        /// <param name="removeReferences">Whether references should be removed on target or not.</param>
        /// <param name="context">Import context.</param>
        public override void UpdateReferences(IUsesRelationship entity, string oldId, Dictionary<string, string> references, bool removeReferences, ImportContext context)
        {
            context.IElementImportInstance.UpdateReferences(entity, oldId, references, removeReferences, context);
        }

        /// <summary>
        /// Merge a child element.
        /// </summary>
        /// <param name="xmlReader">XML reader.</param>
        /// <param name="entityIdentifier">Entity identifier.</param>
        /// <param name="xmiId">The Xmi id of the child element to import.</param>
        /// <param name="uuid">The uuid of the child element to import.</param>
        /// <param name="ouid">The ouid of the child element to import.</param>
        /// <param name="cuid">The cuid of the child element to import.</param>
        /// <param name="context">Import context.</param>
        /// <param name="parentImportMode">Parent element import mode.</param>
        /// <returns>Child merge state.</returns>
        public override ChildMergeState MergeChildElement(XmlReader xmlReader, EntityIdentifier entityIdentifier, string xmiId, string uuid, string ouid, string cuid, ImportContext context, ElementImportMode parentImportMode)
        {
            // The base element gets the first chance to merge the child. Its Changed or Unchanged
            // result ends the merge here.
            var childMergeState = context.IElementImportInstance.MergeChildElement(xmlReader, entityIdentifier, xmiId, uuid, ouid, cuid, context, parentImportMode);

            switch (childMergeState)
            {
                case ChildMergeState.Changed:
                case ChildMergeState.Unchanged:
                    {
                        return childMergeState;
                    }
            }

            // Children from other namespaces are left to the caller.
            if (xmlReader.NamespaceURI != context.Configuration.EntitiesNamespace)
            {
                return ChildMergeState.NotHandled;
            }

            var typeName = this.GetEntityTypeName(xmlReader);

            // Within the entities namespace, a child with no type name is an error in the file and
            // stops the import. A named child is still not handled by this type.
            if (typeName == null)
            {
                throw new ImportException("Child entity must provide a type name.");
            }

            return ChildMergeState.NotHandled;
        }

        /// <summary>
        /// Sets the parent.
        /// </summary>
        /// <param name="entity">Entity to set the parent.</param>
        /// <param name="parent">Parent entity.</param>
        /// <param name="parentChildPropertyName">Child property name of parent entity.</param>
        /// <param name="context">Import context.</param>
        public override void SetParent(IUsesRelationship entity, object parent, string parentChildPropertyName, ImportContext context)
        {
            context.IElementImportInstance.SetParent(entity, parent, parentChildPropertyName, context);
        }
		
		/// <summary>
        /// Check if unique identifiers are supported.
        /// </summary>
        /// <param name="context">Import context.</param>
        /// <returns>True if unique identifiers are supported; otherwise false.</returns>
        public override bool SupportsUniqueIdentifiers(ImportContext context)
        {
            return context.IElementImportInstance.SupportsUniqueIdentifiers(context);
        }

        /// <summary>
        /// Sets the uuid of an entity.
        /// </summary>
        /// <param name="entity">Entity.</param>
        /// <param name="uuid">Uuid to set.</param>
        /// <param name="context">Import context.</param>
        public override void SetUuid(IUsesRelationship entity, string uuid, ImportContext context)
        {
            context.IElementImportInstance.SetUuid(entity, uuid, context);
        }

        /// <summary>
        /// Returns the uuid of an entity.
        /// </summary>
        /// <param name="entity">Entity.</param>
        /// <param name="context">Import context.</param>
        /// <returns>Uuid.</returns>
        public override string GetUuid(IUsesRelationship entity, ImportContext context)
        {
            return context.IElementImportInstance.GetUuid(entity, context);
        }

        /// <summary>
        /// Sets the ouid of an entity.
        /// </summary>
        /// <param name="entity">Entity.</param>
        /// <param name="ouid">Ouid to set.</param>
        /// <param name="context">Import context.</param>
        public override void SetOuid(IUsesRelationship entity, string ouid, ImportContext context)
        {
            context.IElementImportInstance.SetOuid(entity, ouid, context);
        }

        /// <summary>
        /// Returns the ouid of an entity.
        /// </summary>
        /// <param name="entity">Entity.</param>
        /// <param name="context">Import context.</param>
        /// <returns>Ouid.</returns>
        public override string GetOuid(IUsesRelationship entity, ImportContext context)
        {
            return context.IElementImportInstance.GetOuid(entity, context);
        }

        /// <summary>
        /// Sets the cuid of an entity.
        /// </summary>
        /// <param name="entity">Entity.</param>
        /// <param name="cuid">Cuid to set.</param>
        /// <param name="context">Import context.</param>
        public override void SetCuid(IUsesRelationship entity, string cuid, ImportContext context)
        {
            context.IElementImportInstance.SetCuid(entity, cuid, context);
        }

        /// <summary>
        /// Returns the cuid of an entity.
        /// </summary>
        /// <param name="entity">Entity.</param>
        /// <param name="context">Import context.</param>
        /// <returns>Cuid.</returns>
        public override string GetCuid(IUsesRelationship entity, ImportContext context)
        {
            return context.IElementImportInstance.GetCuid(entity, context);
        }

        /// <summary>
        /// Sets the stub flag.
        /// </summary>
        /// <param name="entity">Entity.</param>
        /// <param name="value">Value to set.</param> 
        /// <param name="context">Import context.</param>
        public override void SetIsStub(IUsesRelationship entity, bool value, ImportContext context)
        {
            context.IElementImportInstance.SetIsStub(entity, value, context);
        }

        /// <summary>
        /// Check if the local name is a child element of a parent.
        /// </summary>
        /// <param name="localName">Local name of child element.</param>
        /// <param name="context">Import context.</param>
        /// <returns>True if local name is valid child element name; otherwise, false.</returns>
        public override bool IsXmiChildElement(string localName, ImportContext context)
		{
			if (context.IElementImportInstance.IsXmiChildElement(localName, context))
			{
				return true;
			}
			else
			{
				return false;
			}
		}

		/// <summary>
        /// Checks if modifications were performed on target for an entity after merge replication point.
        /// </summary>
        /// <param name="entity">Entity.</param>
        /// <param name="context">Import context.</param>
        /// <param name="mergeReplicationPoint">Merge replication point.</param>
        /// <returns>True if own modifications were performed on target; otherwise, false.</returns>
		public override bool CheckForModificationsOnTarget(IUsesRelationship entity, ImportContext context, ReplicationPointInformation mergeReplicationPoint)
		{
			// The revision recorded at the merge replication point is the baseline. When none
			// exists for that point, the entity counts as unmodified on target.
			var revisionEntity = entity.GetRevisionByRevisionPointId(context.NHibernateSession, mergeReplicationPoint.Id);

			// A stored version lower than the current one means the entity was saved again after
			// the replication point. For example, version 3 at the point and version 5 now gives
			// true.
			if (revisionEntity != null && revisionEntity.EntityVersion < entity.Version)
			{
				return true;
			}

			return false;
		}
		
		/// <summary>
		/// Check whether attribute values of entity are same as been imported.
		/// </summary>
		/// <param name="entity">Object to be checked for equality of attributes.</param>
		/// <param name="attributes">Dictionary to be checked whether entity has same attributes.</param>
		/// <param name="context">Import context.</param>
        /// <returns>True if the entity has the same attributes; otherwise, false.</returns>
		public override bool CheckEqualityOnAttributes(IUsesRelationship entity, Dictionary<string, string> attributes, ImportContext context)
        {
           var attributesToIgnore = GetAttributesToIgnoreByUpdate(entity, context);

            // This uses the same ignore rule as UpdateAttributes, so the comparison only covers
            // what an update would actually change. A missing note counts as equal only when the
            // stored note is null.
            if (ExecuteAttributeMerge(nameof(IUsesRelationship.Note), attributesToIgnore))
            {
                if (attributes.ContainsKey(nameof(IUsesRelationship.Note)))
                {
                    if (entity.Note != attributes[nameof(IUsesRelationship.Note)])
                    {
                        return false;
                    }
                }
                else
                {
                    if (entity.Note != null)
                    {
                        return false;
                    }
                }
            }

            // The base element attributes are checked after the note, so a differing note decides
            // the result before the base check runs.
            if (!context.IElementImportInstance.CheckEqualityOnAttributes(entity, attributes, context))
            {
                return false;
            }

            return true;
        }

		/// <summary>
		/// Check whether reference values of entity are same entities as been imported.
		/// </summary>
		/// <param name="entity">Entity to be checked.</param>
		/// <param name="references">Dictionary to be checked whether entity has same references values.</param>
		/// <param name="context">Import context.</param>
		/// <returns>Equal, if references are equal; NotEqual, if references are not equal; Unresolvable, if the references are not checkable.</returns>
		public override ComparisionState CheckEqualityOnReferences(IUsesRelationship entity, Dictionary<string, string> references, ImportContext context)
		{
			if (references.ContainsKey("IncludedUseCase"))
			{
				// A reference in the file but none on the entity is always NotEqual. This is
				// decided without resolving the id.
				if (entity.IncludedUseCase == null)
				{
					return ComparisionState.NotEqual;
				}

				var includedUseCaseId = references["IncludedUseCase"];
				if (includedUseCaseId != null)
				{
					// When the referenced use case is not yet imported, equality cannot be
					// decided, so the result is Unresolvable rather than NotEqual.
					var newIncludedUseCase = context.IUseCaseImportInstance.QueryNewEntityForOldId(includedUseCaseId, context);
					if (newIncludedUseCase == null)
					{
						return ComparisionState.Unresolvable;
					}

					// Entities are compared by database id, not by object identity. This is
					// because the lookup may return a different instance for the same row.
					if (entity.IncludedUseCase.Id != newIncludedUseCase.Id)
					{
						return ComparisionState.NotEqual;
					}
				}
			}
			else if (entity.IncludedUseCase != null)
			{
				return ComparisionState.NotEqual;
			}

			// The use case reference is checked before the base element references, so its
			// NotEqual or Unresolvable result comes first.
			var elementReferenceState = context.IElementImportInstance.CheckEqualityOnReferences(entity, references, context);

			if (elementReferenceState != ComparisionState.Equal)
			{
				return elementReferenceState;
			}

			return ComparisionState.Equal;
		}

        /// <summary>
        /// Check whether file stream value of entity is same as has been imported.
        /// </summary>
        /// <param name="entity">Object to be checked for equality of file stream.</param>
        /// <param name="reader">Reader object for reading file stream.</param>
        /// <param name="context">Import context.</param>
        /// <returns>Comparison state of performed file stream check</returns>
		public override ComparisionState PerformPreliminaryFileStreamCheck(IUsesRelationship entity, XmlReader reader, ImportContext context)
		{
			var elementCheckState = context.IElementImportInstance.PerformPreliminaryFileStreamCheck(entity, reader, context);

			if (elementCheckState != ComparisionState.Equal)
			{
				return elementCheckState;
			}

			return ComparisionState.Equal;
		}

        /// <summary>
        /// Check whether file stream value of entity is same as has been imported.
        /// </summary>
        /// <param name="entity">Object to be checked for equality of file stream.</param>
        /// <param name="fileStreamColumnName">Filestream column name of entity to check</param>
        /// <param name="reader">Reader object for reading file stream.</param>
        /// <param name="context">Import context.</param>
        /// <returns>True if file stream checked equal.</returns>
        public override bool CheckEqualityOnFileStreams(IUsesRelationship entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
        {
            if (!context.IElementImportInstance.CheckEqualityOnFileStreams(entity, fileStreamColumnName, reader, context))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Get all attributes of entity.
        /// </summary>
        /// <param name="xmlAttributes">XML attributes.</param>
        /// <param name="context">Import context.</param>
        /// <returns>Attributes of the entity.</returns>
        public override Dictionary<string, string> GetAttributes(Dictionary<string, string> xmlAttributes, ImportContext context)
        {
            Dictionary<string, string> attributes = new Dictionary<string, string>();

            foreach (KeyValuePair<string, string> attrib in context.IElementImportInstance.GetAttributes(xmlAttributes, context))
            {
                // Dictionary.Add throws on a duplicate key, so a base attribute named like Note
                // would make the later Add fail.
                attributes.Add(attrib.Key, attrib.Value);
            }

            // The note is copied only when it is present. Its absence is what UpdateAttributes and
            // CheckEqualityOnAttributes treat as null.
            if (xmlAttributes.ContainsKey(nameof(IUsesRelationship.Note)))
            {
                attributes.Add(nameof(IUsesRelationship.Note), xmlAttributes[nameof(IUsesRelationship.Note)]);
            }

            return attributes;
        }

        /// <summary>
        /// Get all reference names of an entity.
        /// </summary>
        /// <param name="xmlReferences">XML references.</param>
        /// <param name="context">Import context.</param>
        /// <returns>References of the entity.</returns>
        public override Dictionary<string, string> GetReferences(Dictionary<string, string> xmlReferences, ImportContext context)
        {
            Dictionary<string, string> references = new Dictionary<string, string>();

            foreach (KeyValuePair<string, string> attrib in context.IElementImportInstance.GetReferences(xmlReferences, context))
            {
                references.Add(attrib.Key, attrib.Value);
            }

            // Only this one reference is added beyond the base references. The key must match the
            // literal used in UpdateRequiredReferences and CheckEqualityOnReferences.
            if (xmlReferences.ContainsKey("IncludedUseCase"))
            {
                references.Add("IncludedUseCase", xmlReferences["IncludedUseCase"]);
            }

            return references;
        }

        /// <summary>
        /// Reads single child entities of an entity and sets the parent-child reference recursively.
        /// </summary>
        /// <remarks>E.g. parameters of an operation</remarks>
        /// <param name="entityIdentifier">Entity identifier object of the entity which has single child childs to read.</param>
        /// <param name="context">Import context.</param>
		public override void ReadChildEntities(EntityIdentifier entityIdentifier, ImportContext context)
		{
			context.IElementImportInstance.ReadChildEntities(entityIdentifier, context);
		}
		
		/// <summary>
		/// Remove child entities of the entity given by identifier.
		/// </summary>
		/// <param name="entityIdentifier">Entity identifier object of the entity which has single child childs to read.</param>
		/// <param name="context">Import context.</param>
		/// <param name="replicationPoint">Merge replication point used to filter entities that are to remove </param>
		public override void RemoveChildren(EntityIdentifier entityIdentifier, ImportContext context, ReplicationPointInformation replicationPoint)
		{
			context.IElementImportInstance.RemoveChildren(entityIdentifier, context, replicationPoint);
		}

        /// <summary>
        /// Tries to convert the attribute value to a value of the corresponding type.
        /// </summary>
        /// <param name="attributeName">The name of the attribute.</param>
        /// <param name="attributeValue">The that should be converted to the attribute type </param>
        /// <param name="context">Import context.</param>
        /// <param name="value">The converted value (if conversion was successful) </param>
        /// <returns>
        /// If the conversion was successful
        /// </returns>
        public override bool TryGetValue(string attributeName, string attributeValue, ImportContext context, out object value)
        {
            // The out value starts as null, so a failed conversion never leaves a stale value.
            value = null;

            // The note is text, so the raw value is returned unchanged. The base element is only
            // asked for the names this type does not own.
            if (attributeName == nameof(IUsesRelationship.Note))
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
		/// Get the last revision Id for a given Entity
		/// </summary>
		/// <param name="entity">Object to be checked </param>
		/// <param name="context">Import context.</param>
        /// <returns>The Id of the last revision</returns>
		public override long GetLastRevisionId(IUsesRelationship entity, ImportContext context)
		{
			// The id of the latest stored revision point is preferred. The base implementation is
			// used only when the entity has no revision yet.
			var revisionEntity = entity.GetLastRevision(context.NHibernateSession);

			if (revisionEntity != null)
			{
				return revisionEntity.IUsesRelationshipRevisionPointId;
			}

			return base.GetLastRevisionId(entity, context);
		}

        /// <summary>
        /// Initialization of context object
        /// </summary>
        /// <param name="context">Import context.</param>
		public override void Initialize(ImportContextBase context)
		{
			// Only outside ForceSetup imports, and only in DeleteModify conflict mode, are deleted
			// entities collected, so later steps can spot incoming data that targets a
			// relationship deleted in this project. In any other mode the deleted set gets nothing
			// from this importer.
			if (context.Configuration.ImportMode != ImportMode.ForceSetup
				&& context.Configuration.ConflictResolutionMode == ConflictResolutionMode.DeleteModify)
			{
				var deletedEntities = IUsesRelationshipRevisionExtension.GetDeletedEntities(null, context.NHibernateSession, context.TargetProjectUuid);
			
				foreach (var deletedEntity in deletedEntities)
				{
                    // The identifier carries only the entity id and its revision point id. The
                    // uuid, ouid and cuid are empty because a deleted entity is matched by id and
                    // revision here, not by its unique identifiers.
                    var entityRevisionIdentifier = new EntityRevisionImportIdentifier(typeof(IUsesRelationship), deletedEntity.IUsesRelationshipId, string.Empty, string.Empty, string.Empty, deletedEntity.IUsesRelationshipRevisionPointId);

                    context.ImportInformation.AddDeletedEntity(entityRevisionIdentifier);
				}
			}
		}

        /// <summary>
        /// Gets all reference names of an entity.
        /// </summary>
        /// <param name="context">Import context.</param>
        /// <returns>Reference names.</returns>
        public override IEnumerable<string> GetReferenceNames(ImportContext context)
        {
            foreach (var refName in context.IElementImportInstance.GetReferenceNames(context))
            {
                yield return refName;
            }

			// The reference name is the same literal that GetReferences and the reference checks
			// use.
			yield return "IncludedUseCase";
		}

        /// <summary>
        /// Gets all attribute names of an entity.
        /// </summary>
        /// <param name="context">Import context.</param>
        /// <returns>Attribute names.</returns>
        public override IEnumerable<string> GetAttributeNames(ImportContext context)
        {
			// Note is listed before the base attribute names, while in GetReferenceNames the own
			// reference comes last.
			yield return nameof(IUsesRelationship.Note);
            foreach (var attribName in context.IElementImportInstance.GetAttributeNames(context))
            {
                yield return attribName;
            }
        }

        /// <summary>
        /// Gets all single child collection names of an entity.
        /// </summary>
        /// <param name="context">Import context.</param>
        /// <returns>Single child collection names.</returns>
        public override IEnumerable<string> GetSingleChildCollectionNames(ImportContext context)
        {
            foreach (var collName in context.IElementImportInstance.GetSingleChildCollectionNames(context))
            {
                yield return collName;
            }
        }

        /// <summary>
        /// Resets the required references.
        /// </summary>
        /// <param name="entity">Entity to reset required references.</param>
        /// <param name="context">Import context.</param>
        public override void ResetRequiredReferences(IUsesRelationship entity, ImportContext context)
        {
            context.IElementImportInstance.ResetRequiredReferences(entity, context);
            
			// The base references are reset first, then the use case is cleared, so a later
			// UpdateRequiredReferences resolves it again from the file.
			entity.IncludedUseCase = null;
        }

        /// <summary>
        /// This methods can be overwritten to add additional valid attribute names if name is incorrect because of a bug in specific release.
        /// </summary>
        /// <param name="attributes">Attributes to check.</param>
        /// <param name="context">Import context.</param>
        public override void EnsureAttributeExists(Dictionary<string, string> attributes, ImportContext context)
        {
            base.EnsureAttributeExists(attributes, context);
        }
    }
}
