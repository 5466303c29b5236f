/*
 * Group entity within a project. It holds member links, functional scope assignments and hourly
 * rates as lists, plus status flags, an LDAP path, an e-mail address and a numeric rights value.
 */
using System;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
    public class ProjectGroup : IElement
    {
        /// <summary>
        /// All three lists start empty rather than null, so callers can add to them straight away;
        /// a setter can still replace any of them with null.
        /// </summary>
        public ProjectGroup()
        {
            ChildProjectGroupMembers = new List<ProjectGroupMember>();
            FunctionalScopeAssignments = new List<ProjectGroupFunctionalScopeAssignment>();
            HourlyRates = new List<HourlyRate>();
        }

        public virtual IList<ProjectGroupMember> ChildProjectGroupMembers { get; set; }

        public virtual string EMail { get; set; }

        public virtual IList<ProjectGroupFunctionalScopeAssignment> FunctionalScopeAssignments { get; set; }

        public virtual Guid GroupId { get; set; }

        public virtual IList<HourlyRate> HourlyRates { get; set; }

        public virtual bool IsDisabled { get; set; }

        public virtual bool IsProjectAdministrator { get; set; }

        public virtual string LDAPPath { get; set; }

        public virtual bool NotifyOnIncomingMails { get; set; }

        public virtual Project Project { get; set; }

        /// <summary>
        /// Held as a plain long, with no interpretation inside this class.
        /// </summary>
        public virtual long Rights { get; set; }
    }
}
