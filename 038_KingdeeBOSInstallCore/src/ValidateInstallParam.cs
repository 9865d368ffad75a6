/*
 * Request data for validating a package installation: credentials, package id, master id and
 * signature, machine key, rule strings, and the data centers, host names and web sites to check.
 * ValidateRule and CustomRule each hold several rules in one string separated by ';'. No
 * constructor initializes the arrays, so they stay null until assigned.
 */
using System;
using System.Runtime.Serialization;
using Kingdee.BOS.Package.ProductModel;

namespace Kingdee.BOS.Install.Core
{
    /// <summary>
    /// 安装验证参数
    /// </summary>
    [Serializable()]
    [DataContract()]
    public class ValidateInstallParam
    {
        /// <summary>
        /// The account name and password are serialized with the rest of the request as plain
        /// string members.
        /// </summary>
        [DataMember()]
        public string UserName { get; set; }
        [DataMember()]
        public string Password { get; set; }
        /// <summary>
        /// 安装包ID
        /// </summary>
        [DataMember()]
        public string PkgId { get; set; }
        /// <summary>
        /// 统一编码
        /// </summary>
        [DataMember()]
        public string MasterId { get; set; }
        /// <summary>
        /// 签名
        /// </summary>
        [DataMember()]
        public Signature Signature { get; set; }

        /// <summary>
        /// 安装包验证机器码
        /// </summary>
        [DataMember()]
        public string MachineKey { get; set; }

        /// <summary>
        /// 安装验证规则（"pape_16x;only_cosmic")
        /// </summary>
        [DataMember()]
        public string ValidateRule { get; set; }

        /// <summary>
        /// 安装验证附加规则（如果ValidateRule为都支持则会有相应附加规则  例：ValidateRule为"only_test;pape_16x"时，需要用CustomRule清空规则列表防止其它验证失败) 多规则用;分隔
        /// </summary>
        [DataMember()]
        public string CustomRule { get; set; }

        /// <summary>
        /// 待验证的数据中心ID
        /// </summary>
        [DataMember()]
        public string[] DataCenterIds { get; set; }

        /// <summary>
        /// 本地机器HostNameId列表
        /// </summary>
        [DataMember()]
        public string[] ServerHostNames { get; set; }

        /// <summary>
        /// Web站点集合
        /// </summary>
        [DataMember()]
        public WebSiteItem[] WebSiteItems { get; set; }


    }
}
