using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;

using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
	/// <summary>
	/// Import implementation for ReplicationPoint.
	/// </summary>
	public partial class ReplicationPointImport : EntityImportBase<Entities.ReplicationPoint, ImportContext>
    {
        /// <summary>
        /// Updates the required references on the entity.
        /// </summary>
        /// <param name="entity">The entity instance that is to be updated.</param>
        /// <param name="entityId">The id of the entity that is to be updated.</param>
        /// <param name="oldId">XmiId or Uuid.</param>
        /// <param name="parentEntity">Parent entity identifier.</param>
        /// <param name="parentChildPropertyName">Property name in parent entity where this entity is to be added.</param>
        /// <param name="references">A collection of references to apply.</param>
        /// <param name="xmlReader">The xml reader.</param>
        /// <param name="elementImportMode">The element import mode.</param>
        /// <param name="context">The context.</param>
        /// <returns>
        ///   <c>true</c> if all required references are set; otherwise, <c>false</c>.
        /// </returns>
        public override RequiredReferencesState UpdateRequiredReferences(Entities.ReplicationPoint entity, object entityId, string oldId, EntityIdentifier parentEntity, string parentChildPropertyName, Dictionary<string, string> references, XmlReader xmlReader, ElementImportMode elementImportMode, ImportContext context)
        {
			// The inherited revision-point importer runs first; a Missing result stops here, since
			// this type adds no required references of its own.
			if (context.RevisionPointImportInstance.UpdateRequiredReferences(entity, entityId, oldId, parentEntity, parentChildPropertyName, references, xmlReader, elementImportMode, context) == RequiredReferencesState.Missing)
				return RequiredReferencesState.Missing;
			// Every other inherited state is reported as Complete because no reference of this
			// type can still be outstanding.
			return RequiredReferencesState.Complete;
        }

        /// <summary>
        /// Updates the attributes on the entity.  Any that are not provided, as defined by the entity manifest, should be set to their default values.
        /// </summary>
        /// <param name="entity">The entity instance that is to be updated.</param>
        /// <param name="attributes">The collection of attributes from the import document.</param>
        /// <param name="context">The context.</param>
        public override void UpdateAttributes(Entities.ReplicationPoint entity, Dictionary<string, string> attributes, ImportContext context)
        {
			// Inherited attributes are applied before the two local ones, so the local defaults
			// below always have the last word for SourceUuid and ReplicationPointKind.
			context.RevisionPointImportInstance.UpdateAttributes(entity, attributes, context);
		
            // Check update mode for purposes of attribute merge
            IList<string> attributesToIgnoreByUpdate = GetAttributesToIgnoreByUpdate(entity, context);

            // An attribute listed as ignored by the update mode keeps its stored value instead of
            // being overwritten or reset.
            if (ExecuteAttributeMerge("SourceUuid", attributesToIgnoreByUpdate))
            {
                // A missing SourceUuid clears the stored value to null rather than keeping it, so
                // an import that omits it erases any earlier source link.
                if (attributes.ContainsKey("SourceUuid"))
                    entity.SourceUuid = XmlConvert.ToGuid(attributes["SourceUuid"]);
                else
                    entity.SourceUuid = null;
            }

            // Same merge rule as SourceUuid; when the kind is missing it falls back to
            // StorageRevision, matching the default that GetAttributes inserts.
            if (ExecuteAttributeMerge("ReplicationPointKind", attributesToIgnoreByUpdate))
            {
                // The stored value is replaced only when the merge rule allows it; a missing key
                // resets the kind to StorageRevision, not to whatever was stored.
                if (attributes.ContainsKey("ReplicationPointKind"))
                    entity.ReplicationPointKind = context.XmlEnumConvert.ToEnum<ReplicationPointKind>(attributes["ReplicationPointKind"]);
                else
                    entity.ReplicationPointKind = ReplicationPointKind.StorageRevision;
            }
		}

        /// <summary>
        /// Reads the file stream reference.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="reader">The reader.</param>
        /// <param name="context">The context.</param>
        public override void ReadFileStreamReference(Entities.ReplicationPoint entity, XmlReader reader, ImportContext context)
        {
			// This type has no file stream columns of its own, so reading is left entirely to the
			// inherited importer.
			context.RevisionPointImportInstance.ReadFileStreamReference(entity, reader, context);
        }

        /// <summary>
        /// Updates the file stream data.
        /// </summary>
        /// <param name="entity">The entity instance that is to be updated.</param>
        /// <param name="fileStreamColumnName">The file stream column name.</param>
        /// <param name="reader">The xml reader positioned on the filestream column element.</param>
        /// <param name="context">The context.</param>
        public override void UpdateFileStream(Entities.ReplicationPoint entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
        {
			// All file stream data belongs to the inherited revision-point part of the entity.
			context.RevisionPointImportInstance.UpdateFileStream(entity, fileStreamColumnName, reader, context);
        }

        /// <summary>
        /// Updates references to the this entity in other entities.
        /// </summary>
        /// <param name="entity">The entity instance that is to be updated.</param>
        /// <param name="oldId">The old id value.</param>
        /// <param name="references">A collection of references to apply.</param>
        /// <param name="removeReferences">If <c>true</c> remove any unresolved importer references; otherwise <c>false</c>.</param>
        /// <param name="context">The context.</param>
        public override void UpdateReferences(Entities.ReplicationPoint entity, string oldId, Dictionary<string, string> references, bool removeReferences, ImportContext context)
        {
			// References held by this type come only from the inherited importer, so updating them
			// is handed over unchanged.
			context.RevisionPointImportInstance.UpdateReferences(entity, oldId, references, removeReferences, context);
        }

        /// <summary>
        /// Merges a child element of this entity.
        /// </summary>
        /// <param name="xmlReader">The xml reader.</param>
        /// <param name="entityIdentifier">A structure that contains the Id, Uuid, Ouid and Cuid for this entity.</param>
        /// <param name="xmiId">The xmi id.</param>
        /// <param name="uuid">The uuid.</param>
        /// <param name="ouid">The original uuid.</param>
        /// <param name="cuid">The cancelled uuid.</param>
        /// <param name="context">The context.</param>
        /// <param name="parentImportMode">This parent's element import mode.</param>
        /// <returns>Returns <c>true</c> if the child was merged; otherwise, <c>false</c>.</returns>
        /// <exception cref="ImportException"></exception>
        public override ChildMergeState MergeChildElement(XmlReader xmlReader, EntityIdentifier entityIdentifier, string xmiId, string uuid, string ouid, string cuid, ImportContext context, ElementImportMode parentImportMode)
        {
			// The inherited importer gets the first chance at the child; Merged and NotMergedAgain
			// both end the search so the element is never handled twice.
			ChildMergeState mergeState = context.RevisionPointImportInstance.MergeChildElement(xmlReader, entityIdentifier, xmiId, uuid, ouid, cuid, context, parentImportMode);
			if (mergeState == ChildMergeState.Merged || mergeState == ChildMergeState.NotMergedAgain)
				return mergeState;
			// Elements from any other namespace are not entities of this model and are left for
			// the caller to skip or handle.
			if (xmlReader.NamespaceURI != context.Configuration.EntitiesNamespace)
				return ChildMergeState.NotMerged;
			// The type name is needed to pick the entity class to create or match, so an element
			// without one cannot be imported at all.
			string entityTypeName = GetEntityTypeName(xmlReader);
			if (entityTypeName == null)
				throw new ImportException("Child entity must provide a type name.");
			// Remains null in Overwrite mode, which makes MergeOrCreateEntity build a fresh child
			// instead of matching an existing one.
			EntityImportIdentifier matchingEntity = null;
			switch (xmlReader.LocalName)
			{
				case "ReplicationPointEntities":
					// Matching against existing children is skipped in Overwrite mode because the
					// stored collection is not being merged, only replaced.
					if (context.Configuration.ImportMode != ImportMode.Overwrite)
						MergeChildCollection(xmlReader, entityIdentifier, "ReplicationPointEntities", entityTypeName, xmiId, uuid, ouid, cuid, context, parentImportMode, out matchingEntity);
					// Runs in every mode; the matchingEntity found above, if any, decides whether
					// the child is updated or newly created.
					return MergeOrCreateEntity(xmlReader, entityTypeName, entityIdentifier, "ReplicationPointEntities", matchingEntity, context, parentImportMode);
				// Unknown local names are reported as not merged so the caller can decide what to
				// do with them.
				default: 
					return ChildMergeState.NotMerged;
			}
        }

        /// <summary>
        /// Sets this entity on the deferred parent entity
        /// </summary>
        /// <param name="entity">The entity instance that is to be updated.</param>
        /// <param name="parent">The parent entity.</param>
        /// <param name="parentChildPropertyName">Property name in parent entity where this entity is to be added.</param>
        /// <param name="context">The context.</param>
        public override void SetParent(Entities.ReplicationPoint entity, object parent, string parentChildPropertyName, ImportContext context)
        {
			// The parent link lives on the inherited part of the entity, so setting it is handed
			// to the revision-point importer.
			context.RevisionPointImportInstance.SetParent(entity, parent, parentChildPropertyName, context);
		}

        /// <summary>
        /// Determines whether this entity import instance supports unique identifiers (Uuid, Ouid, Cuid, IsStub).
        /// </summary>
        /// <param name="context">The context.</param>
        /// <returns>
        ///   <c>true</c> if this entity supports unique identifiers; otherwise, <c>false</c>
        /// </returns>
        public override bool SupportsUniqueIdentifiers(ImportContext context)
        {
			// Support for Uuid, Ouid, Cuid and IsStub follows the inherited type, since those
			// identifiers are declared there.
			return context.RevisionPointImportInstance.SupportsUniqueIdentifiers(context);
        }

        /// <summary>
        /// Sets the UUID for the entity.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="uuid">The UUID value.</param>
        /// <param name="context">A collection of information specific to the import process.</param>
        public override void SetUuid(Entities.ReplicationPoint entity, string uuid, ImportContext context)
        {
		    // XmlConvert.ToGuid throws a FormatException when the text is not a valid GUID, which
		    // aborts this entity's import.
		    entity.Uuid = XmlConvert.ToGuid(uuid);
        }

        /// <summary>
        /// Gets the UUID value for the entity.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="context">A collection of information specific to the import process.</param>
        /// <returns></returns>
        public override string GetUuid(Entities.ReplicationPoint entity, ImportContext context)
        {
		    // Writes the GUID in its XML canonical form so that GetUuid and SetUuid round-trip the
		    // same text.
		    return XmlConvert.ToString(entity.Uuid);
        }

        /// <summary>
        /// Sets the OUID for the entity.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="ouid">The OUID.</param>
        /// <param name="context">A collection of information specific to the import process.</param>
        public override void SetOuid(Entities.ReplicationPoint entity, string ouid, ImportContext context)
        {
			// The OUID is stored on the inherited part, so both setting and reading it go through
			// the revision-point importer.
			context.RevisionPointImportInstance.SetOuid(entity, ouid, context);
        }

        /// <summary>
        /// Gets the ouid for the entity.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="context">A collection of information specific to the import process.</param>
        /// <returns></returns>
        public override string GetOuid(Entities.ReplicationPoint entity, ImportContext context)
        {
			// Reads the OUID through the same importer that stores it, keeping both directions
			// consistent.
			return context.RevisionPointImportInstance.GetOuid(entity, context);
        }

        /// <summary>
        /// Sets the cuid for the entity.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="cuid">The cuid.</param>
        /// <param name="context">A collection of information specific to the import process.</param>
        public override void SetCuid(Entities.ReplicationPoint entity, string cuid, ImportContext context)
        {
			// The CUID, like the OUID, is stored on the inherited part and handled by the
			// revision-point importer.
			context.RevisionPointImportInstance.SetCuid(entity, cuid, context);
        }

        /// <summary>
        /// Gets the cuid for the entity.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="context">A collection of information specific to the import process.</param>
        /// <returns></returns>
        public override string GetCuid(Entities.ReplicationPoint entity, ImportContext context)
        {
			// Reads the CUID through the importer that stored it.
			return context.RevisionPointImportInstance.GetCuid(entity, context);
        }

        /// <summary>
        /// Sets the value denoting whether the entity is a stub on the entity.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="value">if set to <c>true</c> if the entity is a stub; otherwise,<c>false</c>.</param>
        /// <param name="context">A collection of information specific to the import process.</param>
        public override void SetIsStub(Entities.ReplicationPoint entity, bool value, ImportContext context)
        {
			// The stub flag is also an inherited property, so it is set by the revision-point
			// importer.
			context.RevisionPointImportInstance.SetIsStub(entity, value, context);
        }

        /// <summary>
        /// Determines if the local name provided is the name of a child collection.
        /// </summary>
        /// <param name="localName">The local name of the element tag.</param>
        /// <param name="context">The context.</param>
        /// <returns></returns>
        public override bool IsXmiChildElement(string localName, ImportContext context)
        {
			// Collections declared by the inherited type are recognised first; only names it does
			// not know fall through to the local list.
			if (context.RevisionPointImportInstance.IsXmiChildElement(localName, context))
				return true;
			// Defaults to false so that any name not listed below is treated as a plain element
			// rather than a child collection.
			bool isCollection = false;
			switch (localName)
			{
				// Must match the case name in MergeChildElement and the collection name used in
				// RemoveChildren and ReadReplicationPointEntitiesChild.
				case "ReplicationPointEntities":
					isCollection = true;
					break;
			}
			return isCollection;
        }

        /// <summary>
        /// Checks the equality of this entity against this entity instance on its attribute collection.
        /// </summary>
        /// <param name="entity">The entity instance that is to be checked for equality.</param>
        /// <param name="attributes">The collection of attributes from the import document.</param>
        /// <param name="context">The context.</param>
        /// <returns>
        ///   <c>true</c> if equals; otherwise, <c>false</c>.
        /// </returns>
        public override bool CheckEqualityOnAttributes(Entities.ReplicationPoint entity, Dictionary<string, string> attributes, ImportContext context)
        {
            // Check update mode for purposes of attribute merge
            IList<string> attributesToIgnoreByUpdate = GetAttributesToIgnoreByUpdate(entity, context);

            // Attributes ignored by the update mode are left out of the comparison as well, so
            // equality here matches what UpdateAttributes would change.
            if (ExecuteAttributeMerge("SourceUuid", attributesToIgnoreByUpdate))
            {
                // A value present in the document must equal the stored one; a missing value only
                // matches a null SourceUuid, mirroring the reset in UpdateAttributes.
                if (attributes.ContainsKey("SourceUuid"))
                {
                    // Nullable.Equals treats a null stored value as different from any parsed
                    // GUID; an unparsable GUID throws rather than returning false.
                    if (!Nullable.Equals(entity.SourceUuid, XmlConvert.ToGuid(attributes["SourceUuid"])))
                        return false;
                }
                else
                {
                    // A missing SourceUuid matches only when nothing is stored, because an update
                    // would set the property to null.
                    if (entity.SourceUuid != null)
                        return false;
                }
            }
    
            // Same comparison rule for the kind, with StorageRevision standing in for a missing
            // value just as in UpdateAttributes.
            if (ExecuteAttributeMerge("ReplicationPointKind", attributesToIgnoreByUpdate))
            {
                // When the document gives a kind it must equal the stored one after conversion
                // through the context's enum converter.
                if (attributes.ContainsKey("ReplicationPointKind"))
                {
                    if (!entity.ReplicationPointKind.Equals(context.XmlEnumConvert.ToEnum<ReplicationPointKind>(attributes["ReplicationPointKind"])))
                        return false;
                }
                else
                {
                    // An absent kind compares against StorageRevision, the value UpdateAttributes
                    // would write.
                    if (!entity.ReplicationPointKind.Equals(ReplicationPointKind.StorageRevision))
                        return false;
                }
            }
    
            // Inherited attributes are compared last, so the cheaper local checks can end the
            // comparison early.
            if (!context.RevisionPointImportInstance.CheckEqualityOnAttributes(entity, attributes, context))
                return false;
            // Reached only when both the local and the inherited attributes all match.
            return true;
		}

        /// <summary>
        /// Checks the equality of this entity against this entity instance on its parent reference collection.
        /// </summary>
        /// <param name="entity">The entity instance that is to be checked for equality.</param>
        /// <param name="references">A collection of references to check against.</param>
        /// <param name="context">A collection of information specific to the import process.</param>
        /// <returns>
        ///   <c>MatchState.Match</c> if references are equal; <c>MatchState.DeferredNoMatch</c> if we should check other entities; Otherwise, <c>MatchState.NoMatch</c>.
        /// </returns>
        public override ComparisionState CheckEqualityOnReferences(Entities.ReplicationPoint entity, Dictionary<string, string> references, ImportContext context)
        {
			// Only the inherited type has references, so its comparison result decides the outcome
			// alone.
			ComparisionState referenceComparisionState = context.RevisionPointImportInstance.CheckEqualityOnReferences(entity, references, context);
			// Any state other than Comparable is passed through unchanged so the caller can defer
			// or reject the match.
			if (referenceComparisionState != ComparisionState.Comparable)
				return referenceComparisionState;
			// This type adds no references of its own, so nothing further needs checking.
			return ComparisionState.Comparable;
        }

        /// <summary>
        /// Prepares to check the equality of this entity against the entity instance on its filestream column.
        /// </summary>
        /// <param name="entity">The entity instance that is to be checked for equality.</param>
        /// <param name="reader">The xml reader positioned on the filestream column element.</param>
        /// <param name="context">A collection of information specific to the import process.</param>
        /// <returns>If preparation succeeds, returns <c>true</c>; otherwise, <c>false</c>.</returns>
        public override ComparisionState PerformPreliminaryFileStreamCheck(Entities.ReplicationPoint entity, XmlReader reader, ImportContext context)
        {
			// File stream columns come only from the inherited type, so its preliminary check
			// decides the result.
			ComparisionState fileStreamComparisionState = context.RevisionPointImportInstance.PerformPreliminaryFileStreamCheck(entity, reader, context);
			// A non-Comparable state is passed straight through to the caller.
			if (fileStreamComparisionState != ComparisionState.Comparable)
				return fileStreamComparisionState;
			// No local file stream columns need preparing.
			return ComparisionState.Comparable;
        }

        /// <summary>
        /// Checks the equality of this entity against the entity instance on its filestream column.
        /// </summary>
        /// <param name="entity">The entity instance that is to be checked for equality.</param>
        /// <param name="fileStreamColumnName">The file stream column name.</param>
        /// <param name="reader">The xml reader positioned on the filestream column element.</param>
        /// <param name="context">A collection of information specific to the import process.</param>
        /// <returns>Returns <c>true</c> if filestream columns are equal; otherwise, <c>false</c>.</returns>
        public override bool CheckEqualityOnFileStreams(Entities.ReplicationPoint entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
        {
			// The result is just the inherited comparison, since this type has no file stream
			// columns of its own.
			if (!context.RevisionPointImportInstance.CheckEqualityOnFileStreams(entity, fileStreamColumnName, reader, context))
				return false;
			// Reached only when the inherited file stream columns match.
			return true;
        }

        /// <summary>
        /// Extracts the inherited attribute collection and the new attribute collection from the XML.
        /// </summary>
        /// <param name="xmlAttributes">The XML attributes.</param>
        /// <param name="context">The context.</param>
        /// <returns></returns>
        public override Dictionary<string, string> GetAttributes(Dictionary<string, string> xmlAttributes, ImportContext context)
        {
            // A new dictionary is built so that inherited and local attributes can be merged
            // without changing the caller's collection.
            Dictionary<string, string> attributes = new Dictionary<string, string>();
			// Inherited attributes are copied first; Add throws if the inherited importer already
			// returned a key added below.
			foreach (KeyValuePair<string, string> attribute in context.RevisionPointImportInstance.GetAttributes(xmlAttributes, context))
			{
				// Each inherited attribute is kept under its own key.
				attributes.Add(attribute.Key, attribute.Value);
			}
			// SourceUuid is copied only when present; no default is inserted, so its absence later
			// reads as null.
			if (xmlAttributes.ContainsKey("SourceUuid"))
			{
				// The raw text is kept here and parsed only when attributes are compared or
				// applied.
				attributes.Add("SourceUuid", xmlAttributes["SourceUuid"]);
			}

			// ReplicationPointKind is always present in the result, either from the document or as
			// the default below.
			if (xmlAttributes.ContainsKey("ReplicationPointKind"))
            {
                // The document value is kept as text and converted to the enum later.
                attributes.Add("ReplicationPointKind", xmlAttributes["ReplicationPointKind"]);
            }
            else
            {
                // The default is written in the same text form the converter reads back, so
                // StorageRevision parses back to the same enum value later.
                attributes.Add("ReplicationPointKind", context.XmlEnumConvert.ToString(ReplicationPointKind.StorageRevision));
            }
            // Holds the inherited attributes, an optional SourceUuid and always a
            // ReplicationPointKind.
            return attributes;
        }

        /// <summary>
        /// Extracts the inherited reference collection and the new reference collection from the XML.
        /// </summary>
        /// <param name="xmlReferences">The XML references.</param>
        /// <param name="context">The context.</param>
        /// <returns></returns>
        public override Dictionary<string, string> GetReferences(Dictionary<string, string> xmlReferences, ImportContext context)
        {
            // A new dictionary keeps the caller's reference collection unchanged.
            Dictionary<string, string> references = new Dictionary<string, string>();
			// This type declares no references, so the result is exactly what the inherited
			// importer returns.
			foreach (KeyValuePair<string, string> reference in context.RevisionPointImportInstance.GetReferences(xmlReferences, context))
			{
				// Each inherited reference is copied under its own key.
				references.Add(reference.Key, reference.Value);
			}
			// Contains only inherited references.
			return references;
        }

        /// <summary>
        /// Saves the child entities information on an absent child entity if does not already exist in the cache.
        /// This information is used later to determine related entities to export when exporting a storage revision.
        /// </summary>
        /// <param name="context">The context.</param>
        /// <returns></returns>
        public override void ReadChildEntities(EntityIdentifier entityIdentifier, ImportContext context)
        {
			// If inherited entity has any child entities, save them in context
			context.RevisionPointImportInstance.ReadChildEntities(entityIdentifier, context);

            // If entity has any child entities not in context, save them in context
            ReadReplicationPointEntitiesChild(entityIdentifier, context);
        }

        /// <summary>
        /// Removes the child entities of this entity.
        /// </summary>
        /// <param name="context">The context.</param>
        /// <param name="replicationPoint">The data referenced by entityIdentifier.</param>
        public override void RemoveChildren(EntityIdentifier entityIdentifier, ImportContext context, ReplicationPointInformation replicationPoint)
        {
			// Local children are removed before the inherited importer removes its own.
			RemoveChildrenFromCollection("ReplicationPointEntities", entityIdentifier, context, replicationPoint);
			// The inherited importer then removes the children declared on the inherited type.
			context.RevisionPointImportInstance.RemoveChildren(entityIdentifier, context, replicationPoint);
		}

        /// <summary>
        /// Tries the get value given an XML attribute name and value, in the implemented type.
        /// Used to convert String typed XML attribute values into the corresponding entity property value.
        /// This is useful for resolving URI-typed attribute values, which need type information to resolve to entity identifiers.
        /// </summary>
        /// <param name="attributeName">Name of the attribute.</param>
        /// <param name="attributeValue">The attribute value.</param>
        /// <param name="context">The context.</param>
        /// <param name="value">The value as the implemented type.</param>
        /// <returns>Returns true if value is returned, false if default is returned.</returns>
        public override bool TryGetValue(string attributeName, string attributeValue, ImportContext context, out object value)
        {
            // Cleared first because an out parameter must be assigned on every path, including the
            // false return.
            value = null;
            // Local attribute names are tried before the inherited importer is asked.
            switch (attributeName)
            {
                // Parsed with the same conversion UpdateAttributes uses, so both give the same
                // GUID for the same text.
                case "SourceUuid":
					// An invalid GUID text throws instead of returning false.
					value = XmlConvert.ToGuid(attributeValue);
                    // A successfully parsed SourceUuid is reported as found.
                    return true;
                // Parsed with the context's enum converter, the same one used when applying
                // attributes.
                case "ReplicationPointKind":
					// An unknown kind name fails inside the converter rather than falling back to
					// a default.
					value = context.XmlEnumConvert.ToEnum<ReplicationPointKind>(attributeValue);
                    // A converted kind is reported as found.
                    return true;
				// Names not handled here are passed to the inherited importer.
				default:
					// The inherited importer's result and value are returned unchanged when it
					// recognises the name.
					if (context.RevisionPointImportInstance.TryGetValue(attributeName, attributeValue, context, out value))
						return true;
					// A name unknown to both importers returns false with value left null.
					return false;
			}
        }

        /// <summary>
        /// Gets the name of each reference property on the entity implementing this interface regardless of whether or not they are set.
        /// </summary>
        /// <param name="context">The context.</param>
        /// <returns></returns>
        public override System.Collections.Generic.IEnumerable<string> GetReferenceNames(ImportContext context)
        {
            // This type declares no references, so only inherited reference names are listed.
            foreach (var propertyName in context.RevisionPointImportInstance.GetReferenceNames(context))
            {
                // Names are yielded lazily, so the inherited importer is queried only when the
                // sequence is enumerated.
                yield return propertyName;
            }
        }

        /// <summary>
        /// Gets the name of each attribute property on the entity implementing this interface regardless of whether or not they are set.
        /// </summary>
        /// <param name="context">The context.</param>
        /// <returns></returns>
        public override System.Collections.Generic.IEnumerable<string> GetAttributeNames(ImportContext context)
        {
            // Local attribute names come first, followed by the inherited ones.
            yield return "SourceUuid";
			// Must match the attribute names handled in UpdateAttributes and TryGetValue.
			yield return "ReplicationPointKind";
			// The inherited importer is enumerated only after the local names have been yielded.
			foreach (var propertyName in context.RevisionPointImportInstance.GetAttributeNames(context))
            {
                // Each inherited attribute name is passed through unchanged.
                yield return propertyName;
            }
        }

        /// <summary>
        /// Returns the names of all single-value child Collections of this entity.
        /// </summary>
        /// <param name="context">The context.</param>
        /// <returns></returns>
        public override System.Collections.Generic.IEnumerable<string> GetSingleChildCollectionNames(ImportContext context)
        {
			// This type declares no single-value child collections; only the inherited ones are
			// listed.
			foreach (var propertyName in context.RevisionPointImportInstance.GetSingleChildCollectionNames(context))
            {
                // Each inherited collection name is passed through unchanged.
                yield return propertyName;
            }
        }

        /// <summary>
        /// Resets the required references.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="context">The context.</param>
        public override void ResetRequiredReferences(Entities.ReplicationPoint entity, ImportContext context)
        {
			// Required references exist only on the inherited type, so resetting them is handed
			// over.
			context.RevisionPointImportInstance.ResetRequiredReferences(entity, context);
		}

        /// <summary>
        /// Ensures that the required attribute exists in this dictionary and that its value is not null.
        /// </summary>
        /// <param name="attributes">The attributes.</param>
        /// <param name="context">The context.</param>
        /// <returns></returns>
        public override void EnsureAttributeExists(Dictionary<string, string> attributes, ImportContext context)
        {
            // This type adds no required attributes, so the base check is enough.
            base.EnsureAttributeExists(attributes, context);
        }

        /// <summary>
        /// Check the entity to see if it has relationship that are not referenced by XML.
        /// If so cache information about the relationship to be used later to generate 'faux'
        /// XML to meet the dependencies.
        /// </summary>
        private void ReadReplicationPointEntitiesChild(EntityIdentifier entityIdentifier, ImportContext context)
        {
            // Loads the stored entity so that children already in the store, not only those in the
            // document, are recorded.
            Entities.ReplicationPoint entity = EntityManager.Load<Entities.ReplicationPoint>(entityIdentifier.Id, context);
            // Accepts every child, so all stored children are recorded.
            System.Func<Entities.ReplicationPointEntity, bool> linqFilter = (Entities.ReplicationPointEntity childEntityInstance) =>
            {
                // No child is excluded.
                return true;
            };
            
            // Each stored child is recorded against this parent under the collection name used
            // during merging.
            foreach (Entities.ReplicationPointEntity childEntityInstance in entity.ReplicationPointEntities.Where(linqFilter))
            {
                // The child's identifiers are read through the child importer; its Uuid, Ouid and
                // Cuid come back null, so the record rests on the store identifier.
                context.ImportInformation.AddChildEntity(entityIdentifier, "ReplicationPointEntities", new EntityImportIdentifier(childEntityInstance.GetType(), EntityManager.GetIdentifier(childEntityInstance, context), context.ReplicationPointEntityImportInstance.GetUuid(childEntityInstance, context), context.ReplicationPointEntityImportInstance.GetOuid(childEntityInstance, context), context.ReplicationPointEntityImportInstance.GetCuid(childEntityInstance, context), context.ReplicationPointEntityImportInstance.GetDevianceEntityIdentifier(childEntityInstance, context)));
            }
         }
    }
}
