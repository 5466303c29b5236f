namespace Ixtevo.RiaFramework.RiaDiagramEnums
{
    /// <summary>
    /// Where a label of a diagram edge is anchored.
    /// </summary>
    public enum LabelAnchorKind
    {
        Center = 0,
        Source = 1,
        Target = 2
    }
}
