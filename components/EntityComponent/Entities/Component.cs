using System;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
    public class Component
    {
        public Component()
        {
            CommandExtensionViewTypes = new List<CommandExtensionViewType>();
            ViewTypes = new List<ViewType>();
        }

        public virtual long Id { get; set; }

        public virtual IList<CommandExtensionViewType> CommandExtensionViewTypes { get; set; }

        public virtual string ComponentPath { get; set; }

        public virtual Guid ComponentUuid { get; set; }

        public virtual string ComponentVersion { get; set; }

        public virtual bool IsCoreComponent { get; set; }

        public virtual string Name { get; set; }

        public virtual string Namespace { get; set; }

        public virtual IList<ViewType> ViewTypes { get; set; }
    }
}
