/*
 * Describes how a pivot cell looks: font, colours, alignment, indent, wrapping, border and both
 * diagonals, plus a lock flag and a number Formatter string. Its equality and hash code look only
 * at Locked and BackColor.
 */
using Kingdee.BOS.MeldaRo;
using System;

namespace Kingdee.BOS.SyveDor.Pivot
{
    [Serializable]
    public class CellStyle
    {
        public bool Locked { get; set; }
        public virtual System.Drawing.Font Font { get; set; }
        public virtual FontStyle FontStyle { get; set; }
        public virtual System.Drawing.Color FontColor { get; set; }
        public virtual System.Drawing.Color BackColor { get; set; }
        public virtual bool IsBold { get; set; }
        public virtual bool IsItalic { get; set; }
        public virtual bool IsUnderLine { get; set; }
        public virtual int TextIndent { get; set; }

        public virtual Border Border { get; set; }
        public virtual DiagonalUp DiagonalUp { get; set; }
        public virtual DiagonalUp DiagonalDown { get; set; }

        public virtual HorizontalAlignment HorizontalAlignment { get; set; }
        public virtual VerticalAlignment VerticalAlignment { get; set; }
        public virtual bool WordWrap { get; set; }

        public override int GetHashCode()
        {
          // Built from the same two fields that Equals compares, so styles that are equal always
          // hash alike.
          return Locked.GetHashCode() + BackColor.GetHashCode();
        }

        /// <summary>
        /// 数字单元格样式定义
        /// </summary>
        public string Formatter { get;  set; }

        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }
            // Requires the exact same runtime type, so a derived style never equals a base
            // CellStyle even when its fields match.
            if (!obj.GetType().Equals(this.GetType()))
            {
                return false;
            }
            CellStyle otherStyle = (CellStyle)obj;
            // Two styles with the same Locked flag and BackColor are equal even when their font,
            // borders or Formatter differ.
            if (otherStyle.Locked.Equals(this.Locked))
            {
                return otherStyle.BackColor.Equals(this.BackColor);
            }
            return false;
        }
    }
}
