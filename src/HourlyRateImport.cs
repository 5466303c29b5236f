/*
 * Imports hourly rate entities from XMI-style XML by copying five scalar attributes (two validity
 * dates, internal and external rates, and a note) onto the entity. It has no references, child
 * entities or file streams. GetAttributes first narrows the raw XML attributes to the known names
 * and adds "0" for a missing rate. UpdateAttributes and CheckEqualityOnAttributes then parse those
 * strings the same way, so an entity just updated from a dictionary compares equal to it.
 * SetParent attaches the rate to one of several owner types, and the revision helpers let merge
 * imports detect target-side changes and deleted rates.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using NHibernate;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.EntityComponent.EntityConflicts;

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
    /// <summary>
    /// Importer for HourlyRate
    /// </summary>
    public class HourlyRateImport : EntityImportBase<HourlyRate, ImportContext>
    {
        /// <summary>
        /// Updates the required references
        /// </summary>
        public override RequiredReferencesState UpdateRequiredReferences(HourlyRate entity, object entityId, string oldId, EntityIdentifier parentEntity, string parentChildPropertyName, Dictionary<string, string> references, XmlReader xmlReader, ElementImportMode elementImportMode, ImportContext context)
        {
            // No required references exist for this type, so the entity is reported as ready at
            // once and never waits on another element being imported first.
            return RequiredReferencesState.ReferencesAvailable;
        }

        /// <summary>
        /// Updates the attributes
        /// </summary>
        public override void UpdateAttributes(HourlyRate entity, Dictionary<string, string> attributes, ImportContext context)
        {
            // The ignore list is built once and consulted per attribute through
            // ExecuteAttributeMerge; any attribute it excludes keeps its current value on the
            // entity.
            IList<string> ignoredAttributes = GetAttributesToIgnoreByUpdate(entity, context);
        

            // Dates are parsed with XmlDateTimeSerializationMode.Utc, so the stored value is a UTC
            // DateTime even when the string carries an offset.
            if (ExecuteAttributeMerge("ValidFrom", ignoredAttributes))
            {
                // A missing key clears the date to null rather than keeping the old value;
                // GetAttributes adds no default for dates, so an absent ValidFrom in the XML
                // reaches this branch.
                if (attributes.ContainsKey("ValidFrom"))
                    entity.ValidFrom = XmlConvert.ToDateTime(attributes["ValidFrom"], XmlDateTimeSerializationMode.Utc);
                else
                    entity.ValidFrom = null;
            }
 
            if (ExecuteAttributeMerge("ValidTo", ignoredAttributes))
            {
                if (attributes.ContainsKey("ValidTo"))
                    entity.ValidTo = XmlConvert.ToDateTime(attributes["ValidTo"], XmlDateTimeSerializationMode.Utc);
                else
                    entity.ValidTo = null;
            }
 
            if (ExecuteAttributeMerge("InternalHourlyRate", ignoredAttributes))
            {
                // XmlConvert parses culture-independently, so "42.5" becomes 42.5 on any locale; a
                // missing rate becomes 0, the same value GetAttributes inserts as "0".
                if (attributes.ContainsKey("InternalHourlyRate"))
                    entity.InternalHourlyRate = XmlConvert.ToDouble(attributes["InternalHourlyRate"]);
                else
                    entity.InternalHourlyRate = 0;
            }
 
            if (ExecuteAttributeMerge("ExternalHourlyRate", ignoredAttributes))
            {
                if (attributes.ContainsKey("ExternalHourlyRate"))
                    entity.ExternalHourlyRate = XmlConvert.ToDouble(attributes["ExternalHourlyRate"]);
                else
                    entity.ExternalHourlyRate = 0;
            }
 
            if (ExecuteAttributeMerge("Note", ignoredAttributes))
            {
                // The note is copied as the raw string with no conversion; absence clears it to
                // null.
                if (attributes.ContainsKey("Note"))
                    entity.Note = attributes["Note"];
                else
                    entity.Note = null;
            }

        }

        /// <summary>
        /// Reads the file stream references
        /// </summary>
        public override void ReadFileStreamReference(HourlyRate entity, XmlReader reader, ImportContext context)
        {

        }

        /// <summary>
        /// Updates the file stream
        /// </summary>
        public override void UpdateFileStream(HourlyRate entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
        {
        }

        /// <summary>
        /// Updates the references
        /// </summary>
        public override void UpdateReferences(HourlyRate entity, string oldId, Dictionary<string, string> references, bool removeReferences, ImportContext context)
        {

        }

        /// <summary>
        /// If merging child elements, determines if they are imported or skipped.
        /// </summary>
        public override ChildMergeState MergeChildElement(XmlReader xmlReader, EntityIdentifier entityIdentifier, string xmiId, string uuid,
            string ouid, string cuid, ImportContext context, ElementImportMode parentImportMode)
        {
            // Elements outside the configured entities namespace are skipped before any further
            // checks.
            if(xmlReader.NamespaceURI != context.Configuration.EntitiesNamespace)
                return(ChildMergeState.Skip);

            // A child in the entities namespace without a type name is treated as malformed and
            // aborts with ImportException instead of being skipped.
            if(GetEntityTypeName(xmlReader) == null)
                throw new ImportException("Child entity must provide a type name.");
   
            

            
            // Any well-formed child is still skipped, in keeping with ReadChildEntities doing
            // nothing and GetSingleChildCollectionNames returning no names.
            return(ChildMergeState.Skip);
            
        }




        /// <summary>
        /// Sets the parent
        /// </summary>
        public override void SetParent(HourlyRate entity, object parent, string parentChildPropertyName, ImportContext context)
        {
            // Every owner type must use the property name "HourlyRates"; each branch sets one
            // owner property and returns, so at most one is set per call. When a parent passes
            // more than one type test, the order of these checks decides which property is set.
            // Any other parent or property name leaves the entity unchanged without an error.
            if(parent is User && parentChildPropertyName == "HourlyRates")
            {
                entity.User = (User) parent;
                return;
            }
            if(parent is ResourcePool && parentChildPropertyName == "HourlyRates")
            {
                entity.ResourcePool = (ResourcePool) parent;
                return;
            }
            if(parent is ProjectUser && parentChildPropertyName == "HourlyRates")
            {
                entity.ProjectUser = (ProjectUser) parent;
                return;
            }
            if(parent is ProjectGroup && parentChildPropertyName == "HourlyRates")
            {
                entity.ProjectGroup = (ProjectGroup) parent;
                return;
            }
            if(parent is Project && parentChildPropertyName == "HourlyRates")
            {
                entity.Project = (Project) parent;
                return;
            }
        }


        #region Methods required for UUID support

        /// <summary>
        /// Supports the unique identifiers
        /// </summary>
        public override bool SupportsUniqueIdentifiers(ImportContext context)
        {
            // Returning true enables the Uuid, Ouid and Cuid accessors below.
            return true;
        }

        /// <summary>
        /// Sets the Uuid
        /// </summary>
        public override void SetUuid(HourlyRate entity, string uuid, ImportContext context)
        {
            // XmlConvert.ToGuid throws FormatException for a malformed string, so a bad identifier
            // fails this element's import.
            entity.Uuid = XmlConvert.ToGuid(uuid);
        }

        /// <summary>
        /// Gets the Uuid
        /// </summary>
        public override string GetUuid(HourlyRate entity, ImportContext context)
        {
            // Formats the Guid as text that SetUuid can parse back, so the two round-trip.
            return(XmlConvert.ToString(entity.Uuid));
        }

        /// <summary>
        /// Sets the Ouid
        /// </summary>
        public override void SetOuid(HourlyRate entity, string ouid, ImportContext context)
        {
            entity.Ouid = XmlConvert.ToGuid(ouid);
        }

        /// <summary>
        /// Gets the Ouid
        /// </summary>
        public override string GetOuid(HourlyRate entity, ImportContext context)
        {
            return(XmlConvert.ToString(entity.Ouid));
        }

        /// <summary>
        /// Sets the Cuid
        /// </summary>
        public override void SetCuid(HourlyRate entity, string cuid, ImportContext context)
        {
            entity.Cuid = XmlConvert.ToGuid(cuid);
        }

        /// <summary>
        /// Gets the Cuid
        /// </summary>
        public override string GetCuid(HourlyRate entity, ImportContext context)
        {
            return(XmlConvert.ToString(entity.Cuid));
        }

        /// <summary>
        /// Sets the stub mode
        /// </summary>
        public override void SetIsStub(HourlyRate entity, bool value, ImportContext context)
        {
            // Stores the stub flag the import sets on the entity.
            entity.Stub = value;
        }

        
        #endregion

        /// <summary>
        /// Determines if a certain child tag is an XMI element (usually if the child type name attribute is present
        /// </summary>
        public override bool IsXmiChildElement(string localName, ImportContext context)
        {
            // False means none of a rate's child tags is treated as an XMI element.
            return false;
        }


        /// <summary>
        /// Checks the current target for modifications
        /// </summary>
        public override bool CheckForModificationsOnTarget(HourlyRate entity, ImportContext context, ReplicationPointInformation mergeReplicationPoint)
        {
            // Looks up the revision recorded at the merge replication point. If its EntityVersion
            // is lower than the current Version, the target changed afterwards; for example,
            // revision version 3 against entity version 5 gives true. With no revision found, the
            // entity counts as unmodified.
            HourlyRateRevision revision = entity.GetRevisionByRevisionPointId(context.NHibernateSession, mergeReplicationPoint.Id);
            if(revision != null && revision.EntityVersion < entity.Version)
                return(true);


            return(false);
        }



        /// <summary>
        /// Checks equality on given attributes
        /// </summary>
        public override bool CheckEqualityOnAttributes(HourlyRate entity, Dictionary<string, string> attributes, ImportContext context)
        {
            // Uses the same ignore list and the same defaults as UpdateAttributes (null dates,
            // rates of 0, null note) and returns false at the first difference.
            IList<string> ignoredAttributes = GetAttributesToIgnoreByUpdate(entity, context);
            

            if (ExecuteAttributeMerge("ValidFrom", ignoredAttributes))
            {
                if (attributes.ContainsKey("ValidFrom"))
                    {
                    // The nullable date is compared with a lifted operator, so a null ValidFrom
                    // differs from any parsed date. DateTime equality compares ticks only, so a
                    // difference in Kind alone does not count.
                    if(entity.ValidFrom != XmlConvert.ToDateTime(attributes["ValidFrom"], XmlDateTimeSerializationMode.Utc))
                        return false;
                    }
                else
                    {
                    // Without the attribute, only a null date counts as equal, which matches the
                    // null that UpdateAttributes would write.
                    if(entity.ValidFrom != null)
                        return false;
                    }
            }
 
            if (ExecuteAttributeMerge("ValidTo", ignoredAttributes))
            {
                if (attributes.ContainsKey("ValidTo"))
                    {
                    if(entity.ValidTo != XmlConvert.ToDateTime(attributes["ValidTo"], XmlDateTimeSerializationMode.Utc))
                        return false;
                    }
                else
                    {
                    if(entity.ValidTo != null)
                        return false;
                    }
            }
 
            if (ExecuteAttributeMerge("InternalHourlyRate", ignoredAttributes))
            {
                if (attributes.ContainsKey("InternalHourlyRate"))
                    {
                    // The comparison is exact double equality after parsing, so "42.50" and "42.5"
                    // compare equal, but values that differ only in their last digits do not.
                    if(entity.InternalHourlyRate != XmlConvert.ToDouble(attributes["InternalHourlyRate"]))
                        return false;
                    }
                else
                    {
                    // A missing rate is equal only to 0, which matches the default GetAttributes
                    // supplies.
                    if(entity.InternalHourlyRate != 0)
                        return false;
                    }
            }
 
            if (ExecuteAttributeMerge("ExternalHourlyRate", ignoredAttributes))
            {
                if (attributes.ContainsKey("ExternalHourlyRate"))
                    {
                    if(entity.ExternalHourlyRate != XmlConvert.ToDouble(attributes["ExternalHourlyRate"]))
                        return false;
                    }
                else
                    {
                    if(entity.ExternalHourlyRate != 0)
                        return false;
                    }
            }
 
            if (ExecuteAttributeMerge("Note", ignoredAttributes))
            {
                if (attributes.ContainsKey("Note"))
                    {
                    // String inequality is ordinal and case-sensitive, so "note" and "Note"
                    // differ.
                    if(entity.Note != attributes["Note"])
                        return false;
                    }
                else
                    {
                    if(entity.Note != null)
                        return false;
                    }
            }

            
            return(true);
        }

        /// <summary>
        /// Checks equality of references
        /// </summary>
        public override ComparisionState CheckEqualityOnReferences(HourlyRate entity, Dictionary<string, string> references, ImportContext context)
        {
            // There are no references to compare, and the result is always Unequal.
            return(ComparisionState.Unequal);
        }

        /// <summary>
        /// Performs the preliminary file stream conflicts check
        /// </summary>
        public override ComparisionState PerformPreliminaryFileStreamCheck(HourlyRate entity, XmlReader reader, ImportContext context)
        {
            // The preliminary file stream check always returns Unequal.
            return(ComparisionState.Unequal);
        }

        /// <summary>
        /// Checks equality on given FileStreams
        /// </summary>
        public override bool CheckEqualityOnFileStreams(HourlyRate entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
        {
            // File stream equality always returns true.
            return true;
        }

        /// <summary>
        /// Retrieves the attributes
        /// </summary>
        public override Dictionary<string, string> GetAttributes(Dictionary<string, string> xmlAttributes, ImportContext context)
        {
            // Keeps only the five known attributes and drops any others in the XML. Rates get "0"
            // from XmlConvert.ToString(0) when absent, while dates and Note stay absent so they
            // later become null.
            Dictionary<string, string> attributes = new Dictionary<string, string>();
 
                if(xmlAttributes.ContainsKey("ValidFrom"))
                    attributes.Add("ValidFrom", xmlAttributes["ValidFrom"]);

                if(xmlAttributes.ContainsKey("ValidTo"))
                    attributes.Add("ValidTo", xmlAttributes["ValidTo"]);

                if(xmlAttributes.ContainsKey("InternalHourlyRate"))
                    attributes.Add("InternalHourlyRate", xmlAttributes["InternalHourlyRate"]);
                else
                    attributes.Add("InternalHourlyRate", XmlConvert.ToString(0));

                if(xmlAttributes.ContainsKey("ExternalHourlyRate"))
                    attributes.Add("ExternalHourlyRate", xmlAttributes["ExternalHourlyRate"]);
                else
                    attributes.Add("ExternalHourlyRate", XmlConvert.ToString(0));

                if(xmlAttributes.ContainsKey("Note"))
                    attributes.Add("Note", xmlAttributes["Note"]);

            return attributes;
        }

        /// <summary>
        /// Retrieves the references
        /// </summary>
        public override Dictionary<string, string> GetReferences(Dictionary<string, string> xmlReferences, ImportContext context)
        {
            // A rate has no references, so an empty dictionary is returned whatever xmlReferences
            // holds.
            var references = new Dictionary<string,string>();

            return(references);
        }

        /// <summary>
        /// Method to read any child entities (not associations)
        /// </summary>
        public override void ReadChildEntities(EntityIdentifier entityIdentifier, ImportContext context)
        {
        }


        /// <summary>
        /// Remove children
        /// </summary>
        public override void RemoveChildren(EntityIdentifier entityIdentifier, ImportContext context, ReplicationPointInformation replicationPoint)
        {
        }

        /// <summary>
        /// Tries to retrieve a value based on a name and a string representation
        /// </summary>
        public override bool TryGetValue(string attributeName, string attributeValue, ImportContext context,  out object value)
        {
            // On the false path, value is null.
            value = null;
            
            // Uses the same parsing as UpdateAttributes. A malformed value throws from XmlConvert
            // rather than returning false; only unknown names return false.
            if(attributeName == "ValidFrom")
            {
                value = XmlConvert.ToDateTime(attributeValue, XmlDateTimeSerializationMode.Utc);
                return(true);
            }


            if(attributeName == "ValidTo")
            {
                value = XmlConvert.ToDateTime(attributeValue, XmlDateTimeSerializationMode.Utc);
                return(true);
            }


            if(attributeName == "InternalHourlyRate")
            {
                value = XmlConvert.ToDouble(attributeValue);
                return(true);
            }


            if(attributeName == "ExternalHourlyRate")
            {
                value = XmlConvert.ToDouble(attributeValue);
                return(true);
            }


            if(attributeName == "Note")
            {
                value = attributeValue;
                return(true);
            }



            return (false);
        }

        /// <summary>
        /// Gets the last revision ID of the entity
        /// </summary>
        public override long GetLastRevisionId(HourlyRate entity, ImportContext context)
        {
            // Uses the newest stored revision's revision point id when there is one. Otherwise it
            // falls back to the base implementation, for example for an entity with no revisions
            // yet.
            HourlyRateRevision lastRevision = entity.GetLastRevision(context.NHibernateSession);
            if(lastRevision != null)
                return(lastRevision.HourlyRateRevisionPointId);

            return(base.GetLastRevisionId(entity, context));
        }

        /// <summary>
        /// Called to initialize the type specific import part for a certain import
        /// </summary>
        public override void Initialize(ImportContextBase context) //overwrite in type-specific importer classes
        {
            // Collects deleted rates only outside project merges and only when conflicts are
            // resolved by the user.
            if(context.Configuration.ImportMode != ImportMode.MergeProject && context.Configuration.ConflictResolutionMode == ConflictResolutionMode.UserDefined)
            {
                // The null cast only selects the HourlyRate overload of the extension method; no
                // instance is used, and the query is scoped to the target project.
                IEnumerable<HourlyRateRevision> deletedEntities = HourlyRateRevisionExtension.GetDeletedEntities((HourlyRate) null, context.NHibernateSession, context.TargetProjectUuid);
                foreach(HourlyRateRevision revision in deletedEntities)
                {
                    //Add deleted entities imported revisions
                    EntityRevisionImportIdentifier deletedEntityIdentifier = new EntityRevisionImportIdentifier(typeof(HourlyRate), revision.HourlyRateId, string.Empty, string.Empty, string.Empty, revision.HourlyRateRevisionPointId);
                    // Each deleted revision is recorded in the import information, keyed by type,
                    // entity id and revision point id; the three identifier strings are left
                    // empty.
                    context.ImportInformation.AddDeletedEntity(deletedEntityIdentifier);
                }
            }
        }

        /// <summary>
        /// Gets the names of all importable references
        /// </summary>
        public override IEnumerable<string> GetReferenceNames(ImportContext context)
        {
            // There are no importable references.
            return new List<string>();
        }

        /// <summary>
        /// Gets the names of all importable attributes
        /// </summary>
        public override IEnumerable<string> GetAttributeNames(ImportContext context)
        {
            // This list must stay in step with GetAttributes, UpdateAttributes,
            // CheckEqualityOnAttributes and TryGetValue when an attribute is added or renamed.
            yield return "ValidFrom";
            yield return "ValidTo";
            yield return "InternalHourlyRate";
            yield return "ExternalHourlyRate";
            yield return "Note";
        }


        /// <summary>
        /// Get the names of single child collections
        /// </summary>
        public override IEnumerable<string> GetSingleChildCollectionNames(ImportContext context)
        {
            // A rate has no single child collections.
            return new List<string>();
        }

        /// <summary>
        /// Resets required references (set required references to null)
        /// </summary>
        public override void ResetRequiredReferences(HourlyRate entity, ImportContext context)
        {
        }

        /// <summary>
        /// Makes sure that default attributes exist
        /// </summary>
        public override void EnsureAttributeExists(Dictionary<string, string> attributes, ImportContext context)
        {
            // Delegates unchanged to the base class; the rate defaults are supplied in
            // GetAttributes instead.
            base.EnsureAttributeExists(attributes, context);
        }
    }
}
