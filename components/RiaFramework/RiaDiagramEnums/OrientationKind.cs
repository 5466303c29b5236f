namespace Ixtevo.RiaFramework.RiaDiagramEnums
{
    /// <summary>
    /// The direction in which a diagram lane runs.
    /// </summary>
    public enum OrientationKind
    {
        Horizontal = 0,
        Vertical = 1
    }
}
