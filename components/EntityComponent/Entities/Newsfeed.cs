/*
 * Records one user's newsfeed: its first and last retrieval times, subscription and startup flags,
 * and its entries. The constructor starts the entry list empty. Each NewsfeedEntry points back
 * through its Newsfeed property, and adding an entry to the list does not set that property, so
 * both sides must be set separately.
 */
using System;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
    public class Newsfeed
    {
        public Newsfeed()
        {
            NewsfeedEntries = new List<NewsfeedEntry>();
        }

        public virtual long Id { get; set; }

        public virtual Guid Uuid { get; set; }

        public virtual Guid Ouid { get; set; }

        public virtual Guid Cuid { get; set; }

        public virtual bool Stub { get; set; }

        public virtual DatabaseUser DatabaseUser { get; set; }

        public virtual DateTime FirstRetrievalOfNewsfeed { get; set; }

        public virtual DateTime LastRetrievalOfNewsfeed { get; set; }

        public virtual IList<NewsfeedEntry> NewsfeedEntries { get; set; }

        public virtual bool ShowLatestUnseenEntryOnStartUp { get; set; }

        public virtual bool SubscribeToNewsfeed { get; set; }
    }
}
