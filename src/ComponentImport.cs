/*
 * Imports a Component entity from XMI: it maps six scalar attributes (Name, ComponentUuid,
 * ComponentVersion, Namespace, ComponentPath, IsCoreComponent) onto the entity and routes two
 * child collections, ViewTypes and CommandExtensionViewTypes, to the base class merge helpers.
 * GetAttributes, UpdateAttributes, CheckEqualityOnAttributes and TryGetValue all use the same
 * defaults for an absent attribute and the same XmlConvert conversions. Those defaults are an
 * empty string, Guid.Empty and false, so a defaulted value reads, writes and compares the same way
 * everywhere. Update and comparison both skip attributes listed by GetAttributesToIgnoreByUpdate.
 * The entity has no references, no file streams and no uuid, ouid or cuid, so those overrides
 * return fixed values or do nothing.
 */
#pragma warning disable CS1591
#pragma warning disable CS1571
#pragma warning disable CS1573

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
    using System;
    using System.Xml;
    using System.Collections.Generic;
    using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
    using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using System.Linq;

    /// <summary>
    /// Custom implementation for Component.
    /// </summary>
    public class ComponentImport : EntityImportBase<Component, ImportContext>
    {
        #region XmiExportImport.EntityImportBase<Component, ImportContext> Implementation

        /// <summary>
        ///<inheritdoc cref="EntityImportBase{TEntity, TContext}.UpdateRequiredReferences(TEntity, object, string, EntityIdentifier, string, Dictionary{string, string}, XmlReader, ElementImportMode, TContext)"/>
        /// </summary>
        public override RequiredReferencesState UpdateRequiredReferences(
            Component entity,
            object entityId,
            string oldId,
            EntityIdentifier parentEntity,
            string parentChildPropertyName,
            Dictionary<string, string> references,
            XmlReader xmlReader,
            ElementImportMode elementImportMode,
            ImportContext context)
        {
            // Returns Complete without looking at the input, because Component declares no
            // references at all; GetReferences and GetReferenceNames return empty collections to
            // match.
            return RequiredReferencesState.Complete;
        }

        /// <summary>
        ///<inheritdoc cref="EntityImportBase{TEntity, TContext}.UpdateAttributes(TEntity, Dictionary{string, string}, TContext)"/>
        /// </summary>
        public override void UpdateAttributes(Component entity, Dictionary<string, string> attributes, ImportContext context)
        {
            // The ignore list is fetched once and checked for every attribute below.
            // CheckEqualityOnAttributes builds it the same way, so an attribute skipped on update
            // is also left out of comparison.
            IList<string> attributesToIgnoreByUpdate = this.GetAttributesToIgnoreByUpdate(entity, context);

            // Update of the Name attribute
            if (this.ExecuteAttributeMerge("Name", attributesToIgnoreByUpdate))
            {
                // An absent attribute resets the property to its default rather than keeping the
                // old value. For example, importing an element with no Name attribute clears an
                // existing name to an empty string. The same rule applies to each attribute below.
                if (attributes.ContainsKey("Name"))
                {
                    entity.Name = attributes["Name"];
                }
                else
                {
                    entity.Name = string.Empty;
                }
            }

            // Update of the ComponentUuid attribute
            if (this.ExecuteAttributeMerge("ComponentUuid", attributesToIgnoreByUpdate))
            {
                if (attributes.ContainsKey("ComponentUuid"))
                {
                    // XmlConvert.ToGuid throws a FormatException on text that is not a GUID.
                    // Nothing catches it here, so the exception leaves this method after Name has
                    // already been assigned.
                    entity.ComponentUuid = System.Xml.XmlConvert.ToGuid(attributes["ComponentUuid"]);
                }
                else
                {
                    // Guid.Empty matches the default that GetAttributes writes when ComponentUuid
                    // is missing, so a defaulted dictionary and a missing key produce the same
                    // value.
                    entity.ComponentUuid = System.Guid.Empty;
                }
            }

            // Update of the ComponentVersion attribute
            if (this.ExecuteAttributeMerge("ComponentVersion", attributesToIgnoreByUpdate))
            {
                if (attributes.ContainsKey("ComponentVersion"))
                {
                    entity.ComponentVersion = attributes["ComponentVersion"];
                }
                else
                {
                    entity.ComponentVersion = string.Empty;
                }
            }

            // Update of the Namespace attribute
            if (this.ExecuteAttributeMerge("Namespace", attributesToIgnoreByUpdate))
            {
                if (attributes.ContainsKey("Namespace"))
                {
                    entity.Namespace = attributes["Namespace"];
                }
                else
                {
                    entity.Namespace = string.Empty;
                }
            }

            // Update of the ComponentPath attribute
            if (this.ExecuteAttributeMerge("ComponentPath", attributesToIgnoreByUpdate))
            {
                if (attributes.ContainsKey("ComponentPath"))
                {
                    entity.ComponentPath = attributes["ComponentPath"];
                }
                else
                {
                    entity.ComponentPath = string.Empty;
                }
            }

            // Update of the IsCoreComponent attribute
            if (this.ExecuteAttributeMerge("IsCoreComponent", attributesToIgnoreByUpdate))
            {
                if (attributes.ContainsKey("IsCoreComponent"))
                {
                    // XmlConvert.ToBoolean accepts only "true", "false", "1" and "0", with
                    // surrounding whitespace allowed, and it is case-sensitive. For example,
                    // "True" throws a FormatException.
                    entity.IsCoreComponent = System.Xml.XmlConvert.ToBoolean(attributes["IsCoreComponent"]);
                }
                else
                {
                    // The default false matches the text that GetAttributes writes through
                    // XmlConvert.ToString(false), which is "false".
                    entity.IsCoreComponent = false;
                }
            }
        }

        /// <summary>
        ///<inheritdoc cref="EntityImportBase{TEntity, TContext}.ReadFileStreamReference(TEntity, XmlReader, TContext)"/>
        /// </summary>
        public override void ReadFileStreamReference(Component entity, XmlReader reader, ImportContext context)
        {
        }

        /// <summary>
        ///<inheritdoc cref="EntityImportBase{TEntity, TContext}.UpdateFileStream(TEntity, string, XmlReader, TContext)"/>
        /// </summary>
        public override void UpdateFileStream(Component entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
        {
        }

        /// <summary>
        ///<inheritdoc cref="EntityImportBase{TEntity, TContext}.UpdateReferences(TEntity, string, Dictionary{string, string}, bool, TContext)"/>
        /// </summary>
        public override void UpdateReferences(Component entity, string oldId, Dictionary<string, string> references, bool removeReferences, ImportContext context)
        {
        }

        /// <summary>
        ///<inheritdoc cref="EntityImportBase{TEntity, TContext}.MergeChildElement(XmlReader, EntityIdentifier, string, string, string, string, TContext, ElementImportMode)"/>
        /// </summary>
        public override ChildMergeState MergeChildElement(XmlReader xmlReader, EntityIdentifier entityIdentifier, string xmiId, string uuid, string ouid, string cuid, ImportContext context, ElementImportMode parentImportMode)
        {
            // Elements outside the configured entities namespace are not read at all. Pass reports
            // them as not handled by this importer.
            if (xmlReader.NamespaceURI != context.Configuration.EntitiesNamespace)
            {
                return ChildMergeState.Pass;
            }

            // Only elements in the entities namespace reach this point. If such an element yields
            // no type name, the import stops with an ImportException instead of passing the
            // element on.
            var entityTypeName = this.GetEntityTypeName(xmlReader);
            if (entityTypeName == null)
            {
                throw new Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.ImportException("Child entity must provide a type name.");
            }

            // This stays null in Compare mode, because MergeChildCollection is skipped there, and
            // MergeOrCreateEntity then receives null.
            EntityImportIdentifier newEntityIdentifier = null;

            // The element's local name selects the child collection. The two names handled here
            // must match those in IsXmiChildElement, RemoveChildren and ReadChildEntities.
            switch (xmlReader.LocalName)
            {
                case "ViewTypes":
                {
                    // In Compare mode the collection itself is not merged. Only
                    // MergeOrCreateEntity runs, so comparison does not change the parent's
                    // collection.
                    if (context.Configuration.ImportMode != ImportMode.Compare)
                    {
                        // The out parameter supplies the identifier that the next call consumes,
                        // so this call must come first.
                        this.MergeChildCollection(xmlReader, entityIdentifier, "ViewTypes", entityTypeName, xmiId, uuid, ouid, cuid, context, parentImportMode, out newEntityIdentifier);
                    }

                    // Whatever MergeOrCreateEntity returns becomes this method's result for the
                    // ViewTypes child.
                    return this.MergeOrCreateEntity(xmlReader, entityTypeName, entityIdentifier, "ViewTypes", newEntityIdentifier, context, parentImportMode);
                } 

                // Follows the same Compare-mode rule and call order as ViewTypes, but for the
                // CommandExtensionViewTypes collection.
                case "CommandExtensionViewTypes":
                {
                    if (context.Configuration.ImportMode != ImportMode.Compare)
                    {
                        this.MergeChildCollection(xmlReader, entityIdentifier, "CommandExtensionViewTypes", entityTypeName, xmiId, uuid, ouid, cuid, context, parentImportMode, out newEntityIdentifier);
                    }

                    // The collection name passed here must equal the one given to
                    // MergeChildCollection above, so both calls address the same collection.
                    return this.MergeOrCreateEntity(xmlReader, entityTypeName, entityIdentifier, "CommandExtensionViewTypes", newEntityIdentifier, context, parentImportMode);
                } 

                // Unknown local names in the entities namespace fall through to Pass. The type
                // name has still been checked above.
                default: // UNMATCHED CHILD COLLECTION
                    break;
            }

            return ChildMergeState.Pass;
        }

        /// <summary>
        ///<inheritdoc cref="EntityImportBase{TEntity, TContext}.SetParent(TEntity, object, string, TContext)"/>
        /// </summary>
        public override void SetParent(Component entity, object parent, string parentChildPropertyName, ImportContext context)
        {
        }

        /// <summary>
        ///<inheritdoc cref="EntityImportBase{TEntity, TContext}.SupportsUniqueIdentifiers(TContext)"/>.
        /// </summary>
        public override bool SupportsUniqueIdentifiers(ImportContext context)
        {
            // Returning false fits the identifier overrides below: the setters ignore their input
            // and the getters return null.
            return false;
        }

        /// <summary>
        ///<inheritdoc cref="EntityImportBase{TEntity, TContext}.SetUuid(TEntity, string, TContext)"/>
        /// </summary>
        public override void SetUuid(Component entity, string uuid, ImportContext context)
        {
        }
        
        /// <summary>
        ///<inheritdoc cref="EntityImportBase{TEntity, TContext}.GetUuid(TEntity, TContext)"/>
        /// </summary>
        public override string GetUuid(Component entity, ImportContext context)
        {
            // Component carries no uuid, so null is returned for every entity.
            return null;
        }

        /// <summary>
        ///<inheritdoc cref="EntityImportBase{TEntity, TContext}.SetOuid(TEntity, string, TContext)"/>
        /// </summary>
        public override void SetOuid(Component entity, string ouid, ImportContext context)
        {
        }

        /// <summary>
        ///<inheritdoc cref="EntityImportBase{TEntity, TContext}.GetOuid(TEntity, TContext)"/>
        /// </summary>
        public override string GetOuid(Component entity, ImportContext context)
        {
            // Component carries no ouid, so null is returned for every entity.
            return null;
        }

        /// <summary>
        ///<inheritdoc cref="EntityImportBase{TEntity, TContext}.SetCuid(TEntity, string, TContext)"/>
        /// </summary>
        public override void SetCuid(Component entity, string cuid, ImportContext context)
        {
        }

        /// <summary>
        ///<inheritdoc cref="EntityImportBase{TEntity, TContext}.GetCuid(TEntity, TContext)"/>
        /// </summary>
        public override string GetCuid(Component entity, ImportContext context)
        {
            // Component carries no cuid, so null is returned for every entity.
            return null;
        }       

        /// <summary>
        ///<inheritdoc cref="EntityImportBase{TEntity, TContext}.SetIsStub(TEntity, bool, TContext)"/>
        /// </summary>
        public override void SetIsStub(Component entity, bool value, ImportContext context)
        {
            // This function can be ignored since isStub replicated attribute is not located on the Entities side but rather
            // in the data access scope (specific to RDA database)
        }

        /// <summary>
        ///<inheritdoc cref="EntityImportBase{TEntity, TContext}.IsXmiChildElement(string, TContext)"/>
        /// </summary>
        public override bool IsXmiChildElement(string localName, ImportContext context) 
        {
            // The match is an ordinal, case-sensitive string switch. Only "ViewTypes" and
            // "CommandExtensionViewTypes" yield true, and any other name, including attribute
            // names such as "Name", yields false.
            var isChild = false;

            switch(localName)
            {
                case "ViewTypes":
                {
                    isChild = true;
                    break;
                }

                case "CommandExtensionViewTypes":
                {
                    isChild = true;
                    break;
                }

            }
            return isChild;
        }

        /// <summary>
        ///<inheritdoc cref="EntityImportBase{TEntity, TContext}.CheckEqualityOnAttributes(TEntity, Dictionary{string, string}, TContext)"/>
        /// </summary>
        public override bool CheckEqualityOnAttributes(Component entity, Dictionary<string, string> attributes, ImportContext context)
        {
            // This uses the same ignore list as UpdateAttributes. The method stops at the first
            // mismatch, so the attributes after it are not parsed.
            IList<string> attributesToIgnoreByUpdate = this.GetAttributesToIgnoreByUpdate(entity, context);

            // Comparison operation for the Name attribute
            if (this.ExecuteAttributeMerge("Name", attributesToIgnoreByUpdate))
            {
                // An absent attribute counts as equal only if the entity holds the value an update
                // would set. For example, with no Name attribute, entity.Name "A" returns false,
                // while an empty name moves on to the next attribute.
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

            // Comparison operation for the ComponentUuid attribute
            if (this.ExecuteAttributeMerge("ComponentUuid", attributesToIgnoreByUpdate))
            {
                if (attributes.ContainsKey("ComponentUuid"))
                {
                    // The parsed Guid values are compared, not the raw text, so hex digits in a
                    // different letter case still count as equal. Malformed text throws, just as
                    // it does in UpdateAttributes.
                    if (entity.ComponentUuid != System.Xml.XmlConvert.ToGuid(attributes["ComponentUuid"]))
                    {
                        return false;
                    }
                }
                else if (entity.ComponentUuid != System.Guid.Empty)
                {
                    return false;
                }
            }

            // Comparison operation for the ComponentVersion attribute
            if (this.ExecuteAttributeMerge("ComponentVersion", attributesToIgnoreByUpdate))
            {
                if (attributes.ContainsKey("ComponentVersion"))
                {
                    // String comparison here is ordinal and case-sensitive. For example, "1.0" and
                    // "1.0.0" count as different versions.
                    if (entity.ComponentVersion != attributes["ComponentVersion"])
                    {
                        return false;
                    }
                }
                else if (entity.ComponentVersion != string.Empty)
                {
                    return false;
                }
            }

            // Comparison operation for the Namespace attribute
            if (this.ExecuteAttributeMerge("Namespace", attributesToIgnoreByUpdate))
            {
                if (attributes.ContainsKey("Namespace"))
                {
                    if (entity.Namespace != attributes["Namespace"])
                    {
                        return false;
                    }
                }
                else if (entity.Namespace != string.Empty)
                {
                    return false;
                }
            }

            // Comparison operation for the ComponentPath attribute
            if (this.ExecuteAttributeMerge("ComponentPath", attributesToIgnoreByUpdate))
            {
                if (attributes.ContainsKey("ComponentPath"))
                {
                    if (entity.ComponentPath != attributes["ComponentPath"])
                    {
                        return false;
                    }
                }
                else if (entity.ComponentPath != string.Empty)
                {
                    return false;
                }
            }

            // Comparison operation for the IsCoreComponent attribute
            if (this.ExecuteAttributeMerge("IsCoreComponent", attributesToIgnoreByUpdate))
            {
                if (attributes.ContainsKey("IsCoreComponent"))
                {
                    // Comparing parsed booleans means the text "1" matches an entity value of
                    // true.
                    if (entity.IsCoreComponent != System.Xml.XmlConvert.ToBoolean(attributes["IsCoreComponent"]))
                    {
                        return false;
                    }
                }
                else if (entity.IsCoreComponent != false)
                {
                    return false;
                }
            }

            // Reached only when every attribute that is not ignored has matched. If all six
            // attributes are ignored, the result is true.
            return true;
        }

        /// <summary>
        ///<inheritdoc cref="EntityImportBase{TEntity, TContext}.CheckEqualityOnReferences(TEntity, Dictionary{string, string}, TContext)"/>
        /// </summary>
        public override ComparisionState CheckEqualityOnReferences(Component entity, Dictionary<string, string> references, ImportContext context)   
        {
            // Component has no references, so reference comparison never reports a difference.
            return ComparisionState.Equal;
        }

        /// <summary>
        ///<inheritdoc cref="EntityImportBase{TEntity, TContext}.PerformPreliminaryFileStreamCheck(TEntity, XmlReader, TContext)"/>
        /// </summary>
        public override ComparisionState PerformPreliminaryFileStreamCheck(Component entity, XmlReader reader, ImportContext context)         
        {
            // Component has no file stream columns, so this preliminary check always reports
            // equality.
            return ComparisionState.Equal;
        }

        /// <summary>
        ///<inheritdoc cref="EntityImportBase{TEntity, TContext}.CheckEqualityOnFileStreams(TEntity, string, XmlReader, TContext)"/>
        /// </summary>
        public override bool CheckEqualityOnFileStreams(Component entity, string fileStreamColumnName, XmlReader reader, ImportContext context)        
        {
            // Component has no file stream columns, so this check always reports equality.
            return true;
        }

        /// <summary>
        ///<inheritdoc cref="EntityImportBase{TEntity, TContext}.GetAttributes(Dictionary{string, string}, TContext)"/>
        /// </summary>
        public override Dictionary<string, string> GetAttributes(Dictionary<string, string> xmlAttributes, ImportContext context)
        {
            // Builds a dictionary with exactly the six attribute keys and drops any other keys.
            // For example, input {Name:"Core"} yields Name "Core", ComponentUuid Guid.Empty as
            // text, empty ComponentVersion, Namespace and ComponentPath, and IsCoreComponent
            // "false".
            Dictionary<string, string> attributes = new Dictionary<string, string>();
            if (xmlAttributes.ContainsKey("Name"))
            {
                attributes.Add("Name", xmlAttributes["Name"]);
            }
            else
            {
                attributes.Add("Name", string.Empty);
            }

            if (xmlAttributes.ContainsKey("ComponentUuid"))
            {
                attributes.Add("ComponentUuid", xmlAttributes["ComponentUuid"]);
            }
            else
            {
                // XmlConvert.ToString(Guid) produces text that XmlConvert.ToGuid turns back into
                // Guid.Empty, so a defaulted value round-trips through UpdateAttributes unchanged.
                attributes.Add("ComponentUuid", System.Xml.XmlConvert.ToString(System.Guid.Empty));
            }

            if (xmlAttributes.ContainsKey("ComponentVersion"))
            {
                attributes.Add("ComponentVersion", xmlAttributes["ComponentVersion"]);
            }
            else
            {
                attributes.Add("ComponentVersion", string.Empty);
            }

            if (xmlAttributes.ContainsKey("Namespace"))
            {
                attributes.Add("Namespace", xmlAttributes["Namespace"]);
            }
            else
            {
                attributes.Add("Namespace", string.Empty);
            }

            if (xmlAttributes.ContainsKey("ComponentPath"))
            {
                attributes.Add("ComponentPath", xmlAttributes["ComponentPath"]);
            }
            else
            {
                attributes.Add("ComponentPath", string.Empty);
            }

            if (xmlAttributes.ContainsKey("IsCoreComponent"))
            {
                // The value is copied as raw text with no check. Parsing happens later in
                // UpdateAttributes, CheckEqualityOnAttributes or TryGetValue, and that is where
                // bad text throws.
                attributes.Add("IsCoreComponent", xmlAttributes["IsCoreComponent"]);
            }
            else
            {
                // A missing IsCoreComponent is written as "false", the same default that
                // UpdateAttributes assigns.
                attributes.Add("IsCoreComponent", System.Xml.XmlConvert.ToString(false));
            }

            return attributes;
        }

        /// <summary>
        ///<inheritdoc cref="EntityImportBase{TEntity, TContext}.GetReferences(Dictionary{string, string}, TContext)"/>
        /// </summary>
        public override Dictionary<string, string> GetReferences(Dictionary<string, string> xmlReferences, ImportContext context)
        {
            // The result is always empty, whatever references the XML supplied, because Component
            // declares none.
            return new Dictionary<string, string>();
        }

        /// <summary>
        ///<inheritdoc cref="EntityImportBase{TEntity, TContext}.ReadChildEntities(EntityIdentifier, TContext)"/>
        /// </summary>
        public override void ReadChildEntities(EntityIdentifier entityIdentifier, ImportContext context)
        {
            // Registers ViewTypes children first, then CommandExtensionViewTypes children. Each
            // helper loads the Component separately.
            this.ReadViewTypesChild(entityIdentifier, context);
            this.ReadCommandExtensionViewTypesChild(entityIdentifier, context);
        }

        #region XmiExportImport.EntityImportBase<Component, ImportContext> Amendment for Require Children

        /// <summary>
        ///<inheritdoc cref="EntityImportBase{TEntity, TContext}.RemoveChildren(EntityIdentifier, TContext, ReplicationPointInformation)"/>
        /// </summary>
        public override void RemoveChildren(EntityIdentifier entityIdentifier, ImportContext context, ReplicationPointInformation replicationPoint)
        {
            // Both collection names must match those used in MergeChildElement, or the two steps
            // would act on different collections.
            this.RemoveChildrenFromCollection("ViewTypes", entityIdentifier, context, replicationPoint);
            this.RemoveChildrenFromCollection("CommandExtensionViewTypes", entityIdentifier, context, replicationPoint);
        }

        #endregion

        #region XmiExportImport.EntityImportBase<Component, ImportContext> Amendment for conflict resolvers

        /// <summary>
        ///<inheritdoc cref="EntityImportBase{TEntity, TContext}.TryGetValue(string, string, TContext, out object)"/>
        /// </summary>
        public override bool TryGetValue(
            string attributeName,
            string attributeValue,
            ImportContext context,
            out object value)
        {
            // Starting with null means every path that returns false leaves value as null.
            value = null;

            // Each attribute's raw text is turned into the typed value its property holds. Strings
            // pass through unchanged, ComponentUuid becomes a Guid and IsCoreComponent becomes a
            // bool, using the same conversions as UpdateAttributes.
            if (attributeName == "Name")
            {
                value = attributeValue;
                return true;
            }

            if (attributeName == "ComponentUuid")
            {
                // Malformed GUID text throws a FormatException here rather than making the method
                // return false.
                value = System.Xml.XmlConvert.ToGuid(attributeValue);
                return true;
            }

            if (attributeName == "ComponentVersion")
            {
                value = attributeValue;
                return true;
            }

            if (attributeName == "Namespace")
            {
                value = attributeValue;
                return true;
            }

            if (attributeName == "ComponentPath")
            {
                value = attributeValue;
                return true;
            }

            if (attributeName == "IsCoreComponent")
            {
                // Text other than "true", "false", "1" or "0" throws rather than making the method
                // return false.
                value = System.Xml.XmlConvert.ToBoolean(attributeValue);
                return true;
            }


            // Any name not listed above returns false with value null. That includes the child
            // collection names and differently cased attribute names.
            return false;
        }

        /// <summary>
        ///<inheritdoc cref="EntityImportBase{TEntity, TContext}.GetReferenceNames(TContext)"/>
        /// </summary>
        public override IEnumerable<string> GetReferenceNames(ImportContext context)
        {
            // The list is always empty because Component declares no references.
            return new List<string>();
        }

        /// <summary>
        ///<inheritdoc cref="EntityImportBase{TEntity, TContext}.GetAttributeNames(TContext)"/>
        /// </summary>
        public override IEnumerable<string> GetAttributeNames(ImportContext context)
        {
            // These are the same six names, in the same order, that GetAttributes fills and
            // UpdateAttributes processes.
            yield return "Name";
            yield return "ComponentUuid";
            yield return "ComponentVersion";
            yield return "Namespace";
            yield return "ComponentPath";
            yield return "IsCoreComponent";
        }
   
        /// <summary>
        ///<inheritdoc cref="EntityImportBase{TEntity, TContext}.GetSingleChildCollectionNames(TContext)"/>
        /// </summary>
        public override IEnumerable<string> GetSingleChildCollectionNames(ImportContext context)
        {
            // No single-child collections exist. Both children are collections handled in
            // MergeChildElement.
            return new List<string>();
        }

        /// <summary>
        ///<inheritdoc cref="EntityImportBase{TEntity, TContext}.ResetRequiredReferences(TEntity, TContext)"/>
        /// </summary>
        public override void ResetRequiredReferences(Component entity, ImportContext context)
        {
        }

        /// <summary>
        /// <inheritdoc cref="RiaServices.Entities.EntityExportImportBase{TEntity,TContext}.EnsureAttributeExists(System.Collections.Generic.Dictionary{string,string}, TContext)"/>
        /// </summary>
        public override void EnsureAttributeExists(Dictionary<string, string> attributes, ImportContext context)
        {
            // This only delegates to the base implementation and adds no Component-specific
            // checks.
            base.EnsureAttributeExists(attributes,context);
        }

        #endregion

        #endregion

        #region Private worker methodes

        /// <summary>
        /// Handles the child entity <see cref="Component"/> based on its single parent property name.
        /// </summary>
        private void ReadViewTypesChild(EntityIdentifier entityIdentifier, ImportContext context)
        {
            // Loads the Component by its identifier, then records every ViewType child in
            // ImportInformation under "ViewTypes". The identifier details come from
            // ViewTypeImportInstance.
            var entity = EntityManager.Load<Ixtevo.Objectif.Components.EntityComponent.Entities.Component>(entityIdentifier.Id, context);

            // The predicate accepts every child, so no ViewType is filtered out.
            Func<Ixtevo.Objectif.Components.EntityComponent.Entities.ViewType, bool> whereClause = childEntityInstance => true;
            foreach(var childEntityInstance in entity.ViewTypes.Where(whereClause))
            {
                // Each identifier bundles the child's runtime type, its id, its uuid, ouid and
                // cuid, and its deviance identifier, all taken from the ViewType importer.
                context.ImportInformation.AddChildEntity(
                    entityIdentifier,
                    "ViewTypes",
                    new EntityImportIdentifier(childEntityInstance.GetType(), EntityManager.GetIdentifier(childEntityInstance, context), context.ViewTypeImportInstance.GetUuid(childEntityInstance, context), context.ViewTypeImportInstance.GetOuid(childEntityInstance, context), context.ViewTypeImportInstance.GetCuid(childEntityInstance, context), context.ViewTypeImportInstance.GetDevianceEntityIdentifier(childEntityInstance, context)));
            }
        }

        /// <summary>
        /// Handles the child entity <see cref="Component"/> based on its single parent property name.
        /// </summary>
        private void ReadCommandExtensionViewTypesChild(EntityIdentifier entityIdentifier, ImportContext context)
        {
            // Loads the Component again, independently of ReadViewTypesChild, and records its
            // CommandExtensionViewType children.
            var entity = EntityManager.Load<Ixtevo.Objectif.Components.EntityComponent.Entities.Component>(entityIdentifier.Id, context);

            // The predicate accepts every child, so all CommandExtensionViewTypes are recorded.
            Func<Ixtevo.Objectif.Components.EntityComponent.Entities.CommandExtensionViewType, bool> whereClause = childEntityInstance => true;
            foreach(var childEntityInstance in entity.CommandExtensionViewTypes.Where(whereClause))
            {
                // Identifier data for each child comes from
                // CommandExtensionViewTypeImportInstance, under the collection name
                // "CommandExtensionViewTypes".
                context.ImportInformation.AddChildEntity(
                    entityIdentifier,
                    "CommandExtensionViewTypes",
                    new EntityImportIdentifier(childEntityInstance.GetType(), EntityManager.GetIdentifier(childEntityInstance, context), context.CommandExtensionViewTypeImportInstance.GetUuid(childEntityInstance, context), context.CommandExtensionViewTypeImportInstance.GetOuid(childEntityInstance, context), context.CommandExtensionViewTypeImportInstance.GetCuid(childEntityInstance, context), context.CommandExtensionViewTypeImportInstance.GetDevianceEntityIdentifier(childEntityInstance, context)));
            }
        }

        #endregion        
    }
}
