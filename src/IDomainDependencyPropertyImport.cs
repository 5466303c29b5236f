using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
    /// <summary>
    /// This class is used to import a IDomainDependencyProperty entity from an xml file.
    ///</summary>
    public  class IDomainDependencyPropertyImport : EntityImportBase< IDomainDependencyProperty, ImportContext>
    {
        /// <summary>
        /// Updates the required references of the entity.
        /// </summary>
        /// <param name="entity">The entity to update the required references of.</param>
        /// <param name="entityId">The id of the entity to update the required references of.</param>
        /// <param name="oldId">The old id of the entity, used as a key to identify references to the entity.</param>
        /// <param name="parentEntity">Optional parent entity. If the <paramref name="entity"/> is a child,
        /// this parameter holds identification information to the parent entity.</param>
        /// <param name="parentChildPropertyName">The name of the collection-like property in the parent
        /// where this entity resides.</param>
        /// <param name="references">All references for this entity and their respective ids in the file being imported.</param>
        /// <param name="xmlReader">An XML reader that corresponds to the IDomainDependencyProperty xml element.</param>
        /// <param name="elementImportMode">Determines whether this element should simply be created and inserted into the repository.</param>
        /// <param name="context">The context object passed by the top-most import process. Should
        /// be passed along any subsequent calls down the chain.</param>
        /// <returns>An enumeration value that represents the overall change of the required references. This is used
        /// to verify whether the entity has changed on the import target and is a preliminary step towards verification.</returns>
        public override RequiredReferencesState UpdateRequiredReferences( IDomainDependencyProperty entity, object entityId, string oldId, EntityIdentifier parentEntity, string parentChildPropertyName, Dictionary<string, string> references, System.Xml.XmlReader xmlReader, ElementImportMode elementImportMode, ImportContext context)
        {
            
            // This type has no required references, so the state is always Unchanged and the
            // parameters are never read.
            return RequiredReferencesState.Unchanged;
        }

        /// <summary>
        /// Updates the attributes that pertain to the IDomainDependencyProperty entity from the values of the xml file that is currently being imported.
        /// </summary>
        /// <param name="entity">The entity to be updated.</param>
        /// <param name="attributes">The attribute values pertaining to the import context.</param>
        /// <param name="context">The context.</param>
        public override void UpdateAttributes( IDomainDependencyProperty entity, Dictionary<string, string> attributes, ImportContext context)
        {
            // Attributes named in this list keep their stored value; every other attribute listed
            // below is overwritten from the file, or reset when the file omits it.
            System.Collections.Generic.IList<string> attributesToIgnoreByUpdate = GetAttributesToIgnoreByUpdate(entity, context);
            // Each block below must stay in step with the matching block in
            // CheckEqualityOnAttributes, or entities just imported would be reported as changed.
            if (ExecuteAttributeMerge("PropertyName", attributesToIgnoreByUpdate))
            {
                if (attributes.ContainsKey("PropertyName"))
                {
                    entity.PropertyName =  attributes["PropertyName"];
                }
                else
                {
                    // A missing PropertyName becomes an empty string, not null, matching the
                    // default that GetAttributes exposes and that CheckEqualityOnAttributes
                    // expects.
                    entity.PropertyName =  String.Empty; // Default value specified in model
                }
            }
            
            if (ExecuteAttributeMerge("ValueAsString", attributesToIgnoreByUpdate))
            {
                if (attributes.ContainsKey("ValueAsString"))
                {
                    entity.ValueAsString =  attributes["ValueAsString"];
                }
                else
                {
                    // A missing optional value is cleared rather than kept, so an attribute
                    // removed in the file is removed from the entity too.
                    entity.ValueAsString =  null;
                }
            }
            
            if (ExecuteAttributeMerge("ValueAsBool", attributesToIgnoreByUpdate))
            {
                if (attributes.ContainsKey("ValueAsBool"))
                {
                    // XmlConvert accepts only the XML Schema forms "true", "false", "1" and "0";
                    // any other text, such as "True", throws a FormatException and aborts this
                    // update.
                    entity.ValueAsBool =  System.Xml.XmlConvert.ToBoolean(attributes["ValueAsBool"]);
                }
                else
                {
                    entity.ValueAsBool =  null; 
                }
            }
            
            if (ExecuteAttributeMerge("ValueAsLong", attributesToIgnoreByUpdate))
            {
                if (attributes.ContainsKey("ValueAsLong"))
                {
                    // The text must be an integer within the Int64 range, for example "-5" gives
                    // -5; a fraction or an out-of-range value throws.
                    entity.ValueAsLong =  System.Xml.XmlConvert.ToInt64(attributes["ValueAsLong"]);
                }
                else
                {
                    entity.ValueAsLong =  null; 
                }
            }
            
            if (ExecuteAttributeMerge("ValueAsDouble", attributesToIgnoreByUpdate))
            {
                if (attributes.ContainsKey("ValueAsDouble"))
                {
                    // XmlConvert uses invariant XML number syntax, so "1.5" parses but "1,5"
                    // throws, and "INF" and "NaN" are accepted.
                    entity.ValueAsDouble =  System.Xml.XmlConvert.ToDouble(attributes["ValueAsDouble"]);
                }
                else
                {
                    entity.ValueAsDouble =  null; 
                }
            }
            
            if (ExecuteAttributeMerge("ValueAsDateTime", attributesToIgnoreByUpdate))
            {
                if (attributes.ContainsKey("ValueAsDateTime"))
                {
                    // The Utc mode converts any offset in the text to UTC, so the stored value is
                    // comparable regardless of the offset the file was written with.
                    entity.ValueAsDateTime =  System.Xml.XmlConvert.ToDateTime(attributes["ValueAsDateTime"], XmlDateTimeSerializationMode.Utc);
                }
                else
                {
                    entity.ValueAsDateTime =  null; 
                }
            }
            
            if (ExecuteAttributeMerge("ValueAsByteArray", attributesToIgnoreByUpdate))
            {
                if (attributes.ContainsKey("ValueAsByteArray"))
                {
                    // The value must be valid Base64, for example "AQI=" gives the bytes 1 and 2;
                    // malformed text throws a FormatException.
                    entity.ValueAsByteArray =  System.Convert.FromBase64String(attributes["ValueAsByteArray"]);
                }
                else
                {
                    entity.ValueAsByteArray =  null;
                }
            }
            
            if (ExecuteAttributeMerge("ValueAsRtf", attributesToIgnoreByUpdate))
            {
                if (attributes.ContainsKey("ValueAsRtf"))
                {
                    entity.ValueAsRtf =  attributes["ValueAsRtf"];
                }
                else
                {
                    entity.ValueAsRtf =  null;
                }
            }
            

        }

        /// <summary>
        /// Reads a file stream reference mock from the specified Xml reader. This is used to verify existence when performing
        /// a dry run and can be used to completely skip the file stream contents.
        /// </summary>
        /// <param name="entity">The entity whose file stream is being read.</param>
        /// <param name="reader">An Xml reader that is positioned at the start of a file stream element.</param>
        /// <param name="context">The context.</param>
        public override void ReadFileStreamReference( IDomainDependencyProperty entity, System.Xml.XmlReader reader, ImportContext context)
        {
        }

        /// <summary>
        /// Updates a file stream for the specified file stream column of the IDomainDependencyProperty entity from an xml file that is currently being imported.
        /// </summary>
        /// <param name="entity">The entity whose file stream to update.</param>
        /// <param name="fileStreamColumnName">The name of the column that corresponds to this file stream.</param>
        /// <param name="reader">The Xml reader that is positioned on the node that represents the start of a file stream. Any overshooting will
        /// be compensated by the logic that imports file streams.</param>
        /// <param name="context">The context that is currently executing import.</param>
        public override void UpdateFileStream( IDomainDependencyProperty entity, string fileStreamColumnName, System.Xml.XmlReader reader, ImportContext context)
        {
        }

        /// <summary>
        /// Updates the references that pertain to the IDomainDependencyProperty entity from the values of the xml file that is currently being imported.
        /// </summary>
        /// <param name="entity">The entity whose references to update.</param>
        /// <param name="oldId">The old identifier of the entity that we are creating or updating.</param>
        /// <param name="references">The references that were declared in the entity subsection of the entity that is
        /// currently being imported. If this parameter is null the boolean parameter <paramref name="removeReferences"/> should specify
        /// whether to remove all references that pertain to this entity.</param>
        /// <param name="removeReferences">Indicates whether we should clear all references from the entity, assuming a missing
        /// references collection.</param>
        /// <param name="context">The context.</param>
        public override void UpdateReferences( IDomainDependencyProperty entity, string oldId, Dictionary<string, string> references, bool removeReferences,ImportContext context)
        {

            // When the key is present, the reference is only ever set, never cleared. When the key
            // is absent, it is cleared only if removeReferences asks for it.
            if (references.ContainsKey("ValueAsReference"))
				{
				    string oldValueAsReferenceId = references["ValueAsReference"];
                    // A present key with a null id leaves the current reference untouched.
                    if(oldValueAsReferenceId != null)
                    {
                        // The id in the file is the exporter's id, so it is mapped to the element
                        // created or matched in this import.
                        IElement valueAsReference = context.IElementImportInstance.QueryNewEntityForOldId(oldValueAsReferenceId, context);

                        if(valueAsReference != null)
                        {
					        entity.ValueAsReference = valueAsReference;
                        }
                        else
                        {
					        // The target may not be imported yet. It is recorded against this
					        // entity's old id so the reference can be filled in once the target
					        // exists.
					        context.AddMissingReferenceAttribute(oldValueAsReferenceId, entity, oldId, "ValueAsReference");
                        }
                    }
                }
                else if (removeReferences)
				{
					entity.ValueAsReference = null;
				}
        }

		/// <summary>
		/// Merges child elements of the IDomainDependencyProperty entity with the corresponding entity in the database.
		/// </summary>
		/// <param name="xmlReader">The Xml reader corresponding to the xml file that is currently being imported.</param>
		/// <param name="entityIdentifier">The entity identifier of the entity we are currently importing with
		/// its related collection.</param>
		/// <param name="xmiId">The id within the importer.</param>
		/// <param name="uuid">The uuid of the child element, if any.</param>
		/// <param name="ouid">The ouid of the child element, if any.</param>
		/// <param name="cuid">The cuid of the child element, if any.</param>
		/// <param name="context">The context that is currently executing import.</param>
		/// <param name="parentImportMode">Determines whether the parent should simply be created and inserted into the repository.</param>
		/// <returns></returns>
		public override ChildMergeState MergeChildElement(XmlReader xmlReader, EntityIdentifier entityIdentifier, string xmiId, string uuid, string ouid, string cuid, ImportContext context, ElementImportMode parentImportMode)
		{
            // We either haven't in fact encountered a child element, or one from another namespace and we
            // have to extract components based on the relevant feature from this point.
            if (xmlReader.NamespaceURI != context.Configuration.EntitiesNamespace)
                return ChildMergeState.NotEncountered;

            // A type name is demanded before the element name is examined, so a child in the
            // entities namespace without a type name fails the import even though no child kind is
            // handled here.
            var entityTypeName = GetEntityTypeName(xmlReader);
            if (entityTypeName == null)
            {
                throw new ImportException("Child entity must provide a type name.");
            }

            // No child element kinds are handled for this entity, so every element in the
            // namespace falls through to NotEncountered.
            switch (xmlReader.LocalName)
            {



                default:
                    // Most likely encountered a property or reference from serialized form - which we don't
                    // care about within this method.
                    break;
            }

            return ChildMergeState.NotEncountered;
        }

        /// <summary>
        /// Sets the parent on the specified object.
        /// </summary>
        /// <param name="entity">The entity that needs a parent.</param>
        /// <param name="parent">The target parent.</param>
        /// <param name="parentChildPropertyName">The property on the parent that this entity resides in.</param>
        /// <param name="context">The context.</param>
		public override void SetParent( IDomainDependencyProperty entity, object parent, string parentChildPropertyName,ImportContext context)
        {
            
            // The parent is set only for this pairing. Any other parent type or property name is
            // ignored without an error, and the entity is left without a DomainDependency.
            if (parent is IDomainDependency && parentChildPropertyName == "DomainDependencyProperties")
				entity.DomainDependency =  ((IDomainDependency)parent);

            
        }

        /// <summary>
        /// Returns true if entity contains a uuid.
        /// </summary>
        /// <param name="context">The context.</param>
        public override bool SupportsUniqueIdentifiers(ImportContext context)
        {
            // Returning true makes the import match and assign the Uuid, Ouid and Cuid below.
            return true;
        }

        /// <summary>
        /// Sets the Uuid of the IDomainDependencyProperty.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="uuid">The uuid.</param>
        /// <param name="context">The context.</param>
        public override void SetUuid( IDomainDependencyProperty entity,  string uuid,ImportContext context )
        {
            // XmlConvert.ToGuid throws on text that is not a GUID, so a malformed uuid stops the
            // import of this entity.
            entity.Uuid =  XmlConvert.ToGuid(uuid);
        }

        /// <summary>
        /// Gets the Uuid of the IDomainDependencyProperty.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="context">The context.</param>
        public override string GetUuid( IDomainDependencyProperty entity, ImportContext context )
        {
        	// The text form produced here must be one that SetUuid can read back, so ids survive a
        	// round trip.
        	return XmlConvert.ToString(entity.Uuid);
        }

        /// <summary>
        /// Sets the Ouid of the IDomainDependencyProperty.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="ouid">The ouid.</param>
        /// <param name="context">The context.</param>
        public override void SetOuid( IDomainDependencyProperty entity,  string ouid,ImportContext context )
        {
            entity.Ouid =  XmlConvert.ToGuid(ouid);
        }

        /// <summary>
        /// Gets the Ouid of the IDomainDependencyProperty.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="context">The context.</param>
        public override string GetOuid( IDomainDependencyProperty entity, ImportContext context )
        {
        	return XmlConvert.ToString(entity.Ouid);
        }

        /// <summary>
        /// Sets the Cuid of the IDomainDependencyProperty.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="cuid">The cuid.</param>
        /// <param name="context">The context.</param>
        public override void SetCuid( IDomainDependencyProperty entity,  string cuid,ImportContext context )
        {
            entity.Cuid =  XmlConvert.ToGuid(cuid);
        }

        /// <summary>
        /// Gets the Cuid of the IDomainDependencyProperty.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="context">The context.</param>
        public override string GetCuid( IDomainDependencyProperty entity, ImportContext context )
        {
        	return XmlConvert.ToString(entity.Cuid);
        }

        /// <summary>
        /// Sets the IsStub flag of the IDomainDependencyProperty.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="value">The value.</param>
        /// <param name="context">The context.</param>
        public override void SetIsStub( IDomainDependencyProperty entity, bool value,ImportContext context )
        {
            // A stub marks an entity that exists only to satisfy a reference and does not carry
            // full imported data.
            entity.Stub =  value;
        }

        /// <summary>
        /// Determines if the supplied name is the name of a child element xml element that should be handled by this type's importer.
        /// </summary>
        /// <param name="localName">The local name of the xml element.</param>
        /// <param name="context">The context that is currently executing import.</param>		
		public override bool IsXmiChildElement (string localName, ImportContext context)
        {
			// Returning false means no XML element is ever treated as a child of this entity.
			return false;
        }

		/// <summary>
		/// Checks whether this entity has been modified while it was not being imported and that it matches a pre-existing entity in the importing repository.
		/// This can happen during merge when we have another repository running in parallel with possible conflicting changes.
		/// </summary>
		/// <param name="entity">The entity that has a pre-existing match on the target repository.</param>
		/// <param name="context">The context that is performing import.</param>
		/// <param name="mergeReplicationPoint">The last known replication point.</param>
		public override bool CheckForModificationsOnTarget(IDomainDependencyProperty entity,ImportContext context,ReplicationPointInformation mergeReplicationPoint)
		{
			// Looks up the revision the entity had at the last replication point. If there is
			// none, no local change can be proven and the entity counts as unmodified.
			var revision = entity.GetRevisionByRevisionPointId(context.NHibernateSession, mergeReplicationPoint.Id);
			// A version above the one recorded at the replication point means the target was
			// edited after that point, so the import meets a conflicting change. For example,
			// recorded version 3 and current version 5 gives true.
			if (revision != null && revision.EntityVersion < entity.Version) //Importer modifications
                return true;

			return false;
		}

        /// <summary>
        /// Iterates attributes and verifies that they indeed match the corresponding attribute values of the
        /// IDomainDependencyProperty entity.
        /// </summary>
        /// <param name="entity">The entity picked up by it's identity attributes.</param>
        /// <param name="attributes">The attributes, keyed by column name.</param>
        /// <param name="context">The context that is currently executing the import.</param>
        public override bool CheckEqualityOnAttributes( IDomainDependencyProperty entity, Dictionary<string, string> attributes, ImportContext context)
        {
            // The same ignore list as in UpdateAttributes is used, so an attribute that an update
            // would not touch is never counted as a difference.
            var ignoreAttributes = GetAttributesToIgnoreByUpdate(entity, context);
            if (ExecuteAttributeMerge("PropertyName", ignoreAttributes))
			{
				// Check whether: we have a value specified with a value, we don't have a value
				// but the current value does not contain anything, or both are not equal.
                if(attributes.ContainsKey("PropertyName"))
				{
                    if(entity.PropertyName!= attributes["PropertyName"])
                    {
                        return false;
                    }
				}
                else
                {
                    // With PropertyName absent, only the empty default counts as equal, which
                    // mirrors the reset in UpdateAttributes.
                    if (entity.PropertyName != String.Empty) // Default value specified in model
                    {
                        return false;
                    }
                }
			}
			
            if (ExecuteAttributeMerge("ValueAsString", ignoreAttributes))
			{
				// Check whether: we have a value specified with a value, we don't have a value
				// but the current value does not contain anything, or both are not equal.
                if(attributes.ContainsKey("ValueAsString"))
				{
                    if(entity.ValueAsString!= attributes["ValueAsString"])
                    {
                        return false;
                    }
				}
                else
                {
                    if (entity.ValueAsString != null) // Default value specified in model
                    {
                        return false;
                    }
                }
			}
			
            if (ExecuteAttributeMerge("ValueAsBool", ignoreAttributes))
			{
				// Check whether: we have a value specified with a value, we don't have a value
				// but the current value does not contain anything, or both are not equal.
                if(attributes.ContainsKey("ValueAsBool"))
				{
                    // This is a lifted comparison: a null stored value against any parsed value
                    // counts as unequal. Parse errors throw here just as they do on update.
                    if(entity.ValueAsBool!= System.Xml.XmlConvert.ToBoolean( attributes["ValueAsBool"]))
                    {
                        return false;
                    }
				}
                else
                {
                    if (entity.ValueAsBool != null) // Default value specified in model
                    {
                        return false;
                    }
                }
			}
			
            if (ExecuteAttributeMerge("ValueAsLong", ignoreAttributes))
			{
				// Check whether: we have a value specified with a value, we don't have a value
				// but the current value does not contain anything, or both are not equal.
                if(attributes.ContainsKey("ValueAsLong"))
				{
                    if(entity.ValueAsLong!= System.Xml.XmlConvert.ToInt64( attributes["ValueAsLong"]))
                    {
                        return false;
                    }
				}
                else
                {
                    if (entity.ValueAsLong != null) // Default value specified in model
                    {
                        return false;
                    }
                }
			}
			
            if (ExecuteAttributeMerge("ValueAsDouble", ignoreAttributes))
			{
				// Check whether: we have a value specified with a value, we don't have a value
				// but the current value does not contain anything, or both are not equal.
                if(attributes.ContainsKey("ValueAsDouble"))
				{
                    if(entity.ValueAsDouble!= System.Xml.XmlConvert.ToDouble( attributes["ValueAsDouble"]))
                    {
                        return false;
                    }
				}
                else
                {
                    if (entity.ValueAsDouble != null) // Default value specified in model
                    {
                        return false;
                    }
                }
			}
			
            if (ExecuteAttributeMerge("ValueAsDateTime", ignoreAttributes))
			{
				// Check whether: we have a value specified with a value, we don't have a value
				// but the current value does not contain anything, or both are not equal.
                if(attributes.ContainsKey("ValueAsDateTime"))
				{
                    // Both sides are compared as UTC values, so the same instant written with
                    // different offsets still compares as equal.
                    if(entity.ValueAsDateTime!= System.Xml.XmlConvert.ToDateTime( attributes["ValueAsDateTime"], XmlDateTimeSerializationMode.Utc))
                    {
                        return false;
                    }
				}
                else
                {
                    if (entity.ValueAsDateTime != null) // Default value specified in model
                    {
                        return false;
                    }
                }
			}
			
            if (ExecuteAttributeMerge("ValueAsByteArray", ignoreAttributes))
			{
				// Check whether: we have a value specified with a value, we don't have a value
				// but the current value does not contain anything, or both are not equal.
                if(attributes.ContainsKey("ValueAsByteArray"))
				{
                    // The null check must come first because SequenceEqual cannot run on a null
                    // source. Arrays are compared byte by byte, not by reference.
                    if(entity.ValueAsByteArray == null || !entity.ValueAsByteArray.SequenceEqual( System.Convert.FromBase64String(attributes["ValueAsByteArray"])))
                    {
                        return false;
                    }
				}
                else
                {
                    if (entity.ValueAsByteArray != null) // Default value specified in model
                    {
                        return false;
                    }
                }
			}
			
            if (ExecuteAttributeMerge("ValueAsRtf", ignoreAttributes))
			{
				// Check whether: we have a value specified with a value, we don't have a value
				// but the current value does not contain anything, or both are not equal.
                if(attributes.ContainsKey("ValueAsRtf"))
				{
                    if(entity.ValueAsRtf!= attributes["ValueAsRtf"])
                    {
                        return false;
                    }
				}
                else
                {
                    if (entity.ValueAsRtf != null) // Default value specified in model
                    {
                        return false;
                    }
                }
			}
			 
            return true;
        }

        /// <summary>
        /// Iterates references and verifies that they indeed match the corresponding references of the
        /// IDomainDependencyProperty entity.
        /// </summary>
        /// <param name="entity">The entity picked up by its identity attributes.</param>
        /// <param name="references">The references that we need to check for equality. These reside in any
        /// child collections of the IDomainDependencyProperty entity.</param>
        /// <param name="context">The context.</param>
        public override ComparisionState CheckEqualityOnReferences( IDomainDependencyProperty entity, Dictionary<string, string> references, ImportContext context)
        {

            // The order of the checks matters. A stored null is a mismatch before any lookup; an
            // unresolvable target is reported as missing rather than as a mismatch, so it can
            // still be resolved later.
            if (references.ContainsKey("ValueAsReference"))
            {
                if (entity.ValueAsReference == null)
                {
                    return ComparisionState.HasMismatches;
                }
                else
                {
                    string oldValueAsReferenceId = references["ValueAsReference"];
                    // A present key with a null id is treated as matching, consistent with
                    // UpdateReferences leaving the reference unchanged.
                    if(oldValueAsReferenceId != null)
                    {
                        IElement valueAsReferenceInImportRepository = context.IElementImportInstance.QueryNewEntityForOldId(oldValueAsReferenceId, context);

                        if(valueAsReferenceInImportRepository == null)
                        {
                            return ComparisionState.HasMissingMatches;
                        }

			            // Elements are compared by repository Id, not by object instance, so
			            // different session instances of the same element still match.
			            if (entity.ValueAsReference.Id != valueAsReferenceInImportRepository.Id)
			            {
				            // The xml file contains a value for the ValueAsReference reference that
                            // is not of the same value as the ValueAsReference reference of the related entity.
				            return ComparisionState.HasMismatches;
			            }
                    }
                }
            }
            else if (entity.ValueAsReference != null)
            {
			    // The xml file contains no value for the ValueAsReference reference but the
                // ValueAsReference reference of the related entity does have a value.
			    return ComparisionState.HasMismatches;
            }

            return ComparisionState.NoMismatches;
        }

        /// <summary>
        /// Executes a pre-check of the contents of the file stream about to be imported. A simple length match is a good indicator 
        /// as we can quickly detect possible modifications since file stream contents should not be compressed in any way and the raw
        /// size of the contents should give a good indication as to whether this has been modified at the time of export and import.
        /// 
        /// This method is useful for checking whether two files are completely equal using a slow and extensive matching process. It
        /// is not used for matching short text files or small binary payloads since this overhead would most likely prove bothersome.
        /// </summary>
        /// <param name="entity">The entity to pre-check equality on.</param>
        /// <param name="reader">An Xml reader that is already placed at the start of a file stream element.</param>
        /// <param name="context">The context that is currently executing import.</param>
        public override ComparisionState PerformPreliminaryFileStreamCheck( IDomainDependencyProperty entity,System.Xml.XmlReader reader, ImportContext context)
        {
            // This entity has no file stream columns, so the pre-check never reports a difference.
            return ComparisionState.NoMismatches; // File streams are checked in full when verifying obecjt entities and attributes
        }

        /// <summary>
        /// Checks whether a file stream already contained within the IDomainDependencyProperty is equal to an xml file that is currently being imported.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="fileStreamColumnName">The file stream column name to retrieve the corresponding file stream contents with.</param>
        /// <param name="reader">The Xml reader that is positioned at the start of an element that represents a file stream.</param>
        /// <param name="context">The context.</param>
        public override bool CheckEqualityOnFileStreams( IDomainDependencyProperty entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
        {
            return true; // File stream references do not in fact pertain to any file streams on the entity, so therefore we have nothing to check.
        }

        /// <summary>
		/// Provides a list of attributes where each attribute represents an attribute of the entity in it's original state.
		/// </summary>
		/// <param name="xmlAttributes">The entity represented by an Xml node.</param>
		/// <param name="context">The context that is currently executing import.</param>
		/// <returns>A dictionary, keyed by the respective attributes of the IDomainDependencyProperty entity.</returns>
		public override Dictionary<string, string> GetAttributes(Dictionary<string, string> xmlAttributes, ImportContext context)
		{
			var attributes = new Dictionary<string, string>();

			// PropertyName is always present in the result, filled with its empty default when
			// absent, so identity and deviance matching always see a value. The other attributes
			// appear only when the file has them.
			if (xmlAttributes.ContainsKey("PropertyName"))
				attributes.Add("PropertyName",  xmlAttributes["PropertyName"]);
			else
				attributes.Add("PropertyName", String.Empty); // Expose default value of the entity here
			
            if (xmlAttributes.ContainsKey("ValueAsString"))
				attributes.Add("ValueAsString",  xmlAttributes["ValueAsString"]);
			
            if (xmlAttributes.ContainsKey("ValueAsBool"))
				attributes.Add("ValueAsBool",  xmlAttributes["ValueAsBool"]);
			
            if (xmlAttributes.ContainsKey("ValueAsLong"))
				attributes.Add("ValueAsLong",  xmlAttributes["ValueAsLong"]);
			
            if (xmlAttributes.ContainsKey("ValueAsDouble"))
				attributes.Add("ValueAsDouble",  xmlAttributes["ValueAsDouble"]);
			
            if (xmlAttributes.ContainsKey("ValueAsDateTime"))
				attributes.Add("ValueAsDateTime",  xmlAttributes["ValueAsDateTime"]);
			
            if (xmlAttributes.ContainsKey("ValueAsByteArray"))
				attributes.Add("ValueAsByteArray",  xmlAttributes["ValueAsByteArray"]);
			
            if (xmlAttributes.ContainsKey("ValueAsRtf"))
				attributes.Add("ValueAsRtf",  xmlAttributes["ValueAsRtf"]);
			
			return attributes;
		}
		
        /// <summary>
		/// Provides a list of references where each attribute represents a reference of the entity in it's original state.
		/// </summary>
		/// <param name="xmlReferences">The entity represented by an Xml node.</param>
		/// <param name="context">The context that is currently executing import.</param>
		/// <returns>A dictionary, keyed by the respective references of the IDomainDependencyProperty entity.</returns>
		public override Dictionary<string, string> GetReferences(Dictionary<string, string> xmlReferences, ImportContext context)
		{
			var references = new Dictionary<string, string>();

			// Only the one reference this type declares is copied across; any other key in the
			// input is dropped.
			if (xmlReferences.ContainsKey("ValueAsReference"))
				references.Add("ValueAsReference",  xmlReferences["ValueAsReference"]);
			
			return references;
		}

        /// <summary>
        /// Reads the child Xml elements for a IDomainDependencyProperty.
        /// </summary>
        /// <param name="entityIdentifier">The entity identifier.</param>
        /// <param name="context">The context.</param>
        public override void ReadChildEntities( EntityIdentifier entityIdentifier, ImportContext context)
        {
            
        }

        /// <summary>
        /// Removes the child collections of the IDomainDependencyProperty.
        /// </summary>
        /// <param name="entityIdentifier">The entity identifier.</param>
        /// <param name="context">The context.</param>
        /// <param name="replicationPoint">The replication point to start traversing the collections from.</param>
        public override void RemoveChildren( EntityIdentifier entityIdentifier,ImportContext context, ReplicationPointInformation replicationPoint)
        {
        }

        /// <summary>
		/// Tries to return a native value that represents the data of an attribute of the IDomainDependencyProperty with the supplied name and value.
		/// </summary>
		/// <param name="attributeName">The name of the attribute containing the supplied value.</param>
		/// <param name="attributeValue">The value, in xml native string form.</param>
		/// <param name="context">The context that is currently executing import.</param>
		/// <param name="value">Holds the resulting value.</param>
		/// <returns>False if no such attribute of the IDomainDependencyProperty or if the value was empty.</returns>
		public override bool TryGetValue(string attributeName, string attributeValue, ImportContext context, out object value)
		{
			// Unknown attribute names return false with a null value. A known name returns true
			// even when its text fails to parse, because parsing throws instead of returning
			// false.
			value = null;
			bool result = false;

			if (attributeName == "PropertyName")
			{
				value = attributeValue;
				return true;
			}
			
			if (attributeName == "ValueAsString")
			{
				value = attributeValue;
				return true;
			}
			
			if (attributeName == "ValueAsBool")
			{
				value = (bool)System.Xml.XmlConvert.ToBoolean( attributeValue);
				return true;
			}
			
			if (attributeName == "ValueAsLong")
			{
				value = (long)System.Xml.XmlConvert.ToInt64( attributeValue);
				return true;
			}
			
			if (attributeName == "ValueAsDouble")
			{
				value = (double)System.Xml.XmlConvert.ToDouble( attributeValue);
				return true;
			}
			
			if (attributeName == "ValueAsDateTime")
			{
				// The same UTC conversion as on update is used, so values produced here compare
				// directly with stored values.
				value = (System.DateTime)System.Xml.XmlConvert.ToDateTime( attributeValue, XmlDateTimeSerializationMode.Utc);
				return true;
			}
			
			if (attributeName == "ValueAsByteArray")
			{
				value = System.Convert.FromBase64String(attributeValue);
				return true;
			}
			
			if (attributeName == "ValueAsRtf")
			{
				value = attributeValue;
				return true;
			}
			
			return result;
		}

		/// <summary>
		/// Gets the last revision id for the supplied IDomainDependencyProperty entity or if revisions are not supplied
		/// for the supplier entity, the newest revisions of entities that was deleted during the supplied replication point.
		/// </summary>
		/// <param name="entity">The entity which identity attributes can be used to determine unique identity.</param>
		/// <param name="context">The import context.</param>
		/// <returns>The Id of the last revision that pertains to this entity, -1 if none.</returns>
		public override long GetLastRevisionId(IDomainDependencyProperty entity, ImportContext context)
		{
		    // Prefers the revision point of the entity's own newest revision and falls back to the
		    // base lookup when the entity has no revision.
		    IDomainDependencyPropertyRevision baseEntity = entity.GetLastRevision(context.NHibernateSession);
			if(baseEntity != null)
			{
				return baseEntity.IDomainDependencyPropertyRevisionPointId;
			}

            return base.GetLastRevisionId(entity, context);
		}

		/// <summary>
		/// Called to perform initialization before any import actions have been taken.
		/// </summary>
		/// <param name="context">The import context.</param>
		public override void Initialize(ImportContextBase context)
		{
			// Deleted entities are collected only when an update runs against the same repository.
			// A Create import has nothing to conflict with, and other modes do not use this list.
			if (context.Configuration.ImportMode != ImportMode.Create && context.Configuration.ConflictResolutionMode == ConflictResolutionMode.SameRepository)
			{
				// The query is run with a null instance, so it works on the session and project
				// rather than on any particular entity.
				var deletedEntities = Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IDomainDependencyPropertyRevisionExtension.GetDeletedEntities(null,context.NHibernateSession,context.TargetProjectUuid);

				foreach (var deletedEntity in deletedEntities)
				{
                    // Deleted entities are identified by their database id and revision point
                    // alone; the three empty strings stand in for the uuid, ouid and cuid that are
                    // not known here.
                    var entityIdentifier = new EntityRevisionImportIdentifier(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainDependencyProperty), deletedEntity.IDomainDependencyPropertyId, string.Empty, string.Empty, string.Empty, deletedEntity.IDomainDependencyPropertyRevisionPointId);
					context.ImportInformation.AddDeletedEntity(entityIdentifier);
				}
			}
		}

		/// <summary>
		/// Gets a list of reference names.
		/// </summary>
		/// <param name="context">The context.</param>
        public override IEnumerable<string> GetReferenceNames(ImportContext context)
        {
            // This must list the same reference name that GetReferences and UpdateReferences use.
            yield return "ValueAsReference";
        }

        public override IEnumerable<string> GetAttributeNames(ImportContext context)
        {
            // The names and their order match the attribute blocks in UpdateAttributes and
            // CheckEqualityOnAttributes; a new attribute has to be added in all three places.
            yield return "PropertyName";
            yield return "ValueAsString";
            yield return "ValueAsBool";
            yield return "ValueAsLong";
            yield return "ValueAsDouble";
            yield return "ValueAsDateTime";
            yield return "ValueAsByteArray";
            yield return "ValueAsRtf";
        }

        public override IEnumerable<string> GetSingleChildCollectionNames(ImportContext context)
        {
            // A new list is returned on each call, so callers may change it without affecting
            // later calls.
            return new List<string>();
        }

		/// <summary>
		/// Resets all required references. Allows for double-checking whether any required reference needs to be
		/// resolved and aids in specifying unique identity across a few edge-case references.
		/// </summary>
		/// <param name="entity">The entity that should have its required references reset.</param>
		/// <param name="context">The context that is currently executing.</param>
        public override void ResetRequiredReferences(IDomainDependencyProperty entity, ImportContext context)
        { 
        }

        /// <summary>
        /// Makes sure that any optional attribute has been declared with a default value to aid
        /// in conflict resolution. It is important to provide default values for attributes that are 
        /// not set from within the modeling tool.
        /// </summary>
        /// <param name="attributes">The current entity attributes to provide defaults for.</param>
        /// <param name="context">The context.</param>
        public override void EnsureAttributeExists(Dictionary<string, string> attributes, ImportContext context)
		{
			// No attribute of this type needs a default beyond the base behaviour. PropertyName
			// gets its default in GetAttributes instead.
			base.EnsureAttributeExists(attributes, context);
		}

        /// <summary>
        /// Gets a devianceEntityIdentifier for a given entity. Used for correlation of
        /// entities during a transport.
        /// </summary>
        public override string GetDevianceEntityIdentifier(IDomainDependencyProperty entity, ImportContext context)
        {
            // Entities are correlated across a transport by PropertyName alone. Properties without
            // a name all share the empty string as their key.
            return entity.PropertyName;
        }



	}
}
