/*
 * Imports element entities from XMI into the persisted model. For each element it resolves the
 * required stereotype, copies three attributes with defaults for absent ones, and resolves three
 * optional references through the other entity importers held by the import context. It also
 * compares an existing target entity with incoming data to decide whether a merge changes
 * anything. It routes six named child collections to collection or single-child merging, and lists
 * existing children so they can be matched or removed. Old ids from the file are turned into new
 * entities through QueryNewEntityForOldId, and unresolved ones are recorded on the context for a
 * later pass.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport.Extensions;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
	/// <summary>
	/// Per-type importer for IElement. The same six child names appear in MergeChildElement,
	/// IsXmiChildElement, ReadChildEntities and RemoveChildren, so a new child collection has to be
	/// added to each of them.
	/// </summary>
	public class IElementImport : EntityImportBase<IElement, ImportContext>
	{
		/// <summary>
		/// StereoType is the only required reference. The method returns
		/// Missing_Dependent_Unsaved_Entity only when the stereotype's old id has not yet produced
		/// a new entity. In that case it queues this entity on the context with its reader position
		/// so it can be retried once the stereotype exists.
		/// </summary>
		public override RequiredReferencesState UpdateRequiredReferences(IElement entity, object entityId, string oldId, EntityIdentifier parentEntity, string parentChildPropertyName, Dictionary<string, string> references, XmlReader xmlReader, ElementImportMode elementImportMode, ImportContext context)
		{
			IStereoType stereoType = null;
			if (references.ContainsKey("StereoType"))
			{
				string arg = references["StereoType"];
				// When the reference fails validation the method reports Complete without
				// assigning anything, so the entity keeps whatever stereotype it already had.
				if (!CheckReferenceIsValid(entity, entityId, oldId, arg, parentEntity, references, context))
				{
					return RequiredReferencesState.Complete;
				}
				stereoType = context.IStereoTypeImportInstance.QueryNewEntityForOldId(arg, context);
				if (stereoType == null)
				{
					context.AddDependentUnsavedEntity(arg, oldId, parentEntity, parentChildPropertyName, elementImportMode, xmlReader);
					return RequiredReferencesState.Missing_Dependent_Unsaved_Entity;
				}
				// The stereotype is now resolved, so any dependency queued for this entity on an
				// earlier attempt is withdrawn.
				context.RemoveDependentUnsavedEntityIfExists(arg, oldId, parentEntity, xmlReader);
			}
			// Reached with null when the file has no StereoType key, which clears an existing
			// stereotype.
			entity.StereoType = stereoType;
			return RequiredReferencesState.Complete;
		}

		/// <summary>
		/// Each attribute that the ignore list does not exclude is overwritten. An absent key
		/// resets the attribute to the same default that GetAttributes and
		/// CheckEqualityOnAttributes use: Name becomes empty, CalculatedPropertiesEnabled becomes
		/// false and GeneratedAiAssistantId becomes null.
		/// </summary>
		public override void UpdateAttributes(IElement entity, Dictionary<string, string> attributes, ImportContext context)
		{
			// For a persisted Document that is its owner's describing document, this list contains
			// Name, so that document's name survives the import.
			IList<string> attributesToIgnoreByUpdate = GetAttributesToIgnoreByUpdate(entity, context);
			if (ExecuteAttributeMerge("Name", attributesToIgnoreByUpdate))
			{
				if (attributes.ContainsKey("Name"))
				{
					entity.Name = attributes["Name"];
				}
				else
				{
					entity.Name = string.Empty;
				}
			}
			if (ExecuteAttributeMerge("CalculatedPropertiesEnabled", attributesToIgnoreByUpdate))
			{
				if (attributes.ContainsKey("CalculatedPropertiesEnabled"))
				{
					// XmlConvert.ToBoolean accepts "true", "false", "1" and "0", with surrounding
					// whitespace, and throws FormatException for anything else.
					entity.CalculatedPropertiesEnabled = XmlConvert.ToBoolean(attributes["CalculatedPropertiesEnabled"]);
				}
				else
				{
					entity.CalculatedPropertiesEnabled = false;
				}
			}
			if (ExecuteAttributeMerge("GeneratedAiAssistantId", attributesToIgnoreByUpdate))
			{
				if (attributes.ContainsKey("GeneratedAiAssistantId"))
				{
					entity.GeneratedAiAssistantId = attributes["GeneratedAiAssistantId"];
				}
				else
				{
					// GetAttributes adds no default for this key, so a file without it always
					// lands here and clears the value.
					entity.GeneratedAiAssistantId = null;
				}
			}
		}

		public override void ReadFileStreamReference(IElement entity, XmlReader reader, ImportContext context)
		{
		}

		public override void UpdateFileStream(IElement entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
		{
		}

		/// <summary>
		/// Handles three optional references, each with the same rules. If the key is present and
		/// its old id resolves, the reference is set. If the old id does not resolve yet, the
		/// entity, property name and old id are recorded on the context as a missing reference. If
		/// the key is present with a null value, the property is left untouched. If the key is
		/// absent, the property is cleared only when removeReferences is true.
		/// </summary>
		public override void UpdateReferences(IElement entity, string oldId, Dictionary<string, string> references, bool removeReferences, ImportContext context)
		{
			if (references.ContainsKey("ReferencedElement"))
			{
				string referencedElementOldId = references["ReferencedElement"];
				if (referencedElementOldId != null)
				{
					IElement iElement = context.IElementImportInstance.QueryNewEntityForOldId(referencedElementOldId, context);
					if (iElement != null)
					{
						entity.ReferencedElement = iElement;
					}
					else
					{
						context.AddMissingReferenceAttribute(referencedElementOldId, entity, oldId, "ReferencedElement");
					}
				}
			}
			else if (removeReferences)
			{
				entity.ReferencedElement = null;
			}
			if (references.ContainsKey("CurrentState"))
			{
				string currentStateOldId = references["CurrentState"];
				if (currentStateOldId != null)
				{
					IState iState = context.IStateImportInstance.QueryNewEntityForOldId(currentStateOldId, context);
					if (iState != null)
					{
						entity.CurrentState = iState;
					}
					else
					{
						context.AddMissingReferenceAttribute(currentStateOldId, entity, oldId, "CurrentState");
					}
				}
			}
			else if (removeReferences)
			{
				entity.CurrentState = null;
			}
			if (references.ContainsKey("DescribingDocument"))
			{
				string describingDocumentOldId = references["DescribingDocument"];
				if (describingDocumentOldId != null)
				{
					Document document = context.DocumentImportInstance.QueryNewEntityForOldId(describingDocumentOldId, context);
					if (document != null)
					{
						entity.DescribingDocument = document;
					}
					else
					{
						context.AddMissingReferenceAttribute(describingDocumentOldId, entity, oldId, "DescribingDocument");
					}
				}
			}
			else if (removeReferences)
			{
				entity.DescribingDocument = null;
			}
		}

		/// <summary>
		/// Handles only child elements in the configured entities namespace; any other child gets
		/// Unhandled. Under CreateVariantProject_Create no match against existing children is
		/// attempted, so merge stays null when passed to MergeOrCreateEntity.
		/// </summary>
		public override ChildMergeState MergeChildElement(XmlReader xmlReader, EntityIdentifier entityIdentifier, string xmiId, string uuid, string ouid, string cuid, ImportContext context, ElementImportMode parentImportMode)
		{
			if (xmlReader.NamespaceURI != context.Configuration.EntitiesNamespace)
			{
				return ChildMergeState.Unhandled;
			}
			string entityTypeName = GetEntityTypeName(xmlReader);
			if (entityTypeName == null)
			{
				// A child in the entities namespace that has no type name cannot be imported, so
				// the whole import fails here.
				throw new ImportException("Child entity must provide a type name.");
			}
			EntityImportIdentifier merge = null;
			switch (xmlReader.LocalName)
			{
				case "OwnedElements":
					{
						if (context.Configuration.ImportMode != ImportMode.CreateVariantProject_Create)
						{
							// OwnedElements, AllProperties and ElementHierarchyAccess are
							// collections and go through MergeChildCollection. Code,
							// ElementPosition and ElementRank hold at most one child and go
							// through MergeSingleChild, matching GetSingleChildCollectionNames.
							MergeChildCollection(xmlReader, entityIdentifier, "OwnedElements", entityTypeName, xmiId, uuid, ouid, cuid, context, parentImportMode, ref merge);
						}
						return MergeOrCreateEntity(xmlReader, entityTypeName, entityIdentifier, "OwnedElements", merge, context, parentImportMode);
					}
				case "AllProperties":
					// When the parent is only linked, its properties are not imported.
					// ElementPosition is skipped in the same way.
					if (parentImportMode == ElementImportMode.Link)
					{
						return ChildMergeState.Skipped;
					}
					if (context.Configuration.ImportMode != ImportMode.CreateVariantProject_Create)
					{
						MergeChildCollection(xmlReader, entityIdentifier, "AllProperties", entityTypeName, xmiId, uuid, ouid, cuid, context, parentImportMode, ref merge);
					}
					return MergeOrCreateEntity(xmlReader, entityTypeName, entityIdentifier, "AllProperties", merge, context, parentImportMode);
				case "Code":
					{
						if (context.Configuration.ImportMode != ImportMode.CreateVariantProject_Create)
						{
							MergeSingleChild(xmlReader, entityIdentifier, "Code", entityTypeName, xmiId, uuid, ouid, cuid, context, parentImportMode, ref merge);
						}
						return MergeOrCreateEntity(xmlReader, entityTypeName, entityIdentifier, "Code", merge, context, parentImportMode);
					}
				case "ElementPosition":
					if (parentImportMode == ElementImportMode.Link)
					{
						return ChildMergeState.Skipped;
					}
					if (context.Configuration.ImportMode != ImportMode.CreateVariantProject_Create)
					{
						MergeSingleChild(xmlReader, entityIdentifier, "ElementPosition", entityTypeName, xmiId, uuid, ouid, cuid, context, parentImportMode, ref merge);
					}
					return MergeOrCreateEntity(xmlReader, entityTypeName, entityIdentifier, "ElementPosition", merge, context, parentImportMode);
				case "ElementRank":
					if (context.Configuration.ImportMode != ImportMode.CreateVariantProject_Create)
					{
						MergeSingleChild(xmlReader, entityIdentifier, "ElementRank", entityTypeName, xmiId, uuid, ouid, cuid, context, parentImportMode, ref merge);
					}
					return MergeOrCreateEntity(xmlReader, entityTypeName, entityIdentifier, "ElementRank", merge, context, parentImportMode);
				case "ElementHierarchyAccess":
					if (context.Configuration.ImportMode != ImportMode.CreateVariantProject_Create)
					{
						MergeChildCollection(xmlReader, entityIdentifier, "ElementHierarchyAccess", entityTypeName, xmiId, uuid, ouid, cuid, context, parentImportMode, ref merge);
					}
					return MergeOrCreateEntity(xmlReader, entityTypeName, entityIdentifier, "ElementHierarchyAccess", merge, context, parentImportMode);
				default:
					return ChildMergeState.Unhandled;
			}
		}

		/// <summary>
		/// Only an element parent reached through OwnedElements becomes the owner. Any other parent
		/// or property name leaves Owner unchanged.
		/// </summary>
		public override void SetParent(IElement entity, object parent, string parentChildPropertyName, ImportContext context)
		{
			if (parent is IElement && parentChildPropertyName == "OwnedElements")
			{
				entity.Owner = (IElement)parent;
			}
		}

		public override bool SupportsUniqueIdentifiers(ImportContext context)
		{
			return true;
		}

		public override void SetUuid(IElement entity, string uuid, ImportContext context)
		{
			// XmlConvert.ToGuid throws FormatException on text that is not a GUID. The Ouid and
			// Cuid setters below behave the same way.
			entity.Uuid = XmlConvert.ToGuid(uuid);
		}

		public override string GetUuid(IElement entity, ImportContext context)
		{
			return XmlConvert.ToString(entity.Uuid);
		}

		public override void SetOuid(IElement entity, string ouid, ImportContext context)
		{
			entity.Ouid = XmlConvert.ToGuid(ouid);
		}

		public override string GetOuid(IElement entity, ImportContext context)
		{
			return XmlConvert.ToString(entity.Ouid);
		}

		public override void SetCuid(IElement entity, string cuid, ImportContext context)
		{
			entity.Cuid = XmlConvert.ToGuid(cuid);
		}

		public override string GetCuid(IElement entity, ImportContext context)
		{
			return XmlConvert.ToString(entity.Cuid);
		}

		public override void SetIsStub(IElement entity, bool value, ImportContext context)
		{
			entity.Stub = value;
		}

		/// <summary>
		/// Must list the same names as the switch in MergeChildElement, so that a child recognised
		/// here is also dispatched there.
		/// </summary>
		public override bool IsXmiChildElement(string localName, ImportContext context)
		{
			bool result = false;
			switch (localName)
			{
				case "OwnedElements":
				case "AllProperties":
				case "Code":
				case "ElementPosition":
				case "ElementRank":
				case "ElementHierarchyAccess":
					result = true;
					break;
			}
			return result;
		}

		/// <summary>
		/// Reports a change on the target since the replication point when the revision stored for
		/// that point has a lower entity version than the current one. Example: a revision at
		/// version 3 against a current Version of 5 returns true. If no revision exists for that
		/// point, the method returns false.
		/// </summary>
		public override bool CheckForModificationsOnTarget(IElement entity, ImportContext context, ReplicationPointInformation mergeReplicationPoint)
		{
			IElementRevision revisionByRevisionPointId = entity.GetRevisionByRevisionPointId(context.NHibernateSession, mergeReplicationPoint.Id);
			if (revisionByRevisionPointId != null && revisionByRevisionPointId.EntityVersion < entity.Version)
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Mirrors UpdateAttributes. It returns false at the first non-ignored attribute whose
		/// value differs from what UpdateAttributes would write, with absent keys compared against
		/// the same defaults.
		/// </summary>
		public override bool CheckEqualityOnAttributes(IElement entity, Dictionary<string, string> attributes, ImportContext context)
		{
			IList<string> attributesToIgnoreByUpdate = GetAttributesToIgnoreByUpdate(entity, context);
			if (ExecuteAttributeMerge("Name", attributesToIgnoreByUpdate))
			{
				if (attributes.ContainsKey("Name"))
				{
					if (entity.Name != attributes["Name"])
					{
						return false;
					}
				}
				else if (entity.Name != string.Empty)
				{
					return false;
				}
			}
			if (ExecuteAttributeMerge("CalculatedPropertiesEnabled", attributesToIgnoreByUpdate))
			{
				if (attributes.ContainsKey("CalculatedPropertiesEnabled"))
				{
					if (entity.CalculatedPropertiesEnabled != XmlConvert.ToBoolean(attributes["CalculatedPropertiesEnabled"]))
					{
						return false;
					}
				}
				else if (entity.CalculatedPropertiesEnabled)
				{
					return false;
				}
			}
			if (ExecuteAttributeMerge("GeneratedAiAssistantId", attributesToIgnoreByUpdate))
			{
				if (attributes.ContainsKey("GeneratedAiAssistantId"))
				{
					if (entity.GeneratedAiAssistantId != attributes["GeneratedAiAssistantId"])
					{
						return false;
					}
				}
				else if (entity.GeneratedAiAssistantId != null)
				{
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// Compares StereoType, ReferencedElement, CurrentState and DescribingDocument in that
		/// order and returns at the first one that is not Equal. A present key with a null old id
		/// counts as matching, unless the entity's property is null, which is checked first and
		/// gives Different. An old id that has not yet produced a new entity gives Unresolved.
		/// </summary>
		public override ComparisionState CheckEqualityOnReferences(IElement entity, Dictionary<string, string> references, ImportContext context)
		{
			// Recorded before any early return, so MergeDocumentByDevianceEntityIdentifier can
			// later recognise the incoming describing document by its xmi id, even when this
			// comparison stops at an earlier reference.
			if (references.ContainsKey("DescribingDocument"))
			{
				context.AddReferencePropertyToXmiId("DescribingDocument", references["DescribingDocument"]);
			}
			if (references.ContainsKey("StereoType"))
			{
				if (entity.StereoType == null)
				{
					return ComparisionState.Different;
				}
				string stereoTypeOldId = references["StereoType"];
				if (stereoTypeOldId != null)
				{
					IStereoType iStereoType = context.IStereoTypeImportInstance.QueryNewEntityForOldId(stereoTypeOldId, context);
					if (iStereoType == null)
					{
						return ComparisionState.Unresolved;
					}
					if (entity.StereoType.Id != iStereoType.Id)
					{
						return ComparisionState.Different;
					}
				}
			}
			else if (entity.StereoType != null)
			{
				return ComparisionState.Different;
			}
			if (references.ContainsKey("ReferencedElement"))
			{
				if (entity.ReferencedElement == null)
				{
					return ComparisionState.Different;
				}
				string referencedElementOldId = references["ReferencedElement"];
				if (referencedElementOldId != null)
				{
					IElement iElement = context.IElementImportInstance.QueryNewEntityForOldId(referencedElementOldId, context);
					if (iElement == null)
					{
						return ComparisionState.Unresolved;
					}
					if (entity.ReferencedElement.Id != iElement.Id)
					{
						return ComparisionState.Different;
					}
				}
			}
			else if (entity.ReferencedElement != null)
			{
				return ComparisionState.Different;
			}
			if (references.ContainsKey("CurrentState"))
			{
				if (entity.CurrentState == null)
				{
					return ComparisionState.Different;
				}
				string currentStateOldId = references["CurrentState"];
				if (currentStateOldId != null)
				{
					IState iState = context.IStateImportInstance.QueryNewEntityForOldId(currentStateOldId, context);
					if (iState == null)
					{
						return ComparisionState.Unresolved;
					}
					if (entity.CurrentState.Id != iState.Id)
					{
						return ComparisionState.Different;
					}
				}
			}
			else if (entity.CurrentState != null)
			{
				return ComparisionState.Different;
			}
			if (references.ContainsKey("DescribingDocument"))
			{
				if (entity.DescribingDocument == null)
				{
					return ComparisionState.Different;
				}
				string describingDocumentOldId = references["DescribingDocument"];
				if (describingDocumentOldId != null)
				{
					Document document = context.DocumentImportInstance.QueryNewEntityForOldId(describingDocumentOldId, context);
					if (document == null)
					{
						return ComparisionState.Unresolved;
					}
					if (entity.DescribingDocument.Id != document.Id)
					{
						return ComparisionState.Different;
					}
				}
			}
			else if (entity.DescribingDocument != null)
			{
				return ComparisionState.Different;
			}
			return ComparisionState.Equal;
		}

		/// <summary>
		/// Elements carry no file streams, so both stream checks always report equality.
		/// </summary>
		public override ComparisionState PerformPreliminaryFileStreamCheck(IElement entity, XmlReader reader, ImportContext context)
		{
			return ComparisionState.Equal;
		}

		public override bool CheckEqualityOnFileStreams(IElement entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
		{
			return true;
		}

		/// <summary>
		/// Normalises raw XML attributes. Name and CalculatedPropertiesEnabled always end up
		/// present, using an empty string and XmlConvert's "false" as defaults.
		/// GeneratedAiAssistantId is copied only when present, and no other attribute is passed
		/// through.
		/// </summary>
		public override Dictionary<string, string> GetAttributes(Dictionary<string, string> xmlAttributes, ImportContext context)
		{
			Dictionary<string, string> dictionary = new Dictionary<string, string>();
			if (xmlAttributes.ContainsKey("Name"))
			{
				dictionary.Add("Name", xmlAttributes["Name"]);
			}
			else
			{
				dictionary.Add("Name", string.Empty);
			}
			if (xmlAttributes.ContainsKey("CalculatedPropertiesEnabled"))
			{
				dictionary.Add("CalculatedPropertiesEnabled", xmlAttributes["CalculatedPropertiesEnabled"]);
			}
			else
			{
				dictionary.Add("CalculatedPropertiesEnabled", XmlConvert.ToString(false));
			}
			if (xmlAttributes.ContainsKey("GeneratedAiAssistantId"))
			{
				dictionary.Add("GeneratedAiAssistantId", xmlAttributes["GeneratedAiAssistantId"]);
			}
			return dictionary;
		}

		/// <summary>
		/// Keeps only the four reference names this importer handles and adds no defaults, so
		/// absent references stay absent for UpdateReferences and CheckEqualityOnReferences.
		/// </summary>
		public override Dictionary<string, string> GetReferences(Dictionary<string, string> xmlReferences, ImportContext context)
		{
			Dictionary<string, string> dictionary = new Dictionary<string, string>();
			if (xmlReferences.ContainsKey("StereoType"))
			{
				dictionary.Add("StereoType", xmlReferences["StereoType"]);
			}
			if (xmlReferences.ContainsKey("ReferencedElement"))
			{
				dictionary.Add("ReferencedElement", xmlReferences["ReferencedElement"]);
			}
			if (xmlReferences.ContainsKey("CurrentState"))
			{
				dictionary.Add("CurrentState", xmlReferences["CurrentState"]);
			}
			if (xmlReferences.ContainsKey("DescribingDocument"))
			{
				dictionary.Add("DescribingDocument", xmlReferences["DescribingDocument"]);
			}
			return dictionary;
		}

		/// <summary>
		/// Records the existing children of the target entity in ImportInformation so incoming
		/// children can later be matched against them. Each helper reloads the entity by id.
		/// </summary>
		public override void ReadChildEntities(EntityIdentifier entityIdentifier, ImportContext context)
		{
			ReadOwnedElementsChild(entityIdentifier, context);
			ReadAllPropertiesChild(entityIdentifier, context);
			ReadCodeChild(entityIdentifier, context);
			ReadElementPositionChild(entityIdentifier, context);
			ReadElementRankChild(entityIdentifier, context);
			ReadElementHierarchyAccessChild(entityIdentifier, context);
		}

		/// <summary>
		/// Called with every one of the six child names. IsRemoveOfChildAllowed decides per child
		/// whether a removal actually happens.
		/// </summary>
		public override void RemoveChildren(EntityIdentifier entityIdentifier, ImportContext context, ReplicationPointInformation replicationPoint)
		{
			RemoveChildrenFromCollection("OwnedElements", entityIdentifier, context, replicationPoint);
			RemoveChildrenFromCollection("AllProperties", entityIdentifier, context, replicationPoint);
			RemoveChildrenFromCollection("Code", entityIdentifier, context, replicationPoint);
			RemoveChildrenFromCollection("ElementPosition", entityIdentifier, context, replicationPoint);
			RemoveChildrenFromCollection("ElementRank", entityIdentifier, context, replicationPoint);
			RemoveChildrenFromCollection("ElementHierarchyAccess", entityIdentifier, context, replicationPoint);
		}

		/// <summary>
		/// Converts a single named attribute's text to its typed value. It returns false, with
		/// value null, for any name outside the three attributes, and throws for
		/// CalculatedPropertiesEnabled text that XmlConvert rejects.
		/// </summary>
		public override bool TryGetValue(string attributeName, string attributeValue, ImportContext context, out object value)
		{
			value = null;
			if (attributeName == "Name")
			{
				value = attributeValue;
				return true;
			}
			if (attributeName == "CalculatedPropertiesEnabled")
			{
				value = XmlConvert.ToBoolean(attributeValue);
				return true;
			}
			if (attributeName == "GeneratedAiAssistantId")
			{
				value = attributeValue;
				return true;
			}
			return false;
		}

		/// <summary>
		/// Uses the revision point of the latest stored revision, and falls back to the base
		/// implementation when the entity has no revision.
		/// </summary>
		public override long GetLastRevisionId(IElement entity, ImportContext context)
		{
			IElementRevision lastRevision = entity.GetLastRevision(context.NHibernateSession);
			if (lastRevision != null)
			{
				return lastRevision.IElementRevisionPointId;
			}
			return base.GetLastRevisionId(entity, context);
		}

		/// <summary>
		/// Only in modes other than CreateVariantProject_Create, and only with DefaultSmallScale
		/// conflict resolution, every IElement revision marked deleted in the target project is
		/// registered as a deleted entity. The uuid, ouid and cuid are registered as empty strings,
		/// so these entries carry only type, id and revision point.
		/// </summary>
		public override void Initialize(ImportContextBase context)
		{
			if (context.Configuration.ImportMode != ImportMode.CreateVariantProject_Create && context.Configuration.ConflictResolutionMode == ConflictResolutionMode.DefaultSmallScale)
			{
				// The null element argument means the query is not tied to one entity and is
				// scoped by the project uuid instead.
				IEnumerable<IElementRevision> deletedEntities = IElementRevisionExtension.GetDeletedEntities((IElement)null, context.NHibernateSession, context.TargetProjectUuid);
				foreach (IElementRevision item in deletedEntities)
				{
					EntityRevisionImportIdentifier entityRevisionImportIdentifier = new EntityRevisionImportIdentifier(typeof(IElement), item.IElementId, string.Empty, string.Empty, string.Empty, item.IElementRevisionPointId);
					context.ImportInformation.AddDeletedEntity(entityRevisionImportIdentifier);
				}
			}
		}

		public override IEnumerable<string> GetReferenceNames(ImportContext context)
		{
			yield return "StereoType";
			yield return "ReferencedElement";
			yield return "CurrentState";
			yield return "DescribingDocument";
		}

		public override IEnumerable<string> GetAttributeNames(ImportContext context)
		{
			yield return "Name";
			yield return "CalculatedPropertiesEnabled";
			yield return "GeneratedAiAssistantId";
		}

		public override IEnumerable<string> GetSingleChildCollectionNames(ImportContext context)
		{
			yield return "Code";
			yield return "ElementPosition";
			yield return "ElementRank";
		}

		public override void ResetRequiredReferences(IElement entity, ImportContext context)
		{
			entity.StereoType = null;
		}

		public override void EnsureAttributeExists(Dictionary<string, string> attributes, ImportContext context)
		{
			base.EnsureAttributeExists(attributes, context);
		}

		/// <summary>
		/// Records owned children that CanMergeChildOwnedElement admits. Their unique ids and
		/// deviance identifier come from the element importer, since owned elements are themselves
		/// elements.
		/// </summary>
		private void ReadOwnedElementsChild(EntityIdentifier entityIdentifier, ImportContext context)
		{
			IElement iElement = EntityManager.Load<IElement>(entityIdentifier.Id, context);
			IEnumerable<IElement> iEnumerable = from childEntityInstance in iElement.OwnedElements
			where CanMergeChildOwnedElement(iElement, childEntityInstance, context)
			select childEntityInstance;
			foreach (IElement item in iEnumerable)
			{
				context.ImportInformation.AddChildEntity(entityIdentifier, "OwnedElements", new EntityImportIdentifier(item.GetType(), EntityManager.GetIdentifier(item, context), context.IElementImportInstance.GetUuid(item, context), context.IElementImportInstance.GetOuid(item, context), context.IElementImportInstance.GetCuid(item, context), context.IElementImportInstance.GetDevianceEntityIdentifier(item, context)));
			}
		}

		/// <summary>
		/// Every property child is recorded without filtering.
		/// </summary>
		private void ReadAllPropertiesChild(EntityIdentifier entityIdentifier, ImportContext context)
		{
			IEnumerable<IProperty> enumerable = from childEntityInstance in EntityManager.Load<IElement>(entityIdentifier.Id, context).AllProperties
			where true
			select childEntityInstance;
			foreach (IProperty item in enumerable)
			{
				context.ImportInformation.AddChildEntity(entityIdentifier, "AllProperties", new EntityImportIdentifier(item.GetType(), EntityManager.GetIdentifier(item, context), context.IPropertyImportInstance.GetUuid(item, context), context.IPropertyImportInstance.GetOuid(item, context), context.IPropertyImportInstance.GetCuid(item, context), context.IPropertyImportInstance.GetDevianceEntityIdentifier(item, context)));
			}
		}

		/// <summary>
		/// The single-child helpers record nothing when the property is null.
		/// </summary>
		private void ReadCodeChild(EntityIdentifier entityIdentifier, ImportContext context)
		{
			ICode code = EntityManager.Load<IElement>(entityIdentifier.Id, context).Code;
			if (code != null)
			{
				context.ImportInformation.AddChildEntity(entityIdentifier, "Code", new EntityImportIdentifier(code.GetType(), EntityManager.GetIdentifier(code, context), context.ICodeImportInstance.GetUuid(code, context), context.ICodeImportInstance.GetOuid(code, context), context.ICodeImportInstance.GetCuid(code, context), context.ICodeImportInstance.GetDevianceEntityIdentifier(code, context)));
			}
		}

		private void ReadElementPositionChild(EntityIdentifier entityIdentifier, ImportContext context)
		{
			ElementPosition elementPosition = EntityManager.Load<IElement>(entityIdentifier.Id, context).ElementPosition;
			if (elementPosition != null)
			{
				context.ImportInformation.AddChildEntity(entityIdentifier, "ElementPosition", new EntityImportIdentifier(elementPosition.GetType(), EntityManager.GetIdentifier(elementPosition, context), context.ElementPositionImportInstance.GetUuid(elementPosition, context), context.ElementPositionImportInstance.GetOuid(elementPosition, context), context.ElementPositionImportInstance.GetCuid(elementPosition, context), context.ElementPositionImportInstance.GetDevianceEntityIdentifier(elementPosition, context)));
			}
		}

		private void ReadElementRankChild(EntityIdentifier entityIdentifier, ImportContext context)
		{
			ElementRank elementRank = EntityManager.Load<IElement>(entityIdentifier.Id, context).ElementRank;
			if (elementRank != null)
			{
				context.ImportInformation.AddChildEntity(entityIdentifier, "ElementRank", new EntityImportIdentifier(elementRank.GetType(), EntityManager.GetIdentifier(elementRank, context), context.ElementRankImportInstance.GetUuid(elementRank, context), context.ElementRankImportInstance.GetOuid(elementRank, context), context.ElementRankImportInstance.GetCuid(elementRank, context), context.ElementRankImportInstance.GetDevianceEntityIdentifier(elementRank, context)));
			}
		}

		private void ReadElementHierarchyAccessChild(EntityIdentifier entityIdentifier, ImportContext context)
		{
			IElement iElement = EntityManager.Load<IElement>(entityIdentifier.Id, context);
			IEnumerable<ElementHierarchyAccess> iEnumerable = from childEntityInstance in iElement.ElementHierarchyAccess
			where false
			select childEntityInstance;
			foreach (ElementHierarchyAccess item in iEnumerable)
			{
				context.ImportInformation.AddChildEntity(entityIdentifier, "ElementHierarchyAccess", new EntityImportIdentifier(item.GetType(), EntityManager.GetIdentifier(item, context), context.ElementHierarchyAccessImportInstance.GetUuid(item, context), context.ElementHierarchyAccessImportInstance.GetOuid(item, context), context.ElementHierarchyAccessImportInstance.GetCuid(item, context), context.ElementHierarchyAccessImportInstance.GetDevianceEntityIdentifier(item, context)));
			}
		}

		/// <summary>
		/// Non-exportable children are never merged. When merging into an organization, User,
		/// ResourcePool and Project children are excluded as well, and any other exportable child
		/// is allowed.
		/// </summary>
		private static bool CanMergeChildOwnedElement(IElement entity, IElement childEntity, ImportContext context)
		{
			if (!childEntity.IsExportableOwnedElementsCollectionItem())
			{
				return false;
			}
			if (!context.IsMergeInOrganization())
			{
				return true;
			}
			if (childEntity is User || childEntity is ResourcePool || childEntity is Project)
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// ElementPosition and ElementRank are forced to merge as single children; Code and every
		/// other name are not.
		/// </summary>
		public override bool ForceMergeForSingleChild(string propertyOrCollectionName)
		{
			if (propertyOrCollectionName == "ElementPosition" || propertyOrCollectionName == "ElementRank")
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Used by GetAttributesToIgnoreByUpdate, so a describing document keeps its existing Name
		/// during updates.
		/// </summary>
		private static readonly List<string> DescribingDocumentAttributesToIgnore = new List<string> { "Name" };

		private static readonly Type projectType = typeof(Project);

		private static readonly Type organizationType = typeof(Organization);

		private static readonly Type projectUserType = typeof(ProjectUser);

		private static readonly Type domainElementType = typeof(IDomainElement);

		private static readonly Type workingFolderType = typeof(WorkingFolder);

		/// <summary>
		/// Only a persisted Document that is the describing document of its own owner gets the
		/// Name-only ignore list. Every other entity, including transient documents and documents
		/// with no owner, falls back to the base list.
		/// </summary>
		public override IList<string> GetAttributesToIgnoreByUpdate(object entityInstance, ImportContextBase context)
		{
			Document document = entityInstance as Document;
			if (document == null)
			{
				return base.GetAttributesToIgnoreByUpdate(entityInstance, context);
			}
			if (document.IsEntityTransient)
			{
				return base.GetAttributesToIgnoreByUpdate(entityInstance, context);
			}
			if (document.Owner?.DescribingDocument == document)
			{
				return DescribingDocumentAttributesToIgnore;
			}
			return base.GetAttributesToIgnoreByUpdate(entityInstance, context);
		}

		/// <summary>
		/// Delegates to the importer of the first matching concrete kind, checked in the order
		/// GlossaryEntry, IDomainElement, Document, Review. Any other element uses the base
		/// identifier.
		/// </summary>
		public override string GetDevianceEntityIdentifier(IElement entity, ImportContext context)
		{
			if (entity is GlossaryEntry glossaryEntry)
			{
				return context.GlossaryEntryImportInstance.GetDevianceEntityIdentifier(glossaryEntry, context);
			}
			if (entity is IDomainElement domainElement)
			{
				return context.IDomainElementImportInstance.GetDevianceEntityIdentifier(domainElement, context);
			}
			if (entity is Document document)
			{
				return context.DocumentImportInstance.GetDevianceEntityIdentifier(document, context);
			}
			if (entity is Review review)
			{
				return context.ReviewImportInstance.GetDevianceEntityIdentifier(review, context);
			}
			return base.GetDevianceEntityIdentifier(entity, context);
		}

		/// <summary>
		/// Decides whether an existing child missing from the incoming data may be removed. Removal
		/// is always allowed in collections other than OwnedElements and ElementHierarchyAccess,
		/// and never in ElementHierarchyAccess. Within OwnedElements, WorkingFolder and ProjectUser
		/// children are never removed, and Organization children depend on
		/// IsRemoveOfOrganizationAllowed.
		/// </summary>
		protected override bool IsRemoveOfChildAllowed(EntityIdentifier entityIdentifier, string collection, EntityImportIdentifier childEntityImportIdentifier, ImportContext context)
		{
			bool flag = context.Configuration.IsCreateVariantProjectOrOrganization();
			switch (collection)
			{
				case "OwnedElements":
					// The type checks below use exact Type equality, so a subclass does not match.
					if (childEntityImportIdentifier.Type == workingFolderType)
					{
						return false;
					}
					break;
				case "ElementHierarchyAccess":
					return false;
				default:
					return true;
			}
			if (childEntityImportIdentifier.Type == projectUserType)
			{
				return false;
			}
			if (childEntityImportIdentifier.Type == organizationType)
			{
				return IsRemoveOfOrganizationAllowed(entityIdentifier, context);
			}
			if (!flag && entityIdentifier.Type == projectType && childEntityImportIdentifier.Type == domainElementType)
			{
				return childEntityImportIdentifier.DevianceEntityIdentifier != "Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper.TestSetExecutionSettings";
			}
			return true;
		}

		/// <summary>
		/// Finds an existing child that matches the incoming XML element by deviance identifier.
		/// AllProperties matches by property deviance id. OwnedElements matches a Document only
		/// when it was registered as the describing document, and a Review only under a MultiReview
		/// parent. Every other case, including a null reader or collection, returns null.
		/// </summary>
		public override EntityImportIdentifier MergeByDevianceEntityIdentifier(ImportContextBase context, EntityIdentifier parentIdentifier, XmlReader xmlReader, string collectionName, string childEntityType, IEnumerable<EntityImportIdentifier> childCollection)
		{
			if (xmlReader == null || childCollection == null)
			{
				return null;
			}
			if (collectionName == "AllProperties")
			{
				return MergePropertyByDevianceEntityIdentifier(context, xmlReader, collectionName, childCollection);
			}
			if (collectionName != "OwnedElements")
			{
				return null;
			}
			if (childEntityType == "Document")
			{
				return MergeDocumentByDevianceEntityIdentifier(context, xmlReader, childCollection);
			}
			if (childEntityType == "Review" && parentIdentifier?.Type?.Name == "MultiReview")
			{
				return MergeReviewByDevianceEntityIdentifier(context, xmlReader, childCollection);
			}
			return null;
		}

		/// <summary>
		/// Handles only OwnedElements of a parent whose type is named Project, Organization or
		/// Glossary, passing the call to that type's importer. A Glossary parent is matched by
		/// deviance identifier instead of by single child. All other cases return null.
		/// </summary>
		public override EntityImportIdentifier MergeSubCollectionSingleChild(ImportContextBase context, EntityIdentifier parent, XmlReader xmlReader, string collectionName, string childEntityType, IEnumerable<EntityImportIdentifier> childCollection)
		{
			if (parent?.Type == null)
			{
				return null;
			}
			if (!(context is ImportContext importContext))
			{
				return null;
			}
			if (collectionName != "OwnedElements")
			{
				return null;
			}
			return parent.Type.Name switch
			{
				"Project" => importContext.ProjectImportInstance.MergeSubCollectionSingleChild(context, parent, xmlReader, collectionName, childEntityType, childCollection), 
				"Organization" => importContext.OrganizationImportInstance.MergeSubCollectionSingleChild(context, parent, xmlReader, collectionName, childEntityType, childCollection), 
				"Glossary" => importContext.GlossaryImportInstance.MergeByDevianceEntityIdentifier(context, parent, xmlReader, collectionName, childEntityType, childCollection), 
				_ => null, 
			};
		}

		/// <summary>
		/// Refuses removal when no identifier is given. Outside an organization merge, removal is
		/// allowed. Inside one, the organization that is the merge context must not be removed.
		/// </summary>
		private bool IsRemoveOfOrganizationAllowed(EntityIdentifier entityIdentifier, ImportContext context)
		{
			if (entityIdentifier == null)
			{
				return false;
			}
			if (!context.IsMergeInOrganization())
			{
				return true;
			}
			try
			{
				// Unboxing throws if Id is not a boxed long, and the catch then refuses the
				// removal.
				return (long)entityIdentifier.Id != context.MergeContextEntityId;
			}
			catch
			{
				return false;
			}
		}

		/// <summary>
		/// Matching by property deviance id happens only when the configuration reports the same
		/// context. A missing or blank id matches nothing, and otherwise the first child with an
		/// equal identifier wins.
		/// </summary>
		private static EntityImportIdentifier MergePropertyByDevianceEntityIdentifier(ImportContextBase context, XmlReader xmlReader, string collectionName, IEnumerable<EntityImportIdentifier> childCollection)
		{
			if (!context.Configuration.IsSameContext)
			{
				return null;
			}
			string devianceId = xmlReader.GetPropertyDevianceId(context, collectionName);
			if (string.IsNullOrWhiteSpace(devianceId))
			{
				return null;
			}
			return childCollection.FirstOrDefault((EntityImportIdentifier ie) => ie.DevianceEntityIdentifier == devianceId);
		}

		/// <summary>
		/// The incoming document's xmi id must have been registered by CheckEqualityOnReferences as
		/// the DescribingDocument reference. It is then matched to the existing child whose
		/// deviance identifier is "DescribingDocument".
		/// </summary>
		private static EntityImportIdentifier MergeDocumentByDevianceEntityIdentifier(ImportContextBase context, XmlReader xmlReader, IEnumerable<EntityImportIdentifier> childCollection)
		{
			string xmiId = xmlReader.GetXmiId();
			if (!context.ContainsXmiIdForReferenceProperty("DescribingDocument", xmiId))
			{
				return null;
			}
			return childCollection.FirstOrDefault((EntityImportIdentifier ie) => ie.DevianceEntityIdentifier == "DescribingDocument");
		}

		/// <summary>
		/// Returns null when the importer registered under "Review" is not a ReviewImport.
		/// Otherwise the identifier is computed from the XML and compared with existing children,
		/// and the first match wins.
		/// </summary>
		private static EntityImportIdentifier MergeReviewByDevianceEntityIdentifier(ImportContextBase context, XmlReader xmlReader, IEnumerable<EntityImportIdentifier> childCollection)
		{
			if (!(context.GetImporterInstanceByName("Review") is ReviewImport reviewImport))
			{
				return null;
			}
			string reviewDevianceEntityIdentifier = reviewImport.GetDevianceEntityIdentifier(context, xmlReader);
			return childCollection.FirstOrDefault((EntityImportIdentifier ie) => ie.DevianceEntityIdentifier == reviewDevianceEntityIdentifier);
		}
	}
}
