using Kingdee.BOS.Core.DynamicForm;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Web.Script.Serialization;

namespace IxbeNo.FIN.Core.Object.IV.GoldenTax
{
    /// <summary>
    /// 作废发票-税控盘接口
    /// </summary>

    public class GTInvalidIV : GTDiskOperation
    {
        /// <summary>
        /// 接口所需参数
        /// </summary>
        public GTInvalidIVDetail sjd { get; set; }
    }

    /// <summary>
    /// 作废发票，接口所需参数
    /// </summary>
    public class GTInvalidIVDetail
    {
        /// <summary>
        /// 发票代码
        /// </summary>
        public string fpdm { get; set; }

        /// <summary>
        /// 发票号码
        /// </summary>
        public string fphm { get; set; }

        /// <summary>
        /// 开票种类(差额，航天......)
        /// </summary>
        public string kpzl { get; set; }
    }

    /// <summary>
    /// 单据基础信息
    /// </summary>
    public class GTOperateBillInfo
    {
        /// <summary>
        /// 单据号码
        /// </summary>
        public string billNo { get; set; }

        /// <summary>
        /// 单据Id
        /// </summary>
        public int billId { get; set; }

        /// <summary>
        /// 发票代码
        /// </summary>
        public string invoiceCode { get; set; }

        /// <summary>
        /// 发票号码
        /// </summary>
        public string invoiceNumber { get; set; }

        /// <summary>
        /// 源发票代码
        /// </summary>
        public string srcInvoiceCode { get; set; }

        /// <summary>
        /// 源发票号码
        /// </summary>
        public string srcInvoiceNumber { get; set; }

        /// <summary>
        /// 源发票唯一流水号
        /// </summary>
        public string srcSerialNumber { get; set; }

        /// <summary>
        /// 发票唯一流水号
        /// </summary>
        public string serialNumber { get; set; }
    }

    /// <summary>
    /// 打印发票
    /// </summary>
    public class GTPrintIV : GTDiskOperation
    {
        /// <summary>
        /// 接口所需参数
        /// </summary>
        public GTPrintIVDetail sjd { get; set; }
    }

    /// <summary>
    /// 打印发票，接口所需参数
    /// </summary>
    public class GTPrintIVDetail
    {
        /// <summary>
        /// 发票代码
        /// </summary>
        public string fpdm { get; set; }

        /// <summary>
        /// 发票号码
        /// </summary>
        public string fphm { get; set; }

        /// <summary>
        /// 开票种类(差额，航天......)
        /// </summary>
        public string kpzl { get; set; }

        /// <summary>
        /// 有无边框
        /// 0-无边框
        /// 1-有边框
        /// </summary>
        public string ylbz { get; set; }
    }

    /// <summary>
    /// 发票查验-查验本地发票明细
    /// </summary>
    public class GTQueryIVResult
    {
        /// <summary>
        /// 响应码
        /// </summary>
        public string errcode { get; set; }

        /// <summary>
        /// 响应描述
        /// </summary>
        public string description { get; set; }

        /// <summary>
        /// 发票基本信息
        /// </summary>
        public GTQueryIVData sjd { get; set; }
    }

    /// <summary>
    /// 发票基本信息
    /// </summary>
    [JsonObject(MemberSerialization.OptOut)]
    public class GTQueryIVData
    {
        /// <summary>
        /// 结算组织(云星空用参数)
        /// </summary>
        [NonSerialized, ScriptIgnore]
        [JsonIgnore]
        public string settleOrgId;

        /// <summary>
        /// 供应商Id(云星空用参数)
        /// </summary>
        [NonSerialized, ScriptIgnore]
        [JsonIgnore]
        public string supplierId;
        
        /// <summary>
        /// 发票类型(云星空用参数)
        /// </summary>
        [NonSerialized, ScriptIgnore]
        [JsonIgnore]
        public string invoiceType;

        /// <summary>
        /// 币别ID(云星空用参数)
        /// </summary>
        [NonSerialized, ScriptIgnore]
        [JsonIgnore]
        public int currencyID = 0;

        /// <summary>
        /// 发票种类
        /// </summary>
        public string kpzl { get; set; }

        /// <summary>
        /// 发票代码
        /// </summary>
        public string fpdm { get; set; }

        /// <summary>
        /// 发票号码
        /// </summary>
        public string fphm { get; set; }

        /// <summary>
        /// 单据号码
        /// </summary>
        public string ddh { get; set; }

        /// <summary>
        /// 开票日期
        /// </summary>
        public string kprq { get; set; }

        /// <summary>
        /// 合计不含税金额
        /// </summary>
        public string hjbhsje { get; set; }

        /// <summary>
        /// 合计税额
        /// </summary>
        public string kphjse { get; set; }

        /// <summary>
        /// 价税合计金额
        /// </summary>
        public string jshjje { get; set; }

        /// <summary>
        /// 源发票代码
        /// </summary>
        public string yfpdm { get; set; }

        /// <summary>
        /// 源发票号码
        /// </summary>
        public string yfphm { get; set; }

        /// <summary>
        /// 销货方纳税人识别号
        /// </summary>
        public string xhf_nsrsbh { get; set; }

        /// <summary>
        /// 销货方名称
        /// </summary>
        public string xhf_mc { get; set; }

        /// <summary>
        /// 销货方地址电话
        /// </summary>
        public string xhf_dzdh { get; set; }

        /// <summary>
        /// 销货方银行账号
        /// </summary>
        public string xhf_yhzh { get; set; }

        /// <summary>
        /// 购货方纳税人识别号
        /// </summary>
        public string ghf_nsrsbh { get; set; }

        /// <summary>
        /// 购货方名称
        /// </summary>
        public string ghf_mc { get; set; }

        /// <summary>
        /// 购货方手机移动电话（主要用于向其自动发送发票提醒消息）
        /// </summary>
        public string ghf_sj { get; set; }

        /// <summary>
        /// 购货方电子邮箱地址
        /// </summary>
        public string ghf_email { get; set; }

        /// <summary>
        /// 是否展示购买方银行账号：Y-是;N-否
        /// </summary>
        public string sfzsgmfyhzh { get; set; }

        /// <summary>
        /// 是否展示销售方银行账号：Y-是;N-否
        /// </summary>
        public string sfzsxsfyhzh { get; set; }

        /// <summary>
        /// 购货方微信openid
        /// </summary>
        public string ghf_openid { get; set; }

        /// <summary>
        /// 购货方地址电话
        /// </summary>
        public string ghf_dzdh { get; set; }

        /// <summary>
        /// 购货方银行账号
        /// </summary>
        public string ghf_yhzh { get; set; }

        /// <summary>
        /// 含税标志
        /// y-含税
        /// n-不含税
        /// </summary>
        public string hsbz { get; set; }

        /// <summary>
        /// 电子打印标志
        /// y-电子打印
        /// n-纸质打印
        /// </summary>
        public string dybz { get; set; }

        /// <summary>
        /// 作废标志
        /// y-作废标志
        /// n-正常
        /// </summary>
        public string zfbz { get; set; }

        /// <summary>
        /// 清单标志
        /// y-清单
        /// n-明细
        /// </summary>
        public string qdbz { get; set; }

        /// <summary>
        /// 发票报送状态
        /// y-已报送
        /// n-未报送
        /// </summary>
        public string bszt { get; set; }

        /// <summary>
        /// 开票员
        /// </summary>
        public string kpy { get; set; }

        /// <summary>
        /// 开票员身份证号
        /// </summary>
        public string kpyid { get; set; }

        /// <summary>
        /// 收款员
        /// </summary>
        public string sky { get; set; }

        /// <summary>
        /// 复核人
        /// </summary>
        public string fhr { get; set; }

        /// <summary>
        /// 备注
        /// </summary>
        public string bz { get; set; }

        /// <summary>
        /// 报文关联文件URL字段
        /// </summary>
        public string pdf_url { get; set; }

        /// <summary>
        /// 开票类型
        /// 0-蓝字发票
        /// 1-红字发票
        /// </summary>
        public string kplx { get; set; }

        /// <summary>
        /// 发票请求唯一流水号
        /// </summary>
        public string fpqqlsh { get; set; }

        /// <summary>
        /// 发票种类
        /// </summary>
        public string fpzl { get; set; }

        /// <summary>
        /// 发票卡包url
        /// </summary>
        public string kabao_url { get; set; }

        /// <summary>
        /// 防伪码
        /// </summary>
        public string fwm { get; set; }

        /// <summary>
        /// 校验码
        /// </summary>
        public string checkcode { get; set; }

        /// <summary>
        /// 发票明细列表
        /// </summary>
        public List<GTInvoiceItem> items { get; set; }

        /// <summary>
        /// (差额)特定要素类型代码
        /// </summary>
        public string tdyslxDm { get; set; }

        /// <summary>
        /// (差额)农产品收购发票具体类型
        /// </summary>
        public string ncpsgzjlx { get; set; }

        /// <summary>
        /// (差额)差额征税类型
        /// </summary>
        public string cezslxDm { get; set; }

        /// <summary>
        /// (差额)扣除额
        /// </summary>
        public string kce { get; set; }

        /// <summary>
        /// (差额)差额项目明细列表
        /// </summary>
        public List<GTIVCEPZMXINFO> cepzmxList { get; set; }

        /// <summary>
        /// (差额)建筑服务信息
        /// </summary>
        public GTIVJZFWINFO jzfwTdys { get; set; }

        /// <summary>
        /// (差额)不动产租赁信息
        /// </summary>
        public GTIVBDCZNINFO bdczyTdys { get; set; }

        /// <summary>
        /// (差额)不动产销售信息
        /// </summary>
        public GTIVBDCXSINFO bdcTdys { get; set; }

        /// <summary>
        /// (差额)货物运输服务信息
        /// </summary>
        public List<GTIVHWYSINFO> hwysfwdzfpmxbList { get; set; }

        /// <summary>
        /// 旅客运输服务信息
        /// </summary>
        public List<GTIVLKYSINFO> lkysList { get; set; }
    }

    /// <summary>
    /// 供应商移动端小诺同步发票基本信息
    /// </summary>
    public class GTReceiveInvoiceFromMobileInfo
    {
        /// <summary>
        /// 参数
        /// </summary>
        public GTReceiveInvoiceFromMobileCustomPara customParam { get; set; }

        /// <summary>
        /// 发票基本信息列表
        /// </summary>
        public List<GTReceiveInvoiceFromMobileInfoInvoice> data { get; set; }
    }

    /// <summary>
    /// 同步发票基本信息参数
    /// </summary>
    public class GTReceiveInvoiceFromMobileCustomPara
    {
        /// <summary>
        /// 组织Id
        /// </summary>
        public string orgId { get; set; }
    }

    /// <summary>
    /// 供应商移动端同步过来的发票基本信息(合计数必须保证各个组成单元相加正确)
    /// </summary>
    [JsonObject(MemberSerialization.OptOut)]
    public class GTReceiveInvoiceFromMobileInfoInvoice
    {
        /// <summary>
        /// 源组织id
        /// </summary>
        [NonSerialized, ScriptIgnore]
        [JsonIgnore]
        public string sourceOrgId;

        /// <summary>
        /// 发票种类
        /// </summary>
        public string kpzl { get; set; }

        /// <summary>
        /// 发票代码
        /// </summary>
        public string fpdm { get; set; }

        /// <summary>
        /// 发票号码
        /// </summary>
        public string fphm { get; set; }

        /// <summary>
        /// 单据号码
        /// </summary>
        public string ddh { get; set; }

        /// <summary>
        /// 开票日期
        /// </summary>
        public string kprq { get; set; }

        /// <summary>
        /// 合计不含税金额
        /// </summary>
        public string hjbhsje { get; set; }

        /// <summary>
        /// 合计税额
        /// </summary>
        public string kphjse { get; set; }

        /// <summary>
        /// 价税合计金额
        /// </summary>
        public string jshjje { get; set; }

        /// <summary>
        /// 源发票代码
        /// </summary>
        public string yfpdm { get; set; }

        /// <summary>
        /// 源发票号码
        /// </summary>
        public string yfphm { get; set; }

        /// <summary>
        /// 销货方纳税人识别号
        /// </summary>
        public string xhf_nsrsbh { get; set; }

        /// <summary>
        /// 销货方名称
        /// </summary>
        public string xhf_mc { get; set; }

        /// <summary>
        /// 销货方地址电话
        /// </summary>
        public string xhf_dzdh { get; set; }

        /// <summary>
        /// 销货方银行账号
        /// </summary>
        public string xhf_yhzh { get; set; }

        /// <summary>
        /// 购货方纳税人识别号
        /// </summary>
        public string ghf_nsrsbh { get; set; }

        /// <summary>
        /// 购货方名称
        /// </summary>
        public string ghf_mc { get; set; }

        /// <summary>
        /// 购货方手机移动电话
        /// </summary>
        public string ghf_sj { get; set; }

        /// <summary>
        /// 购货方微信openid
        /// </summary>
        public string ghf_openid { get; set; }

        /// <summary>
        /// 购货方地址电话
        /// </summary>
        public string ghf_dzdh { get; set; }

        /// <summary>
        /// 购货方银行账号
        /// </summary>
        public string ghf_yhzh { get; set; }

        /// <summary>
        /// 含税标志
        /// y-含税
        /// n-不含税
        /// </summary>
        public string hsbz { get; set; }

        /// <summary>
        /// 电子打印标志
        /// y-电子打印
        /// n-纸质打印
        /// </summary>
        public string dybz { get; set; }

        /// <summary>
        /// 作废标志
        /// y-作废标志
        /// n-正常
        /// </summary>
        public string zfbz { get; set; }

        /// <summary>
        /// 清单标志
        /// y-清单
        /// n-明细
        /// </summary>
        public string qdbz { get; set; }

        /// <summary>
        /// 发票报送状态
        /// y-已报送
        /// n-未报送
        /// </summary>
        public string bszt { get; set; }

        /// <summary>
        /// 开票员
        /// </summary>
        public string kpy { get; set; }

        /// <summary>
        /// 开票员身份证号
        /// </summary>
        public string kpyid { get; set; }

        /// <summary>
        /// 收款员
        /// </summary>
        public string sky { get; set; }

        /// <summary>
        /// 复核人
        /// </summary>
        public string fhr { get; set; }

        /// <summary>
        /// 备注
        /// </summary>
        public string bz { get; set; }

        /// <summary>
        /// 报文关联文件URL字段
        /// </summary>
        public string pdf_url { get; set; }

        /// <summary>
        /// 开票类型
        /// 0-蓝字发票
        /// 1-红字发票
        /// </summary>
        public string kplx { get; set; }

        /// <summary>
        /// 发票请求唯一流水号
        /// </summary>
        public string fpqqlsh { get; set; }

        /// <summary>
        /// 发票种类
        /// </summary>
        public string fpzl { get; set; }

        /// <summary>
        /// 发票卡包url
        /// </summary>
        public string kabao_url { get; set; }

        /// <summary>
        /// 防伪码
        /// </summary>
        public string fwm { get; set; }

        /// <summary>
        /// 校验码
        /// </summary>
        public string checkcode { get; set; }

        /// <summary>
        /// 中间库代理标记
        /// </summary>
        public string proxyMark { get; set; }

        /// <summary>
        /// 中间库发票状态
        /// </summary>
        public string fstatus { get; set; }

        /// <summary>
        /// 中间库发票类型(小诺中间库用)
        /// </summary>
        public string type { get; set; }

        /// <summary>
        /// 是否勾选
        /// y-是
        /// n-否
        /// </summary>
        public string sf_gx { get; set; }

        /// <summary>
        /// 勾选时间
        /// </summary>
        public string gx_sj { get; set; }

        /// <summary>
        /// 是否勾选认证
        /// y-是
        /// n-否
        /// </summary>
        public string sf_gxrz { get; set; }

        /// <summary>
        /// 勾选认证时间
        /// </summary>
        public string gx_rzsj { get; set; }

        /// <summary>
        /// 是否扫描认证
        /// y-是
        /// n-否
        /// </summary>
        public string sf_smrz { get; set; }

        /// <summary>
        /// 扫描认证时间
        /// </summary>
        public string sm_rzsj { get; set; }

        /// <summary>
        /// 查验状态
        /// </summary>
        public string checkStatus { get; set; }

        /// <summary>
        /// 收票方式(云星空新增)
        /// </summary>
        public string AlleTra_GenerateType { get; set; }

        /// <summary>
        /// 发票明细列表
        /// </summary>
        public List<GTReceiveInvoiceFromMobileInfoInvoiceItem> items { get; set; }
    }

    /// <summary>
    /// 发票明细
    /// </summary>
    public class GTReceiveInvoiceFromMobileInfoInvoiceItem
    {
        /// <summary>
        /// Line fields below are strings as received, not parsed numbers, so totals on the parent
        /// invoice are only as consistent as the sender made them. The class note on the parent
        /// asks that header sums equal the sum of these parts.
        /// </summary>
        public string xmmc { get; set; }

        public string xmdw { get; set; }

        public string ggxh { get; set; }

        public string xmsl { get; set; }

        public string xmdj { get; set; }

        /// <summary>
        /// 不含税金额
        /// </summary>
        public string xmje { get; set; }

        /// <summary>
        /// Rate and tax arrive as text. Any arithmetic against xmje must parse them first and deal
        /// with an empty or missing value.
        /// </summary>
        public string sl { get; set; }

        public string se { get; set; }

        /// <summary>
        /// Per-line tax-inclusive flag, separate from the invoice-level hsbz. Code reading amounts
        /// should check which one applies.
        /// </summary>
        public string hsbz { get; set; }

        public string spbm { get; set; }

        /// <summary>
        /// Spare fields carried through unchanged. No shown code gives them a meaning.
        /// </summary>
        public string byzd1 { get; set; }

        public string byzd2 { get; set; }

        public string byzd3 { get; set; }
    }

    /// <summary>
    /// 返回供应商移动端传递过来的结果信息
    /// </summary>
    public class GTReceiveInvoiceFromMobileResult
    {
        /// <summary>
        /// 响应码
        /// </summary>
        public string errCode { get; set; }

        /// <summary>
        /// 批量结果描述
        /// </summary>
        public string description { get; set; }

        /// <summary>
        /// 批量发票返回结果
        /// </summary>
        public List<GTReceiveInvoiceFromMobileResultItem> items { get; set; }
    }

    /// <summary>
    /// Holds one invoice's outcome inside a batch reply. It has no parameterless constructor, so a
    /// deserializer has to bind the four constructor arguments by name.
    /// </summary>
    public class GTReceiveInvoiceFromMobileResultItem
    {
        /// <summary>
        /// 单张发票的处理结果
        /// </summary>
        /// <param name="ivNumber">发票号码</param>
        /// <param name="isSuccess">是否成功</param>
        /// <param name="description">结果描述</param>
        /// <param name="SPDBillNo">发票单据号码</param>
        public GTReceiveInvoiceFromMobileResultItem(string ivNumber, bool isSuccess, string description, string SPDBillNo)
        {
            // The constructor argument names differ from the property names (ivNumber,
            // description, SPDBillNo). Renaming either side can break binding when this is
            // deserialized.
            this.InvoiceNumber = ivNumber;
            this.isSuccess = isSuccess;
            this.itemDescription = description;
            this.SPDNumber = SPDBillNo;
        }

        /// <summary>
        /// 发票号码
        /// </summary>
        public string InvoiceNumber { get; set; }

        /// <summary>
        /// 发票单据号码(云星空新增)
        /// </summary>
        public string SPDNumber { get; set; }

        /// <summary>
        /// 是否成功/失败
        /// </summary>
        public bool isSuccess { get; set; }

        /// <summary>
        /// Carries the per-invoice message. The batch-level message is description on
        /// GTReceiveInvoiceFromMobileResult.
        /// </summary>
        public string itemDescription { get; set; }
    }

    /// <summary>
    /// 移动端发票查验参数
    /// </summary>
    public class GTReceiveInvoicePara : GTReceiveInvoiceBase
    {
        /// <summary>
        /// 查验发票基本参数
        /// </summary>
        public GTReceiveInvoiceParaData data { get; set; }
    }

    /// <summary>
    /// 移动端发票查验基本参数
    /// </summary>
    public class GTReceiveInvoiceParaData
    {
        /// <summary>
        /// 发票类型
        /// </summary>
        public string fplx { get; set; }

        /// <summary>
        /// 发票号码
        /// </summary>
        public string fphm { get; set; }

        /// <summary>
        /// 发票代码
        /// </summary>
        public string fpdm { get; set; }

        /// <summary>
        /// 开票开始日期
        /// </summary>
        public string rq_q { get; set; }

        /// <summary>
        /// 开票结束日期
        /// </summary>
        public string rq_z { get; set; }

        /// <summary>
        /// 是否认证
        /// y-已认证
        /// n-未认证
        /// </summary>
        public string rzzt { get; set; } //n-未认证, y-认证

        /// <summary>
        /// 发票状态
        /// y-正常
        /// n-作废
        /// </summary>
        public string fpzt { get; set; } //n-作废, y-正常

        /// <summary>
        /// 销方识别号
        /// </summary>
        public string xfsbh { get; set; }
    }

    /// <summary>
    /// 移动端发票查验结果
    /// </summary>
    public class GTReceiveInvoiceResult : GTBaseResult
    {
        /// <summary>
        /// 发票信息列表
        /// </summary>
        public List<GTReceiveInvoiceResultItem> invoice { get; set; }

        /// <summary>
        /// Summary values come back as strings and are passed on without being parsed here.
        /// </summary>
        public string totalMoney { get; set; }

        /// <summary>
        /// Count of invoices returned, kept as text like the other summary fields.
        /// </summary>
        public string copies { get; set; }

        /// <summary>
        /// Start and end dates are echoed back as strings. Their format is whatever the service
        /// sends.
        /// </summary>
        public string startDate { get; set; }

        public string endDate { get; set; }
    }

    /// <summary>
    /// 移动端查验发票结果
    /// </summary>
    public class GTReceiveInvoiceResultItem
    {
        /// <summary>
        /// 发票代码
        /// </summary>
        public string fpdm { get; set; }

        /// <summary>
        /// 发票号码
        /// </summary>
        public string fphm { get; set; }

        /// <summary>
        /// 开票日期
        /// </summary>
        public string kprq { get; set; }

        /// <summary>
        /// 销方名称
        /// </summary>
        public string xhf_mc { get; set; }

        /// <summary>
        /// 价税合计金额
        /// </summary>
        public string jshj { get; set; }

        /// <summary>
        /// 合计税额
        /// </summary>
        public string se { get; set; }

        /// <summary>
        /// 发票状态
        /// y-正常
        /// n-作废
        /// </summary>
        public string fpzt { get; set; } //n-作废, y-正常

        /// <summary>
        /// 是否勾选
        /// </summary>
        public string sf_gx { get; set; } // 是否勾选

        /// <summary>
        /// 勾选时间
        /// </summary>
        public string gx_sj { get; set; } // 勾选时间

        /// <summary>
        /// 是否勾选认证
        /// </summary>
        public string sf_gxrz { get; set; } // 是否 勾选认证

        /// <summary>
        /// 勾选认证时间
        /// </summary>
        public string gx_rzsj { get; set; } // 勾选认证时间

        /// <summary>
        /// 是否扫描认证
        /// </summary>
        public string sf_smrz { get; set; } // 是否扫描认证

        /// <summary>
        /// 扫描认证时间
        /// </summary>
        public string sm_rzsj { get; set; } // 扫描认证时间

        /// <summary>
        /// 销方识别号
        /// </summary>
        public string xhf_nsrsbh { get; set; }

        /// <summary>
        /// 认证人所属单位(适用于鉴证营业执照认证方式)
        /// 注：当发票的认证人证件类型为"9-营业执照"时,"认证人所属单位"返回报文中的"认证人营业执照统一社会信用代码".
        ///    当发票的认证人证件类型为其他类型(10-政务服务平台统一身份认证令牌;1-居民身份证;2-港澳台居民居住证;3-护照;4-港澳台居民来往通行证;5-海外人士中国永久居留身份证;A-单位专用证件)时
        ///    返回报文该字段为发票认证时的认证人单位(认证人的单位信息).
        /// </summary>
        public string taxbelong { get; set; }

        /// <summary>
        /// 购方名称
        /// </summary>
        public string ghf_mc { get; set; }

        /// <summary>
        /// 购方税号
        /// </summary>
        public string ghf_nsrsbh { get; set; }
    }

    /// <summary>
    /// 返回给父窗口的一些参数
    /// </summary>
    public class GTReceiveInvoiceResultForParentWindow
    {
        /// <summary>
        /// 状态
        /// </summary>
        public bool isSuccess { get; set; }

        /// <summary>
        /// 中间库发票Ids
        /// </summary>
        public List<string> savedSPDid { get; set; }

        /// <summary>
        /// 返回的结果信息
        /// </summary>
        public OperateResultCollection operateResults { get; set; }

        /// <summary>
        /// 保存后需要查验的发票
        /// </summary>
        public List<GTExamineInvoicePara> invoicesToExamine { get; set; }

        /// <summary>
        /// 用于查验的组织，有时候并不等于收票方的所操作的组织
        /// </summary>
        public int orgId { get; set; }
    }


    /// <summary>
    /// 无税盘发票查询-入参
    /// </summary>
    public class ReceiveInvoiceNoTaxDiskRequest
    {
        /// <summary>
        /// 数据起始位置
        /// </summary>
        /// <remarks>控制查询的数据位置</remarks>
        public int dataFromIndex { get; set; } = 0;

        /// <summary>
        /// 流水号
        /// </summary>
        /// <remarks>确保唯一性，不重复</remarks>
        public string serialNo { get; set; }

        /// <summary>
        /// 查询条件体
        /// </summary>
        public ReceiveInvoiceNoTaxDiskRequestParam searchOpt { get; set; }
    }

    /// <summary>
    /// 无税盘发票查询-入参-查询条件参数
    /// </summary>
    public class ReceiveInvoiceNoTaxDiskRequestParam
    {
        /// <summary>
        /// 查询开始时间
        /// </summary>
        public string startTime { get; set; }

        /// <summary>
        /// 查询结束时间
        /// </summary>
        public string endTime { get; set; }

        /// <summary>
        /// 	认证标识
        /// </summary>
        public string authenticateFlags { get; set; }

        /// <summary>
        /// 发票代码
        /// </summary>
        public string invoiceCode { get; set; }

        /// <summary>
        /// 发票号码
        /// </summary>
        public string invoiceNo { get; set; }

        /// <summary>
        /// 发票种类
        /// </summary>
        public string invoiceType { get; set; }

        /// <summary>
        /// 发票状态
        /// </summary>
        public string invoiceStatus { get; set; }
    }

    /// <summary>
    /// 无税盘发票查询-出参
    /// </summary>
    public class ReceiveInvoiceNoTaxDiskResult
    {
        /// <summary>
        /// 响应码
        /// </summary>
        public string errcode { get; set; }

        /// <summary>
        /// 响应描述
        /// </summary>
        public string description { get; set; }

        /// <summary>
        /// 原流水号
        /// </summary>
        public string serialNo { get; set; }

        /// <summary>
        /// 本次数据已返回完
        /// </summary>
        public bool endFlag { get; set; }

        /// <summary>
        /// 下一个查询起始位置
        /// </summary>
        public int nextDataFromIndex { get; set; }

        /// <summary>
        /// 发票查询结果
        /// </summary>
        public List<ReceiveInvoiceNoTaxDiskResultItem> data { get; set; }
    }

    /// <summary>
    /// 无税盘发票查询-出参-发票明细信息
    /// </summary>
    public class ReceiveInvoiceNoTaxDiskResultItem
    {
        /// <summary>
        /// 发票代码
        /// </summary>
        public string invoiceCode { get; set; }

        /// <summary>
        /// 发票号码
        /// </summary>
        public string invoiceNo { get; set; }

        /// <summary>
        /// 开票日期
        /// </summary>
        public string invoiceDate { get; set; }

        /// <summary>
        /// 销方企业名称
        /// </summary>
        public string salerName { get; set; }

        /// <summary>
        /// 价税合计
        /// </summary>
        public string invoiceAmount { get; set; }

        /// <summary>
        /// 合计税额
        /// </summary>
        public string totalTaxAmount { get; set; }

        /// <summary>
        /// 发票状态
        /// </summary>
        public string invoiceStatus { get; set; }

        /// <summary>
        /// 勾选状态
        /// </summary>
        /// <remarks>1-已勾选，0-未勾选，2-勾选中</remarks>
        public string checkFlag { get; set; }

        /// <summary>
        /// 勾选时间
        /// </summary>
        public string selectTime { get; set; }

        /// <summary>
        /// 抵扣状态
        /// </summary>
        public string checkAuthenticateFlag { get; set; }

        /// <summary>
        /// 抵扣时间
        /// </summary>
        public string selectAuthenticateTime { get; set; }

        /// <summary>
        /// 确认状态
        /// </summary>
        public string scanAuthenticateFlag { get; set; }

        /// <summary>
        /// 确认时间
        /// </summary>
        public string scanAuthenticateTime { get; set; }

        /// <summary>
        /// 销方纳税人识别号(税号)
        /// </summary>
        public string salerTaxNo { get; set; }

        /// <summary>
        /// 税款所属期
        /// </summary>
        public string taxPeriod { get; set; }

        /// <summary>
        /// 购方企业名称
        /// </summary>
        public string buyerName { get; set; }

        /// <summary>
        /// 购买方纳税人识别号(税号)
        /// </summary>
        public string buyerTaxNo { get; set; }
    }
}
