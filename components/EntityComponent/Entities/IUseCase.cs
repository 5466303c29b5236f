/*
 * A use case element with an identifier, description texts, guarantees, a precondition, a planned
 * workload and the package it belongs to.
 */
namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
    public class IUseCase : IElement
    {
        public IUseCase()
        {
        }

        public virtual bool Abstract { get; set; }

        public virtual IPackage ArchitectureComponent { get; set; }

        /// <summary>
        /// Identifier starts empty while the text fields start null; PlannedWorkload is a long.
        /// </summary>
        public virtual string Identifier { get; set; } = string.Empty;

        public virtual bool IsFixed { get; set; }

        public virtual string MinimalGuarantee { get; set; }

        public virtual long PlannedWorkload { get; set; }

        public virtual string PreCondition { get; set; }

        public virtual string ShortDescription { get; set; }

        public virtual string SuccessGuarantee { get; set; }
    }
}
