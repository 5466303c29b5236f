/*
 * Imports Review entities from XML and updates them in place. Review's five attributes (Content,
 * DueDate, ReviewKind, IsNecessary, CumulativeReviewComments) and its one reference,
 * ElementToReview, are handled here; everything else goes to the shared element importer held in
 * context.IElementImportInstance. GetAttributes and GetReferences first turn raw XML values into
 * dictionaries, filling defaults for ReviewKind and IsNecessary. UpdateAttributes,
 * CheckEqualityOnAttributes, UpdateReferences and CheckEqualityOnReferences then read those
 * dictionaries using the same defaults, so a missing value compares equal to what an update would
 * write. Revisions read through the NHibernate session support change detection and the listing of
 * deleted reviews. Deviance identifiers are built from the reviewed element's Uuid.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
    /// <summary>
    /// Most overrides only forward to context.IElementImportInstance; the ones below that add logic
    /// combine the shared result with checks on Review's own fields.
    /// </summary>
    public class ReviewImport : EntityImportBase<Review, ImportContext>
    {
        #region Overrides of EntityImportBase<Review,ImportContext>

        /// <summary>
        /// The shared importer's result is collapsed to two states: Unresolved is passed on, and
        /// every other state it returns is reported as Unchanged. No Review-specific required
        /// reference is checked here.
        /// </summary>
        public override RequiredReferencesState UpdateRequiredReferences(Review entity, object entityId, string oldId, EntityIdentifier parentEntity, string parentChildPropertyName, Dictionary<string, string> references, XmlReader xmlReader, ElementImportMode elementImportMode, ImportContext context)
        {
        	if (context.IElementImportInstance.UpdateRequiredReferences(entity, entityId, oldId, parentEntity, parentChildPropertyName, references, xmlReader, elementImportMode, context) == RequiredReferencesState.Unresolved)
        	{
        		return RequiredReferencesState.Unresolved;
        	}

            return RequiredReferencesState.Unchanged;
        }

        public override void UpdateAttributes(Review entity, Dictionary<string, string> attributes, ImportContext context)
        {
			// IElement
        	context.IElementImportInstance.UpdateAttributes(entity, attributes, context);
        	// The ignore list is computed once and consulted per attribute name. For each
        	// attribute, a present key is parsed and assigned, while a missing key resets the
        	// property to its default (null, DecisionMade or false) instead of keeping the old
        	// value.
        	var attributesToIgnore = GetAttributesToIgnoreByUpdate(entity, context);
        	if (ExecuteAttributeMerge("Content", attributesToIgnore))
        	{
        		if (attributes.ContainsKey("Content"))
        		{
        			entity.Content = attributes["Content"];
        		}
        		else
        		{
        			entity.Content = null;
        		}
        	}

        	if (ExecuteAttributeMerge("DueDate", attributesToIgnore))
        	{
        		if (attributes.ContainsKey("DueDate"))
        		{
        			// The value is parsed as UTC with XmlConvert, which throws a FormatException
        			// on a malformed date string.
        			entity.DueDate = XmlConvert.ToDateTime(attributes["DueDate"], XmlDateTimeSerializationMode.Utc);
        		}
        		else
        		{
        			entity.DueDate = null;
        		}
        	}

        	if (ExecuteAttributeMerge("ReviewKind", attributesToIgnore))
        	{
        		if (attributes.ContainsKey("ReviewKind"))
        		{
        			entity.ReviewKind = context.XmlEnumConvert.ToEnum<ReviewKind>(attributes["ReviewKind"]);
        		}
        		else
        		{
        			// DecisionMade is the same default that GetAttributes inserts and that
        			// CheckEqualityOnAttributes compares against.
        			entity.ReviewKind = ReviewKind.DecisionMade;
        		}
        	}

        	if (ExecuteAttributeMerge("IsNecessary", attributesToIgnore))
        	{
        		if (attributes.ContainsKey("IsNecessary"))
        		{
        			// XmlConvert.ToBoolean accepts only "true", "false", "1" and "0" (surrounding
        			// whitespace allowed) and throws on anything else.
        			entity.IsNecessary = XmlConvert.ToBoolean(attributes["IsNecessary"]);
        		}
        		else
        		{
        			entity.IsNecessary = false;
        		}
        	}

        	if (ExecuteAttributeMerge("CumulativeReviewComments", attributesToIgnore))
        	{
        		if (attributes.ContainsKey("CumulativeReviewComments"))
        		{
        			entity.CumulativeReviewComments = attributes["CumulativeReviewComments"];
        		}
        		else
        		{
        			entity.CumulativeReviewComments = null;
        		}
        	}

        }

        public override void ReadFileStreamReference(Review entity, XmlReader reader, ImportContext context)
        {
			// IElement
        	context.IElementImportInstance.ReadFileStreamReference(entity, reader, context);
       
        }

        public override void UpdateFileStream(Review entity, string fileStreamColumnName, XmlReader reader,
            ImportContext context)
        {
			// IElement
        	context.IElementImportInstance.UpdateFileStream(entity, fileStreamColumnName, reader, context);

        }

        public override void UpdateReferences(Review entity, string oldId, Dictionary<string, string> references, bool removeReferences, ImportContext context)
        {
			// IElement
        	context.IElementImportInstance.UpdateReferences(entity, oldId, references, removeReferences, context);

        	// Review

        	// Update ElementToReview
        	if (references.ContainsKey("ElementToReview"))
        	{
        		var xmiId = references["ElementToReview"];
        		// A key that is present but null leaves the current ElementToReview untouched,
        		// unlike a missing key combined with removeReferences.
        		if (xmiId != null)
        		{
        			// The id from the XML is mapped to the entity created or found for it in this
        			// import. If that fails, the name is recorded against this review so an error
        			// can be reported later.
        			var referencedEntity = context.IElementImportInstance.QueryNewEntityForOldId(xmiId, context);
        			if (referencedEntity != null)
        			{
        				entity.ElementToReview = referencedEntity;
        			}
        			else
        			{
        				//Entity not found in database, add to missing references so that
        				//later on a proper error message can be shown.
        				context.AddMissingReferenceAttribute(xmiId, entity, oldId, "ElementToReview");
        			}
        		}
        	}
        	else
        	{
        		// The reference is cleared only when the key is absent and the caller asked for
        		// references to be removed. Otherwise an absent key keeps the existing target.
        		if (removeReferences)
        		{
        			entity.ElementToReview = null;
        		}
        	}
        }

        public override ChildMergeState MergeChildElement(XmlReader xmlReader, EntityIdentifier entityIdentifier, string xmiId, string uuid, string ouid, string cuid, ImportContext context, ElementImportMode parentImportMode)
        {
        	var ret = context.IElementImportInstance.MergeChildElement(xmlReader, entityIdentifier, xmiId, uuid, ouid, cuid, context, parentImportMode);
        	// Any result other than Unhandled from the shared element merge ends the merge here.
        	// Unhandled falls through to the Review checks.
        	if (ret != ChildMergeState.Unhandled)
        	{
        		return ret;
        	}

        	// A child from any namespace other than the configured entities namespace is reported
        	// as NotMerged rather than rejected.
        	if (xmlReader.NamespaceURI != context.Configuration.EntitiesNamespace)
        	{
        		return ChildMergeState.NotMerged;
        	}
        	var entityType = GetEntityTypeName(xmlReader);
        	if (entityType == null)
        	{
        		// A child in the entities namespace without a type name stops the import with an
        		// exception.
        		throw new ImportException("Child entity must provide a type name.");
        	}

        	{
        		// content of Review are just attributes -> nothing to be parsed here
        		return ChildMergeState.NotMerged;
        	}
        }

        public override void SetParent(Review entity, object parent, string parentChildPropertyName, ImportContext context)
        {
			// IElement
        	context.IElementImportInstance.SetParent(entity, parent, parentChildPropertyName, context);
        }

        public override bool SupportsUniqueIdentifiers(ImportContext context)
        {
			// IElement
        	return context.IElementImportInstance.SupportsUniqueIdentifiers(context);
        }

        public override void SetUuid(Review entity, string uuid, ImportContext context)
        {
			// IElement
        	context.IElementImportInstance.SetUuid(entity, uuid, context);
        
        }

        public override string GetUuid(Review entity, ImportContext context)
        {
			// IElement
        	return context.IElementImportInstance.GetUuid(entity, context);
       
        }

        public override void SetOuid(Review entity, string ouid, ImportContext context)
        {
			// IElement
        	context.IElementImportInstance.SetOuid(entity, ouid, context);
        
        }

        public override string GetOuid(Review entity, ImportContext context)
        {
			// IElement
        	return context.IElementImportInstance.GetOuid(entity, context);
       
        }

        public override void SetCuid(Review entity, string cuid, ImportContext context)
        {
			// IElement
        	context.IElementImportInstance.SetCuid(entity, cuid, context);
        }

        public override string GetCuid(Review entity, ImportContext context)
        {
			// IElement
        	return context.IElementImportInstance.GetCuid(entity, context);
       
        }

        public override void SetIsStub(Review entity, bool value, ImportContext context)
        {
			// IElement
        	context.IElementImportInstance.SetIsStub(entity, value, context);
    
        }

        /// <summary>
        /// Review adds no child element names of its own, so the answer comes from the shared
        /// importer alone.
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
        /// The review's revision at the merge replication point is compared with its current
        /// version. For example, a revision with EntityVersion 3 and an entity at Version 5 means
        /// the target changed since that point, so the method returns true. With no revision found,
        /// it returns false.
        /// </summary>
        public override bool CheckForModificationsOnTarget(Review entity, ImportContext context, ReplicationPointInformation mergeReplicationPoint)
        {
        	var revision = entity.GetRevisionByRevisionPointId(context.NHibernateSession, mergeReplicationPoint.Id);
        	if (revision != null && revision.EntityVersion < entity.Version)
        	{
        		// revision version not equal target entity ==> entity has been changed in target
        		return true;
        	}

        	return false;
        }

        /// <summary>
        /// This follows the same per-attribute rules as UpdateAttributes and returns false at the
        /// first difference. Review's fields are checked before the shared element attributes. A
        /// missing key counts as equal only when the entity holds the default value.
        /// </summary>
        public override bool CheckEqualityOnAttributes(Review entity, Dictionary<string, string> attributes, ImportContext context)
        {
        	var attributesToIgnore = GetAttributesToIgnoreByUpdate(entity, context);
        	if (ExecuteAttributeMerge("Content", attributesToIgnore))
        	{
        		if (attributes.ContainsKey("Content"))
        		{
        			if (entity.Content != attributes["Content"])
        			{
        				return false;
        			}
        		}
        		else if (entity.Content != null)
        		{
        			return false;
        		}
        	}

        	if (ExecuteAttributeMerge("DueDate", attributesToIgnore))
        	{
        		if (attributes.ContainsKey("DueDate"))
        		{
        			// The comparison is between a nullable and a parsed date, so an entity with no
        			// DueDate differs from any value present in the XML.
        			if (entity.DueDate != XmlConvert.ToDateTime(attributes["DueDate"], XmlDateTimeSerializationMode.Utc))
        			{
        				return false;
        			}
        		}
        		else if (entity.DueDate != null)
        		{
        			return false;
        		}
        	}

        	if (ExecuteAttributeMerge("ReviewKind", attributesToIgnore))
        	{
        		if (attributes.ContainsKey("ReviewKind"))
        		{
        			// Parsing happens before the comparison, so an unknown enum text fails inside
        			// the converter instead of returning false.
        			if (entity.ReviewKind != context.XmlEnumConvert.ToEnum<ReviewKind>(attributes["ReviewKind"]))
        			{
        				return false;
        			}
        		}
        		else
        		{
        			if (entity.ReviewKind != ReviewKind.DecisionMade)
        			{
        				return false;
        			}
        		}
        	}

        	if (ExecuteAttributeMerge("IsNecessary", attributesToIgnore))
        	{
        		if (attributes.ContainsKey("IsNecessary"))
        		{
        			if (entity.IsNecessary != XmlConvert.ToBoolean(attributes["IsNecessary"]))
        			{
        				return false;
        			}
        		}
        		else
        		{
        			// With no IsNecessary in the XML, only an entity value of true counts as a
        			// difference.
        			if (entity.IsNecessary)
        			{
        				return false;
        			}
        		}
        	}

        	if (ExecuteAttributeMerge("CumulativeReviewComments", attributesToIgnore))
        	{
        		if (attributes.ContainsKey("CumulativeReviewComments"))
        		{
        			if (entity.CumulativeReviewComments != attributes["CumulativeReviewComments"])
        			{
        				return false;
        			}
        		}
        		else if (entity.CumulativeReviewComments != null)
        		{
        			return false;
        		}
        	}

			// IElement
        	if (!context.IElementImportInstance.CheckEqualityOnAttributes(entity, attributes, context))
        	{
        		return false;
        	}
        	   

        	return true;

        }

        /// <summary>
        /// Unlike UpdateReferences, a key that is present while the entity has no target counts as
        /// Modified even when the key's value is null.
        /// </summary>
        public override ComparisionState CheckEqualityOnReferences(Review entity,
            Dictionary<string, string> references, ImportContext context)
        {
        	// check ElementToReview
        	if (references.ContainsKey("ElementToReview"))
        	{
        		if (entity.ElementToReview == null)
        		{
        			return ComparisionState.Modified;
        		}
        		var idMappingValue = references["ElementToReview"];
        		// A null value with an existing target skips the identity check and falls through
        		// to the shared comparison.
        		if (idMappingValue != null)
        		{
        			var referencedEntity = context.IElementImportInstance.QueryNewEntityForOldId(idMappingValue, context);
        			if (referencedEntity == null)
        			{
        				// A target id that cannot be resolved yet gives UnableToCompare instead of
        				// a guess either way.
        				return ComparisionState.UnableToCompare;
        			}

        			// Targets are compared by Id, so two different instances of the same persisted
        			// entity count as equal.
        			if (entity.ElementToReview.Id != referencedEntity.Id)
        			{
        				return ComparisionState.Modified;
        			}
        		}
        	}
        	else
        	{
        		if (entity.ElementToReview != null)
        		{
        			return ComparisionState.Modified;
        		}
        	}

			// IElement
        	var result = context.IElementImportInstance.CheckEqualityOnReferences(entity, references, context);
        	// Any state other than Unmodified from the shared comparison is passed on unchanged.
        	if (result != ComparisionState.Unmodified)
        	{
        		return result;
        	}
        	return ComparisionState.Unmodified;
        }

        public override ComparisionState PerformPreliminaryFileStreamCheck(Review entity,
            XmlReader reader, ImportContext context)
        {
			// IElement
        	var result = context.IElementImportInstance.PerformPreliminaryFileStreamCheck(entity,reader, context);
        	if (result != ComparisionState.Unmodified)
        	{
        		return result;
        	}

        	return ComparisionState.Unmodified;
        }

        public override bool CheckEqualityOnFileStreams(Review entity, string fileStreamColumnName,
            XmlReader reader, ImportContext context)
        {
			// IElement
        	if (!context.IElementImportInstance.CheckEqualityOnFileStreams(entity, fileStreamColumnName, reader, context))
        	{
        		return false;
        	}
        
        	return true;
        }

        /// <summary>
        /// Shared element attributes are copied first. Dictionary.Add throws an ArgumentException
        /// if the shared result already holds one of Review's names.
        /// </summary>
        public override Dictionary<string, string> GetAttributes(Dictionary<string, string> xmlAttributes, ImportContext context)
        {
        	var ret = new Dictionary<string, string>();
        	foreach (var kvp in context.IElementImportInstance.GetAttributes(xmlAttributes, context))
        	{
        		ret.Add(kvp.Key, kvp.Value);
        	}

        	// Review
        	if (xmlAttributes.ContainsKey("Content"))
        	{
        		ret.Add("Content", xmlAttributes["Content"]);
        	}

        	if (xmlAttributes.ContainsKey("DueDate"))
        	{
        		ret.Add("DueDate", xmlAttributes["DueDate"]);
        	}

        	if (xmlAttributes.ContainsKey("ReviewKind"))
        	{
        		ret.Add("ReviewKind", xmlAttributes["ReviewKind"]);
        	}
        	else
        	{
        		// ReviewKind and IsNecessary are always present in the result, filled with the
        		// enum's XML text for DecisionMade and "false". The other three appear only when
        		// the XML has them.
        		ret.Add("ReviewKind", context.XmlEnumConvert.ToString(ReviewKind.DecisionMade));
        	}

        	if (xmlAttributes.ContainsKey("IsNecessary"))
        	{
        		ret.Add("IsNecessary", xmlAttributes["IsNecessary"]);
        	}
        	else
        	{
        		ret.Add("IsNecessary", XmlConvert.ToString(false));
        	}

        	if (xmlAttributes.ContainsKey("CumulativeReviewComments"))
        	{
        		ret.Add("CumulativeReviewComments", xmlAttributes["CumulativeReviewComments"]);
        	}

        	return ret;
        }

        /// <summary>
        /// ElementToReview is added only when the XML carries it, so downstream code can tell
        /// "absent" from "present but null".
        /// </summary>
        public override Dictionary<string, string> GetReferences(Dictionary<string, string> xmlReferences, ImportContext context)
        {
        	var ret = new Dictionary<string, string>();
        	foreach (var kvp in context.IElementImportInstance.GetReferences(xmlReferences, context))
        	{
        		ret.Add(kvp.Key, kvp.Value);
        	}

        	if (xmlReferences.ContainsKey("ElementToReview"))
        	{
        		ret.Add("ElementToReview", xmlReferences["ElementToReview"]);
        	}
        	return ret;
        }

        public override void ReadChildEntities(EntityIdentifier entityIdentifier, ImportContext context)
        {
			// IElement
        	context.IElementImportInstance.ReadChildEntities(entityIdentifier, context);
        }

        public override void RemoveChildren(EntityIdentifier entityIdentifier, ImportContext context, ReplicationPointInformation replicationPoint)
        {
			// IElement
        	context.IElementImportInstance.RemoveChildren(entityIdentifier, context, replicationPoint);

        }

        /// <summary>
        /// This converts one attribute's text into its typed value. Review's names are tried first,
        /// then the shared importer. A malformed value throws instead of returning false. An
        /// unknown name yields false with value null, unless the shared call sets it.
        /// </summary>
        public override bool TryGetValue(string attributeName, string attributeValue, ImportContext context, out object value)
        {
        	value = null;
        	if (attributeName == "Content")
        	{
        		value = attributeValue;
        		return true;
        	}
        	if (attributeName == "DueDate")
        	{
        		value = XmlConvert.ToDateTime(attributeValue, XmlDateTimeSerializationMode.Utc);
        		return true;
        	}
        	if (attributeName == "ReviewKind")
        	{
        		value = context.XmlEnumConvert.ToEnum<ReviewKind>(attributeValue);
        		return true;
        	}
        	if (attributeName == "IsNecessary")
        	{
        		value = XmlConvert.ToBoolean(attributeValue);
        		return true;
        	}
        	if (attributeName == "CumulativeReviewComments")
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

        public override long GetLastRevisionId(Review entity, ImportContext context)
        {
        	// The review's own revision point id is used when a revision exists. Otherwise the
        	// base class decides.
        	var revision = entity.GetLastRevision(context.NHibernateSession);
        	if (revision != null)
        	{
        		return revision.ReviewRevisionPointId;
        	}

        	return base.GetLastRevisionId(entity, context);
        }

        public override void Initialize(ImportContextBase context)
        {
            // Deleted reviews are collected only when the import is not a simple import and
            // conflicts are set never to overwrite.
            if (context.Configuration.ImportMode != ImportMode.SimpleImport && context.Configuration.ConflictResolutionMode == ConflictResolutionMode.NeverOverwrite)
            {
                // A typed null is passed only to pick the Review overload of the extension method.
                // The query itself is scoped by the session and the target project Uuid.
                foreach (var revision in Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.ReviewRevisionExtension.GetDeletedEntities((Review)null, context.NHibernateSession, context.TargetProjectUuid))
                {
                    // Each deleted review is identified by its id and revision point id. The three
                    // string identifiers are left empty.
                    var identifier = new Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.EntityRevisionImportIdentifier(typeof(Review), revision.ReviewId, string.Empty, string.Empty, string.Empty, revision.ReviewRevisionPointId);

                    context.ImportInformation.AddDeletedEntity(identifier);
                }
            }
        }

        /// <summary>
        /// Because this is an iterator, the shared names are read lazily when enumerated, and
        /// ElementToReview always comes last.
        /// </summary>
        public override IEnumerable<string> GetReferenceNames(ImportContext context)
        {
        	var baseList = context.IElementImportInstance.GetReferenceNames(context);
        	foreach (var name in baseList)
        	{
        		yield return name;
        	}

        	yield return "ElementToReview";
        }

        /// <summary>
        /// Review's five attribute names come before the shared ones. The shared list is fetched
        /// only once enumeration gets past them.
        /// </summary>
        public override IEnumerable<string> GetAttributeNames(ImportContext context)
        {
        	yield return "Content";
        	yield return "DueDate";
        	yield return "ReviewKind";
        	yield return "IsNecessary";
        	yield return "CumulativeReviewComments";

        	var baseList = context.IElementImportInstance.GetAttributeNames(context);
        	foreach (var name in baseList)
        	{
        		yield return name;
        	}
        }

        public override IEnumerable<string> GetSingleChildCollectionNames(ImportContext context)
        {
        	var baseList = context.IElementImportInstance.GetSingleChildCollectionNames(context);
        	foreach (var name in baseList)
        	{
        		yield return name;
        	}

        }

        public override void ResetRequiredReferences(Review entity, ImportContext context)
        {
        	context.IElementImportInstance.ResetRequiredReferences(entity, context);
        }

        /// <summary>
        /// Review adds no check here; the base class handles the dictionary.
        /// </summary>
        public override void EnsureAttributeExists(Dictionary<string, string> attributes, ImportContext context)
        {
        	base.EnsureAttributeExists(attributes, context);
        }

        /// <summary>
        /// Only reviews owned by a MultiReview get an identifier. A null entity or any other owner
        /// yields an empty string. For example, a target with Uuid "abc" gives "ReviewFor_abc".
        /// </summary>
        public override string GetDevianceEntityIdentifier(Review entity, ImportContext context)
        {
            if (entity?.Owner is MultiReview)
            {
                return BuildDevianceEntityIdentifier(entity.ElementToReview);
            }
            return string.Empty;
        }

        /// <summary>
        /// This works from the raw XML before the entity exists. It returns null, not an empty
        /// string, when the attribute is missing or blank or its id cannot be mapped to an
        /// IElement. Unlike the entity overload, it does not check for a MultiReview owner.
        /// </summary>
        public string GetDevianceEntityIdentifier(Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.ImportContextBase context, XmlReader xmlReader)
        {
            var elementToReviewXmiId = xmlReader.GetAttribute("ElementToReview");
            if (string.IsNullOrWhiteSpace(elementToReviewXmiId))
            {
                return null;
            }
            if (!context.XmiIdToEntityIdMapping.TryGetEntityByXmiId(elementToReviewXmiId, context, out IElement elementToReview))
            {
                return null;
            }
            return BuildDevianceEntityIdentifier(elementToReview);
        }

        /// <summary>
        /// Only children placed under OwnedElements that carry an ElementToReview reference are
        /// checked. Any other case, or a reference that fails CheckReferenceIsValid, returns true
        /// without further work.
        /// </summary>
        protected override bool VerifyDevianceEntityIdentifierReferences(Review entity, object entityId, string oldId, EntityIdentifier parentEntity, string parentChildPropertyName, Dictionary<string, string> references, XmlReader xmlReader, ElementImportMode elementImportMode, ImportContext context)
        {
            if (parentChildPropertyName != "OwnedElements")
            {
                return true;
            }
            string xmiId;
            if (!references.TryGetValue("ElementToReview", out xmiId))
            {
                return true;
            }
            if (!CheckReferenceIsValid(entity, entityId, oldId, xmiId, parentEntity, references, context))
            {
                return true;
            }
            // If the reviewed element has not been imported yet, this review is registered as
            // waiting on it and false is returned. Once the element resolves, any such
            // registration is removed.
            if (context.IElementImportInstance.QueryNewEntityForOldId(xmiId, context) == null)
            {
                context.AddDependentUnsavedEntity(xmiId, oldId, parentEntity, parentChildPropertyName, elementImportMode, xmlReader);
                return false;
            }
            context.RemoveDependentUnsavedEntityIfExists(xmiId, oldId, parentEntity, xmlReader);
            return true;
        }
        /// <summary>
        /// A null element gives an empty string. Otherwise the result is the fixed prefix followed
        /// by the element's Uuid.
        /// </summary>
        private string BuildDevianceEntityIdentifier(IElement elementToReview)
        {
            if (elementToReview == null)
            {
                return string.Empty;
            }
            return string.Format("ReviewFor_{0}", elementToReview.Uuid);
        }
        #endregion
    }
}
