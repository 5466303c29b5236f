/*
 * Exports stereotype entities to XMI in two phases that share one export context: a marking phase
 * and a writing phase. MarkDependencies, MarkChildren and MarkAdditionalDependencies mark owners,
 * children and referenced stereotypes for export, and record each marked child on its parent's
 * identifier under a role name through AddMarkedChildEntity. The writing methods then emit the
 * stereotype's value attributes and its reference attributes, which are XMI ids.
 * WriteXmiObjectElements hands each child recorded under the same role names to the exporter for
 * that child's runtime type. The context supplies the export type, the set of projects and
 * organizations being exported, the per-type exporters and the NHibernate session. Child
 * collections are filtered by whether the stereotype is global and whether a child's project or
 * organization belongs to that export set.
 */
#region

using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;

using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;

#endregion

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
    using global::Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;

    using Entities;

    /// <summary>
    /// Generated export implementation for entity IStereoType.
    /// </summary>
    public class IStereoTypeExport : EntityExportBase<IStereoType, ExportContext>
    {
        /// <summary>
        /// Write the Xmi attributes of an entity of type IStereoType.
        /// </summary>
        /// <param name="entity">IStereoType instance.</param>
        /// <param name="writer">To write the xmi output into.</param>
        /// <param name="context">Export context.</param>
        public override void WriteXmiValueAttributes(IStereoType entity, XmlWriter writer, ExportContext context)
        {
            // These attributes are written every time, whatever the context allows;
            // XmlConvert.ToString renders the numeric and boolean values as culture-invariant XML
            // text.
            writer.WriteAttributeString("Name", entity.Name);
            writer.WriteAttributeString("BuildIn", XmlConvert.ToString(entity.BuildIn));
            writer.WriteAttributeString("Visible", XmlConvert.ToString(entity.Visible));

            writer.WriteAttributeString("InStepType", entity.InStepType);

            writer.WriteAttributeString("ObjectiFType", entity.ObjectiFType);

            // An optional string attribute is written only when the context allows the property
            // and the value is non-null, so a missing attribute in the output can mean either an
            // excluded property or a null value.
            if (ExportProperty("Rationale", context))
            {
                if (entity.Rationale != null)
                {
                    writer.WriteAttributeString("Rationale", entity.Rationale);
                }
            }

            writer.WriteAttributeString("Selectable", XmlConvert.ToString(entity.Selectable));
            // ContextKind is converted by the context's own enum converter rather than XmlConvert,
            // so its text form depends on that converter.
            writer.WriteAttributeString("ContextKind", context.XmlEnumConvert.ToString(entity.ContextKind));
            writer.WriteAttributeString("Abstract", XmlConvert.ToString(entity.Abstract));
            // Icon follows the same gate and null check as the optional strings above.
            if (ExportProperty("Icon", context))
            {
                if (entity.Icon != null)
                {
                    // The icon bytes are stored as Base64 text; for example, the bytes 1, 2, 3
                    // become "AQID".
                    writer.WriteAttributeString("Icon", Convert.ToBase64String(entity.Icon));
                }
            }
            // Ordered and the calculated-properties flag are written unconditionally, like the
            // attributes at the top.
            writer.WriteAttributeString("Ordered", XmlConvert.ToString(entity.Ordered));
            writer.WriteAttributeString("CalculatedPropertiesForAllInstancesActivated", XmlConvert.ToString(entity.CalculatedPropertiesForAllInstancesActivated));

            // The relationship role names pass the same property gate and null check, and are
            // written only when both succeed.
            if (ExportProperty("RshipSourceRoleName", context))
            {
                if (entity.RshipSourceRoleName != null)
                {
                    writer.WriteAttributeString("RshipSourceRoleName", entity.RshipSourceRoleName);
                }
            }

            if (ExportProperty("RshipTargetRoleName", context))
            {
                if (entity.RshipTargetRoleName != null)
                {
                    writer.WriteAttributeString("RshipTargetRoleName", entity.RshipTargetRoleName);
                }
            }
        }

        /// <summary>
        /// Write the Xmi reference attributes of an entity of type IStereoType.
        /// </summary>
        /// <param name="entity">IStereoType instance.</param>
        /// <param name="writer">To write the xmi output into.</param>
        /// <param name="context">Export context.</param>
        public override void WriteXmiReferenceAttributes(IStereoType entity, XmlWriter writer, ExportContext context)
        {
            // A reference is written as the target's XMI id, obtained from the stereotype exporter
            // held in the context. It is written only when ExportReferenceEntity allows the role
            // and the target is non-null. MarkDependencies uses the same ExportReferenceEntity
            // check, through the GetAssociated helpers, to mark the target for export.
            if (ExportReferenceEntity(entity, "SuperStereotype", context))
            {
                if (entity.SuperStereotype != null)
                {
                    writer.WriteAttributeString("SuperStereotype", context.IStereoTypeExportInstance.GetXmiId(entity.SuperStereotype, context));
                }
            }


            // The relationship source uses the same gate and lookup as SuperStereotype.
            if (ExportReferenceEntity(entity, "RshipSourceStereoType", context))
            {
                if (entity.RshipSourceStereoType != null)
                {
                    writer.WriteAttributeString("RshipSourceStereoType", context.IStereoTypeExportInstance.GetXmiId(entity.RshipSourceStereoType, context));
                }
            }


            // The relationship target also uses that pattern; its role name is spelled
            // "RshipTargetStereotype", with a lower-case t, in both the gate and the attribute.
            if (ExportReferenceEntity(entity, "RshipTargetStereotype", context))
            {
                if (entity.RshipTargetStereotype != null)
                {
                    writer.WriteAttributeString("RshipTargetStereotype", context.IStereoTypeExportInstance.GetXmiId(entity.RshipTargetStereotype, context));
                }
            }
        }

        /// <summary>
        /// Returns if the given entity is buildIn
        /// </summary>
        public override bool IsBuildIn(IStereoType entity, ExportContext context)
        {
            // Only the value 1 counts as built-in; 0 or any other number returns false.
            return entity.BuildIn == 1;
        }

        /// <summary>
        /// Write the Xmi FileStreamReference elements of an entity of type IStereoType.
        /// </summary>
        /// <param name="entity">IStereoType instance.</param>
        /// <param name="entityIdentifier">Identifier of the exported entity object.</param>
        /// <param name="writer">To write the xmi output into.</param>
        /// <param name="context">Export context.</param>
        public override void WriteFileStreamReferences(IStereoType entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
        {
        }

        /// <summary>
        /// Write the file streams of an entity of type IStereoType.
        /// </summary>
        /// <param name="entity">IStereoType instance.</param>
        /// <param name="entityIdentifier">Identifier of the exported entity object.</param>
        /// <param name="writer">To write the xmi output into.</param>
        /// <param name="context">Export context.</param>
        public override void WriteFileStreams(IStereoType entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
        {
        }

        /// <summary>
        /// Write the Xmi ChildElements elements of an entity of type IStereoType.
        /// </summary>
        /// <param name="entity">IStereoType instance.</param>
        /// <param name="entityIdentifier">Identifier of the exported entity object.</param>
        /// <param name="writer">To write the xmi output into.</param>
        /// <param name="context">Export context.</param>
        public override void WriteXmiObjectElements(IStereoType entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
        {
            // Children are written in a fixed role order: PropertyTypes, StaticProperties,
            // DescriptionTemplate, StaticEvents, ParentElementStereoTypeAggregations, then
            // TextSnippets. Reordering these blocks changes the element order in the XMI. Only
            // children recorded under the role during marking are returned, and each one is
            // written by the exporter for its own runtime type, with the role name passed along.
            foreach (var childIdentifier in GetMarkedChildrenIdentifiers(entityIdentifier, "PropertyTypes", context))
            {
                context.GetExporterInstance(childIdentifier.Type).Write(childIdentifier, "PropertyTypes", writer, context);
            }

            // StaticProperties are written from the identifiers that MarkChildren recorded under
            // this role.
            foreach (var childIdentifier in GetMarkedChildrenIdentifiers(entityIdentifier, "StaticProperties", context))
            {
                context.GetExporterInstance(childIdentifier.Type).Write(childIdentifier, "StaticProperties", writer, context);
            }

            // DescriptionTemplate holds at most one child, so it is looked up as a single
            // identifier; null means nothing was marked and nothing is written.
            var descriptionTemplateIdentifier = GetMarkedChildIdentifier(entityIdentifier, "DescriptionTemplate", context);

            if (descriptionTemplateIdentifier != null)
            {
                context.GetExporterInstance(descriptionTemplateIdentifier.Type).Write(descriptionTemplateIdentifier, "DescriptionTemplate", writer, context);
            }

            // StaticEvents come from the identifiers that MarkChildren recorded.
            foreach (var childIdentifier in GetMarkedChildrenIdentifiers(entityIdentifier, "StaticEvents", context))
            {
                context.GetExporterInstance(childIdentifier.Type).Write(childIdentifier, "StaticEvents", writer, context);
            }

            // ParentElementStereoTypeAggregations and TextSnippets come from the identifiers that
            // MarkDependencies recorded.
            foreach (var childIdentifier in GetMarkedChildrenIdentifiers(entityIdentifier, "ParentElementStereoTypeAggregations", context))
            {
                context.GetExporterInstance(childIdentifier.Type).Write(childIdentifier, "ParentElementStereoTypeAggregations", writer, context);
            }

            foreach (var childIdentifier in GetMarkedChildrenIdentifiers(entityIdentifier, "TextSnippets", context))
            {
                context.GetExporterInstance(childIdentifier.Type).Write(childIdentifier, "TextSnippets", writer, context);
            }
        }

        /// <summary>
        /// Mark dependencies for data integrity referring an entity of type IStereoType.
        /// </summary>
        /// <param name="entity">IStereoType instance.</param>
        /// <param name="entityIdentifier">Identifier of the exported entity object.</param>
        /// <param name="context">Export context.</param>
        public override void MarkDependencies(IStereoType entity, EntityIdentifier entityIdentifier, ExportContext context)
        {
            // The owning organization is marked for export without its children, and this
            // stereotype is recorded as one of its ContextStereoTypes. HasParent tells later
            // stages that the entity is nested under an owner. If both an organization and a
            // project are set, the stereotype is registered under both.
            var parentParentAsOrganizationIdentifier = GetParentParentAsOrganizationIdentifier(entity, context);

            if (parentParentAsOrganizationIdentifier != null)
            {
                entityIdentifier.HasParent = true;
                context.GetExporterInstance(parentParentAsOrganizationIdentifier.Type).MarkForExport(parentParentAsOrganizationIdentifier, context);
                AddMarkedChildEntity(parentParentAsOrganizationIdentifier, "ContextStereoTypes", entityIdentifier, context);
            }

            // The project owner is handled in the same way as the organization, and it is not
            // gated by any export check.
            var parentParentAsProjectIdentifier = GetParentParentAsProjectIdentifier(entity, context);

            if (parentParentAsProjectIdentifier != null)
            {
                entityIdentifier.HasParent = true;
                context.GetExporterInstance(parentParentAsProjectIdentifier.Type).MarkForExport(parentParentAsProjectIdentifier, context);
                AddMarkedChildEntity(parentParentAsProjectIdentifier, "ContextStereoTypes", entityIdentifier, context);
            }

            // These three roles are marked together with their own children and recorded on this
            // stereotype here, while StaticProperties, DescriptionTemplate and StaticEvents are
            // handled in MarkChildren. Each role's helper first applies the role gate and then the
            // export-type or context filter.
            foreach (var childIdentifier in GetChildPropertyTypesIdentifiers(entity, context))
            {
                context.GetExporterInstance(childIdentifier.Type).MarkForExportWithChildren(childIdentifier, context);
                AddMarkedChildEntity(entityIdentifier, "PropertyTypes", childIdentifier, context);
            }

            foreach (var childIdentifier in GetChildParentElementStereoTypeAggregationsIdentifiers(entity, context))
            {
                context.GetExporterInstance(childIdentifier.Type).MarkForExportWithChildren(childIdentifier, context);
                AddMarkedChildEntity(entityIdentifier, "ParentElementStereoTypeAggregations", childIdentifier, context);
            }

            foreach (var childIdentifier in GetChildTextSnippetsIdentifiers(entity, context))
            {
                context.GetExporterInstance(childIdentifier.Type).MarkForExportWithChildren(childIdentifier, context);
                AddMarkedChildEntity(entityIdentifier, "TextSnippets", childIdentifier, context);
            }


            // Referenced stereotypes are marked alone, with MarkForExport rather than
            // MarkForExportWithChildren, and are not recorded as children. They appear only as
            // reference attributes, so they must exist in the export for the written ids to
            // resolve.
            var associatedSuperStereotypeIdentifier = GetAssociatedSuperStereotypeIdentifier(entity, context);

            if (associatedSuperStereotypeIdentifier != null)
            {
                context.GetExporterInstance(associatedSuperStereotypeIdentifier.Type).MarkForExport(associatedSuperStereotypeIdentifier, context);
            }

            // The relationship source stereotype is marked only when the same reference gate that
            // WriteXmiReferenceAttributes checks allows it.
            var associatedRshipSourceStereoTypeIdentifier = GetAssociatedRshipSourceStereoTypeIdentifier(entity, context);

            if (associatedRshipSourceStereoTypeIdentifier != null)
            {
                context.GetExporterInstance(associatedRshipSourceStereoTypeIdentifier.Type).MarkForExport(associatedRshipSourceStereoTypeIdentifier, context);
            }

            // The relationship target is handled the same way, using its lower-case "Stereotype"
            // role name.
            var associatedRshipTargetStereotypeIdentifier = GetAssociatedRshipTargetStereotypeIdentifier(entity, context);

            if (associatedRshipTargetStereotypeIdentifier != null)
            {
                context.GetExporterInstance(associatedRshipTargetStereotypeIdentifier.Type).MarkForExport(associatedRshipTargetStereotypeIdentifier, context);
            }
        }

        /// <summary>
        /// Mark children for data integrity referring an entity of type IStereoType.
        /// </summary>
        /// <param name="entity">IStereoType instance.</param>
        /// <param name="entityIdentifier">Identifier of the exported entity object.</param>
        /// <param name="context">Export context.</param>
        public override void MarkChildren(IStereoType entity, EntityIdentifier entityIdentifier, ExportContext context)
        {
            // These roles are recorded under the names that WriteXmiObjectElements reads back, and
            // each child is marked with its own descendants.
            foreach (var childIdentifier in GetChildStaticPropertiesIdentifiers(entity, context))
            {
                context.GetExporterInstance(childIdentifier.Type).MarkForExportWithChildren(childIdentifier, context);
                AddMarkedChildEntity(entityIdentifier, "StaticProperties", childIdentifier, context);
            }

            // The description template is optional; when it is null or its role is excluded,
            // nothing is marked.
            var childDescriptionTemplateIdentifier = GetChildDescriptionTemplateIdentifier(entity, context);

            if (childDescriptionTemplateIdentifier != null)
            {
                context.GetExporterInstance(childDescriptionTemplateIdentifier.Type).MarkForExportWithChildren(childDescriptionTemplateIdentifier, context);
                AddMarkedChildEntity(entityIdentifier, "DescriptionTemplate", childDescriptionTemplateIdentifier, context);
            }

            // StaticEvents have no context filter, so every event not ignored by the context is
            // marked.
            foreach (var childIdentifier in GetChildStaticEventsIdentifiers(entity, context))
            {
                context.GetExporterInstance(childIdentifier.Type).MarkForExportWithChildren(childIdentifier, context);
                AddMarkedChildEntity(entityIdentifier, "StaticEvents", childIdentifier, context);
            }
        }

        /// <summary>
        /// Returns the uuid of an entity instance of type IStereoType.
        /// </summary>
        public override string GetUuid(IStereoType entity, ExportContext context)
        {
            // The identifier strings Uuid, Ouid and Cuid come from XmlConvert, which gives the
            // invariant XML form of each value.
            return XmlConvert.ToString(entity.Uuid);
        }

        /// <summary>
        /// Returns the ouid of an entity instance of type IStereoType.
        /// </summary>
        public override string GetOuid(IStereoType entity, ExportContext context)
        {
            return XmlConvert.ToString(entity.Ouid);
        }

        /// <summary>
        /// Returns the cuid of an entity instance of type IStereoType.
        /// </summary>
        public override string GetCuid(IStereoType entity, ExportContext context)
        {
            return XmlConvert.ToString(entity.Cuid);
        }

        /// <summary>
        /// Returns the id of the last entity revision for given entity instance.
        /// </summary>
        public override long GetLastRevisionId(IStereoType entity, ExportContext context)
        {
            // The last revision is read through the context's NHibernate session; -1 is returned
            // when no revision exists.
            var lastRevision = entity.GetLastRevision(context.NHibernateSession);
            return lastRevision?.IStereoTypeRevisionPointId ?? -1;
        }

        #region Private Helpers

        private IEnumerable<EntityIdentifier> GetChildPropertyTypesIdentifiers(IStereoType entity, ExportContext context)
        {
            // When the role is excluded, an empty sequence is returned, so the caller marks and
            // records nothing for it.
            if (!ExportChildEntities(entity, "PropertyTypes", context))
            {
                return Enumerable.Empty<EntityIdentifier>();
            }

            // The filter keeps every child by default and is narrowed below according to the
            // export type and whether the stereotype is global.
            Func<IPropertyType, bool> entityFilter = childEntityInstance => true;

            // For Export and TemplateReuse, no property types are collected at all, even though
            // the role gate passed.
            if (context.ExportType == ExportType.Export || context.ExportType == ExportType.TemplateReuse)
            {
                entityFilter = c => false;
            }
            else
            {
                // For a global stereotype in other export types, a child is kept when its context
                // organization or context project is in the export set. This applies under
                // ComponentCreation or when the child reports a context. Children without a
                // context are kept for the other types. For example, a child with no organization
                // and no project is dropped under ComponentCreation but kept under Copy.
                if (entity.IsGlobal())
                {
                    entityFilter = childEntityInstance =>
                        {
                            if (context.ExportType == ExportType.ComponentCreation || childEntityInstance.HasContextOrganizationOrProject())
                            {
                                return childEntityInstance.ContextOrganization != null && context.ContainsProjectOrOrganization(childEntityInstance.ContextOrganization.Id)
                                    || childEntityInstance.ContextProject != null && context.ContainsProjectOrOrganization(childEntityInstance.ContextProject.Id);
                            }
                            return true;
                        };
                }
            }

            // The identifiers are collected into a concrete collection, so the filter and the
            // ignore check run once, when the method is called.
            var childEntityIdentifiersCollection = new System.Collections.ObjectModel.Collection<EntityIdentifier>();
            foreach (var childEntityInstance in entity.PropertyTypes.Where(entityFilter))
            {
                // The context can still skip an individual child by its key "IStereoType.<role>"
                // and its id; this check runs after the filter.
                if (context.IgnoreChildByExport("IStereoType.PropertyTypes", childEntityInstance.Id)) continue;
                var childEntityIdentifier = new EntityIdentifier(childEntityInstance.GetType(), EntityManager.GetIdentifier(childEntityInstance, context));
                childEntityIdentifiersCollection.Add(childEntityIdentifier);
            }

            return childEntityIdentifiersCollection;
        }

        private IEnumerable<EntityIdentifier> GetChildStaticPropertiesIdentifiers(IStereoType entity, ExportContext context)
        {
            if (!ExportChildEntities(entity, "StaticProperties", context))
            {
                return Enumerable.Empty<EntityIdentifier>();
            }

            // StaticProperties have no filter; only the role gate and the per-child ignore check
            // apply.
            Func<StaticProperty, bool> entityFilter = childEntityInstance => true;

            var childEntityIdentifiersCollection = new System.Collections.ObjectModel.Collection<EntityIdentifier>();
            foreach (var childEntityInstance in entity.StaticProperties.Where(entityFilter))
            {
                if (context.IgnoreChildByExport("IStereoType.StaticProperties", childEntityInstance.Id)) continue;
                var childEntityIdentifier = new EntityIdentifier(childEntityInstance.GetType(), EntityManager.GetIdentifier(childEntityInstance, context));
                childEntityIdentifiersCollection.Add(childEntityIdentifier);
            }

            return childEntityIdentifiersCollection;
        }

        private EntityIdentifier GetChildDescriptionTemplateIdentifier(IStereoType entity, ExportContext context)
        {
            // The DescriptionTemplate role uses the single-entity gate ExportChildEntity instead
            // of ExportChildEntities.
            if (!ExportChildEntity(entity, "DescriptionTemplate", context))
            {
                return null;
            }

            var childEntity = entity.DescriptionTemplate;

            // A null template yields a null identifier, which callers treat as "no child".
            return childEntity == null ? null : new EntityIdentifier(childEntity.GetType(), EntityManager.GetIdentifier(childEntity, context));
        }

        private static EntityIdentifier GetParentParentAsOrganizationIdentifier(IStereoType entity, ExportContext context)
        {
            // The owner identifier is returned whenever the organization link is set; unlike the
            // reference helpers, no export gate applies.
            var parentParentAsOrganization = entity.ParentAsOrganization;
            if (parentParentAsOrganization != null)
            {
                return new EntityIdentifier(parentParentAsOrganization.GetType(), EntityManager.GetIdentifier(parentParentAsOrganization, context));
            }
            return null;
        }

        private EntityIdentifier GetAssociatedSuperStereotypeIdentifier(IStereoType entity, ExportContext context)
        {
            // This is the same gate that WriteXmiReferenceAttributes checks, so a stereotype is
            // marked exactly when its reference would be written.
            if (!ExportReferenceEntity(entity, "SuperStereotype", context))
            {
                return null;
            }

            var associatedEntity = entity.SuperStereotype;

            return associatedEntity == null ? null : new EntityIdentifier(associatedEntity.GetType(), EntityManager.GetIdentifier(associatedEntity, context));
        }

        private IEnumerable<EntityIdentifier> GetChildStaticEventsIdentifiers(IStereoType entity, ExportContext context)
        {
            if (!ExportChildEntities(entity, "StaticEvents", context))
            {
                return Enumerable.Empty<EntityIdentifier>();
            }

            // StaticEvents have no filter beyond the role gate and the ignore check.
            Func<IEventType, bool> entityFilter = childEntityInstance => true;

            var childEntityIdentifiersCollection = new System.Collections.ObjectModel.Collection<EntityIdentifier>();
            foreach (var childEntityInstance in entity.StaticEvents.Where(entityFilter))
            {
                if (context.IgnoreChildByExport("IStereoType.StaticEvents", childEntityInstance.Id)) continue;
                var childEntityIdentifier = new EntityIdentifier(childEntityInstance.GetType(), EntityManager.GetIdentifier(childEntityInstance, context));
                childEntityIdentifiersCollection.Add(childEntityIdentifier);
            }

            return childEntityIdentifiersCollection;
        }

        private static EntityIdentifier GetParentParentAsProjectIdentifier(IStereoType entity, ExportContext context)
        {
            // The project owner is resolved like the organization owner, with no gate.
            var parentParentAsProject = entity.ParentAsProject;
            if (parentParentAsProject != null)
            {
                return new EntityIdentifier(parentParentAsProject.GetType(), EntityManager.GetIdentifier(parentParentAsProject, context));
            }
            return null;
        }

        private EntityIdentifier GetAssociatedRshipSourceStereoTypeIdentifier(IStereoType entity, ExportContext context)
        {
            // The relationship source stereotype shares its gate with WriteXmiReferenceAttributes.
            if (!ExportReferenceEntity(entity, "RshipSourceStereoType", context))
            {
                return null;
            }

            var associatedEntity = entity.RshipSourceStereoType;

            return associatedEntity == null ? null : new EntityIdentifier(associatedEntity.GetType(), EntityManager.GetIdentifier(associatedEntity, context));
        }

        private EntityIdentifier GetAssociatedRshipTargetStereotypeIdentifier(IStereoType entity, ExportContext context)
        {
            // The relationship target stereotype shares its gate with WriteXmiReferenceAttributes.
            if (!ExportReferenceEntity(entity, "RshipTargetStereotype", context))
            {
                return null;
            }

            var associatedEntity = entity.RshipTargetStereotype;

            return associatedEntity == null ? null : new EntityIdentifier(associatedEntity.GetType(), EntityManager.GetIdentifier(associatedEntity, context));
        }

        private IEnumerable<EntityIdentifier> GetChildParentElementStereoTypeAggregationsIdentifiers(IStereoType entity, ExportContext context)
        {
            if (!ExportChildEntities(entity, "ParentElementStereoTypeAggregations", context))
            {
                return Enumerable.Empty<EntityIdentifier>();
            }

            Func<StereoTypeAggregation, bool> entityFilter = childEntityInstance => true;

            // Only global stereotypes filter their aggregations; for a non-global stereotype,
            // every aggregation passes.
            if (entity.IsGlobal())
            {
                entityFilter = childEntityInstance =>
                    {
                        var stereoType = childEntityInstance.ParentElementStereoType;
                        // An aggregation with no parent element stereotype is dropped.
                        if (stereoType == null)
                        {
                            return false;
                        }

                        // An aggregation whose parent stereotype is global is always kept.
                        if (childEntityInstance.ParentElementStereoType.IsGlobal())
                        {
                            return true;
                        }

                        // For a non-global parent stereotype, the owner id is the organization's
                        // when that is set and otherwise the project's. The aggregation is kept
                        // only if that owner is in the export set.
                        var parentId = stereoType.ParentAsOrganization != null ? stereoType.ParentAsOrganization.Id : stereoType.ParentAsProject.Id;
                        return context.ContainsProjectOrOrganization(parentId);
                    };
            }

            var childEntityIdentifiersCollection = new System.Collections.ObjectModel.Collection<EntityIdentifier>();
            foreach (var childEntityInstance in entity.ParentElementStereoTypeAggregations.Where(entityFilter))
            {
                if (context.IgnoreChildByExport("IStereoType.ParentElementStereoTypeAggregations", childEntityInstance.Id)) continue;
                var childEntityIdentifier = new EntityIdentifier(childEntityInstance.GetType(), EntityManager.GetIdentifier(childEntityInstance, context));
                childEntityIdentifiersCollection.Add(childEntityIdentifier);
            }

            return childEntityIdentifiersCollection;
        }

        private IEnumerable<EntityIdentifier> GetChildTextSnippetsIdentifiers(IStereoType entity, ExportContext context)
        {
            if (!ExportChildEntities(entity, "TextSnippets", context))
            {
                return Enumerable.Empty<EntityIdentifier>();
            }

            Func<TextSnippet, bool> entityFilter = childEntityInstance => true;

            // For a global stereotype, a text snippet is kept only when its context organization
            // or context project is in the export set. A snippet with neither is dropped, whereas
            // for a non-global stereotype every snippet passes.
            if (entity.IsGlobal())
            {
                entityFilter = childEntityInstance =>
                    childEntityInstance.ContextOrganization != null && context.ContainsProjectOrOrganization(childEntityInstance.ContextOrganization.Id)
                    || childEntityInstance.ContextProject != null && context.ContainsProjectOrOrganization(childEntityInstance.ContextProject.Id);
            }

            var childEntityIdentifiersCollection = new System.Collections.ObjectModel.Collection<EntityIdentifier>();
            foreach (var childEntityInstance in entity.TextSnippets.Where(entityFilter))
            {
                if (context.IgnoreChildByExport("IStereoType.TextSnippets", childEntityInstance.Id)) continue;
                var childEntityIdentifier = new EntityIdentifier(childEntityInstance.GetType(), EntityManager.GetIdentifier(childEntityInstance, context));
                childEntityIdentifiersCollection.Add(childEntityIdentifier);
            }

            return childEntityIdentifiersCollection;
        }

        #endregion

        /// <summary>
        /// Mark additional dependencies for verifying and transforming consistent within the export context.
        /// </summary>
        /// <param name="entity">Exported IStereoType instance.</param>
        /// <param name="entityIdentifier">Identifier of the exported entity object.</param>
        /// <param name="context">Export context.</param>
        public override void MarkAdditionalDependencies(IStereoType entity, EntityIdentifier entityIdentifier, ExportContextBase context)
        {
            // The base class's additional dependencies are marked first, before any
            // stereotype-specific ones.
            base.MarkAdditionalDependencies(entity, entityIdentifier, context);

            // Copy, ContextExport, Export and TemplateReuse add nothing more. Every other export
            // type also marks the stereotypes in both relationship collections.
            switch (context.ExportType)
            {
                case ExportType.Copy:
                case ExportType.ContextExport:
                case ExportType.Export:
                case ExportType.TemplateReuse:
                    break;
                default:
                    {
                        // IsGlobal is evaluated once and reused for both relationship collections.
                        var isGlobal = entity.IsGlobal();

                        foreach (var st in GetContextStereoTypes(isGlobal, entity.RshipTargetStereoTypes, context))
                        {
                            var stIdentifier = new EntityIdentifier(st.GetType(), EntityManager.GetIdentifier(st, context));
                            // These stereotypes are marked without their children and are not
                            // recorded as children of this entity.
                            context.GetExporterInstance(stIdentifier.Type).MarkForExport(stIdentifier, context);
                        }

                        foreach (var st in GetContextStereoTypes(isGlobal, entity.RshipSourceStereoTypes, context))
                        {
                            var stIdentifier = new EntityIdentifier(st.GetType(), EntityManager.GetIdentifier(st, context));
                            context.GetExporterInstance(stIdentifier.Type).MarkForExport(stIdentifier, context);
                        }

                        break;
                    }
            }
        }

        private IList<IStereoType> GetContextStereoTypes(bool isGlobal, IList<IStereoType> stereoTypesToFilter, ExportContextBase context)
        {
            // For a non-global stereotype, the given list is returned as it is, not copied. For a
            // global one, a new list is built that keeps only stereotypes passing
            // IsGlobalOrContext.
            return !isGlobal ? stereoTypesToFilter : stereoTypesToFilter.Where(st => IsGlobalOrContext(st, context)).ToList();
        }

        /// <summary>
        /// An organization owner takes precedence and is checked against the export set; the
        /// project is checked only when there is no organization. A stereotype with neither owner
        /// passes as global. For example, a stereotype with no organization and no project returns
        /// true, while one owned by an organization outside the export returns false.
        /// </summary>
        private static bool IsGlobalOrContext(IStereoType stereoTypeToCheck, ExportContextBase context)
        {
            // an organization or a project is the context we are looking for
            return stereoTypeToCheck.ParentAsOrganization != null
                       ? context.ContainsProjectOrOrganization(stereoTypeToCheck.ParentAsOrganization.Id)
                       : stereoTypeToCheck.ParentAsProject == null || context.ContainsProjectOrOrganization(stereoTypeToCheck.ParentAsProject.Id);
        }
    }
}
