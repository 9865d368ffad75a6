/*
 * Carries the inputs of a month-end conversion as plain settable properties: a conversion rule
 * key, the target form id, selected list rows, an operation option, two data collections, and the
 * transfer-in and transfer-out dates.
 */
using System;
using System.Collections.Generic;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;

namespace IxbeNo.Core.MFG.SUB.ParamOption
{
    public class MonEndConvertOption
    {
        public string ConvertRuleKey { get; set; }   // 转化规则Key
        public string targetFormId { get; set; }
        public List<ListSelectedRow> BizSelectRows { get; set; }
        public OperateOption Option { get; set; }
        public DynamicObjectCollection subDataCollection { get; set; }

        public DynamicObjectCollection ppbomDataCollection { get; set; }
        public DateTime transInDaTe { get; set; }//调入日期
        public DateTime transOutDaTe { get; set; }//调出日期
    }
}
