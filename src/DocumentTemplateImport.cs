namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
    using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
    using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
    using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
    using System.Linq;
    using System.Linq.Expressions;
    using System.Xml;
    using System.IO;
    using System.Collections.Generic;
    using System;
    using NHibernate.Linq;

    /// <summary>
    /// Class for import of entity DocumentTemplate.
    /// </summary>
    public class DocumentTemplateImport : EntityImportBase<DocumentTemplate, ImportContext>
    {


        /// <summary>
        /// Updates the identified required references.
        /// </summary>
        /// <param name="entity">The entity which references shall be updated.</param>
        /// <param name="entityId">the entity id in DB or null, if entity will be created.</param>
        /// <param name="oldId">The xmi id of this entity in replication tool.</param>
        /// <param name="parentEntity">Identifies the parent entity in Overall model.</param>
        /// <param name="parentChildPropertyName">The name of the property to which this entity is assigned to inside the parent.</param>
        /// <param name="references">All references which xml element contains.</param>
        /// <param name="xmlReader">The current xml element reader.</param>
        /// <param name="elementImportMode">The element import mode.</param>
        /// <param name="context">The context.</param>
        public override RequiredReferencesState UpdateRequiredReferences(DocumentTemplate entity, object entityId, string oldId, EntityIdentifier parentEntity, string parentChildPropertyName, Dictionary<string, string> references, XmlReader xmlReader, ElementImportMode elementImportMode, ImportContext context)
        {
            // The base element import runs first; any incomplete result from it is passed on, and
            // this type adds no required references of its own.
            if (context.IElementImportInstance.UpdateRequiredReferences(entity, entityId, oldId, parentEntity, parentChildPropertyName, references, xmlReader, elementImportMode, context) == RequiredReferencesState.Incomplete)
            {
                return RequiredReferencesState.Incomplete;
            }

            return RequiredReferencesState.Complete;
        }

        /// <summary>
        /// Updates the entity by the given xml attributes.
        /// </summary>
        /// <param name="entity">The entity which attributes shall be updated.</param>
        /// <param name="attributes">All xml attributes which this xml element contain.</param>
        /// <param name="context">The context.</param>
        public override void UpdateAttributes(DocumentTemplate entity, Dictionary<string, string> attributes, ImportContext context)
        {
            context.IElementImportInstance.UpdateAttributes(entity, attributes, context);
            // The ignore list is taken after the base update, and only the attributes below are
            // checked against it.
            IList<string> attributesToIgnore = GetAttributesToIgnoreByUpdate(entity, context);
            

            if (this.ExecuteAttributeMerge("DataFormat", attributesToIgnore))
            {
                if (attributes.ContainsKey("DataFormat"))
                {
                    entity.DataFormat = attributes["DataFormat"];
                }
                else
                {
                    entity.DataFormat = string.Empty;
                }
            }

            if (this.ExecuteAttributeMerge("TemplateKind", attributesToIgnore))
            {
                if (attributes.ContainsKey("TemplateKind"))
                {
                    entity.TemplateKind = context.XmlEnumConvert.ToEnum<DocumentTemplateKind>(attributes["TemplateKind"]);
                }
                else
                {
                    // BuiltIn is the default kind when the attribute is absent;
                    // CheckEqualityOnAttributes and GetAttributes use the same default and must
                    // stay in step with it.
                    entity.TemplateKind = DocumentTemplateKind.BuiltIn;
                }
            }

            if (this.ExecuteAttributeMerge("Checksum", attributesToIgnore))
            {
                if (attributes.ContainsKey("Checksum"))
                {
                    entity.Checksum = attributes["Checksum"];
                }
                else
                {
                    entity.Checksum = string.Empty;
                }
            }

        }


        /// <summary>
        /// Implementation of ReadFileStreamReference.
        /// </summary>
        /// <param name="entity">The entity to read the reference from.</param>
        /// <param name="reader">The reader.</param>
        /// <param name="context">The import context.</param>
        public override void ReadFileStreamReference(DocumentTemplate entity, XmlReader reader, ImportContext context)
        {
            context.IElementImportInstance.ReadFileStreamReference(entity, reader, context);

            var isNil = reader.IsNilAttributeSet();
            if (reader.LocalName == "TemplateContent")
            {
                if (isNil)
                {
                    //if filestream entry is nil, then it has to be deleted on target side (if this is an update
                    if (context.Configuration.ImportMode != ImportMode.Model && context.Configuration.ImportMode != ImportMode.ModelAll && context.Configuration.ImportMode != ImportMode.ModelGeneratedContent)
                    {
                        entity.DeleteTemplateContentFileStream();
                    }
                }
                else
                {
                    if (context.Configuration.ImportMode != ImportMode.Model && context.Configuration.ImportMode != ImportMode.ModelAll && context.Configuration.ImportMode != ImportMode.ModelGeneratedContent)
                    {
                        //adds information about how to update the filestream later on
                        context.FileStreamInformation.AddFileStream(reader.GetAttribute("Id"), EntityIdentifier.CreateFromEntity(entity, context), "TemplateContent");
                    }
                    else
                    {
                        //-------------- this is still streamed! Empty values are not equal to null or zero-byte-streams! --------------
                        reader.ReadBase64();
                    }
                }
            }
        }

        /// <summary>
        /// Updates the filestream.
        /// </summary> 
        /// <param name="entity">The entity which filestream shall be updated.</param>
        /// <param name="fileStreamColumnName">The column name of the entity's TemplateContent to update.</param>
        /// <param name="reader">The xml reader with the current data position.</param>
        /// <param name="context">The context.</param>
        public override void UpdateFileStream(DocumentTemplate entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
        {
            context.IElementImportInstance.UpdateFileStream(entity, fileStreamColumnName, reader, context);

            if (fileStreamColumnName == "TemplateContent")
                if (context.Configuration.ImportMode != ImportMode.Model && context.Configuration.ImportMode != ImportMode.ModelAll && context.Configuration.ImportMode != ImportMode.ModelGeneratedContent)
                {
                    // The stream is opened for write and disposed right after the base64 copy, so
                    // the content is committed before the next element is read.
                    using (Stream entityFileStream = entity.GetFileStream("TemplateContent", false, FileAccess.Write))
                    {
                        reader.ReadBase64ToStream(entityFileStream);
                    }
                }
        }


        /// <summary>
        /// Updates the identified references.
        /// </summary>
        /// <param name="entity">The entity which references shall be updated.</param>
        /// <param name="oldId">The xmi id of this entity in replication tool.</param>
        /// <param name="references">All reference attributes which the xml element contain.</param>
        /// <param name="removeReferences">True if all references shall be removed, false if no references shall be removed.</param>
        /// <param name="context">The context.</param>
        public override void UpdateReferences(DocumentTemplate entity, string oldId, Dictionary<string, string> references, bool removeReferences, ImportContext context)
        {
            context.IElementImportInstance.UpdateReferences(entity, oldId, references, removeReferences, context);

            
            // A present key with a null id leaves the current stereotype as it is; it is neither
            // cleared nor recorded as missing.
            if (references.ContainsKey("ContextStereoType"))
            {
                string currentId = references["ContextStereoType"];
                if (currentId != null)
                {
                    IStereoType contextStereoType = context.IStereoTypeImportInstance.QueryNewEntityForOldId(currentId, context);
                    if (contextStereoType != null)
                    {
                        entity.ContextStereoType = contextStereoType;
                    }
                    else
                    {
                        // An unresolved stereotype is recorded as a missing reference so it can be
                        // set later, once the stereotype has been imported; the current value
                        // stays meanwhile.
                        context.AddMissingReferenceAttribute(currentId, entity, oldId, "ContextStereoType");
                    }
                }
            }
            else if (removeReferences)
            {
                entity.ContextStereoType = null;
            }
        }


        /// <summary>
        /// Checks if the child entity is handled: Either by the default import process or by a custom merging method of the currently implemented class.
        /// </summary>
        /// <param name="xmlReader">The tool specific data deserializer.</param>
        /// <param name="entityIdentifier">Identifies the entity in the overall model.</param>
        /// <param name="xmiId">The xmi id of this entity in the replication tool. This id is often used for cross references.</param>
        /// <param name="uuid">The uuid.</param>
        /// <param name="ouid">The ouid.</param>
        /// <param name="cuid">The cuid.</param>
        /// <param name="context">The import context.</param>
        /// <param name="parentImportMode">The import mode of the parent element.</param>
        public override ChildMergeState MergeChildElement(XmlReader xmlReader, EntityIdentifier entityIdentifier, string xmiId, string uuid, string ouid, string cuid, ImportContext context, ElementImportMode parentImportMode)
        {
            ChildMergeState childMergeState = context.IElementImportInstance.MergeChildElement(xmlReader, entityIdentifier, xmiId, uuid, ouid, cuid, context, parentImportMode);
            if (childMergeState == ChildMergeState.MergeSubordinatedChildren || childMergeState == ChildMergeState.NoMoreMergeChildWithSameTypeAndReference)
            {
                return childMergeState;
            }

            // Elements outside the entities namespace are left to the default handling; only those
            // inside it must carry a type name.
            if (xmlReader.NamespaceURI != context.Configuration.EntitiesNamespace)
            {
                return ChildMergeState.DefaultHandling;
            }

            string childEntityTypeName = this.GetEntityTypeName(xmlReader);
            // An entities-namespace child with no type name cannot be routed and ends the import
            // with an exception.
            if (childEntityTypeName == null)
            {
                throw new ImportException("Child entity must provide a type name.");
            }



            // No child element is merged specially for this type, so every known child takes the
            // default handling.
            switch (xmlReader.LocalName)
            {

                default:
                    return ChildMergeState.DefaultHandling;
            }
        }



        /// <summary>
        /// Sets the parent entity of the child.
        /// </summary>
        /// <param name="entity">The entity which parent shall be set.</param>
        /// <param name="parent">The parent entity.</param>
        /// <param name="parentChildPropertyName">The name of the property to which this entity is assigned to inside the parent.</param>
        /// <param name="context">The context.</param>
        public override void SetParent(DocumentTemplate entity, object parent, string parentChildPropertyName, ImportContext context)
        {
            context.IElementImportInstance.SetParent(entity, parent, parentChildPropertyName, context);
        }

        /// <summary>
        /// Returns true if the entity supports updating in dependence of the given unique identifiers.
        /// </summary>
        /// <param name="context">The context.</param>
        public override bool SupportsUniqueIdentifiers(ImportContext context)
        {
            return context.IElementImportInstance.SupportsUniqueIdentifiers(context);
        }

        /// <summary>
        /// Sets the Uuid of the entity.
        /// </summary>
        /// <param name="entity">The entity which uuid shall be set.</param>
        /// <param name="uuid">The uuid.</param>
        /// <param name="context">The context.</param>
        public override void SetUuid(DocumentTemplate entity, string uuid, ImportContext context)
        {
            context.IElementImportInstance.SetUuid(entity, uuid, context);
        }

        /// <summary>
        /// Gets the UUID of the entity..
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="context">The context.</param>
        public override string GetUuid(DocumentTemplate entity, ImportContext context)
        {
            return context.IElementImportInstance.GetUuid(entity, context);
        }

        /// <summary>
        /// Sets the Ouid of the entity.
        /// </summary>
        /// <param name="entity">The entity which ouid shall be set.</param>
        /// <param name="ouid">The ouid.</param>
        /// <param name="context">The context.</param>
        public override void SetOuid(DocumentTemplate entity, string ouid, ImportContext context)
        {
            context.IElementImportInstance.SetOuid(entity, ouid, context);
        }

        /// <summary>
        /// Gets the OUID of the entity.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="context">The context.</param>
        public override string GetOuid(DocumentTemplate entity, ImportContext context)
        {
            return context.IElementImportInstance.GetOuid(entity, context);
        }

        /// <summary>
        /// Sets the Cuid of the entity.
        /// </summary>
        /// <param name="entity">The entity which cuid shall be set.</param>
        /// <param name="cuid">The cuid.</param>
        /// <param name="context">The context.</param>
        public override void SetCuid(DocumentTemplate entity, string cuid, ImportContext context)
        {
            context.IElementImportInstance.SetCuid(entity, cuid, context);
        }

        /// <summary>
        /// Gets the CUID of the entity.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="context">The context.</param>
        public override string GetCuid(DocumentTemplate entity, ImportContext context)
        {
            return context.IElementImportInstance.GetCuid(entity, context);
        }

        /// <summary>
        /// Sets the IsStub property of the entity.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="value">The new value.</param>
        /// <param name="context">The context.</param>
        public override void SetIsStub(DocumentTemplate entity, bool value, ImportContext context)
        {
            context.IElementImportInstance.SetIsStub(entity, value, context);
        }

        /// <summary>
        /// Returns true if the passed child element name is a xmi child element.
        /// </summary>
        /// <param name="localName">Name of the child element.</param>
        /// <param name="context">The context.</param>
        public override bool IsXmiChildElement(string localName, ImportContext context)
        {
            if (context.IElementImportInstance.IsXmiChildElement(localName, context))
            {
                return true;
            }



            return false;
        }



        /// <summary>
        /// Checks the entity for modifications on the target side
        /// </summary>
        /// <param name="entity">The entity to check.</param>
        /// <param name="context">The current context.</param>
        /// <param name="mergeReplicationPoint">The current replicationpoint.</param>
        public override bool CheckForModificationsOnTarget(DocumentTemplate entity, ImportContext context, ReplicationPointInformation mergeReplicationPoint)
        {
            DocumentTemplateRevision revision = entity.GetRevisionByRevisionPointId(context.NHibernateSession, mergeReplicationPoint.Id);

            // The target counts as modified only when a revision exists for the merge replication
            // point and the entity version has moved past it; with no revision for that point this
            // returns false.
            if (revision != null && revision.EntityVersion < entity.Version)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Checks the specified entity for differences to the xml attributes.
        /// </summary>
        /// <param name="entity">The entity which will be compared to xml attributes.</param>
        /// <param name="attributes">The xml attributes for comparison.</param>
        /// <param name="context">The context.</param>
        public override bool CheckEqualityOnAttributes(DocumentTemplate entity, Dictionary<string, string> attributes, ImportContext context)
        {
            // The comparison mirrors UpdateAttributes, including the empty and BuiltIn defaults,
            // so that a record which would not change on update compares as equal.
            IList<string> attributesToIgnore = this.GetAttributesToIgnoreByUpdate(entity, context);
            

            if (this.ExecuteAttributeMerge("DataFormat", attributesToIgnore))
            {
                if (attributes.ContainsKey("DataFormat"))
                {
                    if (entity.DataFormat != attributes["DataFormat"])
                    {
                        return false;
                    }
                }
                else if (entity.DataFormat != string.Empty)
                {
                    return false;
                }
            }

            if (this.ExecuteAttributeMerge("TemplateKind", attributesToIgnore))
            {
                if (attributes.ContainsKey("TemplateKind"))
                {
                    // The incoming text is turned into the enum before comparing, so differences
                    // in spelling that the converter accepts do not count as a change.
                    if (entity.TemplateKind != context.XmlEnumConvert.ToEnum<DocumentTemplateKind>(attributes["TemplateKind"]))
                    {
                        return false;
                    }
                }
                else if (entity.TemplateKind != DocumentTemplateKind.BuiltIn)
                {
                    return false;
                }
            }

            if (this.ExecuteAttributeMerge("Checksum", attributesToIgnore))
            {
                if (attributes.ContainsKey("Checksum"))
                {
                    if (entity.Checksum != attributes["Checksum"])
                    {
                        return false;
                    }
                }
                else if (entity.Checksum != string.Empty)
                {
                    return false;
                }
            }

            // The base attributes are compared only after this type's own attributes have all
            // matched.
            if (!context.IElementImportInstance.CheckEqualityOnAttributes(entity, attributes, context))
            {
                return false;
            }


            return true;
        }

        /// <summary>
        /// Checks the specified entity for differences to the xml references.
        /// </summary>
        /// <param name="entity">The entity which will be compared to xml references.</param>
        /// <param name="references">The xml references for comparison.</param>
        /// <param name="context">The context.</param>
        public override ComparisionState CheckEqualityOnReferences(DocumentTemplate entity, Dictionary<string, string> references, ImportContext context)
        {
            if (references.ContainsKey("ContextStereoType"))
            {
                // A present key with no stored stereotype is different, even when the id is null.
                if (entity.ContextStereoType == null)
                {
                    return ComparisionState.Different;
                }

                string currentId = references["ContextStereoType"];
                if (currentId != null)
                {
                    IStereoType contextStereoType = context.IStereoTypeImportInstance.QueryNewEntityForOldId(currentId, context);
                    if (contextStereoType is null)
                    {
                        // The referenced stereotype is not yet known on the target, so equality
                        // cannot be decided yet.
                        return ComparisionState.MissingReference;
                    }
                    else
                    {
                        if (entity.ContextStereoType.Id != contextStereoType.Id)
                        {
                            return ComparisionState.Different;
                        }
                    }
                }
            }
            else if (entity.ContextStereoType != null)
            {
                return ComparisionState.Different;
            }

            
            ComparisionState state = context.IElementImportInstance.CheckEqualityOnReferences(entity, references, context);
            if (state != ComparisionState.Equal)
            {
                return state;
            }

            return ComparisionState.Equal;
        }

        /// <summary>
        /// Implementation of PerformPreliminaryFileStreamCheck.
        /// </summary>
        /// <param name="entity">The entity to compare.</param>
        /// <param name="reader">The reader.</param>
        /// <param name="context">The context.</param>
        public override ComparisionState PerformPreliminaryFileStreamCheck(DocumentTemplate entity, XmlReader reader, ImportContext context)
        {
            var isNil = reader.IsNilAttributeSet();
            if (reader.LocalName == "TemplateContent")
            {
                if (isNil)
                {
                    // A nil TemplateContent matches only when no content is stored; if no content
                    // is stored and the value is nil, the check falls through to the base
                    // implementation.
                    if (entity.ExistTemplateContentFileStream())
                    {
                        return ComparisionState.Different;
                    }
                }
                else
                {
                    // A non-nil TemplateContent cannot be compared at this point, so it is
                    // recorded for a later byte comparison and reported as MissingReference, which
                    // defers the decision instead of declaring a difference.
                    context.FileStreamInformation.AddFileStream(reader.GetAttribute("Id"), EntityIdentifier.CreateFromEntity(entity, context), "TemplateContent");
                    return ComparisionState.MissingReference;
                }
            }

            ComparisionState state = context.IElementImportInstance.PerformPreliminaryFileStreamCheck(entity, reader, context);
            if (state != ComparisionState.Equal)
            {
                return state;
            }


            return ComparisionState.Equal;
        }

        /// <summary>
        /// Checks the specified entity for differences to the xml reader.
        /// </summary>
        /// <param name="entity">The entity which will be compared to xml reader.</param>
        /// <param name="fileStreamColumnName">Name of the filestream db column</param>
        /// <param name="reader">The xml reader for comparison.</param>
        /// <param name="context">The context.</param>
        public override bool CheckEqualityOnFileStreams(DocumentTemplate entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
        {
            if (fileStreamColumnName == "TemplateContent")
            {
                using (Stream stream = entity.GetTemplateContentFileStream(FileAccess.Read))
                {
                    // A missing stored stream counts as different, even when the incoming content is
                    // empty.
                    if (stream == null || !CompareValueElements(reader, stream))
                    {
                        return false;
                    }
                }

            }

            if (!context.IElementImportInstance.CheckEqualityOnFileStreams(entity, fileStreamColumnName, reader, context))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Provides a dictionary of of attribute names and values read from xml.
        /// </summary>
        /// <param name="xmlAttributes">Dictionary of raw xml attribute string representations</param>
        /// <param name="context">The context.</param>
        public override System.Collections.Generic.Dictionary<string, string> GetAttributes(System.Collections.Generic.Dictionary<string, string> xmlAttributes, ImportContext context)
        {
            System.Collections.Generic.Dictionary<string, string> attributes = new System.Collections.Generic.Dictionary<string, string>();
            // Base entries are copied first; Dictionary.Add throws if the base already supplies
            // one of the keys below.
            foreach (KeyValuePair<string, string> keypair in context.IElementImportInstance.GetAttributes(xmlAttributes, context))
            {
                attributes.Add(keypair.Key, keypair.Value);
            }

            if (xmlAttributes.ContainsKey("DataFormat"))
            {
                attributes.Add("DataFormat", xmlAttributes["DataFormat"]);
            }
            else
            {
                // Absent attributes are filled with their defaults, so later code can read all
                // three keys without a presence check.
                attributes.Add("DataFormat", string.Empty);
            }
            if (xmlAttributes.ContainsKey("TemplateKind"))
            {
                attributes.Add("TemplateKind", xmlAttributes["TemplateKind"]);
            }
            else
            {
                // The BuiltIn default is stored in its xml text form, as read from the file, so
                // that ToEnum can turn it back.
                attributes.Add("TemplateKind", context.XmlEnumConvert.ToString(DocumentTemplateKind.BuiltIn));
            }
            if (xmlAttributes.ContainsKey("Checksum"))
            {
                attributes.Add("Checksum", xmlAttributes["Checksum"]);
            }
            else
            {
                attributes.Add("Checksum", string.Empty);
            }


            return attributes;
        }

        /// <summary>
        /// Provides a dictionary of references read from xml.
        /// </summary>
        /// <param name="xmlReferences">Dictionary of raw xml reference string representations</param>
        /// <param name="context">The context.</param>
        public override System.Collections.Generic.Dictionary<string, string> GetReferences(System.Collections.Generic.Dictionary<string, string> xmlReferences, ImportContext context)
        {
            System.Collections.Generic.Dictionary<string, string> references = new System.Collections.Generic.Dictionary<string, string>();
            foreach (KeyValuePair<string, string> keypair in context.IElementImportInstance.GetReferences(xmlReferences, context))
            {
                references.Add(keypair.Key, keypair.Value);
            }

            // ContextStereoType is added only when present, because UpdateReferences and
            // CheckEqualityOnReferences treat an absent key as having no stereotype.
            if (xmlReferences.ContainsKey("ContextStereoType"))
            {
                references.Add("ContextStereoType", xmlReferences["ContextStereoType"]);
            }


            return references;
        }

        /// <summary>
        /// Checks for children forming a single-child-collection and adds those children to the entity.
        /// </summary>
        /// <param name="entityIdentifier">The parent entity to which these children belong to.</param>
        /// <param name="context">The context.</param>
        public override void ReadChildEntities(EntityIdentifier entityIdentifier, ImportContext context)
        {
            context.IElementImportInstance.ReadChildEntities(entityIdentifier, context);
        }

        /// <summary>
        /// Removes all children belonging to the single-child-collection.
        /// </summary>
        /// <param name="entityIdentifier">The parent entity to which these children belong to.</param>
        /// <param name="context">The context.</param>
        /// <param name="replicationPoint">The replication point.</param>
        public override void RemoveChildren(EntityIdentifier entityIdentifier, ImportContext context, ReplicationPointInformation replicationPoint)
        {
            context.IElementImportInstance.RemoveChildren(entityIdentifier, context, replicationPoint);
        }

        /// <summary>
        /// Tries to get the corresponding value to the given attribute name and value.
        /// </summary>
        public override bool TryGetValue(string attributeName, string attributeValue, ImportContext context, out object value)
        {
            value = null;
            


            // DataFormat and Checksum are plain strings and pass through unchanged; TemplateKind
            // is converted to its enum value.
            if (attributeName == "DataFormat")
            {
                value = attributeValue;
                return true;
            }

            if (attributeName == "TemplateKind")
            {
                value = context.XmlEnumConvert.ToEnum<DocumentTemplateKind>(attributeValue);
                return true;
            }

            if (attributeName == "Checksum")
            {
                value = attributeValue;
                return true;
            }

            // Names not handled here go to the base import, which sets value itself.
            if (context.IElementImportInstance.TryGetValue(attributeName, attributeValue, context, out value))
            {
                return true;
            }

            return false;

        }

        /// <summary>
        /// Returns the id of last revision of the entity
        /// </summary>
        /// <param name="entity">The entity to check</param>
        /// <param name="context">The current context.</param>
        public override long GetLastRevisionId(DocumentTemplate entity, ImportContext context)
        {
            DocumentTemplateRevision revision = entity.GetLastRevision(context.NHibernateSession);

            if (revision != null)
            {
                // The revision point id is returned, not the revision's own id; without a revision
                // the base value is used.
                return revision.DocumentTemplateRevisionPointId;
            }
            else
            {
                return base.GetLastRevisionId(entity, context);
            }
        }

        /// <summary>
        /// Initialize method which is called once, when the current replication process initializes.
        /// </summary>
        /// <param name="context">The underlying import context.</param>
        public override void Initialize(ImportContextBase context)
        {
            //Add deleted entities to importinformation
            if (context.Configuration.ImportMode != ImportMode.Full && context.Configuration.ConflictResolutionMode == ConflictResolutionMode.Overwrite)
            {
                foreach (DocumentTemplateRevision revision in DocumentTemplateRevisionExtension.GetDeletedEntities(null, context.NHibernateSession, context.TargetProjectUuid))
                {
                    // The three empty strings fill the uuid, ouid and cuid slots, which are not
                    // taken from the revision here.
                    EntityRevisionImportIdentifier entityRevisionImportIdentifier = new EntityRevisionImportIdentifier(typeof(DocumentTemplate), revision.DocumentTemplateId, string.Empty, string.Empty, string.Empty, revision.DocumentTemplateRevisionPointId);
                    context.ImportInformation.AddDeletedEntity(entityRevisionImportIdentifier);

                }
            }
        }

        /// <summary>
        /// Gets all possible xml reference names, which this xml element can contain. Dependent on the actual context values, only a subset can be valid.
        /// </summary>
        /// <param name="context">The import context.</param>
        public override IEnumerable<string> GetReferenceNames(ImportContext context)
        {
            foreach (string localName in context.IElementImportInstance.GetReferenceNames(context))
            {
                yield return localName;
            }

            yield return "ContextStereoType";

        }

        /// <summary>
        /// Iterates through all available attribute names.
        /// </summary>
        /// <param name="context">The import context.</param>
        public override IEnumerable<string> GetAttributeNames(ImportContext context)
        {
            // This type's attribute names come before the base names, while in GetReferenceNames
            // the base names come first.
            yield return "DataFormat";
            yield return "TemplateKind";
            yield return "Checksum";

            foreach (string localName in context.IElementImportInstance.GetAttributeNames(context))
            {
                yield return localName;
            }
        }

        /// <summary>
        /// Iterates all names of single-child-collections.
        /// </summary>
        /// <param name="context">The import context.</param>
        public override IEnumerable<string> GetSingleChildCollectionNames(ImportContext context)
        {
            foreach (string collectionName in context.IElementImportInstance.GetSingleChildCollectionNames(context))
            {
                yield return collectionName;
            }

        }


        /// <summary>
        /// Resets all required references in the passed entity.
        /// </summary>
        /// <param name="entity">The entity which references shall be reset.</param>
        /// <param name="context">The context.</param>
        public override void ResetRequiredReferences(DocumentTemplate entity, ImportContext context)
        {
            context.IElementImportInstance.ResetRequiredReferences(entity, context);
        }

        /// <summary>
        /// Ensures that the passed attributes exist and not contain null.
        /// </summary>
        /// <param name="attributes">the key-value-pare of the xml attributes</param>
        /// <param name="context">The context.</param>
        public override void EnsureAttributeExists(Dictionary<string, string> attributes, ImportContext context)
        {
            base.EnsureAttributeExists(attributes, context);
        }
    }
}
