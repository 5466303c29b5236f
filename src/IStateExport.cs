/*
 * Exports IState entities as XML elements through the shared export base, delegating each step
 * first to the exporter held in context.IStateElementExportInstance and then adding what belongs
 * to IState itself. Value attributes add Icon, Note and Position after the delegated ones. Export
 * happens in two passes over the same context. MarkChildren collects the Actions and StateAccess
 * children, marks each one for export together with its own children, and records it under its
 * list name. WriteXmiObjectElements then asks the base for the children marked under those same
 * two names and hands each one to the exporter chosen by its runtime type.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Xml;

using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using ExportImport=Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;


#region Codegen Footer
//<TemplateUsage CRC32="1089594111:152326291" Name="EntityExportSource" Version="2.20.0" />
#endregion

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
	#region IStateExport Class

	public class IStateExport : EntityExportBase<IState, ExportContext>
	{


	//<EntityAccessor Method="WriteXmiValueAttributes">

		public override void WriteXmiValueAttributes(IState entity, XmlWriter writer, ExportContext context)
		{
			// Delegated attributes are written first, so the IState-specific attributes below land
			// on the same element after them.
			context.IStateElementExportInstance.WriteXmiValueAttributes(entity, writer, context);

			// Icon is skipped when the context excludes the property or the icon is null.
			// Otherwise the raw bytes are Base64-encoded, because an attribute can only hold text.
			if (ExportProperty("Icon", context) && entity.Icon != null)
			{
				writer.WriteAttributeString("Icon", Convert.ToBase64String(entity.Icon));
			}

			// A null Note produces no attribute at all, rather than an empty one.
			if (ExportProperty("Note", context) && entity.Note != null)
			{
				writer.WriteAttributeString("Note", entity.Note);
			}

			// Position is written unconditionally. XmlConvert produces culture-independent text,
			// so the value reads back the same on any machine.
			writer.WriteAttributeString("Position", XmlConvert.ToString(entity.Position));

		}

	//</EntityAccessor>

	//<EntityAccessor Method="WriteXmiReferenceAttributes">
		public override void WriteXmiReferenceAttributes(IState entity, XmlWriter writer, ExportContext context)
		{
			context.IStateElementExportInstance.WriteXmiReferenceAttributes(entity, writer, context);

		}

	//</EntityAccessor>

	//<EntityAccessor Method="WriteFileStreamReferences">
		public override void WriteFileStreamReferences(IState entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
		{
			context.IStateElementExportInstance.WriteFileStreamReferences(entity, entityIdentifier, writer, context);
		}

	//</EntityAccessor>

	//<EntityAccessor Method="WriteFileStreams">
		public override void WriteFileStreams(IState entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
		{
			context.IStateElementExportInstance.WriteFileStreams(entity, entityIdentifier, writer, context);

		}

	//</EntityAccessor>

	//<EntityAccessor Method="WriteXmiObjectElements">

		public override void WriteXmiObjectElements(IState entity, EntityIdentifier entityIdentifier, XmlWriter writer, ExportContext context)
		{
			context.IStateElementExportInstance.WriteXmiObjectElements(entity, entityIdentifier, writer, context);
		
			IEnumerable<EntityIdentifier> childs;

			// The list name passed here must match the name used with AddMarkedChildEntity in
			// MarkChildren, or this lookup returns other children.
			childs = GetMarkedChildrenIdentifiers(entityIdentifier, "Actions", context);

			foreach (EntityIdentifier childEntityIdentifier in childs)
			{
				// The exporter is looked up from the child's runtime type, so each kind of action
				// is written by its own exporter, with "Actions" passed along as the list name.
				context.GetExporterInstance(childEntityIdentifier.Type).Write(childEntityIdentifier, "Actions", writer, context);
			}

			childs = GetMarkedChildrenIdentifiers(entityIdentifier, "StateAccess", context);

			foreach (EntityIdentifier childEntityIdentifier in childs)
			{
				context.GetExporterInstance(childEntityIdentifier.Type).Write(childEntityIdentifier, "StateAccess", writer, context);
			}
		}

	//</EntityAccessor>

	//<EntityAccessor Method="MarkDependencies">
		public override void MarkDependencies(IState entity, EntityIdentifier entityIdentifier, ExportContext context)
		{
			context.IStateElementExportInstance.MarkDependencies(entity, entityIdentifier, context);
		}

	//</EntityAccessor>

	//<EntityAccessor Method="MarkChildren">

		public override void MarkChildren(IState entity, EntityIdentifier entityIdentifier, ExportContext context)
		{
			// Delegated marking runs before the IState child lists, which add their children on
			// top of it.
			context.IStateElementExportInstance.MarkChildren(entity, entityIdentifier, context);

			#region markForExportWithChildren section
			
			#region Grand child list markings

			//grand-child list #Actions (ReverseValid=False)

			foreach (EntityIdentifier childEntityIdentifier in GetChildActionsIdentifiers(entity, context))
			{
				// Marking recurses: each child's exporter marks that child and, in turn, its own
				// children.
				context.GetExporterInstance(childEntityIdentifier.Type).MarkForExportWithChildren(childEntityIdentifier, context);
				
				// Records the child under "Actions" so that WriteXmiObjectElements can find it
				// there later.
				AddMarkedChildEntity(entityIdentifier, "Actions", childEntityIdentifier, context);
			}

		//grand-child list #StateAccess (ReverseValid=False)

			foreach (EntityIdentifier childEntityIdentifier in GetChildStateAccessIdentifiers(entity, context))
			{
				context.GetExporterInstance(childEntityIdentifier.Type).MarkForExportWithChildren(childEntityIdentifier, context);
				
				AddMarkedChildEntity(entityIdentifier, "StateAccess", childEntityIdentifier, context);
			}
			#endregion

			#region Child list markings

			#endregion

			#endregion

		}

	//</EntityAccessor>

	#region Helper accessors

		public override string GetUuid(IState entity, ExportContext context)
		{
			return context.IStateElementExportInstance.GetUuid(entity, context);
		}

		public override string GetOuid(IState entity, ExportContext context)
		{
			return context.IStateElementExportInstance.GetOuid(entity, context);
		}
	//<ChildPropertyAccessor Method="GetChildActionsIdentifiers" PropertyName="Actions">

		private IEnumerable<EntityIdentifier> GetChildActionsIdentifiers(IState entity, ExportContext context)
		{
			// When the context turns off export of the Actions list, an empty sequence means no
			// action gets marked or written.
			if (!ExportChildEntities(entity, "Actions", context))
			{
				return Enumerable.Empty<EntityIdentifier>();
			}

			// This filter accepts every action. Only the per-child ignore check below can drop
			// one.
			Func<IStateMachineAction, bool> whereFunc = //WHERE-EXPRESSION-BEGIN
			(IStateMachineAction childEntityInstance) =>
			{
				return true;
			};
			//WHERE-EXPRESSION-END
		
			Collection<EntityIdentifier> childEntityIdentifiers = new Collection<EntityIdentifier>();
		
			foreach (IStateMachineAction childEntityInstance in entity.Actions.Where(whereFunc))
			{
				// Children can be excluded one by one, keyed by the list path "IState.Actions" and
				// the child's Id.
				if (context.IgnoreChildByExport("IState.Actions", childEntityInstance.Id))
				{
					continue;
				}
		
				// The identifier carries the runtime type, so a subclass later resolves to its own
				// exporter.
				EntityIdentifier entityIdentifier = new EntityIdentifier(
					childEntityInstance.GetType(),
					EntityManager.GetIdentifier(childEntityInstance, context)
				);
				childEntityIdentifiers.Add(entityIdentifier);
			}
		
			return childEntityIdentifiers;

		}

	//</ChildPropertyAccessor>

		public override string GetCuid(IState entity, ExportContext context)
		{
			return context.IStateElementExportInstance.GetCuid(entity, context);
		}

		/// <summary>
		/// Returns the revision point id of the entity's latest revision, loaded through the
		/// context's NHibernate session, or -1 when it has none.
		/// </summary>
		public override long GetLastRevisionId(IState entity, ExportContext context)
		{
			IStateRevision revision = entity.GetLastRevision(context.NHibernateSession);
			if (revision != null)
			{
				return revision.IStateRevisionPointId;
			}

			return -1;
		}

	//<ChildPropertyAccessor Method="GetChildStateAccessIdentifiers" PropertyName="StateAccess">

		private IEnumerable<EntityIdentifier> GetChildStateAccessIdentifiers(IState entity, ExportContext context)
		{
			if (!ExportChildEntities(entity, "StateAccess", context))
			{
				return Enumerable.Empty<EntityIdentifier>();
			}

			Func<StateAccess, bool> whereFunc = //WHERE-EXPRESSION-BEGIN
			(StateAccess sa) =>
			{
				// StateAccess entries are kept only in a full-system export, and only when they
				// carry a project group or an all-users right. In any other export this list
				// yields nothing.
				return context.IsFullSystemExport && (sa.ProjectGroup != null || sa.IsAllUsersRight());
			};
			//WHERE-EXPRESSION-END
		
			Collection<EntityIdentifier> childEntityIdentifiers = new Collection<EntityIdentifier>();
		
			foreach (StateAccess childEntityInstance in entity.StateAccess.Where(whereFunc))
			{
				// Uses the list path "IState.StateAccess", kept separate from the Actions path
				// above.
				if (context.IgnoreChildByExport("IState.StateAccess", childEntityInstance.Id))
				{
					continue;
				}
		
				EntityIdentifier entityIdentifier = new EntityIdentifier(
					childEntityInstance.GetType(),
					EntityManager.GetIdentifier(childEntityInstance, context)
				);
				childEntityIdentifiers.Add(entityIdentifier);
			}
		
			return childEntityIdentifiers;

		}

	//</ChildPropertyAccessor>
	#endregion
	}

	#endregion

}
