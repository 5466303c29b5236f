/*
 * Maps the XML form of a task configuration onto the persistent entity during import and merge, by
 * overriding the hooks of EntityImportBase. GetAttributes and GetReferences first normalize the
 * raw XML dictionaries, filling defaults for several attributes. The resulting dictionaries then
 * feed UpdateAttributes and CheckEqualityOnAttributes, which apply the same defaults and the same
 * ignore list, so a value written by one is judged equal by the other. References travel as old
 * IDs and are resolved through the per-type importers held on the import context, and IDs that
 * cannot be resolved are recorded on the context. Revision lookups in the NHibernate session let
 * the merge detect target-side edits and deleted entities, while the child, file-stream and
 * required-reference hooks return neutral results.
 */
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport.Extensions;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using System;
using System.Collections.Generic;
using System.Xml;

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
    /// <summary>
    /// Keeps no per-import data of its own: every method works only on the entity and the
    /// ImportContext passed to it.
    /// </summary>
    public class ObjectifTaskConfigurationImport : EntityImportBase<ObjectifTaskConfiguration, ImportContext>
    {
        /// <summary>
        /// Returns OK unconditionally because this entity declares no required references that must
        /// be resolved first, which is also why ResetRequiredReferences is empty.
        /// </summary>
        public override RequiredReferencesState UpdateRequiredReferences(ObjectifTaskConfiguration entity, object entityId, string oldId, EntityIdentifier parentEntity, string parentChildPropertyName, Dictionary<string, string> references, XmlReader xmlReader, ElementImportMode elementImportMode, ImportContext context)
        {
            return RequiredReferencesState.OK;
        }

        public override void UpdateAttributes(ObjectifTaskConfiguration entity, Dictionary<string, string> attributes, ImportContext context)
        {
            // An attribute is written only when ExecuteAttributeMerge accepts it against this
            // list, so listed attributes keep their target value; CheckEqualityOnAttributes builds
            // the same list so both methods cover the same attribute set.
            IList<string> checkingList = this.GetAttributesToIgnoreByUpdate(entity, context);
            // A missing Name resets to the empty string instead of keeping the old value, matching
            // the default that GetAttributes inserts.
            if (this.ExecuteAttributeMerge("Name", checkingList))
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
            // Start has no default: when the attribute is absent the entity keeps its current
            // Start, and CheckEqualityOnAttributes likewise skips the comparison.
            if (this.ExecuteAttributeMerge("Start", checkingList) && attributes.ContainsKey("Start"))
            {
                // The Utc mode converts the parsed time to UTC, so a time of 02:00 with an offset
                // of +02:00 is stored as 00:00 UTC; a malformed string throws FormatException.
                entity.Start = XmlConvert.ToDateTime(attributes["Start"], XmlDateTimeSerializationMode.Utc);
            }
            // End is nullable, and an absent attribute clears it to null, which is how the import
            // removes an end time.
            if (this.ExecuteAttributeMerge("End", checkingList))
            {
                if (attributes.ContainsKey("End"))
                {
                    entity.End = XmlConvert.ToDateTime(attributes["End"], XmlDateTimeSerializationMode.Utc);
                }
                else
                {
                    entity.End = null;
                }
            }
            // Interval is parsed through the context's enum converter; an absent attribute falls
            // back to Hourly, the same default that GetAttributes writes as a string.
            if (this.ExecuteAttributeMerge("Interval", checkingList))
            {
                if (attributes.ContainsKey("Interval"))
                {
                    entity.Interval = context.XmlEnumConvert.ToEnum<Ixtevo.Objectif.Components.EntityComponent.EntityEnums.TaskInterval>(attributes["Interval"]);
                }
                else
                {
                    entity.Interval = EntityComponent.EntityEnums.TaskInterval.Hourly;
                }
            }
            if (this.ExecuteAttributeMerge("TaskTypeFullName", checkingList))
            {
                if (attributes.ContainsKey("TaskTypeFullName"))
                {
                    entity.TaskTypeFullName = attributes["TaskTypeFullName"];
                }
                else
                {
                    entity.TaskTypeFullName = string.Empty;
                }
            }
            // The extended configuration is stored as the raw attribute string, with no XML
            // parsing at this point.
            if (this.ExecuteAttributeMerge("ExtendedTaskConfigurationAsXml", checkingList))
            {
                if (attributes.ContainsKey("ExtendedTaskConfigurationAsXml"))
                {
                    entity.ExtendedTaskConfigurationAsXml = attributes["ExtendedTaskConfigurationAsXml"];
                }
                else
                {
                    entity.ExtendedTaskConfigurationAsXml = string.Empty;
                }
            }
            if (this.ExecuteAttributeMerge("ErrorLog", checkingList))
            {
                if (attributes.ContainsKey("ErrorLog"))
                {
                    entity.ErrorLog = attributes["ErrorLog"];
                }
                else
                {
                    entity.ErrorLog = string.Empty;
                }
            }
            // XmlConvert.ToBoolean accepts true, false, 1 and 0 and throws on anything else; an
            // absent attribute means false.
            if (this.ExecuteAttributeMerge("Disabled", checkingList))
            {
                if (attributes.ContainsKey("Disabled"))
                {
                    entity.Disabled = XmlConvert.ToBoolean(attributes["Disabled"]);
                }
                else
                {
                    entity.Disabled = false;
                }
            }
            // LastExecution follows the same pattern as End: a present value is parsed as UTC, and
            // absence clears it to null.
            if (this.ExecuteAttributeMerge("LastExecution", checkingList))
            {
                if (attributes.ContainsKey("LastExecution"))
                {
                    entity.LastExecution = XmlConvert.ToDateTime(attributes["LastExecution"], XmlDateTimeSerializationMode.Utc);
                }
                else
                {
                    entity.LastExecution = null;
                }
            }
        }

        /// <summary>
        /// The entity has no file-stream columns, so this hook and UpdateFileStream do nothing.
        /// </summary>
        public override void ReadFileStreamReference(ObjectifTaskConfiguration entity, XmlReader reader, ImportContext context)
        {
        }

        public override void UpdateFileStream(ObjectifTaskConfiguration entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
        {
        }

        /// <summary>
        /// Each of the three references is handled alike. A key with an old ID is mapped to the
        /// target entity for that ID. A key with a null value leaves the property untouched. An
        /// absent key clears the property only when removeReferences is set.
        /// </summary>
        public override void UpdateReferences(ObjectifTaskConfiguration entity, string oldId, Dictionary<string, string> references, Boolean removeReferences, ImportContext context)
        {
            if (references.ContainsKey("ContextElement"))
            {
                string contextElementID = references["ContextElement"];
                if (contextElementID != null)
                {
                    // The element importer on the context translates an ID from the source
                    // document into the matching entity in the target.
                    EntityComponent.Entities.IElement newContextElement = context.IElementImportInstance.QueryNewEntityForOldId(contextElementID, context);
                    if (newContextElement != null)
                    {
                        entity.ContextElement = newContextElement;
                    }
                    else
                    {
                        // When no target entity is known for the ID, the ID, this entity, its old
                        // ID and the property name are recorded on the context, and the property
                        // keeps its current value.
                        context.AddMissingReferenceAttribute(contextElementID, entity, oldId, "ContextElement");
                    }
                }
            }
            else if (removeReferences)
            {
                entity.ContextElement = null;
            }

            // ExecutedExtension follows the same steps as ContextElement but resolves through the
            // extension importer.
            if (references.ContainsKey("ExecutedExtension"))
            {
                string executedExtensionID = references["ExecutedExtension"];
                if (executedExtensionID != null)
                {
                    EntityComponent.Entities.Extension newExecutedExtension = context.ExtensionImportInstance.QueryNewEntityForOldId(executedExtensionID, context);
                    if (newExecutedExtension != null)
                    {
                        entity.ExecutedExtension = newExecutedExtension;
                    }
                    else
                    {
                        context.AddMissingReferenceAttribute(executedExtensionID, entity, oldId, "ExecutedExtension");
                    }
                }
            }
            else if (removeReferences)
            {
                entity.ExecutedExtension = null;
            }

            // GeneratedDocumentTemplate follows the same steps, resolving through the importer for
            // AvailableDocumentTemplateForStereotype.
            if (references.ContainsKey("GeneratedDocumentTemplate"))
            {
                string generatedDocumentTemplateID = references["GeneratedDocumentTemplate"];
                if (generatedDocumentTemplateID != null)
                {
                    EntityComponent.Entities.AvailableDocumentTemplateForStereotype newGeneratedDocumentTemplate = context.AvailableDocumentTemplateForStereotypeImportInstance.QueryNewEntityForOldId(generatedDocumentTemplateID, context);
                    if (newGeneratedDocumentTemplate != null)
                    {
                        entity.GeneratedDocumentTemplate = newGeneratedDocumentTemplate;
                    }
                    else
                    {
                        context.AddMissingReferenceAttribute(generatedDocumentTemplateID, entity, oldId, "GeneratedDocumentTemplate");
                    }
                }
            }
            else if (removeReferences)
            {
                entity.GeneratedDocumentTemplate = null;
            }
        }

        /// <summary>
        /// Returns Unmerged for any element outside the configured entities namespace, leaving it
        /// to other handlers.
        /// </summary>
        public override ChildMergeState MergeChildElement(XmlReader xmlReader, EntityIdentifier entityIdentifier, string xmiId, string uuid, string ouid, string cuid, ImportContext context, ElementImportMode parentImportMode)
        {
            if (xmlReader.NamespaceURI != context.Configuration.EntitiesNamespace) return ChildMergeState.Unmerged;
            // Inside the entities namespace, an element without a type name raises ImportException
            // rather than being skipped.
            string entityTypeName = this.GetEntityTypeName(xmlReader);
            if (entityTypeName == null)
            {
                throw new ImportException("Child entity must provide a type name.");
            }
            // The switch names no child elements, so every element that gets this far returns
            // Unmerged.
            switch (xmlReader.LocalName)
            {
                default:
                    /* currently no childs => no matching code elements */
                    return ChildMergeState.Unmerged;
            }
        }

        /// <summary>
        /// Links the entity to its owner, either an Organization or a Project, and only when the
        /// parent's collection property is ObjectifTaskConfigurations; any other combination leaves
        /// the entity unchanged and raises no error.
        /// </summary>
        public override void SetParent(ObjectifTaskConfiguration entity, object parent, string parentChildPropertyName, ImportContext context)
        {
            // The Organization check runs first and returns, so a parent matching it never reaches
            // the Project branch.
            if ((parent is Organization) && (parentChildPropertyName == "ObjectifTaskConfigurations"))
            {
                entity.Organization = (Organization)parent;
                return;
            }
            if ((parent is Project) && (parentChildPropertyName == "ObjectifTaskConfigurations"))
            {
                entity.Project = (Project)parent;
                return;
            }
        }

        /// <summary>
        /// Declares that the entity carries the three identifiers handled by the Uuid, Ouid and
        /// Cuid accessors below.
        /// </summary>
        public override bool SupportsUniqueIdentifiers(ImportContext context)
        {
            return true;
        }

        /// <summary>
        /// XmlConvert.ToGuid throws FormatException on a string that is not a GUID.
        /// </summary>
        public override void SetUuid(ObjectifTaskConfiguration entity, string uuid, ImportContext context)
        {
            entity.Uuid = XmlConvert.ToGuid(uuid);
        }

        /// <summary>
        /// The getters format with XmlConvert, so a GUID set from a string reads back in the same
        /// canonical string form.
        /// </summary>
        public override string GetUuid(ObjectifTaskConfiguration entity, ImportContext context)
        {
            return XmlConvert.ToString(entity.Uuid);
        }

        public override void SetOuid(ObjectifTaskConfiguration entity, string ouid, ImportContext context)
        {
            entity.Ouid = XmlConvert.ToGuid(ouid);
        }

        public override string GetOuid(ObjectifTaskConfiguration entity, ImportContext context)
        {
            return XmlConvert.ToString(entity.Ouid);
        }

        public override void SetCuid(ObjectifTaskConfiguration entity, string cuid, ImportContext context)
        {
            entity.Cuid = XmlConvert.ToGuid(cuid);
        }

        public override string GetCuid(ObjectifTaskConfiguration entity, ImportContext context)
        {
            return XmlConvert.ToString(entity.Cuid);
        }

        public override void SetIsStub(ObjectifTaskConfiguration entity, bool value, ImportContext context)
        {
            entity.Stub = value;
        }

        /// <summary>
        /// No XMI child element names exist for this type, so every local name returns false.
        /// </summary>
        public override bool IsXmiChildElement(string localName, ImportContext context)
        {
            switch (localName)
            {
                default:
                    return false;
            }
        }

        /// <summary>
        /// Detects a change made on the target after the merge replication point by comparing the
        /// revision stored at that point with the entity's current version. For example, a revision
        /// with EntityVersion 3 against an entity at Version 5 returns true; equal versions, or no
        /// revision at that point, return false.
        /// </summary>
        public override bool CheckForModificationsOnTarget(ObjectifTaskConfiguration entity, ImportContext context, ReplicationPointInformation mergeReplicationPoint)
        {
            ObjectifTaskConfigurationRevision revision = entity.GetRevisionByRevisionPointId(context.NHibernateSession, mergeReplicationPoint.Id);

            if (revision != null && revision.EntityVersion < entity.Version)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Returns true only when every attribute accepted by ExecuteAttributeMerge already holds
        /// the value UpdateAttributes would write, and returns false at the first difference.
        /// Absent attributes are compared against the same defaults UpdateAttributes applies: empty
        /// string, null, Hourly or false.
        /// </summary>
        public override bool CheckEqualityOnAttributes(ObjectifTaskConfiguration entity, Dictionary<string, string> attributes, ImportContext context)
        {
            IList<string> checkingList = this.GetAttributesToIgnoreByUpdate(entity, context);
            if (this.ExecuteAttributeMerge("Name", checkingList))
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
            // As in UpdateAttributes, Start is compared only when present, so any Start on the
            // entity equals a document without one.
            if (this.ExecuteAttributeMerge("Start", checkingList) && attributes.ContainsKey("Start"))
            {
                if (entity.Start != XmlConvert.ToDateTime(attributes["Start"], XmlDateTimeSerializationMode.Utc))
                {
                    return false;
                }
            }
            if (this.ExecuteAttributeMerge("End", checkingList))
            {
                if (attributes.ContainsKey("End"))
                {
                    // When End is null, the lifted comparison with a parsed value is unequal, so a
                    // null End against a present attribute returns false.
                    if (entity.End != XmlConvert.ToDateTime(attributes["End"], XmlDateTimeSerializationMode.Utc))
                    {
                        return false;
                    }
                }
                else if (entity.End != null)
                {
                    return false;
                }
            }
            if (this.ExecuteAttributeMerge("Interval", checkingList))
            {
                if (attributes.ContainsKey("Interval"))
                {
                    // Parsing happens before the comparison, so any two strings the converter maps
                    // to the same enum value count as equal.
                    if (entity.Interval != context.XmlEnumConvert.ToEnum<Ixtevo.Objectif.Components.EntityComponent.EntityEnums.TaskInterval>(attributes["Interval"]))
                    {
                        return false;
                    }
                }
                else if (entity.Interval != EntityComponent.EntityEnums.TaskInterval.Hourly)
                {
                    return false;
                }
            }
            if (this.ExecuteAttributeMerge("TaskTypeFullName", checkingList))
            {
                if (attributes.ContainsKey("TaskTypeFullName"))
                {
                    if (entity.TaskTypeFullName != attributes["TaskTypeFullName"])
                    {
                        return false;
                    }
                }
                else if (entity.TaskTypeFullName != string.Empty)
                {
                    return false;
                }
            }
            if (this.ExecuteAttributeMerge("ExtendedTaskConfigurationAsXml", checkingList))
            {
                if (attributes.ContainsKey("ExtendedTaskConfigurationAsXml"))
                {
                    if (entity.ExtendedTaskConfigurationAsXml != attributes["ExtendedTaskConfigurationAsXml"])
                    {
                        return false;
                    }
                }
                else if (entity.ExtendedTaskConfigurationAsXml != string.Empty)
                {
                    return false;
                }
            }
            if (this.ExecuteAttributeMerge("ErrorLog", checkingList))
            {
                if (attributes.ContainsKey("ErrorLog"))
                {
                    if (entity.ErrorLog != attributes["ErrorLog"])
                    {
                        return false;
                    }
                }
                else if (entity.ErrorLog != string.Empty)
                {
                    return false;
                }
            }
            if (this.ExecuteAttributeMerge("Disabled", checkingList))
            {
                if (attributes.ContainsKey("Disabled"))
                {
                    if (entity.Disabled != XmlConvert.ToBoolean(attributes["Disabled"]))
                    {
                        return false;
                    }
                }
                else if (entity.Disabled != false)
                {
                    return false;
                }
            }
            if (this.ExecuteAttributeMerge("LastExecution", checkingList))
            {
                if (attributes.ContainsKey("LastExecution"))
                {
                    // LastExecution is compared as a UTC value, the same way UpdateAttributes
                    // stores it.
                    if (entity.LastExecution != XmlConvert.ToDateTime(attributes["LastExecution"], XmlDateTimeSerializationMode.Utc))
                    {
                        return false;
                    }
                }
                else if (entity.LastExecution != null)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Checks the references in the order ContextElement, ExecutedExtension,
        /// GeneratedDocumentTemplate and stops at the first result that is not Equal, so later
        /// references are not examined once an earlier one differs or is unresolved.
        /// </summary>
        public override ComparisionState CheckEqualityOnReferences(ObjectifTaskConfiguration entity, Dictionary<string, string> references, ImportContext context)
        {
            if (references.ContainsKey("ContextElement"))
            {
                // A present key while the entity has no reference counts as different before the
                // ID is read, even when that ID is null.
                if (entity.ContextElement == null)
                {
                    return ComparisionState.Different;
                }
                string contextElementID = references["ContextElement"];
                // A null ID paired with an existing reference is not compared, and it counts as
                // equal for this reference.
                if (contextElementID != null)
                {
                    EntityComponent.Entities.IElement newOne = context.IElementImportInstance.QueryNewEntityForOldId(contextElementID, context);
                    if (newOne == null)
                    {
                        // UnresolvedReference is distinct from Different: the old ID has no
                        // counterpart yet, so equality cannot be decided.
                        return ComparisionState.UnresolvedReference;
                    }
                    // Identity is judged by the Id of the resolved entity, not by object
                    // reference.
                    if (entity.ContextElement.Id != newOne.Id)
                    {
                        return ComparisionState.Different;
                    }
                }
            }
            else if (entity.ContextElement != null)
            {
                // An absent key while the entity still holds a reference counts as a difference.
                return ComparisionState.Different;
            }

            if (references.ContainsKey("ExecutedExtension"))
            {
                if (entity.ExecutedExtension == null)
                {
                    return ComparisionState.Different;
                }
                string executedExtensionID = references["ExecutedExtension"];
                if (executedExtensionID != null)
                {
                    EntityComponent.Entities.Extension newOne = context.ExtensionImportInstance.QueryNewEntityForOldId(executedExtensionID, context);
                    if (newOne == null)
                    {
                        return ComparisionState.UnresolvedReference;
                    }
                    if (entity.ExecutedExtension.Id != newOne.Id)
                    {
                        return ComparisionState.Different;
                    }
                }
            }
            else if (entity.ExecutedExtension != null)
            {
                return ComparisionState.Different;
            }

            if (references.ContainsKey("GeneratedDocumentTemplate"))
            {
                if (entity.GeneratedDocumentTemplate == null)
                {
                    return ComparisionState.Different;
                }
                string generatedDocumentTemplateID = references["GeneratedDocumentTemplate"];
                if (generatedDocumentTemplateID != null)
                {
                    EntityComponent.Entities.AvailableDocumentTemplateForStereotype newOne = context.AvailableDocumentTemplateForStereotypeImportInstance.QueryNewEntityForOldId(generatedDocumentTemplateID, context);
                    if (newOne == null)
                    {
                        return ComparisionState.UnresolvedReference;
                    }
                    if (entity.GeneratedDocumentTemplate.Id != newOne.Id)
                    {
                        return ComparisionState.Different;
                    }
                }
            }
            else if (entity.GeneratedDocumentTemplate != null)
            {
                return ComparisionState.Different;
            }

            return ComparisionState.Equal;
        }

        /// <summary>
        /// With no file streams, this preliminary check and CheckEqualityOnFileStreams both report
        /// equality.
        /// </summary>
        public override ComparisionState PerformPreliminaryFileStreamCheck(ObjectifTaskConfiguration entity, XmlReader reader, ImportContext context)
        {
            return ComparisionState.Equal;
        }

        public override bool CheckEqualityOnFileStreams(ObjectifTaskConfiguration entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
        {
            return true;
        }

        /// <summary>
        /// Builds the normalized attribute dictionary used by the update and equality methods.
        /// Name, Interval, TaskTypeFullName, ExtendedTaskConfigurationAsXml, ErrorLog and Disabled
        /// are always present, with defaults filled in when missing. Start, End and LastExecution
        /// appear only if the XML had them, and that absence is what UpdateAttributes reacts to.
        /// Any other XML attribute is dropped.
        /// </summary>
        public override Dictionary<string, string> GetAttributes(Dictionary<string, string> xmlAttributes, ImportContext context)
        {
            Dictionary<string, string> attributes = new Dictionary<string, string>();
            if (xmlAttributes.ContainsKey("Name"))
            {
                attributes.Add("Name", xmlAttributes["Name"]);
            }
            else
            {
                attributes.Add("Name", string.Empty);
            }
            if (xmlAttributes.ContainsKey("Start"))
            {
                attributes.Add("Start", xmlAttributes["Start"]);
            }
            if (xmlAttributes.ContainsKey("End"))
            {
                attributes.Add("End", xmlAttributes["End"]);
            }
            if (xmlAttributes.ContainsKey("Interval"))
            {
                attributes.Add("Interval", xmlAttributes["Interval"]);
            }
            else
            {
                // The default is stored as the converter's string form of Hourly, so
                // UpdateAttributes parses it back through the same converter.
                attributes.Add("Interval", context.XmlEnumConvert.ToString(EntityComponent.EntityEnums.TaskInterval.Hourly));
            }
            if (xmlAttributes.ContainsKey("TaskTypeFullName"))
            {
                attributes.Add("TaskTypeFullName", xmlAttributes["TaskTypeFullName"]);
            }
            else
            {
                attributes.Add("TaskTypeFullName", string.Empty);
            }
            if (xmlAttributes.ContainsKey("ExtendedTaskConfigurationAsXml"))
            {
                attributes.Add("ExtendedTaskConfigurationAsXml", xmlAttributes["ExtendedTaskConfigurationAsXml"]);
            }
            else
            {
                attributes.Add("ExtendedTaskConfigurationAsXml", string.Empty);
            }
            if (xmlAttributes.ContainsKey("ErrorLog"))
            {
                attributes.Add("ErrorLog", xmlAttributes["ErrorLog"]);
            }
            else
            {
                attributes.Add("ErrorLog", string.Empty);
            }
            if (xmlAttributes.ContainsKey("Disabled"))
            {
                attributes.Add("Disabled", xmlAttributes["Disabled"]);
            }
            else
            {
                // XmlConvert.ToString(false) yields "false", which XmlConvert.ToBoolean reads back
                // as false.
                attributes.Add("Disabled", XmlConvert.ToString(false));
            }
            if (xmlAttributes.ContainsKey("LastExecution"))
            {
                attributes.Add("LastExecution", xmlAttributes["LastExecution"]);
            }

            return attributes;
        }

        /// <summary>
        /// Copies only the three known reference keys. A key is included whenever present, even
        /// with a null value, which UpdateReferences then treats as leave unchanged. Any other key
        /// is dropped.
        /// </summary>
        public override Dictionary<string, string> GetReferences(Dictionary<string, string> xmlReferences, ImportContext context)
        {
            Dictionary<string, string> references = new Dictionary<string, string>();
            if (xmlReferences.ContainsKey("ContextElement"))
            {
                references.Add("ContextElement", xmlReferences["ContextElement"]);
            }
            if (xmlReferences.ContainsKey("ExecutedExtension"))
            {
                references.Add("ExecutedExtension", xmlReferences["ExecutedExtension"]);
            }
            if (xmlReferences.ContainsKey("GeneratedDocumentTemplate"))
            {
                references.Add("GeneratedDocumentTemplate", xmlReferences["GeneratedDocumentTemplate"]);
            }

            return references;
        }

        /// <summary>
        /// The entity has no children, so reading children and RemoveChildren are both no-ops.
        /// </summary>
        public override void ReadChildEntities(EntityIdentifier entityIdentifier, ImportContext context)
        {
        }

        public override void RemoveChildren(EntityIdentifier entityIdentifier, ImportContext context, ReplicationPointInformation replicationPoint)
        {
        }

        /// <summary>
        /// Converts one named attribute string to its typed value with the same parsers as
        /// UpdateAttributes. Strings stay as they are, dates become UTC DateTime values, Interval
        /// becomes the enum and Disabled a bool. An unknown name returns false with value null,
        /// while a malformed date or boolean throws instead of returning false.
        /// </summary>
        public override bool TryGetValue(string attributeName, string attributeValue, ImportContext context, out object value)
        {
            value = null;
            switch (attributeName)
            {
                case "Name":
                    value = attributeValue;
                    return true;
                case "Start":
                    value = XmlConvert.ToDateTime(attributeValue, XmlDateTimeSerializationMode.Utc);
                    return true;
                case "End":
                    value = XmlConvert.ToDateTime(attributeValue, XmlDateTimeSerializationMode.Utc);
                    return true;
                case "Interval":
                    value = context.XmlEnumConvert.ToEnum<Ixtevo.Objectif.Components.EntityComponent.EntityEnums.TaskInterval>(attributeValue);
                    return true;
                case "TaskTypeFullName":
                    value = attributeValue;
                    return true;
                case "ExtendedTaskConfigurationAsXml":
                    value = attributeValue;
                    return true;
                case "ErrorLog":
                    value = attributeValue;
                    return true;
                case "Disabled":
                    value = XmlConvert.ToBoolean(attributeValue);
                    return true;
                case "LastExecution":
                    value = XmlConvert.ToDateTime(attributeValue, XmlDateTimeSerializationMode.Utc);
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Returns the revision point ID of the latest stored revision; when the entity has none,
        /// the base class supplies the value.
        /// </summary>
        public override long GetLastRevisionId(ObjectifTaskConfiguration entity, ImportContext context)
        {
            ObjectifTaskConfigurationRevision revision = entity.GetLastRevision(context.NHibernateSession);
            if (revision != null)
            {
                return revision.ObjectifTaskConfigurationRevisionPointId;
            }
            return base.GetLastRevisionId(entity, context);
        }

        /// <summary>
        /// Runs only for a non-default import mode combined with simple merge conflict resolution.
        /// In that case each revision returned as deleted for the target project is registered as a
        /// deleted entity on the import information.
        /// </summary>
        public override void Initialize(ImportContextBase context)
        {
            if ((context.Configuration.ImportMode != default(ImportMode)) && (context.Configuration.ConflictResolutionMode == ConflictResolutionMode.SimpleMergeMode))
            {
                IEnumerable<ObjectifTaskConfigurationRevision> deletedEntities = ObjectifTaskConfigurationRevisionExtension.GetDeletedEntities(null, context.NHibernateSession, context.TargetProjectUuid);
                foreach (ObjectifTaskConfigurationRevision revision in deletedEntities)
                {
                    // The identifier is built from the revision's entity ID and revision point ID,
                    // and its three string arguments are passed as empty strings.
                    EntityRevisionImportIdentifier identifier = new EntityRevisionImportIdentifier(typeof(ObjectifTaskConfiguration), revision.ObjectifTaskConfigurationId, string.Empty, string.Empty, string.Empty, revision.ObjectifTaskConfigurationRevisionPointId);
                    context.ImportInformation.AddDeletedEntity(identifier);
                }
            }
        }

        /// <summary>
        /// Lists the reference names in the same order that UpdateReferences and
        /// CheckEqualityOnReferences handle them.
        /// </summary>
        public override IEnumerable<string> GetReferenceNames(ImportContext context)
        {
            yield return "ContextElement";
            yield return "ExecutedExtension";
            yield return "GeneratedDocumentTemplate";
        }

        /// <summary>
        /// Lists the attributes that GetAttributes, UpdateAttributes, CheckEqualityOnAttributes and
        /// TryGetValue all handle, so a new attribute must be added to each of them to keep the
        /// sets aligned.
        /// </summary>
        public override IEnumerable<string> GetAttributeNames(ImportContext context)
        {
            yield return "Name";
            yield return "Start";
            yield return "End";
            yield return "Interval";
            yield return "TaskTypeFullName";
            yield return "ExtendedTaskConfigurationAsXml";
            yield return "ErrorLog";
            yield return "Disabled";
            yield return "LastExecution";
        }

        /// <summary>
        /// Returns a new empty list because the entity has no single-child collections.
        /// </summary>
        public override IEnumerable<string> GetSingleChildCollectionNames(ImportContext context)
        {
            return new List<string>();
        }

        public override void ResetRequiredReferences(ObjectifTaskConfiguration entity, ImportContext context)
        {
        }

        /// <summary>
        /// Adds nothing to the base behaviour; defaults for missing attributes are filled in by
        /// GetAttributes.
        /// </summary>
        public override void EnsureAttributeExists(Dictionary<string, string> attributes, ImportContext context)
        {
            base.EnsureAttributeExists(attributes, context);
        }

        /// <summary>
        /// Creation or merge is allowed only when the configuration creates a variant of, or
        /// merges, a project or organization; the reader, the identifiers and the parent mode are
        /// not consulted.
        /// </summary>
        public override bool IsMergeOrCreateAllowed(XmlReader xmlReader,
                                                    EntityIdentifier parentIdentifier,
                                                    string parentChildPropertyName,
                                                    EntityIdentifier childIdentifier,
                                                    ImportContextBase contextBase,
                                                    ElementImportMode parentImportMode)
        {
            return contextBase.Configuration.IsCreateVariantProjectOrOrganization() || contextBase.Configuration.IsMergeProjectOrOrganization();
        }
    }
}
