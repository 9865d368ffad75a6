/*
 * Builds a Page painter for a page widget and exports its children into it. Before ExportChildren
 * runs, pictures flagged LastActualPrint are moved to the end of the list that GetChildren
 * returns. They are then exported after the other children, which the code's own region comment
 * ties to pictures covering text.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using Kingdee.BOS.NotePrinting.Ctrl.Print.UI.Component;
using Kingdee.BOS.NotePrinting.ZENTEDEX.Style;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Engine.Widget;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Engine.View;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Engine.Exporter.Impl;

namespace Kingdee.BOS.NotePrinting.ReportOne.Print.Engine.Exporter.Impl
{
    public class R1PPage_W2V : AR1PNode_W2V
    {
        private StyleAttributes _backgroundSa = null;

        protected override IPainter CreateViewt(IPrintWidget node)
        {
            return new Page();
        }

        protected override void ExportSpecial(IPrintWidget widget, IPainter view)
        {
            PWPage page = (PWPage)widget;
            Page pageView = (Page)view;

            #region 处理背景图片
            byte[] backgroundPicure = page.BackgroundPicure;
            if (backgroundPicure != null)
            {
                System.Drawing.Point backgroundOffset = page.BackgroundOffset;
            }
            #endregion 处理背景图片

            #region 解决单据图片覆盖文本问题,现采用调换children顺序的方法解决
            if (page.HasChildren())
            {
                IList childrens = page.GetChildren();
                Stack<Object> tmpStart = new Stack<Object>();

                // Walking backwards lets Remove take items out without skipping the next index.
                for (int i = childrens.Count - 1; i >= 0; i--)
                {
                    if (childrens[i] is PWPicture && (childrens[i] as PWPicture).LastActualPrint)
                    {
                        tmpStart.Push(childrens[i]);
                        childrens.Remove(childrens[i]);
                    }
                }
                // Popping the stack restores the pictures' original order. For example, [P1, T,
                // P2] with both pictures flagged becomes [T, P1, P2].
                while (tmpStart.Count != 0)
                {
                    childrens.Add(tmpStart.Pop());
                }
            }
            #endregion

            ExportChildren(page, pageView);
        }

        private StyleAttributes GetBackgroundSa()
        {
            if (_backgroundSa == null)
            {
                _backgroundSa = Styles.getDefaultSA();
                _backgroundSa.setHorizontalAlign(HorizontalAlignment.LEFT);
                _backgroundSa.setVerticalAlign(VerticalAlignment.TOP);
            }
            return _backgroundSa;
        }
    }
}
