#pragma warning disable

using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Xml;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
	using System;
	using System.Linq;


	/// <summary>
	/// Export of entity '<see cref="IStateMachine"/>'.
	/// </summary>
	public class IStateMachineExport : EntityExportBase<IStateMachine, ExportContext>
	{
		/// <summary>
		/// Writes the XMI value attributes.
		/// </summary>
		/// <param name="entity">The entity.</param>
		/// <param name="writer">The XML writer.</param>
		/// <param name="context">The context of the export.</param>
		public override void WriteXmiValueAttributes(IStateMachine entity, XmlWriter writer, ExportContext context)
		{
            // The IElement part of the entity is written first, so its attributes come before the
            // state machine's own attributes on the same element.
            context.IElementExportInstance.WriteXmiValueAttributes(entity, writer, context);

            // Note is written only when this property is selected for export and has a value, so a
            // null note leaves the attribute out instead of writing it empty.
            if (this.ExportProperty("Note", context) && entity.Note != null)
            {
                writer.WriteAttributeString("Note", entity.Note);
            }
			// The two flags are always written, whatever properties are selected, using XmlConvert
			// so the values read "true" or "false" in lower case.
			writer.WriteAttributeString("CreateAutoRevisionForChanges", System.Xml.XmlConvert.ToString(entity.CreateAutoRevisionForChanges));
			writer.WriteAttributeString("AllowTriggeringMultipleStateTransitionsAtOnce", System.Xml.XmlConvert.ToString(entity.AllowTriggeringMultipleStateTransitionsAtOnce));

        }

		/// <summary>
		/// Writes the XMI reference attributes.
		/// </summary>
		/// <param name="entity">The entity.</param>
		/// <param name="writer">The XML writer.</param>
		/// <param name="context">The context of the export.</param>
		public override void WriteXmiReferenceAttributes(IStateMachine entity, XmlWriter writer, ExportContext context)
		{
            // The inherited IElement references are written before InitialState and
            // DefaultEventType.
            context.IElementExportInstance.WriteXmiReferenceAttributes(entity, writer, context);

			// The same ExportReferenceEntity check is used in GetAssociatedInitialStateIdentifier,
			// so a reference is written only when its target was also marked for export in
			// MarkDependencies.
			if (this.ExportReferenceEntity(entity, "InitialState", context) && entity.InitialState != null)
            {
                // The attribute holds the XMI id of the state, not the state itself; the state is
                // written where it was marked for export.
                writer.WriteAttributeString("InitialState", context.IStateElementExportInstance.GetXmiId(entity.InitialState, context));
			}
			if (this.ExportReferenceEntity(entity, "DefaultEventType", context) && entity.DefaultEventType != null)
            {
                writer.WriteAttributeString("DefaultEventType", context.IEventTypeExportInstance.GetXmiId(entity.DefaultEventType, context));
			}
		}

		/// <summary>
		/// Writes the file stream references
		/// </summary>
		/// <param name="entity">The entity</param>
		/// <param name="entityIdentifier">The entity identifier</param>
		/// <param name="writer">The XML writer</param>
		/// <param name="context">The context of the export</param>
		public override void WriteFileStreamReferences(IStateMachine entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
		{
            context.IElementExportInstance.WriteFileStreamReferences(entity, entityIdentifier, writer, context);
		}

		/// <summary>
		/// Writes the file streams
		/// </summary>
		/// <param name="entity">The entity</param>
		/// <param name="entityIdentifier">The entity identifier</param>
		/// <param name="writer">The XML writer</param>
		/// <param name="context">The context of the export</param>
		public override void WriteFileStreams(IStateMachine entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
		{
            context.IElementExportInstance.WriteFileStreams(entity, entityIdentifier, writer, context);
		}

		/// <summary>
		/// Writes the XMI object elements.
		/// </summary>
		/// <param name="entity">The entity.</param>
		/// <param name="entityIdentifier">The entity identifier.</param>
		/// <param name="writer">The XML writer.</param>
		/// <param name="context">The context of the export.</param>
		public override void WriteXmiObjectElements(IStateMachine entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
		{
            context.IElementExportInstance.WriteXmiObjectElements(entity, entityIdentifier, writer, context);

            // Only children recorded by AddMarkedChildEntity under "Events" in MarkDependencies
            // are written here, so the name "Events" must match in both places.
            foreach (EntityIdentifier childIdentifier in this.GetMarkedChildrenIdentifiers(entityIdentifier, "Events", context))
            {
                context.GetExporterInstance(childIdentifier.Type).Write(childIdentifier, "Events", writer, context);
            }
			// The "StereoTypeBehaviours" children come from MarkChildren, not MarkDependencies,
			// but they are written the same way and must use the same name.
			foreach (EntityIdentifier childIdentifier in this.GetMarkedChildrenIdentifiers(entityIdentifier, "StereoTypeBehaviours", context))
            {
                context.GetExporterInstance(childIdentifier.Type).Write(childIdentifier, "StereoTypeBehaviours", writer, context);
            }
		}

		/// <summary>
		/// Marks entity dependencies.
		/// </summary>
		/// <param name="entity">The entity.</param>
		/// <param name="entityIdentifier">The entity identifier.</param>
		/// <param name="context">The context of the export.</param>
		public override void MarkDependencies(IStateMachine entity, EntityIdentifier entityIdentifier, ExportContext context)
		{
            context.IElementExportInstance.MarkDependencies(entity, entityIdentifier, context);

            // Events are marked together with their own children and recorded under "Events" so
            // that WriteXmiObjectElements can find them later.
            foreach (EntityIdentifier childIdentifier in GetChildEventsIdentifiers(entity, context))
            {
                context.GetExporterInstance(childIdentifier.Type).MarkForExportWithChildren(childIdentifier, context);
                this.AddMarkedChildEntity(entityIdentifier, "Events", childIdentifier, context);
            }
			// InitialState and DefaultEventType are marked with MarkForExport, without children,
			// because they are only referenced and are not owned children of this entity.
			EntityIdentifier associatedInitialStateIdentifier = GetAssociatedInitialStateIdentifier(entity, context);
		    if (associatedInitialStateIdentifier != null)
		    {
		        context.GetExporterInstance(associatedInitialStateIdentifier.Type).MarkForExport(associatedInitialStateIdentifier, context);
			}
			EntityIdentifier associatedDefaultEventTypeIdentifier = GetAssociatedDefaultEventTypeIdentifier(entity, context);
		    if (associatedDefaultEventTypeIdentifier != null)
		    {
		        context.GetExporterInstance(associatedDefaultEventTypeIdentifier.Type).MarkForExport(associatedDefaultEventTypeIdentifier, context);
			}
		}

		/// <summary>
		/// Marks additional entity dependencies (dependencies which belong to special export behavior only).
		/// </summary>
		/// <param name="entity">The entity.</param>
		/// <param name="entityIdentifier">The entity identifier.</param>
		/// <param name="context">The context of the export.</param>
		public override void MarkAdditionalDependencies(IStateMachine entity, EntityIdentifier entityIdentifier, ExportContextBase context)
		{
            // For these export kinds the extra owned elements are not added, and nothing is marked
            // here.
            switch (context.ExportType)
            {
                case ExportType.Activity:
                case ExportType.Reuse:
                case ExportType.JobImport:
                case ExportType.EntityServices:
                    return;
            }

            // Every owned element is taken here, with no ExportChildEntities or
            // IgnoreChildByExport check, and each is recorded under "OwnedElements".
            foreach (EntityIdentifier childIdentifier in GetAdditionalChildOwnedElementsIdentifiers(entity, context))
            {
                context.GetExporterInstance(childIdentifier.Type).MarkForExportWithChildren(childIdentifier, context);
                this.AddMarkedChildEntity(entityIdentifier, "OwnedElements", childIdentifier, context);
            }
		}

		/// <summary>
		/// Marks child entities.
		/// </summary>
		/// <param name="entity">The entity.</param>
		/// <param name="entityIdentifier">The entity identifier.</param>
		/// <param name="context">The context of the export.</param>
		public override void MarkChildren(IStateMachine entity, EntityIdentifier entityIdentifier, ExportContext context)
		{
            context.IElementExportInstance.MarkChildren(entity, entityIdentifier, context);

			foreach (EntityIdentifier childIdentifier in GetChildStereoTypeBehavioursIdentifiers(entity, context))
            {
                context.GetExporterInstance(childIdentifier.Type).MarkForExportWithChildren(childIdentifier, context);
                this.AddMarkedChildEntity(entityIdentifier, "StereoTypeBehaviours", childIdentifier, context);
            }
		}

		/// <summary>
		/// Gets the uuid (universally unique identifier).
		/// </summary>
		/// <param name="entity">The entity.</param>
		/// <param name="context">the context.</param>
		/// <returns>the uuid.</returns>
		public override string GetUuid(IStateMachine entity, ExportContext context)
		{
            return context.IElementExportInstance.GetUuid(entity, context);
		}

		/// <summary>
		/// Gets the Ouid.
		/// </summary>
		/// <param name="entity">The entity.</param>
		/// <param name="context">the context.</param>
		/// <returns>the Ouid.</returns>
		public override string GetOuid(IStateMachine entity, ExportContext context)
		{
            return context.IElementExportInstance.GetOuid(entity, context);
		}

		/// <summary>
		/// Gets the cuid.
		/// </summary>
		/// <param name="entity">The entity.</param>
		/// <param name="context">the context.</param>
		/// <returns>the cuid.</returns>
		public override string GetCuid(IStateMachine entity, ExportContext context)
		{
            return context.IElementExportInstance.GetCuid(entity, context);
		}

		/// <summary>
		/// Gets the last revision ID.
		/// </summary>
		/// <param name="entity">the entity.</param>
		/// <param name="context">the context.</param>
		/// <returns>the last revision ID.</returns>
		public override long GetLastRevisionId(IStateMachine entity, ExportContext context)
		{
			// The revision is looked up through the NHibernate session of the export context.
			var lastRevision = entity.GetLastRevision(context.NHibernateSession);
			// An entity with no revision gives -1, so the result is always a long even when no
			// revision exists.
			if (lastRevision!=null)
			{
				return lastRevision.IStateMachineRevisionPointId;
			}
			return -1L;
		}

		/// <summary>
		/// Returns the child 'Events' identifiers.
		/// </summary>
		/// <param name="entity">the entity.</param>
		/// <param name="context">The context.</param>
		/// <returns>the list with child identifiers.</returns>		
		private IEnumerable<EntityIdentifier> GetChildEventsIdentifiers(IStateMachine entity, ExportContext context)
		{
		    // When "Events" is not selected for export, this returns an empty sequence, so nothing
		    // is marked and nothing is written.
		    if (!this.ExportChildEntities(entity, "Events", context))
		    {
                return Enumerable.Empty<EntityIdentifier>();
		    }

			// By default every event is kept; for Reuse and JobImport the filter drops all events,
			// so no events are exported in those cases.
			Func<IEventType, bool> eventsExportFilter = childEntityInstance => true;
            switch (context.ExportType)
			{
                case ExportType.Reuse:
                case ExportType.JobImport:
                    eventsExportFilter = c => false;
                    break;
			}
            
            var childIdentifiers = new Collection<EntityIdentifier>();
            foreach (var childEntityInstance in entity.Events.Where(eventsExportFilter))
            {
				// A child that the context excludes by its id under the key "IStateMachine.Events"
				// is skipped, while the other events are still collected.
				if(context.IgnoreChildByExport("IStateMachine.Events",childEntityInstance.Id)) {
				continue;
				}
                // The identifier pairs the runtime type of the child with its export id, and the
                // caller uses that type to pick the child's exporter.
                var childIdentifier = new EntityIdentifier(childEntityInstance.GetType(), EntityManager.GetIdentifier(childEntityInstance, context));
                childIdentifiers.Add(childIdentifier);
            }

            return childIdentifiers;
		}

		/// <summary>
		/// Returns the identifier of the associated InitialState entity.
		/// </summary>
		/// <param name="entity">The instance.</param>
		/// <param name="context">The context.</param>
		/// <returns>The object containing the associated InitialState's exported entity type and ID.</returns>
		private EntityIdentifier GetAssociatedInitialStateIdentifier(IStateMachine entity, ExportContext context)
		{
		    // Null means no reference, either because the reference is not selected for export or
		    // because the machine has no initial state; the caller then marks nothing.
		    if (!this.ExportReferenceEntity(entity, "InitialState", context))
		    {
		        return null;
			}
			
			var associatedEntityInstance = entity.InitialState;
		    if (associatedEntityInstance == null)
		    {
		        return null; // ignored
			}
			
		    return new EntityIdentifier(associatedEntityInstance.GetType(), EntityManager.GetIdentifier(associatedEntityInstance, context));
		}

		/// <summary>
		/// Returns the identifier of the associated DefaultEventType entity.
		/// </summary>
		/// <param name="entity">The instance.</param>
		/// <param name="context">The context.</param>
		/// <returns>The object containing the associated DefaultEventType's exported entity type and ID.</returns>
		private EntityIdentifier GetAssociatedDefaultEventTypeIdentifier(IStateMachine entity, ExportContext context)
		{
		    // This works the same way as the InitialState lookup: null when the reference is not
		    // selected for export or when no default event type is set.
		    if (!this.ExportReferenceEntity(entity, "DefaultEventType", context))
		    {
		        return null;
			}
			
			var associatedEntityInstance = entity.DefaultEventType;
		    if (associatedEntityInstance == null)
		    {
		        return null; // ignored
			}
			
		    return new EntityIdentifier(associatedEntityInstance.GetType(), EntityManager.GetIdentifier(associatedEntityInstance, context));
		}

		/// <summary>
		/// Returns the child 'StereoTypeBehaviours' identifiers.
		/// </summary>
		/// <param name="entity">the entity.</param>
		/// <param name="context">The context.</param>
		/// <returns>the list with child identifiers.</returns>		
		private IEnumerable<EntityIdentifier> GetChildStereoTypeBehavioursIdentifiers(IStateMachine entity, ExportContext context)
		{
		    if (!this.ExportChildEntities(entity, "StereoTypeBehaviours", context))
		    {
                return Enumerable.Empty<EntityIdentifier>();
		    }

			// This filter lets every behaviour through; only the ignore check below can leave one
			// out.
			Func<StereoTypeBehaviour, bool> stereotypebehavioursExportFilter = childEntityInstance => true;
            
            var childIdentifiers = new Collection<EntityIdentifier>();
            foreach (var childEntityInstance in entity.StereoTypeBehaviours.Where(stereotypebehavioursExportFilter))
            {
				// The ignore key is "IStateMachine.StereoTypeBehaviours", and it has to match the
				// key the context uses to exclude a child.
				if(context.IgnoreChildByExport("IStateMachine.StereoTypeBehaviours",childEntityInstance.Id)) {
				continue;
				}
                var childIdentifier = new EntityIdentifier(childEntityInstance.GetType(), EntityManager.GetIdentifier(childEntityInstance, context));
                childIdentifiers.Add(childIdentifier);
            }

            return childIdentifiers;
		}

        /// <summary>
        /// Returns the identifiers of additional child OwnedElements entities (mainly used for certain export types).
        /// </summary>
        /// <param name="entity">the entity.</param>
        /// <param name="context">The context.</param>
        /// <returns>the list with child identifiers.</returns>        
        private static IEnumerable<EntityIdentifier> GetAdditionalChildOwnedElementsIdentifiers(IStateMachine entity, ExportContextBase context)
        {
            var childIdentifiers = new Collection<EntityIdentifier>();
            // The cast reads OwnedElements from the entity's IElement part.
            foreach (var childEntityInstance in ((IElement)entity).OwnedElements)
            {
                var childIdentifier = new EntityIdentifier(childEntityInstance.GetType(), EntityManager.GetIdentifier(childEntityInstance, context));
                childIdentifiers.Add(childIdentifier);
            }

            return childIdentifiers;
        }
    }
}
