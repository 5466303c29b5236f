using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// A list of entities or revisions returned by a query.
    /// </summary>
    public class EntityEnumerable<T> : List<T>
    {
    }
}
