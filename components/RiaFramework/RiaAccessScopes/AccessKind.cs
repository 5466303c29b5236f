namespace Ixtevo.RiaFramework.RiaAccessScopes
{
    /// <summary>
    /// The access that a user, group or extension has to an element.
    /// </summary>
    public enum AccessKind
    {
        None = 0,
        ViewOnly = 1,
        Creator = 2
    }
}
