/*
 * Carries a template name and its byte content as part of an Update, for a development template.
 */
using System;

namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
    public class SystemTemplateUpdate
    {
        public SystemTemplateUpdate()
        {
        }

        public virtual long Id { get; set; }

        public virtual Guid Uuid { get; set; }

        public virtual Guid Ouid { get; set; }

        public virtual Guid Cuid { get; set; }

        public virtual bool Stub { get; set; }

        public virtual DevelopmentTemplate DevelopmentTemplate { get; set; }

        /// <summary>
        /// Byte content like SystemTemplate.Content; the name is held separately in TemplateName,
        /// which starts as an empty string.
        /// </summary>
        public virtual byte[] TemplateContent { get; set; }

        public virtual string TemplateName { get; set; } = string.Empty;

        public virtual Update Update { get; set; }
    }
}
