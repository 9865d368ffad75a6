/*
 * Merges Style objects so that properties set on a later style override those of an earlier one.
 * addStyle overlays one style onto another in place. addStyles builds a fresh Style by copying the
 * first non-null input and overlaying each later one. addStyle3 does the same for its first two
 * arguments. The inputs to addStyle3 and addStyles are never modified.
 */
using System;
namespace Kingdee.BOS.NotePrinting.ReportOne.Form.Engine.X.Common.CSS
{
    public class CssUtil
    {
        /// <summary>
        /// Writes only the alignment, fill and margin properties whose flags are set on inStyle,
        /// and each write also sets that flag on outStyle. Properties unset on inStyle keep
        /// outStyle's value. A null inStyle returns at once, even when outStyle is null.
        /// </summary>
        public static void addStyle(Style outStyle, Style inStyle)
        {
            if (inStyle == null)
            {
                return;
            }
            if (outStyle == null)
            {
                throw new Exception("arg[0] not be null while arg[1] not null");
            }
            if (inStyle.hasHAlign())
            {
                outStyle.setHAlign(inStyle.getHAlign());
            }
            if (inStyle.hasVAlign())
            {
                outStyle.setVAlign(inStyle.getVAlign());
            }
            if (inStyle.hasHFill())
            {
                outStyle.setHFill(inStyle.isHFill());
            }
            if (inStyle.hasVFill())
            {
                outStyle.setVFill(inStyle.isVFill());
            }
            if (inStyle.hasMarginLeft())
            {
                outStyle.setMarginLeft(inStyle.getMarginLeft());
            }
            if (inStyle.hasMarginTop())
            {
                outStyle.setMarginTop(inStyle.getMarginTop());
            }
            if (inStyle.hasMarginRight())
            {
                outStyle.setMarginRight(inStyle.getMarginRight());
            }
            if (inStyle.hasMarginBottom())
            {
                outStyle.setMarginBottom(inStyle.getMarginBottom());
            }
        }

        /// <summary>
        /// Returns null when s0 and s1 are both null, a copy of s1 when only s0 is null, and
        /// otherwise a copy of s0 with s1 overlaid.
        /// </summary>
        public Style addStyle3(Style s0, Style s1, Style s3)
        {
            Style sout = null;
            if (s0 != null)
            {
                sout = new Style();
                sout.copy(s0);
                if (s1 != null)
                    addStyle(sout, s1);
            }
            else
            {
                if (s1 != null)
                {
                    sout = new Style();
                    sout.copy(s1);
                }
            }
            return sout;
        }

        /// <summary>
        /// Skips null entries, so an empty or all-null array gives null. For example, [null, A with
        /// hAlign -1, B with hAlign -3 and marginTop 2] yields a copy of A overlaid by B, ending
        /// with hAlign -3 and marginTop 2.
        /// </summary>
        public static Style addStyles(Style[] styles)
        {
            Style sout = null;
            for (int i = 0; i < styles.Length; i++)
            {
                Style s = styles[i];
                if (s != null)
                {
                    if (sout == null)
                    {
                        sout = new Style();
                        sout.copy(s);
                    }
                    else
                    {
                        addStyle(sout, s);
                    }
                }
            }
            return sout;
        }
    }
}
