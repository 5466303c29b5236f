namespace Ixtevo.RiaFramework.RiaDiagramEnums
{
    /// <summary>
    /// How the segments of a diagram edge are joined.
    /// </summary>
    public enum EdgeJoinKind
    {
        Straight = 0,
        Orthogonal = 1
    }
}
