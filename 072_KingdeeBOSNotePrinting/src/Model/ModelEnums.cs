namespace Kingdee.BOS.NotePrinting.Model
{
    /// <summary>
    /// Kind of a laid-out text block: text, a line break made by wrapping, or a line break that
    /// stood in the original text.
    /// </summary>
    internal enum BlockType
    {
        Text,
        LineBreak,
        OriginalLineBreak
    }

    /// <summary>
    /// Kind of a single character block.
    /// </summary>
    internal enum CharType
    {
        Text,
        OriginalLineBreak
    }

    /// <summary>
    /// Priority of an export task; the queue serves the highest value first.
    /// </summary>
    internal enum ExportLevel
    {
        Low = 0,
        Normal = 1,
        High = 2
    }

    /// <summary>
    /// Horizontal text alignment of the PDF text layout.
    /// </summary>
    public enum KDTextAlignment
    {
        Left,
        Center,
        Right,
        Justify,
        Distributed
    }

    /// <summary>
    /// Vertical text alignment of the PDF text layout.
    /// </summary>
    public enum KDVerticalAlignment
    {
        Top,
        Center,
        Bottom
    }
}
