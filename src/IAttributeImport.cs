/*
 * Imports IAttribute entities from an XMI-style XML stream into an NHibernate-backed store.
 * Everything inherited from the element level is delegated to context.IElementImportInstance; this
 * class adds thirteen attributes of its own and the two references Type and ClassProperty. Raw XML
 * values are first normalised with defaults by GetAttributes and GetReferences. They are then
 * compared against an existing entity by the CheckEquality methods, or written by UpdateAttributes
 * and UpdateReferences. All shared state travels in the ImportContext: the session, configuration,
 * enum converter, sibling importers and the registry of references that could not yet be resolved.
 */
#region Using

using System.Collections.Generic;
using System.Xml;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using NHibernate.Linq;
using System;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;

#endregion Using

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
    /// <summary>
    /// Importiert Objekte des Typs "IAttribute".
    /// </summary>
    public class IAttributeImport : EntityImportBase<IAttribute, ImportContext>
    {
        /// <summary>
        /// Only the element-level check runs here, because IAttribute adds no required references
        /// of its own. Any result other than Failed is reported as Success.
        /// </summary>
        public override RequiredReferencesState UpdateRequiredReferences(IAttribute entity, object entityId, string oldId,
            EntityIdentifier parentEntity, string parentChildPropertyName, Dictionary<string, string> references,
            XmlReader xmlReader, ElementImportMode elementImportMode, ImportContext context)
        {
            if (context.IElementImportInstance.UpdateRequiredReferences(entity, entityId, oldId, parentEntity, parentChildPropertyName, references, xmlReader, elementImportMode, context) == RequiredReferencesState.Failed)
            {
                return RequiredReferencesState.Failed;
            }
            return RequiredReferencesState.Success;
        }

        /// <summary>
        /// Element-level attributes are written first, then each own attribute that is not on the
        /// ignore list. A key missing from the dictionary resets the property to its default
        /// instead of keeping the old value. For example, a dictionary without "IsReadOnly" sets
        /// IsReadOnly to false even if the entity had true.
        /// </summary>
        public override void UpdateAttributes(IAttribute entity, Dictionary<string, string> attributes, ImportContext context)
        {
            context.IElementImportInstance.UpdateAttributes(entity, attributes, context);

            // The ignore list is computed once and reused by every ExecuteAttributeMerge check
            // below. An attribute named in it keeps its current value on the entity.
            var attributesToIgnoreByUpdate = GetAttributesToIgnoreByUpdate(entity, context);
            if (ExecuteAttributeMerge("TechnicalName", attributesToIgnoreByUpdate))
            {
                // The default is String.Empty, not null, matching the default written by
                // GetAttributes and the one compared in CheckEqualityOnAttributes.
                if (attributes.ContainsKey("TechnicalName"))
                    entity.TechnicalName = attributes["TechnicalName"];
                else
                    entity.TechnicalName = String.Empty;
            }

            if (ExecuteAttributeMerge("IsReadOnly", attributesToIgnoreByUpdate))
            {
                // XmlConvert.ToBoolean accepts only "true", "false", "1" or "0" (surrounding
                // whitespace allowed) and throws FormatException for anything else, which aborts
                // the update partway through.
                if (attributes.ContainsKey("IsReadOnly"))
                    entity.IsReadOnly = XmlConvert.ToBoolean(attributes["IsReadOnly"]);
                else
                    entity.IsReadOnly = false;
            }

            if (ExecuteAttributeMerge("Note", attributesToIgnoreByUpdate))
            {
                // Note and Cardinality default to null rather than an empty string, because
                // GetAttributes leaves these keys out entirely when the XML has no value.
                if (attributes.ContainsKey("Note"))
                    entity.Note = attributes["Note"];
                else
                    entity.Note = null;
            }

            if (ExecuteAttributeMerge("ClassAttribute", attributesToIgnoreByUpdate))
            {
                // XmlConvert.ToInt64 throws FormatException on non-numeric text and
                // OverflowException for values outside the range of long.
                if (attributes.ContainsKey("ClassAttribute"))
                    entity.ClassAttribute = XmlConvert.ToInt64(attributes["ClassAttribute"]);
                else
                    entity.ClassAttribute = 0;
            }

            if (ExecuteAttributeMerge("Cardinality", attributesToIgnoreByUpdate))
            {
                if (attributes.ContainsKey("Cardinality"))
                    entity.Cardinality = attributes["Cardinality"];
                else
                    entity.Cardinality = null;
            }

            if (ExecuteAttributeMerge("IsOrdered", attributesToIgnoreByUpdate))
            {
                if (attributes.ContainsKey("IsOrdered"))
                    entity.IsOrdered = XmlConvert.ToBoolean(attributes["IsOrdered"]);
                else
                    entity.IsOrdered = false;
            }

            if (ExecuteAttributeMerge("IsUnique", attributesToIgnoreByUpdate))
            {
                if (attributes.ContainsKey("IsUnique"))
                    entity.IsUnique = XmlConvert.ToBoolean(attributes["IsUnique"]);
                else
                    entity.IsUnique = false;
            }

            if (ExecuteAttributeMerge("ConnectionType", attributesToIgnoreByUpdate))
            {
                // Enum properties are parsed through the shared context.XmlEnumConvert so that
                // reading and writing use the same textual form; a missing key falls back to the
                // None member.
                if (attributes.ContainsKey("ConnectionType"))
                    entity.ConnectionType = context.XmlEnumConvert.ToEnum<Ixtevo.Objectif.Components.EntityComponent.EntityEnums.ConnectionKind>(attributes["ConnectionType"]);
                else
                    entity.ConnectionType = Ixtevo.Objectif.Components.EntityComponent.EntityEnums.ConnectionKind.None;
            }

            if (ExecuteAttributeMerge("MddId", attributesToIgnoreByUpdate))
            {
                // A malformed Guid string makes XmlConvert.ToGuid throw; a missing key resets
                // MddId to Guid.Empty.
                if (attributes.ContainsKey("MddId"))
                    entity.MddId = XmlConvert.ToGuid(attributes["MddId"]);
                else
                    entity.MddId = Guid.Empty;
            }

            if (ExecuteAttributeMerge("AccessType", attributesToIgnoreByUpdate))
            {
                if (attributes.ContainsKey("AccessType"))
                    entity.AccessType = context.XmlEnumConvert.ToEnum<Ixtevo.Objectif.Components.EntityComponent.EntityEnums.AccessRight>(attributes["AccessType"]);
                else
                    entity.AccessType = Ixtevo.Objectif.Components.EntityComponent.EntityEnums.AccessRight.None;
            }

            if (ExecuteAttributeMerge("Specifiers", attributesToIgnoreByUpdate))
            {
                if (attributes.ContainsKey("Specifiers"))
                    entity.Specifiers = XmlConvert.ToInt64(attributes["Specifiers"]);
                else
                    entity.Specifiers = 0;
            }

            if (ExecuteAttributeMerge("ByteArrayFormat", attributesToIgnoreByUpdate))
            {
                if (attributes.ContainsKey("ByteArrayFormat"))
                    entity.ByteArrayFormat = context.XmlEnumConvert.ToEnum<Ixtevo.Objectif.Components.EntityComponent.EntityEnums.ByteArrayFormat>(attributes["ByteArrayFormat"]);
                else
                    entity.ByteArrayFormat = Ixtevo.Objectif.Components.EntityComponent.EntityEnums.ByteArrayFormat.None;
            }

            if (ExecuteAttributeMerge("LargeTextFormat", attributesToIgnoreByUpdate))
            {
                if (attributes.ContainsKey("LargeTextFormat"))
                    entity.LargeTextFormat = context.XmlEnumConvert.ToEnum<Ixtevo.Objectif.Components.EntityComponent.EntityEnums.LargeTextFormat>(attributes["LargeTextFormat"]);
                else
                    entity.LargeTextFormat = Ixtevo.Objectif.Components.EntityComponent.EntityEnums.LargeTextFormat.None;
            }
        }

        /// <summary>
        /// IAttribute declares no file-stream columns of its own, so file-stream reading and
        /// updating are left entirely to the element importer.
        /// </summary>
        public override void ReadFileStreamReference(IAttribute entity, XmlReader reader, ImportContext context)
        {
            context.IElementImportInstance.ReadFileStreamReference(entity, reader, context);
        }

        public override void UpdateFileStream(IAttribute entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
        {
            context.IElementImportInstance.UpdateFileStream(entity, fileStreamColumnName, reader, context);
        }

        /// <summary>
        /// Element-level references are updated first. Then, for Type and ClassProperty, there are
        /// four cases. A present key with a non-null old id is mapped to the newly imported entity.
        /// A present key with a null value leaves the property untouched. An absent key clears the
        /// property only when removeReferences is true. An absent key with removeReferences false
        /// also leaves it unchanged.
        /// </summary>
        public override void UpdateReferences(IAttribute entity, string oldId, Dictionary<string, string> references, bool removeReferences, ImportContext context)
        {
            context.IElementImportInstance.UpdateReferences(entity, oldId, references, removeReferences, context);
            if (references.ContainsKey("Type"))
            {
                string typeId = references["Type"];
                // A null id under an existing key is treated as "no information", not as "remove",
                // so the current Type stays as it is.
                if (typeId != null)
                {
                    // QueryNewEntityForOldId translates the id from the XML into the entity
                    // already created by the Type importer. It returns null when that target has
                    // not been imported or mapped yet.
                    Ixtevo.Objectif.Components.EntityComponent.Entities.IType collectionValue = context.ITypeImportInstance.QueryNewEntityForOldId(typeId, context);
                    if (collectionValue != null)
                    {
                        entity.Type = collectionValue;
                    }
                    else
                    {
                        // The unresolved target is recorded with its old id, the owning entity and
                        // the property name, so the gap stays tracked in the context instead of
                        // being dropped.
                        context.AddMissingReferenceAttribute(typeId, entity, oldId, "Type");
                    }
                }
            }
            else if (removeReferences == true)
            {
				entity.Type = null;
            }

            if (references.ContainsKey("ClassProperty"))
            {
                string classPropertyId = references["ClassProperty"];
                if (classPropertyId != null)
                {
                    // Same lookup pattern as Type, but through the ClassProperty importer's
                    // mapping of old ids to new entities.
                    Ixtevo.Objectif.Components.EntityComponent.Entities.IClassProperty collectionValue = context.IClassPropertyImportInstance.QueryNewEntityForOldId(classPropertyId, context);
                    if (collectionValue != null)
                    {
                        entity.ClassProperty = collectionValue;
                    }
                    else
                    {
                        context.AddMissingReferenceAttribute(classPropertyId, entity, oldId, "ClassProperty");
                    }
                }
            }
            else if (removeReferences == true)
            {
				entity.ClassProperty = null;
            }
        }

        /// <summary>
        /// The element importer gets the first chance, and its Successful or UnspecifiedEntityType
        /// result is returned as is. Elements outside the configured entities namespace are
        /// declined. Elements inside it must carry a type name, otherwise an ImportException is
        /// thrown. Even with a type name the result is NotResponsible, because IAttribute merges no
        /// child elements of its own.
        /// </summary>
        public override ChildMergeState MergeChildElement(XmlReader xmlReader, EntityIdentifier entityIdentifier, string xmiId, string uuid, string ouid, string cuid, ImportContext context, ElementImportMode parentImportMode)
        {
            ChildMergeState state = context.IElementImportInstance.MergeChildElement(xmlReader, entityIdentifier, xmiId, uuid, ouid, cuid, context, parentImportMode);
            if((state == ChildMergeState.Successful) || (state == ChildMergeState.UnspecifiedEntityType))
            {
                return state;
            }
            // A foreign namespace is not an error; returning NotResponsible lets the caller look
            // for another handler.
            if (xmlReader.NamespaceURI != context.Configuration.EntitiesNamespace) // application of UML element
            {
                return ChildMergeState.NotResponsible;
            }
            string entityDataTypeName = GetEntityTypeName(xmlReader);
            if (entityDataTypeName == null)
            {
                // Throwing here stops the import of this element instead of silently skipping a
                // typed child whose type cannot be determined.
                throw new ImportException("Child entity must provide a type name.");
            }

            return ChildMergeState.NotResponsible;
		}

		/// <summary>
		/// Parent assignment, the identifier accessors below (Uuid, Ouid, Cuid) and the stub flag
		/// are stored entirely at element level, so each of these methods is a pure pass-through.
		/// </summary>
		public override void SetParent(IAttribute entity, object parent, string parentChildPropertyName, ImportContext context)
        {
			context.IElementImportInstance.SetParent(entity, parent, parentChildPropertyName, context);
		}

        public override bool SupportsUniqueIdentifiers(ImportContext context)
        {
			return context.IElementImportInstance.SupportsUniqueIdentifiers(context);
        }

        public override void SetUuid(IAttribute entity, string uuid, ImportContext context)
        {
			context.IElementImportInstance.SetUuid(entity, uuid, context);
        }

        public override string GetUuid(IAttribute entity, ImportContext context)
        {
			return context.IElementImportInstance.GetUuid(entity, context);
        }

        public override void SetOuid(IAttribute entity, string ouid, ImportContext context)
        {
			context.IElementImportInstance.SetOuid(entity, ouid, context);
        }

        public override string GetOuid(IAttribute entity, ImportContext context)
        {
			return context.IElementImportInstance.GetOuid(entity, context);
        }

        public override void SetCuid(IAttribute entity, string cuid, ImportContext context)
        {
			context.IElementImportInstance.SetCuid(entity, cuid, context);
        }

        public override string GetCuid(IAttribute entity, ImportContext context)
        {
			return context.IElementImportInstance.GetCuid(entity, context);
        }

        public override void SetIsStub(IAttribute entity, bool value, ImportContext context)
        {
			context.IElementImportInstance.SetIsStub(entity, value, context);
        }

        /// <summary>
        /// The result is exactly what the element importer reports, since IAttribute recognises no
        /// extra XMI child element names.
        /// </summary>
        public override bool IsXmiChildElement(string localName, ImportContext context)
        {
            if (context.IElementImportInstance.IsXmiChildElement(localName, context) == true)
            {
                return true;
            }
			return false;
        }

        /// <summary>
        /// The entity's revision recorded at the merge replication point is looked up. The target
        /// counts as modified when that revision exists and its EntityVersion is lower than the
        /// entity's current Version. For example, revision version 3 and entity version 5 returns
        /// true. If no revision exists at that point, false is returned.
        /// </summary>
        public override bool CheckForModificationsOnTarget(IAttribute entity, ImportContext context, ReplicationPointInformation mergeReplicationPoint)
        {
            IAttributeRevision latestRevision = entity.GetRevisionByRevisionPointId(context.NHibernateSession, mergeReplicationPoint.Id);
            
            if (latestRevision != null && latestRevision.EntityVersion < entity.Version)
            {
                return true;
            }
			else
			{
				return false;
			}
        }

        /// <summary>
        /// Mirrors UpdateAttributes with the same ignore list and defaults, so an entity just
        /// updated from a dictionary compares equal to it. The method returns false at the first
        /// mismatch. Element-level attributes are checked only after all own attributes match.
        /// </summary>
        public override bool CheckEqualityOnAttributes(IAttribute entity, Dictionary<string, string> attributes, ImportContext context)
        {
            var attributesToIgnoreByUpdate = GetAttributesToIgnoreByUpdate(entity, context);
            if (ExecuteAttributeMerge("TechnicalName", attributesToIgnoreByUpdate))
            {
                if (attributes.ContainsKey("TechnicalName"))
                {
                    // String properties are compared with ordinal, case-sensitive inequality, so
                    // "Name" and "name" count as different.
                    if (entity.TechnicalName != attributes["TechnicalName"])
                    {
                        return false;
                    }
                }
                else if (entity.TechnicalName != String.Empty)
                {
                    return false;
                }
            }

            if (ExecuteAttributeMerge("IsReadOnly", attributesToIgnoreByUpdate))
            {
                if (attributes.ContainsKey("IsReadOnly"))
                {
                    // Parsing here can throw on malformed text exactly as in UpdateAttributes; a
                    // parse failure is not reported as inequality.
                    if (entity.IsReadOnly != XmlConvert.ToBoolean(attributes["IsReadOnly"]))
                    {
                        return false;
                    }
                }
                else if (entity.IsReadOnly != false)
                {
                    return false;
                }
            }

            if (ExecuteAttributeMerge("Note", attributesToIgnoreByUpdate))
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
                    return false;
                }
            }

            if (ExecuteAttributeMerge("ClassAttribute", attributesToIgnoreByUpdate))
            {
                if (attributes.ContainsKey("ClassAttribute"))
                {
                    if (entity.ClassAttribute != XmlConvert.ToInt64(attributes["ClassAttribute"]))
                    {
                        return false;
                    }
                }
                else if (entity.ClassAttribute != 0)
                {
                    return false;
                }
            }

            if (ExecuteAttributeMerge("Cardinality", attributesToIgnoreByUpdate))
            {
                if (attributes.ContainsKey("Cardinality"))
                {
                    if (entity.Cardinality != attributes["Cardinality"])
                    {
                        return false;
                    }
                }
                else if (entity.Cardinality != null)
                {
                    return false;
                }
            }

            if (ExecuteAttributeMerge("IsOrdered", attributesToIgnoreByUpdate))
            {
                if (attributes.ContainsKey("IsOrdered"))
                {
                    if (entity.IsOrdered != XmlConvert.ToBoolean(attributes["IsOrdered"]))
                    {
                        return false;
                    }
                }
                else if (entity.IsOrdered != false)
                {
                    return false;
                }
            }

            if (ExecuteAttributeMerge("IsUnique", attributesToIgnoreByUpdate))
            {
                if (attributes.ContainsKey("IsUnique"))
                {
                    if (entity.IsUnique != XmlConvert.ToBoolean(attributes["IsUnique"]))
                    {
                        return false;
                    }
                }
                else if (entity.IsUnique != false)
                {
                    return false;
                }
            }

            if (ExecuteAttributeMerge("ConnectionType", attributesToIgnoreByUpdate))
            {
                if (attributes.ContainsKey("ConnectionType"))
                {
                    if (entity.ConnectionType != context.XmlEnumConvert.ToEnum<Ixtevo.Objectif.Components.EntityComponent.EntityEnums.ConnectionKind>(attributes["ConnectionType"]))
                    {
                        return false;
                    }
                }
                else if (entity.ConnectionType != Ixtevo.Objectif.Components.EntityComponent.EntityEnums.ConnectionKind.None)
                {
                    return false;
                }
            }

            if (ExecuteAttributeMerge("MddId", attributesToIgnoreByUpdate))
            {
                if (attributes.ContainsKey("MddId"))
                {
                    // Guid values are compared by value, so differently cased textual forms of the
                    // same Guid are equal once parsed.
                    if (entity.MddId != XmlConvert.ToGuid(attributes["MddId"]))
                    {
                        return false;
                    }
                }
                else if (entity.MddId != Guid.Empty)
                {
                    return false;
                }
            }

            if (ExecuteAttributeMerge("AccessType", attributesToIgnoreByUpdate))
            {
                if (attributes.ContainsKey("AccessType"))
                {
                    if (entity.AccessType != context.XmlEnumConvert.ToEnum<Ixtevo.Objectif.Components.EntityComponent.EntityEnums.AccessRight>(attributes["AccessType"]))
                    {
                        return false;
                    }
                }
                else if (entity.AccessType != Ixtevo.Objectif.Components.EntityComponent.EntityEnums.AccessRight.None)
                {
                    return false;
                }
            }

            if (ExecuteAttributeMerge("Specifiers", attributesToIgnoreByUpdate))
            {
                if (attributes.ContainsKey("Specifiers"))
                {
                    if (entity.Specifiers != XmlConvert.ToInt64(attributes["Specifiers"]))
                    {
                        return false;
                    }
                }
                else if (entity.Specifiers != 0)
                {
                    return false;
                }
            }

            if (ExecuteAttributeMerge("ByteArrayFormat", attributesToIgnoreByUpdate))
            {
                if (attributes.ContainsKey("ByteArrayFormat"))
                {
                    if (entity.ByteArrayFormat != context.XmlEnumConvert.ToEnum<Ixtevo.Objectif.Components.EntityComponent.EntityEnums.ByteArrayFormat>(attributes["ByteArrayFormat"]))
                    {
                        return false;
                    }
                }
                else if (entity.ByteArrayFormat != Ixtevo.Objectif.Components.EntityComponent.EntityEnums.ByteArrayFormat.None)
                {
                    return false;
                }
            }

            if (ExecuteAttributeMerge("LargeTextFormat", attributesToIgnoreByUpdate))
            {
                if (attributes.ContainsKey("LargeTextFormat"))
                {
                    if (entity.LargeTextFormat != context.XmlEnumConvert.ToEnum<Ixtevo.Objectif.Components.EntityComponent.EntityEnums.LargeTextFormat>(attributes["LargeTextFormat"]))
                    {
                        return false;
                    }
                }
                else if (entity.LargeTextFormat != Ixtevo.Objectif.Components.EntityComponent.EntityEnums.LargeTextFormat.None)
                {
                    return false;
                }
            }

            // The element-level comparison runs last, so a mismatch in an own attribute returns
            // before the base attributes are examined.
            if (context.IElementImportInstance.CheckEqualityOnAttributes(entity, attributes, context) == false)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// For each own reference: a present key with a null entity reference is Different,
        /// whatever the key's value. A present key whose target cannot be mapped yet is
        /// ReferenceNotFullyResolved. A mapped target with a different Id is Different. A present
        /// key with a null value and a set entity reference counts as equal. An absent key while
        /// the entity still has a reference is Different.
        /// </summary>
        public override ComparisionState CheckEqualityOnReferences(IAttribute entity, Dictionary<string, string> references, ImportContext context)
        {
            ComparisionState state;
        
            #region Type

            if (references.ContainsKey("Type"))
            {                
                // The null check comes before the key's value is read, so even a key holding null
                // is Different when the entity has no Type.
                if (entity.Type == null)
                {
					return ComparisionState.Different;
                }
                else
                {
                    string collectionValue = references["Type"];
                    if (collectionValue != null)
                    {
                        Ixtevo.Objectif.Components.EntityComponent.Entities.IType type = context.ITypeImportInstance.QueryNewEntityForOldId(collectionValue, context);
                        if (type == null)
                        {
                            // This reports that the comparison cannot be decided yet, rather than
                            // claiming a difference, because the target may still be imported
                            // later.
                            return ComparisionState.ReferenceNotFullyResolved;
                        }
                        else
                        {
                            // Targets are compared by Id rather than by object identity, so two
                            // instances loaded for the same persisted row still match.
                            if (entity.Type.Id != type.Id)
                            {
                                return ComparisionState.Different;
                            }
                        }
                    }
                }
            }
            else
            {
                if (entity.Type != null)
                {
					return ComparisionState.Different;
                }
            }

            #endregion

            #region ClassProperty

            if (references.ContainsKey("ClassProperty"))
            {                
                if (entity.ClassProperty == null)
                {
					return ComparisionState.Different;
                }
                else
                {
                    string collectionValue = references["ClassProperty"];
                    if (collectionValue != null)
                    {
                        // Same resolution rule as for Type, using the ClassProperty importer's
                        // mapping of old ids to new entities.
                        Ixtevo.Objectif.Components.EntityComponent.Entities.IClassProperty classProperty = context.IClassPropertyImportInstance.QueryNewEntityForOldId(collectionValue, context);
                        if (classProperty == null)
                        {
                            return ComparisionState.ReferenceNotFullyResolved;
                        }
                        else
                        {
                            if (entity.ClassProperty.Id != classProperty.Id)
                            {
                                return ComparisionState.Different;
                            }
                        }
                    }
                }
            }
            else
            {
                if (entity.ClassProperty != null)
                {
					return ComparisionState.Different;
                }
            }

            #endregion

            // Element-level references are compared only after both own references have proven
            // equal; any non-Equal base result is passed through unchanged.
            state = context.IElementImportInstance.CheckEqualityOnReferences(entity, references, context);
            if (state != ComparisionState.Equal)
            {
                return state;
            }

            return ComparisionState.Equal;
        }

        public override ComparisionState PerformPreliminaryFileStreamCheck(IAttribute entity, XmlReader reader, ImportContext context)
        {
            // IAttribute has no file streams of its own, so the preliminary check and the full
            // file-stream comparison both depend only on the element importer.
            ComparisionState state = context.IElementImportInstance.PerformPreliminaryFileStreamCheck(entity, reader, context);
            if (state != ComparisionState.Equal)
            {
                return state;
            }

            return ComparisionState.Equal;
        }

        /// <remarks>
        /// Muss überschrieben werden falls die Entity FileStream Eigenschaften verwendet, aber auch wenn FileStream Referenzen verwendet werden.
        /// </remarks>
        public override bool CheckEqualityOnFileStreams(IAttribute entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
        {
			if (context.IElementImportInstance.CheckEqualityOnFileStreams(entity, fileStreamColumnName, reader, context) == false)
			{
				return false;
			}

			return true;
        }

        /// <summary>
        /// Builds a normalised dictionary from raw XML attributes. Element-level entries are copied
        /// first, then each own attribute is added, with its default serialised as a string when
        /// missing. The exceptions are Note and Cardinality, which are added only when present,
        /// since their default is null. Values are copied as text here and parsed only later by the
        /// update, compare and TryGetValue methods.
        /// </summary>
        public override Dictionary<string, string> GetAttributes(Dictionary<string, string> xmlAttributes, ImportContext context)
        {
            Dictionary<string, string> attributes = new Dictionary<string,string>();

            foreach (KeyValuePair<string, string> item in context.IElementImportInstance.GetAttributes(xmlAttributes, context))
            {
                // Dictionary.Add throws ArgumentException on duplicate keys, so the element
                // importer must not return any of the own attribute names below.
                attributes.Add(item.Key, item.Value);
            }

            #region TechnicalName

            if (xmlAttributes.ContainsKey("TechnicalName"))
                attributes.Add("TechnicalName", xmlAttributes["TechnicalName"]);
            else
                attributes.Add("TechnicalName", String.Empty);

            #endregion

            #region IsReadOnly

            if (xmlAttributes.ContainsKey("IsReadOnly"))
                attributes.Add("IsReadOnly", xmlAttributes["IsReadOnly"]);
            else
                attributes.Add("IsReadOnly", XmlConvert.ToString(false));

            #endregion

            #region Note

            if (xmlAttributes.ContainsKey("Note"))
                attributes.Add("Note", xmlAttributes["Note"]);

            #endregion

            #region ClassAttribute

            if (xmlAttributes.ContainsKey("ClassAttribute"))
                attributes.Add("ClassAttribute", xmlAttributes["ClassAttribute"]);
            else
                attributes.Add("ClassAttribute", XmlConvert.ToString(0));

            #endregion

            #region Cardinality

            if (xmlAttributes.ContainsKey("Cardinality"))
                attributes.Add("Cardinality", xmlAttributes["Cardinality"]);

            #endregion

            #region IsOrdered

            if (xmlAttributes.ContainsKey("IsOrdered"))
                attributes.Add("IsOrdered", xmlAttributes["IsOrdered"]);
            else
                attributes.Add("IsOrdered", XmlConvert.ToString(false));

            #endregion

            #region IsUnique

            if (xmlAttributes.ContainsKey("IsUnique"))
                attributes.Add("IsUnique", xmlAttributes["IsUnique"]);
            else
                attributes.Add("IsUnique", XmlConvert.ToString(false));

            #endregion

            #region ConnectionType

            if (xmlAttributes.ContainsKey("ConnectionType"))
                attributes.Add("ConnectionType", xmlAttributes["ConnectionType"]);
            else
                attributes.Add("ConnectionType", context.XmlEnumConvert.ToString(Ixtevo.Objectif.Components.EntityComponent.EntityEnums.ConnectionKind.None));

            #endregion

            #region MddId

            if (xmlAttributes.ContainsKey("MddId"))
                attributes.Add("MddId", xmlAttributes["MddId"]);
            else
                attributes.Add("MddId", XmlConvert.ToString(Guid.Empty));

            #endregion

            #region AccessType

            if (xmlAttributes.ContainsKey("AccessType"))
                attributes.Add("AccessType", xmlAttributes["AccessType"]);
            else
                attributes.Add("AccessType", context.XmlEnumConvert.ToString(Ixtevo.Objectif.Components.EntityComponent.EntityEnums.AccessRight.None));

            #endregion

            #region Specifiers

            if (xmlAttributes.ContainsKey("Specifiers"))
                attributes.Add("Specifiers", xmlAttributes["Specifiers"]);
            else
                attributes.Add("Specifiers", XmlConvert.ToString(0));

            #endregion

            #region ByteArrayFormat

            if (xmlAttributes.ContainsKey("ByteArrayFormat"))
                attributes.Add("ByteArrayFormat", xmlAttributes["ByteArrayFormat"]);
            else
                attributes.Add("ByteArrayFormat", context.XmlEnumConvert.ToString(Ixtevo.Objectif.Components.EntityComponent.EntityEnums.ByteArrayFormat.None));

            #endregion

            #region LargeTextFormat

            if (xmlAttributes.ContainsKey("LargeTextFormat"))
                attributes.Add("LargeTextFormat", xmlAttributes["LargeTextFormat"]);
            else
                attributes.Add("LargeTextFormat", context.XmlEnumConvert.ToString(Ixtevo.Objectif.Components.EntityComponent.EntityEnums.LargeTextFormat.None));

            #endregion

            return attributes;
        }

        /// <summary>
        /// Element-level references are copied first, then Type and ClassProperty only when present
        /// in the XML, with no defaults. An absent key therefore means "not referenced" to the
        /// compare and update methods, while a present key may still carry a null value.
        /// </summary>
        public override Dictionary<string, string> GetReferences(Dictionary<string, string> xmlReferences, ImportContext context)
        {
            Dictionary<string, string> references = new Dictionary<string, string>();

            foreach (KeyValuePair<string, string> item in context.IElementImportInstance.GetReferences(xmlReferences, context))
            {
                // As with GetAttributes, Add throws if the element importer already returned a
                // "Type" or "ClassProperty" key.
                references.Add(item.Key, item.Value);
            }

            if (xmlReferences.ContainsKey("Type"))
            {
                references.Add("Type", xmlReferences["Type"]);
            }
            
            if (xmlReferences.ContainsKey("ClassProperty"))
            {
                references.Add("ClassProperty", xmlReferences["ClassProperty"]);
            }
            
            return references;
        }

        #region abstracting methods

        /// <summary>
        /// Liest anhand einer Entity-Identifikation die dazugehörigen ChildEntities aus der Datenbank (Der Rest einer
        /// Entity wird im XMI weiterhin von UpdateArguments ausgelesen)
        /// </summary>
        /// <param name="entityIdentifier">Entity-Identifikation</param>
        /// <param name="context">Importkontext</param>
        public override void ReadChildEntities(EntityIdentifier entityIdentifier, ImportContext context)
        {
            // Child entities are read entirely at element level, because IAttribute owns no child
            // collections of its own.
            context.IElementImportInstance.ReadChildEntities(entityIdentifier, context);
        }

        /// <summary>
        /// Sorgt dafür, dass die Entities, deren ElementImport-Klasse die Methode <see cref="IEntityImport.IsXmiChildElement"/>
        /// bejahen, gelöscht werden.
        /// </summary>
        public override void RemoveChildren(EntityIdentifier entityIdentifier, ImportContext context, ReplicationPointInformation replicationPoint)
        {
            // Removal of XMI child entities is delegated unchanged, passing the replication point
            // along to the element importer.
            context.IElementImportInstance.RemoveChildren(entityIdentifier, context, replicationPoint);
        }

        /// <summary>
        /// Converts a single raw attribute string into the typed value that UpdateAttributes would
        /// store, for example ("IsOrdered", "1") gives a boxed true. Own attribute names are
        /// checked first, then the element importer. The method returns false only when neither
        /// knows the name. Malformed values throw rather than returning false.
        /// </summary>
        public override bool TryGetValue(string attributeName, string attributeValue, ImportContext context, out object value)
        {
            // The out parameter must be assigned on every path, so it starts as null and is
            // overwritten by whichever branch matches.
            value = null;
            
            if (attributeName == "TechnicalName")
            {
                value = attributeValue;
                return true;
            }
            
            if (attributeName == "IsReadOnly")
            {
                value = XmlConvert.ToBoolean(attributeValue);
                return true;
            }
            
            if (attributeName == "Note")
            {
                value = attributeValue;
                return true;
            }
            
            if (attributeName == "ClassAttribute")
            {
                value = XmlConvert.ToInt64(attributeValue);
                return true;
            }
            
            if (attributeName == "Cardinality")
            {
                value = attributeValue;
                return true;
            }
            
            if (attributeName == "IsOrdered")
            {
                value = XmlConvert.ToBoolean(attributeValue);
                return true;
            }
            
            if (attributeName == "IsUnique")
            {
                value = XmlConvert.ToBoolean(attributeValue);
                return true;
            }
            
            if (attributeName == "ConnectionType")
            {
                value = context.XmlEnumConvert.ToEnum<Ixtevo.Objectif.Components.EntityComponent.EntityEnums.ConnectionKind>(attributeValue);
                return true;
            }
            
            if (attributeName == "MddId")
            {
                value = XmlConvert.ToGuid(attributeValue);
                return true;
            }
            
            if (attributeName == "AccessType")
            {
                value = context.XmlEnumConvert.ToEnum<Ixtevo.Objectif.Components.EntityComponent.EntityEnums.AccessRight>(attributeValue);
                return true;
            }
            
            if (attributeName == "Specifiers")
            {
                value = XmlConvert.ToInt64(attributeValue);
                return true;
            }
            
            if (attributeName == "ByteArrayFormat")
            {
                value = context.XmlEnumConvert.ToEnum<Ixtevo.Objectif.Components.EntityComponent.EntityEnums.ByteArrayFormat>(attributeValue);
                return true;
            }
            
            if (attributeName == "LargeTextFormat")
            {
                value = context.XmlEnumConvert.ToEnum<Ixtevo.Objectif.Components.EntityComponent.EntityEnums.LargeTextFormat>(attributeValue);
                return true;
            }
            
            // The element importer assigns value itself through the out argument, so on a false
            // result value holds whatever that call left in it.
            if (context.IElementImportInstance.TryGetValue(attributeName, attributeValue, context, out value) == true)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Ermittelt die Identifikation für die letzte Revision einer entsprechenden Entity
        /// </summary>
        /// <param name="entity">Entity</param>
        /// <param name="context">Importkontext</param>
        /// <returns>Identifikation der letzten Revision einer entsprechenden Entity</returns>
        public override long GetLastRevisionId(IAttribute entity, ImportContext context)
        {
            // Returns the revision point id of the entity's newest revision. When the entity has
            // no revision yet, the base implementation decides the result.
            IAttributeRevision lastRevision = entity.GetLastRevision(context.NHibernateSession);
            if (lastRevision != null)
            {
                return lastRevision.IAttributeRevisionPointId;
            }
            return base.GetLastRevisionId(entity, context);
        }

        /// <summary>
        /// Registriert die gelöschten Entities des Zielprojekts in den Importinformationen.
        /// </summary>
        public override void Initialize(ImportContextBase context)
        {
            // Deleted entities are registered only when the import does not run in TryClear mode
            // and conflict resolution is Default. In every other configuration nothing is recorded
            // here.
            if (context.Configuration.ImportMode != ImportMode.TryClear)
            {
                if (context.Configuration.ConflictResolutionMode == ConflictResolutionMode.Default)
                {
                    // Collects the revisions of IAttribute entities deleted in the target project,
                    // scoped by the project Uuid from the context.
                    IList<IAttributeRevision> deletedEntities = IAttributeRevisionExtension.GetDeletedEntities(null, context.NHibernateSession, context.TargetProjectUuid);
                    foreach (IAttributeRevision deletedEntityRevision in deletedEntities)
                    {
                        // Each deleted entity is identified by its entity id and revision point
                        // id; the three identifier strings are passed as string.Empty.
                        EntityRevisionImportIdentifier entityIdentifier = new EntityRevisionImportIdentifier(typeof(IAttribute), deletedEntityRevision.IAttributeId, string.Empty, string.Empty, string.Empty, deletedEntityRevision.IAttributeRevisionPointId);
                        context.ImportInformation.AddDeletedEntity(entityIdentifier);
                    }
                }
            }
        }

        /// <summary>
        /// Ermittelt die Namen -der Unterelement, die einen Verweis auf die aktuelle Entity besitzt-
        /// aller Elementimporte, deren entsprechende ImportEntity-Klassen Unterelementen besitzen.
        /// </summary>
        /// <param name="context">Importkontext</param>
        /// <returns>Namen der Referenzen</returns>
        public override IEnumerable<string> GetReferenceNames(ImportContext context)
        {
            // A lazy iterator: the element importer's names are produced first, then Type and
            // ClassProperty, and nothing runs until the sequence is enumerated.
            foreach (string name in context.IElementImportInstance.GetReferenceNames(context))
            {
                yield return name;
            }
            yield return "Type";
            yield return "ClassProperty";
        }

        /// <summary>
        /// Own attribute names come first and element-level names after them, the reverse of
        /// GetReferenceNames; the sequence is likewise produced only on enumeration.
        /// </summary>
        public override IEnumerable<string> GetAttributeNames(ImportContext context)
        {
            yield return "TechnicalName";
            yield return "IsReadOnly";
            yield return "Note";
            yield return "ClassAttribute";
            yield return "Cardinality";
            yield return "IsOrdered";
            yield return "IsUnique";
            yield return "ConnectionType";
            yield return "MddId";
            yield return "AccessType";
            yield return "Specifiers";
            yield return "ByteArrayFormat";
            yield return "LargeTextFormat";
            foreach (string name in context.IElementImportInstance.GetAttributeNames(context))
            {
                yield return name;
            }
        }

        /// <summary>
        /// No single-child collections are added at this level; only the element importer's names
        /// are yielded.
        /// </summary>
        public override IEnumerable<string> GetSingleChildCollectionNames(ImportContext context)
        {
            foreach (string name in context.IElementImportInstance.GetSingleChildCollectionNames(context))
            {
                yield return name;
            }
        }

		/// <summary>
		/// Resetting required references happens entirely at element level, consistent with
		/// UpdateRequiredReferences adding nothing of its own.
		/// </summary>
		public override void ResetRequiredReferences(IAttribute entity, ImportContext context)
		{
			context.IElementImportInstance.ResetRequiredReferences(entity, context);
		}

        /// <summary>
        /// Stellt sicher, dass sich Listenattribute einer Entität eindeutig bestimmen lassen (z.B. <see cref="ElementImportMode.AttributeMerge"/>)
        /// </summary>
        /// <param name="attributes">Attributmenge, in der Aktualisierungen und Rückfälle vorgenommen werden sollen</param>
        /// <param name="context">Importkontext</param>
		public override void EnsureAttributeExists(Dictionary<string, string> attributes, ImportContext context)
		{
			// No list attributes are added here; the base implementation alone ensures the entries
			// in the attribute set.
			base.EnsureAttributeExists(attributes, context);
		}

        #endregion
    }
}
