/*
 * Holds a database user's login data, profile fields, rights flags and the collections tied to the
 * user: authenticated clients, notifications, granted employee data authorizations, organization
 * users, password history and personal access tokens. The constructor fills all six collections
 * with empty lists, so code can enumerate or add to them on a new user without null checks. The
 * class holds no logic, and the hash, salt and secret fields are plain byte arrays that nothing
 * here checks, compares or expires.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;

namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
    public class DatabaseUser : IElement
    {
        public DatabaseUser()
        {
            AuthenticatedClients = new List<AuthenticatedClient>();
            ElementNotifications = new List<ElementNotification>();
            GrantedEmployeeDataAuthorizations = new List<EmployeeDataAuthorization>();
            OrganizationUsers = new List<User>();
            PasswordHistory = new List<PasswordHistory>();
            PersonalAccessTokens = new List<AccessToken>();
        }

        public virtual string ActiveDirectorySecurityIdentifier { get; set; }

        public virtual IList<AuthenticatedClient> AuthenticatedClients { get; set; }

        public virtual bool CanLogin { get; set; }

        public virtual bool CanOnlyAssignUsersFromOwnOrganization { get; set; }

        public virtual string EMail { get; set; }

        public virtual IList<ElementNotification> ElementNotifications { get; set; }

        public virtual EmployeePresence EmployeePresence { get; set; }

        public virtual ExportImportRights ExportImportRights { get; set; }

        public virtual string FullName { get; set; }

        public virtual IList<EmployeeDataAuthorization> GrantedEmployeeDataAuthorizations { get; set; }

        public virtual string Initials { get; set; }

        public virtual bool IsAdministrator { get; set; }

        public virtual bool IsDisabled { get; set; }

        public virtual bool IsNamedUserLicenseAssigned { get; set; }

        public virtual bool IsTwoFactorAuthenticationConfigured { get; set; }

        /// <summary>
        /// Login starts as an empty string, while the other string fields, such as EMail and
        /// FullName, start null.
        /// </summary>
        public virtual string Login { get; set; } = string.Empty;

        public virtual LoginAttemptHistory LoginAttemptHistory { get; set; }

        public virtual string Mobile { get; set; }

        public virtual Newsfeed Newsfeed { get; set; }

        public virtual IList<User> OrganizationUsers { get; set; }

        public virtual bool PasswordDoesNotExpire { get; set; }

        public virtual bool PasswordHasToBeChangedAtNextLogin { get; set; }

        /// <summary>
        /// Stored as raw bytes separate from PasswordSalt; the class does not tie the two together,
        /// and the temporary hash and salt follow the same pattern.
        /// </summary>
        public virtual byte[] PasswordHash { get; set; }

        public virtual IList<PasswordHistory> PasswordHistory { get; set; }

        public virtual DateTime? PasswordModificationDateTime { get; set; }

        public virtual byte[] PasswordSalt { get; set; }

        public virtual IList<AccessToken> PersonalAccessTokens { get; set; }

        public virtual string Phone { get; set; }

        public virtual byte[] Photo { get; set; }

        /// <summary>
        /// Nullable, like the other DateTime? fields here, so null means no time is set, as opposed
        /// to DateTime.MinValue on a non-nullable field.
        /// </summary>
        public virtual DateTime? TemporaryPasswordExpirationDateTime { get; set; }

        public virtual byte[] TemporaryPasswordHash { get; set; }

        public virtual byte[] TemporaryPasswordSalt { get; set; }

        public virtual byte[] TemporaryTwoFactorAuthenticationSecret { get; set; }

        public virtual DateTime? TemporaryTwoFactorAuthenticationSecretExpirationDateTime { get; set; }

        public virtual byte[] TwoFactorAuthenticationSecret { get; set; }

        public virtual bool UseTwoFactorAuthentication { get; set; }

        public virtual bool UserCanNotChangePassword { get; set; }
    }
}
