namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Xml;

    using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
    using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;

    /// <summary>
    /// Diese Klasse stellt den Export von <see cref="ViewGroup"/>-Entitäten bereit.
    /// </summary>
    public class ViewGroupExport : EntityExportBase<ViewGroup, ExportContext>
    {
        /// <summary>
        /// Fasst dieses Objekt in einem <see cref="XmlWriter"/> zusammen.
        /// </summary>
        /// <param name="entity">Entity</param>
        /// <param name="writer">XML-Stream für den Export</param>
        /// <param name="context">Kontext für das Ex-/Import</param>
        public override void WriteXmiValueAttributes(ViewGroup entity, XmlWriter writer, ExportContext context)
        {
            // The inherited element attributes are written first so that this type's attributes
            // follow them on the same XML element.
            context.IElementExportInstance.WriteXmiValueAttributes(entity, writer, context);
            // XmlConvert produces culture-independent text, so the values read back the same
            // regardless of the machine's regional settings.
            writer.WriteAttributeString("BackColor", XmlConvert.ToString(entity.BackColor));
            writer.WriteAttributeString("ForeColor", XmlConvert.ToString(entity.ForeColor));
            writer.WriteAttributeString("Position", XmlConvert.ToString(entity.Position));
            writer.WriteAttributeString("IconSize", XmlConvert.ToString(entity.IconSize));
            writer.WriteAttributeString("IsTemplate", XmlConvert.ToString(entity.IsTemplate));
            writer.WriteAttributeString("CreateForNewProjectUsers", XmlConvert.ToString(entity.CreateForNewProjectUsers));
        }

        /// <summary>
        /// Fasst dieses Objekt in einem <see cref="XmlWriter"/> zusammen.
        /// </summary>
        /// <param name="entity">Entity</param>
        /// <param name="writer">XML-Stream für den Export</param>
        /// <param name="context">Kontext für das Ex-/Import</param>
        public override void WriteXmiReferenceAttributes(ViewGroup entity, XmlWriter writer, ExportContext context)
        {
            context.IElementExportInstance.WriteXmiReferenceAttributes(entity, writer, context);
            // The same two conditions as in GetAssociatedUserOrganizationIdentifier decide here,
            // so the attribute is only written for an organisation that MarkDependencies has
            // marked.
            if (ExportReferenceEntity(entity, "UserOrganization", context) && entity.UserOrganization != null)
            {
                writer.WriteAttributeString("UserOrganization", context.OrganizationExportInstance.GetXmiId(entity.UserOrganization, context));
            }
        }

        /// <summary>
        /// Fasst dieses Objekt in einem <see cref="XmlWriter"/> zusammen.
        /// </summary>
        /// <param name="entity">Entity</param>
        /// <param name="entityIdentifier">EntityIdentifier</param>
        /// <param name="writer">XML-Stream für den Export</param>
        /// <param name="context">Kontext für das Ex-/Import</param>
        public override void WriteFileStreamReferences(ViewGroup entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
        {
            // No file streams of its own; only the inherited element's streams are referenced.
            context.IElementExportInstance.WriteFileStreamReferences(entity, entityIdentifier, writer, context);
        }

        /// <summary>
        /// Fasst dieses Objekt in einem <see cref="XmlWriter"/> zusammen.
        /// </summary>
        /// <param name="entity">Entity</param>
        /// <param name="entityIdentifier">EntityIdentifier</param>
        /// <param name="writer">XML-Stream für den Export</param>
        /// <param name="context">Kontext für das Ex-/Import</param>
        public override void WriteFileStreams(ViewGroup entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
        {
            context.IElementExportInstance.WriteFileStreams(entity, entityIdentifier, writer, context);
        }

        /// <summary>
        /// Fasst dieses Objekt in einem <see cref="XmlWriter"/> zusammen.
        /// </summary>
        /// <param name="entity">Entity</param>
        /// <param name="entityIdentifier">EntityIdentifier</param>
        /// <param name="writer">XML-Stream für den Export</param>
        /// <param name="context">Kontext für das Ex-/Import</param>
        public override void WriteXmiObjectElements(ViewGroup entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
        {
            context.IElementExportInstance.WriteXmiObjectElements(entity, entityIdentifier, writer, context);

            // Only the children recorded by MarkChildren under "ViewGroupProjectGroups" are
            // written here, so a project group skipped during marking never reaches the XML even
            // though the entity still holds it.
            IEnumerable<EntityIdentifier> viewGroupProjectGroupIdentifiers = this.GetMarkedChildrenIdentifiers(entityIdentifier, "ViewGroupProjectGroups", context);
            foreach (var identifier in viewGroupProjectGroupIdentifiers)
            {
                context.GetExporterInstance(identifier.Type).Write(identifier, "ViewGroupProjectGroups", writer, context);
            }
        }

        /// <summary>
        /// Markiere alle direkten referenzierten Objekte.
        /// </summary>
        /// <param name="entity">Entität, deren Abhängigkeiten markiert werden sollen</param>
        /// <param name="entityIdentifier">Identifier der Entität</param>
        /// <param name="context">Kontext für das Ex-/Import</param>
        public override void MarkDependencies(ViewGroup entity, EntityIdentifier entityIdentifier, ExportContext context)
        {
            context.IElementExportInstance.MarkDependencies(entity, entityIdentifier, context);

            // Null either when the "UserOrganization" reference is excluded from export or when
            // the group has no organisation; in both cases nothing is marked.
            EntityIdentifier parentUserOrganizationIdentifier = this.GetAssociatedUserOrganizationIdentifier(entity, context);
            if (parentUserOrganizationIdentifier != null)
            {
                // Marking the organisation makes it part of the export, so the id written into the
                // "UserOrganization" attribute can be resolved inside the same file.
                context.GetExporterInstance(parentUserOrganizationIdentifier.Type).MarkForExport(parentUserOrganizationIdentifier, context);
            }
        }

        /// <summary>
        /// Markiere alle Kinder.
        /// </summary>
        /// <param name="entity">Entität, deren Kinder markiert werden sollen</param>
        /// <param name="entityIdentifier">Identifier der Entität</param>
        /// <param name="context">Kontext für das Ex-/Import</param>
        public override void MarkChildren(ViewGroup entity, EntityIdentifier entityIdentifier, ExportContext context)
        {
            context.IElementExportInstance.MarkChildren(entity, entityIdentifier, context);

            // Yields nothing when export of "ViewGroupProjectGroups" is disabled for this entity,
            // so no child is marked and WriteXmiObjectElements later writes none.
            IEnumerable<EntityIdentifier> childIdentifiers = GetChildViewGroupProjectGroupsIdentifiers(entity, context);
            foreach (var childIdentifier in childIdentifiers)
            {
                // Each child is marked together with its own children, and the pair is recorded
                // under the same key that WriteXmiObjectElements reads back; renaming one key
                // without the other silently drops the children from the output.
                context.GetExporterInstance(childIdentifier.Type).MarkForExportWithChildren(childIdentifier, context);
                AddMarkedChildEntity(entityIdentifier, "ViewGroupProjectGroups", childIdentifier, context);
            }
        }

        /// <summary>
        /// Gibt die Uuid einer Entität zurück.
        /// </summary>
        /// <param name="entity">Entität von der die Uuid zurückgegeben wird</param>
        /// <param name="context">eine Instanz des ExportContext</param>
        /// <returns>eine Uuid</returns>
        public override string GetUuid(ViewGroup entity, ExportContext context)
        {
            // The identifiers are taken over unchanged from the inherited element export, so a
            // view group is identified the same way as any other element.
            return context.IElementExportInstance.GetUuid(entity, context);
        }

        /// <summary>
        /// Gibt die Ouid einer Entität zurück.
        /// </summary>
        /// <param name="entity">Entität von der die Ouid zurückgegeben wird</param>
        /// <param name="context">eine Instanz des ExportContext</param>
        /// <returns>eine Ouid</returns>
        public override string GetOuid(ViewGroup entity, ExportContext context)
        {
            return context.IElementExportInstance.GetOuid(entity, context);
        }

        /// <summary>
        /// Gibt die Cuid einer Entität zurück.
        /// </summary>
        /// <param name="entity">Entität von der die Cuid zurückgegeben wird</param>
        /// <param name="context">eine Instanz des ExportContext</param>
        /// <returns>eine Cuid</returns>
        public override string GetCuid(ViewGroup entity, ExportContext context)
        {
            return context.IElementExportInstance.GetCuid(entity, context);
        }

        /// <summary>
        /// Prüft, ob übergebene Entität einen übergeordneten <see cref="EntityIdentifier"/> hat, und gibt diese zurück.
        /// </summary>
        /// <param name="entity">Entität mit ggf. übergeordneter Entität</param>
        /// <param name="context">gültiger <see cref="ExportContext"/></param>
        /// <returns>Übergeordneter <see cref="EntityIdentifier"/> der übergebenenn Entität</returns>
        private static EntityIdentifier GetParentProjectIdentifier(ViewGroup entity, ExportContext context)
        {
            Project entityParent = entity.Project;
            if (entityParent != null)
            {
                // The identifier is built from the runtime type of the project, together with the
                // id the EntityManager gives it in this context.
                return new EntityIdentifier(entityParent.GetType(), EntityManager.GetIdentifier(entityParent, context));
            }

            return null;
        }

        /// <inheritdoc/>
        public override long GetLastRevisionId(ViewGroup entity, ExportContext context)
        {
            // The latest revision is looked up through the context's NHibernate session.
            ViewGroupRevision revision = entity.GetLastRevision(context.NHibernateSession);
            if (revision != null)
            {
                return revision.ViewGroupRevisionPointId;
            }

            // -1 signals that the view group has no revision yet.
            return -1L;
        }

        /// <summary>
        /// Prüft, ob übergebene Entität einen übergeordneten <see cref="EntityIdentifier"/> hat, und gibt diese zurück.
        /// </summary>
        /// <param name="entity">Entität mit ggf. übergeordneter Entität</param>
        /// <param name="context">gültiger <see cref="ExportContext"/></param>
        /// <returns>Übergeordneter <see cref="EntityIdentifier"/> der übergebenenn Entität</returns>
        private static EntityIdentifier GetParentProjectUserIdentifier(ViewGroup entity, ExportContext context)
        {
            ProjectUser entityParent = entity.ProjectUser;
            if (entityParent != null)
            {
                // Built the same way as the project identifier, from the runtime type of the
                // project user and its context id.
                return new EntityIdentifier(entityParent.GetType(), EntityManager.GetIdentifier(entityParent, context));
            }

            return null;
        }

        /// <summary>
        /// Gibt die Identifier aller View-Gruppen-Projekt-Gruppen zurück.
        /// </summary>
        /// <param name="entity">Entität, von der die Identifier gelesen werden</param>
        /// <param name="context">Kontext für das Ex-/Import</param>
        /// <returns>Identifier der View-Gruppen-Projekt-Gruppen</returns>
        private IEnumerable<EntityIdentifier> GetChildViewGroupProjectGroupsIdentifiers(ViewGroup entity, ExportContext context)
        {
            if (!ExportChildEntities(entity, "ViewGroupProjectGroups", context))
            {
                return Enumerable.Empty<EntityIdentifier>();
            }

            // This condition accepts every child, so only IgnoreChildByExport filters the
            // collection.
            Func<ViewGroupProjectGroup, bool> childFilter = (childEntityInstance) => true;
            Collection<EntityIdentifier> identifiers = new Collection<EntityIdentifier>();
            foreach (ViewGroupProjectGroup viewGroupProjectGroup in entity.ViewGroupProjectGroups.Where(childFilter))
            {
                // The key is qualified with the owning type, "ViewGroup.ViewGroupProjectGroups",
                // and the check is made per child by its Id, so single project groups can be left
                // out while the rest are still exported.
                if (context.IgnoreChildByExport("ViewGroup.ViewGroupProjectGroups", viewGroupProjectGroup.Id))
                {
                    continue;
                }

                // The identifier uses the runtime type of the child, so GetExporterInstance later
                // selects the exporter for that exact type.
                EntityIdentifier identifier = new EntityIdentifier(viewGroupProjectGroup.GetType(), EntityManager.GetIdentifier(viewGroupProjectGroup, context));
                identifiers.Add(identifier);
            }

            // Returns an empty collection, never null, when every child was ignored or the group
            // has none.
            return identifiers;
        }

        /// <summary>
        /// Gibt den Identifier der zugeordneten Organization zurück.
        /// </summary>
        /// <param name="entity">Entität, von der die Identifier gelesen werden</param>
        /// <param name="context">Kontext für das Ex-/Import</param>
        /// <returns>Identifier der Organization</returns>
        private EntityIdentifier GetAssociatedUserOrganizationIdentifier(ViewGroup entity, ExportContext context)
        {
            // When the reference is excluded from export, null is returned even if an organisation
            // is set.
            if (!ExportReferenceEntity(entity, "UserOrganization", context))
            {
                return null;
            }

            Organization entityAssociatedUserOrganization = entity.UserOrganization;
            if (entityAssociatedUserOrganization == null)
            {
                return null;
            }

            return new EntityIdentifier(entityAssociatedUserOrganization.GetType(), EntityManager.GetIdentifier(entityAssociatedUserOrganization, context));
        }
    }
}
