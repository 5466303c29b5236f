/*
 * Imports INamedCode entities from XML. Such an entity has four attributes (Name, String, Index,
 * IsHidden), no references, and a parent ICode reached through "NamedCodes". GetAttributes
 * normalizes the raw XML attributes so all four keys exist, filling gaps with defaults.
 * UpdateAttributes applies the values and CheckEqualityOnAttributes compares them, both using the
 * same defaults and skipping attributes returned by GetAttributesToIgnoreByUpdate. TryGetValue
 * converts a single attribute string to its typed value, while the revision lookups and the
 * deleted-entity collection in Initialize go through the context's NHibernate session.
 */
#pragma warning disable 1591

using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
	/// <summary>
	/// Auto generated class to export and import INamedCode.<br />
	/// ImportName of entity INamedCode: <c>Entities/INamedCode</c><br />
	/// Full entity name: <c>de.ixtevo.objectif.Entities.INamedCode</c>
	/// </summary>
	public class INamedCodeImport : EntityImportBase<global::Ixtevo.Objectif.Components.EntityComponent.Entities.INamedCode, ImportContext>
	{
		/// <inheritdoc />
		public override RequiredReferencesState UpdateRequiredReferences(global::Ixtevo.Objectif.Components.EntityComponent.Entities.INamedCode entity, object entityId, string oldId, EntityIdentifier parentEntity, string parentChildPropertyName, Dictionary<string, string> references, System.Xml.XmlReader xmlReader, ElementImportMode elementImportMode, ImportContext context)
		{
			// INamedCode has no references, so there is nothing to resolve and the result is
			// Resolved.
			return RequiredReferencesState.Resolved;
		}

		/// <inheritdoc />
		public override void UpdateAttributes(global::Ixtevo.Objectif.Components.EntityComponent.Entities.INamedCode entity, Dictionary<string, string> attributes, ImportContext context)
		{
			// Each attribute is handled on its own. One for which ExecuteAttributeMerge returns
			// false, given the ignore list, keeps its current value on the entity.
			IList<string> attrributesToIgnoreByUpdate = GetAttributesToIgnoreByUpdate(entity, context);
			if (ExecuteAttributeMerge("Name", attrributesToIgnoreByUpdate))
			{
				// A missing key resets the value to an empty string instead of keeping the old
				// one, so XML without Name clears the name.
				if (attributes.ContainsKey("Name"))
				{
					entity.Name = attributes["Name"];
				}
				else
				{
					entity.Name = String.Empty;
				}
			}

			if (ExecuteAttributeMerge("String", attrributesToIgnoreByUpdate))
			{
				if (attributes.ContainsKey("String"))
				{
					entity.String = attributes["String"];
				}
				else
				{
					entity.String = String.Empty;
				}
			}

			if (ExecuteAttributeMerge("Index", attrributesToIgnoreByUpdate))
			{
				if (attributes.ContainsKey("Index"))
				{
					// XmlConvert.ToInt64 throws on text that is not an integer or is out of range;
					// for example "12" gives 12 and "1.5" throws FormatException.
					entity.Index = System.Xml.XmlConvert.ToInt64(attributes["Index"]);
				}
				else
				{
					// A missing Index resets the value to 0, the same default GetAttributes
					// inserts as "0".
					entity.Index = 0;
				}
			}

			if (ExecuteAttributeMerge("IsHidden", attrributesToIgnoreByUpdate))
			{
				if (attributes.ContainsKey("IsHidden"))
				{
					// XmlConvert.ToBoolean accepts "true", "false", "1" and "0" and throws
					// FormatException for other text.
					entity.IsHidden = System.Xml.XmlConvert.ToBoolean(attributes["IsHidden"]);
				}
				else
				{
					entity.IsHidden = false;
				}
			}
		}

		/// <inheritdoc />
		public override void ReadFileStreamReference(global::Ixtevo.Objectif.Components.EntityComponent.Entities.INamedCode entity, System.Xml.XmlReader reader, ImportContext context)
		{
		}

		/// <inheritdoc />
		public override void UpdateFileStream(global::Ixtevo.Objectif.Components.EntityComponent.Entities.INamedCode entity, string fileStreamColumnName, System.Xml.XmlReader reader, ImportContext context)
		{
		}

		/// <inheritdoc />
		public override void UpdateReferences(global::Ixtevo.Objectif.Components.EntityComponent.Entities.INamedCode entity, string oldId, Dictionary<string, string> references, bool removeReferences, ImportContext context)
		{
		}

		/// <inheritdoc />
		public override ChildMergeState MergeChildElement(System.Xml.XmlReader xmlReader, EntityIdentifier entityIdentifier, string xmiId, string uuid, string ouid, string cuid, ImportContext context, ElementImportMode parentImportMode)
		{
			// Child elements outside the configured entities namespace are reported as Handled
			// without being read.
			if (xmlReader.NamespaceURI != context.Configuration.EntitiesNamespace)
			{
				return ChildMergeState.Handled;
			}

			// A child in the entities namespace without a type name raises ImportException.
			// Otherwise it is only reported Handled, since IsXmiChildElement accepts no names.
			string entityTypeName = GetEntityTypeName(xmlReader);
			if (entityTypeName == null)
			{
				throw new ImportException("Child entity must provide a type name.");
			}

			return ChildMergeState.Handled;
		}

		/// <inheritdoc />
		public override void SetParent(global::Ixtevo.Objectif.Components.EntityComponent.Entities.INamedCode entity, object parent, string parentChildPropertyName, ImportContext context)
		{
			// Code is assigned only for an ICode parent through the "NamedCodes" property; any
			// other parent or property leaves Code unchanged.
			if (parent is global::Ixtevo.Objectif.Components.EntityComponent.Entities.ICode code && parentChildPropertyName == "NamedCodes")
			{
				entity.Code = code;
			}
		}

		/// <inheritdoc />
		public override bool SupportsUniqueIdentifiers(ImportContext context)
		{
			return true;
		}

		/// <inheritdoc />
		public override void SetUuid(global::Ixtevo.Objectif.Components.EntityComponent.Entities.INamedCode entity, string uuid, ImportContext context)
		{
			// XmlConvert.ToGuid throws FormatException for text that is not a GUID. GetUuid writes
			// it back with XmlConvert.ToString.
			entity.Uuid = System.Xml.XmlConvert.ToGuid(uuid);
		}

		/// <inheritdoc />
		public override string GetUuid(global::Ixtevo.Objectif.Components.EntityComponent.Entities.INamedCode entity, ImportContext context)
		{
			return System.Xml.XmlConvert.ToString(entity.Uuid);
		}

		/// <inheritdoc />
		public override void SetOuid(global::Ixtevo.Objectif.Components.EntityComponent.Entities.INamedCode entity, string ouid, ImportContext context)
		{
			// Same GUID parsing as SetUuid, applied to Ouid.
			entity.Ouid = System.Xml.XmlConvert.ToGuid(ouid);
		}

		/// <inheritdoc />
		public override string GetOuid(global::Ixtevo.Objectif.Components.EntityComponent.Entities.INamedCode entity, ImportContext context)
		{
			return System.Xml.XmlConvert.ToString(entity.Ouid);
		}

		/// <inheritdoc />
		public override void SetCuid(global::Ixtevo.Objectif.Components.EntityComponent.Entities.INamedCode entity, string cuid, ImportContext context)
		{
			// Same GUID parsing as SetUuid, applied to Cuid.
			entity.Cuid = System.Xml.XmlConvert.ToGuid(cuid);
		}

		/// <inheritdoc />
		public override string GetCuid(global::Ixtevo.Objectif.Components.EntityComponent.Entities.INamedCode entity, ImportContext context)
		{
			return System.Xml.XmlConvert.ToString(entity.Cuid);
		}

		/// <inheritdoc />
		public override void SetIsStub(global::Ixtevo.Objectif.Components.EntityComponent.Entities.INamedCode entity, bool value, ImportContext context)
		{
			entity.Stub = value;
		}

		/// <inheritdoc />
		public override bool IsXmiChildElement(string localName, ImportContext context)
		{
			// The empty switch makes every local name return false, so this type declares no XMI
			// child elements.
			switch(localName)
			{
			}
			return false;
		}

		/// <inheritdoc />
		public override bool CheckForModificationsOnTarget(global::Ixtevo.Objectif.Components.EntityComponent.Entities.INamedCode entity, ImportContext context, ReplicationPointInformation mergeReplicationPoint)
		{
			// True only when the revision stored for the merge replication point has an
			// EntityVersion below the current Version, e.g. 2 against 4. No such revision gives
			// false.
			global::Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.INamedCodeRevision revision = entity.GetRevisionByRevisionPointId(context.NHibernateSession, mergeReplicationPoint.Id);
			if (revision != null && revision.EntityVersion < entity.Version)
			{
				return true;
			}

			return false;
		}

		/// <inheritdoc />
		public override bool CheckEqualityOnAttributes(global::Ixtevo.Objectif.Components.EntityComponent.Entities.INamedCode entity, System.Collections.Generic.Dictionary<string, string> attributes, ImportContext context)
		{
			// Mirrors UpdateAttributes with the same ignore list and defaults, returning false at
			// the first differing attribute. An attribute absent from the dictionary counts as
			// equal only when the entity holds its default ("", 0 or false).
			IList<string> attrributesToIgnoreByUpdate = GetAttributesToIgnoreByUpdate(entity, context);
			if (ExecuteAttributeMerge("Name", attrributesToIgnoreByUpdate))
			{
				if (attributes.ContainsKey("Name"))
				{
					if (entity.Name != attributes["Name"])
					{
						return false;
					}
				}
				else if (entity.Name != String.Empty)
				{
					return false;
				}
			}

			if (ExecuteAttributeMerge("String", attrributesToIgnoreByUpdate))
			{
				if (attributes.ContainsKey("String"))
				{
					if (entity.String != attributes["String"])
					{
						return false;
					}
				}
				else if (entity.String != String.Empty)
				{
					return false;
				}
			}

			if (ExecuteAttributeMerge("Index", attrributesToIgnoreByUpdate))
			{
				if (attributes.ContainsKey("Index"))
				{
					// The text is parsed before comparing, so "007" equals an Index of 7, and
					// unparsable text throws instead of returning false.
					if (entity.Index != System.Xml.XmlConvert.ToInt64(attributes["Index"]))
					{
						return false;
					}
				}
				else if (entity.Index != 0)
				{
					return false;
				}
			}

			if (ExecuteAttributeMerge("IsHidden", attrributesToIgnoreByUpdate))
			{
				if (attributes.ContainsKey("IsHidden"))
				{
					// Compares parsed values, so an attribute of "1" matches IsHidden true.
					if (entity.IsHidden != System.Xml.XmlConvert.ToBoolean(attributes["IsHidden"]))
					{
						return false;
					}
				}
				else if (entity.IsHidden)
				{
					return false;
				}
			}
			return true;
		}

		/// <inheritdoc />
		public override ComparisionState CheckEqualityOnReferences(global::Ixtevo.Objectif.Components.EntityComponent.Entities.INamedCode entity, System.Collections.Generic.Dictionary<string, string> references, ImportContext context)
		{
			// With no references defined, the reference comparison always reports Identical.
			return ComparisionState.Identical;
		}

		/// <inheritdoc />
		public override ComparisionState PerformPreliminaryFileStreamCheck(global::Ixtevo.Objectif.Components.EntityComponent.Entities.INamedCode entity, System.Xml.XmlReader reader, ImportContext context)
		{
			// This type has no file streams, so the preliminary check reports Identical.
			return ComparisionState.Identical;
		}

		/// <inheritdoc />
		public override bool CheckEqualityOnFileStreams(global::Ixtevo.Objectif.Components.EntityComponent.Entities.INamedCode entity, string fileStreamColumnName, System.Xml.XmlReader reader, ImportContext context)
		{
			// No file streams exist to compare, so they always count as equal.
			return true;
		}

		/// <inheritdoc />
		public override Dictionary<string, string> GetAttributes(Dictionary<string, string> xmlAttributes, ImportContext context)
		{

			// Afterwards all four keys are present. For example, an empty input yields Name "",
			// String "", Index "0" and IsHidden "false", so UpdateAttributes never takes its
			// missing-key branches for dictionaries built here.
			Dictionary<string, string> attributes = new Dictionary<string, string>();
			if (xmlAttributes.ContainsKey("Name"))
			{
				attributes.Add("Name", xmlAttributes["Name"]);
			}
			else
			{
				attributes.Add("Name", String.Empty);
			}

			if (xmlAttributes.ContainsKey("String"))
			{
				attributes.Add("String", xmlAttributes["String"]);
			}
			else
			{
				attributes.Add("String", String.Empty);
			}

			if (xmlAttributes.ContainsKey("Index"))
			{
				attributes.Add("Index", xmlAttributes["Index"]);
			}
			else
			{
				attributes.Add("Index", System.Xml.XmlConvert.ToString(0));
			}

			if (xmlAttributes.ContainsKey("IsHidden"))
			{
				attributes.Add("IsHidden", xmlAttributes["IsHidden"]);
			}
			else
			{
				attributes.Add("IsHidden", System.Xml.XmlConvert.ToString(false));
			}
			return attributes;
		}

		/// <inheritdoc />
		public override Dictionary<string, string> GetReferences(Dictionary<string, string> xmlReferences, ImportContext context)
		{
			// INamedCode has no references, so all XML references are dropped.
			Dictionary<string, string> referenceList = new Dictionary<string, string>();
			return referenceList;
		}

		/// <inheritdoc />
		public override void ReadChildEntities(EntityIdentifier entityIdentifier, ImportContext context)
		{
		}

		/// <inheritdoc />
		public override void RemoveChildren(EntityIdentifier entityIdentifier, ImportContext context, ReplicationPointInformation replicationPoint)
		{
		}

		/// <inheritdoc />
		public override bool TryGetValue(string attributeName, string attributeValue, ImportContext context, out object value)
		{
			// value is set to null before the switch, so unknown names return false with value
			// null.
			value = null;

			switch (attributeName)
			{
				case "Name":
					value = attributeValue;
					return true;
				case "String":
					value = attributeValue;
					return true;
				case "Index":
					// Index and IsHidden are parsed with XmlConvert and throw FormatException on
					// invalid text instead of returning false.
					value = System.Xml.XmlConvert.ToInt64(attributeValue);
					return true;
				case "IsHidden":
					value = System.Xml.XmlConvert.ToBoolean(attributeValue);
					return true;
			}
			return false;
		}

		/// <inheritdoc />
		public override long GetLastRevisionId(global::Ixtevo.Objectif.Components.EntityComponent.Entities.INamedCode entity, ImportContext context)
		{
			// Returns the revision point id of the latest revision, or the base-class result when
			// the entity has none.
			global::Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.INamedCodeRevision revision = entity.GetLastRevision(context.NHibernateSession);
			if (revision != null)
			{
				return revision.INamedCodeRevisionPointId;
			}
			else
			{
				return base.GetLastRevisionId(entity, context);
			}
		}

		/// <inheritdoc />
		public override void Initialize(ImportContextBase context)
		{
			// Only outside Diff mode and with ConflictResolutionMode None does it add every
			// deleted INamedCode revision of the target project to ImportInformation. The
			// identifier holds the entity id and revision point id, with the three string
			// arguments empty.
			if (context.Configuration.ImportMode != ImportMode.Diff)
			{
				if (context.Configuration.ConflictResolutionMode == ConflictResolutionMode.None)
				{
					IList<global::Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.INamedCodeRevision> deletedEntities = global::Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.INamedCodeRevisionExtension.GetDeletedEntities(null, context.NHibernateSession, context.TargetProjectUuid);
					foreach (global::Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.INamedCodeRevision entityRevision in deletedEntities)
					{
						EntityRevisionImportIdentifier identifier = new EntityRevisionImportIdentifier(typeof(global::Ixtevo.Objectif.Components.EntityComponent.Entities.INamedCode), entityRevision.INamedCodeId, String.Empty, String.Empty, String.Empty, entityRevision.INamedCodeRevisionPointId);
						context.ImportInformation.AddDeletedEntity(identifier);
					}
				}
			}
		}

		/// <inheritdoc />
		public override System.Collections.Generic.IEnumerable<string> GetReferenceNames(ImportContext context)
		{
			// No reference names, consistent with the empty dictionary from GetReferences.
			return new List<string>();
		}

		/// <inheritdoc />
		public override System.Collections.Generic.IEnumerable<string> GetAttributeNames(ImportContext context)
		{
			// Lists the same four attribute names that GetAttributes fills and TryGetValue
			// converts.
			yield return "Name";
			yield return "String";
			yield return "Index";
			yield return "IsHidden";
		}

		/// <inheritdoc />
		public override System.Collections.Generic.IEnumerable<string> GetSingleChildCollectionNames(ImportContext context)
		{
			// This type has no single-child collections.
			return new List<string>();
		}

		/// <inheritdoc />
		public override void ResetRequiredReferences(global::Ixtevo.Objectif.Components.EntityComponent.Entities.INamedCode entity, ImportContext context)
		{			
		}

		/// <inheritdoc />
		public override void EnsureAttributeExists(Dictionary<string, string> attributes, ImportContext context)
		{
			// Adds nothing and defers entirely to the base-class check.
			base.EnsureAttributeExists(attributes, context);
		}
	}
}
#pragma warning restore 1591
