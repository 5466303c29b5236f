/*
 * Imports EmployeeDataAuthorization entities from XML element data by overriding the hooks of a
 * generic entity import base. GetAttributes turns raw XML attributes into a dictionary with both
 * boolean flags, filling missing ones with false. UpdateAttributes writes that dictionary into the
 * entity and CheckEqualityOnAttributes compares against it, and both treat a missing key as false,
 * so the three must stay in step. The single reference AuthorizedForDatabaseUser holds an old id
 * that is resolved through the context's DatabaseUserImportInstance. The entity has no children,
 * file streams or required references, so those hooks do nothing or return fixed results.
 */
using System.Collections.Generic;
using System.Xml;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using log4net;

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
	public class EmployeeDataAuthorizationImport : EntityImportBase<EmployeeDataAuthorization, ImportContext> 
	{
        /// <summary>
        /// Returns Finished at once, so no reference of this entity ever holds back its import.
        /// </summary>
        public override RequiredReferencesState UpdateRequiredReferences(EmployeeDataAuthorization entity, object entityId, string oldId, EntityIdentifier parentEntity, string parentChildPropertyName, Dictionary<string, string> references, XmlReader xmlReader, ElementImportMode elementImportMode, ImportContext context)
        {
            return RequiredReferencesState.Finished; 
        }
        
        
        
        /// <summary>
        /// Each flag is written only when ExecuteAttributeMerge allows it for the ignore list from
        /// GetAttributesToIgnoreByUpdate. A key absent from the dictionary resets the flag to false
        /// rather than keeping the current value, which matches the default that GetAttributes
        /// inserts.
        /// </summary>
        public override void UpdateAttributes(EmployeeDataAuthorization entity, Dictionary<string, string> attributes, ImportContext context) 
        {
			var attributesToIgnore = GetAttributesToIgnoreByUpdate(entity, context);

			// merge Attributes
            if (ExecuteAttributeMerge("CanAccessEmployeePresence", attributesToIgnore))
            {
				if (attributes.ContainsKey("CanAccessEmployeePresence"))
				{
					// XmlConvert.ToBoolean accepts only the XML Schema forms true, false, 1 and 0
					// and throws FormatException otherwise. A bad second value therefore aborts
					// after the first flag has already been set.
					entity.CanAccessEmployeePresence = XmlConvert.ToBoolean(attributes["CanAccessEmployeePresence"]);
				}
				else
				{
					entity.CanAccessEmployeePresence = false;
				}
            }

            if (ExecuteAttributeMerge("CanEditEmployeeCalendar", attributesToIgnore))
            {
				if (attributes.ContainsKey("CanEditEmployeeCalendar"))
				{
					entity.CanEditEmployeeCalendar = XmlConvert.ToBoolean(attributes["CanEditEmployeeCalendar"]);
				}
				else
				{
					entity.CanEditEmployeeCalendar = false;
				}
            }

        }
        
     
            
        public override void ReadFileStreamReference(EmployeeDataAuthorization entity, XmlReader reader, ImportContext context) 
        {
        }
        
        public override void UpdateFileStream(EmployeeDataAuthorization entity, string fileStreamColumnName, XmlReader reader, ImportContext context) 
        {
        }
        
        /// <summary>
        /// Three cases apply. A present key with a non-null id either assigns the resolved user or
        /// reports a missing reference. A present key with a null value leaves the property
        /// unchanged. An absent key clears the property only when removeReferences is true.
        /// </summary>
        public override void UpdateReferences(EmployeeDataAuthorization entity, string oldId, Dictionary<string, string> references, bool removeReferences, ImportContext context) 
        {

            if (references.ContainsKey("AuthorizedForDatabaseUser"))
            {				
                var AuthorizedForDatabaseUserReference = references["AuthorizedForDatabaseUser"];
                if (AuthorizedForDatabaseUserReference != null)
                {
                    // Maps the old id taken from the XML to the DatabaseUser created in this
                    // import; null means no such entity is known to the importer.
                    var AuthorizedForDatabaseUserEntry = context.DatabaseUserImportInstance.QueryNewEntityForOldId(AuthorizedForDatabaseUserReference, context);
                    if (AuthorizedForDatabaseUserEntry != null)
                    {
						entity.AuthorizedForDatabaseUser = AuthorizedForDatabaseUserEntry;
                    }
                    else
                    {
						// Instead of failing, hands the old id, the entity, its old id and the
						// property name to the context, and leaves the property as it was.
						context.AddMissingReferenceAttribute(AuthorizedForDatabaseUserReference, entity, oldId, "AuthorizedForDatabaseUser");
                    }
                    
                }
            }
            else if (removeReferences)
            {
				entity.AuthorizedForDatabaseUser = null;
            }
        }
        
        /// <summary>
        /// A child from a foreign namespace gets a stub. A child in the entities namespace must
        /// carry a type name or ImportException is thrown. With a type name it still returns
        /// StubNeeded, so every child that does not throw is stubbed.
        /// </summary>
        public override ChildMergeState MergeChildElement(
            XmlReader xmlReader,
            EntityIdentifier entityIdentifier,
            string xmiId,
            string uuid,
            string ouid,
            string cuid,
            ImportContext context,
            ElementImportMode parentImportMode)
        {
            if (xmlReader.NamespaceURI != context.Configuration.EntitiesNamespace)
            {
                // Child is from another namespace so it can be made a stub.
                return ChildMergeState.StubNeeded;
            }

			var entityType = GetEntityTypeName(xmlReader);

			if (entityType == null)
			{
				throw new ImportException("Child entity must provide a type name.");
			}


            return ChildMergeState.StubNeeded;
        }
        
        /// <summary>
        /// Only a DatabaseUser parent under exactly GrantedEmployeeDataAuthorizations sets the
        /// owner; other parents are ignored silently. This owner property, AuthorizedDatabaseUser,
        /// is separate from the AuthorizedForDatabaseUser reference.
        /// </summary>
        public override void SetParent(
            EmployeeDataAuthorization entity,
            object parent,
            string parentChildPropertyName,
            ImportContext context)
        {
            if (parent is DatabaseUser && parentChildPropertyName == "GrantedEmployeeDataAuthorizations")
            {
                entity.AuthorizedDatabaseUser = (DatabaseUser)parent;
            }
        }
        
        public override bool SupportsUniqueIdentifiers(ImportContext context) 
        {
            return true;
        }
        
        /// <summary>
        /// XmlConvert.ToGuid throws FormatException on a string that is not a GUID; GetUuid formats
        /// with XmlConvert.ToString, so the values round-trip. The same holds for Ouid and Cuid
        /// below.
        /// </summary>
        public override void SetUuid(EmployeeDataAuthorization entity, string uuid, ImportContext context) 
        {
			entity.Uuid = XmlConvert.ToGuid(uuid);
        }
        
        public override string GetUuid(EmployeeDataAuthorization entity, ImportContext context) 
        {
			return XmlConvert.ToString(entity.Uuid);
        }
        
        public override void SetOuid(EmployeeDataAuthorization entity, string ouid, ImportContext context) 
        {
			entity.Ouid = XmlConvert.ToGuid(ouid);
        }
        
        public override string GetOuid(EmployeeDataAuthorization entity, ImportContext context) 
        {
			return XmlConvert.ToString(entity.Ouid);
        }
        
        public override void SetCuid(EmployeeDataAuthorization entity, string cuid, ImportContext context) 
        {
			entity.Cuid = XmlConvert.ToGuid(cuid);
        }
        
        public override string GetCuid(EmployeeDataAuthorization entity, ImportContext context) 
        {
			return XmlConvert.ToString(entity.Cuid);
        }
        
        public override void SetIsStub(EmployeeDataAuthorization entity, bool value, ImportContext context) 
        {
			entity.Stub = value;
        }
        
        public override bool IsXmiChildElement(string localName, ImportContext context) 
        {
                        
            return false;
        }
        
        /// <summary>
        /// Uses the same ignore list and missing-as-false rule as UpdateAttributes and returns
        /// false at the first difference. For example, if CanEditEmployeeCalendar is absent from
        /// attributes while the entity holds true, the result is false.
        /// </summary>
        public override bool CheckEqualityOnAttributes(
            EmployeeDataAuthorization entity,
            Dictionary<string, string> attributes,
            ImportContext context)
        {
			var attributesToIgnore = GetAttributesToIgnoreByUpdate(entity, context);

            if (ExecuteAttributeMerge("CanAccessEmployeePresence", attributesToIgnore))
            {
				if (attributes.ContainsKey("CanAccessEmployeePresence"))
				{
					if (entity.CanAccessEmployeePresence != XmlConvert.ToBoolean(attributes["CanAccessEmployeePresence"]))
					{
						return false;
					}
				}
                else if (entity.CanAccessEmployeePresence)
                {
                    return false;
                }
            }

            if (ExecuteAttributeMerge("CanEditEmployeeCalendar", attributesToIgnore))
            {
				if (attributes.ContainsKey("CanEditEmployeeCalendar"))
				{
					if (entity.CanEditEmployeeCalendar != XmlConvert.ToBoolean(attributes["CanEditEmployeeCalendar"]))
					{
						return false;
					}
				}
                else if (entity.CanEditEmployeeCalendar)
                {
                    return false;
                }
            }

            return true;
        }
  
   
        /// <summary>
        /// The entity's null check runs before resolution, so an unresolvable id with a null
        /// property yields NotEqual, not NotExisting. A present key with a null value against a set
        /// property yields Equal. NotExisting is returned only when the entity holds a user and the
        /// id cannot be resolved.
        /// </summary>
        public override ComparisionState CheckEqualityOnReferences(EmployeeDataAuthorization entity, Dictionary<string, string> references, ImportContext context)
        {
            if (references.ContainsKey("AuthorizedForDatabaseUser"))
            {
                if (entity.AuthorizedForDatabaseUser == null)
                {
                    return ComparisionState.NotEqual;
                }

                var AuthorizedForDatabaseUserReference = references["AuthorizedForDatabaseUser"];

                if (AuthorizedForDatabaseUserReference != null)
                {
                    var AuthorizedForDatabaseUserEntry = context.DatabaseUserImportInstance.QueryNewEntityForOldId(AuthorizedForDatabaseUserReference, context);
                    if (AuthorizedForDatabaseUserEntry == null)
                    {
                        return ComparisionState.NotExisting;
                    }

                    // Compares by Id rather than by instance, so two distinct objects for the same
                    // user count as equal.
                    if (entity.AuthorizedForDatabaseUser.Id != (AuthorizedForDatabaseUserEntry).Id)
                    {
                        return ComparisionState.NotEqual;
                    }
                }

            }
            else if (entity.AuthorizedForDatabaseUser != null)
            {
                return ComparisionState.NotEqual;
            }

			return ComparisionState.Equal;			
        }

        /// <summary>
        /// With no file stream columns, the preliminary check always reports Equal.
        /// </summary>
        public override ComparisionState PerformPreliminaryFileStreamCheck(EmployeeDataAuthorization entity, XmlReader reader, ImportContext context)
        {
            return ComparisionState.Equal;
        }
        
        
        /// <summary>
        /// Always true for the same reason, so file streams never make an entity differ.
        /// </summary>
        public override bool CheckEqualityOnFileStreams(EmployeeDataAuthorization entity, string fileStreamColumnName, XmlReader reader, ImportContext context) 
        {
            return true;
        }

        /// <summary>
        /// The result holds exactly the two flag keys, copied as raw strings, and any other input
        /// key is dropped. A missing flag becomes XmlConvert.ToString(false), which is "false".
        /// </summary>
        public override Dictionary<string, string> GetAttributes(Dictionary<string, string> xmlAttributes, ImportContext context) 
		{
			var attributeList = new Dictionary<string, string>();


			if (xmlAttributes.ContainsKey("CanAccessEmployeePresence")) 
			{
				attributeList.Add("CanAccessEmployeePresence", xmlAttributes["CanAccessEmployeePresence"]);
			} 
			else 
			{
				// add default value defined in model
				attributeList.Add("CanAccessEmployeePresence", XmlConvert.ToString(false));
			}

			if (xmlAttributes.ContainsKey("CanEditEmployeeCalendar")) 
			{
				attributeList.Add("CanEditEmployeeCalendar", xmlAttributes["CanEditEmployeeCalendar"]);
			} 
			else 
			{
				// add default value defined in model
				attributeList.Add("CanEditEmployeeCalendar", XmlConvert.ToString(false));
			}

			
            return attributeList;

		}
        
        /// <summary>
        /// Copies the reference only when present and adds no placeholder, because the update and
        /// equality methods treat an absent key differently from a present one.
        /// </summary>
        public override Dictionary<string, string> GetReferences(Dictionary<string, string> xmlReferences, ImportContext context) 
        {
			var referenceList = new Dictionary<string, string>();

			if (xmlReferences.ContainsKey("AuthorizedForDatabaseUser")) 
			{
				referenceList.Add("AuthorizedForDatabaseUser", xmlReferences["AuthorizedForDatabaseUser"]);
			}

			return referenceList;
        }

        
        public override void ReadChildEntities(
            EntityIdentifier entityIdentifier,
            ImportContext context)
        {
			// EmployeeDataAuthorization does not have children
        }

        public override void RemoveChildren(EntityIdentifier entityIdentifier, ImportContext context, ReplicationPointInformation replicationPoint)
        {
            // EmployeeDataAuthorization does not have children
        }
        

        /// <summary>
        /// Returns true with a boxed bool for the two known attributes and false with a null value
        /// for any other name. A malformed value for a known name throws FormatException rather
        /// than returning false.
        /// </summary>
        public override bool TryGetValue(string attributeName, string attributeValue, ImportContext context, out object value)
        {
            value = null;

			if (attributeName == "CanAccessEmployeePresence")
			{
				value = XmlConvert.ToBoolean(attributeValue);
				return true;
			}
			if (attributeName == "CanEditEmployeeCalendar")
			{
				value = XmlConvert.ToBoolean(attributeValue);
				return true;
			}

			return false;
		}

        /// <summary>
        /// These names, and the attribute names below, must match the dictionary keys used
        /// throughout this class.
        /// </summary>
        public override IEnumerable<string> GetReferenceNames(ImportContext context)
        {
			yield return "AuthorizedForDatabaseUser";

		}

		public override IEnumerable<string> GetAttributeNames(ImportContext context)
		{
			yield return "CanAccessEmployeePresence";
			yield return "CanEditEmployeeCalendar";
		}

		/// <summary>
		/// Returns an empty list because the entity has no child collections.
		/// </summary>
		public override IEnumerable<string> GetSingleChildCollectionNames(ImportContext context)
		{
			return new List<string>();
		}

		/// <summary>
		/// Nothing to reset, since UpdateRequiredReferences sets no state.
		/// </summary>
		public override void ResetRequiredReferences(EmployeeDataAuthorization entity, ImportContext context)
		{

		}

        /// <summary>
        /// Adds no checks of its own; GetAttributes already supplies defaults for both flags.
        /// </summary>
        public override void EnsureAttributeExists(Dictionary<string, string> attributes, ImportContext context) 
        {
			base.EnsureAttributeExists(attributes, context);

		} 
		
	}
}
