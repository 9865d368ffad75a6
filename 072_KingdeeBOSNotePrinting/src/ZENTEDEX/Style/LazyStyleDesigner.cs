/*
 * Nine string constants, visible only inside this assembly because the class is internal; as const
 * fields their values are compiled into the code that uses them.
 */
using System;

namespace Kingdee.BOS.NotePrinting.ZENTEDEX.Style
{
    //<p>格式集样式设计器各个选项卡的名称定义类，懒加载的时候用得着</p>

    internal class LazyStyleDesigner
    {
        public const String PANEL_ALIGNMENT = "alignment";
        public const String PANEL_FONT = "font";
        public const String PANEL_BORDER = "border";
        public const String PANEL_INTERIOR = "interior";
        public const String PANEL_FORMAT = "format";
        public const String PANEL_DIGIT_FORMAT = "digitFormat";
        public const String PANEL_PROTECTION = "protection";
        public const string PANEL_LINE = "line";
        public const string PANEL_PADDING = "padding";
    }
}
