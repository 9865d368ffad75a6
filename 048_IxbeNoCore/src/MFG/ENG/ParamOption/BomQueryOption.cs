/*
 * Parameters for a BOM query expansion. It extends SqlBomExpandOption with the required quantity,
 * whether outsourcing BOMs are shown, and whether children are fetched for a sales BOM.
 */
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.ConvertElement.ServiceArgs;
using Kingdee.BOS.Orm.DataEntity;
using IxbeNo.Core.MFG.EnumConst;
using static IxbeNo.Core.MFG.EnumConst.Enums;
using System;

namespace IxbeNo.Core.MFG.ENG.ParamOption
{
    /// <summary>
    /// Bom查询-展开参数对象
    /// </summary>
    [Serializable]
    public class BomQueryOption : SqlBomExpandOption
    {
        #region 属性
        /// <summary>
        /// 需求数量
        /// </summary>
        public int MaterialNum
        {
            get;
            set;
        }

        /// <summary>
        /// 是否显示委外BOM
        /// </summary>
        public bool IsShowOutSource
        {
            get;
            set;
        }

        /// <summary>
        /// 是否为销售BOM 获取子项,
        /// </summary>
        public bool IsForSelBomChildren
        {
            get;
            set;
        }

        #endregion

        #region 构造函数

        /// <summary>
        /// Passes the BOM form metadata straight to the base option and adds no setup, so
        /// MaterialNum starts at 0 and both flags start as false.
        /// </summary>
        public BomQueryOption(FormMetadata bomMetadata)
            : base(bomMetadata)
        {


        }

        #endregion
    }
}
