/*
 * Imports entities of type IAbstractSharedEdgePart from XML into the model by layering one string
 * attribute, WaypointsAsString, over the importer held in context.IDiagramElementImportInstance.
 * Most overrides forward their arguments unchanged to that importer. The rest handle
 * WaypointsAsString in attribute reading, merging, equality checks, value conversion and name
 * lists, or query revision records through context.NHibernateSession. The context is the shared
 * state throughout: it supplies the delegate importer, the configuration, the session and the
 * ImportInformation that collects deleted entities.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport;
using log4net;


namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
	public class IAbstractSharedEdgePartImport : EntityImportBase<IAbstractSharedEdgePart, ImportContext>
	{
		public override RequiredReferencesState UpdateRequiredReferences(IAbstractSharedEdgePart entity, object entityId, string oldId, EntityIdentifier parentEntity, string parentChildPropertyName, Dictionary<string, string> references, XmlReader xmlReader, ElementImportMode elementImportMode, ImportContext context)
		{
			// Only a Failed result from the delegate is passed on; any other state it returns is
			// reported as Successful, because this type adds no required references of its own.
			if (context.IDiagramElementImportInstance.UpdateRequiredReferences(entity, entityId, oldId, parentEntity, parentChildPropertyName, references, xmlReader, elementImportMode, context) == RequiredReferencesState.Failed) return RequiredReferencesState.Failed;
			return RequiredReferencesState.Successful;
		}

		public override void UpdateAttributes(IAbstractSharedEdgePart entity, Dictionary<string, string> attributes, ImportContext context)
		{
			// Inherited attributes are updated by the delegate before this type's own attribute is
			// applied.
			context.IDiagramElementImportInstance.UpdateAttributes(entity, attributes, context);
			IList<string> ignoredProperties = GetAttributesToIgnoreByUpdate(entity, context);
			// When WaypointsAsString is in the ignore list for this entity, the block is skipped
			// and the entity keeps its current value.
			if (ExecuteAttributeMerge("WaypointsAsString", ignoredProperties))
			{
				// A package without the attribute clears the value to an empty string instead of
				// keeping the old one, so such an import erases existing waypoints.
				if (attributes.ContainsKey("WaypointsAsString")) entity.WaypointsAsString = attributes["WaypointsAsString"];
				else entity.WaypointsAsString = String.Empty;
			}
		}

		public override void ReadFileStreamReference(IAbstractSharedEdgePart entity, XmlReader reader, ImportContext context)
		{
			context.IDiagramElementImportInstance.ReadFileStreamReference(entity, reader, context);
		}

		public override void UpdateFileStream(IAbstractSharedEdgePart entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
		{
			context.IDiagramElementImportInstance.UpdateFileStream(entity, fileStreamColumnName, reader, context);
		}

		public override void UpdateReferences(IAbstractSharedEdgePart entity, string oldId, Dictionary<string, string> references, bool removeReferences, ImportContext context)
		{
			context.IDiagramElementImportInstance.UpdateReferences(entity, oldId, references, removeReferences, context);
		}

		public override ChildMergeState MergeChildElement(XmlReader xmlReader, EntityIdentifier entityIdentifier, string xmiId, string uuid, string ouid, string cuid, ImportContext context, ElementImportMode parentImportMode)
		{
			# region super
			// The delegate gets the first chance at the child element; a Failed or Successful
			// answer from it ends the merge here.
			ChildMergeState state = context.IDiagramElementImportInstance.MergeChildElement(xmlReader, entityIdentifier, xmiId, uuid, ouid, cuid, context, parentImportMode);

			if (state == ChildMergeState.Failed || state == ChildMergeState.Successful) return state;
			else
			{
				// Elements outside the configured entities namespace are not handled at this level
				// and are forwarded.
				if (xmlReader.NamespaceURI != context.Configuration.EntitiesNamespace) return ChildMergeState.ForwardMerge;
				else
				{
					string childEntityType = GetEntityTypeName(xmlReader);
					// A child in the entities namespace must carry a type name, otherwise the
					// import stops with an ImportException.
					if (childEntityType == null) throw new ImportException("Child entity must provide a type name.");

					// The switch holds only a default branch, so every typed child element
					// reaching it is forwarded; this type declares no child collections of its
					// own.
					switch (xmlReader.LocalName)
					{
						default:
						{
							return ChildMergeState.ForwardMerge;
						}
					}
				}
			}
			# endregion 
		}

		public override void SetParent(IAbstractSharedEdgePart entity, object parent, string parentChildPropertyName, ImportContext context)
		{
			context.IDiagramElementImportInstance.SetParent(entity, parent, parentChildPropertyName, context);
		}

		public override bool SupportsUniqueIdentifiers(ImportContext context)
		{
			return context.IDiagramElementImportInstance.SupportsUniqueIdentifiers(context);
		}

		public override void SetUuid(IAbstractSharedEdgePart entity, string uuid, ImportContext context)
		{
			context.IDiagramElementImportInstance.SetUuid(entity, uuid, context);
		}

		public override string GetUuid(IAbstractSharedEdgePart entity, ImportContext context)
		{
			return context.IDiagramElementImportInstance.GetUuid(entity, context);
		}

		public override void SetOuid(IAbstractSharedEdgePart entity, string ouid, ImportContext context)
		{
			context.IDiagramElementImportInstance.SetOuid(entity, ouid, context);
		}

		public override string GetOuid(IAbstractSharedEdgePart entity, ImportContext context)
		{
			return context.IDiagramElementImportInstance.GetOuid(entity, context);
		}

		public override void SetCuid(IAbstractSharedEdgePart entity, string cuid, ImportContext context)
		{
			context.IDiagramElementImportInstance.SetCuid(entity, cuid, context);
		}

		public override string GetCuid(IAbstractSharedEdgePart entity, ImportContext context)
		{
			return context.IDiagramElementImportInstance.GetCuid(entity, context);
		}

		public override void SetIsStub(IAbstractSharedEdgePart entity, bool value, ImportContext context)
		{
			context.IDiagramElementImportInstance.SetIsStub(entity, value, context);
		}

	  #region Helpers
		#region IsXmiChildElement

		/// <summary>
		/// Only element names known to the delegate count as child elements; this type adds none.
		/// </summary>
		public override bool IsXmiChildElement(string localName, ImportContext context)
		{
			if (context.IDiagramElementImportInstance.IsXmiChildElement(localName, context)) return true;

			return false;
		}
		#endregion

		#region CheckForModificationsOnTarget

		public override bool CheckForModificationsOnTarget(IAbstractSharedEdgePart entity, ImportContext context, ReplicationPointInformation mergeReplicationPoint)
		{
			// Looks up the revision of this entity recorded at the merge replication point.
			EntityRevisions.IAbstractSharedEdgePartRevision revision = EntityRevisions.IAbstractSharedEdgePartRevisionExtension.GetRevisionByRevisionPointId(entity, context.NHibernateSession, mergeReplicationPoint.Id);

			// The target counts as modified when that revision exists and its EntityVersion is
			// below the current Version, e.g. revision version 3 with entity version 5 gives true;
			// with no revision the result is false.
			if (revision != null && revision.EntityVersion < entity.Version) return true;
			return false;
		}
	  #endregion

		#region CheckEqualityOnAttributes

		public override bool CheckEqualityOnAttributes(IAbstractSharedEdgePart entity, Dictionary<string, string> attributes, ImportContext context)
		{
			IList<string> ignoredProperties = GetAttributesToIgnoreByUpdate(entity, context);
			// The own attribute is compared before the delegate's attributes, so a mismatch here
			// returns false without calling the delegate.
			if (ExecuteAttributeMerge("WaypointsAsString", ignoredProperties))
			{
				// A missing key is compared against an empty string, matching UpdateAttributes, so
				// an entity holding "" equals a package that omits the attribute.
				if (attributes.ContainsKey("WaypointsAsString"))
				{ if (entity.WaypointsAsString != attributes["WaypointsAsString"]) return false; }
				else 
				{ if (entity.WaypointsAsString != String.Empty) return false; }
			}

			if (!context.IDiagramElementImportInstance.CheckEqualityOnAttributes(entity, attributes, context)) return false;

			return true;
		}
		#endregion

		#region CheckEqualityOnReferences

		public override ComparisionState CheckEqualityOnReferences(IAbstractSharedEdgePart entity, Dictionary<string, string> references, ImportContext context)
		{
			// Only the delegate's references are compared; any result other than Identical is
			// returned unchanged.
			ComparisionState comparisonState = context.IDiagramElementImportInstance.CheckEqualityOnReferences(entity, references, context);
			if (comparisonState != ComparisionState.Identical) return comparisonState;

			return ComparisionState.Identical;
		}
		#endregion

		#region FileStreamHandling

		public override ComparisionState PerformPreliminaryFileStreamCheck(IAbstractSharedEdgePart entity, XmlReader reader, ImportContext context)
		{
			// The preliminary file stream check depends entirely on the delegate; a non-Identical
			// state is returned as it is.
			ComparisionState state = context.IDiagramElementImportInstance.PerformPreliminaryFileStreamCheck(entity, reader, context);
			if (state != ComparisionState.Identical) return state;


			return ComparisionState.Identical;
		}

		public override bool CheckEqualityOnFileStreams(IAbstractSharedEdgePart entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
		{
			if (!context.IDiagramElementImportInstance.CheckEqualityOnFileStreams(entity, fileStreamColumnName, reader, context)) return false;


			return true;
		}


		#endregion

		#region Get Attributes, References

		public override Dictionary<string, string> GetAttributes(Dictionary<string, string> xmlAttributes, ImportContext context)
		{
			Dictionary<string, string> attributes = new Dictionary<string, string>();

			// The delegate's attributes are copied into a new dictionary, leaving the dictionary
			// it returned unchanged.
			foreach (KeyValuePair<string, string> pair in context.IDiagramElementImportInstance.GetAttributes(xmlAttributes, context))
				attributes.Add(pair.Key, pair.Value);

			// The key is always added, empty when the XML lacks it; Dictionary.Add throws an
			// ArgumentException if the delegate already returned a WaypointsAsString entry.
			if (xmlAttributes.ContainsKey("WaypointsAsString"))
			attributes.Add("WaypointsAsString", xmlAttributes["WaypointsAsString"]);
			else
			attributes.Add("WaypointsAsString", String.Empty);

			return attributes;
		}

		public override Dictionary<string, string> GetReferences(Dictionary<string, string> xmlReferences, ImportContext context)
		{
			Dictionary<string, string> references = new Dictionary<string, string>();

			foreach (KeyValuePair<string, string> pair in context.IDiagramElementImportInstance.GetReferences(xmlReferences, context))
				references.Add(pair.Key, pair.Value);

			return references;
		}

		public override void ReadChildEntities(EntityIdentifier entityIdentifier, ImportContext context)
		{
			context.IDiagramElementImportInstance.ReadChildEntities(entityIdentifier, context);
		}

		public override void RemoveChildren(EntityIdentifier entityIdentifier, ImportContext context, ReplicationPointInformation replicationPoint)
		{
			context.IDiagramElementImportInstance.RemoveChildren(entityIdentifier, context, replicationPoint);
		}
		#endregion

		#region TryGetValue

		public override bool TryGetValue(string attributeName, string attributeValue, ImportContext context, out object value)
		{
			value = null;
			// WaypointsAsString is matched before the delegate is asked and is returned as the raw
			// string without conversion.
			if (attributeName == "WaypointsAsString")
			{
				value = attributeValue;
				return true;
			}
			// Any other attribute name is left to the delegate, which sets value through the out
			// parameter.
			if (context.IDiagramElementImportInstance.TryGetValue(attributeName, attributeValue, context, out value)) return true;

			return false;
		}
		#endregion

		public override long GetLastRevisionId(IAbstractSharedEdgePart entity, ImportContext context)
		{
			// Returns the revision point id of the entity's last revision, falling back to the
			// base implementation when no revision is found.
			EntityRevisions.IAbstractSharedEdgePartRevision revision = EntityRevisions.IAbstractSharedEdgePartRevisionExtension.GetLastRevision(entity, context.NHibernateSession);
			if (revision != null) return revision.IAbstractSharedEdgePartRevisionPointId;
			return base.GetLastRevisionId(entity, context);
		}

		public override void Initialize(ImportContextBase context)
		{
			// Deleted entities are collected only when the import mode is not Default and
			// conflicts are resolved with OverridePackageValues.
			if (context.Configuration.ImportMode != ImportMode.Default && context.Configuration.ConflictResolutionMode == ConflictResolutionMode.OverridePackageValues)
			{
				// Each deleted IAbstractSharedEdgePart revision in the target project is
				// registered with the import information.
				foreach (EntityRevisions.IAbstractSharedEdgePartRevision revision in EntityRevisions.IAbstractSharedEdgePartRevisionExtension.GetDeletedEntities(null, context.NHibernateSession, context.TargetProjectUuid))
				{
					// The identifier is built from the entity id and revision point id, with empty
					// strings for its three other string arguments.
					EntityRevisionImportIdentifier entityIdentifier = new EntityRevisionImportIdentifier(typeof(IAbstractSharedEdgePart), revision.IAbstractSharedEdgePartId, String.Empty, String.Empty, String.Empty, revision.IAbstractSharedEdgePartRevisionPointId);
					context.ImportInformation.AddDeletedEntity(entityIdentifier);
				}
			}
		}
		#endregion
	  
		#region Names

		public override IEnumerable<string> GetReferenceNames(ImportContext context)
		{
			// The enumeration is lazy, so the delegate is only called when the caller iterates the
			// result.
			foreach(string name in context.IDiagramElementImportInstance.GetReferenceNames(context))
				yield return name;
		}

		public override IEnumerable<string> GetAttributeNames(ImportContext context)
		{
			// WaypointsAsString is yielded first, ahead of the delegate's attribute names.
			yield return "WaypointsAsString";

			foreach(string name in context.IDiagramElementImportInstance.GetAttributeNames(context))
				yield return name;
		}

		public override IEnumerable<string> GetSingleChildCollectionNames(ImportContext context)
		{
			foreach(string name in context.IDiagramElementImportInstance.GetSingleChildCollectionNames(context))
				yield return name;
		}
	  #endregion

		public override void ResetRequiredReferences(IAbstractSharedEdgePart entity, ImportContext context)
		{
			context.IDiagramElementImportInstance.ResetRequiredReferences(entity, context);
		}

		public override void EnsureAttributeExists(Dictionary<string, string> attributes, ImportContext context)
		{
			// Adds nothing to the base behaviour; this type has no attribute of its own to fill in
			// here.
			base.EnsureAttributeExists(attributes, context);
		}
	}
}
