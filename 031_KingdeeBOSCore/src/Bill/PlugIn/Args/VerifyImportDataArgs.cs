using System;
using System.Collections.Generic;
using System.Data;
using Kingdee.BOS.Core.Validation;

namespace Kingdee.BOS.Core.Bill.PlugIn.Args
{
    /// <summary>
    /// 导入数据前事件
    /// </summary>
    public class VerifyImportDataArgs
    {
        /// <summary>
        /// 是否取消导入操作
        /// </summary>
        public Boolean Cancel { get; set; }

        /// <summary>
        /// 当前导入的行
        /// </summary>
        public DataRow Row { get; set; }

        /// <summary>
        /// 父标识-父单据内码
        /// </summary>
        public string ParentKey { get; set; }

        /// <summary>
        /// 分录标识
        /// </summary>
        public string EntryKey { get; set; }

        /// <summary>
        /// 关联子单据的行
        /// </summary>
        public List<DataRow> ChildRows { get; set; }
    }
}
