/*
 * Imports a RemoteServiceEndpointAuthentication from XMI by passing almost every step to the
 * RemoteServiceAuthenticationImportInstance held by the import context, and handling only the
 * ServiceEndpointUrl attribute itself. GetAttributes builds the attribute map that
 * UpdateAttributes applies and CheckEqualityOnAttributes compares. All three treat a missing
 * ServiceEndpointUrl as an empty string, so an absent attribute matches an entity whose URL is
 * empty. Revision lookups through the NHibernate session decide whether the target changed since a
 * replication point and which revision id is the latest. Initialize can register deleted entities
 * before the merge, depending on the import configuration.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
	public	class RemoteServiceEndpointAuthenticationImport : EntityImportBase<RemoteServiceEndpointAuthentication, ImportContext>
	{
		
		/// <summary>
		/// Only an Incomplete result from the delegate is passed on; any other state it returns is
		/// reported as Complete.
		/// </summary>
		public override RequiredReferencesState UpdateRequiredReferences(RemoteServiceEndpointAuthentication entity, object entityId, string oldId,
			EntityIdentifier parentEntity, string parentChildPropertyName,
			Dictionary<string, string> references,
			XmlReader xmlReader, ElementImportMode elementImportMode, ImportContext context) {
			if (context.RemoteServiceAuthenticationImportInstance.UpdateRequiredReferences(entity, entityId, oldId, parentEntity, parentChildPropertyName, references, xmlReader, elementImportMode, context) == RequiredReferencesState.Incomplete) {
				return RequiredReferencesState.Incomplete;
			}
			return RequiredReferencesState.Complete;
		}

		/// <summary>
		/// The delegate runs first so the shared attributes are applied. ServiceEndpointUrl is then
		/// set only when ExecuteAttributeMerge allows it for the entity's ignore list.
		/// </summary>
		public override void UpdateAttributes(RemoteServiceEndpointAuthentication entity, Dictionary<string, string> attributes, ImportContext context) {
			context.RemoteServiceAuthenticationImportInstance.UpdateAttributes(entity, attributes, context);
			IList<string> attributesToIgnore = GetAttributesToIgnoreByUpdate(entity, context);
			if (ExecuteAttributeMerge("ServiceEndpointUrl", attributesToIgnore)) {
				if (attributes.ContainsKey("ServiceEndpointUrl")) {
					entity.ServiceEndpointUrl = attributes["ServiceEndpointUrl"];
				}
				else {
					// A missing attribute clears the URL instead of keeping the old value, which
					// matches the empty default that GetAttributes adds.
					entity.ServiceEndpointUrl = string.Empty;
				}
			}
		}

		public override void ReadFileStreamReference(RemoteServiceEndpointAuthentication entity, XmlReader reader, ImportContext context) {
			context.RemoteServiceAuthenticationImportInstance.ReadFileStreamReference(entity, reader, context);
		}

		public override void UpdateFileStream(RemoteServiceEndpointAuthentication entity, string fileStreamColumnName,
		                                      XmlReader reader, ImportContext context) {
			context.RemoteServiceAuthenticationImportInstance.UpdateFileStream(entity, fileStreamColumnName, reader, context);
		}

		public override void UpdateReferences(RemoteServiceEndpointAuthentication entity, string oldId,
		                                      Dictionary<string, string> references, bool removeReferences, ImportContext context) {
			context.RemoteServiceAuthenticationImportInstance.UpdateReferences(entity, oldId, references, removeReferences, context);
		}
		
		public override ChildMergeState MergeChildElement(XmlReader xmlReader, EntityIdentifier entityIdentifier, string xmiId,
		                                                  string uuid, string ouid, string cuid,
		                                                  ImportContext context, ElementImportMode parentImportMode) {
			// The delegate gets the first chance at the child element. A merged or failed result
			// is final and is returned unchanged.
			ChildMergeState mergeResult = context.RemoteServiceAuthenticationImportInstance.MergeChildElement(xmlReader, entityIdentifier, xmiId, uuid, ouid, cuid, context, parentImportMode);
			if (mergeResult == ChildMergeState.ElementMerged || mergeResult == ChildMergeState.ElementMergingFailed) {
				return mergeResult;
			}
			// Elements outside the configured entities namespace are not entity children, so they
			// are left for other handlers.
			if (xmlReader.NamespaceURI != context.Configuration.EntitiesNamespace) {
				return ChildMergeState.ElementNotMerged;
			}
			// This importer has no child collections of its own. A well-formed entity child that
			// the delegate did not take still ends up as ElementNotMerged; a missing type name is
			// an error instead.
			string entityTypeName = GetEntityTypeName(xmlReader);
			if (entityTypeName == null) {
				throw new ImportException("Child entity must provide a type name.");
			}
			return ChildMergeState.ElementNotMerged;
		}
		
		public override void SetParent(RemoteServiceEndpointAuthentication entity, object parent, string parentChildPropertyName, ImportContext context) {
			context.RemoteServiceAuthenticationImportInstance.SetParent(entity, parent, parentChildPropertyName, context);
		}

		public override bool SupportsUniqueIdentifiers(ImportContext context) {
			return context.RemoteServiceAuthenticationImportInstance.SupportsUniqueIdentifiers(context);
		}
		
		/// <summary>
		/// The uuid, ouid and cuid setters and getters below store and read through the delegate,
		/// so this class keeps no identifier state.
		/// </summary>
		public override void SetUuid(RemoteServiceEndpointAuthentication entity, string uuid, ImportContext context) {
			context.RemoteServiceAuthenticationImportInstance.SetUuid(entity, uuid, context);
		}
		
		public override string GetUuid(RemoteServiceEndpointAuthentication entity, ImportContext context) {
			return context.RemoteServiceAuthenticationImportInstance.GetUuid(entity, context);
		}
		
		public override void SetOuid(RemoteServiceEndpointAuthentication entity, string ouid, ImportContext context) {
			context.RemoteServiceAuthenticationImportInstance.SetOuid(entity, ouid, context);
		}
		
		public override string GetOuid(RemoteServiceEndpointAuthentication entity, ImportContext context) {
			return context.RemoteServiceAuthenticationImportInstance.GetOuid(entity, context);
		}
		
		public override void SetCuid(RemoteServiceEndpointAuthentication entity, string cuid, ImportContext context) {
			context.RemoteServiceAuthenticationImportInstance.SetCuid(entity, cuid, context);
		}
		
		public override string GetCuid(RemoteServiceEndpointAuthentication entity, ImportContext context) {
			return context.RemoteServiceAuthenticationImportInstance.GetCuid(entity, context);
		}
		
		public override void SetIsStub(RemoteServiceEndpointAuthentication entity, bool value, ImportContext context) {
			context.RemoteServiceAuthenticationImportInstance.SetIsStub(entity, value, context);
		}

		public override bool IsXmiChildElement(string localName, ImportContext context) {
			if (context.RemoteServiceAuthenticationImportInstance.IsXmiChildElement(localName, context)) {
				return true;
			}
			return false;
		}
		
		public override bool CheckForModificationsOnTarget(RemoteServiceEndpointAuthentication entity, ImportContext context,
			ReplicationPointInformation mergeReplicationPoint) {
			// The revision recorded at the replication point is compared with the current entity.
			// For example, revision EntityVersion 3 against entity Version 5 means the target was
			// modified after that point and returns true. Equal versions, or no revision at all,
			// return false.
			RemoteServiceEndpointAuthenticationRevision revision = entity.GetRevisionByRevisionPointId(
				context.NHibernateSession, mergeReplicationPoint.Id);

			if (revision != null) {
				if (revision.EntityVersion < entity.Version) {
					return true;
				}
			}
			return false;
		}
		public override bool CheckEqualityOnAttributes(RemoteServiceEndpointAuthentication entity, Dictionary<string, string> attributes,
		                                  ImportContext context) {
			// ServiceEndpointUrl is compared first, using the same empty-string default as
			// UpdateAttributes, so a mismatch returns false before the delegate is asked.
			IList<string> attributesToIgnoreByUpdate = GetAttributesToIgnoreByUpdate(entity, context);
			if (ExecuteAttributeMerge("ServiceEndpointUrl", attributesToIgnoreByUpdate)) {
				if (attributes.ContainsKey("ServiceEndpointUrl")) {
					if (entity.ServiceEndpointUrl != attributes["ServiceEndpointUrl"]) {
						return false;
					}
				}
				else {
					if (entity.ServiceEndpointUrl != string.Empty) {
						return false;
					}
				}
			}
			if (!context.RemoteServiceAuthenticationImportInstance.CheckEqualityOnAttributes(entity, attributes, context)) {
				return false;
			}
			return true;
		}
		
		
		public override ComparisionState CheckEqualityOnReferences(RemoteServiceEndpointAuthentication entity, Dictionary<string, string> references,
		                                           ImportContext context) {
			// Any state other than Equal from the delegate is returned as is.
			var remoteServiceAuthenticationImport = context.RemoteServiceAuthenticationImportInstance.CheckEqualityOnReferences(entity, references, context);
			if (remoteServiceAuthenticationImport != ComparisionState.Equal) {
				return remoteServiceAuthenticationImport;
			}
			return ComparisionState.Equal;
		}

		public override ComparisionState PerformPreliminaryFileStreamCheck(RemoteServiceEndpointAuthentication entity, XmlReader reader, ImportContext context) {
			// The file stream check is decided entirely by the delegate.
			ComparisionState remoteServiceAuthenticationImportInstance = context.RemoteServiceAuthenticationImportInstance.PerformPreliminaryFileStreamCheck(entity, reader, context);
			if (remoteServiceAuthenticationImportInstance != ComparisionState.Equal) {
				return remoteServiceAuthenticationImportInstance;
			}
			return ComparisionState.Equal;

		}

		public override bool CheckEqualityOnFileStreams(RemoteServiceEndpointAuthentication entity, string fileStreamColumnName,
		                                   XmlReader reader, ImportContext context) {
			if (!context.RemoteServiceAuthenticationImportInstance.CheckEqualityOnFileStreams(entity, fileStreamColumnName, reader, context)) {
				return false;
			}
			return true;
		}
		
		public override Dictionary<string, string> GetAttributes(Dictionary<string, string> xmlAttributes, ImportContext context) {
			var dictionary = new Dictionary<string, string>();
			// The delegate's attributes are copied first and ServiceEndpointUrl is added after
			// them. If the delegate already returned that key, Dictionary.Add throws
			// ArgumentException.
			foreach (var remoteServiceAuthenticationImportAttributes in context.RemoteServiceAuthenticationImportInstance.GetAttributes(xmlAttributes, context)) {
				dictionary.Add(remoteServiceAuthenticationImportAttributes.Key, remoteServiceAuthenticationImportAttributes.Value);
			}
			if (xmlAttributes.ContainsKey("ServiceEndpointUrl")) {
				dictionary.Add("ServiceEndpointUrl", xmlAttributes["ServiceEndpointUrl"]);
			}
			else {
				// An absent attribute becomes an empty string, so later comparisons and updates
				// always find the key.
				dictionary.Add("ServiceEndpointUrl", string.Empty);
			}
			return dictionary;
		}
		
		public override Dictionary<string, string> GetReferences(Dictionary<string, string> xmlReferences, ImportContext context) {
			var dictionary = new Dictionary<string, string>();
			foreach (var remoteServiceAuthenticationImportReferences in context.RemoteServiceAuthenticationImportInstance.GetReferences(xmlReferences, context)) {
				dictionary.Add(remoteServiceAuthenticationImportReferences.Key, remoteServiceAuthenticationImportReferences.Value);
			}
			return dictionary;
		}

		public override void ReadChildEntities(EntityIdentifier entityIdentifier, ImportContext context) {
			context.RemoteServiceAuthenticationImportInstance.ReadChildEntities(entityIdentifier, context);
		}

		public override void RemoveChildren(EntityIdentifier entityIdentifier, ImportContext context, ReplicationPointInformation replicationPoint) {
			context.RemoteServiceAuthenticationImportInstance.RemoveChildren(entityIdentifier, context, replicationPoint);
		}
		
		public override bool TryGetValue(string attributeName, string attributeValue, ImportContext context, out object value) {
			// ServiceEndpointUrl is kept as the raw string without conversion; any other name is
			// passed to the delegate, which sets the out value.
			value = null;
			if (attributeName == "ServiceEndpointUrl") {
				value = attributeValue;
				return true;
			}
			if (context.RemoteServiceAuthenticationImportInstance.TryGetValue(attributeName, attributeValue, context, out value)) {
				return true;
			}
			return false;
		}

		public override long GetLastRevisionId(RemoteServiceEndpointAuthentication entity, ImportContext context) {
			// The revision point id of the newest revision is used; when none exists, the base
			// implementation decides.
			RemoteServiceEndpointAuthenticationRevision revision = entity.GetLastRevision(context.NHibernateSession);
			if (revision != null) {
				return revision.RemoteServiceEndpointAuthenticationRevisionPointId;
			}
			return base.GetLastRevisionId(entity, context);
		}
		
		public override void Initialize(ImportContextBase context) {
			// Deleted entities are only collected outside Update mode with Strict conflict
			// resolution. Each deleted revision for the target project is registered with blank
			// uuid, ouid and cuid and with its revision point id.
			if (context.Configuration.ImportMode != ImportMode.Update && context.Configuration.ConflictResolutionMode == ConflictResolutionMode.Strict) {
				foreach (RemoteServiceEndpointAuthenticationRevision revision in RemoteServiceEndpointAuthenticationRevisionExtension.GetDeletedEntities(null, context.NHibernateSession, context.TargetProjectUuid)) {
					var identifier = new EntityRevisionImportIdentifier(typeof(RemoteServiceEndpointAuthentication), revision.RemoteServiceEndpointAuthenticationId, string.Empty, string.Empty, string.Empty, revision.RemoteServiceEndpointAuthenticationRevisionPointId);
					context.ImportInformation.AddDeletedEntity(identifier);
				}
			}
		}

		public override IEnumerable<string> GetReferenceNames(ImportContext context) {
			foreach (string referenceName in context.RemoteServiceAuthenticationImportInstance.GetReferenceNames(context)) {
				yield return referenceName;
			}
		}

		public override IEnumerable<string> GetAttributeNames(ImportContext context) {
			// ServiceEndpointUrl is yielded before the delegate's names. Because the method is an
			// iterator, the delegate is not called until enumeration gets past the first name.
			yield return "ServiceEndpointUrl";
			foreach (string attributeNames in context.RemoteServiceAuthenticationImportInstance.GetAttributeNames(context)) {
				yield return attributeNames;
			}
		}

		public override IEnumerable<string> GetSingleChildCollectionNames(ImportContext context) {
			foreach (string childCollectionNames in context.RemoteServiceAuthenticationImportInstance.GetSingleChildCollectionNames(context)) {
				yield return childCollectionNames;
			}
		}

		public override void ResetRequiredReferences(RemoteServiceEndpointAuthentication entity, ImportContext context) {
			context.RemoteServiceAuthenticationImportInstance.ResetRequiredReferences(entity, context);
		}

		public override void EnsureAttributeExists(Dictionary<string, string> attributes, ImportContext context) {
			// The call is passed to the base class without adding ServiceEndpointUrl handling.
			base.EnsureAttributeExists(attributes, context);
		}
	}
}
