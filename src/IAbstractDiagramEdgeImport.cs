/*
 * Imports diagram edge entities from an XMI stream into the NHibernate-backed entity model,
 * matching them against existing edges and merging their state. Nearly every operation first hands
 * the inherited part of the edge to the IDiagramElementImportInstance object on the context, then
 * handles the edge's own data: fourteen attributes and three references, Source, Target and
 * CommonElement. Raw XML values pass through GetAttributes and GetReferences, and the update,
 * equality and TryGetValue methods then convert them with XmlConvert or the context's
 * XmlEnumConvert. Source and Target are required references that can put the edge in the Pending
 * state, while CommonElement is set later in UpdateReferences. Revision queries on the NHibernate
 * session drive the modification check, the last revision id and the list of deleted edges
 * gathered in Initialize.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using Ixtevo.RiaFramework.RiaDiagramEnums;
using NHibernate;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
    /// <summary>
    /// Fills the EntityImportBase template for IAbstractDiagramEdge with ImportContext. It keeps no
    /// fields of its own, so all state lives in the entity, the XML reader and the context passed
    /// to each call.
    /// </summary>
    public class IAbstractDiagramEdgeImport : Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.EntityImportBase<Ixtevo.Objectif.Components.EntityComponent.Entities.IAbstractDiagramEdge, Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport.ImportContext>
    {
        #region Overrides of EntityImportBase<IAbstractDiagramEdge,ImportContext>
        /// <summary>
        /// Resolves the required Source and Target references from old ids to entities already
        /// created in this import. It returns Pending when the inherited part or either reference
        /// cannot be resolved yet, and Success otherwise. Both properties are written only at the
        /// end, so a Pending result leaves the entity's Source and Target as they were. A key
        /// absent from references sets that property to null.
        /// </summary>
        public override Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.RequiredReferencesState UpdateRequiredReferences(Ixtevo.Objectif.Components.EntityComponent.Entities.IAbstractDiagramEdge entity, object entityId, string oldId, Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.EntityIdentifier parentEntity, string parentChildPropertyName, System.Collections.Generic.Dictionary<string, string> references, System.Xml.XmlReader xmlReader, Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.ElementImportMode elementImportMode, Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport.ImportContext context)
        {
            // Save object reference
            if (context.IDiagramElementImportInstance.UpdateRequiredReferences(entity, entityId, oldId, parentEntity, parentChildPropertyName, references, xmlReader, elementImportMode, context) == RequiredReferencesState.Pending)
                return RequiredReferencesState.Pending;
            // Stays null when the Source key is absent, and that null is then written to
            // entity.Source at the end of the method.
            Ixtevo.Objectif.Components.EntityComponent.Entities.IDiagramElement source = null;
            // Uses ContainsKey rather than a null check, so a key with a null value still goes
            // through validation and lookup.
            if (references.ContainsKey("Source"))
            {
                string referencedEntityId = references["Source"];
                // When the reference fails CheckReferenceIsValid, the method returns Success at
                // once. It skips the Target step and the assignments below, so the entity keeps
                // its current Source and Target.
                if (!CheckReferenceIsValid(entity, entityId, oldId, referencedEntityId, parentEntity, references, context))
                    return Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.RequiredReferencesState.Success;
                // Maps the id from the imported file to the entity created for it in this run. A
                // null result means that element has not been saved yet.
                source = context.IDiagramElementImportInstance.QueryNewEntityForOldId(referencedEntityId,context);
                if (source == null)
                {
                    // Registers the edge as waiting on referencedEntityId, keeping the reader,
                    // parent and import mode with it. It then reports Pending so no half-set
                    // reference is written.
                    context.AddDependentUnsavedEntity(referencedEntityId, oldId, parentEntity, parentChildPropertyName, elementImportMode, xmlReader);
                    return RequiredReferencesState.Pending;
                }
                // EntityNotResolvable, if parent is null (for example, referenced entity could not be resolved on original side itself): skip assign parent and move xmlReader   
                if (!CanResolveSourceReference(referencedEntityId, parentEntity, entityId, oldId, entity, source, context))
                {
                    // Marks the referenced id as not resolvable on the external context. The edge
                    // is still deferred, so the caller sees Pending both when the target is not
                    // yet saved and when it is not resolvable.
                    context.ExternalContextEntities.AddNotResolvableEntityIdentifier(referencedEntityId);
                    // Registers the edge as dependent with the same arguments as the not-yet-saved
                    // case above.
                    context.AddDependentUnsavedEntity(referencedEntityId, oldId, parentEntity, parentChildPropertyName, elementImportMode, xmlReader);
                    return RequiredReferencesState.Pending;
                }
                // Since the referenced object has been found, check DependentUnsavedEntities if object was added there and remove it if it was successful
                context.RemoveDependentUnsavedEntityIfExists(referencedEntityId, oldId, parentEntity, xmlReader);
            }
            // Target repeats the Source steps under the same rules. If Source resolved but Target
            // is pending, the dependent record for Source has already been removed while neither
            // property is assigned.
            Ixtevo.Objectif.Components.EntityComponent.Entities.IDiagramElement target = null;
            if (references.ContainsKey("Target"))
            {
                string referencedEntityId = references["Target"];
                if (!CheckReferenceIsValid(entity, entityId, oldId, referencedEntityId, parentEntity, references, context))
                    return Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.RequiredReferencesState.Success;
                target = context.IDiagramElementImportInstance.QueryNewEntityForOldId(referencedEntityId,context);
                if (target == null)
                {
                    context.AddDependentUnsavedEntity(referencedEntityId, oldId, parentEntity, parentChildPropertyName, elementImportMode, xmlReader);
                    return RequiredReferencesState.Pending;
                }
                // EntityNotResolvable, if parent is null (for example, referenced entity could not be resolved on original side itself): skip assign parent and move xmlReader   
                if (!CanResolveTargetReference(referencedEntityId, parentEntity, entityId, oldId, entity, target, context))
                {
                    context.ExternalContextEntities.AddNotResolvableEntityIdentifier(referencedEntityId);
                    context.AddDependentUnsavedEntity(referencedEntityId, oldId, parentEntity, parentChildPropertyName, elementImportMode, xmlReader);
                    return RequiredReferencesState.Pending;
                }
                // Since the referenced object has been found, check DependentUnsavedEntities if object was added there and remove it if it was successful
                context.RemoveDependentUnsavedEntityIfExists(referencedEntityId, oldId, parentEntity, xmlReader);
            }
            // Reached only when both lookups succeeded or their keys were absent. For example,
            // references holding only Source="a", which maps to element A, give Source = A and
            // Target = null.
            entity.Source = source;
            entity.Target = target;
            return Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.RequiredReferencesState.Success;
        }

        /// <summary>
        /// Copies the inherited attributes first, then each edge attribute that the ignore list
        /// leaves open. An attribute missing from the dictionary resets the property to its default
        /// (false, empty string, 0 or the enum's zero value) instead of keeping the old value.
        /// Malformed text throws from XmlConvert, for example "yes" for a boolean or "1,5" for a
        /// double.
        /// </summary>
        public override void UpdateAttributes(Ixtevo.Objectif.Components.EntityComponent.Entities.IAbstractDiagramEdge entity, System.Collections.Generic.Dictionary<string, string> attributes, Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport.ImportContext context)
        {
            context.IDiagramElementImportInstance.UpdateAttributes(entity, attributes, context);
            // Fetched once and reused. ExecuteAttributeMerge checks each attribute name against
            // this list.
            System.Collections.Generic.IList<string> attributesToIgnoreByUpdate = GetAttributesToIgnoreByUpdate(entity, context);
            if (ExecuteAttributeMerge("IsEdgeLabelVisible", attributesToIgnoreByUpdate))
            {
                // XmlConvert.ToBoolean accepts only "true", "false", "1" and "0", ignoring
                // surrounding whitespace.
                if (attributes.ContainsKey("IsEdgeLabelVisible"))
                    entity.IsEdgeLabelVisible = System.Xml.XmlConvert.ToBoolean(attributes["IsEdgeLabelVisible"]);
                else
                    entity.IsEdgeLabelVisible = false;
            }

            if (ExecuteAttributeMerge("IsSourceLabelVisible", attributesToIgnoreByUpdate))
            {
                if (attributes.ContainsKey("IsSourceLabelVisible"))
                    entity.IsSourceLabelVisible = System.Xml.XmlConvert.ToBoolean(attributes["IsSourceLabelVisible"]);
                else
                    entity.IsSourceLabelVisible = false;
            }

            if (ExecuteAttributeMerge("IsTargetLabelVisible", attributesToIgnoreByUpdate))
            {
                if (attributes.ContainsKey("IsTargetLabelVisible"))
                    entity.IsTargetLabelVisible = System.Xml.XmlConvert.ToBoolean(attributes["IsTargetLabelVisible"]);
                else
                    entity.IsTargetLabelVisible = false;
            }

            if (ExecuteAttributeMerge("WaypointsAsString", attributesToIgnoreByUpdate))
            {
                // Waypoints are stored as the raw string, with no parsing or validation here.
                if (attributes.ContainsKey("WaypointsAsString"))
                    entity.WaypointsAsString = attributes["WaypointsAsString"];
                else
                    entity.WaypointsAsString = string.Empty;
            }

            if (ExecuteAttributeMerge("EdgeLabelX", attributesToIgnoreByUpdate))
            {
                if (attributes.ContainsKey("EdgeLabelX"))
                    entity.EdgeLabelX = System.Xml.XmlConvert.ToDouble(attributes["EdgeLabelX"]);
                else
                    entity.EdgeLabelX = 0;
            }

            if (ExecuteAttributeMerge("EdgeLabelY", attributesToIgnoreByUpdate))
            {
                if (attributes.ContainsKey("EdgeLabelY"))
                    entity.EdgeLabelY = System.Xml.XmlConvert.ToDouble(attributes["EdgeLabelY"]);
                else
                    entity.EdgeLabelY = 0;
            }

            if (ExecuteAttributeMerge("SourceLabelX", attributesToIgnoreByUpdate))
            {
                if (attributes.ContainsKey("SourceLabelX"))
                    entity.SourceLabelX = System.Xml.XmlConvert.ToDouble(attributes["SourceLabelX"]);
                else
                    entity.SourceLabelX = 0;
            }

            if (ExecuteAttributeMerge("SourceLabelY", attributesToIgnoreByUpdate))
            {
                if (attributes.ContainsKey("SourceLabelY"))
                    entity.SourceLabelY = System.Xml.XmlConvert.ToDouble(attributes["SourceLabelY"]);
                else
                    entity.SourceLabelY = 0;
            }

            if (ExecuteAttributeMerge("TargetLabelX", attributesToIgnoreByUpdate))
            {
                if (attributes.ContainsKey("TargetLabelX"))
                    entity.TargetLabelX = System.Xml.XmlConvert.ToDouble(attributes["TargetLabelX"]);
                else
                    entity.TargetLabelX = 0;
            }

            if (ExecuteAttributeMerge("TargetLabelY", attributesToIgnoreByUpdate))
            {
                if (attributes.ContainsKey("TargetLabelY"))
                    entity.TargetLabelY = System.Xml.XmlConvert.ToDouble(attributes["TargetLabelY"]);
                else
                    entity.TargetLabelY = 0;
            }

            if (ExecuteAttributeMerge("SourceLabelAnchor", attributesToIgnoreByUpdate))
            {
                // Enum text is converted by the context's XmlEnumConvert. A missing attribute
                // falls back to the enum's zero value.
                if (attributes.ContainsKey("SourceLabelAnchor"))
                    entity.SourceLabelAnchor = context.XmlEnumConvert.ToEnum<Ixtevo.RiaFramework.RiaDiagramEnums.LabelAnchorKind>(attributes["SourceLabelAnchor"]);
                else
                    entity.SourceLabelAnchor = default(LabelAnchorKind);
            }

            if (ExecuteAttributeMerge("TargetLabelAnchor", attributesToIgnoreByUpdate))
            {
                if (attributes.ContainsKey("TargetLabelAnchor"))
                    entity.TargetLabelAnchor = context.XmlEnumConvert.ToEnum<Ixtevo.RiaFramework.RiaDiagramEnums.LabelAnchorKind>(attributes["TargetLabelAnchor"]);
                else
                    entity.TargetLabelAnchor = default(LabelAnchorKind);
            }

            if (ExecuteAttributeMerge("EdgeLabelAnchor", attributesToIgnoreByUpdate))
            {
                if (attributes.ContainsKey("EdgeLabelAnchor"))
                    entity.EdgeLabelAnchor = context.XmlEnumConvert.ToEnum<Ixtevo.RiaFramework.RiaDiagramEnums.LabelAnchorKind>(attributes["EdgeLabelAnchor"]);
                else
                    entity.EdgeLabelAnchor = default(LabelAnchorKind);
            }

            // The join kind uses its own enum type, EdgeJoinKind, with the same rule for a missing
            // value.
            if (ExecuteAttributeMerge("CurrentEdgeJoinKind", attributesToIgnoreByUpdate))
            {
                if (attributes.ContainsKey("CurrentEdgeJoinKind"))
                    entity.CurrentEdgeJoinKind = context.XmlEnumConvert.ToEnum<Ixtevo.RiaFramework.RiaDiagramEnums.EdgeJoinKind>(attributes["CurrentEdgeJoinKind"]);
                else
                    entity.CurrentEdgeJoinKind = default(EdgeJoinKind);
            }

        }

        /// <summary>
        /// File stream data belongs only to the inherited part. The edge adds none, so both file
        /// stream methods just delegate.
        /// </summary>
        public override void ReadFileStreamReference(Ixtevo.Objectif.Components.EntityComponent.Entities.IAbstractDiagramEdge entity, System.Xml.XmlReader reader, Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport.ImportContext context)
        {
            context.IDiagramElementImportInstance.ReadFileStreamReference(entity, reader, context);
        }
        public override void UpdateFileStream(Ixtevo.Objectif.Components.EntityComponent.Entities.IAbstractDiagramEdge entity, string fileStreamColumnName, System.Xml.XmlReader reader, Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport.ImportContext context)
        {
            context.IDiagramElementImportInstance.UpdateFileStream(entity, fileStreamColumnName, reader, context);
        }

        /// <summary>
        /// Sets the optional CommonElement reference after the inherited references. Unlike Source
        /// and Target, it never defers the entity. An unresolved id is recorded with
        /// AddMissingReferenceAttribute under the property name, and the entity keeps whatever
        /// CommonElement it had. When the key is absent, the property is cleared only if
        /// removeReferences is true.
        /// </summary>
        public override void UpdateReferences(Ixtevo.Objectif.Components.EntityComponent.Entities.IAbstractDiagramEdge entity, string oldId, System.Collections.Generic.Dictionary<string, string> references, bool removeReferences, Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport.ImportContext context)
        {
            // Save object reference for oldId
            context.IDiagramElementImportInstance.UpdateReferences(entity, oldId, references, removeReferences, context);

            if (references.ContainsKey("CommonElement"))
            {
                string referencedEntityId = references["CommonElement"];
                // A present key with a null value changes nothing; it neither sets nor clears the
                // reference.
                if (referencedEntityId != null)
                {
                    Ixtevo.Objectif.Components.EntityComponent.Entities.IDiagramElement referencedEntity = context.IDiagramElementImportInstance.QueryNewEntityForOldId(referencedEntityId, context);
                    if (referencedEntity != null)
                    {
                        entity.CommonElement = referencedEntity;
                    }
                    else
                    {
                        // Hands the unresolved id, the entity, its old id and the property name to
                        // the context, and the import continues.
                        context.AddMissingReferenceAttribute(referencedEntityId, entity, oldId, "CommonElement");
                    }
                }
            }
            else
            {
                // For example, a file without CommonElement imported with removeReferences false
                // leaves an existing CommonElement in place. With removeReferences true, it
                // becomes null.
                if (removeReferences)
                {
                    entity.CommonElement = null;
                }
            }
        }

        /// <summary>
        /// Decides how a child XML element under an edge is merged. The inherited importer gets the
        /// first choice, and its Append or Ignore verdict is returned unchanged. The edge has no
        /// child collections of its own, so any other element yields Unknown. The one exception is
        /// an element in the entities namespace with no type name, which throws ImportException.
        /// </summary>
        public override ChildMergeState MergeChildElement(System.Xml.XmlReader xmlReader, Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.EntityIdentifier entityIdentifier, string xmiId, string uuid, string ouid, string cuid, Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport.ImportContext context, Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.ElementImportMode parentImportMode)
        {
            Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.ChildMergeState result;
            result = context.IDiagramElementImportInstance.MergeChildElement(xmlReader, entityIdentifier, xmiId, uuid, ouid, cuid, context, parentImportMode);
            if (result == Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.ChildMergeState.Append || result == Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.ChildMergeState.Ignore)
            {
                // Returns here when the inherited importer claims the element, so the namespace
                // check below never sees it.
                return result;
            }
            // Elements from other namespaces are returned as Unknown without reading their type
            // name.
            if (xmlReader.NamespaceURI != context.Configuration.EntitiesNamespace)
            {
                return Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.ChildMergeState.Unknown;
            }

            // GetEntityTypeName reads the type at the reader's current position. A null result for
            // an element in the entities namespace is treated as invalid input.
            if (GetEntityTypeName(xmlReader) == null)
            {
                throw new Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.ImportException("Child entity must provide a type name.");
            }
            else
            {

            }



            return Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.ChildMergeState.Unknown;



        }

        /// <summary>
        /// Parent assignment and the uuid, ouid, cuid and stub accessors below are handled entirely
        /// by the inherited importer; this class adds nothing to them.
        /// </summary>
        public override void SetParent(Ixtevo.Objectif.Components.EntityComponent.Entities.IAbstractDiagramEdge entity, object parent, string parentChildPropertyName, Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport.ImportContext context)
        {
            context.IDiagramElementImportInstance.SetParent(entity, parent, parentChildPropertyName, context);
        }
        public override bool SupportsUniqueIdentifiers(Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport.ImportContext context)
        {
            return context.IDiagramElementImportInstance.SupportsUniqueIdentifiers(context);
        }
        public override void SetUuid(Ixtevo.Objectif.Components.EntityComponent.Entities.IAbstractDiagramEdge entity, string uuid, Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport.ImportContext context)
        {
            context.IDiagramElementImportInstance.SetUuid(entity, uuid, context);
        }
        public override string GetUuid(Ixtevo.Objectif.Components.EntityComponent.Entities.IAbstractDiagramEdge entity, Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport.ImportContext context)
        {
            return context.IDiagramElementImportInstance.GetUuid(entity, context);

        }

        public override void SetOuid(Ixtevo.Objectif.Components.EntityComponent.Entities.IAbstractDiagramEdge entity, string ouid, Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport.ImportContext context)
        {
            context.IDiagramElementImportInstance.SetOuid(entity, ouid, context);
        }
        public override string GetOuid(Ixtevo.Objectif.Components.EntityComponent.Entities.IAbstractDiagramEdge entity, Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport.ImportContext context)
        {
            return context.IDiagramElementImportInstance.GetOuid(entity, context);

        }

        public override void SetCuid(Ixtevo.Objectif.Components.EntityComponent.Entities.IAbstractDiagramEdge entity, string cuid, Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport.ImportContext context)
        {
            context.IDiagramElementImportInstance.SetCuid(entity, cuid, context);
        }
        public override string GetCuid(Ixtevo.Objectif.Components.EntityComponent.Entities.IAbstractDiagramEdge entity, Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport.ImportContext context)
        {
            return context.IDiagramElementImportInstance.GetCuid(entity, context);

        }

        public override void SetIsStub(Ixtevo.Objectif.Components.EntityComponent.Entities.IAbstractDiagramEdge entity, bool value, Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport.ImportContext context)
        {
            context.IDiagramElementImportInstance.SetIsStub(entity, value, context);
        }
        /// <summary>
        /// Only names the inherited importer accepts count as XMI child elements; the edge declares
        /// none.
        /// </summary>
        public override bool IsXmiChildElement(string localName, Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport.ImportContext context)
        {

            if (context.IDiagramElementImportInstance.IsXmiChildElement(localName, context))
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Reports whether the edge changed on this side since the merge replication point. The
        /// revision saved at that point is loaded from the NHibernate session, and its
        /// EntityVersion is compared with the live Version. For example, a revision at version 3
        /// and an entity at version 5 give true. Equal versions give false, and so does a missing
        /// revision.
        /// </summary>
        public override bool CheckForModificationsOnTarget(Ixtevo.Objectif.Components.EntityComponent.Entities.IAbstractDiagramEdge entity, Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport.ImportContext context, Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.ReplicationPointInformation mergeReplicationPoint)
        {
            // Sync Revision
            IAbstractDiagramEdgeRevision revision = entity.GetRevisionByRevisionPointId(context.NHibernateSession, mergeReplicationPoint.Id);
            if (revision != null && revision.EntityVersion < entity.Version)
                return true;
            return false;
        }

        /// <summary>
        /// Answers whether the edge already holds the incoming attribute values, returning false at
        /// the first mismatch. It uses the same ignore list and the same missing-value defaults as
        /// UpdateAttributes, so an excluded attribute is never compared and a missing key matches
        /// only a default property value.
        /// </summary>
        public override bool CheckEqualityOnAttributes(Ixtevo.Objectif.Components.EntityComponent.Entities.IAbstractDiagramEdge entity, System.Collections.Generic.Dictionary<string, string> attributes, Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport.ImportContext context)
        {
            System.Collections.Generic.IList<string> attributesToIgnoreByUpdate = GetAttributesToIgnoreByUpdate(entity, context);
            if (ExecuteAttributeMerge("IsEdgeLabelVisible", attributesToIgnoreByUpdate))
            {
                if (attributes.ContainsKey("IsEdgeLabelVisible"))
                {
                    // The text is parsed before comparing, so "1" and "true" both match a true
                    // property.
                    if (!(entity.IsEdgeLabelVisible == System.Xml.XmlConvert.ToBoolean(attributes["IsEdgeLabelVisible"])))
                    {
                        return false;
                    }
                }
                else
                {
                    if (entity.IsEdgeLabelVisible)
                    {
                        return false;
                    }
                }
            }

            if (ExecuteAttributeMerge("IsSourceLabelVisible", attributesToIgnoreByUpdate))
            {
                if (attributes.ContainsKey("IsSourceLabelVisible"))
                {
                    if (!(entity.IsSourceLabelVisible == System.Xml.XmlConvert.ToBoolean(attributes["IsSourceLabelVisible"])))
                    {
                        return false;
                    }
                }
                else
                {
                    if (entity.IsSourceLabelVisible)
                    {
                        return false;
                    }
                }
            }

            if (ExecuteAttributeMerge("IsTargetLabelVisible", attributesToIgnoreByUpdate))
            {
                if (attributes.ContainsKey("IsTargetLabelVisible"))
                {
                    if (!(entity.IsTargetLabelVisible == System.Xml.XmlConvert.ToBoolean(attributes["IsTargetLabelVisible"])))
                    {
                        return false;
                    }
                }
                else
                {
                    if (entity.IsTargetLabelVisible)
                    {
                        return false;
                    }
                }
            }

            if (ExecuteAttributeMerge("WaypointsAsString", attributesToIgnoreByUpdate))
            {
                if (attributes.ContainsKey("WaypointsAsString"))
                {
                    // Waypoints are compared as exact ordinal strings, so any difference in
                    // spacing or number formatting counts as a change.
                    if (!(entity.WaypointsAsString == attributes["WaypointsAsString"]))
                    {
                        return false;
                    }
                }
                else
                {
                    // A missing waypoint attribute matches only the empty string, so a null
                    // property value makes the method return false here.
                    if (entity.WaypointsAsString != string.Empty)
                    {
                        return false;
                    }
                }
            }

            if (ExecuteAttributeMerge("EdgeLabelX", attributesToIgnoreByUpdate))
            {
                if (attributes.ContainsKey("EdgeLabelX"))
                {
                    // Doubles are compared exactly after parsing. "12.50" matches a stored 12.5,
                    // but "12.5000001" does not.
                    if (!(entity.EdgeLabelX == System.Xml.XmlConvert.ToDouble(attributes["EdgeLabelX"])))
                    {
                        return false;
                    }
                }
                else
                {
                    // A missing coordinate attribute matches only 0.
                    if (entity.EdgeLabelX != 0)
                    {
                        return false;
                    }
                }
            }

            if (ExecuteAttributeMerge("EdgeLabelY", attributesToIgnoreByUpdate))
            {
                if (attributes.ContainsKey("EdgeLabelY"))
                {
                    if (!(entity.EdgeLabelY == System.Xml.XmlConvert.ToDouble(attributes["EdgeLabelY"])))
                    {
                        return false;
                    }
                }
                else
                {
                    if (entity.EdgeLabelY != 0)
                    {
                        return false;
                    }
                }
            }

            if (ExecuteAttributeMerge("SourceLabelX", attributesToIgnoreByUpdate))
            {
                if (attributes.ContainsKey("SourceLabelX"))
                {
                    if (!(entity.SourceLabelX == System.Xml.XmlConvert.ToDouble(attributes["SourceLabelX"])))
                    {
                        return false;
                    }
                }
                else
                {
                    if (entity.SourceLabelX != 0)
                    {
                        return false;
                    }
                }
            }

            if (ExecuteAttributeMerge("SourceLabelY", attributesToIgnoreByUpdate))
            {
                if (attributes.ContainsKey("SourceLabelY"))
                {
                    if (!(entity.SourceLabelY == System.Xml.XmlConvert.ToDouble(attributes["SourceLabelY"])))
                    {
                        return false;
                    }
                }
                else
                {
                    if (entity.SourceLabelY != 0)
                    {
                        return false;
                    }
                }
            }

            if (ExecuteAttributeMerge("TargetLabelX", attributesToIgnoreByUpdate))
            {
                if (attributes.ContainsKey("TargetLabelX"))
                {
                    if (!(entity.TargetLabelX == System.Xml.XmlConvert.ToDouble(attributes["TargetLabelX"])))
                    {
                        return false;
                    }
                }
                else
                {
                    if (entity.TargetLabelX != 0)
                    {
                        return false;
                    }
                }
            }

            if (ExecuteAttributeMerge("TargetLabelY", attributesToIgnoreByUpdate))
            {
                if (attributes.ContainsKey("TargetLabelY"))
                {
                    if (!(entity.TargetLabelY == System.Xml.XmlConvert.ToDouble(attributes["TargetLabelY"])))
                    {
                        return false;
                    }
                }
                else
                {
                    if (entity.TargetLabelY != 0)
                    {
                        return false;
                    }
                }
            }

            if (ExecuteAttributeMerge("SourceLabelAnchor", attributesToIgnoreByUpdate))
            {
                if (attributes.ContainsKey("SourceLabelAnchor"))
                {
                    // Enum attributes are parsed through XmlEnumConvert and compared by value. A
                    // missing one must equal the enum's zero value.
                    if (!(entity.SourceLabelAnchor == context.XmlEnumConvert.ToEnum<Ixtevo.RiaFramework.RiaDiagramEnums.LabelAnchorKind>(attributes["SourceLabelAnchor"])))
                    {
                        return false;
                    }
                }
                else
                {
                    if (entity.SourceLabelAnchor != default(LabelAnchorKind))
                    {
                        return false;
                    }
                }
            }

            if (ExecuteAttributeMerge("TargetLabelAnchor", attributesToIgnoreByUpdate))
            {
                if (attributes.ContainsKey("TargetLabelAnchor"))
                {
                    if (!(entity.TargetLabelAnchor == context.XmlEnumConvert.ToEnum<Ixtevo.RiaFramework.RiaDiagramEnums.LabelAnchorKind>(attributes["TargetLabelAnchor"])))
                    {
                        return false;
                    }
                }
                else
                {
                    if (entity.TargetLabelAnchor != default(LabelAnchorKind))
                    {
                        return false;
                    }
                }
            }

            if (ExecuteAttributeMerge("EdgeLabelAnchor", attributesToIgnoreByUpdate))
            {
                if (attributes.ContainsKey("EdgeLabelAnchor"))
                {
                    if (!(entity.EdgeLabelAnchor == context.XmlEnumConvert.ToEnum<Ixtevo.RiaFramework.RiaDiagramEnums.LabelAnchorKind>(attributes["EdgeLabelAnchor"])))
                    {
                        return false;
                    }
                }
                else
                {
                    if (entity.EdgeLabelAnchor != default(LabelAnchorKind))
                    {
                        return false;
                    }
                }
            }

            if (ExecuteAttributeMerge("CurrentEdgeJoinKind", attributesToIgnoreByUpdate))
            {
                if (attributes.ContainsKey("CurrentEdgeJoinKind"))
                {
                    if (!(entity.CurrentEdgeJoinKind == context.XmlEnumConvert.ToEnum<Ixtevo.RiaFramework.RiaDiagramEnums.EdgeJoinKind>(attributes["CurrentEdgeJoinKind"])))
                    {
                        return false;
                    }
                }
                else
                {
                    if (entity.CurrentEdgeJoinKind != default(EdgeJoinKind))
                    {
                        return false;
                    }
                }
            }

            // Inherited attributes are compared last, so an edge-level mismatch returns before the
            // inherited importer is consulted.
            if (!context.IDiagramElementImportInstance.CheckEqualityOnAttributes(entity, attributes, context))
                return false;
            return true;
        }


        /// <summary>
        /// Compares Source, Target and CommonElement, then the inherited references, returning the
        /// first result that is not Equal. For each name, a key in the file requires a non-null
        /// property, and a missing key requires the property to be null. If the key's id has no new
        /// entity yet, the result is IncompleteInformation. Otherwise, the stored entity's Id must
        /// equal the resolved entity's Id.
        /// </summary>
        public override ComparisionState CheckEqualityOnReferences(Ixtevo.Objectif.Components.EntityComponent.Entities.IAbstractDiagramEdge entity, System.Collections.Generic.Dictionary<string, string> references, Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport.ImportContext context)
        {
            Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.ComparisionState result;
            if (references.ContainsKey("Source"))
            {
                // Checked before the id lookup, so a null Source returns Different even when the
                // referenced element has not been imported yet.
                if (entity.Source == null)
                {
                    return ComparisionState.Different;
                }
                string referencedEntityId = references["Source"];
                // A key with a null id skips the lookup, so any non-null Source passes for this
                // name.
                if (referencedEntityId != null)
                {
                    Ixtevo.Objectif.Components.EntityComponent.Entities.IDiagramElement referencedEntity = context.IDiagramElementImportInstance.QueryNewEntityForOldId(referencedEntityId, context);
                    if (referencedEntity == null)
                    {
                        return ComparisionState.IncompleteInformation;
                    }
                    else
                    {
                        // For example, a Source stored with Id 7 passes when the file's id
                        // resolves to an element with Id 7. An element with Id 9 gives Different.
                        if (entity.Source.Id != referencedEntity.Id)
                            return ComparisionState.Different;
                    }
                }
            }
            else
            {
                if (entity.Source != null)
                {
                    return ComparisionState.Different;
                }
            }


            // Target follows the same steps and outcomes as Source.
            if (references.ContainsKey("Target"))
            {
                if (entity.Target == null)
                {
                    return ComparisionState.Different;
                }
                string referencedEntityId = references["Target"];
                if (referencedEntityId != null)
                {
                    Ixtevo.Objectif.Components.EntityComponent.Entities.IDiagramElement referencedEntity = context.IDiagramElementImportInstance.QueryNewEntityForOldId(referencedEntityId, context);
                    if (referencedEntity == null)
                    {
                        return ComparisionState.IncompleteInformation;
                    }
                    else
                    {
                        if (entity.Target.Id != referencedEntity.Id)
                            return ComparisionState.Different;
                    }
                }
            }
            else
            {
                if (entity.Target != null)
                {
                    return ComparisionState.Different;
                }
            }


            // CommonElement is compared by the same rules, although UpdateRequiredReferences never
            // sets it; UpdateReferences does.
            if (references.ContainsKey("CommonElement"))
            {
                if (entity.CommonElement == null)
                {
                    return ComparisionState.Different;
                }
                string referencedEntityId = references["CommonElement"];
                if (referencedEntityId != null)
                {
                    Ixtevo.Objectif.Components.EntityComponent.Entities.IDiagramElement referencedEntity = context.IDiagramElementImportInstance.QueryNewEntityForOldId(referencedEntityId, context);
                    if (referencedEntity == null)
                    {
                        return ComparisionState.IncompleteInformation;
                    }
                    else
                    {
                        if (entity.CommonElement.Id != referencedEntity.Id)
                            return ComparisionState.Different;
                    }
                }
            }
            else
            {
                if (entity.CommonElement != null)
                {
                    return ComparisionState.Different;
                }
            }

            // Reached only when all three edge references match. Any non-Equal answer from the
            // inherited importer, including IncompleteInformation, is passed through.
            result = context.IDiagramElementImportInstance.CheckEqualityOnReferences(entity, references, context);
            if (result != Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.ComparisionState.Equal)
            {
                return result;
            }
            return ComparisionState.Equal;

        }

        /// <summary>
        /// The preliminary file stream check is left entirely to the inherited importer. An Equal
        /// answer there means Equal here.
        /// </summary>
        public override ComparisionState PerformPreliminaryFileStreamCheck(Ixtevo.Objectif.Components.EntityComponent.Entities.IAbstractDiagramEdge entity, System.Xml.XmlReader reader, Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport.ImportContext context)
        {
            ComparisionState result;

            result = context.IDiagramElementImportInstance.PerformPreliminaryFileStreamCheck(entity, reader, context);
            if (result != Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.ComparisionState.Equal)
            {
                return result;
            }
            return ComparisionState.Equal;
        }

        /// <summary>
        /// File stream equality is likewise decided only by the inherited importer.
        /// </summary>
        public override bool CheckEqualityOnFileStreams(Ixtevo.Objectif.Components.EntityComponent.Entities.IAbstractDiagramEdge entity, string fileStreamColumnName, System.Xml.XmlReader reader, Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport.ImportContext context)
        {

            if (!context.IDiagramElementImportInstance.CheckEqualityOnFileStreams(entity, fileStreamColumnName, reader, context))
                return false;
            return true;
        }

        /// <summary>
        /// Builds the normalized attribute dictionary: inherited attributes first, then one entry
        /// for each of the fourteen edge attributes. Each entry takes the XML text when present and
        /// otherwise a default in XML form, such as "false" for the visibility flags and "0" for
        /// the coordinates. A dictionary built here therefore always contains every edge key.
        /// Dictionary.Add throws ArgumentException if the inherited attributes already hold one of
        /// these names.
        /// </summary>
        public override System.Collections.Generic.Dictionary<string, string> GetAttributes(System.Collections.Generic.Dictionary<string, string> xmlAttributes, Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport.ImportContext context)
        {
            // A new dictionary is built on each call; the input xmlAttributes is only read.
            Dictionary<string, string> attributes = new Dictionary<string, string>();
            foreach (KeyValuePair<string, string> pair in context.IDiagramElementImportInstance.GetAttributes(xmlAttributes, context))
            {
                attributes.Add(pair.Key, pair.Value);
            }
            if (xmlAttributes.ContainsKey("IsEdgeLabelVisible"))
                attributes.Add("IsEdgeLabelVisible", xmlAttributes["IsEdgeLabelVisible"]);
            else
                attributes.Add("IsEdgeLabelVisible", System.Xml.XmlConvert.ToString(false));
            if (xmlAttributes.ContainsKey("IsSourceLabelVisible"))
                attributes.Add("IsSourceLabelVisible", xmlAttributes["IsSourceLabelVisible"]);
            else
                attributes.Add("IsSourceLabelVisible", System.Xml.XmlConvert.ToString(false));
            if (xmlAttributes.ContainsKey("IsTargetLabelVisible"))
                attributes.Add("IsTargetLabelVisible", xmlAttributes["IsTargetLabelVisible"]);
            else
                attributes.Add("IsTargetLabelVisible", System.Xml.XmlConvert.ToString(false));
            if (xmlAttributes.ContainsKey("WaypointsAsString"))
                attributes.Add("WaypointsAsString", xmlAttributes["WaypointsAsString"]);
            else
                attributes.Add("WaypointsAsString", string.Empty);
            if (xmlAttributes.ContainsKey("EdgeLabelX"))
                attributes.Add("EdgeLabelX", xmlAttributes["EdgeLabelX"]);
            else
                attributes.Add("EdgeLabelX", System.Xml.XmlConvert.ToString(0));
            if (xmlAttributes.ContainsKey("EdgeLabelY"))
                attributes.Add("EdgeLabelY", xmlAttributes["EdgeLabelY"]);
            else
                attributes.Add("EdgeLabelY", System.Xml.XmlConvert.ToString(0));
            if (xmlAttributes.ContainsKey("SourceLabelX"))
                attributes.Add("SourceLabelX", xmlAttributes["SourceLabelX"]);
            else
                attributes.Add("SourceLabelX", System.Xml.XmlConvert.ToString(0));
            if (xmlAttributes.ContainsKey("SourceLabelY"))
                attributes.Add("SourceLabelY", xmlAttributes["SourceLabelY"]);
            else
                attributes.Add("SourceLabelY", System.Xml.XmlConvert.ToString(0));
            if (xmlAttributes.ContainsKey("TargetLabelX"))
                attributes.Add("TargetLabelX", xmlAttributes["TargetLabelX"]);
            else
                attributes.Add("TargetLabelX", System.Xml.XmlConvert.ToString(0));
            if (xmlAttributes.ContainsKey("TargetLabelY"))
                attributes.Add("TargetLabelY", xmlAttributes["TargetLabelY"]);
            else
                attributes.Add("TargetLabelY", System.Xml.XmlConvert.ToString(0));
            if (xmlAttributes.ContainsKey("SourceLabelAnchor"))
                attributes.Add("SourceLabelAnchor", xmlAttributes["SourceLabelAnchor"]);
            else
                attributes.Add("SourceLabelAnchor", context.XmlEnumConvert.ToString(default(Ixtevo.RiaFramework.RiaDiagramEnums.LabelAnchorKind)));
            if (xmlAttributes.ContainsKey("TargetLabelAnchor"))
                attributes.Add("TargetLabelAnchor", xmlAttributes["TargetLabelAnchor"]);
            else
                attributes.Add("TargetLabelAnchor", context.XmlEnumConvert.ToString(default(Ixtevo.RiaFramework.RiaDiagramEnums.LabelAnchorKind)));
            if (xmlAttributes.ContainsKey("EdgeLabelAnchor"))
                attributes.Add("EdgeLabelAnchor", xmlAttributes["EdgeLabelAnchor"]);
            else
                attributes.Add("EdgeLabelAnchor", context.XmlEnumConvert.ToString(default(Ixtevo.RiaFramework.RiaDiagramEnums.LabelAnchorKind)));
            if (xmlAttributes.ContainsKey("CurrentEdgeJoinKind"))
                attributes.Add("CurrentEdgeJoinKind", xmlAttributes["CurrentEdgeJoinKind"]);
            else
                attributes.Add("CurrentEdgeJoinKind", context.XmlEnumConvert.ToString(default(Ixtevo.RiaFramework.RiaDiagramEnums.EdgeJoinKind)));
            return attributes;
        }

        /// <summary>
        /// Collects the inherited references, then Source, Target and CommonElement. Only keys
        /// present in the XML are copied, and no defaults are added. A reference missing here stays
        /// missing, which UpdateRequiredReferences and CheckEqualityOnReferences treat as a null
        /// reference. A duplicate name from the inherited part makes Dictionary.Add throw.
        /// </summary>
        public override System.Collections.Generic.Dictionary<string, string> GetReferences(System.Collections.Generic.Dictionary<string, string> xmlReferences, Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport.ImportContext context)
        {
            Dictionary<string, string> references = new Dictionary<string, string>();
            foreach (KeyValuePair<string, string> pair in context.IDiagramElementImportInstance.GetReferences(xmlReferences, context))
            {
                references.Add(pair.Key, pair.Value);
            }
            if (xmlReferences.ContainsKey("Source"))
                references.Add("Source", xmlReferences["Source"]);
            if (xmlReferences.ContainsKey("Target"))
                references.Add("Target", xmlReferences["Target"]);
            if (xmlReferences.ContainsKey("CommonElement"))
                references.Add("CommonElement", xmlReferences["CommonElement"]);
            return references;
        }
        /// <summary>
        /// Reading and removing child entities is left to the inherited importer, since the edge
        /// declares no child collections.
        /// </summary>
        public override void ReadChildEntities(Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.EntityIdentifier entityIdentifier, Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport.ImportContext context)
        {
            context.IDiagramElementImportInstance.ReadChildEntities(entityIdentifier, context);
        }
        public override void RemoveChildren(Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.EntityIdentifier entityIdentifier, Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport.ImportContext context, Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.ReplicationPointInformation replicationPoint)
        {
            context.IDiagramElementImportInstance.RemoveChildren(entityIdentifier, context, replicationPoint);
        }
        /// <summary>
        /// Converts one attribute's text into a typed value by name. Booleans and doubles go
        /// through XmlConvert, anchors and the join kind through XmlEnumConvert, and waypoints stay
        /// unchanged. Names the edge does not know are passed to the inherited importer, and the
        /// method returns false only if that importer also rejects the name. Bad text throws
        /// instead of returning false, for example "abc" for EdgeLabelX.
        /// </summary>
        public override bool TryGetValue(System.String attributeName, System.String attributeValue, Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport.ImportContext context, out object value)
        {
            // The out parameter is set before any branch. A matched name overwrites it, and the
            // fallback call reassigns it.
            value = null;
            if ((attributeName == "IsEdgeLabelVisible"))
            {
                value = System.Xml.XmlConvert.ToBoolean(attributeValue);
                return true;
            }
            if ((attributeName == "IsSourceLabelVisible"))
            {
                value = System.Xml.XmlConvert.ToBoolean(attributeValue);
                return true;
            }
            if ((attributeName == "IsTargetLabelVisible"))
            {
                value = System.Xml.XmlConvert.ToBoolean(attributeValue);
                return true;
            }
            if ((attributeName == "WaypointsAsString"))
            {
                value = attributeValue;
                return true;
            }
            if ((attributeName == "EdgeLabelX"))
            {
                value = System.Xml.XmlConvert.ToDouble(attributeValue);
                return true;
            }
            if ((attributeName == "EdgeLabelY"))
            {
                value = System.Xml.XmlConvert.ToDouble(attributeValue);
                return true;
            }
            if ((attributeName == "SourceLabelX"))
            {
                value = System.Xml.XmlConvert.ToDouble(attributeValue);
                return true;
            }
            if ((attributeName == "SourceLabelY"))
            {
                value = System.Xml.XmlConvert.ToDouble(attributeValue);
                return true;
            }
            if ((attributeName == "TargetLabelX"))
            {
                value = System.Xml.XmlConvert.ToDouble(attributeValue);
                return true;
            }
            if ((attributeName == "TargetLabelY"))
            {
                value = System.Xml.XmlConvert.ToDouble(attributeValue);
                return true;
            }
            if ((attributeName == "SourceLabelAnchor"))
            {
                value = context.XmlEnumConvert.ToEnum<Ixtevo.RiaFramework.RiaDiagramEnums.LabelAnchorKind>(attributeValue);
                return true;
            }
            if ((attributeName == "TargetLabelAnchor"))
            {
                value = context.XmlEnumConvert.ToEnum<Ixtevo.RiaFramework.RiaDiagramEnums.LabelAnchorKind>(attributeValue);
                return true;
            }
            if ((attributeName == "EdgeLabelAnchor"))
            {
                value = context.XmlEnumConvert.ToEnum<Ixtevo.RiaFramework.RiaDiagramEnums.LabelAnchorKind>(attributeValue);
                return true;
            }
            if ((attributeName == "CurrentEdgeJoinKind"))
            {
                value = context.XmlEnumConvert.ToEnum<Ixtevo.RiaFramework.RiaDiagramEnums.EdgeJoinKind>(attributeValue);
                return true;
            }
            // Edge names are matched first, so a name shared with the inherited attributes would
            // be converted by the edge's rule.
            if (context.IDiagramElementImportInstance.TryGetValue(attributeName, attributeValue, context, out value))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Returns the revision point id of the edge's latest revision from the NHibernate session.
        /// An edge with no revision falls back to the base class result.
        /// </summary>
        public override long GetLastRevisionId(Ixtevo.Objectif.Components.EntityComponent.Entities.IAbstractDiagramEdge entity, Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport.ImportContext context)
        {
            IAbstractDiagramEdgeRevision revision = entity.GetLastRevision(context.NHibernateSession);
            if (revision != null)
                return revision.IAbstractDiagramEdgeRevisionPointId;
            return base.GetLastRevisionId(entity, context);
        }



        /// <summary>
        /// Runs only when ImportMode is not MergeWithoutRevisions and no conflict resolution mode
        /// is set. In that case it records every deleted edge of the target project in
        /// ImportInformation. Each deleted revision becomes an EntityRevisionImportIdentifier with
        /// the edge type, the edge id and the revision point id, plus empty strings for the three
        /// remaining string arguments. Under any other combination, nothing is recorded.
        /// </summary>
        public override void Initialize(Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.ImportContextBase context)
        {
            if (context.Configuration.ImportMode != Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.ImportMode.MergeWithoutRevisions && context.Configuration.ConflictResolutionMode == Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.ConflictResolutionMode.Undefined)
            {
                // The null cast only selects the IAbstractDiagramEdge overload of the extension
                // method; no edge instance is involved. The query is scoped by TargetProjectUuid.
                foreach (IAbstractDiagramEdgeRevision abstractDiagramEdgeRevision in Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IAbstractDiagramEdgeRevisionExtension.GetDeletedEntities((Ixtevo.Objectif.Components.EntityComponent.Entities.IAbstractDiagramEdge)null, context.NHibernateSession, context.TargetProjectUuid)) 
                {
                    EntityRevisionImportIdentifier entityRevisionIdentifier = new EntityRevisionImportIdentifier(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.IAbstractDiagramEdge), abstractDiagramEdgeRevision.IAbstractDiagramEdgeId, string.Empty, string.Empty, string.Empty, abstractDiagramEdgeRevision.IAbstractDiagramEdgeRevisionPointId);

                    context.ImportInformation.AddDeletedEntity(entityRevisionIdentifier); 
                }
            }
        }

        /// <summary>
        /// Yields the inherited reference names first, then the edge's three. The sequence is lazy,
        /// so the inherited importer is queried only when enumeration starts.
        /// </summary>
        public override System.Collections.Generic.IEnumerable<System.String> GetReferenceNames(Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport.ImportContext context)
        {
            foreach (string name in context.IDiagramElementImportInstance.GetReferenceNames(context))
            {
                yield return name;
            }

            yield return "Source";

            yield return "Target";

            yield return "CommonElement";


        }
        /// <summary>
        /// Lists the edge's fourteen attribute names before the inherited ones, the reverse of the
        /// order in GetReferenceNames. These names must match the keys used in GetAttributes,
        /// UpdateAttributes, CheckEqualityOnAttributes and TryGetValue.
        /// </summary>
        public override System.Collections.Generic.IEnumerable<System.String> GetAttributeNames(Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport.ImportContext context)
        {
            yield return "IsEdgeLabelVisible";

            yield return "IsSourceLabelVisible";

            yield return "IsTargetLabelVisible";

            yield return "WaypointsAsString";

            yield return "EdgeLabelX";

            yield return "EdgeLabelY";

            yield return "SourceLabelX";

            yield return "SourceLabelY";

            yield return "TargetLabelX";

            yield return "TargetLabelY";

            yield return "SourceLabelAnchor";

            yield return "TargetLabelAnchor";

            yield return "EdgeLabelAnchor";

            yield return "CurrentEdgeJoinKind";

            foreach (string name in context.IDiagramElementImportInstance.GetAttributeNames(context))
            {
                yield return name;
            }
        }

        /// <summary>
        /// The edge adds no single-child collections, so only the inherited names are yielded.
        /// </summary>
        public override System.Collections.Generic.IEnumerable<System.String> GetSingleChildCollectionNames(Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport.ImportContext context)
        {
            foreach (string name in context.IDiagramElementImportInstance.GetSingleChildCollectionNames(context))
            {
                yield return name;
            }
        }

        /// <summary>
        /// Accepts every Source reference as written. Any rule added here makes
        /// UpdateRequiredReferences mark the id as not resolvable and return Pending.
        /// </summary>
        private bool CanResolveSourceReference(string referencedEntityId, Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.EntityIdentifier parentIdentifier, object entityId, string oldId, Ixtevo.Objectif.Components.EntityComponent.Entities.IAbstractDiagramEdge entity, Ixtevo.Objectif.Components.EntityComponent.Entities.IDiagramElement refEntity, Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport.ImportContext context)
        {
            
            return true;
        }

        /// <summary>
        /// Accepts every Target reference in the same way; a false result would defer the edge
        /// exactly as for Source.
        /// </summary>
        private bool CanResolveTargetReference(string referencedEntityId, Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.EntityIdentifier parentIdentifier, object entityId, string oldId, Ixtevo.Objectif.Components.EntityComponent.Entities.IAbstractDiagramEdge entity, Ixtevo.Objectif.Components.EntityComponent.Entities.IDiagramElement refEntity, Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport.ImportContext context)
        {
            
            return true;
        }


        /// <summary>
        /// Reverses UpdateRequiredReferences: resets the inherited required references, then clears
        /// Source and Target to null.
        /// </summary>
        public override void ResetRequiredReferences(Ixtevo.Objectif.Components.EntityComponent.Entities.IAbstractDiagramEdge entity, Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport.ImportContext context)
        {
            context.IDiagramElementImportInstance.ResetRequiredReferences(entity, context);
            entity.Source = null;
            entity.Target = null;
        }

        /// <summary>
        /// Adds no edge-specific handling; the base class alone decides which attributes must be
        /// present.
        /// </summary>
        public override void EnsureAttributeExists(System.Collections.Generic.Dictionary<string , string > attributes, Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport.ImportContext context)
        {
            base.EnsureAttributeExists(attributes, context);

        }
        #endregion
    }
}
