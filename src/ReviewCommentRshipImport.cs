/*
 * Imports ReviewCommentRship entities from XML into an NHibernate-backed store. It adds three own
 * attributes (CumulativeReviewComments, IsNecessary, Comment) and one reference
 * (MultiReviewComment) on top of the shared IDependsRelationship importer, which it reaches
 * through the import context. Most methods call that shared importer and then handle the own
 * members, though some equality checks and name lists put the own members first. Revision rows
 * read through the context's NHibernate session drive modification detection and last-revision
 * lookup. Initialize registers deleted entities before import.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.XPath;
using NHibernate;
using NHibernate.Linq;
using System.Collections;
using System.Diagnostics.CodeAnalysis;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
    /// <summary>
    /// Importer for ReviewCommentRship with no fields of its own, so every piece of state it reads
    /// or writes comes through the ImportContext passed to each call.
    /// </summary>
    [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", MessageId="System.Xml.XmlSerializer", @Scope="type", Justification="Need to use Xml Serialiser for backward compatibility of export files")] 	[SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", MessageId="NHibernate.Mapping.Attributes.FetchMode", @Scope="type", Justification="Used in third party code")] 	[SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", MessageId="NHibernate.Mapping.Attributes.CascadeStyle", @Scope="type", Justification="Used in the third party code")] 	[SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", MessageId="System.Globalization.TimeZoneInfo", @Scope="type", Justification="Used Time Zone Info to distinguish between Standard and Daylight time")]     public class ReviewCommentRshipImport : EntityImportBase<ReviewCommentRship, ImportContext>
    {        
		/// <summary>
		/// This type adds no required references itself, so the shared importer's answer alone
		/// decides: Requested passes through unchanged and any other state is reported as Executed.
		/// </summary>
		public override RequiredReferencesState UpdateRequiredReferences( ReviewCommentRship entity, object entityId, string oldId, EntityIdentifier parentEntity, 
         string parentChildPropertyName, Dictionary<string, string> references, XmlReader xmlReader, ElementImportMode elementImportMode, ImportContext context) 
        {     
			if (context.IDependsRelationshipImportInstance.UpdateRequiredReferences(entity, entityId, oldId, parentEntity, parentChildPropertyName , references, xmlReader, elementImportMode, context) == RequiredReferencesState.Requested)
			{
				return RequiredReferencesState.Requested;
			} 			

			return RequiredReferencesState.Executed; 

        }

        /// <summary>
        /// For each own attribute not on the ignore list, copies the incoming value or resets it to
        /// its default when the key is absent, so a missing Comment clears an existing comment to
        /// null and a missing IsNecessary sets it to false.
        /// </summary>
        public override void UpdateAttributes(ReviewCommentRship entity, Dictionary<string, string> attributes, ImportContext context)
        {	
			context.IDependsRelationshipImportInstance.UpdateAttributes( entity, attributes, context);
			// The ignore list is fetched once and reused for all three attribute checks below.
			IList<string> attributesToIgnoreByUpdate = this.GetAttributesToIgnoreByUpdate(entity, context);
			if (this.ExecuteAttributeMerge(@"CumulativeReviewComments", attributesToIgnoreByUpdate))
			{
				if (attributes.ContainsKey(@"CumulativeReviewComments")) 
				{
					entity.CumulativeReviewComments = attributes["CumulativeReviewComments"];
				} 
				else
				{ 
					entity.CumulativeReviewComments = null;
				}
			}
			if (this.ExecuteAttributeMerge(@"IsNecessary", attributesToIgnoreByUpdate))
			{
				if (attributes.ContainsKey(@"IsNecessary")) 
				{
					// XmlConvert.ToBoolean accepts "true", "false", "1" or "0" and throws a
					// FormatException on any other text, which aborts the whole update.
					entity.IsNecessary = XmlConvert.ToBoolean(attributes["IsNecessary"]);
				} 
				else
				{ 
					entity.IsNecessary = false;
				}
			}
			if (this.ExecuteAttributeMerge(@"Comment", attributesToIgnoreByUpdate))
			{
				if (attributes.ContainsKey(@"Comment")) 
				{
					entity.Comment = attributes["Comment"];
				} 
				else
				{ 
					entity.Comment = null;
				}
			}			

        }

        /// <summary>
        /// File stream reading is handed entirely to the shared importer; this type declares no
        /// file-stream columns of its own.
        /// </summary>
        public override void ReadFileStreamReference(ReviewCommentRship entity, XmlReader reader, ImportContext context)
        {	
			context.IDependsRelationshipImportInstance.ReadFileStreamReference( entity, reader, context);

        }

        public override void UpdateFileStream(ReviewCommentRship entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
        {	
			context.IDependsRelationshipImportInstance.UpdateFileStream( entity, fileStreamColumnName, reader, context);

        }

        /// <summary>
        /// Resolves the MultiReviewComment reference from its old id in the export to the entity
        /// already created by the MultiReviewComment importer in this run.
        /// </summary>
        public override void UpdateReferences(ReviewCommentRship entity, string oldId, Dictionary<string, string> references, bool removeReferences, ImportContext context)
        {	
			context.IDependsRelationshipImportInstance.UpdateReferences( entity,  oldId, references , removeReferences, context);
			if (references.ContainsKey(@"MultiReviewComment"))
			{
				string referenceString = references[@"MultiReviewComment"]; 
				
				// A key that is present but carries a null value leaves the current reference
				// untouched, unlike an absent key with removeReferences set.
				if (referenceString != null)
				{
					MultiReviewComment newReference = context.MultiReviewCommentImportInstance.QueryNewEntityForOldId(referenceString, context);  
					if (newReference != null)
					{                                 
						entity.MultiReviewComment = newReference;
					}
					else
					{
						// When the target is not yet imported, the old id is recorded as a missing
						// reference for this entity and property, and the current reference is
						// left unchanged.
						context.AddMissingReferenceAttribute(referenceString, entity, oldId, @"MultiReviewComment");
					}
				}
			}
			else if (removeReferences)
			{
					// Reached only when the key is absent and removeReferences is true; with
					// removeReferences false an absent key keeps the existing reference.
					entity.MultiReviewComment = null;
			}

        }

 

        /// <summary>
        /// Returns the shared importer's state when it finished the merge or could not find the
        /// parent. Otherwise it checks the element's namespace and type name, and because this type
        /// has no child collections of its own, every remaining path ends in NotMerged or an
        /// exception.
        /// </summary>
        public override ChildMergeState MergeChildElement( XmlReader xmlReader, EntityIdentifier entityIdentifier, string xmiId, 
            string uuid, string ouid, string cuid, ImportContext context, ElementImportMode parentImportMode)
        {    

			ChildMergeState state = context.IDependsRelationshipImportInstance.MergeChildElement(xmlReader, entityIdentifier,  xmiId,  uuid,  ouid,  cuid,  context, parentImportMode); 
			if (state == ChildMergeState.MergeCompleted || state == ChildMergeState.ParentEntityNotFound)
			{
				return state;
			}

            if (xmlReader.NamespaceURI != context.Configuration.EntitiesNamespace)
            {
                return ChildMergeState.NotMerged;
            }
            
            string typeName = this.GetEntityTypeName(xmlReader);

            if (typeName == null)
            {
                // An element in the entities namespace with no type name is treated as malformed
                // input and stops the import rather than being skipped.
                throw new ImportException("Child entity must provide a type name.");
            }

            if (xmlReader.LocalName == null)
            {
                return ChildMergeState.NotMerged;
            }
			return ChildMergeState.NotMerged; 
        }

        public override void SetParent(ReviewCommentRship entity, object parent, string parentChildPropertyName, ImportContext context)
        {
            context.IDependsRelationshipImportInstance.SetParent(entity, parent, parentChildPropertyName, context); 
			      
             
			
        }

        public override bool SupportsUniqueIdentifiers(ImportContext context)
        { 
			return context.IDependsRelationshipImportInstance.SupportsUniqueIdentifiers(context); 

        }

        /// <summary>
        /// Identifier and stub accessors from here on all forward unchanged to the shared importer;
        /// nothing is stored on this class.
        /// </summary>
        public override void SetUuid(ReviewCommentRship entity, string uuid, ImportContext context)
        {
			context.IDependsRelationshipImportInstance.SetUuid(entity, uuid, context);

        }

        public override string GetUuid(ReviewCommentRship entity, ImportContext context)
        {
			return context.IDependsRelationshipImportInstance.GetUuid(entity, context);

        }

        public override void SetOuid(ReviewCommentRship entity, string ouid, ImportContext context)
        {
			context.IDependsRelationshipImportInstance.SetOuid(entity, ouid, context);

        }

        public override string GetOuid(ReviewCommentRship entity, ImportContext context)
        {
			return context.IDependsRelationshipImportInstance.GetOuid(entity, context);

        }

        public override void SetCuid(ReviewCommentRship entity, string cuid, ImportContext context)
        {
			context.IDependsRelationshipImportInstance.SetCuid(entity, cuid, context);

        }

        public override string GetCuid(ReviewCommentRship entity, ImportContext context)
        {
			return context.IDependsRelationshipImportInstance.GetCuid(entity, context);

        }

        public override void SetIsStub(ReviewCommentRship entity, bool value, ImportContext context)
        {
			context.IDependsRelationshipImportInstance.SetIsStub(entity, value, context);

        }

        public override bool IsXmiChildElement(string localName, ImportContext context)
        {
			// Only the shared importer's child element names are recognised, since this type
			// defines none.
			if (context.IDependsRelationshipImportInstance.IsXmiChildElement(localName,context)) {return true;}
			 
            return false;
        }

        /// <summary>
        /// Looks up the revision recorded at the merge replication point and reports a change when
        /// the entity has moved past it: a revision with EntityVersion 3 and a current Version of 5
        /// gives true. If no revision exists, the result is false.
        /// </summary>
        public override bool CheckForModificationsOnTarget(ReviewCommentRship entity, ImportContext context, ReplicationPointInformation mergeReplicationPoint)
        {
            ReviewCommentRshipRevision revision = entity.GetRevisionByRevisionPointId(context.NHibernateSession, mergeReplicationPoint.Id);
            if (revision != null && revision.EntityVersion < entity.Version)
            {
				return true;
            }
            return false; 
			
        }

        /// <summary>
        /// Mirrors UpdateAttributes so that an absent attribute counts as equal only to the default
        /// (null text or false). Ignored attributes are not compared, own attributes are checked
        /// before the shared ones, and the first mismatch returns false.
        /// </summary>
        public override bool CheckEqualityOnAttributes(ReviewCommentRship entity, Dictionary<string, string> attributes, ImportContext context)
        {
			IList<string> attributesToIgnoreByUpdate = this.GetAttributesToIgnoreByUpdate(entity, context); 			 
			if ( this.ExecuteAttributeMerge(@"CumulativeReviewComments", attributesToIgnoreByUpdate)) 
			{
				if ( attributes.ContainsKey(@"CumulativeReviewComments"))
				{
					// String inequality here compares values ordinally, so a change of letter case
					// alone counts as different.
					if (entity.CumulativeReviewComments != attributes[@"CumulativeReviewComments"]) {return false;}

				}
				else 
				{
					if (entity.CumulativeReviewComments != null) {return false;}		
				}
			}

			if ( this.ExecuteAttributeMerge(@"IsNecessary", attributesToIgnoreByUpdate)) 
			{
				if ( attributes.ContainsKey(@"IsNecessary"))
				{
					// Parsing uses the same rules as UpdateAttributes, so unparsable text throws
					// here too instead of returning false.
					if (entity.IsNecessary != XmlConvert.ToBoolean(attributes[@"IsNecessary"])) {return false;}

				}
				else 
				{
					if (entity.IsNecessary) {return false;}		
				}
			}

			if ( this.ExecuteAttributeMerge(@"Comment", attributesToIgnoreByUpdate)) 
			{
				if ( attributes.ContainsKey(@"Comment"))
				{
					if (entity.Comment != attributes[@"Comment"]) {return false;}

				}
				else 
				{
					if (entity.Comment != null) {return false;}		
				}
			}

		    if ( ! context.IDependsRelationshipImportInstance.CheckEqualityOnAttributes( entity, attributes, context)) {return false;}

		     
			
            return true; 
        }

        /// <summary>
        /// Compares the MultiReviewComment reference by resolved Id, not by instance. It returns
        /// NeedsRecheck when the old id cannot yet be mapped to an imported entity, and it consults
        /// the shared importer only after the own reference matched.
        /// </summary>
        public override ComparisionState CheckEqualityOnReferences(ReviewCommentRship entity, Dictionary<string, string> references, ImportContext context)
        {
			if ( references.ContainsKey(@"MultiReviewComment"))
			{
				string referenceString = references[@"MultiReviewComment"];			 
				// This test runs before the null check on the value, so a present key with a null
				// value still reports DifferentValues when the entity has no reference.
				if ( entity.MultiReviewComment == null)
				{
					return  ComparisionState.DifferentValues;
				}
				
				if ( referenceString != null)
				{
					MultiReviewComment multiReviewComment = context.MultiReviewCommentImportInstance.QueryNewEntityForOldId(referenceString, context);
					if ( multiReviewComment == null)
					{
						return ComparisionState.NeedsRecheck;				
					}
					
					if (entity.MultiReviewComment.Id != multiReviewComment.Id)
					{
						return ComparisionState.DifferentValues;						
					}	
				}
			}
			else
			{
				// An absent key means no reference is expected, so any existing reference counts
				// as a difference.
				if ( entity.MultiReviewComment != null)
				{
					return ComparisionState.DifferentValues;
				}
			}
			 
			// use result of base class as return value if base class didn't find out that comparison failed			
			ComparisionState comparisonResult;  
			comparisonResult = context.IDependsRelationshipImportInstance.CheckEqualityOnReferences( entity, references, context);
			if (comparisonResult != ComparisionState.EqualValues)
			{
				return comparisonResult;
			} 

            return ComparisionState.EqualValues;
        }

        /// <summary>
        /// No file-stream columns are added here, so the preliminary check result comes entirely
        /// from the shared importer.
        /// </summary>
        public override ComparisionState PerformPreliminaryFileStreamCheck(ReviewCommentRship entity, XmlReader reader, ImportContext context)
        {
			// use result of base class as return value if base class didn't find out that comparison failed	
			ComparisionState comparisonResult;			   
			comparisonResult = context.IDependsRelationshipImportInstance.PerformPreliminaryFileStreamCheck( entity, reader, context);
			if (comparisonResult != ComparisionState.EqualValues)
			{
				return comparisonResult;
			} 

            return ComparisionState.EqualValues;
        }

        public override bool CheckEqualityOnFileStreams(ReviewCommentRship entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
        {
			// Equality on file streams is decided by the shared importer alone.
			if ( ! context.IDependsRelationshipImportInstance.CheckEqualityOnFileStreams( entity, fileStreamColumnName, reader, context)){return false;}
			
            return true;
        }

        /// <summary>
        /// Builds a fresh dictionary from the shared importer's attributes plus the own ones taken
        /// from the raw XML attributes. Dictionary.Add throws ArgumentException if the shared
        /// importer already returned one of these keys.
        /// </summary>
        public override Dictionary<string,string> GetAttributes(Dictionary<string, string> xmlAttributes, ImportContext context)
        {		  
			Dictionary<string, string> returnValue = new Dictionary<string, string>();
			foreach (KeyValuePair<string, string> attribute in context.IDependsRelationshipImportInstance.GetAttributes(xmlAttributes, context ))
			{
				returnValue.Add(attribute.Key, attribute.Value);
			}			
            if (xmlAttributes.ContainsKey("CumulativeReviewComments"))
            {
                returnValue.Add("CumulativeReviewComments", xmlAttributes["CumulativeReviewComments"]);
            }
            if (xmlAttributes.ContainsKey("IsNecessary"))
            {
                returnValue.Add("IsNecessary", xmlAttributes["IsNecessary"]);
            }
            else
            {
                // IsNecessary is always present in the result, defaulting to "false", so callers
                // fed from here never take the missing-key branch for it.
                returnValue.Add("IsNecessary", XmlConvert.ToString(false));
            }
            if (xmlAttributes.ContainsKey("Comment"))
            {
                returnValue.Add("Comment", xmlAttributes["Comment"]);
            }
			
			
            return returnValue; 
        }

        /// <summary>
        /// Copies the shared references and then adds MultiReviewComment only when it appears in
        /// the XML. Its absence is what lets UpdateReferences clear the reference when
        /// removeReferences is set.
        /// </summary>
        public override Dictionary<string,string> GetReferences(Dictionary<string, string> xmlReferences, ImportContext context)
        {	
			Dictionary<string, string> returnValue = new Dictionary<string, string>();
			foreach (KeyValuePair<string, string> reference in context.IDependsRelationshipImportInstance.GetReferences(xmlReferences, context ))
			{
				returnValue.Add(reference.Key, reference.Value);
			}            
            if (xmlReferences.ContainsKey("MultiReviewComment"))
            {
                returnValue.Add("MultiReviewComment", xmlReferences["MultiReviewComment"]);
            }
			
			
            return returnValue; 
        }

		public override void ReadChildEntities(EntityIdentifier entityIdentifier, ImportContext context)
		{
        	// Child entity reading and removal are delegated unchanged, since this type has no
        	// children of its own.
        	context.IDependsRelationshipImportInstance.ReadChildEntities( entityIdentifier, context);
						 
        }

		public override void RemoveChildren(EntityIdentifier entityIdentifier, ImportContext context, ReplicationPointInformation replicationPoint)
		{
        	context.IDependsRelationshipImportInstance.RemoveChildren( entityIdentifier, context, replicationPoint);
						 
        }


        /// <summary>
        /// Converts an attribute's text to its typed value: strings for the two text attributes and
        /// a bool for IsNecessary, which throws FormatException on unparsable text. Unknown names
        /// are passed to the shared importer, whose answer is returned.
        /// </summary>
        public override bool TryGetValue(string attributeName, string attributeValue, ImportContext context, out object value)
        {                       
            value = null;
            if (attributeName == "CumulativeReviewComments")
            {
                value = attributeValue;
                return true;
            }
            if (attributeName == "IsNecessary")
            {
                value = XmlConvert.ToBoolean(attributeValue);
                return true;
            }
            if (attributeName == "Comment")
            {
                value = attributeValue;
                return true;
            }
			if (context.IDependsRelationshipImportInstance.TryGetValue(attributeName, attributeValue, context,  out value)) {return true;}
			          
            
            return false;
        }

        /// <summary>
        /// Returns the revision point id of the entity's latest revision, falling back to the base
        /// implementation when the entity has no revision yet.
        /// </summary>
        public override long GetLastRevisionId(ReviewCommentRship entity, ImportContext context)
        {
            ReviewCommentRshipRevision revision = entity.GetLastRevision(context.NHibernateSession);
            if (revision != null)
            {
                return revision.ReviewCommentRshipRevisionPointId;
            }
            return base.GetLastRevisionId(entity, context);
        }

        public override void Initialize(ImportContextBase context)
        {
			// Deleted entities are registered only when merging with default conflict resolution;
			// a NoMerge import or any other resolution mode skips this step.
			if (context.Configuration.ImportMode != ImportMode.NoMerge && context.Configuration.ConflictResolutionMode == ConflictResolutionMode.Default)
			{
				foreach(ReviewCommentRshipRevision revision in ReviewCommentRshipRevisionExtension.GetDeletedEntities(null, context.NHibernateSession, context.TargetProjectUuid))
				{
					// Each deleted entity is identified by its type, its id and the revision point
					// id of its deleting revision, with the three string identifiers left empty.
					EntityRevisionImportIdentifier identifier = new EntityRevisionImportIdentifier(typeof(ReviewCommentRship), revision.ReviewCommentRshipId, String.Empty, String.Empty, String.Empty, revision.ReviewCommentRshipRevisionPointId); 
						
					context.ImportInformation.AddDeletedEntity(identifier);
				}
			}

        } 

        /// <summary>
        /// Lazily yields the shared importer's reference names first, then MultiReviewComment, so
        /// the shared importer is only queried when the sequence is enumerated.
        /// </summary>
        public override IEnumerable<string> GetReferenceNames(ImportContext context)
        {		
			foreach ( string value in context.IDependsRelationshipImportInstance.GetReferenceNames(context) )
			{
				yield return value;
			}
			 
            yield return @"MultiReviewComment";
        }

        /// <summary>
        /// Unlike GetReferenceNames, the own attribute names come first and the shared importer's
        /// names follow.
        /// </summary>
        public override IEnumerable<string> GetAttributeNames(ImportContext context)
        {
			yield return @"CumulativeReviewComments"; 
			yield return @"IsNecessary"; 
			yield return @"Comment"; 
			
			foreach ( string value in context.IDependsRelationshipImportInstance.GetAttributeNames(context) )
			{
				yield return value;
			}
        } 

        /// <summary>
        /// No single-child collections are added here, so only the shared importer's names are
        /// yielded.
        /// </summary>
        public override IEnumerable<string> GetSingleChildCollectionNames(ImportContext context)
        {	
			foreach ( string value in context.IDependsRelationshipImportInstance.GetSingleChildCollectionNames(context) )
			{
				yield return value;
			}
        }

        public override void ResetRequiredReferences(ReviewCommentRship entity, ImportContext context)
        {	
			// Resetting required references is left entirely to the shared importer.
			context.IDependsRelationshipImportInstance.ResetRequiredReferences( entity, context);

        }
		/// <summary>
		/// Adds nothing beyond the base implementation; the own attributes rely on GetAttributes
		/// and the default handling in the update and equality methods.
		/// </summary>
		public override void EnsureAttributeExists (Dictionary<string, string> attributes, ImportContext context)
		{
			base.EnsureAttributeExists (attributes, context);
		}
    }
}
