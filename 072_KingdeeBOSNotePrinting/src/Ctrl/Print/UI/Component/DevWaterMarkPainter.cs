/*
 * Pairs a watermark option with the id of the widget it belongs to, and gives each instance its
 * own GUID string as InstanceId. Drawing goes through DevWaterMarkView.Impl, which UpdateView
 * assigns from the base constructor before parentId and the option are set.
 */
using System;
using Kingdee.BOS.NotePrinting.DevExtend;
using Kingdee.BOS.NotePrinting.Ctrl.Print.UI.View;
using Kingdee.BOS.NotePrinting.Ctrl.Print.UI.Component;
using Kingdee.BOS.NotePrinting.Ctrl.Print;

namespace Kingdee.BOS.NotePrinting.Ctrl.Print.UI.Component
{
    internal class DevWaterMarkPainter : PainterCell
    {
        /// <summary>
        /// 如BallCell对象
        /// </summary>
        private string parentId;
        private DevWaterMarkInfo waterMarkOption;
        internal string InstanceId {
            get => painterId;
        }
        internal string ParentId {
            get => parentId;
        }
        internal DevWaterMarkInfo Option { get => waterMarkOption; }
        private string painterId = Guid.NewGuid().ToString();

        internal DevWaterMarkPainter(string widgetId, DevWaterMarkInfo option)
        {
            parentId = widgetId;
            waterMarkOption = option;
        }
        public override void UpdateView()
        {
            PainterView = DevWaterMarkView.Impl;
        }
    }
}
