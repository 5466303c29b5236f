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
	/// Import functionality for the ViewCommandType entity.
	/// </summary>
	public class ViewCommandTypeImport : EntityImportBase<ViewCommandType, ImportContext>
	{
		/// <summary>
		/// Update all references of the ViewCommandType entity .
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
		public override RequiredReferencesState UpdateRequiredReferences(ViewCommandType entity, object entityId, string oldId, EntityIdentifier parentEntity, string parentChildPropertyName, Dictionary<string, string> references, XmlReader xmlReader, ElementImportMode elementImportMode, ImportContext context)
		{
			
			
			return RequiredReferencesState.AllReferencesSet;
		}

		
		/// <summary>
		/// Updates all (nonreference) attributes of the entity.
		/// </summary>
		/// <param name="entity">The entity.</param>
		/// <param name="attributes">The attributes.</param>
		/// <param name="context">The import context.</param>
		public override void UpdateAttributes(ViewCommandType entity, Dictionary<string, string> attributes, ImportContext context)
		{
			// The ignore list is fetched once and applied to every attribute below, so an
			// attribute on that list keeps its current database value whatever the file says.
			IList<string> attributesToIgnoreForUpdate = GetAttributesToIgnoreByUpdate(entity, context);

			// Each attribute follows the same rule: present in the file means copy it, absent
			// means reset to the empty default, so a missing attribute clears the stored value
			// rather than leaving it untouched.
			if (ExecuteAttributeMerge("Name", attributesToIgnoreForUpdate))
			{
				if (attributes.ContainsKey("Name"))
				{
					entity.Name = attributes["Name"];
				}
				else
				{
					entity.Name = string.Empty;
				}
			}


			if (ExecuteAttributeMerge("FullyQualifiedName", attributesToIgnoreForUpdate))
			{
				if (attributes.ContainsKey("FullyQualifiedName"))
				{
					entity.FullyQualifiedName = attributes["FullyQualifiedName"];
				}
				else
				{
					entity.FullyQualifiedName = string.Empty;
				}
			}


			if (ExecuteAttributeMerge("Type", attributesToIgnoreForUpdate))
			{
				if (attributes.ContainsKey("Type"))
				{
					entity.Type = attributes["Type"];
				}
				else
				{
					entity.Type = string.Empty;
				}
			}


			// The Guid is parsed with XmlConvert, so a malformed value throws a FormatException
			// here and stops the update of this entity partway, after Name, FullyQualifiedName and
			// Type are already set.
			if (ExecuteAttributeMerge("CommandUuid", attributesToIgnoreForUpdate))
			{
				if (attributes.ContainsKey("CommandUuid"))
				{
					entity.CommandUuid = XmlConvert.ToGuid(attributes["CommandUuid"]);
				}
				else
				{
					// An absent CommandUuid resets to Guid.Empty, matching the default that
					// GetAttributes writes and the empty comparison in CheckEqualityOnAttributes.
					entity.CommandUuid = Guid.Empty;
				}
			}
			
		}

		/// <summary>
		/// Reads references to filestreams from an xml format.
		/// </summary>
		/// <param name="entity">The entity.</param>
		/// <param name="reader">The reader containing the XML.</param>
		/// <param name="context">The context.</param>
		public override void ReadFileStreamReference(ViewCommandType entity, XmlReader reader, ImportContext context)
		{
			
		}

		/// <summary>
		/// Updates a filestream in a entity.
		/// </summary>
		/// <param name="entity">The entity.</param>
		/// <param name="fileStreamColumnName">The file stream column name which file stream to update.</param>
		/// <param name="reader">The reader.</param>
		/// <param name="context">The import context.</param>
		public override void UpdateFileStream(ViewCommandType entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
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
		public override void UpdateReferences(ViewCommandType entity, string oldId, Dictionary<string, string> references, bool removeReferences, ImportContext context)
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

			// Children from any other XML namespace are reported as unknown rather than rejected,
			// so foreign extension elements pass through the merge.
			if (xmlReader.NamespaceURI != context.Configuration.EntitiesNamespace)
			{
				return ChildMergeState.UnknownChild;
			}

			// The type name check runs before the switch, so a child in the entities namespace
			// with no type name throws even though every local name would end as unknown.
			string entityTypeName = this.GetEntityTypeName(xmlReader);
			if (entityTypeName == null)
			{
				throw new ImportException("Child entity must provide a type name.");
			}

			// No child elements are defined for this entity, so every local name falls through to
			// UnknownChild; a new child kind needs its own case here.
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
		public override void SetParent(ViewCommandType entity, object parent, string parentChildPropertyName, ImportContext context)
		{
			// A ViewType parent wins and returns at once, so at most one of ViewType and
			// CommandExtensionViewType is set by a single call.
			if (parent is ViewType && parentChildPropertyName == "CommandTypes")
			{
				entity.ViewType = (ViewType)parent;
				return;
			}
			
			// Any other parent type or property name is ignored silently and leaves both parent
			// links as they were.
			if (parent is CommandExtensionViewType && parentChildPropertyName == "CommandTypes")
			{
				entity.CommandExtensionViewType = (CommandExtensionViewType)parent;
			}

			
		}

		/// <summary>
		/// Indicates whether this entity type supports unique identifiers.
		/// </summary>
		/// <param name="context">The context.</param>
		/// <returns>True if the entity supports uids.</returns>
		public override bool SupportsUniqueIdentifiers(ImportContext context)
		{
			// Returning false tells the merge to match this entity without uuid, ouid or cuid,
			// which is why the identifier getters return null and the setters do nothing.
			return false;
		}
		
		/// <summary>
		/// Sets the Uuid for the entity.
		/// </summary>
		/// <param name="entity">The entity.</param>
		/// <param name="uuid">The uuid.</param>
		/// <param name="context">The context.</param>
		public override void SetUuid(ViewCommandType entity, string uuid, ImportContext context)
		{
			
		}
			
		/// <summary>
		/// Gets the Uuid for the entity, which may be null if the entity does not support uids.
		/// </summary>
		/// <param name="entity">The entity.</param>
		/// <param name="context">The context.</param>
		/// <returns>The uuid, if it exists.</returns>
		public override string GetUuid(ViewCommandType entity, ImportContext context)
		{
			return null;
		}
		
		/// <summary>
		/// Sets the Ouid for the entity.
		/// </summary>
		/// <param name="entity">The entity.</param>
		/// <param name="ouid">The ouid.</param>
		/// <param name="context">The context.</param>
		public override void SetOuid(ViewCommandType entity, string ouid, ImportContext context)
		{
			
		}

		/// <summary>
		/// Gets the Ouid for the entity, which may be null if the entity does not support ouids.
		/// </summary>
		/// <param name="entity">The entity.</param>
		/// <param name="context">The context.</param>
		/// <returns>The ouid, if it exists.</returns>
		public override string GetOuid(ViewCommandType entity, ImportContext context)
		{
			return null;
		}
		
		/// <summary>
		/// Sets the Cuid for the entity.
		/// </summary>
		/// <param name="entity">The entity.</param>
		/// <param name="cuid">The cuid.</param>
		/// <param name="context">The context.</param>
		public override void SetCuid(ViewCommandType entity, string cuid, ImportContext context)
		{
			
		}

		/// <summary>
		/// Gets the Cuid for the entity, which may be null if the entity does not support cuids.
		/// </summary>
		/// <param name="entity">The entity.</param>
		/// <param name="context">The context.</param>
		/// <returns>The cuid, if it exists.</returns>
		public override string GetCuid(ViewCommandType entity, ImportContext context)
		{
			return null;
		}
		
		/// <summary>
		/// Sets whether this entity is a stub or not.
		/// If not set the default is false.
		/// </summary>
		/// <param name="entity">The entity.</param>
		/// <param name="value">Whether the entity should be a stub or not.</param>
		/// <param name="context">The context.</param>
		public override void SetIsStub(ViewCommandType entity, bool value, ImportContext context)
		{
		}
		
		/// <summary>
		/// Checks whether the given local name is the name of an XMI sub element of the ViewCommandType entity.
		/// </summary>
		/// <param name="localName">The local name.</param>
		/// <param name="context">The context.</param>
		/// <returns>True if the given local name is the name of an XMI sub element of the ViewCommandType entity.</returns>
		public override bool IsXmiChildElement(string localName, ImportContext context)
		{
			return false;
		}
		
		/// <summary>
		/// Checks whether the values of the given attributes on the entity match the attributes specified.
		/// </summary>
		/// <param name="entity">The entity.</param>
		/// <param name="attributes">The attributes.</param>
		/// <param name="context">The import context.</param>
		/// <returns>True if the attributes match, otherwise false.</returns>
		public override bool CheckEqualityOnAttributes(ViewCommandType entity, Dictionary<string, string> attributes, ImportContext context)
		{

			// Uses the same ignore list as UpdateAttributes so that an ignored attribute can never
			// make an entity look different and trigger a pointless update.
			IList<string> attributesToIgnore = GetAttributesToIgnoreByUpdate(entity, context);

			if (ExecuteAttributeMerge("Name", attributesToIgnore))
			{
				if (attributes.ContainsKey("Name"))
				{
					// Strings are compared with ordinal equality, so a value differing only in
					// case or surrounding whitespace counts as a change.
					if (entity.Name != attributes["Name"])
					{
						return false;
					}
				}
				else if (entity.Name != string.Empty)
				{
					return false;
				}
			}
			
			if (ExecuteAttributeMerge("FullyQualifiedName", attributesToIgnore))
			{
				if (attributes.ContainsKey("FullyQualifiedName"))
				{
					if (entity.FullyQualifiedName != attributes["FullyQualifiedName"])
					{
						return false;
					}
				}
				else if (entity.FullyQualifiedName != string.Empty)
				{
					return false;
				}
			}
			
			if (ExecuteAttributeMerge("Type", attributesToIgnore))
			{
				if (attributes.ContainsKey("Type"))
				{
					if (entity.Type != attributes["Type"])
					{
						return false;
					}
				}
				else if (entity.Type != string.Empty)
				{
					return false;
				}
			}
			
			if (ExecuteAttributeMerge("CommandUuid", attributesToIgnore))
			{
				if (attributes.ContainsKey("CommandUuid"))
				{
					// Comparing parsed Guids rather than strings means formatting differences such
					// as letter case in the file do not count as a change.
					if (entity.CommandUuid != XmlConvert.ToGuid(attributes["CommandUuid"]))
					{
						return false;
					}
				}
				else if (entity.CommandUuid != Guid.Empty)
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
		public override ComparisionState CheckEqualityOnReferences(ViewCommandType entity, Dictionary<string, string> references, ImportContext context)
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
		public override ComparisionState PerformPreliminaryFileStreamCheck(ViewCommandType entity, XmlReader reader, ImportContext context)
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
		public override bool CheckEqualityOnFileStreams(ViewCommandType entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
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
			// Every known attribute is always present in the result, filled with its empty default
			// when the file omits it, so later steps can index the dictionary without checking
			// keys.
			Dictionary<string, string> attributes = new Dictionary<string, string>();

			if (xmlAttributes.ContainsKey("Name"))
			{
				attributes.Add("Name", xmlAttributes["Name"]);
			}
			else
			{
				attributes.Add("Name", string.Empty);
			}

			if (xmlAttributes.ContainsKey("FullyQualifiedName"))
			{
				attributes.Add("FullyQualifiedName", xmlAttributes["FullyQualifiedName"]);
			}
			else
			{
				attributes.Add("FullyQualifiedName", string.Empty);
			}

			if (xmlAttributes.ContainsKey("Type"))
			{
				attributes.Add("Type", xmlAttributes["Type"]);
			}
			else
			{
				attributes.Add("Type", string.Empty);
			}

			if (xmlAttributes.ContainsKey("CommandUuid"))
			{
				attributes.Add("CommandUuid", xmlAttributes["CommandUuid"]);
			}
			else
			{
				// The empty Guid is stored in its XmlConvert text form so that the later
				// XmlConvert.ToGuid parse of this default succeeds.
				attributes.Add("CommandUuid", XmlConvert.ToString(Guid.Empty));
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
			if (attributeName == "Name")
			{
				value = attributeValue;
				return true;
			}
			
			if (attributeName == "FullyQualifiedName")
			{
				value = attributeValue;
				return true;
			}
			
			if (attributeName == "Type")
			{
				value = attributeValue;
				return true;
			}
			
			// Only CommandUuid is parsed; the string attributes are passed through unchanged. A
			// malformed Guid throws instead of returning false.
			if (attributeName == "CommandUuid")
			{
				value = XmlConvert.ToGuid(attributeValue);
				return true;
			}
			
			// False means the name is not an attribute of this entity, leaving value null.
			return false;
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
			// The order and names here must match the keys used in GetAttributes and
			// UpdateAttributes.
			yield return "Name";
			yield return "FullyQualifiedName";
			yield return "Type";
			yield return "CommandUuid";
			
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
		public override void ResetRequiredReferences(ViewCommandType entity, ImportContext context)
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
