/*
 * A canvas used as the body of a paper, numbered by Index for preview; PageView takes the place of
 * the canvas view because the Canvas constructor calls this UpdateView override.
 */
using System;
using Kingdee.BOS.NotePrinting.Ctrl.Print;
namespace Kingdee.BOS.NotePrinting.Ctrl.Print.UI.Component
{
    public class Page : Kingdee.BOS.NotePrinting.Ctrl.Print.UI.Component.Canvas
    {
        //预览时每页的序号，用于定位到编辑对象
        protected int _index = -1;

        public Page()
        {


        }

        public int Index
        {
            get { return _index; }
            set { _index = value; }
        }

        public override void UpdateView()
        {
            PainterView = Kingdee.BOS.NotePrinting.Ctrl.Print.UI.View.PageView.createPainterView();
        }
    }
}
