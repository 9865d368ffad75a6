namespace IxbeNo.Core.SCM
{
    /// <summary>
    /// 业务类型
    /// </summary>
    public static class SalBusinessType
    {
        /// <summary>
        /// Each value equals its constant name. These strings are stored and compared as-is, so
        /// changing the text breaks matching against existing data.
        /// </summary>
        public const string NORMAL = "NORMAL";
        public const string CONSIGNMENT = "CONSIGNMENT";
        public const string COMMISSIONED = "COMMISSIONED";
        public const string STRAIGHT = "STRAIGHT";
        public const string DRPTRANS = "DRPTRANS";
        public const string DRPSALE = "DRPSALE";
        public const string VMI = "VMI";
    }


    /// <summary>
    /// 供需市场缓存类型
    /// </summary>
    public enum SupplyMarketKeySource
    {
        /// <summary>
        /// The numbers are set explicitly because the enum is used as a cache key source.
        /// Reordering the members keeps 0 and 1 fixed.
        /// </summary>
        RequisitionList = 0,
        MaterialList = 1

    }

    /// <summary>
    /// 预警重算时点
    /// </summary>
    public static class WarnComputePoint
    {
        /// <summary>
        /// These are strings, not numbers, so they must be compared against "1" and "2", not
        /// against 1 and 2.
        /// </summary>
        public const string RightNow = "1";
        public const string Backgroud = "2";
    }
    /// <summary>
    /// Most ids are 32 hex characters, but some are 14 characters (for example XXDD, SAL_XXCKD and
    /// the red/blue block), and letter case varies (ALLBILLTYPEID and SAL_LSCKD are uppercase). A
    /// case-sensitive compare only matches the exact stored form.
    /// </summary>
    public static class SCMBillTypeId
    {
        /// <summary>
        /// This value is upper-case hex, while most neighbours are lower-case. Keep the casing
        /// exactly as written.
        /// </summary>
        public const string ALLBILLTYPEID = "8F7BFAF1AB0A4DCFBCE09A540F19C5C3";
        /// <summary>
        /// 包装物领料单
        /// </summary>
        public const string BZWWDD = "6d01d059713d42a28bb976c90a121142";

        /// <summary>
        /// 包装物采购订单单据类型
        /// </summary>
        public const string BZCGDD = "83d822ca3e374b4ab01e5dd46a0062bd";

        /// <summary>
        /// 资产采购订单单据类型
        /// </summary>
        public const string ZCCGDD = "b0677860cd16433895be5f520086b69f";

        /// <summary>
        /// 制氧采购订单单据类型
        /// </summary>
        public const string ZYCGDD = "b8df755fd92b4c2baedef2439c29f793";

        /// <summary>
        /// 标准不良采购订单单据类型
        /// </summary>
        public const string BLCGDD = "ba3ad5fc48d44271a048da26b615b589";

        /// <summary>
        /// 包装物退料单
        /// </summary>
        public const string BZTLD = "583ed26e77664a9d8346e78aa917ce08";

        /// <summary>
        /// 委外退料单
        /// </summary>
        public const string WWTLD = "493b8d8560834013adf6f446a149ceda";

        /// <summary>
        /// 标准委托加工材料退料单
        /// </summary>
        public const string LSCGTLD = "d52451a5048a40818d7af332fb181966";


        /// <summary>
        /// 分销更新销售订单
        /// </summary>
        public const string FXGXTLD = "8f32d0db72e14464a3bd093b0a5e1813";


        /// <summary>
        /// 包装物发料单
        /// </summary>
        public const string BZSLD = "7cd93c259999489c97798063f2f7bd70";

        /// <summary>
        /// 资产计划单-采购申请单
        /// </summary>
        public const string ZCJSD = "777f5fd25084498a9e77e1ef2a72e645";

        /// <summary>
        /// 委外发料单
        /// </summary>
        public const string WWSLD = "57b00d63a20d413db53ba799040f04a2";


        /// <summary>
        /// 标准委托加工材料发料单
        /// </summary>
        public const string LSCGSLD = "e634313fdebb43259fcb9db7b528260b";

        /// <summary>
        /// 包装采购变更申请单
        /// </summary>
        public const string BZCGBGD = "d588ab5aeb23490aadbb665874b1eabf";

        /// <summary>
        /// 包装采购申请单
        /// </summary>
        public const string BZCGSQ = "93591469feb54ca2b08eb635f8b79de3";

        /// <summary>
        /// 资产采购申请单
        /// </summary>
        public const string ZCCGSQD = "60d2460b0e5742d58432f70a06f193b6";

        /// <summary>
        /// 包装退料申请单
        /// </summary>
        public const string BZTLSQ = "51dba534927743e7b855272723d1561e";
        /// <summary>
        /// 标准销售退货单
        /// </summary>
        public const string SAL_ReturnOrder = "a300e2620037435492aed9842875b451";


        /// <summary>
        /// 委外入库单据类型标识
        /// </summary>
        public const string WWRK = "0a2c1694596d440882adb080a7a8ca1b";
        /// <summary>
        /// 标准委托加工材料入库单
        /// </summary>
        public const string LSCGRK = "5b91410d323043f3b4f3a7079aad3c68";

        /// <summary>
        /// 包装物采购入库单
        /// </summary>
        public const string BZCGRK = "a1ff32276cd9469dad3bf2494366fa4f";

        /// <summary>
        /// 分销更新入库单
        /// </summary>
        public const string FXGXRKD = "503b2f425825455ea0a9c545a8045b01";

        /// <summary>
        /// 调拨申请贷单
        /// </summary>
        public const string YHSQDB = "b60bafec7a7749618c6914714d776b10";


        /// <summary>
        /// 调拨申请更新单
        /// </summary>
        public const string YHSQGX = "962956a0d2c442bdac3ea2fa4b0fa610";

        /// <summary>
        /// 调拨申请包装单
        /// </summary>
        public const string YHSQBZ = "78acc0949cc4ab0d11e3271ac68f4165";

        /// <summary>
        /// 标准销售订单
        /// </summary>
        public const string BZXSDD = "eacb50844fc84a10b03d7b841f3a6278";

        /// <summary>
        /// 寄售销售订单
        /// </summary>
        public const string JSXSDD = "1e17ce9c878a483da7fe38e5a4e992a0";

        /// <summary>
        /// 分销调拨订单
        /// </summary>
        public const string FXDBDD = "abcdce9c878a483da7fe38e5a4e992a0";

        /// <summary>
        /// 分销更新订单
        /// </summary>
        public const string FXGXDD = "abcd6b700d1343b5b60e20b992c84469";

        /// <summary>
        /// 直运销售订单
        /// </summary>
        public const string ZYXSDD = "7e206b700d1343b5b60e20b992c84469";

        /// <summary>
        /// 视同结果销售订单
        /// </summary>
        public const string STJGXS = "88de45ad2499437f9b21096997b297e2";

        /// <summary>
        /// 销售退货订单 
        /// </summary>
        public const string THXSDD = "a300e2620037435492aed9842875b451";

        /// <summary>
        /// VMI销售订单
        /// </summary>
        public const string VMIXSDD = "78acc0ac34018b1e11e303f97ece4232";

        /// <summary>
        /// 虚销订单
        /// </summary>
        public const string XXDD = "54a350fbb6c248";

        /// <summary>
        /// 标准销售出库单
        /// </summary>
        public const string SAL_BZXSCKD = "ad0779a4685a43a08f08d2e42d7bf3e9";

        /// <summary>
        /// 寄售出库单
        /// </summary>
        public const string SAL_JSCKD = "ea4889bc7c004230babdbe8f6ef889b7";

        /// <summary>
        /// 标准的费用报销单（理赔出库单）
        /// </summary>
        public const string SAL_LSCKD = "9BB562A7CB0A4801BA14DF2632FDEF0A";

        /// <summary>
        /// 分销更新出库单
        /// </summary>
        public const string SAL_FXGXCKD = "f9744c3493db410cbe2ef85a5a1290c3";

        /// <summary>
        /// 虚销出库单
        /// </summary>
        public const string SAL_XXCKD = "54a35716b6c3f2";

        /// <summary>
        /// 标准销售退货单
        /// </summary>
        public const string SAL_BZXSTHD = "73383412199a402bb58439509e089077";

        /// <summary>
        /// 寄售退货单
        /// </summary>
        public const string SAL_JSTHD = "0dda70fa0c55451ab1d40d3f78400a4f";

        /// <summary>
        ///  理赔退货单
        /// </summary>
        public const string SAL_LSTHD = "CEB80356E70D492F9DD7C5E9CD37107E";

        /// <summary>
        /// 分销更新退货单
        /// </summary>
        public const string SAL_FXGXTHD = "3a9ac994945e4a5eac2038f0c960221a";

        /// <summary>
        /// 虚销退货单
        /// </summary>
        public const string SAL_XXTHD = "54a39502b6c77d";

        /// <summary>
        /// 寄售发货通知单
        /// </summary>
        public const string SAL_JSFHTZD = "6a0f0eed3859428d901bdc3441384835";

        /// <summary>
        /// 包装发货通知单
        /// </summary>
        public const string SAL_BZFHTZD = "193822715afc48aa9fa6d6beca7700ab";

        /// <summary>
        /// 分销调拨发货通知单
        /// </summary>
        public const string SAL_FXDDFHTZD = "abcd0000878a483da7fe38e5a4e992a0";

        /// <summary>
        /// 分销更新发货通知单
        /// </summary>
        public const string SAL_FXGXFHTZD = "abcd00000d1343b5b60e20b992c84469";

        /// <summary>
        /// 寄售退货通知单
        /// </summary>
        public const string SAL_JSTHTZD = "ed2209ac299b47068e4ee5c421efefca";
        /// <summary>
        /// 包装退货通知单
        /// </summary>
        public const string SAL_BZTHTZD = "66fba68dd04b499e8860966f2ee60117";

        /// <summary>
        /// 质押出库单
        /// </summary>
        public const string SAL_QCCKD = "5518f5ceee8053";
        /// <summary>
        /// 质押退货单
        /// </summary>
        public const string SAL_QCTHD = "5518f60aee8191";

        /// <summary>
        /// 寄售转结
        /// </summary>
        public const string STK_JSZJDB = "0bcc8f3ce0a64171b1a901344d1ac239";

        /// <summary>
        /// 委外转结单
        /// </summary>
        public const string STK_WWZJDB = "a7c7f20d5faa46ecbeb88ee4e207390e";

        /// <summary>
        /// 分销转结
        /// </summary>
        public const string STK_FXZJDB = "b15923ad5e39421aa188380c89849cb5";

        /// <summary>
        /// 包装转结单
        /// </summary>
        public const string STK_BZZJDB = "ce8f49055c5c4782b65463a3f863bb4a";


        /// <summary>
        /// 采销直运单据
        /// </summary>
        public const string SPInStock = "9cea9708483e41a4b0c8af1fd0a5cdf5";
        /// <summary>
        /// 采销直运提货单
        /// </summary>
        public const string SPPick = "9a1621221f4c47cfb018a11640b1b03f";
        /// <summary>销售直运退货单（用于采销直运退货）</summary>
        public const string SPReturn = "133045efa796421dbf1acb8bc00cdad7";
        /// <summary>
        /// 齐全直运单
        /// </summary>
        public const string WQZYD = "005056941128986d11e32982afbc3f6d";
        /// <summary>
        /// 包装物配送单
        /// </summary>
        public const string BZPSD = "000ffecf861ca11611e31159493e8417";

        /// <summary>
        /// 包装出库变更单
        /// </summary>
        public const string BZBHD = "78acc0949cc4a9d311e33ac646700f54";
        #region 红蓝字单据
        /// <summary>
        /// 财务红字专用发票
        /// </summary>
        public const string CZTR = "61c14680f186d9";

        /// <summary>
        /// 财务蓝字普通发票
        /// </summary>
        public const string BXTR = "61c146abf186ef";

        /// <summary>
        /// 财务蓝字原先退货对应的普通发票
        /// </summary>
        public const string THTR = "61c146c1f18705";

        /// <summary>
        /// 财务蓝字冲差的合计记账方案类型
        /// </summary>
        public const string CSTR = "61c146d9f1871b";

        /// <summary>
        /// 其他应付单
        /// </summary>
        public const string QTTR = "61c14764f18731";

        /// <summary>
        /// 保证金退款单
        /// </summary>
        public const string DHTC = "61cabfe8604732";

        /// <summary>
        /// 保证金退款单
        /// </summary>
        public const string WKTC = "61cac015604750";

        /// <summary>
        /// 其他应收退款单
        /// </summary>
        public const string QTTC = "61cac02860476e";

        /// <summary>
        /// Like the other ids in this region, this one is 14 characters rather than 32.
        /// </summary>
        public const string BZZHTZ = "61caf6856047db";
        #endregion
    }

    /// <summary>
    /// Each marker's value equals its member name. Callers may pass either one and get the same
    /// string.
    /// </summary>
    public static class SCMTableOperateFuncMark
    {
        public const string InvBal = "InvBal";

        public const string InvLog = "InvLog";

        public const string LockLog = "LockLog";

        public const string LotTrace = "LotTrace";

        public const string BalOccurLog = "BalOccurLog";

        public const string BalResultLog = "BalResultLog";
    }


    /// <summary>
    /// The Backup value is "BackUp", with a capital U. An ordinal compare against "Backup" will not
    /// match.
    /// </summary>
    public static class SCMTableOperateNumber
    {
        public const string Backup = "BackUp";

        public const string Restore = "Restore";

        public const string Delete = "Delete";
    }

    /// <summary>
    /// The values equal the member names. ALL is its own separate string here, not a combination of
    /// the other two.
    /// </summary>
    public static class StkOrgOperatingType
    {
        public const string STKCHECKING = "STKCHECKING";

        public const string STKCLOSING = "STKCLOSING";

        public const string ALL = "ALL";
    }

    /// <summary>
    /// These flow ids are hyphenated GUID strings, unlike the bill type ids in SCMBillTypeId. Do
    /// not strip or add hyphens when comparing.
    /// </summary>
    public static class SCMBFlowId
    {
        /// <summary>内购流水ID</summary>
        public const string DTFXDBLC = "4aaadcfe-7db2-4c6c-af8f-22fa3f3e8c0f";
        /// <summary>内购订单流水ID</summary>
        public const string DZZFXDBLC = "f5db6e22-9de2-41a9-8289-acb57c5b4771";
        /// <summary>内购更新流水ID</summary>
        public const string DZZFXGXLC = "c0114630-0e08-4b57-b71c-f0415bac046a";
    }



    /// <summary>
    /// All codes are strings. Some are numeric text ("20", "21", "23") and some are letter codes
    /// ("CRE", "IOS", "SUB").
    /// </summary>
    public static class SubSystemIdConst
    {
        // SCM供应链大类ID
        public const string SCMTopClass = "20";
        // 采购系统
        public const string PurchaseSubSystem = "20";
        // 销售系统
        public const string SaleSubSystem = "23";
        // 仓存系统
        public const string StockSubSystem = "21";
        // 信用管理
        public const string CreditSubSystem = "CRE";
        // IOS系统
        public const string IOSSubSystem = "IOS";
        // 分销系统
        public const string SUBSubSystem = "SUB";
    }
}
