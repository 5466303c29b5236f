/*
 * Rebuilds element notifications from XMI and compares an existing notification with incoming
 * data, using two references and no attributes, file streams or children. ObservedElement is the
 * required reference: UpdateRequiredReferences either resolves it or defers the whole entity until
 * the target exists. ObservedState is optional: UpdateReferences sets it, or records it as missing
 * to be filled in later. The only parent link comes from a database user's "ElementNotifications"
 * collection. Incoming references are filtered by GetReferences to these two names before the
 * update and comparison methods read them.
 */
namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
    using System.Collections.Generic;
    using System.Xml;
    using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
#nullable enable

  using EC = Ixtevo.Objectif.Components.EntityComponent.Entities;

        /// <summary>
        /// Import class for ElementNotification.
        /// The base class contains generated code from the ModelAutoD add in which must not be changed.
        /// In this class implementations can be made according to the XmiExportImport.chm description.
        /// The following methods are already called when needed and must not be called from the implementation:
        /// UpdateAttributes, ReadFileStreamReference, UpdateFileStream and UpdateReferences.
        /// Standard inherited methods must be overridden with caution.
        /// Private members of generated classes must not be used from implemented code(depend on generation rules).
        /// </summary>
    public class ElementNotificationImport : EntityImportBase<EC.ElementNotification, ImportContext>
    {
        /// <summary>
        /// The result tells the caller whether the entity is ready. NotSet means the observed
        /// element has not been imported yet, so the entity is queued and ObservedElement is left
        /// untouched. Set means ObservedElement was assigned, which may be null, or that the
        /// reference failed validation.
        /// </summary>
        public override RequiredReferencesState UpdateRequiredReferences(EC.ElementNotification entity, object? entityId, string? oldId, EntityIdentifier? parentEntity, string? parentChildPropertyName, Dictionary<string, string?> references, XmlReader xmlReader, ElementImportMode elementImportMode, ImportContext context)
        {
            EC.IElement? observedElement = null;
            if (references.ContainsKey("ObservedElement"))
            {
                var referenceId = references["ObservedElement"];
                // When validation fails, the method returns Set immediately, without assigning
                // ObservedElement.
                if (!CheckReferenceIsValid(entity, entityId, oldId, referenceId, parentEntity, references, context))
                {
                    return RequiredReferencesState.Set;
                }

                // The old id from the file is mapped to the entity created for it during this
                // import; null means that element has not been saved yet.
                observedElement = context.IElementImportInstance.QueryNewEntityForOldId(referenceId, context);
                if (observedElement == null)
                {
                    // The reader and import mode are stored with the pending entry so the entity
                    // can be processed again once the referenced element exists.
                    context.AddDependentUnsavedEntity(referenceId, oldId, parentEntity, parentChildPropertyName, elementImportMode, xmlReader);
                    return RequiredReferencesState.NotSet;
                }

                // When the target resolves, any earlier deferral for this pair is dropped so the
                // entity is not processed twice.
                context.RemoveDependentUnsavedEntityIfExists(referenceId, oldId, parentEntity, xmlReader);
            }


            // When the file carries no "ObservedElement" key, this assignment clears any element
            // the entity already had.
            entity.ObservedElement = observedElement;
            return RequiredReferencesState.Set;
        }

        public override void UpdateAttributes(EC.ElementNotification entity, Dictionary<string, string> attributes, ImportContext context)
        {
            // No attributes
        }

        public override void ReadFileStreamReference(EC.ElementNotification entity, XmlReader reader, ImportContext context)
        {
            // No file streams
        }

        public override void UpdateFileStream(EC.ElementNotification entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
        {
            // No file streams
        }

        public override void UpdateReferences(EC.ElementNotification entity, string? oldId, Dictionary<string, string> references, bool removeReferences, ImportContext context)
        {
            if (references.ContainsKey("ObservedState"))
            {
                var referenceId = references["ObservedState"];

                // A key that is present but has a null id changes nothing, whereas a missing key
                // clears the value only when removeReferences is set.
                if (referenceId != null)
                {
                    var observedState = context.IStateImportInstance.QueryNewEntityForOldId(referenceId, context);
                    if (observedState != null)
                    {
                        entity.ObservedState = observedState;
                        return;
                    }

                    // When the target state has not been imported yet, the reference is recorded
                    // with its property name so it can be set later; ObservedState keeps its
                    // current value for now.
                    context.AddMissingReferenceAttribute(referenceId, entity, oldId, "ObservedState");
                }
            }
            else if (removeReferences)
            {
                // The state is cleared only when the caller asks for removal, so a partial
                // reference set does not erase existing links.
                entity.ObservedState = null;
            }
        }

        public override ChildMergeState MergeChildElement(XmlReader xmlReader, EntityIdentifier? entityIdentifier, string? xmiId, string? uuid, string? ouid, string? cuid, ImportContext context, ElementImportMode parentImportMode)
        {
            // Elements from other namespaces are skipped. For the entities namespace, a type name
            // is still required before the element is rejected as a child.
            if (xmlReader.NamespaceURI != context.Configuration.EntitiesNamespace)
            {
                // unknown namespace (skip)
                return ChildMergeState.Unmerged;
            }

            // An element without a type name aborts the import with an exception, even though a
            // named child would be left unmerged anyway.
            var name = GetEntityTypeName(xmlReader) ?? throw new ImportException("Child entity must provide a type name.");
            // No child elements allowed
            return ChildMergeState.Unmerged;
        }

        public override void SetParent(EC.ElementNotification entity, object parent, string? parentChildPropertyName, ImportContext context)
        {
            // The parent must be a database user and the property name must match; any other
            // parent is ignored without error.
            if (parent is EC.DatabaseUser && parentChildPropertyName == "ElementNotifications")
            {
                entity.DatabaseUserToNotify = (EC.DatabaseUser)parent;
            }
            else
            {
                // No parent
            }
        }

        public override bool SupportsUniqueIdentifiers(ImportContext context)
        {
            return true;
        }

        public override void SetUuid(EC.ElementNotification entity, string uuid, ImportContext context)
        {
            // XmlConvert.ToGuid throws a FormatException for text that is not a valid GUID, so
            // malformed identifiers stop the import here; the same applies to the Ouid and Cuid
            // setters.
            entity.Uuid = XmlConvert.ToGuid(uuid);
        }

        public override string GetUuid(EC.ElementNotification entity, ImportContext context)
        {
            return XmlConvert.ToString(entity.Uuid);
        }

        public override void SetOuid(EC.ElementNotification entity, string ouid, ImportContext context)
        {
            entity.Ouid = XmlConvert.ToGuid(ouid);
        }

        public override string GetOuid(EC.ElementNotification entity, ImportContext context)
        {
            return XmlConvert.ToString(entity.Ouid);
        }

        public override void SetCuid(EC.ElementNotification entity, string cuid, ImportContext context)
        {
            entity.Cuid = XmlConvert.ToGuid(cuid);
        }

        public override string GetCuid(EC.ElementNotification entity, ImportContext context)
        {
            return XmlConvert.ToString(entity.Cuid);
        }

        public override void SetIsStub(EC.ElementNotification entity, bool value, ImportContext context)
        {
            entity.Stub = value;
        }

        public override bool IsXmiChildElement(string localName, ImportContext context)
        {
            switch (localName)
            {
                default:
                    // No element name counts as an XMI child of a notification.
                    return false;
            }
        }

        public override bool CheckEqualityOnAttributes(EC.ElementNotification entity, Dictionary<string, string> attributes, ImportContext context)
        {
            // No attributes
            return true;
        }

        /// <summary>
        /// Checks ObservedElement first and then ObservedState, returning at the first difference.
        /// A key that is present with a null id counts as equal, provided the entity has some
        /// value. For example, if ObservedElement matches but ObservedState names an old id that is
        /// not yet imported, the result is ReferencedEntityMissing. If the key is absent while the
        /// entity holds a state, the result is NotEqual.
        /// </summary>
        public override ComparisionState CheckEqualityOnReferences(EC.ElementNotification entity, Dictionary<string, string> references, ImportContext context)
        {

            if (references.ContainsKey("ObservedElement"))
            {
                // When the key is present but the entity has no element, the result is NotEqual
                // even if the incoming id is null.
                if (entity.ObservedElement == null)
                {
                    return ComparisionState.NotEqual;
                }

                var referenceId = references["ObservedElement"];

                if (referenceId != null)
                {
                    var observedElement = context.IElementImportInstance.QueryNewEntityForOldId(referenceId, context);
                    if (observedElement == null)
                    {
                        return ComparisionState.ReferencedEntityMissing;
                    }

                    // Entities are compared by their Id, not by reference identity.
                    if (entity.ObservedElement.Id != observedElement.Id)
                    {
                        return ComparisionState.NotEqual;
                    }
                }

                // No reference id
            }
            else if (entity.ObservedElement != null)
            {
                // When the file has no reference but the entity still has one, they differ.
                return ComparisionState.NotEqual;
            }

            if (references.ContainsKey("ObservedState"))
            {
                if (entity.ObservedState == null)
                {
                    return ComparisionState.NotEqual;
                }

                var referenceId = references["ObservedState"];

                if (referenceId != null)
                {
                    var observedState = context.IStateImportInstance.QueryNewEntityForOldId(referenceId, context);
                    if (observedState == null)
                    {
                        return ComparisionState.ReferencedEntityMissing;
                    }

                    if (entity.ObservedState.Id != observedState.Id)
                    {
                        return ComparisionState.NotEqual;
                    }
                }

                // No reference id
            }
            else if (entity.ObservedState != null)
            {
                return ComparisionState.NotEqual;
            }


            // Reached only when both references matched or were legitimately absent.
            return ComparisionState.Equal;
        }

        public override ComparisionState PerformPreliminaryFileStreamCheck(EC.ElementNotification entity, XmlReader reader, ImportContext context)
        {
            // No file streams
            return ComparisionState.Equal;
        }

        public override bool CheckEqualityOnFileStreams(EC.ElementNotification entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
        {
            // No file streams
            return true;
        }

        public override Dictionary<string, string?> GetAttributes(Dictionary<string, string?> xmlAttributes, ImportContext context)
        {
            var dict = new Dictionary<string, string?>();
            // No attributes
            return dict;
        }

        public override Dictionary<string, string?> GetReferences(Dictionary<string, string?> xmlReferences, ImportContext context)
        {
            // Only the two known reference names are copied. Other entries are dropped, and null
            // ids are kept so that the update methods can tell "present but empty" apart from
            // "absent".
            var dict = new Dictionary<string, string?>();

            // No multi valued references
            if (xmlReferences.ContainsKey("ObservedElement"))
            {
                dict.Add("ObservedElement", xmlReferences["ObservedElement"]);
            }


            if (xmlReferences.ContainsKey("ObservedState"))
            {
                dict.Add("ObservedState", xmlReferences["ObservedState"]);
            }

            return dict;
        }

        public override void ReadChildEntities(EntityIdentifier? entityIdentifier, ImportContext context)
        {
            // No children
        }

        public override void RemoveChildren(EntityIdentifier? entityIdentifier, ImportContext context, ReplicationPointInformation replicationPoint)
        {
            // No children
        }

        public override bool TryGetValue(string attributeName, string attributeValue, ImportContext context, out object? value)
        {
            // No attribute value is converted here, so every name reports failure with a null
            // value.
            value = null;
            return false;
        }

        public override IEnumerable<string> GetReferenceNames(ImportContext context)
        {
            // These names match the keys that GetReferences keeps and that the update and
            // comparison methods read.
            yield return "ObservedElement";
            yield return "ObservedState";
        }

        public override IEnumerable<string> GetAttributeNames(ImportContext context)
        {
            return new List<string> { };
        }

        public override IEnumerable<string> GetSingleChildCollectionNames(ImportContext context)
        {
            return new List<string>{
                  };
        }

        public override void ResetRequiredReferences(EC.ElementNotification entity, ImportContext context)
        {
            // Only the required reference is reset, the one UpdateRequiredReferences assigns;
            // ObservedState keeps its value.
            entity.ObservedElement = null;
        }

        public override void EnsureAttributeExists(Dictionary<string, string> attributes, ImportContext context)
        {
            // No notification-specific attributes exist, so the base check is used unchanged.
            base.EnsureAttributeExists(attributes, context);
        }
    }
}
