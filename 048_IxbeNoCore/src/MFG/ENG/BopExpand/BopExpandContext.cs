/*
 * Serializable holder for the data of one BOP expansion: the result bill object, the expanded
 * result rows, the BOP resource-view rows and the expansion source object. It only stores
 * references and has no logic.
 */
using Kingdee.BOS.Orm.DataEntity;
using System;
using System.Collections.Generic;

namespace IxbeNo.Core.MFG.ENG.BopExpand
{
    [Serializable]
    public class BopExpandContext
    {
        public BopExpandContext()
        {

        }

        /// <summary>
        /// 结果单据动态对象
        /// </summary>
        public DynamicObject BomExpandResultEntity { get; set; }

        /// <summary>
        /// 展开后的结果集
        /// </summary>
        public List<DynamicObject> ExpandResultDataEntitys { get; set; }

        /// <summary>
        /// BOP结构树资源视图行（对应BOP选项）
        /// </summary>
        public List<DynamicObject> BomBopEntitys { get; set; }

        /// <summary>
        /// 展开数据源
        /// </summary>
        public DynamicObject BopExpandSourceDataEntities { get; set; }
    }
}
