using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Core.NetworkCtrl;
using Kingdee.BOS.Orm.DataEntity;
using System;
using System.Collections.Generic;

namespace IxbeNo.FIN.Core.Object
{
    /// <summary>
    /// 批量网控需要的一系列对象，主要用于批量网控
    /// </summary>
    public class BatchNetCtrlObject
    {
        /// <summary>
        /// 表单元数据
        /// </summary>
        public FormMetadata MetaData { get; set; }

        /// <summary>
        /// 网控参数列表，网控过程需要用到所有参数
        /// </summary>
        public List<NetWorkRunTimeParam> RunTimeParaList { get; set; }

        /// <summary>
        /// 网控操作列表
        /// </summary>
        public List<FormOperation> FormOperList { get; set; }
    }
}
