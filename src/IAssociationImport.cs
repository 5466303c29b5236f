/*
 * Imports association entities from XML into the entity model: it handles the association's own
 * twelve attributes and six references and hands the element-level data to the element importer
 * held by the context as IElementImportInstance. GetAttributes and GetReferences turn raw XML
 * values into dictionaries, and GetAttributes fills in defaults for attributes that are absent.
 * The two class links are required, so UpdateRequiredReferences either resolves them or registers
 * the entity as dependent on a class that is not yet imported. The four property and attribute
 * links are resolved in UpdateReferences, which records a miss instead of deferring the entity.
 * UpdateAttributes writes values, the CheckEquality methods compare a stored entity against the
 * same data using matching defaults, and the revision methods query the NHibernate session held by
 * the context.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
	#region Class IAssociationImport
	/// <summary>
	/// The class has no fields, so everything it reads or writes lives on the entity, on the
	/// context or in the NHibernate session reached through the context.
	/// </summary>
	public class IAssociationImport : EntityImportBase<IAssociation, ImportContext>
	{
		#region Overrides Methods

		/// <summary>
		/// The element importer runs first, and if it reports PartialUnsaved the method returns at
		/// once without touching either class. Each class reference then ends in one of three ways:
		/// it returns Completed when CheckReferenceIsValid rejects it, it returns PartialUnsaved
		/// when the class is not imported yet, or it resolves. Both properties are assigned only at
		/// the end, so an early return leaves both unchanged. A key missing from the dictionary
		/// sets that property to null.
		/// </summary>
		public override RequiredReferencesState UpdateRequiredReferences(IAssociation entity, object entityId, string oldId, EntityIdentifier parentEntity, string parentChildPropertyName, Dictionary<string, string> references, XmlReader xmlReader, ElementImportMode elementImportMode, ImportContext context)
		{
			if (context.IElementImportInstance.UpdateRequiredReferences(entity, entityId, oldId, parentEntity, parentChildPropertyName, references, xmlReader, elementImportMode, context) == RequiredReferencesState.PartialUnsaved)
			{
				return RequiredReferencesState.PartialUnsaved;
			}

			IClass firstClass = null;
			if (references.ContainsKey("FirstClass"))
			{
				string firstClassOldId = references["FirstClass"];
				// An invalid reference ends the method with Completed rather than an error, and
				// skips SecondClass and both assignments below.
				if (!CheckReferenceIsValid(entity, entityId, oldId, firstClassOldId, parentEntity, references, context))
				{
					return RequiredReferencesState.Completed;
				}
				firstClass = context.IClassImportInstance.QueryNewEntityForOldId(firstClassOldId, context);
				if (firstClass == null)
				{
					// The class is not available yet, so the context records this entity as
					// dependent on firstClassOldId, together with its parent, property name,
					// import mode and reader. Returning PartialUnsaved leaves SecondClass
					// unchecked on this pass.
					context.AddDependentUnsavedEntity(firstClassOldId, oldId, parentEntity, parentChildPropertyName, elementImportMode, xmlReader);
					return RequiredReferencesState.PartialUnsaved;
				}
				else
				{
					// Drops a dependency record for this pair if one exists, such as one added on
					// an earlier pass when the class was still missing.
					context.RemoveDependentUnsavedEntityIfExists(firstClassOldId, oldId, parentEntity, xmlReader);
				}
			}

			IClass secondClass = null;
			if (references.ContainsKey("SecondClass"))
			{
				string secondClassOldId = references["SecondClass"];
				// Same validity rule as for FirstClass; an invalid SecondClass also leaves an
				// already resolved FirstClass unassigned.
				if (!CheckReferenceIsValid(entity, entityId, oldId, secondClassOldId, parentEntity, references, context))
				{
					return RequiredReferencesState.Completed;
				}
				secondClass = context.IClassImportInstance.QueryNewEntityForOldId(secondClassOldId, context);
				if (secondClass == null)
				{
					context.AddDependentUnsavedEntity(secondClassOldId, oldId, parentEntity, parentChildPropertyName, elementImportMode, xmlReader);
					return RequiredReferencesState.PartialUnsaved;
				}
				else
				{
					context.RemoveDependentUnsavedEntityIfExists(secondClassOldId, oldId, parentEntity, xmlReader);
				}
			}

			// Both are set together only after both lookups succeed. For example, references
			// holding only FirstClass set FirstClass to the looked-up class and SecondClass to
			// null.
			entity.FirstClass = firstClass;
			entity.SecondClass = secondClass;

			return RequiredReferencesState.Completed;
		}

		/// <summary>
		/// Writes the association attributes after the element importer has written its own. An
		/// attribute is touched only when ExecuteAttributeMerge approves its name against the list
		/// below. An approved attribute that is missing from the dictionary is reset to a default
		/// rather than kept: empty string for cardinalities and role names, false for flags, and
		/// null for Constraints and Note.
		/// </summary>
		public override void UpdateAttributes(IAssociation entity, Dictionary<string, string> attributes, ImportContext context)
		{
			context.IElementImportInstance.UpdateAttributes(entity, attributes, context);

			// Built once per call and shared by all twelve checks; CheckEqualityOnAttributes
			// builds the same list, so both methods consider the same attributes.
			IList<string> attributesToMerge = GetAttributesToIgnoreByUpdate(entity, context);

			if (ExecuteAttributeMerge("FirstCardinality", attributesToMerge))
			{
				if (attributes.ContainsKey("FirstCardinality"))
				{
					entity.FirstCardinality = attributes["FirstCardinality"];
				}
				else
				{
					// An absent cardinality becomes an empty string, not null;
					// CheckEqualityOnAttributes compares against the same string.Empty.
					entity.FirstCardinality = string.Empty;
				}
			}

			if (ExecuteAttributeMerge("FirstIsOrdered", attributesToMerge))
			{
				if (attributes.ContainsKey("FirstIsOrdered"))
				{
					// XmlConvert.ToBoolean accepts only "true", "false", "1" and "0", allowing
					// surrounding whitespace, and throws FormatException otherwise. That throw
					// leaves the attributes after this one unwritten.
					entity.FirstIsOrdered = XmlConvert.ToBoolean(attributes["FirstIsOrdered"]);
				}
				else
				{
					entity.FirstIsOrdered = false;
				}
			}

			if (ExecuteAttributeMerge("FirstIsUnique", attributesToMerge))
			{
				if (attributes.ContainsKey("FirstIsUnique"))
				{
					entity.FirstIsUnique = XmlConvert.ToBoolean(attributes["FirstIsUnique"]);
				}
				else
				{
					entity.FirstIsUnique = false;
				}
			}

			if (ExecuteAttributeMerge("FirstIsStandard", attributesToMerge))
			{
				if (attributes.ContainsKey("FirstIsStandard"))
				{
					entity.FirstIsStandard = XmlConvert.ToBoolean(attributes["FirstIsStandard"]);
				}
				else
				{
					entity.FirstIsStandard = false;
				}
			}

			if (ExecuteAttributeMerge("SecondCardinality", attributesToMerge))
			{
				if (attributes.ContainsKey("SecondCardinality"))
				{
					entity.SecondCardinality = attributes["SecondCardinality"];
				}
				else
				{
					entity.SecondCardinality = string.Empty;
				}
			}

			if (ExecuteAttributeMerge("SecondIsOrdered", attributesToMerge))
			{
				if (attributes.ContainsKey("SecondIsOrdered"))
				{
					entity.SecondIsOrdered = XmlConvert.ToBoolean(attributes["SecondIsOrdered"]);
				}
				else
				{
					entity.SecondIsOrdered = false;
				}
			}

			if (ExecuteAttributeMerge("SecondIsUnique", attributesToMerge))
			{
				if (attributes.ContainsKey("SecondIsUnique"))
				{
					entity.SecondIsUnique = XmlConvert.ToBoolean(attributes["SecondIsUnique"]);
				}
				else
				{
					entity.SecondIsUnique = false;
				}
			}

			if (ExecuteAttributeMerge("SecondIsStandard", attributesToMerge))
			{
				if (attributes.ContainsKey("SecondIsStandard"))
				{
					entity.SecondIsStandard = XmlConvert.ToBoolean(attributes["SecondIsStandard"]);
				}
				else
				{
					entity.SecondIsStandard = false;
				}
			}

			if (ExecuteAttributeMerge("FirstRoleName", attributesToMerge))
			{
				if (attributes.ContainsKey("FirstRoleName"))
				{
					entity.FirstRoleName = attributes["FirstRoleName"];
				}
				else
				{
					entity.FirstRoleName = string.Empty;
				}
			}

			if (ExecuteAttributeMerge("SecondRoleName", attributesToMerge))
			{
				if (attributes.ContainsKey("SecondRoleName"))
				{
					entity.SecondRoleName = attributes["SecondRoleName"];
				}
				else
				{
					entity.SecondRoleName = string.Empty;
				}
			}

			if (ExecuteAttributeMerge("Constraints", attributesToMerge))
			{
				if (attributes.ContainsKey("Constraints"))
				{
					entity.Constraints = attributes["Constraints"];
				}
				else
				{
					// Unlike the string attributes above, Constraints and Note fall back to null.
					// GetAttributes adds no default entry for these two, so an absent value
					// arrives here as a missing key.
					entity.Constraints = null;
				}
			}

			if (ExecuteAttributeMerge("Note", attributesToMerge))
			{
				if (attributes.ContainsKey("Note"))
				{
					entity.Note = attributes["Note"];
				}
				else
				{
					entity.Note = null;
				}
			}
		}

		/// <summary>
		/// No association-specific file-stream data is read; this method and UpdateFileStream pass
		/// everything to the element importer.
		/// </summary>
		public override void ReadFileStreamReference(IAssociation entity, XmlReader reader, ImportContext context)
		{
			context.IElementImportInstance.ReadFileStreamReference(entity, reader, context);
		}

		public override void UpdateFileStream(IAssociation entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
		{
			context.IElementImportInstance.UpdateFileStream(entity, fileStreamColumnName, reader, context);
		}

		/// <summary>
		/// Resolves the four optional links to class properties and attributes after the element
		/// importer's references. A key present with a value that resolves assigns that link. A key
		/// present with a value that does not resolve records a missing reference and keeps the
		/// current link. An absent key clears the link only when removeReferences is true, and a
		/// key present with a null value changes nothing.
		/// </summary>
		public override void UpdateReferences(IAssociation entity, string oldId, Dictionary<string, string> references, bool removeReferences, ImportContext context)
		{
			context.IElementImportInstance.UpdateReferences(entity, oldId, references, removeReferences, context);

			if (references.ContainsKey("FirstProperty"))
			{
				string newId = references["FirstProperty"];
				if (newId != null)
				{
					IClassProperty firstProperty = context.IClassPropertyImportInstance.QueryNewEntityForOldId(newId, context);
					if (firstProperty != null)
					{
						entity.FirstProperty = firstProperty;
					}
					else
					{
						// Unlike a missing class in UpdateRequiredReferences, this does not defer
						// the entity; the context records the id, the entity, oldId and the
						// property name instead.
						context.AddMissingReferenceAttribute(newId, entity, oldId, "FirstProperty");
					}
				}
			}
			else if (removeReferences)
			{
				// With removeReferences false, an absent key keeps the existing link, so a partial
				// reference set updates only the links it names.
				entity.FirstProperty = null;
			}

			if (references.ContainsKey("SecondProperty"))
			{
				string newId = references["SecondProperty"];
				if (newId != null)
				{
					IClassProperty secondProperty = context.IClassPropertyImportInstance.QueryNewEntityForOldId(newId, context);
					if (secondProperty != null)
					{
						entity.SecondProperty = secondProperty;
					}
					else
					{
						context.AddMissingReferenceAttribute(newId, entity, oldId, "SecondProperty");
					}
				}
			}
			else if (removeReferences)
			{
				entity.SecondProperty = null;
			}

			if (references.ContainsKey("FirstAttribute"))
			{
				string newId = references["FirstAttribute"];
				if (newId != null)
				{
					IAttribute firstAttribute = context.IAttributeImportInstance.QueryNewEntityForOldId(newId, context);
					if (firstAttribute != null)
					{
						entity.FirstAttribute = firstAttribute;
					}
					else
					{
						context.AddMissingReferenceAttribute(newId, entity, oldId, "FirstAttribute");
					}
				}
			}
			else if (removeReferences)
			{
				entity.FirstAttribute = null;
			}

			if (references.ContainsKey("SecondAttribute"))
			{
				string newId = references["SecondAttribute"];
				if (newId != null)
				{
					IAttribute secondAttribute = context.IAttributeImportInstance.QueryNewEntityForOldId(newId, context);
					if (secondAttribute != null)
					{
						entity.SecondAttribute = secondAttribute;
					}
					else
					{
						context.AddMissingReferenceAttribute(newId, entity, oldId, "SecondAttribute");
					}
				}
			}
			else if (removeReferences)
			{
				entity.SecondAttribute = null;
			}
		}

		/// <summary>
		/// The element importer gets the first chance at each child, and only its Completed or
		/// Abort results are passed on. Otherwise the child must be in the configured entities
		/// namespace and carry a type name. The switch has only a default branch, so the possible
		/// results are Completed, Abort, Invalid or an ImportException.
		/// </summary>
		public override ChildMergeState MergeChildElement(XmlReader xmlReader, EntityIdentifier entityIdentifier, string xmiId, string uuid, string ouid, string cuid, ImportContext context, ElementImportMode parentImportMode)
		{
			ChildMergeState childMergeState = context.IElementImportInstance.MergeChildElement(xmlReader, entityIdentifier, xmiId, uuid, ouid, cuid, context, parentImportMode);

			if (childMergeState == ChildMergeState.Completed || childMergeState == ChildMergeState.Abort)
			{
				return childMergeState;
			}

			// Elements from any other namespace are reported as Invalid without reading their type
			// name.
			if (xmlReader.NamespaceURI != context.Configuration.EntitiesNamespace)
			{
				return ChildMergeState.Invalid;
			}

			string entityTypeName = GetEntityTypeName(xmlReader);

			if (entityTypeName == null)
			{
				// A child in the entities namespace without a type name raises ImportException
				// rather than being reported as Invalid.
				throw new ImportException("Child entity must provide a type name.");
			}

			string xmlLocalName = xmlReader.LocalName;

			switch (xmlLocalName)
			{

				default:
					return ChildMergeState.Invalid;
			}

		}

		public override void SetParent(IAssociation entity, object parent, string parentChildPropertyName, ImportContext context)
		{
			context.IElementImportInstance.SetParent(entity, parent, parentChildPropertyName, context);
		}

		/// <summary>
		/// This method and the Uuid, Ouid, Cuid and SetIsStub members below read and store values
		/// only through the element importer; the association adds no identifier handling of its
		/// own.
		/// </summary>
		public override bool SupportsUniqueIdentifiers(ImportContext context)
		{
			return context.IElementImportInstance.SupportsUniqueIdentifiers(context);
		}

		public override void SetUuid(IAssociation entity, string uuid, ImportContext context)
		{
			context.IElementImportInstance.SetUuid(entity, uuid, context);
		}

		public override string GetUuid(IAssociation entity, ImportContext context)
		{
			return context.IElementImportInstance.GetUuid(entity, context);
		}

		public override void SetOuid(IAssociation entity, string ouid, ImportContext context)
		{
			context.IElementImportInstance.SetOuid(entity, ouid, context);
		}

		public override string GetOuid(IAssociation entity, ImportContext context)
		{
			return context.IElementImportInstance.GetOuid(entity, context);
		}

		public override void SetCuid(IAssociation entity, string cuid, ImportContext context)
		{
			context.IElementImportInstance.SetCuid(entity, cuid, context);
		}

		public override string GetCuid(IAssociation entity, ImportContext context)
		{
			return context.IElementImportInstance.GetCuid(entity, context);
		}

		public override void SetIsStub(IAssociation entity, bool value, ImportContext context)
		{
			context.IElementImportInstance.SetIsStub(entity, value, context);
		}

		/// <summary>
		/// Returns exactly the element importer's answer, since the association names no XMI child
		/// elements of its own; this matches MergeChildElement rejecting typed children.
		/// </summary>
		public override bool IsXmiChildElement(String localName, ImportContext context)
		{
			if (context.IElementImportInstance.IsXmiChildElement(localName, context))
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Returns true when the entity changed after the merge replication point, by comparing the
		/// EntityVersion of the revision stored for that point with the current Version. For
		/// example, a revision at version 3 and an entity at version 5 give true, and equal
		/// versions give false. If no revision exists for the point, the result is also false.
		/// </summary>
		public override bool CheckForModificationsOnTarget(IAssociation entity, ImportContext context, ReplicationPointInformation mergeReplicationPoint)
		{
			IAssociationRevision revisionOfMergePoint = entity.GetRevisionByRevisionPointId(context.NHibernateSession, mergeReplicationPoint.Id);
			if (revisionOfMergePoint != null && revisionOfMergePoint.EntityVersion < entity.Version)
			{
				return true;
			}

			return false;
		}

		/// <summary>
		/// Mirrors UpdateAttributes: an attribute is compared only when ExecuteAttributeMerge
		/// approves it, and a missing key is compared against the same default that
		/// UpdateAttributes would write. So, for the association's own attributes, an entity just
		/// updated from a dictionary compares equal to it. The first mismatch returns false before
		/// the element importer compares its attributes.
		/// </summary>
		public override bool CheckEqualityOnAttributes(IAssociation entity, Dictionary<string, string> attributes, ImportContext context)
		{
			IList<string> attributesToMerge = GetAttributesToIgnoreByUpdate(entity, context);

			if (this.ExecuteAttributeMerge("FirstCardinality", attributesToMerge))
			{
				if (attributes.ContainsKey("FirstCardinality"))
				{
					if (entity.FirstCardinality != attributes["FirstCardinality"])
					{
						return false;
					}
				}
				else
				{
					if (entity.FirstCardinality != string.Empty)
					{
						return false;
					}
				}
			}

			if (this.ExecuteAttributeMerge("FirstIsOrdered", attributesToMerge))
			{
				if (attributes.ContainsKey("FirstIsOrdered"))
				{
					// Compares parsed values, so "1" in the data equals a stored true; an
					// unparsable value throws FormatException instead of returning false.
					if (entity.FirstIsOrdered != XmlConvert.ToBoolean(attributes["FirstIsOrdered"]))
					{
						return false;
					}
				}
				else
				{
					if (entity.FirstIsOrdered)
					{
						return false;
					}
				}
			}

			if (this.ExecuteAttributeMerge("FirstIsUnique", attributesToMerge))
			{
				if (attributes.ContainsKey("FirstIsUnique"))
				{
					if (entity.FirstIsUnique != XmlConvert.ToBoolean(attributes["FirstIsUnique"]))
					{
						return false;
					}
				}
				else
				{
					if (entity.FirstIsUnique)
					{
						return false;
					}
				}
			}

			if (this.ExecuteAttributeMerge("FirstIsStandard", attributesToMerge))
			{
				if (attributes.ContainsKey("FirstIsStandard"))
				{
					if (entity.FirstIsStandard != XmlConvert.ToBoolean(attributes["FirstIsStandard"]))
					{
						return false;
					}
				}
				else
				{
					if (entity.FirstIsStandard)
					{
						return false;
					}
				}
			}

			if (this.ExecuteAttributeMerge("SecondCardinality", attributesToMerge))
			{
				if (attributes.ContainsKey("SecondCardinality"))
				{
					if (entity.SecondCardinality != attributes["SecondCardinality"])
					{
						return false;
					}
				}
				else
				{
					if (entity.SecondCardinality != string.Empty)
					{
						return false;
					}
				}
			}

			if (this.ExecuteAttributeMerge("SecondIsOrdered", attributesToMerge))
			{
				if (attributes.ContainsKey("SecondIsOrdered"))
				{
					if (entity.SecondIsOrdered != XmlConvert.ToBoolean(attributes["SecondIsOrdered"]))
					{
						return false;
					}
				}
				else
				{
					if (entity.SecondIsOrdered)
					{
						return false;
					}
				}
			}

			if (this.ExecuteAttributeMerge("SecondIsUnique", attributesToMerge))
			{
				if (attributes.ContainsKey("SecondIsUnique"))
				{
					if (entity.SecondIsUnique != XmlConvert.ToBoolean(attributes["SecondIsUnique"]))
					{
						return false;
					}
				}
				else
				{
					if (entity.SecondIsUnique)
					{
						return false;
					}
				}
			}

			if (this.ExecuteAttributeMerge("SecondIsStandard", attributesToMerge))
			{
				if (attributes.ContainsKey("SecondIsStandard"))
				{
					if (entity.SecondIsStandard != XmlConvert.ToBoolean(attributes["SecondIsStandard"]))
					{
						return false;
					}
				}
				else
				{
					if (entity.SecondIsStandard)
					{
						return false;
					}
				}
			}

			if (this.ExecuteAttributeMerge("FirstRoleName", attributesToMerge))
			{
				if (attributes.ContainsKey("FirstRoleName"))
				{
					if (entity.FirstRoleName != attributes["FirstRoleName"])
					{
						return false;
					}
				}
				else
				{
					if (entity.FirstRoleName != string.Empty)
					{
						return false;
					}
				}
			}

			if (this.ExecuteAttributeMerge("SecondRoleName", attributesToMerge))
			{
				if (attributes.ContainsKey("SecondRoleName"))
				{
					if (entity.SecondRoleName != attributes["SecondRoleName"])
					{
						return false;
					}
				}
				else
				{
					if (entity.SecondRoleName != string.Empty)
					{
						return false;
					}
				}
			}

			if (this.ExecuteAttributeMerge("Constraints", attributesToMerge))
			{
				if (attributes.ContainsKey("Constraints"))
				{
					if (entity.Constraints != attributes["Constraints"])
					{
						return false;
					}
				}
				else
				{
					// When Constraints is absent, the stored value must be null; an empty string
					// on the entity counts as a difference.
					if (entity.Constraints != null)
					{
						return false;
					}
				}
			}

			if (this.ExecuteAttributeMerge("Note", attributesToMerge))
			{
				if (attributes.ContainsKey("Note"))
				{
					if (entity.Note != attributes["Note"])
					{
						return false;
					}
				}
				else
				{
					if (entity.Note != null)
					{
						return false;
					}
				}
			}

			// Reached only when every approved association attribute matches; the element
			// importer's comparison then decides the result.
			if (!context.IElementImportInstance.CheckEqualityOnAttributes(entity, attributes, context))
			{
				return false;
			}

			return true;
		}

		/// <summary>
		/// Compares the six links with what the references would resolve to, in a fixed order:
		/// FirstClass, SecondClass, FirstProperty, SecondProperty, FirstAttribute, SecondAttribute.
		/// The first decisive result returns at once, so Unknown on an earlier link hides NotEqual
		/// on a later one. Resolved entities are compared by Id, and the element importer's
		/// references are checked last.
		/// </summary>
		public override ComparisionState CheckEqualityOnReferences(IAssociation entity, Dictionary<string, string> references, ImportContext context)
		{
			if (references.ContainsKey("FirstClass"))
			{
				// A present key requires a set link even when its value is null; a null value with
				// a set link passes without any lookup.
				if (entity.FirstClass == null)
				{
					return ComparisionState.NotEqual;
				}
				string newId = references["FirstClass"];
				if (newId != null)
				{
					IClass willBeFirstClass = context.IClassImportInstance.QueryNewEntityForOldId(newId, context);
					if (willBeFirstClass == null)
					{
						// The referenced class is not imported yet, so equality cannot be decided
						// and the result is Unknown rather than NotEqual.
						return ComparisionState.Unknown;
					}
					if (entity.FirstClass.Id != willBeFirstClass.Id)
					{
						return ComparisionState.NotEqual;
					}
				}
			}
			else
			{
				// An absent key counts as an empty link here, so any set link is a difference.
				// UpdateReferences, by contrast, clears such a link only when removeReferences is
				// true.
				if (entity.FirstClass != null)
				{
					return ComparisionState.NotEqual;
				}
			}

			if (references.ContainsKey("SecondClass"))
			{
				if (entity.SecondClass == null)
				{
					return ComparisionState.NotEqual;
				}
				string newId = references["SecondClass"];
				if (newId != null)
				{
					IClass willBeSecondClass = context.IClassImportInstance.QueryNewEntityForOldId(newId, context);
					if (willBeSecondClass == null)
					{
						return ComparisionState.Unknown;
					}
					if (entity.SecondClass.Id != willBeSecondClass.Id)
					{
						return ComparisionState.NotEqual;
					}
				}
			}
			else
			{
				if (entity.SecondClass != null)
				{
					return ComparisionState.NotEqual;
				}
			}

			if (references.ContainsKey("FirstProperty"))
			{
				if (entity.FirstProperty == null)
				{
					return ComparisionState.NotEqual;
				}
				string newId = references["FirstProperty"];
				if (newId != null)
				{
					IClassProperty willBeFirstProperty = context.IClassPropertyImportInstance.QueryNewEntityForOldId(newId, context);
					if (willBeFirstProperty == null)
					{
						return ComparisionState.Unknown;
					}
					if (entity.FirstProperty.Id != willBeFirstProperty.Id)
					{
						return ComparisionState.NotEqual;
					}
				}
			}
			else
			{
				if (entity.FirstProperty != null)
				{
					return ComparisionState.NotEqual;
				}
			}

			if (references.ContainsKey("SecondProperty"))
			{
				if (entity.SecondProperty == null)
				{
					return ComparisionState.NotEqual;
				}
				string newId = references["SecondProperty"];
				if (newId != null)
				{
					IClassProperty willBeSecondProperty = context.IClassPropertyImportInstance.QueryNewEntityForOldId(newId, context);
					if (willBeSecondProperty == null)
					{
						return ComparisionState.Unknown;
					}
					if (entity.SecondProperty.Id != willBeSecondProperty.Id)
					{
						return ComparisionState.NotEqual;
					}
				}
			}
			else
			{
				if (entity.SecondProperty != null)
				{
					return ComparisionState.NotEqual;
				}
			}

			if (references.ContainsKey("FirstAttribute"))
			{
				if (entity.FirstAttribute == null)
				{
					return ComparisionState.NotEqual;
				}
				string newId = references["FirstAttribute"];
				if (newId != null)
				{
					IAttribute willBeFirstAttribute = context.IAttributeImportInstance.QueryNewEntityForOldId(newId, context);
					if (willBeFirstAttribute == null)
					{
						return ComparisionState.Unknown;
					}
					if (entity.FirstAttribute.Id != willBeFirstAttribute.Id)
					{
						return ComparisionState.NotEqual;
					}
				}
			}
			else
			{
				if (entity.FirstAttribute != null)
				{
					return ComparisionState.NotEqual;
				}
			}

			if (references.ContainsKey("SecondAttribute"))
			{
				if (entity.SecondAttribute == null)
				{
					return ComparisionState.NotEqual;
				}
				string newId = references["SecondAttribute"];
				if (newId != null)
				{
					IAttribute willBeSecondAttribute = context.IAttributeImportInstance.QueryNewEntityForOldId(newId, context);
					if (willBeSecondAttribute == null)
					{
						return ComparisionState.Unknown;
					}
					if (entity.SecondAttribute.Id != willBeSecondAttribute.Id)
					{
						return ComparisionState.NotEqual;
					}
				}
			}
			else
			{
				if (entity.SecondAttribute != null)
				{
					return ComparisionState.NotEqual;
				}
			}

			// Reached only when all six links match or could not be compared because the key held
			// a null value. Any result other than Equal from the element importer, including
			// Unknown, is returned unchanged.
			ComparisionState comparisionState = context.IElementImportInstance.CheckEqualityOnReferences(entity, references, context);
			if (comparisionState != ComparisionState.Equal)
			{
				return comparisionState;
			}

			return ComparisionState.Equal;
		}

		/// <summary>Performs a preliminary check of the file stream data of the entity.</summary>
		/// <param name="entity">The entity that is currently verified.</param>
		/// <param name="reader">The already read data.</param>
		/// <param name="context">The context in which to perform the export-import.</param>
		/// <returns>The equality state of the entity.</returns>
		public override ComparisionState PerformPreliminaryFileStreamCheck(IAssociation entity, XmlReader reader, ImportContext context)
		{
			// The association adds no file-stream checks of its own; this method and
			// CheckEqualityOnFileStreams return whatever the element importer returns.
			ComparisionState comparisionState = context.IElementImportInstance.PerformPreliminaryFileStreamCheck(entity, reader, context);
			if (comparisionState != ComparisionState.Equal)
			{
				return comparisionState;
			}

			return ComparisionState.Equal;
		}

		/// <summary>Compares the file streams that were read in the context of the given entity.</summary>
		/// <param name="entity">The entity that is currently verified.</param>
		/// <param name="fileStreamColumnName">The name of the file stream column that is currently examined.</param>
		/// <param name="reader">The already read data.</param>
		/// <param name="context">The context in which to perform the export-import.</param>
		/// <returns>The state of the file stream comparison on the entity level.</returns>
		public override bool CheckEqualityOnFileStreams(IAssociation entity, string fileStreamColumnName, XmlReader reader, ImportContext context)
		{
			if (!context.IElementImportInstance.CheckEqualityOnFileStreams(entity, fileStreamColumnName, reader, context))
			{
				return false;
			}

			return true;
		}

		/// <summary>
		/// Builds a normalised dictionary: the element importer's entries first, then the
		/// association attributes with defaults filled in. For example, input holding only
		/// FirstCardinality "0..1" yields that value, all six flags as "false" via
		/// XmlConvert.ToString(false), and empty strings for SecondCardinality and both role names.
		/// Values are copied unparsed, so a bad flag fails only later in XmlConvert.ToBoolean.
		/// Dictionary.Add throws ArgumentException if the element importer already returned one of
		/// these names.
		/// </summary>
		public override Dictionary<string, string> GetAttributes(Dictionary<string, string> xmlAttributes, ImportContext context)
		{
			Dictionary<string, string> result = new Dictionary<string, string>();

			foreach (KeyValuePair<string, string> keyValuePair in context.IElementImportInstance.GetAttributes(xmlAttributes, context))
			{
				result.Add(keyValuePair.Key, keyValuePair.Value);
			}

			if (xmlAttributes.ContainsKey("FirstCardinality"))
			{
				result.Add("FirstCardinality", xmlAttributes["FirstCardinality"]);
			}
			else
			{
				result.Add("FirstCardinality", string.Empty);
			}
			if (xmlAttributes.ContainsKey("FirstIsOrdered"))
			{
				result.Add("FirstIsOrdered", xmlAttributes["FirstIsOrdered"]);
			}
			else
			{
				result.Add("FirstIsOrdered", XmlConvert.ToString(false));
			}
			if (xmlAttributes.ContainsKey("FirstIsUnique"))
			{
				result.Add("FirstIsUnique", xmlAttributes["FirstIsUnique"]);
			}
			else
			{
				result.Add("FirstIsUnique", XmlConvert.ToString(false));
			}
			if (xmlAttributes.ContainsKey("FirstIsStandard"))
			{
				result.Add("FirstIsStandard", xmlAttributes["FirstIsStandard"]);
			}
			else
			{
				result.Add("FirstIsStandard", XmlConvert.ToString(false));
			}
			if (xmlAttributes.ContainsKey("SecondCardinality"))
			{
				result.Add("SecondCardinality", xmlAttributes["SecondCardinality"]);
			}
			else
			{
				result.Add("SecondCardinality", string.Empty);
			}
			if (xmlAttributes.ContainsKey("SecondIsOrdered"))
			{
				result.Add("SecondIsOrdered", xmlAttributes["SecondIsOrdered"]);
			}
			else
			{
				result.Add("SecondIsOrdered", XmlConvert.ToString(false));
			}
			if (xmlAttributes.ContainsKey("SecondIsUnique"))
			{
				result.Add("SecondIsUnique", xmlAttributes["SecondIsUnique"]);
			}
			else
			{
				result.Add("SecondIsUnique", XmlConvert.ToString(false));
			}
			if (xmlAttributes.ContainsKey("SecondIsStandard"))
			{
				result.Add("SecondIsStandard", xmlAttributes["SecondIsStandard"]);
			}
			else
			{
				result.Add("SecondIsStandard", XmlConvert.ToString(false));
			}
			if (xmlAttributes.ContainsKey("FirstRoleName"))
			{
				result.Add("FirstRoleName", xmlAttributes["FirstRoleName"]);
			}
			else
			{
				result.Add("FirstRoleName", string.Empty);
			}
			if (xmlAttributes.ContainsKey("SecondRoleName"))
			{
				result.Add("SecondRoleName", xmlAttributes["SecondRoleName"]);
			}
			else
			{
				result.Add("SecondRoleName", string.Empty);
			}
			// No default is added for Constraints or Note, so their absence stays a missing key,
			// which UpdateAttributes turns into null.
			if (xmlAttributes.ContainsKey("Constraints"))
			{
				result.Add("Constraints", xmlAttributes["Constraints"]);
			}
			if (xmlAttributes.ContainsKey("Note"))
			{
				result.Add("Note", xmlAttributes["Note"]);
			}

			return result;
		}

		/// <summary>
		/// Copies the element importer's references, then each of the six association references
		/// only when present. No defaults are added, because an absent key has its own effect in
		/// UpdateRequiredReferences, UpdateReferences and CheckEqualityOnReferences.
		/// </summary>
		public override Dictionary<string, string> GetReferences(Dictionary<string, string> xmlReferences, ImportContext context)
		{
			Dictionary<string, string> result = new Dictionary<string, string>();

			foreach (KeyValuePair<string, string> keyValuePair in context.IElementImportInstance.GetReferences(xmlReferences, context))
			{
				result.Add(keyValuePair.Key, keyValuePair.Value);
			}

			if (xmlReferences.ContainsKey("FirstClass"))
			{
				result.Add("FirstClass", xmlReferences["FirstClass"]);
			}
			if (xmlReferences.ContainsKey("SecondClass"))
			{
				result.Add("SecondClass", xmlReferences["SecondClass"]);
			}
			if (xmlReferences.ContainsKey("FirstProperty"))
			{
				result.Add("FirstProperty", xmlReferences["FirstProperty"]);
			}
			if (xmlReferences.ContainsKey("SecondProperty"))
			{
				result.Add("SecondProperty", xmlReferences["SecondProperty"]);
			}
			if (xmlReferences.ContainsKey("FirstAttribute"))
			{
				result.Add("FirstAttribute", xmlReferences["FirstAttribute"]);
			}
			if (xmlReferences.ContainsKey("SecondAttribute"))
			{
				result.Add("SecondAttribute", xmlReferences["SecondAttribute"]);
			}

			return result;
		}

		/// <summary>
		/// Reading and removing children are passed to the element importer unchanged; the
		/// association handles no child collections here.
		/// </summary>
		public override void ReadChildEntities(EntityIdentifier entityIdentifier, ImportContext context)
		{
			context.IElementImportInstance.ReadChildEntities(entityIdentifier, context);
		}

		public override void RemoveChildren(EntityIdentifier entityIdentifier, ImportContext context, ReplicationPointInformation replicationPoint)
		{
			context.IElementImportInstance.RemoveChildren(entityIdentifier, context, replicationPoint);
		}

		/// <summary>
		/// Converts one attribute's text to the value type of its property: the six flags through
		/// XmlConvert.ToBoolean, and the other six as the unchanged string. Names not listed fall
		/// through to the element importer, whose out value and result are returned. For example,
		/// ("SecondIsUnique", "1") gives true and returns true, while an unparsable flag value
		/// throws FormatException instead of returning false.
		/// </summary>
		public override bool TryGetValue(string attributeName, string attributeValue, ImportContext context, out object value)
		{
			value = null;

			if (attributeName == "FirstCardinality")
			{
				value = attributeValue;
				return true;
			}

			if (attributeName == "FirstIsOrdered")
			{
				value = XmlConvert.ToBoolean(attributeValue);
				return true;
			}

			if (attributeName == "FirstIsUnique")
			{
				value = XmlConvert.ToBoolean(attributeValue);
				return true;
			}

			if (attributeName == "FirstIsStandard")
			{
				value = XmlConvert.ToBoolean(attributeValue);
				return true;
			}

			if (attributeName == "SecondCardinality")
			{
				value = attributeValue;
				return true;
			}

			if (attributeName == "SecondIsOrdered")
			{
				value = XmlConvert.ToBoolean(attributeValue);
				return true;
			}

			if (attributeName == "SecondIsUnique")
			{
				value = XmlConvert.ToBoolean(attributeValue);
				return true;
			}

			if (attributeName == "SecondIsStandard")
			{
				value = XmlConvert.ToBoolean(attributeValue);
				return true;
			}

			if (attributeName == "FirstRoleName")
			{
				value = attributeValue;
				return true;
			}

			if (attributeName == "SecondRoleName")
			{
				value = attributeValue;
				return true;
			}

			if (attributeName == "Constraints")
			{
				value = attributeValue;
				return true;
			}

			if (attributeName == "Note")
			{
				value = attributeValue;
				return true;
			}

			if (context.IElementImportInstance.TryGetValue(attributeName, attributeValue, context, out value))
			{
				return true;
			}

			return false;
		}

		/// <summary>
		/// Returns the revision point id of the newest association revision read through the
		/// session; without any revision it falls back to the base implementation.
		/// </summary>
		public override long GetLastRevisionId(IAssociation entity, ImportContext context)
		{
			IAssociationRevision lastRevision = entity.GetLastRevision(context.NHibernateSession);
			if (lastRevision != null)
				return lastRevision.IAssociationRevisionPointId;

			return base.GetLastRevisionId(entity, context);
		}

		/// <summary>
		/// Acts only when the import is not in Update mode and conflicts resolve to SourceEntities;
		/// any other combination registers nothing. In that case each deleted association revision
		/// of the target project is added to ImportInformation as a deleted entity.
		/// </summary>
		public override void Initialize(ImportContextBase context)
		{
			if ((context.Configuration.ImportMode != ImportMode.Update) && (context.Configuration.ConflictResolutionMode == ConflictResolutionMode.SourceEntities))
			{
				foreach (IAssociationRevision deletedEntity in IAssociationRevisionExtension.GetDeletedEntities((IAssociation)null, context.NHibernateSession, context.TargetProjectUuid))
				{
					// The identifier carries the association id and the revision point id, with
					// empty strings for its three string values.
					EntityRevisionImportIdentifier entityRevisionImportIdentifier = new EntityRevisionImportIdentifier(typeof(IAssociation), deletedEntity.IAssociationId, string.Empty, string.Empty, string.Empty, deletedEntity.IAssociationRevisionPointId);
					context.ImportInformation.AddDeletedEntity(entityRevisionImportIdentifier);
				}
			}
		}

		/// <summary>
		/// Yields the element importer's reference names first and the six association names after.
		/// The iterator is lazy, so the element importer is queried only when the sequence is
		/// enumerated.
		/// </summary>
		public override IEnumerable<string> GetReferenceNames(ImportContext context)
		{
			foreach (string attributeName in context.IElementImportInstance.GetReferenceNames(context))
			{
				yield return attributeName;
			}
			yield return "FirstClass";
			yield return "SecondClass";
			yield return "FirstProperty";
			yield return "SecondProperty";
			yield return "FirstAttribute";
			yield return "SecondAttribute";
		}

		/// <summary>
		/// The order is the reverse of GetReferenceNames: the twelve association attributes come
		/// first and the element importer's names after.
		/// </summary>
		public override IEnumerable<string> GetAttributeNames(ImportContext context)
		{
			yield return "FirstCardinality";
			yield return "FirstIsOrdered";
			yield return "FirstIsUnique";
			yield return "FirstIsStandard";
			yield return "SecondCardinality";
			yield return "SecondIsOrdered";
			yield return "SecondIsUnique";
			yield return "SecondIsStandard";
			yield return "FirstRoleName";
			yield return "SecondRoleName";
			yield return "Constraints";
			yield return "Note";
			foreach (string attributeName in context.IElementImportInstance.GetAttributeNames(context))
			{
				yield return attributeName;
			}
		}

		public override IEnumerable<string> GetSingleChildCollectionNames(ImportContext context)
		{
			foreach (string attributeName in context.IElementImportInstance.GetSingleChildCollectionNames(context))
			{
				yield return attributeName;
			}
		}

		/// <summary>
		/// Clears exactly the two links set by UpdateRequiredReferences, after the element importer
		/// resets its own; the property and attribute links are left in place.
		/// </summary>
		public override void ResetRequiredReferences(IAssociation entity, ImportContext context)
		{
			context.IElementImportInstance.ResetRequiredReferences(entity, context);
			entity.FirstClass = null;
			entity.SecondClass = null;
		}

		/// <summary>
		/// Adds nothing to the base check; defaults for association attributes are added in
		/// GetAttributes, not here.
		/// </summary>
		public override void EnsureAttributeExists(Dictionary<string, string> attributes, ImportContext context)
		{
			base.EnsureAttributeExists(attributes, context);
		}
		#endregion Overrides Methods
	}
	#endregion Class IAssociationImport
}
