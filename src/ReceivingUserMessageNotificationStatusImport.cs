namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
  using Ixtevo.Objectif.Components.EntityComponent.Entities;
  using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
  using System.Collections.Generic;
  using System.Xml;

  /// <summary>
  /// Implementation for importing entities of type "ReceivingUserMessageNotificationStatus" from XML.
  /// </summary>
  public class ReceivingUserMessageNotificationStatusImport : EntityImportBase<ReceivingUserMessageNotificationStatus, ImportContext>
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
    public override RequiredReferencesState UpdateRequiredReferences(ReceivingUserMessageNotificationStatus entity, object entityId, string oldId, EntityIdentifier parentEntity, string parentChildPropertyName, Dictionary<string, string> references, XmlReader xmlReader, ElementImportMode elementImportMode, ImportContext context)
    {
      // If the XML has no ReceivedByUser reference, the value stays null and the stored user is
      // cleared below.
      DatabaseUser xmiReceivedByUser = null;

      if (references.ContainsKey("ReceivedByUser"))
      {
        string xmiReceivedByUserRef = references["ReceivedByUser"];

        // For an invalid reference the result is still Complete, so the entity is not deferred.
        // ReceivedByUser is then left as it was, because the assignment below is skipped.
        if (!CheckReferenceIsValid(entity, entityId, oldId, xmiReceivedByUserRef, parentEntity, references, context))
        {
          return RequiredReferencesState.Complete;
        }

        // The XML carries the user's old id, and it has to be mapped to the user entity created
        // during this import.
        xmiReceivedByUser = context.DatabaseUserImportInstance.QueryNewEntityForOldId(xmiReceivedByUserRef, context);
        // A null result means the user has not been imported yet. The entity is queued under that
        // user reference and imported again once the user exists.
        if (xmiReceivedByUser == null)
        {
          // handle later
          context.AddDependentUnsavedEntity(xmiReceivedByUserRef, oldId, parentEntity, parentChildPropertyName, elementImportMode, xmlReader);
          // Incomplete tells the caller not to save the entity yet, because its required reference
          // is still missing.
          return RequiredReferencesState.Incomplete;
        }
        else
        {
          // The user has been resolved, so any earlier deferred entry for this entity is removed.
          // Without this it would be processed a second time.
          context.RemoveDependentUnsavedEntityIfExists(xmiReceivedByUserRef, oldId, parentEntity, xmlReader);
        }
      }

      // Required reference; may be null!
      entity.ReceivedByUser = xmiReceivedByUser;

      // This is reached both when the user was resolved and when the reference is absent; in the
      // second case ReceivedByUser has been set to null.
      return RequiredReferencesState.Complete;
    }

    /// <summary>
    /// Updates the attributes of the specified entity. Overwrites the base method.
    /// </summary>
    /// <param name="entity">Entity.</param>
    /// <param name="attributes">Attributes of the entity as stated in XML.</param>
    /// <param name="context">The import context.</param>
    public override void UpdateAttributes(ReceivingUserMessageNotificationStatus entity, Dictionary<string, string> attributes, ImportContext context)
    {
      // Attributes on this list are not merged, so the stored values stay as they are.
      IList<string> attributesIgnoreUpdateList = GetAttributesToIgnoreByUpdate(entity, context);

      // A missing WasReceived attribute resets the flag to false instead of keeping the stored
      // value, so that absence in the XML means false. CheckEqualityOnAttributes follows the same
      // rule.
      if (ExecuteAttributeMerge("WasReceived", attributesIgnoreUpdateList))
      {
        if (attributes.ContainsKey("WasReceived"))
        {
          // XmlConvert.ToBoolean accepts only "true", "false", "1" and "0", with surrounding
          // whitespace allowed; any other text throws a FormatException.
          entity.WasReceived = XmlConvert.ToBoolean(attributes["WasReceived"]);
        }
        else
        {
          entity.WasReceived = false;
        }
      }
      // WasRead follows the same rule: a missing attribute means false.
      if (ExecuteAttributeMerge("WasRead", attributesIgnoreUpdateList))
      {
        if (attributes.ContainsKey("WasRead"))
        {
          entity.WasRead = XmlConvert.ToBoolean(attributes["WasRead"]);
        }
        else
        {
          entity.WasRead = false;
        }
      }
      // WasNotifiedExternally follows the same rule: a missing attribute means false.
      if (ExecuteAttributeMerge("WasNotifiedExternally", attributesIgnoreUpdateList))
      {
        if (attributes.ContainsKey("WasNotifiedExternally"))
        {
          entity.WasNotifiedExternally = XmlConvert.ToBoolean(attributes["WasNotifiedExternally"]);
        }
        else
        {
          entity.WasNotifiedExternally = false;
        }
      }
    }

    /// <summary>
    /// Reads the xmi reference of a filestream from the reader and sets the <see cref="ImportContext.FileStreamReferenceContext"/> accordingly.
    /// </summary>
    /// <param name="entity">Entity.</param>
    /// <param name="reader">XmlReader pointing to an entity.</param>
    /// <param name="context">Import context.</param>
    public override void ReadFileStreamReference(ReceivingUserMessageNotificationStatus entity, XmlReader reader, ImportContext context)
    {
    }

    /// <summary>
    /// Updates the filestreams in the XML content. Overwrites the base method.
    /// </summary>
    /// <param name="entity">Entity.</param>
    /// <param name="fileStreamColumnName">Name of filestream column.</param>
    /// <param name="reader">XmlReader pointing the the content of a file stream.</param>
    /// <param name="context">Import context.</param>
    public override void UpdateFileStream(ReceivingUserMessageNotificationStatus entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
    {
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
    public override void UpdateReferences(ReceivingUserMessageNotificationStatus entity, string oldId, Dictionary<string, string> references, bool removeReferences, ImportContext context)
    {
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
      // Only elements in the entities namespace are examined; any other element is left to the
      // caller.
      if (xmlReader.NamespaceURI != context.Configuration.EntitiesNamespace)
      {
        // we only handle Entities children here.
        return ChildMergeState.NotHandled;
      }

      // A child entity without a type name is malformed, and the import stops with an exception.
      string entityName = GetEntityTypeName(xmlReader);
      if (entityName == null)
      {
        throw new ImportException("Child entity must provide a type name.");
      }

      // This type has no child collections, so even a valid child element is reported as not
      // handled.
      return ChildMergeState.NotHandled;
    }

    /// <summary>
    /// Sets the parent of this entity. Overwrites the base method.
    /// </summary>
    /// <param name="entity">Entity.</param>
    /// <param name="parent">Parent entity.</param>
    /// <param name="parentChildPropertyName">The name, i.e., XML name, of the property that represents the parent's child property holding entity.</param>
    /// <param name="context">Import context.</param>
    public override void SetParent(ReceivingUserMessageNotificationStatus entity, object parent, string parentChildPropertyName, ImportContext context)
    {
      // The Message link is set only when the parent is a Message and the property name matches
      // exactly. Any other parent leaves entity.Message unchanged, with no error.
      if (parent is Message && parentChildPropertyName == "ReceivingUserMessageNotificationStatus")
      {
        entity.Message = (Message)parent;
      }
    }

    /// <summary>
    /// Returns whether this entity possesses unique identifiers.
    /// </summary>
    /// <param name="context">Import context.</param>
    /// <returns>True if unique identifiers are supported.</returns>
    public override bool SupportsUniqueIdentifiers(ImportContext context)
    {
      return true;
    }

    /// <summary>
    /// Sets the Uuid of this element.
    /// </summary>
    /// <param name="entity">Entity.</param>
    /// <param name="uuid">The String representation of the Uuid.</param>
    /// <param name="context">Import context.</param>
    public override void SetUuid(ReceivingUserMessageNotificationStatus entity, string uuid, ImportContext context)
    {
      // XmlConvert.ToGuid throws a FormatException if the string is not a valid GUID; the same
      // applies to Ouid and Cuid below.
      entity.Uuid = XmlConvert.ToGuid(uuid);
    }

    /// <summary>
    /// Returns the Uuid of this element.
    /// </summary>
    /// <param name="entity">Entity.</param>
    /// <param name="context">Import context.</param>
    /// <returns>The Uuid of this entity.</returns>
    public override string GetUuid(ReceivingUserMessageNotificationStatus entity, ImportContext context)
    {
      // XmlConvert.ToString gives the format that ToGuid reads back, so the value round-trips
      // through SetUuid.
      return XmlConvert.ToString(entity.Uuid);
    }

    /// <summary>
    /// Sets the Ouid of this element.
    /// </summary>
    /// <param name="entity">Entity.</param>
    /// <param name="ouid">The String representation of the Ouid.</param>
    /// <param name="context">Import context.</param>
    public override void SetOuid(ReceivingUserMessageNotificationStatus entity, string ouid, ImportContext context)
    {
      entity.Ouid = XmlConvert.ToGuid(ouid);
    }

    /// <summary>
    /// Returns the Ouid of this element.
    /// </summary>
    /// <param name="entity">Entity.</param>
    /// <param name="context">Import context.</param>
    /// <returns>The Ouid of this entity.</returns>
    public override string GetOuid(ReceivingUserMessageNotificationStatus entity, ImportContext context)
    {
      return XmlConvert.ToString(entity.Ouid);
    }

    /// <summary>
    /// Sets the Cuid of this element.
    /// </summary>
    /// <param name="entity">Entity.</param>
    /// <param name="cuid">The String representation of the Cuid.</param>
    /// <param name="context">Import context.</param>
    public override void SetCuid(ReceivingUserMessageNotificationStatus entity, string cuid, ImportContext context)
    {
      entity.Cuid = XmlConvert.ToGuid(cuid);
    }

    /// <summary>
    /// Returns the Cuid of this element.
    /// </summary>
    /// <param name="entity">Entity.</param>
    /// <param name="context">Import context.</param>
    /// <returns>The Cuid of this entity.</returns>
    public override string GetCuid(ReceivingUserMessageNotificationStatus entity, ImportContext context)
    {
      return XmlConvert.ToString(entity.Cuid);
    }

    /// <summary>
    /// Sets the IsStub value of the provided entity.
    ///  Overwrites the base method.
    /// </summary>
    /// <param name="entity"> The entity.</param>
    /// <param name="value"> Value.</param>
    /// <param name="context"> The context.</param>
    public override void SetIsStub(ReceivingUserMessageNotificationStatus entity, bool value, ImportContext context)
    {
      // The stub flag is stored in the entity's Stub property.
      entity.Stub = value;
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
      // This type has no XMI child elements, so every local name is rejected.
      return false;
    }

    /// <summary>
    /// Checks whether the attributes of the entity and the XmlReader are equal. Overwrites the base method.
    /// </summary>
    /// <param name="entity">Entity.</param>
    /// <param name="attributes">Attributes contained in Xml.</param>
    /// <param name="context">Import context.</param>
    /// <returns>True if all attributes are equal, false otherwise.</returns>
    public override bool CheckEqualityOnAttributes(ReceivingUserMessageNotificationStatus entity, Dictionary<string, string> attributes, ImportContext context)
    {
      // The rules match UpdateAttributes: ignored attributes are skipped, and a missing attribute
      // is compared with false. A change in one method must be made in the other, or an unchanged
      // entity will count as different.
      IList<string> attributesIgnoreUpdateList = GetAttributesToIgnoreByUpdate(entity, context);

      if (ExecuteAttributeMerge("WasReceived", attributesIgnoreUpdateList))
      {
        if (attributes.ContainsKey("WasReceived"))
        {
          if (entity.WasReceived != XmlConvert.ToBoolean(attributes["WasReceived"]))
          {
            return false;
          }
        }
        else
        {
          // default(bool) is false, the same value UpdateAttributes writes when the attribute is
          // missing.
          if (entity.WasReceived != default(bool))
          {
            return false;
          }
        }
      }

      if (ExecuteAttributeMerge("WasRead", attributesIgnoreUpdateList))
      {
        if (attributes.ContainsKey("WasRead"))
        {
          if (entity.WasRead != XmlConvert.ToBoolean(attributes["WasRead"]))
          {
            return false;
          }
        }
        else
        {
          if (entity.WasRead != default(bool))
          {
            return false;
          }
        }
      }

      if (ExecuteAttributeMerge("WasNotifiedExternally", attributesIgnoreUpdateList))
      {
        if (attributes.ContainsKey("WasNotifiedExternally"))
        {
          if (entity.WasNotifiedExternally != XmlConvert.ToBoolean(attributes["WasNotifiedExternally"]))
          {
            return false;
          }
        }
        else
        {
          if (entity.WasNotifiedExternally != default(bool))
          {
            return false;
          }
        }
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
    public override ComparisionState CheckEqualityOnReferences(ReceivingUserMessageNotificationStatus entity, Dictionary<string, string> references, ImportContext context)
    {
      // ReceivedByUser
      if (references.ContainsKey("ReceivedByUser"))
      {
        // The XML names a user, so a stored null counts as a difference, whether or not that user
        // has been imported yet.
        if (entity.ReceivedByUser == null)
        {
          return ComparisionState.NotEqual;
        }

        string xmiReceivedByUserRef = references["ReceivedByUser"];
        // A null reference value is compared as a match once the stored user is non-null.
        if (xmiReceivedByUserRef != null)
        {
          DatabaseUser xmiReceivedByUser = context.DatabaseUserImportInstance.QueryNewEntityForOldId(xmiReceivedByUserRef, context);

          if (xmiReceivedByUser == null)
          {
            // The user has not been imported yet, so equality cannot be decided. CantEvaluate
            // keeps the entity from being treated as equal or as changed before that.
            return ComparisionState.CantEvaluate;
          }
          else if (entity.ReceivedByUser.Id != xmiReceivedByUser.Id)
          {
            return ComparisionState.NotEqual;
          }
        }
      }
      else
      {
        // The reference is absent in the XML, so only a stored null counts as equal. This matches
        // UpdateRequiredReferences, which clears the user in that case.
        if (entity.ReceivedByUser != null)
        {
          return ComparisionState.NotEqual;
        }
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
    public override ComparisionState PerformPreliminaryFileStreamCheck(ReceivingUserMessageNotificationStatus entity, XmlReader reader, ImportContext context)
    {
      // This type has no file streams, so the check always reports Equal and never blocks the
      // import.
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
    public override bool CheckEqualityOnFileStreams(ReceivingUserMessageNotificationStatus entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
    {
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
      // Every attribute gets an entry, and missing ones are filled with the default text for
      // false. Later comparisons therefore never find a key missing.
      Dictionary<string, string> attributes = new Dictionary<string, string>();

      if (xmlAttributes.ContainsKey("WasReceived"))
      {
        attributes.Add("WasReceived", xmlAttributes["WasReceived"]);
      }
      else
      {
        // XmlConvert.ToString(false) gives "false", which XmlConvert.ToBoolean reads back as
        // false.
        attributes.Add("WasReceived", XmlConvert.ToString(default(bool)));
      }

      if (xmlAttributes.ContainsKey("WasRead"))
      {
        attributes.Add("WasRead", xmlAttributes["WasRead"]);
      }
      else
      {
        attributes.Add("WasRead", XmlConvert.ToString(default(bool)));
      }

      if (xmlAttributes.ContainsKey("WasNotifiedExternally"))
      {
        attributes.Add("WasNotifiedExternally", xmlAttributes["WasNotifiedExternally"]);
      }
      else
      {
        attributes.Add("WasNotifiedExternally", XmlConvert.ToString(default(bool)));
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
      // Only ReceivedByUser is kept; other references in the XML are dropped. If it is absent, the
      // result is an empty dictionary, and the user is cleared when references are applied.
      Dictionary<string, string> references = new Dictionary<string, string>();

      if (xmlReferences.ContainsKey("ReceivedByUser"))
      {
        references.Add("ReceivedByUser", xmlReferences["ReceivedByUser"]);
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
    }

    /// <summary>
    /// Removes children that are not part of this replication point to enforce consistency during partial imports.
    /// </summary>
    /// <param name="entityIdentifier">The identifier of the parent entity.</param>
    /// <param name="context">The context.</param>
    /// <param name="replicationPoint">The current replication point.</param>
    public override void RemoveChildren(EntityIdentifier entityIdentifier, ImportContext context, ReplicationPointInformation replicationPoint)
    {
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
      // out requires value to be assigned on every path, including the false result for an unknown
      // name.
      value = null;
      if (attributeName == "WasReceived")
      {
        // The text is read with XmlConvert.ToBoolean, so a value such as "yes" throws instead of
        // returning false.
        value = XmlConvert.ToBoolean(attributeValue);
        return true;
      }

      if (attributeName == "WasRead")
      {
        value = XmlConvert.ToBoolean(attributeValue);
        return true;
      }

      if (attributeName == "WasNotifiedExternally")
      {
        value = XmlConvert.ToBoolean(attributeValue);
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
      // ReceivedByUser is the only reference of this type, and it is the required one handled in
      // UpdateRequiredReferences.
      yield return "ReceivedByUser";
    }

    /// <summary>
    /// Returns the attribute names of this entity type.
    /// </summary>
    /// <param name="context">Import context.</param>
    /// <returns>All attribute names.</returns>
    public override IEnumerable<string> GetAttributeNames(ImportContext context)
    {
      // The names are given in the same order in which UpdateAttributes and
      // CheckEqualityOnAttributes handle them.
      yield return "WasReceived";
      yield return "WasRead";
      yield return "WasNotifiedExternally";
    }

    /// <summary>
    /// Returns the names of all single child collections.
    /// </summary>
    /// <param name="context">Import context.</param>
    /// <returns>All single child collection names.</returns>
    public override IEnumerable<string> GetSingleChildCollectionNames(ImportContext context)
    {
      // An empty list is returned because this type has no single child collections.
      return new List<string>();
    }

    /// <summary>
    /// Resets the required references of the provided entity.
    /// </summary>
    /// <param name="entity">Entity.</param>
    /// <param name="context">Import context.</param>
    public override void ResetRequiredReferences(ReceivingUserMessageNotificationStatus entity, ImportContext context)
    {
      // Only ReceivedByUser is cleared, because it is this type's only required reference; the
      // Message link is left as it is.
      entity.ReceivedByUser = null;
    }

    /// <summary>
    /// Ensures that an attribute dictionary has all required entries with default value. Works implicitly on the passed dictionary.
    /// </summary>
    /// <param name="attributes">Attributes.</param>
    /// <param name="context">Import context.</param>
    public override void EnsureAttributeExists(Dictionary<string, string> attributes, ImportContext context)
    {
      // No attributes beyond the base defaults are enforced here, since GetAttributes already
      // fills in every missing flag.
      base.EnsureAttributeExists(attributes, context);
    }

    #endregion Utility methods
  }
}
