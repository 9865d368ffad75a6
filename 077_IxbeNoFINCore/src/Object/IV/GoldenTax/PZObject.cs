using Kingdee.BOS.Contracts;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Web.Script.Serialization;

namespace IxbeNo.FIN.Core.Object.IV.GoldenTax
{
    /// <summary>
    /// 票之云_固定参数
    /// </summary>
    public class GTConst
    {
        /// <summary>
        /// 票之云ClientId
        /// </summary>
        public const string client_id = "YOUR_CLIENT_ID";
        /// <summary>
        /// 票之云ClientSecret
        /// </summary>
        public const string client_secret = "YOUR_CLIENT_SECRET";

        /// <summary>
        /// 票之云功能_查看
        /// </summary>
        public const string permissionItem_View = "6e44119a58cb4a8e86f6c385e14a17ad";

        /// <summary>
        /// 票之云功能_新增
        /// </summary>
        public const string permissionItem_New = "fce8b1aca2144beeb3c6655eaf78bc34";

        /// <summary>
        /// 票之云功能_查询企票信息
        /// </summary>
        public const string permissionItem_QueryGTInfo = "57b5490c1af44c";

        /// <summary>
        /// 票之云功能_设置CA密码
        /// </summary>
        public const string permissionItem_SetCACode = "57b548e91af44a";

        /// <summary>
        /// 票之云功能_关闭票之云操作盘
        /// </summary>
        public const string permissionItem_ClostGTDisk = "57b54a001af44e";

        /// <summary>
        /// 票之云功能_创建发票
        /// </summary>
        public const string permissionItem_GTCreateIV = "57be8bca26adad";

        /// <summary>
        /// 票之云功能_作废发票
        /// </summary>
        public const string permissionItem_GTInvalidIV = "57be8be026adaf";

        /// <summary>
        /// 票之云功能_打印发票
        /// </summary>
        public const string permissionItem_GTPrint = "57be8bf526adb1";

        /// <summary>
        /// 票之云功能_查询部门剩余收票分票数
        /// </summary>
        public const string permissionItem_GTQueryICInfo = "57be8c2a26adb5";

        /// <summary>
        /// 票之云功能_查询发票信息
        /// </summary>
        public const string permissionItem_GTQueryIV = "57be8c1126adb3";

        /// <summary>
        /// 票之云功能_查询开票员剩余开票数量
        /// </summary>
        public const string permissionItem_GTQueryOCInfo = "57be8c4726adb7";


        /// <summary>
        /// 电票云功能_开具电票
        /// </summary>
        public const string permissionItem_EICreateIV = "56fcc154a058bf";

        /// <summary>
        /// 电票云功能_查询电票信息
        /// </summary>
        public const string permissionItem_EIQueryIV = "585b91d0299912";

        /// <summary>
        /// 电票云功能_接收云平台下发的发票信息
        /// </summary>
        public const string permissionItem_EIReceiveIV = "56e8fcbc4e8d0f";

        /// <summary>
        /// 电票云功能_采集开票企业信息
        /// </summary>
        public const string permissionItem_EISetCloudOrgInfo = "587ec92fcee3b4";

        /// <summary>
        /// 票之云功能_接收发票
        /// </summary>
        public const string permissionItem_GTReceiveIV = "59ad2ed13f2279";

        /// <summary>
        /// 票之云功能_检查发票
        /// </summary>
        public const string permissionItem_GTExamineIV = "59ad2f7a3f227b";

        /// <summary>
        /// 票之云功能_公共发票查验
        /// </summary>
        public const string permissionItem_GTViewIV = "59ad2f8e3f227d";

        /// <summary>
        /// 票之云功能_撤销勾选发票
        /// </summary>
        public const string permissionItem_GTCancelCheckIV = "59b0e890fd003d";

        /// <summary>
        /// 票之云功能_勾选发票
        /// </summary>
        public const string permissionItem_GTCheckIV = "59b0e869fd003b";

        /// <summary>
        /// 票之云功能_确认发票
        /// </summary>
        public const string permissionItem_GTConfirmIV = "59b0e8b2fd0042";

        /// <summary>
        /// 票之云功能_设置云平台口令
        /// </summary>
        public const string permissionItem_GTSetPlatformPass = "59b2155ac9be17";

        /// <summary>
        /// 票之云功能_发票匹配
        /// </summary>
        public const string permissionItem_GTMatchPayable = "59d5a46a02840d";

        /// <summary>
        /// 票之云功能_生成税票比对表
        /// </summary>
        public const string permissionItem_GTCreateInfoTable = "5a068ea693d826";

        /// <summary>
        /// 票之云功能_下载税票比对表
        /// </summary>
        public const string permissionItem_GTDownloadInfoTable = "5a068eef93d82a";

        /// <summary>
        /// 票之云功能_税票比对
        /// </summary>
        public const string permissionItem_GTMatchInfoTable = "5a068ec293d828";

        /// <summary>
        /// 票之云功能_抵扣方式设置
        /// </summary>
        public const string permissionItem_GTSetMatchScheme = "611a0325681c00";

        /// <summary>
        /// 机动车自动分票
        /// </summary>
        public const string permissionItem_MAAutoUPDTable = "6119ffb7174210";


        /// <summary>
        /// 票之云票链
        /// </summary>
        //发票归集专用
        public const string piaoZoneApiUrl = "api.piaozone.com";//正式接口的访问地址
        /// <summary>
        /// {0} takes the host, for example piaoZoneApiUrl, before the request is sent. The value is
        /// a format string, not a usable address on its own.
        /// </summary>
        public const string urlFormatForGetPiaoZoneAccessToken = @"https://{0}/base/oauth/tid/token";//票链的（API用户授权码）

        /// <summary>
        /// 票之云发票状态
        /// </summary>
        public const string GTStatus_None = "0";//未处理
        /// <summary>
        /// Status codes are strings, so compare them as "1", not as the number 1. Renumbering any
        /// of them changes how stored records read.
        /// </summary>
        public const string GTStatus_CreatedIV = "1";//已开票
        public const string GTStatus_InvalidedIV = "2";//已作废
        public const string GTStatus_CreatedEI = "3";//已开具电票
        public const string GTStatus_CreatedIVBySplit = "4";//已拆分发票
        /// <summary>
        /// "5" marks an electronic invoice still being issued, which lies between the unprocessed
        /// state and the issued-electronic state.
        /// </summary>
        public const string GTStatus_CreatingEI = "5";//开具电票中
        public const string GTStatus_CreatedIVBySplitEI = "6";//已拆分发票开具电票
        /// <summary>
        /// 票之云服务商
        /// </summary>
        public const string GTServiceProvider_HTXX = "HTXX";
        /// <summary>
        /// Provider keys are compared as exact strings, and case matters.
        /// </summary>
        public const string GTServiceProvider_BW = "BW";
        public const string GTServiceProvider_UKEY = "UKEY";


        /// <summary>
        /// 票之云抵扣比例分摊方式
        /// </summary>
        public const string ProportionAlgorithm_DividedByLeftAmount = "DividedByLeftAmount";//按剩余可分比例分摊
        /// <summary>
        /// The left-amount mode splits by the share still unallocated, while this mode splits by
        /// the full amount, so repeated splits give different results.
        /// </summary>
        public const string ProportionAlgorithm_DividedByAllAmount = "DividedByAllAmount";//按总金额分摊
    }

    /// <summary>
    /// 票之云_开具发票
    /// </summary>
    public class GTCreateIV : GTDiskOperation
    {
        /// <summary>
        /// The whole invoice payload travels in sjd on top of the inherited disk-operation fields.
        /// </summary>
        public GTIVData sjd { get; set; }
    }

    /// <summary>
    /// 票之云_开具发票业务数据
    /// </summary>
    public class GTIVData
    {
        public string fpqqlsh { get; set; }

        public string ddh { get; set; }

        /// <summary>
        /// 见FPKJXXVO中的hsbz
        /// </summary>
        public string hsbz { get; set; }

        /// <summary>
        /// 见FPKJXXVO中的kpzl
        /// </summary>
        public string kpzl { get; set; }

        /// <summary>
        /// 见FPKJXXVO中的kplx
        /// </summary>
        public string kplx { get; set; }

        /// <summary>
        /// 见FPKJXXVO中的yfpdm
        /// </summary>
        public string yfpdm { get; set; }

        /// <summary>
        /// 见FPKJXXVO中的yfphm
        /// </summary>
        public string yfphm { get; set; }

        /// <summary>
        /// 见FPKJXXVO中的xhf_nsrsbh
        /// </summary>
        public string xhf_nsrsbh { get; set; }

        /// <summary>
        /// 见FPKJXXVO中的xhf_mc
        /// </summary>
        public string xhf_mc { get; set; }

        /// <summary>
        /// 见FPKJXXVO中的xhf_dz
        /// </summary>
        public string xhf_dz { get; set; }

        /// <summary>
        /// 见FPKJXXVO中的xhf_dh
        /// </summary>
        public string xhf_dh { get; set; }

        /// <summary>
        /// 见FPKJXXVO中的xhf_yhzh
        /// </summary>
        public string xhf_yhzh { get; set; }

        /// <summary>
        /// 见FPKJXXVO中的ghf_nsrsbh
        /// </summary>
        public string ghf_nsrsbh { get; set; }

        /// <summary>
        /// 见FPKJXXVO中的ghf_mc
        /// </summary>
        public string ghf_mc { get; set; }
        /// <summary>
        ///收票方手机号码
        /// </summary>
        public string ghf_sj { get; set; }
        /// <summary>
        /// 收票方邮箱地址
        /// </summary>
        public string ghf_email { get; set; }

        /// <summary>
        /// 见FPKJXXVO中的sfzsgmfyhzh
        /// </summary>
        public string sfzsgmfyhzh { get; set; }

        /// <summary>
        /// 见FPKJXXVO中的sfzsxsfyhzh
        /// </summary>
        public string sfzsxsfyhzh { get; set; }

        /// <summary>
        /// 见FPKJXXVO中的ghf_openid
        /// </summary>
        public string ghf_openid { get; set; }

        /// <summary>
        /// 见FPKJXXVO中的ghf_dzdh
        /// </summary>
        public string ghf_dzdh { get; set; }

        /// <summary>
        /// Address, phone and account are also sent separately from the combined ghf_dzdh.
        /// </summary>
        public string ghf_dz { get; set; }
        
        public string ghf_dh { get; set; }

        public string ghf_yhzh { get; set; }

        /// <summary>
        /// 见FPKJXXVO中的kpy
        /// </summary>
        public string kpy { get; set; }

        /// <summary>
        /// 见FPKJXXVO中的kpyid
        /// </summary>
        public string kpyid { get; set; }

        /// <summary>
        /// 见FPKJXXVO中的sky
        /// </summary>
        public string sky { get; set; }

        /// <summary>
        /// 见FPKJXXVO中的fhr
        /// </summary>
        public string fhr { get; set; }

        /// <summary>
        /// 见FPKJXXVO中的hjbhsje
        /// </summary>
        public string hjbhsje { get; set; }

        /// <summary>
        /// 见FPKJXXVO中的kphjse
        /// </summary>
        public string kphjse { get; set; }

        /// <summary>
        /// 见FPKJXXVO中的jshjje
        /// </summary>
        public string jshjje { get; set; }

        /// <summary>
        /// 见FPKJXXVO中的bz
        /// </summary>
        public string bz { get; set; }

        /// <summary>
        /// 见FPKJXXVO中的sgfp
        /// </summary>
        public string sgfp { get; set; }

        /// <summary>
        /// 见FPKJXXVO中的ncpsgzjlx
        /// </summary>
        public string ncpsgzjlx { get; set; }

        /// <summary>
        /// 见FPKJXXVO中的tdyslxDm
        /// </summary>
        public string tdyslxDm { get; set; }

        /// <summary>
        /// 见FPKJXXVO中的cezslxDm
        /// </summary>
        public string cezslxDm { get; set; }

        /// <summary>
        /// 见FPKJXXVO中的kce
        /// </summary>
        public string kce { get; set; }

        /// <summary>
        /// 原车票扣税凭证完整集合，从服务器上下载
        /// </summary>
        public List<GTIVCEPZMXINFO> cepzmxList { get; set; }

        /// <summary>
        /// 见FPKJXXVO中的jzfwTdys
        /// </summary>
        public GTIVJZFWINFO jzfwTdys { get; set; }

        /// <summary>
        /// 见FPKJXXVO中的bdczyTdys
        /// </summary>
        public GTIVBDCZNINFO bdczyTdys { get; set; }

        /// <summary>
        /// 见FPKJXXVO中的bdcTdys
        /// </summary>
        public GTIVBDCXSINFO bdcTdys { get; set; }
        
        /// <summary>
        /// 见FPKJXXVO中的hwysfwdzfpmxbList
        /// </summary>
        public List<GTIVHWYSINFO> hwysfwdzfpmxbList { get; set; }

        /// <summary>
        /// 见FPKJXXVO中的lkysList
        /// </summary>
        public List<GTIVLKYSINFO> lkysList { get; set; }

        /// <summary>
        /// 见FPKJXXVO中的发票行项目
        /// </summary>
        public List<GTInvoiceItem> items { get; set; }
        /// <summary>
        /// 代开标志0：表示自开发票1：表示代开标志
        /// 传0不开票  传1不允许修改
        /// </summary>
        public string dkbz { get; set; }

        /// <summary>
        /// 发票全领域特殊票种
        ///项目名称

        /// </summary>
        public string kpxm { get; set; }

        /// <summary>
        /// 发票全领域特殊票种
        ///特殊票类型
        ///01 农产品收购发票
        ///02 农产品销售发票
        ///03 其他专用发票
        ///07 其他普通发票
        ///p 电子发票
        /// </summary>
        public string tschbz { get; set; }


        /// <summary>
        /// 特殊票种拓展字段
        /// 01 农产品收购发票 传送销售方身份证信息
        /// 03 国标增值税优化 传送机动车企业代码
        /// </summary>
        public string czdm { get; set; }
        /// <summary>
        /// 清单标志
        /// 清单标志：0不含清单 1清单发票（此时清单项目名称必录）
        /// </summary>
        public string qdbz { get; set; }
        /// <summary>
        ///发票全领域特殊票种清单项目名称
        ///注：数据元长度为90，全角字符为两位，即全角长度（含"..."）不得大于45个（45*2=90），超过45个字的按45个算，加上"..."长度为48个。
        /// </summary>
        public string qdxmmc { get; set; }

        /// <summary>
        /// 用于数据采集发票号码
        ///如需在数据采集，发票管理里查询到对应发票号码，请传入此字段
        /// </summary>
        public string fphm_dataCollect { get; set; }
        /// <summary>
        /// 用于数据采集发票代码
        ///如需在数据采集，发票管理里查询到对应发票代码，请传入此字段
        /// </summary>
        public string fpdm_dataCollect { get; set; }
        /// <summary>
        /// 用于数据采集开票日期
        ///如需在数据采集，发票管理里查询到对应开票日期，请传入此字段
        /// </summary>
        public string kprq_dataCollect { get; set; }

        /// <summary>
        /// 用于数据采集价税合计号码
        ///如需在数据采集，发票管理里查询到对应价税合计号码，请传入此字段
        /// </summary>
        public string jspjh_dataCollect { get; set; }

        /// <summary>
        /// 作废重开原因
        ///2：发票填开错误
        ///3：业务撤销
        ///注：税局系统对发票作废时对作废重开的原因为"发票填开错误"或"业务撤销"时，要求需要与原被作废发票的"编码表版本号/机动车编码表版本号"、"开票方名称"、"开票方识别号"保持一致。
        /// </summary>
        public string hcyy { get; set; }

        //"开具电票类型：
        //    0-数电普票
        //    1-数电专票"
        public string dylppz { get; set; }

        //"数电票开票日期"
        public string dylpkprq { get; set; }
    }

    /// <summary>
    /// 见FPKJXXVO中的invoices.items
    /// </summary>
    [JsonObject(MemberSerialization.OptOut)]
    public class GTInvoiceItem
    {
        /// <summary>
        /// 见FPKJXXVO中的sm
        /// </summary>
        public string sm { get; set; }

        /// <summary>
        /// 见FPKJXXVO中的xmlx
        /// </summary>
        public string xmlx { get; set; }

        /// <summary>
        /// 见FPKJXXVO中的xmmc
        /// </summary>
        public string xmmc { get; set; }

        /// <summary>
        /// 见FPKJXXVO中的xmdw
        /// </summary>
        public string xmdw { get; set; }

        /// <summary>
        /// 见FPKJXXVO中的ggxh
        /// </summary>
        public string ggxh { get; set; }

        /// <summary>
        /// 见FPKJXXVO中的xmsl
        /// </summary>
        public string xmsl { get; set; }

        /// <summary>
        /// 见FPKJXXVO中的xmdj
        /// </summary>
        public string xmdj { get; set; }

        /// <summary>
        /// 见FPKJXXVO中的xmje
        /// </summary>
        public string xmje { get; set; }

        /// <summary>
        /// 见FPKJXXVO中的sl
        /// </summary>
        public string sl { get; set; }

        /// <summary>
        /// 见FPKJXXVO中的se
        /// </summary>
        public string se { get; set; }

        /// <summary>
        /// 见FPKJXXVO中的byzd1
        /// </summary>
        public string byzd1 { get; set; }

        /// <summary>
        /// 见FPKJXXVO中的byzd2
        /// </summary>
        public string byzd2 { get; set; }

        /// <summary>
        /// 见FPKJXXVO中的byzd3
        /// </summary>
        public string byzd3 { get; set; }

        /// <summary>
        /// 见FPKJXXVO中的spbm
        /// </summary>
        public string spbm { get; set; }

        /// <summary>
        /// 见FPKJXXVO中的yhzcbs
        /// </summary>
        public string yhzcbs { get; set; }

        /// <summary>
        /// 见FPKJXXVO中的zzstsgl
        /// </summary>
        public string zzstsgl { get; set; }

        /// <summary>
        /// 见FPKJXXVO中的lslbs
        /// </summary>
        public string lslbs { get; set; }

        /// <summary>
        /// 见FPKJXXVO中的taxcode
        /// </summary>
        public GTTAXCODE taxcode { get; set; }


        /// <summary>
        /// Json序列化中忽略不涉及到的属性
        /// </summary>
        [JsonIgnore]
        [ScriptIgnore]
        [NonSerialized]//json格式无关
        public string itemId;//产品行id号，返回的明细行数据必须回传
        /// <summary>
        /// NonSerialized only applies to fields, so these markers are fields rather than
        /// properties. The three attributes keep them out of Newtonsoft, JavaScriptSerializer and
        /// binary output alike.
        /// </summary>
        [JsonIgnore]
        [ScriptIgnore]
        [NonSerialized]//json格式无关
        public string unitId;//计量单位id，返回的明细行数据必须回传
        /// <summary>
        /// Kept only for logging. Dropping the JsonIgnore would leak it into the request body,
        /// because the class is OptOut.
        /// </summary>
        [NonSerialized]
        [ScriptIgnore]//if用ScriptIgnore，The ignore scope is an object's property，与json格式无关
        [JsonIgnore]//if用json，The ignore scope is nested properties
        public string taxCodeAbbreviation_Cloud;//开票云返回的含有jym验证码发票数据时需要传，内部逻辑没用到，用于日志供查询
    }

    /// <summary>
    /// 见FPKJXXVO中的invoices.items.taxcode
    /// </summary>
    public class GTTAXCODE
    {
        /// <summary>
        /// 编码表版本号
        /// </summary>
        public string bmbb { get; set; }

        /// <summary>
        /// 课税数量
        /// </summary>
        [NonSerialized]
        [ScriptIgnore]
        [JsonIgnore]
        public string kcse;

        /// <summary>
        /// 课征要素
        /// </summary>
        public string kce { get; set; }

        /// <summary>
        /// 零税率标识
        /// </summary>
        public string lslbs { get; set; }

        /// <summary>
        /// 企业自编码
        /// </summary>
        public string qyzbm { get; set; }

        /// <summary>
        /// 税收分类合并编码
        /// </summary>
        public string ssflbm { get; set; }

        /// <summary>
        /// 增值税特殊管理
        /// </summary>
        public string ssyhzc { get; set; }

        /// <summary>
        /// 增值税特殊管理内容
        /// </summary>
        public string ssyhzcnr { get; set; }
    }

    /// <summary>
    /// 见FPKJXXVO中的jzfwTdys
    /// </summary>
    public class GTIVJZFWINFO
    {
        /// <summary>
        /// 见FPKJXXVO中的jzfwfsd
        /// </summary>
        public string jzfwfsd { get; set; }

        /// <summary>
        /// 见FPKJXXVO中的jzfwfsdjtdz
        /// </summary>
        public string jzfwfsdjtdz { get; set; }

        /// <summary>
        /// 见FPKJXXVO中的jzxmmc
        /// </summary>
        public string jzxmmc { get; set; }

        /// <summary>
        /// 见FPKJXXVO中的tdzzsxmbh
        /// </summary>
        public string tdzzsxmbh { get; set; }

        /// <summary>
        /// 见FPKJXXVO中的kdsbz
        /// </summary>
        public string kdsbz { get; set; }
    }

    /// <summary>
    /// 见FPKJXXVO中的bdczyTdys
    /// </summary>
    public class GTIVBDCZNINFO
    {
        /// <summary>
        /// 见FPKJXXVO中的cqzsh
        /// </summary>
        public string cqzsh { get; set; }

        /// <summary>
        /// 见FPKJXXVO中的bdcdz
        /// </summary>
        public string bdcdz { get; set; }

        /// <summary>
        /// 见FPKJXXVO中的bdcjtdz
        /// </summary>
        public string bdcjtdz { get; set; }

        /// <summary>
        /// 见FPKJXXVO中的zlqq
        /// </summary>
        public string zlqq { get; set; }

        /// <summary>
        /// 见FPKJXXVO中的zlqz
        /// </summary>
        public string zlqz { get; set; }

        /// <summary>
        /// 见FPKJXXVO中的kdsbz
        /// </summary>
        public string kdsbz { get; set; }

        /// <summary>
        /// 见FPKJXXVO中的dw
        /// </summary>
        public string dw { get; set; }
    }

    /// <summary>
    /// 见FPKJXXVO中的bdcTdys
    /// </summary>
    public class GTIVBDCXSINFO
    {
        /// <summary>
        /// 见FPKJXXVO中的wqhtbabh
        /// </summary>
        public string wqhtbabh { get; set; }

        /// <summary>
        /// 见FPKJXXVO中的bdcdz
        /// </summary>
        public string bdcdz { get; set; }

        /// <summary>
        /// 见FPKJXXVO中的bdcjtdz
        /// </summary>
        public string bdcjtdz { get; set; }

        /// <summary>
        /// 见FPKJXXVO中的kdsbz
        /// </summary>
        public string kdsbz { get; set; }

        /// <summary>
        /// 见FPKJXXVO中的tdzzsxmbh
        /// </summary>
        public string tdzzsxmbh { get; set; }

        /// <summary>
        /// 见FPKJXXVO中的hdjsjg
        /// </summary>
        public string hdjsjg { get; set; }

        /// <summary>
        /// 见FPKJXXVO中的sjcjhsje
        /// </summary>
        public string sjcjhsje { get; set; }

        /// <summary>
        /// 见FPKJXXVO中的cqzsh
        /// </summary>
        public string cqzsh { get; set; }

        /// <summary>
        /// 见FPKJXXVO中的dw
        /// </summary>
        public string dw { get; set; }
    }

    /// <summary>
    /// 见FPKJXXVO中的hwysfwdzfpmxbList
    /// </summary>
    public class GTIVHWYSINFO
    {
        /// <summary>
        /// 见FPKJXXVO中的qyd
        /// </summary>
        public string qyd { get; set; }

        /// <summary>
        /// 见FPKJXXVO中的ddd
        /// </summary>
        public string ddd { get; set; }

        /// <summary>
        /// 见FPKJXXVO中的ysgjzl
        /// </summary>
        public string ysgjzl { get; set; }

        /// <summary>
        /// 见FPKJXXVO中的ysgjhp
        /// </summary>
        public string ysgjhp { get; set; }

        /// <summary>
        /// 见FPKJXXVO中的yshwmc1
        /// </summary>
        public string yshwmc1 { get; set; }
    }

    /// <summary>
    /// 见FPKJXXVO中的lkysList
    /// </summary>
    public class GTIVLKYSINFO
    {
        /// <summary>
        /// 见FPKJXXVO中的qyd
        /// </summary>
        public string qyd { get; set; }

        /// <summary>
        /// 见FPKJXXVO中的ddd
        /// </summary>
        public string ddd { get; set; }

        /// <summary>
        /// 见FPKJXXVO中的cxr
        /// </summary>
        public string cxr { get; set; }

        /// <summary>
        /// 见FPKJXXVO中的cxrq
        /// </summary>
        public string cxrq { get; set; }

        /// <summary>
        /// 见FPKJXXVO中的sfzjlx
        /// </summary>
        public string sfzjlx { get; set; }

        /// <summary>
        /// 见FPKJXXVO中的sfzjhm
        /// </summary>
        public string sfzjhm { get; set; }

        /// <summary>
        /// 见FPKJXXVO中的jtgjlx
        /// </summary>
        public string jtgjlx { get; set; }

        /// <summary>
        /// 见FPKJXXVO中的dengj
        /// </summary>
        public string dengj { get; set; }
    }

    /// <summary>
    /// 见FPKJXXVO中的cepzmxList
    /// </summary>
    public class GTIVCEPZMXINFO
    {
        /// <summary>
        /// 见PZUploadFileForCEPZMX中的pzlx
        /// </summary>
        public string pzlx { get; set; }

        /// <summary>
        /// 见PZUploadFileForCEPZMX中的fphm
        /// </summary>
        public string fphm { get; set; }

        /// <summary>
        /// 见PZUploadFileForCEPZMX中的fpdm
        /// </summary>
        public string fpdm { get; set; }

        /// <summary>
        /// 见PZUploadFileForCEPZMX中的zzfphm
        /// </summary>
        public string zzfphm { get; set; }

        /// <summary>
        /// 见PZUploadFileForCEPZMX中的pzhm
        /// </summary>
        public string pzhm { get; set; }

        /// <summary>
        /// 见PZUploadFileForCEPZMX中的kjrq
        /// </summary>
        public string kjrq { get; set; }

        /// <summary>
        /// 见PZUploadFileForCEPZMX中的pzhjje
        /// </summary>
        public string pzhjje { get; set; }

        /// <summary>
        /// 见PZUploadFileForCEPZMX中的bckcje
        /// </summary>
        public string bckcje { get; set; }

        /// <summary>
        /// 见PZUploadFileForCEPZMX中的bz
        /// </summary>
        public string bz { get; set; }
    }
}
