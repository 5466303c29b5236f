/*
 * Imports Organization entities from XML into the entity store, layering the Organization's own
 * attributes, its GeographicalRegion reference and its seven child collections on top of the
 * shared element importer in context.IElementImportInstance. Almost every override calls that
 * importer first and then handles the Organization's own members. RemoveChildren and
 * GetAttributeNames run their own part first, and several overrides only delegate. GetAttributes
 * and GetReferences turn the raw XML dictionaries into normalized ones. UpdateAttributes and
 * UpdateReferences write those values onto the entity, while the CheckEquality methods compare the
 * same values without writing. MergeChildElement sends child XML elements to the right collection,
 * ReadChildEntities records the children already in the database, and RemoveChildren prunes
 * children the file no longer contains. Shared state such as Configuration, ImportInformation and
 * NHibernateSession lives in the ImportContext that every call receives.
 */
using System;
using System.Linq;
using System.Xml;
using System.Collections.Generic;
using log4net;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using UniqueId = Ixtevo.Objectif.Components.EntityComponent.Entities.UniqueId;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport {
	
	/// <summary>
	/// The class declares no fields, so each call works only from its arguments and the shared
	/// ImportContext, and one instance can serve any number of Organization entities.
	/// </summary>
	public class OrganizationImport : EntityImportBase<Organization, ImportContext>   {
		
#region UpdateRequiredReferences
		//=============================================================
		// UpdateRequiredReferences
		//=============================================================

		public override RequiredReferencesState UpdateRequiredReferences(Organization entity, object entityId, string oldId, EntityIdentifier parentEntity, string parentChildPropertyName, Dictionary<string, string> references, XmlReader xmlReader, ElementImportMode elementImportMode, ImportContext context)
		{
			// The Organization checks no required references of its own, so the result is decided
			// by the base importer alone: Incomplete is passed through, and any other state is
			// reported as Complete.
			if (context.IElementImportInstance.UpdateRequiredReferences(entity, entityId, oldId, parentEntity, parentChildPropertyName, references, xmlReader, elementImportMode, context) == RequiredReferencesState.Incomplete)
				{ return RequiredReferencesState.Incomplete; }
        	
			return RequiredReferencesState.Complete;
		}
#endregion

#region UpdateAttributes
		//=============================================================
		// UpdateAttributes
		//=============================================================

		public override void UpdateAttributes(Organization entity, Dictionary<string, string> attributes, ImportContext context)
		{
			// The base importer's attributes are written first, then the Organization's own
			// attributes in the fixed order below.
			context.IElementImportInstance.UpdateAttributes(entity, attributes, context);
			// The ignore list is built once per call and consulted by every block.
			// CheckEqualityOnAttributes uses the same list, so an attribute skipped here is also
			// skipped when comparing.
			IList<string> attributesToIgnore 
	= this.GetAttributesToIgnoreByUpdate(entity, context);

			// Each block runs only when ExecuteAttributeMerge permits it for that name. Inside a
			// block, a present attribute overwrites the property and an absent one resets it to
			// null or to the type default, so a missing attribute clears the stored value instead
			// of keeping it.
			if(ExecuteAttributeMerge("Note", attributesToIgnore))
			{
				
        		
        
        if(attributes.ContainsKey("Note"))
        {
        	entity.Note = attributes["Note"];
        }
        else
        {
        	entity.Note = null;
        }
        
			}

			if(ExecuteAttributeMerge("OrganizationKind", attributesToIgnore))
			{
				
        		
        
        if(attributes.ContainsKey("OrganizationKind"))
        {
        	// Enum text is converted through context.XmlEnumConvert, the same converter
        	// GetAttributes uses to produce default text, so both directions agree on the
        	// spelling.
        	entity.OrganizationKind = context.XmlEnumConvert.ToEnum<Ixtevo.Objectif.Components.EntityComponent.EntityEnums.OrganizationKind>(attributes["OrganizationKind"]);
        }
        else
        {
        	// default(OrganizationKind) is the enum's zero value, which GetAttributes also
        	// supplies as text when the XML omits the attribute.
        	entity.OrganizationKind = default(Ixtevo.Objectif.Components.EntityComponent.EntityEnums.OrganizationKind);
        }
        
			}

			if(ExecuteAttributeMerge("ShortName", attributesToIgnore))
			{
				
        		
        
        if(attributes.ContainsKey("ShortName"))
        {
        	entity.ShortName = attributes["ShortName"];
        }
        else
        {
        	entity.ShortName = null;
        }
        
			}

			if(ExecuteAttributeMerge("AllocationDateTime", attributesToIgnore))
			{
				
        		
        
        if(attributes.ContainsKey("AllocationDateTime"))
        {
        	// With XmlDateTimeSerializationMode.Utc the parsed value comes back as UTC, and a
        	// value that carries an offset is shifted to UTC. Malformed text throws
        	// FormatException and aborts the update.
        	entity.AllocationDateTime = (DateTime?)System.Xml.XmlConvert.ToDateTime(attributes["AllocationDateTime"], System.Xml.XmlDateTimeSerializationMode.Utc);
        }
        else
        {
        	entity.AllocationDateTime = null;
        }
        
			}

			if(ExecuteAttributeMerge("OrgWizardConfiguration", attributesToIgnore))
			{
				
        		
        
        if(attributes.ContainsKey("OrgWizardConfiguration"))
        {
        	entity.OrgWizardConfiguration = attributes["OrgWizardConfiguration"];
        }
        else
        {
        	entity.OrgWizardConfiguration = null;
        }
        
			}

			if(ExecuteAttributeMerge("CurrencyUnit", attributesToIgnore))
			{
				
        		
        
        if(attributes.ContainsKey("CurrencyUnit"))
        {
        	entity.CurrencyUnit = attributes["CurrencyUnit"];
        }
        else
        {
        	entity.CurrencyUnit = null;
        }
        
			}

			if(ExecuteAttributeMerge("UploadFileSizeLimit", attributesToIgnore))
			{
				
        		
        
        if(attributes.ContainsKey("UploadFileSizeLimit"))
        {
        	// Same enum conversion as OrganizationKind. A missing attribute falls back to
        	// default(UploadFileSizeLimit).
        	entity.UploadFileSizeLimit = context.XmlEnumConvert.ToEnum<Ixtevo.Objectif.Components.EntityComponent.EntityEnums.UploadFileSizeLimit>(attributes["UploadFileSizeLimit"]);
        }
        else
        {
        	entity.UploadFileSizeLimit = default(Ixtevo.Objectif.Components.EntityComponent.EntityEnums.UploadFileSizeLimit);
        }
        
			}

			if(ExecuteAttributeMerge("MaxFileSize", attributesToIgnore))
			{
				
        		
        
        if(attributes.ContainsKey("MaxFileSize"))
        {
        	entity.MaxFileSize = (double?)System.Xml.XmlConvert.ToDouble(attributes["MaxFileSize"]);
        }
        else
        {
        	entity.MaxFileSize = null;
        }
        
			}

			if(ExecuteAttributeMerge("DefaultFontName", attributesToIgnore))
			{
				
        		
        
        if(attributes.ContainsKey("DefaultFontName"))
        {
        	entity.DefaultFontName = attributes["DefaultFontName"];
        }
        else
        {
        	entity.DefaultFontName = null;
        }
        
			}

			if(ExecuteAttributeMerge("DefaultFontSize", attributesToIgnore))
			{
				
        		
        
        if(attributes.ContainsKey("DefaultFontSize"))
        {
        	// Parsed like MaxFileSize, so "10" and "10.0" both give 10.0.
        	entity.DefaultFontSize = (double?)System.Xml.XmlConvert.ToDouble(attributes["DefaultFontSize"]);
        }
        else
        {
        	entity.DefaultFontSize = null;
        }
        
			}

			if(ExecuteAttributeMerge("DeleteProtectionDisabled", attributesToIgnore))
			{
				
        		
        
        if(attributes.ContainsKey("DeleteProtectionDisabled"))
        {
        	// XmlConvert.ToBoolean accepts "true", "false", "1" and "0", so "1" sets the flag.
        	// Because the property is a plain bool, an absent attribute means false.
        	entity.DeleteProtectionDisabled = System.Xml.XmlConvert.ToBoolean(attributes["DeleteProtectionDisabled"]);
        }
        else
        {
        	entity.DeleteProtectionDisabled = default(bool);
        }
        
			}

			if(ExecuteAttributeMerge("GridPagingIsEnabled", attributesToIgnore))
			{
				
        		
        
        if(attributes.ContainsKey("GridPagingIsEnabled"))
        {
        	// Unlike DeleteProtectionDisabled, this property is nullable, so an absent attribute
        	// leaves it null and "no value" stays distinct from false.
        	entity.GridPagingIsEnabled = (bool?)System.Xml.XmlConvert.ToBoolean(attributes["GridPagingIsEnabled"]);
        }
        else
        {
        	entity.GridPagingIsEnabled = null;
        }
        
			}

			if(ExecuteAttributeMerge("GridPagingDefaultSize", attributesToIgnore))
			{
				
        		
        
        if(attributes.ContainsKey("GridPagingDefaultSize"))
        {
        	// XmlConvert.ToInt64 turns "50" into 50. Text outside the long range throws
        	// OverflowException, and non-numeric text throws FormatException.
        	entity.GridPagingDefaultSize = (long?)System.Xml.XmlConvert.ToInt64(attributes["GridPagingDefaultSize"]);
        }
        else
        {
        	entity.GridPagingDefaultSize = null;
        }
        
			}
			// GetAttributesToIgnoreByUpdate always puts this name and MigrationGuid on the ignore
			// list, so whether this block and the next one run depends on how
			// ExecuteAttributeMerge treats that list.
			if (ExecuteAttributeMerge("IsMigratedFromOtherSystem", attributesToIgnore))
			{
        if (attributes.ContainsKey("IsMigratedFromOtherSystem"))
				{
					entity.IsMigratedFromOtherSystem = XmlConvert.ToBoolean(attributes["IsMigratedFromOtherSystem"]);
				}
				else
				{
					entity.IsMigratedFromOtherSystem = default(bool);
				}
			}
			if (ExecuteAttributeMerge("MigrationGuid", attributesToIgnore))
			{
        if (attributes.ContainsKey("MigrationGuid"))
				{
					// XmlConvert.ToGuid parses the standard hyphenated form. When the attribute is
					// absent, Guid.Empty is written, which matches the text GetAttributes supplies
					// as a default.
					entity.MigrationGuid = XmlConvert.ToGuid(attributes["MigrationGuid"]);
				}
				else
				{
					entity.MigrationGuid = Guid.Empty;
				}
			}
		}
#endregion

#region ReadFileStreamReference
		//=============================================================
		// ReadFileStreamReference
		//=============================================================
		public override void ReadFileStreamReference(Organization entity, XmlReader reader, ImportContext context)
		{
			// The Organization has no file stream columns of its own here, so reading the stream
			// reference is left entirely to the base importer.
			context.IElementImportInstance.ReadFileStreamReference(entity, reader, context);
		}
#endregion

#region UpdateFileStream
		//=============================================================
		// UpdateFileStream
		//=============================================================

		public override void UpdateFileStream(Organization entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
		{
			// All file stream updates are delegated, just as ReadFileStreamReference and the file
			// stream checks further down are.
			context.IElementImportInstance.UpdateFileStream(entity, fileStreamColumnName, reader, context);
			
		}
#endregion

#region UpdateReferences
		//=============================================================
		// UpdateReferences
		//=============================================================

		public override void UpdateReferences(Organization entity, string oldId, Dictionary<string, string> references, bool removeReferences, ImportContext context) 
		{
			// The base importer's references are resolved before the Organization's only reference
			// of its own.
			context.IElementImportInstance.UpdateReferences(entity, oldId, references, removeReferences, context);
			
			// There are three cases. A key with a non-null id resolves the region, a key with a
			// null id leaves the property untouched, and a missing key clears the region only when
			// removeReferences is true.
			if(references.ContainsKey("GeographicalRegion"))
			{
				string referenceId = references["GeographicalRegion"];
				
				if(referenceId != null)
				{
	        		// The id in the XML is the exported (old) id, so it is translated through the
	        		// GeographicalRegion importer into the entity created or matched during this
	        		// import.
	        		Ixtevo.Objectif.Components.EntityComponent.Entities.GeographicalRegion newEntity = context.GeographicalRegionImportInstance.QueryNewEntityForOldId(referenceId, context);
					
					if(newEntity != null)
					{
						entity.GeographicalRegion = newEntity;
					}
					else
					{
						// When the region has not been imported yet, the entity, its old id and
						// the property name are registered with the context, and the current
						// property value is left unchanged.
						context.AddMissingReferenceAttribute(referenceId, entity, oldId, "GeographicalRegion");
					}
				}
			}
			else if(removeReferences == true)
			{
				// When removeReferences is false, a missing key keeps whatever region the entity
				// already has.
				entity.GeographicalRegion = null;
			}

		}
#endregion		

#region MergeChildElement
		//=============================================================
		// MergeChildElement
		//=============================================================
		
		public override ChildMergeState MergeChildElement(XmlReader xmlReader, EntityIdentifier entityIdentifier, string xmiId, string uuid, string ouid, string cuid, ImportContext context, ElementImportMode parentImportMode)
		{
			// The base importer gets the first chance at every child element. Only elements it
			// reports as Unhandled reach the Organization's own collections below.
			ChildMergeState baseClassMergeState = context.IElementImportInstance.MergeChildElement(xmlReader, entityIdentifier, xmiId, uuid, ouid, cuid, context, parentImportMode);

			//if element is already handled by one of the base classes, then don't handle it and return the merge state of the base call
			if (baseClassMergeState != ChildMergeState.Unhandled || baseClassMergeState == ChildMergeState.MergeError)
			{
				return baseClassMergeState;
			}

			//if the child element is not contained in the entities namespace then it is not something we can handle, so return
			if (xmlReader.NamespaceURI != context.Configuration.EntitiesNamespace)
			{
				// Elements from a foreign namespace are reported as NotMerged rather than as an
				// error, so they are skipped without stopping the import.
				return ChildMergeState.NotMerged;
			}
			// The child's entity type name is read from the reader. A missing name is treated as
			// malformed input and throws ImportException.
			string elementEntityTypeName = GetEntityTypeName(xmlReader);
			if (elementEntityTypeName == null)
			{
				throw new ImportException("Child entity must provide a type name.");
			}
			// This identifier stays null in LoadExecute mode, because the MergeChild calls below
			// are skipped there, and MergeOrCreateEntity then receives null for the existing
			// child.
			EntityImportIdentifier createdChildElementEntityImportIdentifier = null;

			// see whether any of our properties is marked as child

			switch (xmlReader.LocalName)
			{
        //---------------------------------------------------------
        case "SettingGroups":
        //---------------------------------------------------------
        
        if (context.Configuration.ImportMode != ImportMode.LoadExecute)
				{
					// Outside LoadExecute mode, MergeChildCollection looks for an existing child
					// in this collection that matches the XML element and hands it back through
					// the out parameter. MergeOrCreateEntity then merges into it, or creates a new
					// child when nothing matched.
					MergeChildCollection(xmlReader, entityIdentifier, "SettingGroups", elementEntityTypeName, xmiId, uuid, ouid, cuid, context, parentImportMode, out createdChildElementEntityImportIdentifier);
				}
				return MergeOrCreateEntity(xmlReader, elementEntityTypeName, entityIdentifier, "SettingGroups", createdChildElementEntityImportIdentifier, context, parentImportMode);


        //---------------------------------------------------------
        case "UniqueIdSettings":
        //---------------------------------------------------------
        
        if (context.Configuration.ImportMode != ImportMode.LoadExecute)
				{
					MergeChildCollection(xmlReader, entityIdentifier, "UniqueIdSettings", elementEntityTypeName, xmiId, uuid, ouid, cuid, context, parentImportMode, out createdChildElementEntityImportIdentifier);
				}
				return MergeOrCreateEntity(xmlReader, elementEntityTypeName, entityIdentifier, "UniqueIdSettings", createdChildElementEntityImportIdentifier, context, parentImportMode);


        //---------------------------------------------------------
        case "ContextStereoTypes":
        //---------------------------------------------------------
        
        if (context.Configuration.ImportMode != ImportMode.LoadExecute)
				{
					MergeChildCollection(xmlReader, entityIdentifier, "ContextStereoTypes", elementEntityTypeName, xmiId, uuid, ouid, cuid, context, parentImportMode, out createdChildElementEntityImportIdentifier);
				}
				return MergeOrCreateEntity(xmlReader, elementEntityTypeName, entityIdentifier, "ContextStereoTypes", createdChildElementEntityImportIdentifier, context, parentImportMode);


        //---------------------------------------------------------
        case "UniqueIds":
        //---------------------------------------------------------
        
        if (context.Configuration.ImportMode != ImportMode.LoadExecute)
				{
					MergeChildCollection(xmlReader, entityIdentifier, "UniqueIds", elementEntityTypeName, xmiId, uuid, ouid, cuid, context, parentImportMode, out createdChildElementEntityImportIdentifier);
				}
				return MergeOrCreateEntity(xmlReader, elementEntityTypeName, entityIdentifier, "UniqueIds", createdChildElementEntityImportIdentifier, context, parentImportMode);


        //---------------------------------------------------------
        case "ObjectifTaskConfigurations":
        //---------------------------------------------------------
        
        if (context.Configuration.ImportMode != ImportMode.LoadExecute)
				{
					MergeChildCollection(xmlReader, entityIdentifier, "ObjectifTaskConfigurations", elementEntityTypeName, xmiId, uuid, ouid, cuid, context, parentImportMode, out createdChildElementEntityImportIdentifier);
				}
				return MergeOrCreateEntity(xmlReader, elementEntityTypeName, entityIdentifier, "ObjectifTaskConfigurations", createdChildElementEntityImportIdentifier, context, parentImportMode);


        //---------------------------------------------------------
        case "StereotypeSettings":
        //---------------------------------------------------------
        
        if (context.Configuration.ImportMode != ImportMode.LoadExecute)
				{
					MergeChildCollection(xmlReader, entityIdentifier, "StereotypeSettings", elementEntityTypeName, xmiId, uuid, ouid, cuid, context, parentImportMode, out createdChildElementEntityImportIdentifier);
				}
				return MergeOrCreateEntity(xmlReader, elementEntityTypeName, entityIdentifier, "StereotypeSettings", createdChildElementEntityImportIdentifier, context, parentImportMode);


        //---------------------------------------------------------
        case "OrganizationConfiguration":
        //---------------------------------------------------------
        
        if (context.Configuration.ImportMode != ImportMode.LoadExecute)
				{
					// OrganizationConfiguration holds a single child rather than a collection, so
					// MergeSingleChild is used instead of MergeChildCollection. This matches
					// GetSingleChildCollectionNames and ForceMergeForSingleChild.
					MergeSingleChild(xmlReader, entityIdentifier, "OrganizationConfiguration", elementEntityTypeName, xmiId, uuid, ouid, cuid, context, parentImportMode, out createdChildElementEntityImportIdentifier);
				}
				return MergeOrCreateEntity(xmlReader, elementEntityTypeName, entityIdentifier, "OrganizationConfiguration", createdChildElementEntityImportIdentifier, context, parentImportMode);


			// Any local name other than the seven cases above ends up here. When a child property
			// is added or removed, this switch, IsXmiChildElement, ReadChildEntities and
			// RemoveChildren must be changed together.
			default:
				// not identified
				return ChildMergeState.NotMerged;
			}
		}
#endregion

#region SetParent
		//=============================================================
		// SetParent
		//=============================================================
		public override void SetParent(Organization entity, object parent, string parentChildPropertyName, ImportContext context)
		{
			// Parent assignment is left entirely to the base importer, and no
			// Organization-specific parent handling is done.
			context.IElementImportInstance.SetParent(entity, parent, parentChildPropertyName, context);
		}
#endregion

#region SupportsUniqueIdentifiers
		//=============================================================
		// SupportsUniqueIdentifiers
		//=============================================================
		public override bool SupportsUniqueIdentifiers(ImportContext context)
		{
			// Whether uuid, ouid and cuid are supported is decided by the base importer.
			return context.IElementImportInstance.SupportsUniqueIdentifiers(context);
		}
#endregion
#region SetUniqueIdentifiers
		//=============================================================
		// SetUniqueIdentifiers
		//=============================================================
		public override void SetUuid(Organization entity, string uuid, ImportContext context)
		{
			// The uuid, ouid and cuid accessors and SetIsStub below all forward to the base
			// importer, so the Organization adds no storage of its own for these identifiers.
			context.IElementImportInstance.SetUuid(entity, uuid, context);
		}

		public override string GetUuid(Organization entity, ImportContext context)
		{
			return context.IElementImportInstance.GetUuid(entity, context);
		}

		public override void SetOuid(Organization entity, string ouid, ImportContext context)
		{
			context.IElementImportInstance.SetOuid(entity, ouid, context);
		}

		public override string GetOuid(Organization entity, ImportContext context)
		{
			return context.IElementImportInstance.GetOuid(entity, context);
		}

        public override void SetCuid(Organization entity, string cuid, ImportContext context)
		{
			context.IElementImportInstance.SetCuid(entity, cuid, context);
		}

		public override string GetCuid(Organization entity, ImportContext context)
		{
		    return context.IElementImportInstance.GetCuid(entity, context);
		}

		public override void SetIsStub(Organization entity, bool value, ImportContext context)
		{
			context.IElementImportInstance.SetIsStub(entity, value, context);
		}

#endregion

#region IsXmiChildElement
		//=============================================================
		// IsXmiChildElement
		//=============================================================
		public override bool IsXmiChildElement(string localName, ImportContext context)
		{
			// An element the base importer already claims counts as a child element no matter what
			// the Organization's own list says.
			if (context.IElementImportInstance.IsXmiChildElement(localName, context)) 
				{ return true; }
		
			var returnVal = false;
			// These are the same seven names that MergeChildElement handles. Any other name,
			// including null, leaves the result false.
			switch(localName)
			{
        case "SettingGroups":
				returnVal = true;
				break;
			case "UniqueIdSettings":
				returnVal = true;
				break;
			case "ContextStereoTypes":
				returnVal = true;
				break;
			case "UniqueIds":
				returnVal = true;
				break;
			case "ObjectifTaskConfigurations":
				returnVal = true;
				break;
			case "StereotypeSettings":
				returnVal = true;
				break;
			case "OrganizationConfiguration":
				returnVal = true;
				break;
			}

			return returnVal;
		}
#endregion	

#region CheckForModificationsOnTarget
/// <summary>
/// Looks up the target database's revision of this entity at the given replication point and
/// compares its stored version with the version carried by the imported entity.
/// </summary>
public override bool CheckForModificationsOnTarget(Organization entity, ImportContext context, ReplicationPointInformation mergeReplicationPoint)
		{			
			// get the revision entity of the local database (target database)
			var localRevision = EntityRevisions.OrganizationRevisionExtension.GetRevisionByRevisionPointId(entity, context.NHibernateSession, mergeReplicationPoint.Id);

			// if the revision in the database (localRevision) is lower than the revision inside the subset,
			// then we know that there are some modifications on the target.
			if (localRevision != null && localRevision.EntityVersion < (entity as IElement).Version)
			{
				// For example, a local revision with EntityVersion 4 against an imported version
				// of 6 returns true. Equal versions, or no revision at that replication point,
				// return false.
				return true;
			}
			return false;
		}
#endregion		
#region CheckEqualityOnAttributes

		//=============================================================
		// CheckEqualityOnAttributes
		//=============================================================
		public override bool CheckEqualityOnAttributes(Organization entity, Dictionary<string, string> attributes, ImportContext context)
		{
			// This uses the same ignore list as UpdateAttributes, so an attribute that would not
			// be written is also left out of the comparison.
			IList<string> attributesToIgnore 
	= this.GetAttributesToIgnoreByUpdate(entity, context);

			// Each block mirrors the matching block in UpdateAttributes, and the first mismatch
			// returns false at once. An absent attribute only matches a stored null or type
			// default, which is exactly the value UpdateAttributes would write.
			if(ExecuteAttributeMerge("Note", attributesToIgnore))
			{
				
        
        if(attributes.ContainsKey("Note"))
        {
        	// String != compares ordinally and case-sensitively, so a stored "Abc" against "abc"
        	// counts as a difference.
        	if(entity.Note != attributes["Note"])
			return false;
        }
        else
        {
        	if(entity.Note != null)
			return false;
        }
        
			}

			if(ExecuteAttributeMerge("OrganizationKind", attributesToIgnore))
			{
				
        
        if(attributes.ContainsKey("OrganizationKind"))
        {
        	// The XML text is converted with the same XmlEnumConvert.ToEnum call that
        	// UpdateAttributes uses, so equality holds exactly when an update would leave the
        	// value unchanged.
        	if(entity.OrganizationKind != context.XmlEnumConvert.ToEnum<Ixtevo.Objectif.Components.EntityComponent.EntityEnums.OrganizationKind>(attributes["OrganizationKind"]))
			return false;
        }
        else
        {
        	if(entity.OrganizationKind != default(Ixtevo.Objectif.Components.EntityComponent.EntityEnums.OrganizationKind))
			return false;
        }
        
			}

			if(ExecuteAttributeMerge("ShortName", attributesToIgnore))
			{
				
        
        if(attributes.ContainsKey("ShortName"))
        {
        	if(entity.ShortName != attributes["ShortName"])
			return false;
        }
        else
        {
        	if(entity.ShortName != null)
			return false;
        }
        
			}

			if(ExecuteAttributeMerge("AllocationDateTime", attributesToIgnore))
			{
				
        
        if(attributes.ContainsKey("AllocationDateTime"))
        {
        	// The XML value is first converted to UTC as in UpdateAttributes. DateTime comparison
        	// looks only at ticks, not Kind, so a stored value must hold the same UTC ticks to
        	// count as equal.
        	if(entity.AllocationDateTime != (DateTime?)System.Xml.XmlConvert.ToDateTime(attributes["AllocationDateTime"], System.Xml.XmlDateTimeSerializationMode.Utc))
			return false;
        }
        else
        {
        	if(entity.AllocationDateTime != null)
			return false;
        }
        
			}

			if(ExecuteAttributeMerge("OrgWizardConfiguration", attributesToIgnore))
			{
				
        
        if(attributes.ContainsKey("OrgWizardConfiguration"))
        {
        	if(entity.OrgWizardConfiguration != attributes["OrgWizardConfiguration"])
			return false;
        }
        else
        {
        	if(entity.OrgWizardConfiguration != null)
			return false;
        }
        
			}

			if(ExecuteAttributeMerge("CurrencyUnit", attributesToIgnore))
			{
				
        
        if(attributes.ContainsKey("CurrencyUnit"))
        {
        	if(entity.CurrencyUnit != attributes["CurrencyUnit"])
			return false;
        }
        else
        {
        	if(entity.CurrencyUnit != null)
			return false;
        }
        
			}

			if(ExecuteAttributeMerge("UploadFileSizeLimit", attributesToIgnore))
			{
				
        
        if(attributes.ContainsKey("UploadFileSizeLimit"))
        {
        	if(entity.UploadFileSizeLimit != context.XmlEnumConvert.ToEnum<Ixtevo.Objectif.Components.EntityComponent.EntityEnums.UploadFileSizeLimit>(attributes["UploadFileSizeLimit"]))
			return false;
        }
        else
        {
        	if(entity.UploadFileSizeLimit != default(Ixtevo.Objectif.Components.EntityComponent.EntityEnums.UploadFileSizeLimit))
			return false;
        }
        
			}

			if(ExecuteAttributeMerge("MaxFileSize", attributesToIgnore))
			{
				
        
        if(attributes.ContainsKey("MaxFileSize"))
        {
        	// The values are compared as parsed doubles, not as text, so a stored 12.0 equals both
        	// "12" and "12.0".
        	if(entity.MaxFileSize != (double?)System.Xml.XmlConvert.ToDouble(attributes["MaxFileSize"]))
			return false;
        }
        else
        {
        	if(entity.MaxFileSize != null)
			return false;
        }
        
			}

			if(ExecuteAttributeMerge("DefaultFontName", attributesToIgnore))
			{
				
        
        if(attributes.ContainsKey("DefaultFontName"))
        {
        	if(entity.DefaultFontName != attributes["DefaultFontName"])
			return false;
        }
        else
        {
        	if(entity.DefaultFontName != null)
			return false;
        }
        
			}

			if(ExecuteAttributeMerge("DefaultFontSize", attributesToIgnore))
			{
				
        
        if(attributes.ContainsKey("DefaultFontSize"))
        {
        	if(entity.DefaultFontSize != (double?)System.Xml.XmlConvert.ToDouble(attributes["DefaultFontSize"]))
			return false;
        }
        else
        {
        	if(entity.DefaultFontSize != null)
			return false;
        }
        
			}

			if(ExecuteAttributeMerge("DeleteProtectionDisabled", attributesToIgnore))
			{
				
        
        if(attributes.ContainsKey("DeleteProtectionDisabled"))
        {
        	// A plain bool compares against the parsed value, so "1" matches a stored true.
        	if(entity.DeleteProtectionDisabled != System.Xml.XmlConvert.ToBoolean(attributes["DeleteProtectionDisabled"]))
			return false;
        }
        else
        {
        	if(entity.DeleteProtectionDisabled != default(bool))
			return false;
        }
        
			}

			if(ExecuteAttributeMerge("GridPagingIsEnabled", attributesToIgnore))
			{
				
        
        if(attributes.ContainsKey("GridPagingIsEnabled"))
        {
        	if(entity.GridPagingIsEnabled != (bool?)System.Xml.XmlConvert.ToBoolean(attributes["GridPagingIsEnabled"]))
			return false;
        }
        else
        {
        	if(entity.GridPagingIsEnabled != null)
			return false;
        }
        
			}

			if(ExecuteAttributeMerge("GridPagingDefaultSize", attributesToIgnore))
			{
				
        
        if(attributes.ContainsKey("GridPagingDefaultSize"))
        {
        	// Compared as parsed longs, so "050" matches a stored 50.
        	if(entity.GridPagingDefaultSize != (long?)System.Xml.XmlConvert.ToInt64(attributes["GridPagingDefaultSize"]))
			return false;
        }
        else
        {
        	if(entity.GridPagingDefaultSize != null)
			return false;
        }
        
			}
			if (ExecuteAttributeMerge("IsMigratedFromOtherSystem", attributesToIgnore))
			{
        if (attributes.ContainsKey("IsMigratedFromOtherSystem"))
				{
					if (entity.IsMigratedFromOtherSystem != XmlConvert.ToBoolean(attributes["IsMigratedFromOtherSystem"]))
						return false;
				}
				else
				{
					if (entity.IsMigratedFromOtherSystem != default(bool))
						return false;
				}
			}
			if (ExecuteAttributeMerge("MigrationGuid", attributesToIgnore))
			{
        if (attributes.ContainsKey("MigrationGuid"))
				{
					// GUID equality is by value, so the comparison does not depend on the letter
					// case of the hex digits in the text.
					if (entity.MigrationGuid != XmlConvert.ToGuid(attributes["MigrationGuid"]))
						return false;
				}
				else
				{
					if (entity.MigrationGuid != Guid.Empty)
						return false;
				}
			}
			// The base importer's attributes are compared only after every Organization attribute
			// has matched.
			if (!context.IElementImportInstance.CheckEqualityOnAttributes(entity, attributes, context))
				{ return false; }
        	
			return true;
		}
#endregion

#region CheckEqualityOnReferences
/// <summary>
/// The result has three states. NotEqual means the reference differs, Undecided means the
/// referenced region cannot be resolved yet, and Equal means this reference and the base importer's
/// references all match.
/// </summary>
public override ComparisionState CheckEqualityOnReferences(Organization entity, Dictionary<string, string> references, ImportContext context)
		{
			if(references.ContainsKey("GeographicalRegion"))
			{
				// A present key against an entity with no region is NotEqual even when the key's
				// value is null, because this check runs before the null-id check.
				if(entity.GeographicalRegion == null)
				{
					return ComparisionState.NotEqual;
				}
				
				string referenceId = references["GeographicalRegion"];
				
				// A key with a null id against an existing region is not compared further, which
				// mirrors UpdateReferences leaving the property untouched in that case.
				if(referenceId != null)
				{
	        		Ixtevo.Objectif.Components.EntityComponent.Entities.GeographicalRegion referenceEntity = context.GeographicalRegionImportInstance.QueryNewEntityForOldId(referenceId, context);
					
					if(referenceEntity == null)
					{
						// The referenced region has not been imported yet, so the comparison
						// cannot be decided. This mirrors the missing-reference path in
						// UpdateReferences.
						return ComparisionState.Undecided;
					}
					
					// Regions are compared by Id, so two loaded instances of the same region count
					// as equal.
					if(entity.GeographicalRegion.Id != referenceEntity.Id)
					{
						return ComparisionState.NotEqual;
					}
				}
			}
			else if(entity.GeographicalRegion != null)
			{
				// No key while the entity still holds a region is treated as a difference,
				// whatever removeReferences would do during an update.
				return ComparisionState.NotEqual;
			}

			// Any state from the base importer other than Equal, whether NotEqual or Undecided, is
			// passed through unchanged.
			ComparisionState equalOnSpecificReferences = context.IElementImportInstance.CheckEqualityOnReferences(entity, references, context);
			if (equalOnSpecificReferences != ComparisionState.Equal)
				{ return equalOnSpecificReferences; }
        	
			return ComparisionState.Equal;
		}
#endregion

#region PerformPreliminaryFileStreamCheck
public override ComparisionState PerformPreliminaryFileStreamCheck(Organization entity, XmlReader reader, ImportContext context)
		{
			// The Organization has no file stream columns of its own here, so the base importer's
			// result is final.
			ComparisionState baseFileStreamState = context.IElementImportInstance.PerformPreliminaryFileStreamCheck(entity, reader, context);
			if (baseFileStreamState != ComparisionState.Equal)
				{ return baseFileStreamState; }
        	
			return ComparisionState.Equal;
		}
#endregion
#region CheckEqualityOnFileStreams
public override bool CheckEqualityOnFileStreams(Organization entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
		{
			// File stream equality depends only on the base importer.
			if (context.IElementImportInstance.CheckEqualityOnFileStreams(entity, fileStreamColumnName, reader, context) != true)
				{ return false; }
        	
			return true;
		}
#endregion	
#region GetAttributes
		//=============================================================
		// GetAttributes
		//=============================================================

		/// <summary>
		/// Selects all the attribute names and their corresponding values that are required during import.
        /// </summary>
		/// <param name="xmlAttributes">The attributes as they are read from the xml file</param>
		/// <param name="context">The context object</param>
		/// <returns>The attribute dictionary that contains the attribute names and corresponding values</returns>
		/// <remarks>
		/// This method must return all the attributes that are needed for proper instance creation. These attributes are used to call the <see cref="M:CreateNewInstance" /> method.
        /// </remarks>
		public override Dictionary<string, string> GetAttributes(Dictionary<string, string> xmlAttributes, ImportContext context)
		{
			// The base importer's entries are copied first. Dictionary.Add throws
			// ArgumentException if one of the names below is already in that set, so the names
			// must stay distinct from the base importer's attributes.
			var attributes = new Dictionary<string, string>();			
			foreach (var kvp in context.IElementImportInstance.GetAttributes(xmlAttributes, context))
			{ attributes.Add(kvp.Key, kvp.Value); }

			
  		      if(xmlAttributes.ContainsKey("Note"))
  		      {
  		      	attributes.Add("Note", xmlAttributes["Note"]);
  		      }
  		      
  		      // Enum, plain bool and GUID attributes get a default text when they are absent,
  		      // while strings and nullable values are simply left out. Either way,
  		      // UpdateAttributes ends up writing the type default or null.
  		      if(xmlAttributes.ContainsKey("OrganizationKind"))
  		      {
  		      	attributes.Add("OrganizationKind", xmlAttributes["OrganizationKind"]);
  		      }
  		      else
			  {
				// XmlEnumConvert.ToString produces the text that XmlEnumConvert.ToEnum turns back
				// into default(OrganizationKind), so the default survives the round trip.
				attributes.Add("OrganizationKind", context.XmlEnumConvert.ToString(default(Ixtevo.Objectif.Components.EntityComponent.EntityEnums.OrganizationKind)));
			  }
  		      
  		      if(xmlAttributes.ContainsKey("ShortName"))
  		      {
  		      	attributes.Add("ShortName", xmlAttributes["ShortName"]);
  		      }
  		      
  		      if(xmlAttributes.ContainsKey("AllocationDateTime"))
  		      {
  		      	attributes.Add("AllocationDateTime", xmlAttributes["AllocationDateTime"]);
  		      }
  		      
  		      if(xmlAttributes.ContainsKey("OrgWizardConfiguration"))
  		      {
  		      	attributes.Add("OrgWizardConfiguration", xmlAttributes["OrgWizardConfiguration"]);
  		      }
  		      
  		      if(xmlAttributes.ContainsKey("CurrencyUnit"))
  		      {
  		      	attributes.Add("CurrencyUnit", xmlAttributes["CurrencyUnit"]);
  		      }
  		      
  		      if(xmlAttributes.ContainsKey("UploadFileSizeLimit"))
  		      {
  		      	attributes.Add("UploadFileSizeLimit", xmlAttributes["UploadFileSizeLimit"]);
  		      }
  		      else
			  {
				attributes.Add("UploadFileSizeLimit", context.XmlEnumConvert.ToString(default(Ixtevo.Objectif.Components.EntityComponent.EntityEnums.UploadFileSizeLimit)));
			  }
  		      
  		      if(xmlAttributes.ContainsKey("MaxFileSize"))
  		      {
  		      	attributes.Add("MaxFileSize", xmlAttributes["MaxFileSize"]);
  		      }
  		      
  		      if(xmlAttributes.ContainsKey("DefaultFontName"))
  		      {
  		      	attributes.Add("DefaultFontName", xmlAttributes["DefaultFontName"]);
  		      }
  		      
  		      if(xmlAttributes.ContainsKey("DefaultFontSize"))
  		      {
  		      	attributes.Add("DefaultFontSize", xmlAttributes["DefaultFontSize"]);
  		      }
  		      
  		      if(xmlAttributes.ContainsKey("DeleteProtectionDisabled"))
  		      {
  		      	attributes.Add("DeleteProtectionDisabled", xmlAttributes["DeleteProtectionDisabled"]);
  		      }
  		      else
			  {
				// XmlConvert.ToString(false) yields "false", which XmlConvert.ToBoolean parses
				// back to false.
				attributes.Add("DeleteProtectionDisabled", XmlConvert.ToString(default(bool)));
			  }
  		      
  		      if(xmlAttributes.ContainsKey("GridPagingIsEnabled"))
  		      {
  		      	attributes.Add("GridPagingIsEnabled", xmlAttributes["GridPagingIsEnabled"]);
  		      }
  		      
  		      if(xmlAttributes.ContainsKey("GridPagingDefaultSize"))
  		      {
  		      	attributes.Add("GridPagingDefaultSize", xmlAttributes["GridPagingDefaultSize"]);
  		      }
  		      
			if (xmlAttributes.ContainsKey("IsMigratedFromOtherSystem"))
			{
					attributes.Add("IsMigratedFromOtherSystem", xmlAttributes["IsMigratedFromOtherSystem"]);
				}
				else
				{
					attributes.Add("IsMigratedFromOtherSystem", XmlConvert.ToString(default(bool)));
				}
			if (xmlAttributes.ContainsKey("MigrationGuid"))
			{
					attributes.Add("MigrationGuid", xmlAttributes["MigrationGuid"]);
				}
				else
				{
					// This is the text of Guid.Empty in the form that XmlConvert.ToGuid reads back
					// in UpdateAttributes and CheckEqualityOnAttributes.
					attributes.Add("MigrationGuid", XmlConvert.ToString(default(Guid)));
				}
			return attributes;
		}
#endregion
#region GetReferences

		//=============================================================
		// GetReferences
		//=============================================================

		/// <summary>
		/// Selects all the reference names and their corresponding values that are required during import.
        /// </summary>
		/// <param name="xmlReferences">The references as they are read from the xml file</param>
		/// <param name="context">The context object</param>
		/// <returns>The reference dictionary that contains the referencing role names and corresponding referenced entity ids</returns>
		public override Dictionary<string, string> GetReferences(Dictionary<string, string> xmlReferences, ImportContext context)
		{
			// The base importer's references are copied first, and Add throws if the
			// Organization's own name is already among them.
			var references = new Dictionary<string, string>();
			foreach (var kvp in context.IElementImportInstance.GetReferences(xmlReferences, context))
			{ references.Add(kvp.Key, kvp.Value); }

			
				// The key is added only when present, and no default is supplied. Its absence is
				// what triggers the clearing branch in UpdateReferences and the NotEqual branch in
				// CheckEqualityOnReferences.
				if(xmlReferences.ContainsKey("GeographicalRegion"))
				{
					references.Add("GeographicalRegion", xmlReferences["GeographicalRegion"]);
				}
				
			return references;
		}
#endregion	
		
#region ReadChildEntities
		//=============================================================
		// ReadChildEntities
		//=============================================================
		public override void ReadChildEntities(EntityIdentifier entityIdentifier, ImportContext context)
		{
			// The base importer's children are recorded first, followed by the six collections and
			// then the single OrganizationConfiguration child.
			context.IElementImportInstance.ReadChildEntities(entityIdentifier, context);
			
        	ReadSettingGroupsChild(entityIdentifier, context);
			ReadUniqueIdSettingsChild(entityIdentifier, context);
			ReadContextStereoTypesChild(entityIdentifier, context);
			ReadUniqueIdsChild(entityIdentifier, context);
			

			// The ObjectifTaskConfigurations filter rejects every child, so this call records no
			// existing children for that collection.
			ReadObjectifTaskConfigurationsChild(entityIdentifier, context);
			ReadStereotypeSettingsChild(entityIdentifier, context);
			
			ReadOrganizationConfigurationChild(entityIdentifier, context);
			
			
		}
#endregion
		
		
		/// <summary>
        /// Checks child collections for removed child entities (child entities which exist on the target database,
        /// but do not exist in the imported XML file).
        /// </summary>
        /// <param name="entityIdentifier">The identifier of the parent entity</param>
        /// <param name="context">The context of the import</param>
        /// <param name="replicationPoint">The replication point (the Id of the replicationPoint) of that subset instance which will be imported (not the "last" replicaiton point of the target database nessesarily)</param>
        /// <remarks>
        /// <para>Remove actions are only executed when <see cref="P:ImportContext.ProcessRemovedElements"/> is set to true. 
        ///        Otherwise child elements that are missing in the import xml file, but exist in the database, will be left untouched.</para>
        /// <para>
        /// Currently everything will be removed that is not in the replicationPoint which is to merge.
        /// there might be cases where not everything sould be removed. E.g. merge 2 requirements subsets which include different children.
        /// </para>
        /// </remarks>
	    public override void RemoveChildren(EntityIdentifier entityIdentifier, ImportContext context, ReplicationPointInformation replicationPoint)
	    {
		    // see whether any of our properties is marked as child

				RemoveChildrenFromCollection("SettingGroups", entityIdentifier, context, replicationPoint);
				RemoveChildrenFromCollection("UniqueIdSettings", entityIdentifier, context, replicationPoint);
				RemoveChildrenFromCollection("ContextStereoTypes", entityIdentifier, context, replicationPoint);
				RemoveChildrenFromCollection("UniqueIds", entityIdentifier, context, replicationPoint);
				RemoveChildrenFromCollection("ObjectifTaskConfigurations", entityIdentifier, context, replicationPoint);
				RemoveChildrenFromCollection("StereotypeSettings", entityIdentifier, context, replicationPoint);
				// OrganizationConfiguration is passed here too, but IsRemoveOfChildAllowed returns
				// false for it, so a single child missing from the file is not removed.
				RemoveChildrenFromCollection("OrganizationConfiguration", entityIdentifier, context, replicationPoint);
				
			// The base importer's children are pruned after the Organization's own, the reverse of
			// the order used in ReadChildEntities.
			context.IElementImportInstance.RemoveChildren(entityIdentifier, context, replicationPoint);
		}
#region TryGetValue
		//=============================================================
		// TryGetValue
		//=============================================================

		/// <summary>
		/// Tries to convert the attribute value into its appropriate type.
        /// </summary>
		/// <param name="attributeName">The name of the attribute</param>
		/// <param name="attributeValue">The value of the attribute</param>
		/// <param name="context">The context of the import</param>
		/// <param name="value">The converted instance is set here, if the attribute value could be parsed successfully</param>
		/// <returns><c>True</c> if conversion was successful; otherwise <c>false</c></returns>
		public override bool TryGetValue(string attributeName, string attributeValue, ImportContext context, out object value)
		{
			// value is cleared first so the out parameter is assigned on every path, including the
			// failing one.
			value = null;
			
      		// For the Organization's own names, the method returns true once conversion finishes.
      		// Malformed text throws from the XmlConvert or XmlEnumConvert call rather than
      		// returning false.
      		if(attributeName == "Note")
      		{
      			value = attributeValue;
      			return true;
      		}
      		
      		if(attributeName == "OrganizationKind")
      		{
      			value = context.XmlEnumConvert.ToEnum<Ixtevo.Objectif.Components.EntityComponent.EntityEnums.OrganizationKind>(attributeValue);
      			return true;
      		}
      		
      		if(attributeName == "ShortName")
      		{
      			value = attributeValue;
      			return true;
      		}
      		
      		if(attributeName == "AllocationDateTime")
      		{
      			value = System.Xml.XmlConvert.ToDateTime(attributeValue, System.Xml.XmlDateTimeSerializationMode.Utc);
      			return true;
      		}
      		
      		if(attributeName == "OrgWizardConfiguration")
      		{
      			value = attributeValue;
      			return true;
      		}
      		
      		if(attributeName == "CurrencyUnit")
      		{
      			value = attributeValue;
      			return true;
      		}
      		
      		if(attributeName == "UploadFileSizeLimit")
      		{
      			value = context.XmlEnumConvert.ToEnum<Ixtevo.Objectif.Components.EntityComponent.EntityEnums.UploadFileSizeLimit>(attributeValue);
      			return true;
      		}
      		
      		if(attributeName == "MaxFileSize")
      		{
      			// The value is boxed as a plain double, not double?, while the entity property is
      			// nullable.
      			value = XmlConvert.ToDouble(attributeValue);
      			return true;
      		}
      		
      		if(attributeName == "DefaultFontName")
      		{
      			value = attributeValue;
      			return true;
      		}
      		
      		if(attributeName == "DefaultFontSize")
      		{
      			value = XmlConvert.ToDouble(attributeValue);
      			return true;
      		}
      		
      		if(attributeName == "DeleteProtectionDisabled")
      		{
      			value = XmlConvert.ToBoolean(attributeValue);
      			return true;
      		}
      		
      		if(attributeName == "GridPagingIsEnabled")
      		{
      			value = XmlConvert.ToBoolean(attributeValue);
      			return true;
      		}
      		
      		if(attributeName == "GridPagingDefaultSize")
      		{
      			// XmlConvert.ToInt64 turns "50" into a boxed 50L, and out-of-range text throws
      			// OverflowException.
      			value = XmlConvert.ToInt64(attributeValue);
      			return true;
      		}
      		
		if (attributeName == "IsMigratedFromOtherSystem")
		{
				value = System.Xml.XmlConvert.ToBoolean(attributeValue);
				return true;
			}
		if (attributeName == "MigrationGuid")
		{
				value = System.Xml.XmlConvert.ToGuid(attributeValue);
				return true;
			}
			// Names the Organization does not own go to the base importer. If it does not know the
			// name either, the result is false, with value as the base importer left it.
			if (context.IElementImportInstance.TryGetValue(attributeName, attributeValue, context, out value))
				{ return true; }
        	
			return false;
		}
#endregion

		//=====================================================================================
        // GetLastRevisionId
        //=====================================================================================
		public override long GetLastRevisionId(Organization entity, ImportContext context)
		{
			// Reads the most recent Organization revision from the current NHibernate session.
			var revision = EntityRevisions.OrganizationRevisionExtension.GetLastRevision(entity, context.NHibernateSession);
			if (revision != null)
			{
				// The revision point id of that latest revision is returned. When no revision
				// exists, the base class decides instead.
				return revision.OrganizationRevisionPointId;
			}
			
			return base.GetLastRevisionId(entity, context);
		}
		
		//=====================================================================================
		// Initialize
		//=====================================================================================
		public override void Initialize(ImportContextBase context)
		{
			// as organization is the topmost entity which is exported in xmi, it is possible that already deleted entities are 
			// in the xmi but hat been deleted. Since we can shortcircuit dependent entities here (since organization has no id, we can't reference it from some arbitrary xmi-subset)
			// we make an exception case and determine the already deleted entities before the xml file is read.
			
			if (context.Configuration.ImportMode != ImportMode.LoadExecute
				&& context.Configuration.ConflictResolutionMode == ConflictResolutionMode.ResolveAllPossible)
			{
				// Only runs outside LoadExecute mode and when every resolvable conflict should be
				// resolved. The query is limited to the target project.
				foreach (var item in EntityRevisions.OrganizationRevisionExtension.GetDeletedEntities(null, context.NHibernateSession, context.TargetProjectUuid))
				{
					// Deleted entities are identified by their Organization id and revision point
					// id only, so uuid, ouid and cuid are empty strings.
					var entityImportIdentifier = new EntityRevisionImportIdentifier(typeof(Organization), item.OrganizationId,
					                                                                string.Empty, string.Empty, string.Empty,
					                                                                item.OrganizationRevisionPointId);
					// Registering the deleted Organizations here, before the XML is read, lets the
					// rest of the import see them while it processes the file.
					context.ImportInformation.AddDeletedEntity(entityImportIdentifier);
				}
			}
		}
		
		//=====================================================================================
		// GetReferenceNames
		//=====================================================================================
		public override IEnumerable<string> GetReferenceNames(ImportContext context)
		{
			// The base importer's reference names come first, then the Organization's single
			// reference.
			foreach(string s in context.IElementImportInstance.GetReferenceNames(context))
			{
				yield return s;
			}

    		    yield return "GeographicalRegion";
    		
		}
		
		//=====================================================================================
		// GetAttributeNames
		//=====================================================================================
		public override IEnumerable<string> GetAttributeNames(ImportContext context)
		{
    		// Unlike GetReferenceNames, the Organization's own attribute names come first here and
    		// the base importer's names follow. These are the same fifteen names TryGetValue
    		// handles.
    		yield return "Note";
    		
    		yield return "OrganizationKind";
    		
    		yield return "ShortName";
    		
    		yield return "AllocationDateTime";
    		
    		yield return "OrgWizardConfiguration";
    		
    		yield return "CurrencyUnit";
    		
    		yield return "UploadFileSizeLimit";
    		
    		yield return "MaxFileSize";
    		
    		yield return "DefaultFontName";
    		
    		yield return "DefaultFontSize";
    		
    		yield return "DeleteProtectionDisabled";
    		
    		yield return "GridPagingIsEnabled";
    		
    		yield return "GridPagingDefaultSize";
    		
    		yield return "IsMigratedFromOtherSystem";
    		
    		yield return "MigrationGuid";
    		
			foreach(string s in context.IElementImportInstance.GetAttributeNames(context))
			{
				yield return s;
			}
		}
		
		//=====================================================================================
		// GetSingleChildCollectionNames
		//=====================================================================================
		public override IEnumerable<string> GetSingleChildCollectionNames(ImportContext context)
		{
			// Only OrganizationConfiguration is added to the base importer's single-child names.
			// It is handled with MergeSingleChild in MergeChildElement.
			foreach(string s in context.IElementImportInstance.GetSingleChildCollectionNames(context))
			{
				yield return s;
			}
    		yield return "OrganizationConfiguration";
    		
		}

		//=====================================================================================
        // ResetRequiredReferences
        //=====================================================================================	
        public override void ResetRequiredReferences(Organization entity, ImportContext context)
		{
			// The Organization resets no required references of its own, so only the base
			// importer's are reset.
			context.IElementImportInstance.ResetRequiredReferences(entity, context);
			
			
		}
		
		//=====================================================================================
        // EnsureAttributeExists
        //=====================================================================================	
		public override void EnsureAttributeExists(Dictionary<string, string> attributes, ImportContext context)
		{
			// The Organization adds no check beyond the base class.
			base.EnsureAttributeExists(attributes, context);
		}
		
		
		/// <summary>
		/// Each Read...Child helper loads the Organization again by entityIdentifier.Id, filters
		/// the collection and records each remaining child under the collection name. The recorded
		/// identifier holds the child's type, its id, and the uuid, ouid, cuid and deviance
		/// identifier taken from that child type's own importer.
		/// </summary>
		private void ReadSettingGroupsChild(EntityIdentifier entityIdentifier, ImportContext context)
		{
			var entity = EntityManager.Load<Organization>(entityIdentifier.Id, context);
			
			// This filter accepts every child, so every SettingGroup on the Organization is
			// recorded.
			Func<SettingGroup, bool> func = delegate(SettingGroup childEntityInstance)
        	{
				return true;
        	};
        	
        	foreach(var childEntityInstance in entity.SettingGroups.Where(func))
        	{
         	    // The key is the collection name "SettingGroups", which must match the names used
         	    // in MergeChildElement and RemoveChildren.
         	    context.ImportInformation.AddChildEntity(entityIdentifier, "SettingGroups", 
					new EntityImportIdentifier(childEntityInstance.GetType(), EntityManager.GetIdentifier(childEntityInstance, context), context.SettingGroupImportInstance.GetUuid(childEntityInstance, context), context.SettingGroupImportInstance.GetOuid(childEntityInstance, context), context.SettingGroupImportInstance.GetCuid(childEntityInstance, context), context.SettingGroupImportInstance.GetDevianceEntityIdentifier(childEntityInstance, context)));
        	}
		}

		private void ReadUniqueIdSettingsChild(EntityIdentifier entityIdentifier, ImportContext context)
		{
			var entity = EntityManager.Load<Organization>(entityIdentifier.Id, context);
			
			// Accepts every UniqueIdSettings child.
			Func<UniqueIdSettings, bool> func = delegate(UniqueIdSettings childEntityInstance)
        	{
				return true;
        	};
        	
        	foreach(var childEntityInstance in entity.UniqueIdSettings.Where(func))
        	{
         	    context.ImportInformation.AddChildEntity(entityIdentifier, "UniqueIdSettings", 
					new EntityImportIdentifier(childEntityInstance.GetType(), EntityManager.GetIdentifier(childEntityInstance, context), context.UniqueIdSettingsImportInstance.GetUuid(childEntityInstance, context), context.UniqueIdSettingsImportInstance.GetOuid(childEntityInstance, context), context.UniqueIdSettingsImportInstance.GetCuid(childEntityInstance, context), context.UniqueIdSettingsImportInstance.GetDevianceEntityIdentifier(childEntityInstance, context)));
        	}
		}

		private void ReadContextStereoTypesChild(EntityIdentifier entityIdentifier, ImportContext context)
		{
			var entity = EntityManager.Load<Organization>(entityIdentifier.Id, context);
			
			// The collection is typed by the IStereoType interface, so GetType() records each
			// child's concrete type while the identifiers come from IStereoTypeImportInstance.
			Func<IStereoType, bool> func = delegate(IStereoType childEntityInstance)
        	{
				return true;
        	};
        	
        	foreach(var childEntityInstance in entity.ContextStereoTypes.Where(func))
        	{
         	    context.ImportInformation.AddChildEntity(entityIdentifier, "ContextStereoTypes", 
					new EntityImportIdentifier(childEntityInstance.GetType(), EntityManager.GetIdentifier(childEntityInstance, context), context.IStereoTypeImportInstance.GetUuid(childEntityInstance, context), context.IStereoTypeImportInstance.GetOuid(childEntityInstance, context), context.IStereoTypeImportInstance.GetCuid(childEntityInstance, context), context.IStereoTypeImportInstance.GetDevianceEntityIdentifier(childEntityInstance, context)));
        	}
		}

		private void ReadUniqueIdsChild(EntityIdentifier entityIdentifier, ImportContext context)
		{
			var entity = EntityManager.Load<Organization>(entityIdentifier.Id, context);
			
			// UniqueId here is the entity type from the using alias at the top of the file, not
			// some other type with the same name.
			Func<UniqueId, bool> func = delegate(UniqueId childEntityInstance)
        	{
				return true;
        	};
        	
        	foreach(var childEntityInstance in entity.UniqueIds.Where(func))
        	{
         	    context.ImportInformation.AddChildEntity(entityIdentifier, "UniqueIds", 
					new EntityImportIdentifier(childEntityInstance.GetType(), EntityManager.GetIdentifier(childEntityInstance, context), context.UniqueIdImportInstance.GetUuid(childEntityInstance, context), context.UniqueIdImportInstance.GetOuid(childEntityInstance, context), context.UniqueIdImportInstance.GetCuid(childEntityInstance, context), context.UniqueIdImportInstance.GetDevianceEntityIdentifier(childEntityInstance, context)));
        	}
		}

		private void ReadObjectifTaskConfigurationsChild(EntityIdentifier entityIdentifier, ImportContext context)
		{
			var entity = EntityManager.Load<Organization>(entityIdentifier.Id, context);
			
			// This filter returns false for every child, so the loop below never runs and no
			// ObjectifTaskConfiguration is recorded.
			Func<ObjectifTaskConfiguration, bool> func = delegate(ObjectifTaskConfiguration childEntityInstance)
        	{
				return false;
        	};
        	foreach(var childEntityInstance in entity.ObjectifTaskConfigurations.Where(func))
        	{
         	    context.ImportInformation.AddChildEntity(entityIdentifier, "ObjectifTaskConfigurations", 
					new EntityImportIdentifier(childEntityInstance.GetType(), EntityManager.GetIdentifier(childEntityInstance, context), context.ObjectifTaskConfigurationImportInstance.GetUuid(childEntityInstance, context), context.ObjectifTaskConfigurationImportInstance.GetOuid(childEntityInstance, context), context.ObjectifTaskConfigurationImportInstance.GetCuid(childEntityInstance, context), context.ObjectifTaskConfigurationImportInstance.GetDevianceEntityIdentifier(childEntityInstance, context)));
        	}
		}

		private void ReadStereotypeSettingsChild(EntityIdentifier entityIdentifier, ImportContext context)
		{
			var entity = EntityManager.Load<Organization>(entityIdentifier.Id, context);
			
			// Accepts every StereotypeSettings child.
			Func<StereotypeSettings, bool> func = delegate(StereotypeSettings childEntityInstance)
        	{
				return true;
        	};
        	
        	foreach(var childEntityInstance in entity.StereotypeSettings.Where(func))
        	{
         	    context.ImportInformation.AddChildEntity(entityIdentifier, "StereotypeSettings", 
					new EntityImportIdentifier(childEntityInstance.GetType(), EntityManager.GetIdentifier(childEntityInstance, context), context.StereotypeSettingsImportInstance.GetUuid(childEntityInstance, context), context.StereotypeSettingsImportInstance.GetOuid(childEntityInstance, context), context.StereotypeSettingsImportInstance.GetCuid(childEntityInstance, context), context.StereotypeSettingsImportInstance.GetDevianceEntityIdentifier(childEntityInstance, context)));
        	}
		}

		private void ReadOrganizationConfigurationChild(EntityIdentifier entityIdentifier, ImportContext context)
		{
			var entity = EntityManager.Load<Organization>(entityIdentifier.Id, context);
			
            // A single reference rather than a collection, so no filter is applied.
            var childEntityInstance = entity.OrganizationConfiguration;
            
			// When the Organization has no configuration, nothing is recorded for this child.
			if(childEntityInstance != null)
			{
			    // The configuration's identifiers come from
			    // ContextElementConfigurationImportInstance, the importer for the configuration's
			    // type.
			    context.ImportInformation.AddChildEntity(entityIdentifier, "OrganizationConfiguration", 
					new EntityImportIdentifier(childEntityInstance.GetType(), EntityManager.GetIdentifier(childEntityInstance, context), context.ContextElementConfigurationImportInstance.GetUuid(childEntityInstance, context), context.ContextElementConfigurationImportInstance.GetOuid(childEntityInstance, context), context.ContextElementConfigurationImportInstance.GetCuid(childEntityInstance, context), context.ContextElementConfigurationImportInstance.GetDevianceEntityIdentifier(childEntityInstance, context)));
 			}
		}
		
		#region "EntityMerging"
		//=====================================================================================
		// EntityCanBeMerged
		//=====================================================================================
        public override bool EntityCanBeMerged(ImportContextBase contextBase)
        {
            // Organizations are never reported as mergeable, whatever the context says.
            return false;
            
        }
		
		//=====================================================================================
		// GetAttributesToIgnoreByUpdate
		//=====================================================================================
        public override IList<string> GetAttributesToIgnoreByUpdate(object entityInstance, ImportContextBase context)
		{
			// ToList creates a new list, so the two names added below change only this call's
			// result and not the extension's sequence.
			var returnVal = Extensions.FileSizeLimitImportExtension.GetAttributesToIgnoreByImport(context).ToList();

            // we don't no what modus our target database uses, so we se the  new migrationGuid and isMigratedFromOtherSystem allways.
			returnVal.Add("MigrationGuid");
			returnVal.Add("IsMigratedFromOtherSystem");
			return returnVal;
		}

		//=====================================================================================
		// ForceMergeForSingleChild
		//=====================================================================================
        public override bool ForceMergeForSingleChild(string propertyOrCollectionName)
        {
            //  generator internal filters:
			if(propertyOrCollectionName == "OrganizationConfiguration")
			{
				// The OrganizationConfiguration single child is always merged, not replaced.
				return true;
			}
            
			// Every other property or collection gets no forced merge.
			return false;
        }
		
		//=====================================================================================
        // IsRemoveOfChildAllowed
        //=====================================================================================
        /// <summary>
        /// Checks whether one entityImportIdentifier of an existing child entity (which exists on the target, but not in the subset) of an parent entity
        /// is not allowed to be removed. (They can still be merged)
        /// </summary>
        /// <param name="entityIdentifier">entity identifier of the entity from which a child entity should be removed</param>
        /// <param name="collection">the collection where the child lays. (This info can be read from the childEntityImportIdentifier.collectionNameOnParent alson, but we pass it to get better readable code)</param>
        /// <param name="childEntityImportIdentifier">The child entity import identifier which represents the entity to be removed</param>
        /// <param name="context">The import context</param>
        /// <returns><c>True</c> if entity is allowed to be removed; otherwise <c>false</c></returns>
        /// <remarks>
        /// Virtual function that is not generated but can be overridden and implemented by the Extensions.
        /// </remarks>
        protected override bool IsRemoveOfChildAllowed(EntityIdentifier entityIdentifier, string collection, EntityImportIdentifier childEntityImportIdentifier, ImportContext context)
		{
            // generator internal filters:
            if(collection=="OrganizationConfiguration")
			{
				// Keeps the OrganizationConfiguration child in place even when the imported file
				// lacks it. RemoveChildren still lists this collection, and this check stops the
				// removal.
				return false;
			}

			// Children of the six collections may be removed when they are missing from the file.
			return true;
		}
		#endregion
		
		#region Subset Parent/Child Removal (Xmi Patch)
		//=====================================================================================
		// MergeByDevianceEntityIdentifier
		//=====================================================================================
		public override EntityImportIdentifier MergeByDevianceEntityIdentifier(ImportContextBase context, EntityIdentifier parentIdentifier, XmlReader xmlReader, string collectionName, string childEntityType, IEnumerable<EntityImportIdentifier> childCollection)
		{
			EntityImportIdentifier targetChild = null;
			
			// Without a child type or a collection of candidates there is nothing to match
			// against, so null means "no existing child found".
			if (string.IsNullOrWhiteSpace(childEntityType) || childCollection == null)
			{
				return null;
			}
			

			// ContextStereoTypes is the only collection matched by deviance identifier, and every
			// other collection returns null.
			if (collectionName == "ContextStereoTypes")
			{
				// The deviance id comes from the current XML element, read through the stereotype
				// deviance extension. An empty or blank id skips matching.
				var xmiDevianceId = Extensions.StereoTypeDevianceExtension.GetStereoTypeDevianceId(xmlReader, context);
				if (!string.IsNullOrWhiteSpace(xmiDevianceId))
				{
					// The first candidate whose DevianceEntityIdentifier equals the XML id
					// ordinally is chosen, and any later duplicates are ignored.
					targetChild = childCollection.FirstOrDefault(ie => ie.DevianceEntityIdentifier == xmiDevianceId);
				}
			}			
			
			return targetChild;
		}
		
		//=====================================================================================
		// MergeSubCollectionSingleChild
		//=====================================================================================
		public override EntityImportIdentifier MergeSubCollectionSingleChild(ImportContextBase context, EntityIdentifier parent, XmlReader xmlReader, string collectionName, string childTypeName, IEnumerable<EntityImportIdentifier> childCollection)
		{
			EntityImportIdentifier targetChild = null;

			// Same guard as MergeByDevianceEntityIdentifier: a blank type name or a null
			// collection gives null.
			if(string.IsNullOrWhiteSpace(childTypeName) || childCollection == null)
			{
				return null;
			}
			// A match is only looked for when the collection is "OwnedElements" and the child type
			// is "Glossary", and it then compares candidates by the simple name of their type.
			if(collectionName == "OwnedElements" && childTypeName == "Glossary")
			{
				targetChild = childCollection.FirstOrDefault(ie => ie.Type.Name == childTypeName);
			}

			// Null when the names did not match or no candidate of that type exists.
			return targetChild;
		}
		#endregion
		
	}
}
