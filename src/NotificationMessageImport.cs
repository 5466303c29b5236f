namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
  using Ixtevo.Objectif.Components.EntityComponent.Entities;
  using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
  using System.Collections.Generic;
  using System.Xml;

  /// <summary>
  /// Implementation for importing entities of type "NotificationMessage" from XML.
  /// </summary>
  public class NotificationMessageImport : EntityImportBase<NotificationMessage, ImportContext>
  {
    #region Update entity

    /// <summary>
    /// Update the required references of the specified entity. Overwrites the base method.
    /// Required references will always be set.
    /// </summary>
    /// <param name="entity">Entity.</param>
    /// <param name="entityId">Id of the entity as stated in XML or Unique Identifier if Ids are unsupported.</param>
    /// <param name="oldId">The old Id.</param>
    /// <param name="parentEntity">Parent entity.</param>
    /// <param name="parentChildPropertyName">Parent child property name.</param>
    /// <param name="references">References of the specified entity as stated in XML.</param>
    /// <param name="xmlReader">XmlReader pointing to the entity.</param>
    /// <param name="elementImportMode">Element import mode of this entity.</param>
    /// <param name="context">Import Context.</param>
    /// <returns>True if all required references could be updated, false otherwise.</returns>
    public override RequiredReferencesState UpdateRequiredReferences(NotificationMessage entity, object entityId, string oldId, EntityIdentifier parentEntity, string parentChildPropertyName, Dictionary<string, string> references, XmlReader xmlReader, ElementImportMode elementImportMode, ImportContext context)
    {
      // NotificationMessage carries no required references of its own, so the result depends only
      // on the Message import. Incomplete is passed through so that the base logic can defer this
      // entity until the referenced data has been imported.
      if (context.MessageImportInstance.UpdateRequiredReferences(entity, entityId, oldId, parentEntity, parentChildPropertyName, references, xmlReader, elementImportMode, context) == RequiredReferencesState.Incomplete)
      {
        return RequiredReferencesState.Incomplete;
      }

      // Any state other than Incomplete becomes Complete, which keeps the result to the two values
      // this type reports.
      return RequiredReferencesState.Complete;
    }

    /// <summary>
    /// Updates the attributes of the specified entity. Overwrites the base method.
    /// </summary>
    /// <param name="entity">Entity.</param>
    /// <param name="attributes">Attributes of the entity as stated in XML.</param>
    /// <param name="context">The import context.</param>
    public override void UpdateAttributes(NotificationMessage entity, Dictionary<string, string> attributes, ImportContext context)
    {
      // Every attribute of a NotificationMessage is stored on its Message part, so the Message
      // import writes them and this type adds no attribute of its own.
      context.MessageImportInstance.UpdateAttributes(entity, attributes, context);
    }

    /// <summary>
    /// Reads the xmi reference of a filestream from the reader and sets the <see cref="ImportContext.FileStreamReferenceContext"/> accordingly.
    /// </summary>
    /// <param name="entity">Entity.</param>
    /// <param name="reader">XmlReader pointing to an entity.</param>
    /// <param name="context">Import context.</param>
    public override void ReadFileStreamReference(NotificationMessage entity, XmlReader reader, ImportContext context)
    {
      // A NotificationMessage has no file streams of its own; the reference is read through the
      // Message import so that FileStreamReferenceContext is set the same way as for a plain
      // Message.
      context.MessageImportInstance.ReadFileStreamReference(entity, reader, context);
    }

    /// <summary>
    /// Updates the filestreams in the XML content. Overwrites the base method.
    /// </summary>
    /// <param name="entity">Entity.</param>
    /// <param name="fileStreamColumnName">Name of filestream column.</param>
    /// <param name="reader">XmlReader pointing the the content of a file stream.</param>
    /// <param name="context">Import context.</param>
    public override void UpdateFileStream(NotificationMessage entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
    {
      // File stream content is stored on the Message part, so the column name is passed on
      // unchanged.
      context.MessageImportInstance.UpdateFileStream(entity, fileStreamColumnName, reader, context);
    }

    /// <summary>
    /// Updates the children of this entity. Overwrites the base method.
    /// </summary>
    /// <remarks>
    /// This method is invoked recursively and enables the implementer to update children after the parent was updated.
    /// </remarks>
    /// <param name="entity">Entity.</param>
    /// <param name="oldId">The old Id.</param>
    /// <param name="references">References.</param>
    /// <param name="removeReferences">If set to <c>true</c> any reference not contained in <c>references</c> will be removed from entity. </param>
    /// <param name="context">Import context.</param>
    public override void UpdateReferences(NotificationMessage entity, string oldId, Dictionary<string, string> references, bool removeReferences, ImportContext context)
    {
      // Non-required references and children belong to the Message part, so removeReferences keeps
      // its meaning from the Message import.
      context.MessageImportInstance.UpdateReferences(entity, oldId, references, removeReferences, context);
    }

    /// <summary>
    /// Merges a child element into this entity. Overwrites the base method.
    /// </summary>
    /// <param name="xmlReader">The xml reader that points to the child xml element in the psf.</param>
    /// <param name="entityIdentifier">The identifier of the owning entity.</param>
    /// <param name="xmiId">The xmi id of the child element (if it has one).</param>
    /// <param name="uuid">Uuid of this entity.</param>
    /// <param name="ouid">Ouid of this entity.</param>
    /// <param name="cuid">Cuid of this entity.</param>
    /// <param name="context">The context.</param>
    /// <param name="parentImportMode">The parent import mode.</param>
    /// <returns>The information whether the analyzed XML element is empty etc.</returns>
    public override ChildMergeState MergeChildElement(XmlReader xmlReader, EntityIdentifier entityIdentifier, string xmiId, string uuid, string ouid, string cuid, ImportContext context, ElementImportMode parentImportMode)
    {
      // The Message import gets the child element first, so that children declared on Message are
      // merged before this type looks at the element.
      ChildMergeState messageImportInstanceMergeState = context.MessageImportInstance.MergeChildElement(xmlReader, entityIdentifier, xmiId, uuid, ouid, cuid, context, parentImportMode);
      // Empty and Finished mean the Message import has consumed the element; reading it again here
      // would process the same XML twice.
      if (messageImportInstanceMergeState == ChildMergeState.Empty || messageImportInstanceMergeState == ChildMergeState.Finished)
      {
        return messageImportInstanceMergeState;
      }

      // Elements from other namespaces are left to the caller by returning NotHandled, so this
      // type never consumes foreign XML.
      if (xmlReader.NamespaceURI != context.Configuration.EntitiesNamespace)
      {
        // we only handle Entities children here.
        return ChildMergeState.NotHandled;
      }

      // A child in the entities namespace without a type name cannot be matched to any importer,
      // so it is treated as malformed input and the import stops.
      string entityName = GetEntityTypeName(xmlReader);
      if (entityName == null)
      {
        throw new ImportException("Child entity must provide a type name.");
      }

      // NotificationMessage declares no child collections beyond those of Message, so a named
      // entity child is still reported as not handled.
      return ChildMergeState.NotHandled;
    }

    /// <summary>
    /// Sets the parent of this entity. Overwrites the base method.
    /// </summary>
    /// <param name="entity">Entity.</param>
    /// <param name="parent">Parent entity.</param>
    /// <param name="parentChildPropertyName">The name, i.e., XML name, of the property that represents the parent's child property holding entity.</param>
    /// <param name="context">Import context.</param>
    public override void SetParent(NotificationMessage entity, object parent, string parentChildPropertyName, ImportContext context)
    {
      // The parent link is stored on the Message part, so the parent type and property name are
      // checked by the Message import.
      context.MessageImportInstance.SetParent(entity, parent, parentChildPropertyName, context);
    }

    /// <summary>
    /// Returns whether this entity possesses unique identifiers.
    /// </summary>
    /// <param name="context">Import context.</param>
    /// <returns>True if unique identifiers are supported.</returns>
    public override bool SupportsUniqueIdentifiers(ImportContext context)
    {
      // Identifier support follows Message, which keeps Uuid, Ouid and Cuid handling in line with
      // the get and set calls below.
      return context.MessageImportInstance.SupportsUniqueIdentifiers(context);
    }

    /// <summary>
    /// Sets the Uuid of this element.
    /// </summary>
    /// <param name="entity">Entity.</param>
    /// <param name="uuid">The String representation of the Uuid.</param>
    /// <param name="context">Import context.</param>
    public override void SetUuid(NotificationMessage entity, string uuid, ImportContext context)
    {
      // The Uuid lives on the Message part, and the Message import parses and stores the string.
      context.MessageImportInstance.SetUuid(entity, uuid, context);
    }

    /// <summary>
    /// Returns the Uuid of this element.
    /// </summary>
    /// <param name="entity">Entity.</param>
    /// <param name="context">Import context.</param>
    /// <returns>The Uuid of this entity.</returns>
    public override string GetUuid(NotificationMessage entity, ImportContext context)
    {
      return context.MessageImportInstance.GetUuid(entity, context);
    }

    /// <summary>
    /// Sets the Ouid of this element.
    /// </summary>
    /// <param name="entity">Entity.</param>
    /// <param name="ouid">The String representation of the Ouid.</param>
    /// <param name="context">Import context.</param>
    public override void SetOuid(NotificationMessage entity, string ouid, ImportContext context)
    {
      context.MessageImportInstance.SetOuid(entity, ouid, context);
    }

    /// <summary>
    /// Returns the Ouid of this element.
    /// </summary>
    /// <param name="entity">Entity.</param>
    /// <param name="context">Import context.</param>
    /// <returns>The Ouid of this entity.</returns>
    public override string GetOuid(NotificationMessage entity, ImportContext context)
    {
      return context.MessageImportInstance.GetOuid(entity, context);
    }

    /// <summary>
    /// Sets the Cuid of this element.
    /// </summary>
    /// <param name="entity">Entity.</param>
    /// <param name="cuid">The String representation of the Cuid.</param>
    /// <param name="context">Import context.</param>
    public override void SetCuid(NotificationMessage entity, string cuid, ImportContext context)
    {
      context.MessageImportInstance.SetCuid(entity, cuid, context);
    }

    /// <summary>
    /// Returns the Cuid of this element.
    /// </summary>
    /// <param name="entity">Entity.</param>
    /// <param name="context">Import context.</param>
    /// <returns>The Cuid of this entity.</returns>
    public override string GetCuid(NotificationMessage entity, ImportContext context)
    {
      return context.MessageImportInstance.GetCuid(entity, context);
    }

    /// <summary>
    /// Sets the IsStub value of the provided entity.
    ///  Overwrites the base method.
    /// </summary>
    /// <param name="entity"> The entity.</param>
    /// <param name="value"> Value.</param>
    /// <param name="context"> The context.</param>
    public override void SetIsStub(NotificationMessage entity, bool value, ImportContext context)
    {
      // The stub flag is stored on the Message part, so a NotificationMessage becomes a stub
      // exactly as a Message would.
      context.MessageImportInstance.SetIsStub(entity, value, context);
    }

    #endregion Update Entity

    #region Utility methods

    /// <summary>
    /// Checks whether the specified localName is the name of an XMI child element of this entity's type.
    /// </summary>
    /// <param name="localName">Local name of the XML element.</param>
    /// <param name="context">The context.</param>
    /// <returns> True if the localName represents an XMI child element.</returns>
    public override bool IsXmiChildElement(string localName, ImportContext context)
    {
      // Only XMI child element names known to Message are recognised; this type adds no names of
      // its own.
      if (context.MessageImportInstance.IsXmiChildElement(localName, context))
      {
        return true;
      }

      return false;
    }

    /// <summary>
    /// Checks whether the attributes of the entity and the XmlReader are equal. Overwrites the base method.
    /// </summary>
    /// <param name="entity">Entity.</param>
    /// <param name="attributes">Attributes contained in Xml.</param>
    /// <param name="context">Import context.</param>
    /// <returns>True if all attributes are equal, false otherwise.</returns>
    public override bool CheckEqualityOnAttributes(NotificationMessage entity, Dictionary<string, string> attributes, ImportContext context)
    {
      // Equality depends only on the Message attributes, because NotificationMessage declares none
      // of its own.
      if (!context.MessageImportInstance.CheckEqualityOnAttributes(entity, attributes, context))
      {
        return false;
      }

      return true;
    }

    /// <summary>
    /// Checks whether the references of the entity and the XmlReader are equal. Overwrite the base method.
    /// </summary>
    /// <param name="entity">Entity to examine.</param>
    /// <param name="references">Reference contain in Xml.</param>
    /// <param name="context">Import context.</param>
    /// <returns>True if all references are equal, false otherwise.</returns>
    public override ComparisionState CheckEqualityOnReferences(NotificationMessage entity, Dictionary<string, string> references, ImportContext context)
    {
      // NotEqual and CantEvaluate are passed back unchanged, so the caller can tell a real
      // difference from a reference that cannot be resolved yet.
      ComparisionState messageImportInstanceReferencEquality = context.MessageImportInstance.CheckEqualityOnReferences(entity, references, context);
      if (messageImportInstanceReferencEquality != ComparisionState.Equal)
      {
        return messageImportInstanceReferencEquality;
      }

      return ComparisionState.Equal;
    }

    /// <summary>
    /// Checks whether the filestreams of the entity and the XmlReader are equal. Overwrites the base method.
    /// </summary>
    /// <param name="entity">Entity to examine.</param>
    /// <param name="reader">XmlReader containing Xml data for this entity.</param>
    /// <param name="context">Import context.</param>
    /// <returns>True if the filestreams are equal, false otherwise.</returns>
    public override ComparisionState PerformPreliminaryFileStreamCheck(NotificationMessage entity, XmlReader reader, ImportContext context)
    {
      // A non-Equal result from the Message check is passed back unchanged so the caller can act
      // on it.
      ComparisionState messageImportInstance = context.MessageImportInstance.PerformPreliminaryFileStreamCheck(entity, reader, context);
      if (messageImportInstance != ComparisionState.Equal)
      {
        return messageImportInstance;
      }

      return ComparisionState.Equal;
    }

    /// <summary>
    /// Checks whether the filestreams of the entity and the XmlReader are equal. Overwrites the base method.
    /// </summary>
    /// <param name="entity">Entity.</param>
    /// <param name="fileStreamColumnName">Column name of the filestream.</param>
    /// <param name="reader">XmlReader pointing to the filestream.</param>
    /// <param name="context">Import context.</param>
    /// <returns>True if the filestream are equal, false otherwise.</returns>
    public override bool CheckEqualityOnFileStreams(NotificationMessage entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
    {
      // Equality of file streams depends only on the Message streams.
      if (!context.MessageImportInstance.CheckEqualityOnFileStreams(entity, fileStreamColumnName, reader, context))
      {
        return false;
      }

      return true;
    }

    /// <summary>
    /// Returns a mapping of an XML attribute names to values that are defined in this entity type.
    /// </summary>
    /// <param name="xmlAttributes">Xml attribute names and values.</param>
    /// <param name="context">Import context.</param>
    /// <returns>All attributes.</returns>
    public override Dictionary<string, string> GetAttributes(Dictionary<string, string> xmlAttributes, ImportContext context)
    {
      // A new dictionary is built so the caller never holds the instance returned by the Message
      // import. Add throws on a duplicate key; that cannot happen while Message is the only
      // source.
      Dictionary<string, string> attributes = new Dictionary<string, string>();
      foreach (KeyValuePair<string, string> item in context.MessageImportInstance.GetAttributes(xmlAttributes, context))
      {
        attributes.Add(item.Key, item.Value);
      }

      return attributes;
    }

    /// <summary>
    /// Returns a mapping of an XML reference names to values that are defined in this entity type.
    /// </summary>
    /// <param name="xmlReferences">Xml reference names and values.</param>
    /// <param name="context">Import context.</param>
    /// <returns>All references with their value.</returns>
    public override Dictionary<string, string> GetReferences(Dictionary<string, string> xmlReferences, ImportContext context)
    {
      // Only references known to Message are kept; any other name found in the XML is dropped.
      Dictionary<string, string> references = new Dictionary<string, string>();
      foreach (KeyValuePair<string, string> item in context.MessageImportInstance.GetReferences(xmlReferences, context))
      {
        references.Add(item.Key, item.Value);
      }

      return references;
    }

    /// <summary>
    /// Reads and merges import entities of the child collections.
    /// </summary>
    /// <param name="entityIdentifier">The identifier of the parent entity.</param>
    /// <param name="context">The context.</param>
    public override void ReadChildEntities(EntityIdentifier entityIdentifier, ImportContext context)
    {
      // Child collections belong to Message, so they are read and merged through the Message
      // import.
      context.MessageImportInstance.ReadChildEntities(entityIdentifier, context);
    }

    /// <summary>
    /// Removes children that are not part of this replication point to enforce consistency during partial imports.
    /// </summary>
    /// <param name="entityIdentifier">The identifier of the parent entity.</param>
    /// <param name="context">The context.</param>
    /// <param name="replicationPoint">The current replication point.</param>
    public override void RemoveChildren(EntityIdentifier entityIdentifier, ImportContext context, ReplicationPointInformation replicationPoint)
    {
      // Children are removed per replication point through the Message import, so partial imports
      // treat NotificationMessage children the same as Message children.
      context.MessageImportInstance.RemoveChildren(entityIdentifier, context, replicationPoint);
    }

    /// <summary>
    /// Returns the value of the specified attribute name and value as strongly typed object.
    /// </summary>
    /// <param name="attributeName">Attribute name.</param>
    /// <param name="attributeValue">Attribute value.</param>
    /// <param name="context">Import context.</param>
    /// <param name="value">Attribute value as stronly typed object.</param>
    /// <returns>True if value could be found, false otherwise.</returns>
    public override bool TryGetValue(string attributeName, string attributeValue, ImportContext context, out object value)
    {
      value = null;
      // The Message import assigns the out value; a name it does not know leaves the result false.
      if (context.MessageImportInstance.TryGetValue(attributeName, attributeValue, context, out value))
      {
        return true;
      }

      return false;
    }

    /// <summary>
    /// Returns the reference names of this entity type. For entity methods.
    /// </summary>
    /// <param name="context">Import context.</param>
    /// <returns>All reference names.</returns>
    public override IEnumerable<string> GetReferenceNames(ImportContext context)
    {
      // The names are yielded lazily, so the Message import is called only when the caller starts
      // to enumerate.
      foreach (string name in context.MessageImportInstance.GetReferenceNames(context))
      {
        yield return name;
      }
    }

    /// <summary>
    /// Returns the attribute names of this entity type.
    /// </summary>
    /// <param name="context">Import context.</param>
    /// <returns>All attribute names.</returns>
    public override IEnumerable<string> GetAttributeNames(ImportContext context)
    {
      foreach (string name in context.MessageImportInstance.GetAttributeNames(context))
      {
        yield return name;
      }
    }

    /// <summary>
    /// Returns the names of all single child collections.
    /// </summary>
    /// <param name="context">Import context.</param>
    /// <returns>All single child collection names.</returns>
    public override IEnumerable<string> GetSingleChildCollectionNames(ImportContext context)
    {
      foreach (string name in context.MessageImportInstance.GetSingleChildCollectionNames(context))
      {
        yield return name;
      }
    }

    /// <summary>
    /// Resets the required references of the provided entity.
    /// </summary>
    /// <param name="entity">Entity.</param>
    /// <param name="context">Import context.</param>
    public override void ResetRequiredReferences(NotificationMessage entity, ImportContext context)
    {
      // The reset goes through the Message import, because that is where the required references
      // of a NotificationMessage are stored.
      context.MessageImportInstance.ResetRequiredReferences(entity, context);
    }

    /// <summary>
    /// Ensures that an attribute dictionary has all required entries with default value. Works implicitly on the passed dictionary.
    /// </summary>
    /// <param name="attributes">Attributes.</param>
    /// <param name="context">Import context.</param>
    public override void EnsureAttributeExists(Dictionary<string, string> attributes, ImportContext context)
    {
      // No attributes beyond the base defaults are enforced, because the attributes belong to
      // Message.
      base.EnsureAttributeExists(attributes, context);
    }

    #endregion Utility methods
  }
}
