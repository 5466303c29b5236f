using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;

using Ixtevo.Objectif.Components.EntityComponent.Entities;


namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
    /// <summary>
    /// Imports ViewTypePath entities. They form a tree: a path has either a ViewType or another
    /// ViewTypePath as parent, and owns further paths in "ViewTypePaths". There are four scalar
    /// attributes, no references and no file streams.
    /// </summary>
    public class ViewTypePathImport : EntityImportBase<ViewTypePath, ImportContext>
    {
        /// <summary>
        /// 	<para>This method must update all required references of the entity.</para>
        /// </summary>
        /// <param name="entity">The entity instance</param>
        /// <param name="entityId">The entity instance identifier</param>
        /// <param name="oldId">The old entity instance identifier</param>
        /// <param name="parentEntity">The entity identifier of the entity that is the parent to this entity</param>
        /// <param name="parentChildPropertyName">The name of the property on the parent entity which refers to this entity</param>
        /// <param name="references">The updated references</param>
        /// <param name="xmlReader">The reader object to potential lookup-tables during reference updating</param>
        /// <param name="elementImportMode">The import mode for this type in this import context</param>
        /// <param name="context">The context instance offering target specific information for the operation</param>
        /// <seealso cref="Ixtevo.Objectif.Components.EntityComponent.Entities.ViewTypePath" />
        public override RequiredReferencesState UpdateRequiredReferences(ViewTypePath entity, object entityId, string oldId, EntityIdentifier parentEntity, string parentChildPropertyName, Dictionary<string, string> references, XmlReader xmlReader, ElementImportMode elementImportMode, ImportContext context)
        {
            // There are no required references, so the state is always Complete and never
            // deferred.
            return RequiredReferencesState.Complete;
        }

        /// <summary>
        /// 	<para>This method must update the entity's scalar properties with the XMI attributes read from the file.</para>
        /// </summary>
        /// <param name="entity">The entity instance</param>
        /// <param name="attributes">A dictionary containing all xmi value attributes defined for the entity.</param>
        /// <param name="context">The context instance offering target specific information for the operation</param>
        /// <seealso cref="Ixtevo.Objectif.Components.EntityComponent.Entities.ViewTypePath" />
        public override void UpdateAttributes(ViewTypePath entity, Dictionary<string, string> attributes, ImportContext context)
        {
            // Attributes listed as ignored by the update are left untouched. Every other known
            // attribute is always written, even when it is absent from the file.
            var attributesToIgnore = GetAttributesToIgnoreByUpdate(entity, context);
            if (ExecuteAttributeMerge("PathUuid", attributesToIgnore))
            {
                if (attributes.ContainsKey("PathUuid"))
                {
                    // XmlConvert.ToGuid throws a FormatException on a malformed value, which
                    // aborts the update of this entity.
                    entity.PathUuid = XmlConvert.ToGuid(attributes["PathUuid"]);
                }
                else
                {
                    // A missing PathUuid resets the property to Guid.Empty rather than keeping the
                    // old value. A merge therefore makes the entity match the file exactly.
                    entity.PathUuid = Guid.Empty;
                }
            }
            if (ExecuteAttributeMerge("NavigationProperty", attributesToIgnore))
            {
                if (attributes.ContainsKey("NavigationProperty"))
                {
                    entity.NavigationProperty = attributes["NavigationProperty"];
                }
                else
                {
                    // A missing attribute clears the value to an empty string, never to null.
                    // CheckEqualityOnAttributes compares against String.Empty for the same case.
                    entity.NavigationProperty = String.Empty;
                }
            }
            if (ExecuteAttributeMerge("TargetElementFullName", attributesToIgnore))
            {
                if (attributes.ContainsKey("TargetElementFullName"))
                {
                    entity.TargetElementFullName = attributes["TargetElementFullName"];
                }
                else
                {
                    // As with NavigationProperty, absence means an empty string. This keeps the
                    // update consistent with the equality check.
                    entity.TargetElementFullName = String.Empty;
                }
            }
            if (ExecuteAttributeMerge("IsProfileRelevant", attributesToIgnore))
            {
                if (attributes.ContainsKey("IsProfileRelevant"))
                {
                    entity.IsProfileRelevant = XmlConvert.ToBoolean(attributes["IsProfileRelevant"]);
                }
                else
                {
                    // Absence means false. This must stay the same default that GetAttributes and
                    // CheckEqualityOnAttributes use.
                    entity.IsProfileRelevant = false;
                }
            }
        }

        /// <summary>
        /// 	<para>This method must read the current file stream value so as to compare the actual entity with its XMI counterpart later.</para>
        /// 	<para>Typically the looked up value is stored in the context maintaining the lookup results per entity.</para>
        /// </summary>
        /// <param name="entity">The entity instance</param>
        /// <param name="reader">The reader object to the current file stream element</param>
        /// <param name="context">The context instance offering target specific information for the operation</param>
        /// <seealso cref="Ixtevo.Objectif.Components.EntityComponent.Entities.ViewTypePath" />
        public override void ReadFileStreamReference(ViewTypePath entity, XmlReader reader, ImportContext context)
        {
        }

        /// <summary>
        /// 	<para>This method must update the file stream data of the entity with the XMI equivalent.</para>
        /// </summary>
        /// <param name="entity">The entity instance</param>
        /// <param name="fileStreamColumnName">The name of the column property holding the filestream on the entity</param>
        /// <param name="reader">The reader object to the current file stream element</param>
        /// <param name="context">The context instance offering target specific information for the operation</param>
        /// <seealso cref="Ixtevo.Objectif.Components.EntityComponent.Entities.ViewTypePath" />
        public override void UpdateFileStream(ViewTypePath entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
        {
        }
        
        /// <summary>
        /// 	<para>This method must update all references not covered by referential integrity annotations.</para>
        /// 	<para>These references are typically flagged with <see cref="XmiReferenceAttribute" />.<code>[XmlReference, ReferencePassedInterface(typeof(IArtifact), "CreatedByTemplateArtifact")]</code></para>
        /// </summary>
        /// <param name="entity">The entity instance</param>
        /// <param name="oldId">The old entity instance identifier</param>
        /// <param name="references">A dictionary containing all file stream references defined for the entity.</param>
        /// <param name="removeReferences">If <code>true</code> this method needs to clear its references instead of updating them</param>
        /// <param name="context">The context instance offering target specific information for the operation</param>
        /// <seealso cref="Ixtevo.Objectif.Components.EntityComponent.Entities.ViewTypePath" />
        public override void UpdateReferences(ViewTypePath entity, string oldId, Dictionary<string, string> references, bool removeReferences, ImportContext context) { }
        

        /// <summary>
        /// 	<para>This method must merge all children with the <see cref="ViewTypePath"/> as parent example as follows:</para>
        /// 	<para>// If the child is something unexpected for example a pdf leave the merge</para>
        /// 	<para>if (xmlReader.NamespaceURI != context.Configuration.EntitiesNamespace)</para>
        /// 	<para>  {</para>
        /// 	<para>    return ChildMergeState.Merge;</para>
        /// 	<para>  }</para>
        /// 	<para>// replace currentEntity with your entity interface type </para>
        /// 	<para>currentEntity entity;</para>
        /// 	<para>// Find entityname</para>
        /// 	<para>string entityName = GetEntityTypeName(xmlReader);</para>
        /// 	<para>// Throw appropriate exception in case of a missing type</para>
        /// 	<para>if (entityName == null)</para>
        /// 	<para>  {</para>
        /// 	<para>    throw new ImportException("Child entity must provide a type name");</para>
        /// 	<para>  }</para>
        /// 	<para>EntityImportIdentifier childEntityImportIdentifier = null;</para>
        /// 	<para>if (xmlReader.LocalName == "ViewTypePaths")</para>
        /// 	<para> {</para>
        /// 	<para>   if (context.Configuration.ImportMode != ImportMode.Replicate)</para>
        /// 	<para>   {</para>
        /// 	<para>     MergeChildCollection(xmlReader, entityIdentifier, "ViewTypePaths", entityName, xmiId, uuid, ouid, cuid, context, parentImportMode, ref childEntityImportIdentifier);</para>
        /// 	<para>   }</para>
        /// 	<para>   return MergeOrCreateEntity(xmlReader, entityName, entityIdentifier, "ViewTypePaths", childEntityImportIdentifier, context, parentImportMode);</para>
        /// 	<para> }</para>
        /// 	<para>// Fallback if we is not able to merge the child.</para>
        /// 	<para>return ChildMergeState.Merge;</para>
        /// 	<para>To ensure faultless import the data handled by this method is required to conform to the scheme information available at <see cref="XmiExportInformation.EntitiesSchema" />.</para>
        /// </summary>
        /// <param name="xmlReader">The reader containing the XMI data.</param>
        /// <param name="entityIdentifier">The identifier of the entity to which the child will be added. </param>
        /// <param name="xmiId">The xmi ID of the entity to which the child will be added. </param>
        /// <param name="uuid">The uuid of the entity to which the child will be added. </param>
        /// <param name="ouid">The ouid of the entity to which the child will be added. </param>
        /// <param name="cuid">The cuid of the entity to which the child will be added. </param>
        /// <param name="context">The context instance offering target specific information for the operation.</param>
        /// <param name="parentImportMode">The parentImportMode to use for the child entity.</param>
        /// <returns>ChildMergeState.Handled if the child could be merged, otherwise ChildMergeState.Merge </returns>
        /// <p>
        /// <b>Note:</b> The reader is positioned at the element which is supposed to be the child.
        /// </p>
        /// <p>
        /// <b>Note:</b> This method will only be called if a child entity is found on the xmlReader which is not a fileStream nor a singleChildCollection.
        /// </p>
        /// <p style="padding-left: 20px">
        /// <b>Note:</b> Usually you will not need to implement this method if you inherit from <see cref="ElementImportBase{TEntityInterface}"/>.
        /// </p>
        /// <p style="padding-left: 20px">
        /// <b>Note:</b> If an entiy is not provided by a dependent PlugIn in your EntityImport for example PDF you need to take care
        /// for the merging of these elements. In that case you need to overwrite this method as described above.
        /// </p>
        ///<seealso cref="Ixtevo.Objectif.Components.EntityComponent.Entities.ViewTypePath" />
        public override ChildMergeState MergeChildElement(XmlReader xmlReader, EntityIdentifier entityIdentifier, string xmiId, string uuid, string ouid, string cuid, ImportContext context, ElementImportMode parentImportMode)
        {
            // Children from other namespaces are left to the default merge handling instead of
            // being rejected.
            if (xmlReader.NamespaceURI != context.Configuration.EntitiesNamespace)
            {
                return ChildMergeState.Merge;
            }
            // A child element in the entities namespace without a type name cannot be resolved, so
            // the import fails here rather than guessing a type.
            var entityTypeName = GetEntityTypeName(xmlReader);
            if (entityTypeName == null)
            {
                throw new ImportException("Child entity must provide a type name.");
            }
            EntityImportIdentifier childEntityImportIdentifier = null;
            // Only "ViewTypePaths" is handled here. Any other local name falls through to the
            // default merge.
            if (xmlReader.LocalName == "ViewTypePaths")
            {
                // In Replicate mode no match against existing children is attempted, so
                // childEntityImportIdentifier stays null. MergeOrCreateEntity then treats the
                // child as new.
                if (context.Configuration.ImportMode != ImportMode.Replicate)
                {
                    // On a match, this fills childEntityImportIdentifier by ref. The next call
                    // uses it to merge into the existing child instead of creating one.
                    MergeChildCollection(xmlReader, entityIdentifier, "ViewTypePaths", entityTypeName, xmiId, uuid, ouid, cuid, context, parentImportMode, ref childEntityImportIdentifier);
                }
                return MergeOrCreateEntity(xmlReader, entityTypeName, entityIdentifier, "ViewTypePaths", childEntityImportIdentifier, context, parentImportMode);
            }
            return ChildMergeState.Merge;
        }

        /// <summary>
        /// 	<para>This method must establish the relation to the provided parent entity.</para>
        /// </summary>
        /// <param name="entity">The entity instance</param>
        /// <param name="parent">The parent entity instance</param>
        /// <param name="parentChildPropertyName">The name of the child property on the parent</param>
        /// <param name="context">The context instance offering target specific information for the operation</param>
        /// <seealso cref="Ixtevo.Objectif.Components.EntityComponent.Entities.ViewTypePath" />
        public override void SetParent(ViewTypePath entity, object parent, string parentChildPropertyName, ImportContext context)
        {
            // The same collection name "ViewTypePaths" is used by both possible parents. The
            // parent's runtime type decides whether this is a top-level path under a ViewType or a
            // nested path.
            if (parent is ViewType && parentChildPropertyName == "ViewTypePaths")
            {
                entity.ViewType = (ViewType)parent;
            }
            else if (parent is ViewTypePath && parentChildPropertyName == "ViewTypePaths")
            {
                // A nested path keeps ParentViewTypePath set and gets no ViewType from this
                // method. Any other parent or property name leaves the entity unchanged.
                entity.ParentViewTypePath = (ViewTypePath)parent;
            }
        }


        #region Utility Methods

        /// <summary>
        /// 	<para>This method must return wether or not the specified entity instance supports unique identifiers.</para>
        /// </summary>
        /// <seealso cref="Ixtevo.Objectif.Components.EntityComponent.Entities.ViewTypePath" />
        public override bool SupportsUniqueIdentifiers(ImportContext context)
        {
            return true;
        }

        /// <summary>
        /// 	<para>This method must set the UUID to the specified entity instance.</para>
        /// </summary>
        /// <seealso cref="Ixtevo.Objectif.Components.EntityComponent.Entities.ViewTypePath" />
        public override void SetUuid(ViewTypePath entity, string uuid, ImportContext context)
        {
            // The setters parse with XmlConvert.ToGuid, and the getters format with
            // XmlConvert.ToString, so a value round-trips in the same representation.
            entity.Uuid = XmlConvert.ToGuid(uuid);
        }

        /// <summary>
        /// 	<para>This method must return the UUID for the specified entity instance.</para>
        /// </summary>
        public override string GetUuid(ViewTypePath entity, ImportContext context)
        {
            return XmlConvert.ToString(entity.Uuid);
        }


        /// <summary>
        /// 	<para>This method must set the OUID to the specified entity instance.</para>
        /// </summary>
        /// <seealso cref="Ixtevo.Objectif.Components.EntityComponent.Entities.ViewTypePath" />
        public override void SetOuid(ViewTypePath entity, string ouid, ImportContext context)
        {
            entity.Ouid = XmlConvert.ToGuid(ouid);
        }

        /// <summary>
        /// 	<para>This method must return the OUID for the specified entity instance.</para>
        /// </summary>
        public override string GetOuid(ViewTypePath entity, ImportContext context)
        {
            return XmlConvert.ToString(entity.Ouid);
        }

        /// <summary>
        /// 	<para>This method must set the CUID to the specified entity instance.</para>
        /// </summary>
        /// <seealso cref="Ixtevo.Objectif.Components.EntityComponent.Entities.ViewTypePath" />
        public override void SetCuid(ViewTypePath entity, string cuid, ImportContext context)
        {
            entity.Cuid = XmlConvert.ToGuid(cuid);
        }

        /// <summary>
        /// 	<para>This method must return the CUID for the specified entity instance.</para>
        /// </summary>
        public override string GetCuid(ViewTypePath entity, ImportContext context)
        {
            return XmlConvert.ToString(entity.Cuid);
        }

        /// <summary>
        /// 	<para>This method must set the IsStub property to the specified value for the specified interface instance.</para>
        /// </summary>
        /// <seealso cref="Ixtevo.Objectif.Components.EntityComponent.Entities.ViewTypePath" />
        public override void SetIsStub(ViewTypePath entity, bool value, ImportContext context)
        {
            // The Stub flag marks an entity created only as a placeholder during import.
            entity.Stub = value;
        }

        /// <summary>
        /// 	<para>Implement a check whether the provided element name is a valid XMI child element name.</para>
        /// </summary>
        /// <param name="localName">The element name to check</param>
        /// <param name="context">The context instance offering target specific information for the operation</param>
        public override bool IsXmiChildElement(string localName, ImportContext context)
        {
            bool isXmiChildElement = false;
            // Only "ViewTypePaths" counts as a child element. This must match the name checked in
            // MergeChildElement and used in ReadChildEntities and RemoveChildren.
            if (localName == "ViewTypePaths")
            {
                isXmiChildElement = true;
            }
            return isXmiChildElement;
        }

        /// <summary>
        /// 	<para>This method must check for equality of all scalar properties of an entity with the <code>attributes"</code>.</para>
        /// </summary>
        /// <param name="entity">The entity instance</param>
        /// <param name="attributes">A dictionary containing all xmi value attributes defined for the entity.</param>
        /// <param name="context">The context instance offering target specific information for the operation</param>
        /// <seealso cref="Ixtevo.Objectif.Components.EntityComponent.Entities.ViewTypePath" />
        public override bool CheckEqualityOnAttributes(ViewTypePath entity, Dictionary<string, string> attributes, ImportContext context)
        {
            // The rules here must mirror UpdateAttributes: ignored attributes are skipped, and a
            // missing attribute equals Guid.Empty, an empty string or false. If the two disagree,
            // an unchanged entity would be seen as modified on every import, or the reverse.
            var attributesToIgnore = GetAttributesToIgnoreByUpdate(entity, context);
            if (ExecuteAttributeMerge("PathUuid", attributesToIgnore))
            {
                if (attributes.ContainsKey("PathUuid"))
                {
                    // Guids are compared as parsed values, not as strings, so differences in
                    // letter case or format in the file do not count as a change.
                    if (entity.PathUuid != XmlConvert.ToGuid(attributes["PathUuid"]))
                    {
                        return false;
                    }
                }
                else if (entity.PathUuid != Guid.Empty)
                {
                    return false;
                }
            }
            if (ExecuteAttributeMerge("NavigationProperty", attributesToIgnore))
            {
                if (attributes.ContainsKey("NavigationProperty"))
                {
                    // Strings are compared with ordinal, case-sensitive equality. A null property
                    // differs from a missing attribute, which stands for String.Empty.
                    if (entity.NavigationProperty != attributes["NavigationProperty"])
                    {
                        return false;
                    }
                }
                else if (entity.NavigationProperty != String.Empty)
                {
                    return false;
                }
            }
            if (ExecuteAttributeMerge("TargetElementFullName", attributesToIgnore))
            {
                if (attributes.ContainsKey("TargetElementFullName"))
                {
                    if (entity.TargetElementFullName != attributes["TargetElementFullName"])
                    {
                        return false;
                    }
                }
                else if (entity.TargetElementFullName != String.Empty)
                {
                    return false;
                }
            }
            if (ExecuteAttributeMerge("IsProfileRelevant", attributesToIgnore))
            {
                if (attributes.ContainsKey("IsProfileRelevant"))
                {
                    if (entity.IsProfileRelevant != XmlConvert.ToBoolean(attributes["IsProfileRelevant"]))
                    {
                        return false;
                    }
                }
                else if (entity.IsProfileRelevant != false)
                {
                    return false;
                }
            }
            // True is returned only when every attribute that was not ignored matches.
            return true;
        }


        /// <summary>
        /// 	<para>This method must check for equality of all references of an entity with the <code>references</code>.</para>
        /// </summary>
        /// <param name="entity">The entity instance</param>
        /// <param name="references">A dictionary containing all references defined for the entity.</param>
        /// <param name="context">The context instance offering target specific information for the operation</param>
        /// <seealso cref="Ixtevo.Objectif.Components.EntityComponent.Entities.ViewTypePath" />
        public override ComparisionState CheckEqualityOnReferences(ViewTypePath entity, Dictionary<string, string> references, ImportContext context)
        {
            return ComparisionState.Continue;
        }


        /// <summary>
        /// <para>This method is called to perform a preliminary FileStream check for equality.</para>
        /// </summary>
        /// <param name="entity">The entity instance</param>
        /// <param name="reader">The reader containing the XMI data.</param>
        /// <param name="context">The context instance offering target specific information for the operation.</param>
        public override ComparisionState PerformPreliminaryFileStreamCheck(ViewTypePath entity, XmlReader reader, ImportContext context)
        {
            return ComparisionState.Continue;
        }

        /// <summary>
        /// 	<para>This method must check for equality of the filestream data of an entity with the XMI equivalent.</para>
        /// </summary>
        /// <param name="entity">The entity instance</param>
        /// <param name="fileStreamColumnName">The name of the column property holding the filestream on the entity</param>
        /// <param name="reader">The reader object </param>
        /// <param name="context">The context instance offering target specific information for the operation</param>
        /// <seealso cref="Ixtevo.Objectif.Components.EntityComponent.Entities.ViewTypePath" />
        public override bool CheckEqualityOnFileStreams(ViewTypePath entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
        {
            return true;
        }

        /// <summary>
        /// 	<para>This method converts the string representation of attributes parsed from XMI file into their respective types.</para>
        /// </summary>
        /// <param name="xmlAttributes">The attributes parsed from the xmi file.</param>
        /// <param name="context">The context instance offering target specific information for the operation</param>
        /// <returns>A dictionary containing a string representation of the name and key/value pair, converted into their respective types.</returns>
        public override Dictionary<string, string> GetAttributes(Dictionary<string, string> xmlAttributes, ImportContext context)
        {
            // The result always holds all four attributes. Missing ones are filled with the same
            // defaults UpdateAttributes applies, for example PathUuid becomes the XmlConvert
            // string of Guid.Empty and IsProfileRelevant becomes "false".
            Dictionary<string, string> attributes = new Dictionary<string, string>();
            if (xmlAttributes.ContainsKey("PathUuid"))
            {
                attributes.Add("PathUuid", xmlAttributes["PathUuid"]);
            }
            else
            {
                // The default is written as the XmlConvert string, so it parses back with
                // XmlConvert.ToGuid like a real value.
                attributes.Add("PathUuid", XmlConvert.ToString(Guid.Empty));
            }
            if (xmlAttributes.ContainsKey("NavigationProperty"))
            {
                attributes.Add("NavigationProperty", xmlAttributes["NavigationProperty"]);
            }
            else
            {
                attributes.Add("NavigationProperty", string.Empty);
            }
            if (xmlAttributes.ContainsKey("TargetElementFullName"))
            {
                attributes.Add("TargetElementFullName", xmlAttributes["TargetElementFullName"]);
            }
            else
            {
                attributes.Add("TargetElementFullName", string.Empty);
            }
            if (xmlAttributes.ContainsKey("IsProfileRelevant"))
            {
                attributes.Add("IsProfileRelevant", xmlAttributes["IsProfileRelevant"]);
            }
            else
            {
                // XmlConvert.ToString(false) yields "false", which XmlConvert.ToBoolean accepts.
                attributes.Add("IsProfileRelevant", XmlConvert.ToString(false));
            }
            return attributes;
        }


        /// <summary>
        /// 	<para>This method converts the string representation of references parsed from XMI file into their respective types.</para>
        /// </summary>
        /// <param name="xmlReferences">The references parsed from the xmi file.</param>
        /// <param name="context">The context instance offering target specific information for the operation</param>
        /// <returns>A dictionary containing a string representation of the name and key/value pair, converted into their respective types.</returns>
        public override Dictionary<string, string> GetReferences(Dictionary<string, string> xmlReferences, ImportContext context)
        {
            // ViewTypePath has no references in the XMI, so this is always empty. It matches
            // GetReferenceNames and the empty UpdateReferences.
            return new Dictionary<string, string>();
        }
        /// <summary>
        /// 	<para>This method must read all entities that shall be part of the import.</para>
        /// </summary>
        /// <remarks>
        /// This method reads all children that exist on the provided entity and adds them to the import information.
        /// </remarks>
        /// <param name="entityIdentifier">The EntityImportIdentifier for the the related entity.</param>
        /// <param name="context">The context instance offering target specific information for the operation</param>
        public override void ReadChildEntities(EntityIdentifier entityIdentifier, ImportContext context)
        {
            // Registers the existing children so that merge and removal can compare them with the
            // incoming XMI.
            ReadViewTypePathsChild(entityIdentifier, context);
        }



        /// <summary>
        /// 	<para>This method must remove all merged children that are owned by the entity.</para>
        /// </summary>
        /// <param name="entityIdentifier">The EntityImportIdentifier for the the related entity.</param>
        /// <param name="context">The context instance offering target specific information for the operation</param>
        /// <param name="replicationPoint">The identifier of the replication point defining the export root</param>
        public override void RemoveChildren(EntityIdentifier entityIdentifier, ImportContext context, ReplicationPointInformation replicationPoint)
        {
            // Removes existing children in "ViewTypePaths" that the merge did not match, within
            // the scope of the given replication point.
            RemoveChildrenFromCollection("ViewTypePaths", entityIdentifier, context, replicationPoint);
        }


        /// <summary>
        /// 	<para>This method tries to get the value of an attribute and convert it to the corresponding type.</para>
        /// </summary>
        /// <param name="attributeName">The name of the attribute to query.</param>
        /// <param name="attributeValue">The value of the attribute to query.</param>
        /// <param name="context">The context instance offering target specific information for the operation</param>
        /// <returns>True if the attribute was found.</returns>
        public override bool TryGetValue(string attributeName, string attributeValue, ImportContext context, out object value)
        {
            // Unknown names return false with value set to null. Known names are parsed with
            // XmlConvert and throw on malformed input instead of returning false.
            value = null;
            if (attributeName == "PathUuid")
            {
                value = XmlConvert.ToGuid(attributeValue);
                return true;
            }
            if (attributeName == "NavigationProperty")
            {
                value = attributeValue;
                return true;
            }
            if (attributeName == "TargetElementFullName")
            {
                value = attributeValue;
                return true;
            }
            if (attributeName == "IsProfileRelevant")
            {
                value = XmlConvert.ToBoolean(attributeValue);
                return true;
            }
            return false;
        }

        /// <summary>
        /// 	<para>This method must return all reference names for this entity.</para>
        /// </summary>
        /// <param name="context">The context instance offering target specific information for the operation</param>
        /// <returns>An Enumeration of all reference names for this entity.</returns>
        public override IEnumerable<string> GetReferenceNames(ImportContext context)
        {
            return new List<string>();
        }

        /// <summary>
        /// 	<para>This method must return all attribute names for this entity.</para>
        /// </summary>
        /// <param name="context">The context instance offering target specific information for the operation</param>
        /// <returns>An Enumeration of all attribute names for this entity.</returns>
        public override IEnumerable<string> GetAttributeNames(ImportContext context)
        {
            // These names and their order match the attributes handled in UpdateAttributes,
            // CheckEqualityOnAttributes, GetAttributes and TryGetValue. A new attribute must be
            // added to all of them.
            yield return "PathUuid";
            yield return "NavigationProperty";
            yield return "TargetElementFullName";
            yield return "IsProfileRelevant";
        }

        /// <summary>
        /// 	<para>This method must return all single child collections for this entity.</para>
        /// </summary>
        /// <param name="context">The context instance offering target specific information for the operation</param>
        /// <returns>An Enumeration of all child collection names for this entity.</returns>
        public override IEnumerable<string> GetSingleChildCollectionNames(ImportContext context)
        {
            return new List<string>();
        }

        /// <summary>
        /// 	<para>This method must prepare all required references for this entity.</para>
        /// </summary>
        /// <param name="entity">The entity instance</param>
        /// <param name="context">The context instance offering target specific information for the operation</param>
        public override void ResetRequiredReferences(ViewTypePath entity, ImportContext context) { }


        public override void EnsureAttributeExists(Dictionary<string, string> attributes, ImportContext context)
        {
            base.EnsureAttributeExists(attributes, context);
        }

        #endregion

        #region HelperMethods


		private void ReadViewTypePathsChild(EntityIdentifier entityIdentifier, ImportContext context)
		{
			// The entity is loaded by id, so the identifier must refer to an existing
			// ViewTypePath.
			var currentEntityInstance = EntityManager.Load<ViewTypePath>(entityIdentifier.Id, context);
			// The filter accepts every child, so all existing nested paths are registered.
			Func<ViewTypePath, bool> whereQuery = delegate(ViewTypePath childEntityInstance) { return true; };
			foreach (var childEntityInstance in currentEntityInstance.ViewTypePaths.Where(whereQuery))
			{
				// Each child is registered with its Uuid, Ouid, Cuid and deviance identifier.
				// Those values are what MergeChildCollection later matches incoming children
				// against.
				context.ImportInformation.AddChildEntity(entityIdentifier, "ViewTypePaths", new EntityImportIdentifier(childEntityInstance.GetType(), EntityManager.GetIdentifier(childEntityInstance, context), context.ViewTypePathImportInstance.GetUuid(childEntityInstance, context), context.ViewTypePathImportInstance.GetOuid(childEntityInstance, context), context.ViewTypePathImportInstance.GetCuid(childEntityInstance, context), context.ViewTypePathImportInstance.GetDevianceEntityIdentifier(childEntityInstance, context)));
			}
		}


        #endregion
    }
}
