/*
 * Operation codes for invoice and tax-control functions, grouped by region into numeric bands.
 * Paper invoices use 1 to 30, anti-counterfeit tax control 50 to 53, electronic tax control 100 to
 * 116, settings 150 to 152, data publishing 200 to 201, and auxiliary functions 250 to 251. Codes
 * used on every platform are negative, from -1 to -12. ESign, PYTBGenerateToken and
 * ElectronicInvoice reuse -2, -3 and -4, so they compare equal to the matching CheckCloudPass
 * members, and Enum.ToString may print either name for those values.
 */
using Kingdee.BOS.Orm.DataEntity;
using System;

namespace IxbeNo.FIN.Core.Object.IV.GoldenTax
{
    /// <summary>
    /// 票管功能类型编码
    /// </summary>
    public enum GTOperateType
    {
        #region 1发票管理     

           #region 1.1进项发票
           #endregion
           #region 1.2销项发票
            #region 1.2.1普通发票

            /// <summary>
            /// Numbering starts at 1, so an unset GTOperateType (0) matches no member.
            /// </summary>
            OPR_INV_PAPER_INIT = 1,
            OPR_INV_PAPER_UNINIT = 2,
            OPR_INV_PAPER_MAKE = 3,
            OPR_INV_PAPER_PRINT_INV = 4,
            OPR_INV_PAPER_QUERY = 5,
            OPR_INV_PAPER_CANCEL = 6,
            OPR_INV_PAPER_TAXCARD = 7,
            OPR_INV_PAPER_PRINT_LIST = 8,
            OPR_INV_PAPER_TAXCARD_BASE = 9,
            OPR_INV_PAPER_TAXCARD_SPE = 10,
            OPR_INV_PAPER_TAXCARD_NOR = 11,

            /// <summary>
            /// The codes jump from 11 to 17, leaving 12 to 16 unassigned.
            /// </summary>
            OPR_INV_PAPER_RED_BILLINFO = 17,
            OPR_INV_PAPER_REDBILL_SEARCH = 18,
            /// <summary>
            /// 19 is skipped, and 21 is skipped after this one.
            /// </summary>
            OPR_INV_PAPER_RED_BILLINFO2 = 20,
            OPR_INV_PAPER_VOLUMEINFO = 22,
            OPR_INV_PAPER_SETVOLUMEINFO = 23,

            /// <summary>
            /// The codes jump from 23 to 30.
            /// </summary>
            OPR_INV_DISKINVOICEINFO = 30,
            #endregion
            #region 1.2.2 防伪税控
            /// <summary>
            /// The anti-counterfeit tax-control band starts at 50.
            /// </summary>
            OPR_INV_LELECT_INIT = 50,
            OPR_INV_LELECT_UNINIT = 51,
            OPR_INV_LELECT_MAKE = 52,
            OPR_INV_LELECT_QUERY = 53,
            #endregion
            #region 1.2.3 电子税控
            /// <summary>
            /// The electronic tax-control band starts at 100.
            /// </summary>
            OPR_INV_RELECT_MAKE = 100,
            OPR_INV_RELECT_SEARCH = 101,
            OPR_INV_RELECT_RECEIVE = 102,
            OPR_INV_RELECT_QUERY = 103,
            OPR_INV_RELECT_CANCEL = 104,
            /// <summary>
            /// The _NEW variants at 110, 113 and 114 sit ten above MAKE (100), QUERY (103) and
            /// CANCEL (104).
            /// </summary>
            OPR_INV_RELECT_MAKE_NEW = 110,
            OPR_INV_RELECT_QUERY_NEW = 113,
            OPR_INV_RELECT_CANCEL_NEW = 114,
            /// <summary>
            /// 115 is skipped.
            /// </summary>
            OPR_INV_DEPOSITINVOICEINFO = 116,
            #endregion
           #endregion
        #endregion

        #region 2.设置 
            #region 2.1 系统设置
            /// <summary>
            /// The settings band starts at 150.
            /// </summary>
            OPR_SET_INIT = 150,
            OPR_SET_CA = 151,
            OPR_SET_INFO = 152,
            #endregion
        #endregion

        #region 3.数据发布
            #region 3.1 限价标准
            /// <summary>
            /// The data-publishing band starts at 200.
            /// </summary>
            OPR_DAT_PARTITION_LIMIT = 200,
            OPR_DAT_PARTITION_AVERGE = 201,
            #endregion
        #endregion

        #region 4.辅助功能(子菜单)
            #region 4.1 下载税收编码于离线环境的Excel版操作
            //新版增加税收分类编码离线Excel版本功能,此枚举标识Excel版税收分类编码功能的操作
            OPR_FUN_GOOD_TAXCODE = 250,
            #endregion
            #region 4.2 兼容老菜单
            /// <summary>
            /// 251 follows straight after 250, inside the compatibility region.
            /// </summary>
            OPR_FUN_SEARCH=251,
            #endregion
        #endregion

        #region 5.所有平台共用
        /// <summary>
        /// 设置云平台组织参数（仅做标识）
           /// </summary>
           SetCloudOrgInfo=-1,
        /// <summary>
        /// 云平台设置：票源序列号和密码验证
        /// </summary>
        CheckCloudPassForPwyManage = -2,
        /// <summary>
        /// 云平台设置：收票序列号和密码验证
        /// </summary>
        CheckCloudPassForReceiveInvoice = -3,
        /// <summary>
        /// 云平台设置：票源序列号和密码验证
        /// </summary>
        CheckCloudPassForPiaoZone = -4,
        /// <summary>
        /// 平台级：收票-采购增值税发票
        /// </summary>
        ReceiveInvoice_fromPurChaseInvoice = -5,
        /// <summary>
        /// 平台级：收票-已收发票
        /// </summary>
        ReceiveInoivce_fromReceivedInvoice = -6,
        /// <summary>
        /// 平台级：采进发票-发票验章
        /// </summary>
        CheckInvoice=-7,
        /// <summary>
        /// 平台级：采进发票-取消验章
        /// </summary>
        CancelCheckInvoice=-8,
        /// <summary>
        /// 平台级：采进发票-发票确认
        /// </summary>
        ConfirmInvoice=-9,
        /// <summary>
        /// 平台级：财务档案-集成平台字典表设置-CA建档
        /// </summary>
        SetCACode = -10,
        /// <summary>
        /// 平台级：财务档案-集成平台字典表设置-申请上线
        /// </summary>
        SetTaxPlatformPass = -11,
        /// <summary>
        /// 集成平台设置：发票信息采集密码
        /// </summary>
        SetCloudPassForAutoReceiveInvoice = -12,
        // Values from 050 BaseFunction.CheckEIAuthInfo's checkType comment: "-2: electronic-signature
        // authorisation code check, -3: token generation check, -4: oauth-token check".
        /// <summary>
        /// 电子签名授权码验证
        /// </summary>
        ESign = -2,
        /// <summary>
        /// 票易通token生成授权码验证
        /// </summary>
        PYTBGenerateToken = -3,
        /// <summary>
        /// oauth-token验证
        /// </summary>
        ElectronicInvoice = -4
        #endregion
    }
}
