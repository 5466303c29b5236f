/*
 * An action attached to a state or a transition, naming a type by FullTypeName, with XML
 * configuration, an invoke type, a position and optional links to a template, an assistant and an
 * extension.
 */
using System;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;

namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
    public class IStateMachineAction
    {
        public IStateMachineAction()
        {
        }

        public virtual long Id { get; set; }

        public virtual Guid Uuid { get; set; }

        public virtual Guid Ouid { get; set; }

        public virtual Guid Cuid { get; set; }

        public virtual int Version { get; set; }

        public virtual bool Stub { get; set; }

        public virtual AvailableDocumentTemplateForStereotype AvailableDocumentTemplateForStereotype { get; set; }

        public virtual ConfigurableAiAssistant ConfigurableAiAssistant { get; set; }

        public virtual Extension Extension { get; set; }

        public virtual string FullTypeName { get; set; } = string.Empty;

        public virtual InvokeType InvokeType { get; set; }

        /// <summary>
        /// ParentAsState and ParentAsTransition are separate references; the class does not require
        /// exactly one of them to be set.
        /// </summary>
        public virtual IState ParentAsState { get; set; }

        public virtual ITransitionType ParentAsTransition { get; set; }

        public virtual long Position { get; set; }

        /// <summary>
        /// Starts as an empty string, like FullTypeName, so readers get empty text rather than
        /// null.
        /// </summary>
        public virtual string XmlConfiguration { get; set; } = string.Empty;
    }
}
