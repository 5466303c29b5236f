/*
 * Imports CustomizedViewAttribute entities from XML attribute and reference dictionaries.
 * GetAttributes normalizes the raw XML attributes by filling in defaults, UpdateAttributes writes
 * them onto the entity, and CheckEqualityOnAttributes compares them against the entity using the
 * same defaults, so a missing attribute matches its default value. Two references, a property type
 * and a view type path, are resolved through old-id lookups on the context, and unresolved ones
 * are recorded on the context. Revision rows read through the context's NHibernate session drive
 * the modification check, the last revision id and, in Initialize, the registration of deleted
 * entities.
 */
using System;
using System.Xml;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;


namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
	/// <summary>
	/// ImportContext specific implementation for CustomizedViewAttribute entities.
	/// </summary>
	public class CustomizedViewAttributeImport : EntityImportBase<CustomizedViewAttribute, ImportContext>
	{
		/// <summary>
		/// Reports no required references whatever the input, so the entity is never held back
		/// waiting for a referenced entity; ResetRequiredReferences is likewise a no-op.
		/// </summary>
		public override RequiredReferencesState UpdateRequiredReferences(CustomizedViewAttribute entity, object entityId, string oldId, EntityIdentifier parentEntity, string parentChildPropertyName, Dictionary<string, string> references, XmlReader xmlReader, ElementImportMode elementImportMode, ImportContext context)
		{
			return RequiredReferencesState.NotRequired;
		}

		public override void UpdateAttributes(CustomizedViewAttribute entity, Dictionary<string, string> attributes, ImportContext context)
		{
			// The ignore list is fetched once per call. Each block below runs only when
			// ExecuteAttributeMerge allows that name; otherwise the entity keeps its current
			// value.
			IList<string> attributesToIgnoreByUpdate = GetAttributesToIgnoreByUpdate(entity, context);
			// A missing attribute does not leave the old value in place: each else branch resets
			// the property to a default. These defaults match the ones GetAttributes fills in and
			// the ones CheckEqualityOnAttributes expects.
			if (ExecuteAttributeMerge("DisplayName", attributesToIgnoreByUpdate))
			{
				if (attributes.ContainsKey("DisplayName"))
				{
					entity.DisplayName = attributes["DisplayName"];
				}
				else
				{
					entity.DisplayName = String.Empty;
				}

			}

			if (ExecuteAttributeMerge("AttributeUuid", attributesToIgnoreByUpdate))
			{
				if (attributes.ContainsKey("AttributeUuid"))
				{
					// XmlConvert.ToGuid throws FormatException on malformed text, and nothing here
					// catches it.
					entity.AttributeUuid = XmlConvert.ToGuid(attributes["AttributeUuid"]);
				}
				else
				{
					// AttributeUuid is nullable and falls back to null, while
					// CustomizedAttributeUuid falls back to Guid.Empty. GetAttributes adds no
					// default for AttributeUuid, so its absence survives normalization and ends
					// here.
					entity.AttributeUuid = null;
				}

			}

			if (ExecuteAttributeMerge("CustomizedAttributeUuid", attributesToIgnoreByUpdate))
			{
				if (attributes.ContainsKey("CustomizedAttributeUuid"))
				{
					entity.CustomizedAttributeUuid = XmlConvert.ToGuid(attributes["CustomizedAttributeUuid"]);
				}
				else
				{
					entity.CustomizedAttributeUuid = Guid.Empty;
				}

			}

			if (ExecuteAttributeMerge("AttributeKind", attributesToIgnoreByUpdate))
			{
				if (attributes.ContainsKey("AttributeKind"))
				{
					// Enum text is parsed by the context's XmlEnumConvert rather than Enum.Parse,
					// so the accepted spellings are whatever that converter defines.
					entity.AttributeKind = context.XmlEnumConvert.ToEnum<ViewAttributeKind>(attributes["AttributeKind"]);
				}
				else
				{
					entity.AttributeKind = ViewAttributeKind.Unbound;
				}

			}

			if (ExecuteAttributeMerge("Position", attributesToIgnoreByUpdate))
			{
				if (attributes.ContainsKey("Position"))
				{
					// Parsed as a 64-bit integer, so "42" gives 42L; text beyond the long range
					// throws OverflowException.
					entity.Position = XmlConvert.ToInt64(attributes["Position"]);
				}
				else
				{
					entity.Position = 0;
				}

			}

			if (ExecuteAttributeMerge("SortIndex", attributesToIgnoreByUpdate))
			{
				if (attributes.ContainsKey("SortIndex"))
				{
					entity.SortIndex = XmlConvert.ToInt64(attributes["SortIndex"]);
				}
				else
				{
					// SortIndex is nullable, so an absent value clears it to null rather than 0,
					// unlike Position.
					entity.SortIndex = null;
				}

			}

			if (ExecuteAttributeMerge("SortOrder", attributesToIgnoreByUpdate))
			{
				if (attributes.ContainsKey("SortOrder"))
				{
					entity.SortOrder = context.XmlEnumConvert.ToEnum<SortOrderKind>(attributes["SortOrder"]);
				}
				else
				{
					entity.SortOrder = SortOrderKind.None;
				}

			}

			if (ExecuteAttributeMerge("DateTimeFormat", attributesToIgnoreByUpdate))
			{
				if (attributes.ContainsKey("DateTimeFormat"))
				{
					entity.DateTimeFormat = context.XmlEnumConvert.ToEnum<DateTimeFormat>(attributes["DateTimeFormat"]);
				}
				else
				{
					entity.DateTimeFormat = DateTimeFormat.None;
				}

			}

			if (ExecuteAttributeMerge("CalculatedPropertyFullTypeName", attributesToIgnoreByUpdate))
			{
				if (attributes.ContainsKey("CalculatedPropertyFullTypeName"))
				{
					entity.CalculatedPropertyFullTypeName = attributes["CalculatedPropertyFullTypeName"];
				}
				else
				{
					entity.CalculatedPropertyFullTypeName = null;
				}

			}

			if (ExecuteAttributeMerge("IsHidden", attributesToIgnoreByUpdate))
			{
				if (attributes.ContainsKey("IsHidden"))
				{
					// XmlConvert.ToBoolean accepts "true", "false", "1" and "0"; anything else
					// throws.
					entity.IsHidden = XmlConvert.ToBoolean(attributes["IsHidden"]);
				}
				else
				{
					entity.IsHidden = false;
				}

			}

		}

		/// <summary>
		/// The entity carries no file stream data, so there is nothing to read here or in
		/// UpdateFileStream.
		/// </summary>
		public override void ReadFileStreamReference(CustomizedViewAttribute entity, XmlReader reader, ImportContext context)
		{
		}

		public override void UpdateFileStream(CustomizedViewAttribute entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
		{
		}

		/// <summary>
		/// For each of the two references, a key with a non-null old id is looked up on the
		/// context. A hit is assigned, and a miss is recorded as a missing reference under the
		/// reference name. A key with a null value leaves the entity unchanged. An absent key
		/// clears the reference only when removeReferences is set.
		/// </summary>
		public override void UpdateReferences(CustomizedViewAttribute entity, string oldId, Dictionary<string, string> references, bool removeReferences, ImportContext context)
		{
			if (references.ContainsKey("StereoTypePropertyType"))
			{
				string referenceOldId = references["StereoTypePropertyType"];
				if (referenceOldId != null)
				{
					IPropertyType stereoTypePropertyType = context.IPropertyTypeImportInstance.QueryNewEntityForOldId(referenceOldId, context);
					if (stereoTypePropertyType != null)
					{
						entity.StereoTypePropertyType = stereoTypePropertyType;
					}
					else
					{
						// The entity keeps its previous reference in this case; only the context
						// learns which old id could not be matched.
						context.AddMissingReferenceAttribute(referenceOldId, entity, oldId, "StereoTypePropertyType");
					}
				}
			}
			else if (removeReferences)
			{
				entity.StereoTypePropertyType = null;
			}

			if (references.ContainsKey("CustomizedViewTypePath"))
			{
				string referenceOldId = references["CustomizedViewTypePath"];
				if (referenceOldId != null)
				{
					CustomizedViewTypePath customizedViewTypePath = context.CustomizedViewTypePathImportInstance.QueryNewEntityForOldId(referenceOldId, context);
					if (customizedViewTypePath != null)
					{
						entity.CustomizedViewTypePath = customizedViewTypePath;
					}
					else
					{
						context.AddMissingReferenceAttribute(referenceOldId, entity, oldId, "CustomizedViewTypePath");
					}
				}
			}
			else if (removeReferences)
			{
				entity.CustomizedViewTypePath = null;
			}
		}

		/// <summary>
		/// No child element is merged in any case. Elements outside the entities namespace are
		/// passed over, and elements inside it must still carry a type name or an ImportException
		/// is thrown.
		/// </summary>
		public override ChildMergeState MergeChildElement(XmlReader xmlReader, EntityIdentifier entityIdentifier, string xmiId, string uuid, string ouid, string cuid, ImportContext context, ElementImportMode parentImportMode)
		{
			if (xmlReader.NamespaceURI != context.Configuration.EntitiesNamespace)
			{
				return ChildMergeState.NotProcessed;
			}
			string entityTypeName = this.GetEntityTypeName(xmlReader);
			if (entityTypeName == null)
			{
				throw new ImportException("Child entity must provide a type name.");
			}
			return ChildMergeState.NotProcessed;
		}

		public override void SetParent(CustomizedViewAttribute entity, object parent, string parentChildPropertyName, ImportContext context)
		{
			// Only a CustomizedViewType parent reached through "CustomizedViewAttributes" is
			// accepted. Any other parent or property name is ignored without error and leaves
			// CustomizedViewType as it was.
			if (parent is CustomizedViewType && parentChildPropertyName == "CustomizedViewAttributes")
			{
				entity.CustomizedViewType = (CustomizedViewType)parent;
				return;
			}
		}

		public override Boolean SupportsUniqueIdentifiers(ImportContext context)
		{
			return true;
		}

		public override void SetUuid(CustomizedViewAttribute entity, string uuid, ImportContext context)
		{
			// Uuid, Ouid and Cuid are each parsed and formatted with XmlConvert, so a value set
			// through SetX comes back from GetX in XmlConvert's canonical Guid text.
			entity.Uuid = XmlConvert.ToGuid(uuid);
		}

		public override string GetUuid(CustomizedViewAttribute entity, ImportContext context)
		{
			return XmlConvert.ToString(entity.Uuid);
		}

		public override void SetOuid(CustomizedViewAttribute entity, string ouid, ImportContext context)
		{
			entity.Ouid = XmlConvert.ToGuid(ouid);
		}

		public override string GetOuid(CustomizedViewAttribute entity, ImportContext context)
		{
			return XmlConvert.ToString(entity.Ouid);
		}

		public override void SetCuid(CustomizedViewAttribute entity, string cuid, ImportContext context)
		{
			entity.Cuid = XmlConvert.ToGuid(cuid);
		}

		public override string GetCuid(CustomizedViewAttribute entity, ImportContext context)
		{
			return XmlConvert.ToString(entity.Cuid);
		}

		public override void SetIsStub(CustomizedViewAttribute entity, bool value, ImportContext context)
		{
			entity.Stub = value;
		}

		public override bool IsXmiChildElement(string localName, ImportContext context)
		{
			return false;
		}

		public override bool CheckForModificationsOnTarget(CustomizedViewAttribute entity, ImportContext context, ReplicationPointInformation mergeReplicationPoint)
		{
			// Returns true only when a revision exists at the merge replication point and its
			// EntityVersion is below the entity's current Version. For example, revision version 3
			// against entity version 5 gives true, while a missing revision gives false.
			CustomizedViewAttributeRevision revision = entity.GetRevisionByRevisionPointId(context.NHibernateSession, mergeReplicationPoint.Id);
			if (revision != null && revision.EntityVersion < entity.Version)
				return true;
			return false;
		}

		public override Boolean CheckEqualityOnAttributes(CustomizedViewAttribute entity, Dictionary<string, string> attributes, ImportContext context)
		{
			// Mirrors UpdateAttributes block for block, using the same ignore list and the same
			// defaults. It returns false at the first difference, and ignored attributes can never
			// make the result unequal.
			IList<string> attributesToIgnoreByCheck = GetAttributesToIgnoreByUpdate(entity, context);
			if (ExecuteAttributeMerge("DisplayName", attributesToIgnoreByCheck))
			{
				if (attributes.ContainsKey("DisplayName"))
				{
					if (entity.DisplayName != attributes["DisplayName"]) { return false; }
				}
				else
				{
					// A missing DisplayName matches only an empty string; an entity whose
					// DisplayName is null counts as different.
					if (entity.DisplayName != String.Empty) { return false; }
				}

			}

			if (ExecuteAttributeMerge("AttributeUuid", attributesToIgnoreByCheck))
			{
				if (attributes.ContainsKey("AttributeUuid"))
				{
					// Comparing a nullable Guid with a Guid, so an entity whose AttributeUuid is
					// null is unequal to any supplied value.
					if (entity.AttributeUuid != XmlConvert.ToGuid(attributes["AttributeUuid"])) { return false; }
				}
				else
				{
					if (entity.AttributeUuid != null) { return false; }
				}

			}

			if (ExecuteAttributeMerge("CustomizedAttributeUuid", attributesToIgnoreByCheck))
			{
				if (attributes.ContainsKey("CustomizedAttributeUuid"))
				{
					if (entity.CustomizedAttributeUuid != XmlConvert.ToGuid(attributes["CustomizedAttributeUuid"])) { return false; }
				}
				else
				{
					if (entity.CustomizedAttributeUuid != Guid.Empty) { return false; }
				}

			}

			if (ExecuteAttributeMerge("AttributeKind", attributesToIgnoreByCheck))
			{
				if (attributes.ContainsKey("AttributeKind"))
				{
					if (entity.AttributeKind != context.XmlEnumConvert.ToEnum<ViewAttributeKind>(attributes["AttributeKind"])) { return false; }
				}
				else
				{
					if (entity.AttributeKind != ViewAttributeKind.Unbound) { return false; }
				}

			}

			if (ExecuteAttributeMerge("Position", attributesToIgnoreByCheck))
			{
				if (attributes.ContainsKey("Position"))
				{
					if (entity.Position != XmlConvert.ToInt64(attributes["Position"])) { return false; }
				}
				else
				{
					if (entity.Position != 0) { return false; }
				}

			}

			if (ExecuteAttributeMerge("SortIndex", attributesToIgnoreByCheck))
			{
				if (attributes.ContainsKey("SortIndex"))
				{
					// SortIndex is a nullable long, so a null entity value is unequal to any
					// supplied number; for example, null against "5" returns false.
					if (entity.SortIndex != XmlConvert.ToInt64(attributes["SortIndex"])) { return false; }
				}
				else
				{
					if (entity.SortIndex != null) { return false; }
				}

			}

			if (ExecuteAttributeMerge("SortOrder", attributesToIgnoreByCheck))
			{
				if (attributes.ContainsKey("SortOrder"))
				{
					if (entity.SortOrder != context.XmlEnumConvert.ToEnum<SortOrderKind>(attributes["SortOrder"])) { return false; }
				}
				else
				{
					if (entity.SortOrder != SortOrderKind.None) { return false; }
				}

			}

			if (ExecuteAttributeMerge("DateTimeFormat", attributesToIgnoreByCheck))
			{
				if (attributes.ContainsKey("DateTimeFormat"))
				{
					if (entity.DateTimeFormat != context.XmlEnumConvert.ToEnum<DateTimeFormat>(attributes["DateTimeFormat"])) { return false; }
				}
				else
				{
					if (entity.DateTimeFormat != DateTimeFormat.None) { return false; }
				}

			}

			if (ExecuteAttributeMerge("CalculatedPropertyFullTypeName", attributesToIgnoreByCheck))
			{
				if (attributes.ContainsKey("CalculatedPropertyFullTypeName"))
				{
					if (entity.CalculatedPropertyFullTypeName != attributes["CalculatedPropertyFullTypeName"]) { return false; }
				}
				else
				{
					if (entity.CalculatedPropertyFullTypeName != null) { return false; }
				}

			}

			if (ExecuteAttributeMerge("IsHidden", attributesToIgnoreByCheck))
			{
				if (attributes.ContainsKey("IsHidden"))
				{
					if (entity.IsHidden != XmlConvert.ToBoolean(attributes["IsHidden"])) { return false; }
				}
				else
				{
					if (entity.IsHidden != false) { return false; }
				}

			}

			return true;
		}

		/// <summary>
		/// Checks StereoTypePropertyType first and returns before looking at CustomizedViewTypePath
		/// if that decides the result. A supplied reference the entity lacks, or one that resolves
		/// to a different Id, means CreateNewEntity. An unresolvable old id asks for a preliminary
		/// check on the referenced entity. A reference the entity has but the XML omits also means
		/// CreateNewEntity. A key whose value is null only requires the entity to have some
		/// reference.
		/// </summary>
		public override ComparisionState CheckEqualityOnReferences(CustomizedViewAttribute entity, Dictionary<string, string> references, ImportContext context)
		{
			if (references.ContainsKey("StereoTypePropertyType"))
			{
				if (entity.StereoTypePropertyType == null)
				{
					return ComparisionState.CreateNewEntity;
				}
				string referenceOldId = references["StereoTypePropertyType"];
				if (referenceOldId != null)
				{
					IPropertyType stereoTypePropertyType = context.IPropertyTypeImportInstance.QueryNewEntityForOldId(referenceOldId, context);

					if (stereoTypePropertyType == null)
					{
						return ComparisionState.PerformPreliminaryCheckOnReferencedEntity;
					}
					else
					{
						if (entity.StereoTypePropertyType.Id != stereoTypePropertyType.Id)
						{
							return ComparisionState.CreateNewEntity;
						}
					}
				}
			}
			else
			{
				if (entity.StereoTypePropertyType != null)
				{
					return ComparisionState.CreateNewEntity;
				}
			}

			if (references.ContainsKey("CustomizedViewTypePath"))
			{
				if (entity.CustomizedViewTypePath == null)
				{
					return ComparisionState.CreateNewEntity;
				}
				string referenceOldId = references["CustomizedViewTypePath"];
				if (referenceOldId != null)
				{
					CustomizedViewTypePath customizedViewTypePath = context.CustomizedViewTypePathImportInstance.QueryNewEntityForOldId(referenceOldId, context);

					if (customizedViewTypePath == null)
					{
						return ComparisionState.PerformPreliminaryCheckOnReferencedEntity;
					}
					else
					{
						if (entity.CustomizedViewTypePath.Id != customizedViewTypePath.Id)
						{
							return ComparisionState.CreateNewEntity;
						}
					}
				}
			}
			else
			{
				if (entity.CustomizedViewTypePath != null)
				{
					return ComparisionState.CreateNewEntity;
				}
			}

			// Reached only when both references agree or are absent on both sides.
			return ComparisionState.SkipEntity;
		}

		/// <summary>
		/// With no file streams, the preliminary stream check always skips and
		/// CheckEqualityOnFileStreams always reports equal.
		/// </summary>
		public override ComparisionState PerformPreliminaryFileStreamCheck(CustomizedViewAttribute entity, XmlReader reader, ImportContext context)
		{
			return ComparisionState.SkipEntity;
		}

		public override bool CheckEqualityOnFileStreams(CustomizedViewAttribute entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
		{
			return true;
		}

		/// <summary>
		/// Copies the ten known attributes and drops any other key. Seven of them get default text
		/// when missing; AttributeUuid, SortIndex and CalculatedPropertyFullTypeName are left out,
		/// because their defaults on the entity are null. For example, input holding only Position
		/// "7" yields DisplayName empty, CustomizedAttributeUuid as Guid.Empty text, AttributeKind
		/// Unbound, Position "7", SortOrder None, DateTimeFormat None and IsHidden "false".
		/// </summary>
		public override Dictionary<string, string> GetAttributes(Dictionary<string, string> xmlAttributes, ImportContext context)
		{
			//  Determine target attributes

			Dictionary<string, string> targetAttributes = new Dictionary<string, string>();

			if (xmlAttributes.ContainsKey("DisplayName"))
			{
				targetAttributes.Add("DisplayName", xmlAttributes["DisplayName"]);
			}
			else
			{
				targetAttributes.Add("DisplayName", String.Empty);
			}

			if (xmlAttributes.ContainsKey("AttributeUuid"))
			{
				targetAttributes.Add("AttributeUuid", xmlAttributes["AttributeUuid"]);
			}

			if (xmlAttributes.ContainsKey("CustomizedAttributeUuid"))
			{
				targetAttributes.Add("CustomizedAttributeUuid", xmlAttributes["CustomizedAttributeUuid"]);
			}
			else
			{
				targetAttributes.Add("CustomizedAttributeUuid", XmlConvert.ToString(Guid.Empty));
			}

			if (xmlAttributes.ContainsKey("AttributeKind"))
			{
				targetAttributes.Add("AttributeKind", xmlAttributes["AttributeKind"]);
			}
			else
			{
				targetAttributes.Add("AttributeKind", context.XmlEnumConvert.ToString(ViewAttributeKind.Unbound));
			}

			if (xmlAttributes.ContainsKey("Position"))
			{
				targetAttributes.Add("Position", xmlAttributes["Position"]);
			}
			else
			{
				// Defaults are written as text through the same converters the update path later
				// parses with, so they read back to 0, false and the listed enum values.
				targetAttributes.Add("Position", XmlConvert.ToString(0));
			}

			if (xmlAttributes.ContainsKey("SortIndex"))
			{
				targetAttributes.Add("SortIndex", xmlAttributes["SortIndex"]);
			}

			if (xmlAttributes.ContainsKey("SortOrder"))
			{
				targetAttributes.Add("SortOrder", xmlAttributes["SortOrder"]);
			}
			else
			{
				targetAttributes.Add("SortOrder", context.XmlEnumConvert.ToString(SortOrderKind.None));
			}

			if (xmlAttributes.ContainsKey("DateTimeFormat"))
			{
				targetAttributes.Add("DateTimeFormat", xmlAttributes["DateTimeFormat"]);
			}
			else
			{
				targetAttributes.Add("DateTimeFormat", context.XmlEnumConvert.ToString(DateTimeFormat.None));
			}

			if (xmlAttributes.ContainsKey("CalculatedPropertyFullTypeName"))
			{
				targetAttributes.Add("CalculatedPropertyFullTypeName", xmlAttributes["CalculatedPropertyFullTypeName"]);
			}

			if (xmlAttributes.ContainsKey("IsHidden"))
			{
				targetAttributes.Add("IsHidden", xmlAttributes["IsHidden"]);
			}
			else
			{
				targetAttributes.Add("IsHidden", XmlConvert.ToString(false));
			}

			return targetAttributes;
		}

		/// <summary>
		/// Copies only the two known references and adds no defaults, so an absent reference stays
		/// absent for UpdateReferences and CheckEqualityOnReferences.
		/// </summary>
		public override Dictionary<string, string> GetReferences(Dictionary<string, string> xmlReferences, ImportContext context)
		{
			//  Determine target references

			Dictionary<string, string> targetReferences = new Dictionary<string, string>();

			if (xmlReferences.ContainsKey("StereoTypePropertyType"))
			{
				targetReferences.Add("StereoTypePropertyType", xmlReferences["StereoTypePropertyType"]);
			}

			if (xmlReferences.ContainsKey("CustomizedViewTypePath"))
			{
				targetReferences.Add("CustomizedViewTypePath", xmlReferences["CustomizedViewTypePath"]);
			}

			return targetReferences;
		}

		/// <summary>
		/// The entity has no child collections, so there is nothing to read or remove here or in
		/// RemoveChildren.
		/// </summary>
		public override void ReadChildEntities(EntityIdentifier entityIdentifier, ImportContext context)
		{
		}

		public override void RemoveChildren(EntityIdentifier entityIdentifier, ImportContext context, ReplicationPointInformation replicationPoint)
		{
		}

		/// <summary>
		/// Converts one attribute's text with the same converters as UpdateAttributes and returns
		/// true for the ten known names. For any other name it returns false with value null.
		/// Malformed text throws instead of returning false; SortIndex comes back as a boxed long,
		/// not null.
		/// </summary>
		public override bool TryGetValue(String attributeName, String attributeValue, ImportContext context, out Object value)
		{
			value = null;

			if (attributeName == "DisplayName")
			{
				value = attributeValue;
				return true;
			}

			if (attributeName == "AttributeUuid")
			{
				value = XmlConvert.ToGuid(attributeValue);
				return true;
			}

			if (attributeName == "CustomizedAttributeUuid")
			{
				value = XmlConvert.ToGuid(attributeValue);
				return true;
			}

			if (attributeName == "AttributeKind")
			{
				value = context.XmlEnumConvert.ToEnum<ViewAttributeKind>(attributeValue);
				return true;
			}

			if (attributeName == "Position")
			{
				value = XmlConvert.ToInt64(attributeValue);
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

			if (attributeName == "CalculatedPropertyFullTypeName")
			{
				value = attributeValue;
				return true;
			}

			if (attributeName == "IsHidden")
			{
				value = XmlConvert.ToBoolean(attributeValue);
				return true;
			}

			return false;
		}

		public override long GetLastRevisionId(CustomizedViewAttribute entity, ImportContext context)
		{
			// Uses the revision point id of the entity's latest revision, or the base result when
			// the entity has no revision.
			CustomizedViewAttributeRevision revision = entity.GetLastRevision(context.NHibernateSession);
			if (revision != null)
			{
				return revision.CustomizedViewAttributeRevisionPointId;
			}
			else
			{
				return base.GetLastRevisionId(entity, context);
			}

		}

		public override void Initialize(ImportContextBase context)
		{
			// Runs only when ImportMode is not its default value and conflict resolution is None.
			// Deleted-entity revisions for the target project are then registered on the import
			// information, each keyed by entity id and revision point id, with the three string
			// fields left empty.
			if (context.Configuration.ImportMode != default(ImportMode) && context.Configuration.ConflictResolutionMode == ConflictResolutionMode.None)
			{
				IEnumerable<CustomizedViewAttributeRevision> deletedEntities = CustomizedViewAttributeRevisionExtension.GetDeletedEntities(null, context.NHibernateSession, context.TargetProjectUuid);
				foreach (CustomizedViewAttributeRevision dle in deletedEntities)
				{
					EntityRevisionImportIdentifier identifier = new EntityRevisionImportIdentifier(typeof(CustomizedViewAttribute), dle.CustomizedViewAttributeId, string.Empty, string.Empty, string.Empty, dle.CustomizedViewAttributeRevisionPointId);
					context.ImportInformation.AddDeletedEntity(identifier);
				}

			}

		}

		/// <summary>
		/// The order and names match those handled by GetReferences, UpdateReferences and
		/// CheckEqualityOnReferences.
		/// </summary>
		public override IEnumerable<String> GetReferenceNames(ImportContext context)
		{
			yield return "StereoTypePropertyType";
			yield return "CustomizedViewTypePath";
		}

	    /// <summary>
	    /// The same ten names handled by GetAttributes, UpdateAttributes, CheckEqualityOnAttributes
	    /// and TryGetValue.
	    /// </summary>
	    public override IEnumerable<String> GetAttributeNames(ImportContext context)
		{
			yield return "DisplayName";
			yield return "AttributeUuid";
			yield return "CustomizedAttributeUuid";
			yield return "AttributeKind";
			yield return "Position";
			yield return "SortIndex";
			yield return "SortOrder";
			yield return "DateTimeFormat";
			yield return "CalculatedPropertyFullTypeName";
			yield return "IsHidden";
		}

	    /// <summary>
	    /// A new empty list on each call; there are no single-child collections.
	    /// </summary>
	    public override IEnumerable<String> GetSingleChildCollectionNames(ImportContext context)
		{
			return new List<string>();
		}
		public override void ResetRequiredReferences(CustomizedViewAttribute entity, ImportContext context)
		{
		}

	    /// <summary>
	    /// Adds nothing of its own; all checks come from the base implementation.
	    /// </summary>
	    public override void EnsureAttributeExists(Dictionary<string, string> attributes, ImportContext context)
	    {
	        base.EnsureAttributeExists(attributes, context);
	    }
	}
}
