/*
 * Holds a user's access kinds for time recording reports and report activities, both as values
 * from EntityEnums. It points back to the User whose UserAccessRights property refers to it.
 */
using System;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;

namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
    public class UserAccessRights
    {
        public UserAccessRights()
        {
        }

        public virtual long Id { get; set; }

        public virtual Guid Uuid { get; set; }

        public virtual Guid Ouid { get; set; }

        public virtual Guid Cuid { get; set; }

        public virtual bool Stub { get; set; }

        public virtual TimeRecordingReportingAccessKind TimeRecordingReportingAccessKind { get; set; }

        public virtual TimeRecordingReportingActivitiyAccessKind TimeRecordingReportingActivitiyAccessKind { get; set; }

        public virtual User User { get; set; }
    }
}
