using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using System;
using System.Collections.Generic;
using System.Xml;

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport {
    /// <summary>
    /// Class ProjectUserAccessRightsImport
    /// </summary>
    public class ProjectUserAccessRightsImport : EntityImportBase<ProjectUserAccessRights, ImportContext>
    {
		/// <summary>
        /// Updates the required references.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="entityId">The entity identifier.</param>
        /// <param name="oldId">The old identifier.</param>
        /// <param name="parentEntity">The parent entity.</param>
        /// <param name="parentChildPropertyName">Name of the parent child property.</param>
        /// <param name="references">The references.</param>
        /// <param name="xmlReader">The XML reader.</param>
        /// <param name="elementImportMode">The element import mode.</param>
        /// <param name="context">The context.</param>
        /// <returns>RequiredReferencesState.</returns>
        public override RequiredReferencesState UpdateRequiredReferences(ProjectUserAccessRights entity, object entityId, string oldId, EntityIdentifier parentEntity, string parentChildPropertyName, Dictionary<string, string> references, XmlReader xmlReader, ElementImportMode elementImportMode, ImportContext context)
		{
            // This type has no required references, so resolution always succeeds at once and
            // nothing is ever parked for later.
            return RequiredReferencesState.Resolved;
		}
		
		/// <summary>
        /// Updates the attributes.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="attributes">The attributes.</param>
        /// <param name="context">The context.</param>
        public override void UpdateAttributes(ProjectUserAccessRights entity, Dictionary<string, string> attributes, ImportContext context)
		{
			IList<string> ignoreAttributeList = GetAttributesToIgnoreByUpdate(entity, context);
            // A missing attribute resets the flag to false, unlike the date-time import, which
            // leaves values in place. Absence therefore means "cannot view".
            if (this.ExecuteAttributeMerge("CanViewTimeRecordingReporting", ignoreAttributeList))
			{
                if(attributes.ContainsKey("CanViewTimeRecordingReporting"))
                {
				    // XmlConvert.ToBoolean accepts only "true", "false", "1" or "0" after
				    // trimming; any other value throws and stops the import of this record.
				    entity.CanViewTimeRecordingReporting = XmlConvert.ToBoolean(attributes["CanViewTimeRecordingReporting"]);
                }
                else
                {
                    entity.CanViewTimeRecordingReporting = false;
                }
			}

		}
		
		/// <summary>
        /// Reads the file stream reference.
        /// </summary>
        /// <param name="entity">This entity.</param>
        /// <param name="reader">The reader.</param>
        /// <param name="context">The context.</param>
        public override void ReadFileStreamReference(ProjectUserAccessRights entity, XmlReader reader, ImportContext context)
		{
		}
		
		/// <summary>
        /// Updates the file stream.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="fileStreamColumnName">Name of the file stream column.</param>
        /// <param name="reader">The reader.</param>
        /// <param name="context">The context.</param>
        public override void UpdateFileStream(ProjectUserAccessRights entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
		{
		}
		
		/// <summary>
        /// Updates the references.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="oldId">The old identifier.</param>
        /// <param name="references">The references.</param>
        /// <param name="removeReferences">if set to <c>true</c> [remove references].</param>
        /// <param name="context">The context.</param>
        public override void UpdateReferences(ProjectUserAccessRights entity, string oldId, Dictionary<string, string> references, bool removeReferences, ImportContext context)
		{
		}
		
		/// <summary>
        /// Merges the child element.
        /// </summary>
        /// <param name="xmlReader">The XML reader.</param>
        /// <param name="entityIdentifier">The entity identifier.</param>
        /// <param name="xmiId">The xmi identifier.</param>
        /// <param name="uuid">The UUID.</param>
        /// <param name="ouid">The ouid.</param>
        /// <param name="cuid">The cuid.</param>
        /// <param name="context">The context.</param>
        /// <param name="parentImportMode"> </param>
        /// <returns>ChildMergeState.</returns>
        public override ChildMergeState MergeChildElement(XmlReader xmlReader, EntityIdentifier entityIdentifier, string xmiId, string uuid, string ouid, string cuid, ImportContext context, ElementImportMode parentImportMode)
		{
			if (xmlReader.NamespaceURI != context.Configuration.EntitiesNamespace)
			{
				// xml children not supported.
				return ChildMergeState.Processed;
			}
			
			
			// Even though no child kinds exist, a typed child must still name its type, or the
			// import fails.
			string entityType = base.GetEntityTypeName(xmlReader);
			if (entityType == null)
			{
				throw new ImportException("Child entity must provide a type name.");
			}
			
			switch (xmlReader.LocalName)
			{
			}
			return ChildMergeState.Processed;
		}
		
		/// <summary>
        /// Sets the parent.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="parent">The parent.</param>
        /// <param name="parentChildPropertyName">Name of the parent child property.</param>
        /// <param name="context">The context.</param>
        public override void SetParent(ProjectUserAccessRights entity, object parent, string parentChildPropertyName, ImportContext context)
		{
			// Only the "ProjectUserAccessRights" child property of a ProjectUser sets the owner;
			// any other parent is ignored.
			if (parent is ProjectUser && parentChildPropertyName == "ProjectUserAccessRights") {
				entity.ProjectUser = ((ProjectUser) parent);
			}
		}

		/// <summary>
        /// Determines whether [supports unique identifiers] [the specified context].
        /// </summary>
        /// <param name="context">The context.</param>
        /// <returns><c>true</c> if [supports unique identifiers] [the specified context]; otherwise, <c>false</c>.</returns>
        public override bool SupportsUniqueIdentifiers(ImportContext context)
		{
			return true;
		}
		
		/// <summary>
        /// Sets the UUID.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="uuid">The UUID.</param>
        /// <param name="context">The context.</param>
        public override void SetUuid(ProjectUserAccessRights entity, string uuid, ImportContext context)
		{
			entity.Uuid = XmlConvert.ToGuid(uuid);
		}

		/// <summary>
        /// Gets the UUID.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="context">The context.</param>
        /// <returns>System.String.</returns>
        public override string GetUuid(ProjectUserAccessRights entity, ImportContext context)
		{
			return XmlConvert.ToString(entity.Uuid);
		}

		/// <summary>
        /// Sets the ouid.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="ouid">The ouid.</param>
        /// <param name="context">The context.</param>
        public override void SetOuid(ProjectUserAccessRights entity, string ouid, ImportContext context)
		{
			entity.Ouid = XmlConvert.ToGuid(ouid);
		}

		/// <summary>
        /// Gets the ouid.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="context">The context.</param>
        /// <returns>System.String.</returns>
        public override string GetOuid(ProjectUserAccessRights entity, ImportContext context)
		{
			return XmlConvert.ToString(entity.Ouid);
		}

		/// <summary>
        /// Sets the cuid.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="cuid">The cuid.</param>
        /// <param name="context">The context.</param>
        public override void SetCuid(ProjectUserAccessRights entity, string cuid, ImportContext context)
		{
			entity.Cuid = XmlConvert.ToGuid(cuid);
		}

		/// <summary>
        /// Gets the cuid.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="context">The context.</param>
        /// <returns>System.String.</returns>
        public override string GetCuid(ProjectUserAccessRights entity, ImportContext context)
		{
			return XmlConvert.ToString(entity.Cuid);
		}
		
		/// <summary>
        /// Sets the is stub.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="value">if set to <c>true</c> [value].</param>
        /// <param name="context">The context.</param>
        public override void SetIsStub(ProjectUserAccessRights entity, bool value, ImportContext context)
		{
			entity.Stub = value;
		}

		/// <summary>
        /// Determines whether [is XMI child element] [the specified local name].
        /// </summary>
        /// <param name="localName">Name of the local.</param>
        /// <param name="context">The context.</param>
        /// <returns><c>true</c> if [is XMI child element] [the specified local name]; otherwise, <c>false</c>.</returns>
        public override bool IsXmiChildElement(string localName, ImportContext context)
		{
			switch (localName)
			{
			}
			return false;
		}
		
		/// <summary>
        /// Checks the equality on attributes.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="attributes">The attributes.</param>
        /// <param name="context">The context.</param>
        /// <returns><c>true</c> if the attributes are equal, <c>false</c> otherwise.</returns>
        public override bool CheckEqualityOnAttributes(ProjectUserAccessRights entity, Dictionary<string, string> attributes, ImportContext context)
		{
			IList<string> ignoreAttributeList = GetAttributesToIgnoreByUpdate(entity, context);
            // Equality follows the same default as UpdateAttributes: an absent attribute is
            // compared as false, so a merge never sees a change it would not apply.
            if (this.ExecuteAttributeMerge("CanViewTimeRecordingReporting", ignoreAttributeList)) 
			{
                if(attributes.ContainsKey("CanViewTimeRecordingReporting"))
                {
                    if(entity.CanViewTimeRecordingReporting != XmlConvert.ToBoolean(attributes["CanViewTimeRecordingReporting"]))
			        {
				        return false;
			        }
                }
                else
                {
                    if(entity.CanViewTimeRecordingReporting != false)
			        {
				        return false;
			        }
                }
			}
			
			return true;
		}
		
		/// <summary>
        /// Checks the equality on references.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="references">The references.</param>
        /// <param name="context">The context.</param>
        /// <returns>ComparisionState.</returns>
        public override ComparisionState CheckEqualityOnReferences(ProjectUserAccessRights entity, Dictionary<string, string> references, ImportContext context)
		{
			// There are no references to compare, so reference equality is always reported.
			return ComparisionState.Equal;
		}
		
		/// <summary>
        /// Performs the preliminary file stream check.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="reader">The reader.</param>
        /// <param name="context">The context.</param>
        /// <returns>ComparisionState.</returns>
        public override ComparisionState PerformPreliminaryFileStreamCheck(ProjectUserAccessRights entity, XmlReader reader, ImportContext context)
		{
			return ComparisionState.Equal;
		}
		
		/// <summary>
        /// Checks the equality on file streams.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="fileStreamColumnName">Name of the file stream column.</param>
        /// <param name="reader">The reader.</param>
        /// <param name="context">The context.</param>
        /// <returns><c>true</c> if the file streams are equal, <c>false</c> otherwise.</returns>
        public override bool CheckEqualityOnFileStreams(ProjectUserAccessRights entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
		{
			return true;
		}
		
		/// <summary>
        /// Gets the attributes.
        /// </summary>
        /// <param name="xmlAttributes">The XML attributes.</param>
        /// <param name="context">The context.</param>
        /// <returns>Dictionary&lt;System.String, System.String&gt;.</returns>
        public override Dictionary<string, string> GetAttributes(Dictionary<string, string> xmlAttributes, ImportContext context)
		{
			Dictionary<string, string> attributes = new Dictionary<string, string>();
			
			// The value is filled with false when absent, so later steps always find the key.
			// Example: an element without the attribute yields "false", written by
			// XmlConvert.ToString.
			if (xmlAttributes.ContainsKey("CanViewTimeRecordingReporting"))
			{
				attributes.Add("CanViewTimeRecordingReporting", xmlAttributes["CanViewTimeRecordingReporting"]);
			}
			else
			{
				attributes.Add("CanViewTimeRecordingReporting", XmlConvert.ToString(false));
			}
			return attributes;
		}
		
		/// <summary>
        /// Gets the references.
        /// </summary>
        /// <param name="xmlReferences">The XML references.</param>
        /// <param name="context">The context.</param>
        /// <returns>Dictionary&lt;System.String, System.String&gt;.</returns>
        public override Dictionary<string, string> GetReferences(Dictionary<string, string> xmlReferences, ImportContext context)
		{
			Dictionary<string, string> references = new Dictionary<string, string>();
			
			return references;
		}
		
		/// <summary>
        /// Reads the child entities.
        /// </summary>
        /// <param name="entityIdentifier">The entity identifier.</param>
        /// <param name="context">The context.</param>
        public override void ReadChildEntities(EntityIdentifier entityIdentifier, ImportContext context)
		{
		}
		
		/// <summary>
        /// Removes the children.
        /// </summary>
        /// <param name="entityIdentifier">The entity identifier.</param>
        /// <param name="context">The context.</param>
        /// <param name="replicationPoint">The replication point.</param>
        public override void RemoveChildren(EntityIdentifier entityIdentifier, ImportContext context, ReplicationPointInformation replicationPoint)
		{
		}

		/// <summary>
        /// Tries the get value.
        /// </summary>
        /// <param name="attributeName">Name of the attribute.</param>
        /// <param name="attributeValue">The attribute value.</param>
        /// <param name="context">The context.</param>
        /// <param name="value">The value.</param>
        /// <returns><c>true</c> if the attribute is known; otherwise, <c>false</c>.</returns>
        public override bool TryGetValue(string attributeName, string attributeValue, ImportContext context, out object value)
		{
			value = null;
            switch (attributeName)
			{
                case "CanViewTimeRecordingReporting":
                    value = XmlConvert.ToBoolean(attributeValue);
                    return true;
			}
			return false;
		}

		/// <summary>
        /// Gets the reference names.
        /// </summary>
        /// <param name="context">The context.</param>
        /// <returns>IEnumerable&lt;System.String&gt;.</returns>
        public override IEnumerable<string> GetReferenceNames(ImportContext context)
		{
			// No references are declared; this must stay in step with the empty GetReferences.
			return new List<string>();
		}

		/// <summary>
        /// Gets the attribute names.
        /// </summary>
        /// <param name="context">The context.</param>
        /// <returns>IEnumerable&lt;System.String&gt;.</returns>
        public override IEnumerable<string> GetAttributeNames(ImportContext context)
		{
            yield return "CanViewTimeRecordingReporting";
		}

		///<summary>
        /// Determines whether [is merge or create allowed] [the specified XML reader].
        /// </summary>
        /// <param name="xmlReader">The XML reader.</param>
        /// <param name="parentIdentifier">The parent identifier.</param>
        /// <param name="parentChildPropertyName">Name of the parent child property.</param>
        /// <param name="childIdentifier">The child identifier.</param>
        /// <param name="contextBase">The context base.</param>
        /// <param name="parentImportMode"> </param>
        /// <returns><c>true</c> if [is merge or create allowed] [the specified XML reader]; otherwise, <c>false</c>.</returns>
		public override bool IsMergeOrCreateAllowed(XmlReader xmlReader, EntityIdentifier parentIdentifier, string parentChildPropertyName, EntityIdentifier childIdentifier, ImportContextBase contextBase, ElementImportMode parentImportMode)
		{
			// Rights nested under a project user are created or merged only in the
			// ObjectUpdateExport import type; every other import type skips them. Other property
			// names are always allowed.
			if (parentChildPropertyName == "ProjectUserAccessRights" && contextBase.Configuration.ImportType != ImportType.ObjectUpdateExport) {
				return false;
			}
            return true;
		}

        /// <summary>
        /// Gets the single child collection names.
        /// </summary>
        /// <param name="context">The context.</param>
        /// <returns>IEnumerable&lt;System.String&gt;.</returns>
        public override IEnumerable<string> GetSingleChildCollectionNames(ImportContext context)
        {
            return new List<string>();
        }

		/// <summary>
        /// Resets the required references.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="context">The context.</param>
        public override void ResetRequiredReferences(ProjectUserAccessRights entity, ImportContext context)
		{
		}

		/// <summary>
        /// Ensures the attribute exists.
        /// </summary>
        /// <param name="attributes">The attributes.</param>
        /// <param name="context">The context.</param>
        public override void EnsureAttributeExists(System.Collections.Generic.Dictionary<string, string> attributes, ImportContext context)
		{
			base.EnsureAttributeExists(attributes, context);
		}
        }
}
