/*
 * Imports stereotype entities (IStereoType) from XML into the entity model by overriding
 * EntityImportBase with the stereotype's fourteen attributes, three stereotype references and six
 * child collections. GetAttributes and GetReferences turn raw XML dictionaries into normalised
 * ones, filling defaults for most attributes. UpdateAttributes and CheckEqualityOnAttributes then
 * write or compare the attributes using those same defaults. UpdateReferences and
 * CheckEqualityOnReferences resolve old ids through the context's stereotype importer.
 * MergeChildElement routes child XML elements to collection or single-child merges, while
 * ReadChildEntities and RemoveChildren work over the entity's existing children. Initialize
 * registers previously deleted stereotype revisions before merging when no conflict resolution
 * mode is set.
 */
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using System;
using System.Xml;
using Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport.Extensions;

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
    /// <summary>
    /// Stereotype-specific overrides of EntityImportBase, typed on ImportContext; every list of
    /// names here (attributes, references, child collections) is repeated in several methods, so
    /// adding a property means editing each of them consistently.
    /// </summary>
    public class IStereoTypeImport : EntityImportBase<IStereoType, ImportContext>
    {
        /// <summary>
        /// No reference of a stereotype is treated as required: this override ignores all of its
        /// arguments and always reports NotRequired, and ResetRequiredReferences further down is
        /// correspondingly empty.
        /// </summary>
        public override RequiredReferencesState UpdateRequiredReferences(IStereoType entity, object entityId, string oldId,
                                                                         EntityIdentifier parentEntity, string parentChildPropertyName,
                                                                         Dictionary<string, string> references, XmlReader xmlReader,
                                                                         ElementImportMode elementImportMode, ImportContext context)
        {
            return RequiredReferencesState.NotRequired;
        }

        /// <summary>
        /// Each of the fourteen attributes is written only when ExecuteAttributeMerge allows it
        /// against the ignore list; a present value is parsed, and an absent one resets the
        /// property to a fixed default. If the dictionary came from GetAttributes, only Rationale,
        /// Icon and the two role names can be missing, because GetAttributes fills defaults for the
        /// other ten; the remaining else branches apply only to dictionaries lacking those keys.
        /// The defaults here must stay identical to those in CheckEqualityOnAttributes, or an
        /// unchanged entity would compare as different.
        /// </summary>
        public override void UpdateAttributes(IStereoType entity, Dictionary<string, string> attributes, ImportContext context)
        {
            // Get the list of attributes which should be ignored
            IList<string> attributesToIgnore = GetAttributesToIgnoreByUpdate(entity, context);

            // Name
            if (ExecuteAttributeMerge("Name", attributesToIgnore))
            {
                if (attributes.ContainsKey("Name"))
                {
                    entity.Name = attributes["Name"];
                }
                else
                {
                    // An absent Name becomes the empty string rather than null, the same value
                    // GetAttributes inserts as its default.
                    entity.Name = string.Empty;
                }
            }

            // BuildIn
            if (ExecuteAttributeMerge("BuildIn", attributesToIgnore))
            {
                if (attributes.ContainsKey("BuildIn"))
                {
                    // XmlConvert.ToInt64 throws on text that is not an integer or lies outside the
                    // Int64 range, so a bad BuildIn value aborts the update; for example "12"
                    // gives 12 and "1.5" throws.
                    entity.BuildIn = XmlConvert.ToInt64(attributes["BuildIn"]);
                }
                else
                {
                    entity.BuildIn = 0;
                }
            }

            // Visible
            if (ExecuteAttributeMerge("Visible", attributesToIgnore))
            {
                if (attributes.ContainsKey("Visible"))
                {
                    // XmlConvert.ToBoolean accepts only "true", "false", "1" or "0" (surrounding
                    // whitespace allowed); other text such as "True" throws a FormatException,
                    // which applies to every boolean attribute in this method.
                    entity.Visible = XmlConvert.ToBoolean(attributes["Visible"]);
                }
                else
                {
                    entity.Visible = false;
                }
            }

            // InStepType
            if (ExecuteAttributeMerge("InStepType", attributesToIgnore))
            {
                if (attributes.ContainsKey("InStepType"))
                {
                    entity.InStepType = attributes["InStepType"];
                }
                else
                {
                    entity.InStepType = string.Empty;
                }
            }

            // ObjectiFType
            if (ExecuteAttributeMerge("ObjectiFType", attributesToIgnore))
            {
                if (attributes.ContainsKey("ObjectiFType"))
                {
                    entity.ObjectiFType = attributes["ObjectiFType"];
                }
                else
                {
                    entity.ObjectiFType = string.Empty;
                }
            }

            // Rationale
            if (ExecuteAttributeMerge("Rationale", attributesToIgnore))
            {
                if (attributes.ContainsKey("Rationale"))
                {
                    entity.Rationale = attributes["Rationale"];
                }
                else
                {
                    // Unlike Name, an absent Rationale resets to null, so a missing attribute and
                    // an empty attribute value stay distinguishable.
                    entity.Rationale = null;
                }
            }

            // Selectable
            if (ExecuteAttributeMerge("Selectable", attributesToIgnore))
            {
                if (attributes.ContainsKey("Selectable"))
                {
                    entity.Selectable = XmlConvert.ToBoolean(attributes["Selectable"]);
                }
                else
                {
                    entity.Selectable = false;
                }
            }

            // ContextKind
            if (ExecuteAttributeMerge("ContextKind", attributesToIgnore))
            {
                if (attributes.ContainsKey("ContextKind"))
                {
                    // The enum text is parsed by the context's XmlEnumConvert rather than by
                    // Enum.Parse, so the XML must use the text form that converter understands;
                    // GetAttributes writes its default through the same converter.
                    entity.ContextKind = context.XmlEnumConvert.ToEnum<StereoTypeContextKind>(attributes["ContextKind"]);
                }
                else
                {
                    entity.ContextKind = StereoTypeContextKind.Unspecified;
                }
            }

            // Abstract
            if (ExecuteAttributeMerge("Abstract", attributesToIgnore))
            {
                if (attributes.ContainsKey("Abstract"))
                {
                    entity.Abstract = XmlConvert.ToBoolean(attributes["Abstract"]);
                }
                else
                {
                    entity.Abstract = false;
                }
            }

            // Icon
            if (ExecuteAttributeMerge("Icon", attributesToIgnore))
            {
                if (attributes.ContainsKey("Icon"))
                {
                    // The icon travels as Base64 text and is stored as the decoded byte array;
                    // malformed Base64 throws a FormatException, and an absent Icon clears the
                    // stored bytes.
                    entity.Icon = Convert.FromBase64String(attributes["Icon"]);
                }
                else
                {
                    entity.Icon = null;
                }
            }

            // Ordered
            if (ExecuteAttributeMerge("Ordered", attributesToIgnore))
            {
                if (attributes.ContainsKey("Ordered"))
                {
                    entity.Ordered = XmlConvert.ToBoolean(attributes["Ordered"]);
                }
                else
                {
                    entity.Ordered = false;
                }
            }

            // CalculatedPropertiesForAllInstancesActivated
            if (ExecuteAttributeMerge("CalculatedPropertiesForAllInstancesActivated", attributesToIgnore))
            {
                if (attributes.ContainsKey("CalculatedPropertiesForAllInstancesActivated"))
                {
                    entity.CalculatedPropertiesForAllInstancesActivated = XmlConvert.ToBoolean(attributes["CalculatedPropertiesForAllInstancesActivated"]);
                }
                else
                {
                    entity.CalculatedPropertiesForAllInstancesActivated = false;
                }
            }

            // RshipSourceRoleName
            if (ExecuteAttributeMerge("RshipSourceRoleName", attributesToIgnore))
            {
                if (attributes.ContainsKey("RshipSourceRoleName"))
                {
                    entity.RshipSourceRoleName = attributes["RshipSourceRoleName"];
                }
                else
                {
                    // Both role names reset to null when absent, matching GetAttributes, which
                    // adds no default for them.
                    entity.RshipSourceRoleName = null;
                }
            }

            // RshipTargetRoleName
            if (ExecuteAttributeMerge("RshipTargetRoleName", attributesToIgnore))
            {
                if (attributes.ContainsKey("RshipTargetRoleName"))
                {
                    entity.RshipTargetRoleName = attributes["RshipTargetRoleName"];
                }
                else
                {
                    entity.RshipTargetRoleName = null;
                }
            }
        }

        /// <summary>
        /// Stereotypes read no file-stream data: this handler and UpdateFileStream leave both the
        /// reader and the entity untouched, consistent with the file-stream checks further down
        /// that always report equality.
        /// </summary>
        public override void ReadFileStreamReference(IStereoType entity, XmlReader reader, ImportContext context)
        {
        }

        public override void UpdateFileStream(IStereoType entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
        {
        }

        /// <summary>
        /// Handles the three stereotype references in the same pattern. A key with a non-null old
        /// id is resolved to the matching target entity; a resolved entity is assigned, an
        /// unresolved one is recorded on the context as a missing reference under the property
        /// name. A key whose value is null leaves the property unchanged. A missing key clears the
        /// property only when removeReferences is true, otherwise the current value is kept.
        /// </summary>
        public override void UpdateReferences(IStereoType entity, string oldId, Dictionary<string, string> references, bool removeReferences, ImportContext context)
        {
            // SuperStereotype
            if (references.ContainsKey("SuperStereotype"))
            {
                string reference = references["SuperStereotype"];

                if (reference != null)
                {
                    // All three references point to stereotypes, so each lookup goes through the
                    // context's stereotype importer, mapping the source document's id to the
                    // target entity.
                    IStereoType referencedEntity = context.IStereoTypeImportInstance.QueryNewEntityForOldId(reference, context);

                    if (referencedEntity != null)
                    {
                        entity.SuperStereotype = referencedEntity;
                    }
                    else
                    {
                        // When the lookup fails, the property keeps its current value and the
                        // context receives the old id, the entity, its oldId and the property
                        // name.
                        context.AddMissingReferenceAttribute(reference, entity, oldId, "SuperStereotype");
                    }
                }
            }
            else if (removeReferences)
            {
                // Clearing happens only on request; without removeReferences an absent
                // SuperStereotype key is read as "no change", not as "no super stereotype".
                entity.SuperStereotype = null;
            }
            // RshipSourceStereoType
            if (references.ContainsKey("RshipSourceStereoType"))
            {
                string reference = references["RshipSourceStereoType"];

                if (reference != null)
                {
                    IStereoType referencedEntity = context.IStereoTypeImportInstance.QueryNewEntityForOldId(reference, context);

                    if (referencedEntity != null)
                    {
                        entity.RshipSourceStereoType = referencedEntity;
                    }
                    else
                    {
                        context.AddMissingReferenceAttribute(reference, entity, oldId, "RshipSourceStereoType");
                    }
                }
            }
            else if (removeReferences)
            {
                entity.RshipSourceStereoType = null;
            }
            // RshipTargetStereotype
            if (references.ContainsKey("RshipTargetStereotype"))
            {
                string reference = references["RshipTargetStereotype"];

                if (reference != null)
                {
                    IStereoType referencedEntity = context.IStereoTypeImportInstance.QueryNewEntityForOldId(reference, context);

                    if (referencedEntity != null)
                    {
                        entity.RshipTargetStereotype = referencedEntity;
                    }
                    else
                    {
                        context.AddMissingReferenceAttribute(reference, entity, oldId, "RshipTargetStereotype");
                    }
                }
            }
            else if (removeReferences)
            {
                entity.RshipTargetStereotype = null;
            }
        }

        /// <summary>
        /// Elements from any namespace other than the configured entities namespace are skipped
        /// before anything else is read. Known children need a type name, otherwise an
        /// ImportException is thrown. Outside validation-only mode an existing child is first
        /// matched, through MergeChildCollection for collections or MergeSingleChild for
        /// DescriptionTemplate; MergeOrCreateEntity is then called in every mode. Local names other
        /// than the six listed are skipped.
        /// </summary>
        public override ChildMergeState MergeChildElement(XmlReader xmlReader, EntityIdentifier entityIdentifier, string xmiId,
                                                          string uuid, string ouid, string cuid, ImportContext context,
                                                          ElementImportMode parentImportMode)
        {
            if (xmlReader.NamespaceURI != context.Configuration.EntitiesNamespace)
            {
                return ChildMergeState.Skipped;
            }

            // The type-name check runs before the switch, so even a child with an unknown local
            // name throws if it lacks a type name.
            string entityTypeName = GetEntityTypeName(xmlReader);

            if (entityTypeName == null)
            {
                throw new ImportException("Child entity must provide a type name.");
            }

            // This identifier stays null in XmlSchemaValidationOnly mode, because the matching
            // calls are bypassed there, so MergeOrCreateEntity then receives null.
            EntityImportIdentifier childEntityIdentifier = null;

            switch (xmlReader.LocalName)
            {
                case "PropertyTypes":

                    if (context.Configuration.ImportMode != ImportMode.XmlSchemaValidationOnly)
                    {
                        MergeChildCollection(xmlReader, entityIdentifier, "PropertyTypes", entityTypeName, xmiId, uuid, ouid, cuid, context,
                                             parentImportMode, out childEntityIdentifier);
                    }

                    return MergeOrCreateEntity(xmlReader, entityTypeName, entityIdentifier, "PropertyTypes",
                                               childEntityIdentifier, context, parentImportMode);

                case "StaticProperties":

                    if (context.Configuration.ImportMode != ImportMode.XmlSchemaValidationOnly)
                    {
                        MergeChildCollection(xmlReader, entityIdentifier, "StaticProperties", entityTypeName, xmiId, uuid, ouid, cuid, context,
                                             parentImportMode, out childEntityIdentifier);
                    }

                    return MergeOrCreateEntity(xmlReader, entityTypeName, entityIdentifier, "StaticProperties",
                                               childEntityIdentifier, context, parentImportMode);

                // DescriptionTemplate is the single-valued child (see
                // GetSingleChildCollectionNames), so it is matched with MergeSingleChild instead
                // of MergeChildCollection.
                case "DescriptionTemplate":

                    if (context.Configuration.ImportMode != ImportMode.XmlSchemaValidationOnly)
                    {
                        MergeSingleChild(xmlReader, entityIdentifier, "DescriptionTemplate", entityTypeName, xmiId, uuid, ouid, cuid, context,
                                         parentImportMode, out childEntityIdentifier);
                    }

                    return MergeOrCreateEntity(xmlReader, entityTypeName, entityIdentifier, "DescriptionTemplate",
                                               childEntityIdentifier, context, parentImportMode);

                case "StaticEvents":

                    if (context.Configuration.ImportMode != ImportMode.XmlSchemaValidationOnly)
                    {
                        MergeChildCollection(xmlReader, entityIdentifier, "StaticEvents", entityTypeName, xmiId, uuid, ouid, cuid, context,
                                             parentImportMode, out childEntityIdentifier);
                    }

                    return MergeOrCreateEntity(xmlReader, entityTypeName, entityIdentifier, "StaticEvents",
                                               childEntityIdentifier, context, parentImportMode);

                case "ParentElementStereoTypeAggregations":

                    if (context.Configuration.ImportMode != ImportMode.XmlSchemaValidationOnly)
                    {
                        MergeChildCollection(xmlReader, entityIdentifier, "ParentElementStereoTypeAggregations", entityTypeName, xmiId, uuid, ouid, cuid, context,
                                             parentImportMode, out childEntityIdentifier);
                    }

                    return MergeOrCreateEntity(xmlReader, entityTypeName, entityIdentifier, "ParentElementStereoTypeAggregations",
                                               childEntityIdentifier, context, parentImportMode);

                case "TextSnippets":

                    if (context.Configuration.ImportMode != ImportMode.XmlSchemaValidationOnly)
                    {
                        MergeChildCollection(xmlReader, entityIdentifier, "TextSnippets", entityTypeName, xmiId, uuid, ouid, cuid, context,
                                             parentImportMode, out childEntityIdentifier);
                    }

                    return MergeOrCreateEntity(xmlReader, entityTypeName, entityIdentifier, "TextSnippets",
                                               childEntityIdentifier, context, parentImportMode);

            }

            // Reached only for local names outside the six child elements; such elements in the
            // entities namespace are reported as skipped.
            return ChildMergeState.Skipped;
        }

        /// <summary>
        /// A parent is attached only when the child property is "ContextStereoTypes" and the parent
        /// is an Organization or a Project; the Organization test runs first. Any other parent type
        /// or property name is ignored silently, without an exception and without changing the
        /// entity.
        /// </summary>
        public override void SetParent(IStereoType entity, object parent, string parentChildPropertyName, ImportContext context)
        {
            if (parent is Organization && parentChildPropertyName == "ContextStereoTypes")
            {
                entity.ParentAsOrganization = (Organization)parent;
            }
            else if (parent is Project && parentChildPropertyName == "ContextStereoTypes")
            {
                entity.ParentAsProject = (Project)parent;
            }
        }

        /// <summary>
        /// Stereotypes carry all three unique identifiers; the accessors below convert between the
        /// Guid properties and their XmlConvert string form.
        /// </summary>
        public override bool SupportsUniqueIdentifiers(ImportContext context)
        {
            return true;
        }

        public override void SetUuid(IStereoType entity, string uuid, ImportContext context)
        {
            // XmlConvert.ToGuid throws a FormatException when the text is not a valid Guid, so a
            // malformed uuid stops the import of this entity.
            entity.Uuid = XmlConvert.ToGuid(uuid);
        }

        public override string GetUuid(IStereoType entity, ImportContext context)
        {
            // XmlConvert.ToString on a Guid yields the hyphenated lowercase form, which SetUuid
            // can read back unchanged; the Ouid and Cuid pairs below work the same way.
            return XmlConvert.ToString(entity.Uuid);
        }

        public override void SetOuid(IStereoType entity, string ouid, ImportContext context)
        {
            entity.Ouid = XmlConvert.ToGuid(ouid);
        }

        public override string GetOuid(IStereoType entity, ImportContext context)
        {
            return XmlConvert.ToString(entity.Ouid);
        }

        public override void SetCuid(IStereoType entity, string cuid, ImportContext context)
        {
            entity.Cuid = XmlConvert.ToGuid(cuid);
        }

        public override string GetCuid(IStereoType entity, ImportContext context)
        {
            return XmlConvert.ToString(entity.Cuid);
        }

        public override void SetIsStub(IStereoType entity, bool value, ImportContext context)
        {
            // Copies the stub flag straight onto the entity with no further checks.
            entity.Stub = value;
        }

        /// <summary>
        /// Returns true for exactly the six element names MergeChildElement handles and false for
        /// everything else; a new child element has to be added here, in MergeChildElement, in
        /// ReadChildEntities and in RemoveChildren together.
        /// </summary>
        public override bool IsXmiChildElement(string localName, ImportContext context)
        {
            bool result = false;

            switch (localName)
            {
                case "PropertyTypes": result = true; break;
                case "StaticProperties": result = true; break;
                case "DescriptionTemplate": result = true; break;
                case "StaticEvents": result = true; break;
                case "ParentElementStereoTypeAggregations": result = true; break;
                case "TextSnippets": result = true; break;
            }

            return result;
        }

        /// <summary>
        /// Loads the entity's revision recorded at the merge replication point and reports a
        /// modification when that revision's EntityVersion is below the entity's current Version.
        /// For example, revision version 3 and entity version 5 give true, while equal versions
        /// give false. Without a revision at that point the method returns false.
        /// </summary>
        public override bool CheckForModificationsOnTarget(IStereoType entity, ImportContext context, ReplicationPointInformation mergeReplicationPoint)
        {
            IStereoTypeRevision entityRevision = entity.GetRevisionByRevisionPointId(context.NHibernateSession, mergeReplicationPoint.Id);

            if (entityRevision != null && entityRevision.EntityVersion < entity.Version)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Mirrors UpdateAttributes: same ignore list, same parsing and same defaults for absent
        /// keys. It returns false at the first attribute that differs and true only when every
        /// attribute not ignored matches; ignored attributes never cause a mismatch. Parse errors
        /// in attribute values propagate as exceptions rather than counting as a difference.
        /// </summary>
        public override bool CheckEqualityOnAttributes(IStereoType entity, Dictionary<string, string> attributes, ImportContext context)
        {
            // Get the list of attributes which should be ignored
            IList<string> attributesToIgnore = GetAttributesToIgnoreByUpdate(entity, context);

            // Name
            if (ExecuteAttributeMerge("Name", attributesToIgnore))
            {
                if (attributes.ContainsKey("Name"))
                {
                    if (entity.Name != attributes["Name"])
                    {
                        return false;
                    }
                }
                else
                {
                    // An absent Name matches only the empty string, so a stored null Name compares
                    // as different.
                    if (entity.Name != string.Empty)
                    {
                        return false;
                    }
                }
            }

            // BuildIn
            if (ExecuteAttributeMerge("BuildIn", attributesToIgnore))
            {
                if (attributes.ContainsKey("BuildIn"))
                {
                    // The stored value is compared with the parsed number, not with the text, so
                    // "007" and "7" both match a BuildIn of 7.
                    if (entity.BuildIn != XmlConvert.ToInt64(attributes["BuildIn"]))
                    {
                        return false;
                    }
                }
                else
                {
                    if (entity.BuildIn != 0)
                    {
                        return false;
                    }
                }
            }

            // Visible
            if (ExecuteAttributeMerge("Visible", attributesToIgnore))
            {
                if (attributes.ContainsKey("Visible"))
                {
                    if (entity.Visible != XmlConvert.ToBoolean(attributes["Visible"]))
                    {
                        return false;
                    }
                }
                else
                {
                    // A missing boolean attribute counts as false, so only a stored true differs;
                    // the other boolean attributes below follow the same rule.
                    if (entity.Visible)
                    {
                        return false;
                    }
                }
            }

            // InStepType
            if (ExecuteAttributeMerge("InStepType", attributesToIgnore))
            {
                if (attributes.ContainsKey("InStepType"))
                {
                    if (entity.InStepType != attributes["InStepType"])
                    {
                        return false;
                    }
                }
                else
                {
                    if (entity.InStepType != string.Empty)
                    {
                        return false;
                    }
                }
            }

            // ObjectiFType
            if (ExecuteAttributeMerge("ObjectiFType", attributesToIgnore))
            {
                if (attributes.ContainsKey("ObjectiFType"))
                {
                    if (entity.ObjectiFType != attributes["ObjectiFType"])
                    {
                        return false;
                    }
                }
                else
                {
                    if (entity.ObjectiFType != string.Empty)
                    {
                        return false;
                    }
                }
            }

            // Rationale
            if (ExecuteAttributeMerge("Rationale", attributesToIgnore))
            {
                if (attributes.ContainsKey("Rationale"))
                {
                    if (entity.Rationale != attributes["Rationale"])
                    {
                        return false;
                    }
                }
                else
                {
                    // A missing Rationale matches only a stored null; an empty stored string is
                    // treated as different.
                    if (entity.Rationale != null)
                    {
                        return false;
                    }
                }
            }

            // Selectable
            if (ExecuteAttributeMerge("Selectable", attributesToIgnore))
            {
                if (attributes.ContainsKey("Selectable"))
                {
                    if (entity.Selectable != XmlConvert.ToBoolean(attributes["Selectable"]))
                    {
                        return false;
                    }
                }
                else
                {
                    if (entity.Selectable)
                    {
                        return false;
                    }
                }
            }

            // ContextKind
            if (ExecuteAttributeMerge("ContextKind", attributesToIgnore))
            {
                if (attributes.ContainsKey("ContextKind"))
                {
                    // The enum comparison goes through the same XmlEnumConvert used by
                    // UpdateAttributes, so both sides of the comparison use the same parsing.
                    if (entity.ContextKind != context.XmlEnumConvert.ToEnum<StereoTypeContextKind>(attributes["ContextKind"]))
                    {
                        return false;
                    }
                }
                else
                {
                    if (entity.ContextKind != StereoTypeContextKind.Unspecified)
                    {
                        return false;
                    }
                }
            }

            // Abstract
            if (ExecuteAttributeMerge("Abstract", attributesToIgnore))
            {
                if (attributes.ContainsKey("Abstract"))
                {
                    if (entity.Abstract != XmlConvert.ToBoolean(attributes["Abstract"]))
                    {
                        return false;
                    }
                }
                else
                {
                    if (entity.Abstract)
                    {
                        return false;
                    }
                }
            }

            // Icon
            if (ExecuteAttributeMerge("Icon", attributesToIgnore))
            {
                if (attributes.ContainsKey("Icon"))
                {
                    // Icons are compared by byte content with SequenceEqual rather than by array
                    // reference; a stored null icon counts as different whenever the attribute is
                    // present.
                    if (entity.Icon == null || !entity.Icon.SequenceEqual(Convert.FromBase64String(attributes["Icon"])))
                    {
                        return false;
                    }
                }
                else
                {
                    if (entity.Icon != null)
                    {
                        return false;
                    }
                }
            }

            // Ordered
            if (ExecuteAttributeMerge("Ordered", attributesToIgnore))
            {
                if (attributes.ContainsKey("Ordered"))
                {
                    if (entity.Ordered != XmlConvert.ToBoolean(attributes["Ordered"]))
                    {
                        return false;
                    }
                }
                else
                {
                    if (entity.Ordered)
                    {
                        return false;
                    }
                }
            }

            // CalculatedPropertiesForAllInstancesActivated
            if (ExecuteAttributeMerge("CalculatedPropertiesForAllInstancesActivated", attributesToIgnore))
            {
                if (attributes.ContainsKey("CalculatedPropertiesForAllInstancesActivated"))
                {
                    if (entity.CalculatedPropertiesForAllInstancesActivated != XmlConvert.ToBoolean(attributes["CalculatedPropertiesForAllInstancesActivated"]))
                    {
                        return false;
                    }
                }
                else
                {
                    if (entity.CalculatedPropertiesForAllInstancesActivated)
                    {
                        return false;
                    }
                }
            }

            // RshipSourceRoleName
            if (ExecuteAttributeMerge("RshipSourceRoleName", attributesToIgnore))
            {
                if (attributes.ContainsKey("RshipSourceRoleName"))
                {
                    if (entity.RshipSourceRoleName != attributes["RshipSourceRoleName"])
                    {
                        return false;
                    }
                }
                else
                {
                    if (entity.RshipSourceRoleName != null)
                    {
                        return false;
                    }
                }
            }

            // RshipTargetRoleName
            if (ExecuteAttributeMerge("RshipTargetRoleName", attributesToIgnore))
            {
                if (attributes.ContainsKey("RshipTargetRoleName"))
                {
                    if (entity.RshipTargetRoleName != attributes["RshipTargetRoleName"])
                    {
                        return false;
                    }
                }
                else
                {
                    if (entity.RshipTargetRoleName != null)
                    {
                        return false;
                    }
                }
            }

            // Reached only when no compared attribute differs.
            return true;
        }

        /// <summary>
        /// Checks SuperStereotype, RshipSourceStereoType and RshipTargetStereotype in that order
        /// and returns the first result that is not Identical. A present key with no stored
        /// reference gives ExistingReferencesDiffer. A non-null old id that cannot be resolved
        /// gives SourceAndTargetReferenceNotExistent. A resolved entity with a different Id gives
        /// ExistingReferencesDiffer. An absent key with a stored reference also differs. Entities
        /// are compared by Id, not by object identity.
        /// </summary>
        public override ComparisionState CheckEqualityOnReferences(IStereoType entity, Dictionary<string, string> references, ImportContext context)
        {
            // SuperStereotype
            if (references.ContainsKey("SuperStereotype"))
            {
                if (entity.SuperStereotype == null)
                {
                    return ComparisionState.ExistingReferencesDiffer;
                }

                string reference = references["SuperStereotype"];

                // When the key is present but its old id is null, the stored reference is not
                // compared further and the check moves on to the next reference.
                if (reference != null)
                {
                    IStereoType referencedEntity = context.IStereoTypeImportInstance.QueryNewEntityForOldId(reference, context);

                    if (referencedEntity == null)
                    {
                        return ComparisionState.SourceAndTargetReferenceNotExistent;
                    }
                    else if (entity.SuperStereotype.Id != referencedEntity.Id)
                    {
                        return ComparisionState.ExistingReferencesDiffer;
                    }
                }
            }
            else
            {
                if (entity.SuperStereotype != null)
                {
                    return ComparisionState.ExistingReferencesDiffer;
                }
            }
            // RshipSourceStereoType
            if (references.ContainsKey("RshipSourceStereoType"))
            {
                if (entity.RshipSourceStereoType == null)
                {
                    return ComparisionState.ExistingReferencesDiffer;
                }

                string reference = references["RshipSourceStereoType"];

                if (reference != null)
                {
                    IStereoType referencedEntity = context.IStereoTypeImportInstance.QueryNewEntityForOldId(reference, context);

                    if (referencedEntity == null)
                    {
                        return ComparisionState.SourceAndTargetReferenceNotExistent;
                    }
                    else if (entity.RshipSourceStereoType.Id != referencedEntity.Id)
                    {
                        return ComparisionState.ExistingReferencesDiffer;
                    }
                }
            }
            else
            {
                if (entity.RshipSourceStereoType != null)
                {
                    return ComparisionState.ExistingReferencesDiffer;
                }
            }
            // RshipTargetStereotype
            if (references.ContainsKey("RshipTargetStereotype"))
            {
                if (entity.RshipTargetStereotype == null)
                {
                    return ComparisionState.ExistingReferencesDiffer;
                }

                string reference = references["RshipTargetStereotype"];

                if (reference != null)
                {
                    IStereoType referencedEntity = context.IStereoTypeImportInstance.QueryNewEntityForOldId(reference, context);

                    if (referencedEntity == null)
                    {
                        return ComparisionState.SourceAndTargetReferenceNotExistent;
                    }
                    else if (entity.RshipTargetStereotype.Id != referencedEntity.Id)
                    {
                        return ComparisionState.ExistingReferencesDiffer;
                    }
                }
            }
            else
            {
                if (entity.RshipTargetStereotype != null)
                {
                    return ComparisionState.ExistingReferencesDiffer;
                }
            }

            // All three references passed their checks.
            return ComparisionState.Identical;
        }

        /// <summary>
        /// Stereotypes have no file-stream content to compare, so the preliminary check always
        /// reports Identical and CheckEqualityOnFileStreams below always returns true.
        /// </summary>
        public override ComparisionState PerformPreliminaryFileStreamCheck(IStereoType entity, XmlReader reader, ImportContext context)
        {
            return ComparisionState.Identical;
        }

        public override bool CheckEqualityOnFileStreams(IStereoType entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
        {
            return true;
        }

        /// <summary>
        /// Builds a new normalised dictionary from the raw XML attributes, copying only the
        /// fourteen known names; any other attribute is dropped. Ten of them get a default in XML
        /// text form when missing: an empty string for Name, InStepType and ObjectiFType, "0" for
        /// BuildIn, "false" for the five booleans and Unspecified for ContextKind. Rationale, Icon
        /// and the two role names are added only when present. Values are copied without
        /// validation, so bad text fails later, when it is parsed.
        /// </summary>
        public override Dictionary<string, string> GetAttributes(Dictionary<string, string> xmlAttributes, ImportContext context)
        {
            Dictionary<string, string> attributes = new Dictionary<string, string>();

            // Name
            if (xmlAttributes.ContainsKey("Name"))
            {
                attributes.Add("Name", xmlAttributes["Name"]);
            }
            else
            {
                attributes.Add("Name", string.Empty);
            }
            // BuildIn
            if (xmlAttributes.ContainsKey("BuildIn"))
            {
                attributes.Add("BuildIn", xmlAttributes["BuildIn"]);
            }
            else
            {
                // XmlConvert.ToString(0) gives "0", the text UpdateAttributes parses back into a
                // BuildIn of 0.
                attributes.Add("BuildIn", XmlConvert.ToString(0));
            }
            // Visible
            if (xmlAttributes.ContainsKey("Visible"))
            {
                attributes.Add("Visible", xmlAttributes["Visible"]);
            }
            else
            {
                // XmlConvert.ToString(false) gives "false", which XmlConvert.ToBoolean reads back
                // as false in UpdateAttributes and CheckEqualityOnAttributes.
                attributes.Add("Visible", XmlConvert.ToString(false));
            }
            // InStepType
            if (xmlAttributes.ContainsKey("InStepType"))
            {
                attributes.Add("InStepType", xmlAttributes["InStepType"]);
            }
            else
            {
                attributes.Add("InStepType", string.Empty);
            }
            // ObjectiFType
            if (xmlAttributes.ContainsKey("ObjectiFType"))
            {
                attributes.Add("ObjectiFType", xmlAttributes["ObjectiFType"]);
            }
            else
            {
                attributes.Add("ObjectiFType", string.Empty);
            }
            // Rationale
            if (xmlAttributes.ContainsKey("Rationale"))
            {
                attributes.Add("Rationale", xmlAttributes["Rationale"]);
            }
            // Selectable
            if (xmlAttributes.ContainsKey("Selectable"))
            {
                attributes.Add("Selectable", xmlAttributes["Selectable"]);
            }
            else
            {
                attributes.Add("Selectable", XmlConvert.ToString(false));
            }
            // ContextKind
            if (xmlAttributes.ContainsKey("ContextKind"))
            {
                attributes.Add("ContextKind", xmlAttributes["ContextKind"]);
            }
            else
            {
                // The default enum text comes from the same XmlEnumConvert that parses it later,
                // so the two always round-trip.
                attributes.Add("ContextKind", context.XmlEnumConvert.ToString(StereoTypeContextKind.Unspecified));
            }
            // Abstract
            if (xmlAttributes.ContainsKey("Abstract"))
            {
                attributes.Add("Abstract", xmlAttributes["Abstract"]);
            }
            else
            {
                attributes.Add("Abstract", XmlConvert.ToString(false));
            }
            // Icon
            if (xmlAttributes.ContainsKey("Icon"))
            {
                attributes.Add("Icon", xmlAttributes["Icon"]);
            }
            // Ordered
            if (xmlAttributes.ContainsKey("Ordered"))
            {
                attributes.Add("Ordered", xmlAttributes["Ordered"]);
            }
            else
            {
                attributes.Add("Ordered", XmlConvert.ToString(false));
            }
            // CalculatedPropertiesForAllInstancesActivated
            if (xmlAttributes.ContainsKey("CalculatedPropertiesForAllInstancesActivated"))
            {
                attributes.Add("CalculatedPropertiesForAllInstancesActivated", xmlAttributes["CalculatedPropertiesForAllInstancesActivated"]);
            }
            else
            {
                attributes.Add("CalculatedPropertiesForAllInstancesActivated", XmlConvert.ToString(false));
            }
            // RshipSourceRoleName
            if (xmlAttributes.ContainsKey("RshipSourceRoleName"))
            {
                attributes.Add("RshipSourceRoleName", xmlAttributes["RshipSourceRoleName"]);
            }
            // RshipTargetRoleName
            if (xmlAttributes.ContainsKey("RshipTargetRoleName"))
            {
                attributes.Add("RshipTargetRoleName", xmlAttributes["RshipTargetRoleName"]);
            }
            return attributes;
        }

        /// <summary>
        /// Copies only the three known reference names into a new dictionary, keeping null values
        /// as they are and dropping other entries. A reference missing from the XML stays missing
        /// here, so UpdateReferences can tell "not given" apart from a given value. The dictionary
        /// uses the default case-sensitive comparer, so keys must match exactly, including
        /// "RshipTargetStereotype" with a lowercase t, unlike "RshipSourceStereoType".
        /// </summary>
        public override Dictionary<string, string> GetReferences(Dictionary<string, string> xmlReferences, ImportContext context)
        {
            Dictionary<string, string> references = new Dictionary<string, string>();

            // SuperStereotype
            if (xmlReferences.ContainsKey("SuperStereotype"))
            {
                references.Add("SuperStereotype", xmlReferences["SuperStereotype"]);
            }
            // RshipSourceStereoType
            if (xmlReferences.ContainsKey("RshipSourceStereoType"))
            {
                references.Add("RshipSourceStereoType", xmlReferences["RshipSourceStereoType"]);
            }
            // RshipTargetStereotype
            if (xmlReferences.ContainsKey("RshipTargetStereotype"))
            {
                references.Add("RshipTargetStereotype", xmlReferences["RshipTargetStereotype"]);
            }

            return references;
        }

        /// <summary>
        /// Records the existing children of all six child properties in ImportInformation in a
        /// fixed order; each helper reloads the entity itself through EntityManager.Load from the
        /// identifier's Id.
        /// </summary>
        public override void ReadChildEntities(EntityIdentifier entityIdentifier, ImportContext context)
        {
            ReadPropertyTypesChild(entityIdentifier, context);

            ReadStaticPropertiesChild(entityIdentifier, context);

            ReadDescriptionTemplateChild(entityIdentifier, context);

            ReadStaticEventsChild(entityIdentifier, context);

            ReadParentElementStereoTypeAggregationsChild(entityIdentifier, context);

            ReadTextSnippetsChild(entityIdentifier, context);
        }

        /// <summary>
        /// Runs removal over all six child properties, including the single-valued
        /// DescriptionTemplate; IsRemoveOfChildAllowed below returns false for PropertyTypes and
        /// ParentElementStereoTypeAggregations during a project or organization merge or restore.
        /// </summary>
        public override void RemoveChildren(EntityIdentifier entityIdentifier, ImportContext context, ReplicationPointInformation replicationPoint)
        {
            RemoveChildrenFromCollection("PropertyTypes", entityIdentifier, context, replicationPoint);
            RemoveChildrenFromCollection("StaticProperties", entityIdentifier, context, replicationPoint);
            RemoveChildrenFromCollection("DescriptionTemplate", entityIdentifier, context, replicationPoint);
            RemoveChildrenFromCollection("StaticEvents", entityIdentifier, context, replicationPoint);
            RemoveChildrenFromCollection("ParentElementStereoTypeAggregations", entityIdentifier, context, replicationPoint);
            RemoveChildrenFromCollection("TextSnippets", entityIdentifier, context, replicationPoint);
        }
        
        /// <summary>
        /// Converts one attribute's text to a typed value using the same conversions as
        /// UpdateAttributes: plain string, Int64, bool, the context's enum converter, or Base64
        /// bytes. For example ("BuildIn", "42") yields a boxed long 42 and true, and an unknown
        /// name yields false with a null value. Invalid text throws instead of returning false.
        /// </summary>
        public override bool TryGetValue(string attributeName, string attributeValue, ImportContext context, out object value)
        {
            // The out value is set first so it is null on the false path for unknown names.
            value = null;
            if (attributeName == "Name")
            {
                value = attributeValue;
                return true;
            }
            if (attributeName == "BuildIn")
            {
                value = XmlConvert.ToInt64(attributeValue);
                return true;
            }
            if (attributeName == "Visible")
            {
                value = XmlConvert.ToBoolean(attributeValue);
                return true;
            }
            if (attributeName == "InStepType")
            {
                value = attributeValue;
                return true;
            }
            if (attributeName == "ObjectiFType")
            {
                value = attributeValue;
                return true;
            }
            if (attributeName == "Rationale")
            {
                value = attributeValue;
                return true;
            }
            if (attributeName == "Selectable")
            {
                value = XmlConvert.ToBoolean(attributeValue);
                return true;
            }
            if (attributeName == "ContextKind")
            {
                value = context.XmlEnumConvert.ToEnum<StereoTypeContextKind>(attributeValue);
                return true;
            }
            if (attributeName == "Abstract")
            {
                value = XmlConvert.ToBoolean(attributeValue);
                return true;
            }
            if (attributeName == "Icon")
            {
                value = Convert.FromBase64String(attributeValue);
                return true;
            }
            if (attributeName == "Ordered")
            {
                value = XmlConvert.ToBoolean(attributeValue);
                return true;
            }
            if (attributeName == "CalculatedPropertiesForAllInstancesActivated")
            {
                value = XmlConvert.ToBoolean(attributeValue);
                return true;
            }
            if (attributeName == "RshipSourceRoleName")
            {
                value = attributeValue;
                return true;
            }
            if (attributeName == "RshipTargetRoleName")
            {
                value = attributeValue;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Uses the revision point id of the entity's last revision; an entity without any revision
        /// falls back to the base class's value.
        /// </summary>
        public override long GetLastRevisionId(IStereoType entity, ImportContext context)
        {
            IStereoTypeRevision lastRevision = entity.GetLastRevision(context.NHibernateSession);

            if (lastRevision != null)
            {
                return lastRevision.IStereoTypeRevisionPointId;
            }
            else
            {
                return base.GetLastRevisionId(entity, context);
            }
        }

        /// <summary>
        /// Runs only for a real import (not validation-only) with ConflictResolutionMode.None. It
        /// queries the deleted stereotype revisions of the target project and registers each one in
        /// ImportInformation as a deleted entity. The (IStereoType)null argument only fixes the
        /// receiver type of the extension method, which is called statically through
        /// IStereoTypeRevisionExtension.
        /// </summary>
        public override void Initialize(ImportContextBase context)
        {
            if (context.Configuration.ImportMode != ImportMode.XmlSchemaValidationOnly &&
                context.Configuration.ConflictResolutionMode == ConflictResolutionMode.None)
            {
                IEnumerable<IStereoTypeRevision> deletedEntityRevisions = IStereoTypeRevisionExtension
                        .GetDeletedEntities((IStereoType)null, context.NHibernateSession, context.TargetProjectUuid);

                foreach (IStereoTypeRevision deletedEntityRevision in deletedEntityRevisions)
                {
                    // Deleted entities are identified by stereotype id and revision point id
                    // alone; uuid, ouid and cuid are passed as empty strings.
                    EntityRevisionImportIdentifier importIdentifier =
                            new EntityRevisionImportIdentifier(typeof(IStereoType), deletedEntityRevision.IStereoTypeId, string.Empty, 
                                                               string.Empty, string.Empty, deletedEntityRevision.IStereoTypeRevisionPointId);

                    context.ImportInformation.AddDeletedEntity(importIdentifier);
                }
            }
        }

        /// <summary>
        /// Lists the same three reference names, in the same order and spelling, as GetReferences,
        /// UpdateReferences and CheckEqualityOnReferences.
        /// </summary>
        public override IEnumerable<string> GetReferenceNames(ImportContext context)
        {
            yield return "SuperStereotype";
            yield return "RshipSourceStereoType";
            yield return "RshipTargetStereotype";
        }

        /// <summary>
        /// Lists the fourteen attribute names in the order used by UpdateAttributes,
        /// CheckEqualityOnAttributes, GetAttributes and TryGetValue.
        /// </summary>
        public override IEnumerable<string> GetAttributeNames(ImportContext context)
        {
            yield return "Name";
            yield return "BuildIn";
            yield return "Visible";
            yield return "InStepType";
            yield return "ObjectiFType";
            yield return "Rationale";
            yield return "Selectable";
            yield return "ContextKind";
            yield return "Abstract";
            yield return "Icon";
            yield return "Ordered";
            yield return "CalculatedPropertiesForAllInstancesActivated";
            yield return "RshipSourceRoleName";
            yield return "RshipTargetRoleName";
        }

        /// <summary>
        /// DescriptionTemplate is the only single-valued child property; the other five are
        /// collections.
        /// </summary>
        public override IEnumerable<string> GetSingleChildCollectionNames(ImportContext context)
        {
            yield return "DescriptionTemplate";
        }

        /// <summary>
        /// There is nothing to reset, because UpdateRequiredReferences never marks a reference as
        /// required.
        /// </summary>
        public override void ResetRequiredReferences(IStereoType entity, ImportContext context)
        {
        }

        /// <summary>
        /// Adds nothing beyond the base behaviour; stereotype defaults are supplied by
        /// GetAttributes instead.
        /// </summary>
        public override void EnsureAttributeExists(Dictionary<string, string> attributes, ImportContext context)
        {
            base.EnsureAttributeExists(attributes, context);
        }

        #region Read Child Entities

        /// <summary>
        /// Records PropertyTypes children. For a stereotype that is not global, every property type
        /// is recorded. For a global one, the filter below applies.
        /// </summary>
        private void ReadPropertyTypesChild(EntityIdentifier entityIdentifier, ImportContext context)
        {
            IStereoType entity = EntityManager.Load<IStereoType>(entityIdentifier.Id, context);

            Func<IPropertyType, bool> filter = childEntityInstance => true;
            if (entity.IsGlobal())
            {
                // If both, ContextProject and ContextOrganization are null either the global object is replicated
                // in which case we can simply ignore both attributes or the global object could not be replicated
                // in which case if the other end is replicated we do not care too
                filter = childEntityInstance =>
                {
                    // A child without a context organization or project is always kept. Because &&
                    // binds tighter than ||, a child with context is kept when its organization,
                    // or failing that its project, is known to the context; for example a child
                    // whose ContextOrganization has id 7 is kept only if
                    // ContainsProjectOrOrganization(7) is true.
                    if (childEntityInstance.HasContextOrganizationOrProject())
                    {
                        return childEntityInstance.ContextOrganization != null && context.ContainsProjectOrOrganization(childEntityInstance.ContextOrganization.Id) ||
                        (childEntityInstance.ContextProject != null && context.ContainsProjectOrOrganization(childEntityInstance.ContextProject.Id));
                    }
                    return true;
                };
            }

            // Each recorded identifier holds the runtime type, the EntityManager identifier, the
            // three unique ids and the deviance id taken from the property type importer; that
            // deviance id is the value MergeByDevianceEntityIdentifier compares with.
            foreach (IPropertyType childEntityInstance in entity.PropertyTypes.Where(filter))
            {
                context.ImportInformation.AddChildEntity(entityIdentifier, "PropertyTypes",
                    new EntityImportIdentifier(childEntityInstance.GetType(),
                        EntityManager.GetIdentifier(childEntityInstance, context),
                        context.IPropertyTypeImportInstance.GetUuid(childEntityInstance, context),
                        context.IPropertyTypeImportInstance.GetOuid(childEntityInstance, context),
                        context.IPropertyTypeImportInstance.GetCuid(childEntityInstance, context),
                        context.IPropertyTypeImportInstance.GetDevianceEntityIdentifier(childEntityInstance, context)));
            }
        }

        /// <summary>
        /// Static properties use an always-true filter, so every one is recorded whether or not the
        /// stereotype is global.
        /// </summary>
        private void ReadStaticPropertiesChild(EntityIdentifier entityIdentifier, ImportContext context)
        {
            IStereoType entity = EntityManager.Load<IStereoType>(entityIdentifier.Id, context);

            Func<StaticProperty, bool> filter = childEntityInstance => true;

            foreach (StaticProperty childEntityInstance in entity.StaticProperties.Where(filter))
            {
                context.ImportInformation.AddChildEntity(entityIdentifier, "StaticProperties",
                    new EntityImportIdentifier(childEntityInstance.GetType(),
                        EntityManager.GetIdentifier(childEntityInstance, context),
                        context.StaticPropertyImportInstance.GetUuid(childEntityInstance, context),
                        context.StaticPropertyImportInstance.GetOuid(childEntityInstance, context),
                        context.StaticPropertyImportInstance.GetCuid(childEntityInstance, context),
                        context.StaticPropertyImportInstance.GetDevianceEntityIdentifier(childEntityInstance, context)));
            }
        }

        /// <summary>
        /// The single DescriptionTemplate is recorded only when one is set; with no template,
        /// nothing is added under that name.
        /// </summary>
        private void ReadDescriptionTemplateChild(EntityIdentifier entityIdentifier, ImportContext context)
        {
            IStereoType entity = EntityManager.Load<IStereoType>(entityIdentifier.Id, context);
            DescriptionTemplate childEntity = entity.DescriptionTemplate;
            if (childEntity != null)
            {
                context.ImportInformation.AddChildEntity(entityIdentifier, "DescriptionTemplate",
                    new EntityImportIdentifier(childEntity.GetType(),
                        EntityManager.GetIdentifier(childEntity, context),
                        context.DescriptionTemplateImportInstance.GetUuid(childEntity, context),
                        context.DescriptionTemplateImportInstance.GetOuid(childEntity, context),
                        context.DescriptionTemplateImportInstance.GetCuid(childEntity, context),
                        context.DescriptionTemplateImportInstance.GetDevianceEntityIdentifier(childEntity, context)));
            }
        }

        /// <summary>
        /// Static events, like static properties, are all recorded without filtering.
        /// </summary>
        private void ReadStaticEventsChild(EntityIdentifier entityIdentifier, ImportContext context)
        {
            IStereoType entity = EntityManager.Load<IStereoType>(entityIdentifier.Id, context);

            Func<IEventType, bool> filter = childEntityInstance => true;

            foreach (IEventType childEntityInstance in entity.StaticEvents.Where(filter))
            {
                context.ImportInformation.AddChildEntity(entityIdentifier, "StaticEvents",
                    new EntityImportIdentifier(childEntityInstance.GetType(),
                        EntityManager.GetIdentifier(childEntityInstance, context),
                        context.IEventTypeImportInstance.GetUuid(childEntityInstance, context),
                        context.IEventTypeImportInstance.GetOuid(childEntityInstance, context),
                        context.IEventTypeImportInstance.GetCuid(childEntityInstance, context),
                        context.IEventTypeImportInstance.GetDevianceEntityIdentifier(childEntityInstance, context)));
            }
        }

        /// <summary>
        /// For a global stereotype, aggregations are filtered by their ParentElementStereoType: one
        /// without a parent stereotype is dropped, one whose parent is global is kept, and
        /// otherwise it is kept only when the context contains the parent's owning organization or
        /// project. Non-global stereotypes record every aggregation.
        /// </summary>
        private void ReadParentElementStereoTypeAggregationsChild(EntityIdentifier entityIdentifier, ImportContext context)
        {
            IStereoType entity = EntityManager.Load<IStereoType>(entityIdentifier.Id, context);

            Func<StereoTypeAggregation, bool> filter = childEntityInstance => true;
            if (entity.IsGlobal())
            {
                filter = childEntityInstance =>
                {
                    IStereoType parentStereoType = childEntityInstance.ParentElementStereoType;

                    if (parentStereoType == null)
                    {
                        return false;
                    }

                    if (childEntityInstance.ParentElementStereoType.IsGlobal())
                    {
                        return true;
                    }

                    // The parent's organization takes precedence; its project id is used only when
                    // it has no organization parent.
                    long parentId = parentStereoType.ParentAsOrganization != null ? parentStereoType.ParentAsOrganization.Id : parentStereoType.ParentAsProject.Id;

                    return context.ContainsProjectOrOrganization(parentId);
                };
            }

            foreach (StereoTypeAggregation childEntityInstance in entity.ParentElementStereoTypeAggregations.Where(filter))
            {
                context.ImportInformation.AddChildEntity(entityIdentifier, "ParentElementStereoTypeAggregations",
                    new EntityImportIdentifier(childEntityInstance.GetType(),
                        EntityManager.GetIdentifier(childEntityInstance, context),
                        context.StereoTypeAggregationImportInstance.GetUuid(childEntityInstance, context),
                        context.StereoTypeAggregationImportInstance.GetOuid(childEntityInstance, context),
                        context.StereoTypeAggregationImportInstance.GetCuid(childEntityInstance, context),
                        context.StereoTypeAggregationImportInstance.GetDevianceEntityIdentifier(childEntityInstance, context)));
            }
        }

        /// <summary>
        /// Text snippets follow the same filter as the aggregations, using each snippet's
        /// StereoType as the stereotype whose scope is checked.
        /// </summary>
        private void ReadTextSnippetsChild(EntityIdentifier entityIdentifier, ImportContext context)
        {
            IStereoType entity = EntityManager.Load<IStereoType>(entityIdentifier.Id, context);

            Func<TextSnippet, bool> filter = childEntityInstance => true;
            if (entity.IsGlobal())
            {
                filter = childEntityInstance =>
                {
                    IStereoType parentStereoType = childEntityInstance.StereoType;

                    if (parentStereoType == null)
                    {
                        return false;
                    }

                    if (childEntityInstance.StereoType.IsGlobal())
                    {
                        return true;
                    }

                    long parentId = parentStereoType.ParentAsOrganization != null ? parentStereoType.ParentAsOrganization.Id : parentStereoType.ParentAsProject.Id;
                    return context.ContainsProjectOrOrganization(parentId);
                };
            }

            foreach (TextSnippet childEntityInstance in entity.TextSnippets.Where(filter))
            {
                context.ImportInformation.AddChildEntity(entityIdentifier, "TextSnippets",
                    new EntityImportIdentifier(childEntityInstance.GetType(),
                        EntityManager.GetIdentifier(childEntityInstance, context),
                        context.TextSnippetImportInstance.GetUuid(childEntityInstance, context),
                        context.TextSnippetImportInstance.GetOuid(childEntityInstance, context),
                        context.TextSnippetImportInstance.GetCuid(childEntityInstance, context),
                        context.TextSnippetImportInstance.GetDevianceEntityIdentifier(childEntityInstance, context)));
            }
        }

        #endregion

        /// <summary>
        /// The deviance identifier is computed by StereoTypeDevianceExtension from the entity.
        /// </summary>
        public override string GetDevianceEntityIdentifier(IStereoType entity, ImportContext context)
        {
            return StereoTypeDevianceExtension.GetStereoTypeDevianceId(entity);
        }


        /// <summary>
        /// Removing children of PropertyTypes or ParentElementStereoTypeAggregations is refused
        /// while the configuration is a project or organization merge or restore. Every other
        /// combination is allowed; for example, removing TextSnippets during such a merge returns
        /// true.
        /// </summary>
        protected override bool IsRemoveOfChildAllowed(EntityIdentifier entityIdentifier, string collection, EntityImportIdentifier childEntityImportIdentifier, 
                                                       ImportContext context)
        {
            if ((collection == "PropertyTypes" || collection == "ParentElementStereoTypeAggregations") &&
                context.Configuration.IsMergeOrRestoreProjectOrOrganization())
            {
                return false;
            }

            return true;
        }


        /// <summary>
        /// Finds an existing child by its deviance identifier instead of by its ids. A null reader
        /// or child collection gives null at once, and only the two collections in the switch are
        /// handled; any other collection name also returns null.
        /// </summary>
        public override EntityImportIdentifier MergeByDevianceEntityIdentifier(ImportContextBase context, EntityIdentifier parentIdentifier, XmlReader xmlReader,
                                                                               string collectionName, string childEntityType, IEnumerable<EntityImportIdentifier> childCollection)
        {
            if (xmlReader == null || childCollection == null)
            {
                return null;
            }

            EntityImportIdentifier entityImportIdentifier = null;

            switch (collectionName)
            {
                case "ParentElementStereoTypeAggregations":
                    // The element's ParentElementStereoType attribute holds an XMI id; if that id
                    // cannot be mapped to a stereotype, no match is made and null is returned.
                    string parentElementStereoTypeXmiId = xmlReader.GetAttribute("ParentElementStereoType");

                    if (context.XmiIdToEntityIdMapping.TryGetEntityByXmiId(parentElementStereoTypeXmiId, context, out IStereoType parentElementStereoType))
                    {
                        // Guid.ToString yields the hyphenated form, and the first child whose
                        // deviance identifier equals that string is taken.
                        string parentElementStereoTypeUuid = parentElementStereoType.Uuid.ToString();

                        entityImportIdentifier = childCollection.FirstOrDefault(ie => ie.DevianceEntityIdentifier == parentElementStereoTypeUuid);
                    }

                    break;
                case "PropertyTypes":
                    // The property type's deviance id is computed from the current XML element; a
                    // null, empty or whitespace result skips matching and leaves the result null.
                    var xmiDevianceId = PropertyTypeDevianceExtension.GetPropertyTypeDevianceId(xmlReader, context);

                    if(!string.IsNullOrWhiteSpace(xmiDevianceId))
                    {
                        entityImportIdentifier = childCollection.FirstOrDefault(ie => ie.DevianceEntityIdentifier == xmiDevianceId);
                    }
                    break;
            }

            // Null here means no child was found by deviance identifier.
            return entityImportIdentifier;
        }

    }
}
