namespace Kingdee.BOS.NotePrinting.Export.ToPDF.Model
{
    /// <summary>
    /// Stroke of a line: solid, or dotted when the XAML gives a dash array.
    /// </summary>
    internal enum LineType
    {
        Solid,
        Dotted
    }

    /// <summary>
    /// Direction of a border line.
    /// </summary>
    internal enum Direction
    {
        Horizontal,
        Vertical
    }

    /// <summary>
    /// Text decorations read from a XAML TextDecorations attribute (same names as WPF's, which
    /// Mono lacks).
    /// </summary>
    internal enum TextDecorationLocation
    {
        Underline,
        OverLine,
        Strikethrough,
        Baseline
    }
}
