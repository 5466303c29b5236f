/*
 * Imports class-property entities from XML: the XML attribute and reference maps are normalized,
 * compared against a stored entity, and written onto it, with the shared element-level work handed
 * to the importer held in context.IElementImportInstance. The twelve property-specific attributes
 * (names, flags, access rights, a GUID and a 64-bit Specifiers value) and the two references,
 * Attribute and Type, are handled here. GetAttributes and GetReferences build the dictionaries
 * that the equality checks and update methods later read, so the defaults written by GetAttributes
 * must match the defaults those methods assume for absent keys. Revision queries go through
 * context.NHibernateSession to detect target-side edits and deleted entities.
 */
using System;
using System.Collections.Generic;
using System.Xml.XPath;
using System.Xml;
using System.Xml.Serialization;
using System.Xml.Schema;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
    /// <summary>
    /// Typed importer for IClassProperty. Most overrides either forward to the element importer or
    /// extend its result with this type's own attributes and references, so both importers must
    /// agree on attribute and reference names to avoid collisions.
    /// </summary>
    public class IClassPropertyImport : EntityImportBase<IClassProperty, ImportContext>
    {
        #region EntityImport Derived Methods

        /// <summary>
        /// Delegates the required-reference check to the element importer and passes through only a
        /// Missing result; any other state it returns is reported here as Ok. This type adds no
        /// required references of its own.
        /// </summary>
        public override RequiredReferencesState UpdateRequiredReferences(IClassProperty entity, object entityId, string oldId, EntityIdentifier parentEntity, string parentChildPropertyName, Dictionary<string, string> references, XmlReader xmlReader, ElementImportMode elementImportMode, ImportContext context)
        {
            RequiredReferencesState result;

            // The element importer sees the call first, with every argument unchanged, including
            // the reader and import mode.
            result = context.IElementImportInstance.UpdateRequiredReferences(entity, entityId, oldId, parentEntity, parentChildPropertyName, references, xmlReader, elementImportMode, context);
            if (result == RequiredReferencesState.Missing)
            {
                return RequiredReferencesState.Missing;
            }

            return RequiredReferencesState.Ok;
        }

        /// <summary>
        /// Writes each attribute onto the entity, base element attributes first, then the twelve
        /// property attributes. Each attribute is touched only when ExecuteAttributeMerge accepts
        /// its name against the ignore list; an accepted attribute that is absent from the
        /// dictionary is reset to its default rather than left unchanged, so a partial dictionary
        /// clears values.
        /// </summary>
        public override void UpdateAttributes(IClassProperty entity, Dictionary<string, string> attributes, ImportContext context)
        {
            IList<string> attributesToIgnore;

            context.IElementImportInstance.UpdateAttributes(entity, attributes, context);

            // The ignore list is computed once per entity and reused for every
            // ExecuteAttributeMerge call below.
            attributesToIgnore = GetAttributesToIgnoreByUpdate(entity, context);

            if (ExecuteAttributeMerge("TechnicalName", attributesToIgnore))
            {
                if (attributes.ContainsKey("TechnicalName"))
                {
                    entity.TechnicalName = attributes["TechnicalName"];
                }
                else
                {
                    // An absent TechnicalName becomes the empty string, not null, matching the
                    // default GetAttributes inserts and the comparison in
                    // CheckEqualityOnAttributes.
                    entity.TechnicalName = string.Empty;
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
                    // Note is the one attribute whose default is null; GetAttributes never inserts
                    // a Note default, so a missing Note always reaches this branch and clears the
                    // stored note.
                    entity.Note = null;
                }
            }
            if (ExecuteAttributeMerge("HasGetterCode", attributesToIgnore))
            {
                if (attributes.ContainsKey("HasGetterCode"))
                {
                    // XmlConvert.ToBoolean accepts "true", "false", "1" and "0" (surrounding
                    // whitespace trimmed) and throws FormatException for anything else, which
                    // aborts the whole update part way through.
                    entity.HasGetterCode = XmlConvert.ToBoolean(attributes["HasGetterCode"]);
                }
                else
                {
                    entity.HasGetterCode = false;
                }
            }
            if (ExecuteAttributeMerge("HasSetterCode", attributesToIgnore))
            {
                if (attributes.ContainsKey("HasSetterCode"))
                {
                    entity.HasSetterCode = XmlConvert.ToBoolean(attributes["HasSetterCode"]);
                }
                else
                {
                    entity.HasSetterCode = false;
                }
            }
            if (ExecuteAttributeMerge("StdAttribute", attributesToIgnore))
            {
                if (attributes.ContainsKey("StdAttribute"))
                {
                    entity.StdAttribute = XmlConvert.ToBoolean(attributes["StdAttribute"]);
                }
                else
                {
                    entity.StdAttribute = false;
                }
            }
            if (ExecuteAttributeMerge("GetterAccessType", attributesToIgnore))
            {
                if (attributes.ContainsKey("GetterAccessType"))
                {
                    // The enum text is parsed by the context's XmlEnumConvert, the same converter
                    // GetAttributes uses to write the Undefined default, so both directions use
                    // one textual form.
                    entity.GetterAccessType = context.XmlEnumConvert.ToEnum<EntityEnums.AccessRight>(attributes["GetterAccessType"]);
                }
                else
                {
                    entity.GetterAccessType = EntityEnums.AccessRight.Undefined;
                }
            }
            if (ExecuteAttributeMerge("SetterAccessType", attributesToIgnore))
            {
                if (attributes.ContainsKey("SetterAccessType"))
                {
                    entity.SetterAccessType = context.XmlEnumConvert.ToEnum<EntityEnums.AccessRight>(attributes["SetterAccessType"]);
                }
                else
                {
                    entity.SetterAccessType = EntityEnums.AccessRight.Undefined;
                }
            }
            if (ExecuteAttributeMerge("IsAutoImplemented", attributesToIgnore))
            {
                if (attributes.ContainsKey("IsAutoImplemented"))
                {
                    entity.IsAutoImplemented = XmlConvert.ToBoolean(attributes["IsAutoImplemented"]);
                }
                else
                {
                    entity.IsAutoImplemented = false;
                }
            }
            if (ExecuteAttributeMerge("HasAutoAttribute", attributesToIgnore))
            {
                if (attributes.ContainsKey("HasAutoAttribute"))
                {
                    entity.HasAutoAttribute = XmlConvert.ToBoolean(attributes["HasAutoAttribute"]);
                }
                else
                {
                    entity.HasAutoAttribute = false;
                }
            }
            if (ExecuteAttributeMerge("MddId", attributesToIgnore))
            {
                if (attributes.ContainsKey("MddId"))
                {
                    // XmlConvert.ToGuid throws FormatException on malformed text; an absent MddId
                    // resets to Guid.Empty.
                    entity.MddId = XmlConvert.ToGuid(attributes["MddId"]);
                }
                else
                {
                    entity.MddId = Guid.Empty;
                }
            }
            if (ExecuteAttributeMerge("AccessType", attributesToIgnore))
            {
                if (attributes.ContainsKey("AccessType"))
                {
                    entity.AccessType = context.XmlEnumConvert.ToEnum<EntityEnums.AccessRight>(attributes["AccessType"]);
                }
                else
                {
                    entity.AccessType = EntityEnums.AccessRight.Undefined;
                }
            }
            if (ExecuteAttributeMerge("Specifiers", attributesToIgnore))
            {
                if (attributes.ContainsKey("Specifiers"))
                {
                    // Specifiers is parsed as a 64-bit integer, for example "5" becomes 5L; text
                    // outside the Int64 range or not an integer throws, and an absent value resets
                    // to 0.
                    entity.Specifiers = XmlConvert.ToInt64(attributes["Specifiers"]);
                }
                else
                {
                    entity.Specifiers = 0;
                }
            }
        }

        /// <summary>
        /// File-stream handling is entirely the element importer's; IClassProperty contributes no
        /// file-stream columns of its own.
        /// </summary>
        public override void ReadFileStreamReference(IClassProperty entity, XmlReader reader, ImportContext context)
        {
            context.IElementImportInstance.ReadFileStreamReference(entity, reader, context);
        }

        public override void UpdateFileStream(IClassProperty entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
        {
            context.IElementImportInstance.UpdateFileStream(entity, fileStreamColumnName, reader, context);
        }

        /// <summary>
        /// Resolves the Attribute and Type references from old ids to entities created in this
        /// import, after the element importer has handled its references. A key present with a null
        /// value leaves the current reference untouched, a missing key clears it only when
        /// removeReferences is true, and an id that does not resolve yet is recorded on the context
        /// instead of being assigned.
        /// </summary>
        public override void UpdateReferences(IClassProperty entity, string oldId, Dictionary<string, string> references, bool removeReferences, ImportContext context)
        {
            context.IElementImportInstance.UpdateReferences(entity, oldId, references, removeReferences, context);

            if (references.ContainsKey("Attribute"))
            {
                if (references["Attribute"] != null)
                {
                    string refId = references["Attribute"];
                    IAttribute newReferenceEntity;

                    // QueryNewEntityForOldId maps the id from the source document to the entity
                    // imported for it; a null result means no entity for that id is available at
                    // this point.
                    newReferenceEntity = context.IAttributeImportInstance.QueryNewEntityForOldId(refId, context);
                    if (newReferenceEntity != null)
                    {
                        entity.Attribute = newReferenceEntity;
                    }
                    else
                    {
                        // The unresolved id is registered together with this entity, its old id
                        // and the property name "Attribute", so the reference is left unset here
                        // rather than failing the import.
                        context.AddMissingReferenceAttribute(refId, entity, oldId, "Attribute");
                    }
                }
            }
            else if (removeReferences)
            {
                entity.Attribute = null;
            }
            if (references.ContainsKey("Type"))
            {
                if (references["Type"] != null)
                {
                    string refId = references["Type"];
                    IType newReferenceEntity;

                    newReferenceEntity = context.ITypeImportInstance.QueryNewEntityForOldId(refId, context);
                    if (newReferenceEntity != null)
                    {
                        entity.Type = newReferenceEntity;
                    }
                    else
                    {
                        // Same handling as for Attribute, recorded under the property name "Type".
                        context.AddMissingReferenceAttribute(refId, entity, oldId, "Type");
                    }
                }
            }
            else if (removeReferences)
            {
                entity.Type = null;
            }
        }

        /// <summary>
        /// Gives the element importer first chance to merge the child element; its Ok or Abort
        /// result is final. Otherwise a child outside the configured entities namespace is
        /// NotMerged, a child in that namespace without a type name throws ImportException, and
        /// because the switch on LocalName has no cases, every remaining child also ends as
        /// NotMerged.
        /// </summary>
        public override ChildMergeState MergeChildElement(XmlReader xmlReader, EntityIdentifier entityIdentifier, string xmiId, string uuid, string ouid, string cuid, ImportContext context, ElementImportMode parentImportMode)
        {
            ChildMergeState result = context.IElementImportInstance.MergeChildElement(xmlReader, entityIdentifier, xmiId, uuid, ouid, cuid, context, parentImportMode);
            string entityTypeName;

            if (result == ChildMergeState.Ok || result == ChildMergeState.Abort)
            {
                return result;
            }
            // The namespace test comes before the type-name test, so foreign elements without a
            // type name are skipped instead of raising an exception.
            if (xmlReader.NamespaceURI != context.Configuration.EntitiesNamespace)
            {
                return ChildMergeState.NotMerged;
            }
            entityTypeName = GetEntityTypeName(xmlReader);
            if (entityTypeName == null)
            {
                throw new ImportException("Child entity must provide a type name.");
            }
            switch (xmlReader.LocalName)
            {
            }

            return ChildMergeState.NotMerged;
        }

        /// <summary>
        /// Parent assignment and all unique-identifier handling below (UUID, OUID, CUID, stub flag)
        /// are delegated unchanged to the element importer, so this type stores these values only
        /// through it.
        /// </summary>
        public override void SetParent(IClassProperty entity, object parent, string parentChildPropertyName, ImportContext context)
        {
            context.IElementImportInstance.SetParent(entity, parent, parentChildPropertyName, context);
        }

        public override bool SupportsUniqueIdentifiers(ImportContext context)
        {
            return context.IElementImportInstance.SupportsUniqueIdentifiers(context);
        }

        public override void SetUuid(IClassProperty entity, string uuid, ImportContext context)
        {
            context.IElementImportInstance.SetUuid(entity, uuid, context);
        }

        public override string GetUuid(IClassProperty entity, ImportContext context)
        {
            return context.IElementImportInstance.GetUuid(entity, context);
        }

        public override void SetOuid(IClassProperty entity, string ouid, ImportContext context)
        {
            context.IElementImportInstance.SetOuid(entity, ouid, context);
        }

        public override string GetOuid(IClassProperty entity, ImportContext context)
        {
            return context.IElementImportInstance.GetOuid(entity, context);
        }

        public override void SetCuid(IClassProperty entity, string cuid, ImportContext context)
        {
            context.IElementImportInstance.SetCuid(entity, cuid, context);
        }

        public override string GetCuid(IClassProperty entity, ImportContext context)
        {
            return context.IElementImportInstance.GetCuid(entity, context);
        }

        public override void SetIsStub(IClassProperty entity, bool value, ImportContext context)
        {
            context.IElementImportInstance.SetIsStub(entity, value, context);
        }

        /// <summary>
        /// True only when the element importer recognizes the local name; this type declares no XMI
        /// child elements of its own.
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
        /// Reports whether the target entity changed after the merge replication point. The
        /// revision recorded at that point is loaded; if its EntityVersion is lower than the
        /// entity's current Version, the entity was modified since, for example a revision at
        /// version 3 against a current version 5 returns true. With no revision at that point, or
        /// an equal or higher version, it returns false.
        /// </summary>
        public override bool CheckForModificationsOnTarget(IClassProperty entity, ImportContext context, ReplicationPointInformation mergeReplicationPoint)
        {
            IClassPropertyRevision oldRevision;

            oldRevision = entity.GetRevisionByRevisionPointId(context.NHibernateSession, mergeReplicationPoint.Id);
            if (oldRevision != null)
            {
                if (oldRevision.EntityVersion < entity.Version)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Compares the incoming attributes with the entity using the same ignore list, parsing and
        /// defaults as UpdateAttributes, and returns false at the first difference. The property
        /// attributes are checked before the element importer's, the reverse of the order in
        /// UpdateAttributes, so a difference here skips the base comparison entirely.
        /// </summary>
        public override bool CheckEqualityOnAttributes(IClassProperty entity, Dictionary<string, string> attributes, ImportContext context)
        {
            IList<string> attributesToIgnore;

            attributesToIgnore = GetAttributesToIgnoreByUpdate(entity, context);
            if (ExecuteAttributeMerge("TechnicalName", attributesToIgnore))
            {
                if (attributes.ContainsKey("TechnicalName"))
                {
                    // String != compares ordinally and case-sensitively, so "Name" and "name"
                    // count as different.
                    if (entity.TechnicalName != attributes["TechnicalName"])
                    {
                        return false;
                    }
                }
                else
                {
                    // A missing TechnicalName matches only an empty string; a null TechnicalName
                    // on the entity compares unequal to string.Empty and returns false.
                    if (entity.TechnicalName != string.Empty)
                    {
                        return false;
                    }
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
                else
                {
                    // A missing Note matches only a null note; an empty-string note counts as
                    // different.
                    if (entity.Note != null)
                    {
                        return false;
                    }
                }
            }
            if (ExecuteAttributeMerge("HasGetterCode", attributesToIgnore))
            {
                if (attributes.ContainsKey("HasGetterCode"))
                {
                    // Parsing happens here exactly as in UpdateAttributes, so malformed boolean
                    // text throws FormatException instead of counting as a difference.
                    if (entity.HasGetterCode != XmlConvert.ToBoolean(attributes["HasGetterCode"]))
                    {
                        return false;
                    }
                }
                else
                {
                    if (entity.HasGetterCode != false)
                    {
                        return false;
                    }
                }
            }
            if (ExecuteAttributeMerge("HasSetterCode", attributesToIgnore))
            {
                if (attributes.ContainsKey("HasSetterCode"))
                {
                    if (entity.HasSetterCode != XmlConvert.ToBoolean(attributes["HasSetterCode"]))
                    {
                        return false;
                    }
                }
                else
                {
                    if (entity.HasSetterCode != false)
                    {
                        return false;
                    }
                }
            }
            if (ExecuteAttributeMerge("StdAttribute", attributesToIgnore))
            {
                if (attributes.ContainsKey("StdAttribute"))
                {
                    if (entity.StdAttribute != XmlConvert.ToBoolean(attributes["StdAttribute"]))
                    {
                        return false;
                    }
                }
                else
                {
                    if (entity.StdAttribute != false)
                    {
                        return false;
                    }
                }
            }
            if (ExecuteAttributeMerge("GetterAccessType", attributesToIgnore))
            {
                if (attributes.ContainsKey("GetterAccessType"))
                {
                    if (entity.GetterAccessType != context.XmlEnumConvert.ToEnum<EntityEnums.AccessRight>(attributes["GetterAccessType"]))
                    {
                        return false;
                    }
                }
                else
                {
                    if (entity.GetterAccessType != EntityEnums.AccessRight.Undefined)
                    {
                        return false;
                    }
                }
            }
            if (ExecuteAttributeMerge("SetterAccessType", attributesToIgnore))
            {
                if (attributes.ContainsKey("SetterAccessType"))
                {
                    if (entity.SetterAccessType != context.XmlEnumConvert.ToEnum<EntityEnums.AccessRight>(attributes["SetterAccessType"]))
                    {
                        return false;
                    }
                }
                else
                {
                    if (entity.SetterAccessType != EntityEnums.AccessRight.Undefined)
                    {
                        return false;
                    }
                }
            }
            if (ExecuteAttributeMerge("IsAutoImplemented", attributesToIgnore))
            {
                if (attributes.ContainsKey("IsAutoImplemented"))
                {
                    if (entity.IsAutoImplemented != XmlConvert.ToBoolean(attributes["IsAutoImplemented"]))
                    {
                        return false;
                    }
                }
                else
                {
                    if (entity.IsAutoImplemented != false)
                    {
                        return false;
                    }
                }
            }
            if (ExecuteAttributeMerge("HasAutoAttribute", attributesToIgnore))
            {
                if (attributes.ContainsKey("HasAutoAttribute"))
                {
                    if (entity.HasAutoAttribute != XmlConvert.ToBoolean(attributes["HasAutoAttribute"]))
                    {
                        return false;
                    }
                }
                else
                {
                    if (entity.HasAutoAttribute != false)
                    {
                        return false;
                    }
                }
            }
            if (ExecuteAttributeMerge("MddId", attributesToIgnore))
            {
                if (attributes.ContainsKey("MddId"))
                {
                    // Guids are compared by value after parsing, so differing letter case in the
                    // XML text still compares equal.
                    if (entity.MddId != XmlConvert.ToGuid(attributes["MddId"]))
                    {
                        return false;
                    }
                }
                else
                {
                    if (entity.MddId != Guid.Empty)
                    {
                        return false;
                    }
                }
            }
            if (ExecuteAttributeMerge("AccessType", attributesToIgnore))
            {
                if (attributes.ContainsKey("AccessType"))
                {
                    if (entity.AccessType != context.XmlEnumConvert.ToEnum<EntityEnums.AccessRight>(attributes["AccessType"]))
                    {
                        return false;
                    }
                }
                else
                {
                    if (entity.AccessType != EntityEnums.AccessRight.Undefined)
                    {
                        return false;
                    }
                }
            }
            if (ExecuteAttributeMerge("Specifiers", attributesToIgnore))
            {
                if (attributes.ContainsKey("Specifiers"))
                {
                    // Comparison is numeric after parsing, so "05" and "5" both equal a stored 5.
                    if (entity.Specifiers != XmlConvert.ToInt64(attributes["Specifiers"]))
                    {
                        return false;
                    }
                }
                else
                {
                    if (entity.Specifiers != 0)
                    {
                        return false;
                    }
                }
            }

            // Reached only when all twelve property attributes matched; the element importer's
            // result decides the rest.
            if (!context.IElementImportInstance.CheckEqualityOnAttributes(entity, attributes, context))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Compares the Attribute and Type references with the entity and returns the first non-Ok
        /// state: NotEqual when presence or target id differs, Changed when an incoming id does not
        /// yet resolve to an imported entity. The element importer's references are compared only
        /// after both of these pass.
        /// </summary>
        public override ComparisionState CheckEqualityOnReferences(IClassProperty entity, Dictionary<string, string> references, ImportContext context)
        {
            ComparisionState result = ComparisionState.Ok;

            if (references.ContainsKey("Attribute"))
            {
                // A present key requires a non-null reference on the entity even when the key's
                // value is null; with a null value and a non-null reference the check passes
                // without looking at ids.
                if (entity.Attribute == null)
                {
                    return ComparisionState.NotEqual;
                }
                if (references["Attribute"] != null)
                {
                    string refId = references["Attribute"];
                    IAttribute remoteReferenceEntity = context.IAttributeImportInstance.QueryNewEntityForOldId(refId, context);

                    if (remoteReferenceEntity == null)
                    {
                        // An unresolved id cannot be compared, so it returns Changed rather than
                        // NotEqual.
                        return ComparisionState.Changed;
                    }
                    // Entities are matched by Id, not by instance, so two loaded objects for the
                    // same row compare equal.
                    if (entity.Attribute.Id != remoteReferenceEntity.Id)
                    {
                        return ComparisionState.NotEqual;
                    }
                }
            }
            else
            {
                // An absent key means the incoming element has no reference, so any existing
                // reference is a difference.
                if (entity.Attribute != null)
                {
                    return ComparisionState.NotEqual;
                }
            }
            if (references.ContainsKey("Type"))
            {
                if (entity.Type == null)
                {
                    return ComparisionState.NotEqual;
                }
                if (references["Type"] != null)
                {
                    string refId = references["Type"];
                    IType remoteReferenceEntity = context.ITypeImportInstance.QueryNewEntityForOldId(refId, context);

                    if (remoteReferenceEntity == null)
                    {
                        return ComparisionState.Changed;
                    }
                    if (entity.Type.Id != remoteReferenceEntity.Id)
                    {
                        return ComparisionState.NotEqual;
                    }
                }
            }
            else
            {
                if (entity.Type != null)
                {
                    return ComparisionState.NotEqual;
                }
            }

            result = context.IElementImportInstance.CheckEqualityOnReferences(entity, references, context);
            if (result != ComparisionState.Ok)
            {
                return result;
            }

            return ComparisionState.Ok;
        }

        /// <summary>
        /// File-stream pre-checks come only from the element importer; any non-Ok result is passed
        /// through unchanged.
        /// </summary>
        public override ComparisionState PerformPreliminaryFileStreamCheck(IClassProperty entity, XmlReader reader, ImportContext context)
        {
            ComparisionState result = context.IElementImportInstance.PerformPreliminaryFileStreamCheck(entity, reader, context);

            if (result != ComparisionState.Ok)
            {
                return result;
            }

            return ComparisionState.Ok;
        }

        /// <summary>
        /// Equal only when the element importer finds its file streams equal; this type adds no
        /// columns to compare.
        /// </summary>
        public override bool CheckEqualityOnFileStreams(IClassProperty entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
        {
            if (!context.IElementImportInstance.CheckEqualityOnFileStreams(entity, fileStreamColumnName, reader, context))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Builds the normalized attribute dictionary: the element importer's attributes first,
        /// then the twelve property attributes, each copied as text or filled with its default in
        /// XML string form so later parsing succeeds. Dictionary.Add throws ArgumentException if
        /// the element importer already returned one of these names.
        /// </summary>
        public override Dictionary<string, string> GetAttributes(Dictionary<string, string> xmlAttributes, ImportContext context)
        {
            Dictionary<string, string> attributes = new Dictionary<string, string>();

            foreach (KeyValuePair<string, string> keyValuePair in context.IElementImportInstance.GetAttributes(xmlAttributes, context))
            {
                attributes.Add(keyValuePair.Key, keyValuePair.Value);
            }
            if (xmlAttributes.ContainsKey("TechnicalName"))
            {
                attributes.Add("TechnicalName", xmlAttributes["TechnicalName"]);
            }
            else
            {
                // Defaults written here are text, for example XmlConvert.ToString(false) gives
                // "false" and XmlConvert.ToString(0) gives "0", which UpdateAttributes and
                // CheckEqualityOnAttributes parse back to false and 0.
                attributes.Add("TechnicalName", string.Empty);
            }
            // Note gets no default entry, so an absent Note stays absent and the null default
            // applies downstream.
            if (xmlAttributes.ContainsKey("Note"))
            {
                attributes.Add("Note", xmlAttributes["Note"]);
            }
            if (xmlAttributes.ContainsKey("HasGetterCode"))
            {
                attributes.Add("HasGetterCode", xmlAttributes["HasGetterCode"]);
            }
            else
            {
                attributes.Add("HasGetterCode", XmlConvert.ToString(false));
            }
            if (xmlAttributes.ContainsKey("HasSetterCode"))
            {
                attributes.Add("HasSetterCode", xmlAttributes["HasSetterCode"]);
            }
            else
            {
                attributes.Add("HasSetterCode", XmlConvert.ToString(false));
            }
            if (xmlAttributes.ContainsKey("StdAttribute"))
            {
                attributes.Add("StdAttribute", xmlAttributes["StdAttribute"]);
            }
            else
            {
                attributes.Add("StdAttribute", XmlConvert.ToString(false));
            }
            if (xmlAttributes.ContainsKey("GetterAccessType"))
            {
                attributes.Add("GetterAccessType", xmlAttributes["GetterAccessType"]);
            }
            else
            {
                attributes.Add("GetterAccessType", context.XmlEnumConvert.ToString(EntityEnums.AccessRight.Undefined));
            }
            if (xmlAttributes.ContainsKey("SetterAccessType"))
            {
                attributes.Add("SetterAccessType", xmlAttributes["SetterAccessType"]);
            }
            else
            {
                attributes.Add("SetterAccessType", context.XmlEnumConvert.ToString(EntityEnums.AccessRight.Undefined));
            }
            if (xmlAttributes.ContainsKey("IsAutoImplemented"))
            {
                attributes.Add("IsAutoImplemented", xmlAttributes["IsAutoImplemented"]);
            }
            else
            {
                attributes.Add("IsAutoImplemented", XmlConvert.ToString(false));
            }
            if (xmlAttributes.ContainsKey("HasAutoAttribute"))
            {
                attributes.Add("HasAutoAttribute", xmlAttributes["HasAutoAttribute"]);
            }
            else
            {
                attributes.Add("HasAutoAttribute", XmlConvert.ToString(false));
            }
            if (xmlAttributes.ContainsKey("MddId"))
            {
                attributes.Add("MddId", xmlAttributes["MddId"]);
            }
            else
            {
                // Guid.Empty is written as its all-zero textual form, which ToGuid parses back to
                // Guid.Empty.
                attributes.Add("MddId", XmlConvert.ToString(Guid.Empty));
            }
            if (xmlAttributes.ContainsKey("AccessType"))
            {
                attributes.Add("AccessType", xmlAttributes["AccessType"]);
            }
            else
            {
                attributes.Add("AccessType", context.XmlEnumConvert.ToString(EntityEnums.AccessRight.Undefined));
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
        /// Copies the element importer's references, then Attribute and Type only when the XML
        /// supplied them; null values are kept as null, which UpdateReferences treats as "leave
        /// unchanged". A name collision with the base references throws on Add.
        /// </summary>
        public override Dictionary<string, string> GetReferences(Dictionary<string, string> xmlReferences, ImportContext context)
        {
            Dictionary<string, string> result = new Dictionary<string, string>();

            foreach (KeyValuePair<string, string> keyValuePair in context.IElementImportInstance.GetReferences(xmlReferences, context))
            {
                result.Add(keyValuePair.Key, keyValuePair.Value);
            }
            if (xmlReferences.ContainsKey("Attribute"))
            {
                result.Add("Attribute", xmlReferences["Attribute"]);
            }
            if (xmlReferences.ContainsKey("Type"))
            {
                result.Add("Type", xmlReferences["Type"]);
            }
            return result;
        }

        /// <summary>
        /// Child reading and removal are delegated; this type contributes no child collections of
        /// its own.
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
        /// Converts one attribute's text to its typed value: strings as-is, flags via
        /// XmlConvert.ToBoolean, access rights via the context's enum converter, MddId to Guid,
        /// Specifiers to long. Unknown names fall through to the element importer. Parse errors
        /// throw instead of returning false.
        /// </summary>
        public override bool TryGetValue(string attributeName, string attributeValue, ImportContext context, out object value)
        {
            // An out parameter must be assigned on every path; the element importer's call below
            // overwrites this null.
            value = null;

            if (attributeName == "TechnicalName")
            {
                value = attributeValue;
                return true;
            }
            if (attributeName == "Note")
            {
                value = attributeValue;
                return true;
            }
            if (attributeName == "HasGetterCode")
            {
                value = XmlConvert.ToBoolean(attributeValue);
                return true;
            }
            if (attributeName == "HasSetterCode")
            {
                value = XmlConvert.ToBoolean(attributeValue);
                return true;
            }
            if (attributeName == "StdAttribute")
            {
                value = XmlConvert.ToBoolean(attributeValue);
                return true;
            }
            if (attributeName == "GetterAccessType")
            {
                value = context.XmlEnumConvert.ToEnum<EntityEnums.AccessRight>(attributeValue);
                return true;
            }
            if (attributeName == "SetterAccessType")
            {
                value = context.XmlEnumConvert.ToEnum<EntityEnums.AccessRight>(attributeValue);
                return true;
            }
            if (attributeName == "IsAutoImplemented")
            {
                value = XmlConvert.ToBoolean(attributeValue);
                return true;
            }
            if (attributeName == "HasAutoAttribute")
            {
                value = XmlConvert.ToBoolean(attributeValue);
                return true;
            }
            if (attributeName == "MddId")
            {
                value = XmlConvert.ToGuid(attributeValue);
                return true;
            }
            if (attributeName == "AccessType")
            {
                value = context.XmlEnumConvert.ToEnum<EntityEnums.AccessRight>(attributeValue);
                return true;
            }
            if (attributeName == "Specifiers")
            {
                value = XmlConvert.ToInt64(attributeValue);
                return true;
            }
            // Only names this type does not own reach the element importer, so a base attribute
            // with the same name as a property attribute would be shadowed here.
            if (context.IElementImportInstance.TryGetValue(attributeName, attributeValue, context, out value))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Returns the revision point id of the entity's newest revision, for example 42 if the
        /// last revision was recorded at point 42; with no revision stored, the base class decides
        /// the value.
        /// </summary>
        public override long GetLastRevisionId(IClassProperty entity, ImportContext context)
        {
            IClassPropertyRevision lastRevision = entity.GetLastRevision(context.NHibernateSession);

            if (lastRevision != null)
            {
                return lastRevision.IClassPropertyRevisionPointId;
            }
            return base.GetLastRevisionId(entity, context);
        }

        /// <summary>
        /// Outside replication, and only when no conflict resolution mode is configured, every
        /// IClassProperty deleted in the target project is registered on the import information as
        /// a deleted entity. In any other mode this method does nothing.
        /// </summary>
        public override void Initialize(ImportContextBase context)
        {
            if ((context.Configuration.ImportMode != ImportMode.Replication) && (context.Configuration.ConflictResolutionMode == ConflictResolutionMode.Undefined))
            {
                // The typed null only fixes the static type of the first argument for the
                // extension method; no entity instance is involved and the query is scoped by the
                // target project UUID.
                IEnumerable<IClassPropertyRevision> deletedEntities = IClassPropertyRevisionExtension.GetDeletedEntities((IClassProperty)null, context.NHibernateSession, context.TargetProjectUuid);

                foreach (IClassPropertyRevision deletedEntityRevision in deletedEntities)
                {
                    // Each deleted revision is identified by its entity id and its revision point
                    // id; the three identifier strings are passed as empty strings.
                    EntityRevisionImportIdentifier entityRevisionImportIdentifier = new EntityRevisionImportIdentifier(typeof(IClassProperty), deletedEntityRevision.IClassPropertyId, string.Empty, string.Empty, string.Empty, deletedEntityRevision.IClassPropertyRevisionPointId);

                    context.ImportInformation.AddDeletedEntity(entityRevisionImportIdentifier);
                }
            }
        }

        /// <summary>
        /// Lazy iterator: the element importer's reference names are queried only when enumeration
        /// starts and again on each new enumeration, followed by this type's two references.
        /// </summary>
        public override IEnumerable<string> GetReferenceNames(ImportContext context)
        {
            foreach (string referenceName in context.IElementImportInstance.GetReferenceNames(context))
            {
                yield return referenceName;
            }
            yield return "Attribute";
            yield return "Type";
        }

        /// <summary>
        /// Unlike GetReferenceNames, this type's twelve names come before the element importer's;
        /// both are produced lazily on enumeration.
        /// </summary>
        public override IEnumerable<string> GetAttributeNames(ImportContext context)
        {
            yield return "TechnicalName";
            yield return "Note";
            yield return "HasGetterCode";
            yield return "HasSetterCode";
            yield return "StdAttribute";
            yield return "GetterAccessType";
            yield return "SetterAccessType";
            yield return "IsAutoImplemented";
            yield return "HasAutoAttribute";
            yield return "MddId";
            yield return "AccessType";
            yield return "Specifiers";
            foreach (string attributeName in context.IElementImportInstance.GetAttributeNames(context))
            {
                yield return attributeName;
            }
        }

        /// <summary>
        /// Yields only the element importer's single-child collection names; this type adds none.
        /// </summary>
        public override IEnumerable<string> GetSingleChildCollectionNames(ImportContext context)
        {
            foreach (string referenceName in context.IElementImportInstance.GetSingleChildCollectionNames(context))
            {
                yield return referenceName;
            }
        }

        /// <summary>
        /// Required-reference reset is delegated; Attribute and Type are not treated as required
        /// references here.
        /// </summary>
        public override void ResetRequiredReferences(IClassProperty entity, ImportContext context)
        {
            context.IElementImportInstance.ResetRequiredReferences(entity, context);
        }

        /// <summary>
        /// Forwards to the base implementation without adding any IClassProperty attribute
        /// handling.
        /// </summary>
        public override void EnsureAttributeExists(Dictionary<string, string> attributes, ImportContext context)
        {
            base.EnsureAttributeExists(attributes, context);
        }

        #endregion EntityImport Derived Methods

    }
}
