using System;
using System.Linq;
using System.Xml;
using log4net;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
    /// <summary>
    /// Importer for PasswordHistory records of a DatabaseUser. It merges the hash, the salt and the
    /// modification date, along with the identifiers and the parent link.
    /// </summary>
    public class PasswordHistoryImport : EntityImportBase<PasswordHistory, ImportContext>
    {
        /// <summary>
        /// Updates required references such as non-optional one-to-many relationships
        /// </summary>
        public override RequiredReferencesState UpdateRequiredReferences(PasswordHistory entity, object entityId, string oldId, EntityIdentifier parentEntity, string parentChildPropertyName, Dictionary<string, string> references, XmlReader xmlReader, ElementImportMode elementImportMode, ImportContext context)
        {
            return RequiredReferencesState.Updated;
        }
        /// <summary>
        /// Updates entity attributes.
        /// </summary>
        /// <param name="entity">Entity that is updated with values from exported XML.</param>
        /// <param name="attributes">Attribute values from exported file. XML-attribute names are mapped to concepts with the same name in the EntityMetaModel if they are applicable to the entity type.</param>
        /// <param name="context">Merge context.</param>
        public override void UpdateAttributes(PasswordHistory entity, Dictionary<string, string> attributes, ImportContext context)
        {
            IList<string> attributesToIgnoreByUpdate = GetAttributesToIgnoreByUpdate(entity, context);
            // An attribute on the ignore list keeps its target value and is never reset to its
            // default.
            if (ExecuteAttributeMerge("PasswordHash", attributesToIgnoreByUpdate))
            {
                if (attributes.ContainsKey("PasswordHash"))
                {
                    // Convert.FromBase64String throws a FormatException on text that is not valid
                    // Base64, which aborts the merge of this entry.
                    entity.PasswordHash = Convert.FromBase64String(attributes["PasswordHash"]);
                }
                else
                {
                    // An absent hash decodes the empty string, which gives a zero-length array
                    // rather than null.
                    entity.PasswordHash = Convert.FromBase64String(string.Empty);
                }
            }
            if (ExecuteAttributeMerge("PasswordSalt", attributesToIgnoreByUpdate))
            {
                if (attributes.ContainsKey("PasswordSalt"))
                {
                    entity.PasswordSalt = Convert.FromBase64String(attributes["PasswordSalt"]);
                }
                else
                {
                    // An absent salt becomes a zero-length array, the same default used by the
                    // equality check.
                    entity.PasswordSalt = Convert.FromBase64String(string.Empty);
                }
            }
            if (ExecuteAttributeMerge("PasswordModificationDate", attributesToIgnoreByUpdate))
            {
                if (attributes.ContainsKey("PasswordModificationDate"))
                {
                    // PasswordModificationDate keeps its current value when the attribute is
                    // absent.
                    entity.PasswordModificationDate = XmlConvert.ToDateTime(attributes["PasswordModificationDate"], XmlDateTimeSerializationMode.Utc);
                }
            }

        }
        /// <summary>
        /// Reads file stream where only a reference to the fileStream is included.
        /// </summary>
        public override void ReadFileStreamReference(PasswordHistory entity, XmlReader reader, ImportContext context)
        {
        }
        /// <summary>
        /// Updates file stream column.
        /// </summary>
        /// <param name="entity">Entity to be updated.</param>
        /// <param name="fileStreamColumnName">Column name of file stream to be updated.</param>
        /// <param name="reader">The XML reader, located at XmlNodeType.Element of the attribute/element to be imported.</param>
        /// <param name="context">Import process state and functionalities.</param>
        public override void UpdateFileStream(PasswordHistory entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
        {
        }
        /// <summary>
        /// Updates single references.
        /// </summary>
        public override void UpdateReferences(PasswordHistory entity, string oldId, Dictionary<string, string> references, bool removeReferences, ImportContext context)
        {
        }
        /// <summary>
        /// Merges a child element that is an entity.
        /// </summary>
        public override ChildMergeState MergeChildElement(XmlReader xmlReader, EntityIdentifier entityIdentifier, string xmiId, string uuid, string ouid, string cuid, ImportContext context, ElementImportMode parentImportMode)
        {
            var childNamespaceURI = xmlReader.NamespaceURI;
            if (childNamespaceURI != context.Configuration.EntitiesNamespace)
            {
                // ignore, not an entity
                return ChildMergeState.None;
            }
            var typeName = GetEntityTypeName(xmlReader);
            if (typeName == null)
            {
                throw new ImportException("Child entity must provide a type name.");
            }


            // PasswordHistory can't be written as child element and this method should never be called.
            return ChildMergeState.None;
        }
        /// <summary>
        /// Sets entity parent, used in merging depending on a specific relationship type.
        /// </summary>
        /// <param name="context">Merge context data.</param>
        public override void SetParent(PasswordHistory entity, object parent, string parentChildPropertyName, ImportContext context)
        {
            // The parent is set only through the PasswordHistory collection of a DatabaseUser. Any
            // other combination is ignored.
            if (parent is DatabaseUser && parentChildPropertyName == "PasswordHistory")
            {
                entity.DatabaseUser = (DatabaseUser)parent;
            }
        }

        public override bool SupportsUniqueIdentifiers(ImportContext context)
        {
            return true;
        }

        /// <summary>
        /// Sets Uuid
        /// </summary>
        public override void SetUuid(PasswordHistory entity, string uuid, ImportContext context)
        {
            entity.Uuid = XmlConvert.ToGuid(uuid);
        }

        /// <summary>
        /// Gets Uuid attribute
        /// </summary>
        public override string GetUuid(PasswordHistory entity, ImportContext context)
        {
            return XmlConvert.ToString(entity.Uuid);
        }

        /// <summary>
        /// Sets Ouid
        /// </summary>
        public override void SetOuid(PasswordHistory entity, string ouid, ImportContext context)
        {
            entity.Ouid = XmlConvert.ToGuid(ouid);
        }

        /// <summary>
        /// Gets Ouid attribute
        /// </summary>
        public override string GetOuid(PasswordHistory entity, ImportContext context)
        {
            return XmlConvert.ToString(entity.Ouid);
        }

        /// <summary>
        /// Sets Cuid
        /// </summary>
        public override void SetCuid(PasswordHistory entity, string cuid, ImportContext context)
        {
            entity.Cuid = XmlConvert.ToGuid(cuid);
        }

        /// <summary>
        /// Gets Cuid attribute
        /// </summary>
        public override string GetCuid(PasswordHistory entity, ImportContext context)
        {
            return XmlConvert.ToString(entity.Cuid);
        }

        /// <summary>
        /// Sets IsStub
        /// </summary>
        public override void SetIsStub(PasswordHistory entity, bool value, ImportContext context)
        {
            entity.Stub = value;
        }

        public override bool IsXmiChildElement(string localName, ImportContext context)
        {
            return false; 
        }

        /// <summary>
        /// Checks if entity attributes of import and imported tmporary entity are equal when not ignored.
        /// </summary>
        /// <param name="entity">Entity to be compared to attributes.</param>
        /// <param name="attributes">Attribute values from exported file. XML-attribute names are mapped to concepts with the same name in the EntityMetaModel if they are applicable to the entity type.</param>
        /// <param name="context">Merge context.</param>
        /// <returns>True if all not ignored values are equal.</returns>
        public override bool CheckEqualityOnAttributes(PasswordHistory entity, Dictionary<string, string> attributes, ImportContext context)
        {
            IList<string> attributesToIgnoreByUpdate = GetAttributesToIgnoreByUpdate(entity, context);
            if (ExecuteAttributeMerge("PasswordHash", attributesToIgnoreByUpdate))
            {
                if (attributes.ContainsKey("PasswordHash"))
                {
                    // Arrays are compared element by element, because the equality operator would
                    // compare references. A null stored hash always counts as a difference.
                    if (entity.PasswordHash == null || !entity.PasswordHash.SequenceEqual(Convert.FromBase64String(attributes["PasswordHash"])))
                    {
                        return false;
                    }
                }
                else if (entity.PasswordHash == null || !entity.PasswordHash.SequenceEqual(Convert.FromBase64String(string.Empty)))
                {
                    return false;
                }
            }
            if (ExecuteAttributeMerge("PasswordSalt", attributesToIgnoreByUpdate))
            {
                if (attributes.ContainsKey("PasswordSalt"))
                {
                    // A null stored salt always counts as different from the imported value, even
                    // an empty one.
                    if (entity.PasswordSalt == null || !entity.PasswordSalt.SequenceEqual(Convert.FromBase64String(attributes["PasswordSalt"])))
                    {
                        return false;
                    }
                }
                else if (entity.PasswordSalt == null || !entity.PasswordSalt.SequenceEqual(Convert.FromBase64String(string.Empty)))
                {
                    return false;
                }
            }
            if (ExecuteAttributeMerge("PasswordModificationDate", attributesToIgnoreByUpdate))
            {
                if (attributes.ContainsKey("PasswordModificationDate"))
                {
                    // The imported date is parsed as UTC, so equal instants written with different
                    // offsets compare as equal.
                    if (entity.PasswordModificationDate != XmlConvert.ToDateTime(attributes["PasswordModificationDate"], XmlDateTimeSerializationMode.Utc))
                    {
                        return false;
                    }
                }
            }
            return true;
        }
        /// <summary>
        /// Checks if entity references of import and imported entity are equal.
        /// </summary>
        /// <param name="entity">Entity to be compared to references.</param>
        /// <param name="context">Merge context.</param>
        /// <returns>State of comparison one-to-one required, one-to-many required, one-to-many optional relationships as well as single references and generalizations.</returns>
        public override ComparisionState CheckEqualityOnReferences(PasswordHistory entity, Dictionary<string, string> references, ImportContext context)
        {
            return ComparisionState.Equal;
        }
        /// <summary>
        /// Manual comparision of filestreams.
        /// Before processing of filestreams with EqualityPreliminaryCheck being false for all, this method is executed.
        /// In case of negative result meaning that entities are for sure different, import can finish,
        /// there is no need to check each single filestream. In case of positive result imported data is compared to
        /// the existing entity and for each filestream the EqualityPreliminaryCheck and CheckEqualityOnFileStreams()
        /// methods are executed.
        /// If IsEqual is selected, true is expected to be returned from this method, otherwise nothing will happen
        /// even if the filestreams are in fact identical.
        /// </summary>
        /// <param name="entity">Entity to be compared to file stream.</param>
        /// <param name="reader">XmlReader containing the leading import XmlNodeType.Element of the file stream to compare.</param>
        /// <param name="context">Merge context.</param>
        /// <returns>Result of the comparison of the file streams.</returns>
        public override ComparisionState PerformPreliminaryFileStreamCheck(PasswordHistory entity, XmlReader reader, ImportContext context)
        {
            return ComparisionState.Equal;
        }
        /// <summary>
        /// Automatic comparision of filestreams, which have EqualityPreliminaryCheck true.
        /// </summary>
        /// <param name="entity">Entity to be compared to file stream.</param>
        /// <param name="fileStreamColumnName">File stream column name to compare. This value is retrieved using EntityImportBase.GetFileStreamColumnNames().</param>
        /// <param name="reader">XmlReader containing the leading import XmlNodeType.Element of the file stream to compare.</param>
        /// <param name="context">Merge context</param>
        /// <returns>True if the file streams are equal.</returns>

        public override bool CheckEqualityOnFileStreams(PasswordHistory entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
        {
            return true;
        }
        /// <summary>
        /// Gets attribute values as serialized from the XML.
        /// </summary>
        public override Dictionary<string, string> GetAttributes(Dictionary<string, string> xmlAttributes, ImportContext context)
        {
            Dictionary<string, string> attributes = new Dictionary<string, string>();
            if (xmlAttributes.ContainsKey("PasswordHash"))
            {
                attributes.Add("PasswordHash", xmlAttributes["PasswordHash"]);
            }
            else
            {
                // A missing hash is passed on as an empty string, which decodes to a zero-length
                // array.
                attributes.Add("PasswordHash", string.Empty);
            }

            if (xmlAttributes.ContainsKey("PasswordSalt"))
            {
                attributes.Add("PasswordSalt", xmlAttributes["PasswordSalt"]);
            }
            else
            {
                attributes.Add("PasswordSalt", string.Empty);
            }
            if (xmlAttributes.ContainsKey("PasswordModificationDate"))
            {
                attributes.Add("PasswordModificationDate", xmlAttributes["PasswordModificationDate"]);
            }

            return attributes;
        }
        /// <summary>
        /// Gets reference values as serialized from the XML.
        /// </summary>
        public override Dictionary<string, string> GetReferences(Dictionary<string, string> xmlReferences, ImportContext context)
        {
            Dictionary<string, string> references = new Dictionary<string, string>();
            return references;
        }
        public override void ReadChildEntities(EntityIdentifier entityIdentifier, ImportContext context)
        {
        }
        public override void RemoveChildren(EntityIdentifier entityIdentifier, ImportContext context, ReplicationPointInformation replicationPoint)
        {
        }
        /// <summary>
        /// Gives general access to setting values of common primitive concepts such as ARRAY OF CHAR(255)
        /// </summary>
        /// <param name="attributeName">Attribute to set.</param>
        /// <param name="attributeValue">Value to set. XmlConvert.ToXXX methods are to be applied depending what the attribute value is like.</param>
        /// <param name="context">Import configuration.</param>
        /// <param name="value">Output value: If null is the result, setting the value will be suspended.</param>
        /// <returns>True if the attribute name is valid and the result is not null.</returns>
        public override bool TryGetValue(string attributeName, string attributeValue, ImportContext context, out object value)
        {
            value = null;
            if (attributeName == "PasswordHash")
            {
                // Binary values arrive as Base64 text. The decoding here must stay the same as in
                // UpdateAttributes and the equality check.
                value = Convert.FromBase64String(attributeValue);
                return true;
            }
            if (attributeName == "PasswordSalt")
            {
                value = Convert.FromBase64String(attributeValue);
                return true;
            }
            if (attributeName == "PasswordModificationDate")
            {
                value = XmlConvert.ToDateTime(attributeValue, XmlDateTimeSerializationMode.Utc);
                return true;
            }

            return false;
        }

        public override IEnumerable<string> GetReferenceNames(ImportContext context)
        {
            return new List<string>
            {
            };
        }

        public override IEnumerable<string> GetAttributeNames(ImportContext context)
        {
            yield return "PasswordHash";
            yield return "PasswordSalt";
            yield return "PasswordModificationDate";
        }

        public override IEnumerable<string> GetSingleChildCollectionNames(ImportContext context)
        {
            return new List<string>();
        }

        /// <summary>
        /// Comparison of reference values in entity and reference values in import are different.
        /// </summary>
        /// <param name="context">Context containing the values which shall be reset.</param>
        public override void ResetRequiredReferences(PasswordHistory entity, ImportContext context)
        {
        }

        /// <summary>
        /// Overrides behavior to ensure all 'required' attributes are actually exported. Check RIAServices serverside update code
        /// VNextPublication and CurrentXml when exporting to xml from a VNextPublication.
        /// Except some data model exceptions, this method doesn't need to be overridden.
        /// </summary>
        public override void EnsureAttributeExists(Dictionary<string, string> attributes, ImportContext context)
        {
            base.EnsureAttributeExists(attributes, context);
        }

    }
}
