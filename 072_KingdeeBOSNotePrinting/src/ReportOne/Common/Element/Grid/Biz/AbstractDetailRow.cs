/*
 * Defines the base data row of a grid, which adds a repeat count, fixed-output-row settings and a
 * whole-row page-break flag to AbstractRow. It also declares its own IsAutoAdjustRows with a
 * separate backing field.
 */
using System;
using System.Windows.Forms;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Element.Grid;
using Kingdee.BOS.NotePrinting.ReportOne.Common.GUI.Core;
using Kingdee.BOS.NotePrinting.ReportOne.Common.GUI.Editor;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Utils;
using Kingdee.BOS.NotePrinting.ReportOne.Print;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;

namespace Kingdee.BOS.NotePrinting.ReportOne.Common.Element.Grid.Biz
{
    [Serializable]
    public abstract class AbstractDetailRow : AbstractRow
    {
        /*
           * 该变量表示重复的次数
           */
        public int repeatTimes = 0;
        /// <summary>
        /// 标记是否自动调整行高度（分页算法中使用）
        /// </summary>
        public virtual bool IsAutoAdjustRows
        {
            // This property hides AbstractRow.IsAutoAdjustRows instead of overriding it. Code that
            // holds the row as an AbstractRow reads and writes the base flag, which is separate
            // from this one.
            get { return isAutoAdjustRows; }
            set { isAutoAdjustRows = value; }
        }

        /// <summary>
        /// 定义标识变量
        /// </summary>
        private bool isAutoAdjustRows;

        public AbstractDetailRow(int size) : base(size) { }

        /// <summary>
        /// 设置重复次数
        /// </summary>
        public virtual void setRepeatTimes(int repeatTimes)
        {
            this.repeatTimes = repeatTimes;
        }

        /// <summary>
        /// 获得重复次数
        /// </summary>
        public virtual int getRepeatTimes()
        {
            return repeatTimes;
        }

        public override string GetTypePrompt()
        {
            return ResManager.LoadKDString("数据行", "002024030006655", SubSystemType.BOS);
        }

        /// <summary>
        /// 是否启用固定输出行
        /// </summary>
        public virtual bool IsFixedOutputRow { get; set; } = false;

        /// <summary>
        /// 固定输出行的行数
        /// </summary>
        public virtual int FixedOutputRowCount { get; set; } = 0;

        /// <summary>
        /// 是否强制整行换页
        /// </summary>
        public virtual bool WholeRowFormFeedWhilePagination { get; set; } = false;

    }
}
