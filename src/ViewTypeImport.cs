/*
 * Imports ViewType entities from XML by overriding the hooks of EntityImportBase. Five scalar
 * attributes (Name, Type, IsProfileRelevant, FullyQualifiedName, ViewUuid) are read, normalized,
 * compared and written with the same defaults, so an absent attribute means an empty string, false
 * or Guid.Empty. Five child collections are routed in MergeChildElement, recognised by
 * IsXmiChildElement, listed by ReadChildEntities and cleared by RemoveChildren; these four places
 * share one set of collection names. References, file streams and unique identifiers are not
 * handled: those hooks are empty or return fixed values.
 */
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
    /// <summary>
    /// Import handler for ViewType; the base class drives the import and calls these overrides for
    /// each ViewType element it meets.
    /// </summary>
    public class ViewTypeImport : EntityImportBase<ViewType, ImportContext>
    {
        /// <summary>
        /// ViewType has no references (GetReferences and GetReferenceNames return empty
        /// collections), so there is nothing to wait for and the entity is reported as ready at
        /// once.
        /// </summary>
        public override RequiredReferencesState UpdateRequiredReferences(ViewType entity, object entityId, string oldId, EntityIdentifier parentEntity, string parentChildPropertyName, Dictionary<string, string> references, XmlReader xmlReader, ElementImportMode elementImportMode, ImportContext context)
        {
            return RequiredReferencesState.Available;
        }

        /// <summary>
        /// Writes each attribute onto the entity unless ExecuteAttributeMerge says it is excluded
        /// by the ignore list; the defaults used for missing keys match those in GetAttributes and
        /// CheckEqualityOnAttributes.
        /// </summary>
        public override void UpdateAttributes(ViewType entity, Dictionary<string, string> attributes, ImportContext context)
        {
            // The ignore list is fetched once and consulted for each of the five attributes below.
            IList<string> attributesToIgnoreByUpdate = GetAttributesToIgnoreByUpdate(entity, context);

            if (ExecuteAttributeMerge("Name", attributesToIgnoreByUpdate))
            {
                if (attributes.ContainsKey("Name"))
                {
                    entity.Name = attributes["Name"];
                }
                else
                {
                    // A missing attribute clears the stored value instead of keeping the old one,
                    // so the entity ends up matching the imported element exactly.
                    entity.Name = string.Empty;
                }
            }

            if (ExecuteAttributeMerge("Type", attributesToIgnoreByUpdate))
            {
                if (attributes.ContainsKey("Type"))
                {
                    entity.Type = attributes["Type"];
                }
                else
                {
                    entity.Type = string.Empty;
                }
            }

            if (ExecuteAttributeMerge("IsProfileRelevant", attributesToIgnoreByUpdate))
            {
                if (attributes.ContainsKey("IsProfileRelevant"))
                {
                    // XmlConvert.ToBoolean accepts only "true", "false", "1" or "0" (surrounding
                    // whitespace allowed); any other text throws a FormatException and stops this
                    // update partway, after Name and Type are already set.
                    entity.IsProfileRelevant = XmlConvert.ToBoolean(attributes["IsProfileRelevant"]);
                }
                else
                {
                    entity.IsProfileRelevant = false;
                }
            }

            if (ExecuteAttributeMerge("FullyQualifiedName", attributesToIgnoreByUpdate))
            {
                if (attributes.ContainsKey("FullyQualifiedName"))
                {
                    entity.FullyQualifiedName = attributes["FullyQualifiedName"];
                }
                else
                {
                    entity.FullyQualifiedName = string.Empty;
                }
            }

            if (ExecuteAttributeMerge("ViewUuid", attributesToIgnoreByUpdate))
            {
                if (attributes.ContainsKey("ViewUuid"))
                {
                    // XmlConvert.ToGuid throws a FormatException on text that is not a GUID,
                    // leaving ViewUuid unchanged but the earlier attributes already written.
                    entity.ViewUuid = XmlConvert.ToGuid(attributes["ViewUuid"]);
                }
                else
                {
                    entity.ViewUuid = Guid.Empty;
                }
            }
        }

        /// <summary>
        /// ViewType has no file stream columns, so this and UpdateFileStream do nothing.
        /// </summary>
        public override void ReadFileStreamReference(ViewType entity, XmlReader reader, ImportContext context)
        {
        }

        public override void UpdateFileStream(ViewType entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
        {
        }

        /// <summary>
        /// No references exist to rewrite or remove.
        /// </summary>
        public override void UpdateReferences(ViewType entity, string oldId, Dictionary<string, string> references, bool removeReferences, ImportContext context)
        {
        }

        /// <summary>
        /// Routes a child XML element to the matching ViewType collection; the returned state tells
        /// the caller whether the reader was consumed or should move on.
        /// </summary>
        public override ChildMergeState MergeChildElement(XmlReader xmlReader, EntityIdentifier entityIdentifier, string xmiId, string uuid, string ouid, string cuid, ImportContext context, ElementImportMode parentImportMode)
        {
            // Elements outside the configured entities namespace are not children of this entity
            // and are passed over.
            if (xmlReader.NamespaceURI != context.Configuration.EntitiesNamespace)
            {
                return ChildMergeState.ContinueWithNextReader;
            }

            string entityTypeName = GetEntityTypeName(xmlReader);
            // A child in the entities namespace without a type name cannot be created or matched,
            // so the import is aborted.
            if (entityTypeName == null)
            {
                throw new ImportException("Child entity must provide a type name.");
            }
            // Stays null unless MergeChildCollection fills it by reference with a matching
            // existing child.
            EntityImportIdentifier childIdentifier = null;

            switch (xmlReader.LocalName)
            {
                case "ViewAttributes":
                    // In CreateIfNotExists mode no lookup for an existing child is made, so
                    // childIdentifier stays null and MergeOrCreateEntity gets no existing child to
                    // merge into.
                    if (context.Configuration.ImportMode != ImportMode.CreateIfNotExists)
                    {
                        MergeChildCollection(xmlReader, entityIdentifier, "ViewAttributes", entityTypeName, xmiId, uuid, ouid, cuid, context, parentImportMode, ref childIdentifier);
                    }
                    return MergeOrCreateEntity(xmlReader, entityTypeName, entityIdentifier, "ViewAttributes", childIdentifier, context, parentImportMode);
                // Same pattern as ViewAttributes; only the collection name differs.
                case "CommandTypes":
                    if (context.Configuration.ImportMode != ImportMode.CreateIfNotExists)
                    {
                        MergeChildCollection(xmlReader, entityIdentifier, "CommandTypes", entityTypeName, xmiId, uuid, ouid, cuid, context, parentImportMode, ref childIdentifier);
                    }
                    return MergeOrCreateEntity(xmlReader, entityTypeName, entityIdentifier, "CommandTypes", childIdentifier, context, parentImportMode);
                // Same pattern as ViewAttributes, for the ExtendedViewTypes collection.
                case "ExtendedViewTypes":
                    if (context.Configuration.ImportMode != ImportMode.CreateIfNotExists)
                    {
                        MergeChildCollection(xmlReader, entityIdentifier, "ExtendedViewTypes", entityTypeName, xmiId, uuid, ouid, cuid, context, parentImportMode, ref childIdentifier);
                    }
                    return MergeOrCreateEntity(xmlReader, entityTypeName, entityIdentifier, "ExtendedViewTypes", childIdentifier, context, parentImportMode);
                // Same pattern as ViewAttributes, for the ChildViewTypeCompositions collection.
                case "ChildViewTypeCompositions":
                    if (context.Configuration.ImportMode != ImportMode.CreateIfNotExists)
                    {
                        MergeChildCollection(xmlReader, entityIdentifier, "ChildViewTypeCompositions", entityTypeName, xmiId, uuid, ouid, cuid, context, parentImportMode, ref childIdentifier);
                    }
                    return MergeOrCreateEntity(xmlReader, entityTypeName, entityIdentifier, "ChildViewTypeCompositions", childIdentifier, context, parentImportMode);
                // Same pattern as ViewAttributes, for the ViewTypePaths collection.
                case "ViewTypePaths":
                    if (context.Configuration.ImportMode != ImportMode.CreateIfNotExists)
                    {
                        MergeChildCollection(xmlReader, entityIdentifier, "ViewTypePaths", entityTypeName, xmiId, uuid, ouid, cuid, context, parentImportMode, ref childIdentifier);
                    }
                    return MergeOrCreateEntity(xmlReader, entityTypeName, entityIdentifier, "ViewTypePaths", childIdentifier, context, parentImportMode);
            }
            // Element names that are not one of the five collections are left to the next reader.
            return ChildMergeState.ContinueWithNextReader;
        }

        /// <summary>
        /// A ViewType is attached only when the parent is a Component and the parent's property is
        /// "ViewTypes"; any other parent leaves Component unchanged without an error.
        /// </summary>
        public override void SetParent(ViewType entity, object parent, string parentChildPropertyName, ImportContext context)
        {
            if (parent is Component && parentChildPropertyName == "ViewTypes")
            {
                entity.Component = (Component)parent;
            }
        }

        /// <summary>
        /// Returning false means the Uuid, Ouid and Cuid hooks below are not used to identify
        /// ViewTypes: setters ignore their input and getters return null.
        /// </summary>
        public override bool SupportsUniqueIdentifiers(ImportContext context)
        {
            return false;
        }

        public override void SetUuid(ViewType entity, string uuid, ImportContext context)
        {
        }

        public override string GetUuid(ViewType entity, ImportContext context)
        {
            return null;
        }

        public override void SetOuid(ViewType entity, string ouid, ImportContext context)
        {
        }

        public override string GetOuid(ViewType entity, ImportContext context)
        {
            return null;
        }

        public override void SetCuid(ViewType entity, string cuid, ImportContext context)
        {
        }

        public override string GetCuid(ViewType entity, ImportContext context)
        {
            return null;
        }

        /// <summary>
        /// ViewType has no stub flag, so the value is discarded.
        /// </summary>
        public override void SetIsStub(ViewType entity, bool value, ImportContext context)
        {
        }

        /// <summary>
        /// Must list the same five names as the switch in MergeChildElement; a name added there but
        /// not here would not be recognised as a child element.
        /// </summary>
        public override bool IsXmiChildElement(string localName, ImportContext context)
        {
            switch (localName)
            {
                case "ViewAttributes":
                return true;
                
                case "CommandTypes":
                return true;
                
                case "ExtendedViewTypes":
                return true;
                
                case "ChildViewTypeCompositions":
                return true;
                
                case "ViewTypePaths":
                return true;
                
                default:
                return false;
            }
        }

        /// <summary>
        /// Read-only twin of UpdateAttributes: returns false at the first attribute that
        /// UpdateAttributes would change, and true when applying the dictionary would change
        /// nothing.
        /// </summary>
        public override bool CheckEqualityOnAttributes(ViewType entity, Dictionary<string, string> attributes, ImportContext context)
        {
            // Attributes on the ignore list are skipped here too, so they never cause a mismatch.
            IList<string> attributesToIgnoreByUpdate = GetAttributesToIgnoreByUpdate(entity, context);

            if (ExecuteAttributeMerge("Name", attributesToIgnoreByUpdate))
            {
                if (attributes.ContainsKey("Name"))
                {
                    // String != compares by ordinal value, so a change of case alone counts as a
                    // difference.
                    if (entity.Name != attributes["Name"])
                    {
                        return false;
                    }
                }
                else
                {
                    // Missing key equals an empty stored value, e.g. no "Name" in the dictionary
                    // and entity.Name "" gives no mismatch, while entity.Name "Main" returns
                    // false.
                    if (entity.Name != string.Empty)
                    {
                        return false;
                    }
                }
            }

            if (ExecuteAttributeMerge("Type", attributesToIgnoreByUpdate))
            {
                if (attributes.ContainsKey("Type"))
                {
                    if (entity.Type != attributes["Type"])
                    {
                        return false;
                    }
                }
                else
                {
                    if (entity.Type != string.Empty)
                    {
                        return false;
                    }
                }
            }

            if (ExecuteAttributeMerge("IsProfileRelevant", attributesToIgnoreByUpdate))
            {
                if (attributes.ContainsKey("IsProfileRelevant"))
                {
                    // Parsing happens before comparison, so text such as "1" equals a stored true;
                    // text that is not a boolean throws instead of returning false.
                    if (entity.IsProfileRelevant != XmlConvert.ToBoolean(attributes["IsProfileRelevant"]))
                    {
                        return false;
                    }
                }
                else
                {
                    // An absent IsProfileRelevant is treated as false, matching the default
                    // written by UpdateAttributes.
                    if (entity.IsProfileRelevant != false)
                    {
                        return false;
                    }
                }
            }

            if (ExecuteAttributeMerge("FullyQualifiedName", attributesToIgnoreByUpdate))
            {
                if (attributes.ContainsKey("FullyQualifiedName"))
                {
                    if (entity.FullyQualifiedName != attributes["FullyQualifiedName"])
                    {
                        return false;
                    }
                }
                else
                {
                    if (entity.FullyQualifiedName != string.Empty)
                    {
                        return false;
                    }
                }
            }

            if (ExecuteAttributeMerge("ViewUuid", attributesToIgnoreByUpdate))
            {
                if (attributes.ContainsKey("ViewUuid"))
                {
                    // Guid comparison is by value, so differing letter case in the hex text still
                    // compares equal after parsing.
                    if (entity.ViewUuid != XmlConvert.ToGuid(attributes["ViewUuid"]))
                    {
                        return false;
                    }
                }
                else
                {
                    if (entity.ViewUuid != Guid.Empty)
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// No references exist, so the reference comparison has nothing to check and is complete at
        /// once.
        /// </summary>
        public override ComparisionState CheckEqualityOnReferences(ViewType entity, Dictionary<string, string> references, ImportContext context)
        {
            return ComparisionState.Completed;
        }

        /// <summary>
        /// Without file streams there is nothing to pre-check or compare, so both hooks report no
        /// difference.
        /// </summary>
        public override ComparisionState PerformPreliminaryFileStreamCheck(ViewType entity, XmlReader reader, ImportContext context)
        {
            return ComparisionState.Completed;
        }

        public override bool CheckEqualityOnFileStreams(ViewType entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
        {
            return true;
        }

        /// <summary>
        /// Builds a normalized dictionary holding exactly the five known attributes, filling gaps
        /// with their defaults in XML text form; other XML attributes are dropped and present
        /// values are passed through unparsed.
        /// </summary>
        public override Dictionary<string, string> GetAttributes(Dictionary<string, string> xmlAttributes, ImportContext context)
        {
            Dictionary<string, string> attributes = new Dictionary<string, string>();
            // Example: input with only Name="Main" yields Name "Main", Type "", IsProfileRelevant
            // "false", FullyQualifiedName "" and ViewUuid as the text of Guid.Empty.
            if (xmlAttributes.ContainsKey("Name"))
            {
                attributes.Add("Name", xmlAttributes["Name"]);
            }
            else
            {
                attributes.Add("Name", string.Empty);
            }

            if (xmlAttributes.ContainsKey("Type"))
            {
                attributes.Add("Type", xmlAttributes["Type"]);
            }
            else
            {
                attributes.Add("Type", string.Empty);
            }

            if (xmlAttributes.ContainsKey("IsProfileRelevant"))
            {
                attributes.Add("IsProfileRelevant", xmlAttributes["IsProfileRelevant"]);
            }
            else
            {
                // Stored as text so that UpdateAttributes and TryGetValue can parse it back with
                // XmlConvert.ToBoolean to false.
                attributes.Add("IsProfileRelevant", XmlConvert.ToString(false));
            }

            if (xmlAttributes.ContainsKey("FullyQualifiedName"))
            {
                attributes.Add("FullyQualifiedName", xmlAttributes["FullyQualifiedName"]);
            }
            else
            {
                attributes.Add("FullyQualifiedName", string.Empty);
            }

            if (xmlAttributes.ContainsKey("ViewUuid"))
            {
                attributes.Add("ViewUuid", xmlAttributes["ViewUuid"]);
            }
            else
            {
                // The text of Guid.Empty parses back through XmlConvert.ToGuid to Guid.Empty,
                // matching the default used elsewhere.
                attributes.Add("ViewUuid", XmlConvert.ToString(Guid.Empty));
            }
            return attributes;
        }

        /// <summary>
        /// Returns a fresh empty dictionary, since ViewType carries no references.
        /// </summary>
        public override Dictionary<string, string> GetReferences(Dictionary<string, string> xmlReferences, ImportContext context)
        {
            return new Dictionary<string, string>();
        }

        /// <summary>
        /// Records the children that already exist for this entity, one collection after another in
        /// the same order as MergeChildElement's cases.
        /// </summary>
        public override void ReadChildEntities(EntityIdentifier entityIdentifier, ImportContext context)
        {
            ReadViewAttributesChild(entityIdentifier, context);
            ReadCommandTypesChild(entityIdentifier, context);
            ReadExtendedViewTypesChild(entityIdentifier, context);
            ReadChildViewTypeCompositionsChild(entityIdentifier, context);
            ReadViewTypePathsChild(entityIdentifier, context);
        }

        /// <summary>
        /// Removes children from each of the five collections; the names must match those used in
        /// ReadChildEntities and MergeChildElement.
        /// </summary>
        public override void RemoveChildren(EntityIdentifier entityIdentifier, ImportContext context, ReplicationPointInformation replicationPoint)
        {
            RemoveChildrenFromCollection("ViewAttributes", entityIdentifier, context, replicationPoint);
            RemoveChildrenFromCollection("CommandTypes", entityIdentifier, context, replicationPoint);
            RemoveChildrenFromCollection("ExtendedViewTypes", entityIdentifier, context, replicationPoint);
            RemoveChildrenFromCollection("ChildViewTypeCompositions", entityIdentifier, context, replicationPoint);
            RemoveChildrenFromCollection("ViewTypePaths", entityIdentifier, context, replicationPoint);
        }

        /// <summary>
        /// Converts one attribute's text to its typed value; unknown names return false with value
        /// null, and bad boolean or GUID text throws instead of returning false.
        /// </summary>
        public override bool TryGetValue(string attributeName, string attributeValue, ImportContext context, out object value)
        {
            value = null;
            if (attributeName == "Name")
            {
                value = attributeValue;
                return true;
            }

            if (attributeName == "Type")
            {
                value = attributeValue;
                return true;
            }

            // Uses the same parsing as UpdateAttributes, so typed values match what would be
            // stored.
            if (attributeName == "IsProfileRelevant")
            {
                value = XmlConvert.ToBoolean(attributeValue);
                return true;
            }

            if (attributeName == "FullyQualifiedName")
            {
                value = attributeValue;
                return true;
            }

            if (attributeName == "ViewUuid")
            {
                value = XmlConvert.ToGuid(attributeValue);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Returns a new empty list, since ViewType has no reference names.
        /// </summary>
        public override IEnumerable<string> GetReferenceNames(ImportContext context)
        {
            return new List<string>();
        }

        /// <summary>
        /// Yields the five attribute names lazily in a fixed order, the same set handled in
        /// GetAttributes and TryGetValue.
        /// </summary>
        public override IEnumerable<string> GetAttributeNames(ImportContext context)
        {
            yield return "Name";
            yield return "Type";
            yield return "IsProfileRelevant";
            yield return "FullyQualifiedName";
            yield return "ViewUuid";
        }

        /// <summary>
        /// Returns a new empty list, since no ViewType collection is marked as holding a single
        /// child.
        /// </summary>
        public override IEnumerable<string> GetSingleChildCollectionNames(ImportContext context)
        {
            return new List<string>();
        }

        /// <summary>
        /// Nothing to reset, since no required references are ever set.
        /// </summary>
        public override void ResetRequiredReferences(ViewType entity, ImportContext context)
        {
        }

        /// <summary>
        /// Adds nothing beyond the base behaviour; GetAttributes already supplies defaults for the
        /// five attributes.
        /// </summary>
        public override void EnsureAttributeExists(Dictionary<string, string> attributes, ImportContext context)
        {
            base.EnsureAttributeExists(attributes, context);
        }

        /// <summary>
        /// Loads the ViewType and registers each existing ViewAttribute in ImportInformation under
        /// "ViewAttributes", so later merges can match incoming children against them.
        /// </summary>
        private void ReadViewAttributesChild(EntityIdentifier entityIdentifier, ImportContext context)
        {
            ViewType entity = EntityManager.Load<ViewType>(entityIdentifier.Id, context);
            // The always-true filter keeps every child.
            foreach (ViewAttribute childEntityInstance in entity.ViewAttributes.Where(childEntityInstance => true))
            {
                // The identifier combines the child's runtime type, its entity id and the Uuid,
                // Ouid, Cuid and deviance identifier reported by the ViewAttribute import handler
                // held on the context.
                context.ImportInformation.AddChildEntity(entityIdentifier, "ViewAttributes", new EntityImportIdentifier(childEntityInstance.GetType(), EntityManager.GetIdentifier(childEntityInstance, context), context.ViewAttributeImportInstance.GetUuid(childEntityInstance, context), context.ViewAttributeImportInstance.GetOuid(childEntityInstance, context), context.ViewAttributeImportInstance.GetCuid(childEntityInstance, context), context.ViewAttributeImportInstance.GetDevianceEntityIdentifier(childEntityInstance, context)));
            }
        }

        /// <summary>
        /// Same as ReadViewAttributesChild for CommandTypes, using the ViewCommandType import
        /// handler to build each identifier.
        /// </summary>
        private void ReadCommandTypesChild(EntityIdentifier entityIdentifier, ImportContext context)
        {
            ViewType entity = EntityManager.Load<ViewType>(entityIdentifier.Id, context);
            foreach (ViewCommandType childEntityInstance in entity.CommandTypes.Where(childEntityInstance => true))
            {
                context.ImportInformation.AddChildEntity(entityIdentifier, "CommandTypes", new EntityImportIdentifier(childEntityInstance.GetType(), EntityManager.GetIdentifier(childEntityInstance, context), context.ViewCommandTypeImportInstance.GetUuid(childEntityInstance, context), context.ViewCommandTypeImportInstance.GetOuid(childEntityInstance, context), context.ViewCommandTypeImportInstance.GetCuid(childEntityInstance, context), context.ViewCommandTypeImportInstance.GetDevianceEntityIdentifier(childEntityInstance, context)));
            }
        }

        /// <summary>
        /// Same pattern for ExtendedViewTypes, with the ViewTypeExtension import handler.
        /// </summary>
        private void ReadExtendedViewTypesChild(EntityIdentifier entityIdentifier, ImportContext context)
        {
            ViewType entity = EntityManager.Load<ViewType>(entityIdentifier.Id, context);
            foreach (ViewTypeExtension childEntityInstance in entity.ExtendedViewTypes.Where(childEntityInstance => true))
            {
                context.ImportInformation.AddChildEntity(entityIdentifier, "ExtendedViewTypes", new EntityImportIdentifier(childEntityInstance.GetType(), EntityManager.GetIdentifier(childEntityInstance, context), context.ViewTypeExtensionImportInstance.GetUuid(childEntityInstance, context), context.ViewTypeExtensionImportInstance.GetOuid(childEntityInstance, context), context.ViewTypeExtensionImportInstance.GetCuid(childEntityInstance, context), context.ViewTypeExtensionImportInstance.GetDevianceEntityIdentifier(childEntityInstance, context)));
            }
        }

        /// <summary>
        /// Same pattern for ChildViewTypeCompositions, with the ViewTypeComposition import handler.
        /// </summary>
        private void ReadChildViewTypeCompositionsChild(EntityIdentifier entityIdentifier, ImportContext context)
        {
            ViewType entity = EntityManager.Load<ViewType>(entityIdentifier.Id, context);
            foreach (ViewTypeComposition childEntityInstance in entity.ChildViewTypeCompositions.Where(childEntityInstance => true))
            {
                context.ImportInformation.AddChildEntity(entityIdentifier, "ChildViewTypeCompositions", new EntityImportIdentifier(childEntityInstance.GetType(), EntityManager.GetIdentifier(childEntityInstance, context), context.ViewTypeCompositionImportInstance.GetUuid(childEntityInstance, context), context.ViewTypeCompositionImportInstance.GetOuid(childEntityInstance, context), context.ViewTypeCompositionImportInstance.GetCuid(childEntityInstance, context), context.ViewTypeCompositionImportInstance.GetDevianceEntityIdentifier(childEntityInstance, context)));
            }
        }

        /// <summary>
        /// Same pattern for ViewTypePaths, with the ViewTypePath import handler; each helper loads
        /// the ViewType again through EntityManager.Load.
        /// </summary>
        private void ReadViewTypePathsChild(EntityIdentifier entityIdentifier, ImportContext context)
        {
            ViewType entity = EntityManager.Load<ViewType>(entityIdentifier.Id, context);
            foreach (ViewTypePath childEntityInstance in entity.ViewTypePaths.Where(childEntityInstance => true))
            {
                context.ImportInformation.AddChildEntity(entityIdentifier, "ViewTypePaths", new EntityImportIdentifier(childEntityInstance.GetType(), EntityManager.GetIdentifier(childEntityInstance, context), context.ViewTypePathImportInstance.GetUuid(childEntityInstance, context), context.ViewTypePathImportInstance.GetOuid(childEntityInstance, context), context.ViewTypePathImportInstance.GetCuid(childEntityInstance, context), context.ViewTypePathImportInstance.GetDevianceEntityIdentifier(childEntityInstance, context)));
            }
        }
    }
}
