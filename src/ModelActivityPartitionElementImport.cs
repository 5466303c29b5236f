using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
	/// <summary>
	/// Importer for ModelActivityPartitionElement that forwards almost every hook to
	/// context.IDependsRelationshipImportInstance, so attribute, reference, identifier and
	/// FileStream handling follow that importer. Only CheckForModificationsOnTarget,
	/// GetLastRevisionId, Initialize and EnsureAttributeExists use logic of their own here.
	/// </summary>
	public class ModelActivityPartitionElementImport : EntityImportBase<ModelActivityPartitionElement, ImportContext>
	{
		/// <summary>
		/// Updates the required references for the entity.
		/// </summary>
		/// <param name="entity">The entity to be updated.</param>
		/// <param name="entityId">The ID of the entity to be updated.</param>
		/// <param name="oldId">The old ID of the entity to be updated.</param>
		/// <param name="parentEntity">The parent entity of the entity to be updated.</param>
		/// <param name="parentChildPropertyName">The name of the property that references the parent or the owner from the child entity to be updated.</param>
		/// <param name="references">The entity references.</param>
		/// <param name="xmlReader">A reader to be used for reading the current xml representation of the entity, if entity data is provided from xml.</param>
		/// <param name="context">The import context.</param>
		/// <param name="elementImportMode">The element import mode.</param>
		/// <returns>True, if all required references were set, otherwise false.</returns>
		public override RequiredReferencesState UpdateRequiredReferences(ModelActivityPartitionElement entity, object entityId, string oldId, EntityIdentifier parentEntity, string parentChildPropertyName, Dictionary<string, string> references, XmlReader xmlReader, ElementImportMode elementImportMode, ImportContext context)
		{
            // Only RequiredReferenceUpdateFail is passed through. Every other state the shared
            // importer returns becomes AllReferencesSet, so a caller never sees any other
            // intermediate state from this type.
            if (context.IDependsRelationshipImportInstance.UpdateRequiredReferences(entity, entityId, oldId, parentEntity, parentChildPropertyName, references, xmlReader, elementImportMode, context) == RequiredReferencesState.RequiredReferenceUpdateFail)
            {
                return RequiredReferencesState.RequiredReferenceUpdateFail;
            }
			return RequiredReferencesState.AllReferencesSet;

		}

		/// <summary>
		/// Updates all attributes of an entity. Will not be invoked if the entity has no attributes.
		/// </summary>
		/// <param name="entity">The entity to be updated.</param>
		/// <param name="attributes">The attributes.</param>
		/// <param name="context">The import context.</param>
		public override void UpdateAttributes(ModelActivityPartitionElement entity, Dictionary<string, string> attributes, ImportContext context)
		{
			context.IDependsRelationshipImportInstance.UpdateAttributes(entity, attributes, context);

		}

		/// <summary>
		/// To be called in case a entity has children referenced as FileStream.
		/// Reads a FileStream Reference and saves the entity and information in a data-structure to be used later via UpdateFileStream.
		/// </summary>
		/// <param name="entity">The entity to be updated.</param>
		/// <param name="reader">The <see cref="XmlReader"/> to read from.</param>
		/// <param name="context">The import context.</param>
		public override void ReadFileStreamReference(ModelActivityPartitionElement entity, XmlReader reader, ImportContext context)
		{
			context.IDependsRelationshipImportInstance.ReadFileStreamReference(entity, reader, context);

		}

		/// <summary>
		/// To be called after ReadFileStreamReference to write the FileStream.
		/// </summary>
		/// <param name="entity">The entity to be updated.</param>
		/// <param name="fileStreamColumnName">The FileStream column name / child property nname that should be updated.</param>
		/// <param name="reader">The <see cref="XmlReader"/> to read from.</param>
		/// <param name="context">The import context.</param>
		public override void UpdateFileStream(ModelActivityPartitionElement entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
		{
			context.IDependsRelationshipImportInstance.UpdateFileStream(entity, fileStreamColumnName, reader, context);

		}

		/// <summary>
		/// Updates all required references of an entity. The entity has already been imported (created).
		/// <para>Custom Import Processors should invoke this version of UpdateReferences, as if the called defined references are not relevant for the entity, they are simply ignored.</para>
		/// </summary>
		/// <param name="entity">The entity to be updated.</param>
		/// <param name="oldId">The old ID of the entity to be updated.</param>
		/// <param name="references">The entity references.</param>
		/// <param name="removeReferences">A value indicating whether the references should first all be removed..</param>
		/// <param name="context">The importer library context.</param>
		public override void UpdateReferences(ModelActivityPartitionElement entity, string oldId, Dictionary<string, string> references, bool removeReferences, ImportContext context)
		{
			context.IDependsRelationshipImportInstance.UpdateReferences(entity, oldId, references, removeReferences, context);

		}

		/// <summary>
		/// To be called in case an entity defines children references. This allows not only single childs to be identified and merged.
		/// </summary>
		/// <param name="xmlReader">The XmlReader that is ready for reading the element, or already reading the element.</param>
		/// <param name="entityIdentifier">Will be populated with information about the child entity, once read.</param>
		/// <param name="xmiId">Holds the child entity id, if the childs id should be set via xmi:id, instead of other means.</param>
		/// <param name="uuid">Holds the child entity uuid, if the childs uuid should be set via xmi:uuid, instead of other means.</param>
		/// <param name="ouid">Holds the child entity ouid, if the childs ouid should be set via xmi:ouid, instead of other means.</param>
		/// <param name="cuid">Holds the child entity cuid, if the childs cuid should be set via xmi:cuid, instead of other means.</param>
		/// <param name="context">The import context.</param>
		/// <param name="parentImportMode">The parent element import mode.</param>
		/// <returns>The state of the .</returns>
		public override ChildMergeState MergeChildElement(XmlReader xmlReader, EntityIdentifier entityIdentifier, string xmiId, string uuid, string ouid, string cuid, ImportContext context, ElementImportMode parentImportMode)
		{
			// The shared importer reads the child element first, with the child's xmi id, uuid,
			// ouid and cuid. Its decision to abort or exit the merge is passed on before any
			// check of this type runs.
			ChildMergeState childMergeState = context.IDependsRelationshipImportInstance.MergeChildElement(xmlReader, entityIdentifier, xmiId, uuid, ouid, cuid, context, parentImportMode);
			if (childMergeState == ChildMergeState.AbortMerge || childMergeState == ChildMergeState.ExitMerge)
			{
				return childMergeState;
			}

			// Elements outside the configured entities namespace are left to the base class
			// without a type name check.
			if (xmlReader.NamespaceURI != context.Configuration.EntitiesNamespace)
			{
				return ChildMergeState.CallbaseClass;
			}

			// A child in the entities namespace must name its type. A missing type name ends the
			// whole import with an ImportException instead of skipping the element.
			var typeName = GetEntityTypeName(xmlReader);
			if (typeName == null)
			{
				throw new ImportException("Child entity must provide a type name.");
			}
			// Even with a valid type name, the shared importer's other results are replaced by
			// CallbaseClass, so the base class still handles the child.
			return ChildMergeState.CallbaseClass;
		}

		/// <summary>
		/// Assigns the parent to the correct property on the entity.
		/// </summary>
		/// <param name="entity">The entity.</param>
		/// <param name="parent">The parent.</param>
		/// <param name="parentChildPropertyName">The name of the property that references the parent or the owner from the child entity to be updated.</param>
		/// <param name="context">The import context.</param>
		public override void SetParent(ModelActivityPartitionElement entity, object parent, string parentChildPropertyName, ImportContext context)
		{
			context.IDependsRelationshipImportInstance.SetParent(entity, parent, parentChildPropertyName, context);
		}

		/// <summary>
		/// Returns whether the underlying entity supports unique identifiers of the form xmi:uuid.
		/// </summary>
		/// <param name="context">The import context.</param>
		/// <returns>True, if the entity supports uuids.</returns>
		public override bool SupportsUniqueIdentifiers(ImportContext context)
		{
			// Support for xmi:uuid comes from the shared importer, and SetUuid and GetUuid depend
			// on the same importer.
			return context.IDependsRelationshipImportInstance.SupportsUniqueIdentifiers(context);
		}

		/// <summary>
		/// Sets the unique identifier of the form xmi:uuid.
		/// </summary>
		/// <param name="entity">The entity.</param>
		/// <param name="uuid">The uuid.</param>
		/// <param name="context">The import context.</param>
		public override void SetUuid(ModelActivityPartitionElement entity, string uuid, ImportContext context)
		{
			context.IDependsRelationshipImportInstance.SetUuid(entity, uuid, context);
		}

		/// <summary>
		/// Gets the unique identifier of the form xmi:uuid.
		/// </summary>
		/// <param name="entity">The entity.</param>
		/// <param name="context">The import context.</param>
		/// <returns>The uuid value.</returns>
		public override string GetUuid(ModelActivityPartitionElement entity, ImportContext context)
		{
			return context.IDependsRelationshipImportInstance.GetUuid(entity, context);
		}

		/// <summary>
		/// Sets the obsoletion unique identifier of the form xmi:ouid.
		/// </summary>
		/// <param name="entity">The entity.</param>
		/// <param name="ouid">The ouid.</param>
		/// <param name="context">The import context.</param>
		public override void SetOuid(ModelActivityPartitionElement entity, string ouid, ImportContext context)
		{
			context.IDependsRelationshipImportInstance.SetOuid(entity, ouid, context);
		}

		/// <summary>
		/// Gets the obsoletion unique identifier of the form xmi:ouid.
		/// </summary>
		/// <param name="entity">The entity.</param>
		/// <param name="context">The import context.</param>
		/// <returns>The ouid value.</returns>
		public override string GetOuid(ModelActivityPartitionElement entity, ImportContext context)
		{
			return context.IDependsRelationshipImportInstance.GetOuid(entity, context);
		}

		/// <summary>
		/// Sets the change unique identifier of the form xmi:cuid.
		/// </summary>
		/// <param name="entity">The entity.</param>
		/// <param name="cuid">The cuid.</param>
		/// <param name="context">The import context.</param>
		public override void SetCuid(ModelActivityPartitionElement entity, string cuid, ImportContext context)
		{
			context.IDependsRelationshipImportInstance.SetCuid(entity, cuid, context);
		}

		/// <summary>
		/// Gets the change unique identifier of the form xmi:cuid.
		/// </summary>
		/// <param name="entity">The entity.</param>
		/// <param name="context">The import context.</param>
		/// <returns>The cuid value.</returns>
		public override string GetCuid(ModelActivityPartitionElement entity, ImportContext context)
		{
			return context.IDependsRelationshipImportInstance.GetCuid(entity, context);
		}

		/// <summary>
		/// Sets the IsStub property of the form xmi:IsStub.
		/// </summary>
		/// <param name="entity">The entity.</param>
		/// <param name="value">The value.</param>
		/// <param name="context">The import context.</param>
		public override void SetIsStub(ModelActivityPartitionElement entity, bool value, ImportContext context)
		{
			context.IDependsRelationshipImportInstance.SetIsStub(entity, value, context);
		}

		/// <summary>
		/// Determines whether the specified xml element is an xmi child element for this entity.
		/// </summary>
		/// <param name="localName">The local name of the xml element.</param>
		/// <param name="context">The import context.</param>
		/// <returns>
		/// <c>true</c> if the specified xml element is an xmi child element for this entity; otherwise, <c>false</c>.
		/// </returns>
		public override bool IsXmiChildElement(string localName, ImportContext context)
		{
			// Only element names that the shared importer accepts count as xmi children. This type
			// accepts no names of its own.
			if (context.IDependsRelationshipImportInstance.IsXmiChildElement(localName, context))
			{
				return true;
			}

			return false;
		}

		/// <summary>
		/// Returns whether the target entity is modified since it was imported from <paramref name="mergeReplicationPoint" />.
		/// </summary>
		/// <param name="entity">The source entity.</param>
		/// <param name="context">The import context.</param>
		/// <param name="mergeReplicationPoint">The replication point from which the export xml file was exported.</param>
		/// <returns>True, if the target entity has been modified, otherwise false.</returns>
		public override bool CheckForModificationsOnTarget(ModelActivityPartitionElement entity, ImportContext context, ReplicationPointInformation mergeReplicationPoint)
		{
			// The revision recorded at the replication point of the export file is the baseline.
			// If the entity's current Version is higher than the version stored in that revision,
			// it was changed on the target after that point. For example, a baseline EntityVersion
			// of 3 and a current Version of 5 count as modified.
			var sourceEntityRevision = entity.GetRevisionByRevisionPointId(context.NHibernateSession, mergeReplicationPoint.Id);
			// If no revision exists for that replication point, the result is false, so an entity
			// with no baseline is never reported as modified on the target.
			if (sourceEntityRevision != null && sourceEntityRevision.EntityVersion < entity.Version)
			{
				return true;
			}

			return false;
		}

		/// <summary>
		/// Whether the attribute values of an entity equal the values in an xml representation of the entity.
		/// </summary>
		/// <param name="entity">The source entity reflecting a snapshot of the entity from replication point .</param>
		/// <param name="attributes">The attribute values of the corresponding entity in an xml representation of the entity.</param>
		/// <param name="context">The importer library context.</param>
		/// <returns>
		/// True, if the attribute values equal each other; otherwise false.
		/// </returns>
		/// <remarks>Attribute values shall be compared using strict value whenever possible (values must be exactly equal).</remarks>
		public override bool CheckEqualityOnAttributes(ModelActivityPartitionElement entity, Dictionary<string, string> attributes, ImportContext context)
		{
            // Equality depends only on the shared importer's attribute comparison. This type
            // checks no attributes of its own.
            if (!context.IDependsRelationshipImportInstance.CheckEqualityOnAttributes(entity, attributes, context))
            {
                return false;
            }

			return true;
		}

		/// <summary>
		/// Whether the reference values of an entity equal the values in an xml representation of the entity.
		/// </summary>
		/// <param name="entity">The source entity reflecting a snapshot of the entity from replication point .</param>
		/// <param name="references">The entity references.</param>
		/// <param name="context">The importer library context.</param>
		/// <returns>
		///   <see cref="ComparisionState.Identical" /> if the reference values equal each other; otherwise the appropriate value of the <see cref="ComparisionState" /> enumeration, e.g. if the operation should stop use <see cref="ComparisionState.Differs" />.
		/// </returns>
		public override ComparisionState CheckEqualityOnReferences(ModelActivityPartitionElement entity, Dictionary<string, string> references, ImportContext context)
		{
            // Any result other than Identical, such as Differs, is returned unchanged so that the
            // comparison can stop early.
            var comparisionState = context.IDependsRelationshipImportInstance.CheckEqualityOnReferences(entity, references, context);
            if (comparisionState != ComparisionState.Identical)
            {
                return comparisionState;
            }
			return ComparisionState.Identical;
		}

		/// <summary>
		/// Whether the Filestream childs are different, meant to be used for early aborting of a comparison.
		/// </summary>
		/// <param name="entity">The source entity reflecting a snapshot of the entity from replication point .</param>
		/// <param name="reader">The <see cref="XmlReader" /> to read from.</param>
		/// <param name="context">The import context.</param>
		/// <returns>
		///   <see cref="ComparisionState.Identical" /> if the effective value of all FileStream child values equal each other; otherwise the appropriate value of the <see cref="ComparisionState" /> enumeration, e.g. if the operation should stop use <see cref="ComparisionState.Differs" />.
		/// </returns>
		public override ComparisionState PerformPreliminaryFileStreamCheck(ModelActivityPartitionElement entity, XmlReader reader, ImportContext context)
		{
            // A FileStream difference found by the shared importer is returned unchanged, so the
            // caller can end the comparison before checking attributes.
            var comparisionState = context.IDependsRelationshipImportInstance.PerformPreliminaryFileStreamCheck(entity, reader, context);
            if (comparisionState != ComparisionState.Identical)
            {
                return comparisionState;
            }

			return ComparisionState.Identical;
		}

		/// <summary>
		/// Whether the FileStream column values equal the attribute valus in provided via <paramref name="reader" /> - representing the entities' xml representation.
		/// </summary>
		/// <param name="entity">The source entity reflecting a snapshot of the entity from replication point .</param>
		/// <param name="fileStreamColumnName">The FileStream column name / child property name that should be compared.</param>
		/// <param name="reader">The <see cref="XmlReader" /> to read from.</param>
		/// <param name="context">The importer library context.</param>
		/// <returns>
		///   <c>true</c> if the effective FileStream column values equal each other; otherwise false.
		/// </returns>
		/// <remarks>Strict value comparision should be used, i.e. the values must be exactly equal.</remarks>
		public override bool CheckEqualityOnFileStreams(ModelActivityPartitionElement entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
		{
			// FileStream equality for the given column is decided entirely by the shared importer.
			if (!context.IDependsRelationshipImportInstance.CheckEqualityOnFileStreams(entity, fileStreamColumnName, reader, context))
			{
				return false;
			}

			return true;
		}

		/// <summary>
		/// Gets the attributes with alias converted to an attribute name resolvable by the importer, if not resolvable already.
		/// </summary>
		/// <param name="xmlAttributes">The xml attributes.</param>
		/// <param name="context">The import context.</param>
		/// <returns>
		/// The converted attributes.
		/// </returns>
		/// <remarks>Use this method to convert attribute alias xml attributes into  alias (xml attribute) local names that the importer can resolve.</remarks>
		public override Dictionary<string, string> GetAttributes(Dictionary<string, string> xmlAttributes, ImportContext context)
		{
			// The converted attributes are copied into a new dictionary, so callers can change the
			// result without touching the collection returned by the shared importer. A duplicate
			// key in that collection would make Add throw.
			var newXmlAttribute = new Dictionary<string, string>();
			foreach (var attribute in context.IDependsRelationshipImportInstance.GetAttributes(xmlAttributes, context))
			{
				newXmlAttribute.Add(attribute.Key,attribute.Value);
			}

			return newXmlAttribute;
		}

		/// <summary>
		/// Gets the references with reference alias converted to an reference name resolvable by the importer, if not resolvable already.
		/// </summary>
		/// <param name="xmlReferences">The xml references.</param>
		/// <param name="context">The import context.</param>
		/// <returns>
		/// The converted references.
		/// </returns>
		/// <remarks>Use this method to convert reference alias xml attributes into  alias (xml attribute) local names that the importer can resolve.</remarks>
		public override Dictionary<string, string> GetReferences(Dictionary<string, string> xmlReferences, ImportContext context)
		{
			// As with attributes, the references are copied into a new dictionary, and a duplicate
			// key would throw on Add.
			var newXmlReference = new Dictionary<string, string>();
			foreach (var reference in context.IDependsRelationshipImportInstance.GetReferences(xmlReferences, context))
			{
				newXmlReference.Add(reference.Key,reference.Value);
			}

			return newXmlReference;
		}

		/// <summary>
		/// Called prior to removing children attached to the entity but no longer part of the definition. Custom Import processors can use this callback to define and import additional child entities.
		/// </summary>
		/// <param name="entityIdentifier">The entity identifier.</param>
		/// <param name="context">The import context.</param>
		public override void ReadChildEntities(EntityIdentifier entityIdentifier, ImportContext context)
		{
			// Additional child entities are read through the shared importer before orphans are
			// removed.
			context.IDependsRelationshipImportInstance.ReadChildEntities(entityIdentifier, context);
		}

		/// <summary>
		/// To be invoked to remove possible orphans in single-child collections, i.e. remove child(-ren) that existed in replication point X that map to the entity, but is/are no longer part of the xml representation that is being merged.
		/// </summary>
		/// <param name="entityIdentifier">The entity identifier.</param>
		/// <param name="context">The import context.</param>
		/// <param name="replicationPoint">The export replication point.</param>
		public override void RemoveChildren(EntityIdentifier entityIdentifier, ImportContext context, ReplicationPointInformation replicationPoint)
		{
			// Orphan removal in single-child collections is relative to the replication point of
			// the export. Children that existed there but are missing from the merged xml are
			// removed by the shared importer.
			context.IDependsRelationshipImportInstance.RemoveChildren(entityIdentifier, context, replicationPoint);
		}

		/// <summary>
		/// Tries to get an entity mapped to specific attribute value.
		/// </summary>
		/// <param name="attributeName">Name of the attribute.</param>
		/// <param name="attributeValue">The attribute value.</param>
		/// <param name="context">The context.</param>
		/// <param name="value">The entity mapped to the attribute value or null.</param>
		/// <returns>
		/// True if the mapped entity could be found, otherwise false.
		/// </returns>
		public override bool TryGetValue(string attributeName, string attributeValue, ImportContext context, out object value)
		{
			// The out value starts as null, and the shared importer then sets it. A false result
			// means no entity is mapped to that attribute value.
			value = null;
			if(context.IDependsRelationshipImportInstance.TryGetValue(attributeName, attributeValue, context, out value))
			{
				return true;
			}

			return false;
		}

		/// <summary>
		/// Gets the revision point identifier that indicates the last revision of an entity. 
		/// </summary>
		/// <param name="entity">The updated, but not persisted entity.</param>
		/// <param name="context">The Importer context.</param>
		/// <returns>The revision point id.</returns>
		public override long GetLastRevisionId(ModelActivityPartitionElement entity, ImportContext context)
		{
			// The id of the newest stored revision is preferred. Only when the entity has no
			// revision yet, as with an entity that is new and not persisted, does the base
			// implementation supply the value.
			var lastRevision = entity.GetLastRevision(context.NHibernateSession);
			if (lastRevision != null)
			{
				return lastRevision.ModelActivityPartitionElementRevisionPointId;
			}

			return base.GetLastRevisionId(entity, context);
		}

		/// <summary>
		/// Is called before the first item is processed.
		/// </summary>
		/// <param name="context">The import context.</param>
		public override void Initialize(ImportContextBase context)
		{
			// Deleted entities are collected only when derived entities are not being updated and
			// conflicts for deleted entities must be flagged. In any other mode nothing is added
			// to ImportInformation, so a deletion on the target raises no conflict flag.
			if (context.Configuration.ImportMode != ImportMode.UpdateDerivedEntities
			    && context.Configuration.ConflictResolutionMode ==
			    ConflictResolutionMode.SetConflictFlagForDeletedEntities)
			{
				// The deleted-entity list is limited to the target project through
				// TargetProjectUuid. Every result is registered before the first item is
				// processed, so the merge can match incoming elements against it.
				var deletedEntities = ModelActivityPartitionElementRevisionExtension.GetDeletedEntities(null, context.NHibernateSession,context.TargetProjectUuid);
				foreach (var deletedEntity in deletedEntities)
				{
					// The identifier carries only the type, the entity id and the revision point
					// of the deletion; the three string slots are passed as empty strings. An
					// entity with several deleted revisions returned by the query would be added
					// once per revision.
					var entityImportIdentifier = new EntityRevisionImportIdentifier(typeof(ModelActivityPartitionElement), deletedEntity.ModelActivityPartitionElementId, string.Empty, string.Empty, string.Empty, deletedEntity.ModelActivityPartitionElementRevisionPointId);
					context.ImportInformation.AddDeletedEntity(entityImportIdentifier);
				}
			}
		}

		/// <summary>
		/// The reference names are streamed lazily, so the shared importer is queried only when the
		/// sequence is enumerated. The same holds for the attribute and single-child collection
		/// names below.
		/// </summary>
		public override IEnumerable<string> GetReferenceNames(ImportContext context)
		{
			foreach (var referenceName in context.IDependsRelationshipImportInstance.GetReferenceNames(context))
			{
				yield return referenceName;
			}
		}

		public override IEnumerable<string> GetAttributeNames(ImportContext context)
		{
			foreach (var attributeName in context.IDependsRelationshipImportInstance.GetAttributeNames(context))
			{
				yield return attributeName;
			}
		}

		public override IEnumerable<string> GetSingleChildCollectionNames(ImportContext context)
		{
			foreach (var childName in context.IDependsRelationshipImportInstance.GetSingleChildCollectionNames(context))
			{
				yield return childName;
			}
		}

		/// <summary>
		/// Resetting required references is handed to the shared importer, the same one that sets
		/// them in UpdateRequiredReferences.
		/// </summary>
		public override void ResetRequiredReferences(ModelActivityPartitionElement entity, ImportContext context)
		{
			context.IDependsRelationshipImportInstance.ResetRequiredReferences(entity, context);
		}

		/// <summary>
		/// No check specific to this type is added here; the base implementation alone ensures the
		/// attributes exist.
		/// </summary>
		public override void EnsureAttributeExists(Dictionary<string, string> attributes, ImportContext context)
		{
            base.EnsureAttributeExists(attributes, context);
        }
	}
}
