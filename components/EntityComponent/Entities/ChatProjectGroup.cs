/*
 * Links a ProjectGroup to a Chat and is the item type of Chat.ChatProjectGroups.
 */
using System;

namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
    public class ChatProjectGroup
    {
        public ChatProjectGroup()
        {
        }

        public virtual long Id { get; set; }

        public virtual Guid Uuid { get; set; }

        public virtual Guid Ouid { get; set; }

        public virtual Guid Cuid { get; set; }

        public virtual bool Stub { get; set; }

        public virtual Chat Chat { get; set; }

        public virtual ProjectGroup ProjectGroup { get; set; }

        /// <summary>
        /// The name is stored as its own string beside the ProjectGroup reference, and nothing here
        /// updates it from that group.
        /// </summary>
        public virtual string ProjectGroupName { get; set; }
    }
}
