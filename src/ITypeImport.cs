namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
    using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
    using ExportImportBase = Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
    using EntitiesExportImport = Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport;
    using System.Xml;
    using System.Collections.Generic;
    using NHibernate;
    using System.Linq;
    using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
    using Ixtevo.Objectif.Components.EntityComponent.Entities;
	using System;
	
    /// <summary>
    /// Import for ITypeImport.
    /// </summary>
    public class ITypeImport : ExportImportBase.EntityImportBase<IType, ImportContext>
    {
        /// <summary>
        /// Updates the required references of the specified entity.
        /// </summary>
        public override ExportImportBase.RequiredReferencesState UpdateRequiredReferences(IType entity, object entityId, string oldId, ExportImportBase.EntityIdentifier parentEntity, string parentChildPropertyName, Dictionary<string, string> references, XmlReader xmlReader, ExportImportBase.ElementImportMode elementImportMode, ImportContext context)
		{
			// Only a failure of the element-level update is passed on. Any other result is
			// reported as NothingToUpdate, because a type adds no required references of its own.
			if ((context.IElementImportInstance.UpdateRequiredReferences(entity, entityId, oldId, parentEntity, parentChildPropertyName, references, xmlReader, elementImportMode, context) == ExportImportBase.RequiredReferencesState.UpdateFailed))
			{
				return ExportImportBase.RequiredReferencesState.UpdateFailed;
			}
			else
			{
				return ExportImportBase.RequiredReferencesState.NothingToUpdate;
			}
        }
		/// <summary>
		/// Updates the Attributes of the specified entity.
		/// </summary>
		public override void UpdateAttributes(IType entity, Dictionary<string, string> attributes, ImportContext context)
		{
			// The inherited element attributes are applied first, and the type's own attributes
			// are merged afterwards.
			context.IElementImportInstance.UpdateAttributes(entity, attributes, context);
			IList<string> ignoredAttributesByUpdate = this.GetAttributesToIgnoreByUpdate(entity, context);
			// An attribute on the ignore list keeps its stored value. Otherwise a missing XML
			// attribute resets the property to its default instead of leaving the old value, so an
			// import can clear it.
			if (ExecuteAttributeMerge("Scope", ignoredAttributesByUpdate))
			{
				if (attributes.ContainsKey("Scope"))
				{
					entity.Scope = context.XmlEnumConvert.ToEnum<TypeScope>(attributes["Scope"]);
				}
				else 
				{
					// Undefined is the same default that GetAttributes inserts and that
					// CheckEqualityOnAttributes compares against, so all three must change
					// together.
					entity.Scope = TypeScope.Undefined;
				}
            }
			if (ExecuteAttributeMerge("TechnicalName", ignoredAttributesByUpdate))
			{
				if (attributes.ContainsKey("TechnicalName"))
				{
					entity.TechnicalName = attributes["TechnicalName"];
				}
				else 
				{
					// An empty string, not null, is the default for a missing technical name; the
					// equality check compares against string.Empty.
					entity.TechnicalName = string.Empty;
				}
            }
		}
		    #region partial UpdateFileStreams

		    /// <summary>
        /// Reads the file stream references.
        /// </summary>
		/// <param name="reader">XmlReader.</param>
		/// <param name="entity">Type.</param>
		/// <param name="context">Import Context.</param>
		public override void ReadFileStreamReference(IType entity, XmlReader reader, ImportContext context)
		{
			context.IElementImportInstance.ReadFileStreamReference(entity, reader, context);
        }

        /// <summary>
		/// Update the filestream of the specified entity.
		/// </summary>
        /// <param name="entity">Type.</param>
        /// <param name="fileStreamColumnName">File stream column name.</param>
        /// <param name="reader">XmlReader.</param>
        /// <param name="context">Import context.</param>
		public override void UpdateFileStream(IType entity, string fileStreamColumnName, System.Xml.XmlReader reader, ImportContext context)
		{
			context.IElementImportInstance.UpdateFileStream(entity, fileStreamColumnName, reader, context);
        }

        #endregion

        #region partial UpdateReferences

        /// <summary>
        /// Updates the references of the specified entity.
        /// </summary>
        /// <param name="entity">Type.</param>
        /// <param name="oldId">Old id.</param>
        /// <param name="references">The references.</param>
        /// <param name="removeReferences">If true, the references will be removed.</param>
        /// <param name="context">Import context.</param>
		public override void UpdateReferences(IType entity, string oldId, Dictionary<string, string> references, bool removeReferences, ImportContext context)
		{
			context.IElementImportInstance.UpdateReferences(entity, oldId, references, removeReferences, context);
        }

        #endregion

        #region partial MergeChildElements

        /// <summary>
        /// Merges child elements that are related to the specified parent entity.
        /// </summary>
        /// <param name="xmlReader">The XML reader.</param>
        /// <param name="parentIdentifier">The parent identifier.</param>
        /// <param name="context">The context.</param>
        /// <param name="xmiId">XMI identifier.</param>
        /// <param name="uuid">Unique identifier.</param>
        /// <param name="ouid">Original unique identifier.</param>
        /// <param name="cuid">Common unique identifier.</param>
        /// <param name="parentImportMode">Element import mode.</param>
        /// <returns>True, if a child element was merged, false otherwise.</returns>
        	public override ExportImportBase.ChildMergeState MergeChildElement(XmlReader xmlReader, ExportImportBase.EntityIdentifier entityIdentifier, string xmiId, string uuid, string ouid, string cuid, ImportContext context, ExportImportBase.ElementImportMode parentImportMode)
		{
			// The element base gets the first chance to handle the child. Its result is returned
			// whenever it did not leave the child unprocessed.
			ExportImportBase.ChildMergeState relationMerged = context.IElementImportInstance.MergeChildElement(xmlReader, entityIdentifier, xmiId, uuid, ouid, cuid, context, parentImportMode);
            if ((relationMerged != ExportImportBase.ChildMergeState.Unhandled))
            {
                return relationMerged;
			}
            // Elements from a foreign namespace are left for other handlers.
            if ((xmlReader.NamespaceURI != context.Configuration.EntitiesNamespace))
			{
				return ExportImportBase.ChildMergeState.NotProcessed;
			}
			// A child in the entities namespace without a type name cannot be resolved to an
			// entity type, so the import is stopped instead of skipping it.
			if ((this.GetEntityTypeName(xmlReader) == null))
			{
				throw new ExportImportBase.ImportException("Child entity must provide a type name.");
			}
			// A type declares no child collections of its own, so even a valid child element in
			// the entities namespace is reported as not processed.
			return ExportImportBase.ChildMergeState.NotProcessed;
		}
		
        /// <summary>
			/// Sets the parent of the specified element.
			/// If property is null, the parent will be stored in the respective relation object and will be set later.
			/// </summary>
			public override void SetParent(IType entity, object parent, string parentChildPropertyName, ImportContext context)
		{
			context.IElementImportInstance.SetParent(entity, parent, parentChildPropertyName, context);
		}
			
        	/// <summary>
		/// Checks, whether the elements support unique identifiers.
		/// </summary>
			public override bool SupportsUniqueIdentifiers(ImportContext context)
		{
			return context.IElementImportInstance.SupportsUniqueIdentifiers(context);
		}
			
        	/// <summary>
		/// Sets the Uuid of the specified element
		/// </summary>
			public override void SetUuid(IType entity, string uuid, ImportContext context) {
			context.IElementImportInstance.SetUuid(entity, uuid, context);
		}
			
        	/// <summary>
		/// Gets the Uuid of the specified element
		/// </summary>
			public override string GetUuid(IType entity, ImportContext context) {
			return context.IElementImportInstance.GetUuid(entity, context);
		}
			
        	/// <summary>
		/// Sets the Ouid of the specified element
		/// </summary>
			public override void SetOuid(IType entity, string ouid, ImportContext context) {
			context.IElementImportInstance.SetOuid(entity, ouid, context);
		}
			
        	/// <summary>
		/// Gets the Ouid of the specified element
		/// </summary>
			public override string GetOuid(IType entity, ImportContext context) {
			return context.IElementImportInstance.GetOuid(entity, context);
		}
			
        	/// <summary>
		/// Sets the Cuid of the specified element
		/// </summary>
			public override void SetCuid(IType entity, string cuid, ImportContext context) {
			context.IElementImportInstance.SetCuid(entity, cuid, context);
		}
			
        	/// <summary>
		/// Gets the Cuid of the specified element
		/// </summary>
			public override string GetCuid(IType entity, ImportContext context) {
			return context.IElementImportInstance.GetCuid(entity, context);
		}
			
        	/// <summary>
		/// Sets stub state of the specified element
		/// </summary>
			public override void SetIsStub(IType entity, bool value, ImportContext context) {
			context.IElementImportInstance.SetIsStub(entity, value, context);
		}
        #endregion
		
        /// <summary>
		/// Checks if the current xml element is a child element of the current parent element.
		/// </summary>
		public override bool IsXmiChildElement(string localName, ImportContext context)
		{
			if (context.IElementImportInstance.IsXmiChildElement(localName, context))
			{
				return true;
			}
			return false;
		}
      	
		/// <summary>
		/// Checks if there are modifications in the database.
		/// </summary>
		public override bool CheckForModificationsOnTarget(IType entity, ImportContext context, ExportImportBase.ReplicationPointInformation mergeReplicationPoint)
		{
			ITypeRevision revision = entity.GetRevisionByRevisionPointId(context.NHibernateSession, mergeReplicationPoint.Id);
			// Only a revision taken at the merge replication point counts; with no such revision
			// the entity is reported as unmodified, even if it has changed since.
			if (((revision != null) 
						&& (revision.EntityVersion < entity.Version)))
			{
				return true;
			}
			return false;
		}
		
		/// <summary>
        /// Checks the euqality on attributes.
        /// </summary>
		/// <param name="attributes">The attributes.</param>
		/// <param name="entity">Type.</param>
		/// <param name="context">Import Context.</param>
		public override bool CheckEqualityOnAttributes(IType entity, Dictionary<string, string> attributes, ImportContext context)
		{
			IList<string> ignoredAttributesByUpdate = this.GetAttributesToIgnoreByUpdate(entity, context);
			// These checks must mirror UpdateAttributes: an ignored attribute is never compared,
			// and a missing XML attribute counts as equal only when the stored value is already
			// the default.
			if (ExecuteAttributeMerge("Scope", ignoredAttributesByUpdate))
			{
				if (attributes.ContainsKey("Scope"))
				{
					// The XML string is converted to the enum before comparing, so two different
					// spellings that map to the same value count as equal.
					if ((entity.Scope != context.XmlEnumConvert.ToEnum<TypeScope>(attributes["Scope"])))
					{
						return false;
					}
                }
				else if ((entity.Scope != TypeScope.Undefined))
				{
						return false;
				}
            }
			if (ExecuteAttributeMerge("TechnicalName", ignoredAttributesByUpdate))
			{
				if (attributes.ContainsKey("TechnicalName"))
				{
					// The comparison is ordinal and case-sensitive.
					if ((entity.TechnicalName != attributes["TechnicalName"]))
					{
						return false;
					}
                }
				else if ((entity.TechnicalName != string.Empty))
				{
						return false;
				}
            }
			// The type's own attributes are checked before the element base, so a difference is
			// reported without running the inherited checks.
			if (!context.IElementImportInstance.CheckEqualityOnAttributes(entity, attributes, context))
			{
				return false;
			}
			return true;
        }
        /// <summary>
		/// Checks the euqality on references.
		/// </summary>
		/// <param name="references">The references.</param>
		/// <param name="entity">Type.</param>
		/// <param name="context">Import Context.</param>
		public override ExportImportBase.ComparisionState CheckEqualityOnReferences(IType entity, Dictionary<string, string> references, ImportContext context)
		{
			ExportImportBase.ComparisionState baseState = context.IElementImportInstance.CheckEqualityOnReferences(entity, references, context);
            // Any state other than Same is passed on unchanged. The type adds no reference checks
            // of its own, so Same from the base is the final answer.
            if (baseState != ExportImportBase.ComparisionState.Same)
            {
                return baseState;
			}
			return ExportImportBase.ComparisionState.Same;
		}
		
        /// <summary>
		/// Performs a preliminary filestream check.
		/// </summary>
		/// <param name="reader">XmlReader.</param>
		/// <param name="entity">Type.</param>
		/// <param name="context">Import context.</param>
		public override ExportImportBase.ComparisionState PerformPreliminaryFileStreamCheck(IType entity, XmlReader reader, ImportContext context)
		{
			// The type has no file streams of its own, so the element base decides the result on
			// its own.
			ExportImportBase.ComparisionState baseState = context.IElementImportInstance.PerformPreliminaryFileStreamCheck(entity, reader, context);
            if (baseState != ExportImportBase.ComparisionState.Same)
            {
                return baseState;
			}
			
			return ExportImportBase.ComparisionState.Same;
		}

		/// <summary>
		/// Checks the euqality on filestreams.
		/// </summary>
		/// <param name="fileStreamColumnName">File stream column name.</param>
		/// <param name="reader">XmlReader.</param>
		/// <param name="entity">Type.</param>
		/// <param name="context">Import context.</param>
		public override bool CheckEqualityOnFileStreams(IType entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
		{
			if (!context.IElementImportInstance.CheckEqualityOnFileStreams(entity, fileStreamColumnName, reader, context))
			{
				return false;
			}
			return true;
        }
		/// <summary>
		/// Gets the type attributes present in the XML file.
		/// </summary>
		/// <param name="xmlAttributes">The XML attributes.</param>
		/// <param name="context">Import context.</param>
		/// <returns>A dictionary containing the XML keys and the type attribute values.</returns>
		public override Dictionary<string, string> GetAttributes(Dictionary<string, string> xmlAttributes, ImportContext context)
		{
			Dictionary<string, string> dictionary = new Dictionary<string, string>();
			// Inherited attributes are copied first. Dictionary.Add throws on a duplicate key, so
			// the base must not also return Scope or TechnicalName.
			foreach (var attribute in context.IElementImportInstance.GetAttributes(xmlAttributes, context))
			{
				dictionary.Add(attribute.Key, attribute.Value);
			}
			if (xmlAttributes.ContainsKey("Scope"))
			{
				dictionary.Add("Scope", xmlAttributes["Scope"]);
			}
			else 
			{
				// A missing Scope is stored as the XML spelling of Undefined, so later enum
				// conversion and equality checks see a defined value.
				dictionary.Add("Scope", context.XmlEnumConvert.ToString(TypeScope.Undefined));
			}
			if (xmlAttributes.ContainsKey("TechnicalName"))
			{
				dictionary.Add("TechnicalName", xmlAttributes["TechnicalName"]);
			}
			else 
			{
				// A missing technical name is filled with the empty string, matching the default
				// used in UpdateAttributes.
				dictionary.Add("TechnicalName", string.Empty);
			}
			return dictionary;
        }

		/// <summary>
		/// Gets the type references present in the XML file.
		/// </summary>
		/// <param name="xmlReferences">The XML references.</param>
		/// <param name="context">Import context.</param>
		/// <returns>A dictionary containing the XML keys and the type reference values.</returns>
		public override Dictionary<string, string> GetReferences(Dictionary<string, string> xmlReferences, ImportContext context)
		{
			Dictionary<string, string> dictionary = new Dictionary<string, string>();
			foreach (var reference in context.IElementImportInstance.GetReferences(xmlReferences, context))
			{
				dictionary.Add(reference.Key, reference.Value);
			}
			return dictionary;
        }

        /// <summary>
        /// Reads the child entities and creates the stubs.
        /// </summary>
        /// <param name="entityIdentifier">The entity identifier.</param>
        /// <param name="context">The context.</param>
		public override void ReadChildEntities(ExportImportBase.EntityIdentifier entityIdentifier, ImportContext context)
		{
			context.IElementImportInstance.ReadChildEntities(entityIdentifier, context);
		}
		
		/// <summary>
        /// Removes children.
        /// </summary>
		/// <param name="replicationPoint">Replication point.</param>
		/// <param name="entityIdentifier">The entity identifier.</param>
		/// <param name="context">Import context.</param>
		public override void RemoveChildren(ExportImportBase.EntityIdentifier entityIdentifier, ImportContext context, ExportImportBase.ReplicationPointInformation replicationPoint)
		{
			context.IElementImportInstance.RemoveChildren(entityIdentifier, context, replicationPoint);
		}
		
		public override bool TryGetValue(string attributeName, string attributeValue, ImportContext context, out object value)
        {
			// The out parameter must be assigned on every path, including a false result.
			value = null;
			
			// The type's own attribute names are matched before the base is asked, so a base
			// attribute with the same name would never be reached.
			if (attributeName == "Scope")
			{
				// Conversion goes through XmlEnumConvert, the same converter used for the merge
				// and the equality check, so every path parses the Scope value alike.
				value = context.XmlEnumConvert.ToEnum<TypeScope>(attributeValue);
				return true;
			}
			if (attributeName == "TechnicalName")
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
		/// Gets last revision id.
		/// </summary>
		/// <param name="entity">Type.</param>
		/// <param name="context">Import context.</param>
		/// <returns>the last revision id</returns>
		public override long GetLastRevisionId(IType entity, ImportContext context)
		{
			// The stored revision point id of the latest revision is preferred; only a type
			// without any revision falls back to the base lookup.
			var revision = entity.GetLastRevision(context.NHibernateSession);
			if (revision != null)
			{
			    return revision.ITypeRevisionPointId;
			}
			
			return base.GetLastRevisionId(entity, context);
		}

        /// <summary>
        /// Executes any custom initialization code that should be run before the import process starts.
        /// </summary>
		/// <param name="context">Import Context.</param>
		public override void Initialize(ExportImportBase.ImportContextBase context)
		{
			// Deleted types are registered only for manual conflict resolution and never in direct
			// sync mode, so that a deletion on the target can be presented as a conflict instead
			// of being silently recreated by the import.
			if ((context.Configuration.ImportMode != ExportImportBase.ImportMode.DirectSync) && (context.Configuration.ConflictResolutionMode == ExportImportBase.ConflictResolutionMode.ManualResolution))
			{
				// The first argument is null because GetDeletedEntities is called as a static
				// extension method without an instance; the lookup is limited to the target
				// project.
				IEnumerable<ITypeRevision> deletedTypes = ITypeRevisionExtension.GetDeletedEntities(null, context.NHibernateSession, context.TargetProjectUuid);
				foreach (ITypeRevision deletedType in deletedTypes)
				{
					// The three empty strings fill the xmi id, uuid and ouid slots of the
					// identifier; a deleted type is identified only by its type id and the
					// revision point at which it was deleted.
					var entityIdentifier = new ExportImportBase.EntityRevisionImportIdentifier(typeof(IType), deletedType.ITypeId, string.Empty, string.Empty, string.Empty, deletedType.ITypeRevisionPointId);
					context.ImportInformation.AddDeletedEntity(entityIdentifier);
				}
			}
		}

        /// <summary>
        /// Gets the Reference Names.
        /// </summary>
        /// <param name="context">The import context.</param>
        public override IEnumerable<string> GetReferenceNames(ImportContext context)
        {
			foreach (var referenceName in context.IElementImportInstance.GetReferenceNames(context))
			{
				yield return referenceName;
			}
        }

		/// <summary>
        /// Gets the Attribute Names.
        /// </summary>
        /// <param name="context">The import context.</param>
        public override IEnumerable<string> GetAttributeNames(ImportContext context)
        {
			// The type's own attribute names come before the inherited ones, the same order in
			// which TryGetValue resolves names.
			yield return "Scope";
			yield return "TechnicalName";
			foreach (var referenceName in context.IElementImportInstance.GetAttributeNames(context))
			{
				yield return referenceName;
			}
       }

		/// <summary>
        /// Gets the names of child collections with a cardinality of one to 1.
        /// </summary>
        /// <param name="context">The import context.</param>
        public override IEnumerable<string> GetSingleChildCollectionNames(ImportContext context)
        {
			foreach (var singleChildCollectionName in context.IElementImportInstance.GetSingleChildCollectionNames(context))
			{
				yield return singleChildCollectionName;
			}
        }

		/// <summary>
		/// Resets the required references for the specified entity.
		/// </summary>
		public override void ResetRequiredReferences(IType entity, ImportContext context)
		{
			context.IElementImportInstance.ResetRequiredReferences(entity, context);
		}

			/// <summary>
		/// Inserts missing attributes which may exist in a derived entity type and may be imported from an XMI file into df derived entity into the XMI attribute dictionary with their default value.
		/// This is necessary to perform tha attribute merge.
		/// </summary>
		public override void EnsureAttributeExists(Dictionary<string, string> attributes, ImportContext context)
		{
			// No type-specific defaults are added here; GetAttributes already fills Scope and
			// TechnicalName with their defaults.
			base.EnsureAttributeExists(attributes, context);
		}
		
	}
}
