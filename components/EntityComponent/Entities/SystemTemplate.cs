/*
 * Named template for a development template, whose content is kept as raw bytes.
 */
using System;

namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
    public class SystemTemplate
    {
        public SystemTemplate()
        {
        }

        public virtual long Id { get; set; }

        public virtual Guid Uuid { get; set; }

        public virtual Guid Ouid { get; set; }

        public virtual Guid Cuid { get; set; }

        public virtual bool Stub { get; set; }

        /// <summary>
        /// Raw bytes with no encoding recorded on this entity, so readers must know how the content
        /// was written.
        /// </summary>
        public virtual byte[] Content { get; set; }

        public virtual DevelopmentTemplate DevelopmentTemplate { get; set; }

        public virtual string Name { get; set; } = string.Empty;
    }
}
