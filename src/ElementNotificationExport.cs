/*
 * Exports ElementNotification entities to XMI as reference attributes alone: ObservedElement
 * always, and ObservedState when ExportReferenceEntity allows it and the state is set.
 * MarkDependencies pulls the notified user, the observed element and the observed state into the
 * export, and nests the notification under the user. No value attributes, file streams or child
 * elements are written. Unique ids are converted with XmlConvert.
 */
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using System.Xml;

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
	public class ElementNotificationExport : EntityExportBase<ElementNotification, ExportContext>
	{
		public override void WriteXmiValueAttributes(ElementNotification entity, XmlWriter writer, ExportContext context)
		{
		}

		public override void WriteXmiReferenceAttributes(ElementNotification entity, XmlWriter writer, ExportContext context)
		{
			// ObservedElement has no ExportReferenceEntity check, whereas ObservedState below
			// needs both that check and a non-null value.
			writer.WriteAttributeString("ObservedElement", context.IElementExportInstance.GetXmiId(entity.ObservedElement, context));
			if (ExportReferenceEntity(entity, "ObservedState", context) && entity.ObservedState != null)
			{
				writer.WriteAttributeString("ObservedState", context.IStateExportInstance.GetXmiId(entity.ObservedState, context));
			}
		}

		public override void WriteFileStreamReferences(ElementNotification entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
		{
		}

		public override void WriteFileStreams(ElementNotification entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
		{
		}

		public override void WriteXmiObjectElements(ElementNotification entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
		{
		}

		/// <summary>
		/// Marks the notified user as the parent, so the notification is nested under its
		/// "ElementNotifications" collection, and also marks the observed element and state for
		/// export. The user and the element are marked only when set, as their
		/// helper methods return null when the property is unset.
		/// </summary>
		public override void MarkDependencies(ElementNotification entity, EntityIdentifier entityIdentifier, ExportContext context)
		{
			EntityIdentifier parentDatabaseUserToNotifyIdentifier = GetParentDatabaseUserToNotifyIdentifier(entity, context);
			if (parentDatabaseUserToNotifyIdentifier != null)
			{
				// With HasParent set and the notification registered in the user's
				// "ElementNotifications" collection, it is written as a child of that user instead
				// of at top level.
				entityIdentifier.HasParent = true;
				context.GetExporterInstance(parentDatabaseUserToNotifyIdentifier.Type).MarkForExport(parentDatabaseUserToNotifyIdentifier, context);
				AddMarkedChildEntity(parentDatabaseUserToNotifyIdentifier, "ElementNotifications", entityIdentifier, context);
			}
			// The element is marked whenever it is set. The state is gated inside its helper, so
			// marking follows the same conditions that WriteXmiReferenceAttributes uses.
			EntityIdentifier associatedObservedElementIdentifier = GetAssociatedObservedElementIdentifier(entity, context);
			if (associatedObservedElementIdentifier != null)
			{
				context.GetExporterInstance(associatedObservedElementIdentifier.Type).MarkForExport(associatedObservedElementIdentifier, context);
			}
			EntityIdentifier associatedObservedStateIdentifier = GetAssociatedObservedStateIdentifier(entity, context);
			if (associatedObservedStateIdentifier != null)
			{
				context.GetExporterInstance(associatedObservedStateIdentifier.Type).MarkForExport(associatedObservedStateIdentifier, context);
			}
		}

		public override void MarkChildren(ElementNotification entity, EntityIdentifier entityIdentifier, ExportContext context)
		{
		}

		public override string GetUuid(ElementNotification entity, ExportContext context)
		{
			return XmlConvert.ToString(entity.Uuid);
		}

		private static EntityIdentifier GetParentDatabaseUserToNotifyIdentifier(ElementNotification entity, ExportContext context)
		{
			DatabaseUser databaseUserToNotify = entity.DatabaseUserToNotify;
			if (databaseUserToNotify != null)
			{
				// The identifier uses the runtime type, so GetExporterInstance in MarkDependencies
				// picks the exporter for that concrete class.
				return new EntityIdentifier(databaseUserToNotify.GetType(), EntityManager.GetIdentifier(databaseUserToNotify, context));
			}
			return null;
		}

		public override string GetOuid(ElementNotification entity, ExportContext context)
		{
			return XmlConvert.ToString(entity.Ouid);
		}

		private EntityIdentifier GetAssociatedObservedElementIdentifier(ElementNotification entity, ExportContext context)
		{
			IElement observedElement = entity.ObservedElement;
			if (!(observedElement != null))
			{
				return null;
			}
			return new EntityIdentifier(observedElement.GetType(), EntityManager.GetIdentifier(observedElement, context));
		}

		public override string GetCuid(ElementNotification entity, ExportContext context)
		{
			return XmlConvert.ToString(entity.Cuid);
		}

		/// <summary>
		/// Returns null when ExportReferenceEntity rejects "ObservedState" or the state is unset.
		/// As a result, the state is marked for export only in the cases where its attribute is
		/// also written.
		/// </summary>
		private EntityIdentifier GetAssociatedObservedStateIdentifier(ElementNotification entity, ExportContext context)
		{
			if (!ExportReferenceEntity(entity, "ObservedState", context))
			{
				return null;
			}
			IState observedState = entity.ObservedState;
			if (!(observedState != null))
			{
				return null;
			}
			return new EntityIdentifier(observedState.GetType(), EntityManager.GetIdentifier(observedState, context));
		}
	}
}
