/*
 * Imports package entities from an XML model stream by layering package-specific attributes, one
 * SolutionDirectory reference and a Features child collection on top of the generic element import
 * reached through context.IElementImportInstance. Most overrides call that element importer first
 * and then handle the package members, though a few run in the reverse order. The attribute
 * methods share one convention: a missing attribute means a fixed default, which is an empty
 * string for TechnicalName, false for the flags, zero for Color and the enums, and null for the
 * rest. GetAttributes fills those defaults, UpdateAttributes writes them,
 * CheckEqualityOnAttributes compares against them, and TryGetValue converts single values. The two
 * update and compare passes skip any name in the list from GetAttributesToIgnoreByUpdate, while
 * revision methods read package revisions through the NHibernate session.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;

using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.EntityComponent.EntityConflicts;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;

using Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport.Extensions;

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
	/// <summary>
	/// Package importer built on the generic entity import base; the helpers used below without a
	/// receiver, such as ExecuteAttributeMerge, MergeChildCollection, MergeOrCreateEntity and
	/// RemoveChildrenFromCollection, come from that base.
	/// </summary>
	public class IPackageImport : EntityImportBase<IPackage, ImportContext>
	{
		public override RequiredReferencesState UpdateRequiredReferences(IPackage entity, object entityId, string oldId, EntityIdentifier parentEntity, string parentChildPropertyName, Dictionary<string, string> references, XmlReader xmlReader, ElementImportMode elementImportMode, ImportContext context)
		{
			// Only NotFound from the element importer is passed on; every other state becomes
			// Completed, because a package adds no required references of its own.
			if (context.IElementImportInstance.UpdateRequiredReferences(entity, entityId, oldId, parentEntity, parentChildPropertyName, references, xmlReader, elementImportMode, context) == RequiredReferencesState.NotFound)
				return RequiredReferencesState.NotFound;
			return RequiredReferencesState.Completed;
		}

		public override void UpdateAttributes(IPackage entity, Dictionary<string, string> attributes, ImportContext context)
		{
			// Element-level attributes are applied before the package ones, so the package values
			// are written last.
			context.IElementImportInstance.UpdateAttributes(entity, attributes, context);
			// Each block below is guarded by this list; a listed attribute keeps its current value
			// on the entity even when the incoming data has a different one.
			IList<string> attributesToIgnore = GetAttributesToIgnoreByUpdate(entity, context);
			if (ExecuteAttributeMerge(@"TechnicalName", attributesToIgnore)) {
				if (attributes.ContainsKey("TechnicalName")) {
					entity.TechnicalName = attributes["TechnicalName"];
				}
				else {
					// A missing TechnicalName becomes an empty string, not null, matching the
					// default GetAttributes inserts and the value CheckEqualityOnAttributes
					// compares against.
					entity.TechnicalName = string.Empty;
				}
			}
			if (ExecuteAttributeMerge(@"AssignedLanguage", attributesToIgnore)) {
				if (attributes.ContainsKey("AssignedLanguage")) {
					entity.AssignedLanguage = attributes["AssignedLanguage"];
				}
				else {
					entity.AssignedLanguage = null;
				}
			}
			if (ExecuteAttributeMerge(@"Public", attributesToIgnore)) {
				if (attributes.ContainsKey("Public")) {
					// XmlConvert.ToBoolean accepts "true", "false", "1" and "0" with surrounding
					// whitespace; any other text throws FormatException and aborts the attribute
					// update.
					entity.Public = XmlConvert.ToBoolean(attributes["Public"]);
				}
				else {
					entity.Public = false;
				}
			}
			if (ExecuteAttributeMerge(@"Note", attributesToIgnore)) {
				if (attributes.ContainsKey("Note")) {
					entity.Note = attributes["Note"];
				}
				else {
					entity.Note = null;
				}
			}
			if (ExecuteAttributeMerge(@"ParserConfiguration", attributesToIgnore)) {
				if (attributes.ContainsKey("ParserConfiguration")) {
					entity.ParserConfiguration = attributes["ParserConfiguration"];
				}
				else {
					entity.ParserConfiguration = null;
				}
			}
			if (ExecuteAttributeMerge(@"NameSpace", attributesToIgnore)) {
				if (attributes.ContainsKey("NameSpace")) {
					entity.NameSpace = XmlConvert.ToBoolean(attributes["NameSpace"]);
				}
				else {
					entity.NameSpace = false;
				}
			}
			if (ExecuteAttributeMerge(@"Project", attributesToIgnore)) {
				if (attributes.ContainsKey("Project")) {
					entity.Project = XmlConvert.ToBoolean(attributes["Project"]);
				}
				else {
					entity.Project = false;
				}
			}
			if (ExecuteAttributeMerge(@"Color", attributesToIgnore)) {
				if (attributes.ContainsKey("Color")) {
					// Color is parsed as a 64-bit integer, for example "16711680" becomes
					// 16711680; text out of Int64 range throws OverflowException.
					entity.Color = XmlConvert.ToInt64(attributes["Color"]);
				}
				else {
					entity.Color = 0;
				}
			}
			if (ExecuteAttributeMerge(@"Path", attributesToIgnore)) {
				if (attributes.ContainsKey("Path")) {
					entity.Path = attributes["Path"];
				}
				else {
					entity.Path = null;
				}
			}
			if (ExecuteAttributeMerge(@"IsRelativePath", attributesToIgnore)) {
				if (attributes.ContainsKey("IsRelativePath")) {
					entity.IsRelativePath = XmlConvert.ToBoolean(attributes["IsRelativePath"]);
				}
				else {
					entity.IsRelativePath = false;
				}
			}
			if (ExecuteAttributeMerge(@"PackageSortKind", attributesToIgnore)) {
				if (attributes.ContainsKey("PackageSortKind")) {
					// Enum text is mapped through the context's XmlEnumConvert rather than
					// Enum.Parse, so the accepted spellings are the ones that converter defines.
					entity.PackageSortKind = context.XmlEnumConvert.ToEnum<PackageSortKind>(attributes["PackageSortKind"]);
				}
				else {
					// The fallback is the enum member with numeric value zero.
					entity.PackageSortKind = (PackageSortKind) 0;
				}
			}
			if (ExecuteAttributeMerge(@"UploadFileSizeLimit", attributesToIgnore)) {
				if (attributes.ContainsKey("UploadFileSizeLimit")) {
					entity.UploadFileSizeLimit = context.XmlEnumConvert.ToEnum<UploadFileSizeLimit>(attributes["UploadFileSizeLimit"]);
				}
				else {
					entity.UploadFileSizeLimit = (UploadFileSizeLimit) 0;
				}
			}
			if (ExecuteAttributeMerge(@"MaxFileSize", attributesToIgnore)) {
				if (attributes.ContainsKey("MaxFileSize")) {
					entity.MaxFileSize = XmlConvert.ToDouble(attributes["MaxFileSize"]);
				}
				else {
					entity.MaxFileSize = null;
				}
			}
		}

		public override void ReadFileStreamReference(IPackage entity, XmlReader reader, ImportContext context)
		{
			context.IElementImportInstance.ReadFileStreamReference(entity, reader, context);
		}

		public override void UpdateFileStream(IPackage entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
		{
			context.IElementImportInstance.UpdateFileStream(entity, fileStreamColumnName, reader, context);
		}

		public override void UpdateReferences(IPackage entity, string oldId, Dictionary<string, string> references, bool removeReferences, ImportContext context)
		{
			// Element-level references are resolved first; only SolutionDirectory is handled here.
			context.IElementImportInstance.UpdateReferences(entity, oldId, references, removeReferences, context);
			if (references.ContainsKey("SolutionDirectory")) {
				string oldEntityId = references["SolutionDirectory"];
				// A key present with a null value changes nothing: the reference is neither set
				// nor cleared.
				if (oldEntityId != null) {
					// The exported id is mapped to the entity created in this import; a null
					// result means that directory has not been imported.
					Ixtevo.Objectif.Components.EntityComponent.Entities.DirectoryProduct newEntity = context.DirectoryProductImportInstance.QueryNewEntityForOldId(oldEntityId, context);
					if (newEntity != null) {
						entity.SolutionDirectory = newEntity;
					}
					else {
						// An unresolved directory is recorded on the context with the package, its
						// old id and the property name, and the current SolutionDirectory is left
						// untouched.
						context.AddMissingReferenceAttribute(oldEntityId, entity, oldId, @"SolutionDirectory");
					}
				}
			}
			else if (removeReferences) {
				// Clearing happens only when the caller asks for removal and the incoming data
				// carries no SolutionDirectory key.
				entity.SolutionDirectory = null;
			}
		}

		public override ChildMergeState MergeChildElement(XmlReader xmlReader, EntityIdentifier entityIdentifier, string xmiId, string uuid, string ouid, string cuid, ImportContext context, ElementImportMode parentImportMode)
		{
			// The element importer gets the first chance at the child element.
			ChildMergeState result = context.IElementImportInstance.MergeChildElement(xmlReader, entityIdentifier, xmiId, uuid, ouid, cuid, context, parentImportMode);
			// Unhandled and ChildNotFoundRemove fall through so the package can try its own
			// Features collection; any other state means the element importer dealt with the
			// child.
			if (result != ChildMergeState.Unhandled && result != ChildMergeState.ChildNotFoundRemove)
				return result;

			// Elements outside the configured entities namespace are not package children and are
			// reported as ChildNotFoundOverridden.
			if (xmlReader.NamespaceURI != context.Configuration.EntitiesNamespace)
				return ChildMergeState.ChildNotFoundOverridden;

			String typeName = GetEntityTypeName(xmlReader);
			if (typeName == null) {
				// A child without a type name cannot be created, so the import stops here.
				throw new ImportException("Child entity must provide a type name.");
			}
			EntityImportIdentifier entityImportIdentifier = null;
			
			if(xmlReader.LocalName == @"Features") {
				// With import mode Off, no collection merge runs and entityImportIdentifier stays
				// null, yet MergeOrCreateEntity is still called with it.
				if (context.Configuration.ImportMode != ImportMode.Off)
					MergeChildCollection(xmlReader, entityIdentifier, @"Features", typeName, xmiId, uuid, ouid, cuid, context, parentImportMode, out entityImportIdentifier);
				return MergeOrCreateEntity(xmlReader, typeName, entityIdentifier, @"Features", entityImportIdentifier, context, parentImportMode);
			}
			// Any other element name in the entities namespace is not a package child.
			return ChildMergeState.ChildNotFoundOverridden;
		}

		public override void SetParent(IPackage entity, Object parent, string parentChildPropertyName, ImportContext context)
		{
			context.IElementImportInstance.SetParent(entity, parent, parentChildPropertyName, context);
		}
		
		public override bool SupportsUniqueIdentifiers(ImportContext context)
		{
			return context.IElementImportInstance.SupportsUniqueIdentifiers(context);
		}

		public override void SetUuid(IPackage entity, string uuid, ImportContext context)
		{
			context.IElementImportInstance.SetUuid(entity, uuid, context);
		}

		public override string GetUuid(IPackage entity, ImportContext context)
		{
			return context.IElementImportInstance.GetUuid(entity, context);
		}

		public override void SetOuid(IPackage entity, string ouid, ImportContext context)
		{
			context.IElementImportInstance.SetOuid(entity, ouid, context);
		}

		public override string GetOuid(IPackage entity, ImportContext context)
		{
			return context.IElementImportInstance.GetOuid(entity, context);
		}

		public override void SetCuid(IPackage entity, string cuid, ImportContext context)
		{
			context.IElementImportInstance.SetCuid(entity, cuid, context);
		}

		public override string GetCuid(IPackage entity, ImportContext context)
		{
			return context.IElementImportInstance.GetCuid(entity, context);
		}

		public override void SetIsStub(IPackage entity, bool value, ImportContext context)
		{
			context.IElementImportInstance.SetIsStub(entity, value, context);
		}

		public override Boolean IsXmiChildElement(String localName, ImportContext context)
		{
			// An element counts as a child if either the element importer or the package
			// recognises its name; the package adds only Features.
			if (context.IElementImportInstance.IsXmiChildElement(localName, context)) {
				return true;
			}
			switch (localName)
			{
				case @"Features":
					return true;

			}
			return false;
		}
		
		public override Boolean CheckForModificationsOnTarget(IPackage entity, ImportContext context, ReplicationPointInformation mergeReplicationPoint)
		{
			// Looks up the package revision recorded at the merge replication point.
			IPackageRevision revisionEntity = entity.GetRevisionByRevisionPointId(context.NHibernateSession, mergeReplicationPoint.Id);

	        // True means the target changed after that point. For example, revision version 3
	        // against current version 5 gives true; equal versions or no revision at that point
	        // give false.
	        if (revisionEntity != null && revisionEntity.EntityVersion < entity.Version)
	        {
	            return true;
	        }

	        return false;
		}

		/// <summary>
		/// Returns false at the first differing package attribute and consults the element importer
		/// only after all package attributes match; skipped names count as equal.
		/// </summary>
		public override Boolean CheckEqualityOnAttributes(IPackage entity, Dictionary<string, string> attributes, ImportContext context)
		{
			IList<string> attributesToIgnore = GetAttributesToIgnoreByUpdate(entity, context);
			if (ExecuteAttributeMerge(@"TechnicalName", attributesToIgnore)) {
				if (attributes.ContainsKey("TechnicalName")) {
					// String attributes are compared with the string operator, which is ordinal
					// and case-sensitive.
					if (entity.TechnicalName != attributes["TechnicalName"]) {
						return false;
					}
				}
				else {
					// With TechnicalName absent, the entity must hold exactly an empty string; a
					// null TechnicalName also counts as a difference.
					if (entity.TechnicalName != string.Empty) {
						return false;
					}
				}
			}

			if (ExecuteAttributeMerge(@"AssignedLanguage", attributesToIgnore)) {
				if (attributes.ContainsKey("AssignedLanguage")) {
					if (entity.AssignedLanguage != attributes["AssignedLanguage"]) {
						return false;
					}
				}
				else {
					if (entity.AssignedLanguage != null) {
						return false;
					}
				}
			}

			if (ExecuteAttributeMerge(@"Public", attributesToIgnore)) {
				if (attributes.ContainsKey("Public")) {
					if (entity.Public != XmlConvert.ToBoolean(attributes["Public"])) {
						return false;
					}
				}
				else {
					if (entity.Public != false) {
						return false;
					}
				}
			}

			if (ExecuteAttributeMerge(@"Note", attributesToIgnore)) {
				if (attributes.ContainsKey("Note")) {
					if (entity.Note != attributes["Note"]) {
						return false;
					}
				}
				else {
					if (entity.Note != null) {
						return false;
					}
				}
			}

			if (ExecuteAttributeMerge(@"ParserConfiguration", attributesToIgnore)) {
				if (attributes.ContainsKey("ParserConfiguration")) {
					if (entity.ParserConfiguration != attributes["ParserConfiguration"]) {
						return false;
					}
				}
				else {
					if (entity.ParserConfiguration != null) {
						return false;
					}
				}
			}

			if (ExecuteAttributeMerge(@"NameSpace", attributesToIgnore)) {
				if (attributes.ContainsKey("NameSpace")) {
					if (entity.NameSpace != XmlConvert.ToBoolean(attributes["NameSpace"])) {
						return false;
					}
				}
				else {
					if (entity.NameSpace != false) {
						return false;
					}
				}
			}

			if (ExecuteAttributeMerge(@"Project", attributesToIgnore)) {
				if (attributes.ContainsKey("Project")) {
					if (entity.Project != XmlConvert.ToBoolean(attributes["Project"])) {
						return false;
					}
				}
				else {
					if (entity.Project != false) {
						return false;
					}
				}
			}

			if (ExecuteAttributeMerge(@"Color", attributesToIgnore)) {
				if (attributes.ContainsKey("Color")) {
					if (entity.Color != XmlConvert.ToInt64(attributes["Color"])) {
						return false;
					}
				}
				else {
					if (entity.Color != 0) {
						return false;
					}
				}
			}

			if (ExecuteAttributeMerge(@"Path", attributesToIgnore)) {
				if (attributes.ContainsKey("Path")) {
					if (entity.Path != attributes["Path"]) {
						return false;
					}
				}
				else {
					if (entity.Path != null) {
						return false;
					}
				}
			}

			if (ExecuteAttributeMerge(@"IsRelativePath", attributesToIgnore)) {
				if (attributes.ContainsKey("IsRelativePath")) {
					if (entity.IsRelativePath != XmlConvert.ToBoolean(attributes["IsRelativePath"])) {
						return false;
					}
				}
				else {
					if (entity.IsRelativePath != false) {
						return false;
					}
				}
			}

			if (ExecuteAttributeMerge(@"PackageSortKind", attributesToIgnore)) {
				if (attributes.ContainsKey("PackageSortKind")) {
					// The incoming text is converted with the same XmlEnumConvert as in
					// UpdateAttributes, so both sides compare enum values rather than text.
					if (entity.PackageSortKind != context.XmlEnumConvert.ToEnum<PackageSortKind>(attributes["PackageSortKind"])) {
						return false;
					}
				}
				else {
					if (entity.PackageSortKind != (PackageSortKind) 0) {
						return false;
					}
				}
			}

			if (ExecuteAttributeMerge(@"UploadFileSizeLimit", attributesToIgnore)) {
				if (attributes.ContainsKey("UploadFileSizeLimit")) {
					if (entity.UploadFileSizeLimit != context.XmlEnumConvert.ToEnum<UploadFileSizeLimit>(attributes["UploadFileSizeLimit"])) {
						return false;
					}
				}
				else {
					if (entity.UploadFileSizeLimit != (UploadFileSizeLimit) 0) {
						return false;
					}
				}
			}

			if (ExecuteAttributeMerge(@"MaxFileSize", attributesToIgnore)) {
				if (attributes.ContainsKey("MaxFileSize")) {
					// The lifted comparison treats a null MaxFileSize as different from any parsed
					// number, including 0.
					if (entity.MaxFileSize != XmlConvert.ToDouble(attributes["MaxFileSize"])) {
						return false;
					}
				}
				else {
					if (entity.MaxFileSize != null) {
						return false;
					}
				}
			}
			if (!context.IElementImportInstance.CheckEqualityOnAttributes(entity, attributes, context))
			    return false;
			return true;
		}


		public override ComparisionState CheckEqualityOnReferences(IPackage entity, Dictionary<string, string> references, ImportContext context)
		{

			// A present SolutionDirectory key means the entity must have a directory, so a missing
			// one is Unequal even when the key's value is null.
			if (references.ContainsKey(@"SolutionDirectory")) {
				if (entity.SolutionDirectory == null) {
					return ComparisionState.Unequal;
				}

				String oldReferenceID = references["SolutionDirectory"];
				if (oldReferenceID != null) {
					Ixtevo.Objectif.Components.EntityComponent.Entities.DirectoryProduct updated = context.DirectoryProductImportInstance.QueryNewEntityForOldId(oldReferenceID, context);
					if (updated == null) {
						// An old id that cannot be mapped to an imported directory yields Error
						// rather than Unequal, since no comparison is possible.
						return ComparisionState.Error;
					}
					// Directories are compared by Id, not by object identity.
					if (entity.SolutionDirectory.Id != updated.Id) {
						return ComparisionState.Unequal;
					}
				}
			}
			else {
				if (entity.SolutionDirectory != null) {
					return ComparisionState.Unequal;
				}
			}
			// The element-level reference comparison runs only when SolutionDirectory matched, and
			// its non-Equal result is passed on unchanged.
			ComparisionState baseReferenceState = context.IElementImportInstance.CheckEqualityOnReferences(entity, references, context);
			if (baseReferenceState != ComparisionState.Equal)
				return baseReferenceState;

			return ComparisionState.Equal;

		}

		public override ComparisionState PerformPreliminaryFileStreamCheck(IPackage entity, XmlReader reader, ImportContext context)
		{
			// The package has no file streams of its own, so the element importer decides alone.
			ComparisionState baseFileStreamCheck = context.IElementImportInstance.PerformPreliminaryFileStreamCheck(entity, reader, context);
			if (baseFileStreamCheck != ComparisionState.Equal)
				return baseFileStreamCheck;

			return ComparisionState.Equal;
		}

		public override Boolean CheckEqualityOnFileStreams(IPackage entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
		{
			if (!context.IElementImportInstance.CheckEqualityOnFileStreams(entity, fileStreamColumnName, reader, context))
				return false;
			return true;
		}

		/// <summary>
		/// Builds a normalised attribute set: element-level entries first, then package entries.
		/// Dictionary.Add throws if the element result already contains one of the package names.
		/// </summary>
		public override Dictionary<string, string> GetAttributes(Dictionary<string, string> xmlAttributes, ImportContext context)
		{
			Dictionary<string, string> result = new Dictionary<string, string>();
			var baseResult = context.IElementImportInstance.GetAttributes(xmlAttributes, context);

			foreach(var item in baseResult)
				result.Add(item.Key, item.Value);

			if (xmlAttributes.ContainsKey("TechnicalName")) {
				result.Add("TechnicalName", xmlAttributes["TechnicalName"]);
			}
			else {
				// Defaults are filled only for attributes whose default is not null;
				// AssignedLanguage, Note, ParserConfiguration, Path and MaxFileSize stay absent,
				// which later readers treat as null.
				result.Add("TechnicalName", string.Empty);
			}
			if (xmlAttributes.ContainsKey("AssignedLanguage")) {
				result.Add("AssignedLanguage", xmlAttributes["AssignedLanguage"]);
			}
			if (xmlAttributes.ContainsKey("Public")) {
				result.Add("Public", xmlAttributes["Public"]);
			}
			else {
				// Defaults are stored as XML text, for example false as "false" and Color 0 as
				// "0", so later parsing handles them like supplied values.
				result.Add("Public", XmlConvert.ToString(false));
			}
			if (xmlAttributes.ContainsKey("Note")) {
				result.Add("Note", xmlAttributes["Note"]);
			}
			if (xmlAttributes.ContainsKey("ParserConfiguration")) {
				result.Add("ParserConfiguration", xmlAttributes["ParserConfiguration"]);
			}
			if (xmlAttributes.ContainsKey("NameSpace")) {
				result.Add("NameSpace", xmlAttributes["NameSpace"]);
			}
			else {
				result.Add("NameSpace", XmlConvert.ToString(false));
			}
			if (xmlAttributes.ContainsKey("Project")) {
				result.Add("Project", xmlAttributes["Project"]);
			}
			else {
				result.Add("Project", XmlConvert.ToString(false));
			}
			if (xmlAttributes.ContainsKey("Color")) {
				result.Add("Color", xmlAttributes["Color"]);
			}
			else {
				result.Add("Color", XmlConvert.ToString(0));
			}
			if (xmlAttributes.ContainsKey("Path")) {
				result.Add("Path", xmlAttributes["Path"]);
			}
			if (xmlAttributes.ContainsKey("IsRelativePath")) {
				result.Add("IsRelativePath", xmlAttributes["IsRelativePath"]);
			}
			else {
				result.Add("IsRelativePath", XmlConvert.ToString(false));
			}
			if (xmlAttributes.ContainsKey("PackageSortKind")) {
				result.Add("PackageSortKind", xmlAttributes["PackageSortKind"]);
			}
			else {
				result.Add("PackageSortKind", context.XmlEnumConvert.ToString((PackageSortKind) 0));
			}
			if (xmlAttributes.ContainsKey("UploadFileSizeLimit")) {
				result.Add("UploadFileSizeLimit", xmlAttributes["UploadFileSizeLimit"]);
			}
			else {
				result.Add("UploadFileSizeLimit", context.XmlEnumConvert.ToString((UploadFileSizeLimit) 0));
			}
			if (xmlAttributes.ContainsKey("MaxFileSize")) {
				result.Add("MaxFileSize", xmlAttributes["MaxFileSize"]);
			}
			return result;
		}

		public override Dictionary<string, string> GetReferences(Dictionary<string, string> xmlReferences, ImportContext context)
		{
			Dictionary<string, string> result = new Dictionary<string, string>();
			// Element-level references come first; a package SolutionDirectory is added only when
			// present, and Add throws if the element result already holds that key.
			var baseResult = context.IElementImportInstance.GetReferences(xmlReferences, context);

			foreach(var item in baseResult)
				result.Add(item.Key, item.Value);

			if (xmlReferences.ContainsKey("SolutionDirectory")) {
				result.Add("SolutionDirectory", xmlReferences["SolutionDirectory"]);
			}
			return result;
		}

		public override void ReadChildEntities(EntityIdentifier entityIdentifier, ImportContext context)
		{
			// Element-level children are registered before the package's Features.
			context.IElementImportInstance.ReadChildEntities(entityIdentifier, context);
			ReadFeaturesChild(entityIdentifier, context);
		}

		public override void RemoveChildren(EntityIdentifier entityIdentifier, ImportContext context, ReplicationPointInformation replicationPoint)
		{
			// Removal runs in the opposite order: Features first, then element-level children.
			RemoveChildrenFromCollection(@"Features", entityIdentifier, context, replicationPoint);
			context.IElementImportInstance.RemoveChildren(entityIdentifier, context, replicationPoint);
		}

		/// <summary>
		/// Converts one raw value to its typed form for a known package attribute name. Malformed
		/// text throws from XmlConvert or the enum converter instead of returning false; unknown
		/// names go to the element importer.
		/// </summary>
		public override Boolean TryGetValue(string attributeName, string attributeValue, ImportContext context, out object value)
		{
			// The out value is null whenever neither this method nor the element importer
			// recognises the name.
			value = null;
			switch (attributeName)
			{
				case "TechnicalName": {
						value = attributeValue;
						return true;
					}
				case "AssignedLanguage": {
						value = attributeValue;
						return true;
					}
				case "Public": {
						value = XmlConvert.ToBoolean(attributeValue);
						return true;
					}
				case "Note": {
						value = attributeValue;
						return true;
					}
				case "ParserConfiguration": {
						value = attributeValue;
						return true;
					}
				case "NameSpace": {
						value = XmlConvert.ToBoolean(attributeValue);
						return true;
					}
				case "Project": {
						value = XmlConvert.ToBoolean(attributeValue);
						return true;
					}
				case "Color": {
						value = XmlConvert.ToInt64(attributeValue);
						return true;
					}
				case "Path": {
						value = attributeValue;
						return true;
					}
				case "IsRelativePath": {
						value = XmlConvert.ToBoolean(attributeValue);
						return true;
					}
				case "PackageSortKind": {
						value = context.XmlEnumConvert.ToEnum<PackageSortKind>(attributeValue);
						return true;
					}
				case "UploadFileSizeLimit": {
						value = context.XmlEnumConvert.ToEnum<UploadFileSizeLimit>(attributeValue);
						return true;
					}
				case "MaxFileSize": {
						value = XmlConvert.ToDouble(attributeValue);
						return true;
					}
				default: {
						if (context.IElementImportInstance.TryGetValue(attributeName, attributeValue, context, out value))
							return true;
						return false;
					}
			}
		}
		
		public override long GetLastRevisionId(IPackage entity, ImportContext context)
		{
			// Uses the revision point id of the package's latest revision.
			IPackageRevision lastRevision = entity.GetLastRevision(context.NHibernateSession);
			if (lastRevision != null)
			{
				return lastRevision.IPackageRevisionPointId;
			}
			// Without any package revision, the base implementation supplies the id.
			return base.GetLastRevisionId(entity, context);
		}
		

		public override void Initialize(ImportContextBase context)
		{
			// Deleted packages are pre-registered only when import is active and conflicts resolve
			// in favour of the target.
			if (context.Configuration.ImportMode != ImportMode.Off && context.Configuration.ConflictResolutionMode == ConflictResolutionMode.PreferTarget)
			{
				// Each deleted package revision for the target project becomes a deleted-entity
				// entry.
				foreach (IPackageRevision revision in IPackageRevisionExtension.GetDeletedEntities(null, context.NHibernateSession, context.TargetProjectUuid))
				{
					// Only the type, package id and revision point id are known here, so uuid,
					// ouid and cuid are passed as empty strings.
					EntityRevisionImportIdentifier identifier = new EntityRevisionImportIdentifier(typeof(IPackage), revision.IPackageId, string.Empty, string.Empty, string.Empty, revision.IPackageRevisionPointId);
					context.ImportInformation.AddDeletedEntity(identifier);
				}
			}
		}

		/// <summary>
		/// Lazy iterator: element-level reference names come first, then SolutionDirectory.
		/// </summary>
		public override IEnumerable<String> GetReferenceNames(ImportContext context)
		{
			foreach(var item in context.IElementImportInstance.GetReferenceNames(context))
				yield return item;
			
			yield return @"SolutionDirectory";
		}

		public override IEnumerable<String> GetAttributeNames(ImportContext context)
		{
			// Package attribute names come before the element-level names, the reverse of
			// GetReferenceNames; the element importer is queried only when enumeration reaches
			// that point.
			yield return @"TechnicalName";
			yield return @"AssignedLanguage";
			yield return @"Public";
			yield return @"Note";
			yield return @"ParserConfiguration";
			yield return @"NameSpace";
			yield return @"Project";
			yield return @"Color";
			yield return @"Path";
			yield return @"IsRelativePath";
			yield return @"PackageSortKind";
			yield return @"UploadFileSizeLimit";
			yield return @"MaxFileSize";
			foreach(var item in context.IElementImportInstance.GetAttributeNames(context))
				yield return item;
		}

		public override IEnumerable<String> GetSingleChildCollectionNames(ImportContext context)
		{
			// Only element-level names are returned; the package adds no single-child collection,
			// and Features is handled as a collection elsewhere.
			foreach(var item in context.IElementImportInstance.GetSingleChildCollectionNames(context))
				yield return item;
			
		}

		public override void ResetRequiredReferences(IPackage entity, ImportContext context)
		{
			context.IElementImportInstance.ResetRequiredReferences(entity, context);
		}

		public override void EnsureAttributeExists(Dictionary<string, string> attributes, ImportContext context)
		{
			// The package adds nothing here and defers fully to the base.
			base.EnsureAttributeExists(attributes, context);
		}

		
		private void ReadFeaturesChild(EntityIdentifier entityIdentifier, ImportContext context)
		{
			// Loads the package by id so its current Features can be listed.
			var entity = EntityManager.Load<IPackage>(entityIdentifier.Id, context);
			// The predicate accepts every item, so every feature is registered.
			foreach (var childEntityInstance in entity.Features.Where(childEntityInstance => true))
			{
				// Uuid, ouid, cuid and the deviance identifier of each feature are read through
				// DevelopmentTemplateImportInstance, not through the package importer.
				context.ImportInformation.AddChildEntity(entityIdentifier, @"Features", new EntityImportIdentifier(childEntityInstance.GetType(), EntityManager.GetIdentifier(childEntityInstance, context), context.DevelopmentTemplateImportInstance.GetUuid(childEntityInstance, context), context.DevelopmentTemplateImportInstance.GetOuid(childEntityInstance, context), context.DevelopmentTemplateImportInstance.GetCuid(childEntityInstance, context), context.DevelopmentTemplateImportInstance.GetDevianceEntityIdentifier(childEntityInstance, context)));
			}
		}

    public override IList<string> GetAttributesToIgnoreByUpdate(object entityInstance, ImportContextBase context)
    {
               // The list depends only on the context and never on entityInstance, so every
               // package in one import skips the same attributes.
               return FileSizeLimitImportExtension.GetAttributesToIgnoreByImport(context);
    }
  }
}
