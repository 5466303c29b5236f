/*
 * Imports entities of type IAbstractDiagramRegion from XMI data. It handles four numeric layout
 * attributes of its own, X, Y, DX and DY, and passes nearly every other step to the
 * inherited-interface importer reached through context.IDiagramElementImportInstance. For each of
 * the four values, a missing attribute is read as 0. This rule is applied the same way when
 * updating, comparing and normalizing attributes, so an entity written by UpdateAttributes
 * compares equal in CheckEqualityOnAttributes. Revision lookups use the NHibernate session held by
 * the context.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{

	/// <summary>
	/// Provides import methods for the IAbstractDiagramRegion interface which also imports all inherited interfaces.
	/// </summary>
	public class IAbstractDiagramRegionImport : EntityImportBase<IAbstractDiagramRegion, ImportContext>
	{

		/// <summary>
		/// Only an Unresolved result from the inherited importer is passed on. Any other state it
		/// returns is reported as Resolved, because this type adds no required references of its
		/// own.
		/// </summary>
		public override RequiredReferencesState UpdateRequiredReferences(IAbstractDiagramRegion entity, object entityId, string oldId, EntityIdentifier parentEntity, string parentChildPropertyName, Dictionary<string, string> references, System.Xml.XmlReader xmlReader, ElementImportMode elementImportMode, ImportContext context)
		{
			if (context.IDiagramElementImportInstance.UpdateRequiredReferences(entity, entityId, oldId, parentEntity, parentChildPropertyName, references, xmlReader, elementImportMode, context) == RequiredReferencesState.Unresolved)
				return RequiredReferencesState.Unresolved;

			return RequiredReferencesState.Resolved;

		}

		public override void UpdateAttributes(IAbstractDiagramRegion entity, Dictionary<string, string> attributes, ImportContext context)
		{
			// Inherited attributes are written before the four local ones. Each local value is set
			// only when ExecuteAttributeMerge allows it for the ignore list from
			// GetAttributesToIgnoreByUpdate, so an ignored attribute keeps its current value on
			// the entity.
			context.IDiagramElementImportInstance.UpdateAttributes(entity, attributes, context);
			IList<string> attributesToIgnore = GetAttributesToIgnoreByUpdate(entity, context);
			if (ExecuteAttributeMerge("X", attributesToIgnore))
			{
				if (attributes.ContainsKey("X"))
					entity.X = System.Xml.XmlConvert.ToDouble(attributes["X"]);
				else
					entity.X = 0;
			}
			if (ExecuteAttributeMerge("Y", attributesToIgnore))
			{
				if (attributes.ContainsKey("Y"))
					entity.Y = System.Xml.XmlConvert.ToDouble(attributes["Y"]);
				else
					entity.Y = 0;
			}
			if (ExecuteAttributeMerge("DX", attributesToIgnore))
			{
				if (attributes.ContainsKey("DX"))
					entity.DX = System.Xml.XmlConvert.ToDouble(attributes["DX"]);
				else
					entity.DX = 0;
			}
			if (ExecuteAttributeMerge("DY", attributesToIgnore))
			{
				if (attributes.ContainsKey("DY"))
					entity.DY = System.Xml.XmlConvert.ToDouble(attributes["DY"]);
				else
					entity.DY = 0;
			}

		}

		public override void ReadFileStreamReference(IAbstractDiagramRegion entity, XmlReader reader, ImportContext context)
		{
			context.IDiagramElementImportInstance.ReadFileStreamReference(entity, reader, context);
		}

		public override void UpdateFileStream(IAbstractDiagramRegion entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
		{
			context.IDiagramElementImportInstance.UpdateFileStream(entity, fileStreamColumnName, reader, context);
		}

		public override void UpdateReferences(IAbstractDiagramRegion entity, string oldId, Dictionary<string, string> references, bool removeReferences, ImportContext context)
		{

			context.IDiagramElementImportInstance.UpdateReferences(entity, oldId, references, removeReferences, context);
		}

		public override ChildMergeState MergeChildElement(XmlReader xmlReader, EntityIdentifier entityIdentifier, string xmiId, string uuid, string ouid, string cuid, ImportContext context, ElementImportMode parentImportMode)
		{
			// The inherited importer decides first. NotFound or Merged from it is final, and only
			// other states fall through to the checks below.
			ChildMergeState result = context.IDiagramElementImportInstance.MergeChildElement(xmlReader, entityIdentifier, xmiId, uuid, ouid, cuid, context, parentImportMode);
			if (result == ChildMergeState.NotFound || result == ChildMergeState.Merged)
				return result;

			// Child elements outside the configured entities namespace are not examined further
			// and are always reported as ImportMerge.
			if (xmlReader.NamespaceURI != context.Configuration.EntitiesNamespace)
				return ChildMergeState.ImportMerge;

			string typeName = GetEntityTypeName(xmlReader);
			// A child element in the entities namespace must carry a type name. Otherwise the
			// import fails with ImportException, while a child with a type name also ends as
			// ImportMerge.
			if (typeName == null)
				throw new ImportException("Child entity must provide a type name.");



			return ChildMergeState.ImportMerge;

		}

		public override void SetParent(IAbstractDiagramRegion entity, object parent, string parentChildPropertyName, ImportContext context)
		{
			context.IDiagramElementImportInstance.SetParent(entity, parent, parentChildPropertyName, context);

		}

		public override bool SupportsUniqueIdentifiers(ImportContext context)
		{
			return context.IDiagramElementImportInstance.SupportsUniqueIdentifiers(context);
		}

		public override void SetUuid(IAbstractDiagramRegion entity, string uuid, ImportContext context)
		{
			context.IDiagramElementImportInstance.SetUuid(entity, uuid, context);
		}

		public override string GetUuid(IAbstractDiagramRegion entity, ImportContext context)
		{
			return context.IDiagramElementImportInstance.GetUuid(entity, context);
		}

		public override void SetOuid(IAbstractDiagramRegion entity, string ouid, ImportContext context)
		{
			context.IDiagramElementImportInstance.SetOuid(entity, ouid, context);
		}

		public override string GetOuid(IAbstractDiagramRegion entity, ImportContext context)
		{
			return context.IDiagramElementImportInstance.GetOuid(entity, context);
		}

		public override void SetCuid(IAbstractDiagramRegion entity, string cuid, ImportContext context)
		{
			context.IDiagramElementImportInstance.SetCuid(entity, cuid, context);
		}

		public override string GetCuid(IAbstractDiagramRegion entity, ImportContext context)
		{
			return context.IDiagramElementImportInstance.GetCuid(entity, context);
		}
		public override void SetIsStub(IAbstractDiagramRegion entity, bool value, ImportContext context)
		{
			context.IDiagramElementImportInstance.SetIsStub(entity, value, context);
		}

		/// <inheritdoc/>
		public override bool IsXmiChildElement(string localName, ImportContext context)
		{
			// This type defines no XMI child elements of its own, so the answer comes wholly from
			// the inherited importer.
			if (context.IDiagramElementImportInstance.IsXmiChildElement(localName, context))
				return true;

			return false;
		}

		public override bool CheckForModificationsOnTarget(IAbstractDiagramRegion entity, ImportContext context, ReplicationPointInformation mergeReplicationPoint)
		{
			// The target counts as modified when a revision exists at the merge replication point
			// and its recorded EntityVersion is older than the live version. For example, revision
			// version 3 and entity version 5 give true. With no revision at that point, the result
			// is false.
			IAbstractDiagramRegionRevision targetRevision = IAbstractDiagramRegionRevisionExtension.GetRevisionByRevisionPointId(entity, context.NHibernateSession, mergeReplicationPoint.Id);
			if (targetRevision != null && targetRevision.EntityVersion < entity.Version)
			{
				return true;
			}

			return false;
		}

		public override bool CheckEqualityOnAttributes(IAbstractDiagramRegion entity, Dictionary<string, string> attributes, ImportContext context)
		{
			// Uses the same ignore list and missing-equals-zero rule as UpdateAttributes.
			// Comparison is exact double equality after parsing, so "1.0" and "1" both match an
			// entity value of 1.
			IList<string> attributesToIgnore = GetAttributesToIgnoreByUpdate(entity, context);
			if (ExecuteAttributeMerge("X", attributesToIgnore))
			{
				if (attributes.ContainsKey("X"))
				{
					if (entity.X != System.Xml.XmlConvert.ToDouble(attributes["X"]))
						return false;
				}
				else if (entity.X != 0)
					return false;
			}
			if (ExecuteAttributeMerge("Y", attributesToIgnore))
			{
				if (attributes.ContainsKey("Y"))
				{
					if (entity.Y != System.Xml.XmlConvert.ToDouble(attributes["Y"]))
						return false;
				}
				else if (entity.Y != 0)
					return false;
			}
			if (ExecuteAttributeMerge("DX", attributesToIgnore))
			{
				if (attributes.ContainsKey("DX"))
				{
					if (entity.DX != System.Xml.XmlConvert.ToDouble(attributes["DX"]))
						return false;
				}
				else if (entity.DX != 0)
					return false;
			}
			if (ExecuteAttributeMerge("DY", attributesToIgnore))
			{
				if (attributes.ContainsKey("DY"))
				{
					if (entity.DY != System.Xml.XmlConvert.ToDouble(attributes["DY"]))
						return false;
				}
				else if (entity.DY != 0)
					return false;
			}
			// The inherited attributes are compared only after all four local ones match. A local
			// mismatch returns false without calling the inherited importer.
			if (!context.IDiagramElementImportInstance.CheckEqualityOnAttributes(entity, attributes, context))
				return false;

			return true;
		}

		public override ComparisionState CheckEqualityOnReferences(IAbstractDiagramRegion entity, Dictionary<string, string> references, ImportContext context)
		{
			// Any non-Equal state from the inherited importer is returned unchanged, because this
			// type adds no references to compare.
			ComparisionState iDiagramElementReferences = context.IDiagramElementImportInstance.CheckEqualityOnReferences(entity, references, context);
			if (iDiagramElementReferences != ComparisionState.Equal)
				return iDiagramElementReferences;


			return ComparisionState.Equal;
		}

		public override ComparisionState PerformPreliminaryFileStreamCheck(IAbstractDiagramRegion entity, XmlReader reader, ImportContext context)
		{
			ComparisionState iDiagramElementFileStreams = context.IDiagramElementImportInstance.PerformPreliminaryFileStreamCheck(entity, reader, context);
			if (iDiagramElementFileStreams != ComparisionState.Equal)
				return iDiagramElementFileStreams;

			return ComparisionState.Equal;
		}

		public override bool CheckEqualityOnFileStreams(IAbstractDiagramRegion entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
		{
			// The decision rests entirely on the inherited importer, because this type has no file
			// streams of its own.
			if (!context.IDiagramElementImportInstance.CheckEqualityOnFileStreams(entity, fileStreamColumnName, reader, context))
				return false;

			return true;
		}
		public override Dictionary<string, string> GetAttributes(Dictionary<string, string> xmlAttributes, ImportContext context)
		{
			Dictionary<string, string> result = new Dictionary<string, string>();

			// The inherited attributes are copied first. Dictionary.Add throws ArgumentException
			// if the inherited importer has already returned a key named X, Y, DX or DY.
			foreach (KeyValuePair<string, string> keyValuePair in context.IDiagramElementImportInstance.GetAttributes(xmlAttributes, context))
				result.Add(keyValuePair.Key, keyValuePair.Value);

			if (xmlAttributes.ContainsKey("X"))
				result.Add("X", xmlAttributes["X"]);
			else
				result.Add("X", System.Xml.XmlConvert.ToString(0));
			if (xmlAttributes.ContainsKey("Y"))
				result.Add("Y", xmlAttributes["Y"]);
			else
				result.Add("Y", System.Xml.XmlConvert.ToString(0));
			if (xmlAttributes.ContainsKey("DX"))
				result.Add("DX", xmlAttributes["DX"]);
			else
				result.Add("DX", System.Xml.XmlConvert.ToString(0));
			if (xmlAttributes.ContainsKey("DY"))
				result.Add("DY", xmlAttributes["DY"]);
			else
				result.Add("DY", System.Xml.XmlConvert.ToString(0));

			return result;
		}

		public override Dictionary<string, string> GetReferences(Dictionary<string, string> xmlReferences, ImportContext context)
		{
			Dictionary<string, string> result = new Dictionary<string, string>();

			// The result contains exactly the inherited importer's references, copied into a new
			// dictionary that the caller can change freely.
			foreach (KeyValuePair<string, string> keyValuePair in context.IDiagramElementImportInstance.GetReferences(xmlReferences, context))
				result.Add(keyValuePair.Key, keyValuePair.Value);

			return result;
		}

		public override void ReadChildEntities(EntityIdentifier entityIdentifier, ImportContext context)
		{
			context.IDiagramElementImportInstance.ReadChildEntities(entityIdentifier, context);
		}

		public override void RemoveChildren(EntityIdentifier entityIdentifier, ImportContext context, ReplicationPointInformation replicationPoint)
		{
			context.IDiagramElementImportInstance.RemoveChildren(entityIdentifier, context, replicationPoint);

		}

		public override bool TryGetValue(string attributeName, string attributeValue, ImportContext context, out object value)
		{
			// The out value starts as null, so a false return from this method never leaves an
			// earlier value behind unless the inherited importer sets one.
			value = null;
			if (attributeName == "X")
			{
				// The four local names are matched first, by exact, case-sensitive comparison. An
				// unparsable value throws FormatException instead of returning false.
				value = System.Xml.XmlConvert.ToDouble(attributeValue);
				return true;
			}

			if (attributeName == "Y")
			{
				value = System.Xml.XmlConvert.ToDouble(attributeValue);
				return true;
			}

			if (attributeName == "DX")
			{
				value = System.Xml.XmlConvert.ToDouble(attributeValue);
				return true;
			}

			if (attributeName == "DY")
			{
				value = System.Xml.XmlConvert.ToDouble(attributeValue);
				return true;
			}
			// Names not handled here go to the inherited importer, whose out value is passed
			// straight through.
			if (context.IDiagramElementImportInstance.TryGetValue(attributeName, attributeValue, context, out value))
				return true;

			return false;
		}

		public override long GetLastRevisionId(IAbstractDiagramRegion entity, ImportContext context)
		{
			// Returns the revision point id of the latest IAbstractDiagramRegion revision. If the
			// entity has no such revision, the base implementation decides the result.
			IAbstractDiagramRegionRevision revision = IAbstractDiagramRegionRevisionExtension.GetLastRevision(entity, context.NHibernateSession);
			if (revision != null)
			{
				return revision.IAbstractDiagramRegionRevisionPointId;
			}

			return base.GetLastRevisionId(entity, context);
		}

		public override void Initialize(ImportContextBase context)
		{

			// Deleted entities are recorded only when the import mode is not Split and conflict
			// resolution is disabled. In every other configuration this method does nothing.
			if (context.Configuration.ImportMode != ImportMode.Split && context.Configuration.ConflictResolutionMode == ConflictResolutionMode.Disabled)
			{
				IList<IAbstractDiagramRegionRevision> deletedEntities = IAbstractDiagramRegionRevisionExtension.GetDeletedEntities(null, context.NHibernateSession, context.TargetProjectUuid);
				foreach (IAbstractDiagramRegionRevision deletedEntity in deletedEntities)
				{
					// Each identifier carries the entity type, the deleted entity's id and its
					// revision point id, with three empty strings for the remaining constructor
					// arguments.
					EntityRevisionImportIdentifier identifier = new EntityRevisionImportIdentifier(typeof(IAbstractDiagramRegion), deletedEntity.IAbstractDiagramRegionId, String.Empty, String.Empty, String.Empty, deletedEntity.IAbstractDiagramRegionRevisionPointId);
					// Registering these entities with ImportInformation before the import begins
					// makes the deletions in the target project known to it.
					context.ImportInformation.AddDeletedEntity(identifier);
				}
			}
		}

		public override IEnumerable<string> GetReferenceNames(ImportContext context)
		{
			// This is a lazy iterator. The inherited importer is queried only when the sequence is
			// enumerated, and each time it is.
			foreach (string referenceName in context.IDiagramElementImportInstance.GetReferenceNames(context))
			{
				yield return referenceName;
			}
		}

		public override IEnumerable<string> GetAttributeNames(ImportContext context)
		{
			// The four local attribute names come first, followed by the inherited ones. Code that
			// depends on attribute order sees them in this sequence.
			yield return "X";
			yield return "Y";
			yield return "DX";
			yield return "DY";
			foreach (string attributeName in context.IDiagramElementImportInstance.GetAttributeNames(context))
			{
				yield return attributeName;
			}

		}

		public override IEnumerable<string> GetSingleChildCollectionNames(ImportContext context)
		{
			// This type adds no single-child collections, so only the inherited importer's names
			// are yielded.
			foreach (string scn in context.IDiagramElementImportInstance.GetSingleChildCollectionNames(context))
			{
				yield return scn;
			}
		}

		public override void ResetRequiredReferences(IAbstractDiagramRegion entity, ImportContext context)
		{
			// There are no local required references to reset, so only the inherited importer's
			// references are reset.
			context.IDiagramElementImportInstance.ResetRequiredReferences(entity, context);
		}

		public override void EnsureAttributeExists(Dictionary<string, string> attributes, ImportContext context)
		{
			// Only the base behaviour applies. Missing X, Y, DX and DY values are instead
			// defaulted by GetAttributes and UpdateAttributes.
			base.EnsureAttributeExists(attributes, context);
		}

	}
}
