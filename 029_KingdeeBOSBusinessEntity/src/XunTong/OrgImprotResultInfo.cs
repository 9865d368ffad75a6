/*
 * Wraps the per-organisation results as a ResultItemInfo list, which serves as the data payload of
 * OrgImportResponseInfo.
 */
using System.Collections.Generic;
using Kingdee.BOS.Orm;
using Kingdee.BOS;

namespace Kingdee.BOS.BusinessEntity.XunTong
{
    /// <summary>
    /// 消息处理，返回结果值，现在对部门的处理，返回的信息，同意统一为：OrgImprotResultInfo ，解析为json字符串返回
    /// </summary>
    public class OrgImprotResultInfo
    {
        public List<ResultItemInfo> orgList { get; set; }
    }
}
