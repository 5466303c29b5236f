/*
 * Adds an endpoint URL, defaulting to an empty string, to the inherited service credentials;
 * RemoteProject references this derived type.
 */
namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
    public class RemoteServiceEndpointAuthentication : RemoteServiceAuthentication
    {
        public RemoteServiceEndpointAuthentication()
        {
        }

        public virtual string ServiceEndpointUrl { get; set; } = string.Empty;
    }
}
