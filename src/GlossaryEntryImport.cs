/*
 * Imports glossary entries from an XMI-style XML stream. Most overrides forward to the shared
 * element importer on context.IElementImportInstance. The class itself adds one attribute,
 * GlossaryEntryDescription, and handles it the same way in GetAttributes, UpdateAttributes,
 * CheckEqualityOnAttributes, TryGetValue and GetAttributeNames, where a missing value counts as
 * String.Empty. Revision lookups through context.NHibernateSession give the last revision point id
 * and detect local changes since a replication point. Initialize runs before entities are
 * processed and records deleted glossary entries of the target project when conflicts are to be
 * marked.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using NHibernate;
using NHibernate.Criterion;
using System.Xml;
using NHibernate.Dialect;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using Ixtevo.Objectif.Components.EntityComponent.Entities;

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
	/// <summary>
	/// Has no fields, so every piece of state it reads or writes arrives through the entity, the
	/// XML reader or the ImportContext argument.
	/// </summary>
	public class GlossaryEntryImport : EntityImportBase<GlossaryEntry, ImportContext>
	{

        public override RequiredReferencesState UpdateRequiredReferences(GlossaryEntry entity, object entityId, String oldId, EntityIdentifier parentEntity, String parentChildPropertyName, Dictionary<String, String> references, XmlReader xmlReader, ElementImportMode elementImportMode, ImportContext context)
        {
            var requiredReferencesState = context.IElementImportInstance.UpdateRequiredReferences(entity, entityId, oldId, parentEntity, parentChildPropertyName, references, xmlReader, elementImportMode, context);

            // Narrows the delegate's result to two outcomes: any state other than full success is
            // reported as SomeRequiredReferencesNotSolvedYet, so callers of this override only
            // ever see one of these two values.
            if(requiredReferencesState != RequiredReferencesState.AllRequiredReferencesResolvedSuccesfully)
			{
                return RequiredReferencesState.SomeRequiredReferencesNotSolvedYet;
			}			

            return RequiredReferencesState.AllRequiredReferencesResolvedSuccesfully;
        }

		public override void UpdateAttributes(GlossaryEntry entity, Dictionary<String, String> attributes, ImportContext context)
		{
            // The shared importer updates its attributes before the description is handled, so the
            // description assignment below is the last write to that property in this call.
            context.IElementImportInstance.UpdateAttributes(entity, attributes, context);

            var attributesToIgnoreByUpdate = this.GetAttributesToIgnoreByUpdate(entity, context);
			
            // The description is changed only when ExecuteAttributeMerge allows it for the ignore
            // set from GetAttributesToIgnoreByUpdate; otherwise the entity keeps its current text.
            if(ExecuteAttributeMerge("GlossaryEntryDescription", attributesToIgnoreByUpdate))
            {
                if(attributes.ContainsKey("GlossaryEntryDescription"))
			    {
				    entity.GlossaryEntryDescription = attributes["GlossaryEntryDescription"];
				       
			    }
			    else
			    {
                    // A missing key clears the description rather than keeping the old text. This
                    // matches GetAttributes, which also fills a missing description with an empty
                    // string.
                    entity.GlossaryEntryDescription = String.Empty;
			    }
            }
        }
		
		public override void ReadFileStreamReference(GlossaryEntry entity, XmlReader reader, ImportContext context)
		{
			context.IElementImportInstance.ReadFileStreamReference(entity, reader, context);
		}

		public override void UpdateFileStream(GlossaryEntry entity, String fileStreamColumnName, XmlReader reader, ImportContext context)
		{
            context.IElementImportInstance.UpdateFileStream(entity, fileStreamColumnName, reader, context);
        }

		public override void UpdateReferences(GlossaryEntry entity, String oldId, Dictionary<String, String> references, Boolean removeReferences, ImportContext context)
		{		
			context.IElementImportInstance.UpdateReferences(entity, oldId, references, removeReferences, context);
		}

		public override ChildMergeState MergeChildElement(XmlReader xmlReader, EntityIdentifier entityIdentifier, String xmiId, String uuid, String ouid, String cuid, ImportContext context, ElementImportMode parentImportMode)
		{
            var baseMergeState = context.IElementImportInstance.MergeChildElement(xmlReader, entityIdentifier, xmiId, uuid, ouid, cuid, context, parentImportMode);

			// Only these two "already existing" results from the delegate are passed back; any
			// other delegate result is replaced by the checks below.
			if(baseMergeState == ChildMergeState.XmiIdAlreadyExisting ||
				baseMergeState == ChildMergeState.UuidAlreadyExisting)
			{
				return baseMergeState; 
			}

			// Child elements from any namespace other than the configured entities namespace are
			// accepted without further inspection.
			if(xmlReader.NamespaceURI != context.Configuration.EntitiesNamespace)
			{
			    return ChildMergeState.ChildMergedSuccessfully;
			}

			var entityTypeName = GetEntityTypeName(xmlReader);

			// In the entities namespace a child must carry a type name; without one the whole
			// import stops with ImportException. A name that is present is only checked, not used
			// here.
			if (entityTypeName == null)
            {
                throw new ImportException("Child entity must provide a type name.");
			}
         

            return ChildMergeState.ChildMergedSuccessfully;
        }
			
		public override void SetParent(GlossaryEntry entity, Object parent, String parentChildPropertyName, ImportContext context)
		{
            context.IElementImportInstance.SetParent(entity, parent, parentChildPropertyName, context);
        }

		public override Boolean SupportsUniqueIdentifiers(ImportContext context)
		{
			return context.IElementImportInstance.SupportsUniqueIdentifiers(context);
		}

        public override void SetUuid(GlossaryEntry entity, String uuid, ImportContext context)
        {
            context.IElementImportInstance.SetUuid(entity, uuid, context);
        }

        public override String GetUuid(GlossaryEntry entity, ImportContext context)
        {
            return context.IElementImportInstance.GetUuid(entity, context);
        }

        public override void SetOuid(GlossaryEntry entity, String ouid, ImportContext context)
        {
            context.IElementImportInstance.SetOuid(entity, ouid, context);
        }

        public override String GetOuid(GlossaryEntry entity, ImportContext context)
        {
            return context.IElementImportInstance.GetOuid(entity, context);
        }

        public override void SetCuid(GlossaryEntry entity, String cuid, ImportContext context)
        {
            context.IElementImportInstance.SetCuid(entity, cuid, context);
        }

        public override String GetCuid(GlossaryEntry entity, ImportContext context)
        {
            return context.IElementImportInstance.GetCuid(entity, context);
        }

        public override void SetIsStub(GlossaryEntry entity, Boolean value, ImportContext context)
        {
            context.IElementImportInstance.SetIsStub(entity, value, context);
        }

		public override Boolean IsXmiChildElement(String localName, ImportContext context)
		{
			if(context.IElementImportInstance.IsXmiChildElement(localName, context))
			{
				return true;
			}

            return false;
        }

		public override Boolean CheckForModificationsOnTarget(GlossaryEntry entity, ImportContext context, ReplicationPointInformation mergeReplicationPoint)
		{
            // Looks up the revision that was stored for the given replication point, not the
            // latest revision.
            var lastRelevantRevision = entity.GetRevisionByRevisionPointId(context.NHibernateSession, mergeReplicationPoint.Id);

            // A lower stored version means the entity changed after that point. For example, a
            // stored EntityVersion of 3 against a current Version of 5 returns true. With no
            // revision for the point, or equal versions, the method returns false.
            if (lastRelevantRevision != null && lastRelevantRevision.EntityVersion < entity.Version)
            {
                return true;
            }

			return false;
		}

		public override Boolean CheckEqualityOnAttributes(GlossaryEntry entity, Dictionary<String, String> attributes, ImportContext context)
		{
			var attributesToIgnoreByUpdate = this.GetAttributesToIgnoreByUpdate(entity, context);
			
            // Uses the same ignore check as UpdateAttributes, so an ignored description never
            // causes inequality.
            if(ExecuteAttributeMerge("GlossaryEntryDescription", attributesToIgnoreByUpdate))
            {
                if(attributes.ContainsKey("GlossaryEntryDescription"))
			    {				
			        if(entity.GlossaryEntryDescription != attributes["GlossaryEntryDescription"])
					{
						return false;
					}
			    }
			    else
			    {
                    // An absent description attribute is equal only to an empty description, in
                    // line with how GetAttributes and UpdateAttributes treat a missing key.
                    if(entity.GlossaryEntryDescription != String.Empty)
					{
						return false;
					}
			    }
            }		

				// Runs only after the description matched; the shared importer must also report
				// equality for the result to be true.
				if(!context.IElementImportInstance.CheckEqualityOnAttributes(entity, attributes, context))
				{
					return false;
				}
						
            return true;
        }

		public override ComparisionState CheckEqualityOnReferences(GlossaryEntry entity, Dictionary<String, String> references, ImportContext context)
		{
			// Any non-Equal state from the shared importer is returned unchanged; this entity adds
			// no references of its own to compare.
			var additionalRefResult = context.IElementImportInstance.CheckEqualityOnReferences(entity, references, context);
		
			if(additionalRefResult != ComparisionState.Equal)
			{
				return additionalRefResult;
			}
						
            return ComparisionState.Equal;
		}

		public override ComparisionState PerformPreliminaryFileStreamCheck(GlossaryEntry entity, XmlReader reader, ImportContext context)
		{
			// Same pattern as CheckEqualityOnReferences: the delegate's file stream state is the
			// only one considered.
			var additionalFTResult = context.IElementImportInstance.PerformPreliminaryFileStreamCheck(entity, reader, context);
			
			if(additionalFTResult != ComparisionState.Equal)
			{
				return additionalFTResult;
			}	
            return ComparisionState.Equal;
		}

		public override Boolean CheckEqualityOnFileStreams(GlossaryEntry entity, String fileStreamColumnName, XmlReader reader, ImportContext context)
		{
            if(!context.IElementImportInstance.CheckEqualityOnFileStreams(entity, fileStreamColumnName, reader, context))
			{
				return false;
			}
            return true;
		}

		public override Dictionary<String, String> GetAttributes(Dictionary<String, String> xmlAttributes, ImportContext context)
		{
            var attributes = new Dictionary<String, String>();

			// Delegate attributes are copied first. The delegate must not return a
			// GlossaryEntryDescription key, because the Add below would then throw
			// ArgumentException for the duplicate key.
			var additionalAttributes = context.IElementImportInstance.GetAttributes(xmlAttributes, context);
			foreach(var additionalAttribute in additionalAttributes)
			{
				attributes.Add(additionalAttribute.Key, additionalAttribute.Value);
			}


			if(xmlAttributes.ContainsKey("GlossaryEntryDescription"))
			{
				attributes.Add("GlossaryEntryDescription", xmlAttributes["GlossaryEntryDescription"]);
			}
			else
			{
                // The returned dictionary always contains the description key, with an empty
                // string when the XML has none, so later lookups by that key do not fail.
                attributes.Add("GlossaryEntryDescription", String.Empty);
			}

            return attributes;
        }

		public override Dictionary<String, String> GetReferences(Dictionary<String, String> xmlReferences, ImportContext context)
		{
            // Returns a fresh dictionary copied from the delegate's result; this entity
            // contributes no references.
            var references = new Dictionary<String, String>();
			
			var additionalRefs = context.IElementImportInstance.GetReferences(xmlReferences, context);
			foreach(var additionalRef in additionalRefs)
			{
				references.Add(additionalRef.Key, additionalRef.Value);
			}

            return references;
        }

		public override void ReadChildEntities(EntityIdentifier entityIdentifier, ImportContext context)
		{
			context.IElementImportInstance.ReadChildEntities(entityIdentifier, context);
		}

		public override void RemoveChildren(EntityIdentifier entityIdentifier, ImportContext context, ReplicationPointInformation replicationPoint)
		{

			context.IElementImportInstance.RemoveChildren(entityIdentifier, context, replicationPoint);
        }

		public override bool TryGetValue(string attributeName, string attributeValue, ImportContext context, out object value)
		{
			value = null;

			// The description is returned as the raw string with no conversion. Every other name
			// is left to the delegate, whose out value is passed through whether it succeeds or
			// not.
			if (attributeName == "GlossaryEntryDescription")
			{
				value = attributeValue;
				return true;			
			}

			if(context.IElementImportInstance.TryGetValue(attributeName, attributeValue, context, out value))
			{
				return true;
			}

			return false;
        }

		public override Int64 GetLastRevisionId(GlossaryEntry entity, ImportContext context)
        {
            // Reads the latest stored revision through the NHibernate session and returns its
            // GlossaryEntryRevisionPointId. An entity with no revision falls back to the base
            // implementation.
            var lastRevision = entity.GetLastRevision(context.NHibernateSession);
            if (lastRevision != null)
            {
				return lastRevision.GlossaryEntryRevisionPointId;
            }

            return base.GetLastRevisionId(entity, context);
        }

		public override void Initialize(ImportContextBase context)
        {
			// Deleted entities are collected only when the import writes to the database instead
			// of a file and conflicts are set to be marked; in every other mode this method does
			// nothing.
			if(context.Configuration.ImportMode != ImportMode.WriteFile && context.Configuration.ConflictResolutionMode == ConflictResolutionMode.MARK_AS_CONFLICT)
			{
				var deletedRevisions = GlossaryEntryRevisionExtension.GetDeletedEntities(null, context.NHibernateSession, context.TargetProjectUuid);
				foreach (var deletedRevision in deletedRevisions)
				{
					// Each deleted revision becomes an identifier made of the GlossaryEntry type,
					// the entity id and its revision point id; the three string parts are left
					// empty.
					var deletedEntity = new EntityRevisionImportIdentifier(
                        typeof(GlossaryEntry),
						deletedRevision.GlossaryEntryId,
						string.Empty,
						string.Empty,
						string.Empty,
                        deletedRevision.GlossaryEntryRevisionPointId
					);

					context.ImportInformation.AddDeletedEntity(deletedEntity);
				}
			}
        }

		public override System.Collections.Generic.IEnumerable<string> GetReferenceNames(ImportContext context)
		{
            foreach (var item in context.IElementImportInstance.GetReferenceNames(context))
            {
                yield return item;
            }
		}

		public override System.Collections.Generic.IEnumerable<string> GetAttributeNames(ImportContext context)
		{
            // The description name comes first, followed by the delegate's names. Because this is
            // an iterator, the delegate is queried only when the sequence is enumerated.
            yield return "GlossaryEntryDescription";

            foreach (var item in context.IElementImportInstance.GetAttributeNames(context))
            {
                yield return item;
            }
		}

		public override System.Collections.Generic.IEnumerable<string> GetSingleChildCollectionNames(ImportContext context)
		{
            foreach (var item in context.IElementImportInstance.GetSingleChildCollectionNames(context))
            {
                yield return item;
            }
		}

		public override void ResetRequiredReferences(GlossaryEntry entity, ImportContext context)
		{
			context.IElementImportInstance.ResetRequiredReferences(entity, context);
		}

		public override void EnsureAttributeExists(Dictionary<String, String> attributes, ImportContext context) 
		{
			base.EnsureAttributeExists(attributes, context);			
		}

		public override string GetDevianceEntityIdentifier(GlossaryEntry entity, ImportContext context)
		{
			// The entity's Name identifies it in deviance reports, not its id or uuid.
			return entity.Name;
		}
	}
}
