namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
    public class AuthenticatedClient
    {
        public AuthenticatedClient()
        {
        }

        public virtual long Id { get; set; }

        public virtual long AuthenticationCode { get; set; }

        public virtual string AuthenticationToken { get; set; }

        public virtual DatabaseUser DatabaseUser { get; set; }

        public virtual string Name { get; set; }
    }
}
