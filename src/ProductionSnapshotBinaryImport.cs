
/*
 * Imports production snapshot binary entities from XML in the shape the matching exporter writes.
 * The entity carries no plain attributes or references, only four optional binary streams, three
 * GUID identifiers, a stub flag and a parent snapshot. ReadFileStreamReference either deletes a
 * stream whose element is marked nil or registers the element's Id with the context.
 * UpdateFileStream decodes a Base64 payload into the named stream.
 * PerformPreliminaryFileStreamCheck and CheckEqualityOnFileStreams decide whether incoming streams
 * differ from the stored ones. The ConflictsUseNewVersion, ReplicationUseNewVersion and
 * ReplicationConflictsUseNewVersion modes suppress every stream write and delete.
 */
namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Xml;
    using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;

    public class ProductionSnapshotBinaryImport : EntityImportBase<ProductionSnapshotBinary, ImportContext>
    {
        /// <summary>
        /// Returns AttributeReferencesImported at once, because the entity has no reference
        /// attributes to resolve; none of the arguments are read.
        /// </summary>
        public override RequiredReferencesState UpdateRequiredReferences(ProductionSnapshotBinary entity, Object entityId, String oldId, EntityIdentifier parentEntity, String parentChildPropertyName, Dictionary<string, string> references, XmlReader xmlReader, ElementImportMode elementImportMode, ImportContext context)
        {
            return RequiredReferencesState.AttributeReferencesImported;
        }

        /// <summary>
        /// Empty, because the entity declares no plain attributes (see GetAttributeNames), so there
        /// is nothing to apply.
        /// </summary>
        public override void UpdateAttributes(ProductionSnapshotBinary entity, Dictionary<string, string> attributes, ImportContext context)
        {
        }

        /// <summary>
        /// Dispatches on the element name the exporter writes. An unknown name falls out of the
        /// switch and changes nothing.
        /// </summary>
        public override void ReadFileStreamReference(ProductionSnapshotBinary entity, XmlReader reader, ImportContext context)
        {
            // The nil flag is read once, before the switch, because every case branches on it
            // first.
            bool isNil = reader.IsNilAttributeSet();
            switch (reader.LocalName)
            {
                case "ProductImage":
                    if (isNil)
                    {
                        // Deletion happens only when the import mode is not one of the three
                        // UseNewVersion modes. In those three modes the existing stream is kept.
                        if (context.Configuration.ImportMode != ImportMode.ConflictsUseNewVersion && context.Configuration.ImportMode != ImportMode.ReplicationUseNewVersion && context.Configuration.ImportMode != ImportMode.ReplicationConflictsUseNewVersion)
                            entity.DeleteProductImageFileStream();
                    }
                    else
                    {
                        // Outside the three UseNewVersion modes, the element's Id is registered
                        // under this entity and the ProductImage column name. Inside them,
                        // reader.ReadBase64 is called instead and nothing is registered.
                        if (context.Configuration.ImportMode != ImportMode.ConflictsUseNewVersion && context.Configuration.ImportMode != ImportMode.ReplicationUseNewVersion && context.Configuration.ImportMode != ImportMode.ReplicationConflictsUseNewVersion)
                            context.FileStreamInformation.AddFileStream(reader.GetAttribute("Id"), EntityIdentifier.CreateFromEntity(entity, context), "ProductImage");
                        else
                            reader.ReadBase64();
                    }
                    break;

                // This case and the next two repeat the ProductImage logic for the other streams,
                // each with its own Exist and Delete methods and its own column name.
                case "WixClientOutput":
                    if (isNil)
                    {
                        if (context.Configuration.ImportMode != ImportMode.ConflictsUseNewVersion && context.Configuration.ImportMode != ImportMode.ReplicationUseNewVersion && context.Configuration.ImportMode != ImportMode.ReplicationConflictsUseNewVersion)
                            entity.DeleteWixClientOutputFileStream();
                    }
                    else
                    {
                        if (context.Configuration.ImportMode != ImportMode.ConflictsUseNewVersion && context.Configuration.ImportMode != ImportMode.ReplicationUseNewVersion && context.Configuration.ImportMode != ImportMode.ReplicationConflictsUseNewVersion)
                            context.FileStreamInformation.AddFileStream(reader.GetAttribute("Id"), EntityIdentifier.CreateFromEntity(entity, context), "WixClientOutput");
                        else
                            reader.ReadBase64();
                    }
                    break;

                case "WixServerOutput":
                    if (isNil)
                    {
                        if (context.Configuration.ImportMode != ImportMode.ConflictsUseNewVersion && context.Configuration.ImportMode != ImportMode.ReplicationUseNewVersion && context.Configuration.ImportMode != ImportMode.ReplicationConflictsUseNewVersion)
                            entity.DeleteWixServerOutputFileStream();
                    }
                    else
                    {
                        if (context.Configuration.ImportMode != ImportMode.ConflictsUseNewVersion && context.Configuration.ImportMode != ImportMode.ReplicationUseNewVersion && context.Configuration.ImportMode != ImportMode.ReplicationConflictsUseNewVersion)
                            context.FileStreamInformation.AddFileStream(reader.GetAttribute("Id"), EntityIdentifier.CreateFromEntity(entity, context), "WixServerOutput");
                        else
                            reader.ReadBase64();
                    }
                    break;

                case "WixWebClientOutput":
                    if (isNil)
                    {
                        if (context.Configuration.ImportMode != ImportMode.ConflictsUseNewVersion && context.Configuration.ImportMode != ImportMode.ReplicationUseNewVersion && context.Configuration.ImportMode != ImportMode.ReplicationConflictsUseNewVersion)
                            entity.DeleteWixWebClientOutputFileStream();
                    }
                    else
                    {
                        if (context.Configuration.ImportMode != ImportMode.ConflictsUseNewVersion && context.Configuration.ImportMode != ImportMode.ReplicationUseNewVersion && context.Configuration.ImportMode != ImportMode.ReplicationConflictsUseNewVersion)
                            context.FileStreamInformation.AddFileStream(reader.GetAttribute("Id"), EntityIdentifier.CreateFromEntity(entity, context), "WixWebClientOutput");
                        else
                            reader.ReadBase64();
                    }
                    break;
            }
        }

        /// <summary>
        /// Writes a Base64 payload into the stream named by fileStreamColumnName, opened for
        /// writing through GetFileStream. A column name outside the four known ones is ignored.
        /// </summary>
        public override void UpdateFileStream(ProductionSnapshotBinary entity, String fileStreamColumnName, XmlReader reader, ImportContext context)
        {
            switch (fileStreamColumnName)
            {
                case "ProductImage":
                    // In the three UseNewVersion modes the write is skipped, and nothing is read
                    // from the reader.
                    if (context.Configuration.ImportMode != ImportMode.ConflictsUseNewVersion && context.Configuration.ImportMode != ImportMode.ReplicationUseNewVersion && context.Configuration.ImportMode != ImportMode.ReplicationConflictsUseNewVersion)
                        using (Stream fileStream = entity.GetFileStream("ProductImage", false, FileAccess.Write))
                            reader.ReadBase64ToStream(fileStream);
                    break;
                case "WixClientOutput":
                    if (context.Configuration.ImportMode != ImportMode.ConflictsUseNewVersion && context.Configuration.ImportMode != ImportMode.ReplicationUseNewVersion && context.Configuration.ImportMode != ImportMode.ReplicationConflictsUseNewVersion)
                        using (Stream fileStream = entity.GetFileStream("WixClientOutput", false, FileAccess.Write))
                            reader.ReadBase64ToStream(fileStream);
                    break;
                case "WixServerOutput":
                    if (context.Configuration.ImportMode != ImportMode.ConflictsUseNewVersion && context.Configuration.ImportMode != ImportMode.ReplicationUseNewVersion && context.Configuration.ImportMode != ImportMode.ReplicationConflictsUseNewVersion)
                        using (Stream fileStream = entity.GetFileStream("WixServerOutput", false, FileAccess.Write))
                            reader.ReadBase64ToStream(fileStream);
                    break;
                case "WixWebClientOutput":
                    if (context.Configuration.ImportMode != ImportMode.ConflictsUseNewVersion && context.Configuration.ImportMode != ImportMode.ReplicationUseNewVersion && context.Configuration.ImportMode != ImportMode.ReplicationConflictsUseNewVersion)
                        using (Stream fileStream = entity.GetFileStream("WixWebClientOutput", false, FileAccess.Write))
                            reader.ReadBase64ToStream(fileStream);
                    break;
                    
            }
            
        }

        public override void UpdateReferences(ProductionSnapshotBinary entity, String oldId, Dictionary<string, string> references, Boolean removeReferences, ImportContext context)
        {
        }

        /// <summary>
        /// Never claims a child element. Elements outside the configured entities namespace return
        /// Inconclusive. Elements inside it must name a type, or an ImportException is thrown, yet
        /// they still end as Inconclusive because the switch has only a default case.
        /// </summary>
        public override ChildMergeState MergeChildElement(XmlReader xmlReader, EntityIdentifier entityIdentifier, string xmiId, string uuid, string ouid, string cuid, ImportContext context, ElementImportMode parentImportMode)
        {
            if (xmlReader.NamespaceURI != context.Configuration.EntitiesNamespace)
                return ChildMergeState.Inconclusive;
            String typeName = GetEntityTypeName(xmlReader);
            // The type-name check runs before the switch, so a nameless element in the entities
            // namespace fails the import even though no case would use the name.
            if (typeName == null)
                throw new ImportException("Child entity must provide a type name.");
            switch (xmlReader.LocalName)
            {
                
                default:
                    return ChildMergeState.Inconclusive;
            }
        }

        /// <summary>
        /// Attaches the parent only when it is a ProductionSnapshot and the property name is
        /// "ProductionSnapshotBinary", the name the exporter's MarkDependencies records. Any other
        /// parent is ignored without an error.
        /// </summary>
        public override void SetParent(ProductionSnapshotBinary entity, object parent, String parentChildPropertyName, ImportContext context)
        {
            if (parent is ProductionSnapshot && parentChildPropertyName == "ProductionSnapshotBinary")
                entity.ProductionSnapshot = (ProductionSnapshot)parent;
        }

        /// <summary>
        /// Reports support for unique identifiers, which this class backs with the GUID-valued
        /// Uuid, Ouid and Cuid setters and getters below.
        /// </summary>
        public override bool SupportsUniqueIdentifiers(ImportContext context)
        {
            return true;
        }

        /// <summary>
        /// XmlConvert.ToGuid throws a FormatException for text that is not a GUID, so a malformed
        /// value aborts the call rather than storing anything; SetOuid and SetCuid behave the same
        /// way.
        /// </summary>
        public override void SetUuid(ProductionSnapshotBinary entity, String uuid, ImportContext context)
        {
            entity.Uuid = XmlConvert.ToGuid(uuid);
        }

        public override String GetUuid(ProductionSnapshotBinary entity, ImportContext context)
        {
            return XmlConvert.ToString(entity.Uuid);
        }

        public override void SetOuid(ProductionSnapshotBinary entity, String ouid, ImportContext context)
        {
            entity.Ouid = XmlConvert.ToGuid(ouid);
        }

        public override String GetOuid(ProductionSnapshotBinary entity, ImportContext context)
        {
            return XmlConvert.ToString(entity.Ouid);
        }

        public override void SetCuid(ProductionSnapshotBinary entity, String cuid, ImportContext context)
        {
            entity.Cuid = XmlConvert.ToGuid(cuid);
        }

        public override String GetCuid(ProductionSnapshotBinary entity, ImportContext context)
        {
            return XmlConvert.ToString(entity.Cuid);
        }

        public override void SetIsStub(ProductionSnapshotBinary entity, Boolean value, ImportContext context)
        {
            entity.Stub = value;
        }

        /// <summary>
        /// No element name counts as an XMI child, which matches MergeChildElement never claiming a
        /// child.
        /// </summary>
        public override bool IsXmiChildElement(String localName, ImportContext context)
        {
            return false;
        }

        /// <summary>
        /// With no attributes to compare, attribute equality always holds.
        /// </summary>
        public override bool CheckEqualityOnAttributes(ProductionSnapshotBinary entity, Dictionary<string, string> attributes, ImportContext context)
        {
            return true;
        }

        /// <summary>
        /// With no references, the reference comparison always reports Equal.
        /// </summary>
        public override ComparisionState CheckEqualityOnReferences(ProductionSnapshotBinary entity, Dictionary<string, string> references, ImportContext context)
        {
            return ComparisionState.Equal;
        }

        /// <summary>
        /// Gives a per-element verdict without reading any payload. A nil element against an
        /// existing stream is Different. A nil element against a missing stream falls through to
        /// Equal. A non-nil element is registered and reported as Undetermined, because its content
        /// is not compared here.
        /// </summary>
        public override ComparisionState PerformPreliminaryFileStreamCheck(ProductionSnapshotBinary entity, XmlReader reader, ImportContext context)
        {
            bool isNil = reader.IsNilAttributeSet();
            switch (reader.LocalName)
            {
                case "ProductImage":
                    if (isNil)
                    {
                        if (entity.ExistProductImageFileStream())
                            return ComparisionState.Different;
                        // Breaking here instead of returning lets the case where both sides lack
                        // the stream reach the Equal result at the end.
                        break;
                    }
                    else
                    {
                        // This registration happens in every import mode, unlike the registration
                        // in ReadFileStreamReference.
                        context.FileStreamInformation.AddFileStream(reader.GetAttribute("Id"), EntityIdentifier.CreateFromEntity(entity, context), "ProductImage");
                        return ComparisionState.Undetermined;
                    }
                    
                case "WixClientOutput":
                    if (isNil)
                    {
                        if (entity.ExistWixClientOutputFileStream())
                            return ComparisionState.Different;
                        break;
                    }
                    else
                    {
                        context.FileStreamInformation.AddFileStream(reader.GetAttribute("Id"), EntityIdentifier.CreateFromEntity(entity, context), "WixClientOutput");
                        return ComparisionState.Undetermined;
                    }
                    
                case "WixServerOutput":
                    if (isNil)
                    {
                        if (entity.ExistWixServerOutputFileStream())
                            return ComparisionState.Different;
                        break;
                    }
                    else
                    {
                        context.FileStreamInformation.AddFileStream(reader.GetAttribute("Id"), EntityIdentifier.CreateFromEntity(entity, context), "WixServerOutput");
                        return ComparisionState.Undetermined;
                    }
                    
                case "WixWebClientOutput":
                    if (isNil)
                    {
                        if (entity.ExistWixWebClientOutputFileStream())
                            return ComparisionState.Different;
                        break;
                    }
                    else
                    {
                        context.FileStreamInformation.AddFileStream(reader.GetAttribute("Id"), EntityIdentifier.CreateFromEntity(entity, context), "WixWebClientOutput");
                        return ComparisionState.Undetermined;
                    }
                    
                // Unknown element names count as Equal.
                default:
                    break;
            }
            return ComparisionState.Equal;
        }

        /// <summary>
        /// Compares an incoming payload with the stored stream for one column. A missing stored
        /// stream or a mismatch from CompareValueElements gives false, and an unknown column gives
        /// true.
        /// </summary>
        public override bool CheckEqualityOnFileStreams(ProductionSnapshotBinary entity, String fileStreamColumnName, XmlReader reader, ImportContext context)
        {
            switch (fileStreamColumnName)
            {
                    
                case "ProductImage":
                    // The stored stream is opened read-only and disposed after the comparison. A
                    // null stream is treated as not equal to any incoming payload.
                    using (Stream stream = entity.GetProductImageFileStream(FileAccess.Read))
                        if (stream == null || !CompareValueElements(reader, stream)) return false;
                    break;
                    
                case "WixClientOutput":
                    using (Stream stream = entity.GetWixClientOutputFileStream(FileAccess.Read))
                        if (stream == null || !CompareValueElements(reader, stream)) return false;
                    break;
                    
                case "WixServerOutput":
                    using (Stream stream = entity.GetWixServerOutputFileStream(FileAccess.Read))
                        if (stream == null || !CompareValueElements(reader, stream)) return false;
                    break;
                    
                case "WixWebClientOutput":
                    using (Stream stream = entity.GetWixWebClientOutputFileStream(FileAccess.Read))
                        if (stream == null || !CompareValueElements(reader, stream)) return false;
                    break;
                    
                default:
                    break;
            }
            return true;
        }
        /// <summary>
        /// Returns a new empty dictionary whatever xmlAttributes holds, so no XML attribute is
        /// passed on as an entity attribute.
        /// </summary>
        public override Dictionary<string, string> GetAttributes(Dictionary<string, string> xmlAttributes, ImportContext context)
        {
            return new Dictionary<String, String>();
        }
        /// <summary>
        /// Likewise returns a new empty dictionary, so no reference from the XML is kept.
        /// </summary>
        public override Dictionary<string, string> GetReferences(Dictionary<string, string> xmlReferences, ImportContext context)
        {
            return new Dictionary<String, String>();
        }
        public override void ReadChildEntities(EntityIdentifier entityIdentifier, ImportContext context)
        {
        }

        public override void RemoveChildren(EntityIdentifier entityIdentifier, ImportContext context, ReplicationPointInformation replicationPoint)
        {
        }
        /// <summary>
        /// No attribute can be converted: value is set to null and false is returned for every
        /// name.
        /// </summary>
        public override bool TryGetValue(string attributeName, string attributeValue, ImportContext context, out object value)
        {
            value = null;
            return false;
        }

        /// <summary>
        /// Returns an empty list, as do GetAttributeNames and GetSingleChildCollectionNames below:
        /// the entity declares no references, attributes or single-child collections.
        /// </summary>
        public override IEnumerable<string> GetReferenceNames(ImportContext context)
        {
            return new List<String> {};
        }

        public override IEnumerable<string> GetAttributeNames(ImportContext context)
        {
            return new List<String> {};
        }

        public override IEnumerable<string> GetSingleChildCollectionNames(ImportContext context)
        {
            return new List<String> {};
        }

        public override void ResetRequiredReferences(ProductionSnapshotBinary entity, ImportContext context)
        {
        }
        /// <summary>
        /// Defers entirely to the base implementation; this override adds no checks of its own.
        /// </summary>
        public override void EnsureAttributeExists(Dictionary<string, string> attributes, ImportContext context)
        {
            base.EnsureAttributeExists(attributes, context);
        }
    }
}
