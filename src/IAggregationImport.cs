/*
 * Imports aggregation entities from XML by layering their own data on a shared element importer.
 * Nearly every method first calls the matching method on context.IElementImportInstance and then
 * handles the aggregation's own data. That data is thirteen attributes (role names, cardinalities,
 * flags, constraints, composition, note) and six references. The required references Container and
 * Part are resolved in UpdateRequiredReferences, which can defer the entity until the referenced
 * classes exist. The four optional property and attribute references are resolved in
 * UpdateReferences, which records missing ones instead of waiting. GetAttributes, UpdateAttributes
 * and CheckEqualityOnAttributes use the same per-attribute defaults, so an absent attribute
 * writes, fills in and compares as the same value.
 */
using System;
using System.Collections.Generic;
using NHibernate;
using System.Xml;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
    /// <summary>
    /// Holds no fields, so all state shared between calls lives in the ImportContext passed to each
    /// method.
    /// </summary>
    public class IAggregationImport : EntityImportBase<IAggregation, ImportContext>
    {
        /// <summary>
        /// Container and Part are only assigned after both have resolved, so an entity that must
        /// wait keeps its previous values. The element-level required references are handled first.
        /// If the Container lookup succeeds but Part must wait, nothing is assigned, and the
        /// Container lookup runs again on the next call.
        /// </summary>
        public override RequiredReferencesState UpdateRequiredReferences(IAggregation entity, object entityId, string oldId, EntityIdentifier parentEntity, string parentChildPropertyName, Dictionary<string, string> references, XmlReader xmlReader, ElementImportMode elementImportMode, ImportContext context)
        {
            // When the element-level references are still waiting, the aggregation's own
            // references are not looked at yet, so the whole entity stays pending as one unit.
            if (context.IElementImportInstance.UpdateRequiredReferences(entity, entityId, oldId, parentEntity, parentChildPropertyName, references, xmlReader, elementImportMode, context) == RequiredReferencesState.WAIT_FOR_DEPENDEND_UNSAVED_ENTITY)
            {
                return RequiredReferencesState.WAIT_FOR_DEPENDEND_UNSAVED_ENTITY;
            }

            // Stays null when the map has no "Container" key, and that null is written at the end,
            // so an absent key clears an existing container.
            IClass importedContainer = null;
            if (references.ContainsKey("Container"))
            {
                var containerOldId = references["Container"];
                // When the check fails, the method returns OK at once, so neither Container nor
                // Part is assigned and no dependency is recorded for this entity.
                if (!CheckReferenceIsValid(entity, entityId, oldId, containerOldId, parentEntity, references, context))
                {
                    return RequiredReferencesState.OK;
                }

                // Maps the id from the file to the class created during this import. Null means
                // that class has not been saved yet.
                importedContainer = context.IClassImportInstance.QueryNewEntityForOldId(containerOldId, context);
                if (importedContainer == null)
                {
                    // Records that this entity (oldId) depends on containerOldId. The reader,
                    // parent and import mode are stored with it, then WAIT is returned so the
                    // caller does not finish this entity yet.
                    context.AddDependentUnsavedEntity(containerOldId, oldId, parentEntity, parentChildPropertyName, elementImportMode, xmlReader);
                    return RequiredReferencesState.WAIT_FOR_DEPENDEND_UNSAVED_ENTITY;
                }
                // Removes any dependency recorded on an earlier attempt now that the container
                // exists, so the entity is no longer listed as waiting for it.
                context.RemoveDependentUnsavedEntityIfExists(containerOldId, oldId, parentEntity, xmlReader);
            }

            // Same steps as for Container, but for the "Part" key. Null here also clears the
            // existing Part at the end.
            IClass importedPart = null;
            if (references.ContainsKey("Part"))
            {
                var partOldId = references["Part"];
                // A failed check on Part also returns OK without assigning anything, including an
                // already resolved Container.
                if (!CheckReferenceIsValid(entity, entityId, oldId, partOldId, parentEntity, references, context))
                {
                    return RequiredReferencesState.OK;
                }

                importedPart = context.IClassImportInstance.QueryNewEntityForOldId(partOldId, context);
                if (importedPart == null)
                {
                    // Part waits on its own class. The Container found above is not kept, so it
                    // will be looked up again.
                    context.AddDependentUnsavedEntity(partOldId, oldId, parentEntity, parentChildPropertyName, elementImportMode, xmlReader);
                    return RequiredReferencesState.WAIT_FOR_DEPENDEND_UNSAVED_ENTITY;
                }
                context.RemoveDependentUnsavedEntityIfExists(partOldId, oldId, parentEntity, xmlReader);
            }

            // Reached only when neither reference is pending. An absent key assigns null.
            entity.Container = importedContainer;
            entity.Part = importedPart;

            return RequiredReferencesState.OK;
        }

        /// <summary>
        /// Element attributes are written first, then each aggregation attribute that
        /// ExecuteAttributeMerge allows. A present key overwrites the value. An absent key resets
        /// it: string.Empty for role names and cardinalities, false for flags, null for Constraints
        /// and Note. These defaults must match CheckEqualityOnAttributes and GetAttributes, or an
        /// unchanged entity will compare as modified.
        /// </summary>
        public override void UpdateAttributes(IAggregation entity, Dictionary<string, string> attributes, ImportContext context)
        {
            context.IElementImportInstance.UpdateAttributes(entity, attributes, context);

            // Computed once per call and passed to every ExecuteAttributeMerge check below.
            var attributesToIgnore = GetAttributesToIgnoreByUpdate(entity, context);

            // When ExecuteAttributeMerge returns false, the current value is kept as is and the
            // attribute is not reset either.
            if (ExecuteAttributeMerge("ContainerRoleName", attributesToIgnore))
            {
                if (attributes.ContainsKey("ContainerRoleName"))
                {
                    entity.ContainerRoleName = attributes["ContainerRoleName"];
                }
                else
                {
                    entity.ContainerRoleName = string.Empty;
                }
            }
            if (ExecuteAttributeMerge("ContainerCardinality", attributesToIgnore))
            {
                if (attributes.ContainsKey("ContainerCardinality"))
                {
                    entity.ContainerCardinality = attributes["ContainerCardinality"];
                }
                else
                {
                    entity.ContainerCardinality = string.Empty;
                }
            }
            if (ExecuteAttributeMerge("ContainerIsOrdered", attributesToIgnore))
            {
                if (attributes.ContainsKey("ContainerIsOrdered"))
                {
                    // XmlConvert.ToBoolean accepts only "true", "false", "1" or "0" (surrounding
                    // whitespace allowed). For example "1" gives true, while "True" throws
                    // FormatException and stops the update partway.
                    entity.ContainerIsOrdered = XmlConvert.ToBoolean(attributes["ContainerIsOrdered"]);
                }
                else
                {
                    entity.ContainerIsOrdered = false;
                }
            }
            if (ExecuteAttributeMerge("ContainerIsUnique", attributesToIgnore))
            {
                if (attributes.ContainsKey("ContainerIsUnique"))
                {
                    entity.ContainerIsUnique = XmlConvert.ToBoolean(attributes["ContainerIsUnique"]);
                }
                else
                {
                    entity.ContainerIsUnique = false;
                }
            }
            if (ExecuteAttributeMerge("ContainerIsStandard", attributesToIgnore))
            {
                if (attributes.ContainsKey("ContainerIsStandard"))
                {
                    entity.ContainerIsStandard = XmlConvert.ToBoolean(attributes["ContainerIsStandard"]);
                }
                else
                {
                    entity.ContainerIsStandard = false;
                }
            }
            // Part attributes follow the same pattern as the Container ones above, with the same
            // defaults.
            if (ExecuteAttributeMerge("PartRoleName", attributesToIgnore))
            {
                if (attributes.ContainsKey("PartRoleName"))
                {
                    entity.PartRoleName = attributes["PartRoleName"];
                }
                else
                {
                    entity.PartRoleName = string.Empty;
                }
            }
            if (ExecuteAttributeMerge("PartCardinality", attributesToIgnore))
            {
                if (attributes.ContainsKey("PartCardinality"))
                {
                    entity.PartCardinality = attributes["PartCardinality"];
                }
                else
                {
                    entity.PartCardinality = string.Empty;
                }
            }
            if (ExecuteAttributeMerge("PartIsOrdered", attributesToIgnore))
            {
                if (attributes.ContainsKey("PartIsOrdered"))
                {
                    entity.PartIsOrdered = XmlConvert.ToBoolean(attributes["PartIsOrdered"]);
                }
                else
                {
                    entity.PartIsOrdered = false;
                }
            }
            if (ExecuteAttributeMerge("PartIsUnique", attributesToIgnore))
            {
                if (attributes.ContainsKey("PartIsUnique"))
                {
                    entity.PartIsUnique = XmlConvert.ToBoolean(attributes["PartIsUnique"]);
                }
                else
                {
                    entity.PartIsUnique = false;
                }
            }
            if (ExecuteAttributeMerge("PartIsStandard", attributesToIgnore))
            {
                if (attributes.ContainsKey("PartIsStandard"))
                {
                    entity.PartIsStandard = XmlConvert.ToBoolean(attributes["PartIsStandard"]);
                }
                else
                {
                    entity.PartIsStandard = false;
                }
            }
            if (ExecuteAttributeMerge("Constraints", attributesToIgnore))
            {
                if (attributes.ContainsKey("Constraints"))
                {
                    // Constraints is copied as the raw string without conversion.
                    entity.Constraints = attributes["Constraints"];
                }
                else
                {
                    // Unlike the role names, an absent Constraints becomes null rather than
                    // string.Empty. CheckEqualityOnAttributes relies on this null.
                    entity.Constraints = null;
                }
            }
            if (ExecuteAttributeMerge("Composition", attributesToIgnore))
            {
                if (attributes.ContainsKey("Composition"))
                {
                    // Composition is parsed with the same ToBoolean rules as the other flags.
                    entity.Composition = XmlConvert.ToBoolean(attributes["Composition"]);
                }
                else
                {
                    entity.Composition = false;
                }
            }
            if (ExecuteAttributeMerge("Note", attributesToIgnore))
            {
                if (attributes.ContainsKey("Note"))
                {
                    entity.Note = attributes["Note"];
                }
                else
                {
                    // Note also resets to null when absent, matching the null check in
                    // CheckEqualityOnAttributes.
                    entity.Note = null;
                }
            }
        }

        /// <summary>
        /// Aggregations add no file stream data, so reading the reference is left entirely to the
        /// element importer.
        /// </summary>
        public override void ReadFileStreamReference(IAggregation entity, XmlReader reader, ImportContext context)
        {
            context.IElementImportInstance.ReadFileStreamReference(entity, reader, context);
        }

        /// <summary>
        /// Also passed straight to the element importer, for the same reason.
        /// </summary>
        public override void UpdateFileStream(IAggregation entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
        {
            context.IElementImportInstance.UpdateFileStream(entity, fileStreamColumnName, reader, context);
        }

        /// <summary>
        /// Optional references are resolved without deferring the entity. A key with an id is
        /// looked up: if found it is assigned, and if not it is recorded through
        /// AddMissingReferenceAttribute under the property name. A key whose value is null leaves
        /// the entity unchanged. An absent key clears the reference only when removeReferences is
        /// true.
        /// </summary>
        public override void UpdateReferences(IAggregation entity, string oldId, Dictionary<string, string> references, bool removeReferences, ImportContext context)
        {
            // Element references are updated before the aggregation's own, matching the order of
            // the other update methods.
            context.IElementImportInstance.UpdateReferences(entity, oldId, references, removeReferences, context);

            if (references.ContainsKey("PartProperty"))
            {
                var partPropertyOldId = references["PartProperty"];
                // A null id in the map skips this reference entirely, so neither the value nor a
                // missing entry changes.
                if (partPropertyOldId != null)
                {
                    // PartProperty and ContainerProperty are looked up through the class-property
                    // importer.
                    var importedPartProperty = context.IClassPropertyImportInstance.QueryNewEntityForOldId(partPropertyOldId, context);
                    if (importedPartProperty != null)
                    {
                        entity.PartProperty = importedPartProperty;
                    }
                    else
                    {
                        // The current PartProperty is kept. The old id, entity and property name
                        // are recorded so the link is listed as missing.
                        context.AddMissingReferenceAttribute(partPropertyOldId, entity, oldId, "PartProperty");
                    }
                }
            }
            else if (removeReferences)
            {
                // Reached only when the key is absent and removals are requested. Without
                // removeReferences an absent key keeps the old link.
                entity.PartProperty = null;
            }
            if (references.ContainsKey("ContainerProperty"))
            {
                var containerPropertyOldId = references["ContainerProperty"];
                if (containerPropertyOldId != null)
                {
                    // Same lookup as PartProperty, recorded under "ContainerProperty" when not
                    // found.
                    var importedContainerProperty = context.IClassPropertyImportInstance.QueryNewEntityForOldId(containerPropertyOldId, context);
                    if (importedContainerProperty != null)
                    {
                        entity.ContainerProperty = importedContainerProperty;
                    }
                    else
                    {
                        context.AddMissingReferenceAttribute(containerPropertyOldId, entity, oldId, "ContainerProperty");
                    }
                }
            }
            else if (removeReferences)
            {
                entity.ContainerProperty = null;
            }
            if (references.ContainsKey("ContainerAttribute"))
            {
                var containerAttributeOldId = references["ContainerAttribute"];
                if (containerAttributeOldId != null)
                {
                    // ContainerAttribute and PartAttribute are looked up through the attribute
                    // importer instead of the class-property importer.
                    var importedContainerAttribute = context.IAttributeImportInstance.QueryNewEntityForOldId(containerAttributeOldId, context);
                    if (importedContainerAttribute != null)
                    {
                        entity.ContainerAttribute = importedContainerAttribute;
                    }
                    else
                    {
                        // Recorded under the name "ContainerAttribute" so the missing entry names
                        // the right property.
                        context.AddMissingReferenceAttribute(containerAttributeOldId, entity, oldId, "ContainerAttribute");
                    }
                }
            }
            else if (removeReferences)
            {
                entity.ContainerAttribute = null;
            }
            if (references.ContainsKey("PartAttribute"))
            {
                var partAttributeOldId = references["PartAttribute"];
                if (partAttributeOldId != null)
                {
                    // Last optional reference, handled exactly like ContainerAttribute.
                    var importedPartAttribute = context.IAttributeImportInstance.QueryNewEntityForOldId(partAttributeOldId, context);
                    if (importedPartAttribute != null)
                    {
                        entity.PartAttribute = importedPartAttribute;
                    }
                    else
                    {
                        context.AddMissingReferenceAttribute(partAttributeOldId, entity, oldId, "PartAttribute");
                    }
                }
            }
            else if (removeReferences)
            {
                entity.PartAttribute = null;
            }
        }

        /// <summary>
        /// The element importer decides first. Its NOT_FOUND or CANCEL result is returned
        /// unchanged. Otherwise the aggregation adds no child handling of its own and reports
        /// FOUND_NO_MODIFICATIONS, after checking that a child in the entities namespace carries a
        /// type name.
        /// </summary>
        public override ChildMergeState MergeChildElement(XmlReader xmlReader, EntityIdentifier entityIdentifier, string xmiId, string uuid, string ouid, string cuid, ImportContext context, ElementImportMode parentImportMode)
        {
            var childMergeState = context.IElementImportInstance.MergeChildElement(xmlReader, entityIdentifier, xmiId, uuid, ouid, cuid, context, parentImportMode);

            if (childMergeState == ChildMergeState.NOT_FOUND || childMergeState == ChildMergeState.CANCEL)
            {
                return childMergeState;
            }

            // Children from other namespaces are not inspected any further.
            if (xmlReader.NamespaceURI != context.Configuration.EntitiesNamespace)
                return ChildMergeState.FOUND_NO_MODIFICATIONS;

            var xmiType = GetEntityTypeName(xmlReader);

            if (xmiType == null)
            {
                // A child in the entities namespace without a type name stops the import with an
                // exception rather than being skipped.
                throw new ImportException("Child entity must provide a type name.");
            }

            return ChildMergeState.FOUND_NO_MODIFICATIONS;

        }

        /// <summary>
        /// Parent linkage is handled only by the element importer.
        /// </summary>
        public override void SetParent(IAggregation entity, object parent, string parentChildPropertyName, ImportContext context)
        {
            context.IElementImportInstance.SetParent(entity, parent, parentChildPropertyName, context);
        }

        /// <summary>
        /// Support for unique identifiers is the element importer's answer unchanged.
        /// </summary>
        public override bool SupportsUniqueIdentifiers(ImportContext context)
        {
            return context.IElementImportInstance.SupportsUniqueIdentifiers(context);
        }

        /// <summary>
        /// The uuid, ouid and cuid getters and setters below all pass through to the element
        /// importer without changing the value.
        /// </summary>
        public override void SetUuid(IAggregation entity, string uuid, ImportContext context)
        {
            context.IElementImportInstance.SetUuid(entity, uuid, context);
        }

        public override string GetUuid(IAggregation entity, ImportContext context)
        {
            return context.IElementImportInstance.GetUuid(entity, context);
        }

        public override void SetOuid(IAggregation entity, string ouid, ImportContext context)
        {
            context.IElementImportInstance.SetOuid(entity, ouid, context);
        }

        public override string GetOuid(IAggregation entity, ImportContext context)
        {
            return context.IElementImportInstance.GetOuid(entity, context);
        }
        public override void SetCuid(IAggregation entity, string cuid, ImportContext context)
        {
            context.IElementImportInstance.SetCuid(entity, cuid, context);
        }
        public override string GetCuid(IAggregation entity, ImportContext context)
        {
            return context.IElementImportInstance.GetCuid(entity, context);
        }

        /// <summary>
        /// The stub flag is also set only through the element importer.
        /// </summary>
        public override void SetIsStub(IAggregation entity, bool value, ImportContext context)
        {
            context.IElementImportInstance.SetIsStub(entity, value, context);
        }

        /// <summary>
        /// Returns true only when the element importer knows the local name, so aggregations add no
        /// XMI child element names.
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
        /// Looks up the revision saved at the merge replication point. Returns true when the
        /// entity's current Version is higher than the version saved then; for example revision 3
        /// against Version 5 gives true. Returns false when no revision exists for that point or
        /// the versions are equal.
        /// </summary>
        public override bool CheckForModificationsOnTarget(IAggregation entity, ImportContext context, ReplicationPointInformation mergeReplicationPoint)
        {
            var Aggregationrevision = IAggregationRevisionExtension.GetRevisionByRevisionPointId(entity, context.NHibernateSession, mergeReplicationPoint.Id);

            if (Aggregationrevision != null && Aggregationrevision.EntityVersion < entity.Version)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Mirrors UpdateAttributes. A present attribute must equal the entity's value, and an
        /// absent one must match the default UpdateAttributes would write. The first difference
        /// returns false. Aggregation attributes are checked before the element importer's, which
        /// is the reverse of the update order. Example: no "ContainerIsOrdered" key while the
        /// entity holds true gives false.
        /// </summary>
        public override bool CheckEqualityOnAttributes(IAggregation entity, Dictionary<string, string> attributes, ImportContext context)
        {
            // Uses the same ignore list as UpdateAttributes, so skipped attributes can never cause
            // a mismatch.
            var attributesToIgnore = GetAttributesToIgnoreByUpdate(entity, context);

            if (ExecuteAttributeMerge("ContainerRoleName", attributesToIgnore))
            {
                if (attributes.ContainsKey("ContainerRoleName"))
                {
                    // String != is an ordinal comparison, so "Role" and "role" count as different.
                    // A null entity value against a present attribute is also different.
                    if (entity.ContainerRoleName != attributes["ContainerRoleName"])
                    {
                        return false;
                    }
                }
                else if (entity.ContainerRoleName != string.Empty)
                {
                    // The entity must hold exactly string.Empty, so a null role name counts as a
                    // difference here.
                    return false;
                }
            }
            if (ExecuteAttributeMerge("ContainerCardinality", attributesToIgnore))
            {
                if (attributes.ContainsKey("ContainerCardinality"))
                {
                    if (entity.ContainerCardinality != attributes["ContainerCardinality"])
                    {
                        return false;
                    }
                }
                else if (entity.ContainerCardinality != string.Empty)
                {
                    return false;
                }
            }
            if (ExecuteAttributeMerge("ContainerIsOrdered", attributesToIgnore))
            {
                if (attributes.ContainsKey("ContainerIsOrdered"))
                {
                    // The attribute is parsed with ToBoolean, so a malformed value throws
                    // FormatException instead of returning false.
                    if (entity.ContainerIsOrdered != XmlConvert.ToBoolean(attributes["ContainerIsOrdered"]))
                    {
                        return false;
                    }
                }
                else if (entity.ContainerIsOrdered != false)
                {
                    return false;
                }
            }
            if (ExecuteAttributeMerge("ContainerIsUnique", attributesToIgnore))
            {
                if (attributes.ContainsKey("ContainerIsUnique"))
                {
                    if (entity.ContainerIsUnique != XmlConvert.ToBoolean(attributes["ContainerIsUnique"]))
                    {
                        return false;
                    }
                }
                else if (entity.ContainerIsUnique != false)
                {
                    return false;
                }
            }
            if (ExecuteAttributeMerge("ContainerIsStandard", attributesToIgnore))
            {
                if (attributes.ContainsKey("ContainerIsStandard"))
                {
                    if (entity.ContainerIsStandard != XmlConvert.ToBoolean(attributes["ContainerIsStandard"]))
                    {
                        return false;
                    }
                }
                else if (entity.ContainerIsStandard != false)
                {
                    return false;
                }
            }
            if (ExecuteAttributeMerge("PartRoleName", attributesToIgnore))
            {
                if (attributes.ContainsKey("PartRoleName"))
                {
                    if (entity.PartRoleName != attributes["PartRoleName"])
                    {
                        return false;
                    }
                }
                else if (entity.PartRoleName != string.Empty)
                {
                    return false;
                }
            }
            if (ExecuteAttributeMerge("PartCardinality", attributesToIgnore))
            {
                if (attributes.ContainsKey("PartCardinality"))
                {
                    if (entity.PartCardinality != attributes["PartCardinality"])
                    {
                        return false;
                    }
                }
                else if (entity.PartCardinality != string.Empty)
                {
                    return false;
                }
            }
            if (ExecuteAttributeMerge("PartIsOrdered", attributesToIgnore))
            {
                if (attributes.ContainsKey("PartIsOrdered"))
                {
                    if (entity.PartIsOrdered != XmlConvert.ToBoolean(attributes["PartIsOrdered"]))
                    {
                        return false;
                    }
                }
                else if (entity.PartIsOrdered != false)
                {
                    return false;
                }
            }
            if (ExecuteAttributeMerge("PartIsUnique", attributesToIgnore))
            {
                if (attributes.ContainsKey("PartIsUnique"))
                {
                    if (entity.PartIsUnique != XmlConvert.ToBoolean(attributes["PartIsUnique"]))
                    {
                        return false;
                    }
                }
                else if (entity.PartIsUnique != false)
                {
                    return false;
                }
            }
            if (ExecuteAttributeMerge("PartIsStandard", attributesToIgnore))
            {
                if (attributes.ContainsKey("PartIsStandard"))
                {
                    if (entity.PartIsStandard != XmlConvert.ToBoolean(attributes["PartIsStandard"]))
                    {
                        return false;
                    }
                }
                else if (entity.PartIsStandard != false)
                {
                    return false;
                }
            }
            if (ExecuteAttributeMerge("Constraints", attributesToIgnore))
            {
                if (attributes.ContainsKey("Constraints"))
                {
                    // Compared ordinally like the other strings.
                    if (entity.Constraints != attributes["Constraints"])
                    {
                        return false;
                    }
                }
                else if (entity.Constraints != null)
                {
                    // Constraints is expected to be null when absent, so an empty string on the
                    // entity counts as a difference.
                    return false;
                }
            }
            if (ExecuteAttributeMerge("Composition", attributesToIgnore))
            {
                if (attributes.ContainsKey("Composition"))
                {
                    if (entity.Composition != XmlConvert.ToBoolean(attributes["Composition"]))
                    {
                        return false;
                    }
                }
                else if (entity.Composition != false)
                {
                    return false;
                }
            }
            if (ExecuteAttributeMerge("Note", attributesToIgnore))
            {
                if (attributes.ContainsKey("Note"))
                {
                    if (entity.Note != attributes["Note"])
                    {
                        return false;
                    }
                }
                else if (entity.Note != null)
                {
                    // Note also expects null when absent, matching the reset in UpdateAttributes.
                    return false;
                }
            }
            // The element-level attributes are only compared after all aggregation attributes have
            // matched.
            if (!context.IElementImportInstance.CheckEqualityOnAttributes(entity, attributes, context))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Returns the first difference in this order: Container, Part, PartProperty,
        /// ContainerProperty, ContainerAttribute, PartAttribute, then element references. NOT_EQUAL
        /// means presence differs or the ids differ. NOT_EQUAL_CATEGORY_II means the referenced id
        /// has no imported counterpart yet. Unlike UpdateReferences, an absent key always requires
        /// the entity's reference to be null.
        /// </summary>
        public override ComparisionState CheckEqualityOnReferences(IAggregation entity, Dictionary<string, string> references, ImportContext context)
        {
            if (references.ContainsKey("Container"))
            {
                // The key is present but the entity has no container, which is unequal whatever
                // the id is.
                if (entity.Container == null)
                {
                    return ComparisionState.NOT_EQUAL;
                }
                var containerOldId = references["Container"];
                // A null id in the map only requires that some container is set.
                if (containerOldId != null)
                {
                    var importedContainer = context.IClassImportInstance.QueryNewEntityForOldId(containerOldId, context);
                    if (importedContainer == null)
                    {
                        // The target of the reference has not been imported yet, so this outcome
                        // is kept separate from a plain mismatch.
                        return ComparisionState.NOT_EQUAL_CATEGORY_II;
                    }
                    else
                    {
                        // Compared by Id, so two instances loaded for the same stored row count as
                        // equal.
                        if (entity.Container.Id != importedContainer.Id)
                            return ComparisionState.NOT_EQUAL;
                    }
                }

            }
            else
            {
                // With no key, any existing container is a difference.
                if (entity.Container != null)
                {
                    return ComparisionState.NOT_EQUAL;
                }
            }
            if (references.ContainsKey("Part"))
            {
                if (entity.Part == null)
                {
                    // Part follows the same rules as Container.
                    return ComparisionState.NOT_EQUAL;
                }
                var partOldId = references["Part"];
                if (partOldId != null)
                {
                    var importedPart = context.IClassImportInstance.QueryNewEntityForOldId(partOldId, context);
                    if (importedPart == null)
                    {
                        return ComparisionState.NOT_EQUAL_CATEGORY_II;
                    }
                    else
                    {
                        if (entity.Part.Id != importedPart.Id)
                            return ComparisionState.NOT_EQUAL;
                    }
                }

            }
            else
            {
                if (entity.Part != null)
                {
                    return ComparisionState.NOT_EQUAL;
                }
            }
            if (references.ContainsKey("PartProperty"))
            {
                if (entity.PartProperty == null)
                {
                    // PartProperty is resolved through the class-property importer when checking
                    // it.
                    return ComparisionState.NOT_EQUAL;
                }
                var partPropertyOldId = references["PartProperty"];
                if (partPropertyOldId != null)
                {
                    var importedPartProperty = context.IClassPropertyImportInstance.QueryNewEntityForOldId(partPropertyOldId, context);
                    if (importedPartProperty == null)
                    {
                        return ComparisionState.NOT_EQUAL_CATEGORY_II;
                    }
                    else
                    {
                        if (entity.PartProperty.Id != importedPartProperty.Id)
                            return ComparisionState.NOT_EQUAL;
                    }
                }

            }
            else
            {
                if (entity.PartProperty != null)
                {
                    return ComparisionState.NOT_EQUAL;
                }
            }
            if (references.ContainsKey("ContainerProperty"))
            {
                if (entity.ContainerProperty == null)
                {
                    return ComparisionState.NOT_EQUAL;
                }
                var containerPropertyOldId = references["ContainerProperty"];
                if (containerPropertyOldId != null)
                {
                    var importedContainerProperty = context.IClassPropertyImportInstance.QueryNewEntityForOldId(containerPropertyOldId, context);
                    if (importedContainerProperty == null)
                    {
                        return ComparisionState.NOT_EQUAL_CATEGORY_II;
                    }
                    else
                    {
                        if (entity.ContainerProperty.Id != importedContainerProperty.Id)
                            return ComparisionState.NOT_EQUAL;
                    }
                }

            }
            else
            {
                if (entity.ContainerProperty != null)
                {
                    return ComparisionState.NOT_EQUAL;
                }
            }
            if (references.ContainsKey("ContainerAttribute"))
            {
                if (entity.ContainerAttribute == null)
                {
                    return ComparisionState.NOT_EQUAL;
                }
                var containerAttributeOldId = references["ContainerAttribute"];
                if (containerAttributeOldId != null)
                {
                    // ContainerAttribute and PartAttribute are resolved through the attribute
                    // importer, matching UpdateReferences.
                    var importedContainerAttribute = context.IAttributeImportInstance.QueryNewEntityForOldId(containerAttributeOldId, context);
                    if (importedContainerAttribute == null)
                    {
                        return ComparisionState.NOT_EQUAL_CATEGORY_II;
                    }
                    else
                    {
                        if (entity.ContainerAttribute.Id != importedContainerAttribute.Id)
                            return ComparisionState.NOT_EQUAL;
                    }
                }

            }
            else
            {
                if (entity.ContainerAttribute != null)
                {
                    return ComparisionState.NOT_EQUAL;
                }
            }
            if (references.ContainsKey("PartAttribute"))
            {
                if (entity.PartAttribute == null)
                {
                    return ComparisionState.NOT_EQUAL;
                }
                var partAttributeOldId = references["PartAttribute"];
                if (partAttributeOldId != null)
                {
                    var importedPartAttribute = context.IAttributeImportInstance.QueryNewEntityForOldId(partAttributeOldId, context);
                    if (importedPartAttribute == null)
                    {
                        return ComparisionState.NOT_EQUAL_CATEGORY_II;
                    }
                    else
                    {
                        if (entity.PartAttribute.Id != importedPartAttribute.Id)
                            return ComparisionState.NOT_EQUAL;
                    }
                }

            }
            else
            {
                if (entity.PartAttribute != null)
                {
                    return ComparisionState.NOT_EQUAL;
                }
            }

            // Element references are compared last, and any result other than EQUAL is passed on
            // unchanged.
            var res = context.IElementImportInstance.CheckEqualityOnReferences(entity, references, context);
            if (res != ComparisionState.EQUAL)
                return res;

            return ComparisionState.EQUAL;
        }

        /// <summary>
        /// Aggregations have no file streams of their own, so only the element importer's check
        /// counts.
        /// </summary>
        public override ComparisionState PerformPreliminaryFileStreamCheck(IAggregation entity, XmlReader reader, ImportContext context)
        {
            var res = context.IElementImportInstance.PerformPreliminaryFileStreamCheck(entity, reader, context);
            if (res != ComparisionState.EQUAL)
                return res;
            return ComparisionState.EQUAL;
        }

        /// <summary>
        /// Equality of file streams is decided only by the element importer.
        /// </summary>
        public override bool CheckEqualityOnFileStreams(IAggregation entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
        {
            if (!context.IElementImportInstance.CheckEqualityOnFileStreams(entity, fileStreamColumnName, reader, context))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Builds a normalized attribute map. Element entries come first, then each aggregation
        /// attribute with its value or default: string.Empty for role names and cardinalities,
        /// XmlConvert.ToString(false) for flags. Constraints and Note are added only when present,
        /// so their absence reaches UpdateAttributes and resets them to null. Dictionary.Add throws
        /// ArgumentException if the element importer already returned one of these keys.
        /// </summary>
        public override Dictionary<string, string> GetAttributes(Dictionary<string, string> xmlAttributes, ImportContext context)
        {
            var result = new Dictionary<string, string>();

            var instanceResult = context.IElementImportInstance.GetAttributes(xmlAttributes, context);
            foreach (var entry in instanceResult)
            {
                result.Add(entry.Key, entry.Value);
            }

            if (xmlAttributes.ContainsKey("ContainerRoleName"))
            {
                result.Add("ContainerRoleName", xmlAttributes["ContainerRoleName"]);
            }
            else
            {
                result.Add("ContainerRoleName", string.Empty);
            }
            if (xmlAttributes.ContainsKey("ContainerCardinality"))
            {
                result.Add("ContainerCardinality", xmlAttributes["ContainerCardinality"]);
            }
            else
            {
                result.Add("ContainerCardinality", string.Empty);
            }
            if (xmlAttributes.ContainsKey("ContainerIsOrdered"))
            {
                result.Add("ContainerIsOrdered", xmlAttributes["ContainerIsOrdered"]);
            }
            else
            {
                // XmlConvert.ToString(false) gives "false", which ToBoolean later reads back as
                // false.
                result.Add("ContainerIsOrdered", XmlConvert.ToString(false));
            }
            if (xmlAttributes.ContainsKey("ContainerIsUnique"))
            {
                result.Add("ContainerIsUnique", xmlAttributes["ContainerIsUnique"]);
            }
            else
            {
                result.Add("ContainerIsUnique", XmlConvert.ToString(false));
            }
            if (xmlAttributes.ContainsKey("ContainerIsStandard"))
            {
                result.Add("ContainerIsStandard", xmlAttributes["ContainerIsStandard"]);
            }
            else
            {
                result.Add("ContainerIsStandard", XmlConvert.ToString(false));
            }
            if (xmlAttributes.ContainsKey("PartRoleName"))
            {
                result.Add("PartRoleName", xmlAttributes["PartRoleName"]);
            }
            else
            {
                result.Add("PartRoleName", string.Empty);
            }
            if (xmlAttributes.ContainsKey("PartCardinality"))
            {
                result.Add("PartCardinality", xmlAttributes["PartCardinality"]);
            }
            else
            {
                result.Add("PartCardinality", string.Empty);
            }
            if (xmlAttributes.ContainsKey("PartIsOrdered"))
            {
                result.Add("PartIsOrdered", xmlAttributes["PartIsOrdered"]);
            }
            else
            {
                result.Add("PartIsOrdered", XmlConvert.ToString(false));
            }
            if (xmlAttributes.ContainsKey("PartIsUnique"))
            {
                result.Add("PartIsUnique", xmlAttributes["PartIsUnique"]);
            }
            else
            {
                result.Add("PartIsUnique", XmlConvert.ToString(false));
            }
            if (xmlAttributes.ContainsKey("PartIsStandard"))
            {
                result.Add("PartIsStandard", xmlAttributes["PartIsStandard"]);
            }
            else
            {
                result.Add("PartIsStandard", XmlConvert.ToString(false));
            }
            if (xmlAttributes.ContainsKey("Constraints"))
            {
                // No default is added for Constraints, which keeps its absent-means-null meaning.
                result.Add("Constraints", xmlAttributes["Constraints"]);
            }
            if (xmlAttributes.ContainsKey("Composition"))
            {
                result.Add("Composition", xmlAttributes["Composition"]);
            }
            else
            {
                result.Add("Composition", XmlConvert.ToString(false));
            }
            if (xmlAttributes.ContainsKey("Note"))
            {
                // Note is likewise added only when present.
                result.Add("Note", xmlAttributes["Note"]);
            }
            return result;
        }

        /// <summary>
        /// Copies element references, then each of the six aggregation references only when
        /// present. No default is added because an absent key means "clear" in
        /// UpdateRequiredReferences and, with removeReferences, in UpdateReferences. Add throws on
        /// duplicate keys.
        /// </summary>
        public override Dictionary<string, string> GetReferences(Dictionary<string, string> xmlReferences, ImportContext context)
        {
            var result = new Dictionary<string, string>();

            var instanceResult = context.IElementImportInstance.GetReferences(xmlReferences, context);
            foreach (var entry in instanceResult)
            {
                result.Add(entry.Key, entry.Value);
            }

            if (xmlReferences.ContainsKey("Container"))
            {
                result.Add("Container", xmlReferences["Container"]);
            }
            if (xmlReferences.ContainsKey("Part"))
            {
                result.Add("Part", xmlReferences["Part"]);
            }
            if (xmlReferences.ContainsKey("PartProperty"))
            {
                result.Add("PartProperty", xmlReferences["PartProperty"]);
            }
            if (xmlReferences.ContainsKey("ContainerProperty"))
            {
                result.Add("ContainerProperty", xmlReferences["ContainerProperty"]);
            }
            if (xmlReferences.ContainsKey("ContainerAttribute"))
            {
                result.Add("ContainerAttribute", xmlReferences["ContainerAttribute"]);
            }
            if (xmlReferences.ContainsKey("PartAttribute"))
            {
                result.Add("PartAttribute", xmlReferences["PartAttribute"]);
            }
            return result;
        }

        /// <summary>
        /// Reading child entities is left entirely to the element importer.
        /// </summary>
        public override void ReadChildEntities(EntityIdentifier entityIdentifier, ImportContext context)
        {
            context.IElementImportInstance.ReadChildEntities(entityIdentifier, context);
        }

        /// <summary>
        /// Removing children is also left to the element importer.
        /// </summary>
        public override void RemoveChildren(EntityIdentifier entityIdentifier, ImportContext context, ReplicationPointInformation replicationPoint)
        {
            context.IElementImportInstance.RemoveChildren(entityIdentifier, context, replicationPoint);
        }

        /// <summary>
        /// Turns a raw attribute string into a typed value: role names, cardinalities, Constraints
        /// and Note stay strings, while the flags go through ToBoolean, which may throw. Unknown
        /// names go to the element importer. Example: ("PartIsUnique", "1") gives a boxed true and
        /// returns true.
        /// </summary>
        public override bool TryGetValue(string attributeName, string attributeValue, ImportContext context, out object value)
        {
            // The out parameter must be assigned on every path. The element importer's call below
            // sets it again for names not handled here.
            value = null;
            if (attributeName == "ContainerRoleName")
            {
                value = attributeValue;
                return true;
            }
            if (attributeName == "ContainerCardinality")
            {
                value = attributeValue;
                return true;
            }
            if (attributeName == "ContainerIsOrdered")
            {
                value = XmlConvert.ToBoolean(attributeValue);
                return true;
            }
            if (attributeName == "ContainerIsUnique")
            {
                value = XmlConvert.ToBoolean(attributeValue);
                return true;
            }
            if (attributeName == "ContainerIsStandard")
            {
                value = XmlConvert.ToBoolean(attributeValue);
                return true;
            }
            if (attributeName == "PartRoleName")
            {
                value = attributeValue;
                return true;
            }
            if (attributeName == "PartCardinality")
            {
                value = attributeValue;
                return true;
            }
            if (attributeName == "PartIsOrdered")
            {
                value = XmlConvert.ToBoolean(attributeValue);
                return true;
            }
            if (attributeName == "PartIsUnique")
            {
                value = XmlConvert.ToBoolean(attributeValue);
                return true;
            }
            if (attributeName == "PartIsStandard")
            {
                value = XmlConvert.ToBoolean(attributeValue);
                return true;
            }
            if (attributeName == "Constraints")
            {
                value = attributeValue;
                return true;
            }
            if (attributeName == "Composition")
            {
                value = XmlConvert.ToBoolean(attributeValue);
                return true;
            }
            if (attributeName == "Note")
            {
                value = attributeValue;
                return true;
            }

            // Returns false only when neither this importer nor the element importer knows the
            // attribute name.
            var instanceResult = context.IElementImportInstance.TryGetValue(attributeName, attributeValue, context, out value);
            if (instanceResult)
                return true;

            return false;
        }

        /// <summary>
        /// Returns the revision point id of the entity's latest aggregation revision, and uses the
        /// base class result when the entity has no revision.
        /// </summary>
        public override long GetLastRevisionId(IAggregation entity, ImportContext context)
        {
            var revision = IAggregationRevisionExtension.GetLastRevision(entity, context.NHibernateSession);
            if (revision != null)
            {
                return revision.IAggregationRevisionPointId;
            }
            return base.GetLastRevisionId(entity, context);
        }

        /// <summary>
        /// Runs only when the import is not plain Insert and conflicts are resolved by
        /// ApplyChanges. Every aggregation revision that GetDeletedEntities returns for the target
        /// project is registered as a deleted entity in ImportInformation.
        /// </summary>
        public override void Initialize(ImportContextBase context)
        {
            if (context.Configuration.ImportMode != ImportMode.Insert && context.Configuration.ConflictResolutionMode == ConflictResolutionMode.ApplyChanges)
            {
                // Called with a null entity argument, so the query is limited only by the session
                // and the target project uuid.
                var deletedEntities = IAggregationRevisionExtension.GetDeletedEntities(null, context.NHibernateSession, context.TargetProjectUuid);
                foreach (var entity in deletedEntities)
                {
                    // Built from the type, the aggregation id and the revision point id, with
                    // string.Empty for the three string fields.
                    var importIdentifier = new EntityRevisionImportIdentifier(typeof(IAggregation), entity.IAggregationId, string.Empty, string.Empty, string.Empty, entity.IAggregationRevisionPointId);
                    context.ImportInformation.AddDeletedEntity(importIdentifier);
                }
            }
        }

        /// <summary>
        /// Yields element reference names first, then the six aggregation references in a fixed
        /// order. Iteration is lazy, so the element importer is only asked when the caller
        /// enumerates.
        /// </summary>
        public override IEnumerable<string> GetReferenceNames(ImportContext context)
        {
            var instanceResult = context.IElementImportInstance.GetReferenceNames(context);
            foreach (var result in instanceResult)
            {
                yield return result;
            }
            yield return "Container";
            yield return "Part";
            yield return "PartProperty";
            yield return "ContainerProperty";
            yield return "ContainerAttribute";
            yield return "PartAttribute";
        }

        /// <summary>
        /// Yields the thirteen aggregation attribute names before the element names, which is the
        /// reverse of GetReferenceNames.
        /// </summary>
        public override IEnumerable<string> GetAttributeNames(ImportContext context)
        {
            yield return "ContainerRoleName";
            yield return "ContainerCardinality";
            yield return "ContainerIsOrdered";
            yield return "ContainerIsUnique";
            yield return "ContainerIsStandard";
            yield return "PartRoleName";
            yield return "PartCardinality";
            yield return "PartIsOrdered";
            yield return "PartIsUnique";
            yield return "PartIsStandard";
            yield return "Constraints";
            yield return "Composition";
            yield return "Note";

            var instanceResult = context.IElementImportInstance.GetAttributeNames(context);
            foreach (var result in instanceResult)
            {
                yield return result;
            }
        }

        /// <summary>
        /// Aggregations add no single-child collections, so only the element importer's names are
        /// yielded.
        /// </summary>
        public override IEnumerable<string> GetSingleChildCollectionNames(ImportContext context)
        {
            var instanceResult = context.IElementImportInstance.GetSingleChildCollectionNames(context);
            foreach (var result in instanceResult)
            {
                yield return result;
            }
        }

        /// <summary>
        /// Clears the element's required references, then Container and Part, the two set by
        /// UpdateRequiredReferences. The four optional references are left unchanged.
        /// </summary>
        public override void ResetRequiredReferences(IAggregation entity, ImportContext context)
        {
            context.IElementImportInstance.ResetRequiredReferences(entity, context);
            entity.Container = null;
            entity.Part = null;
        }

        /// <summary>
        /// Adds nothing for aggregations, so the base class behaviour applies unchanged.
        /// </summary>
        public override void EnsureAttributeExists(Dictionary<string, string> attributes, ImportContext context)
        {
            base.EnsureAttributeExists(attributes, context);
        }
    }
}
