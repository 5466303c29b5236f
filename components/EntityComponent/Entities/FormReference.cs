/*
 * Dependency relationship based on IDependsRelationship that names a control and a reference kind;
 * ControlName starts as an empty string, not null.
 */
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;

namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
    public class FormReference : IDependsRelationship
    {
        public FormReference()
        {
        }

        public virtual string ControlName { get; set; } = string.Empty;

        public virtual FormReferenceKind ReferenceKind { get; set; }
    }
}
