/*
 * Describes a component by name, namespace, path, Guid and version string, flags core components,
 * and lists its view types and command-extension view types.
 */
using System;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
    public class Component
    {
        public Component()
        {
            // Both lists start empty. CommandExtensionViewType.Component points back, but adding
            // to the list here does not set it.
            CommandExtensionViewTypes = new List<CommandExtensionViewType>();
            ViewTypes = new List<ViewType>();
        }

        public virtual long Id { get; set; }

        public virtual IList<CommandExtensionViewType> CommandExtensionViewTypes { get; set; }

        public virtual string ComponentPath { get; set; } = string.Empty;

        public virtual Guid ComponentUuid { get; set; }

        /// <summary>
        /// The version is free text rather than a numeric type, so string comparison does not give
        /// version order.
        /// </summary>
        public virtual string ComponentVersion { get; set; } = string.Empty;

        public virtual bool IsCoreComponent { get; set; }

        public virtual string Name { get; set; } = string.Empty;

        public virtual string Namespace { get; set; } = string.Empty;

        public virtual IList<ViewType> ViewTypes { get; set; }
    }
}
