/*
 * Imports ResourcePoolUser entities from XML and hands most of each import step to
 * context.IElementImportInstance. On top of that it handles three things: the RelativeAvailability
 * integer attribute, the single User reference and the Calendars child collection. Most overrides
 * call the base instance first and then apply their own member, though the order differs from
 * method to method. The User reference is resolved through context.UserImportInstance. When that
 * user has not been imported yet, the entity is recorded as a dependent unsaved entity instead of
 * being completed. Calendars are registered, merged and removed through the shared
 * context.ImportInformation.
 */
namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
	#region Using Directives

	using System;
	using System.Collections.Generic;
	using System.Linq;
	using System.Xml;

	using log4net;

	using Ixtevo.Objectif.Components.EntityComponent.Entities;
	using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
	using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
	using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;

	#endregion

	/// <summary>
	/// Specializes EntityImportBase for ResourcePoolUser, so every hook receives a typed entity and
	/// an ImportContext.
	/// </summary>
	public class ResourcePoolUserImport : EntityImportBase<ResourcePoolUser, ImportContext>
	{
		public override RequiredReferencesState UpdateRequiredReferences(
			ResourcePoolUser entity,
			object entityId,
			string oldId,
			EntityIdentifier parentEntity,
			string parentChildPropertyName,
			Dictionary<string, string> references,
			XmlReader xmlReader,
			ElementImportMode elementImportMode,
			ImportContext context)
		{
			// Base references are resolved first. If the base reports a dependency, the method
			// stops before touching User and leaves the entity as it is for this pass.
			if (context.IElementImportInstance.UpdateRequiredReferences(entity, entityId, oldId, parentEntity, parentChildPropertyName, references, xmlReader, elementImportMode, context) == RequiredReferencesState.DependentUnsavedEntity)
			{
				return RequiredReferencesState.DependentUnsavedEntity;
			}

			User user = null;
			// When the reference dictionary has no User key, user stays null and entity.User is
			// cleared further down, so an absent reference means the entity has no user.
			if (references.ContainsKey("User"))
			{
				var userOldId = references["User"];
				// If this check fails, the method returns OK and skips the assignment below, so
				// entity.User keeps whatever value it already had.
				if (!CheckReferenceIsValid(entity, entityId, oldId, userOldId, parentEntity, references, context))
				{
					return RequiredReferencesState.OK;
				}

				// Maps the old XML id to the User already created by this import, if there is one.
				user = context.UserImportInstance.QueryNewEntityForOldId(userOldId, context);
				if (user == null)
				{
					// The user is not available yet, so this element is recorded as depending on
					// userOldId, together with its parent, property name, import mode and reader.
					context.AddDependentUnsavedEntity(userOldId, oldId, parentEntity, parentChildPropertyName, elementImportMode, xmlReader);
					return RequiredReferencesState.DependentUnsavedEntity;
				}

				// The user is now resolved, so any dependency recorded earlier for this pair is
				// cleared.
				context.RemoveDependentUnsavedEntityIfExists(userOldId, oldId, parentEntity, xmlReader);
			}

			entity.User = user;

			return RequiredReferencesState.OK;
		}

		public override void UpdateAttributes(
			ResourcePoolUser entity,
			Dictionary<string, string> attributes,
			ImportContext context)
		{
			context.IElementImportInstance.UpdateAttributes(entity, attributes, context);

			var attributesToIgnoreByUpdate = this.GetAttributesToIgnoreByUpdate(entity, context);

			// This attribute is merged only when it is not on the ignore list. If it is merged but
			// absent from the XML, it is reset to 0 rather than left unchanged. For example, "75"
			// gives 75 and a missing attribute gives 0.
			if (this.ExecuteAttributeMerge("RelativeAvailability", attributesToIgnoreByUpdate))
			{
				if (attributes.ContainsKey("RelativeAvailability"))
				{
					// XmlConvert.ToInt64 throws on text that is not an integer or that overflows a
					// long.
					entity.RelativeAvailability = XmlConvert.ToInt64(attributes["RelativeAvailability"]);
				}
				else
				{
					entity.RelativeAvailability = default;
				}
			}
		}

		public override void ReadFileStreamReference(
			ResourcePoolUser entity,
			XmlReader reader,
			ImportContext context)
		{
			context.IElementImportInstance.ReadFileStreamReference(entity, reader, context);
		}

		public override void UpdateFileStream(
			ResourcePoolUser entity,
			string fileStreamColumnName,
			XmlReader reader,
			ImportContext context)
		{
			context.IElementImportInstance.UpdateFileStream(entity, fileStreamColumnName, reader, context);
		}

		public override void UpdateReferences(
			ResourcePoolUser entity,
			string oldId,
			Dictionary<string, string> references,
			bool removeReferences,
			ImportContext context)
		{
			context.IElementImportInstance.UpdateReferences(entity, oldId, references, removeReferences, context);
		}

		public override ChildMergeState MergeChildElement(
			XmlReader xmlReader,
			EntityIdentifier entityIdentifier,
			string xmiId,
			string uuid,
			string ouid,
			string cuid,
			ImportContext context,
			ElementImportMode parentImportMode)
		{
			var state = context.IElementImportInstance.MergeChildElement(xmlReader, entityIdentifier, xmiId, uuid, ouid, cuid, context, parentImportMode);
			// The base importer consumed or skipped the element, so its state is returned
			// unchanged.
			if (state == ChildMergeState.Merged || state == ChildMergeState.Ignore)
			{
				return state;
			}

			// Elements outside the configured entities namespace are reported as unknown instead
			// of causing an exception.
			if (xmlReader.NamespaceURI != context.Configuration.EntitiesNamespace)
			{
				// Unknown element
				return ChildMergeState.UnknownElement;
			}

			// Child entity must provide a type name
			var typeName = GetEntityTypeName(xmlReader);
			if (typeName == null)
			{
				throw new ImportException("Child entity must provide a type name.");
			}

			ChildMergeState calendarsState;

			EntityImportIdentifier cContainerEntityImportIdentifier = null;

			// Calendars is the only child element this type recognizes beyond those of the base.
			if (xmlReader.LocalName == "Calendars")
			{
				// Merge container if needed
				if (context.Configuration.ImportMode != ImportMode.Default)
				{
					this.MergeChildCollection(xmlReader, entityIdentifier, "Calendars", typeName, xmiId, uuid, ouid, cuid, context, parentImportMode, ref cContainerEntityImportIdentifier);
				}

				calendarsState = this.MergeOrCreateEntity(xmlReader, typeName, entityIdentifier, "Calendars", cContainerEntityImportIdentifier, context, parentImportMode);

				return calendarsState;
			}
			else
			{
				// Unknown child element
				return ChildMergeState.UnknownElement;
			}
		}

		public override void SetParent(
			ResourcePoolUser entity,
			object parent,
			string parentChildPropertyName,
			ImportContext context)
		{
			context.IElementImportInstance.SetParent(entity, parent, parentChildPropertyName, context);
		}

		public override bool SupportsUniqueIdentifiers(
			ImportContext context)
		{
			return context.IElementImportInstance.SupportsUniqueIdentifiers(context);
		}

		public override void SetUuid(
			ResourcePoolUser entity,
			string uuid,
			ImportContext context)
		{
			// Unlike the other identifier setters, this one parses the value itself instead of
			// delegating. XmlConvert.ToGuid throws on malformed text.
			entity.Uuid = XmlConvert.ToGuid(uuid);
		}

		public override string GetUuid(
			ResourcePoolUser entity,
			ImportContext context)
		{
			return context.IElementImportInstance.GetUuid(entity, context);
		}

		public override void SetOuid(
			ResourcePoolUser entity,
			string ouid,
			ImportContext context)
		{
			context.IElementImportInstance.SetOuid(entity, ouid, context);
		}

		public override string GetOuid(
			ResourcePoolUser entity,
			ImportContext context)
		{
			return context.IElementImportInstance.GetOuid(entity, context);
		}

		public override void SetCuid(
			ResourcePoolUser entity,
			string cuid,
			ImportContext context)
		{
			context.IElementImportInstance.SetCuid(entity, cuid, context);
		}

		public override string GetCuid(
			ResourcePoolUser entity,
			ImportContext context)
		{
			return context.IElementImportInstance.GetCuid(entity, context);
		}

		public override void SetIsStub(
			ResourcePoolUser entity,
			bool value,
			ImportContext context)
		{
			context.IElementImportInstance.SetIsStub(entity, value, context);
		}

		public override bool IsXmiChildElement(
			string localName,
			ImportContext context)
		{
			// Returns true when the base recognizes the name or when the name is Calendars.
			if (context.IElementImportInstance.IsXmiChildElement(localName, context))
			{
				return true;
			}

			var res = false;
			if (localName == "Calendars")
			{
				res = true;
			}

			return res;
		}

		public override bool CheckForModificationsOnTarget(
			ResourcePoolUser entity,
			ImportContext context,
			ReplicationPointInformation mergeReplicationPoint)
		{
			// Check if entity was modified since last relevant reference state. If so, then indicate modification (if requested).
			var revision = entity.GetRevisionByRevisionPointId(context.NHibernateSession, mergeReplicationPoint.Id);
			// With no revision at the merge replication point, the result is false. Otherwise a
			// newer current version means a change: a revision at EntityVersion 3 against entity
			// Version 5 gives true.
			if (revision != null)
			{
				if (revision.EntityVersion < entity.Version)
				{
					return true;
				}
			}

			return false;
		}

		public override bool CheckEqualityOnAttributes(
			ResourcePoolUser entity,
			Dictionary<string, string> attributes,
			ImportContext context)
		{
			var attributesToIgnoreByUpdate = this.GetAttributesToIgnoreByUpdate(entity, context);

			// Mirrors UpdateAttributes, so a missing attribute compares equal only when the stored
			// value is 0. This attribute is checked before the base attributes, which lets a
			// mismatch return early.
			if (this.ExecuteAttributeMerge("RelativeAvailability", attributesToIgnoreByUpdate))
			{
			if (attributes.ContainsKey("RelativeAvailability"))
			{
				if (entity.RelativeAvailability != XmlConvert.ToInt64(attributes["RelativeAvailability"]))
				{
					return false;
				}
			}
			else
			{
				if (entity.RelativeAvailability != default)
				{
					return false;
				}
			}
			}

			if (!context.IElementImportInstance.CheckEqualityOnAttributes(entity, attributes, context))
			{
				return false;
			}

			return true;
		}

		public override ComparisionState CheckEqualityOnReferences(
			ResourcePoolUser entity,
			Dictionary<string, string> references,
			ImportContext context)
		{
			// A User reference against an entity with no user is unequal. If the reference value
			// is null, the id comparison below is skipped.
			if (references.ContainsKey("User"))
			{
				if (entity.User == null)
				{
					return ComparisionState.Unequal;
				}

				var userOldId = references["User"];

				if (userOldId != null)
				{
					var referencedEntity = context.UserImportInstance.QueryNewEntityForOldId(userOldId, context);

					// The referenced user has not been imported, so the ids cannot be compared yet
					// and the caller is told the comparison depends on it.
					if (referencedEntity == null)
					{
						return ComparisionState.DependentUnsavedEntity;
					}

					if (entity.User.Id != referencedEntity.Id)
					{
						return ComparisionState.Unequal;
					}
				}
			}
			else
			{
				// No User reference while the entity has a user counts as a difference.
				if (entity.User != null)
				{
					return ComparisionState.Unequal;
				}
			}

			// The base references are compared only after User has matched.
			var baseState = context.IElementImportInstance.CheckEqualityOnReferences(entity, references, context);
			if (baseState != ComparisionState.Equal)
			{
				return baseState;
			}

			return ComparisionState.Equal;
		}

		public override ComparisionState PerformPreliminaryFileStreamCheck(
			ResourcePoolUser entity,
			XmlReader reader,
			ImportContext context)
		{
			// Adds no checks of its own and passes the base result through.
			var baseState = context.IElementImportInstance.PerformPreliminaryFileStreamCheck(entity, reader, context);
			if (baseState != ComparisionState.Equal)
			{
				return baseState;
			}

			return ComparisionState.Equal;
		}

		public override bool CheckEqualityOnFileStreams(
			ResourcePoolUser entity,
			string fileStreamColumnName,
			XmlReader reader,
			ImportContext context)
		{
			if (!context.IElementImportInstance.CheckEqualityOnFileStreams(entity, fileStreamColumnName, reader, context))
			{
				return false;
			}

			return true;
		}

		public override Dictionary<string, string> GetAttributes(
			Dictionary<string, string> xmlAttributes,
			ImportContext context)
		{
			var list = new Dictionary<string, string>();

			// Base attributes are copied first. Dictionary.Add throws ArgumentException if the
			// base already returned a RelativeAvailability key.
			foreach (var kvp in context.IElementImportInstance.GetAttributes(xmlAttributes, context))
			{
				list.Add(kvp.Key, kvp.Value);
			}

			if (xmlAttributes.ContainsKey("RelativeAvailability"))
			{
				list.Add("RelativeAvailability", xmlAttributes["RelativeAvailability"]);
			}
			else
			{
				// A missing attribute is filled with the text of 0 so that later steps always find
				// the key. ToInt64 parses this back to 0.
				list.Add("RelativeAvailability", XmlConvert.ToString(default(int)));
			}

			return list;
		}

		public override Dictionary<string, string> GetReferences(
			Dictionary<string, string> xmlReferences,
			ImportContext context)
		{
			var list = new Dictionary<string, string>();

			foreach (var kvp in context.IElementImportInstance.GetReferences(xmlReferences, context))
			{
				list.Add(kvp.Key, kvp.Value);
			}

			// User is copied only when it is present and gets no default, because
			// UpdateRequiredReferences and CheckEqualityOnReferences treat its absence as meaning
			// no user.
			if (xmlReferences.ContainsKey("User"))
			{
				list.Add("User", xmlReferences["User"]);
			}

			return list;
		}

		public override void ReadChildEntities(EntityIdentifier entityIdentifier, ImportContext context)
		{
			// Base children are registered first, then this entity's calendars.
			context.IElementImportInstance.ReadChildEntities(entityIdentifier, context);

			this.ReadCalendarsChild(entityIdentifier, context);
		}

		public override void RemoveChildren(EntityIdentifier entityIdentifier, ImportContext context, ReplicationPointInformation replicationPoint)
		{
			// Calendars are removed before the base children, which is the reverse of the order in
			// ReadChildEntities.
			this.RemoveChildrenFromCollection("Calendars", entityIdentifier, context, replicationPoint);

			context.IElementImportInstance.RemoveChildren(entityIdentifier, context, replicationPoint);
		}

		public override bool TryGetValue(
			string attributeName,
			string attributeValue,
			ImportContext context,
			out object value)
		{
			value = null;

			// RelativeAvailability is parsed here and always reports success. Bad text throws from
			// ToInt64 instead of returning false.
			if (attributeName == "RelativeAvailability")
			{
					value = XmlConvert.ToInt64(attributeValue);
					return true;
			}
			else
			{
				if (context.IElementImportInstance.TryGetValue(attributeName, attributeValue, context, out value))
				{
					return true;
				}
			}

			return false;
		}

		public override long GetLastRevisionId(ResourcePoolUser entity, ImportContext context)
		{
			// Uses the revision point id of the latest ResourcePoolUser revision and falls back to
			// the base result when there is none.
			var lastRevision = entity.GetLastRevision(context.NHibernateSession);
			if (lastRevision != null)
			{
				return lastRevision.ResourcePoolUserRevisionPointId;
			}

			return base.GetLastRevisionId(entity, context);
		}

		public override void Initialize(ImportContextBase context)
		{
				// Runs only in a non-Default import mode with Checkpoint conflict resolution. Each
				// deleted ResourcePoolUser revision of the target project is registered as a
				// deleted entity with empty uuid, ouid and cuid.
				if (context.Configuration.ImportMode != ImportMode.Default && context.Configuration.ConflictResolutionMode == ConflictResolutionMode.Checkpoint)
				{
					foreach (var revision in ResourcePoolUserRevisionExtension.GetDeletedEntities(null, context.NHibernateSession, context.TargetProjectUuid))
					{
						var eii = new EntityRevisionImportIdentifier(typeof(ResourcePoolUser), revision.ResourcePoolUserId, string.Empty, string.Empty, string.Empty, revision.ResourcePoolUserRevisionPointId);
						context.ImportInformation.AddDeletedEntity(eii);
					}
				}
		}

		public override IEnumerable<string> GetReferenceNames(ImportContext context)
		{
			foreach (var name in context.IElementImportInstance.GetReferenceNames(context))
				yield return name;

				// User is listed after the base reference names, whereas RelativeAvailability is
				// listed before the base attribute names.
				yield return "User";
		}

		public override IEnumerable<string> GetAttributeNames(ImportContext context)
		{
			yield return "RelativeAvailability";

			foreach (var name in context.IElementImportInstance.GetAttributeNames(context))
				yield return name;
		}

		public override IEnumerable<string> GetSingleChildCollectionNames(ImportContext context)
		{
			foreach (var name in context.IElementImportInstance.GetSingleChildCollectionNames(context))
				yield return name;
		}

		public override void ResetRequiredReferences(
			ResourcePoolUser entity,
			ImportContext context)
		{
			context.IElementImportInstance.ResetRequiredReferences(entity, context);
			// The User reference is cleared after the base reset.
			entity.User = null;
		}

		public override void EnsureAttributeExists(Dictionary<string, string> attributes, ImportContext context)
		{
			base.EnsureAttributeExists(attributes, context);
		}

		#region Helper Methods
		/// <summary>
		/// Loads the stored entity and registers each calendar under "Calendars", using identifiers
		/// taken from the calendar importer. The filter accepts every calendar.
		/// </summary>
		private void ReadCalendarsChild(EntityIdentifier entityIdentifier, ImportContext context)
		{
			var resourcePoolUser = EntityManager.Load<ResourcePoolUser>(entityIdentifier.Id, context);
			var filter = new Func<Calendar, bool>(childEntityInstance =>
			{
				return true;
			});

			var calendars = resourcePoolUser.Calendars.Where(filter);
			foreach (var calendar in calendars)
			{
				context.ImportInformation.AddChildEntity(entityIdentifier, "Calendars", new EntityImportIdentifier(calendar.GetType(), EntityManager.GetIdentifier(calendar, context), context.CalendarImportInstance.GetUuid(calendar, context), context.CalendarImportInstance.GetOuid(calendar, context), context.CalendarImportInstance.GetCuid(calendar, context), context.CalendarImportInstance.GetDevianceEntityIdentifier(calendar, context)));
			}
		}
		#endregion
	}
}
