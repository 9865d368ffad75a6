/*
 * A painter cell that carries a watermark option for one widget, identified by the parent id, and
 * draws through the shared WaterMarkView instance.
 */
using Kingdee.BOS.NotePrinting.Ctrl.Print.UI.View;
using Kingdee.BOS.NotePrinting.Util;
using System;

namespace Kingdee.BOS.NotePrinting.Ctrl.Print.UI.Component
{
    /// <summary>
    /// 构件背景水印画笔
    /// </summary>
    internal class WaterMarkPainter : PainterCell
    {
        /// <summary>
        /// A new GUID for each instance, so two painters for the same widget still have distinct
        /// InstanceId values.
        /// </summary>
        private string painterId = Guid.NewGuid().ToString();

        internal string InstanceId
        {
            get
            {
                return painterId;
            }
        }

        internal string ParentId
        {
            get
            {
                return parentId;
            }
        }

        internal WaterMarkOption Option
        {
            get
            {
                return waterMarkOption;
            }
        }

        private string parentId; //构件ParentId
        private WaterMarkOption waterMarkOption;

        internal WaterMarkPainter(string widgetId,WaterMarkOption option)
        {
            parentId = widgetId;
            waterMarkOption = option;
        }

        public override void UpdateView()
        {
            // Assigns the single static WaterMarkView.Impl rather than creating a view for each
            // painter.
            base.PainterView = WaterMarkView.Impl;
        }
    }
}
