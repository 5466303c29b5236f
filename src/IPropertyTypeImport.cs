using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport.Extensions;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
    /// <summary>
    /// This xmi component class provides mapping methods between the xmi file and the <see cref="IPropertyType"/> entity.
    /// </summary>
    public class IPropertyTypeImport : EntityImportBase<IPropertyType, ImportContext>
    {
        /// <summary>
        /// Overrides if the required references from a xmi file must be processed.
        /// </summary>
        /// <param name="entity">The dynamic created object of the type <see cref="IPropertyType"/>.</param>
        /// <param name="entityId">The entity id is used to resolve the newly created entity by the 3 stage import process.</param>
        /// <param name="oldId">The old Id is the generated id during the export process.</param>
        /// <param name="parentEntity">The parent entity which should be used for the child entities.</param>
        /// <param name="parentChildPropertyName">The name of the property on the parent object where the child entity should be added.</param>
        /// <param name="references">A list of double quoted strings containing all the references.</param>
        /// <param name="xmlReader">The reader attached to the xmi file.</param>
        /// <param name="elementImportMode">The XML element import mode.</param>
        /// <param name="context">The import context.</param>
        /// <returns>True if required references must be processed, otherwise false.</returns>
        public override RequiredReferencesState UpdateRequiredReferences(IPropertyType entity, object entityId, string oldId, EntityIdentifier parentEntity, string parentChildPropertyName, System.Collections.Generic.Dictionary<string, string> references, System.Xml.XmlReader xmlReader, ElementImportMode elementImportMode, ImportContext context)
        {
            // This type has no required references, so the state is always Defined.
            return RequiredReferencesState.Defined;
        }

        /// <summary>
        /// Overrides the update of any attribute on the provided entity.
        /// </summary>
        /// <param name="entity">The dynamic created object of the type <see cref="IPropertyType"/>.</param>
        /// <param name="attributes">A list of double quoted strings containing all the attributes.</param>
        /// <param name="context">The import context.</param>
        public override void UpdateAttributes(IPropertyType entity, System.Collections.Generic.Dictionary<string, string> attributes, ImportContext context)
        {
            // Attributes listed as ignored keep their stored value. Every other attribute is
            // overwritten, and an attribute missing from the dictionary resets the property to its
            // default.
            var attributesToIgnoreByUpdate = GetAttributesToIgnoreByUpdate(entity, context);

            if (ExecuteAttributeMerge("Name", attributesToIgnoreByUpdate))
            {
                if (attributes.ContainsKey("Name"))
                {
                    entity.Name = attributes["Name"];
                }
                else
                {
                    // An absent Name becomes the empty string, not null. CheckEqualityOnAttributes
                    // and GetAttributes use the same default, so the three must be kept in step.
                    entity.Name = string.Empty;
                }
            }
            if (ExecuteAttributeMerge("Type", attributesToIgnoreByUpdate))
            {
                if (attributes.ContainsKey("Type"))
                {
                    entity.Type = context.XmlEnumConvert.ToEnum<EntityEnums.PropertyTypeType>(attributes["Type"]);
                }
                else
                {
                    // Each enum default here (Text, Single, Text, Text) must match the fallback
                    // written in GetAttributes and the one compared in CheckEqualityOnAttributes.
                    // Otherwise a freshly imported entity would later compare as changed.
                    entity.Type = EntityEnums.PropertyTypeType.Text;
                }
            }
            if (ExecuteAttributeMerge("IsHidden", attributesToIgnoreByUpdate))
            {
                if (attributes.ContainsKey("IsHidden"))
                {
                    entity.IsHidden = System.Xml.XmlConvert.ToBoolean(attributes["IsHidden"]);
                }
                else
                {
                    entity.IsHidden = false;
                }
            }
            if (ExecuteAttributeMerge("IsBuildIn", attributesToIgnoreByUpdate))
            {
                if (attributes.ContainsKey("IsBuildIn"))
                {
                    entity.IsBuildIn = System.Xml.XmlConvert.ToBoolean(attributes["IsBuildIn"]);
                }
                else
                {
                    entity.IsBuildIn = false;
                }
            }
            if (ExecuteAttributeMerge("Cardinality", attributesToIgnoreByUpdate))
            {
                if (attributes.ContainsKey("Cardinality"))
                {
                    entity.Cardinality = context.XmlEnumConvert.ToEnum<EntityEnums.PropertyTypeCardinality>(attributes["Cardinality"]);
                }
                else
                {
                    entity.Cardinality = EntityEnums.PropertyTypeCardinality.Single;
                }
            }
            if (ExecuteAttributeMerge("ByteArrayFormat", attributesToIgnoreByUpdate))
            {
                if (attributes.ContainsKey("ByteArrayFormat"))
                {
                    entity.ByteArrayFormat = context.XmlEnumConvert.ToEnum<EntityEnums.ByteArrayFormat>(attributes["ByteArrayFormat"]);
                }
                else
                {
                    entity.ByteArrayFormat = EntityEnums.ByteArrayFormat.Text;
                }
            }
            if (ExecuteAttributeMerge("LargeTextFormat", attributesToIgnoreByUpdate))
            {
                if (attributes.ContainsKey("LargeTextFormat"))
                {
                    entity.LargeTextFormat = context.XmlEnumConvert.ToEnum<EntityEnums.LargeTextFormat>(attributes["LargeTextFormat"]);
                }
                else
                {
                    entity.LargeTextFormat = EntityEnums.LargeTextFormat.Text;
                }
            }
            if (ExecuteAttributeMerge("FormulaConfiguration", attributesToIgnoreByUpdate))
            {
                if (attributes.ContainsKey("FormulaConfiguration"))
                {
                    entity.FormulaConfiguration = attributes["FormulaConfiguration"];
                }
                else
                {
                    // FormulaConfiguration and Description default to null. GetAttributes adds no
                    // entry for them when absent, so they are the only attributes that can
                    // actually be missing here.
                    entity.FormulaConfiguration = null;
                }
            }
            if (ExecuteAttributeMerge("Description", attributesToIgnoreByUpdate))
            {
                if (attributes.ContainsKey("Description"))
                {
                    entity.Description = attributes["Description"];
                }
                else
                {
                    entity.Description = null;
                }
            }
        }

        /// <summary>
        /// Overrides the reading of any fileStream attribute on the provided entity.
        /// </summary>
        /// <param name="entity">The dynamic created object of the type <see cref="IPropertyType"/>.</param>
        /// <param name="reader">The XML reader.</param>
        /// <param name="context">The import context.</param>
        public override void ReadFileStreamReference(IPropertyType entity, System.Xml.XmlReader reader, ImportContext context)
        {
        }

        /// <summary>
        /// Overrides the update of any fileStream attribute on the provided entity.
        /// </summary>
        /// <param name="entity">The dynamic created object of the type <see cref="IPropertyType"/>.</param>
        /// <param name="fileStreamColumnName">The name of the column of type FileStream.</param>
        /// <param name="reader">The XML reader which contains more than just the FileStream data.</param>
        /// <param name="context">The import context.</param>
        public override void UpdateFileStream(IPropertyType entity, string fileStreamColumnName, System.Xml.XmlReader reader, ImportContext context)
        {
        }

        /// <summary>
        /// Overrides the update of any reference on the provided entity.
        /// </summary>
        /// <param name="entity">The dynamic created object of the type <see cref="IPropertyType"/>.</param>
        /// <param name="oldId">The old id which is used for the temporary save of the references.</param>
        /// <param name="references">A list of double quoted strings containing all the references.</param>
        /// <param name="removeReferences">True to remove references from the entity, otherwise false.</param>
        /// <param name="context">The import context.</param>
        public override void UpdateReferences(IPropertyType entity, string oldId, System.Collections.Generic.Dictionary<string, string> references, bool removeReferences, ImportContext context)
        {
            // update reference to InversePropertyType
            if (references.ContainsKey("InversePropertyType"))
            {
                var referenceId = references["InversePropertyType"];
                // A key present with a null id leaves the current reference untouched. It neither
                // sets nor clears it.
                if (referenceId != null)
                {
                    // InversePropertyType and PropertyType point to other property types and
                    // resolve through this same import type's id mapping.
                    var value = context.IPropertyTypeImportInstance.QueryNewEntityForOldId(referenceId, context);
                    if (value != null)
                    {
                        entity.InversePropertyType = value;
                    }
                    else
                    {
                        // The target has not been imported yet, so the reference is queued under
                        // the old id and filled in once the referenced entity exists.
                        context.AddMissingReferenceAttribute(referenceId, entity, oldId, "InversePropertyType");
                    }
                }
            }
            else if (removeReferences)
            {
                entity.InversePropertyType = null;
            }

            // update reference to PropertyType
            if (references.ContainsKey("PropertyType"))
            {
                var referenceId = references["PropertyType"];
                if (referenceId != null)
                {
                    var value = context.IPropertyTypeImportInstance.QueryNewEntityForOldId(referenceId, context);
                    if (value != null)
                    {
                        entity.PropertyType = value;
                    }
                    else
                    {
                        context.AddMissingReferenceAttribute(referenceId, entity, oldId, "PropertyType");
                    }
                }
            }
            else if (removeReferences)
            {
                entity.PropertyType = null;
            }

            // update reference to AcceptedStereoType
            if (references.ContainsKey("AcceptedStereoType"))
            {
                var referenceId = references["AcceptedStereoType"];
                if (referenceId != null)
                {
                    var value = context.IStereoTypeImportInstance.QueryNewEntityForOldId(referenceId, context);
                    if (value != null)
                    {
                        entity.AcceptedStereoType = value;
                    }
                    else
                    {
                        context.AddMissingReferenceAttribute(referenceId, entity, oldId, "AcceptedStereoType");
                    }
                }
            }
            else if (removeReferences)
            {
                entity.AcceptedStereoType = null;
            }

            // update reference to ContextProject
            if (references.ContainsKey("ContextProject"))
            {
                var referenceId = references["ContextProject"];
                if (referenceId != null)
                {
                    var value = context.ProjectImportInstance.QueryNewEntityForOldId(referenceId, context);
                    if (value != null)
                    {
                        entity.ContextProject = value;
                    }
                    else
                    {
                        context.AddMissingReferenceAttribute(referenceId, entity, oldId, "ContextProject");
                    }
                }
            }
            else if (removeReferences)
            {
                entity.ContextProject = null;
            }

            // update reference to ContextOrganization
            if (references.ContainsKey("ContextOrganization"))
            {
                var referenceId = references["ContextOrganization"];
                if (referenceId != null)
                {
                    var value = context.OrganizationImportInstance.QueryNewEntityForOldId(referenceId, context);
                    if (value != null)
                    {
                        entity.ContextOrganization = value;
                    }
                    else
                    {
                        context.AddMissingReferenceAttribute(referenceId, entity, oldId, "ContextOrganization");
                    }
                }
            }
            else if (removeReferences)
            {
                entity.ContextOrganization = null;
            }
        }

        #region Merge methods

        /// <summary>
        /// Overrides the merging if a child element (this may either be a child collection or a child reference to a single object).
        /// </summary>
        /// <param name="xmlReader">The XML reader.</param>
        /// <param name="entityIdentifier">The parent entity id.</param>
        /// <param name="xmiId">The xmi id of this entity which is used to resolve local references.</param>
        /// <param name="uuid">The uuid of this entity which is used to resolve local deviance references.</param>
        /// <param name="ouid">The ouid of this entity which is used to resolve local replication references.</param>
        /// <param name="cuid">The cuid of this entity which is used to resolve local collaboration references.</param>
        /// <param name="context">The container of the specific context data of this import.</param>
        /// <param name="parentImportMode">The XML element import mode of the parent entity.</param>
        /// <returns><see cref="ChildMergeState.Merged"/> if the merging of the child was successfully.</returns>
        public override ChildMergeState MergeChildElement(System.Xml.XmlReader xmlReader, EntityIdentifier entityIdentifier, string xmiId, string uuid, string ouid, string cuid, ImportContext context, ElementImportMode parentImportMode)
        {
            // Elements from any other namespace are not entity children and are left for the
            // caller.
            if (xmlReader.NamespaceURI != context.Configuration.EntitiesNamespace)
            {
                return ChildMergeState.NotMerged;
            }
            var type = GetEntityTypeName(xmlReader);
            if (type == null)
            {
                // A child element without a type name cannot be created or matched, so the whole
                // import fails rather than skipping the element.
                throw new ImportException("Child entity must provide a type name.");
            }
            EntityImportIdentifier childIdentifier = null;

            #region DefaultValue
            if (xmlReader.LocalName == "DefaultValue")
            {
                // in case of merge we have to store existing children
                if (context.Configuration.ImportMode != ImportMode.Load)
                {
                    MergeSingleChild(xmlReader, entityIdentifier, "DefaultValue", type, xmiId, uuid, ouid, cuid, context, parentImportMode, out childIdentifier);
                }

                // in any case we must merge or create the child entity
                return MergeOrCreateEntity(xmlReader, type, entityIdentifier, "DefaultValue", childIdentifier, context, parentImportMode);
            }
            #endregion

            // Only "DefaultValue" is a child element of this type; every other local name is
            // reported as not merged.
            return ChildMergeState.NotMerged;
        }
        #endregion Merge methods

        #region Set parent
        /// <summary>
        /// Overrides the setting of the parent element.
        /// </summary>
        /// <param name="entity">The dynamic created object of the type <see cref="IPropertyType"/>.</param>
        /// <param name="parent">The parent entity.</param>
        /// <param name="parentChildPropertyName">The name of the property of the parent.</param>
        /// <param name="context">The container of the specific context data of this import.</param>
        public override void SetParent(IPropertyType entity, object parent, string parentChildPropertyName, ImportContext context)
        {
                // The parent is set only when it is a stereotype and the child belongs to its
                // "PropertyTypes" collection. Any other parent leaves Parent unchanged.
                if (parent is IStereoType &&
                   parentChildPropertyName == "PropertyTypes")
                {
                    entity.Parent = (IStereoType)parent;
                }
        }
        #endregion Set parent

        #region UUID and OUID and CUID and IsStub
        /// <summary>
        /// Overrides the support of unique identifiers (UUID, OUID, IsStub).
        /// </summary>
        /// <param name="context">The container of the specific context data of this import.</param>
        /// <returns>True if the mapper supports the unique identifiers (UUID, OUID, IsStub), otherwise false.</returns>
        public override bool SupportsUniqueIdentifiers(ImportContext context)
        {
            return true;
        }

        /// <summary>
        /// Overrides setting the uuid of the provided entity.
        /// </summary>
        /// <param name="entity">The dynamic created object of the type <see cref="IPropertyType"/>.</param>
        /// <param name="uuid">The uuid.</param>
        /// <param name="context">The import context.</param>
        public override void SetUuid(IPropertyType entity, string uuid, ImportContext context)
        {
            // XmlConvert.ToGuid throws on a value that is not a valid GUID, so malformed
            // identifiers fail the import here. The same applies to the ouid and cuid setters.
            entity.Uuid = System.Xml.XmlConvert.ToGuid(uuid);
        }

        /// <summary>
        /// Overrides the getting the uuid of the provided entity.
        /// </summary>
        /// <param name="entity">The dynamic created object of the type <see cref="IPropertyType"/>.</param>
        /// <param name="context">The import context.</param>
        /// <returns>The uuid.</returns>
        public override string GetUuid(IPropertyType entity, ImportContext context)
        {
            return System.Xml.XmlConvert.ToString(entity.Uuid);
        }

        /// <summary>
        /// Overrides setting the ouid of the provided entity.
        /// </summary>
        /// <param name="entity">The dynamic created object of the type <see cref="IPropertyType"/>.</param>
        /// <param name="ouid">The ouid.</param>
        /// <param name="context">The import context.</param>
        public override void SetOuid(IPropertyType entity, string ouid, ImportContext context)
        {
            entity.Ouid = System.Xml.XmlConvert.ToGuid(ouid);
        }

        /// <summary>
        /// Overrides the getting the ouid of the provided entity.
        /// </summary>
        /// <param name="entity">The dynamic created object of the type <see cref="IPropertyType"/>.</param>
        /// <param name="context">The import context.</param>
        /// <returns>The ouid.</returns>
        public override string GetOuid(IPropertyType entity, ImportContext context)
        {
            return System.Xml.XmlConvert.ToString(entity.Ouid);
        }

        /// <summary>
        /// Overrides setting the cuid of the provided entity.
        /// </summary>
        /// <param name="entity">The dynamic created object of the type <see cref="IPropertyType"/>.</param>
        /// <param name="cuid">The cuid.</param>
        /// <param name="context">The import context.</param>
        public override void SetCuid(IPropertyType entity, string cuid, ImportContext context)
        {
            entity.Cuid = System.Xml.XmlConvert.ToGuid(cuid);
        }

        /// <summary>
        /// Overrides the getting the cuid of the provided entity.
        /// </summary>
        /// <param name="entity">The dynamic created object of the type <see cref="IPropertyType"/>.</param>
        /// <param name="context">The import context.</param>
        /// <returns>The cuid.</returns>
        public override string GetCuid(IPropertyType entity, ImportContext context)
        {
            return System.Xml.XmlConvert.ToString(entity.Cuid);
        }

        /// <summary>
        /// Overrides setting the is stub value of the provided entity.
        /// </summary>
        /// <param name="entity">The dynamic created object of the type <see cref="IPropertyType"/>.</param>
        /// <param name="value">The value indicates if entity is a stub.</param>
        /// <param name="context">The import context.</param>
        public override void SetIsStub(IPropertyType entity, bool value, ImportContext context)
        {
            entity.Stub = value;
        }
        #endregion UUID and OUID and CUID and IsStub

        #region IsSingleton

        #endregion IsSingleton

        #region Additional methods
        /// <summary>
        /// Overrides the check if a node of the xml file has child nodes that are currently not supported by this instance.
        /// </summary>
        /// <param name="localName">The localName of the current node.</param>
        /// <param name="context">The import context.</param>
        /// <returns>True if the node has child nodes that are not supported, otherwise false.</returns>
        public override bool IsXmiChildElement(string localName, ImportContext context)
        {
            var isEntityElement = false;

            // Must list the same child names that MergeChildElement handles, currently only
            // "DefaultValue".
            if (localName == "DefaultValue")
            {
                isEntityElement = true;
            }

            return isEntityElement;
        }

        /// <summary>
        /// Overrides the check for modifications.
        /// </summary>
        /// <param name="entity">The dynamic created object of the type <see cref="IPropertyType"/>.</param>
        /// <param name="context">The import context.</param>
        /// <param name="mergeReplicationPoint">The merge RP information.</param>
        /// <returns>True if modifications are detected, otherwise false.</returns>
        public override bool CheckForModificationsOnTarget(IPropertyType entity, ImportContext context,
            ReplicationPointInformation mergeReplicationPoint)
        {
            // The entity counts as modified on the target only if a revision exists at the merge
            // replication point and its version is older than the current one. With no revision at
            // that point, it is reported as unmodified.
            IPropertyTypeRevision iPropertyTypeRevision = entity.GetRevisionByRevisionPointId(context.NHibernateSession, mergeReplicationPoint.Id);

            if (iPropertyTypeRevision != null)
            {
                if (iPropertyTypeRevision.EntityVersion < entity.Version)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Overrides the check if all properties match the values of the provided dictionary.
        /// </summary>
        /// <param name="entity">The dynamic created object of the type <see cref="IPropertyType"/>.</param>
        /// <param name="attributes">A list of double quoted strings containing all the attributes.</param>
        /// <param name="context">The import context.</param>
        /// <returns>True if all properties match the values of the provided dictionary, otherwise false.</returns>
        public override bool CheckEqualityOnAttributes(IPropertyType entity, System.Collections.Generic.Dictionary<string, string> attributes, ImportContext context)
        {
            // Mirrors UpdateAttributes: the same ignored attributes are skipped and the same
            // defaults are compared. Any difference between the two methods would make an updated
            // entity look changed.
            var attributesToIgnoreByUpdate = GetAttributesToIgnoreByUpdate(entity, context);

            if (ExecuteAttributeMerge("Name", attributesToIgnoreByUpdate))
            {
                if (attributes.ContainsKey("Name"))
                {
                    if (entity.Name != attributes["Name"])
                    {
                        return false;
                    }
                }
                else if (entity.Name != string.Empty)
                {
                    return false;
                }
            }
            if (ExecuteAttributeMerge("Type", attributesToIgnoreByUpdate))
            {
                if (attributes.ContainsKey("Type"))
                {
                    if (entity.Type != context.XmlEnumConvert.ToEnum<EntityEnums.PropertyTypeType>(attributes["Type"]))
                    {
                        return false;
                    }
                }
                else if (entity.Type != EntityEnums.PropertyTypeType.Text)
                {
                    return false;
                }
            }
            if (ExecuteAttributeMerge("IsHidden", attributesToIgnoreByUpdate))
            {
                if (attributes.ContainsKey("IsHidden"))
                {
                    if (entity.IsHidden != System.Xml.XmlConvert.ToBoolean(attributes["IsHidden"]))
                    {
                        return false;
                    }
                }
                else if (entity.IsHidden)
                {
                    return false;
                }
            }
            if (ExecuteAttributeMerge("IsBuildIn", attributesToIgnoreByUpdate))
            {
                if (attributes.ContainsKey("IsBuildIn"))
                {
                    if (entity.IsBuildIn != System.Xml.XmlConvert.ToBoolean(attributes["IsBuildIn"]))
                    {
                        return false;
                    }
                }
                else if (entity.IsBuildIn)
                {
                    return false;
                }
            }
            if (ExecuteAttributeMerge("Cardinality", attributesToIgnoreByUpdate))
            {
                if (attributes.ContainsKey("Cardinality"))
                {
                    if (entity.Cardinality != context.XmlEnumConvert.ToEnum<EntityEnums.PropertyTypeCardinality>(attributes["Cardinality"]))
                    {
                        return false;
                    }
                }
                else if (entity.Cardinality != EntityEnums.PropertyTypeCardinality.Single)
                {
                    return false;
                }
            }
            if (ExecuteAttributeMerge("ByteArrayFormat", attributesToIgnoreByUpdate))
            {
                if (attributes.ContainsKey("ByteArrayFormat"))
                {
                    if (entity.ByteArrayFormat != context.XmlEnumConvert.ToEnum<EntityEnums.ByteArrayFormat>(attributes["ByteArrayFormat"]))
                    {
                        return false;
                    }
                }
                else if (entity.ByteArrayFormat != EntityEnums.ByteArrayFormat.Text)
                {
                    return false;
                }
            }
            if (ExecuteAttributeMerge("LargeTextFormat", attributesToIgnoreByUpdate))
            {
                if (attributes.ContainsKey("LargeTextFormat"))
                {
                    if (entity.LargeTextFormat != context.XmlEnumConvert.ToEnum<EntityEnums.LargeTextFormat>(attributes["LargeTextFormat"]))
                    {
                        return false;
                    }
                }
                else if (entity.LargeTextFormat != EntityEnums.LargeTextFormat.Text)
                {
                    return false;
                }
            }
            if (ExecuteAttributeMerge("FormulaConfiguration", attributesToIgnoreByUpdate))
            {
                if (attributes.ContainsKey("FormulaConfiguration"))
                {
                    if (entity.FormulaConfiguration != attributes["FormulaConfiguration"])
                    {
                        return false;
                    }
                }
                else if (entity.FormulaConfiguration != null)
                {
                    return false;
                }
            }
            if (ExecuteAttributeMerge("Description", attributesToIgnoreByUpdate))
            {
                if (attributes.ContainsKey("Description"))
                {
                    if (entity.Description != attributes["Description"])
                    {
                        return false;
                    }
                }
                else if (entity.Description != null)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Overrides the check if all references exist and match the values of the provided dictionary.
        /// </summary>
        /// <param name="entity">The dynamic created object of the type <see cref="IPropertyType"/>.</param>
        /// <param name="references">A list of double quoted strings containing all the references.</param>
        /// <param name="context">The import context.</param>
        /// <returns>The state of checking all references.</returns>
        public override ComparisionState CheckEqualityOnReferences(IPropertyType entity, System.Collections.Generic.Dictionary<string, string> references, ImportContext context)
        {
            // check reference to InversePropertyType
            if (references.ContainsKey("InversePropertyType"))
            {
                // A reference present in the file but empty on the entity is a difference, even
                // before the id is resolved.
                if (entity.InversePropertyType == null)
                {
                    return ComparisionState.Deviant;
                }

                var referenceId = references["InversePropertyType"];
                // With a null id in the file, only the presence of the reference is compared, not
                // its target.
                if (referenceId != null)
                {
                    var value = context.IPropertyTypeImportInstance.QueryNewEntityForOldId(referenceId, context);
                    if (value == null)
                    {
                        // An id that cannot be resolved yet means the comparison cannot be
                        // decided. The result is a failure rather than a difference.
                        return ComparisionState.FailureFound;
                    }
                    if (entity.InversePropertyType.Id != value.Id)
                    {
                        return ComparisionState.Deviant;
                    }
                }
            }
            else if (entity.InversePropertyType != null)
            {
                return ComparisionState.Deviant;
            }

            // check reference to PropertyType
            if (references.ContainsKey("PropertyType"))
            {
                if (entity.PropertyType == null)
                {
                    return ComparisionState.Deviant;
                }

                var referenceId = references["PropertyType"];
                if (referenceId != null)
                {
                    var value = context.IPropertyTypeImportInstance.QueryNewEntityForOldId(referenceId, context);
                    if (value == null)
                    {
                        return ComparisionState.FailureFound;
                    }
                    if (entity.PropertyType.Id != value.Id)
                    {
                        return ComparisionState.Deviant;
                    }
                }
            }
            else if (entity.PropertyType != null)
            {
                return ComparisionState.Deviant;
            }

            // check reference to AcceptedStereoType
            if (references.ContainsKey("AcceptedStereoType"))
            {
                if (entity.AcceptedStereoType == null)
                {
                    return ComparisionState.Deviant;
                }

                var referenceId = references["AcceptedStereoType"];
                if (referenceId != null)
                {
                    var value = context.IStereoTypeImportInstance.QueryNewEntityForOldId(referenceId, context);
                    if (value == null)
                    {
                        return ComparisionState.FailureFound;
                    }
                    if (entity.AcceptedStereoType.Id != value.Id)
                    {
                        return ComparisionState.Deviant;
                    }
                }
            }
            else if (entity.AcceptedStereoType != null)
            {
                return ComparisionState.Deviant;
            }

            // check reference to ContextProject
            if (references.ContainsKey("ContextProject"))
            {
                if (entity.ContextProject == null)
                {
                    return ComparisionState.Deviant;
                }

                var referenceId = references["ContextProject"];
                if (referenceId != null)
                {
                    var value = context.ProjectImportInstance.QueryNewEntityForOldId(referenceId, context);
                    if (value == null)
                    {
                        return ComparisionState.FailureFound;
                    }
                    if (entity.ContextProject.Id != value.Id)
                    {
                        return ComparisionState.Deviant;
                    }
                }
            }
            else if (entity.ContextProject != null)
            {
                return ComparisionState.Deviant;
            }

            // check reference to ContextOrganization
            if (references.ContainsKey("ContextOrganization"))
            {
                if (entity.ContextOrganization == null)
                {
                    return ComparisionState.Deviant;
                }

                var referenceId = references["ContextOrganization"];
                if (referenceId != null)
                {
                    var value = context.OrganizationImportInstance.QueryNewEntityForOldId(referenceId, context);
                    if (value == null)
                    {
                        return ComparisionState.FailureFound;
                    }
                    if (entity.ContextOrganization.Id != value.Id)
                    {
                        return ComparisionState.Deviant;
                    }
                }
            }
            else if (entity.ContextOrganization != null)
            {
                return ComparisionState.Deviant;
            }

            // Identical is returned only when all five references agree in presence and in
            // resolved id.
            return ComparisionState.Identical;
        }
        /// <summary>
        /// Overrides the check if the FileStream entries in the database match the existing ones.
        /// </summary>
        /// <param name="entity">The dynamic created object of the type <see cref="IPropertyType"/>.</param>
        /// <param name="reader">The XML reader.</param>
        /// <param name="context">The import context.</param>
        /// <returns>The ComparisionState of the FileStream entries.</returns>
        public override ComparisionState PerformPreliminaryFileStreamCheck(IPropertyType entity, System.Xml.XmlReader reader, ImportContext context)
        {
            return ComparisionState.Identical;
        }

        /// <summary>
        /// Overrides the check if the FileStream entries in the database match the existing ones.
        /// </summary>
        /// <param name="entity">The dynamic created object of the type <see cref="IPropertyType"/>.</param>
        /// <param name="fileStreamColumnName">The name of the column of type FileStream.</param>
        /// <param name="reader">The XML reader which contains more than just the FileStream data.</param>
        /// <param name="context">The import context.</param>
        /// <returns>True if the FileStream entries match, otherwise false.</returns>
        public override bool CheckEqualityOnFileStreams(IPropertyType entity, string fileStreamColumnName, System.Xml.XmlReader reader, ImportContext context)
        {
            return true;
        }

        /// <summary>
        /// Overrides retrieving all attributes of this instance from the given XML attributes.
        /// </summary>
        /// <param name="xmlAttributes">The attributes from the xml file.</param>
        /// <param name="context">The container of the specific context data of this import.</param>
        public override System.Collections.Generic.Dictionary<string, string> GetAttributes(System.Collections.Generic.Dictionary<string, string> xmlAttributes, ImportContext context)
        {
            System.Collections.Generic.Dictionary<string, string> attributes = new System.Collections.Generic.Dictionary<string, string>();

            // The result always contains the seven attributes that have defaults, filled in when
            // absent from the XML. Their literal defaults are written back as strings, so false
            // becomes "false".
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
                attributes.Add("Type", context.XmlEnumConvert.ToString(EntityEnums.PropertyTypeType.Text));
            }
            if (xmlAttributes.ContainsKey("IsHidden"))
            {
                attributes.Add("IsHidden", xmlAttributes["IsHidden"]);
            }
            else
            {
                attributes.Add("IsHidden", System.Xml.XmlConvert.ToString(false));
            }
            if (xmlAttributes.ContainsKey("IsBuildIn"))
            {
                attributes.Add("IsBuildIn", xmlAttributes["IsBuildIn"]);
            }
            else
            {
                attributes.Add("IsBuildIn", System.Xml.XmlConvert.ToString(false));
            }
            if (xmlAttributes.ContainsKey("Cardinality"))
            {
                attributes.Add("Cardinality", xmlAttributes["Cardinality"]);
            }
            else
            {
                attributes.Add("Cardinality", context.XmlEnumConvert.ToString(EntityEnums.PropertyTypeCardinality.Single));
            }
            if (xmlAttributes.ContainsKey("ByteArrayFormat"))
            {
                attributes.Add("ByteArrayFormat", xmlAttributes["ByteArrayFormat"]);
            }
            else
            {
                attributes.Add("ByteArrayFormat", context.XmlEnumConvert.ToString(EntityEnums.ByteArrayFormat.Text));
            }
            if (xmlAttributes.ContainsKey("LargeTextFormat"))
            {
                attributes.Add("LargeTextFormat", xmlAttributes["LargeTextFormat"]);
            }
            else
            {
                attributes.Add("LargeTextFormat", context.XmlEnumConvert.ToString(EntityEnums.LargeTextFormat.Text));
            }
            // FormulaConfiguration and Description get no default entry. Downstream, their absence
            // means null.
            if (xmlAttributes.ContainsKey("FormulaConfiguration"))
            {
                attributes.Add("FormulaConfiguration", xmlAttributes["FormulaConfiguration"]);
            }
            if (xmlAttributes.ContainsKey("Description"))
            {
                attributes.Add("Description", xmlAttributes["Description"]);
            }

            return attributes;
        }

        /// <summary>
        /// Overrides retrieving all references of this instance from the given XML attributes.
        /// </summary>
        /// <param name="xmlReferences">The references from the xml file.</param>
        /// <param name="context">The container of the specific context data of this import.</param>
        public override System.Collections.Generic.Dictionary<string, string> GetReferences(System.Collections.Generic.Dictionary<string, string> xmlReferences, ImportContext context)
        {
            System.Collections.Generic.Dictionary<string, string> references = new System.Collections.Generic.Dictionary<string, string>();

            // Only the five known references are copied. Any other reference name in the XML is
            // dropped.
            if (xmlReferences.ContainsKey("InversePropertyType"))
            {
                references.Add("InversePropertyType", xmlReferences["InversePropertyType"]);
            }
            if (xmlReferences.ContainsKey("PropertyType"))
            {
                references.Add("PropertyType", xmlReferences["PropertyType"]);
            }
            if (xmlReferences.ContainsKey("AcceptedStereoType"))
            {
                references.Add("AcceptedStereoType", xmlReferences["AcceptedStereoType"]);
            }
            if (xmlReferences.ContainsKey("ContextProject"))
            {
                references.Add("ContextProject", xmlReferences["ContextProject"]);
            }
            if (xmlReferences.ContainsKey("ContextOrganization"))
            {
                references.Add("ContextOrganization", xmlReferences["ContextOrganization"]);
            }

            return references;
        }

        /// <summary>
        /// Overrides the method which reads the child entities of the specified entity.
        /// </summary>
        /// <param name="entityIdentifier">The entity id where the child collections should be added.</param>
        /// <param name="context">The container of the specific context data of this import.</param>
        public override void ReadChildEntities(EntityIdentifier entityIdentifier, ImportContext context)
        {
            // read all childs of all single child collections
            ReadDefaultValueChild(entityIdentifier, context);
        }

        /// <summary>
        /// Overrides the method which removes the child entities from the specified entity.
        /// </summary>
        /// <param name="entityIdentifier">The entity id where the child collections should be added.</param>
        /// <param name="context">The container of the specific context data of this import.</param>
        /// <param name="replicationPoint">The RP which defines the scope of free from merge data.</param>
        public override void RemoveChildren(EntityIdentifier entityIdentifier, ImportContext context, ReplicationPointInformation replicationPoint)
        {
            // remove all childs of all single child collections
            RemoveChildrenFromCollection("DefaultValue", entityIdentifier, context, replicationPoint);
        }

        /// <summary>
        /// Overrides getting the converted value of an attribute.
        /// </summary>
        /// <param name="attributeName">The name of the attribute.</param>
        /// <param name="attributeValue">The value of the attribute.</param>
        /// <param name="context">The container of the specific context data of this import.</param>
        /// <param name="value">A out parameter of type <see cref="object"/> that indicates the out value of this method.</param>
        /// <returns>Overrides <c>true</c> if an attribute with the specific name was found, otherwise <c>false</c>.</returns>
        public override bool TryGetValue(string attributeName, string attributeValue, ImportContext context, out object value)
        {
            // Returns true for every known attribute name. Conversion of a bad enum or boolean
            // value throws rather than returning false.
            value = null;

            if (attributeName == "Name")
            {
                value = attributeValue;
                return true;
            }
            if (attributeName == "Type")
            {
                value = context.XmlEnumConvert.ToEnum<EntityEnums.PropertyTypeType>(attributeValue);
                return true;
            }
            if (attributeName == "IsHidden")
            {
                value = System.Xml.XmlConvert.ToBoolean(attributeValue);
                return true;
            }
            if (attributeName == "IsBuildIn")
            {
                value = System.Xml.XmlConvert.ToBoolean(attributeValue);
                return true;
            }
            if (attributeName == "Cardinality")
            {
                value = context.XmlEnumConvert.ToEnum<EntityEnums.PropertyTypeCardinality>(attributeValue);
                return true;
            }
            if (attributeName == "ByteArrayFormat")
            {
                value = context.XmlEnumConvert.ToEnum<EntityEnums.ByteArrayFormat>(attributeValue);
                return true;
            }
            if (attributeName == "LargeTextFormat")
            {
                value = context.XmlEnumConvert.ToEnum<EntityEnums.LargeTextFormat>(attributeValue);
                return true;
            }
            if (attributeName == "FormulaConfiguration")
            {
                value = attributeValue;
                return true;
            }
            if (attributeName == "Description")
            {
                value = attributeValue;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Overrides the method to get the last revision id.
        /// </summary>
        /// <param name="entity">The dynamic created object of the type <see cref="IPropertyType"/>.</param>
        /// <param name="context">The container of the specific context data of this import.</param>
        /// <returns>The last relevant revision id.</returns>
        /// <remarks>
        /// Mostly used for versioned entities.
        /// </remarks>
        public override long GetLastRevisionId(IPropertyType entity, ImportContext context)
        {
            var rev = entity.GetLastRevision(context.NHibernateSession);
            if (rev != null)
            {
                // The revision point of the latest revision is returned. Without any revision, the
                // base behaviour applies.
                return rev.IPropertyTypeRevisionPointId;
            }
            return base.GetLastRevisionId(entity, context);
        }

        /// <summary>
        /// Overrides the method that initializes the context.
        /// </summary>
        /// <param name="context">The container of the specific context data of this import.</param>
        public override void Initialize(ImportContextBase context)
        {
            // Collect deleted entities of this type
            if (context.Configuration.ImportMode != ImportMode.Load &&
                context.Configuration.ConflictResolutionMode == ConflictResolutionMode.None)
            {
                // Revisions of deleted property types in the target project are registered before
                // the import starts. This lets a merge tell an entity deleted on the target apart
                // from one that is simply new.
                foreach (var deletedEntityRevision in IPropertyTypeRevisionExtension.GetDeletedEntities(null, context.NHibernateSession, context.TargetProjectUuid))
                {
                    // The uuid, ouid and cuid are left empty. A deleted entity is identified only
                    // by its id and the revision point of its deletion.
                    var entityIdentifier = new EntityRevisionImportIdentifier(
                        typeof(IPropertyType),
                        deletedEntityRevision.IPropertyTypeId,
                        string.Empty,
                        string.Empty,
                        string.Empty,
                        deletedEntityRevision.IPropertyTypeRevisionPointId);

                    context.ImportInformation.AddDeletedEntity(entityIdentifier);
                }
            }
        }

        #endregion

        #region Entity specific information

        /// <summary>
        /// Overrides the method to retrieve all available references to 0..1 objects.
        /// </summary>
        /// <param name="context">The import context.</param>
        public override System.Collections.Generic.IEnumerable<string> GetReferenceNames(ImportContext context)
        {
            yield return "InversePropertyType";
            yield return "PropertyType";
            yield return "AcceptedStereoType";
            yield return "ContextProject";
            yield return "ContextOrganization";
        }

        /// <summary>
        /// Overrides the method to retrieve all available attributes.
        /// </summary>
        /// <param name="context">The import context.</param>
        public override System.Collections.Generic.IEnumerable<string> GetAttributeNames(ImportContext context)
        {
            yield return "Name";
            yield return "Type";
            yield return "IsHidden";
            yield return "IsBuildIn";
            yield return "Cardinality";
            yield return "ByteArrayFormat";
            yield return "LargeTextFormat";
            yield return "FormulaConfiguration";
            yield return "Description";
        }

        /// <summary>
        /// Overrides the method to retrieve the names of all single child collections.
        /// </summary>
        /// <param name="context">The import context.</param>
        /// <returns>Returns an instance of a <see cref="System.Collections.Generic.IEnumerable{String}"/> with the names of all single child collections.</returns>
        public override System.Collections.Generic.IEnumerable<string> GetSingleChildCollectionNames(ImportContext context)
        {
            yield return "DefaultValue";
        }

        /// <summary>
        /// Overrides the method to reset all required references.
        /// </summary>
        /// <param name="entity">The dynamic created object of the type <see cref="IPropertyType"/>.</param>
        /// <param name="context">The import context.</param>
        public override void ResetRequiredReferences(IPropertyType entity, ImportContext context)
        {
        }
        /// <summary>
        /// Overrides the method which ensures that all mandatory attributes exists in the provided dictionary.
        /// </summary>
        /// <param name="attributes">A list of double quoted strings containing all attributes to check.</param>
        /// <param name="context">The import context.</param>
        public override void EnsureAttributeExists(System.Collections.Generic.Dictionary<string, string> attributes, ImportContext context)
        {
            // No mandatory attributes beyond those the base type checks.
            base.EnsureAttributeExists(attributes, context);
        }

        /// <summary>
        /// Reads all entities of the DefaultValue collection.
        /// </summary>
        /// <param name="entityIdentifier">The parent entity id where the child collection should be added.</param>
        /// <param name="context">The import context.</param>
        private void ReadDefaultValueChild(EntityIdentifier entityIdentifier, ImportContext context)
        {
            // DefaultValue is a single child. It is registered only when set, with identifiers
            // taken from the property import type.
            var parent = EntityManager.Load<IPropertyType>(entityIdentifier.Id, context);
            var child = parent.DefaultValue;
            if (child != null)
            {
                context.ImportInformation.AddChildEntity(entityIdentifier, "DefaultValue", new EntityImportIdentifier(child.GetType(), EntityManager.GetIdentifier(child, context), context.IPropertyImportInstance.GetUuid(child, context), context.IPropertyImportInstance.GetOuid(child, context), context.IPropertyImportInstance.GetCuid(child, context), context.IPropertyImportInstance.GetDevianceEntityIdentifier(child, context)));
            }
        }
        #endregion

        #region Property/Collection merge methods

        /// <summary>
        /// Overrides the method that verifies if the extended import merge method can be executed for the specified property or collection.
        /// </summary>
        /// <param name="propertyOrCollectionName">The name of the property or collection.</param>
        /// <returns>
        /// <c>true</c> if the property or collection supports extended import merging. Otherwise <c>false</c>.
        /// </returns>
        public override bool CanExecuteExtendedMerge(string propertyOrCollectionName)
        {            
            // Extended merging is allowed for every property and collection of this type.
            return true;
        }
        #endregion
        #region Specific methods for supporting Deviance

        /// <summary>
        /// Overrides the method which retrieves the local deviance identifier.
        /// </summary>
        /// <param name="entity">The <see cref="IPropertyType"/> object.</param>
        /// <param name="context">The import context.</param>
        /// <returns>Returns the local deviance identifier.</returns>
        public override string GetDevianceEntityIdentifier(IPropertyType entity, ImportContext context)
        {
            // This is the id that MergeByDevianceEntityIdentifier compares against the deviance id
            // read from the XML.
            return entity.GetPropertyTypeDevianceId();
        }

        /// <summary>
        /// Overrides the method to find the identifier of the entity, identified by the given deviance id, in the given collection.
        /// </summary>
        /// <param name="context">The import context.</param>
        /// <param name="parentIdentifier">The identifier of the parent entity.</param>
        /// <param name="xmlReader">The XML reader.</param>
        /// <param name="collectionName">The name of the collection.</param>
        /// <param name="childEntityType">The type of the child entity.</param>
        /// <param name="childCollection">The local parent collection containing the entities that should be searched for match.</param>
        /// <returns>Returns an instance of <see cref="EntityImportIdentifier"/> if match was found; otherwise <c>null</c>.</returns>        
        public override EntityImportIdentifier MergeByDevianceEntityIdentifier(ImportContextBase context, EntityIdentifier parentIdentifier, System.Xml.XmlReader xmlReader, string collectionName, string childEntityType, System.Collections.Generic.IEnumerable<EntityImportIdentifier> childCollection)
        {
            // Check the given values
            if (string.IsNullOrWhiteSpace(childEntityType) || string.IsNullOrWhiteSpace(collectionName))
            {
                // A blank type or collection name cannot identify a match, so no child is matched.
                return null;
            }

            EntityImportIdentifier result = null;

            if (collectionName == "DefaultValue")
            {
                // Children are matched by deviance id, not by xmi id. An element without a
                // deviance id never matches, so it is always handled as unmatched.
                var deviancedId = xmlReader.GetPropertyDevianceId(context, collectionName);
                if (string.IsNullOrWhiteSpace(deviancedId))
                {
                    return result;
                }

                // Find matching entity identifier
                result = childCollection.FirstOrDefault(ie => ie.DevianceEntityIdentifier == deviancedId);

                // Do not merge the child entity if this is a child entity on an entity once merged and merging again with the same RP
                if (result != null && long.TryParse(result.Id.ToString(), out var id) && context.NewEntityIds.Contains(id))
                {
                    result = null;
                }
            }

            return result;
        }

        /// <summary>
        /// Overrides the method which verifies the deviance entity identifier.
        /// </summary>
        /// <param name="entity">The dynamic created object of the type <see cref="IPropertyType"/>.</param>
        /// <param name="entityId">The entity id is used to resolve the newly created entity by the 3 stage import process.</param>
        /// <param name="oldId">The old Id is the generated id during the export process.</param>
        /// <param name="parentEntity">The parent entity which should be used for the child entities.</param>
        /// <param name="parentChildPropertyName">The name of the property on the parent object where the child entity should be added.</param>
        /// <param name="references">A list of double quoted strings containing all the references.</param>
        /// <param name="xmlReader">The XML reader attached to the xmi file.</param>
        /// <param name="elementImportMode">The XML element import mode.</param>
        /// <param name="context">The import context.</param>
        /// <returns>Returns <c>true</c> if reference was successfully verified; otherwise <c>false</c>.</returns>
        protected override bool VerifyDevianceEntityIdentifierReferences(IPropertyType entity, object entityId, string oldId, EntityIdentifier parentEntity, string parentChildPropertyName, System.Collections.Generic.Dictionary<string, string> references, System.Xml.XmlReader xmlReader, ElementImportMode elementImportMode, ImportContext context)
        {
            // The EntitiesExportImport instance is a top level and could be a standalone entity.
            // Otherwise it is a child of a Project or an Organization.
            if (parentChildPropertyName == "PropertyTypes")
            {
                IElement contextEntity = null;
                var contextEntityId = (string)null;
                // ContextOrganization is checked before ContextProject. When both references are
                // present, only the organization is resolved and validated, and the project
                // reference is ignored here.
                if (references.TryGetValue("ContextOrganization", out contextEntityId))
                {
                    // It's an organization
                    contextEntity = context.OrganizationImportInstance.QueryNewEntityForOldId(contextEntityId, context);
                }
                else if (references.TryGetValue("ContextProject", out contextEntityId))
                {
                    // It's a project
                    contextEntity = context.ProjectImportInstance.QueryNewEntityForOldId(contextEntityId, context);
                }

                // If neither context reference is present, or its old id is blank, there is
                // nothing to wait for and the entity is accepted. Otherwise the result depends on
                // whether the context entity has already been saved.
                return string.IsNullOrWhiteSpace(contextEntityId) || ValidateContextReference(contextEntityId, contextEntity, oldId, parentEntity, parentChildPropertyName, elementImportMode, xmlReader, context);
            }

            // All the other cases are valid. The PropertyType entities can be stand-alone entities as well.
            return true;
        }

        /// <summary>
        /// Validates the reference to the context entity (project or organization).
        /// </summary>
        /// <param name="contextEntityId">The old id of the context entity.</param>
        /// <param name="contextEntity">The resolved context entity or <c>null</c> if it is not saved yet.</param>
        /// <param name="oldId">The old Id is the generated id during the export process.</param>
        /// <param name="parentEntity">The parent entity which should be used for the child entities.</param>
        /// <param name="parentChildPropertyName">The name of the property on the parent object where the child entity should be added.</param>
        /// <param name="elementImportMode">The XML element import mode.</param>
        /// <param name="xmlReader">The XML reader attached to the xmi file.</param>
        /// <param name="context">The import context.</param>
        /// <returns>Returns <c>true</c> if the context entity exists; otherwise <c>false</c>.</returns>
        private bool ValidateContextReference(string contextEntityId, IElement contextEntity, string oldId, EntityIdentifier parentEntity, string parentChildPropertyName, ElementImportMode elementImportMode, System.Xml.XmlReader xmlReader, ImportContext context)
        {
            // Returns false and records a pending dependency when the context entity is still
            // unresolved. Returns true and clears that dependency once it resolves.
            if (contextEntity == null)
            {
                // The context project or organization has not been saved yet. The entity is
                // registered as depending on it and false is returned, so it can be handled again
                // once that entity exists.
                context.AddDependentUnsavedEntity(contextEntityId, oldId, parentEntity, parentChildPropertyName, elementImportMode, xmlReader);
                return false;
            }

            // The context entity now resolves, so any earlier pending registration for this entity
            // is cleared. This keeps it from being processed a second time.
            context.RemoveDependentUnsavedEntityIfExists(contextEntityId, oldId, parentEntity, xmlReader);
            return true;
        }

        #endregion
    }
}
