/*
 * Imports Parameter entities from XMI by handing the generic element steps to the IElement
 * importer on the import context and adding handling for three attributes of its own (Constant,
 * TechnicalName, Specifiers) and one reference (Type). GetAttributes and GetReferences build the
 * dictionaries that the update and equality methods later read. GetAttributes fills in defaults
 * for absent attributes, so updating and comparing see the same values. Type references are
 * resolved through the IType importer's old-to-new identifier lookup, and any that cannot be
 * resolved are recorded on the context. Revisions read through the NHibernate session drive change
 * detection against a replication point and the reporting of deleted Parameters.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using System.Xml;
namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
	/// <summary>
	/// This is the import class for the Parameter element. 
	/// </summary>
	public class IParameterImport : Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.EntityImportBase<IParameter, ImportContext>
	{
		/// <summary>
		/// Returns Updated whenever the IElement importer reports any state other than NoChange,
		/// and NoChange otherwise, because Parameter adds no required references of its own.
		/// </summary>
		public override RequiredReferencesState UpdateRequiredReferences( IParameter entity, object entityId, string oldId, EntityIdentifier parentEntity,  string parentChildPropertyName, Dictionary<string, string> references, XmlReader xmlReader, ElementImportMode elementImportMode, ImportContext context)
		{
			RequiredReferencesState res = context.IElementImportInstance.UpdateRequiredReferences(entity, entityId, oldId, parentEntity, parentChildPropertyName, references, xmlReader, elementImportMode, context);
			if (res == RequiredReferencesState.NoChange)
			{
				// Nothing to do for Parameter since IElement class does not define any mandatory references.
			}
			else
			{
				return RequiredReferencesState.Updated;
			}
			return RequiredReferencesState.NoChange;
		}

		/// <summary>
		/// The base attributes are applied first, then the three Parameter attributes. Each of
		/// those is skipped when ExecuteAttributeMerge rejects it, given the ignore list.
		/// </summary>
		public override void UpdateAttributes(IParameter entity, Dictionary<string, string> attributes, ImportContext context)
		{
			context.IElementImportInstance.UpdateAttributes(entity, attributes, context);
			IList<string> attributesToIgnore = GetAttributesToIgnoreByUpdate(entity, context);
			// A key missing from the dictionary resets the property to its default (0 or
			// string.Empty) rather than keeping the old value. XmlConvert.ToInt64 turns "12" into
			// 12 and throws on text that is not an integer or does not fit in a long.
			if (ExecuteAttributeMerge("Constant", attributesToIgnore))
			{
				if (attributes.ContainsKey("Constant"))
				{
					entity.Constant = XmlConvert.ToInt64(attributes["Constant"]);
				}
				else 
				{
					entity.Constant = 0;// no XMI representation for this feature. use default value.
				}
			}
			if (ExecuteAttributeMerge("TechnicalName", attributesToIgnore))
			{
				if (attributes.ContainsKey("TechnicalName"))
				{
					entity.TechnicalName = attributes["TechnicalName"];
				}
				else 
				{
					entity.TechnicalName = string.Empty;// no XMI representation for this feature. use default value.
				}
			}
			if (ExecuteAttributeMerge("Specifiers", attributesToIgnore))
			{
				if (attributes.ContainsKey("Specifiers"))
				{
					entity.Specifiers = XmlConvert.ToInt64(attributes["Specifiers"]);
				}
				else 
				{
					entity.Specifiers = 0;// no XMI representation for this feature. use default value.
				}
			}
		}

		public override void ReadFileStreamReference(IParameter entity, XmlReader reader, ImportContext context)
		{
			context.IElementImportInstance.ReadFileStreamReference(entity, reader, context);
		}

		public override void UpdateFileStream(IParameter entity, string  fileStreamColumnName, XmlReader reader, ImportContext context)
		{
			context.IElementImportInstance.UpdateFileStream(entity, fileStreamColumnName, reader, context);
		}

		/// <summary>
		/// When the Type key is present with a null value, Type is left unchanged. When the key is
		/// absent, Type is cleared only if removeReferences is true.
		/// </summary>
		public override void UpdateReferences(IParameter entity, string oldId, Dictionary<string, string> references, bool removeReferences, ImportContext context)
		{
			context.IElementImportInstance.UpdateReferences(entity, oldId, references, removeReferences, context);
			if (references.ContainsKey("Type"))
			{
				string typeIdRef = references["Type"];
				if (typeIdRef != null)
				{
					// The reference holds the identifier from the imported file, so it must be
					// mapped to the entity created or matched by the IType importer. When no match
					// exists, the old id and the property name are recorded on the context as a
					// missing reference, and Type keeps its current value.
					IType target = context.ITypeImportInstance.QueryNewEntityForOldId(typeIdRef, context);
					if (target != null)
					{
						entity.Type = target;
					}
					else
					{
						context.AddMissingReferenceAttribute(typeIdRef, entity, oldId, "Type");
					}
				}
			}
			else if (removeReferences)
			{
				entity.Type = null;
			}
		}

		/// <summary>
		/// The base merge wins if it produced Merged or Stub. Parameter defines no child
		/// collections of its own, so any other element ends as NoChildEntity. The one exception is
		/// an element in the entities namespace with no type name, which throws ImportException.
		/// </summary>
		public override ChildMergeState MergeChildElement(XmlReader xmlReader, EntityIdentifier entityIdentifier, string xmiId, string uuid, string ouid, string cuid, ImportContext context, ElementImportMode parentImportMode)
		{
			ChildMergeState res = context.IElementImportInstance.MergeChildElement(xmlReader, entityIdentifier, xmiId, uuid, ouid, cuid, context, parentImportMode);
			if (res == ChildMergeState.Merged || res == ChildMergeState.Stub)
			{
				return res;
			}
			if (xmlReader.NamespaceURI != context.Configuration.EntitiesNamespace)
			{
				return ChildMergeState.NoChildEntity;
			}
			string localTypeName = GetEntityTypeName(xmlReader);
			if (localTypeName == null)
			{
				throw new ImportException ("Child entity must provide a type name.");
			}
			return ChildMergeState.NoChildEntity;
		}

		public override void SetParent(IParameter entity, object parent, string parentChildPropertyName, ImportContext context)
		{
			context.IElementImportInstance.SetParent(entity, parent, parentChildPropertyName, context);
		}

		public override bool SupportsUniqueIdentifiers(ImportContext context)
		{
			return context.IElementImportInstance.SupportsUniqueIdentifiers(context);
		}

		public override void SetUuid(IParameter entity, string uuid, ImportContext context)
		{
			context.IElementImportInstance.SetUuid(entity, uuid, context);
		}

		public override string GetUuid(IParameter entity, ImportContext context)
		{
			return context.IElementImportInstance.GetUuid(entity, context);
		}

		public override void SetOuid(IParameter entity, string ouid, ImportContext context)
		{
			context.IElementImportInstance.SetOuid(entity, ouid, context);
		}

		public override string GetOuid(IParameter entity, ImportContext context)
		{
			return context.IElementImportInstance.GetOuid(entity, context);
		}

		public override void SetCuid(IParameter entity, string cuid, ImportContext context)
		{
			context.IElementImportInstance.SetCuid(entity, cuid, context);
		}

		public override string GetCuid(IParameter entity, ImportContext context)
		{
			return context.IElementImportInstance.GetCuid(entity, context);
		}

		public override void SetIsStub(IParameter entity, bool value, ImportContext context)
		{
			context.IElementImportInstance.SetIsStub(entity, value, context);
		}

		public override bool IsXmiChildElement(string localName, ImportContext context)
		{
			if (context.IElementImportInstance.IsXmiChildElement(localName, context))
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Returns true only when the entity has a revision for the replication point and that
		/// revision's EntityVersion is lower than the entity's current Version. For example,
		/// revision version 3 and current version 5 gives true. A missing revision gives false.
		/// </summary>
		public override bool CheckForModificationsOnTarget(IParameter entity, ImportContext context, ReplicationPointInformation mergeReplicationPoint)
		{
			IParameterRevision revision = entity.GetRevisionByRevisionPointId(context.NHibernateSession, mergeReplicationPoint.Id);
			if (revision != null)
			{
				if (revision.EntityVersion < entity.Version)
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Mirrors UpdateAttributes and uses the same defaults, so an attribute it would apply is
		/// compared here, and an ignored one is not. For example, with no Constant key and
		/// entity.Constant equal to 5, the result is false. The Parameter attributes are checked
		/// before the base ones.
		/// </summary>
		public override bool CheckEqualityOnAttributes(IParameter entity, Dictionary<string, string> attributes, ImportContext context)
		{
			IList<string> attributesToIgnore = GetAttributesToIgnoreByUpdate(entity, context);
			if (ExecuteAttributeMerge("Constant", attributesToIgnore))
			{
				if (attributes.ContainsKey("Constant"))
				{
					if (entity.Constant != XmlConvert.ToInt64(attributes["Constant"]))
					{
						return false;
					}
				}
				else 
				{
					if (entity.Constant != 0)
					{
						return false;
					}
				}
			}
			if (ExecuteAttributeMerge("TechnicalName", attributesToIgnore))
			{
				if (attributes.ContainsKey("TechnicalName"))
				{
					if (entity.TechnicalName != attributes["TechnicalName"])
					{
						return false;
					}
				}
				else 
				{
					if (entity.TechnicalName != string.Empty)
					{
						return false;
					}
				}
			}
			if (ExecuteAttributeMerge("Specifiers", attributesToIgnore))
			{
				if (attributes.ContainsKey("Specifiers"))
				{
					if (entity.Specifiers != XmlConvert.ToInt64(attributes["Specifiers"]))
					{
						return false;
					}
				}
				else 
				{
					if (entity.Specifiers != 0)
					{
						return false;
					}
				}
			}
			if (context.IElementImportInstance.CheckEqualityOnAttributes(entity, attributes, context) == false)
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// Result order matters. If the Type key is present and the entity has no Type, the result
		/// is ReferenceChanged before any lookup. A target that cannot be resolved gives
		/// ReferenceToUnknownEntity. Types are compared by Id. A present key whose value is null
		/// skips the Type comparison. Only after all of this is the base comparison consulted.
		/// </summary>
		public override ComparisionState CheckEqualityOnReferences(IParameter entity, Dictionary<string, string> references, ImportContext context)
		{
			if (references.ContainsKey("Type"))
			{
				if (entity.Type == null)
				{
					return ComparisionState.ReferenceChanged;
				}
				string typeIdRef = references["Type"];
				if (typeIdRef != null)
				{
					IType target = context.ITypeImportInstance.QueryNewEntityForOldId(typeIdRef, context);
					if (target == null)
					{
						return ComparisionState.ReferenceToUnknownEntity;
					}
					if (entity.Type.Id != target.Id)
					{
						return ComparisionState.ReferenceChanged;
					}
				}
			}
			else
			{
				if (entity.Type != null)
				{
					return ComparisionState.ReferenceChanged;
				}
			}
			ComparisionState res = context.IElementImportInstance.CheckEqualityOnReferences(entity, references, context);
			if (res != ComparisionState.Identical)
			{
				return res;
			}
			return ComparisionState.Identical;
		}

		/// <summary>
		/// Parameter has no file streams of its own, so the preliminary check is the IElement
		/// importer's result.
		/// </summary>
		public override ComparisionState PerformPreliminaryFileStreamCheck(IParameter entity, XmlReader reader, ImportContext context)
		{
			ComparisionState res = context.IElementImportInstance.PerformPreliminaryFileStreamCheck(entity, reader, context);
			if (res != ComparisionState.Identical)
			{
				return res;
			}
			return ComparisionState.Identical;
		}

		public override bool CheckEqualityOnFileStreams(IParameter entity, string  fileStreamColumnName, XmlReader reader, ImportContext context)
		{
			if (context.IElementImportInstance.CheckEqualityOnFileStreams(entity, fileStreamColumnName, reader, context) == false)
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// Base entries are copied first. Dictionary.Add throws ArgumentException if the base
		/// already produced one of the three Parameter keys. Absent numeric attributes become "0"
		/// and an absent TechnicalName becomes empty, matching the defaults used by
		/// UpdateAttributes.
		/// </summary>
		public override Dictionary<string, string> GetAttributes(Dictionary<string, string> xmlAttributes, ImportContext context)
		{
			Dictionary<string, string> attributes = new Dictionary<string, string>();
			foreach (KeyValuePair<string, string> entry in context.IElementImportInstance.GetAttributes(xmlAttributes, context))
			{
				attributes.Add(entry.Key, entry.Value);
			}
			if (xmlAttributes.ContainsKey("Constant"))
			{
				attributes.Add("Constant", xmlAttributes ["Constant"]);
			}
			else 
			{
				attributes.Add("Constant", XmlConvert.ToString(0)); // no XMI representation for this feature. use default value.
			}
			if (xmlAttributes.ContainsKey("TechnicalName"))
			{
				attributes.Add("TechnicalName", xmlAttributes ["TechnicalName"]);
			}
			else 
			{
				attributes.Add("TechnicalName", string.Empty); // no XMI representation for this feature. use default value.
			}
			if (xmlAttributes.ContainsKey("Specifiers"))
			{
				attributes.Add("Specifiers", xmlAttributes ["Specifiers"]);
			}
			else 
			{
				attributes.Add("Specifiers", XmlConvert.ToString(0)); // no XMI representation for this feature. use default value.
			}
			return attributes;
		}

		/// <summary>
		/// No default is added for Type. An absent key is what tells UpdateReferences and
		/// CheckEqualityOnReferences that the file carries no Type.
		/// </summary>
		public override Dictionary<string, string> GetReferences(Dictionary<string, string> xmlReferences, ImportContext context)
		{
			Dictionary<string, string> references = new Dictionary<string, string>();
			foreach (KeyValuePair<string, string> entry in context.IElementImportInstance.GetReferences(xmlReferences, context))
			{
				references.Add(entry.Key, entry.Value);
			}
			if (xmlReferences.ContainsKey("Type"))
			{
				references.Add("Type", xmlReferences ["Type"]);
				}
			return references;
		}
		public override void ReadChildEntities(EntityIdentifier entityIdentifier, ImportContext context)
		{
			context.IElementImportInstance.ReadChildEntities(entityIdentifier, context);
		}

		public override void RemoveChildren(EntityIdentifier entityIdentifier, ImportContext context, ReplicationPointInformation replicationPoint)
		{
			context.IElementImportInstance.RemoveChildren(entityIdentifier, context, replicationPoint);
		}

		/// <summary>
		/// Converts raw attribute text to a typed value. Constant and Specifiers become long and
		/// throw on text that is not a valid integer. TechnicalName stays a string. Any other name
		/// is handed to the base importer, which sets value itself.
		/// </summary>
		public override bool TryGetValue(string attributeName, string attributeValue, ImportContext context, out object value)
		{
			value = null;
			if (attributeName == "Constant")
			{
				value = XmlConvert.ToInt64(attributeValue);
				return true;
			}
			if (attributeName == "TechnicalName")
			{
				value = attributeValue;
				return true;
			}
			if (attributeName == "Specifiers")
			{
				value = XmlConvert.ToInt64(attributeValue);
				return true;
			}
			if (context.IElementImportInstance.TryGetValue(attributeName, attributeValue, context, out value))
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Uses the revision point id of the entity's last revision. Without any revision it falls
		/// back to the base class result.
		/// </summary>
		public override long GetLastRevisionId(IParameter entity, ImportContext context)
		{
			IParameterRevision revision = entity.GetLastRevision(context.NHibernateSession);
			if (revision != null)
			{
				return revision.IParameterRevisionPointId;
			}
			return base.GetLastRevisionId(entity, context);
		}

		/// <summary>
		/// Runs only outside Create mode and when conflict resolution is DefinedByConfiguration.
		/// Each deleted Parameter revision in the target project is registered as a deleted entity,
		/// keyed by its entity id and revision point id, with three empty string arguments.
		/// </summary>
		public override void Initialize(ImportContextBase context)
		{
			if ((context.Configuration.ImportMode != ImportMode.Create) && (context.Configuration.ConflictResolutionMode == ConflictResolutionMode.DefinedByConfiguration))
			{
				foreach(IParameterRevision deletedRevision in IParameterRevisionExtension.GetDeletedEntities(null, context.NHibernateSession, context.TargetProjectUuid))
				{
					EntityRevisionImportIdentifier entityRevisionImportIdentifier = new EntityRevisionImportIdentifier(typeof (IParameter), deletedRevision.IParameterId, string.Empty, string.Empty, string.Empty, deletedRevision.IParameterRevisionPointId);
					context.ImportInformation.AddDeletedEntity(entityRevisionImportIdentifier);
				}
			}
		}

		/// <summary>
		/// Yields the base reference names first and then Type.
		/// </summary>
		public override IEnumerable<string> GetReferenceNames(ImportContext context)
		{
			foreach(string res in context.IElementImportInstance.GetReferenceNames(context))
			{
				yield return res;
			}
			yield return "Type";
		}

		/// <summary>
		/// Yields the three Parameter attribute names before the base names, which is the reverse
		/// of the order GetAttributes uses.
		/// </summary>
		public override IEnumerable<string> GetAttributeNames(ImportContext context)
		{
			yield return "Constant";
			yield return "TechnicalName";
			yield return "Specifiers";
			foreach(string res in context.IElementImportInstance.GetAttributeNames(context))
			{
				yield return res;
			}
		}

		public override IEnumerable<string> GetSingleChildCollectionNames(ImportContext context)
		{
			foreach(string res in context.IElementImportInstance.GetSingleChildCollectionNames(context))
			{
				yield return res;
			}
		}

		/// <summary>
		/// Parameter has no required references to reset beyond those the IElement importer
		/// handles.
		/// </summary>
		public override void ResetRequiredReferences(IParameter entity, ImportContext context)
		{
			context.IElementImportInstance.ResetRequiredReferences(entity, context);
			// none
		}

		/// <summary>
		/// Adds nothing for Parameter. Defaults for its own attributes are supplied in
		/// GetAttributes instead.
		/// </summary>
		public override void EnsureAttributeExists( Dictionary<string, string> attributes, ImportContext context )
		{
			base.EnsureAttributeExists( attributes, context );
		}
	}
}
