/*
 * A label cell with borders. borderMode picks one of five shared BorderInfo presets, eight
 * neighbour styles are kept in an array that runs parallel to StylesDir, and border and text
 * spacing are stored for StyleCellView. Direction lookups match on Dir.getIndex() with a linear
 * scan over the eight entries.
 */
using System;
using Kingdee.BOS.NotePrinting.ZENTEDEX.Style;
using Kingdee.BOS.NotePrinting.ZENTEDEX.Render;
using Kingdee.BOS.NotePrinting.Ctrl.Print;
using Kingdee.BOS.NotePrinting.Ctrl.Print.UI.View;
using Kingdee.BOS.NotePrinting.Ctrl.Print.UI.Component;

namespace Kingdee.BOS.NotePrinting.Ctrl.Print.UI.Component
{
    public class StyleCell : Kingdee.BOS.NotePrinting.Ctrl.Print.UI.Component.LabelCell, Kingdee.BOS.NotePrinting.ZENTEDEX.Render.IBorderHolder
    {
        /**
        * 边框大小
        */
        public static int BORDER_SPACE_DEFUALT = 1;
        /**
        * 单元格的某些边的样式
        */
        private Kingdee.BOS.NotePrinting.ZENTEDEX.Style.Style[] aroundStyles = new Kingdee.BOS.NotePrinting.ZENTEDEX.Style.Style[8];

        /**
        * 方向数组
        */
        public static Kingdee.BOS.NotePrinting.ZENTEDEX.Style.Dir[] StylesDir = { Kingdee.BOS.NotePrinting.ZENTEDEX.Style.Dir.WEST, Kingdee.BOS.NotePrinting.ZENTEDEX.Style.Dir.WESTNORTH, Kingdee.BOS.NotePrinting.ZENTEDEX.Style.Dir.NORTH, Kingdee.BOS.NotePrinting.ZENTEDEX.Style.Dir.EASTNORTH, Kingdee.BOS.NotePrinting.ZENTEDEX.Style.Dir.EAST, Kingdee.BOS.NotePrinting.ZENTEDEX.Style.Dir.EASTSOUTH, Kingdee.BOS.NotePrinting.ZENTEDEX.Style.Dir.SOUTH, Kingdee.BOS.NotePrinting.ZENTEDEX.Style.Dir.WESTSOUTH };

        /**
        * 边框大小
        */
        private int borderSpace = BORDER_SPACE_DEFUALT;
        /**
         * 边距大小
         */
        private int textSpace = 0;
        /**
        * 边框模式
        */
        private int borderMode = BORDER_MODE_TOPLEFT;
        /**
         * 通用边框
         */
        public static Kingdee.BOS.NotePrinting.ZENTEDEX.Render.BorderRender.BorderInfo TOP_LEFT = new Kingdee.BOS.NotePrinting.ZENTEDEX.Render.BorderRender.BorderInfo(0, 0, 51); //1+2+16+32

        /// <summary>
        /// Static fields initialise in textual order, so these presets exist before borderModes
        /// below is built from them; moving the array above them would fill it with nulls. Each
        /// preset is a single instance shared by every cell that uses that mode.
        /// </summary>
        public static Kingdee.BOS.NotePrinting.ZENTEDEX.Render.BorderRender.BorderInfo TOP_LEFT_RIGHT = new Kingdee.BOS.NotePrinting.ZENTEDEX.Render.BorderRender.BorderInfo(0, 0, 55);

        public static Kingdee.BOS.NotePrinting.ZENTEDEX.Render.BorderRender.BorderInfo TOP_LEFT_BOTTOM = new Kingdee.BOS.NotePrinting.ZENTEDEX.Render.BorderRender.BorderInfo(0, 0, 59);

        public static Kingdee.BOS.NotePrinting.ZENTEDEX.Render.BorderRender.BorderInfo TOP_LEFT_BOTTOM_RIGHT = new Kingdee.BOS.NotePrinting.ZENTEDEX.Render.BorderRender.BorderInfo(0, 0, 63);

        public static Kingdee.BOS.NotePrinting.ZENTEDEX.Render.BorderRender.BorderInfo BOTTOM_RIGHT = new Kingdee.BOS.NotePrinting.ZENTEDEX.Render.BorderRender.BorderInfo(0, 0, 12); // 4+8

        /// <summary>
        /// getBorderInfo indexes this array by borderMode, so the BORDER_MODE_* values 0 to 4 must
        /// follow this order; for example, mode 3 gives TOP_LEFT_BOTTOM_RIGHT.
        /// </summary>
        public static Kingdee.BOS.NotePrinting.ZENTEDEX.Render.BorderRender.BorderInfo[] borderModes = {
            TOP_LEFT,
            TOP_LEFT_RIGHT,
            TOP_LEFT_BOTTOM,
            TOP_LEFT_BOTTOM_RIGHT,
            BOTTOM_RIGHT
        };

        /// <summary>
        /// 边框模式-上左
        /// </summary>
        public static int BORDER_MODE_TOPLEFT = 0;
        /// <summary>
        /// 边框模式-上左右
        /// </summary>
        public static int BORDER_MODE_TOPLEFTRIGHT = 1;
        /// <summary>
        /// 边框模式-上左下
        /// </summary>
        public static int BORDER_MODE_TOPLEFTBOTTOM = 2;
        /// <summary>
        /// 边框模式-上左下右
        /// </summary>
        public static int BORDER_MODE_TOPLEFTRIGHTBOTTOM = 3;
        /// <summary>
        ///  边框模式-下右
        /// </summary>
        public static int BORDER_MODE_BOTTOMRIGHT = 4;


        public StyleCell()
        {
            // Only the parameterless constructor assigns the default style; StyleCell(text) runs
            // the parameterless LabelCell constructor and leaves Style as the base sets it.
            base.Style = Kingdee.BOS.NotePrinting.ZENTEDEX.Style.Styles.getDefaultStyle();
        }

        public StyleCell(System.String text)
        {
            Text = text;
        }

        public override void UpdateView()
        {
            PainterView = Kingdee.BOS.NotePrinting.Ctrl.Print.UI.View.StyleCellView.createPainterView();
        }

        public string getDisplayText(PainterInfo info)
        {
            // Returns the stored text directly, without going through getParserText or using info.
            return _text;
        }

        public Kingdee.BOS.NotePrinting.ZENTEDEX.Render.BorderRender.BorderInfo getBorderInfo()
        {
            // setBorderMode does not check its argument, so a mode outside 0 to 4 throws
            // IndexOutOfRangeException here rather than when it is set.
            return borderModes[borderMode];
        }

        public int getBorderMode()
        {
            return borderMode;
        }

        public void setBorderMode(int mode)
        {
            borderMode = mode;
        }

        public Kingdee.BOS.NotePrinting.ZENTEDEX.Style.Style getCellStyle(int row, int col)
        {
            // Always returns null; row and col are not used.
            return null;
        }

        public Kingdee.BOS.NotePrinting.ZENTEDEX.Style.Style[] getAroundStyles()
        {
            // Returns the live array, so changes made by the caller alter this cell's styles.
            return aroundStyles;
        }

        public Kingdee.BOS.NotePrinting.ZENTEDEX.Style.Style getVirtualCellStyle(int row, int col, Kingdee.BOS.NotePrinting.ZENTEDEX.Style.Dir dir)
        {
            // row and col are ignored, so the result depends only on dir. Slot i of aroundStyles
            // belongs to StylesDir[i], so WEST maps to slot 0 and WESTSOUTH to slot 7; a direction
            // absent from StylesDir gives null.
            for (int i = 0; i < StylesDir.Length; i++)
            {
                if (dir.getIndex() == StylesDir[i].getIndex())
                {
                    return aroundStyles[i];
                }
            }
            return null;
        }

        public void setAroundStyles(Kingdee.BOS.NotePrinting.ZENTEDEX.Style.Dir dir, Kingdee.BOS.NotePrinting.ZENTEDEX.Style.Style virtualCellStyle)
        {
            // A direction absent from StylesDir leaves aroundStyles unchanged; otherwise the first
            // matching slot is overwritten, and passing null clears it.
            for (int i = 0; i < StylesDir.Length; i++)
            {
                if (dir.getIndex() == StylesDir[i].getIndex())
                {
                    aroundStyles[i] = virtualCellStyle;
                    return;
                }
            }
        }

        public void setBorderSpace(int borderSpace)
        {
            // Stored as given with no range check; the starting value is BORDER_SPACE_DEFUALT as
            // it stood when the cell was created.
            this.borderSpace = borderSpace;
        }

        public int getBorderSpace()
        {
            return borderSpace;
        }

        /// <summary>
        /// 获取文本相对边距的留白距离
        /// </summary>
        /// <returns></returns>
        public int getTextSpace()
        {
            return textSpace;
        }

        /// <summary>
        /// 设置文本相对边距的留白距离
        /// </summary>
        /// <param name="textSpace"></param>
        public void setTextSpace(int textSpace)
        {
            // Stored as given; starts at 0.
            this.textSpace = textSpace;
        }
    }
}
