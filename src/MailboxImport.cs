/*
 * Imports a mailbox entity from XMI by delegating almost every step to the generic element
 * importer on the context, IElementImportInstance. It adds no mailbox-specific attributes,
 * references or child elements. The methods with their own logic are tied to revision history.
 * They detect changes made on the target since a replication point and find the last revision id.
 * During Initialize, for non-create imports that overwrite on conflict, they register mailboxes
 * deleted in the target project with the import information. Most other overrides pass the element
 * importer's result through unchanged, or copy it into a new collection.
 */
using System;
using System.Xml;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
	public class MailboxImport : EntityImportBase<Mailbox, ImportContext>
	{
		public override RequiredReferencesState UpdateRequiredReferences(Mailbox entity, object entityId, string oldId, EntityIdentifier parentEntity, string parentChildPropertyName, Dictionary<string, string> references, XmlReader xmlReader, ElementImportMode elementImportMode, ImportContext context)
		{
	// Waits only when the element importer is still waiting for other entities. Any other state it
	// returns is reported as Complete, because the mailbox has no required references of its own
	// to resolve.
	if (context.IElementImportInstance.UpdateRequiredReferences(entity, entityId, oldId, parentEntity, parentChildPropertyName, references, xmlReader, elementImportMode, context) == RequiredReferencesState.WaitForOtherEntities)
		return RequiredReferencesState.WaitForOtherEntities;
	return RequiredReferencesState.Complete;
		}

		public override void UpdateAttributes(Mailbox entity, Dictionary<string, string> attributes, ImportContext context)
		{
			context.IElementImportInstance.UpdateAttributes(entity, attributes, context);
		}

		public override void ReadFileStreamReference(Mailbox entity, XmlReader reader, ImportContext context)
		{
			context.IElementImportInstance.ReadFileStreamReference(entity, reader, context);
		}

		public override void UpdateFileStream(Mailbox entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
		{
			context.IElementImportInstance.UpdateFileStream(entity, fileStreamColumnName, reader, context);
		}

		public override void UpdateReferences(Mailbox entity, string oldId, Dictionary<string, string> references, bool removeReferences, ImportContext context)
		{
			context.IElementImportInstance.UpdateReferences(entity, oldId, references, removeReferences, context);
		}

		public override ChildMergeState MergeChildElement(XmlReader xmlReader, EntityIdentifier entityIdentifier, string xmiId, string uuid, string ouid, string cuid, ImportContext context, ElementImportMode parentImportMode)
		{
// The element importer gets the first chance at each child. A Merged or Error result ends
// processing here, while any other result falls through to the mailbox's own checks.
ChildMergeState elementMergeState = context.IElementImportInstance.MergeChildElement(xmlReader, entityIdentifier, xmiId, uuid, ouid, cuid, context, parentImportMode);
if (elementMergeState == ChildMergeState.Merged || elementMergeState == ChildMergeState.Error)
	return (elementMergeState);
// Children outside the configured entities namespace are reported as not processed, so other
// handlers can take them.
if (xmlReader.NamespaceURI != context.Configuration.EntitiesNamespace)
	return ChildMergeState.NotProcessed;
string entityTypeName = GetEntityTypeName(xmlReader);
// A child in the entities namespace with no type name throws ImportException. This check comes
// before the switch, so it fires even for element names this class would not process.
if (entityTypeName == null)
	throw new ImportException("Child entity must provide a type name.");
// The switch has no cases for mailbox children, so every entity child that reaches it returns
// NotProcessed.
switch (xmlReader.LocalName)
{
	default:
		return ChildMergeState.NotProcessed;
}
		}

		public override void SetParent(Mailbox entity, object parent, string parentChildPropertyName, ImportContext context)
		{
			context.IElementImportInstance.SetParent(entity, parent, parentChildPropertyName, context);
		}

		public override bool SupportsUniqueIdentifiers(ImportContext context)
		{
			return context.IElementImportInstance.SupportsUniqueIdentifiers(context);
		}

		public override void SetUuid(Mailbox entity, string uuid, ImportContext context)
		{
			context.IElementImportInstance.SetUuid(entity, uuid, context);
		}

		public override string GetUuid(Mailbox entity, ImportContext context)
		{
			return context.IElementImportInstance.GetUuid(entity, context);
		}

		public override void SetOuid(Mailbox entity, string ouid, ImportContext context)
		{
			context.IElementImportInstance.SetOuid(entity, ouid, context);
		}

		public override string GetOuid(Mailbox entity, ImportContext context)
		{
			return context.IElementImportInstance.GetOuid(entity, context);
		}

		public override void SetCuid(Mailbox entity, string cuid, ImportContext context)
		{
			context.IElementImportInstance.SetCuid(entity, cuid, context);
		}

		public override string GetCuid(Mailbox entity, ImportContext context)
		{
			return context.IElementImportInstance.GetCuid(entity, context);
		}

		public override void SetIsStub(Mailbox entity, bool value, ImportContext context)
		{
			context.IElementImportInstance.SetIsStub(entity, value, context);
		}

		public override bool IsXmiChildElement(string localName, ImportContext context)
		{
			// Recognises only the child element names that the element importer knows.
			if (context.IElementImportInstance.IsXmiChildElement(localName, context))
				return true;

			return false;
		}

		public override bool CheckForModificationsOnTarget(Mailbox entity, ImportContext context, ReplicationPointInformation mergeReplicationPoint)
		{
// Finds the revision recorded at the merge replication point. The mailbox counts as modified on
// the target when its current Version is greater than that revision's EntityVersion: for example,
// 3 at the replication point and 5 now gives true. With no revision at that point, the result is
// false.
var revision = MailboxRevisionExtension.GetRevisionByRevisionPointId(entity, context.NHibernateSession, mergeReplicationPoint.Id);
if (revision != null && revision.EntityVersion < entity.Version)
	return true;
			return false;
		}

		public override bool CheckEqualityOnAttributes(Mailbox entity, Dictionary<string, string> attributes, ImportContext context)
		{
			if (!context.IElementImportInstance.CheckEqualityOnAttributes(entity, attributes, context))
				return false;
			return true;
		}

		public override ComparisionState CheckEqualityOnReferences(Mailbox entity, Dictionary<string, string> references, ImportContext context)
		{
			ComparisionState state = context.IElementImportInstance.CheckEqualityOnReferences(entity, references, context);
			if (state != ComparisionState.Identical)
				return state;

			return ComparisionState.Identical;
		}

		public override ComparisionState PerformPreliminaryFileStreamCheck(Mailbox entity, XmlReader reader, ImportContext context)
		{
			ComparisionState state = context.IElementImportInstance.PerformPreliminaryFileStreamCheck(entity, reader, context);
			if (state != ComparisionState.Identical)
				return state;

			return ComparisionState.Identical;
		}

		public override bool CheckEqualityOnFileStreams(Mailbox entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
		{
			if (!context.IElementImportInstance.CheckEqualityOnFileStreams(entity, fileStreamColumnName, reader, context))
				return false;
			return true;
		}

		public override Dictionary<string, string> GetAttributes(Dictionary<string, string> xmlAttributes, ImportContext context)
		{
			Dictionary<string, string> attributes = new Dictionary<string, string>();
			// Copies the element importer's attributes into a new dictionary. Dictionary.Add
			// throws ArgumentException if the same key appears twice.
			foreach (var attribute in context.IElementImportInstance.GetAttributes(xmlAttributes, context))
				attributes.Add(attribute.Key, attribute.Value);
			return attributes;
		}

		public override Dictionary<string, string> GetReferences(Dictionary<string, string> xmlReferences, ImportContext context)
		{
			Dictionary<string, string> references = new Dictionary<string, string>();
			foreach (var reference in context.IElementImportInstance.GetReferences(xmlReferences, context))
				references.Add(reference.Key, reference.Value);
			return references;
		}

		public override void ReadChildEntities(EntityIdentifier entityIdentifier, ImportContext context)
		{
			context.IElementImportInstance.ReadChildEntities(entityIdentifier, context);
		}

		public override void RemoveChildren(EntityIdentifier entityIdentifier, ImportContext context, ReplicationPointInformation replicationPoint)
		{
			context.IElementImportInstance.RemoveChildren(entityIdentifier, context, replicationPoint);
		}

		public override bool TryGetValue(string attributeName, string attributeValue, ImportContext context, out object value)
		{
// The out parameter must be assigned on every path, so it is set to null before the element
// importer gets the chance to overwrite it.
value = null;
if (context.IElementImportInstance.TryGetValue(attributeName, attributeValue, context, out value))
	return true;
// No mailbox attribute names are handled here, so any name the element importer rejects returns
// false, with value left as the importer set it.
switch (attributeName)
{
	default:
		return false;
}

		}

		public override long GetLastRevisionId(Mailbox entity, ImportContext context)
		{
// Unlike the exporters, a missing revision falls back to the base class result instead of -1.
var revision = MailboxRevisionExtension.GetLastRevision(entity, context.NHibernateSession);
if (revision != null) return revision.MailboxRevisionPointId;
return base.GetLastRevisionId(entity, context);
}

		public override void Initialize(ImportContextBase context)
		{
			// Runs only for imports that are not in Create mode and that resolve conflicts by
			// overwriting; in every other case nothing is registered.
			if (context.Configuration.ImportMode != ImportMode.Create && context.Configuration.ConflictResolutionMode == ConflictResolutionMode.Overwrite)
			{
				// Deleted mailbox revisions are looked up for the target project through the
				// NHibernate session, with null passed as the entity argument.
				var revisions = MailboxRevisionExtension.GetDeletedEntities(null, context.NHibernateSession, context.TargetProjectUuid);
				foreach (var revision in revisions)
				{
					// Each deleted mailbox is identified by the Mailbox type, its id and its
					// revision point id, with three empty string arguments between them.
					EntityRevisionImportIdentifier importIdentifier = new EntityRevisionImportIdentifier(typeof(Mailbox), revision.MailboxId, string.Empty, string.Empty, string.Empty, revision.MailboxRevisionPointId);
					context.ImportInformation.AddDeletedEntity(importIdentifier);
				}
			}
		}

		public override IEnumerable<string> GetReferenceNames(ImportContext context)
		{
			// As an iterator, this does not call the element importer until the caller starts
			// enumerating, and it then passes the names through one at a time.
			foreach (var name in context.IElementImportInstance.GetReferenceNames(context))
				yield return name;
		}

		public override IEnumerable<string> GetAttributeNames(ImportContext context)
		{
			foreach (var name in context.IElementImportInstance.GetAttributeNames(context))
				yield return name;
		}

		public override IEnumerable<string> GetSingleChildCollectionNames(ImportContext context)
		{
			foreach (var name in context.IElementImportInstance.GetSingleChildCollectionNames(context))
				yield return name;
		}

		public override void ResetRequiredReferences(Mailbox entity, ImportContext context)
		{
			context.IElementImportInstance.ResetRequiredReferences(entity, context);
		}

		public override void EnsureAttributeExists(Dictionary<string, string> attributes, ImportContext context)
		{
			base.EnsureAttributeExists(attributes, context);
		}
	}
}
