/*
 * Imports IAbstractDiagram entities by passing most work to context.IDiagramElementImportInstance
 * and adding handling for three attributes of the diagram's own: RoutingStrategy, TemplateName and
 * DiagramDescription. GetAttributes builds the attribute set from the XML attributes.
 * CheckEqualityOnAttributes compares that set against a stored entity, and UpdateAttributes writes
 * it. All three apply the same defaults when an attribute is absent: Direct for RoutingStrategy
 * and null for the two strings. Revision data read through the NHibernate session decides whether
 * the target was modified after a replication point and which revision id is the latest.
 * Initialize registers deleted diagrams only when the import is not a replication and the server
 * wins conflicts.
 */
using System.Collections.Generic;
using System.Xml;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport {
    /// <summary>
    /// Class for entity import of IAbstractDiagram.
    /// </summary>
    public class IAbstractDiagramImport : EntityImportBase<IAbstractDiagram, ImportContext> {
        /// <inheritdoc />
        public override RequiredReferencesState UpdateRequiredReferences(IAbstractDiagram entity, object entityId, string oldId, EntityIdentifier parentEntity, string parentChildPropertyName, Dictionary<string, string> references, XmlReader xmlReader, ElementImportMode elementImportMode, ImportContext context) {
            // Only a Failed result from the delegate is passed on; any other state it returns
            // becomes Finished, because this type checks no required references of its own.
            if (context.IDiagramElementImportInstance.UpdateRequiredReferences(entity, entityId, oldId, parentEntity, parentChildPropertyName, references, xmlReader, elementImportMode, context) == RequiredReferencesState.Failed) {
                return RequiredReferencesState.Failed;
            }
            return RequiredReferencesState.Finished;
        }

        /// <inheritdoc />
		public override void UpdateAttributes(IAbstractDiagram entity, Dictionary<string, string> attributes, ImportContext context) {
            // The delegate runs first, so the inherited attributes are written before this type's
            // three attributes.
            context.IDiagramElementImportInstance.UpdateAttributes(entity, attributes, context);
            // Each of the three attributes below is only touched when ExecuteAttributeMerge
            // returns true for its name given this list, so a listed name leaves the stored value
            // untouched.
            IList<string> attributesToIgnoreByUpdate = GetAttributesToIgnoreByUpdate(entity, context);
            if (ExecuteAttributeMerge("RoutingStrategy", attributesToIgnoreByUpdate)) {
                if (attributes.ContainsKey("RoutingStrategy")) {
                    // When the XML has no RoutingStrategy, the property is reset to Direct, the
                    // same default that GetAttributes inserts and that CheckEqualityOnAttributes
                    // expects.
                    entity.RoutingStrategy = context.XmlEnumConvert.ToEnum<RoutingStrategy>(attributes["RoutingStrategy"]);
                } else {
                    entity.RoutingStrategy = RoutingStrategy.Direct;
                }
            }
            if (ExecuteAttributeMerge("TemplateName", attributesToIgnoreByUpdate)) {
                if (attributes.ContainsKey("TemplateName")) {
                    entity.TemplateName = attributes["TemplateName"];
                } else {
                    // A missing TemplateName clears the stored value to null rather than keeping
                    // it, so after the update the entity carries only what the import supplied.
                    entity.TemplateName = null;
                }
            }
            if (ExecuteAttributeMerge("DiagramDescription", attributesToIgnoreByUpdate)) {
                if (attributes.ContainsKey("DiagramDescription")) {
                    entity.DiagramDescription = attributes["DiagramDescription"];
                } else {
                    // A missing DiagramDescription is cleared to null for the same reason as
                    // TemplateName.
                    entity.DiagramDescription = null;
                }
            }
        }

        /// <inheritdoc />
		public override void ReadFileStreamReference(IAbstractDiagram entity, XmlReader reader, ImportContext context) {
            context.IDiagramElementImportInstance.ReadFileStreamReference(entity, reader, context);
        }

        /// <inheritdoc/>
		public override void UpdateFileStream(IAbstractDiagram entity, string fileStreamColumnName, XmlReader reader, ImportContext context) {
            context.IDiagramElementImportInstance.UpdateFileStream(entity, fileStreamColumnName, reader, context);
        }

        /// <inheritdoc />
		public override void UpdateReferences(IAbstractDiagram entity, string oldId, Dictionary<string, string> references, bool removeReferences, ImportContext context) {
            context.IDiagramElementImportInstance.UpdateReferences(entity, oldId, references, removeReferences, context);
        }

        /// <inheritdoc />
		public override ChildMergeState MergeChildElement(XmlReader xmlReader, EntityIdentifier entityIdentifier, string xmiId, string uuid, string ouid, string cuid, ImportContext context, ElementImportMode parentImportMode) {
            // The delegate gets the first chance at the child element; Finished or Failed ends the
            // call, and any other state falls through to the checks here.
            ChildMergeState state = context.IDiagramElementImportInstance.MergeChildElement(xmlReader, entityIdentifier, xmiId, uuid, ouid, cuid, context, parentImportMode);
            switch (state) {
                case ChildMergeState.Finished:
                case ChildMergeState.Failed:
                    return state;
            }
            // Elements outside the configured entities namespace are not handled by this type.
            if (xmlReader.NamespaceURI != context.Configuration.EntitiesNamespace) {
                return ChildMergeState.NotApplicable;
            }
            var entityTypeName = GetEntityTypeName(xmlReader);
            // A child in the entities namespace without a type name is an error; one with a name
            // still returns NotApplicable, since this type merges no child elements of its own.
            if (entityTypeName == null) {
                throw new ImportException("Child entity must provide a type name.");
            }
            return ChildMergeState.NotApplicable;
        }

        /// <inheritdoc />
		public override void SetParent(IAbstractDiagram entity, object parent, string parentChildPropertyName, ImportContext context) {
            context.IDiagramElementImportInstance.SetParent(entity, parent, parentChildPropertyName, context);
        }

        /// <inheritdoc />
		public override bool SupportsUniqueIdentifiers(ImportContext context) {
            return context.IDiagramElementImportInstance.SupportsUniqueIdentifiers(context);
        }

		/// <inheritdoc />
		public override void SetUuid(IAbstractDiagram entity, string uuid, ImportContext context) {
			context.IDiagramElementImportInstance.SetUuid(entity, uuid, context);
		}

		/// <inheritdoc />
		public override string GetUuid(IAbstractDiagram entity, ImportContext context) {
			return context.IDiagramElementImportInstance.GetUuid(entity, context);
		}

		/// <inheritdoc />
		public override void SetOuid(IAbstractDiagram entity, string ouid, ImportContext context) {
			context.IDiagramElementImportInstance.SetOuid(entity, ouid, context);
		}

		/// <inheritdoc />
		public override string GetOuid(IAbstractDiagram entity, ImportContext context) {
			return context.IDiagramElementImportInstance.GetOuid(entity, context);
		}

		/// <inheritdoc />
		public override void SetCuid(IAbstractDiagram entity, string cuid, ImportContext context) {
			context.IDiagramElementImportInstance.SetCuid(entity, cuid, context);
		}

		/// <inheritdoc />
		public override string GetCuid(IAbstractDiagram entity, ImportContext context) {
			return context.IDiagramElementImportInstance.GetCuid(entity, context);
		}

		/// <inheritdoc />
		public override void SetIsStub(IAbstractDiagram entity, bool value, ImportContext context) {
			context.IDiagramElementImportInstance.SetIsStub(entity, value, context);
		}

		/// <inheritdoc />
		public override bool IsXmiChildElement(string localName, ImportContext context) {
            // The result is exactly the delegate's answer; this type adds no XMI child element
            // names.
            if (context.IDiagramElementImportInstance.IsXmiChildElement(localName, context)) {
                return true;
            }
            return false;
        }

        /// <inheritdoc />
		public override bool CheckForModificationsOnTarget(IAbstractDiagram entity, ImportContext context, ReplicationPointInformation mergeReplicationPoint) {
            // Looks up the diagram's revision recorded at the merge replication point.
            IAbstractDiagramRevision targetDiagramRevision = entity.GetRevisionByRevisionPointId(context.NHibernateSession, mergeReplicationPoint.Id);
            // The target counts as modified only when that revision exists and its EntityVersion
            // is older than the entity's current Version. For example, revision version 3 against
            // entity version 5 gives true, and no revision at that point gives false.
            if (targetDiagramRevision != null && targetDiagramRevision.EntityVersion < entity.Version) {
                return true;
            }
            return false;
        }

        /// <inheritdoc />
		public override bool CheckEqualityOnAttributes(IAbstractDiagram entity, Dictionary<string, string> attributes, ImportContext context) {
            // The same gating list is used as in UpdateAttributes, so only attributes that an
            // update would write take part in the comparison.
            IList<string> attributesToIgnoreByUpdate = GetAttributesToIgnoreByUpdate(entity, context);
            if (ExecuteAttributeMerge("RoutingStrategy", attributesToIgnoreByUpdate)) {
                if (attributes.ContainsKey("RoutingStrategy")) {
                    // The method returns false at the first mismatch; this type's three attributes
                    // are checked before the delegate's.
                    if (entity.RoutingStrategy != context.XmlEnumConvert.ToEnum<RoutingStrategy>(attributes["RoutingStrategy"])) {
                        return false;
                    }
                } else {
                    // An absent attribute is compared against the default UpdateAttributes would
                    // write, so an import that would only apply the defaults counts as equal.
                    if (entity.RoutingStrategy != RoutingStrategy.Direct) {
                        return false;
                    }
                }
            }
            if (ExecuteAttributeMerge("TemplateName", attributesToIgnoreByUpdate)) {
                if (attributes.ContainsKey("TemplateName")) {
                    // String inequality here compares by value, so null and an empty string count
                    // as different.
                    if (entity.TemplateName != attributes["TemplateName"]) {
                        return false;
                    }
                } else {
                    if (entity.TemplateName != null) {
                        return false;
                    }
                }
            }
            if (ExecuteAttributeMerge("DiagramDescription", attributesToIgnoreByUpdate)) {
                if (attributes.ContainsKey("DiagramDescription")) {
                    if (entity.DiagramDescription != attributes["DiagramDescription"]) {
                        return false;
                    }
                } else {
                    if (entity.DiagramDescription != null) {
                        return false;
                    }
                }
            }
            // The inherited attributes are compared last, only after all three own attributes have
            // matched.
            if (!context.IDiagramElementImportInstance.CheckEqualityOnAttributes(entity, attributes, context)) {
                return false;
            }
            return true;
        }

        /// <inheritdoc />
		public override ComparisionState CheckEqualityOnReferences(IAbstractDiagram entity, Dictionary<string, string> references, ImportContext context) {
            ComparisionState state;
            // Only the delegate's references are compared; this type contributes none of its own.
            state = context.IDiagramElementImportInstance.CheckEqualityOnReferences(entity, references, context);
            if (state != ComparisionState.Equal) {
                return state;
            }
            return ComparisionState.Equal;
        }

        /// <inheritdoc />
		public override ComparisionState PerformPreliminaryFileStreamCheck(IAbstractDiagram entity, XmlReader reader, ImportContext context) {
            ComparisionState state;
            // The file stream check is left entirely to the delegate; any state other than Equal
            // is returned unchanged.
            state = context.IDiagramElementImportInstance.PerformPreliminaryFileStreamCheck(entity, reader, context);
            if (state != ComparisionState.Equal) {
                return state;
            }
            return ComparisionState.Equal;
        }

        /// <inheritdoc/>
		public override bool CheckEqualityOnFileStreams(IAbstractDiagram entity, string fileStreamColumnName, XmlReader reader, ImportContext context) {
            // File stream equality depends only on the delegate.
            if (!context.IDiagramElementImportInstance.CheckEqualityOnFileStreams(entity, fileStreamColumnName, reader, context)) {
                return false;
            }
            return true;
        }

        /// <inheritdoc />
		public override Dictionary<string, string> GetAttributes(Dictionary<string, string> xmlAttributes, ImportContext context) {
			// The delegate's attributes are copied into a new dictionary. Add throws if the
			// delegate already returned one of the three keys added below.
			Dictionary<string, string> dictionary = new Dictionary<string, string>();
			foreach (KeyValuePair<string, string> pair in context.IDiagramElementImportInstance.GetAttributes(xmlAttributes, context)) {
				dictionary.Add(pair.Key, pair.Value);
			}
			// RoutingStrategy is always present in the result, because a missing value is filled
			// in with the XML string form of Direct.
			if (xmlAttributes.ContainsKey("RoutingStrategy")) {
				dictionary.Add("RoutingStrategy", xmlAttributes["RoutingStrategy"]);
            } else {
                dictionary.Add("RoutingStrategy", context.XmlEnumConvert.ToString(RoutingStrategy.Direct));
            }
            // TemplateName and DiagramDescription are added only when present, so later steps see
            // their absence and treat it as null.
            if (xmlAttributes.ContainsKey("TemplateName")) {
                dictionary.Add("TemplateName", xmlAttributes["TemplateName"]);
            }
            if (xmlAttributes.ContainsKey("DiagramDescription")) {
                dictionary.Add("DiagramDescription", xmlAttributes["DiagramDescription"]);
            }
            return dictionary;
		}

		/// <inheritdoc/>
		public override Dictionary<string, string> GetReferences(Dictionary<string, string> xmlReferences, ImportContext context) {
            Dictionary<string, string> dictionary = new Dictionary<string, string>();
			// The reference set is just a copy of the delegate's, since no diagram-specific
			// references are added.
			foreach (var pair in context.IDiagramElementImportInstance.GetReferences(xmlReferences, context)) {
				dictionary.Add(pair.Key, pair.Value);
			}
			return dictionary;
		}

		/// <inheritdoc />
		public override void ReadChildEntities(EntityIdentifier entityIdentifier, ImportContext context) {
            context.IDiagramElementImportInstance.ReadChildEntities(entityIdentifier, context);
        }

        /// <inheritdoc />
		public override void RemoveChildren(EntityIdentifier entityIdentifier, ImportContext context, ReplicationPointInformation replicationPoint) {
            context.IDiagramElementImportInstance.RemoveChildren(entityIdentifier, context, replicationPoint);
        }

		/// <inheritdoc />
		public override bool TryGetValue(string attributeName, string attributeValue, ImportContext context, out object value) {
			// The out value is assigned before the switch so that every return path leaves it set.
			value = null;
			switch (attributeName) {
				case "RoutingStrategy": {
					// RoutingStrategy is turned into the enum through XmlEnumConvert, while the
					// two string attributes are passed through unchanged.
					value = context.XmlEnumConvert.ToEnum<RoutingStrategy>(attributeValue);
					return true;
				}
				case "TemplateName": {
					value = attributeValue;
					return true;
				}
				case "DiagramDescription": {
					value = attributeValue;
					return true;
				}
            }
            // Names this type does not know are passed to the delegate, whose result and out value
            // are returned as they stand.
            if (context.IDiagramElementImportInstance.TryGetValue(attributeName, attributeValue, context, out value)) {
                return true;
            }
            return false;
		}

		/// <inheritdoc />
		public override long GetLastRevisionId(IAbstractDiagram entity, ImportContext context) {
            // Uses the revision point id of the diagram's last revision, and falls back to the
            // base implementation when the diagram has no revision.
            IAbstractDiagramRevision revision = entity.GetLastRevision(context.NHibernateSession);
            if (revision != null) {
                return revision.IAbstractDiagramRevisionPointId;
            }
            return base.GetLastRevisionId(entity, context);
        }

        /// <inheritdoc />
		public override void Initialize(ImportContextBase context) {
            // Deleted diagrams are only collected when the import mode is not Replicate and the
            // conflict resolution mode is ServerWins.
            if (context.Configuration.ImportMode != ImportMode.Replicate
				&& context.Configuration.ConflictResolutionMode == ConflictResolutionMode.ServerWins
			) {
				// Fetches the revisions recorded as deleted for the target project.
				IList<IAbstractDiagramRevision> deletedEntities = IAbstractDiagramRevisionExtension.GetDeletedEntities(null, context.NHibernateSession, context.TargetProjectUuid);
				foreach (IAbstractDiagramRevision entity in deletedEntities) {
					// Each identifier carries the diagram id and its revision point id, with the
					// three string slots left empty.
					var entityImportIdentifier = new EntityRevisionImportIdentifier(typeof(IAbstractDiagram), entity.IAbstractDiagramId, string.Empty, string.Empty, string.Empty, entity.IAbstractDiagramRevisionPointId);
					context.ImportInformation.AddDeletedEntity(entityImportIdentifier);
				}
            }
        }

        /// <inheritdoc/>
		public override IEnumerable<string> GetReferenceNames(ImportContext context) {
            // The names are yielded lazily, so the delegate is only called once the sequence is
            // enumerated.
            foreach (string name in context.IDiagramElementImportInstance.GetReferenceNames(context)) {
                yield return name;
            }
        }

        /// <inheritdoc />
		public override IEnumerable<string> GetAttributeNames(ImportContext context) {
            // This type's three attribute names come first, followed by the delegate's names,
            // which matches the order GetAttributes builds.
            yield return "RoutingStrategy";
            yield return "TemplateName";
            yield return "DiagramDescription";
            foreach (string name in context.IDiagramElementImportInstance.GetAttributeNames(context)) {
                yield return name;
            }
        }

        /// <inheritdoc />
		public override IEnumerable<string> GetSingleChildCollectionNames(ImportContext context) {
            // Only the delegate's single-child collection names are returned, since the diagram
            // adds no child collections.
            foreach (string name in context.IDiagramElementImportInstance.GetSingleChildCollectionNames(context)) {
                yield return name;
            }
        }

        /// <summary>
        /// Reset for not set required references.
        /// </summary>
        /// <param name="entity">Instance of entity to merge.</param>
        /// <param name="context">Instance of <see cref="ImportContext"/>.</param>
		public override void ResetRequiredReferences(IAbstractDiagram entity, ImportContext context) {
            // The reset is done only by the delegate, because the diagram defines no required
            // references of its own.
            context.IDiagramElementImportInstance.ResetRequiredReferences(entity, context);
        }

        /// <inheritdoc/>
        public override void EnsureAttributeExists(Dictionary<string, string> attributes, ImportContext context) {
            // Only forwards to the base class, so this type's own attributes get no extra
            // existence check here.
            base.EnsureAttributeExists(attributes, context);
        }
    }
}
