using System.Diagnostics.Contracts;

namespace IxbeNo.FIN.Core.ForCNConst
{
    /// <summary>
    /// 收款退款单
    /// </summary>
    public class AR_RefundBill : CommonFiledBase
    {
        /// <summary>
        /// 单据头
        /// </summary>
        public const string FBillHead = "FBillHead";

        /// <summary>
        /// 退款明细
        /// </summary>
        public const string FREFUNDBILLENTRY = "FREFUNDBILLENTRY";

        /// <summary>
        /// 退款明细Orm
        /// </summary>
        public const string FREFUNDBILLENTRY_Orm = "REFUNDBILLENTRY";

        /// <summary>
        /// 核销记录
        /// </summary>
        public const string FREFUNDBILLSRCENTRY = "FREFUNDBILLSRCENTRY";

        /// <summary>
        /// 付款信息
        /// </summary>
        public const string FREFUNDBILLPAYENTRY = "FREFUNDBILLPAYENTRY";

        /// <summary>
        /// 收款方账户明细
        /// </summary>
        public const string FBillRefundPayEntry = "FBillRefundPayEntry";

        /// <summary>
        /// 收款信息
        /// </summary>
        public const string FREFUNDBILLRECEIVENTRY = "FREFUNDBILLRECEIVENTRY";

        /// <summary>
        /// 核销记录_关联行次
        /// </summary>
        public const string FRefundBillSrcEntry_Link = "FRefundBillSrcEntry_Link";

        #region MaterielID

        /// <summary>
        /// 物料
        /// </summary>
        public const string FMATERIALID_Id = "FMATERIALID_Id";

        /// <summary>
        /// 结算方式
        /// </summary>
        public const string FSRCSETTLETYPEID_Id = "FSRCSETTLETYPEID_Id";

        /// <summary>
        /// 原币现金账号
        /// </summary>
        public const string FCashAccount_Id = "FCashAccount_Id";

        /// <summary>
        /// 收款结算内部账户
        /// </summary>
        public const string FINNERACCOUNTID_Id = "FINNERACCOUNTID_Id";

        /// <summary>
        /// 原币银行账号
        /// </summary>
        public const string FACCOUNTID_Id = "FACCOUNTID_Id";

        /// <summary>
        /// 付款用途
        /// </summary>
        public const string FPURPOSEID_Id = "FPURPOSEID_Id";

        /// <summary>
        /// 收款开户行省份
        /// </summary>
        public const string FProvince_Id = "FProvince_Id";

        /// <summary>
        /// 收款开户行城市
        /// </summary>
        public const string FCity_Id = "FCity_Id";

        /// <summary>
        /// 收款开户行地区
        /// </summary>
        public const string FDistrict_Id = "FDistrict_Id";

        /// <summary>
        /// TMS发起人
        /// </summary>
        public const string FSubmitUser_Id = "FSubmitUser_Id";

        /// <summary>
        /// 收款开户行类型
        /// </summary>
        public const string FBankTypeRec_Id = "FBankTypeRec_Id";

        /// <summary>
        /// 来源结算币别
        /// </summary>
        public const string FSRCCURRENCYID_Id = "FSRCCURRENCYID_Id";

        /// <summary>
        /// 付款用途
        /// </summary>
        public const string FPayPurseId_Id = "FPayPurseId_Id";

        /// <summary>
        /// 付款结算内部账户
        /// </summary>
        public const string FInnerActId_Id = "FInnerActId_Id";

        /// <summary>
        /// 原始单据编号
        /// </summary>
        public const string FRECBILLID_Id = "FRECBILLID_Id";

        /// <summary>
        /// BOS+ 原始单据编号
        /// </summary>
        public const string FPAYPURSERECID_Id = "FPAYPURSERECID_Id";

        /// <summary>
        /// 核销单据编号
        /// </summary>
        public const string FBillRecId_Id = "FBillRecId_Id";

        /// <summary>
        /// BOS+ 用途
        /// </summary>
        public const string FPAYPURPOSEID_Id = "FPAYPURPOSEID_Id";

        /// <summary>
        /// BOS+ 物料
        /// </summary>
        public const string FSRCMATERIALID_Id = "FSRCMATERIALID_Id";

        /// <summary>
        /// BOS+ 内部账户
        /// </summary>
        public const string FINNERACCOUNTID_B_Id = "FINNERACCOUNTID_B_Id";

        /// <summary>
        /// BOS+临时组织
        /// </summary>
        public const string FTempOrgId_Id = "FTempOrgId_Id";

        /// <summary>
        /// 来源单据
        /// </summary>
        public const string FBILLID_Id = "FBILLID_Id";

        /// <summary>
        /// 销售员
        /// </summary>
        public const string FSALEERID_Id = "FSALEERID_Id";

        /// <summary>
        /// 销售组
        /// </summary>
        public const string FSALEGROUPID_Id = "FSALEGROUPID_Id";

        /// <summary>
        /// 销售部门
        /// </summary>
        public const string FSALEDEPTID_Id = "FSALEDEPTID_Id";

        /// <summary>
        /// 审核人
        /// </summary>
        public const string FAPPROVERID_Id = "FAPPROVERID_Id";

        /// <summary>
        /// 账表体系
        /// </summary>
        public const string FACCOUNTSYSTEM_Id = "FACCOUNTSYSTEM_Id";

        /// <summary>
        /// 作废人
        /// </summary>
        public const string FCancellerId_Id = "FCancellerId_Id";

        /// <summary>
        /// 创建人
        /// </summary>
        public const string FCreaterId_Id = "FCreaterId_Id";

        /// <summary>
        /// 结算组织
        /// </summary>
        public const string FSETTLEORGID_Id = "FSETTLEORGID_Id";

        /// <summary>
        /// 销售组织
        /// </summary>
        public const string FSALEORGID_Id = "FSALEORGID_Id";

        /// <summary>
        /// 原币汇率类型
        /// </summary>
        public const string FEXCHANGETYPE_Id = "FEXCHANGETYPE_Id";

        /// <summary>
        /// 账簿ID
        /// </summary>
        public const string FMAINBOOKCURRID_Id = "FMAINBOOKCURRID_Id";

        /// <summary>
        /// 修改人
        /// </summary>
        public const string FModifierId_Id = "FModifierId_Id";

        /// <summary>
        /// 单据币别
        /// </summary>
        public const string FCURRENCYID_Id = "FCURRENCYID_Id";

        /// <summary>
        /// 结算
        /// </summary>
        public const string FScanPoint_Id = "FScanPoint_Id";

        /// <summary>
        /// 结算方式
        /// </summary>
        public const string FSETTLETYPEID_Id = "FSETTLETYPEID_Id";

        /// <summary>
        /// 原币银行账号
        /// </summary>
        public const string FINNERACCOUNTID_T_Id = "FINNERACCOUNTID_T_Id";

        /// <summary>
        /// 结算币别
        /// </summary>
        public const string FSETTLECUR_Id = "FSETTLECUR_Id";

        /// <summary>
        /// 部门
        /// </summary>
        public const string FDepartment_Id = "FDepartment_Id";

        /// <summary>
        /// 付款组织
        /// </summary>
        public const string FPAYORGID_Id = "FPAYORGID_Id";


        #endregion

        #region Property

        /// <summary>
        /// 单据编号
        /// </summary>
        public const string FBillNo = "FBillNo";

        /// <summary>
        /// 销售员
        /// </summary>
        public const string FSALEERID = "FSALEERID";

        /// <summary>
        /// 销售员 Orm
        /// </summary>
        public const string FSALEERID_Orm = "SALEERID";

        /// <summary>
        /// 销售组
        /// </summary>
        public const string FSALEGROUPID = "FSALEGROUPID";

        /// <summary>
        /// 销售组 Orm
        /// </summary>
        public const string FSALEGROUPID_Orm = "SALEGROUPID";

        /// <summary>
        /// 销售部门
        /// </summary>
        public const string FSALEDEPTID = "FSALEDEPTID";

        /// <summary>
        /// 销售部门 Orm
        /// </summary>
        public const string FSALEDEPTID_Orm = "SALEDEPTID";

        /// <summary>
        /// 审核人
        /// </summary>
        public const string FAPPROVERID = "FAPPROVERID";

        /// <summary>
        /// 实退金额
        /// </summary>
        public const string FREALREFUNDAMOUNTFOR = "FREALREFUNDAMOUNTFOR";

        /// <summary>
        /// 本位币金额
        /// </summary>
        public const string FREALREFUNDAMOUNT = "FREALREFUNDAMOUNT";

        /// <summary>
        /// 账表体系
        /// </summary>
        public const string FACCOUNTSYSTEM = "FACCOUNTSYSTEM";

        /// <summary>
        /// 作废日期
        /// </summary>
        public const string FCancelDate = "FCancelDate";

        /// <summary>
        /// 作废人
        /// </summary>
        public const string FCancellerId = "FCancellerId";

        /// <summary>
        /// 作废状态
        /// </summary>
        public const string FCancelStatus = "FCancelStatus";

        /// <summary>
        /// 往来单位类型
        /// </summary>
        public const string FRECTUNITTYPE = "FRECTUNITTYPE";

        /// <summary>
        /// 往来单位类型Orm
        /// </summary>
        public const string FRECTUNITTYPE_Orm = "RECTUNITTYPE";

        /// <summary>
        /// 退款总金额
        /// </summary>
        public const string FREFUNDTOTALAMOUNTFOR = "FREFUNDTOTALAMOUNTFOR";

        /// <summary>
        /// 单据状态
        /// </summary>
        public const string FDOCUMENTSTATUS = "FDOCUMENTSTATUS";

        /// <summary>
        /// 创建人
        /// </summary>
        public const string FCreaterId = "FCreaterId";

        /// <summary>
        /// 创建日期
        /// </summary>
        public const string FCreateDate = "FCreateDate";

        /// <summary>
        /// 结算组织
        /// </summary>
        public const string FSETTLEORGID = "FSETTLEORGID";

        /// <summary>
        /// 审核日期
        /// </summary>
        public const string FApproveDate = "FApproveDate";

        /// <summary>
        /// 销售组织
        /// </summary>
        public const string FSALEORGID = "FSALEORGID";

        /// <summary>
        /// 销售组织Orm
        /// </summary>
        public const string FSALEORGID_Orm = "SALEORGID";

        /// <summary>
        /// 汇率类型
        /// </summary>
        public const string FEXCHANGETYPE = "FEXCHANGETYPE";

        /// <summary>
        /// 本位币
        /// </summary>
        public const string FMAINBOOKCURRID = "FMAINBOOKCURRID";

        /// <summary>
        /// 本位币退款金额
        /// </summary>
        public const string FREFUNDTOTALAMOUNT = "FREFUNDTOTALAMOUNT";

        /// <summary>
        /// 往来单位
        /// </summary>
        public const string FCONTACTUNIT = "FCONTACTUNIT";

        /// <summary>
        /// 日期
        /// </summary>
        public const string FDATE = "FDATE";

        /// <summary>
        /// 修改日期
        /// </summary>
        public const string FModifyDate = "FModifyDate";

        /// <summary>
        /// 修改人
        /// </summary>
        public const string FModifierId = "FModifierId";

        /// <summary>
        /// 汇率
        /// </summary>
        public const string FEXCHANGERATE = "FEXCHANGERATE";

        /// <summary>
        /// 核销状态
        /// </summary>
        public const string FWRITTENOFFSTATUS = "FWRITTENOFFSTATUS";

        /// <summary>
        /// 收款退款类型
        /// </summary>
        public const string FBillTypeID = "FBillTypeID";

        /// <summary>
        /// 币别
        /// </summary>
        public const string FCURRENCYID = "FCURRENCYID";

        /// <summary>
        /// 原始单据往来单位类型
        /// </summary>
        public const string FCONTACTUNITTYPE = "FCONTACTUNITTYPE";

        /// <summary>
        /// 往来单位
        /// </summary>
        public const string FRECTUNIT = "FRECTUNIT";

        /// <summary>
        /// 往来单位 Orm
        /// </summary>
        public const string FRECTUNIT_Orm = "RECTUNIT";

        /// <summary>
        /// 业务场景
        /// </summary>
        public const string FBUSINESSTYPE = "FBUSINESSTYPE";

        /// <summary>
        /// 电商订单
        /// </summary>
        public const string FISB2C = "FISB2C";

        /// <summary>
        /// 来源系统代码
        /// </summary>
        public const string FSOURCESYSTEM = "FSOURCESYSTEM";

        /// <summary>
        /// 是否写核销
        /// </summary>
        public const string FIsWriteOff = "FIsWriteOff";

        /// <summary>
        /// 核销方式
        /// </summary>
        public const string FMatchMethodID = "FMatchMethodID";

        /// <summary>
        /// 结算
        /// </summary>
        public const string FScanPoint = "FScanPoint";

        /// <summary>
        /// 退款金额
        /// </summary>
        public const string FREFUNDAMOUNTFOR_H = "FREFUNDAMOUNTFOR_H";

        /// <summary>
        /// 备注
        /// </summary>
        public const string FREMARK = "FREMARK";

        /// <summary>
        /// 入账日期
        /// </summary>
        public const string FBookingDate = "FBookingDate";

        /// <summary>
        /// 本位币退款金额
        /// </summary>
        public const string FREFUNDAMOUNT_H = "FREFUNDAMOUNT_H";

        /// <summary>
        /// 结算币别
        /// </summary>
        public const string FSETTLECUR = "FSETTLECUR";

        /// <summary>
        /// 存款人信用检查结果
        /// </summary>
        public const string FCreditCheckResult = "FCreditCheckResult";

        /// <summary>
        /// 初始化
        /// </summary>
        public const string FISINIT = "FISINIT";

        /// <summary>
        /// 结算汇率
        /// </summary>
        public const string FSETTLERATE = "FSETTLERATE";

        /// <summary>
        /// 部门
        /// </summary>
        public const string FDepartment = "FDepartment";

        /// <summary>
        /// 付款组织
        /// </summary>
        public const string FPAYORGID = "FPAYORGID";

        /// <summary>
        /// 收付款组织与往来单位组织相同
        /// </summary>
        public const string FISSAMEORG = "FISSAMEORG";

        /// <summary>
        /// 本位币退款金额
        /// </summary>
        public const string FREFUNDAMOUNT_E = "FREFUNDAMOUNT_E";

        /// <summary>
        /// 过账日期
        /// </summary>
        public const string FPOSTDATE = "FPOSTDATE";

        /// <summary>
        /// 是否已过账
        /// </summary>
        public const string FISPOST = "FISPOST";

        /// <summary>
        /// 销售订单号
        /// </summary>
        public const string FSALEORDERNO = "FSALEORDERNO";

        /// <summary>
        /// 销售订单
        /// </summary>
        public const string FSALEORDERID = "FSALEORDERID";

        /// <summary>
        /// 物料
        /// </summary>
        public const string FMATERIALID = "FMATERIALID";

        /// <summary>
        /// 物料名称
        /// </summary>
        public const string FMATERIALNAME = "FMATERIALNAME";

        /// <summary>
        /// 物料序列号
        /// </summary>
        public const string FMATERIALSEQ = "FMATERIALSEQ";

        /// <summary>
        /// 销售订单条目内码
        /// </summary>
        public const string FORDERENTRYID = "FORDERENTRYID";

        /// <summary>
        /// 到帐类型
        /// </summary>
        public const string FRuZhangType = "FRuZhangType";

        /// <summary>
        /// EB消息
        /// </summary>
        public const string FEBMSG = "FEBMSG";

        /// <summary>
        /// 销售订单号
        /// </summary>
        public const string FSALEORDERNUMBER = "FSALEORDERNUMBER";

        /// <summary>
        /// 交易类型
        /// </summary>
        public const string FPayType = "FPayType";

        /// <summary>
        /// 开户行总行行号
        /// </summary>
        public const string FSwiftCode = "FSwiftCode";

        /// <summary>
        /// 退款金额（原币）
        /// </summary>
        public const string FREFUNDAMOUNTFOR_E = "FREFUNDAMOUNTFOR_E";

        /// <summary>
        /// 原币现金账号
        /// </summary>
        public const string FCashAccount = "FCashAccount";

        /// <summary>
        /// 收款结算内部账户名称
        /// </summary>
        public const string FINNERACCOUNTNAME = "FINNERACCOUNTNAME";

        /// <summary>
        /// 收款结算内部账户
        /// </summary>
        public const string FINNERACCOUNTID = "FINNERACCOUNTID";

        /// <summary>
        /// 原币银行账号
        /// </summary>
        public const string FACCOUNTID = "FACCOUNTID";

        /// <summary>
        /// 本方开户行名称
        /// </summary>
        public const string FOURACCOUNTNAME = "FOURACCOUNTNAME";

        /// <summary>
        /// 本方开户行
        /// </summary>
        public const string FOURBANKID = "FOURBANKID";

        /// <summary>
        /// 对方开户行名称
        /// </summary>
        public const string FOPPOSITEBANKNAME = "FOPPOSITEBANKNAME";

        /// <summary>
        /// 结算落实号
        /// </summary>
        public const string FSETTLENO = "FSETTLENO";

        /// <summary>
        /// 合并支付
        /// </summary>
        public const string FBLEND = "FBLEND";

        /// <summary>
        /// 付款用途
        /// </summary>
        public const string FPURPOSEID = "FPURPOSEID";

        /// <summary>
        /// 收方开户行详细地址
        /// </summary>
        public const string FOpenAddressRec = "FOpenAddressRec";

        /// <summary>
        /// 类型
        /// </summary>
        public const string FRecType = "FRecType";

        /// <summary>
        /// 收款开户行CNAPS号
        /// </summary>
        public const string FCNAPS = "FCNAPS";

        /// <summary>
        /// 收款开户行省份
        /// </summary>
        public const string FProvince = "FProvince";

        /// <summary>
        /// 收款开户行城市
        /// </summary>
        public const string FCity = "FCity";

        /// <summary>
        /// 收款开户行地区
        /// </summary>
        public const string FDistrict = "FDistrict";

        /// <summary>
        /// 紧急标识
        /// </summary>
        public const string FUrgent = "FUrgent";

        /// <summary>
        /// 提交状态
        /// </summary>
        public const string FSubmitStatus = "FSubmitStatus";

        /// <summary>
        /// TMS发起人
        /// </summary>
        public const string FSubmitUser = "FSubmitUser";

        /// <summary>
        /// 提交时间
        /// </summary>
        public const string FSubmitBankTime = "FSubmitBankTime";

        /// <summary>
        /// 付款状态
        /// </summary>
        public const string FBankStatus = "FBankStatus";

        /// <summary>
        /// 付款状态代码
        /// </summary>
        public const string FBankCode = "FBankCode";

        /// <summary>
        /// 开户行类型
        /// </summary>
        public const string FBankTypeRec = "FBankTypeRec";

        /// <summary>
        /// 本位币实退金额
        /// </summary>
        public const string FREALREFUNDAMOUNT_D = "FREALREFUNDAMOUNT_D";

        /// <summary>
        /// 手续费
        /// </summary>
        public const string FHANDLINGCHARGE = "FHANDLINGCHARGE";

        /// <summary>
        /// 实退金额（原币）
        /// </summary>
        public const string FREALREFUNDAMOUNTFOR_D = "FREALREFUNDAMOUNTFOR_D";

        /// <summary>
        /// 实退金额（原币） Orm
        /// </summary>
        public const string FREALREFUNDAMOUNTFOR_D_Orm = "REALREFUNDAMOUNTFOR";

        /// <summary>
        /// 手续费（原币）
        /// </summary>
        public const string FHANDLINGCHARGEFOR = "FHANDLINGCHARGEFOR";

        /// <summary>
        /// 结算方式
        /// </summary>
        public const string FSETTLETYPEID = "FSETTLETYPEID";

        /// <summary>
        /// 原币退款金额
        /// </summary>
        public const string FREFUNDAMOUNTFOR = "FREFUNDAMOUNTFOR";

        /// <summary>
        /// 附言
        /// </summary>
        public const string FNOTE = "FNOTE";

        /// <summary>
        /// 核销状态
        /// </summary>
        public const string FWRITTENOFFSTATUS_D = "FWRITTENOFFSTATUS_D";

        /// <summary>
        /// 核销金额(原币)
        /// </summary>
        public const string FWRITTENOFFAMOUNTFOR_D = "FWRITTENOFFAMOUNTFOR_D";

        /// <summary>
        /// 对方银行账号
        /// </summary>
        public const string FOPPOSITEBANKACCOUNT = "FOPPOSITEBANKACCOUNT";

        /// <summary>
        /// 对方账户名称
        /// </summary>
        public const string FOPPOSITECCOUNTNAME = "FOPPOSITECCOUNTNAME";

        /// <summary>
        /// 本位币退款金额
        /// </summary>
        public const string FREFUNDAMOUNT = "FREFUNDAMOUNT";

        /// <summary>
        /// 价税合计
        /// </summary>
        public const string FAFTTAXTOTALAMOUNT = "FAFTTAXTOTALAMOUNT";

        /// <summary>
        /// 有效期至
        /// </summary>
        public const string FEXPIRY = "FEXPIRY";

        /// <summary>
        /// 来源单据结算方式
        /// </summary>
        public const string FSRCSETTLETYPEID = "FSRCSETTLETYPEID";

        /// <summary>
        /// 实退金额(本位币)
        /// </summary>
        public const string FREALREFUNDAMOUNT_S = "FREALREFUNDAMOUNT_S";

        /// <summary>
        /// 来源单据编号
        /// </summary>
        public const string FSRCBILLID = "FSRCBILLID";

        /// <summary>
        /// 来源分录内码
        /// </summary>
        public const string FSRCROWID = "FSRCROWID";

        /// <summary>
        /// 来源分录Seq
        /// </summary>
        public const string FSRCSEQ = "FSRCSEQ";

        /// <summary>
        /// 币别
        /// </summary>
        public const string FSRCCURRENCYID = "FSRCCURRENCYID";

        /// <summary>
        /// 来源类型
        /// </summary>
        public const string FSOURCETYPE = "FSOURCETYPE";

        /// <summary>
        /// 源单编号
        /// </summary>
        public const string FSRCBILLNO = "FSRCBILLNO";

        /// <summary>
        /// 付款用途
        /// </summary>
        public const string FPAYPURPOSEID = "FPAYPURPOSEID";

        /// <summary>
        ///PO单号
        /// </summary>
        public const string FORDERBILLNO = "FORDERBILLNO";

        /// <summary>
        /// 物料
        /// </summary>
        public const string FSRCMATERIALID = "FSRCMATERIALID";

        /// <summary>
        /// 物料名称
        /// </summary>
        public const string FSRCMATERIALNAME = "FSRCMATERIALNAME";

        /// <summary>
        /// 物料序列号
        /// </summary>
        public const string FSRCMATERIALSEQ = "FSRCMATERIALSEQ";

        /// <summary>
        /// PO单条目内码
        /// </summary>
        public const string FSRCORDERENTRYID = "FSRCORDERENTRYID";

        /// <summary>
        ///备注
        /// </summary>
        public const string FSRCREMARK = "FSRCREMARK";

        #region 其他核销金额相关字段

        /// <summary>
        /// 计划退款金额
        /// </summary>
        public const string FPLANREFUNDAMOUNT = "FPLANREFUNDAMOUNT";

        /// <summary>
        /// 已使用金额(本位币)
        /// </summary>
        public const string FUSEDAMOUNTSTD = "FUSEDAMOUNTSTD";

        /// <summary>
        /// 剩余金额(本位币)
        /// </summary>
        public const string FPARLEFTAMOUNTSTD = "FPARLEFTAMOUNTSTD";

        /// <summary>
        /// 内部账户
        /// </summary>
        public const string FINNERACCOUNTID_B = "FINNERACCOUNTID_B";

        /// <summary>
        /// 单据类型
        /// </summary>
        public const string FKDBPBILLTYPE = "FKDBPBILLTYPE";

        /// <summary>
        /// 剩余金额
        /// </summary>
        public const string FPARLEFTAMOUNTFOR = "FPARLEFTAMOUNTFOR";

        /// <summary>
        /// 已使用金额
        /// </summary>
        public const string FUSEDAMOUNTFOR = "FUSEDAMOUNTFOR";

        /// <summary>
        /// 计划日期
        /// </summary>
        public const string FKDBPDUEDATE = "FKDBPDUEDATE";

        /// <summary>
        /// 结算状态
        /// </summary>
        public const string FKDBPSETTLESTATUS = "FKDBPSETTLESTATUS";

        /// <summary>
        /// 临时组织ID
        /// </summary>
        public const string FTempOrgId = "FTempOrgId";

        /// <summary>
        /// 单据编号
        /// </summary>
        public const string FKDBPBILLNO = "FKDBPBILLNO";

        /// <summary>
        /// 计划金额
        /// </summary>
        public const string FKDBPPARAMOUNT = "FKDBPPARAMOUNT";

        /// <summary>
        /// 计划金额(本位币)
        /// </summary>
        public const string FKDBPPARAMOUNTSTD = "FKDBPPARAMOUNTSTD";

        /// <summary>
        /// 来源单据内码
        /// </summary>
        public const string FBILLID = "FBILLID";

        /// <summary>
        /// 计划金额
        /// </summary>
        public const string FParAmount = "FParAmount";

        /// <summary>
        /// KD BOS+ 客户
        /// </summary>
        public const string FKDBPARCUSTOMER = "FKDBPARCUSTOMER";

        /// <summary>
        /// 付款用途
        /// </summary>
        public const string FPayPurseId = "FPayPurseId";

        /// <summary>
        /// 退款总金额
        /// </summary>
        public const string FReTurnAmount = "FReTurnAmount";

        /// <summary>
        /// 付款结算内部账户
        /// </summary>
        public const string FInnerActId = "FInnerActId";

        /// <summary>
        /// 核销方往来单位类型
        /// </summary>
        public const string FBCONTACTUNITTYPE = "FBCONTACTUNITTYPE";

        /// <summary>
        /// 核销方往来单位
        /// </summary>
        public const string FBCONTACTUNIT = "FBCONTACTUNIT";

        /// <summary>
        /// 申请退款金额(本位币)
        /// </summary>
        public const string FRETURNAMOUNTSTD = "FRETURNAMOUNTSTD";

        /// <summary>
        /// 计划金额
        /// </summary>
        public const string FPARAMOUNTSTD = "FPARAMOUNTSTD";

        /// <summary>
        /// 来源单据编号
        /// </summary>
        public const string FKDBPARBILLNO = "FKDBPARBILLNO";

        /// <summary>
        /// 单据类型
        /// </summary>
        public const string FKDBPBILLTYPE1 = "FKDBPBILLTYPE1";

        /// <summary>
        /// 核销方单据编号
        /// </summary>
        public const string FBillRecId = "FBillRecId";

        /// <summary>
        /// BOS+ 原始单据编号
        /// </summary>
        public const string FRECBILLID = "FRECBILLID";

        /// <summary>
        /// 往来单位
        /// </summary>
        public const string FRECCONTACTUNIT = "FRECCONTACTUNIT";

        /// <summary>
        /// 往来单位类型
        /// </summary>
        public const string FRCONTACTUNITTYPE = "FRCONTACTUNITTYPE";

        /// <summary>
        /// 计划金额(本位币)
        /// </summary>
        public const string FBPBILLPARAMOUNT = "FBPBILLPARAMOUNT";

        /// <summary>
        /// 已退款金额(本位币)
        /// </summary>
        public const string FRETURNBILLAMOUNT = "FRETURNBILLAMOUNT";

        /// <summary>
        /// BP单据编号
        /// </summary>
        public const string FBPBILLNUMBER = "FBPBILLNUMBER";

        /// <summary>
        /// BOS+ 往来账户
        /// </summary>
        public const string FPAYPURSERECID = "FPAYPURSERECID";

        /// <summary>
        /// 已退款金额
        /// </summary>
        public const string FRETURNAMOUNTFOR = "FRETURNAMOUNTFOR";

        /// <summary>
        /// 计划金额
        /// </summary>
        public const string FBILLPARAMOUNTFOR = "FBILLPARAMOUNTFOR";

        /// <summary>
        /// BOS+ 内部账户
        /// </summary>
        public const string FINNERACCOUNTID_T = "FINNERACCOUNTID_T";

        /// <summary>
        /// BOS+ 原始单据类型
        /// </summary>
        public const string FRECBILLTYPE = "FRECBILLTYPE";

        /// <summary>
        /// 收款方账户明细币别
        /// </summary>
        public const string FPDCURRENCYID = "FPDCURRENCYID";

        /// <summary>
        /// 明细退款金额(原币)
        /// </summary>
        public const string FPDREFUNDAMOUNTFOR = "FPDREFUNDAMOUNTFOR";

        /// <summary>
        /// 明细退款总金额(原币)
        /// </summary>
        public const string FPDREFUNDTOTALAMOUNTFOR = "FPDREFUNDTOTALAMOUNTFOR";

        /// <summary>
        /// 明细手续费(原币)
        /// </summary>
        public const string FPDHANDLINGCHARGEFOR = "FPDHANDLINGCHARGEFOR";

        /// <summary>
        /// 明细实退金额（原币）
        /// </summary>
        public const string FPDREALREFUNDAMOUNTFOR_D = "FPDREALREFUNDAMOUNTFOR_D";

        /// <summary>
        /// 明细手续费
        /// </summary>
        public const string FPDHANDLINGCHARGE = "FPDHANDLINGCHARGE";

        /// <summary>
        /// 明细实退金额
        /// </summary>
        public const string FPDREALREFUNDAMOUNT_D = "FPDREALREFUNDAMOUNT_D";

        /// <summary>
        /// KD BOS+ 实退金额
        /// </summary>
        public const string FPDREALREFUNDAMOUNTFOR = "FPDREALREFUNDAMOUNTFOR";

        /// <summary>
        /// KD BOS+ 退款金额
        /// </summary>
        public const string FPDREFUNDAMOUNT = "FPDREFUNDAMOUNT";

        /// <summary>
        /// 明细对方账户名称
        /// </summary>
        public const string FPDOPPOSITECCOUNTNAME = "FPDOPPOSITECCOUNTNAME";

        /// <summary>
        /// 明细对方银行账号
        /// </summary>
        public const string FPDOPPOSITEBANKACCOUNT = "FPDOPPOSITEBANKACCOUNT";

        /// <summary>
        /// 本方开户行
        /// </summary>
        public const string FPDOURBANKACCOUNTID = "FPDOURBANKACCOUNTID";

        /// <summary>
        /// 本方开户行名称
        /// </summary>
        public const string FPDOURACCOUNTNAME = "FPDOURACCOUNTNAME";

        /// <summary>
        /// 本方银行
        /// </summary>
        public const string FPDOURBANKID = "FPDOURBANKID";

        /// <summary>
        /// 对方银行
        /// </summary>
        public const string FPDOPPOSITEBANKID = "FPDOPPOSITEBANKID";

        /// <summary>
        /// 退款金额(原币)
        /// </summary>
        public const string FPDREFUNDAMOUNTFOR_E = "FPDREFUNDAMOUNTFOR_E";

        /// <summary>
        /// 退款金额
        /// </summary>
        public const string FPDREFUNDAMOUNT_E = "FPDREFUNDAMOUNT_E";

        #endregion

        #region 收款方账户明细

        /// <summary>
        /// 到账类型
        /// </summary>
        public const string FRuZhangTypeP = "FRuZhangTypeP";

        /// <summary>
        /// 交易类型
        /// </summary>
        public const string FPayTypeP = "FPayTypeP";

        /// <summary>
        /// 开户行行号
        /// </summary>
        public const string FSwiftCodeP = "FSwiftCodeP";

        /// <summary>
        /// 收款开户行省份
        /// </summary>
        public const string FProvinceP = "FProvinceP";

        /// <summary>
        /// 收款开户行城市
        /// </summary>
        public const string FCityP = "FCityP";

        /// <summary>
        /// 收款开户行类型
        /// </summary>
        public const string FRecTypeP = "FRecTypeP";

        /// <summary>
        /// 收款开户行地区
        /// </summary>
        public const string FDistrictP = "FDistrictP";

        /// <summary>
        /// 收方开户行详细地址
        /// </summary>
        public const string FOpenAddressRecP = "FOpenAddressRecP";

        /// <summary>
        /// 开户行类型
        /// </summary>
        public const string FBankTypeRecP = "FBankTypeRecP";

        /// <summary>
        /// 紧急标识
        /// </summary>
        public const string FUrgentP = "FUrgentP";


        /// <summary>
        /// 收款开户行CNAPS号
        /// </summary>
        public const string FCNAPSP = "FCNAPSP";

        /// <summary>
        /// 提交时间
        /// </summary>
        public const string FSubmitBankTimeP = "FSubmitBankTimeP";

        /// <summary>
        /// 提交状态
        /// </summary>
        public const string FSUBMITSTATUSP = "FSUBMITSTATUSP";

        /// <summary>
        /// 付款状态
        /// </summary>
        public const string FBANKSTATUSP = "FBANKSTATUSP";

        /// <summary>
        /// 付款状态代码
        /// </summary>
        public const string FBankCodeP = "FBankCodeP";

        /// <summary>
        /// 露出式字段
        /// </summary>
        public const string FProxyField = "FProxyField";

        /// <summary>
        /// 露出式字段
        /// </summary>
        public const string FProxyField1 = "FProxyField1";

        /// <summary>
        /// TMS发起人
        /// </summary>
        public const string FSUBMITUSERP = "FSUBMITUSERP";
        #endregion

        #endregion
    }
}
