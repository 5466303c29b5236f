/*
 * Settings for a stereotype, scoped by an organization and a project, holding an optional colour
 * and a list of description templates.
 */
using System;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
    public class StereotypeSettings
    {
        public StereotypeSettings()
        {
            // Created empty so callers can add templates to a new instance without a null check.
            DescriptionTemplates = new List<StereotypeDescriptionTemplate>();
        }

        public virtual long Id { get; set; }

        public virtual Guid Uuid { get; set; }

        public virtual Guid Ouid { get; set; }

        public virtual Guid Cuid { get; set; }

        public virtual int Version { get; set; }

        public virtual bool Stub { get; set; }

        /// <summary>
        /// Nullable, so the colour can stay unset; WorkingType.Color, by contrast, is a plain long.
        /// </summary>
        public virtual long? Color { get; set; }

        public virtual IList<StereotypeDescriptionTemplate> DescriptionTemplates { get; set; }

        public virtual Organization Organization { get; set; }

        public virtual Project Project { get; set; }

        public virtual IStereoType StereoType { get; set; }
    }
}
