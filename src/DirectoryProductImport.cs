/*
 * Imports DirectoryProduct entities from XML during an export/import run, handing most steps to
 * the shared element importer in context.IElementImportInstance and adding the product's own four
 * attributes: CreationDate, DirectoryDescription, UploadFileSizeLimit and MaxFileSize.
 * GetAttributes normalizes the raw XML attributes, then UpdateAttributes and
 * CheckEqualityOnAttributes apply or compare them. Both skip every name returned by
 * GetAttributesToIgnoreByUpdate, so they always agree on which attributes count. Initialize runs
 * before entities are read and, in non-Apply runs that use Merge conflict resolution, records
 * deleted product revisions in the import information.
 */
using System.Collections.Generic;
using System.Xml;
using NHibernate;
using log4net;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport.Extensions;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using Ixtevo.Objectif.Components.EntityComponent;

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
	/// <summary>
	/// Represents a stand-alone import procedure for the entity DirectoryProduct.
	/// </summary>
	public class DirectoryProductImport : EntityImportBase<DirectoryProduct, ImportContext>
	{
       /// <summary>
       /// Only a Missing result from the shared importer is passed on; any other state it returns
       /// is reported as Fulfilled, since this entity adds no required references of its own.
       /// </summary>
       public override RequiredReferencesState UpdateRequiredReferences(DirectoryProduct entity, object entityId, string oldId, EntityIdentifier parentEntity, string parentChildPropertyName, Dictionary<string, string> references, XmlReader xmlReader, ElementImportMode elementImportMode, ImportContext context)
       {
           if (context.IElementImportInstance.UpdateRequiredReferences(entity, entityId, oldId, parentEntity, parentChildPropertyName, references, xmlReader, elementImportMode, context) == RequiredReferencesState.Missing)
           {
               return RequiredReferencesState.Missing;
           }

            return RequiredReferencesState.Fulfilled;
       }
        
       /// <summary>
       /// The shared importer updates common attributes first, then the four product attributes are
       /// merged. Each one is written only when ExecuteAttributeMerge allows it for the ignore
       /// list. An absent attribute resets the field to null or the enum default, except
       /// CreationDate, which keeps its current value. Malformed text makes the XmlConvert calls
       /// throw a FormatException, leaving the entity partly updated.
       /// </summary>
       public override void UpdateAttributes(DirectoryProduct entity, Dictionary<string, string> attributes, ImportContext context)
       {
           context.IElementImportInstance.UpdateAttributes(entity, attributes, context);

    
           // The entity argument has no effect here, because the override below builds the list
           // from the context alone.
           IList<string> ignoredAttributes = GetAttributesToIgnoreByUpdate(entity, context);
           if ((ExecuteAttributeMerge("CreationDate", ignoredAttributes)) && attributes.ContainsKey("CreationDate") == true)
           {
               // Utc mode converts a value carrying an offset to UTC, so times from different
               // sources compare consistently in CheckEqualityOnAttributes.
               entity.CreationDate = XmlConvert.ToDateTime(attributes["CreationDate"], XmlDateTimeSerializationMode.Utc);
           }

           if (ExecuteAttributeMerge("DirectoryDescription", ignoredAttributes))
           {
               if (attributes.ContainsKey("DirectoryDescription") == true)
               {
                   entity.DirectoryDescription = attributes["DirectoryDescription"];
               }
               else
               {
                   // Clearing on absence matches the equality check, which treats a missing
                   // DirectoryDescription as equal only to null.
                   entity.DirectoryDescription = null;
               }
           }

           if (ExecuteAttributeMerge("UploadFileSizeLimit", ignoredAttributes))
           {
               if (attributes.ContainsKey("UploadFileSizeLimit") == true)
               {
                   entity.UploadFileSizeLimit = context.XmlEnumConvert.ToEnum<UploadFileSizeLimit>(attributes["UploadFileSizeLimit"]);
               }
               else
               {
                   // default(UploadFileSizeLimit) is the enum member with value zero.
                   // GetAttributes already fills in this default's text, so this branch is reached
                   // only when attributes do not come from GetAttributes.
                   entity.UploadFileSizeLimit = default(UploadFileSizeLimit);
               }
           }

           if (ExecuteAttributeMerge("MaxFileSize", ignoredAttributes))
           {
               if (attributes.ContainsKey("MaxFileSize") == true)
               {
                   // XmlConvert parses with the invariant culture, so "1.5" becomes 1.5 under any
                   // locale. It also accepts the XML forms "INF", "-INF" and "NaN".
                   entity.MaxFileSize = XmlConvert.ToDouble(attributes["MaxFileSize"]);
               }
               else
               {
                   entity.MaxFileSize = null;
               }
           }
       } 
       
       public override void ReadFileStreamReference(DirectoryProduct entity, XmlReader reader, ImportContext context)
       {
		    context.IElementImportInstance.ReadFileStreamReference(entity, reader, context);
       }

       public override void UpdateFileStream(DirectoryProduct entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
       {
		    context.IElementImportInstance.UpdateFileStream(entity, fileStreamColumnName, reader, context);
       }
       
       public override void UpdateReferences(DirectoryProduct entity, string oldId, Dictionary<string, string> references, bool removeReferences, ImportContext context)
       {
           context.IElementImportInstance.UpdateReferences(entity, oldId, references, removeReferences, context);
       }

       /// <summary>
       /// The shared importer gets the first chance, and a Merged or MergeSkipped result ends the
       /// call. Elements outside the configured entities namespace are left Unhandled.
       /// Entities-namespace elements without a type name raise ImportException. Named ones are
       /// still Unhandled, because this class merges no child entities of its own.
       /// </summary>
       public override ChildMergeState MergeChildElement(XmlReader xmlReader, EntityIdentifier entityIdentifier, string xmiId, string uuid, string ouid, string cuid, ImportContext context, ElementImportMode parentImportMode)
       {
    	   ChildMergeState result = context.IElementImportInstance.MergeChildElement(xmlReader, entityIdentifier, xmiId, uuid, ouid, cuid, context, parentImportMode);
           if (result == ChildMergeState.Merged || result == ChildMergeState.MergeSkipped) return result;

           if (xmlReader.NamespaceURI != context.Configuration.EntitiesNamespace)
           {
               return ChildMergeState.Unhandled;
           }

           if (GetEntityTypeName(xmlReader) == null)
           {
               throw new ImportException("Child entity must provide a type name.");
           }


           return ChildMergeState.Unhandled;
       }

        public override void SetParent(DirectoryProduct entity, object parent, string parentChildPropertyName, ImportContext context)
        {
    	    context.IElementImportInstance.SetParent(entity, parent, parentChildPropertyName, context);
        }

        public override bool SupportsUniqueIdentifiers(ImportContext context)
        {
            return context.IElementImportInstance.SupportsUniqueIdentifiers(context);
        }

        public override void SetUuid(DirectoryProduct entity, string uuid, ImportContext context)
        {
            context.IElementImportInstance.SetUuid(entity, uuid, context);
        }

        public override string GetUuid(DirectoryProduct entity, ImportContext context)
        {
			return context.IElementImportInstance.GetUuid(entity, context);
        }

        public override void SetOuid(DirectoryProduct entity, string ouid, ImportContext context)
        {
            context.IElementImportInstance.SetOuid(entity, ouid, context);
        }

        public override string GetOuid(DirectoryProduct entity, ImportContext context)
        {
			return context.IElementImportInstance.GetOuid(entity, context);
        }

        public override void SetCuid(DirectoryProduct entity, string cuid, ImportContext context)
        {
            context.IElementImportInstance.SetCuid(entity, cuid, context);
        }

        public override string GetCuid(DirectoryProduct entity, ImportContext context)
        {
			return context.IElementImportInstance.GetCuid(entity, context);
        }

        public override void SetIsStub(DirectoryProduct entity, bool value, ImportContext context)
        {
            context.IElementImportInstance.SetIsStub(entity, value, context);
        }

        /// <summary>
        /// Only the shared importer decides; this type adds no XMI child element names.
        /// </summary>
        public override bool IsXmiChildElement(string localName, ImportContext context)
        {
			if (context.IElementImportInstance.IsXmiChildElement(localName, context))
				return true;

            return false;
        }

        /// <summary>
        /// Finds the revision saved at the replication point and compares its version with the
        /// current one. For example, revision version 3 against entity version 5 returns true,
        /// while equal versions return false. When no revision exists for that point, the entity
        /// counts as unmodified.
        /// </summary>
        public override bool CheckForModificationsOnTarget(DirectoryProduct entity, ImportContext context, ReplicationPointInformation mergeReplicationPoint)
        {
            DirectoryProductRevision entityRevision = entity.GetRevisionByRevisionPointId(context.NHibernateSession, mergeReplicationPoint.Id);
            if (entityRevision != null && entityRevision.EntityVersion < entity.Version)
            {
                // modifications have occured
                return true;
            }
            return false;
        }

        /// <summary>
        /// Uses the same rules as UpdateAttributes, so it returns true exactly when that update
        /// would change none of the four fields. The first difference returns false. The shared
        /// importer's attributes are checked last and only when all product attributes match.
        /// </summary>
        public override bool CheckEqualityOnAttributes(DirectoryProduct entity, Dictionary<string, string> attributes, ImportContext context)
        {
            IList<string> ignoredAttributes = GetAttributesToIgnoreByUpdate(entity, context);
            // A missing CreationDate is never a difference, because UpdateAttributes does not
            // clear it either.
            if ((ExecuteAttributeMerge("CreationDate", ignoredAttributes)) && attributes.ContainsKey("CreationDate") && entity.CreationDate != XmlConvert.ToDateTime(attributes["CreationDate"], XmlDateTimeSerializationMode.Utc))
            {
                return false;
            }

            if (ExecuteAttributeMerge("DirectoryDescription", ignoredAttributes))
            {
                if (attributes.ContainsKey("DirectoryDescription"))
                {
                    if (entity.DirectoryDescription != attributes["DirectoryDescription"])
                    {
                        return false;
                    }
                }
                else if (entity.DirectoryDescription != null)
                {
                    return false;
                }
            }

            if (ExecuteAttributeMerge("UploadFileSizeLimit", ignoredAttributes))
            {
                if (attributes.ContainsKey("UploadFileSizeLimit"))
                {
                    if (entity.UploadFileSizeLimit != context.XmlEnumConvert.ToEnum<UploadFileSizeLimit>(attributes["UploadFileSizeLimit"]))
                    {
                        return false;
                    }
                }
                else if (entity.UploadFileSizeLimit != default(UploadFileSizeLimit))
                {
                    return false;
                }
            }

            if (ExecuteAttributeMerge("MaxFileSize", ignoredAttributes))
            {
                if (attributes.ContainsKey("MaxFileSize"))
                {
                    // The nullable comparison counts a stored null as different from any parsed
                    // number.
                    if (entity.MaxFileSize != XmlConvert.ToDouble(attributes["MaxFileSize"]))
                    {
                        return false;
                    }
                }
                else if (entity.MaxFileSize != null)
                {
                    return false;
                }
            }

			if (!context.IElementImportInstance.CheckEqualityOnAttributes(entity, attributes, context))
				return false;
            
			return true;
        }

        public override ComparisionState CheckEqualityOnReferences(DirectoryProduct entity, Dictionary<string, string> references, ImportContext context)
        {
			// Both paths yield the shared importer's result unchanged; the entity has no
			// references of its own to compare.
			ComparisionState result = context.IElementImportInstance.CheckEqualityOnReferences(entity, references, context);
			if (result != ComparisionState.Undefined)
				return result;

		    return ComparisionState.Undefined;
        }
        
        public override ComparisionState PerformPreliminaryFileStreamCheck(DirectoryProduct entity, XmlReader reader, ImportContext context)
        {
			ComparisionState result = context.IElementImportInstance.PerformPreliminaryFileStreamCheck(entity, reader, context);
			if (result != ComparisionState.Undefined)
				return result;

		    return ComparisionState.Undefined;
        }

        public override bool CheckEqualityOnFileStreams(DirectoryProduct entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
        {
			if (!context.IElementImportInstance.CheckEqualityOnFileStreams(entity, fileStreamColumnName, reader, context))
				return false;

            return true;
        }

        /// <summary>
        /// Builds a new dictionary from the shared importer's attributes plus the four product
        /// attributes copied from the raw XML. Dictionary.Add throws ArgumentException if the
        /// shared result already holds one of these keys.
        /// </summary>
        public override Dictionary<string,string> GetAttributes(Dictionary<string,string> xmlAttributes, ImportContext context)
        {
		    Dictionary<string,string> result = new Dictionary<string,string>();

            foreach (KeyValuePair<string,string> entry in context.IElementImportInstance.GetAttributes(xmlAttributes, context))
            {
            		result.Add(entry.Key, entry.Value);
            }

		    ///Extension Point: Start
			///Customer specific code beyond this location. Do not delete this comment!
					if ( xmlAttributes.ContainsKey("CreationDate") )
					{
						result.Add("CreationDate", xmlAttributes["CreationDate"]);
					}
					if ( xmlAttributes.ContainsKey("DirectoryDescription") )
					{
						result.Add("DirectoryDescription", xmlAttributes["DirectoryDescription"]);
					}
					// UploadFileSizeLimit is always present in the result. When missing from the
					// XML, it gets the string form of the enum default, so later steps see an
					// explicit default value rather than an absence.
					if ( xmlAttributes.ContainsKey("UploadFileSizeLimit") )
					{
						result.Add("UploadFileSizeLimit", xmlAttributes["UploadFileSizeLimit"]);
					}
					else
					{
						var enumValue = context.XmlEnumConvert.ToString(default(UploadFileSizeLimit));
						result.Add("UploadFileSizeLimit", enumValue);
					}
					if ( xmlAttributes.ContainsKey("MaxFileSize") )
					{
						result.Add("MaxFileSize", xmlAttributes["MaxFileSize"]);
					}
		    ///Extension Point: End

            return result;
        }

        /// <summary>
        /// Only the shared importer's references are copied; DirectoryProduct adds none.
        /// </summary>
        public override Dictionary<string,string> GetReferences(Dictionary<string, string> xmlReferences, ImportContext context)
        {
            Dictionary<string, string> result = new Dictionary<string, string>();

            foreach (KeyValuePair<string, string> entry in context.IElementImportInstance.GetReferences(xmlReferences, context))
            {
                result.Add(entry.Key, entry.Value);
            }

			///Extension Point: Start
			///Customer specific code beyond this location. Do not delete this comment!
			///Extension Point: End

            return result;
        }


        public override void ReadChildEntities(EntityIdentifier entityIdentifier, ImportContext context)
        {
	    	context.IElementImportInstance.ReadChildEntities(entityIdentifier, context);
        }

		public override void RemoveChildren(EntityIdentifier entityIdentifier, ImportContext context, ReplicationPointInformation replicationPoint)
		{
			context.IElementImportInstance.RemoveChildren(entityIdentifier, context, replicationPoint);
		}

        /// <summary>
        /// Names match case-sensitively. The four product attributes are parsed with the same
        /// conversions as UpdateAttributes, and any other name goes to the shared importer. A
        /// malformed value throws instead of returning false.
        /// </summary>
        public override bool TryGetValue(string attributeName, string attributeValue, ImportContext context, out object value)
        {
            // An out parameter must be assigned on every path; null is what the caller gets when
            // no attribute matches and the shared importer sets nothing else.
            value = null;
            if (attributeName == "CreationDate")
            {
                value = XmlConvert.ToDateTime(attributeValue, XmlDateTimeSerializationMode.Utc);
                return true;
            }
            if (attributeName == "DirectoryDescription")
            {
                value = attributeValue;
                return true;
            }
            if (attributeName == "UploadFileSizeLimit")
            {
                value = context.XmlEnumConvert.ToEnum<UploadFileSizeLimit>(attributeValue); 
                return true;
            }
            if (attributeName == "MaxFileSize")
            {
                value = XmlConvert.ToDouble(attributeValue);
                return true;
            }

            if (context.IElementImportInstance.TryGetValue(attributeName, attributeValue, context, out value) == true)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// The newest revision's revision point id is used. The base implementation supplies the
        /// answer only when the entity has no revisions yet.
        /// </summary>
        public override long GetLastRevisionId(DirectoryProduct entity, ImportContext context)
        {
            var entityRevision = entity.GetLastRevision(context.NHibernateSession);

            if (entityRevision != null)
            {
                return entityRevision.DirectoryProductRevisionPointId;
            }

            return base.GetLastRevisionId(entity, context);
        }

        public override void Initialize(ImportContextBase context)
        {
			///Extension Point: Start
			///Customer specific code beyond this location. Do not delete this comment!
			///Extension Point: End

            if (context.Configuration.ImportMode != ImportMode.Apply && context.Configuration.ConflictResolutionMode == ConflictResolutionMode.Merge)
            {
                EntityEnumerable<DirectoryProductRevision> deletedProducts = DirectoryProductRevisionExtension.GetDeletedEntities(null, context.NHibernateSession, context.TargetProjectUuid);

                foreach (var deletedProduct in deletedProducts)
                {
                    // Deleted revisions carry no uuid, ouid or cuid, so empty strings are passed.
                    // The identifier uses the product id and its revision point id.
                    EntityRevisionImportIdentifier entry = new EntityRevisionImportIdentifier(typeof(DirectoryProduct), deletedProduct.DirectoryProductId, string.Empty, string.Empty, string.Empty, deletedProduct.DirectoryProductRevisionPointId);
                    context.ImportInformation.AddDeletedEntity(entry);
                }
            }
        }

        public override IEnumerable<string> GetReferenceNames(ImportContext context)
        {
            // As an iterator, the shared importer is not queried until the caller starts
            // enumerating.
            IEnumerable<string> names = context.IElementImportInstance.GetReferenceNames(context);
            foreach (string name in names)
            {
                yield return name;
            }

			///Extension Point: Start
			///Customer specific code beyond this location. Do not delete this comment!
			///Extension Point: End
        }

        /// <summary>
        /// The four product attribute names always come first, in a fixed order. The shared
        /// importer is asked for its names only once enumeration moves past the fourth.
        /// </summary>
        public override IEnumerable<string> GetAttributeNames(ImportContext context)
        {
			yield return "CreationDate";
			yield return "DirectoryDescription";
			yield return "UploadFileSizeLimit";
			yield return "MaxFileSize";

			IEnumerable<string> names = context.IElementImportInstance.GetAttributeNames(context);
            foreach (string name in names)
            {
                yield return name;
            }

			///Extension Point: Start
			///Customer specific code beyond this location. Do not delete this comment!
			///Extension Point: End
        }

        /// <summary>
        /// Only the shared importer's single-child collection names are returned lazily;
        /// DirectoryProduct adds none.
        /// </summary>
        public override IEnumerable<string> GetSingleChildCollectionNames(ImportContext context)
        {
            IEnumerable<string> names = context.IElementImportInstance.GetSingleChildCollectionNames(context);
            foreach (string name in names)
            {
                yield return name;
            }

			///Extension Point: Start
			///Customer specific code beyond this location. Do not delete this comment!
			///Extension Point: End
        }

        public override void ResetRequiredReferences(DirectoryProduct entity, ImportContext context)
        {
            context.IElementImportInstance.ResetRequiredReferences(entity, context);
        }

		/// <summary>
		/// Does no product-specific checking and relies entirely on the base class.
		/// </summary>
		public override void EnsureAttributeExists(Dictionary<string, string> attributes, ImportContext context)
		{
			base.EnsureAttributeExists(attributes, context);
		}

        /// <summary>
        /// The entity instance is not passed on, so the ignore list depends only on the context.
        /// UpdateAttributes and CheckEqualityOnAttributes both call this, so they skip the same
        /// attributes.
        /// </summary>
        public override IList<string> GetAttributesToIgnoreByUpdate(object entityInstance, ImportContextBase context)
        {
            var addedAttributesForIgnore = FileSizeLimitImportExtension.GetAttributesToIgnoreByImport(context);
            return addedAttributesForIgnore;
        }
	}
}
