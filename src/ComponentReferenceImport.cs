using System.Collections.Generic;
using System.Xml;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
    /// <summary>
    /// Importer for ComponentReference entities. The only data it imports is the required
    /// "ComponentPackage" reference and the link to its owning parent. Identifiers are GUIDs
    /// written in XML form. Attributes, file streams and children are not used.
    /// </summary>
    public class ComponentReferenceImport : EntityImportBase<ComponentReference, ImportContext>
    {
        /// <summary>
        /// Updates the specified known required references.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="entityId">The entity's imported id.</param>
        /// <param name="oldId">The exported id of the entity.</param>
        /// <param name="parentEntity">The parent entity.</param>
        /// <param name="parentChildPropertyName">The import id of parent entity</param>
        /// <param name="references">The required references, that are available at import time.</param>
        /// <param name="xmlReader">The current XML Reader that may be used to build fallback dependency import lists.</param>
        /// <param name="elementImportMode">The import mode for the current entitity.</param>
        /// <param name="context">The current import context.</param>
        public override RequiredReferencesState UpdateRequiredReferences(
          ComponentReference entity,
          object entityId,
          string oldId,
          EntityIdentifier parentEntity,
          string parentChildPropertyName,
          Dictionary<string, string> references,
          XmlReader xmlReader,
          ElementImportMode elementImportMode,
          ImportContext context)
        {
            // With no "ComponentPackage" key the package is set to null below, so an absent
            // reference clears an existing one.
            IPackage componentPackage = null;
            if (references.ContainsKey("ComponentPackage"))
            {
                string key = references["ComponentPackage"];
                {
                    // When the reference fails the validity check, Resolved is returned and
                    // ComponentPackage is left unchanged, so an invalid key never blocks the
                    // import.
                    if (!CheckReferenceIsValid(entity, entityId, oldId, key, parentEntity, references, context))
                        return RequiredReferencesState.Resolved;

                    // Maps the exported package id to the package created in this import.
                    componentPackage = context.IPackageImportInstance.QueryNewEntityForOldId(key, context);

                    if (componentPackage == null)
                    {
                        // The package has not been saved yet, so this entity is queued on that key
                        // and Unresolved is returned. Its reference is filled in on a later pass,
                        // once the package exists.
                        context.AddDependentUnsavedEntity(key, oldId, parentEntity, parentChildPropertyName, elementImportMode, xmlReader);
                        return RequiredReferencesState.Unresolved;
                    }
                    // Once resolved, any earlier queue entry is dropped so the entity is not
                    // handled twice.
                    context.RemoveDependentUnsavedEntityIfExists(key, oldId, parentEntity, xmlReader);
                }
            }
            entity.ComponentPackage = componentPackage;
            return RequiredReferencesState.Resolved;
        }

        /// <summary>
        /// Updates the attributes.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="attributes">The attributes.</param>
        /// <param name="context">The current import context.</param>
        public override void UpdateAttributes(ComponentReference entity, Dictionary<string, string> attributes, ImportContext context)
        {
        }

        /// <summary>
        /// Reads the file stream reference with the specified fileName from the XML
        /// </summary>
        /// <param name="entity"></param>
        /// <param name="reader"></param>
        /// <param name="context"></param>
        public override void ReadFileStreamReference(ComponentReference entity, XmlReader reader, ImportContext context)
        {
        }

        /// <summary>
        /// Reads the file stream reference with the specified fileStream name and reference from the XML
        /// </summary>
        /// <param name="entity"></param>
        /// <param name="fileStreamColumnName"></param>
        /// <param name="reader"></param>
        /// <param name="context"></param>
        public override void UpdateFileStream(ComponentReference entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
        {
        }

        /// <summary>
        /// Updates the references.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="oldId">The old identifier.</param>
        /// <param name="references">The references.</param>
        /// <param name="removeReferences">Flag whether references should be removed.</param>
        /// <param name="context">The context.</param>
        public override void UpdateReferences(ComponentReference entity, string oldId, Dictionary<string, string> references, bool removeReferences, ImportContext context)
        {

        }

        /// <summary>
        /// Merges the child element.
        /// </summary>
        ///  <param name="xmlReader">The xml reader.</param>
        /// <param name="entityIdentifier">The entity identifier.</param>
        /// <param name="xmiId">The XMI id.</param>
        /// <param name="uuid">The UUID of the parent element.</param>
        /// <param name="ouid">The OUID of the parent element.</param>
        /// <param name="cuid">The CUID of the parent element.</param>
        /// <param name="context">The context</param>
        /// <param name="parentImportMode">The parent import Mode.</param>
        public override ChildMergeState MergeChildElement(XmlReader xmlReader, EntityIdentifier entityIdentifier, string xmiId, string uuid, string ouid, string cuid, ImportContext context, ElementImportMode parentImportMode)
        {
            // Children outside the configured entities namespace are left for other handlers.
            if (xmlReader.NamespaceURI != context.Configuration.EntitiesNamespace)
                return ChildMergeState.NotMerged;

            // An entity child without a type name is an error and stops the import, even though
            // this type merges no children.
            string typeName = GetEntityTypeName(xmlReader);
            if (typeName == null)
                throw new ImportException("Child entity must provide a type name.");


            // ComponentReference has no children, so every entity child is reported as not merged.
            return ChildMergeState.NotMerged;
        }

        /// <summary>
        /// Sets the parent.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="parent">The parent.</param>
        /// <param name="parentChildPropertyName">The import id of parent entity</param>
        /// <param name="context">The context.</param>
        public override void SetParent(ComponentReference entity, object parent, string parentChildPropertyName, ImportContext context)
        {
            // Each parent type is linked only when it arrives through "ComponentReferences"; any
            // other parent or property name is ignored silently and no parent is set.
            if (parent is DevelopmentTemplate && parentChildPropertyName == "ComponentReferences")
                entity.DevelopmentTemplate = (DevelopmentTemplate)parent;
            else if (parent is Release && parentChildPropertyName == "ComponentReferences")
                entity.Release = (Release)parent;
            else if (parent is Update && parentChildPropertyName == "ComponentReferences")
                entity.Update = (Update)parent;
            else if (parent is Patch && parentChildPropertyName == "ComponentReferences")
                entity.Patch = (Patch)parent;
        }

        /// <summary>
        /// Gets a value indicating whether [supports unique identifiers].
        /// </summary>
        /// <param name="context">The context.</param>
        public override bool SupportsUniqueIdentifiers(ImportContext context)
        {
            return true;
        }

        /// <summary>
        /// Sets the UUID.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="uuid">The UUID.</param>
        /// <param name="context">The context.</param>
        public override void SetUuid(ComponentReference entity, string uuid, ImportContext context)
        {
            // XmlConvert.ToGuid throws FormatException on text that is not a GUID. The Ouid and
            // Cuid setters below behave the same.
            entity.Uuid = System.Xml.XmlConvert.ToGuid(uuid);
        }

        /// <summary>
        /// Gets the UUID.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="context">The context.</param>
        public override string GetUuid(ComponentReference entity, ImportContext context)
        {
            // XmlConvert writes the GUID in the form ToGuid reads, so GetUuid and SetUuid
            // round-trip.
            return XmlConvert.ToString(entity.Uuid);
        }

        /// <summary>
        /// Sets the OUID.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="ouid">The OUID.</param>
        /// <param name="context">The context.</param>
        public override void SetOuid(ComponentReference entity, string ouid, ImportContext context)
        {
            entity.Ouid = System.Xml.XmlConvert.ToGuid(ouid);
        }

        /// <summary>
        /// Gets the OUID.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="context">The context.</param>
        public override string GetOuid(ComponentReference entity, ImportContext context)
        {
            return XmlConvert.ToString(entity.Ouid);
        }

        /// <summary>
        /// Sets the CUID.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="cuid">The CUID.</param>
        /// <param name="context">The context.</param>
        public override void SetCuid(ComponentReference entity, string cuid, ImportContext context)
        {
            entity.Cuid = System.Xml.XmlConvert.ToGuid(cuid);
        }

        /// <summary>
        /// Gets the CUID.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="context">The context.</param>
        public override string GetCuid(ComponentReference entity, ImportContext context)
        {
            return XmlConvert.ToString(entity.Cuid);
        }

        /// <summary>
        /// Sets the is stub.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="value">if set to <c>true</c> [value].</param>
        /// <param name="context">The context.</param>
        public override void SetIsStub(ComponentReference entity, bool value, ImportContext context)
        {
            entity.Stub = value;
        }

        /// <summary>
        /// Determines whether [is XMI child element] [the specified local name].
        /// </summary>
        /// <param name="localName">Name of the local.</param>
        /// <param name="context">The context.</param>
        public override bool IsXmiChildElement(string localName, ImportContext context)
        {
            return false;
        }

        /// <summary>
        /// Checks the equality on attributes.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="attributes">The attributes.</param>
        /// <param name="context">The context.</param>
        public override bool CheckEqualityOnAttributes(ComponentReference entity, Dictionary<string, string> attributes, ImportContext context)
        {
            // There are no attributes to compare, so attributes never make two references differ.
            return true;
        }

        /// <summary>
        /// Checks the equality on references.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="references">The references.</param>
        /// <param name="context">The context.</param>
        public override ComparisionState CheckEqualityOnReferences(ComponentReference entity, Dictionary<string, string> references, ImportContext context)
        {
            // Equal only when both sides agree: a reference is present on both sides and points to
            // the same package, or it is absent on both.
            if (references.ContainsKey("ComponentPackage"))
            {
                // An incoming reference that the stored entity lacks counts as a difference, even
                // before the id is resolved.
                if (entity.ComponentPackage == null)
                    return ComparisionState.NotEqual;
                var id = references["ComponentPackage"];
                // A null id in the XML skips the id comparison, so any stored package counts as
                // equal.
                if (id != null)
                {
                    var comparedEntity = context.IPackageImportInstance.QueryNewEntityForOldId(id, context);
                    // NotResolved, not NotEqual: the target package is not imported yet, so the
                    // comparison has to wait.
                    if (comparedEntity == null)
                        return ComparisionState.NotResolved;
                    // Packages are compared by database id after mapping the exported id, not by
                    // the key text.
                    if (entity.ComponentPackage.Id != comparedEntity.Id)
                        return ComparisionState.NotEqual;
                }
            }
            else
            {
                // No incoming reference but a stored package means the reference was removed.
                if (entity.ComponentPackage != null)
                    return ComparisionState.NotEqual;
            }

            return ComparisionState.Equal;
        }

        /// <summary>
        /// Performs the preliminary file stream check.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="reader">The reader.</param>
        /// <param name="context">The context.</param>
        public override ComparisionState PerformPreliminaryFileStreamCheck(ComponentReference entity, XmlReader reader, ImportContext context)
        {
            return ComparisionState.Equal;
        }

        /// <summary>
        /// Checks for equality on binarydata
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="fileStreamColumnName">Name of the filestream column.</param>
        /// <param name="reader">The reader.</param>
        /// <param name="context">The context.</param>
        public override bool CheckEqualityOnFileStreams(ComponentReference entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
        {
            return true;
        }

        /// <summary>
        /// Gets the attributes.
        /// </summary>
        /// <param name="xmlAttributes">The XML attributes.</param>
        /// <param name="context">The context.</param>
        public override Dictionary<string, string> GetAttributes(Dictionary<string, string> xmlAttributes, ImportContext context)
        {
            // Always empty, in step with the empty GetAttributeNames and the no-op
            // UpdateAttributes.
            Dictionary<string, string> attributes = new Dictionary<string, string>();
            return attributes;
        }

        /// <summary>
        /// Gets the references.
        /// </summary>
        /// <param name="xmlReferences">The XML references.</param>
        /// <param name="context">The context.</param>
        public override Dictionary<string, string> GetReferences(Dictionary<string, string> xmlReferences, ImportContext context)
        {
            Dictionary<string, string> references = new Dictionary<string, string>();
            // Only ComponentPackage is kept; any other XML reference is dropped.
            if (xmlReferences.ContainsKey("ComponentPackage"))
                references.Add("ComponentPackage", xmlReferences["ComponentPackage"]);
            return references;
        }

        /// <summary>
        /// Reads the child entities.
        /// </summary>
        /// <param name="entityIdentifier">The entity identifier.</param>
        /// <param name="context">The context.</param>
        public override void ReadChildEntities(EntityIdentifier entityIdentifier, ImportContext context)
        {
        }

        /// <summary>
        /// Removes the children.
        /// </summary>
        /// <param name="entityIdentifier">The entity identifier.</param>
        /// <param name="context">The context.</param>
        /// <param name="replicationPoint">The replication Point of the Baseline.</param>
        public override void RemoveChildren(EntityIdentifier entityIdentifier, ImportContext context, ReplicationPointInformation replicationPoint)
        {
        }

        /// <summary>
        /// Translates attribute representation to the value.
        /// </summary>
        /// <param name="attributeName">The name of the attribute</param>
        /// <param name="attributeValue">Value of the Attribute</param>
        /// <param name="context">The import context.</param>
        /// <param name="value">the translated value.</param>        
        public override bool TryGetValue(string attributeName, string attributeValue, ImportContext context, out object value)
        {
            value = null;
            // There are no attributes to translate, so every name fails.
            return false;
        }

        /// <summary>
        /// Returns the reference names
        /// </summary>
        /// <param name="context"> The Import context. </param>
        /// <returns> An Enumerator over the names of the references. </returns>
        public override IEnumerable<string> GetReferenceNames(ImportContext context)
        {
            // Must match the single key read by GetReferences and UpdateRequiredReferences.
            yield return "ComponentPackage";
        }

        /// <summary>
        /// Returns the attribute names of the entity
        /// </summary>
        /// <param name="context"> The Import context. </param>
        /// <returns> An Enumerator over the names of the attributes the entity has. </returns>
        public override IEnumerable<string> GetAttributeNames(ImportContext context)
        {
            return new List<string>();
        }

        /// <summary>
        /// Returns the names of the children which are embedded in single elements which are not merged on the parent.
        /// </summary>
        /// <param name="context"> The Import Context. </param>
        /// <returns> An Enumerator over the names of the children which are embedded in single elements. </returns>
        public override IEnumerable<string> GetSingleChildCollectionNames(ImportContext context)
        {
            return new List<string>();
        }

        public override void ResetRequiredReferences(ComponentReference entity, ImportContext context)
        {
            // Leaves the reference empty so UpdateRequiredReferences can set it again from the
            // XML.
            entity.ComponentPackage = default(IPackage);
        }
        public override void EnsureAttributeExists(Dictionary<string, string> attributes, ImportContext context)
        {
            base.EnsureAttributeExists(attributes, context);
        }
    }
}
