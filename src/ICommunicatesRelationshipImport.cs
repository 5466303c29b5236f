using System;
using System.Collections.Generic;
using System.Xml;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using XmiExportImport = Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using EntityComponentEntitiesExportImport = Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport;
using EntityComponentEntities = Ixtevo.Objectif.Components.EntityComponent.Entities;
using EntityComponentEntityRevisions = Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
/// <summary>
/// Class importing ICommunicatesRelationships
/// </summary>
public class ICommunicatesRelationshipImport: XmiExportImport.EntityImportBase<EntityComponentEntities.ICommunicatesRelationship, EntityComponentEntitiesExportImport.ImportContext>
{
    /// <summary>
    /// In this method all required references are set. Please take care on missing references and report this in the ImportContext. If all
    /// references of an entity object could be set this function returns true else false. If the function returns false then the object is
    /// not saved and is queued in the UnsavedEntities.
    /// In case of missing referenced the function is called again after all parent objects are saved when the subobjects are saved.
    /// </summary>
    /// <param name="entity">The entity element.</param>
    /// <param name="entityId">Id of the entity.</param>
    /// <param name="oldId">The imported Id.</param>
    /// <param name="parentEntity">The parent entity that is saved subsequently</param>
    /// <param name="parentChildPropertyName">The name of the parent Childproperty the entity must be added to after the entity is saved.</param>
    /// <param name="references">Collection of xmi references of this entity.</param>
    /// <param name="xmlReader">Import Xml Reader</param>
    /// <param name="elementImportMode">The mode this element was imported in.</param>
    /// <param name="context">The import context.</param>
    /// <returns>True if all required references are set else false.</returns>
    public override XmiExportImport.RequiredReferencesState UpdateRequiredReferences(EntityComponentEntities.ICommunicatesRelationship entity, object entityId, string oldId, XmiExportImport.EntityIdentifier parentEntity, string parentChildPropertyName, Dictionary<string, string> references, XmlReader xmlReader, XmiExportImport.ElementImportMode elementImportMode, EntityComponentEntitiesExportImport.ImportContext context)
    {
        // The base element references are resolved first. If they fail, the use-case reference is
        // not attempted and the entity stays unsaved.
        if (context.IElementImportInstance.UpdateRequiredReferences(entity, entityId, oldId, parentEntity, parentChildPropertyName, references, xmlReader, elementImportMode, context) == XmiExportImport.RequiredReferencesState.Failed)
        {
            return XmiExportImport.RequiredReferencesState.Failed;
        }

        var useCaseReference = (EntityComponentEntities.IUseCase)null;
        // The use-case link is optional. Without a "UseCase" reference, the entity's UseCase is
        // cleared to null below.
        if (references.ContainsKey("UseCase"))
        {
            var refId = references["UseCase"];
            // An invalid reference still ends with Done rather than Failed. The entity is then not
            // queued for another pass, and its UseCase is left as it was.
            if (!this.CheckReferenceIsValid(entity, entityId, oldId, refId, parentEntity, references, context))
            {
                return XmiExportImport.RequiredReferencesState.Done;
            }

            // The use case is looked up by its id in the import file. Null means it has not been
            // saved yet in this run.
            useCaseReference = context.IUseCaseImportInstance.QueryNewEntityForOldId(refId, context);
            if (useCaseReference == null)
            {
                // The entity is queued as dependent on the missing use case. Returning Failed
                // keeps it unsaved until that use case exists and this method runs again.
                context.AddDependentUnsavedEntity(refId, oldId, parentEntity, parentChildPropertyName, elementImportMode, xmlReader);
                return XmiExportImport.RequiredReferencesState.Failed;
            }

            // Once resolved, any earlier queue entry for this pair is dropped, so it is not
            // retried twice.
            context.RemoveDependentUnsavedEntityIfExists(refId, oldId, parentEntity, xmlReader);
        }

        // This runs only after every check has passed. An unresolved reference therefore never
        // overwrites the current UseCase.
        entity.UseCase = useCaseReference;

        return XmiExportImport.RequiredReferencesState.Done;
    }

    /// <summary>
    /// This function is used to update properties of entity regarding attributes of the Xml element.
    /// </summary>
    /// <param name="entity">The entity that should be updated.</param>
    /// <param name="attributes">The attribute list of the Xml element.</param>
    /// <param name="context">The import context.</param>
    public override void UpdateAttributes(EntityComponentEntities.ICommunicatesRelationship entity, Dictionary<string, string> attributes, EntityComponentEntitiesExportImport.ImportContext context)
    {
        context.IElementImportInstance.UpdateAttributes(entity, attributes, context);
        // Attributes listed here are left untouched on the entity, even when the file provides
        // them.
        var attributesToIgnoreForUpdate = this.GetAttributesToIgnoreByUpdate(entity, context);

        // Each merged attribute follows the same rule: the value from the file wins, and a missing
        // key resets the property to null. For example, a file without "Note" clears an existing
        // note. The same pattern repeats for the other four attributes below.
        if (this.ExecuteAttributeMerge("ActorCardinality", attributesToIgnoreForUpdate))
        {
            if (attributes.ContainsKey("ActorCardinality"))
            {
                entity.ActorCardinality = attributes["ActorCardinality"];
            }
            else
            {
                entity.ActorCardinality = null;
            }
        }

        if (this.ExecuteAttributeMerge("ActorConstraints", attributesToIgnoreForUpdate))
        {
            if (attributes.ContainsKey("ActorConstraints"))
            {
                entity.ActorConstraints = attributes["ActorConstraints"];
            }
            else
            {
                entity.ActorConstraints = null;
            }
        }

        if (this.ExecuteAttributeMerge("UseCaseCardinality", attributesToIgnoreForUpdate))
        {
            if (attributes.ContainsKey("UseCaseCardinality"))
            {
                entity.UseCaseCardinality = attributes["UseCaseCardinality"];
            }
            else
            {
                entity.UseCaseCardinality = null;
            }
        }

        if (this.ExecuteAttributeMerge("UseCaseConstraints", attributesToIgnoreForUpdate))
        {
            if (attributes.ContainsKey("UseCaseConstraints"))
            {
                entity.UseCaseConstraints = attributes["UseCaseConstraints"];
            }
            else
            {
                entity.UseCaseConstraints = null;
            }
        }

        if (this.ExecuteAttributeMerge("Note", attributesToIgnoreForUpdate))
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

    }

    /// <summary>
    /// This function reads the Filestream content provided by the FileStream attribute of the Xml element.
    /// </summary>
    /// <param name="entity">The entity that should be updated.</param>
    /// <param name="reader">The Xml reader.</param>
    /// <param name="context">The import context.</param>
    public override void ReadFileStreamReference(EntityComponentEntities.ICommunicatesRelationship entity, XmlReader reader, EntityComponentEntitiesExportImport.ImportContext context)
    {
        context.IElementImportInstance.ReadFileStreamReference(entity, reader, context);
    }

    /// <summary>
    /// This function updates the FileStream content with the data read by <see cref="ReadFileStreamReference"/>.
    /// </summary>
    /// <param name="entity">The entity that should be updated.</param>
    /// <param name="fileStreamColumnName">The name of the FileStream column in the database.</param>
    /// <param name="reader">The Xml reader.</param>
    /// <param name="context">The import context.</param>
    public override void UpdateFileStream(EntityComponentEntities.ICommunicatesRelationship entity, string fileStreamColumnName, XmlReader reader, EntityComponentEntitiesExportImport.ImportContext context)
    {
        context.IElementImportInstance.UpdateFileStream(entity, fileStreamColumnName, reader, context);
    }

    /// <summary>
    /// This function updates references of the provided entity regarding the xmi references of the corresponding Xml element.
    /// If <paramref name="removeReferences"/> is true all previously referenced entities of entity are removed.
    /// </summary>
    /// <param name="entity">The entity that should be updated.</param>
    /// <param name="oldId">The imported Id.</param>
    /// <param name="references">The Dictionary with xmi references.</param>
    /// <param name="removeReferences">Remove all other references not contained in references.</param>
    public override void UpdateReferences(EntityComponentEntities.ICommunicatesRelationship entity, string oldId, Dictionary<string, string> references, bool removeReferences, EntityComponentEntitiesExportImport.ImportContext context)
    {
        context.IElementImportInstance.UpdateReferences(entity, oldId, references, removeReferences, context);
    }


    /// <summary>
    /// This function handles child elements.
    /// </summary>
    /// <param name="xmlReader">Import Xml Reader</param>
    /// <param name="entityIdentifier">Identifier object for the parent entity</param>
    /// <param name="xmiId">The xmi-Id of this element.</param>
    /// <param name="uuid">The Uuid of this element.</param>
    /// <param name="ouid">The Ouid of this element.</param>
    /// <param name="cuid">The Cuid of this element.</param>
    /// <param name="context">The import context.</param>
    /// <param name="parentImportMode">Specifies the import mode the parent element was saved with</param>
    public override XmiExportImport.ChildMergeState MergeChildElement(XmlReader xmlReader, XmiExportImport.EntityIdentifier entityIdentifier, string xmiId, string uuid, string ouid, string cuid, EntityComponentEntitiesExportImport.ImportContext context, XmiExportImport.ElementImportMode parentImportMode)
    {
        var result = context.IElementImportInstance.MergeChildElement(xmlReader, entityIdentifier, xmiId, uuid, ouid, cuid, context, parentImportMode);
        // The child was either handled by the base element or its stream is gone. In both cases no
        // further lookup is done.
        if (result == XmiExportImport.ChildMergeState.StreamNotAvailable || result == XmiExportImport.ChildMergeState.Done)
        {
            return result;
        }


            
        // Elements outside the entities namespace are not this entity's children and are left for
        // the caller.
        if (xmlReader.NamespaceURI != context.Configuration.EntitiesNamespace)
        {
            return XmiExportImport.ChildMergeState.NotAsigned;
        }

        // A child in the entities namespace must carry a type name. Missing one is treated as a
        // malformed file and stops the import.
        var typeName = this.GetEntityTypeName(xmlReader);
        if (typeName == null)
        {
            throw new XmiExportImport.ImportException("Child entity must provide a type name.");
        }

        // This entity declares no child collections of its own, so a typed child is still reported
        // as not assigned.
        return XmiExportImport.ChildMergeState.NotAsigned;
    }
    /// <summary>
    /// This function sets the parent object to the entity.
    /// </summary>
    /// <param name="entity">The ICommunicatesRelationship entity.</param>
    /// <param name="parent">The Entity object that should be set as the parent</param>
    /// <param name="parentChildPropertyName">Name of the property the ICommunicatesRelationship entity is child of.</param>
    /// <param name="context">The import context.</param>
    public override void SetParent(EntityComponentEntities.ICommunicatesRelationship entity, object parent, string parentChildPropertyName, EntityComponentEntitiesExportImport.ImportContext context)
    {
        context.IElementImportInstance.SetParent(entity, parent, parentChildPropertyName, context);
    
    
    }

    /// <summary>
    /// Used by the ExportService to determine whether it's supported by this entity, at all.
    /// </summary>
    /// <param name="context">The import context.</param>
    public override bool SupportsUniqueIdentifiers(EntityComponentEntitiesExportImport.ImportContext context)
    {
        return (context.IElementImportInstance.SupportsUniqueIdentifiers(context));
    }

    /// <summary>
    /// This function sets the uuid for this entity
    /// </summary>
    /// <param name="entity">The entity object.</param>
    /// <param name="uuid">The universal unique identifier</param>
    /// <param name="context">The import context.</param>
    public override void SetUuid(EntityComponentEntities.ICommunicatesRelationship entity, string uuid, EntityComponentEntitiesExportImport.ImportContext context)
    {
        context.IElementImportInstance.SetUuid(entity, uuid, context);
    }

    /// <summary>
    /// This function gets the uuid for this entity
    /// </summary>
    /// <param name="entity">The entity object.</param>
    /// <param name="context">The import context.</param>
    public override string GetUuid(EntityComponentEntities.ICommunicatesRelationship entity, EntityComponentEntitiesExportImport.ImportContext context)
    {
        return (context.IElementImportInstance.GetUuid(entity, context));
    }

    /// <summary>
    /// This function sets the ouid for this entity
    /// </summary>
    /// <param name="entity">The entity object.</param>
    /// <param name="ouid">The origin unique identifier</param>
    /// <param name="context">The import context.</param>
    public override void SetOuid(EntityComponentEntities.ICommunicatesRelationship entity, string ouid, EntityComponentEntitiesExportImport.ImportContext context)
    {
        context.IElementImportInstance.SetOuid(entity, ouid, context);
    }

    /// <summary>
    /// This function gets the ouid for this entity
    /// </summary>
    /// <param name="entity">The entity object.</param>
    /// <param name="context">The import context.</param>
    public override string GetOuid(EntityComponentEntities.ICommunicatesRelationship entity, EntityComponentEntitiesExportImport.ImportContext context)
    {
        return (context.IElementImportInstance.GetOuid(entity, context));
    }

    /// <summary>
    /// This function sets the cuid for this entity
    /// </summary>
    /// <param name="entity">The entity object.</param>
    /// <param name="cuid">The clone unique identifier</param>
    /// <param name="context">The import context.</param>
    public override void SetCuid(EntityComponentEntities.ICommunicatesRelationship entity, string cuid, EntityComponentEntitiesExportImport.ImportContext context)
    {
        context.IElementImportInstance.SetCuid(entity, cuid, context);
    }

    /// <summary>
    /// This function gets the cuid for this entity
    /// </summary>
    /// <param name="entity">The entity object.</param>
    /// <param name="context">The import context.</param>
    public override string GetCuid(EntityComponentEntities.ICommunicatesRelationship entity, EntityComponentEntitiesExportImport.ImportContext context)
    {
        return (context.IElementImportInstance.GetCuid(entity, context));
    }

    /// <summary>
    /// This function sets a flag on the entity specifying that it is a stub entity. A stub entity
    /// is an ICommunicatesRelationship that is imported before it should be imported regularly (i.e. because it is necessary for a reference)
    /// and later during the import it is resolved and filled with all values.
    /// </summary>
    public override void SetIsStub(EntityComponentEntities.ICommunicatesRelationship entity, bool value, EntityComponentEntitiesExportImport.ImportContext context)
    {
        context.IElementImportInstance.SetIsStub(entity, value, context);
    }

    /// <summary>
    /// Checks if the given Xml element name (localName) is a child of ICommunicatesRelationship.
    /// </summary>
    /// <param name="localName">The Xml local name of the element to check.</param>
    /// <param name="context">The import context.</param>
    /// <returns>True if the element is a child of ICommunicatesRelationship, false if not.</returns>
    public override bool IsXmiChildElement(string localName, EntityComponentEntitiesExportImport.ImportContext context)
    {
        if (context.IElementImportInstance.IsXmiChildElement(localName, context))
        {
            return true;
        }

        return false;
    }


    /// <summary>
    /// Checks if the given entity was changed between revision of specified replication point and it's last revision in the database.
    /// </summary>
    /// <param name="entity">An entity that should be checked.</param>
    /// <param name="context">The import context.</param>
    /// <param name="mergeReplicationPoint">A replication point to use in check.</param>
    /// <returns>Returns true if the entity was modified, false - otherwise.</returns>
    public override bool CheckForModificationsOnTarget(EntityComponentEntities.ICommunicatesRelationship entity, EntityComponentEntitiesExportImport.ImportContext context, XmiExportImport.ReplicationPointInformation mergeReplicationPoint)
    {
            
        // The revision stored at the merge replication point is compared with the live entity. A
        // lower stored EntityVersion means the entity was saved again on the target after that
        // point.
        ICommunicatesRelationshipRevision revision = EntityComponentEntityRevisions.ICommunicatesRelationshipRevisionExtension.GetRevisionByRevisionPointId(entity, context.NHibernateSession, mergeReplicationPoint.Id);
        // With no revision at the replication point, the entity counts as unmodified and false is
        // returned.
        if (revision != null)
        {
            if (revision.EntityVersion < entity.Version)
            {
                return true;
            }

        }
        return false;
    }

    /// <summary>
    /// This function compares only simple properties of an object and indicates the equality of these attributes with the values provided in the attributes parameters.
    /// </summary>
    /// <param name="entity">The entity object that should be checked for equality.</param>
    /// <param name="attributes">Checked attribute values.</param>
    /// <param name="context">The import context.</param>
    /// <returns>True if all checked properties are are equal to the provided value, else false.</returns>
    public override bool CheckEqualityOnAttributes(EntityComponentEntities.ICommunicatesRelationship entity, Dictionary<string, string> attributes, EntityComponentEntitiesExportImport.ImportContext context)
    {
        // The same ignore list as UpdateAttributes is used, so attributes that are never merged
        // also never count as differences.
        var attributesToIgnoreForUpdate = this.GetAttributesToIgnoreByUpdate(entity, context);

        if (this.ExecuteAttributeMerge("ActorCardinality", attributesToIgnoreForUpdate))
        {
            if (attributes.ContainsKey("ActorCardinality"))
            {
                // This is an ordinal string comparison. Values that differ only in case or
                // whitespace count as changed.
                if (entity.ActorCardinality != attributes["ActorCardinality"])
                {
                    return false;
                }
            }
            else if (entity.ActorCardinality != null)
            {
                    return false;
            }
        }

        if (this.ExecuteAttributeMerge("ActorConstraints", attributesToIgnoreForUpdate))
        {
            if (attributes.ContainsKey("ActorConstraints"))
            {
                if (entity.ActorConstraints != attributes["ActorConstraints"])
                {
                    return false;
                }
            }
            else if (entity.ActorConstraints != null)
            {
                    return false;
            }
        }

        if (this.ExecuteAttributeMerge("UseCaseCardinality", attributesToIgnoreForUpdate))
        {
            if (attributes.ContainsKey("UseCaseCardinality"))
            {
                if (entity.UseCaseCardinality != attributes["UseCaseCardinality"])
                {
                    return false;
                }
            }
            else if (entity.UseCaseCardinality != null)
            {
                    return false;
            }
        }

        if (this.ExecuteAttributeMerge("UseCaseConstraints", attributesToIgnoreForUpdate))
        {
            if (attributes.ContainsKey("UseCaseConstraints"))
            {
                if (entity.UseCaseConstraints != attributes["UseCaseConstraints"])
                {
                    return false;
                }
            }
            else if (entity.UseCaseConstraints != null)
            {
                    return false;
            }
        }

        if (this.ExecuteAttributeMerge("Note", attributesToIgnoreForUpdate))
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


        // The base element attributes are checked last, and only after every own attribute has
        // matched.
        if (!context.IElementImportInstance.CheckEqualityOnAttributes(entity, attributes, context))
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// This function compares entity references with the references provided by the Xml element.
    /// </summary>
    /// <param name="entity">The entity object.</param>
    /// <param name="references">The references provided by the Xml element.</param>
    /// <param name="context">The import context.</param>
    /// <returns>ComparisionState.Unchanged if all references are equal, ComparisionState.Changed if
    /// references are different, ComparisionState.Unknown is they could not be compared and the function
    /// needs to be called again after all children are updated.</returns>
    public override XmiExportImport.ComparisionState CheckEqualityOnReferences(EntityComponentEntities.ICommunicatesRelationship entity, Dictionary<string, string> references, EntityComponentEntitiesExportImport.ImportContext context)
    {
        // The use-case comparison mirrors UpdateRequiredReferences. A reference given in the file
        // while the entity has none counts as Changed.
        if (references.ContainsKey("UseCase"))
        {
            if (entity.UseCase == null)
            {
                return XmiExportImport.ComparisionState.Changed;
            }

            var refId = references["UseCase"];
            // A key with a null id is not compared and falls through to the base check.
            if (refId != null)
            {
                var reference = context.IUseCaseImportInstance.QueryNewEntityForOldId(refId, context);
                if (reference == null)
                {
                    // Unknown tells the caller that the use case is not imported yet, so the
                    // comparison must be repeated later.
                    return XmiExportImport.ComparisionState.Unknown;
                }

                // Entities are matched by database id, not by object identity.
                if (entity.UseCase.Id != reference.Id)
                {
                    return XmiExportImport.ComparisionState.Changed;
                }
            }
        }
        else if (entity.UseCase != null)
        {
                return XmiExportImport.ComparisionState.Changed;
        }


            
        // Any non-Unchanged result from the base references is passed through unchanged, including
        // Unknown.
        var result = context.IElementImportInstance.CheckEqualityOnReferences(entity, references, context);
        if (result != XmiExportImport.ComparisionState.Unchanged)
        {
            return result;
        }

        return XmiExportImport.ComparisionState.Unchanged;
    }


    /// <summary>
    /// This function performs a check if it is allowed to update the file stream content in the database.
    /// </summary>
    /// <param name="entity">The entity object.</param>
    /// <param name="reader">The Xml reader.</param>
    /// <param name="context">The import context.</param>
    /// <returns>True if all Xml Filestream is available and the FileStream could be updated. If not possible false is returned.</returns>
    public override XmiExportImport.ComparisionState PerformPreliminaryFileStreamCheck(EntityComponentEntities.ICommunicatesRelationship entity, XmlReader reader, EntityComponentEntitiesExportImport.ImportContext context)
    {
        var result = context.IElementImportInstance.PerformPreliminaryFileStreamCheck(entity, reader, context);
        if (result != XmiExportImport.ComparisionState.Unchanged)
        {
            return result;
        }

            
        return XmiExportImport.ComparisionState.Unchanged;
    }

    /// <summary>
    /// This function checks is the FileStream content provided by the FileStream attribute of the Xml element is equal to the FileStream column in the database.
    /// </summary>
    /// <param name="entity">The entity object.</param>
    /// <param name="fileStreamColumnName">The FileStream column name in the database.</param>
    /// <param name="reader">The Xml reader.</param>
    /// <param name="context">The import context.</param>
    /// <returns>True if the FileStream provided data is equal to the FileSTream content in the database, if not false is returned.</returns>
    public override bool CheckEqualityOnFileStreams(EntityComponentEntities.ICommunicatesRelationship entity, string fileStreamColumnName, XmlReader reader, EntityComponentEntitiesExportImport.ImportContext context)
    {
        if (!context.IElementImportInstance.CheckEqualityOnFileStreams(entity, fileStreamColumnName, reader, context))
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// This function reads the Xml attributes and put the values to a dictionary with key/value pairs.
    /// </summary>
    /// <param name="xmlAttributes">The Xml attributes.</param>
    /// <param name="context">The import context.</param>
    /// <returns>A dictionary with key/value pairs of the parsed Xml attributes.</returns>
    public override Dictionary<string, string> GetAttributes(Dictionary<string, string> xmlAttributes, EntityComponentEntitiesExportImport.ImportContext context)
    {
        var newAttributes = new Dictionary<string, string>();
        // Base attributes are copied first. Dictionary.Add throws if the base already returned one
        // of the five keys below, so these names must stay distinct from the base ones.
        foreach (var attribute in context.IElementImportInstance.GetAttributes(xmlAttributes, context))
        {
            newAttributes.Add(attribute.Key, attribute.Value);
        }

        // Attributes absent from the XML are not added. Later steps read a missing key as null.
        if (xmlAttributes.ContainsKey("ActorCardinality"))
        {
            newAttributes.Add("ActorCardinality", xmlAttributes["ActorCardinality"]);
        }

        if (xmlAttributes.ContainsKey("ActorConstraints"))
        {
            newAttributes.Add("ActorConstraints", xmlAttributes["ActorConstraints"]);
        }

        if (xmlAttributes.ContainsKey("UseCaseCardinality"))
        {
            newAttributes.Add("UseCaseCardinality", xmlAttributes["UseCaseCardinality"]);
        }

        if (xmlAttributes.ContainsKey("UseCaseConstraints"))
        {
            newAttributes.Add("UseCaseConstraints", xmlAttributes["UseCaseConstraints"]);
        }

        if (xmlAttributes.ContainsKey("Note"))
        {
            newAttributes.Add("Note", xmlAttributes["Note"]);
        }


        return newAttributes;
    }

    /// <summary>
    /// This function reads the Xml references and put the values to a dictionary with key/value pairs.
    /// </summary>
    /// <param name="xmlReferences">The Xml references.</param>
    /// <param name="context">The import context.</param>
    /// <returns>A dictionary with key/value pairs of the parsed Xml references.</returns>
    public override Dictionary<string, string> GetReferences(Dictionary<string, string> xmlReferences, EntityComponentEntitiesExportImport.ImportContext context)
    {
        var newReferences = new Dictionary<string, string>();
        // The Add below throws on a duplicate, so the base must not also return "UseCase".
        foreach (var reference in context.IElementImportInstance.GetReferences(xmlReferences, context))
        {
            newReferences.Add(reference.Key, reference.Value);
        }

        // A reference missing from the XML is omitted, which UpdateRequiredReferences and
        // CheckEqualityOnReferences read as "no use case".
        if (xmlReferences.ContainsKey("UseCase"))
        {
            newReferences.Add("UseCase", xmlReferences["UseCase"]);
        }


        return newReferences;
    }

    /// <summary>
    /// Reads the child entities and store it in a list for synchronization.
    /// </summary>
    /// <param name="entityIdentifier">The entity identifier.</param>
    /// <param name="context">The import context.</param>
    public override void ReadChildEntities(XmiExportImport.EntityIdentifier entityIdentifier, EntityComponentEntitiesExportImport.ImportContext context)
    {
        context.IElementImportInstance.ReadChildEntities(entityIdentifier, context);
    }

    /// <summary>
    /// Removes the children in the list for synchronization without a replicationPoint and the replicationPoint itself.
    /// </summary>
    /// <param name="entityIdentifier">The entity identifier.</param>
    /// <param name="context">The import context.</param>
    /// <param name="replicationPoint">The replication point.</param>
    public override void RemoveChildren(XmiExportImport.EntityIdentifier entityIdentifier, EntityComponentEntitiesExportImport.ImportContext context, XmiExportImport.ReplicationPointInformation replicationPoint)
    {
        context.IElementImportInstance.RemoveChildren(entityIdentifier, context, replicationPoint);
    }

    /// <summary>
    /// This function is used for the synchronization and return the object for the given attributeValue.
    /// </summary>
    /// <param name="attributeName">Name of the attribute.</param>
    /// <param name="attributeValue">The attribute value.</param>
    /// <param name="context">The import context.</param>
    /// <param name="value">The return object corresponding to the attribute.</param>
    /// <returns>True if a value could be determined otherwise false.</returns>
    public override bool TryGetValue(string attributeName, string attributeValue, EntityComponentEntitiesExportImport.ImportContext context, out object value)
    {

        value = null;

        // All five own attributes are plain strings and are returned unconverted. Any other name
        // falls through to the base element.
        switch (attributeName)
        {
            case "ActorCardinality":
                value = attributeValue;
                return true;
            case "ActorConstraints":
                value = attributeValue;
                return true;
            case "UseCaseCardinality":
                value = attributeValue;
                return true;
            case "UseCaseConstraints":
                value = attributeValue;
                return true;
            case "Note":
                value = attributeValue;
                return true;
        }

        // value is already null here, and the base call assigns it again through out.
        if (context.IElementImportInstance.TryGetValue(attributeName, attributeValue, context, out value))
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// This function gets the id from the last ICommunicatesRelationshipRevision at ICommunicatesRelationshipRevision.RevisionPointId with 
    /// ICommunicatesRelationshipRevision.Id = entity.Id.
    /// </summary>
    /// <param name="entity">The entity to get the revisionPointId from.</param>
    /// <param name="context">The import context.</param>
    /// <returns>The last revision Id at ICommunicatesRelationshipRevision.RevisionPointId with ICommunicatesRelationshipRevision.Id = entity.Id. 
    /// If there is no ICommunicatesRelationshipRevision record the base implementation is used.</returns>
    public override long GetLastRevisionId(EntityComponentEntities.ICommunicatesRelationship entity, EntityComponentEntitiesExportImport.ImportContext context)
    {
        // The revision point of the newest stored revision is returned. When no revision record
        // exists, the base implementation decides the id.
        ICommunicatesRelationshipRevision revision = EntityComponentEntityRevisions.ICommunicatesRelationshipRevisionExtension.GetLastRevision(entity, context.NHibernateSession);
        if (revision != null)
        {
            return revision.ICommunicatesRelationshipRevisionPointId;
        }
        return base.GetLastRevisionId(entity, context);
    }

    /// <summary>
    /// Initialize the import process.
    /// </summary>
    /// <param name="context">The import context.</param>
    public override void Initialize(XmiExportImport.ImportContextBase context)
    {

        // Deleted revisions are gathered only when the import is not a plain override and
        // conflicts abort the run. Each one is registered with the import information so a later
        // conflict check can tell that the link was deleted on the target.
        if (context.Configuration.ImportMode != XmiExportImport.ImportMode.SimpleOverrideAll && context.Configuration.ConflictResolutionMode == XmiExportImport.ConflictResolutionMode.Abort)
        {
            foreach (var deletedRevision in EntityComponentEntityRevisions.ICommunicatesRelationshipRevisionExtension.GetDeletedEntities(null, context.NHibernateSession, context.TargetProjectUuid))
            {
                // The deleted revision carries no uuid, ouid or cuid here, so those three slots
                // are passed as empty strings. The identifier rests only on the entity id and the
                // revision point id.
                var importIdentifier = new XmiExportImport.EntityRevisionImportIdentifier(typeof(EntityComponentEntities.ICommunicatesRelationship), deletedRevision.ICommunicatesRelationshipId, string.Empty, string.Empty, string.Empty, deletedRevision.ICommunicatesRelationshipRevisionPointId);
                context.ImportInformation.AddDeletedEntity(importIdentifier);
            }
        }
    }

    #region Sync methods

    /// <summary>
    /// This function returns all reference names of entity.
    /// </summary>
    /// <param name="context">The import context.</param>
    /// <returns>The reference names of entity</returns>
    public override IEnumerable<string> GetReferenceNames(EntityComponentEntitiesExportImport.ImportContext context)
    {
        // The base names come first and "UseCase" is added last. The set must match the keys that
        // GetReferences can produce.
        foreach (string s in context.IElementImportInstance.GetReferenceNames(context))
        {
            yield return s;
        }

        yield return "UseCase";

    }

    /// <summary>
    /// This function returns all attribute names of entity.
    /// </summary>
    /// <param name="context">The import context.</param>
    /// <returns>An enumerable of string containing all attribute names of entity.</returns>
    public override IEnumerable<string> GetAttributeNames(EntityComponentEntitiesExportImport.ImportContext context)
    {
        // These five names must match the keys used in GetAttributes, UpdateAttributes and
        // CheckEqualityOnAttributes.
        yield return "ActorCardinality";

        yield return "ActorConstraints";

        yield return "UseCaseCardinality";

        yield return "UseCaseConstraints";

        yield return "Note";

        foreach (string s in context.IElementImportInstance.GetAttributeNames(context))
        {
            yield return s;
        }

    }

    /// <summary>
    /// This function returns all single child collection names of entity (e.g.FeatureValue can have a single NominalValue).
    /// </summary>
    /// <param name="context">The import context.</param>
    /// <returns>All single child collection names</returns>
    public override IEnumerable<string> GetSingleChildCollectionNames(EntityComponentEntitiesExportImport.ImportContext context)
    {
        foreach (string s in context.IElementImportInstance.GetSingleChildCollectionNames(context))
        {
            yield return s;
        }


    }

    /// <summary>
    /// This function is used for syncronization processes and resets all required references of the provided entity.
    /// </summary>
    /// <param name="entity">The entity</param>
    /// <param name="context">The import context</param>
    public override void ResetRequiredReferences(EntityComponentEntities.ICommunicatesRelationship entity, EntityComponentEntitiesExportImport.ImportContext context)
    {
        // UseCase is cleared after the base reset, so the required reference must be resolved
        // again through UpdateRequiredReferences.
        context.IElementImportInstance.ResetRequiredReferences(entity, context);
        entity.UseCase = null;

    }

    /// <summary>
    /// This function is used to ensure attributes are empty strings instead of null.
    /// </summary>
    /// <param name="attributes">The Dictionary with attributes and corresponding values</param>
    /// <param name="context">The import context</param>
    public override void EnsureAttributeExists(Dictionary<string, string> attributes, EntityComponentEntitiesExportImport.ImportContext context)
    {
        // No attribute here needs special handling, so the base behaviour is applied unchanged.
        base.EnsureAttributeExists(attributes,context); 
    }
    #endregion Sync methods
}
}
