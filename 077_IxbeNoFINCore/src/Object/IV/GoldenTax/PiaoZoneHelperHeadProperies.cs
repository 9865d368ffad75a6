using System;
using System.Collections.Generic;

namespace IxbeNo.FIN.Core.Object.IV.GoldenTax
{
    /// <summary>
    /// Identifies the upload link to delete by the same self-assigned billNumber used when it was
    /// created, so both calls must use the same value.
    /// </summary>
    public class DeletePiaoZoneInvoiceLinkInfoPara
    {
        /// <summary>
        /// 票据单号，自定义
        /// </summary>
        public string billNumber { get; set; }
    }

    /// <summary>
    /// 飘者助手接口回调-简要数据
    /// </summary>
    public class PiaoZoneHelperReturnSimpleData
    {
        /// <summary>
        /// 合计不含税金额
        /// </summary>
        public string invoicesAmount { get; set; }

        /// <summary>
        /// 合计税额
        /// </summary>
        public string invoicesTaxAmount { get; set; }

        /// <summary>
        /// 发票数据
        /// </summary>
        public List<PiaoZoneHelperReturnSimpleDataItem> invoiceData { get; set; } = null;
    }

    /// <summary>
    /// One entry in the helper callback. The amounts are strings, and amount plus taxAmount is
    /// expected to equal totalAmount only as far as the sender keeps it so. For example 100.00 +
    /// 13.00 gives 113.00.
    /// </summary>
    public class PiaoZoneHelperReturnSimpleDataItem
    {
        /// <summary>
        /// 报销状态，0：未知1：已报销
        /// </summary>
        public string expenseStatus { get; set; }

        /// <summary>
        /// 票据唯一标识码
        /// </summary>
        public string serialNo { get; set; }

        /// <summary>
        /// 发票种类
        /// </summary>
        public string invoiceType { get; set; }

        /// <summary>
        /// 发票代码
        /// </summary>
        public string invoiceCode { get; set; }

        /// <summary>
        /// 发票号码
        /// </summary>
        public string invoiceNo { get; set; }

        /// <summary>
        /// 不含税金额
        /// </summary>
        public string amount { get; set; }

        /// <summary>
        /// 价税合计
        /// </summary>
        public string totalAmount { get; set; }

        /// <summary>
        /// 税额
        /// </summary>
        public string taxAmount { get; set; }
        
        /// <summary>
        /// 销方企业名称
        /// </summary>
        public string sallerName { get; set; }

        /// <summary>
        /// 销售方税号
        /// </summary>
        public string sallerTaxNo { get; set; }
    }

    /// <summary>
    /// 发票上传链接接口所需参数
    /// </summary>
    public class PiaoZoneHelperUrlPara
    {
        /// <summary>
        /// 时间戳
        /// </summary>
        public string timestamp { get; set; }

        /// <summary>
        /// 客户端ID
        /// </summary>
        public string client_id { get; set; }

        /// <summary>
        /// 企业纳税人识别号（税号）
        /// </summary>
        public string tin { get; set; }

        /// <summary>
        /// 签名
        /// </summary>
        public string sign { get; set; }

        /// <summary>
        /// 企业ID
        /// </summary>
        public string eid { get; set; }

        /// <summary>
        /// 随机数
        /// </summary>
        public string random { get; set; }

        /// <summary>
        /// 票据编号
        /// </summary>
        public string billNumber { get; set; }

        /// <summary>
        /// 票据类型
        /// </summary>
        public int encType { get; set; } = 0;
    }

    /// <summary>
    /// 查询发票验真详情
    /// </summary>
    public class QueryPiaoZoneCompleteInvoiceDataPara
    {
        /// <summary>
        /// 票据唯一标识码
        /// </summary>
        public string serialNo { get; set; }
    }

    /// <summary>
    /// 查询发票验真详情-结果
    /// </summary>
    public class QueryPiaoZoneCompleteInvoiceDataResult
    {
        /// <summary>
        /// 响应码
        /// </summary>
        public string errcode { get; set; }

        /// <summary>
        /// 描述
        /// </summary>
        public string description { get; set; }

        /// <summary>
        /// 票据数据
        /// </summary>
        public List<QueryPiaoZoneCompleteInvoiceDataResultItem> data { get; set; } = null;
    }

    /// <summary>
    /// 查询发票验真详情-结果item
    /// </summary>
    public class QueryPiaoZoneCompleteInvoiceDataResultItem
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
        /// 报关单号码
        /// </summary>
        public string customDeclarationNo { get; set; }

        /// <summary>
        /// 开票日期
        /// </summary>
        public string invoiceDate { get; set; }

        /// <summary>
        /// 开票金额
        /// </summary>
        public string invoiceMoney { get; set; }

        /// <summary>
        /// 校验码
        /// </summary>
        public string checkCode { get; set; }

        /// <summary>
        /// 销方企业名称
        /// </summary>
        public string salerName { get; set; }

        /// <summary>
        /// 销售方纳税人识别号
        /// </summary>
        public string salerTaxNo { get; set; }

        /// <summary>
        /// 销售方地址电话
        /// </summary>
        public string salerAddressPhone { get; set; }

        /// <summary>
        /// 销售方银行账号
        /// </summary>
        public string salerAccount { get; set; }

        /// <summary>
        /// 票据唯一标识码
        /// </summary>
        public string serialNo { get; set; }

        /// <summary>
        /// 购方企业名称
        /// </summary>
        public string buyerName { get; set; }

        /// <summary>
        /// 购买方纳税人识别号
        /// </summary>
        public string buyerTaxNo { get; set; }

        /// <summary>
        /// 部门名称
        /// </summary>
        public string deptName { get; set; }

        /// <summary>
        /// 部门税号
        /// </summary>
        public string deptTaxNo { get; set; }

        /// <summary>
        /// 二级部门名称
        /// </summary>
        public string secondDeptName { get; set; }

        /// <summary>
        /// 二级部门税号
        /// </summary>
        public string secondDeptTaxNo { get; set; }

        /// <summary>
        /// 购方地址电话
        /// </summary>
        public string buyerAddressPhone { get; set; }

        /// <summary>
        /// 购方银行账号
        /// </summary>
        public string buyerAccount { get; set; }

        /// <summary>
        /// 不含税金额
        /// </summary>
        public string amount { get; set; }

        /// <summary>
        /// 发票金额
        /// </summary>
        public string invoiceAmount { get; set; }

        /// <summary>
        /// 合计增值税
        /// </summary>
        public string totalTaxAmount { get; set; }

        /// <summary>
        /// 税额
        /// </summary>
        public string taxAmount { get; set; }

        /// <summary>
        /// 价税合计
        /// </summary>
        public string totalAmount { get; set; }

        /// <summary>
        /// 大写价税合计
        /// </summary>
        public string totalAmountCn { get; set; }

        /// <summary>
        /// 备注
        /// </summary>
        public string remark { get; set; }

        /// <summary>
        /// 发票机号
        /// </summary>
        public string machineNo { get; set; }

        /// <summary>
        /// 0正常，1查询异常，2作废
        /// </summary>
        public string cancelMark { get; set; }

        /// <summary>
        /// 0正常 1代他人开具 空的视为正常
        /// </summary>
        public string proxyMark { get; set; }

        /// <summary>
        /// 快照URL
        /// </summary>
        public string snapshotUrl { get; set; }

        /// <summary>
        /// 文件下载地址URL
        /// </summary>
        public string downloadUrl { get; set; }

        /// <summary>
        /// 发票类型
        /// </summary>
        public string invoiceType { get; set; }

        /// <summary>
        /// 红冲状态，0 正常， 1 已红冲， 2 已开红字发票信息表， 3 已开具红字增值税专用发票
        /// </summary>
        public string invoiceStatus { get; set; }

        /// <summary>
        /// 报销状态，0 未知，1 已报销
        /// </summary>
        public string expenseStatus { get; set; }

        /// <summary>
        /// 开票人
        /// </summary>
        public string drawer { get; set; }

        /// <summary>
        /// 复核人
        /// </summary>
        public string reviewer { get; set; }

        /// <summary>
        /// 收款人
        /// </summary>
        public string payee { get; set; }

        /// <summary>
        /// 勾选状态，未勾选：0，已勾选：1, 勾选中：2
        /// </summary>
        public string checkFlag { get; set; }

        /// <summary>
        /// 勾选时间
        /// </summary>
        public string checkTime { get; set; }

        /// <summary>
        /// 抵扣状态，未抵扣：0，已抵扣：1
        /// </summary>
        public string authenticateFlag { get; set; }

        /// <summary>
        /// 抵扣时间
        /// </summary>
        public string authenticateTime { get; set; }

        /// <summary>
        /// 勾选记录的时间
        /// </summary>
        public string selectTime { get; set; }

        /// <summary>
        /// 勾选抵扣时间
        /// </summary>
        public string selectAuthenticateTime { get; set; }

        /// <summary>
        /// 扫描抵扣时间
        /// </summary>
        public string scanAuthenticateTime { get; set; }

        /// <summary>
        /// 查验状态
        /// </summary>
        public string checkStatus { get; set; }

        /// <summary>
        /// 乘车人姓名
        /// </summary>
        public string passengerName { get; set; }

        /// <summary>
        /// 旅客姓名
        /// </summary>
        public string customerName { get; set; }

        /// <summary>
        /// 税率
        /// </summary>
        public string taxRate { get; set; }

        /// <summary>
        /// 航空运输电子客票行程单：机场建设费
        /// </summary>
        public string airportConstructionFee { get; set; }

        /// <summary>
        /// 保险费
        /// </summary>
        public string insurancePremium { get; set; }

        /// <summary>
        /// 上车时间
        /// </summary>
        public string timeGetOn { get; set; }

        /// <summary>
        /// 下车时间
        /// </summary>
        public string timeGetOff { get; set; }

        /// <summary>
        /// 里程数
        /// </summary>
        public string mileage { get; set; }

        /// <summary>
        /// 上车地点
        /// </summary>
        public string place { get; set; }

        /// <summary>
        /// 列车车次
        /// </summary>
        public string trainNum { get; set; }

        /// <summary>
        /// 乘车站
        /// </summary>
        public string stationGetOn { get; set; }

        /// <summary>
        /// 到达站
        /// </summary>
        public string stationGetOff { get; set; }

        /// <summary>
        /// 出发站
        /// </summary>
        public string placeOfDeparture { get; set; }

        /// <summary>
        /// 目的站
        /// </summary>
        public string destination { get; set; }

        /// <summary>
        /// 座位等级
        /// </summary>
        public string seatGrade { get; set; }

        /// <summary>
        /// 座位等级名称
        /// </summary>
        public string seatGradeName { get; set; }

        /// <summary>
        /// 乘车时间
        /// </summary>
        public string trainTime { get; set; }

        /// <summary>
        /// 乘机时间
        /// </summary>
        public string airTime { get; set; }

        /// <summary>
        /// 航班号
        /// </summary>
        public string flightNum { get; set; }

        /// <summary>
        /// 消费类型
        /// </summary>
        public string consumptionType { get; set; }

        /// <summary>
        /// 0-不可抵扣，1-可抵扣
        /// </summary>
        public string canBeDeduction { get; set; }

        /// <summary>
        /// 0表示发票不是换开发票，1表示是换开发票
        /// </summary>
        public string isRevise { get; set; }

        /// <summary>
        /// XML文件名称
        /// </summary>
        public string xbrlName { get; set; }

        /// <summary>
        /// XML文件下载地址
        /// </summary>
        public string xbrlUrl { get; set; }

        /// <summary>
        /// 详细
        /// </summary>
        public List<QueryPiaoZoneCompleteInvoiceDataResultItemDetail> items { get; set; } = null;
    }

    /// <summary>
    /// 查询发票验真详情-结果item-详细
    /// </summary>
    public class QueryPiaoZoneCompleteInvoiceDataResultItemDetail
    {
        /// <summary>
        /// 商品名称
        /// </summary>
        public string goodsName { get; set; }

        /// <summary>
        /// 单价
        /// </summary>
        public string unitPrice { get; set; }

        /// <summary>
        /// 商品数量
        /// </summary>
        public string num { get; set; }

        /// <summary>
        /// 税率
        /// </summary>
        public string taxRate { get; set; }

        /// <summary>
        /// 商品单位
        /// </summary>
        public string unit { get; set; }

        /// <summary>
        /// 不含税的商品金额
        /// </summary>
        public string detailAmount { get; set; }

        /// <summary>
        /// 规格型号
        /// </summary>
        public string specModel { get; set; }

        /// <summary>
        /// 税额
        /// </summary>
        public string taxAmount { get; set; }

        /// <summary>
        /// 商品编码
        /// </summary>
        public string goodsCode { get; set; }
    }

    /// <summary>
    /// 票据上传链接接口所需参数
    /// </summary>
    public class UpdatePiaoZoneInvoiceLinkInfoPara
    {
        /// <summary>
        /// 票据单号 - 自定义，开具的单据单据号码
        /// </summary>
        public string billNumber { get; set; }

        /// <summary>
        /// 开票状态
        /// </summary>
        public int invoiceStatus { get; set; } = 0;

        /// <summary>
        /// 开票后的发票数据
        /// </summary>
        public string invoiceData { get; set; }
    }

    /// <summary>
    /// 查询企业基础信息接口返回类
    /// </summary>
    public class QueryTaxInfoResult
    {
        /// <summary>
        /// 响应码
        /// </summary>
        public string code { get; set; }

        /// <summary>
        /// 响应描述
        /// </summary>
        public string message { get; set; }

        /// <summary>
        /// 响应信息
        /// </summary>
        public List<QueryTaxInfoResultItem> datas { get; set; }
    }

    /// <summary>
    /// 查询企业基础信息接口信息体
    /// </summary>
    public class QueryTaxInfoResultItem
    {
        /// <summary>
        /// 地址
        /// </summary>
        public string address { get; set; }
        /// <summary>
        /// 购方账号
        /// </summary>
        public string buyerBankAcc { get; set; }
        /// <summary>
        /// 名称
        /// </summary>
        public string name { get; set; }
        /// <summary>
        /// 纳税人识别号
        /// </summary>
        public string taxNo { get; set; }
        /// <summary>
        /// 联系电话
        /// </summary>
        public string telephone { get; set; }
    }
}
