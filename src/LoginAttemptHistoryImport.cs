/*
 * Imports LoginAttemptHistory entities from XML. A history carries no attributes, references or
 * file streams of its own, so most overrides are empty or return fixed values. Its only content is
 * the "LoginAttempts" child collection. MergeChildElement merges incoming child elements into that
 * collection, ReadChildEntities records the children already stored, and RemoveChildren clears
 * them. Identity travels as three GUIDs (Uuid, Ouid, Cuid) written as strings through XmlConvert,
 * and the owner is a DatabaseUser under the property name "LoginAttemptHistory".
 */
namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using System.Xml;

	using Ixtevo.Objectif.Components.EntityComponent.Entities;
	using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;

	public class LoginAttemptHistoryImport : EntityImportBase<LoginAttemptHistory, ImportContext>
	{
		/// <summary>
		/// Nothing is required before the entity can be stored, so it always reports
		/// NothingToUpdate and ignores every argument.
		/// </summary>
		public override RequiredReferencesState UpdateRequiredReferences(LoginAttemptHistory entity, object entityId, string oldId, EntityIdentifier parentEntity, string parentChildPropertyName, Dictionary<string, string> references, XmlReader xmlReader, ElementImportMode elementImportMode, ImportContext context)
		{
			return RequiredReferencesState.NothingToUpdate;
		}

		public override void UpdateAttributes(LoginAttemptHistory entity, Dictionary<string, string> attributes, ImportContext context)
		{
		}

		public override void ReadFileStreamReference(LoginAttemptHistory entity, XmlReader reader, ImportContext context)
		{
		}

		public override void UpdateFileStream(LoginAttemptHistory entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
		{
		}

		public override void UpdateReferences(LoginAttemptHistory entity, string oldId, Dictionary<string, string> references, bool removeReferences, ImportContext context)
		{
		}

		/// <summary>
		/// Elements outside the entities namespace are left to other handlers by returning
		/// NotMerged. Inside that namespace a child must name its type or an ImportException is
		/// thrown, even for element names this method would not merge.
		/// </summary>
		public override ChildMergeState MergeChildElement(XmlReader xmlReader, EntityIdentifier entityIdentifier, string xmiId, string uuid, string ouid, string cuid, ImportContext context, ElementImportMode parentImportMode)
		{
			if (xmlReader.NamespaceURI != context.Configuration.EntitiesNamespace)
			{
				return ChildMergeState.NotMerged;
			}

			string entityTypeName = this.GetEntityTypeName(xmlReader);
			if (entityTypeName == null)
			{
				throw new ImportException("Child entity must provide a type name.");
			}

			EntityImportIdentifier projectedEntityIdentifier = null;
			switch (xmlReader.LocalName)
			{
				case "LoginAttempts":
					// In every mode except MasterCopy the incoming item is matched against the
					// existing collection first, which can fill projectedEntityIdentifier. In
					// MasterCopy that step is skipped and null is passed on.
					if (context.Configuration.ImportMode != ImportMode.MasterCopy)
					{
						this.MergeChildCollection(xmlReader, entityIdentifier, "LoginAttempts", entityTypeName, xmiId, uuid, ouid, cuid, context, parentImportMode, out projectedEntityIdentifier);
					}

					// The state from MergeOrCreateEntity is the result for a "LoginAttempts"
					// element, whichever branch ran above.
					return this.MergeOrCreateEntity(xmlReader, entityTypeName, entityIdentifier, "LoginAttempts", projectedEntityIdentifier, context, parentImportMode);
				default:
					return ChildMergeState.NotMerged;
			}
		}

		/// <summary>
		/// The parent is linked only when it is a DatabaseUser arriving through
		/// "LoginAttemptHistory". Any other pairing leaves the entity unchanged without an error.
		/// </summary>
		public override void SetParent(LoginAttemptHistory entity, object parent, string parentChildPropertyName, ImportContext context)
		{
			if (parent is DatabaseUser && parentChildPropertyName == "LoginAttemptHistory")
			{
				entity.DatabaseUser = (DatabaseUser)parent;
				return;
			}
		}

		public override bool SupportsUniqueIdentifiers(ImportContext context)
		{
			return true;
		}

		/// <summary>
		/// XmlConvert.ToGuid throws a FormatException for a string that is not a GUID, so a bad
		/// identifier stops the import here. The Ouid and Cuid setters below behave the same way.
		/// </summary>
		public override void SetUuid(LoginAttemptHistory entity, string uuid, ImportContext context)
		{
			entity.Uuid = XmlConvert.ToGuid(uuid);
		}

		public override string GetUuid(LoginAttemptHistory entity, ImportContext context)
		{
			// Produces the same string form that SetUuid accepts, so get and set round-trip.
			return XmlConvert.ToString(entity.Uuid);
		}

		public override void SetOuid(LoginAttemptHistory entity, string ouid, ImportContext context)
		{
			entity.Ouid = XmlConvert.ToGuid(ouid);
		}

		public override string GetOuid(LoginAttemptHistory entity, ImportContext context)
		{
			return XmlConvert.ToString(entity.Ouid);
		}

		public override void SetCuid(LoginAttemptHistory entity, string cuid, ImportContext context)
		{
			entity.Cuid = XmlConvert.ToGuid(cuid);
		}

		public override string GetCuid(LoginAttemptHistory entity, ImportContext context)
		{
			return XmlConvert.ToString(entity.Cuid);
		}

		public override void SetIsStub(LoginAttemptHistory entity, bool value, ImportContext context)
		{
			entity.Stub = value;
		}

		/// <summary>
		/// Only "LoginAttempts" is treated as a child element; every other local name returns
		/// false.
		/// </summary>
		public override bool IsXmiChildElement(string localName, ImportContext context)
		{
			bool isXmiChildElement = false;

			switch (localName)
			{
				case "LoginAttempts":
					isXmiChildElement = true;
					break;
			}

			return isXmiChildElement;
		}

		/// <summary>
		/// There are no attributes to compare, so any attribute set counts as equal.
		/// </summary>
		public override bool CheckEqualityOnAttributes(LoginAttemptHistory entity, Dictionary<string, string> attributes, ImportContext context)
		{
			return true;
		}

		public override ComparisionState CheckEqualityOnReferences(LoginAttemptHistory entity, Dictionary<string, string> references, ImportContext context)
		{
			return ComparisionState.Unknown;
		}

		public override ComparisionState PerformPreliminaryFileStreamCheck(LoginAttemptHistory entity, XmlReader reader, ImportContext context)
		{
			return ComparisionState.Unknown;
		}

		public override bool CheckEqualityOnFileStreams(LoginAttemptHistory entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
		{
			return true;
		}

		/// <summary>
		/// Returns a new empty dictionary, so every incoming XML attribute is dropped.
		/// </summary>
		public override Dictionary<string, string> GetAttributes(Dictionary<string, string> xmlAttributes, ImportContext context)
		{
			Dictionary<string, string> attributes = new Dictionary<string, string>();

			return attributes;
		}

		public override Dictionary<string, string> GetReferences(Dictionary<string, string> xmlReferences, ImportContext context)
		{
			Dictionary<string, string> references = new Dictionary<string, string>();

			return references;
		}

		/// <summary>
		/// Records the existing children so the import can compare them with incoming ones.
		/// </summary>
		public override void ReadChildEntities(EntityIdentifier entityIdentifier, ImportContext context)
		{
			this.ReadLoginAttemptsChild(entityIdentifier, context);
		}

		/// <summary>
		/// Removal is delegated to the base class for the single "LoginAttempts" collection.
		/// </summary>
		public override void RemoveChildren(EntityIdentifier entityIdentifier, ImportContext context, ReplicationPointInformation replicationPoint)
		{
			this.RemoveChildrenFromCollection("LoginAttempts", entityIdentifier, context, replicationPoint);
		}

		/// <summary>
		/// No attribute name is recognized, so value is always null and the result false.
		/// </summary>
		public override bool TryGetValue(string attributeName, string attributeValue, ImportContext context, out object value)
		{
			value = null;


			return false;
		}

		public override IEnumerable<string> GetReferenceNames(ImportContext context)
		{
			return new List<string> {
			};
		}

		public override IEnumerable<string> GetAttributeNames(ImportContext context)
		{
			return new List<string> {
			};
		}

		public override IEnumerable<string> GetSingleChildCollectionNames(ImportContext context)
		{
			return new List<string> {
			};
		}

		public override void ResetRequiredReferences(LoginAttemptHistory entity, ImportContext context)
		{
		}

		/// <summary>
		/// Adds no checks of its own beyond the base behaviour.
		/// </summary>
		public override void EnsureAttributeExists(Dictionary<string, string> attributes, ImportContext context)
		{
			base.EnsureAttributeExists(attributes, context);
		}

		/// <summary>
		/// Loads the stored history by id. For each child in LoginAttempts it registers an
		/// EntityImportIdentifier under "LoginAttempts". The identifier holds the child's runtime
		/// type, stored id, its three GUID strings from the shared LoginAttemptImport instance and
		/// its deviance identifier.
		/// </summary>
		private void ReadLoginAttemptsChild(EntityIdentifier entityIdentifier, ImportContext context)
		{
			LoginAttemptHistory entityInstance = EntityManager.Load<LoginAttemptHistory>(entityIdentifier.Id, context);

			Func<LoginAttempt, bool> childPredicate;
			// The predicate accepts every child, so all of them are listed; an empty collection
			// registers nothing.
			childPredicate = childEntityInstance => true;
			foreach (LoginAttempt child in entityInstance.LoginAttempts.Where(childPredicate))
			{
				context.ImportInformation.AddChildEntity(entityIdentifier, "LoginAttempts", new EntityImportIdentifier(child.GetType(), EntityManager.GetIdentifier(child, context), context.LoginAttemptImportInstance.GetUuid(child, context), context.LoginAttemptImportInstance.GetOuid(child, context), context.LoginAttemptImportInstance.GetCuid(child, context), context.LoginAttemptImportInstance.GetDevianceEntityIdentifier(child, context)));
			}
		}
	}
}
