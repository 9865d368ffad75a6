using System.Drawing;
using System.Runtime.CompilerServices;

namespace Kingdee.BOS.NotePrinting.Util
{
    /// <summary>
	/// Utility methods for StringFormats.
	/// </summary>
	sealed class StringFormatUtils
    {
        /// <summary>
        /// Copy of StringFormat.GenericDefault for plain text.
        /// <para>Alignment: (TopLeft)</para>
        /// <para>FormatFlags: none.</para>
        /// <para>Trimming: Character.</para>
        /// <para>HotkeyPrefix: None.</para>
        /// </summary>
        public static StringFormat GetDefaultCopy()
        {
            // GetDefaultCopy clones the generic format so that the caller owns and may change or
            // dispose the result, leaving the shared instance untouched.
            return new StringFormat((StringFormat)StringFormat.GenericDefault.Clone())
            {
                FormatFlags = 0,
                Alignment = StringAlignment.Near,
                LineAlignment = StringAlignment.Near,
                Trimming = StringTrimming.Character,
                HotkeyPrefix = System.Drawing.Text.HotkeyPrefix.None,
            };
        }
        /// <summary>
        /// Copy of StringFormat.GenericTypographic for plain text.
        /// <para>Mostly for measuring text.</para>
        /// <para>Alignment: (TopLeft)</para>
        /// <para>FormatFlags: FitBlackBox, LineLimit, NoClip.</para>
        /// <para>Trimming: None.</para>
        /// <para>HotkeyPrefix: None.</para>
        /// </summary>
        public static StringFormat GetTypographicCopy()
        {
            // GetTypographicCopy uses NoClip and FitBlackBox so that measured and drawn glyphs are
            // not clipped to the layout box. LineLimit drops partial last lines.
            return new StringFormat((StringFormat)StringFormat.GenericTypographic.Clone())
            {
                FormatFlags = StringFormatFlags.FitBlackBox |
                    StringFormatFlags.LineLimit | StringFormatFlags.NoClip,
                Alignment = StringAlignment.Near,
                LineAlignment = StringAlignment.Near,
                Trimming = StringTrimming.None,
                HotkeyPrefix = System.Drawing.Text.HotkeyPrefix.None,
            };
        }
    }
}
