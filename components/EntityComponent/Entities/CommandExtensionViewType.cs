/*
 * Ties a Component and a ViewType to a list of ViewCommandType items, and carries a
 * CommandExtensionViewUuid in place of the Uuid, Ouid and Cuid trio.
 */
using System;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
    public class CommandExtensionViewType
    {
        public CommandExtensionViewType()
        {
            // Starts empty, not null.
            CommandTypes = new List<ViewCommandType>();
        }

        public virtual long Id { get; set; }

        public virtual Guid CommandExtensionViewUuid { get; set; }

        public virtual IList<ViewCommandType> CommandTypes { get; set; }

        public virtual Component Component { get; set; }

        public virtual ViewType ViewType { get; set; }
    }
}
