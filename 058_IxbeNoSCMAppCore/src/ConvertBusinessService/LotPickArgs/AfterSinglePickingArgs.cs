/*
 * Holds the outcome of a single pick for AfterSinglePicking of AbstractSinglePickPlugIn. It
 * carries the result records, the inventory table they came from, the filter and sort strings
 * used, the demand entities, and the material info keyed by long.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core;
using IxbeNo.Core.MFG.ENG;
using IxbeNo.Core.SCM;
using IxbeNo.Core.SCM.STK;
using System.Collections.Generic;
using System.Data;
using System;
using IxbeNo.BD.Common.BusinessEntity;

namespace IxbeNo.SCM.App.Core.ConvertBusinessService.LotPickArgs
{
    public class AfterSinglePickingArgs : EventArgs
    {
        /// <summary>
        /// 捡货结果集
        /// </summary>
        public InvQueryRetRecord[] rets { get; set; }
        /// <summary>
        /// 库存数据集
        /// </summary>
        public DataTable InvDatas { get; set; }
        /// <summary>
        /// 过滤字符串
        /// </summary>
        public string FilterString { get; set; }
        /// <summary>
        /// 排序字符串
        /// </summary>
        public string SortString { get; set; }

        /// <summary>
        /// 捡货需求实体，可通过包含在自定义对象中与捡货结果关联，批号捡货之后就根据结果回写的扩展实体信息
        /// </summary>
        public ExtendedDataEntity[] Entity { get; set; }

        /// <summary>
        /// 参与捡货的需求物料信息
        /// </summary>
        public Dictionary<long, MaterialInfo> MatInfo { get; set; }
    }
}
