using Kingdee.BOS.VersionInfor;
using System;

namespace Kingdee.BOS.BusinessEntity.Lic
{
    /// <summary>
    /// Licence values stay as read in: IsDemo and IsOfficialLic hold "Y" or "N" strings, not bools,
    /// and the dates are strings in the formats described. Timestamp packs a yyyyMMddHHmmss value
    /// into a long, for example 20131126235500.
    /// </summary>
    public class BBCLicInfo
    {
        #region 产品许可信息相关属性

        /// <summary>
        /// K/3Cloud全模块并发用户数 = Y
        /// </summary>
        public int QQDMH { get; set; }

        /// <summary>
        /// K/3Cloud全模块并发用户数 = Y
        /// </summary>
        public int BBCFXMH{ get; set; }

        /// <summary>
        /// K/3Cloud全模块命名用户数 = Y
        /// </summary>
        public int BBCMDMH{ get; set; }

        /// <summary>
        /// 并发用户数 = Y
        /// </summary>
        public int QQDZX{ get; set; }

        /// <summary>
        /// K/3Cloud业务中枢服务器数 = Y
        /// </summary>
        public int BBCYWZX{ get; set; }

        /// <summary>
        ///  =N   允许的值如下所示：Y N
        /// </summary>
        public string IsDemo{ get; set; }

        /// <summary>
        /// 授权开始日期 = XXYY-MM-DD
        /// </summary>
        public string LicBeginDate { get; set;}

        /// <summary>
        /// 授权截至日期 = YY-MM-DD 此处的值为你在线下给客户生成的授权截止日期
        /// </summary>
        public string LicEndDate { get; set; }

        /// <summary>
        /// 软件唯一码
        /// </summary>
        public string SoftwareUniqueCode { get; set; }

        /// <summary>
        /// 签名生成的时间 = 20131126235500
        /// </summary>
        public long Timestamp { get; set; }

        /// <summary>
        /// 以上参数的汇总，然后经过RSA加密后的值。
        /// </summary>
        public string Signature { get; set; }


        /// <summary>
        /// 控制字符串
        /// </summary>
        public string ControlPolicy { get; set; }

        /// <summary>
        /// 控制字符串签名
        /// </summary>
        public string ControlPolicySignature { get; set; }

        /// <summary>
        /// K/3Cloud产品许可类型
        /// </summary>
        public int ProductLicType { get; set; }

        /// <summary>
        /// 样式 K/3Cloud标准版
        /// </summary>
        public int BBC { get; set; }

        /// <summary>
        /// 所有通路模式 仅适用于分销渠道管理（RDS）产品: 【1】包括直销模式 【0】分销商模式
        /// </summary>
        public int AllChannels { get; set; }

        /// <summary>
        /// 全局范围控制字符版本号（目前值为：100），小于76 不建议授权，因为后续产品中的有些功能可能无法使用（例如特定范围控制）	
        /// </summary>
        public int Version { get; set; }

        /// <summary>
        /// V73版本签名值
        /// </summary>
        public string V73Signature { get; set; }

        /// <summary>
        /// 简单订单管理
        /// </summary>
        public int LightOrder { get; set; }

        /// <summary>
        /// 轻量订单管理含流程审核
        /// </summary>
        public int LightOrderFlow { get; set; }

        /// <summary>
        /// 产品版本，把String版本转成枚举Edition
        /// </summary>
        public Edition ProductEdition { get; set; }

        /// <summary>
        /// “Y”正式使用，“N”测试账套
        /// </summary>
        public string IsOfficialLic { get; set; }
        #endregion

        #region 多版本管理专有属性
        /// <summary>
        /// 渠道需求计划
        /// </summary>
        public int ChannelDemandPlan { get; set; }

        /// <summary>
        /// 分销管理
        /// </summary>
        public int DistributionManagement { get; set; }

        /// <summary>
        /// 配置管理
        /// </summary>
        public int AllocationManagement { get; set; }
        #endregion

        /// <summary>
        /// ProductVersion is a decimal, so 8.1 and 9.0 compare numerically, but 9.0 and 9 are equal
        /// values.
        /// </summary>
        public string ProductName { get; set; }

        /// <summary>
        /// 版本信息，8.1 / 9.0
        /// </summary>
        public decimal ProductVersion { get; set; }
    }
}
