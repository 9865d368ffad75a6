using System;
using System.Collections.Generic;

namespace IxbeNo.FIN.Core.Object.IV
{      
    /// <summary>
    /// Request body for creating an electronic invoice; the short property names are the wire field
    /// names, so renaming one changes the serialised payload.
    /// </summary>
    public class CreateEIVClass
    {
        /// <summary>
        /// 含税标志 0：金额不含税 1：金额含税
        /// </summary>
        public string hsbz { get; set; }

        /// <summary>
        /// 订单号
        /// </summary>
        public string ddh { get; set; }

        /// <summary>
        /// 开票类型 蓝字发票网络版：BLUE 红字：RED 红字发票通知单：RED_NOTIFICATION 
        /// </summary>
        public string kplx { get; set; }

        /// <summary>
        /// 销售方纳税识别号
        /// </summary>
        public string xhf_nsrsbh { get; set; }

        /// <summary>
        /// 销售方名称
        /// </summary>
        public string xhf_mc { get; set; }

        /// <summary>
        /// 销售方地址电话
        /// </summary>
        public string xhf_dzdh { get; set; }

        /// <summary>
        /// 销售方银行账号
        /// </summary>
        public string xhf_yhzh { get; set; }

        /// <summary>
        /// 购方纳税识别号
        /// </summary>
        public string ghf_nsrsbh { get; set; }

        /// <summary>
        /// 购方名称
        /// </summary>
        public string ghf_mc { get; set; }

        /// <summary>
        /// 手机号码
        /// </summary>
        public string ghf_sj { get; set; }

        /// <summary>
        /// 开票人
        /// </summary>
        public string kpy { get; set; }

        /// <summary>
        /// 合计不含税金额（累计金额）
        /// </summary>
        public string hjbhsje { get; set; }

        /// <summary>
        /// 合计开票税额（累计税额）
        /// </summary>
        public string kphjse { get; set; }

        /// <summary>
        /// 价税合计金额
        /// </summary>
        public string jshjje { get; set; }

        /// <summary>
        /// 原发票代码
        /// </summary>
        public string yfpdm { get; set; }

        /// <summary>
        /// 原发票号码
        /// </summary>
        public string yfphm { get; set; }

        /// <summary>
        /// 数电发票项目行
        /// </summary>
        public List<CreateEIVItem> items { get; set; }
    }
    
    /// <summary>
    /// One line of the invoice request; names are wire field names and every value is text.
    /// </summary>
    public class CreateEIVItem
    {
        /// <summary>
        /// 项目类型
        /// </summary>
        public string xmlx { get; set; }

        /// <summary>
        /// 项目名称
        /// </summary>
        public string xmmc { get; set; }


        /// <summary>
        /// 项目单位
        /// </summary>
        public string xmdw { get; set; }

        /// <summary>
        /// 规格型号
        /// </summary>
        public string ggxh { get; set; }

        /// <summary>
        /// 项目数量
        /// </summary>
        public string xmsl { get; set; }

        /// <summary>
        /// 项目单价
        /// </summary>
        public string xmdj { get; set; }

        /// <summary>
        /// 项目金金额
        /// </summary>
        public string xmje { get; set; }

        /// <summary>
        /// 税率
        /// </summary>
        public string sl { get; set; }        

        /// <summary>
        /// 税额
        /// </summary>
        public string se { get; set; }       
    }
}
