using System;

namespace Kingdee.BOS.BusinessEntity.OnLineTips
{
    /// <summary>
    /// TIP 明细信息
    /// </summary>
    [Serializable]
    public class OnlineTipsContentInfo
    {
        /// <summary>
        /// 明细内码
        /// </summary>
        public String FEntryID { get; set; }

        /// <summary>
        /// Plain string field. No conversion or validation happens in this class.
        /// </summary>
        public String FTIPTYPESYS { get; set; }

        /// <summary>
        /// 序号
        /// </summary>
        public Int32 FSEQ { get; set; }

        /// <summary>
        /// 系统对象
        /// </summary>
        public String FSYSOBJECT { get; set; }

        /// <summary>
        /// 系统对象字段
        /// </summary>
        public String FFIELDNAME { get; set; }

        /// <summary>
        /// 提示类别
        /// </summary>
        public String FTIPTYPE { get; set; }

        /// <summary>
        /// 是否菜单栏菜单
        /// </summary>
        public String FISMAINMENUBARITEM { get; set; }

        /// <summary>
        /// 提示类别（实体）
        /// </summary>
        public String FTIPTYPEENTITY { get; set; }

        /// <summary>
        /// 控件对象-ID
        /// </summary>
        public String FFIELDID { get; set; }

        /// <summary>
        /// 控件对象-实体
        /// </summary>
        public String FENTRYBARID { get; set; }

        /// <summary>
        /// 控件类型
        /// </summary>
        public String FCONTROLTYPE { get; set; }

        /// <summary>
        /// 是否自定义（0 ：非自定义 1：自定义）
        /// </summary>
        public String FCUST { get; set; }

        /// <summary>
        /// TIP模板
        /// </summary>
        public Int32 FTIPTEMPLATE { get; set; }

        /// <summary>
        /// Plain string field carried as is with the rest of the tip entry.
        /// </summary>
        public String FOVERSION { get; set; }

    }
}
