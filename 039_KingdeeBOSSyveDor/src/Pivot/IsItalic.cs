/*
 * Three slant styles; Normal is zero, so it is the default value.
 */
namespace Kingdee.BOS.SyveDor.Pivot
{
    public enum IsItalic
    {
        Normal,	
        Italic,     
        Oblique
    }
}
