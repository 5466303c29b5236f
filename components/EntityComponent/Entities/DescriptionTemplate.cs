/*
 * Stores template text for a stereotype, with the identity fields Id, Uuid, Ouid, Cuid, Version
 * and Stub; TemplateContent starts empty rather than null, while StereoType starts null.
 */
using System;

namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
    public class DescriptionTemplate
    {
        public DescriptionTemplate()
        {
        }

        public virtual long Id { get; set; }

        public virtual Guid Uuid { get; set; }

        public virtual Guid Ouid { get; set; }

        public virtual Guid Cuid { get; set; }

        public virtual int Version { get; set; }

        public virtual bool Stub { get; set; }

        public virtual IStereoType StereoType { get; set; }

        public virtual string TemplateContent { get; set; } = string.Empty;
    }
}
