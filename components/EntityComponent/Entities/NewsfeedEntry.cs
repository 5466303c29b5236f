/*
 * One newsfeed post as kept for a user: title, excerpt, categories, URL, post id, publication date
 * and seen flag, plus a back reference to its Newsfeed. Every string property starts as an empty
 * string, so a new entry has no null text. PublicationDate starts at DateTime.MinValue.
 */
using System;

namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
    public class NewsfeedEntry
    {
        public NewsfeedEntry()
        {
        }

        public virtual long Id { get; set; }

        public virtual Guid Uuid { get; set; }

        public virtual Guid Ouid { get; set; }

        public virtual Guid Cuid { get; set; }

        public virtual bool Stub { get; set; }

        public virtual string Categories { get; set; } = string.Empty;

        public virtual string Excerpt { get; set; } = string.Empty;

        public virtual Newsfeed Newsfeed { get; set; }

        public virtual string NewsfeedPostId { get; set; } = string.Empty;

        public virtual DateTime PublicationDate { get; set; }

        public virtual bool Seen { get; set; }

        public virtual string Title { get; set; } = string.Empty;

        public virtual string URL { get; set; } = string.Empty;
    }
}
