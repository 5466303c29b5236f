using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Xml;
using NHibernate;

namespace Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport
{
    /// <summary>
    /// Base of the exporter of one entity type. Exporting has two steps: marking (MarkForExport,
    /// MarkForExportWithChildren) records every entity to export once, with its dependencies and,
    /// when marked with children, its children under their group names; writing (Write) then writes
    /// each marked entity once as an XMI element, its children nested in it. The derived exporter
    /// supplies the entity's attributes, children and dependencies through the abstract hooks.
    /// </summary>
    /// <typeparam name="TEntity">The exported entity type.</typeparam>
    /// <typeparam name="TContext">The export context type.</typeparam>
    public abstract class EntityExportBase<TEntity, TContext> : IEntityExporter
        where TEntity : class
        where TContext : ExportContextBase
    {
        private const string XmiPrefix = "xmi";

        /// <summary>
        /// Raised after an entity of this exporter was written.
        /// </summary>
        public event EventHandler<EntityExportedEventArgs> EntityExported;

        /// <summary>
        /// Raised after an entity of this exporter was marked for export.
        /// </summary>
        public event EventHandler<EntityMarkedEventArgs> EntityMarked;

        #region hooks of the derived exporters

        /// <summary>
        /// Writes the entity's value attributes.
        /// </summary>
        public abstract void WriteXmiValueAttributes(TEntity entity, XmlWriter writer, TContext context);

        /// <summary>
        /// Writes the entity's references as attributes holding xmi ids (see GetXmiId).
        /// </summary>
        public abstract void WriteXmiReferenceAttributes(TEntity entity, XmlWriter writer, TContext context);

        /// <summary>
        /// Writes the reference elements of the entity's file streams and registers them in the
        /// context's FileStreamInformation.
        /// </summary>
        public abstract void WriteFileStreamReferences(TEntity entity, EntityIdentifier entityIdentifier, XmlWriter writer, TContext context);

        /// <summary>
        /// Writes the FileStream elements (content) of the entity's registered file streams.
        /// </summary>
        public abstract void WriteFileStreams(TEntity entity, EntityIdentifier entityIdentifier, XmlWriter writer, TContext context);

        /// <summary>
        /// Writes the entity's marked children (see GetMarkedChildrenIdentifiers), each under its group name.
        /// </summary>
        public abstract void WriteXmiObjectElements(TEntity entity, EntityIdentifier entityIdentifier, XmlWriter writer, TContext context);

        /// <summary>
        /// Marks what the entity depends on (its parent, referenced entities).
        /// </summary>
        public abstract void MarkDependencies(TEntity entity, EntityIdentifier entityIdentifier, TContext context);

        /// <summary>
        /// Marks the entity's children and records them with AddMarkedChildEntity.
        /// </summary>
        public abstract void MarkChildren(TEntity entity, EntityIdentifier entityIdentifier, TContext context);

        /// <summary>
        /// The entity's uuid as written in xmi:uuid, or null when it has none.
        /// </summary>
        public abstract string GetUuid(TEntity entity, TContext context);

        /// <summary>
        /// The entity's ouid as written in xmi:ouid, or null when it has none.
        /// </summary>
        public abstract string GetOuid(TEntity entity, TContext context);

        /// <summary>
        /// The entity's cuid as written in xmi:cuid, or null when it has none.
        /// </summary>
        public abstract string GetCuid(TEntity entity, TContext context);

        /// <summary>
        /// The revision point id of the entity's last revision, -1 when it has none.
        /// </summary>
        public virtual long GetLastRevisionId(TEntity entity, TContext context)
        {
            return -1;
        }

        /// <summary>
        /// True for an entity that the product itself defines.
        /// </summary>
        public virtual bool IsBuildIn(TEntity entity, TContext context)
        {
            return false;
        }

        /// <summary>
        /// Marks further entities that depend on the export type or the export state; runs after
        /// MarkDependencies, and again when an entity marked as dependency is later marked with children.
        /// </summary>
        public virtual void MarkAdditionalDependencies(TEntity entity, EntityIdentifier entityIdentifier, ExportContextBase context)
        {
        }

        /// <summary>
        /// Runs once when the entity is marked for export.
        /// </summary>
        public virtual void ExecuteAdditionalExportAction(TEntity entity, EntityIdentifier entityIdentifier, TContext exportContext)
        {
        }

        /// <summary>
        /// Whether the children in the named collection are exported.
        /// </summary>
        protected virtual bool ExportChildEntities(TEntity entity, string propertyName, ExportContextBase context)
        {
            return true;
        }

        /// <summary>
        /// Whether the named reference is exported.
        /// </summary>
        protected virtual bool ExportReferenceEntity(TEntity entity, string propertyName, ExportContextBase context)
        {
            return true;
        }

        #endregion

        #region helpers of the derived exporters

        /// <summary>
        /// Whether the named value property is exported (all are).
        /// </summary>
        protected bool ExportProperty(string propertyName, ExportContextBase context)
        {
            return true;
        }

        /// <summary>
        /// Whether the named single child is exported (decided like a child collection).
        /// </summary>
        protected bool ExportChildEntity(TEntity entity, string propertyName, ExportContextBase context)
        {
            return ExportChildEntities(entity, propertyName, context);
        }

        /// <summary>
        /// Records a marked child under its parent and group name; the parent's WriteXmiObjectElements
        /// writes it nested under that name.
        /// </summary>
        protected void AddMarkedChildEntity(EntityIdentifier parentIdentifier, string groupName, EntityIdentifier childIdentifier, ExportContextBase context)
        {
            context.EntityExportInformation.AddChild(parentIdentifier, groupName, childIdentifier);
        }

        /// <summary>
        /// The children recorded under the entity and group name, in order of recording.
        /// </summary>
        protected Collection<EntityIdentifier> GetMarkedChildrenIdentifiers(EntityIdentifier entityIdentifier, string groupName, ExportContextBase context)
        {
            return new Collection<EntityIdentifier>(context.EntityExportInformation.GetChildren(entityIdentifier, groupName));
        }

        /// <summary>
        /// The single child recorded under the entity and group name, or null.
        /// </summary>
        protected EntityIdentifier GetMarkedChildIdentifier(EntityIdentifier entityIdentifier, string groupName, ExportContextBase context)
        {
            return context.EntityExportInformation.GetChildren(entityIdentifier, groupName).FirstOrDefault();
        }

        /// <summary>
        /// True when the entity is marked with its children (not only as a dependency).
        /// </summary>
        protected bool IsExportStateFullExport(EntityIdentifier entityIdentifier, ExportContextBase context)
        {
            return context.EntityExportInformation.IsFullExport(entityIdentifier);
        }

        /// <summary>
        /// Exports the entity with its children even though it was marked only as a dependency.
        /// </summary>
        protected void ForceChildExport(TEntity entity, EntityIdentifier entityIdentifier, ExportContextBase context)
        {
            var information = context.EntityExportInformation;
            var markedIdentifier = information.GetMarkedIdentifier(entityIdentifier) ?? entityIdentifier;
            if (information.IsFullExport(markedIdentifier))
            {
                return;
            }

            information.SetFullExport(markedIdentifier);
            MarkChildren(entity, markedIdentifier, (TContext)context);
        }

        #endregion

        #region export engine

        /// <summary>
        /// Joins this exporter to the context, which then hands it out for TEntity.
        /// </summary>
        public void RegisterContext(ExportContextBase context)
        {
            context.RegisterExporter(typeof(TEntity), this);
        }

        /// <summary>
        /// The xmi id of an entity: the name of its mapped root class and its id ("IElement_42"), the
        /// same whichever exporter is asked. Null for null.
        /// </summary>
        public string GetXmiId(object entity, ExportContextBase context)
        {
            if (entity == null)
            {
                return null;
            }

            var rootEntityName = EntityManager.GetRootEntityName(entity.GetType(), context);
            var rootTypeName = rootEntityName.Substring(rootEntityName.LastIndexOf('.') + 1);
            return rootTypeName + "_" + EntityIdentifier.IdToString(EntityManager.GetIdentifier(entity, context));
        }

        /// <summary>
        /// Marks the entity and its dependencies for export (once).
        /// </summary>
        public void MarkForExport(EntityIdentifier entityIdentifier, ExportContextBase context)
        {
            Mark(entityIdentifier, false, context);
        }

        /// <summary>
        /// Marks the entity with its dependencies and its children for export (once).
        /// </summary>
        public void MarkForExportWithChildren(EntityIdentifier entityIdentifier, ExportContextBase context)
        {
            Mark(entityIdentifier, true, context);
        }

        /// <summary>
        /// Writes a marked entity as element elementName: the xmi frame, the value and reference
        /// attributes, the file stream references and the children. Each entity is written once;
        /// an entity that is not marked is not written.
        /// </summary>
        public void Write(EntityIdentifier entityIdentifier, string elementName, XmlWriter writer, ExportContextBase context)
        {
            var information = context.EntityExportInformation;
            var markedIdentifier = information.GetMarkedIdentifier(entityIdentifier);
            if (markedIdentifier == null || information.IsWritten(markedIdentifier))
            {
                return;
            }

            var exporter = context.GetExporterInstance(markedIdentifier.Type);
            if (exporter != this)
            {
                exporter.Write(markedIdentifier, elementName, writer, context);
                return;
            }

            information.SetWritten(markedIdentifier);
            var entity = (TEntity)EntityManager.Get(markedIdentifier.Type, markedIdentifier.Id, context);
            if (entity == null)
            {
                return;
            }

            var typedContext = (TContext)context;
            writer.WriteStartElement(elementName, context.EntitiesNamespace);
            writer.WriteAttributeString(XmiPrefix, "id", XmlTokens.XmiNamespace, GetXmiId(entity, context));
            writer.WriteAttributeString(XmiPrefix, "type", XmlTokens.XmiNamespace, markedIdentifier.Type.Name);
            WriteOptionalXmiAttribute(writer, "uuid", GetUuid(entity, typedContext));
            WriteOptionalXmiAttribute(writer, "ouid", GetOuid(entity, typedContext));
            WriteOptionalXmiAttribute(writer, "cuid", GetCuid(entity, typedContext));
            if (!information.IsFullExport(markedIdentifier))
            {
                writer.WriteAttributeString(XmiPrefix, "IsStub", XmlTokens.XmiNamespace, XmlConvert.ToString(true));
            }

            WriteXmiValueAttributes(entity, writer, typedContext);
            WriteXmiReferenceAttributes(entity, writer, typedContext);
            WriteFileStreamReferences(entity, markedIdentifier, writer, typedContext);
            WriteXmiObjectElements(entity, markedIdentifier, writer, typedContext);
            writer.WriteEndElement();

            EntityExported?.Invoke(this, new EntityExportedEventArgs(markedIdentifier));
        }

        void IEntityExporter.WriteFileStreams(object entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContextBase context)
        {
            WriteFileStreams((TEntity)entity, entityIdentifier, writer, (TContext)context);
        }

        private void Mark(EntityIdentifier entityIdentifier, bool withChildren, ExportContextBase context)
        {
            var information = context.EntityExportInformation;
            var markedIdentifier = information.GetMarkedIdentifier(entityIdentifier);
            TEntity entity = null;
            var typedContext = (TContext)context;
            if (markedIdentifier == null)
            {
                var loadedEntity = EntityManager.Get(entityIdentifier.Type, entityIdentifier.Id, context);
                if (loadedEntity == null)
                {
                    return;
                }

                // The identifier may name a base class of the entity (for example from a proxy):
                // the entity is marked under its real class, by the exporter of that class.
                var entityType = NHibernateUtil.GetClass(loadedEntity);
                var exporter = context.GetExporterInstance(entityType);
                if (exporter != this)
                {
                    if (withChildren)
                    {
                        exporter.MarkForExportWithChildren(entityIdentifier, context);
                    }
                    else
                    {
                        exporter.MarkForExport(entityIdentifier, context);
                    }

                    return;
                }

                markedIdentifier = entityType == entityIdentifier.Type
                    ? entityIdentifier
                    : new EntityIdentifier(entityType, entityIdentifier.Id) { HasParent = entityIdentifier.HasParent };
                entity = (TEntity)loadedEntity;

                // Recorded before the hooks run, so that marking it again from a dependency or a
                // child returns at once.
                information.AddMarked(markedIdentifier, withChildren);
                MarkDependencies(entity, markedIdentifier, typedContext);
                MarkAdditionalDependencies(entity, markedIdentifier, context);
                ExecuteAdditionalExportAction(entity, markedIdentifier, typedContext);
                EntityMarked?.Invoke(this, new EntityMarkedEventArgs(markedIdentifier));
                if (withChildren)
                {
                    MarkChildren(entity, markedIdentifier, typedContext);
                }

                return;
            }

            if (!withChildren || information.IsFullExport(markedIdentifier))
            {
                return;
            }

            var markedExporter = context.GetExporterInstance(markedIdentifier.Type);
            if (markedExporter != this)
            {
                markedExporter.MarkForExportWithChildren(markedIdentifier, context);
                return;
            }

            // Marked as a dependency before, now with its children.
            entity = (TEntity)EntityManager.Get(markedIdentifier.Type, markedIdentifier.Id, context);
            information.SetFullExport(markedIdentifier);
            MarkAdditionalDependencies(entity, markedIdentifier, context);
            MarkChildren(entity, markedIdentifier, typedContext);
        }

        private static void WriteOptionalXmiAttribute(XmlWriter writer, string localName, string value)
        {
            if (value != null)
            {
                writer.WriteAttributeString(XmiPrefix, localName, XmlTokens.XmiNamespace, value);
            }
        }

        #endregion
    }
}
