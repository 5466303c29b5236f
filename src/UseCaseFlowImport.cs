/*
 * Imports UseCaseFlow entities from XMI during an import or merge, working against the same
 * ImportContext throughout. Most members first forward to the importer for the IElement type held
 * by the context, then handle the fields this entity adds: the string attribute StartCondition,
 * the integer attribute FlowPosition, and the references ResumeStep and StartStep. Both references
 * point to UseCaseFlowStep entities and are resolved through the context's UseCaseFlowStep
 * importer. The attribute and reference dictionaries built by GetAttributes and GetReferences feed
 * the update methods and the equality checks, which a merge uses to detect conflicts. Revision
 * lookups go through UseCaseFlowRevisionExtension with the context's NHibernate session.
 */
namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
	/// <summary>
	/// Entity-specific importer: the behaviour of the IElement type is reached through
	/// context.IElementImportInstance, and each override adds only the handling for UseCaseFlow's
	/// own attributes and references.
	/// </summary>
	public class UseCaseFlowImport : global::Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.EntityImportBase<global::Ixtevo.Objectif.Components.EntityComponent.Entities.UseCaseFlow, global::Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport.ImportContext>
    {
		public override global::Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.RequiredReferencesState UpdateRequiredReferences(global::Ixtevo.Objectif.Components.EntityComponent.Entities.UseCaseFlow entity, object entityId, string oldId, global::Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.EntityIdentifier parentEntity, string parentChildPropertyName, System.Collections.Generic.Dictionary<string, string> references, System.Xml.XmlReader xmlReader, global::Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.ElementImportMode elementImportMode, global::Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport.ImportContext context)
		{
			// Only a Failed result from the IElement importer is passed on. Any other state is
			// reported as Succeeded, because UseCaseFlow checks no required references of its own
			// here.
			if (context.IElementImportInstance.UpdateRequiredReferences(entity, entityId, oldId, parentEntity, parentChildPropertyName, references, xmlReader, elementImportMode, context) == global::Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.RequiredReferencesState.Failed)
			{
				return global::Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.RequiredReferencesState.Failed;
			}

			return global::Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.RequiredReferencesState.Succeeded;
		}


		
		public override void UpdateAttributes(Ixtevo.Objectif.Components.EntityComponent.Entities.UseCaseFlow entity, System.Collections.Generic.Dictionary<string, string> attributes, global::Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport.ImportContext context)
        {
            // Attributes of the IElement type are applied before the ones of this entity.
            context.IElementImportInstance.UpdateAttributes(entity, attributes, context);

			// Names in this list are skipped, so a field that was settled in an earlier conflict
			// merge is not overwritten again.
			System.Collections.Generic.IList<string> attributesToIgnoreByUpdate = this.GetAttributesToIgnoreByUpdate(entity, context);

			// An absent key clears StartCondition to null rather than keeping the current value,
			// so a missing attribute means "reset".
			if (this.ExecuteAttributeMerge("StartCondition", attributesToIgnoreByUpdate))
			{
				if(attributes.ContainsKey("StartCondition"))
					entity.StartCondition = attributes["StartCondition"];
				else 
					entity.StartCondition = null;
			}
			// XmlConvert.ToInt64 parses invariant XML integer text, for example "12" gives 12.
			// Non-numeric or out-of-range text throws. An absent key resets the value to 0, the
			// same default GetAttributes inserts as "0".
			if (this.ExecuteAttributeMerge("FlowPosition", attributesToIgnoreByUpdate))
			{
				if(attributes.ContainsKey("FlowPosition"))
					entity.FlowPosition = System.Xml.XmlConvert.ToInt64(attributes["FlowPosition"]);
				else 
					entity.FlowPosition = 0;
			}

		}

		
		public override void ReadFileStreamReference(Ixtevo.Objectif.Components.EntityComponent.Entities.UseCaseFlow entity, System.Xml.XmlReader reader, global::Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport.ImportContext context)
		{
			// UseCaseFlow has no file stream columns of its own, so both file stream methods only
			// forward.
			context.IElementImportInstance.ReadFileStreamReference(entity, reader, context);
		}

		
		public override void UpdateFileStream(Ixtevo.Objectif.Components.EntityComponent.Entities.UseCaseFlow entity, string fileStreamColumnName, System.Xml.XmlReader reader, global::Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport.ImportContext context)
		{
			context.IElementImportInstance.UpdateFileStream(entity, fileStreamColumnName, reader, context);

		}
		
		public override void UpdateReferences(Ixtevo.Objectif.Components.EntityComponent.Entities.UseCaseFlow entity, string oldId, System.Collections.Generic.Dictionary<string, string> references, bool removeReferences, global::Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport.ImportContext context)
        {
            // References of the IElement type are updated first, then ResumeStep and StartStep.
            context.IElementImportInstance.UpdateReferences(entity, oldId, references, removeReferences, context);

            // A key that is present with a null value changes nothing: the current ResumeStep is
            // kept.
            if (references.ContainsKey("ResumeStep"))
			{
				string referenceId = references["ResumeStep"];
				if (referenceId != null)
				{
					// Maps the step's id from the imported file to the entity created for it in
					// this import. The result is null when that step has not been imported yet.
					Ixtevo.Objectif.Components.EntityComponent.Entities.UseCaseFlowStep reference = context.UseCaseFlowStepImportInstance.QueryNewEntityForOldId(referenceId, context);
					if(reference != null)
					{
						entity.ResumeStep = reference;
					}
					else
					{
						// The unresolved id is recorded in the context with this entity, its old
						// id and the property name, instead of assigning anything.
						context.AddMissingReferenceAttribute(referenceId, entity, oldId, "ResumeStep");
					}
				}
			}
			else if (removeReferences)
			{
				entity.ResumeStep = null;
			}
			
			// Same handling as ResumeStep: present and resolvable assigns it, unresolvable is
			// recorded as missing, absent clears it only when removeReferences is true.
			if (references.ContainsKey("StartStep"))
			{
				string referenceId = references["StartStep"];
				if (referenceId != null)
				{
					Ixtevo.Objectif.Components.EntityComponent.Entities.UseCaseFlowStep reference = context.UseCaseFlowStepImportInstance.QueryNewEntityForOldId(referenceId, context);
					if(reference != null)
					{
						entity.StartStep = reference;
					}
					else
					{
						context.AddMissingReferenceAttribute(referenceId, entity, oldId, "StartStep");
					}
				}
			}
			else if (removeReferences)
			{
				entity.StartStep = null;
			}

		}
		#region Child Merge Methods

		public override global::Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.ChildMergeState MergeChildElement(System.Xml.XmlReader xmlReader, global::Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.EntityIdentifier entityIdentifier, string xmiId, string uuid, string ouid, string cuid, global::Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport.ImportContext context, global::Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.ElementImportMode parentImportMode)
		{
			// The IElement importer gets the first chance to take the child element.
			global::Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.ChildMergeState state = context.IElementImportInstance.MergeChildElement(xmlReader, entityIdentifier, xmiId, uuid, ouid, cuid, context, parentImportMode);
			
			// AlreadyMerged and Failed are final. Only NotMerged continues to the checks below.
			if(state == global::Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.ChildMergeState.AlreadyMerged || state == global::Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.ChildMergeState.Failed)
			{
				return state;
			}

			//Check if namespace = EntitiesNamespace
			if (xmlReader.NamespaceURI != context.Configuration.EntitiesNamespace)
			{
				// Elements outside the configured entities namespace are left for other handlers.
				return global::Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.ChildMergeState.NotMerged;
			}
			
			//Check if the child entity has the xsi:type attribute.
			if (this.GetEntityTypeName(xmlReader) == null)
			{
				throw new global::Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.ImportException("Child entity must provide a type name.");
			}

			return global::Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.ChildMergeState.NotMerged;

		}
		#endregion
		
		public override void SetParent(Ixtevo.Objectif.Components.EntityComponent.Entities.UseCaseFlow entity, object parent, string parentChildPropertyName, global::Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport.ImportContext context)
		{
			// Parent assignment and the identifier accessors below are handled entirely by the
			// IElement importer.
			context.IElementImportInstance.SetParent(entity, parent, parentChildPropertyName, context);

		}

		public override bool SupportsUniqueIdentifiers(global::Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport.ImportContext context)
		{
			return context.IElementImportInstance.SupportsUniqueIdentifiers(context);
		}

		
		public override void SetUuid(Ixtevo.Objectif.Components.EntityComponent.Entities.UseCaseFlow entity, string uuid, global::Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport.ImportContext context)
		{
			context.IElementImportInstance.SetUuid(entity, uuid, context);

		}

		
		public override string GetUuid(Ixtevo.Objectif.Components.EntityComponent.Entities.UseCaseFlow entity, global::Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport.ImportContext context)
		{
			return context.IElementImportInstance.GetUuid(entity, context);

		}

		
		public override void SetOuid(Ixtevo.Objectif.Components.EntityComponent.Entities.UseCaseFlow entity, string ouid, global::Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport.ImportContext context)
		{
			context.IElementImportInstance.SetOuid(entity, ouid, context);

		}

		
		public override string GetOuid(Ixtevo.Objectif.Components.EntityComponent.Entities.UseCaseFlow entity, global::Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport.ImportContext context)
		{
			return context.IElementImportInstance.GetOuid(entity, context);

		}

		
		public override void SetCuid(Ixtevo.Objectif.Components.EntityComponent.Entities.UseCaseFlow entity, string cuid, global::Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport.ImportContext context)
		{
			context.IElementImportInstance.SetCuid(entity, cuid, context);

		}

		
		public override string GetCuid(Ixtevo.Objectif.Components.EntityComponent.Entities.UseCaseFlow entity, global::Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport.ImportContext context)
		{
			return context.IElementImportInstance.GetCuid(entity, context);

		}

		public override void SetIsStub(Ixtevo.Objectif.Components.EntityComponent.Entities.UseCaseFlow entity, bool value, ImportContext context)
		{
			context.IElementImportInstance.SetIsStub(entity, value, context);
		}
		
		public override bool IsXmiChildElement(string localName, global::Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport.ImportContext context)
		{
			// Only element names known to the IElement importer count as child elements; this type
			// adds none.
			if(context.IElementImportInstance.IsXmiChildElement(localName, context))
				return true;


			return false;
		}



		//This is used to determine if a conflict detection should take place. (2 conditions must be fulfilled in order to detect a conflict. local modificatons and merge modifications)
		public override bool CheckForModificationsOnTarget(Ixtevo.Objectif.Components.EntityComponent.Entities.UseCaseFlow entity, global::Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport.ImportContext context, Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.ReplicationPointInformation mergeReplicationPoint)
		{
			//Get the revision of the element
			Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.UseCaseFlowRevision currentActualRevision = Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.UseCaseFlowRevisionExtension.GetRevisionByRevisionPointId(entity, context.NHibernateSession, mergeReplicationPoint.Id);
			
			//This function return true if the current element was modified otherwise it will return false.
			if(currentActualRevision != null && currentActualRevision.EntityVersion < entity.Version)
				return true;
			
			// Reached when no revision exists for the replication point, or its EntityVersion is
			// not below entity.Version. For example, revision version 4 with entity version 4
			// gives false, while entity version 5 would have returned true above.
			return false;
		}


		//Check equality on all attributes in this class
		public override bool CheckEqualityOnAttributes(Ixtevo.Objectif.Components.EntityComponent.Entities.UseCaseFlow entity, System.Collections.Generic.Dictionary<string, string> attributes, global::Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport.ImportContext context)
		{
			//Get the attributes that should be ignored by a update since they were e.g. equal during last conflict merge.
			System.Collections.Generic.IList<string> attributesToIgnoreByUpdate = this.GetAttributesToIgnoreByUpdate(entity, context);
			// Own attributes are compared first and the first difference returns false. A missing
			// StartCondition matches only null, so an empty string on the entity counts as
			// different.
			if (this.ExecuteAttributeMerge("StartCondition", attributesToIgnoreByUpdate))
			{
				if(attributes.ContainsKey("StartCondition"))
				{
					if (entity.StartCondition != attributes["StartCondition"])
						return false;
				}
				else
				{
					if (entity.StartCondition != null)
						return false;
				}
			}
			// Compared as numbers, so "007" in the file equals a FlowPosition of 7. Text that does
			// not parse throws rather than returning false.
			if (this.ExecuteAttributeMerge("FlowPosition", attributesToIgnoreByUpdate))
			{
				if(attributes.ContainsKey("FlowPosition"))
				{
					if (entity.FlowPosition != System.Xml.XmlConvert.ToInt64(attributes["FlowPosition"]))
						return false;
				}
				else
				{
					// A missing FlowPosition is treated as the default 0, consistent with
					// UpdateAttributes.
					if (entity.FlowPosition != 0)
						return false;
				}
			}
			//Ask super class.
			if(context.IElementImportInstance.CheckEqualityOnAttributes(entity, attributes, context) == false)
			return false;

		
			// Every checked attribute matched and the IElement importer reported equality too.
			return true;
		}


		//Check equality on all references in this class
		public override global::Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.ComparisionState CheckEqualityOnReferences(Ixtevo.Objectif.Components.EntityComponent.Entities.UseCaseFlow entity, System.Collections.Generic.Dictionary<string, string> references, global::Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport.ImportContext context)
		{
			// A key that is present means the file carries a reference. If the entity has none,
			// this is NotEqual, even when the value in the dictionary is null.
			if (references.ContainsKey("ResumeStep"))
			{
				if (entity.ResumeStep == null)
				{
					return global::Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.ComparisionState.NotEqual;
				}
				
				string referenceId = references["ResumeStep"];
				// A null value skips the comparison, so this reference counts as equal whenever
				// the entity has a step.
				if (referenceId != null)
				{
					// Steps are compared by Id after mapping the old id. NotResolved means the
					// step is not imported yet, so equality cannot be decided at this point.
					Ixtevo.Objectif.Components.EntityComponent.Entities.UseCaseFlowStep reference = context.UseCaseFlowStepImportInstance.QueryNewEntityForOldId(referenceId, context);
					if (reference == null)
					{
						return global::Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.ComparisionState.NotResolved;
					}
					else if (entity.ResumeStep.Id != reference.Id)
					{
						return global::Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.ComparisionState.NotEqual;
					}
				}
			}
			else if (entity.ResumeStep != null)
			{
				// No reference in the file, but the entity has one: NotEqual.
				return global::Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.ComparisionState.NotEqual;
			}
			
			// StartStep follows exactly the same rules as ResumeStep. The first non-equal result
			// ends the check before the IElement importer is asked.
			if (references.ContainsKey("StartStep"))
			{
				if (entity.StartStep == null)
				{
					return global::Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.ComparisionState.NotEqual;
				}
				
				string referenceId = references["StartStep"];
				if (referenceId != null)
				{
					Ixtevo.Objectif.Components.EntityComponent.Entities.UseCaseFlowStep reference = context.UseCaseFlowStepImportInstance.QueryNewEntityForOldId(referenceId, context);
					if (reference == null)
					{
						return global::Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.ComparisionState.NotResolved;
					}
					else if (entity.StartStep.Id != reference.Id)
					{
						return global::Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.ComparisionState.NotEqual;
					}
				}
			}
			else if (entity.StartStep != null)
			{
				return global::Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.ComparisionState.NotEqual;
			}
			
			//Ask super class.
			global::Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.ComparisionState superClassReferenceState = context.IElementImportInstance.CheckEqualityOnReferences(entity, references, context);
			// Any non-Equal state from the IElement importer, such as NotResolved, is returned
			// unchanged.
			if(superClassReferenceState != global::Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.ComparisionState.Equal)
			return superClassReferenceState;


			return global::Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.ComparisionState.Equal;

		}


	
		public override global::Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.ComparisionState PerformPreliminaryFileStreamCheck(Ixtevo.Objectif.Components.EntityComponent.Entities.UseCaseFlow entity, System.Xml.XmlReader reader, global::Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport.ImportContext context)
		{
			//Ask the super-class.
			global::Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.ComparisionState superClassReferenceState = context.IElementImportInstance.PerformPreliminaryFileStreamCheck(entity, reader, context);
			// UseCaseFlow has no file streams of its own, so the result of the IElement importer
			// decides alone.
			if(superClassReferenceState != global::Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.ComparisionState.Equal)
				return superClassReferenceState;
			
			return global::Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.ComparisionState.Equal;
		
		}
		
		public override bool CheckEqualityOnFileStreams(Ixtevo.Objectif.Components.EntityComponent.Entities.UseCaseFlow entity, string fileStreamColumnName, System.Xml.XmlReader reader, global::Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport.ImportContext context)
		{
			//Ask the super-class.
			if(context.IElementImportInstance.CheckEqualityOnFileStreams(entity, fileStreamColumnName, reader, context) == false)
				return false;
			
			return true;
		}
		
		public override System.Collections.Generic.Dictionary<string, string> GetAttributes(System.Collections.Generic.Dictionary<string, string> xmlAttributes, global::Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport.ImportContext context)
		{
			//Get the attributes from the super class.
			System.Collections.Generic.Dictionary<string, string> attributeDictionary = new System.Collections.Generic.Dictionary<string, string>();
			// A new dictionary is built from the IElement attributes and then extended.
			// Dictionary.Add throws if the IElement importer already returned a StartCondition or
			// FlowPosition key.
			foreach (System.Collections.Generic.KeyValuePair<string, string> kvp in context.IElementImportInstance.GetAttributes(xmlAttributes, context))
			{
				attributeDictionary.Add(kvp.Key, kvp.Value);
			}
			
			// StartCondition is added only when the file has it. An absent StartCondition stays
			// absent and is later read as null.
			if (xmlAttributes.ContainsKey("StartCondition"))
			{
				attributeDictionary.Add("StartCondition", xmlAttributes["StartCondition"]);
			}
			if (xmlAttributes.ContainsKey("FlowPosition"))
			{
				attributeDictionary.Add("FlowPosition", xmlAttributes["FlowPosition"]);
			}
			else
			{
				//Add attribute with its default value if specified.
				attributeDictionary.Add("FlowPosition", System.Xml.XmlConvert.ToString(0));
			}
			return attributeDictionary;
		}
		
		public override System.Collections.Generic.Dictionary<string, string> GetReferences(System.Collections.Generic.Dictionary<string, string> xmlReferences, global::Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport.ImportContext context)
		{
			//Get the references from the super class.
			System.Collections.Generic.Dictionary<string, string> referenceDictionary = new System.Collections.Generic.Dictionary<string, string>();
			// Same merge as GetAttributes: IElement references first, then this entity's own ones.
			foreach (System.Collections.Generic.KeyValuePair<string, string> kvp in context.IElementImportInstance.GetReferences(xmlReferences, context))
			{
				referenceDictionary.Add(kvp.Key, kvp.Value);
			}
			
			// No defaults are added for references. An absent key is later read as "no reference"
			// by UpdateReferences and CheckEqualityOnReferences.
			if (xmlReferences.ContainsKey("ResumeStep"))
			{
				referenceDictionary.Add("ResumeStep", xmlReferences["ResumeStep"]);
			}
			
			if (xmlReferences.ContainsKey("StartStep"))
			{
				referenceDictionary.Add("StartStep", xmlReferences["StartStep"]);
			}
			return referenceDictionary;
		}
		
		public override void ReadChildEntities(global::Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.EntityIdentifier entityIdentifier, global::Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport.ImportContext context)
		{
			// Children are read, and below removed, only through the IElement importer, since this
			// type has no child collections of its own.
			context.IElementImportInstance.ReadChildEntities(entityIdentifier, context);
		}

		public override void RemoveChildren(global::Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.EntityIdentifier entityIdentifier, global::Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport.ImportContext context, global::Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.ReplicationPointInformation replicationPoint)
		{
			//Remove the children of this entity by calling the superclass
			context.IElementImportInstance.RemoveChildren(entityIdentifier, context, replicationPoint);
		}
		
		public override bool TryGetValue(string attributeName, string attributeValue, global::Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport.ImportContext context, out object value)
		{
			// Converts raw attribute text to a typed value: StartCondition as the string itself,
			// FlowPosition as a long. Names not handled here are forwarded, and false means no
			// importer knows the name.
			value = null;
			if (attributeName == "StartCondition")
			{
				value = attributeValue;
				return true;
			}
			if (attributeName == "FlowPosition")
			{
				// XmlConvert.ToInt64 throws on non-numeric text, for example "1.5", instead of
				// returning false.
				value = System.Xml.XmlConvert.ToInt64(attributeValue);
				return true;
			}
			if (context.IElementImportInstance.TryGetValue(attributeName, attributeValue, context, out value) == true)
			{
				return true;
			}


			return false;
		}
		
		/// <summary>
		/// Gets the Id of the last revision applied to the entity. 
		/// </summary>
		public override long GetLastRevisionId(Ixtevo.Objectif.Components.EntityComponent.Entities.UseCaseFlow entity, ImportContext context)
		{
			//Try to determine the last revision based on entity revisions.
			Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.UseCaseFlowRevision lastRevision = Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.UseCaseFlowRevisionExtension.GetLastRevision(entity, context.NHibernateSession);
			// The revision point id of the newest UseCaseFlowRevision wins. The base
			// implementation is used only when the entity has no revision.
			if (lastRevision != null)
			{
				return lastRevision.UseCaseFlowRevisionPointId;
			}
			return base.GetLastRevisionId(entity, context);
		}

		public override void Initialize(global::Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.ImportContextBase context)
		{
			// Deleted entities are collected only when existing data may be updated, that is, not
			// CreateOnly, and conflicts are merged automatically.
			if (context.Configuration.ImportMode != global::Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.ImportMode.CreateOnly && context.Configuration.ConflictResolutionMode == global::Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.ConflictResolutionMode.AutomaticMerge)
			{
				System.Collections.Generic.IList<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.UseCaseFlowRevision> deletedEntities = Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.UseCaseFlowRevisionExtension.GetDeletedEntities(null, context.NHibernateSession, context.TargetProjectUuid);
				
				foreach (Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.UseCaseFlowRevision deletedEntity in deletedEntities)
				{
					// The identifier carries the UseCaseFlow type, the deleted entity's id and its
					// revision point id. The three string arguments are left empty.
					global::Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.EntityRevisionImportIdentifier entityIdentifier = new global::Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.EntityRevisionImportIdentifier(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.UseCaseFlow), deletedEntity.UseCaseFlowId, string.Empty, string.Empty, string.Empty, deletedEntity.UseCaseFlowRevisionPointId);
					// Registering the deleted entity in ImportInformation lets the rest of the
					// import know this UseCaseFlow was deleted in the target project.
					context.ImportInformation.AddDeletedEntity(entityIdentifier);
				}
			}
		}
		


		#region Import Context Registration


		/// <summary>
		/// Gets the reference names which are supported by the Import.
		/// </summary>
		/// <returns>Supported reference names</returns>
		public override System.Collections.Generic.IEnumerable<string> GetReferenceNames(global::Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport.ImportContext context)
		{
			// Reference names of the IElement type come first, followed by this entity's two
			// references.
			foreach (string s in context.IElementImportInstance.GetReferenceNames(context))
				yield return s;

			yield return "ResumeStep";
			yield return "StartStep";
		}

		/// <summary>
		/// Gets the Attribute Names which are supported by the Import.
		/// </summary>
		/// <returns>Supported Attribute Names</returns>
		public override System.Collections.Generic.IEnumerable<string> GetAttributeNames(global::Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport.ImportContext context)
		{
			// Unlike the reference names, this entity's own attribute names come before those of
			// the IElement type.
			yield return "StartCondition";
			yield return "FlowPosition";
			foreach (string s in context.IElementImportInstance.GetAttributeNames(context))
				yield return s;
		}

		/// <summary>
		/// Gets the SingleChildCollectionNames which are supported by the Export/Import.
		/// </summary>
		/// <returns>Supported Collections</returns>
		public override System.Collections.Generic.IEnumerable<string> GetSingleChildCollectionNames(global::Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport.ImportContext context)
		{
			// UseCaseFlow adds no single-child collections; only the IElement ones are reported.
			foreach (string s in context.IElementImportInstance.GetSingleChildCollectionNames(context))
				yield return s;
		}

		#endregion
		
		#region Required Methods

        /// <summary>
        /// Resets the required references in the entity, after an entity can not be resolved during an import!
        /// </summary>
        public override void ResetRequiredReferences(Ixtevo.Objectif.Components.EntityComponent.Entities.UseCaseFlow entity, ImportContext context)
        {
            // UseCaseFlow adds no required references of its own, so only the IElement ones are
            // reset.
            context.IElementImportInstance.ResetRequiredReferences(entity, context);

        }
		


		/// <summary>
		/// Ensure all attributes specific to this entity type exist
		/// </summary>
		public override void EnsureAttributeExists(System.Collections.Generic.Dictionary<string, string> attributes, ImportContext context)
		{
			// No extra attribute defaults are ensured here. FlowPosition's default "0" is supplied
			// by GetAttributes instead.
			base.EnsureAttributeExists(attributes, context);
		}

     
		#endregion
    }
}
