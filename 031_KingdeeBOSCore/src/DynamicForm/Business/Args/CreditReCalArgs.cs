using Kingdee.BOS.Orm.Metadata.DataEntity;
using System;
using System.Collections.Generic;

namespace Kingdee.BOS.Core.DynamicForm.Business.Args
{
    public class CreditReCalArgs
    {
        private List<string> temptables;

        /// <summary>
        /// 当前上下文
        /// </summary>
        public Context Context { get; set; }

        /// <summary>
        /// 重算截至日
        /// </summary>
        public DateTime ResetDate { get; set; }

        /// <summary>
        /// 授信详细信息临时表名
        /// </summary>
        public string TempCreditDetail { get; set; }

        /// <summary>
        /// 是否清空授信使用信息
        /// </summary>
        public string isClearCreditUse { get; set; }

        /// <summary>
        /// 计算结果临时表
        /// </summary>
        public string TempResultDetail { get; set; }

        /// <summary>
        /// 因果关系临时表名
        /// </summary>
        public string TempCreditRelation { get; set; }

        /// <summary>
        /// 业务单据临时表
        /// </summary>
        public string TempBillCredit { get; set; }

        /// <summary>
        /// 归档信息
        /// </summary>
        public string TempArchiveInfo { get; set; }

        /// <summary>
        /// 写入归档信息临时表
        /// </summary>
        public string TempWriteInfo { get; set; }

        /// <summary>
        /// Temporary table name, set the same way as the other Temp* names.
        /// </summary>
        public string TempMidBillCreditDetail { get; set; }

        /// <summary>
        /// 核销计算临时表
        /// </summary>
        public string TempUpdateTrack { get; set; }

        /// <summary>
        /// 核销关系类型
        /// </summary>
        public DynamicObjectType CreTrackObjectType { get; set; }

        /// <summary>
        /// 关联核销字段
        /// </summary>
        public string TrackFieldNames { get; set; }

        /// <summary>
        /// 核销关系形态与临时表的映射关系
        /// </summary>
        public List<string> CreditBillFormIds { get; set; }

        /// <summary>
        /// 信用账套
        /// </summary>
        public long DefAcctSystemId { get; set; }

        /// <summary>
        /// 存放创建的临时表
        /// </summary>
        public List<string> TempTableNames
        {
            // Created on first read, so callers can always append to it. After it is set to null,
            // the next read returns a new empty list.
            get
            {
                if (temptables == null)
                {
                    temptables = new List<string>();
                }
                return temptables;
            }
            set { temptables = value; }
        }


        /// <summary>
        /// Extra parameters that have no dedicated property. May be null.
        /// </summary>
        public Dictionary<string, object> ComplexParam { get; set; }
    }
}
