/*
 * Maps an AI assistant id, a database user id and a context element Guid to an API thread id, the
 * last response id, and the time of the last access.
 */
using System;

namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
    public class AiAssistantThreadIdMapping
    {
        public AiAssistantThreadIdMapping()
        {
        }

        public virtual long Id { get; set; }

        public virtual Guid Uuid { get; set; }

        public virtual Guid Ouid { get; set; }

        public virtual Guid Cuid { get; set; }

        /// <summary>
        /// AiAssistantId and DatabaseUserId are raw long ids rather than object references, unlike
        /// most links among these entities.
        /// </summary>
        public virtual long AiAssistantId { get; set; }

        public virtual string ApiAssistantThreadId { get; set; }

        public virtual Guid ContextElementUuid { get; set; }

        public virtual long DatabaseUserId { get; set; }

        public virtual string LastResponseId { get; set; }

        public virtual DateTime LastThreadAccessDateTime { get; set; }
    }
}
