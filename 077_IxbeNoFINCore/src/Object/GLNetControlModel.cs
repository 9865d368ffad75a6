using System;
using System.Collections.Generic;

namespace IxbeNo.FIN.Core.Object
{
    /// <summary>
    /// Record of one general-ledger operation registered for concurrency control; ids and times are
    /// held as strings.
    /// </summary>
    public class GLNetControlModel
    {
        /// <summary>
        /// 事件内码
        /// </summary>
        public string FID { get; set; }

        /// <summary>
        /// 主键
        /// </summary>
        public string FPKID { set; get; }

        /// <summary>
        /// IP地址
        /// </summary>
        public string FIPAddress { set; get; }

        /// <summary>
        /// 操作描述
        /// </summary>
        public string FName { set; get; }

        /// <summary>
        /// 开始执行时间
        /// </summary>
        public string FStartTime { set; get; }

        /// <summary>
        /// 执行人ID  
        /// </summary>
        public string FUSERID { get; set; }

        /// <summary>
        /// 登陆组织ID  
        /// </summary>
        public string FLogonOrgID { get; set; }

        /// <summary>
        /// 账簿ID
        /// </summary>
        public string FAccountBookID { set; get; }

        /// <summary>
        /// 账簿名称
        /// </summary>
        public string FAccountBookName { set; get; }

        /// <summary>
        /// 年度
        /// </summary>
        public int FYear { get; set; }

        /// <summary>
        /// 会计期间
        /// </summary>
        public int FPeriod { get; set; }

        /// <summary>
        /// 单据标识
        /// </summary>
        public string FSourceBillName { get; set; }

        /// <summary>
        /// 注册的唯一键（单据策略时存的是FID,服务策略时存的是服务操作）
        /// </summary>
        public string FSourceBillKey { set; get; }

        /// <summary>
        /// 单据上下文ID
        /// </summary>
        public string FContextID { set; get; }

        /// <summary>
        /// 操作是否成功
        /// </summary>
        public bool FIsSuccess { set; get; }

        /// <summary>
        /// 当前操作类型
        /// </summary>
        public string FOperationType { set; get; }

        /// <summary>
        /// 当前操作类站点
        /// </summary>
        public string FStation { set; get; }

        /// <summary>
        /// 业务组织列表
        /// </summary>
        public List<long> FBussinessOrgIdList { set; get; }

        /// <summary>
        /// 业务组织(相关联)所在的字段列表
        /// </summary>
        public List<string> FOrgFiledKeyList { set; get; }

        /// <summary>
        /// 获取的业务日期字段
        /// </summary>
        public List<string> FVchDateFieldKeyList { set; get; }

        /// <summary>
        /// 是否真实限制(手工凭证批量修改) 0：不限制 ,1:限制
        /// </summary>
        public int FManualClear { get; set; }
    }
}
