/*
 * Imports IMethod entities from XMI XML into the entity model, on top of the element importer held
 * in context.IElementImportInstance. Most overrides consult that element importer with the same
 * arguments, then handle the twelve method attributes (TechnicalName through Specifiers) and the
 * single ReturnType reference. The attribute handling comes in matching sets. GetAttributes builds
 * a normalized string dictionary, UpdateAttributes writes values onto the entity,
 * CheckEqualityOnAttributes compares them without writing, and TryGetValue converts one value. The
 * last three share the same converters and defaults. ReturnType is resolved through
 * context.ITypeImportInstance by mapping the old id from the file to an already imported type.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
    /// <summary>
    /// Holds no fields of its own; all state comes through the ImportContext passed to each call,
    /// including the element importer and the type importer it delegates to.
    /// </summary>
    public class IMethodImport : EntityImportBase<IMethod, ImportContext>
    {
        /// <summary>
        /// IMethod adds no required references of its own, so the result only mirrors the element
        /// importer: NotUpdated passes through and any other state becomes Updated.
        /// </summary>
        public override RequiredReferencesState UpdateRequiredReferences(IMethod entity, object entityId, string oldId, EntityIdentifier parentEntity, string parentChildPropertyName, Dictionary<string, string> references, XmlReader xmlReader, ElementImportMode elementImportMode, ImportContext context)
        {
            if (context.IElementImportInstance.UpdateRequiredReferences(entity, entityId, oldId, parentEntity, parentChildPropertyName, references, xmlReader, elementImportMode, context) == RequiredReferencesState.NotUpdated) return RequiredReferencesState.NotUpdated;
            return RequiredReferencesState.Updated;
        }

        /// <summary>
        /// Each attribute is written only when ExecuteAttributeMerge allows it for the ignore list.
        /// A permitted attribute missing from the dictionary resets the property to its default
        /// instead of keeping the old value, so an absent key clears data.
        /// </summary>
        public override void UpdateAttributes(IMethod entity, Dictionary<string, string> attributes, ImportContext context)
        {
            // Support inherited attributes
            context.IElementImportInstance.UpdateAttributes(entity, attributes, context);

            // The ignore list is computed per entity, and CheckEqualityOnAttributes makes the same
            // call, so both methods skip exactly the same attributes.
            var attributesToIgnore = GetAttributesToIgnoreByUpdate(entity, context);

            if (ExecuteAttributeMerge("TechnicalName", attributesToIgnore))
            {
                if (attributes.ContainsKey("TechnicalName"))
                {
                    entity.TechnicalName = attributes["TechnicalName"];
                }
                else
                {
                    // TechnicalName defaults to an empty string, not null, matching the default
                    // that GetAttributes supplies.
                    entity.TechnicalName = String.Empty;
                }
            }

            if (ExecuteAttributeMerge("Script", attributesToIgnore))
            {
                if (attributes.ContainsKey("Script"))
                {
                    entity.Script = attributes["Script"];
                }
                else
                {
                    // Script and Note default to null. GetAttributes adds no default for them, so
                    // with a dictionary from GetAttributes a missing XML attribute arrives here as
                    // a missing key.
                    entity.Script = null;
                }
            }

            if (ExecuteAttributeMerge("Kind", attributesToIgnore))
            {
                if (attributes.ContainsKey("Kind"))
                {
                    // Enum text is converted by context.XmlEnumConvert, the same converter
                    // GetAttributes uses to write the default, so the accepted spellings are
                    // whatever that converter maps.
                    entity.Kind = context.XmlEnumConvert.ToEnum<MethodKind>(attributes["Kind"]);
                }
                else
                {
                    // 0 is the MethodKind value with underlying number zero, the same value as
                    // default(MethodKind) written by GetAttributes.
                    entity.Kind = 0;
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
                    entity.Note = null;
                }
            }

            if (ExecuteAttributeMerge("ClassMethod", attributesToIgnore))
            {
                if (attributes.ContainsKey("ClassMethod"))
                {
                    // XmlConvert.ToInt64 throws on text that is not an integer in long range.
                    // Nothing here catches it, so the update stops partway, with earlier
                    // properties already written.
                    entity.ClassMethod = XmlConvert.ToInt64(attributes["ClassMethod"]);
                }
                else
                {
                    entity.ClassMethod = 0;
                }
            }

            if (ExecuteAttributeMerge("Abstract", attributesToIgnore))
            {
                if (attributes.ContainsKey("Abstract"))
                {
                    // Abstract and ClassMethod are parsed as long, not boolean, so the text 1
                    // works but the text true throws.
                    entity.Abstract = XmlConvert.ToInt64(attributes["Abstract"]);
                }
                else
                {
                    entity.Abstract = 0;
                }
            }

            if (ExecuteAttributeMerge("Generic", attributesToIgnore))
            {
                if (attributes.ContainsKey("Generic"))
                {
                    // XmlConvert.ToBoolean accepts true, false, 1 and 0, ignoring surrounding
                    // whitespace; anything else throws.
                    entity.Generic = XmlConvert.ToBoolean(attributes["Generic"]);
                }
                else
                {
                    entity.Generic = false;
                }
            }

            if (ExecuteAttributeMerge("MddId", attributesToIgnore))
            {
                if (attributes.ContainsKey("MddId"))
                {
                    // XmlConvert.ToGuid reads the standard Guid text form. GetAttributes writes
                    // Guid.Empty in that same form when the attribute is absent, so the round trip
                    // gives Guid.Empty.
                    entity.MddId = XmlConvert.ToGuid(attributes["MddId"]);
                }
                else
                {
                    entity.MddId = Guid.Empty;
                }
            }

            if (ExecuteAttributeMerge("IsPartial", attributesToIgnore))
            {
                if (attributes.ContainsKey("IsPartial"))
                {
                    entity.IsPartial = XmlConvert.ToBoolean(attributes["IsPartial"]);
                }
                else
                {
                    entity.IsPartial = false;
                }
            }

            if (ExecuteAttributeMerge("IsPartialDefinition", attributesToIgnore))
            {
                if (attributes.ContainsKey("IsPartialDefinition"))
                {
                    entity.IsPartialDefinition = XmlConvert.ToBoolean(attributes["IsPartialDefinition"]);
                }
                else
                {
                    entity.IsPartialDefinition = false;
                }
            }

            if (ExecuteAttributeMerge("AccessType", attributesToIgnore))
            {
                if (attributes.ContainsKey("AccessType"))
                {
                    // AccessType follows the same enum path as Kind, with default(AccessRight) as
                    // its zero value.
                    entity.AccessType = context.XmlEnumConvert.ToEnum<AccessRight>(attributes["AccessType"]);
                }
                else
                {
                    entity.AccessType = 0;
                }
            }

            if (ExecuteAttributeMerge("Specifiers", attributesToIgnore))
            {
                if (attributes.ContainsKey("Specifiers"))
                {
                    entity.Specifiers = XmlConvert.ToInt64(attributes["Specifiers"]);
                }
                else
                {
                    entity.Specifiers = 0;
                }
            }


        }

        /// <summary>
        /// IMethod adds nothing to file streams; this method and UpdateFileStream only forward to
        /// the element importer.
        /// </summary>
        public override void ReadFileStreamReference(IMethod entity, XmlReader reader, ImportContext context)
        {
            // Support inherited FileStreamReferences
            context.IElementImportInstance.ReadFileStreamReference(entity, reader, context);
        }

        public override void UpdateFileStream(IMethod entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
        {
            // Support inherited FileStreams
            context.IElementImportInstance.UpdateFileStream(entity, fileStreamColumnName, reader, context);
        }

        /// <summary>
        /// removeReferences decides what an absent ReturnType key means: true clears the property
        /// and false leaves the current value. A key that is present with a null value changes
        /// nothing in either case.
        /// </summary>
        public override void UpdateReferences(IMethod entity, string oldId, Dictionary<string, string> references, bool removeReferences, ImportContext context)
        {
            // Support inherited references
            context.IElementImportInstance.UpdateReferences(entity, oldId, references, removeReferences, context);

            if (references.ContainsKey("ReturnType"))
            {
                string typeEntityOldId = references["ReturnType"];
                if (typeEntityOldId != null)
                {
                    // Maps the id from the file to the entity the type importer created for it. A
                    // null result means no new entity is known for that old id at this point.
                    IType typeEntity = context.ITypeImportInstance.QueryNewEntityForOldId(typeEntityOldId, context);
                    if (typeEntity != null)
                    {
                        entity.ReturnType = typeEntity;
                    }
                    else
                    {
                        // Records the unresolved reference on the context with the target's old
                        // id, this entity and its own old id, and leaves ReturnType unchanged.
                        context.AddMissingReferenceAttribute(typeEntityOldId, entity, oldId, "ReturnType");
                    }
                }
            }
            else if (removeReferences)
            {
                entity.ReturnType = null;
            }
        }

        /// <summary>
        /// The element importer runs first. Only its Error and Fatal states stop here; any other
        /// state it returns is replaced by this method's own result.
        /// </summary>
        public override ChildMergeState MergeChildElement(XmlReader xmlReader, EntityIdentifier entityIdentifier, string xmiId, string uuid, string ouid, string cuid, ImportContext context, ElementImportMode parentImportMode)
        {
            var result = context.IElementImportInstance.MergeChildElement(xmlReader, entityIdentifier, xmiId, uuid, ouid, cuid, context, parentImportMode);
            if (result == ChildMergeState.Error || result == ChildMergeState.Fatal) return result;

            // Child elements outside the configured entities namespace count as handled without
            // further checks.
            if (xmlReader.NamespaceURI != context.Configuration.EntitiesNamespace)
            {
                return ChildMergeState.Processed;
            }
            
            // A child in the entities namespace must carry a type name, or ImportException is
            // thrown. The name is only checked for presence, and the child is then reported
            // Processed.
            string typeName = GetEntityTypeName(xmlReader);
            if (typeName == null)
                throw new ImportException("Child entity must provide a type name.");

            return ChildMergeState.Processed;
        }

        /// <summary>
        /// SetParent and the identifier and stub methods that follow pass their arguments unchanged
        /// to the element importer; IMethod adds no handling of its own.
        /// </summary>
        public override void SetParent(IMethod entity, object parent, string parentChildPropertyName, ImportContext context)
        {
            context.IElementImportInstance.SetParent(entity, parent, parentChildPropertyName, context);
        }

        public override bool SupportsUniqueIdentifiers(ImportContext context)
        {
            return context.IElementImportInstance.SupportsUniqueIdentifiers(context);
        }

        public override void SetUuid(IMethod entity, string uuid, ImportContext context)
        {
            context.IElementImportInstance.SetUuid(entity, uuid, context);
        }

        public override string GetUuid(IMethod entity, ImportContext context)
        {
            return context.IElementImportInstance.GetUuid(entity, context);
        }

        public override void SetOuid(IMethod entity, string ouid, ImportContext context)
        {
            context.IElementImportInstance.SetOuid(entity, ouid, context);
        }

        public override string GetOuid(IMethod entity, ImportContext context)
        {
            return context.IElementImportInstance.GetOuid(entity, context);
        }

        public override void SetCuid(IMethod entity, string cuid, ImportContext context)
        {
            context.IElementImportInstance.SetCuid(entity, cuid, context);
        }

        public override string GetCuid(IMethod entity, ImportContext context)
        {
            return context.IElementImportInstance.GetCuid(entity, context);
        }

        public override void SetIsStub(IMethod entity, bool value, ImportContext context)
        {
            context.IElementImportInstance.SetIsStub(entity, value, context);
        }

        /// <summary>
        /// A local name counts as an XMI child only if the element importer says so; IMethod
        /// contributes no names.
        /// </summary>
        public override bool IsXmiChildElement(string localName, ImportContext context)
        {
            if (context.IElementImportInstance.IsXmiChildElement(localName, context))
                return true;
            return false;
        }

        /// <summary>
        /// Returns true when the target entity changed after the merge replication point. The
        /// revision stored for that point carries the entity version at that time, so a revision
        /// EntityVersion of 3 with a current Version of 5 gives true, and equal versions give
        /// false. If no revision exists for that point, the result is false.
        /// </summary>
        public override bool CheckForModificationsOnTarget(IMethod entity, ImportContext context, ReplicationPointInformation mergeReplicationPoint)
        {
            IMethodRevision entityRevision = entity.GetRevisionByRevisionPointId(context.NHibernateSession, mergeReplicationPoint.Id);
            if (entityRevision != null && entityRevision.EntityVersion < entity.Version)
                return true;
            return false;
        }

        /// <summary>
        /// Returns false at the first differing attribute, using the same ignore list, presence
        /// rules and defaults as UpdateAttributes. True therefore means UpdateAttributes would
        /// leave these twelve properties as they are.
        /// </summary>
        public override bool CheckEqualityOnAttributes(IMethod entity, Dictionary<string, string> attributes, ImportContext context)
        {
            var attributesToIgnore = GetAttributesToIgnoreByUpdate(entity, context);

            if (ExecuteAttributeMerge("TechnicalName", attributesToIgnore))
            {
                if (attributes.ContainsKey("TechnicalName"))
                {
                    if (entity.TechnicalName != attributes["TechnicalName"]) return false;
                }
                else
                {
                    if (entity.TechnicalName != String.Empty) return false;
                }
            }

            if (ExecuteAttributeMerge("Script", attributesToIgnore))
            {
                if (attributes.ContainsKey("Script"))
                {
                    if (entity.Script != attributes["Script"]) return false;
                }
                else
                {
                    if (entity.Script != null) return false;
                }
            }

            if (ExecuteAttributeMerge("Kind", attributesToIgnore))
            {
                if (attributes.ContainsKey("Kind"))
                {
                    // Parsing happens during the comparison, so a malformed value throws here, as
                    // it would in UpdateAttributes, instead of counting as a difference.
                    if (entity.Kind != context.XmlEnumConvert.ToEnum<MethodKind>(attributes["Kind"])) return false;
                }
                else
                {
                    if (entity.Kind != 0) return false;
                }
            }

            if (ExecuteAttributeMerge("Note", attributesToIgnore))
            {
                if (attributes.ContainsKey("Note"))
                {
                    if (entity.Note != attributes["Note"]) return false;
                }
                else
                {
                    if (entity.Note != null) return false;
                }
            }

            if (ExecuteAttributeMerge("ClassMethod", attributesToIgnore))
            {
                if (attributes.ContainsKey("ClassMethod"))
                {
                    if (entity.ClassMethod != XmlConvert.ToInt64(attributes["ClassMethod"])) return false;
                }
                else
                {
                    if (entity.ClassMethod != 0) return false;
                }
            }

            if (ExecuteAttributeMerge("Abstract", attributesToIgnore))
            {
                if (attributes.ContainsKey("Abstract"))
                {
                    if (entity.Abstract != XmlConvert.ToInt64(attributes["Abstract"])) return false;
                }
                else
                {
                    if (entity.Abstract != 0) return false;
                }
            }

            if (ExecuteAttributeMerge("Generic", attributesToIgnore))
            {
                if (attributes.ContainsKey("Generic"))
                {
                    if (entity.Generic != XmlConvert.ToBoolean(attributes["Generic"])) return false;
                }
                else
                {
                    if (entity.Generic != false) return false;
                }
            }

            if (ExecuteAttributeMerge("MddId", attributesToIgnore))
            {
                if (attributes.ContainsKey("MddId"))
                {
                    if (entity.MddId != XmlConvert.ToGuid(attributes["MddId"])) return false;
                }
                else
                {
                    if (entity.MddId != Guid.Empty) return false;
                }
            }

            if (ExecuteAttributeMerge("IsPartial", attributesToIgnore))
            {
                if (attributes.ContainsKey("IsPartial"))
                {
                    if (entity.IsPartial != XmlConvert.ToBoolean(attributes["IsPartial"])) return false;
                }
                else
                {
                    if (entity.IsPartial != false) return false;
                }
            }

            if (ExecuteAttributeMerge("IsPartialDefinition", attributesToIgnore))
            {
                if (attributes.ContainsKey("IsPartialDefinition"))
                {
                    if (entity.IsPartialDefinition != XmlConvert.ToBoolean(attributes["IsPartialDefinition"])) return false;
                }
                else
                {
                    if (entity.IsPartialDefinition != false) return false;
                }
            }

            if (ExecuteAttributeMerge("AccessType", attributesToIgnore))
            {
                if (attributes.ContainsKey("AccessType"))
                {
                    if (entity.AccessType != context.XmlEnumConvert.ToEnum<AccessRight>(attributes["AccessType"])) return false;
                }
                else
                {
                    if (entity.AccessType != 0) return false;
                }
            }

            if (ExecuteAttributeMerge("Specifiers", attributesToIgnore))
            {
                if (attributes.ContainsKey("Specifiers"))
                {
                    if (entity.Specifiers != XmlConvert.ToInt64(attributes["Specifiers"])) return false;
                }
                else
                {
                    if (entity.Specifiers != 0) return false;
                }
            }

            // Inherited attributes are compared last, after the method's own, which is the reverse
            // of the order in UpdateAttributes. Equality needs both parts to match.
            if (!context.IElementImportInstance.CheckEqualityOnAttributes(entity, attributes, context))
                return false;

            return true;
        }

        /// <summary>
        /// Checks ReturnType first and then asks the element importer; the first state that is not
        /// Equal is returned.
        /// </summary>
        public override ComparisionState CheckEqualityOnReferences(IMethod entity, Dictionary<string, string> references, ImportContext context)
        {
            if (references.ContainsKey("ReturnType"))
            {
                // A present key with no current ReturnType is NotEqual, even when the stored old
                // id is null.
                if (entity.ReturnType == null)
                {
                    return ComparisionState.NotEqual;
                }
                else
                {
                    string referenceOldId = references["ReturnType"];
                    // A null old id with an existing ReturnType passes as equal for this
                    // reference. This matches UpdateReferences, which leaves ReturnType untouched
                    // for a null id.
                    if (referenceOldId != null)
                    {
                        var targetEntity = context.ITypeImportInstance.QueryNewEntityForOldId(referenceOldId, context);
                        if (targetEntity == null)
                        {
                            // Unresolved rather than NotEqual: the referenced type has no new
                            // entity for that old id, so equality cannot be decided.
                            return ComparisionState.Unresolved;
                        }
                        else if (entity.ReturnType.Id != targetEntity.Id)
                        {
                            return ComparisionState.NotEqual;
                        }
                    }
                }
            }
            else if (entity.ReturnType != null)
            {
                // An absent key with a set ReturnType is always NotEqual here, whereas
                // UpdateReferences clears ReturnType in that case only when removeReferences is
                // true.
                return ComparisionState.NotEqual;
            }

            ComparisionState parentComparisionState = context.IElementImportInstance.CheckEqualityOnReferences(entity, references, context);
            if (parentComparisionState != ComparisionState.Equal)
                return parentComparisionState;

            return ComparisionState.Equal;
        }

        /// <summary>
        /// IMethod adds no file stream checks; both file stream comparisons return only the element
        /// importer's result.
        /// </summary>
        public override ComparisionState PerformPreliminaryFileStreamCheck(IMethod entity, XmlReader reader, ImportContext context)
        {
            ComparisionState parentComparisionState = context.IElementImportInstance.PerformPreliminaryFileStreamCheck(entity, reader, context);
            if (parentComparisionState != ComparisionState.Equal)
                return parentComparisionState;

            return ComparisionState.Equal;
        }

        public override bool CheckEqualityOnFileStreams(IMethod entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
        {
            if (!context.IElementImportInstance.CheckEqualityOnFileStreams(entity, fileStreamColumnName, reader, context))
                return false;

            return true;
        }

        /// <summary>
        /// Builds a fresh dictionary with inherited attributes first, then the method's own. It
        /// fills a default for every own attribute except Script and Note. For example, XML with
        /// only TechnicalName yields Kind as the text for default(MethodKind), ClassMethod,
        /// Abstract and Specifiers as 0, and Generic, IsPartial and IsPartialDefinition as false.
        /// </summary>
        public override Dictionary<string, string> GetAttributes(Dictionary<string, string> xmlAttributes, ImportContext context)
        {
            Dictionary<string, string> attributes = new Dictionary<string, string>();

            foreach (KeyValuePair<string, string> kvp in context.IElementImportInstance.GetAttributes(xmlAttributes, context))
            {
                // Dictionary.Add throws ArgumentException on a duplicate key, so inherited
                // attribute names must not repeat one another or any of the method's own names.
                attributes.Add(kvp.Key, kvp.Value);
            }

            if (xmlAttributes.ContainsKey("TechnicalName"))
            {
                attributes.Add("TechnicalName", xmlAttributes["TechnicalName"]);
            }
            else
            {
                attributes.Add("TechnicalName", String.Empty);
            }

            // No else branch: a missing Script stays missing, and UpdateAttributes turns a missing
            // key into null.
            if (xmlAttributes.ContainsKey("Script"))
            {
                attributes.Add("Script", xmlAttributes["Script"]);
            }

            if (xmlAttributes.ContainsKey("Kind"))
            {
                attributes.Add("Kind", xmlAttributes["Kind"]);
            }
            else
            {
                attributes.Add("Kind", context.XmlEnumConvert.ToString(default(MethodKind)));
            }

            if (xmlAttributes.ContainsKey("Note"))
            {
                attributes.Add("Note", xmlAttributes["Note"]);
            }

            if (xmlAttributes.ContainsKey("ClassMethod"))
            {
                attributes.Add("ClassMethod", xmlAttributes["ClassMethod"]);
            }
            else
            {
                // XmlConvert.ToString(0) gives the text 0, which XmlConvert.ToInt64 reads back as
                // 0.
                attributes.Add("ClassMethod", XmlConvert.ToString(0));
            }

            if (xmlAttributes.ContainsKey("Abstract"))
            {
                attributes.Add("Abstract", xmlAttributes["Abstract"]);
            }
            else
            {
                attributes.Add("Abstract", XmlConvert.ToString(0));
            }

            if (xmlAttributes.ContainsKey("Generic"))
            {
                attributes.Add("Generic", xmlAttributes["Generic"]);
            }
            else
            {
                // XmlConvert.ToString(false) gives the text false, which XmlConvert.ToBoolean
                // reads back as false.
                attributes.Add("Generic", XmlConvert.ToString(false));
            }

            if (xmlAttributes.ContainsKey("MddId"))
            {
                attributes.Add("MddId", xmlAttributes["MddId"]);
            }
            else
            {
                attributes.Add("MddId", XmlConvert.ToString(Guid.Empty));
            }

            if (xmlAttributes.ContainsKey("IsPartial"))
            {
                attributes.Add("IsPartial", xmlAttributes["IsPartial"]);
            }
            else
            {
                attributes.Add("IsPartial", XmlConvert.ToString(false));
            }

            if (xmlAttributes.ContainsKey("IsPartialDefinition"))
            {
                attributes.Add("IsPartialDefinition", xmlAttributes["IsPartialDefinition"]);
            }
            else
            {
                attributes.Add("IsPartialDefinition", XmlConvert.ToString(false));
            }

            if (xmlAttributes.ContainsKey("AccessType"))
            {
                attributes.Add("AccessType", xmlAttributes["AccessType"]);
            }
            else
            {
                attributes.Add("AccessType", context.XmlEnumConvert.ToString(default(AccessRight)));
            }

            if (xmlAttributes.ContainsKey("Specifiers"))
            {
                attributes.Add("Specifiers", xmlAttributes["Specifiers"]);
            }
            else
            {
                attributes.Add("Specifiers", XmlConvert.ToString(0));
            }

            return attributes;
        }

        /// <summary>
        /// Same layering as GetAttributes but with no default, so a missing ReturnType stays
        /// absent. This lets UpdateReferences and CheckEqualityOnReferences tell an absent key from
        /// a null value.
        /// </summary>
        public override Dictionary<string, string> GetReferences(Dictionary<string, string> xmlReferences, ImportContext context)
        {
            Dictionary<string, string> references = new Dictionary<string, string>();

            foreach (KeyValuePair<string, string> kvp in context.IElementImportInstance.GetReferences(xmlReferences, context))
            {
                references.Add(kvp.Key, kvp.Value);
            }

            if (xmlReferences.ContainsKey("ReturnType"))
            {
                references.Add("ReturnType", xmlReferences["ReturnType"]);
            }

            return references;
        }

        /// <summary>
        /// Reading and removing children is left entirely to the element importer.
        /// </summary>
        public override void ReadChildEntities(EntityIdentifier entityIdentifier, ImportContext context)
        {
            context.IElementImportInstance.ReadChildEntities(entityIdentifier, context);
        }

        public override void RemoveChildren(EntityIdentifier entityIdentifier, ImportContext context, ReplicationPointInformation replicationPoint)
        {
            context.IElementImportInstance.RemoveChildren(entityIdentifier, context, replicationPoint);
        }

        /// <summary>
        /// Converts one attribute string to a typed value with the same converters as
        /// UpdateAttributes. Own names are checked first, so an inherited attribute with the same
        /// name would never reach the element importer. A name that neither this class nor the
        /// element importer knows returns false.
        /// </summary>
        public override bool TryGetValue(string attributeName, string attributeValue, ImportContext context, out object value)
        {
            value = null;
            if (attributeName == "TechnicalName")
            {
                // Text attributes are returned unchanged, null included.
                value = attributeValue;
                return true;
            }

            if (attributeName == "Script")
            {
                value = attributeValue;
                return true;
            }

            if (attributeName == "Kind")
            {
                value = context.XmlEnumConvert.ToEnum<MethodKind>(attributeValue);
                return true;
            }

            if (attributeName == "Note")
            {
                value = attributeValue;
                return true;
            }

            if (attributeName == "ClassMethod")
            {
                // A conversion failure throws instead of returning false; false only means the
                // name is unknown.
                value = XmlConvert.ToInt64(attributeValue);
                return true;
            }

            if (attributeName == "Abstract")
            {
                value = XmlConvert.ToInt64(attributeValue);
                return true;
            }

            if (attributeName == "Generic")
            {
                value = XmlConvert.ToBoolean(attributeValue);
                return true;
            }

            if (attributeName == "MddId")
            {
                value = XmlConvert.ToGuid(attributeValue);
                return true;
            }

            if (attributeName == "IsPartial")
            {
                value = XmlConvert.ToBoolean(attributeValue);
                return true;
            }

            if (attributeName == "IsPartialDefinition")
            {
                value = XmlConvert.ToBoolean(attributeValue);
                return true;
            }

            if (attributeName == "AccessType")
            {
                value = context.XmlEnumConvert.ToEnum<AccessRight>(attributeValue);
                return true;
            }

            if (attributeName == "Specifiers")
            {
                value = XmlConvert.ToInt64(attributeValue);
                return true;
            }

            if (context.IElementImportInstance.TryGetValue(attributeName, attributeValue, context, out value))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Uses the revision point id of the newest IMethod revision; if the entity has no
        /// revision, the base class supplies the result.
        /// </summary>
        public override long GetLastRevisionId(IMethod entity, ImportContext context)
        {
            var entityRevision = entity.GetLastRevision(context.NHibernateSession);
            if (entityRevision != null)
            {
                return entityRevision.IMethodRevisionPointId;
            }
            return base.GetLastRevisionId(entity, context);
        }

        /// <summary>
        /// Acts only when the import is not a merge and conflicts resolve automatically. In that
        /// case, every IMethod revision reported as deleted for the target project is registered
        /// with ImportInformation.
        /// </summary>
        public override void Initialize(ImportContextBase context)
        {
            if (context.Configuration.ImportMode != ImportMode.Merge && context.Configuration.ConflictResolutionMode == ConflictResolutionMode.Automatic)
            {
                // The extension is called with default(IMethod), a null entity, so the only data
                // passed to the query are the session and the target project uuid.
                foreach (IMethodRevision entityRevision in IMethodRevisionExtension.GetDeletedEntities(default(IMethod), context.NHibernateSession, context.TargetProjectUuid))
                {
                    // Identifies the deleted entity by type, id and revision point; the three
                    // string arguments are left empty.
                    EntityRevisionImportIdentifier entityRevisionImportIdentifier = new EntityRevisionImportIdentifier(typeof(IMethod), entityRevision.IMethodId, String.Empty, String.Empty, String.Empty, entityRevision.IMethodRevisionPointId);
                    context.ImportInformation.AddDeletedEntity(entityRevisionImportIdentifier);
                }
            }
        }

        /// <summary>
        /// This is an iterator, so nothing runs until it is enumerated, and the element importer is
        /// queried on each enumeration. Inherited names come before ReturnType.
        /// </summary>
        public override IEnumerable<string> GetReferenceNames(ImportContext context)
        {
            foreach (var resultChild in context.IElementImportInstance.GetReferenceNames(context))
                yield return resultChild;
            yield return "ReturnType";
        }

        /// <summary>
        /// Own names come first here, the reverse of GetReferenceNames. These are the twelve names
        /// handled in UpdateAttributes, CheckEqualityOnAttributes, GetAttributes and TryGetValue,
        /// so a new attribute has to be added in all of these places.
        /// </summary>
        public override IEnumerable<string> GetAttributeNames(ImportContext context)
        {
            yield return "TechnicalName";
            yield return "Script";
            yield return "Kind";
            yield return "Note";
            yield return "ClassMethod";
            yield return "Abstract";
            yield return "Generic";
            yield return "MddId";
            yield return "IsPartial";
            yield return "IsPartialDefinition";
            yield return "AccessType";
            yield return "Specifiers";
            foreach (var resultChild in context.IElementImportInstance.GetAttributeNames(context))
                yield return resultChild;
        }

        /// <summary>
        /// IMethod contributes no single child collections of its own.
        /// </summary>
        public override IEnumerable<string> GetSingleChildCollectionNames(ImportContext context)
        {
            foreach (var resultChild in context.IElementImportInstance.GetSingleChildCollectionNames(context))
                yield return resultChild;
        }

        /// <summary>
        /// Only the element importer's required references are reset; UpdateRequiredReferences
        /// likewise adds none for IMethod.
        /// </summary>
        public override void ResetRequiredReferences(IMethod entity, ImportContext context)
        {
            context.IElementImportInstance.ResetRequiredReferences(entity, context);
        }

        /// <summary>
        /// Defers entirely to the base class; no IMethod attribute is ensured here.
        /// </summary>
        public override void EnsureAttributeExists(Dictionary<string, string> attributes, ImportContext context)
        {
            base.EnsureAttributeExists(attributes, context);
        }
    }
}
