namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// The state of one RemoteServiceEndpointAuthentication at one revision point.
    /// </summary>
    public class RemoteServiceEndpointAuthenticationRevision : RemoteServiceAuthenticationRevision
    {
        /// <summary>The revised RemoteServiceEndpointAuthentication; stored as <see cref="RemoteServiceAuthenticationRevision.RemoteServiceAuthenticationId"/>.</summary>
        public virtual long RemoteServiceEndpointAuthenticationId
        {
            get { return RemoteServiceAuthenticationId; }
        }

        /// <summary>Stored as <see cref="RemoteServiceAuthenticationRevision.RemoteServiceAuthenticationRevisionPointId"/>.</summary>
        public virtual long RemoteServiceEndpointAuthenticationRevisionPointId
        {
            get { return RemoteServiceAuthenticationRevisionPointId; }
        }
    }
}
