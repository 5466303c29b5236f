using System;
using System.Collections.Generic;
using System.Linq;

using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;

using System.Xml;

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
    /// <summary>
    /// Import handler for Form entities. Every step first delegates to the element-level import
    /// instance for the inherited element data and then handles the Form-specific attributes
    /// (layout, default flag, create/edit command settings, usage and execution kind) and the
    /// references ContextStereoType and ContextQueryInstance.
    /// </summary>
    public class FormImport : EntityImportBase<Form, ImportContext>
    {
        /// <summary>
        /// This method should be used to update the required references of the supplied entity.
        /// </summary>
        /// <param name="entity">The entity whose required references shall be updated.</param>
        /// <param name="entityId">The id that is used to identify the entity before it is imported</param>
        /// <param name="oldId">The old id (the one before the current import)</param>
        /// <param name="parentEntity">The parent entity that is to update (containing the references)</param>
        /// <param name="parentChildPropertyName">Defines the childProperty name of the parentEntity</param>
        /// <param name="references">The dictionary containing the references that are to be updated (e.g. the .Id properties of the entities that are referenced).</param>
        /// <param name="xmlReader"></param>
        /// <param name="elementImportMode"></param>
        /// <param name="context"></param>
        /// <returns>
        /// Return <value>RequiredReferencesState.Completed</value> if all required references were successfully updated.
        /// If one of the references cannot be resolved Return <value>RequiredReferencesState.IncompleteDependentTypeMissing</value> if the next import step should be invoked (there may be other dependencies that have to be resolved och others).
        /// If no more import steps are needed however (e.g. because a required reference could not be resolved and we do not want to continue the import) return <value>RequiredReferencesState.Incomplete</value>.
        /// </returns>
        public override RequiredReferencesState UpdateRequiredReferences(Form entity, object entityId, string oldId, EntityIdentifier parentEntity, string parentChildPropertyName, Dictionary<string, string> references, XmlReader xmlReader, ElementImportMode elementImportMode, ImportContext context)
        {
            // The element-level required references are resolved first. If that part reports a
            // missing dependent type, the Form cannot be completed either, so
            // IncompleteDependentTypeMissing is returned.
            RequiredReferencesState elementRequiredReferencesState = context.IElementImportInstance.UpdateRequiredReferences(entity, entityId, oldId, parentEntity, parentChildPropertyName, references, xmlReader, elementImportMode, context);
            if (elementRequiredReferencesState == RequiredReferencesState.Missing_Dependent_Unsaved_Entity)
            {
                return RequiredReferencesState.IncompleteDependentTypeMissing;
            }

            // Stays null when the document carries no ContextStereoType, so an absent reference
            // clears any stereotype that was set on the entity before.
            IStereoType contextStereoType = null;
            if (references.ContainsKey("ContextStereoType"))
            {
                string contextStereoTypeOldId = references["ContextStereoType"];
                // When the reference check fails, Completed is returned and the assignment below
                // is skipped. The entity's current ContextStereoType is then left as it was,
                // rather than being overwritten.
                if (!CheckReferenceIsValid(entity, entityId, oldId, contextStereoTypeOldId, parentEntity, references, context))
                {
                    return RequiredReferencesState.Completed;
                }
                // The reference holds the id used in the document. It has to be mapped to the
                // entity created or matched in this import, not to a stored id.
                contextStereoType = context.IStereoTypeImportInstance.QueryNewEntityForOldId(contextStereoTypeOldId, context);
                if (contextStereoType == null)
                {
                    // The stereotype has not been imported yet. The Form is registered as waiting
                    // on it, with enough state (parent, mode, reader) for the step to be retried
                    // later.
                    context.AddDependentUnsavedEntity(contextStereoTypeOldId, oldId, parentEntity, parentChildPropertyName, elementImportMode, xmlReader);
                    return RequiredReferencesState.IncompleteDependentTypeMissing;
                }
                // Once the dependency resolves, any earlier waiting registration is dropped so the
                // same Form is not processed again for it.
                context.RemoveDependentUnsavedEntityIfExists(contextStereoTypeOldId, oldId, parentEntity, xmlReader);
            }

            // This runs on every path that gets this far. A missing ContextStereoType key
            // therefore sets the property to null.
            entity.ContextStereoType = contextStereoType;

            return RequiredReferencesState.Completed;
        }

        /// <summary>
        /// Here all the attributes of this entity hast to be set appropriately on the entity.
        /// </summary>
        /// <param name="entity">The entity whose attributes shall be updated.</param>
        /// <param name="attributes">The dictionary containing the attributes that are to be updated.</param>
        /// <param name="context">The context that contains the configuration and some speed optimization helpers</param>
        public override void UpdateAttributes(Form entity, Dictionary<string, string> attributes, ImportContext context)
        {
            // Element-level attributes are applied before the Form attributes. Attributes named in
            // attributesToIgnore are left untouched, so locally changed values survive a merge.
            context.IElementImportInstance.UpdateAttributes(entity, attributes, context);
            IList<string> attributesToIgnore = this.GetAttributesToIgnoreByUpdate(entity, context);
            // Each attribute follows one rule: a value in the dictionary is parsed and assigned,
            // and an absent key resets the property to its default. These defaults must match the
            // ones in CheckEqualityOnAttributes and GetAttributes, or an unchanged entity would
            // compare as different.
            if (this.ExecuteAttributeMerge("FormLayout", attributesToIgnore))
            {
                // A missing FormLayout becomes an empty string, not null, unlike the group names
                // and localizations below.
                if (attributes.ContainsKey("FormLayout")) entity.FormLayout = attributes["FormLayout"];
                else entity.FormLayout = string.Empty;
            }
            if (this.ExecuteAttributeMerge("IsDefault", attributesToIgnore))
            {
                // XmlConvert.ToBoolean accepts only "true", "false", "1" and "0" (surrounding
                // whitespace allowed). Any other text throws a FormatException and aborts this
                // update.
                if (attributes.ContainsKey("IsDefault")) entity.IsDefault = XmlConvert.ToBoolean(attributes["IsDefault"]);
                else entity.IsDefault = false;
            }
            if (this.ExecuteAttributeMerge("EditCommandIsTopLevelCommandInContextMenu", attributesToIgnore))
            {
                if (attributes.ContainsKey("EditCommandIsTopLevelCommandInContextMenu")) entity.EditCommandIsTopLevelCommandInContextMenu = XmlConvert.ToBoolean(attributes["EditCommandIsTopLevelCommandInContextMenu"]);
                else entity.EditCommandIsTopLevelCommandInContextMenu = false;
            }
            if (this.ExecuteAttributeMerge("CreateCommandIsTopLevelCommandInContextMenu", attributesToIgnore))
            {
                if (attributes.ContainsKey("CreateCommandIsTopLevelCommandInContextMenu")) entity.CreateCommandIsTopLevelCommandInContextMenu = XmlConvert.ToBoolean(attributes["CreateCommandIsTopLevelCommandInContextMenu"]);
                else entity.CreateCommandIsTopLevelCommandInContextMenu = false;
            }
            if (this.ExecuteAttributeMerge("CreateCommandContextMenuGroupName", attributesToIgnore))
            {
                if (attributes.ContainsKey("CreateCommandContextMenuGroupName")) entity.CreateCommandContextMenuGroupName = attributes["CreateCommandContextMenuGroupName"];
                else entity.CreateCommandContextMenuGroupName = null;
            }
            if (this.ExecuteAttributeMerge("EditCommandContextMenuGroupName", attributesToIgnore))
            {
                if (attributes.ContainsKey("EditCommandContextMenuGroupName")) entity.EditCommandContextMenuGroupName = attributes["EditCommandContextMenuGroupName"];
                else entity.EditCommandContextMenuGroupName = null;
            }
            if (this.ExecuteAttributeMerge("CreateCommandContextMenuWeight", attributesToIgnore))
            {
                // The weights are 64-bit. XmlConvert.ToInt64 throws on values outside the long
                // range or on non-integer text.
                if (attributes.ContainsKey("CreateCommandContextMenuWeight")) entity.CreateCommandContextMenuWeight = XmlConvert.ToInt64(attributes["CreateCommandContextMenuWeight"]);
                else entity.CreateCommandContextMenuWeight = 0;
            }
            if (this.ExecuteAttributeMerge("EditCommandContextMenuWeight", attributesToIgnore))
            {
                if (attributes.ContainsKey("EditCommandContextMenuWeight")) entity.EditCommandContextMenuWeight = XmlConvert.ToInt64(attributes["EditCommandContextMenuWeight"]);
                else entity.EditCommandContextMenuWeight = 0;
            }
            if (this.ExecuteAttributeMerge("CreateCommandLocalizations", attributesToIgnore))
            {
                if (attributes.ContainsKey("CreateCommandLocalizations")) entity.CreateCommandLocalizations = attributes["CreateCommandLocalizations"];
                else entity.CreateCommandLocalizations = null;
            }
            if (this.ExecuteAttributeMerge("EditCommandLocalizations", attributesToIgnore))
            {
                if (attributes.ContainsKey("EditCommandLocalizations")) entity.EditCommandLocalizations = attributes["EditCommandLocalizations"];
                else entity.EditCommandLocalizations = null;
            }
            if (this.ExecuteAttributeMerge("CreateCommandIcon", attributesToIgnore))
            {
                // Icons are carried as base64 text. Invalid base64 throws a FormatException.
                if (attributes.ContainsKey("CreateCommandIcon")) entity.CreateCommandIcon = Convert.FromBase64String(attributes["CreateCommandIcon"]);
                else entity.CreateCommandIcon = null;
            }
            if (this.ExecuteAttributeMerge("EditCommandIcon", attributesToIgnore))
            {
                if (attributes.ContainsKey("EditCommandIcon")) entity.EditCommandIcon = Convert.FromBase64String(attributes["EditCommandIcon"]);
                else entity.EditCommandIcon = null;
            }
            if (this.ExecuteAttributeMerge("UsageKind", attributesToIgnore))
            {
                // Enum values are converted through the context's XML enum converter, so the
                // stored text must use that converter's names. A missing value defaults to
                // InstanceForm.
                if (attributes.ContainsKey("UsageKind")) entity.UsageKind = context.XmlEnumConvert.ToEnum<FormUsageKind>(attributes["UsageKind"]);
                else entity.UsageKind = FormUsageKind.InstanceForm;
            }
            if (this.ExecuteAttributeMerge("FormExecutionKind", attributesToIgnore))
            {
                // A missing value defaults to Client.
                if (attributes.ContainsKey("FormExecutionKind")) entity.FormExecutionKind = context.XmlEnumConvert.ToEnum<FormExecutionKind>(attributes["FormExecutionKind"]);
                else entity.FormExecutionKind = FormExecutionKind.Client;
            }
            return;
        }

        /// <summary>
        /// Reads the FileStream part of the entity from the supplied XmlReader and caches it for later use (e.g. when calling the method UpdateFileStream or PerformPreliminaryFileStreamCheck).
        /// </summary>
        /// <param name="entity">The entity that provides all necessary methods to perform this import step.</param>
        /// <param name="reader">Provides read access to the Xmi document.</param>
        /// <param name="context">The context that contains the configuration and some speed optimization helpers</param>
        public override void ReadFileStreamReference(Form entity, XmlReader reader, ImportContext context)
        {
            context.IElementImportInstance.ReadFileStreamReference(entity, reader, context);
            return;
        }

        /// <summary>
        /// Here some FileStreams can be updated.
        /// </summary>
        /// <param name="entity">The entity whose attributes shall be updated.</param>
        /// <param name="fileStreamColumnName">The name of the database column containing the binary large object.</param>
        /// <param name="reader">Provides read access to the Xmi document.</param>
        /// <param name="context">The context that contains the configuration and some speed optimization helpers</param>
        public override void UpdateFileStream(Form entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
        {
            context.IElementImportInstance.UpdateFileStream(entity, fileStreamColumnName, reader, context);
            return;
        }

        /// <summary>
        /// ContextQueryInstance is an optional reference. It is resolved here rather than in
        /// UpdateRequiredReferences, so a target that is not yet imported does not block the Form.
        /// </summary>
        public override void UpdateReferences(Form entity, string oldId, Dictionary<string, string> references, bool removeReferences, ImportContext context)
        {
            context.IElementImportInstance.UpdateReferences(entity, oldId, references, removeReferences, context);
            if (references.ContainsKey("ContextQueryInstance"))
            {
                string refValue = references["ContextQueryInstance"];
                // A key that is present but holds a null value leaves the current reference
                // unchanged.
                if (refValue != null)
                {
                    QueryInstance contextQueryInstance = context.QueryInstanceImportInstance.QueryNewEntityForOldId(refValue, context);
                    if (contextQueryInstance != null)
                    {
                        entity.ContextQueryInstance = contextQueryInstance;
                    }
                    else
                    {
                        // The target is not available yet. It is recorded as a missing reference
                        // attribute so it can be assigned once that entity has been imported; the
                        // entity keeps its previous value for now.
                        context.AddMissingReferenceAttribute(refValue, entity, oldId, "ContextQueryInstance");
                    }
                }
            }
            else if (removeReferences)
            {
                entity.ContextQueryInstance = null;
            }
        }

        /// <summary>
        /// The Form has no child elements of its own. Anything the element level does not merge
        /// ends up as NotMerged.
        /// </summary>
        public override ChildMergeState MergeChildElement(XmlReader xmlReader, EntityIdentifier entityIdentifier, string xmiId, string uuid, string ouid, string cuid, ImportContext context, ElementImportMode parentImportMode)
        {
            ChildMergeState elementChildMergeState = context.IElementImportInstance.MergeChildElement(xmlReader, entityIdentifier, xmiId, uuid, ouid, cuid, context, parentImportMode);
            // Done or MergeDenied from the element level is final and is returned unchanged.
            if (elementChildMergeState == ChildMergeState.Done || elementChildMergeState == ChildMergeState.MergeDenied)
                return elementChildMergeState;
            // Elements outside the configured entities namespace are not entity children and are
            // left for other handlers.
            if (xmlReader.NamespaceURI != context.Configuration.EntitiesNamespace)
            {
                return ChildMergeState.NotMerged;
            }
            // An entity-namespace child without a type name cannot be dispatched, so the import
            // stops with an ImportException instead of skipping it silently.
            string entityTypeName = GetEntityTypeName(xmlReader);
            if (entityTypeName == null)
            {
                throw new ImportException("Child entity must provide a type name.");
            }

            return ChildMergeState.NotMerged;
        }

        /// <summary>
        /// Sets the parent on the supplied entity.
        /// </summary>
        /// <param name="entity">The entity that provides all necessary methods to perform this import step.</param>
        /// <param name="parent">The parent entity.</param>
        /// <param name="parentChildPropertyName">The name of the parent childProperty name.</param>
        /// <param name="context">The context that contains the configuration and some speed optimization helpers</param>
        public override void SetParent(Form entity, object parent, string parentChildPropertyName, ImportContext context)
        {
            context.IElementImportInstance.SetParent(entity, parent, parentChildPropertyName, context);
            return;
        }

        /// <summary>
        /// Returns true, iff the entity type supports unique identifiers.
        /// </summary>
        /// <param name="context">The context that contains the configuration and some speed optimization helpers</param>
        /// <returns>True, iff the entity type supports unique identifiers</returns>
        public override bool SupportsUniqueIdentifiers(ImportContext context)
        {
            return context.IElementImportInstance.SupportsUniqueIdentifiers(context);
        }

        /// <summary>
        /// Sets the Uuid on the supplied entity.
        /// Use only if SupportsUniqueIdentifiers returns true.
        /// </summary>
        /// <param name="entity">The entity whose Uuid shall be set.</param>
        /// <param name="uuid">The value of the Uuid.</param>
        /// <param name="context">The context that contains the configuration and some speed optimization helpers</param>
        public override void SetUuid(Form entity, string uuid, ImportContext context)
        {
            context.IElementImportInstance.SetUuid(entity, uuid, context);
            return;
        }

        /// <summary>
        /// Gets the Uuid of the supplied entity.
        /// The method returns null if the entity has no Uuid (is not an PersistentEntity).
        /// </summary>
        /// <param name="entity">The entity whose Uuid shall be determined.</param>
        /// <param name="context">The context that contains the configuration and some speed optimization helpers</param>
        /// <returns>The Uuid of the supplied entity. <see cref="Ixtevo.Objectif.Components.EntityComponent.Entities.PersistentEntity"/></returns>
        public override string GetUuid(Form entity, ImportContext context)
        {
            return context.IElementImportInstance.GetUuid(entity, context);
        }

        /// <summary>
        /// Sets the Ouid on the supplied entity.
        /// Use only if SupportsUniqueIdentifiers returns true and the entity is an OxfOwnedElement.
        /// </summary>
        /// <param name="entity">The entity whose Ouid shall be set.</param>
        /// <param name="ouid">The value of the Ouid.</param>
        /// <param name="context">The context that contains the configuration and some speed optimization helpers</param>
        public override void SetOuid(Form entity, string ouid, ImportContext context)
        {
            context.IElementImportInstance.SetOuid(entity, ouid, context);
            return;
        }

        /// <summary>
        /// Gets the Ouid of the supplied entity.
        /// The method returns null if the entity not an OxfOwnedElement.
        /// </summary>
        /// <param name="entity">The entity whose Ouid shall be determined.</param>
        /// <param name="context">The context that contains the configuration and some speed optimization helpers</param>
        /// <returns>The Ouid of the supplied entity. <see cref="Ixtevo.Objectif.Components.EntityComponent.Entities.OxfOwnedElement"/></returns>
        public override string GetOuid(Form entity, ImportContext context)
        {
            return context.IElementImportInstance.GetOuid(entity, context);
        }

        /// <summary>
        /// Sets the Cuid on the supplied entity.
        /// </summary>
        /// <param name="entity">The entity whose Cuid shall be set.</param>
        /// <param name="cuid">The value of the Cuid.</param>
        /// <param name="context">The context that contains the configuration and some speed optimization helpers</param>
        public override void SetCuid(Form entity, string cuid, ImportContext context)
        {
            context.IElementImportInstance.SetCuid(entity, cuid, context);
            return;
        }

        /// <summary>
        /// Gets the Cuid of the supplied entity.
        /// </summary>
        /// <param name="entity">The entity whose Cuid shall be determined.</param>
        /// <param name="context">The context that contains the configuration and some speed optimization helpers</param>
        /// <returns>The Cuid of the supplied entity. <see cref="Ixtevo.Objectif.Components.EntityComponent.Entities.Core"/></returns>
        public override string GetCuid(Form entity, ImportContext context)
        {
            return context.IElementImportInstance.GetCuid(entity, context);
        }

        /// <summary>
        /// Sets the isStub on the supplied entity.
        /// </summary>
        /// <param name="entity">The entity whose isStub shall be set.</param>
        /// <param name="value"></param>
        /// <param name="context">The context that contains the configuration and some speed optimization helpers</param>
        public override void SetIsStub(Form entity, bool value, ImportContext context)
        {
            context.IElementImportInstance.SetIsStub(entity, value, context);
            return;
        }

        /// <summary>
        /// Determines if the supplied local name corresponds to a child element of the xmi element.
        /// This has to be adapted if there are additional child elements of the xmi element.
        /// </summary>
        /// <param name="localName">The name of the child element in the xmi event.</param>
        /// <param name="context">The context that contains the configuration and some speed optimization helpers</param>
        /// <returns>True, iff the supplied local name corresponds to a child element of the xmi element.</returns>
        public override bool IsXmiChildElement(string localName, ImportContext context)
        {
            // Only the element-level child names count. The Form adds no XMI child elements of its
            // own.
            if (context.IElementImportInstance.IsXmiChildElement(localName, context))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Determines if the entity shall be merged abased on the mode and the replicationPoints.
        /// There are three possible cases:
        /// 1. The method returns true, then the entity has been modified since the last toplevel merge --> do not overwrite while updating
        /// 2. The method returns false, then the entity has not been modified since the last toplevel merge --> can savely override
        /// 3. Throws an InvalidConfigurationException if the comparison of the revision points fails.
        /// </summary>
        /// <param name="entity">The entity that is to be merged.</param>
        /// <param name="context">The context that contains the configuration and some speed optimization helpers</param>
        /// <param name="mergeReplicationPoint">The replication point to use for merging: entity modifications after the replication point indicate that the entity has already been modified manually</param>
        /// <returns>True, iff the entity already contains manual modifications.</returns>
        public override bool CheckForModificationsOnTarget(Form entity, ImportContext context, ReplicationPointInformation mergeReplicationPoint)
        {
            // This uses the Form's revision recorded at the merge replication point. A newer
            // current Version means the entity was changed after that point and must not be
            // overwritten.
            FormRevision revisionAtMergePoint = entity.GetRevisionByRevisionPointId(context.NHibernateSession, mergeReplicationPoint.Id);
            // If no revision exists for that point, the result is false and the entity is treated
            // as unmodified.
            if (revisionAtMergePoint != null && revisionAtMergePoint.EntityVersion < entity.Version)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Provides the state of equality on the attributes of the supplied entity.
        /// </summary>
        /// <param name="entity">The entity whose attributes are to be checked for equality.</param>
        /// <param name="attributes">The dictionary containing the attributes that are to be compared for equality (supplied source).</param>
        /// <param name="context">The context that contains the configuration and some speed optimization helpers</param>
        /// <returns>
        /// Returns true if:
        /// -all attributes from the entity have been checked against the attributes dictionary, AND
        /// -all the corresponding values are equal
        /// Returns false if either, not all entity attributes are present in the attributes dictionary, OR
        /// not all the corresponding values are equal.
        /// </returns>
        public override bool CheckEqualityOnAttributes(Form entity, Dictionary<string, string> attributes, ImportContext context)
        {
            // This mirrors UpdateAttributes. Ignored attributes are skipped, and a missing key is
            // compared against the same default that UpdateAttributes would assign. The first
            // difference ends the check with false.
            IList<string> attributesToIgnore = this.GetAttributesToIgnoreByUpdate(entity, context);
            if (this.ExecuteAttributeMerge("FormLayout", attributesToIgnore))
            {
                if (attributes.ContainsKey("FormLayout"))
                {
                    if (entity.FormLayout != attributes["FormLayout"])
                    {
                        return false;
                    }
                }
                else
                {
                    // An absent FormLayout matches only an empty string. A null layout counts as
                    // different.
                    if (entity.FormLayout != string.Empty)
                    {
                        return false;
                    }
                }
            }
            if (this.ExecuteAttributeMerge("IsDefault", attributesToIgnore))
            {
                if (attributes.ContainsKey("IsDefault"))
                {
                    if (entity.IsDefault != XmlConvert.ToBoolean(attributes["IsDefault"]))
                    {
                        return false;
                    }
                }
                else
                {
                    if (entity.IsDefault != false)
                    {
                        return false;
                    }
                }
            }
            if (this.ExecuteAttributeMerge("EditCommandIsTopLevelCommandInContextMenu", attributesToIgnore))
            {
                if (attributes.ContainsKey("EditCommandIsTopLevelCommandInContextMenu"))
                {
                    if (entity.EditCommandIsTopLevelCommandInContextMenu != XmlConvert.ToBoolean(attributes["EditCommandIsTopLevelCommandInContextMenu"]))
                    {
                        return false;
                    }
                }
                else
                {
                    if (entity.EditCommandIsTopLevelCommandInContextMenu != false)
                    {
                        return false;
                    }
                }
            }
            if (this.ExecuteAttributeMerge("CreateCommandIsTopLevelCommandInContextMenu", attributesToIgnore))
            {
                if (attributes.ContainsKey("CreateCommandIsTopLevelCommandInContextMenu"))
                {
                    if (entity.CreateCommandIsTopLevelCommandInContextMenu != XmlConvert.ToBoolean(attributes["CreateCommandIsTopLevelCommandInContextMenu"]))
                    {
                        return false;
                    }
                }
                else
                {
                    if (entity.CreateCommandIsTopLevelCommandInContextMenu != false)
                    {
                        return false;
                    }
                }
            }
            if (this.ExecuteAttributeMerge("CreateCommandContextMenuGroupName", attributesToIgnore))
            {
                if (attributes.ContainsKey("CreateCommandContextMenuGroupName"))
                {
                    if (entity.CreateCommandContextMenuGroupName != attributes["CreateCommandContextMenuGroupName"])
                    {
                        return false;
                    }
                }
                else
                {
                    if (entity.CreateCommandContextMenuGroupName != null)
                    {
                        return false;
                    }
                }
            }
            if (this.ExecuteAttributeMerge("EditCommandContextMenuGroupName", attributesToIgnore))
            {
                if (attributes.ContainsKey("EditCommandContextMenuGroupName"))
                {
                    if (entity.EditCommandContextMenuGroupName != attributes["EditCommandContextMenuGroupName"])
                    {
                        return false;
                    }
                }
                else
                {
                    if (entity.EditCommandContextMenuGroupName != null)
                    {
                        return false;
                    }
                }
            }
            if (this.ExecuteAttributeMerge("CreateCommandContextMenuWeight", attributesToIgnore))
            {
                if (attributes.ContainsKey("CreateCommandContextMenuWeight"))
                {
                    if (entity.CreateCommandContextMenuWeight != XmlConvert.ToInt64(attributes["CreateCommandContextMenuWeight"]))
                    {
                        return false;
                    }
                }
                else
                {
                    if (entity.CreateCommandContextMenuWeight != 0)
                    {
                        return false;
                    }
                }
            }
            if (this.ExecuteAttributeMerge("EditCommandContextMenuWeight", attributesToIgnore))
            {
                if (attributes.ContainsKey("EditCommandContextMenuWeight"))
                {
                    if (entity.EditCommandContextMenuWeight != XmlConvert.ToInt64(attributes["EditCommandContextMenuWeight"]))
                    {
                        return false;
                    }
                }
                else
                {
                    if (entity.EditCommandContextMenuWeight != 0)
                    {
                        return false;
                    }
                }
            }
            if (this.ExecuteAttributeMerge("CreateCommandLocalizations", attributesToIgnore))
            {
                if (attributes.ContainsKey("CreateCommandLocalizations"))
                {
                    if (entity.CreateCommandLocalizations != attributes["CreateCommandLocalizations"])
                    {
                        return false;
                    }
                }
                else
                {
                    if (entity.CreateCommandLocalizations != null)
                    {
                        return false;
                    }
                }
            }
            if (this.ExecuteAttributeMerge("EditCommandLocalizations", attributesToIgnore))
            {
                if (attributes.ContainsKey("EditCommandLocalizations"))
                {
                    if (entity.EditCommandLocalizations != attributes["EditCommandLocalizations"])
                    {
                        return false;
                    }
                }
                else
                {
                    if (entity.EditCommandLocalizations != null)
                    {
                        return false;
                    }
                }
            }
            if (this.ExecuteAttributeMerge("CreateCommandIcon", attributesToIgnore))
            {
                if (attributes.ContainsKey("CreateCommandIcon"))
                {
                    // Icons are compared byte by byte. A stored null icon never matches a supplied
                    // one, even if the supplied base64 decodes to zero bytes.
                    if (entity.CreateCommandIcon == null || !entity.CreateCommandIcon.SequenceEqual<byte>(Convert.FromBase64String(attributes["CreateCommandIcon"])))
                    {
                        return false;
                    }
                }
                else
                {
                    if (entity.CreateCommandIcon != null)
                    {
                        return false;
                    }
                }
            }
            if (this.ExecuteAttributeMerge("EditCommandIcon", attributesToIgnore))
            {
                if (attributes.ContainsKey("EditCommandIcon"))
                {
                    if (entity.EditCommandIcon == null || !entity.EditCommandIcon.SequenceEqual<byte>(Convert.FromBase64String(attributes["EditCommandIcon"])))
                    {
                        return false;
                    }
                }
                else
                {
                    if (entity.EditCommandIcon != null)
                    {
                        return false;
                    }
                }
            }
            if (this.ExecuteAttributeMerge("UsageKind", attributesToIgnore))
            {
                if (attributes.ContainsKey("UsageKind"))
                {
                    if (entity.UsageKind != context.XmlEnumConvert.ToEnum<FormUsageKind>(attributes["UsageKind"]))
                    {
                        return false;
                    }
                }
                else
                {
                    if (entity.UsageKind != FormUsageKind.InstanceForm)
                    {
                        return false;
                    }
                }
            }
            if (this.ExecuteAttributeMerge("FormExecutionKind", attributesToIgnore))
            {
                if (attributes.ContainsKey("FormExecutionKind"))
                {
                    if (entity.FormExecutionKind != context.XmlEnumConvert.ToEnum<FormExecutionKind>(attributes["FormExecutionKind"]))
                    {
                        return false;
                    }
                }
                else
                {
                    if (entity.FormExecutionKind != FormExecutionKind.Client)
                    {
                        return false;
                    }
                }
            }

            // Element-level attributes are checked last, after all Form attributes have matched.
            if (!context.IElementImportInstance.CheckEqualityOnAttributes(entity, attributes, context))
            {
                return false;
            }

            return true;
        } // CheckEqualityOnAttributes

        /// <summary>
        /// Provides the state of equality on the references of the supplied entity.
        /// </summary>
        /// <param name="entity">The entity whose references are to be checked for equality.</param>
        /// <param name="references">The dictionary containing the references that are to be compared for equality (supplied source).</param>
        /// <param name="context">The context that contains the configuration and some speed optimization helpers</param>
        /// <returns>
        /// Returns ComparisionState.Match if:
        /// -all references from the entity have been checked against the references dictionary, AND
        /// -all the corresponding values are equal
        /// Returns ComparisionState.Mismatch if either, or of not all entity references are present in the references dictionary,
        /// or not all the corresponding values are equal.
        /// May return ComparisionState.IncompleteDependencyMissing if define important dependencies may not yet be ready.
        /// </returns>
        public override ComparisionState CheckEqualityOnReferences(Form entity, Dictionary<string, string> references, ImportContext context)
        {
            // A present key compares the mapped target ids. An absent key requires the entity to
            // have no stereotype.
            if (references.ContainsKey("ContextStereoType"))
            {
                // This check runs before the null test on the reference value. So a key that is
                // present with a null value still counts as a mismatch when the entity has no
                // stereotype, yet matches any stereotype the entity does have.
                if (entity.ContextStereoType == null)
                {
                    return ComparisionState.Mismatch;
                }
                string contextStereoTypeOldId = references["ContextStereoType"];
                if (contextStereoTypeOldId != null)
                {
                    IStereoType contextStereoType = context.IStereoTypeImportInstance.QueryNewEntityForOldId(contextStereoTypeOldId, context);
                    if (contextStereoType == null)
                    {
                        // The referenced entity has not been imported yet, so equality cannot be
                        // decided. The caller is asked to retry instead of treating this as a
                        // mismatch.
                        return ComparisionState.IncompleteDependencyMissing;
                    }
                    // Identity is compared by Id, not by object reference, because the mapped
                    // entity may be a different instance.
                    if (entity.ContextStereoType.Id != contextStereoType.Id)
                    {
                        return ComparisionState.Mismatch;
                    }
                }
            }
            else
            {
                if (entity.ContextStereoType != null)
                {
                    return ComparisionState.Mismatch;
                }
            }
            // Same rules as ContextStereoType above, applied to ContextQueryInstance.
            if (references.ContainsKey("ContextQueryInstance"))
            {
                if (entity.ContextQueryInstance == null)
                {
                    return ComparisionState.Mismatch;
                }
                string contextQueryInstanceOldId = references["ContextQueryInstance"];
                if (contextQueryInstanceOldId != null)
                {
                    QueryInstance contextQueryInstance = context.QueryInstanceImportInstance.QueryNewEntityForOldId(contextQueryInstanceOldId, context);
                    if (contextQueryInstance == null)
                    {
                        return ComparisionState.IncompleteDependencyMissing;
                    }
                    if (entity.ContextQueryInstance.Id != contextQueryInstance.Id)
                    {
                        return ComparisionState.Mismatch;
                    }
                }
            }
            else
            {
                if (entity.ContextQueryInstance != null)
                {
                    return ComparisionState.Mismatch;
                }
            }
            // Element-level references are compared only after both Form references have matched.
            // Any non-Match result, including a missing dependency, is returned as is.
            ComparisionState elementComparisonState = context.IElementImportInstance.CheckEqualityOnReferences(entity, references, context);
            if (elementComparisonState != ComparisionState.Match)
            {
                return elementComparisonState;
            }

            return ComparisionState.Match;
        }

        /// <summary>
        /// Provides the state of whether a FileStream contained in the Xmi document reader should be imported for the supplied entity.
        /// </summary>
        /// <param name="entity">The entity that provides all necessary methods to perform this import step.</param>
        /// <param name="reader">The XmlReader providing access to the Xmi document currently being imported</param>
        /// <param name="context">The context that contains the configuration and some speed optimization helpers</param>
        /// <returns>Match in case the file streams shall be imported. In case of ComparisionState.Match the method UpdateFileStream will be called with the same parameters.</returns>
        public override ComparisionState PerformPreliminaryFileStreamCheck(Form entity, XmlReader reader, ImportContext context)
        {
            // The Form has no file streams of its own, so the element-level result is decisive.
            ComparisionState elementPreliminaryFileStreamState = context.IElementImportInstance.PerformPreliminaryFileStreamCheck(entity, reader, context);
            if (elementPreliminaryFileStreamState != ComparisionState.Match)
            {
                return elementPreliminaryFileStreamState;
            }


            return ComparisionState.Match;
        }

        /// <summary>
        /// Provides the state of equality on the FileStreams of the supplied entity.
        /// </summary>
        /// <param name="entity">The entity that provides all necessary methods to perform this import step.</param>
        /// <param name="fileStreamColumnName">The name of the database column containing the binary large object.</param>
        /// <param name="reader">The XmlReader providing access to the Xmi document currently being imported</param>
        /// <param name="context">The context that contains the configuration and some speed optimization helpers</param>
        /// <returns>
        /// Returns true if:
        /// -all FileStreams from the entity have been checked against the reader, AND
        /// -all the corresponding values are equal
        /// Returns false if either, of not all entity FileStreams are present in the reader, OR
        /// not all the corresponding values are equal.
        /// </returns>
        public override bool CheckEqualityOnFileStreams(Form entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
        {
            if (!context.IElementImportInstance.CheckEqualityOnFileStreams(entity, fileStreamColumnName, reader, context))
            {
                return false;
            }


            return true;
        }

        /// <summary>
        /// The returned dictionary always contains the Form attributes that have defaults, filled
        /// in when they are missing, so later comparison and update see the same values. Group
        /// names, localizations and icons are added only when present, and their absence means
        /// null.
        /// </summary>
        public override Dictionary<string, string> GetAttributes(Dictionary<string, string> xmlAttributes, ImportContext context)
        {
            // This is a new dictionary. If the element level already returned one of the Form
            // attribute names, Add throws an ArgumentException for the duplicate key.
            Dictionary<string, string> attributes = new Dictionary<string, string>();
            foreach (KeyValuePair<string, string> attribute in context.IElementImportInstance.GetAttributes(xmlAttributes, context))
            {
                attributes.Add(attribute.Key, attribute.Value);
            }
            if (xmlAttributes.ContainsKey("FormLayout"))
            {
                attributes.Add("FormLayout", xmlAttributes["FormLayout"]);
            }
            else
            {
                attributes.Add("FormLayout", string.Empty);
            }
            if (xmlAttributes.ContainsKey("IsDefault"))
            {
                attributes.Add("IsDefault", xmlAttributes["IsDefault"]);
            }
            else
            {
                // Defaults are written in XML form ("false", "0", enum names), so they round-trip
                // through the same parsers used for document values.
                attributes.Add("IsDefault", XmlConvert.ToString(false));
            }
            if (xmlAttributes.ContainsKey("EditCommandIsTopLevelCommandInContextMenu"))
            {
                attributes.Add("EditCommandIsTopLevelCommandInContextMenu", xmlAttributes["EditCommandIsTopLevelCommandInContextMenu"]);
            }
            else
            {
                attributes.Add("EditCommandIsTopLevelCommandInContextMenu", XmlConvert.ToString(false));
            }
            if (xmlAttributes.ContainsKey("CreateCommandIsTopLevelCommandInContextMenu"))
            {
                attributes.Add("CreateCommandIsTopLevelCommandInContextMenu", xmlAttributes["CreateCommandIsTopLevelCommandInContextMenu"]);
            }
            else
            {
                attributes.Add("CreateCommandIsTopLevelCommandInContextMenu", XmlConvert.ToString(false));
            }
            if (xmlAttributes.ContainsKey("CreateCommandContextMenuGroupName"))
            {
                attributes.Add("CreateCommandContextMenuGroupName", xmlAttributes["CreateCommandContextMenuGroupName"]);
            }
            if (xmlAttributes.ContainsKey("EditCommandContextMenuGroupName"))
            {
                attributes.Add("EditCommandContextMenuGroupName", xmlAttributes["EditCommandContextMenuGroupName"]);
            }
            if (xmlAttributes.ContainsKey("CreateCommandContextMenuWeight"))
            {
                attributes.Add("CreateCommandContextMenuWeight", xmlAttributes["CreateCommandContextMenuWeight"]);
            }
            else
            {
                attributes.Add("CreateCommandContextMenuWeight", XmlConvert.ToString(0));
            }
            if (xmlAttributes.ContainsKey("EditCommandContextMenuWeight"))
            {
                attributes.Add("EditCommandContextMenuWeight", xmlAttributes["EditCommandContextMenuWeight"]);
            }
            else
            {
                attributes.Add("EditCommandContextMenuWeight", XmlConvert.ToString(0));
            }
            if (xmlAttributes.ContainsKey("CreateCommandLocalizations"))
            {
                attributes.Add("CreateCommandLocalizations", xmlAttributes["CreateCommandLocalizations"]);
            }
            if (xmlAttributes.ContainsKey("EditCommandLocalizations"))
            {
                attributes.Add("EditCommandLocalizations", xmlAttributes["EditCommandLocalizations"]);
            }
            if (xmlAttributes.ContainsKey("CreateCommandIcon"))
            {
                attributes.Add("CreateCommandIcon", xmlAttributes["CreateCommandIcon"]);
            }
            if (xmlAttributes.ContainsKey("EditCommandIcon"))
            {
                attributes.Add("EditCommandIcon", xmlAttributes["EditCommandIcon"]);
            }
            if (xmlAttributes.ContainsKey("UsageKind"))
            {
                attributes.Add("UsageKind", xmlAttributes["UsageKind"]);
            }
            else
            {
                attributes.Add("UsageKind", context.XmlEnumConvert.ToString(FormUsageKind.InstanceForm));
            }
            if (xmlAttributes.ContainsKey("FormExecutionKind"))
            {
                attributes.Add("FormExecutionKind", xmlAttributes["FormExecutionKind"]);
            }
            else
            {
                attributes.Add("FormExecutionKind", context.XmlEnumConvert.ToString(FormExecutionKind.Client));
            }
            return attributes;
        }

        /// <summary>
        /// Get the references that have been read from the supplied Xmi document.
        /// </summary>
        /// <param name="xmlReferences">The dictionary containing all references that have actually been found in the Xmi document.</param>
        /// <param name="context">The context that contains the configuration and some speed optimization helpers</param>
        /// <returns>A dictionary (e.g. Dictionary&lt;string,string&gt;) containing only the references that should be considered for this entity (e.g. to reduce redundant code that handles the match case).</returns>
        public override Dictionary<string, string> GetReferences(Dictionary<string, string> xmlReferences, ImportContext context)
        {
            // Only the element-level references and the two Form references are kept. Other
            // entries in xmlReferences are dropped. Add throws if the element level already
            // returned one of these keys.
            Dictionary<string, string> references = new Dictionary<string, string>();
            foreach (KeyValuePair<string, string> reference in context.IElementImportInstance.GetReferences(xmlReferences, context))
            {
                references.Add(reference.Key, reference.Value);
            }
            if (xmlReferences.ContainsKey("ContextStereoType"))
            {
                references.Add("ContextStereoType", xmlReferences["ContextStereoType"]);
            }
            if (xmlReferences.ContainsKey("ContextQueryInstance"))
            {
                references.Add("ContextQueryInstance", xmlReferences["ContextQueryInstance"]);
            }
            return references;
        }

        public override void ReadChildEntities(EntityIdentifier entityIdentifier, ImportContext context)
        {
            context.IElementImportInstance.ReadChildEntities(entityIdentifier, context);
            return;
        }

        public override void RemoveChildren(EntityIdentifier entityIdentifier, ImportContext context, ReplicationPointInformation replicationPoint)
        {
            context.IElementImportInstance.RemoveChildren(entityIdentifier, context, replicationPoint);
            return;
        }

        /// <summary>
        /// Try to parse an attribute as an O2B attribute.
        /// </summary>
        /// <param name="attributeName"></param>
        /// <param name="attributeValue"></param>
        /// <param name="context">The context that contains the configuration and some speed optimization helpers</param>
        /// <param name="value"></param>
        /// <returns>True if the attribute could be parsed.</returns>
        public override bool TryGetValue(string attributeName, string attributeValue, ImportContext context, out object value)
        {
            // Form attribute names are tried first. Anything else is passed to the element level.
            // Parsing errors here throw rather than returning false.
            value = null;
            if (attributeName == "FormLayout")
            {
                value = attributeValue;
                return true;
            }
            if (attributeName == "IsDefault")
            {
                value = XmlConvert.ToBoolean(attributeValue);
                return true;
            }
            if (attributeName == "EditCommandIsTopLevelCommandInContextMenu")
            {
                value = XmlConvert.ToBoolean(attributeValue);
                return true;
            }
            if (attributeName == "CreateCommandIsTopLevelCommandInContextMenu")
            {
                value = XmlConvert.ToBoolean(attributeValue);
                return true;
            }
            if (attributeName == "CreateCommandContextMenuGroupName")
            {
                value = attributeValue;
                return true;
            }
            if (attributeName == "EditCommandContextMenuGroupName")
            {
                value = attributeValue;
                return true;
            }
            if (attributeName == "CreateCommandContextMenuWeight")
            {
                value = XmlConvert.ToInt64(attributeValue);
                return true;
            }
            if (attributeName == "EditCommandContextMenuWeight")
            {
                value = XmlConvert.ToInt64(attributeValue);
                return true;
            }
            if (attributeName == "CreateCommandLocalizations")
            {
                value = attributeValue;
                return true;
            }
            if (attributeName == "EditCommandLocalizations")
            {
                value = attributeValue;
                return true;
            }
            if (attributeName == "CreateCommandIcon")
            {
                value = Convert.FromBase64String(attributeValue);
                return true;
            }
            if (attributeName == "EditCommandIcon")
            {
                value = Convert.FromBase64String(attributeValue);
                return true;
            }
            if (attributeName == "UsageKind")
            {
                value = context.XmlEnumConvert.ToEnum<FormUsageKind>(attributeValue);
                return true;
            }
            if (attributeName == "FormExecutionKind")
            {
                value = context.XmlEnumConvert.ToEnum<FormExecutionKind>(attributeValue);
                return true;
            }

            if (context.IElementImportInstance.TryGetValue(attributeName, attributeValue, context, out value))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Returns the Revision of the corresponding entity at the last replication that has been carried out.
        /// This method returns -1 (RevisionPoint.NoVersionFound) if no Manage version could be found.
        /// </summary>
        /// <param name="entity">The entity for which the Revision point shall be determined</param>
        /// <param name="context">The context that contains the configuration and some speed optimization helpers</param>
        /// <returns>The Revision of the corresponding entity at the last replication that has been carried out, or -1 (RevisionPoint.NoVersionFound) if no Manage version could be found.</returns>
        public override long GetLastRevisionId(Form entity, ImportContext context)
        {
            // A stored Form revision gives its revision point id. Without one, the base
            // implementation decides the result, which according to the summary is -1 when nothing
            // is found.
            FormRevision revision = entity.GetLastRevision(context.NHibernateSession);
            if (revision != null)
            {
                return revision.FormRevisionPointId;
            }

            return base.GetLastRevisionId(entity, context);
        }

        /// <summary>
        /// Called at the start of the import process for a complete project, or the import of a toplevel-entity file.
        /// In case of a file import, context.EntityFileIdToImportedEntities contains an entry for the import file, even if
        /// an older import was continued from a saved state. In this case, all entities in this mapping up until the
        /// context.LastImported are still to be processed.
        /// </summary>
        /// <param name="context">
        /// The import context, that was used for the import.
        /// </param>
        public override void Initialize(ImportContextBase context)
        {
            // Deleted Form revisions are registered only when existing entities may be matched
            // (not AlwaysCreateNew) and conflicts are resolved as LastWins. This lets later steps
            // treat entries deleted in the target as deleted, not as new.
            if (context.Configuration.ImportMode != ImportMode.AlwaysCreateNew)
            {
                if (context.Configuration.ConflictResolutionMode == ConflictResolutionMode.LastWins)
                {
                    IEnumerable<FormRevision> deletedEntities = FormRevisionExtension.GetDeletedEntities(null, context.NHibernateSession, context.TargetProjectUuid);
                    foreach (FormRevision deletedEntity in deletedEntities)
                    {
                        // Deleted entries are identified by Form id and revision point only. The
                        // other identifiers are left empty.
                        EntityRevisionImportIdentifier identifier = new EntityRevisionImportIdentifier(typeof(Form), deletedEntity.FormId, string.Empty, string.Empty, string.Empty, deletedEntity.FormRevisionPointId);
                        context.ImportInformation.AddDeletedEntity(identifier);
                    }

                }
            }
        }

        /// <summary>
        /// Get all possible reference attribute names that define the relations to other entities.
        /// This method is not(!) expected to call its base.
        /// </summary>
        /// <param name="context">The context that contains additional information like the xmi version and the import configuration.</param>
        /// <returns></returns>
        public override IEnumerable<string> GetReferenceNames(ImportContext context)
        {
            foreach (string reference in context.IElementImportInstance.GetReferenceNames(context))
            {
                yield return reference;
            }
            // These names must match the keys read in GetReferences and UpdateReferences.
            yield return "ContextStereoType";
            yield return "ContextQueryInstance";
        }

        /// <summary>
        /// Get all possible attribute names that define the attributes of the entity.
        /// This method is not(!) expected to call its base.
        /// </summary>
        /// <param name="context">The context that contains additional information like the xmi version and the import configuration.</param>
        /// <returns></returns>
        public override IEnumerable<string> GetAttributeNames(ImportContext context)
        {
            // The order differs from GetReferenceNames: Form attributes come first and
            // element-level names follow.
            yield return "FormLayout";
            yield return "IsDefault";
            yield return "EditCommandIsTopLevelCommandInContextMenu";
            yield return "CreateCommandIsTopLevelCommandInContextMenu";
            yield return "CreateCommandContextMenuGroupName";
            yield return "EditCommandContextMenuGroupName";
            yield return "CreateCommandContextMenuWeight";
            yield return "EditCommandContextMenuWeight";
            yield return "CreateCommandLocalizations";
            yield return "EditCommandLocalizations";
            yield return "CreateCommandIcon";
            yield return "EditCommandIcon";
            yield return "UsageKind";
            yield return "FormExecutionKind";
            foreach (string attribute in context.IElementImportInstance.GetAttributeNames(context))
            {
                yield return attribute;
            }
        }

        /// <summary>
        /// Get all names of collection child entities that do only have a single parent.
        /// This enables the context to delete child entities in case of orphaned dependencies and
        /// allows the complete recovery of a dependent entity that was deleted by mistake.
        /// This method is not(!) expected to call its base.
        /// </summary>
        /// <param name="context">The context that contains additional information like the xmi version and the import configuration.</param>
        /// <returns></returns>
        public override IEnumerable<string> GetSingleChildCollectionNames(ImportContext context)
        {
            foreach (string singleChildCollectionName in context.IElementImportInstance.GetSingleChildCollectionNames(context))
            {
                yield return singleChildCollectionName;
            }
        }

        /// <summary>
        /// Only ContextStereoType is reset. ContextQueryInstance is optional and is left as it is.
        /// </summary>
        public override void ResetRequiredReferences(Form entity, ImportContext context)
        {
            context.IElementImportInstance.ResetRequiredReferences(entity, context);

            entity.ContextStereoType = null;
        }

        public override void EnsureAttributeExists(Dictionary<string, string> attributes, ImportContext context)
        {
            base.EnsureAttributeExists(attributes, context);
        }
    } // FormImport
}
