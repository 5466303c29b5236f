namespace Ixtevo.RiaFramework.RiaServices.EntityWrapper
{
    /// <summary>
    /// Marks a type that wraps a domain entity; the wrapped entity type is named by its
    /// <see cref="DomainEntityWrapperAttribute"/>.
    /// </summary>
    public interface IDomainEntityWrapper
    {
    }
}
