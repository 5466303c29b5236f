/*
 * Imports CostCenterResource entities, which have no imported attributes or file streams, one
 * required reference named User, and a parent CostCenter. GetReferences keeps the User id from the
 * raw XML references. UpdateRequiredReferences then resolves that id to an already imported User,
 * or parks the element until the User exists. CheckEqualityOnReferences compares the same
 * reference to decide whether an existing entity matches the file. Uuid, Ouid and Cuid pass
 * through XmlConvert as GUID strings, and revision lookups through the context's NHibernate
 * session feed the conflict checks and the deleted-entity list built in Initialize.
 */
#pragma warning disable 1591
#pragma warning disable 1573

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
	using System;
	using System.Xml;
	using System.Collections.Generic;

	using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
	using Ixtevo.Objectif.Components.EntityComponent.Entities;
	using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;

	public partial class CostCenterResourceImport : EntityImportBase<CostCenterResource, ImportContext>
	{
		#region Required References

		#region User

		/// <summary>
		/// Resolves the User reference by its old id from the file. With no User key, the entity's
		/// User is cleared and Complete is returned. If the User cannot be found yet, this element
		/// is registered as a dependent unsaved entity along with its reader and parent data,
		/// Missing is returned, and entity.User is not touched.
		/// </summary>
		public override RequiredReferencesState UpdateRequiredReferences(CostCenterResource entity, object entityId, string oldId, Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.EntityIdentifier parentEntity, string parentChildPropertyName, Dictionary<string, string> references, XmlReader xmlReader, ElementImportMode elementImportMode, ImportContext context)
		{
			User user = null;

			if (references.ContainsKey("User"))
			{
				string referenceId = references["User"];

				// When the base check rejects the reference, Complete is returned without
				// assigning entity.User, so its previous value stays.
				if (!CheckReferenceIsValid(entity, entityId, oldId, referenceId, parentEntity, references, context))
				{
					return Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.RequiredReferencesState.Complete;
				}

				// Maps the old id from the file to the new User entity through the User importer;
				// null means no such User is available yet.
				user = context.UserImportInstance.QueryNewEntityForOldId(referenceId, context);
				if (user == null)
				{
					context.AddDependentUnsavedEntity(referenceId, oldId, parentEntity, parentChildPropertyName, elementImportMode, xmlReader);
					return Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.RequiredReferencesState.Missing;
				}

				// Once the User is found, any earlier registration of this element as waiting on
				// it is dropped.
				context.RemoveDependentUnsavedEntityIfExists(referenceId, oldId, parentEntity, xmlReader);
			}
			// Still null here when the file has no User key, which clears an existing reference.
			entity.User = user;

			return Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.RequiredReferencesState.Complete;
		}

		#endregion
		#endregion

		#region Attributes

		/// <summary>
		/// Empty because the entity has no imported attributes; GetAttributes and GetAttributeNames
		/// likewise produce empty collections.
		/// </summary>
		public override void UpdateAttributes(CostCenterResource entity, Dictionary<string, string> attributes, ImportContext context)
		{
		}

		#endregion

		#region FileStreams

		#region FileStream References

		public override void ReadFileStreamReference(CostCenterResource entity, XmlReader reader, ImportContext context)
		{
		}

		#endregion

		#region FileStream Updates

		public override void UpdateFileStream(CostCenterResource entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
		{
		}

		#endregion
		#endregion

		#region References

		#region References On The File

		public override void UpdateReferences(CostCenterResource entity, string oldId, Dictionary<string, string> references, bool removeReferences, ImportContext context)
		{
		}

		#endregion
		#endregion

		#region Child Entities

		/// <summary>
		/// No child collections are imported. Elements outside the configured entities namespace
		/// are skipped, elements inside it with no type name throw ImportException, and every other
		/// element is skipped as well.
		/// </summary>
		public override ChildMergeState MergeChildElement(XmlReader xmlReader, EntityIdentifier entityIdentifier, string xmiId, string uuid, string ouid, string cuid, ImportContext context, ElementImportMode parentImportMode)
		{
			if (xmlReader.NamespaceURI != context.Configuration.EntitiesNamespace)
			{
				return ChildMergeState.Skipped;
			}

			string entityTypeName = GetEntityTypeName(xmlReader);
			if (entityTypeName == null)
			{
				throw new Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.ImportException("Child entity must provide a type name.");
			}

			return ChildMergeState.Skipped;
		}

		/// <summary>
		/// Links the entity only when it arrives under a CostCenter's CostCenterResources
		/// collection; any other parent or property name leaves CostCenter unchanged.
		/// </summary>
		public override void SetParent(CostCenterResource entity, object parent, string parentChildPropertyName, ImportContext context)
		{
			if (parent is CostCenter && parentChildPropertyName == "CostCenterResources")
			{
				entity.CostCenter = (CostCenter)parent;
			}
		}
		#endregion

		#region Conflict Resolution
		#region Xmi Attributes

		public override bool SupportsUniqueIdentifiers(ImportContext context)
		{
			return true;
		}

		/// <summary>
		/// XmlConvert.ToGuid throws a FormatException for a string that is not a GUID; the Ouid and
		/// Cuid setters below behave the same way.
		/// </summary>
		public override void SetUuid(CostCenterResource entity, string uuid, ImportContext context)
		{
			entity.Uuid = XmlConvert.ToGuid(uuid);
		}

		public override string GetUuid(CostCenterResource entity, ImportContext context)
		{
			return XmlConvert.ToString(entity.Uuid);
		}

		public override void SetOuid(CostCenterResource entity, string ouid, ImportContext context)
		{
			entity.Ouid = XmlConvert.ToGuid(ouid);
		}

		public override string GetOuid(CostCenterResource entity, ImportContext context)
		{
			return XmlConvert.ToString(entity.Ouid);
		}

		public override void SetCuid(CostCenterResource entity, string cuid, ImportContext context)
		{
			entity.Cuid = XmlConvert.ToGuid(cuid);
		}

		public override string GetCuid(CostCenterResource entity, ImportContext context)
		{
			return XmlConvert.ToString(entity.Cuid);
		}

		public override void SetIsStub(CostCenterResource entity, bool value, ImportContext context)
		{
			entity.Stub = value;
		}

		public override bool IsXmiChildElement(string localName, ImportContext context)
		{
			return false;
		}
		#endregion

		#region Merge Conflict Resolution By Target Modification

		/// <summary>
		/// Returns true only when a revision exists at the merge replication point and its
		/// EntityVersion is below the current Version, for example revision version 3 against
		/// entity version 5. With no revision at that point, the result is false.
		/// </summary>
		public override bool CheckForModificationsOnTarget(CostCenterResource entity, ImportContext context, ReplicationPointInformation mergeReplicationPoint)
		{
			var lastRevision = entity.GetRevisionByRevisionPointId(context.NHibernateSession, mergeReplicationPoint.Id);
			if (lastRevision != null && lastRevision.EntityVersion < entity.Version)
			{
				return true;
			}
			return false;
		}

		#endregion
		#endregion
		#region Comparision

		public override bool CheckEqualityOnAttributes(CostCenterResource entity, Dictionary<string, string> attributes, ImportContext context)
		{
			return true;
		}

		/// <summary>
		/// Compares the User reference without changing the entity. A User key against a null
		/// entity.User is NotEqual, and so is no key against a set entity.User. An old id whose
		/// User cannot be found yet gives Undecidable; otherwise the database ids decide. A key
		/// holding null skips the id comparison and yields Equal.
		/// </summary>
		public override ComparisionState CheckEqualityOnReferences(CostCenterResource entity, Dictionary<string, string> references, ImportContext context)
		{
			if (references.ContainsKey("User"))
			{
				if (entity.User == null)
				{
					return ComparisionState.NotEqual;
				}

				string referenceId = references["User"];
				if (referenceId != null)
				{
					User user = context.UserImportInstance.QueryNewEntityForOldId(referenceId, context);
					if (user == null)
					{
						return ComparisionState.Undecidable;
					}

					if (entity.User.Id != user.Id)
					{
						return ComparisionState.NotEqual;
					}
				}
			}
			else if (entity.User != null)
			{
				return ComparisionState.NotEqual;
			}

			return ComparisionState.Equal;
		}
		#endregion
		#region FileStreams

		public override ComparisionState PerformPreliminaryFileStreamCheck(CostCenterResource entity, XmlReader reader, ImportContext context)
		{
			return ComparisionState.Equal;
		}

		public override bool CheckEqualityOnFileStreams(CostCenterResource entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
		{
			return true;
		}

		#endregion

		#region Helpers

		#region Attribute Preparation

		public override Dictionary<string, string> GetAttributes(Dictionary<string, string> xmlAttributes, ImportContext context)
		{
			Dictionary<string, string> attributes = new Dictionary<string, string>();
			return attributes;
		}

		#endregion
		#region Reference Preparation

		/// <summary>
		/// Keeps only the User entry of the raw XML references, so any other reference names are
		/// dropped before the methods above read the dictionary.
		/// </summary>
		public override Dictionary<string, string> GetReferences(Dictionary<string, string> xmlReferences, ImportContext context)
		{
			Dictionary<string, string> referenceIds = new Dictionary<string, string>();

			if (xmlReferences.ContainsKey("User"))
			{
				referenceIds.Add("User", xmlReferences["User"]);
			}

			return referenceIds;
		}
		#endregion
		#region Child Entity Helper

		public override void ReadChildEntities(EntityIdentifier entityIdentifier, ImportContext context)
		{
		}

		#endregion
		#region Remove Helper

		public override void RemoveChildren(EntityIdentifier entityIdentifier, ImportContext context, ReplicationPointInformation replicationPoint)
		{
		}

		#endregion
		#region Get Value Helper

		public override bool TryGetValue(string attributeName, string attributeValue, ImportContext context, out object value)
		{
			value = null;
			return false;
		}

		#endregion

		/// <summary>
		/// Returns the revision point id of the newest revision read through the session, or the
		/// base result when the entity has no revision.
		/// </summary>
		public override long GetLastRevisionId(CostCenterResource entity, ImportContext context)
		{
			var lastRevision = entity.GetLastRevision(context.NHibernateSession);
			if (lastRevision != null)
			{
				return lastRevision.CostCenterResourceRevisionPointId;
			}
			else
			{
				return base.GetLastRevisionId(entity, context);
			}
		}

		/// <summary>
		/// Runs only when the import mode is not Update and conflicts overwrite the target entity.
		/// In that case each deleted CostCenterResource revision of the target project is recorded
		/// in ImportInformation as a deleted entity, keyed by type, entity id and revision point
		/// id, with the three string fields left empty.
		/// </summary>
		public override void Initialize(Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.ImportContextBase context)
		{
			if (context.Configuration.ImportMode != ImportMode.Update && context.Configuration.ConflictResolutionMode == ConflictResolutionMode.OverwriteTargetEntity)
			{
				// The null cast only selects the CostCenterResource overload of the extension
				// method; no entity instance is involved.
				IEnumerable<CostCenterResourceRevision> deletedEntities = CostCenterResourceRevisionExtension.GetDeletedEntities((CostCenterResource)null, context.NHibernateSession, context.TargetProjectUuid);
				foreach (var deletedEntity in deletedEntities)
				{
					EntityRevisionImportIdentifier deletedEntityIdentifier = new EntityRevisionImportIdentifier(typeof(CostCenterResource), deletedEntity.CostCenterResourceId, String.Empty, String.Empty, string.Empty, deletedEntity.CostCenterResourceRevisionPointId);
					context.ImportInformation.AddDeletedEntity(deletedEntityIdentifier);
				}
			}
		}

		#region Meta Data

		/// <summary>
		/// Names the single reference that GetReferences and UpdateRequiredReferences handle.
		/// </summary>
		public override System.Collections.Generic.IEnumerable<string> GetReferenceNames(ImportContext context)
		{
			yield return "User";
		}

		public override System.Collections.Generic.IEnumerable<string> GetAttributeNames(ImportContext context)
		{
			return new List<string>();
		}

		public override System.Collections.Generic.IEnumerable<string> GetSingleChildCollectionNames(ImportContext context)
		{
			return new List<string>();
		}

		#endregion
		#region Meta Data Helper

		/// <summary>
		/// Clears the only required reference, undoing the assignment made in
		/// UpdateRequiredReferences.
		/// </summary>
		public override void ResetRequiredReferences(CostCenterResource entity, ImportContext context)
		{
			entity.User = null;
		}

		#endregion
		#region Helper

		public override void EnsureAttributeExists(Dictionary<string, string> attributes, ImportContext context)
		{
			base.EnsureAttributeExists(attributes, context);
		}

		#endregion

		#endregion
	}
}
#pragma warning restore 1591
#pragma warning restore 1573
