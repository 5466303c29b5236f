/*
 * Named text snippet for a stereotype, set in the context of an organization and a project, with a
 * position number and a version.
 */
using System;

namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
    public class TextSnippet
    {
        public TextSnippet()
        {
        }

        public virtual long Id { get; set; }

        public virtual Guid Uuid { get; set; }

        public virtual Guid Ouid { get; set; }

        public virtual Guid Cuid { get; set; }

        public virtual int Version { get; set; }

        public virtual bool Stub { get; set; }

        /// <summary>
        /// Content and Name start as empty strings rather than null.
        /// </summary>
        public virtual string Content { get; set; } = string.Empty;

        public virtual Organization ContextOrganization { get; set; }

        public virtual Project ContextProject { get; set; }

        public virtual string Name { get; set; } = string.Empty;

        /// <summary>
        /// Stored as a long; nothing in this class keeps positions unique or contiguous.
        /// </summary>
        public virtual long Position { get; set; }

        public virtual IStereoType StereoType { get; set; }
    }
}
