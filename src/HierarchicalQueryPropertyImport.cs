/*
 * Maps a HierarchicalQueryProperty XML element onto the entity during import, and compares
 * incoming data with an entity that already exists. GetAttributes fills a default for most absent
 * attributes, then UpdateAttributes and CheckEqualityOnAttributes apply or compare the same eleven
 * attributes with matching fallback values. Each attribute is gated by ExecuteAttributeMerge
 * against an ignore set. The single QueryJoin reference is resolved through
 * context.HierarchicalQueryJoinImportInstance, which maps source ids to imported entities, and
 * unresolved links are recorded in the context. Revision lookups through the NHibernate session
 * detect target-side changes since a replication point, and in Initialize they register deleted
 * entities.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using NHibernate;
using Ixtevo.Objectif.Components.EntityComponent.EntityConflicts;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.EntityComponent.Entities;

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
	/// <summary>
	/// Supplies the HierarchicalQueryProperty-specific overrides of EntityImportBase; every
	/// attribute and reference name used here is the literal XML key, and these names must agree
	/// across all methods below.
	/// </summary>
	public class HierarchicalQueryPropertyImport : EntityImportBase<HierarchicalQueryProperty, ImportContext>
	{
		/// <summary>
		/// The entity declares no required references, so the state is AreFilled whatever the
		/// input.
		/// </summary>
		public override RequiredReferencesState UpdateRequiredReferences(HierarchicalQueryProperty entity, Object entityId, String oldId, EntityIdentifier parentEntity, String parentChildPropertyName, Dictionary<String, String> references, XmlReader xmlReader, ElementImportMode elementImportMode, ImportContext context)
		{
			return RequiredReferencesState.AreFilled;
		}

		/// <summary>
		/// Attributes for which ExecuteAttributeMerge returns false are left untouched. An absent
		/// key does not keep the old value: it resets the property to a fixed fallback, so a
		/// partial dictionary clears fields. The fallbacks must match those in
		/// CheckEqualityOnAttributes, or an entity that was just updated would compare as
		/// different.
		/// </summary>
		public override void UpdateAttributes(HierarchicalQueryProperty entity, Dictionary<String, String> attributes, ImportContext context)
		{
			// Fetched once and reused for every attribute gate below.
			var attributesToIgnoreInUpdate = GetAttributesToIgnoreByUpdate(entity, context);

			if (ExecuteAttributeMerge("DisplayName", attributesToIgnoreInUpdate))
			{
				if (attributes.ContainsKey("DisplayName"))
				{
					entity.DisplayName = attributes["DisplayName"];
				}
				else
				{
					entity.DisplayName = string.Empty;
				}
			}

			if (ExecuteAttributeMerge("PropertyName", attributesToIgnoreInUpdate))
			{
				if (attributes.ContainsKey("PropertyName"))
				{
					entity.PropertyName = attributes["PropertyName"];
				}
				else
				{
					entity.PropertyName = string.Empty;
				}
			}

			if (ExecuteAttributeMerge("PropertyKind", attributesToIgnoreInUpdate))
			{
				if (attributes.ContainsKey("PropertyKind"))
				{
					// Enum text is parsed by the context's XmlEnumConvert rather than Enum.Parse,
					// so the accepted spelling is whatever that converter defines, and any failure
					// comes from that call.
					entity.PropertyKind = context.XmlEnumConvert.ToEnum<QueryPropertyKind>(attributes["PropertyKind"]);
				}
				else
				{
					entity.PropertyKind = default(QueryPropertyKind);
				}
			}

			if (ExecuteAttributeMerge("SortIndex", attributesToIgnoreInUpdate))
			{
				if (attributes.ContainsKey("SortIndex"))
				{
					// XmlConvert.ToInt64 follows XML Schema lexical rules: "42" parses, while
					// "4.2" or "" throws FormatException, and a value past the Int64 range throws
					// OverflowException.
					entity.SortIndex = XmlConvert.ToInt64(attributes["SortIndex"]);
				}
				else
				{
					// SortIndex is nullable, so absence clears it to null. GetAttributes adds no
					// default for this key, which means an omitted XML attribute ends up here.
					entity.SortIndex = default(Nullable<Int64>);
				}
			}

			if (ExecuteAttributeMerge("SortOrder", attributesToIgnoreInUpdate))
			{
				if (attributes.ContainsKey("SortOrder"))
				{
					entity.SortOrder = context.XmlEnumConvert.ToEnum<SortOrderKind>(attributes["SortOrder"]);
				}
				else
				{
					entity.SortOrder = default(SortOrderKind);
				}
			}

			if (ExecuteAttributeMerge("DateTimeFormat", attributesToIgnoreInUpdate))
			{
				if (attributes.ContainsKey("DateTimeFormat"))
				{
					entity.DateTimeFormat = context.XmlEnumConvert.ToEnum<DateTimeFormat>(attributes["DateTimeFormat"]);
				}
				else
				{
					entity.DateTimeFormat = default(DateTimeFormat);
				}
			}

			if (ExecuteAttributeMerge("Position", attributesToIgnoreInUpdate))
			{
				if (attributes.ContainsKey("Position"))
				{
					entity.Position = XmlConvert.ToInt64(attributes["Position"]);
				}
				else
				{
					// Unlike SortIndex, Position falls back to 0, which matches the "0" that
					// GetAttributes inserts.
					entity.Position = 0;
				}
			}

			if (ExecuteAttributeMerge("CalculatedPropertyFullTypeName", attributesToIgnoreInUpdate))
			{
				if (attributes.ContainsKey("CalculatedPropertyFullTypeName"))
				{
					entity.CalculatedPropertyFullTypeName = attributes["CalculatedPropertyFullTypeName"];
				}
				else
				{
					// Absence resets this property to null, not to an empty string as for
					// DisplayName and PropertyName. GetAttributes adds no default here either.
					entity.CalculatedPropertyFullTypeName = default(String);
				}
			}

			if (ExecuteAttributeMerge("LayoutSettings", attributesToIgnoreInUpdate))
			{
				if (attributes.ContainsKey("LayoutSettings"))
				{
					entity.LayoutSettings = attributes["LayoutSettings"];
				}
				else
				{
					// Same null fallback as CalculatedPropertyFullTypeName.
					entity.LayoutSettings = default(String);
				}
			}

			if (ExecuteAttributeMerge("IsReadOnly", attributesToIgnoreInUpdate))
			{
				if (attributes.ContainsKey("IsReadOnly"))
				{
					// XmlConvert.ToBoolean accepts "true", "false", "1" and "0" after trimming
					// whitespace; any other text throws FormatException.
					entity.IsReadOnly = XmlConvert.ToBoolean(attributes["IsReadOnly"]);
				}
				else
				{
					entity.IsReadOnly = false;
				}
			}

			if (ExecuteAttributeMerge("IsHidden", attributesToIgnoreInUpdate))
			{
				if (attributes.ContainsKey("IsHidden"))
				{
					entity.IsHidden = XmlConvert.ToBoolean(attributes["IsHidden"]);
				}
				else
				{
					entity.IsHidden = false;
				}
			}
		}

		#region File streams
		/// <summary>
		/// Does nothing; this entity reads no file-stream data.
		/// </summary>
		public override void ReadFileStreamReference(HierarchicalQueryProperty entity, XmlReader reader, ImportContext context)
		{
		}

		/// <summary>
		/// Empty as well; no file-stream column is written for this entity.
		/// </summary>
		public override void UpdateFileStream(HierarchicalQueryProperty entity, String fileStreamColumnName, XmlReader reader, ImportContext context)
		{
		}
		#endregion

		/// <summary>
		/// The stored value is the source document's id, mapped through QueryNewEntityForOldId on
		/// the join importer. If that returns null, the pending link is handed to
		/// context.AddMissingReferenceAttribute with the source id, the entity, its oldId and the
		/// name "QueryJoin". A present key with a null value leaves QueryJoin unchanged. An absent
		/// key clears it only when removeReferences is true.
		/// </summary>
		public override void UpdateReferences(HierarchicalQueryProperty entity, String oldId, Dictionary<String, String> references, Boolean removeReferences, ImportContext context)
		{
			if(references.ContainsKey("QueryJoin"))
			{
				var queryJoinId = references["QueryJoin"];

				if(queryJoinId != null)
				{
					var refEntity = context.HierarchicalQueryJoinImportInstance.QueryNewEntityForOldId(queryJoinId, context);

					if(refEntity != null)
					{
						entity.QueryJoin = refEntity;
					}
					else
					{
						context.AddMissingReferenceAttribute(queryJoinId, entity, oldId, "QueryJoin");
					}
				}
			}
			else if(removeReferences)
			{
				entity.QueryJoin = null;
			}
		}

		/// <summary>
		/// Merges no children. Elements outside the configured entities namespace are declined.
		/// Elements inside it must carry a type name or ImportException is thrown, and even then
		/// the result is AreNotMerged.
		/// </summary>
		public override ChildMergeState MergeChildElement(XmlReader xmlReader, EntityIdentifier entityIdentifier, String xmiId, String uuid, String ouid, String cuid, ImportContext context, ElementImportMode parentImportMode)
		{
			if (xmlReader.NamespaceURI != context.Configuration.EntitiesNamespace)
			{
				return ChildMergeState.AreNotMerged;
			}

			var entityTypeName = GetEntityTypeName(xmlReader);

			if (entityTypeName == null)
			{
				throw new ImportException("Child entity must provide a type name.");
			}

			return ChildMergeState.AreNotMerged;
		}

		/// <summary>
		/// The parent link is set only when the parent is a HierarchicalQuery and the collection is
		/// "QueryProperties". Every other combination is ignored without error.
		/// </summary>
		public override void SetParent(HierarchicalQueryProperty entity, Object parent, String parentChildPropertyName, ImportContext context)
		{
			if (parent is HierarchicalQuery && parentChildPropertyName == "QueryProperties")
			{
				entity.HierarchicalQuery = (parent as HierarchicalQuery);
				return;
			}
		}

		/// <summary>
		/// Reports identifier support. The three get/set pairs below convert the entity's Guid
		/// properties to and from XML text with XmlConvert.
		/// </summary>
		public override Boolean SupportsUniqueIdentifiers(ImportContext context)
		{
			return true;
		}

		public override void SetUuid(HierarchicalQueryProperty entity, String uuid, ImportContext context)
		{
			// XmlConvert.ToGuid throws FormatException for text that is not a GUID, so a malformed
			// uuid stops the import here.
			entity.Uuid = XmlConvert.ToGuid(uuid);
		}

		public override String GetUuid(HierarchicalQueryProperty entity, ImportContext context)
		{
			return XmlConvert.ToString(entity.Uuid);
		}

		public override void SetOuid(HierarchicalQueryProperty entity, String ouid, ImportContext context)
		{
			entity.Ouid = XmlConvert.ToGuid(ouid);
		}

		public override String GetOuid(HierarchicalQueryProperty entity, ImportContext context)
		{
			return XmlConvert.ToString(entity.Ouid);
		}

		public override void SetCuid(HierarchicalQueryProperty entity, String cuid, ImportContext context)
		{
			entity.Cuid = XmlConvert.ToGuid(cuid);
		}

		public override String GetCuid(HierarchicalQueryProperty entity, ImportContext context)
		{
			return XmlConvert.ToString(entity.Cuid);
		}

		/// <summary>
		/// Copies the stub flag directly onto the entity's Stub property.
		/// </summary>
		public override void SetIsStub(HierarchicalQueryProperty entity, Boolean value, ImportContext context)
		{
			entity.Stub = value;
		}

		/// <summary>
		/// No element name counts as an XMI child for this type.
		/// </summary>
		public override Boolean IsXmiChildElement(String localName, ImportContext context)
		{
			return false;
		}

		/// <summary>
		/// Finds the entity's revision at the merge replication point. Example: a revision with
		/// EntityVersion 3 and a current Version of 5 returns true, meaning the target changed
		/// after that point. If no revision exists, or the versions are equal, the result is false.
		/// </summary>
		public override Boolean CheckForModificationsOnTarget(HierarchicalQueryProperty entity, ImportContext context, ReplicationPointInformation mergeReplicationPoint)
		{
			HierarchicalQueryPropertyRevision entityRevision = entity.GetRevisionByRevisionPointId(context.NHibernateSession, mergeReplicationPoint.Id);

			if (entityRevision != null && entityRevision.EntityVersion < entity.Version)
			{
				return true;
			}

			return false;
		}

		/// <summary>
		/// Mirrors UpdateAttributes with the same gate and fallbacks, returning false at the first
		/// mismatch. It returns true only when every attribute is either ignored or matches.
		/// Example: if "Position" is absent and entity.Position is 7, the fallback 0 differs from
		/// 7, so the result is false.
		/// </summary>
		public override Boolean CheckEqualityOnAttributes(HierarchicalQueryProperty entity, Dictionary<String, String> attributes, ImportContext context)
		{
			var attributesToIgnoreInUpdate = GetAttributesToIgnoreByUpdate(entity, context);

			if (ExecuteAttributeMerge("DisplayName", attributesToIgnoreInUpdate))
			{
				if (attributes.ContainsKey("DisplayName"))
				{
					if(entity.DisplayName != attributes["DisplayName"])
					{
						return false;
					}
				}
				else
				{
					if(entity.DisplayName != string.Empty)
					{
						return false;
					}
				}
			}

			if (ExecuteAttributeMerge("PropertyName", attributesToIgnoreInUpdate))
			{
				if (attributes.ContainsKey("PropertyName"))
				{
					if(entity.PropertyName != attributes["PropertyName"])
					{
						return false;
					}
				}
				else
				{
					if(entity.PropertyName != string.Empty)
					{
						return false;
					}
				}
			}

			if (ExecuteAttributeMerge("PropertyKind", attributesToIgnoreInUpdate))
			{
				if (attributes.ContainsKey("PropertyKind"))
				{
					if(entity.PropertyKind != context.XmlEnumConvert.ToEnum<QueryPropertyKind>(attributes["PropertyKind"]))
					{
						return false;
					}
				}
				else
				{
					if(entity.PropertyKind != default(QueryPropertyKind))
					{
						return false;
					}
				}
			}

			if (ExecuteAttributeMerge("SortIndex", attributesToIgnoreInUpdate))
			{
				if (attributes.ContainsKey("SortIndex"))
				{
					// A lifted comparison of a nullable with a long: a null SortIndex compared
					// with any parsed value counts as unequal.
					if(entity.SortIndex != XmlConvert.ToInt64(attributes["SortIndex"]))
					{
						return false;
					}
				}
				else
				{
					if(entity.SortIndex != default(Nullable<Int64>))
					{
						return false;
					}
				}
			}

			if (ExecuteAttributeMerge("SortOrder", attributesToIgnoreInUpdate))
			{
				if (attributes.ContainsKey("SortOrder"))
				{
					if(entity.SortOrder != context.XmlEnumConvert.ToEnum<SortOrderKind>(attributes["SortOrder"]))
					{
						return false;
					}
				}
				else
				{
					if(entity.SortOrder != default(SortOrderKind))
					{
						return false;
					}
				}
			}

			if (ExecuteAttributeMerge("DateTimeFormat", attributesToIgnoreInUpdate))
			{
				if (attributes.ContainsKey("DateTimeFormat"))
				{
					if(entity.DateTimeFormat != context.XmlEnumConvert.ToEnum<DateTimeFormat>(attributes["DateTimeFormat"]))
					{
						return false;
					}
				}
				else
				{
					if(entity.DateTimeFormat != default(DateTimeFormat))
					{
						return false;
					}
				}
			}

			if (ExecuteAttributeMerge("Position", attributesToIgnoreInUpdate))
			{
				if (attributes.ContainsKey("Position"))
				{
					if(entity.Position != XmlConvert.ToInt64(attributes["Position"]))
					{
						return false;
					}
				}
				else
				{
					if(entity.Position != 0)
					{
						return false;
					}
				}
			}

			if (ExecuteAttributeMerge("CalculatedPropertyFullTypeName", attributesToIgnoreInUpdate))
			{
				if (attributes.ContainsKey("CalculatedPropertyFullTypeName"))
				{
					if(entity.CalculatedPropertyFullTypeName != attributes["CalculatedPropertyFullTypeName"])
					{
						return false;
					}
				}
				else
				{
					// Absence expects null here, so an empty-string CalculatedPropertyFullTypeName
					// compares as different.
					if(entity.CalculatedPropertyFullTypeName != default(String))
					{
						return false;
					}
				}
			}

			if (ExecuteAttributeMerge("LayoutSettings", attributesToIgnoreInUpdate))
			{
				if (attributes.ContainsKey("LayoutSettings"))
				{
					if(entity.LayoutSettings != attributes["LayoutSettings"])
					{
						return false;
					}
				}
				else
				{
					if(entity.LayoutSettings != default(String))
					{
						return false;
					}
				}
			}

			if (ExecuteAttributeMerge("IsReadOnly", attributesToIgnoreInUpdate))
			{
				if (attributes.ContainsKey("IsReadOnly"))
				{
					if(entity.IsReadOnly != XmlConvert.ToBoolean(attributes["IsReadOnly"]))
					{
						return false;
					}
				}
				else
				{
					if(entity.IsReadOnly != false)
					{
						return false;
					}
				}
			}

			if (ExecuteAttributeMerge("IsHidden", attributesToIgnoreInUpdate))
			{
				if (attributes.ContainsKey("IsHidden"))
				{
					if(entity.IsHidden != XmlConvert.ToBoolean(attributes["IsHidden"]))
					{
						return false;
					}
				}
				else
				{
					if(entity.IsHidden != false)
					{
						return false;
					}
				}
			}

			return true;
		}

		/// <summary>
		/// Returns AreNotEqual when the key is present but the entity has no join. Returns
		/// CantBeChecked when the source id cannot yet be mapped, because identity is unknown.
		/// Returns AreNotEqual when the mapped entity's Id differs. An absent key requires
		/// QueryJoin to be null. A present key with a null value falls through to AreEqual.
		/// </summary>
		public override ComparisionState CheckEqualityOnReferences(HierarchicalQueryProperty entity, Dictionary<String, String> references, ImportContext context)
		{
			if (references.ContainsKey("QueryJoin"))
			{
				if(entity.QueryJoin == null)
				{
					return ComparisionState.AreNotEqual;
				}

				var queryJoinId = references["QueryJoin"];

				if(queryJoinId != null)
				{
					// Despite its name, oldId holds the entity resolved for the source id, and
					// only its Id is compared.
					var oldId = context.HierarchicalQueryJoinImportInstance.QueryNewEntityForOldId(queryJoinId, context);

					if(oldId == null)
					{
						return ComparisionState.CantBeChecked;
					}

					if(entity.QueryJoin.Id != oldId.Id)
					{
						return ComparisionState.AreNotEqual;
					}
				}
			}
			else
			{
				if(entity.QueryJoin != null)
				{
					return ComparisionState.AreNotEqual;
				}
			}

			return ComparisionState.AreEqual;
		}

		/// <summary>
		/// This entity has no file streams, so the preliminary check always returns AreEqual.
		/// </summary>
		public override ComparisionState PerformPreliminaryFileStreamCheck(HierarchicalQueryProperty entity, XmlReader reader, ImportContext context)
		{
			return ComparisionState.AreEqual;
		}

		public override Boolean CheckEqualityOnFileStreams(HierarchicalQueryProperty entity, String fileStreamColumnName, XmlReader reader, ImportContext context)
		{
			// file streams are not checked by equality
			return true;
		}

		/// <summary>
		/// Builds a fresh dictionary from the eleven known keys and drops any others. For eight of
		/// them an absent key gets a default in XML text form. SortIndex,
		/// CalculatedPropertyFullTypeName and LayoutSettings are left out when absent, so the later
		/// update and compare steps take their null branches. Each key is added once, so Add never
		/// sees a duplicate.
		/// </summary>
		public override Dictionary<String, String> GetAttributes(Dictionary<String, String> xmlAttributes, ImportContext context)
		{
			var attributes = new Dictionary<String, String>();

			if (xmlAttributes.ContainsKey("DisplayName"))
			{
				attributes.Add("DisplayName", xmlAttributes["DisplayName"]);
			}
			else
			{
				attributes.Add("DisplayName", string.Empty);
			}

			if (xmlAttributes.ContainsKey("PropertyName"))
			{
				attributes.Add("PropertyName", xmlAttributes["PropertyName"]);
			}
			else
			{
				attributes.Add("PropertyName", string.Empty);
			}

			if (xmlAttributes.ContainsKey("PropertyKind"))
			{
				attributes.Add("PropertyKind", xmlAttributes["PropertyKind"]);
			}
			else
			{
				// The default enum value is serialized with the same XmlEnumConvert that
				// UpdateAttributes parses it with.
				attributes.Add("PropertyKind", context.XmlEnumConvert.ToString(default(QueryPropertyKind)));
			}

			if (xmlAttributes.ContainsKey("SortIndex"))
			{
				attributes.Add("SortIndex", xmlAttributes["SortIndex"]);
			}

			if (xmlAttributes.ContainsKey("SortOrder"))
			{
				attributes.Add("SortOrder", xmlAttributes["SortOrder"]);
			}
			else
			{
				attributes.Add("SortOrder", context.XmlEnumConvert.ToString(default(SortOrderKind)));
			}

			if (xmlAttributes.ContainsKey("DateTimeFormat"))
			{
				attributes.Add("DateTimeFormat", xmlAttributes["DateTimeFormat"]);
			}
			else
			{
				attributes.Add("DateTimeFormat", context.XmlEnumConvert.ToString(default(DateTimeFormat)));
			}

			if (xmlAttributes.ContainsKey("Position"))
			{
				attributes.Add("Position", xmlAttributes["Position"]);
			}
			else
			{
				// The Int64 cast selects that XmlConvert.ToString overload, which yields "0".
				attributes.Add("Position", XmlConvert.ToString((Int64)0));
			}

			if (xmlAttributes.ContainsKey("CalculatedPropertyFullTypeName"))
			{
				attributes.Add("CalculatedPropertyFullTypeName", xmlAttributes["CalculatedPropertyFullTypeName"]);
			}

			if (xmlAttributes.ContainsKey("LayoutSettings"))
			{
				attributes.Add("LayoutSettings", xmlAttributes["LayoutSettings"]);
			}

			if (xmlAttributes.ContainsKey("IsReadOnly"))
			{
				attributes.Add("IsReadOnly", xmlAttributes["IsReadOnly"]);
			}
			else
			{
				// XmlConvert.ToString(false) gives "false", which XmlConvert.ToBoolean reads back
				// in UpdateAttributes.
				attributes.Add("IsReadOnly", XmlConvert.ToString(false));
			}

			if (xmlAttributes.ContainsKey("IsHidden"))
			{
				attributes.Add("IsHidden", xmlAttributes["IsHidden"]);
			}
			else
			{
				attributes.Add("IsHidden", XmlConvert.ToString(false));
			}
			return attributes;
		}

		/// <summary>
		/// Copies only QueryJoin, including a null value as is; every other reference key is
		/// dropped.
		/// </summary>
		public override Dictionary<String, String> GetReferences(Dictionary<String, String> xmlReferences, ImportContext context)
		{
			var newReferences = new Dictionary<String, String>();

			if(xmlReferences.ContainsKey("QueryJoin"))
			{
				var queryJoinId = xmlReferences["QueryJoin"];
				newReferences.Add("QueryJoin", queryJoinId);
			}
			return newReferences;
		}

		/// <summary>
		/// No child entities exist for this type, so nothing is read.
		/// </summary>
		public override void ReadChildEntities(EntityIdentifier entityIdentifier, ImportContext context)
		{
		}

		#region Unmerged entries removal
		/// <summary>
		/// Likewise, nothing is removed, since no children are tracked.
		/// </summary>
		public override void RemoveChildren(EntityIdentifier entityIdentifier, ImportContext context, ReplicationPointInformation replicationPoint)
		{
		}

		#endregion
		/// <summary>
		/// Converts one raw value to its typed form by attribute name, using the same converters as
		/// UpdateAttributes. For an unknown name it returns false with value null. Parse errors
		/// propagate as exceptions rather than returning false.
		/// </summary>
		public override Boolean TryGetValue(String attributeName, String attributeValue, ImportContext context, out Object value)
		{
			value = null;
			if (attributeName == "DisplayName")
			{
				value = attributeValue;
				return true;
			}

			if (attributeName == "PropertyName")
			{
				value = attributeValue;
				return true;
			}

			if (attributeName == "PropertyKind")
			{
				value = context.XmlEnumConvert.ToEnum<QueryPropertyKind>(attributeValue);
				return true;
			}

			if (attributeName == "SortIndex")
			{
				value = XmlConvert.ToInt64(attributeValue);
				return true;
			}

			if (attributeName == "SortOrder")
			{
				value = context.XmlEnumConvert.ToEnum<SortOrderKind>(attributeValue);
				return true;
			}

			if (attributeName == "DateTimeFormat")
			{
				value = context.XmlEnumConvert.ToEnum<DateTimeFormat>(attributeValue);
				return true;
			}

			if (attributeName == "Position")
			{
				value = XmlConvert.ToInt64(attributeValue);
				return true;
			}

			if (attributeName == "CalculatedPropertyFullTypeName")
			{
				value = attributeValue;
				return true;
			}

			if (attributeName == "LayoutSettings")
			{
				value = attributeValue;
				return true;
			}

			if (attributeName == "IsReadOnly")
			{
				value = XmlConvert.ToBoolean(attributeValue);
				return true;
			}

			if (attributeName == "IsHidden")
			{
				value = XmlConvert.ToBoolean(attributeValue);
				return true;
			}

			return false;
		}

		/// <summary>
		/// Returns the revision point id of the entity's latest revision, or the base result when
		/// it has none.
		/// </summary>
		public override Int64 GetLastRevisionId(HierarchicalQueryProperty entity, ImportContext context)
		{
			HierarchicalQueryPropertyRevision revision = entity.GetLastRevision(context.NHibernateSession);

			if (revision != null)
			{
				return revision.HierarchicalQueryPropertyRevisionPointId;
			}

			return base.GetLastRevisionId(entity, context);
		}

		/// <summary>
		/// Runs only for non-diff imports whose conflict mode is Ignore. Each deleted-entity
		/// revision in the target project is registered with ImportInformation.
		/// </summary>
		public override void Initialize(ImportContextBase context)
		{
			if (context.Configuration.ImportMode != ImportMode.Diff && context.Configuration.ConflictResolutionMode == ConflictResolutionMode.Ignore)
			{
				// The typed null argument only fixes which GetDeletedEntities overload is bound;
				// the lookup uses the session and TargetProjectUuid.
				var deletedEntities = HierarchicalQueryPropertyRevisionExtension.GetDeletedEntities((HierarchicalQueryProperty)null, context.NHibernateSession, context.TargetProjectUuid);
				foreach (HierarchicalQueryPropertyRevision revision in deletedEntities)
				{
					// The identifier carries the type, entity id and revision point id. Its three
					// string fields are left empty.
					EntityRevisionImportIdentifier identifier = new EntityRevisionImportIdentifier(typeof(HierarchicalQueryProperty), revision.HierarchicalQueryPropertyId, string.Empty, string.Empty, string.Empty, revision.HierarchicalQueryPropertyRevisionPointId);
					context.ImportInformation.AddDeletedEntity(identifier);
				}
			}
		}

		/// <summary>
		/// QueryJoin is the only reference name, matching the key read in UpdateReferences and
		/// GetReferences.
		/// </summary>
		public override IEnumerable<String> GetReferenceNames(ImportContext context)
		{
			yield return "QueryJoin";
		}

		/// <summary>
		/// Yields the eleven attribute names in the same order UpdateAttributes processes them;
		/// each must match a key used in the methods above.
		/// </summary>
		public override IEnumerable<String> GetAttributeNames(ImportContext context)
		{
			yield return "DisplayName";
			yield return "PropertyName";
			yield return "PropertyKind";
			yield return "SortIndex";
			yield return "SortOrder";
			yield return "DateTimeFormat";
			yield return "Position";
			yield return "CalculatedPropertyFullTypeName";
			yield return "LayoutSettings";
			yield return "IsReadOnly";
			yield return "IsHidden";
		}
		/// <summary>
		/// No single-child collections exist, so a new empty list is returned.
		/// </summary>
		public override IEnumerable<String> GetSingleChildCollectionNames(ImportContext context)
		{
			return new List<String>();
		}

		/// <summary>
		/// Nothing to reset, since no required references are declared.
		/// </summary>
		public override void ResetRequiredReferences(HierarchicalQueryProperty entity, ImportContext context)
		{
		}
		/// <summary>
		/// Adds no checks of its own and only delegates to the base implementation.
		/// </summary>
		public override void EnsureAttributeExists(Dictionary<String, String> attributes, ImportContext context)
		{
			base.EnsureAttributeExists(attributes, context);
		}
	}
}
