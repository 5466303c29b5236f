/*
 * Records choices for one duplication run: which child entities export should skip, which elements
 * need their current state reset, and which activities need their resource allocation
 * recalculated. Ignore lists live in one dictionary keyed by collection name. GetChildIdCollection
 * creates each set on first use, and HasCollectionChildEntityToIgnore answers lookups against it.
 * The sets only grow, because nothing in this class removes entries.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using System;

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
    public class EntityDuplicationExportInfo
    {
        public long? TargetPatternId { get; set; }
        public bool SetCurrentDateForActivitiesStartedInPast { get; set; }

        /// <summary>
        /// Keyed by activity UUID; adding the same UUID twice leaves a single entry because this is
        /// a HashSet.
        /// </summary>
        private readonly HashSet<string> activitiesToRecalculateResourceAllocation = new HashSet<string>();

        public void AddActivityWithStaffChanges(string activityUuid)
        {
            activitiesToRecalculateResourceAllocation.Add(activityUuid);
        }

        public void AddElementToIgnore(long elementId)
        {
            // Creates the "IElement.OwnedElements" set on first use, so
            // HasCollectionChildEntityToIgnore("IElement.OwnedElements", elementId) returns true
            // from then on.
            HashSet<long> ownedElementIds = GetChildIdCollection(ElementOwnedElementsCollection);
            ownedElementIds.Add(elementId);
        }

        public void AddElementsToIgnore(IList<long> elementIds)
        {
            HashSet<long> ownedElementIds = GetChildIdCollection(ElementOwnedElementsCollection);
            foreach (long elementId in elementIds)
            {
                ownedElementIds.Add(elementId);
            }
        }

        public void AddPropertiesToIgnoreByExport(IList<long> propertyIds)
        {
            // Property ids go into the "IElement.AllProperties" set, separate from owned elements,
            // so id 7 listed here does not hide an owned element with id 7.
            HashSet<long> ownedElementIds = GetChildIdCollection(ElementAllPropertiesCollection);
            foreach (long propertyId in propertyIds)
            {
                ownedElementIds.Add(propertyId);
            }
        }

        public void AddElementsWithResetOfCurrentState(IList<long> elementIds)
        {
            foreach (long elementId in elementIds)
            {
                elementsToResetCurrentState.Add(elementId);
            }
        }

        public bool HasElementsWithResetOfCurrentState()
        {
            return (elementsToResetCurrentState != null && elementsToResetCurrentState.Count > 0);
        }

        private readonly HashSet<long> elementsToResetCurrentState = new HashSet<long>();

        public bool ResetCurrentState(IElement element)
        {
            // A null element yields false instead of throwing.
            return element != null && elementsToResetCurrentState.Contains(element.Id);
        }

        private static readonly string ElementOwnedElementsCollection = "IElement.OwnedElements";
        private static readonly string ElementAllPropertiesCollection = "IElement.AllProperties";

        public bool HasCollectionChildEntityToIgnore(string collectionName, long id)
        {
            // An unregistered collection name returns false without adding an entry, so lookups
            // never grow the dictionary.
            if (!_parentCollectionToChildEntityIdsToIgnore.TryGetValue(collectionName, out HashSet<long> ids))
            {
                return false;
            }
            return ids.Contains(id);
        }

        private HashSet<long> GetChildIdCollection(string collectionName)
        {
            if (_parentCollectionToChildEntityIdsToIgnore.TryGetValue(collectionName, out HashSet<long> ids))
            {
                return ids;
            }
            else
            {
                ids = new HashSet<long>();
                _parentCollectionToChildEntityIdsToIgnore[collectionName] = ids;
                return ids;
            }
        }

        private IDictionary<string, HashSet<long>> _parentCollectionToChildEntityIdsToIgnore = new Dictionary<string, HashSet<long>> { };

        public HashSet<string> GetActivitiesToRecalculateResourceAllocation()
        {
            // Returns the field itself, so callers that add to or clear the result change this
            // object's state.
            return activitiesToRecalculateResourceAllocation;
        }
    }
}
