/*
 * Holds a review's content, accumulated comments, due date, necessity flag and review kind;
 * DueDate is nullable, so a review can have no due date.
 */
using System;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;

namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
    public class MultiReview : IElement
    {
        public MultiReview()
        {
        }

        public virtual string Content { get; set; }

        public virtual string CumulativeReviewComments { get; set; }

        public virtual DateTime? DueDate { get; set; }

        public virtual bool IsNecessary { get; set; }

        public virtual ReviewKind ReviewKind { get; set; }
    }
}
