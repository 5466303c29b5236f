/*
 * Imports diagram element properties from XMI-style XML, supplying the per-type hooks that the
 * generic EntityImportBase calls during a merge. Attribute data goes through GetAttributes, which
 * normalizes the raw XML attributes. CheckEqualityOnAttributes then decides whether the stored
 * entity differs, and UpdateAttributes writes the values; both honor the same ignore list and the
 * same defaults. The hooks for references, file streams and child entities do nothing, or report
 * Same or Updated. Revision history read through the NHibernate session drives conflict detection,
 * the last-revision lookup and the registration of deleted entities in Initialize.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
	/// <summary>
	/// Binds the generic import base to IDiagramElementProperty and ImportContext, so each override
	/// receives a typed entity.
	/// </summary>
	public  class IDiagramElementPropertyImport : Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.EntityImportBase<Ixtevo.Objectif.Components.EntityComponent.Entities.IDiagramElementProperty, ImportContext>
	{

		/// <summary>
		/// Reports Updated without touching the entity, because GetReferenceNames and GetReferences
		/// yield no references that would need resolving.
		/// </summary>
		public override Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.RequiredReferencesState UpdateRequiredReferences(Ixtevo.Objectif.Components.EntityComponent.Entities.IDiagramElementProperty entity, object entityId, string oldId, Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.EntityIdentifier parentEntity, string parentChildPropertyName, Dictionary<string, string> references, System.Xml.XmlReader xmlReader, Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.ElementImportMode elementImportMode, ImportContext context)
		{
			return Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.RequiredReferencesState.Updated;
		}

		public override void UpdateAttributes(IDiagramElementProperty entity, Dictionary<string, string> attributes, ImportContext context)
		{
			// The ignore list is fetched once and shared by every attribute block below; an
			// attribute on that list keeps its current value on the entity.
			IList<string> ignoredAttributes = GetAttributesToIgnoreByUpdate(entity, context);

			if (ExecuteAttributeMerge("PropertyName", ignoredAttributes))   {
				if (attributes.ContainsKey("PropertyName"))   {
					entity.PropertyName = attributes["PropertyName"];
				}
				else  {
					// A missing PropertyName becomes an empty string, not null, matching the
					// default that GetAttributes inserts and the comparison in
					// CheckEqualityOnAttributes.
					entity.PropertyName = string.Empty;
				}
			}
			if (ExecuteAttributeMerge("ValueAsString", ignoredAttributes))   {
				if (attributes.ContainsKey("ValueAsString"))   {
					entity.ValueAsString = attributes["ValueAsString"];
				}
				else  {
					// A missing value attribute clears the field. For example, a property whose
					// XML now carries only ValueAsBool loses any ValueAsLong it held before.
					entity.ValueAsString = null;
				}
			}
			if (ExecuteAttributeMerge("ValueAsBool", ignoredAttributes))   {
				if (attributes.ContainsKey("ValueAsBool"))   {
					// XmlConvert.ToBoolean accepts only true, false, 1 or 0, after trimming
					// whitespace, and throws FormatException on anything else.
					entity.ValueAsBool = XmlConvert.ToBoolean(attributes["ValueAsBool"]);
				}
				else  {
					entity.ValueAsBool = null;
				}
			}
			if (ExecuteAttributeMerge("ValueAsLong", ignoredAttributes))   {
				if (attributes.ContainsKey("ValueAsLong"))   {
					// XmlConvert.ToInt64 parses culture-independently and throws on text that is
					// malformed or outside the range of a long.
					entity.ValueAsLong = XmlConvert.ToInt64(attributes["ValueAsLong"]);
				}
				else  {
					entity.ValueAsLong = null;
				}
			}
			if (ExecuteAttributeMerge("ValueAsDouble", ignoredAttributes))   {
				if (attributes.ContainsKey("ValueAsDouble"))   {
					entity.ValueAsDouble = XmlConvert.ToDouble(attributes["ValueAsDouble"]);
				}
				else  {
					entity.ValueAsDouble = null;
				}
			}
		}

		public override void ReadFileStreamReference(IDiagramElementProperty entity, System.Xml.XmlReader reader, ImportContext context)
		{
			
			
		}

		public override void UpdateFileStream(IDiagramElementProperty entity, string fileStreamColumnName, System.Xml.XmlReader reader, ImportContext context)
		{
			
			
		}

		public override void UpdateReferences(IDiagramElementProperty entity, string oldId, Dictionary<string, string> references, bool removeReferences, ImportContext context)
		{
			
			
		}

		public override Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.ChildMergeState MergeChildElement(System.Xml.XmlReader xmlReader, Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.EntityIdentifier entityIdentifier, string xmiId, string uuid, string ouid, string cuid, ImportContext context, ElementImportMode parentImportMode)
		{
			// Elements outside the configured entities namespace are not this importer's concern
			// and are handed back to the import loop.
			if (xmlReader.NamespaceURI != context.Configuration.EntitiesNamespace) {return ChildMergeState.ContinueImport;}
			
			var typeName = GetEntityTypeName(xmlReader);
			// A child in the entities namespace must name its type; once it does, import simply
			// continues, since this entity merges no child collections.
			if (typeName == null) {throw new ImportException("Child entity must provide a type name.");}
			
			return ChildMergeState.ContinueImport;
		}

		public override void SetParent(IDiagramElementProperty entity, object parent, string parentChildPropertyName, ImportContext context)
		{
			// The parent is set only when both the parent type and the collection name match; any
			// other combination leaves DiagramElement unchanged without error.
			if (parent is IDiagramElement && parentChildPropertyName == "DiagramElementProperties")  {
				entity.DiagramElement = (IDiagramElement) parent;
			}
		}

		public override bool SupportsUniqueIdentifiers(ImportContext context)
		{
			return true;
		}

		public override void SetUuid(IDiagramElementProperty entity, string uuid, ImportContext context)
		{
			// XmlConvert.ToGuid throws FormatException on a malformed identifier. The same parsing
			// applies to SetOuid and SetCuid.
			entity.Uuid = XmlConvert.ToGuid(uuid);
		}

		public override String GetUuid(IDiagramElementProperty entity, ImportContext context)
		{
			// XmlConvert.ToString produces the form that SetUuid parses back, so the identifier
			// round-trips.
			return XmlConvert.ToString(entity.Uuid);
		}

		public override void SetOuid(IDiagramElementProperty entity, string ouid, ImportContext context)
		{
			entity.Ouid = XmlConvert.ToGuid(ouid);
		}

		public override String GetOuid(IDiagramElementProperty entity, ImportContext context)
		{
			return XmlConvert.ToString(entity.Ouid);
		}

		public override void SetCuid(IDiagramElementProperty entity, string cuid, ImportContext context)
		{
			entity.Cuid = XmlConvert.ToGuid(cuid);
		}

		public override String GetCuid(IDiagramElementProperty entity, ImportContext context)
		{
			return XmlConvert.ToString(entity.Cuid);
		}

		public override void SetIsStub(IDiagramElementProperty entity, bool value, ImportContext context)
		{
			entity.Stub = value;
		}

		public override bool IsXmiChildElement(string localName, ImportContext context)
		{
			
			// Returning false means no nested element of this entity is treated as an XMI child.
			return false;
		}

		public override bool CheckForModificationsOnTarget(IDiagramElementProperty entity, ImportContext context, ReplicationPointInformation mergeReplicationPoint)
		{
			// Loads the revision recorded at the merge replication point for this entity.
			var revBase = Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IDiagramElementPropertyRevisionExtension.GetRevisionByRevisionPointId(entity, context.NHibernateSession, mergeReplicationPoint.Id);
			// A target version newer than the recorded one means a local edit. For example, a
			// revision at EntityVersion 3 against entity Version 5 returns true. With no recorded
			// revision, the result is false.
			if  (revBase != null && revBase.EntityVersion < entity.Version) {return true;}
			
			return false;
		}

		public override bool CheckEqualityOnAttributes(IDiagramElementProperty entity, Dictionary<string, string> attributes, ImportContext context)
		{
			// Mirrors UpdateAttributes with the same ignore list and defaults, so an entity that
			// UpdateAttributes would leave unchanged compares equal. The first difference found
			// returns false.
			IList<string> ignoredAttributes = GetAttributesToIgnoreByUpdate(entity, context);

			if (ExecuteAttributeMerge("PropertyName", ignoredAttributes))   {
				if (attributes.ContainsKey("PropertyName"))   {
					if (entity.PropertyName != attributes["PropertyName"])  {
						return false;
					}
				}
				else  {
					if (entity.PropertyName != string.Empty)  {
						return false;
					}
				}
			}
			if (ExecuteAttributeMerge("ValueAsString", ignoredAttributes))   {
				if (attributes.ContainsKey("ValueAsString"))   {
					if (entity.ValueAsString != attributes["ValueAsString"])  {
						return false;
					}
				}
				else  {
					if (entity.ValueAsString != null)  {
						return false;
					}
				}
			}
			if (ExecuteAttributeMerge("ValueAsBool", ignoredAttributes))   {
				if (attributes.ContainsKey("ValueAsBool"))   {
					// Lifted nullable comparison: a null ValueAsBool against a present attribute
					// counts as different.
					if (entity.ValueAsBool != XmlConvert.ToBoolean(attributes["ValueAsBool"]))  {
						return false;
					}
				}
				else  {
					if (entity.ValueAsBool.HasValue)  {
						return false;
					}
				}
			}
			if (ExecuteAttributeMerge("ValueAsLong", ignoredAttributes))   {
				if (attributes.ContainsKey("ValueAsLong"))   {
					if (entity.ValueAsLong != XmlConvert.ToInt64(attributes["ValueAsLong"]))  {
						return false;
					}
				}
				else  {
					if (entity.ValueAsLong.HasValue)  {
						return false;
					}
				}
			}
			if (ExecuteAttributeMerge("ValueAsDouble", ignoredAttributes))   {
				if (attributes.ContainsKey("ValueAsDouble"))   {
					if (entity.ValueAsDouble != XmlConvert.ToDouble(attributes["ValueAsDouble"]))  {
						return false;
					}
				}
				else  {
					if (entity.ValueAsDouble.HasValue)  {
						return false;
					}
				}
			}
			
			return true;
		}

		public override Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.ComparisionState CheckEqualityOnReferences(IDiagramElementProperty entity, Dictionary<string, string> references, ImportContext context)
		{
			return ComparisionState.Same;
		}

		public override Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.ComparisionState PerformPreliminaryFileStreamCheck(IDiagramElementProperty entity, System.Xml.XmlReader reader, ImportContext context)
		{
			return ComparisionState.Same;
		}

		public override bool CheckEqualityOnFileStreams(IDiagramElementProperty entity, string fileStreamColumnName, System.Xml.XmlReader reader, ImportContext context)
		{
			
			return true;
		}

		public override Dictionary<string, string> GetAttributes(Dictionary<string, string> xmlAttributes, ImportContext context)
		{
			Dictionary<string, string> attributes = new Dictionary<string, string>();
			
			// PropertyName is always emitted, defaulting to empty. The value attributes are copied
			// only when present, so their absence reaches UpdateAttributes and clears them there.
			if (xmlAttributes.ContainsKey("PropertyName")){
			attributes.Add("PropertyName", xmlAttributes["PropertyName"]);
		}
		else {
			attributes.Add("PropertyName", string.Empty);
		}
		if (xmlAttributes.ContainsKey("ValueAsString")){
			attributes.Add("ValueAsString", xmlAttributes["ValueAsString"]);
		}
		if (xmlAttributes.ContainsKey("ValueAsBool")){
			attributes.Add("ValueAsBool", xmlAttributes["ValueAsBool"]);
		}
		if (xmlAttributes.ContainsKey("ValueAsLong")){
			attributes.Add("ValueAsLong", xmlAttributes["ValueAsLong"]);
		}
		if (xmlAttributes.ContainsKey("ValueAsDouble")){
			attributes.Add("ValueAsDouble", xmlAttributes["ValueAsDouble"]);
		}
			return attributes;
		}

		public override Dictionary<string, string> GetReferences(Dictionary<string, string> xmlReferences, ImportContext context)
		{
			// Stays empty, because no attribute of this entity is read as a reference.
			Dictionary<string, string> references = new Dictionary<string, string>();
			
			return references;
		}

		public override void ReadChildEntities(EntityIdentifier entityIdentifier, ImportContext context)
		{
			

		}

		public override void RemoveChildren(EntityIdentifier entityIdentifier, ImportContext context, ReplicationPointInformation replicationPoint)
		{
			

		}

		public override bool TryGetValue(string attributeName, string attributeValue, ImportContext context, out object value)
		{
			// Value stays null and the result is false for any attribute name not listed here.
			value = null;
			if (attributeName == "PropertyName")  {
				value = attributeValue;
				return true;
			}
			if (attributeName == "ValueAsString")  {
				value = attributeValue;
				return true;
			}
			if (attributeName == "ValueAsBool")  {
				// Unparseable text throws from XmlConvert instead of returning false, so callers
				// see a format error rather than an unknown attribute.
				value = XmlConvert.ToBoolean(attributeValue);
				return true;
			}
			if (attributeName == "ValueAsLong")  {
				value = XmlConvert.ToInt64(attributeValue);
				return true;
			}
			if (attributeName == "ValueAsDouble")  {
				value = XmlConvert.ToDouble(attributeValue);
				return true;
			}
			
			return false;
		}

		public override long GetLastRevisionId(IDiagramElementProperty entity, ImportContext context)
		{
			// Uses the revision point id of the newest stored revision; without any revision, the
			// base class decides the id.
			var revBase = Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IDiagramElementPropertyRevisionExtension.GetLastRevision(entity, context.NHibernateSession);
			if (revBase != null)  {
				return revBase.IDiagramElementPropertyRevisionPointId;
			}
			
			return base.GetLastRevisionId(entity, context);
		}

		public override void Initialize(ImportContextBase context)
		{
			// Deleted entities are collected only for non-stub imports that resolve conflicts
			// manually, scoped to the target project.
			if (context.Configuration.ImportMode != ImportMode.CreateStubs && context.Configuration.ConflictResolutionMode == ConflictResolutionMode.Manual) {
				var deletedEntitiesIdentifiers =
					Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IDiagramElementPropertyRevisionExtension.GetDeletedEntities(null, context.NHibernateSession, context.TargetProjectUuid);

				foreach (var identifier in deletedEntitiesIdentifiers)
				{
					// The three string identifiers are left empty; the entity id and the revision
					// point id identify the deletion.
					var revisionIdentifier = new EntityRevisionImportIdentifier(typeof (IDiagramElementProperty), identifier.IDiagramElementPropertyId, string.Empty, string.Empty, string.Empty, identifier.IDiagramElementPropertyRevisionPointId);
					context.ImportInformation.AddDeletedEntity(revisionIdentifier);
				}
			}
		}

		public override IEnumerable<string> GetReferenceNames(ImportContext context)
		{
			var names = new List<string>();

			return names;
		}

		public override IEnumerable<string> GetAttributeNames(ImportContext context)
		{
			// Yields the five attributes in the same order that UpdateAttributes and
			// CheckEqualityOnAttributes process them.
			yield return "PropertyName";
			yield return "ValueAsString";
			yield return "ValueAsBool";
			yield return "ValueAsLong";
			yield return "ValueAsDouble";
		}

		public override IEnumerable<string> GetSingleChildCollectionNames(ImportContext context)
		{
			var names = new List<string>();

			return names;
		}

		public override void ResetRequiredReferences(IDiagramElementProperty entity, ImportContext context)
		{
			
		}

		public override void EnsureAttributeExists(Dictionary<string, string> attributes, ImportContext context)
		{
			// Delegates unchanged to the base, adding no per-attribute defaults beyond those
			// GetAttributes already inserts.
			base.EnsureAttributeExists(attributes, context);
		}
	}
}
