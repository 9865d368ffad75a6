using System;

namespace Kingdee.BOS.BusinessEntity.OnLineTips
{
    /// <summary>
    /// 返回值加级获取
    /// </summary>
    [Serializable]
    public class OnlineTips
    {

        /// <summary>
        /// POS内码
        /// </summary>
        public Int32 FTIPPOSTID { get; set; }

        /// <summary>
        ///      TIP内码
        /// </summary>
        public Int32 FTEMPPOSID { get; set; }

        /// <summary>
        /// 所属系统
        /// </summary>
        public String FSYS { get; set; }

        /// <summary>
        /// 对象类别
        /// </summary>
        public String FOBJECT { get; set; }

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
        /// 提示类标题 
        /// </summary>
        public String FTITLE { get; set; }

        /// <summary>
        /// 统一资源定位
        /// </summary>
        public String FURL { get; set; }

        /// <summary>
        /// 描述
        /// </summary>
        public String FTEXT { get; set; }

        /// <summary>
        /// 主键
        /// </summary>
        public Int32 TIPFENTRYID { get; set; }

        /// <summary>
        /// 行为类型  
        /// </summary>
        public String FACTIONTYPE { get; set; }

    }
}
