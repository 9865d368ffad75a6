/*
 * Defines a watermark report element and its renderer. The element holds a WaterMarkOption and a
 * design-time record of the option image. The renderer keeps the watermark and the page it sits
 * on, and on each draw it sizes the option to that page before asking WaterMarkUtil for a bitmap
 * and drawing it.
 */
using System.Drawing;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Element;
using Kingdee.BOS.NotePrinting.ReportOne.Common.GUI.Property;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Renderer;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Engine;
using System;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Model.IO;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.GUI;
using Kingdee.BOS.Resource;
using Kingdee.BOS.NotePrinting.ReportOne.Common.GUI.Core;
using Kingdee.BOS.NotePrinting.Util;

namespace Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.Element
{
    /// <summary>
    /// 水印元素
    /// </summary>
    public class WaterMarkObject : AbstractReportObject
    {
        /// <summary>
        /// 水印类型的名称
        /// </summary>
        internal static readonly string Key = "WaterMark";

        /// <summary>
        /// Created in the constructor, and recreated by OptionAct if it is ever null.
        /// </summary>
        private WaterMarkOption option;

        public WaterMarkObject()
        {
            this.option = new WaterMarkOption();

            this.DesignOption = new WaterMarkDesign();

            // Every watermark gets the same fixed id.
            this.SetId("WaterMark1");
        }

        protected override IReportObjectRenderer CreateRenderer()
        {
            return new WaterMarkObjRender();
        }

        public override int ElementType
        {
            get { return 99999; }
        }

        public override string GetType()
        {
            return Key;
        }

        public override string GetTypePrompt()
        {
            return "水印";
        }

        internal WaterMarkOption Option
        {
            get { return this.option; }
            private set { this.option = value; }
        }


        /// <summary>
        /// Creates the option under a lock with a second null check, so concurrent callers share
        /// one instance before optionAct runs.
        /// </summary>
        internal void OptionAct(Action<WaterMarkOption> optionAct)
        {
            if (option == null)
            {
                lock (this)
                {
                    if (option == null)
                        option = new WaterMarkOption();
                }
            }
            optionAct(option);
        }

        public override string GetIdPrefix()
        {
            return Key;
        }

        /// <summary>
        /// Returning false keeps the watermark out of direct editing.
        /// </summary>
        public override bool Editable()
        {
            return false;
        }

        /// <summary />
        internal WaterMarkDesign DesignOption { get; private set; }

    }

    class WaterMarkObjRender : AbstractObjectRenderer
    {
        /// <summary />
        private WaterMarkObject WaterMarkObj;

        /// <summary>
        /// Stays null unless the container is an R1PrintPage, and draw then does nothing.
        /// </summary>
        private R1PrintPage PageObj = null;

        public override void setReportObject(IReportObject obj)
        {
            this.WaterMarkObj = obj as WaterMarkObject;
        }

        internal override void SetContainer(IContainer containerObj)
        {
            this.PageObj = containerObj as R1PrintPage;
        }

        public override void draw(Graphics graphics, PageContainer c)
        {
            if (WaterMarkObj == null || WaterMarkObj.Option == null || PageObj == null) return;
            var option = WaterMarkObj.Option;
            // Each draw overwrites the option's rectangle with the current page size, so the
            // watermark always matches the page it is drawn on.
            option.RectangleHeight = PageObj.getHeight();
            option.RectangleWidth = PageObj.getWidth();
            var drawInfo = WaterMarkUtil.CreateWaterMark(WaterMarkObj.Option);
            // Nothing is drawn when WaterMarkUtil returns no result or no bitmap.
            if (drawInfo == null || drawInfo.Bitmap == null) return;
            graphics.DrawImage(drawInfo.Bitmap, drawInfo.RectangleF);
        }
    }
    /// <summary>
    /// Carries the option image at design time, both as a Base64 string and as a Bitmap.
    /// </summary>
    class WaterMarkDesign
    {
        /// <summary />
        public string OptionImageBase64;
        
        /// <summary />
        public Bitmap OptionImage;
    }
}
