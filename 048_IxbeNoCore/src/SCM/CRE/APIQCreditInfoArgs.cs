using System.Collections.Generic;

namespace IxbeNo.Core.SCM.CRE
{
    /// <summary>
    /// API查询客户信用信息参数类
    /// </summary>
    public class APIQCreditInfoArgs
    {
        /// <summary>
        /// req-必填,组织内码
        /// </summary>
        public string OrgNumber;

        /// <summary>
        /// opt-可选,部门内码
        /// </summary>
        public string DeptNumber;

        /// <summary>
        /// opt-可选,信用控制的对象类型,C客户,M经办人
        /// </summary>
        public string ObjectType;

        /// <summary>
        /// opt-可选,信用控制对象内码(开始)
        /// </summary>
        public string ObjectNumberFrom;

        /// <summary>
        /// opt-可选,信用控制对象内码(结束)
        /// </summary>
        public string ObjectNumberTo;

        /// <summary>
        /// opt-可选,客户内码
        /// </summary>
        public string CustomerNumber;

        /// <summary>
        /// 销售员-可选
        /// </summary>
        public string SalerNumber;

        /// <summary>
        /// 销售组-可选
        /// </summary>
        public string SaleGroupNumber;
    }

    /// <summary>
    /// req-必填,查询批量客户信息参数类
    /// </summary>
    public class APIQCreditInfoByNumbersArgs
    {
        /// <summary>
        /// req-必填,组织内码
        /// </summary>
        public string OrgNumber;

        /// <summary>
        /// opt-可选,部门内码
        /// </summary>
        public string DeptNumber;

        /// <summary>
        /// opt-可选,业务对象类型,C客户,M经办人
        /// </summary>
        public string ObjectType;

        /// <summary>
        /// opt-可选,信用控制对象内码集合
        /// </summary>
        public List<string> ObjectNumberList;

        /// <summary>
        /// 客户内码-可选
        /// </summary>
        public string CustomerNumber;

        /// <summary>
        /// 销售员-可选
        /// </summary>
        public string SalerNumber;

        /// <summary>
        /// 销售组-可选
        /// </summary>
        public string SaleGroupNumber;
    }

    /// <summary>
    /// 获取信用信息内容类
    /// </summary>
    public class APIQCreditDetailInfoArgs
    {
        /// <summary>
        /// req-必填,组织内码
        /// </summary>
        public string OrgNumber;

        /// <summary>
        /// opt-可选,部门内码
        /// </summary>
        public string DeptNumber;

        /// <summary>
        /// opt-可选,业务对象类型,C客户,M经办人
        /// </summary>
        public string ObjectType;

        /// <summary>
        /// opt-可选,业务对象内码
        /// </summary>
        public string ObjectNumber;

        /// <summary>
        /// 客户内码-可选
        /// </summary>
        public string CustomerNumber;

        /// <summary>
        /// 销售员-可选
        /// </summary>
        public string SalerNumber;

        /// <summary>
        /// 销售组-可选
        /// </summary>
        public string SaleGroupNumber;
    }
}
