namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// The state of one IEnumPropertyType at one revision point.
    /// </summary>
    public class IEnumPropertyTypeRevision : IPropertyTypeRevision
    {
        /// <summary>The revised IEnumPropertyType; stored as <see cref="IPropertyTypeRevision.IPropertyTypeId"/>.</summary>
        public virtual long IEnumPropertyTypeId
        {
            get { return IPropertyTypeId; }
        }

        /// <summary>Stored as <see cref="IPropertyTypeRevision.IPropertyTypeRevisionPointId"/>.</summary>
        public virtual long IEnumPropertyTypeRevisionPointId
        {
            get { return IPropertyTypeRevisionPointId; }
        }
    }
}
