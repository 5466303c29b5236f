namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
	using System;
	using System.Collections.Generic;
	using System.Diagnostics.CodeAnalysis;
	using System.Xml;

	using NHibernate.Criterion;

	using Ixtevo.Objectif.Components.EntityComponent.Entities;
	using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
	using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
	using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;

	/// <summary>
	/// Import functionality for the ProfileViewType entity.
	/// </summary>
	public class ProfileViewTypeImport : EntityImportBase<ProfileViewType, ImportContext>
	{
		/// <summary>
		/// Update all references of the ProfileViewType entity .
		/// </summary>
		/// <param name="entity">The entity.</param>
		/// <param name="entityId">The entity id (database primary key) of this entity.</param>
		/// <param name="oldId">The xmi id of this entity.</param>
		/// <param name="parentEntity">The xmi id of the parent of this entity.</param>
		/// <param name="parentChildPropertyName">The name of the collection property that links the parent to its children.</param>
		/// <param name="references">The referenced entities.</param>
		/// <param name="xmlReader">The XML reader used for updating subentities.</param>
		/// <param name="elementImportMode">The element import mode.</param>
		/// <param name="context">The context used while importing.</param>
		public override RequiredReferencesState UpdateRequiredReferences(ProfileViewType entity, object entityId, string oldId, EntityIdentifier parentEntity, string parentChildPropertyName, Dictionary<string, string> references, XmlReader xmlReader, ElementImportMode elementImportMode, ImportContext context)
		{
			
			
			return RequiredReferencesState.AllReferencesSet;
		}

		
		/// <summary>
		/// Updates all (nonreference) attributes of the entity.
		/// </summary>
		/// <param name="entity">The entity.</param>
		/// <param name="attributes">The attributes.</param>
		/// <param name="context">The import context.</param>
		public override void UpdateAttributes(ProfileViewType entity, Dictionary<string, string> attributes, ImportContext context)
		{
			// Attributes on the ignore list keep their stored value; a ViewUuid absent from the
			// file is reset to Guid.Empty, not kept.
			IList<string> attributesToIgnoreForUpdate = GetAttributesToIgnoreByUpdate(entity, context);

			if (ExecuteAttributeMerge("ViewUuid", attributesToIgnoreForUpdate))
			{
				if (attributes.ContainsKey("ViewUuid"))
				{
					// XmlConvert parsing throws FormatException on a malformed Guid, leaving the
					// entity unchanged.
					entity.ViewUuid = XmlConvert.ToGuid(attributes["ViewUuid"]);
				}
				else
				{
					entity.ViewUuid = Guid.Empty;
				}
			}
			
		}

		/// <summary>
		/// Reads references to filestreams from an xml format.
		/// </summary>
		/// <param name="entity">The entity.</param>
		/// <param name="reader">The reader containing the XML.</param>
		/// <param name="context">The context.</param>
		public override void ReadFileStreamReference(ProfileViewType entity, XmlReader reader, ImportContext context)
		{
			
		}

		/// <summary>
		/// Updates a filestream in a entity.
		/// </summary>
		/// <param name="entity">The entity.</param>
		/// <param name="fileStreamColumnName">The file stream column name which file stream to update.</param>
		/// <param name="reader">The reader.</param>
		/// <param name="context">The import context.</param>
		public override void UpdateFileStream(ProfileViewType entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
		{
			
		}
		
		/// <summary>
		/// Updates references that are child in a XmiCollection. These will never correspond to an outgoing associations in the meta model.
		/// </summary>
		/// <param name="entity">The entity.</param>
		/// <param name="oldId">The xmi id.</param>
		/// <param name="references">The referenced entities.</param>
		/// <param name="removeReferences">Whether to remove any references that were not specified.</param>
		/// <param name="context">The context used while importing.</param>
		public override void UpdateReferences(ProfileViewType entity, string oldId, Dictionary<string, string> references, bool removeReferences, ImportContext context)
		{
			
		}
		
		/// <summary>
		/// Merge the given child.
		/// </summary>
		/// <param name="xmlReader">The xml reader.</param>
		/// <param name="entityIdentifier">The child entity identifier.</param>
		/// <param name="xmiId">The child entity xmiId.</param>
		/// <param name="uuid">The uuid of which the entity should be merged with.</param>
		/// <param name="ouid">The ouid of which the entity should be merged with.</param>
		/// <param name="cuid">The cuid of which the entity should be merged with.</param>
		/// <param name="context">The context.</param>
		/// <param name="parentImportMode">The import mode of the parent.</param>
		/// <returns>The merge state of the child.</returns>
		/// <exception cref="ImportException">Thrown if the child entity provides no type name.</exception>
		public override ChildMergeState MergeChildElement(XmlReader xmlReader, EntityIdentifier entityIdentifier, string xmiId, string uuid, string ouid, string cuid, ImportContext context, ElementImportMode parentImportMode)
		{

			if (xmlReader.NamespaceURI != context.Configuration.EntitiesNamespace)
			{
				return ChildMergeState.UnknownChild;
			}

			string entityTypeName = this.GetEntityTypeName(xmlReader);
			if (entityTypeName == null)
			{
				throw new ImportException("Child entity must provide a type name.");
			}

			// No child elements are defined for this entity, so every child in the entities
			// namespace with a type name is reported as unknown.
			switch (xmlReader.LocalName)
			{
				default:
					return ChildMergeState.UnknownChild;
			}
		}
		
		/// <summary>
		/// Sets the parent from the parent object.
		/// </summary>
		/// <param name="entity">The entity.</param>
		/// <param name="parent">The parent.</param>
		/// <param name="parentChildPropertyName">The name of the collection property in the parent object.</param>
		/// <param name="context">The import context.</param>
		public override void SetParent(ProfileViewType entity, object parent, string parentChildPropertyName, ImportContext context)
		{
			// Only a ProfileComponent parent linked through ProfileViewTypes is applied; any other
			// combination leaves ProfileComponent unchanged.
			if (parent is ProfileComponent && parentChildPropertyName == "ProfileViewTypes")
			{
				entity.ProfileComponent = (ProfileComponent)parent;
			}
			
		}

		/// <summary>
		/// Indicates whether this entity type supports unique identifiers.
		/// </summary>
		/// <param name="context">The context.</param>
		/// <returns>True if the entity supports uids.</returns>
		public override bool SupportsUniqueIdentifiers(ImportContext context)
		{
			// True means entities are matched by uuid, ouid and cuid, so the getters and setters
			// below must round-trip through the same XmlConvert Guid format.
			return true;
		}
		
		/// <summary>
		/// Sets the Uuid for the entity.
		/// </summary>
		/// <param name="entity">The entity.</param>
		/// <param name="uuid">The uuid.</param>
		/// <param name="context">The context.</param>
		public override void SetUuid(ProfileViewType entity, string uuid, ImportContext context)
		{
			// A null or malformed identifier string makes XmlConvert.ToGuid throw rather than
			// store a default.
			entity.Uuid = XmlConvert.ToGuid(uuid);
		}
			
		/// <summary>
		/// Gets the Uuid for the entity, which may be null if the entity does not support uids.
		/// </summary>
		/// <param name="entity">The entity.</param>
		/// <param name="context">The context.</param>
		/// <returns>The uuid, if it exists.</returns>
		public override string GetUuid(ProfileViewType entity, ImportContext context)
		{
			return XmlConvert.ToString(entity.Uuid);
		}
		
		/// <summary>
		/// Sets the Ouid for the entity.
		/// </summary>
		/// <param name="entity">The entity.</param>
		/// <param name="ouid">The ouid.</param>
		/// <param name="context">The context.</param>
		public override void SetOuid(ProfileViewType entity, string ouid, ImportContext context)
		{
			entity.Ouid = XmlConvert.ToGuid(ouid);
		}

		/// <summary>
		/// Gets the Ouid for the entity, which may be null if the entity does not support ouids.
		/// </summary>
		/// <param name="entity">The entity.</param>
		/// <param name="context">The context.</param>
		/// <returns>The ouid, if it exists.</returns>
		public override string GetOuid(ProfileViewType entity, ImportContext context)
		{
			return XmlConvert.ToString(entity.Ouid);
		}
		
		/// <summary>
		/// Sets the Cuid for the entity.
		/// </summary>
		/// <param name="entity">The entity.</param>
		/// <param name="cuid">The cuid.</param>
		/// <param name="context">The context.</param>
		public override void SetCuid(ProfileViewType entity, string cuid, ImportContext context)
		{
			entity.Cuid = XmlConvert.ToGuid(cuid);
		}

		/// <summary>
		/// Gets the Cuid for the entity, which may be null if the entity does not support cuids.
		/// </summary>
		/// <param name="entity">The entity.</param>
		/// <param name="context">The context.</param>
		/// <returns>The cuid, if it exists.</returns>
		public override string GetCuid(ProfileViewType entity, ImportContext context)
		{
			return XmlConvert.ToString(entity.Cuid);
		}
		
		/// <summary>
		/// Sets whether this entity is a stub or not.
		/// If not set the default is false.
		/// </summary>
		/// <param name="entity">The entity.</param>
		/// <param name="value">Whether the entity should be a stub or not.</param>
		/// <param name="context">The context.</param>
		public override void SetIsStub(ProfileViewType entity, bool value, ImportContext context)
		{
			entity.Stub = value;
		}
		
		/// <summary>
		/// Checks whether the given local name is the name of an XMI sub element of the ProfileViewType entity.
		/// </summary>
		/// <param name="localName">The local name.</param>
		/// <param name="context">The context.</param>
		/// <returns>True if the given local name is the name of an XMI sub element of the ProfileViewType entity.</returns>
		public override bool IsXmiChildElement(string localName, ImportContext context)
		{
			return false;
		}
		
		/// <summary>
		/// Checks whether the target entity has been modified.
		/// </summary>
		/// <param name="entity">The entity.</param>
		/// <param name="context">The import context.</param>
		/// <param name="mergeReplicationPoint">the replication point of the transaction that currently merges the system.</param>
		/// <returns>True if the entity has been modified in the target project, otherwise false.</returns>
		public override bool CheckForModificationsOnTarget(ProfileViewType entity, ImportContext context, ReplicationPointInformation mergeReplicationPoint)
		{
			// The revision recorded at the merge's replication point holds the entity version seen
			// then; a newer current version means the target was edited since.
			ProfileViewTypeRevision revision = entity.GetRevisionByRevisionPointId(context.NHibernateSession, mergeReplicationPoint.Id);
			// With no revision at that point the entity counts as unmodified, so it is not treated
			// as a conflict. Example: revision version 3 and entity version 5 give true.
			if (revision != null && revision.EntityVersion < entity.Version)
			{
				return true;
			}
			return false;
		}
		
		/// <summary>
		/// Checks whether the values of the given attributes on the entity match the attributes specified.
		/// </summary>
		/// <param name="entity">The entity.</param>
		/// <param name="attributes">The attributes.</param>
		/// <param name="context">The import context.</param>
		/// <returns>True if the attributes match, otherwise false.</returns>
		public override bool CheckEqualityOnAttributes(ProfileViewType entity, Dictionary<string, string> attributes, ImportContext context)
		{

			IList<string> attributesToIgnore = GetAttributesToIgnoreByUpdate(entity, context);

			if (ExecuteAttributeMerge("ViewUuid", attributesToIgnore))
			{
				if (attributes.ContainsKey("ViewUuid"))
				{
					// Compared as parsed Guids, so differences in letter case in the file do not
					// count as a change.
					if (entity.ViewUuid != XmlConvert.ToGuid(attributes["ViewUuid"]))
					{
						return false;
					}
				}
				else if (entity.ViewUuid != Guid.Empty)
				{
					return false;
				}
			}

			return true;
		}

		/// <summary>
		/// Checks whether the referenced entities match the references specified.
		/// </summary>
		/// <param name="entity">The entity.</param>
		/// <param name="references">The references.</param>
		/// <param name="context">The context used while importing.</param>
		/// <returns>True if the references match, otherwise false.</returns>
		public override ComparisionState CheckEqualityOnReferences(ProfileViewType entity, Dictionary<string, string> references, ImportContext context)
		{


			return ComparisionState.Equal;
		}
		
		/// <summary>
		/// Performs a preliminary check to see if the provided filestream matches the corresponding filestream in the target project.
		/// If this check returns Equal, the filestream match will be assumed.
		/// If the check returns MightBeEqual, a full blown filestream comparison using the reader will be performed.
		/// If this returns Different the filestream is assumed to be different.
		/// It is vital for this method not to modify the reader as it is currently placed an any given filestream.
		/// </summary>
		/// <param name="entity">The entity.</param>
		/// <param name="reader">The reader which may or may not point to filestream contents to be checked.</param>
		/// <param name="context">The context used while importing.</param>
		/// <returns>Equal if obviously equal; MightBeDifferent if a check would need be performed; otherwise Different.</returns>
		public override ComparisionState PerformPreliminaryFileStreamCheck(ProfileViewType entity, XmlReader reader, ImportContext context)
		{
			return ComparisionState.Equal;
		}

		/// <summary>
		/// Checks whether the given filestream matches the filestreams currently saved in the entity.
		/// </summary>
		/// <param name="entity">The entity.</param>
		/// <param name="fileStreamColumnName">The file stream column name which file stream to check.</param>
		/// <param name="reader">The reader pointing at the filestream.</param>
		/// <param name="context">The context.</param>
		/// <returns>True if the filestream matches, otherwise false.</returns>
		public override bool CheckEqualityOnFileStreams(ProfileViewType entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
		{
			

			return true;
		}

		/// <summary>
		/// Gets all attributes and their values in the form of a dictionary, from an xml dictionary.
		/// </summary>
		/// <param name="xmlAttributes">The xml attributes.</param>
		/// <param name="context">The context.</param>
		/// <returns>A dictionary containing attributes and values.</returns>
		public override Dictionary<string, string> GetAttributes(Dictionary<string, string> xmlAttributes, ImportContext context)
		{
			Dictionary<string, string> attributes = new Dictionary<string, string>();

			if (xmlAttributes.ContainsKey("ViewUuid"))
			{
				attributes.Add("ViewUuid", xmlAttributes["ViewUuid"]);
			}
			else
			{
				// The default is written in XmlConvert text form so the later parse in
				// UpdateAttributes and CheckEqualityOnAttributes accepts it.
				attributes.Add("ViewUuid", XmlConvert.ToString(Guid.Empty));
			}
			
			return attributes;

		}
		
		/// <summary>
		/// Gets all references and their values in the form of a dictionary, from an xml dictionary.
		/// </summary>
		/// <param name="xmlReferences">The xml references.</param>
		/// <param name="context">The context.</param>
		/// <returns>A dictionary containing references and values.</returns>
		public override Dictionary<string, string> GetReferences(Dictionary<string, string> xmlReferences, ImportContext context)
		{
			Dictionary<string, string> references = new Dictionary<string, string>();

			
			return references;
		}

		/// <summary>
		/// Reads the child entities (xmi collections) and creates or merges these.
		/// </summary>
		/// <param name="entityIdentifier">The entity's identifier.</param>
		/// <param name="context">The context.</param>
		public override void ReadChildEntities(EntityIdentifier entityIdentifier, ImportContext context)
		{
			
		}

		/// <summary>
		/// Removes the given children.
		/// </summary>
		/// <param name="entityIdentifier">The parent entity identifier.</param>
		/// <param name="context">The context.</param>
		/// <param name="replicationPoint">the replication point of the transaction that currently merges the system.</param>
		public override void RemoveChildren(EntityIdentifier entityIdentifier, ImportContext context, ReplicationPointInformation replicationPoint)
		{
			
		}

		/// <summary>
		/// Tries to the get a value of an attribute or reference in its xml representation.
		/// </summary>
		/// <param name="attributeName">The attribute name.</param>
		/// <param name="attributeValue">The serialized attribute value.</param>
		/// <param name="context">The context.</param>
		/// <param name="value">The parsed attribute value.</param>
		/// <returns>True if the method could process the attribute value, otherwise false.</returns>
		public override bool TryGetValue(string attributeName, string attributeValue, ImportContext context, out object value)
		{
			value = null;
			if (attributeName == "ViewUuid")
			{
				value = XmlConvert.ToGuid(attributeValue);
				return true;
			}
			
			return false;
		}

		/// <summary>
		/// Gets the id of the last revision of the entity.
		/// </summary>
		/// <param name="entity">The entity.</param>
		/// <param name="context">The context used while importing.</param>
		/// <returns>The id of the last revision of the entity.</returns>
		public override long GetLastRevisionId(ProfileViewType entity, ImportContext context)
		{
			// Falls back to the base result when the entity has no revision yet, for example one
			// created outside revision tracking.
			ProfileViewTypeRevision revision = entity.GetLastRevision(context.NHibernateSession);
			if (revision != null)
			{
				return revision.ProfileViewTypeRevisionPointId;
			}
			return base.GetLastRevisionId(entity, context);
		}

		/// <summary>
		/// Initializes the specified import context.
		/// </summary>
		/// <param name="context">The context.</param>
		public override void Initialize(ImportContextBase context)
		{
			// Deleted entities are collected only when merging into an existing project with the
			// import winning every conflict; a new project has no deletions to reconcile.
			if (context.Configuration.ImportMode != ImportMode.NewProject && context.Configuration.ConflictResolutionMode == ConflictResolutionMode.ImportWinsInAllCases)
			{
				foreach (ProfileViewTypeRevision revision in ProfileViewTypeRevisionExtension.GetDeletedEntities((ProfileViewType)null, context.NHibernateSession, context.TargetProjectUuid))
				{
					// Deleted entities have no readable identifiers left, so empty strings stand
					// in for uuid, ouid and cuid and the revision point id carries the identity.
					EntityRevisionImportIdentifier revisionIdentifier = new EntityRevisionImportIdentifier(typeof(ProfileViewType), revision.ProfileViewTypeId, string.Empty, string.Empty, string.Empty, revision.ProfileViewTypeRevisionPointId);
					context.ImportInformation.AddDeletedEntity(revisionIdentifier);
				}
			}
		}

		/// <summary>
		/// Gets all the required reference names of the entity.
		/// </summary>
		/// <param name="context">The context.</param>
		/// <returns>
		/// A Enumerable of reference names.
		/// </returns>
		public override IEnumerable<string> GetReferenceNames(ImportContext context)
		{
			return new List<string>();
		}

		/// <summary>
		/// Gets all attribute names of the entity.
		/// </summary>
		/// <param name="context">The context.</param>
		/// <returns>
		/// A Enumerable of attribute names.
		/// </returns>
		public override IEnumerable<string> GetAttributeNames(ImportContext context)
		{
			yield return "ViewUuid";
			
		}

		/// <summary>
		/// Gets all the single child collection names of the entity.
		/// </summary>
		/// <param name="context">The context.</param>
		/// <returns>
		/// A Enumerable of collection references names.
		/// </returns>
		public override IEnumerable<string> GetSingleChildCollectionNames(ImportContext context)
		{
			return new List<string>();
		}

		/// <summary>
		/// Resets required references - required references may be reset during a merge.
		/// </summary>
		/// <param name="entity">The entity.</param>
		/// <param name="context">The context.</param>
		public override void ResetRequiredReferences(ProfileViewType entity, ImportContext context)
		{
			
		}
		
		/// <summary>
		/// Ensures that all attributes (and default values) for the entity exists.
		/// Will be called prior to other methods executing for a given entity.
		/// </summary>
		/// <param name="attributes">The attributes from the server.</param>
		/// <param name="context">The context.</param>
		public override void EnsureAttributeExists(Dictionary<string, string> attributes, ImportContext context)
		{

			
			base.EnsureAttributeExists(attributes, context);
			
		}
	}
}
