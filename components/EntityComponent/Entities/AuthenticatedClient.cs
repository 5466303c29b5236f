/*
 * Records a named client for a DatabaseUser with a long code and a token string; it has only a
 * long Id and no Uuid or Version.
 */
namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
    public class AuthenticatedClient
    {
        public AuthenticatedClient()
        {
        }

        public virtual long Id { get; set; }

        public virtual long AuthenticationCode { get; set; }

        public virtual string AuthenticationToken { get; set; } = string.Empty;

        public virtual DatabaseUser DatabaseUser { get; set; }

        public virtual string Name { get; set; } = string.Empty;
    }
}
