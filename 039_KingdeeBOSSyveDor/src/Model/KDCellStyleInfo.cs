using System;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.SyveDor.Entity;

namespace Kingdee.BOS.SyveDor.Model
{
    /// <summary>
    /// 单元格样式
    /// </summary>
    [Serializable]
    public class KDCellStyleInfo
    {
        /// <summary>
        /// 工作表序号：0，1，2，..... 用于不支持子表ID的Excel格式
        /// </summary>
        public int SheetIndex
        {
            get;
            set;
        }

        /// <summary>
        /// 所在行
        /// </summary>
        public int Row
        {
            get;
            set;
        }

        /// <summary>
        /// 所在列
        /// </summary>
        public int Column
        {
            get;
            set;
        }

        /// <summary>
        /// 样式名称
        /// </summary>
        public string StyleName
        {
            get;
            set;
        }
    }
}
