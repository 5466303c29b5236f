/*
 * Imports IEnumeration entities from XML during a merge. It reads attribute and reference
 * dictionaries, compares them with the stored entity, writes changed values, and handles children,
 * file streams and identifiers. Most operations first call context.ITypeImportInstance, which
 * covers the members the entity shares with its base type. This class then adds four attributes of
 * its own: Note, MddId, AccessType and Specifiers. For those it does the parsing, defaulting,
 * equality checks and name listing. Revision lookups through the NHibernate session decide whether
 * the target was modified and supply the last revision id, and Initialize records deleted entities
 * before merging when the source wins conflicts.
 */
namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
    using System;
    using System.Xml;
    using System.Collections.Generic;

    using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
    using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
    using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;

    /// <summary>
    /// The four own attributes appear in GetAttributes, TryGetValue, UpdateAttributes,
    /// CheckEqualityOnAttributes and GetAttributeNames, each with the same name string and
    /// conversion. Adding or changing one attribute means editing all five, or values will be
    /// parsed in one place and ignored or mismatched in another.
    /// </summary>
    public class IEnumerationImport: EntityImportBase<IEnumeration, ImportContext>
    {
        /// <summary>
        /// The delegate alone decides the result, since this type contributes no required
        /// references of its own. Any state other than Complete, whatever enum value the delegate
        /// used, is collapsed to Incomplete.
        /// </summary>
        public override RequiredReferencesState UpdateRequiredReferences(
            IEnumeration entity,
            object entityId, string oldId,
            EntityIdentifier parentEntity, string parentChildPropertyName,
            Dictionary<string, string> references, XmlReader xmlReader, ElementImportMode elementImportMode,
            ImportContext context)
        {
            RequiredReferencesState requiredReferencesState;

            requiredReferencesState = context.ITypeImportInstance.UpdateRequiredReferences(entity, entityId, oldId, parentEntity, parentChildPropertyName, references, xmlReader, elementImportMode, context);

            if (requiredReferencesState == RequiredReferencesState.Complete)
            {
                return RequiredReferencesState.Complete;
            }

            return RequiredReferencesState.Incomplete;
        }

        /// <summary>
        /// The delegate writes the inherited attributes first, then the four own attributes follow
        /// the same rule. If an attribute is not ignored, a present value is parsed and stored, and
        /// an absent one resets the property to null or its type default instead of keeping the old
        /// value. Example: attributes without "Specifiers" sets Specifiers to 0.
        /// </summary>
        public override void UpdateAttributes(IEnumeration entity, Dictionary<string, string> attributes, ImportContext context)
        {
            context.ITypeImportInstance.UpdateAttributes(entity, attributes, context);

            // The ignore list is computed once and reused for every attribute. A property is
            // written only when ExecuteAttributeMerge allows its name against this list, so an
            // ignored attribute keeps the target's value even when the source differs.
            IList<string> attributesToIgnoreByUpdate = this.GetAttributesToIgnoreByUpdate(entity, context);
            const string NoteName = "Note";

            if(this.ExecuteAttributeMerge(NoteName, attributesToIgnoreByUpdate))
            {
                if (attributes.ContainsKey(NoteName) == true)
                {
                    entity.Note = attributes[NoteName];
                }
                else
                {
                    // A missing Note becomes null, not an empty string; CheckEqualityOnAttributes
                    // applies the same rule, so the two stay consistent.
                    entity.Note = null;
                }
            }
            const string MddIdName = "MddId";

            if(this.ExecuteAttributeMerge(MddIdName, attributesToIgnoreByUpdate))
            {
                if (attributes.ContainsKey(MddIdName) == true)
                {
                    // XmlConvert.ToGuid throws FormatException for text that is not a valid Guid,
                    // which aborts this update.
                    entity.MddId = XmlConvert.ToGuid(attributes[MddIdName]);
                }
                else
                {
                    entity.MddId = default(Guid);
                }
            }
            const string AccessTypeName = "AccessType";

            if(this.ExecuteAttributeMerge(AccessTypeName, attributesToIgnoreByUpdate))
            {
                if (attributes.ContainsKey(AccessTypeName) == true)
                {
                    // The enum text goes through the context's XmlEnumConvert rather than
                    // Enum.Parse, so the accepted spellings are whatever that converter maps.
                    entity.AccessType = context.XmlEnumConvert.ToEnum<AccessRight>(attributes[AccessTypeName]);
                }
                else
                {
                    entity.AccessType = default(AccessRight);
                }
            }
            const string SpecifiersName = "Specifiers";

            if(this.ExecuteAttributeMerge(SpecifiersName, attributesToIgnoreByUpdate))
            {
                if (attributes.ContainsKey(SpecifiersName) == true)
                {
                    // XmlConvert.ToInt64 throws FormatException for non-numeric text and
                    // OverflowException for values outside the long range.
                    entity.Specifiers = XmlConvert.ToInt64(attributes[SpecifiersName]);
                }
                else
                {
                    entity.Specifiers = default(Int64);
                }
            }
        }

        /// <summary>
        /// This class reads no file-stream references of its own; the delegate handles all of them.
        /// </summary>
        public override void ReadFileStreamReference(
            IEnumeration entity, XmlReader reader,
            ImportContext context)
        {
            context.ITypeImportInstance.ReadFileStreamReference(entity, reader, context);
        }

        /// <summary>
        /// Updates a filestream column of an entity.
        /// </summary>
        /// <param name="entity">The import .NET object.</param>
        /// <param name="fileStreamColumnName">The filestream column name.</param>
        /// <param name="reader">XmlReader is positioned at the element's root containing the filestream content.</param>
        /// <param name="context">The merge context.</param>
        public override void UpdateFileStream(
            IEnumeration entity, string fileStreamColumnName,
            XmlReader reader,
            ImportContext context)
        {
            context.ITypeImportInstance.UpdateFileStream(entity, fileStreamColumnName, reader, context);
        }

        public override void UpdateReferences(IEnumeration entity, string oldId, Dictionary<string, string> references, bool removeReferences, ImportContext context)
        {
            context.ITypeImportInstance.UpdateReferences(entity, oldId, references, removeReferences, context);
        }

        /// <summary>
        /// The delegate always goes first. Merged or UnexpectedEntityType from it is returned
        /// unchanged. Otherwise, an element outside the entities namespace is UnknownElement, and
        /// one inside it must carry a type name. The switch matches no local names, so any element
        /// the delegate did not merge ends as UnknownElement.
        /// </summary>
        public override ChildMergeState MergeChildElement(XmlReader xmlReader, EntityIdentifier entityIdentifier, string xmiId, string uuid, string ouid, string cuid, ImportContext context, ElementImportMode parentImportMode)
        {
            ChildMergeState childMergeState;
            childMergeState = context.ITypeImportInstance.MergeChildElement(xmlReader, entityIdentifier, xmiId, uuid, ouid, cuid, context, parentImportMode);

            if ((childMergeState == ChildMergeState.Merged) || (childMergeState == ChildMergeState.UnexpectedEntityType))
            {
                return childMergeState;
            }

            // The namespace check runs before the type-name check, so foreign elements are
            // reported as unknown and never raise the exception below.
            if (xmlReader.NamespaceURI != context.Configuration.EntitiesNamespace) 
            {
                return ChildMergeState.UnknownElement;
            }

            // An entities-namespace child without a type name aborts the import with
            // ImportException rather than being skipped.
            if (this.GetEntityTypeName(xmlReader) == null)
            {
                throw new ImportException("Child entity must provide a type name.");
            }

            switch (xmlReader.LocalName)
            {
            }

            return ChildMergeState.UnknownElement;
        }

        /// <summary>
        /// Sets the parent .Net object of a child .NET object.
        /// </summary>
        /// <remarks>
        /// It must be ensured that both parent and child .Net objects are attached to every NHibernate session.
        /// </remarks>
        /// <param name="entity">The child entity.</param>
        /// <param name="parent">The parent entity.</param>
        /// <param name="parentChildPropertyName">The property name of the particular child.</param>
        /// <param name="context"></param>
        public override void SetParent(IEnumeration entity, object parent, string parentChildPropertyName, ImportContext context)
        {
            context.ITypeImportInstance.SetParent(entity, parent, parentChildPropertyName, context);
        }

        /// <summary>
        /// Indicates whether .NET objects have a Uuid, Ouid and Cuid property.
        /// </summary>
        /// <param name="context"></param>
        /// <returns>true if .NET objects have a Uuid, Ouid and Cuid property, otherwise false.</returns>
        public override bool SupportsUniqueIdentifiers(ImportContext context)
        {
            return context.ITypeImportInstance.SupportsUniqueIdentifiers(context);
        }

        /// <summary>
        /// Sets the uuid of the import .NET object.
        /// </summary>
        /// <param name="entity">The import .NET object.</param>
        /// <param name="uuid">The Uuid string.</param>
        /// <param name="context"></param>
        public override void SetUuid(IEnumeration entity, string uuid, ImportContext context)
        {
            context.ITypeImportInstance.SetUuid(entity, uuid, context);
        }

        /// <summary>
        /// Gets the uuid of the import .NET object.
        /// </summary>
        /// <param name="entity">The .NET object.</param>
        /// <param name="context"></param>
        /// <returns>The Uuid of the object or <code>null</code> if the Uuid is not set.</returns>
        public override string GetUuid(IEnumeration entity, ImportContext context)
        {
            return context.ITypeImportInstance.GetUuid(entity, context);
        }

        /// <summary>
        /// Sets the Ouid of the import .NET object.
        /// </summary>
        /// <param name="entity">The import .NET object.</param>
        /// <param name="ouid">The parent Uuid string.</param>
        /// <param name="context"></param>
        public override void SetOuid(IEnumeration entity, string ouid, ImportContext context)
        {
            context.ITypeImportInstance.SetOuid(entity, ouid, context);
        }

        /// <summary>
        /// Gets the Ouid of the import .NET object.
        /// </summary>
        /// <param name="entity">The .NET object.</param>
        /// <param name="context"></param>
        /// <returns>The parent Uuid of the object or <code>null</code> if the parent Uuid is not set.</returns>
        public override string GetOuid(IEnumeration entity, ImportContext context)
        {
            return context.ITypeImportInstance.GetOuid(entity, context);
        }

        /// <summary>
        /// Sets the Cuid of the import .NET object.
        /// </summary>
        /// <param name="entity">The import .NET object.</param>
        /// <param name="cuid">The child Uuid string.</param>
        /// <param name="context"></param>
        public override void SetCuid(IEnumeration entity, string cuid, ImportContext context)
        {
            context.ITypeImportInstance.SetCuid(entity, cuid, context);
        }

        /// <summary>
        /// Gets the Cuid of the import .NET object.
        /// </summary>
        /// <param name="entity">The .NET object.</param>
        /// <param name="context"></param>
        /// <returns>The child Uuid of the object or <code>null</code> if the child Uuid is not set.</returns>
        public override string GetCuid(IEnumeration entity, ImportContext context)
        {
            return context.ITypeImportInstance.GetCuid(entity, context);
        }

        /// <summary>
        /// Sets the object state of the import .NET object to deserialized, if value is true.
        /// </summary>
        /// <param name="entity"></param>
        /// <param name="value"></param>
        /// <param name="context"></param>
        public override void SetIsStub(IEnumeration entity, bool value, ImportContext context)
        {
            context.ITypeImportInstance.SetIsStub(entity, value, context);
        }

        /// <summary>
        /// Indicates whether an element with the provided local name represents a child of an element
        /// with the current entity import element type.
        /// </summary>
        /// <param name="localName">The local name used in the xml element name.</param>
        /// <param name="context"></param>
        /// <returns>true if element is a valid property element otherwise false.</returns>
        public override bool IsXmiChildElement(string localName, ImportContext context)
        {
            // This type declares no child elements of its own, so the answer is exactly the
            // delegate's.
            if(context.ITypeImportInstance.IsXmiChildElement(localName, context) == true)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Looks up the entity's revision recorded at the merge replication point and returns true
        /// only when its EntityVersion is lower than the entity's current Version. Example:
        /// recorded EntityVersion 3 and current Version 5 gives true, and equal versions give
        /// false. If no revision exists at that point, the method also returns false.
        /// </summary>
        public override bool CheckForModificationsOnTarget(
            IEnumeration entity,
            ImportContext context,
            ReplicationPointInformation mergeReplicationPoint)
        {
            IEnumerationRevision revisionAtMergePoint = entity.GetRevisionByRevisionPointId(context.NHibernateSession, mergeReplicationPoint.Id);

            if (revisionAtMergePoint != null)
            {
                if (revisionAtMergePoint.EntityVersion < entity.Version)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Mirrors UpdateAttributes. It uses the same ignore list and treats an absent attribute as
        /// equal only to null or the type default. The four own attributes are checked first, and
        /// the method returns false on the first mismatch, so the delegate is consulted only when
        /// all four match. Example: no "Note" key while entity.Note is "x" gives false.
        /// </summary>
        public override bool CheckEqualityOnAttributes(IEnumeration entity, Dictionary<string, string> attributes, ImportContext context)
        {
            IList<string> attributesToIgnoreByUpdate = this.GetAttributesToIgnoreByUpdate(entity, context);
            const string NoteName = "Note";

            if (this.ExecuteAttributeMerge(NoteName, attributesToIgnoreByUpdate))
            {
                if (attributes.ContainsKey(NoteName) == true)
                {
                    // String inequality here is ordinal and case-sensitive, so values differing
                    // only in case count as a change.
                    if(entity.Note != attributes[NoteName])
                    {
                        return false;
                    }
                }
                else 
                {
                    if (entity.Note != null)
                    {
                        return false;
                    }
                }
            }
            const string MddIdName = "MddId";

            if (this.ExecuteAttributeMerge(MddIdName, attributesToIgnoreByUpdate))
            {
                if (attributes.ContainsKey(MddIdName) == true)
                {
                    // The same parse as in UpdateAttributes, so malformed text throws here too
                    // instead of counting as unequal.
                    if(entity.MddId != XmlConvert.ToGuid(attributes[MddIdName]))
                    {
                        return false;
                    }
                }
                else 
                {
                    if (entity.MddId != default(Guid))
                    {
                        return false;
                    }
                }
            }
            const string AccessTypeName = "AccessType";

            if (this.ExecuteAttributeMerge(AccessTypeName, attributesToIgnoreByUpdate))
            {
                if (attributes.ContainsKey(AccessTypeName) == true)
                {
                    // The parsed enum is compared with the stored value, so two spellings that
                    // XmlEnumConvert maps to one member compare equal.
                    if(entity.AccessType != context.XmlEnumConvert.ToEnum<AccessRight>(attributes[AccessTypeName]))
                    {
                        return false;
                    }
                }
                else 
                {
                    if (entity.AccessType != default(AccessRight))
                    {
                        return false;
                    }
                }
            }
            const string SpecifiersName = "Specifiers";

            if (this.ExecuteAttributeMerge(SpecifiersName, attributesToIgnoreByUpdate))
            {
                if (attributes.ContainsKey(SpecifiersName) == true)
                {
                    if(entity.Specifiers != XmlConvert.ToInt64(attributes[SpecifiersName]))
                    {
                        return false;
                    }
                }
                else 
                {
                    if (entity.Specifiers != default(Int64))
                    {
                        return false;
                    }
                }
            }

            // The inherited attributes are compared last; their mismatch alone makes the entity
            // unequal.
            if(context.ITypeImportInstance.CheckEqualityOnAttributes(entity, attributes, context) == false)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// The overall result is the delegate's: any non-Equal state is passed through, otherwise
        /// Equal.
        /// </summary>
        public override ComparisionState CheckEqualityOnReferences(IEnumeration entity, Dictionary<string, string> references, ImportContext context)
        {
            ComparisionState referencesState;
            referencesState = context.ITypeImportInstance.CheckEqualityOnReferences(entity, references, context);

            if (referencesState != ComparisionState.Equal)
            {
                return referencesState;
            }

            return ComparisionState.Equal;
        }

        /// <summary>
        /// Only the delegate's file-stream columns are checked, and its state is returned as is.
        /// </summary>
        public override ComparisionState PerformPreliminaryFileStreamCheck(
            IEnumeration entity, XmlReader reader,
            ImportContext context)
        {
            ComparisionState filestreamState;
            filestreamState = context.ITypeImportInstance.PerformPreliminaryFileStreamCheck(entity, reader, context);

            if (filestreamState != ComparisionState.Equal)
            {
                return filestreamState;
            }

            return ComparisionState.Equal;
        }

        /// <summary>
        /// File-stream equality is decided entirely by the delegate.
        /// </summary>
        public override bool CheckEqualityOnFileStreams(
            IEnumeration entity, string fileStreamColumnName,
            XmlReader reader,
            ImportContext context)
        {
            bool filestreamResult;
            filestreamResult = context.ITypeImportInstance.CheckEqualityOnFileStreams(entity, fileStreamColumnName, reader, context);

            if(filestreamResult == false)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Builds a new dictionary from the delegate's attributes plus the own ones. MddId,
        /// AccessType and Specifiers are always added, filled with serialized defaults when
        /// missing, while Note is added only when present. Example: input with only Note yields
        /// Note, a default MddId, a default AccessType and Specifiers "0". Dictionary.Add throws
        /// ArgumentException if the delegate already returned one of these keys.
        /// </summary>
        public override Dictionary<string, string> GetAttributes(Dictionary<string, string> xmlAttributes, ImportContext context)
        {
            Dictionary<string, string> attributes = new Dictionary<string, string>(); 

            foreach (KeyValuePair<string, string> attribute in context.ITypeImportInstance.GetAttributes(xmlAttributes, context)) 
            {
                attributes.Add(attribute.Key, attribute.Value); 
            } 

            if (xmlAttributes.ContainsKey("Note") == true) 
            { 
                attributes.Add("Note", xmlAttributes["Note"]); 
            } 

            if (xmlAttributes.ContainsKey("MddId") == true) 
            { 
                attributes.Add("MddId", xmlAttributes["MddId"]); 
            } 
            else 
            { 
                // Defaults are written as text in the same format the parsers expect, so
                // UpdateAttributes and TryGetValue can read them back without special cases.
                attributes.Add("MddId", XmlConvert.ToString(default(Guid))); 
            } 

            if (xmlAttributes.ContainsKey("AccessType") == true) 
            { 
                attributes.Add("AccessType", xmlAttributes["AccessType"]); 
            } 
            else 
            { 
                attributes.Add("AccessType", context.XmlEnumConvert.ToString(default(AccessRight))); 
            } 

            if (xmlAttributes.ContainsKey("Specifiers") == true) 
            { 
                attributes.Add("Specifiers", xmlAttributes["Specifiers"]); 
            } 
            else 
            { 
                attributes.Add("Specifiers", XmlConvert.ToString(default(Int64))); 
            } 
            return attributes;
        }

        /// <summary>
        /// This type has no references of its own, so the result is a fresh copy of the delegate's
        /// references; callers may change it without affecting the delegate's dictionary.
        /// </summary>
        public override Dictionary<string, string> GetReferences(Dictionary<string, string> xmlReferences, ImportContext context)
        {
            Dictionary<string, string> references = new Dictionary<string, string>(); 
            foreach (KeyValuePair<string, string> reference in context.ITypeImportInstance.GetReferences(xmlReferences, context)) 
            {   
                references.Add(reference.Key, reference.Value); 
            } 
            return references;
        }

        public override void ReadChildEntities(EntityIdentifier entityIdentifier, ImportContext context)
        {
            context.ITypeImportInstance.ReadChildEntities(entityIdentifier, context);
        }

        public override void RemoveChildren(EntityIdentifier entityIdentifier, ImportContext context, ReplicationPointInformation replicationPoint)
        {
            context.ITypeImportInstance.RemoveChildren(entityIdentifier, context, replicationPoint);
        }

        /// <summary>
        /// Converts an attribute's text to its typed value. The four own names are matched exactly
        /// and case-sensitively, and any other name goes to the delegate. Example: ("Specifiers",
        /// "42") yields a boxed long 42 and true. Parse errors propagate as exceptions rather than
        /// returning false.
        /// </summary>
        public override bool TryGetValue(string attributeName, string attributeValue, ImportContext context, out object value)
        {
            // Assigned up front so the out parameter has a value on every path before the branches
            // run.
            value = null;

            if (attributeName == "Note")
            {
                value = attributeValue;
                return true;
            }

            if (attributeName == "MddId")
            {
                value = XmlConvert.ToGuid(attributeValue);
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

            if (context.ITypeImportInstance.TryGetValue(attributeName, attributeValue, context, out value))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Returns the revision point id of the entity's last revision, falling back to the base
        /// implementation when the entity has no revision yet.
        /// </summary>
        public override long GetLastRevisionId(IEnumeration entity, ImportContext context)
        {
            IEnumerationRevision revision = entity.GetLastRevision(context.NHibernateSession);

            if (revision != null)
            {
                return revision.IEnumerationRevisionPointId;
            }

            return base.GetLastRevisionId(entity, context);
        }

        /// <summary>
        /// Runs only outside Configuration import mode and only when conflicts resolve in favour of
        /// the source. It then registers every deleted IEnumeration revision of the target project
        /// with ImportInformation.
        /// </summary>
        public override void Initialize(ImportContextBase context)
        {
            if ((context.Configuration.ImportMode != ImportMode.Configuration)
                && (context.Configuration.ConflictResolutionMode == ConflictResolutionMode.AcceptSource))
            {
                // The entity argument is null cast to IEnumeration, so the lookup covers the whole
                // target project instead of one entity.
                foreach (IEnumerationRevision revision in IEnumerationRevisionExtension.GetDeletedEntities((IEnumeration)null, context.NHibernateSession, context.TargetProjectUuid))
                {
                    // The identifier holds the type, the entity id and the revision point id; its
                    // three string identifiers are left empty.
                    EntityRevisionImportIdentifier revisionImportIdentifier = new EntityRevisionImportIdentifier(
                        typeof(IEnumeration),
                        revision.IEnumerationId,
                        string.Empty, string.Empty, string.Empty,
                        revision.IEnumerationRevisionPointId);

                    context.ImportInformation.AddDeletedEntity(revisionImportIdentifier);
                }
            }
        }

        public override IEnumerable<string> GetReferenceNames(ImportContext context)
        {
            foreach (string reference in context.ITypeImportInstance.GetReferenceNames(context))
            {
                yield return reference;
            }

            yield break;
        }

        /// <summary>
        /// The own four names come first, then the delegate's. The iterator is lazy, so the
        /// delegate is called only when enumeration goes past the fourth name.
        /// </summary>
        public override IEnumerable<string> GetAttributeNames(ImportContext context)
        {
            yield return "Note";
            yield return "MddId";
            yield return "AccessType";
            yield return "Specifiers";

            foreach (string name in context.ITypeImportInstance.GetAttributeNames(context))
            {
                yield return name;
            }

            yield break;
        }

        public override IEnumerable<string> GetSingleChildCollectionNames(ImportContext context)
        {
            foreach (string name in context.ITypeImportInstance.GetSingleChildCollectionNames(context))
            {
                yield return name;
            }

            yield break;
        }

        public override void ResetRequiredReferences(IEnumeration entity, ImportContext context)
        {
            context.ITypeImportInstance.ResetRequiredReferences(entity, context);
        }

        /// <summary>
        /// Defers entirely to the base check; the defaults for this type's own attributes are
        /// supplied in GetAttributes instead.
        /// </summary>
        public override void EnsureAttributeExists(Dictionary<string, string> attributes, ImportContext context)
        {
            base.EnsureAttributeExists(attributes, context);
        }
    }
}
