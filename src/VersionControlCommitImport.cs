/*
 * Maps imported XML data onto VersionControlCommit entities. GetAttributes and GetReferences first
 * normalise the raw dictionaries. UpdateAttributes and UpdateRequiredReferences then write them
 * onto an entity, while CheckEqualityOnAttributes and CheckEqualityOnReferences compare them
 * against an existing one. The only reference, RevisionPoint, is resolved by old id through the
 * shared ImportContext; if its target has not been imported yet, the commit is registered as
 * dependent and reported Pending. Writing and comparing use the same per-attribute defaults, so
 * with the same ignore set an entity updated from a dictionary compares equal to that dictionary.
 * Child, file-stream and unique-identifier hooks return fixed answers or do nothing.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using log4net;

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
    using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
    using System;
    using System.Collections.Generic;
    using System.Xml;
    
    /// <summary>
    /// Each attribute name appears as a literal in GetAttributes, UpdateAttributes,
    /// CheckEqualityOnAttributes, TryGetValue and GetAttributeNames, so adding or renaming a
    /// property means changing all five together or writing and comparing will disagree.
    /// </summary>
    public class VersionControlCommitImport : EntityImportBase<VersionControlCommit, ImportContext>
    {
        /// <summary>
        /// Resolves the RevisionPoint reference and reports whether the entity can be completed
        /// now. It returns Pending only when the referenced old id has no imported counterpart yet,
        /// and Updated otherwise. Example: references maps RevisionPoint to "rp-7" and nothing has
        /// been imported for "rp-7", so the commit is registered as waiting on "rp-7" and Pending
        /// is returned. On a later call, once that RevisionPoint exists, the waiting entry is
        /// removed and the entity is linked.
        /// </summary>
        public override RequiredReferencesState UpdateRequiredReferences(VersionControlCommit entity, object entityId, string oldId, EntityIdentifier parentEntity, string parentChildPropertyName, System.Collections.Generic.Dictionary<string, string> references, System.Xml.XmlReader xmlReader, ElementImportMode elementImportMode, ImportContext context)
        {
            // Stays null when no RevisionPoint key is present, so the assignment at the end clears
            // any existing link instead of keeping it.
            RevisionPoint vRevisionPoint = null;
            
            // A missing key and a present key are handled differently: a missing key clears the
            // link, while a present key must be validated and resolved first.
            if (references.ContainsKey("RevisionPoint"))
            {
                var vReferenceId = references["RevisionPoint"];
                
                // When the base check rejects the reference id, Updated is returned without
                // touching entity.RevisionPoint, so the entity keeps whatever link it already had.
                if (!this.CheckReferenceIsValid(entity, entityId, oldId, vReferenceId, parentEntity, references, context))
                {
                    return RequiredReferencesState.Updated;
                }
                
                // Looks up the entity created for this old id during the current import; a null
                // result means the target has not been imported yet.
                vRevisionPoint = context.RevisionPointImportInstance.QueryNewEntityForOldId(vReferenceId, context);
                
                if (vRevisionPoint == default(RevisionPoint))
                {
                    // Records this commit as waiting on the reference id, together with its
                    // parent, child property name, import mode and reader, so the commit can be
                    // picked up again once the RevisionPoint exists.
                    context.AddDependentUnsavedEntity(vReferenceId, oldId, parentEntity, parentChildPropertyName, elementImportMode, xmlReader);
                    return RequiredReferencesState.Pending;
                }
                // Removes a waiting entry left by an earlier Pending result, if there is one, so a
                // resolved dependency does not stay registered.
                context.RemoveDependentUnsavedEntityIfExists(vReferenceId, oldId, parentEntity, xmlReader);
            }
            
            entity.RevisionPoint = vRevisionPoint;
            return RequiredReferencesState.Updated;

        }


        /// <summary>
        /// Copies each attribute from the normalised dictionary onto the entity, skipping names the
        /// ignore set excludes. A missing key resets the property to a default rather than leaving
        /// it alone. CommitId through RepositoryName get String.Empty, AddedFiles through
        /// VersionControlCommitName get null, and VersionControlCommitKind gets its zero value.
        /// Example: with only CommitId = "abc" present, CommitId becomes "abc", CommitTreeId
        /// becomes "", AddedFiles becomes null and the timestamp is unchanged.
        /// </summary>
        public override void UpdateAttributes(VersionControlCommit entity, System.Collections.Generic.Dictionary<string, string> attributes, ImportContext context)
        {
            // Computed once per call; each ExecuteAttributeMerge check below tests its attribute
            // name against this set.
            var vAttributesToIgnore = this.GetAttributesToIgnoreByUpdate(entity, context);


            // The merge check is made per attribute name, so one ignored attribute does not stop
            // the others from being written.
            if (this.ExecuteAttributeMerge("CommitId", vAttributesToIgnore))
            {
                if (attributes.ContainsKey("CommitId"))
                {
                    entity.CommitId = attributes["CommitId"];
                }
                else
                {
                    entity.CommitId = String.Empty;
                }
            }


            if (this.ExecuteAttributeMerge("CommitTreeId", vAttributesToIgnore))
            {
                if (attributes.ContainsKey("CommitTreeId"))
                {
                    entity.CommitTreeId = attributes["CommitTreeId"];
                }
                else
                {
                    entity.CommitTreeId = String.Empty;
                }
            }


            if (this.ExecuteAttributeMerge("CommitMessage", vAttributesToIgnore))
            {
                if (attributes.ContainsKey("CommitMessage"))
                {
                    entity.CommitMessage = attributes["CommitMessage"];
                }
                else
                {
                    entity.CommitMessage = String.Empty;
                }
            }


            // Unlike the other attributes there is no else branch. GetAttributes also leaves a
            // missing timestamp out, so an import without one never changes the stored value.
            if (this.ExecuteAttributeMerge("CommitTimeStamp", vAttributesToIgnore))
            {
                if (attributes.ContainsKey("CommitTimeStamp"))
                {
                    // Parsed as an XML Schema dateTime and converted to UTC. A malformed value
                    // throws FormatException and stops the update part way, leaving the attributes
                    // above already written.
                    entity.CommitTimeStamp = System.Xml.XmlConvert.ToDateTime(attributes["CommitTimeStamp"], System.Xml.XmlDateTimeSerializationMode.Utc);
                }
            }


            if (this.ExecuteAttributeMerge("Author", vAttributesToIgnore))
            {
                if (attributes.ContainsKey("Author"))
                {
                    entity.Author = attributes["Author"];
                }
                else
                {
                    entity.Author = String.Empty;
                }
            }


            if (this.ExecuteAttributeMerge("CommitUrl", vAttributesToIgnore))
            {
                if (attributes.ContainsKey("CommitUrl"))
                {
                    entity.CommitUrl = attributes["CommitUrl"];
                }
                else
                {
                    entity.CommitUrl = String.Empty;
                }
            }


            if (this.ExecuteAttributeMerge("RepositoryId", vAttributesToIgnore))
            {
                if (attributes.ContainsKey("RepositoryId"))
                {
                    entity.RepositoryId = attributes["RepositoryId"];
                }
                else
                {
                    entity.RepositoryId = String.Empty;
                }
            }


            if (this.ExecuteAttributeMerge("RepositoryName", vAttributesToIgnore))
            {
                if (attributes.ContainsKey("RepositoryName"))
                {
                    entity.RepositoryName = attributes["RepositoryName"];
                }
                else
                {
                    entity.RepositoryName = String.Empty;
                }
            }


            if (this.ExecuteAttributeMerge("AddedFiles", vAttributesToIgnore))
            {
                if (attributes.ContainsKey("AddedFiles"))
                {
                    entity.AddedFiles = attributes["AddedFiles"];
                }
                else
                {
                    // The file lists, identifier and name use null, not String.Empty, as their
                    // absent value; CheckEqualityOnAttributes uses the same distinction when
                    // comparing.
                    entity.AddedFiles = default(System.String);
                }
            }


            if (this.ExecuteAttributeMerge("ModifiedFiles", vAttributesToIgnore))
            {
                if (attributes.ContainsKey("ModifiedFiles"))
                {
                    entity.ModifiedFiles = attributes["ModifiedFiles"];
                }
                else
                {
                    entity.ModifiedFiles = default(System.String);
                }
            }


            if (this.ExecuteAttributeMerge("RemovedFiles", vAttributesToIgnore))
            {
                if (attributes.ContainsKey("RemovedFiles"))
                {
                    entity.RemovedFiles = attributes["RemovedFiles"];
                }
                else
                {
                    entity.RemovedFiles = default(System.String);
                }
            }


            if (this.ExecuteAttributeMerge("VersionControlCommitIdentifier", vAttributesToIgnore))
            {
                if (attributes.ContainsKey("VersionControlCommitIdentifier"))
                {
                    entity.VersionControlCommitIdentifier = attributes["VersionControlCommitIdentifier"];
                }
                else
                {
                    entity.VersionControlCommitIdentifier = default(System.String);
                }
            }


            if (this.ExecuteAttributeMerge("VersionControlCommitName", vAttributesToIgnore))
            {
                if (attributes.ContainsKey("VersionControlCommitName"))
                {
                    entity.VersionControlCommitName = attributes["VersionControlCommitName"];
                }
                else
                {
                    entity.VersionControlCommitName = default(System.String);
                }
            }


            if (this.ExecuteAttributeMerge("VersionControlCommitKind", vAttributesToIgnore))
            {
                if (attributes.ContainsKey("VersionControlCommitKind"))
                {
                    // The text is turned into the enum by the context's converter, the same
                    // converter GetAttributes uses to write the default back as text.
                    entity.VersionControlCommitKind = (context.XmlEnumConvert.ToEnum<VersionControlCommitKind>(attributes["VersionControlCommitKind"]));
                }
                else
                {
                    // Casting zero gives the enum's default value whether or not a named member is
                    // declared for it.
                    entity.VersionControlCommitKind = (VersionControlCommitKind)0;
                }
            }

        }


        /// <summary>
        /// No file-stream column is read for this entity; the call returns without advancing the
        /// reader.
        /// </summary>
        public override void ReadFileStreamReference(VersionControlCommit entity, System.Xml.XmlReader reader, ImportContext context)
        {
        }


        public override void UpdateFileStream(VersionControlCommit entity, string fileStreamColumnName, System.Xml.XmlReader reader, ImportContext context)
        {
        }


        /// <summary>
        /// Leaves the entity unchanged. In this class the RevisionPoint link is set only by
        /// UpdateRequiredReferences and cleared only by ResetRequiredReferences.
        /// </summary>
        public override void UpdateReferences(VersionControlCommit entity, string oldId, System.Collections.Generic.Dictionary<string, string> references, bool removeReferences, ImportContext context)
        {
        }


        /// <summary>
        /// Accepts child elements without merging anything. An element outside the configured
        /// entities namespace is reported Processed at once. An element inside that namespace must
        /// carry a type name or an ImportException is thrown; otherwise it is also reported
        /// Processed and no entity is created.
        /// </summary>
        public override ChildMergeState MergeChildElement(XmlReader xmlReader, EntityIdentifier entityIdentifier, string xmiId, string uuid, string ouid, string cuid, ImportContext context, ElementImportMode parentImportMode)
        {
            if (xmlReader.NamespaceURI != context.Configuration.EntitiesNamespace)
            {
                return ChildMergeState.Processed;
            }

            var vTypeName = GetEntityTypeName(xmlReader);
            if (vTypeName == null)
            {
                throw new ImportException($"Child entity must provide a type name.");
            }

            return ChildMergeState.Processed;
        }


        /// <summary>
        /// The parent argument is not stored on the entity.
        /// </summary>
        public override void SetParent(VersionControlCommit entity, object parent, string parentChildPropertyName, ImportContext context)
        {
        }


        /// <summary>
        /// Consistent with this, the uuid, ouid and cuid setters below store nothing and the
        /// getters return null.
        /// </summary>
        public override bool SupportsUniqueIdentifiers(ImportContext context)
        {
            return false;
        }


        public override void SetUuid(VersionControlCommit entity, string uuid, ImportContext context)
        {
        }


        public override string GetUuid(VersionControlCommit entity, ImportContext context)
        {
            return null;
        }


        public override void SetOuid(VersionControlCommit entity, string ouid, ImportContext context)
        {
        }


        public override string GetOuid(VersionControlCommit entity, ImportContext context)
        {
            return null;
        }


        public override void SetCuid(VersionControlCommit entity, string cuid, ImportContext context)
        {
        }


        public override string GetCuid(VersionControlCommit entity, ImportContext context)
        {
            return null;
        }


        /// <summary>
        /// The stub flag is not kept on this entity.
        /// </summary>
        public override void SetIsStub(VersionControlCommit entity, bool value, ImportContext context)
        {
        }


        /// <summary>
        /// No local element name is treated as an XMI child of a commit.
        /// </summary>
        public override Boolean IsXmiChildElement(string localName, ImportContext context)
        {
            return false;
        }


        /// <summary>
        /// Tells whether the entity already holds what UpdateAttributes would write from the same
        /// dictionary, returning false at the first attribute that differs. Ignored attributes are
        /// not compared, and neither is an absent CommitTimeStamp. Example: with AddedFiles missing
        /// from the dictionary and entity.AddedFiles equal to "", the result is false, because the
        /// expected value is null and string inequality treats "" and null as different.
        /// </summary>
        public override bool CheckEqualityOnAttributes(VersionControlCommit entity, System.Collections.Generic.Dictionary<string, string> attributes, ImportContext context)
        {
            // Same ignore set as UpdateAttributes, so the attributes compared match the ones
            // written.
            var vAttributesToIgnore = this.GetAttributesToIgnoreByUpdate(entity, context);


            // Each block mirrors the matching block in UpdateAttributes and compares against the
            // value that block would have written.
            if (this.ExecuteAttributeMerge("CommitId", vAttributesToIgnore))
            {
                if (attributes.ContainsKey("CommitId"))
                {
                    if (entity.CommitId != attributes["CommitId"])
                    {
                        return false;
                    }
                }
                else
                {
                    if (entity.CommitId != String.Empty)
                    {
                        return false;
                    }
                }
            }


            if (this.ExecuteAttributeMerge("CommitTreeId", vAttributesToIgnore))
            {
                if (attributes.ContainsKey("CommitTreeId"))
                {
                    if (entity.CommitTreeId != attributes["CommitTreeId"])
                    {
                        return false;
                    }
                }
                else
                {
                    if (entity.CommitTreeId != String.Empty)
                    {
                        return false;
                    }
                }
            }


            if (this.ExecuteAttributeMerge("CommitMessage", vAttributesToIgnore))
            {
                if (attributes.ContainsKey("CommitMessage"))
                {
                    if (entity.CommitMessage != attributes["CommitMessage"])
                    {
                        return false;
                    }
                }
                else
                {
                    if (entity.CommitMessage != String.Empty)
                    {
                        return false;
                    }
                }
            }


            if (this.ExecuteAttributeMerge("CommitTimeStamp", vAttributesToIgnore))
            {
                if (attributes.ContainsKey("CommitTimeStamp"))
                {
                    // Parsed the same way as in UpdateAttributes. DateTime equality compares ticks
                    // and ignores Kind, so a value written there compares equal here, and a
                    // malformed value throws FormatException here as it does there.
                    if (entity.CommitTimeStamp != System.Xml.XmlConvert.ToDateTime((attributes["CommitTimeStamp"]), System.Xml.XmlDateTimeSerializationMode.Utc))
                    {
                        return false;
                    }
                }
            }


            if (this.ExecuteAttributeMerge("Author", vAttributesToIgnore))
            {
                if (attributes.ContainsKey("Author"))
                {
                    if (entity.Author != attributes["Author"])
                    {
                        return false;
                    }
                }
                else
                {
                    if (entity.Author != String.Empty)
                    {
                        return false;
                    }
                }
            }


            if (this.ExecuteAttributeMerge("CommitUrl", vAttributesToIgnore))
            {
                if (attributes.ContainsKey("CommitUrl"))
                {
                    if (entity.CommitUrl != attributes["CommitUrl"])
                    {
                        return false;
                    }
                }
                else
                {
                    if (entity.CommitUrl != String.Empty)
                    {
                        return false;
                    }
                }
            }


            if (this.ExecuteAttributeMerge("RepositoryId", vAttributesToIgnore))
            {
                if (attributes.ContainsKey("RepositoryId"))
                {
                    if (entity.RepositoryId != attributes["RepositoryId"])
                    {
                        return false;
                    }
                }
                else
                {
                    if (entity.RepositoryId != String.Empty)
                    {
                        return false;
                    }
                }
            }


            if (this.ExecuteAttributeMerge("RepositoryName", vAttributesToIgnore))
            {
                if (attributes.ContainsKey("RepositoryName"))
                {
                    if (entity.RepositoryName != attributes["RepositoryName"])
                    {
                        return false;
                    }
                }
                else
                {
                    if (entity.RepositoryName != String.Empty)
                    {
                        return false;
                    }
                }
            }


            if (this.ExecuteAttributeMerge("AddedFiles", vAttributesToIgnore))
            {
                if (attributes.ContainsKey("AddedFiles"))
                {
                    if (entity.AddedFiles != attributes["AddedFiles"])
                    {
                        return false;
                    }
                }
                else
                {
                    // default(string) is null, so an entity holding an empty string here counts as
                    // different.
                    if (entity.AddedFiles != default(System.String))
                    {
                        return false;
                    }
                }
            }


            if (this.ExecuteAttributeMerge("ModifiedFiles", vAttributesToIgnore))
            {
                if (attributes.ContainsKey("ModifiedFiles"))
                {
                    if (entity.ModifiedFiles != attributes["ModifiedFiles"])
                    {
                        return false;
                    }
                }
                else
                {
                    if (entity.ModifiedFiles != default(System.String))
                    {
                        return false;
                    }
                }
            }


            if (this.ExecuteAttributeMerge("RemovedFiles", vAttributesToIgnore))
            {
                if (attributes.ContainsKey("RemovedFiles"))
                {
                    if (entity.RemovedFiles != attributes["RemovedFiles"])
                    {
                        return false;
                    }
                }
                else
                {
                    if (entity.RemovedFiles != default(System.String))
                    {
                        return false;
                    }
                }
            }


            if (this.ExecuteAttributeMerge("VersionControlCommitIdentifier", vAttributesToIgnore))
            {
                if (attributes.ContainsKey("VersionControlCommitIdentifier"))
                {
                    if (entity.VersionControlCommitIdentifier != attributes["VersionControlCommitIdentifier"])
                    {
                        return false;
                    }
                }
                else
                {
                    if (entity.VersionControlCommitIdentifier != default(System.String))
                    {
                        return false;
                    }
                }
            }


            if (this.ExecuteAttributeMerge("VersionControlCommitName", vAttributesToIgnore))
            {
                if (attributes.ContainsKey("VersionControlCommitName"))
                {
                    if (entity.VersionControlCommitName != attributes["VersionControlCommitName"])
                    {
                        return false;
                    }
                }
                else
                {
                    if (entity.VersionControlCommitName != default(System.String))
                    {
                        return false;
                    }
                }
            }


            if (this.ExecuteAttributeMerge("VersionControlCommitKind", vAttributesToIgnore))
            {
                if (attributes.ContainsKey("VersionControlCommitKind"))
                {
                    // Compared after parsing, so any two texts the converter maps to the same
                    // member count as equal.
                    if (entity.VersionControlCommitKind != (context.XmlEnumConvert.ToEnum<VersionControlCommitKind>(attributes["VersionControlCommitKind"])))
                    {
                        return false;
                    }
                }
                else
                {
                    if (entity.VersionControlCommitKind != (VersionControlCommitKind)0)
                    {
                        return false;
                    }
                }
            }

            return true;
        }


        /// <summary>
        /// Compares the stored RevisionPoint with the referenced old id and returns one of three
        /// states. NotEqual means only one side has a link or the linked ids differ. NotAvailable
        /// means the referenced RevisionPoint is not imported yet, so no decision can be made.
        /// Equal covers both sides absent, matching ids, and a key with a null value when the
        /// entity has a link.
        /// </summary>
        public override ComparisionState CheckEqualityOnReferences(VersionControlCommit entity, System.Collections.Generic.Dictionary<string, string> references, ImportContext context)
        {
            if (references.ContainsKey("RevisionPoint"))
            {
                // Checked before the lookup, so an entity without a link is NotEqual even when the
                // target has not been imported yet.
                if (entity.RevisionPoint == default(Entities.RevisionPoint))
                {
                    return ComparisionState.NotEqual;
                }
                
                var vId = references["RevisionPoint"];
                
                // A key present with a null value skips the lookup and falls through to Equal.
                if (vId != null)
                {
                    var vRevisionPoint = context.RevisionPointImportInstance.QueryNewEntityForOldId(vId, context);
                    
                    if (vRevisionPoint == default(RevisionPoint))
                    {
                        return ComparisionState.NotAvailable;
                    }
                    
                    // Matched by Id, not by object reference, so a different instance of the same
                    // RevisionPoint still counts as equal.
                    if (entity.RevisionPoint.Id != vRevisionPoint.Id)
                    {
                        return ComparisionState.NotEqual;
                    }
                }
            }
            else
            {
                // No reference in the import but a link on the entity differ, because
                // UpdateRequiredReferences would clear that link.
                if (entity.RevisionPoint != default(Entities.RevisionPoint))
                {
                    return ComparisionState.NotEqual;
                }
            }
            return ComparisionState.Equal;
        }


        /// <summary>
        /// File streams never make this entity differ; neither this check nor the next one reads
        /// from the reader.
        /// </summary>
        public override ComparisionState PerformPreliminaryFileStreamCheck(VersionControlCommit entity, System.Xml.XmlReader reader, ImportContext context)
        {
            return ComparisionState.Equal;
        }


        public override bool CheckEqualityOnFileStreams(VersionControlCommit entity, System.String fileStreamColumnName, System.Xml.XmlReader reader, ImportContext context)
        {
            return true;
        }


        /// <summary>
        /// Builds a fresh dictionary holding only the known attribute names and drops any others
        /// from the XML. Missing CommitId through RepositoryName are filled with String.Empty, and
        /// a missing VersionControlCommitKind with the text of its zero value. Missing timestamp,
        /// file lists, identifier and name stay absent, so UpdateAttributes later keeps the
        /// timestamp and writes null for the rest. Each key is added once into the new dictionary,
        /// so Add never meets a duplicate.
        /// </summary>
        public override Dictionary<string, string> GetAttributes(System.Collections.Generic.Dictionary<string, string> xmlAttributes, ImportContext context)
        {
        	var vAttributes = new Dictionary<string, string>();

            if (xmlAttributes.ContainsKey("CommitId"))
            {
                vAttributes.Add("CommitId", xmlAttributes["CommitId"]);
            }
            else
            {
                vAttributes.Add("CommitId", String.Empty);
            }

            if (xmlAttributes.ContainsKey("CommitTreeId"))
            {
                vAttributes.Add("CommitTreeId", xmlAttributes["CommitTreeId"]);
            }
            else
            {
                vAttributes.Add("CommitTreeId", String.Empty);
            }

            if (xmlAttributes.ContainsKey("CommitMessage"))
            {
                vAttributes.Add("CommitMessage", xmlAttributes["CommitMessage"]);
            }
            else
            {
                vAttributes.Add("CommitMessage", String.Empty);
            }

            if (xmlAttributes.ContainsKey("CommitTimeStamp"))
            {
                vAttributes.Add("CommitTimeStamp", xmlAttributes["CommitTimeStamp"]);
            }

            if (xmlAttributes.ContainsKey("Author"))
            {
                vAttributes.Add("Author", xmlAttributes["Author"]);
            }
            else
            {
                vAttributes.Add("Author", String.Empty);
            }

            if (xmlAttributes.ContainsKey("CommitUrl"))
            {
                vAttributes.Add("CommitUrl", xmlAttributes["CommitUrl"]);
            }
            else
            {
                vAttributes.Add("CommitUrl", String.Empty);
            }

            if (xmlAttributes.ContainsKey("RepositoryId"))
            {
                vAttributes.Add("RepositoryId", xmlAttributes["RepositoryId"]);
            }
            else
            {
                vAttributes.Add("RepositoryId", String.Empty);
            }

            if (xmlAttributes.ContainsKey("RepositoryName"))
            {
                vAttributes.Add("RepositoryName", xmlAttributes["RepositoryName"]);
            }
            else
            {
                vAttributes.Add("RepositoryName", String.Empty);
            }

            // For the file lists, identifier and name a missing value is left out rather than
            // defaulted, which UpdateAttributes turns into null.
            if (xmlAttributes.ContainsKey("AddedFiles"))
            {
                vAttributes.Add("AddedFiles", xmlAttributes["AddedFiles"]);
            }

            if (xmlAttributes.ContainsKey("ModifiedFiles"))
            {
                vAttributes.Add("ModifiedFiles", xmlAttributes["ModifiedFiles"]);
            }

            if (xmlAttributes.ContainsKey("RemovedFiles"))
            {
                vAttributes.Add("RemovedFiles", xmlAttributes["RemovedFiles"]);
            }

            if (xmlAttributes.ContainsKey("VersionControlCommitIdentifier"))
            {
                vAttributes.Add("VersionControlCommitIdentifier", xmlAttributes["VersionControlCommitIdentifier"]);
            }

            if (xmlAttributes.ContainsKey("VersionControlCommitName"))
            {
                vAttributes.Add("VersionControlCommitName", xmlAttributes["VersionControlCommitName"]);
            }

            if (xmlAttributes.ContainsKey("VersionControlCommitKind"))
            {
                vAttributes.Add("VersionControlCommitKind", (xmlAttributes["VersionControlCommitKind"]));
            }
            else
            {
                // Stored as text so every value in the result is a string; ToEnum in
                // UpdateAttributes and CheckEqualityOnAttributes turns it back into the zero
                // value.
                vAttributes.Add("VersionControlCommitKind", context.XmlEnumConvert.ToString((VersionControlCommitKind)0));
            }

            return vAttributes;
        }


        /// <summary>
        /// Keeps only the RevisionPoint entry, copying its value as is, even when null; any other
        /// reference names in the XML are dropped.
        /// </summary>
        public override Dictionary<string, string> GetReferences(System.Collections.Generic.Dictionary<string, string> xmlReferences, ImportContext context)
        {
            var vReferences = new Dictionary<string, string>();

            if (xmlReferences.ContainsKey("RevisionPoint"))
            {
                vReferences.Add("RevisionPoint", (xmlReferences["RevisionPoint"]));
            }
            return vReferences;
        }


        public override void ReadChildEntities(Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.EntityIdentifier entityIdentifier, ImportContext context)
        {
        }

        public override void RemoveChildren(Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.EntityIdentifier entityIdentifier, ImportContext context, ReplicationPointInformation replicationPoint)
        {
        }


        /// <summary>
        /// Converts one attribute's text into the typed value its entity property takes. Strings
        /// pass through unchanged, CommitTimeStamp is parsed to a UTC DateTime and
        /// VersionControlCommitKind goes through the context's enum converter. An unknown name
        /// returns false, while a malformed timestamp throws FormatException instead of returning
        /// false.
        /// </summary>
        public override bool TryGetValue(string attributeName, string attributeValue, ImportContext context, out object value)
        {
            // Set first so the out value is null on the false return.
            value = null;

            if (attributeName == "CommitId")
            {
                value = attributeValue;
                return true;
            }

            if (attributeName == "CommitTreeId")
            {
                value = attributeValue;
                return true;
            }

            if (attributeName == "CommitMessage")
            {
                value = attributeValue;
                return true;
            }

            if (attributeName == "CommitTimeStamp")
            {
                // Uses the same UTC conversion as UpdateAttributes, so the value produced here
                // equals the one that would be stored.
                value = (System.Xml.XmlConvert.ToDateTime(attributeValue, System.Xml.XmlDateTimeSerializationMode.Utc));
                return true;
            }

            if (attributeName == "Author")
            {
                value = attributeValue;
                return true;
            }

            if (attributeName == "CommitUrl")
            {
                value = attributeValue;
                return true;
            }

            if (attributeName == "RepositoryId")
            {
                value = attributeValue;
                return true;
            }

            if (attributeName == "RepositoryName")
            {
                value = attributeValue;
                return true;
            }

            if (attributeName == "AddedFiles")
            {
                value = attributeValue;
                return true;
            }

            if (attributeName == "ModifiedFiles")
            {
                value = attributeValue;
                return true;
            }

            if (attributeName == "RemovedFiles")
            {
                value = attributeValue;
                return true;
            }

            if (attributeName == "VersionControlCommitIdentifier")
            {
                value = attributeValue;
                return true;
            }

            if (attributeName == "VersionControlCommitName")
            {
                value = attributeValue;
                return true;
            }

            if (attributeName == "VersionControlCommitKind")
            {
                value = ((context.XmlEnumConvert.ToEnum<VersionControlCommitKind>(attributeValue)));
                return true;
            }

            return false;
        }


        /// <summary>
        /// The single reference name this class handles; it matches the key read by GetReferences,
        /// UpdateRequiredReferences and CheckEqualityOnReferences.
        /// </summary>
        public override IEnumerable<string> GetReferenceNames(ImportContext context)
        {
        	yield return "RevisionPoint";
        }


        /// <summary>
        /// Yields the attribute names in the same order the other methods handle them; TryGetValue
        /// accepts exactly these names and returns false for any other.
        /// </summary>
        public override IEnumerable<string> GetAttributeNames(ImportContext context)
        {
            yield return "CommitId";
            yield return "CommitTreeId";
            yield return "CommitMessage";
            yield return "CommitTimeStamp";
            yield return "Author";
            yield return "CommitUrl";
            yield return "RepositoryId";
            yield return "RepositoryName";
            yield return "AddedFiles";
            yield return "ModifiedFiles";
            yield return "RemovedFiles";
            yield return "VersionControlCommitIdentifier";
            yield return "VersionControlCommitName";
            yield return "VersionControlCommitKind";
        }


        /// <summary>
        /// A new empty list on each call, so no single-child collections are reported for a commit.
        /// </summary>
        public override IEnumerable<string> GetSingleChildCollectionNames(ImportContext context)
        {
            return new List<string>();
        }


        /// <summary>
        /// Clears the only required reference, undoing what UpdateRequiredReferences set; the
        /// entity then has no RevisionPoint until references are resolved again.
        /// </summary>
        public override void ResetRequiredReferences(VersionControlCommit entity, ImportContext context)
        {
            entity.RevisionPoint = default(Entities.RevisionPoint);
        }


        /// <summary>
        /// Adds nothing of its own; any checking is left to the base implementation.
        /// </summary>
        public override void EnsureAttributeExists(System.Collections.Generic.Dictionary<string, string> attributes, ImportContext context)
        {
            base.EnsureAttributeExists(attributes, context);
        }
    }
}
