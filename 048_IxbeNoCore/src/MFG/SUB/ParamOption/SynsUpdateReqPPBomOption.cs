/*
 * Bundles what a PPBom synchronization pass over subcontract requests needs: PPBom, BOM and
 * request rows, grouped virtual-part lookups, a consult date string, expansion switches, and the
 * reserve rows to change or release. The constructor gives ChangeRows and ReleaseRows empty lists
 * so rows can be appended directly, leaves taskProgressItem null, and sets Increment to 10; every
 * other collection stays null until the caller fills it.
 */
using Kingdee.BOS.Orm.DataEntity;
using IxbeNo.Core.MFG.Common;
using IxbeNo.Core.MFG.PLN.Reserved;
using System;
using System.Collections.Generic;
using System.Linq;

namespace IxbeNo.Core.MFG.SUB.ParamOption
{
    [Serializable]
    public class SynsUpdateReqPPBomOption
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public SynsUpdateReqPPBomOption()
        {
            this.ChangeRows = new List<ReserveChangeRow>();
            this.ReleaseRows = new List<ReleaseRowInfo>();
            // Assigning null only restates the default; a progress item exists only if a caller
            // sets one.
            this.taskProgressItem = null;
            // Increment starts at 10 rather than 0, so an option built without setting it still
            // carries a nonzero step.
            this.Increment = 10;
        }

        /// <summary>
        /// 委外用料清单实体数据
        /// </summary>
        public List<DynamicObject> ppbomData { get; set; }

        /// <summary>
        /// 物料清单实体数据
        /// </summary>
        public List<DynamicObject> bomData { get; set; }

        /// <summary>
        /// 计算机编码
        /// </summary>
        public string computerID { get; set; }

        /// <summary>
        /// 委外计划订单明细数据
        /// </summary>
        public List<DynamicObject> subReqDatas { get; set; }

        /// <summary>
        /// 委外用料清单值列表
        /// </summary>
        public List<long> ppBomIds { get; set; }

        /// <summary>
        /// 程序段-虚拟件数据（重复段）
        /// </summary>
        public Dictionary<long, IGrouping<long, DynamicObject>> dicVirPpBom { get; set; }

        /// <summary>
        /// 委外计划订单明细互相的虚拟件
        /// </summary>
        public Dictionary<long, IGrouping<long, DynamicObject>> dicConfirmVirPpBom { get; set; }
        /// <summary>
        /// 格式：yyyy-MM-dd
        /// </summary>
        public string conSultDate { get; set; }
        /// <summary>
        /// 展开时是否跳过遇子项就停段控制展开 是：展开是展开到最低阶，否则：根据参数是否启用BOM展开按阶次继续展开
        /// </summary>
        public bool isSkipExpand { get; set; }
        /// <summary>
        /// 用于区分是单据变动(保存会UpdateOption传入true)，还是排产更新计划时间(覆盖变动数据结构)
        /// false-是修改用料清单明细分录的需求日期调用的，true-保存时，计划时间变动，或者生成委外订单数据，调用的
        /// false-不是新单，true-新单
        /// </summary>
        public bool isNewOrder { get; set; }
        /// <summary>
        /// 修改新单的分录需求时间段
        /// </summary>
        public Dictionary<long, IGrouping<long, DynamicObject>> dicSubReqNeedDates { get; set; }
        public TaskProgressItem taskProgressItem { get; set; }
        public Int32 Increment { get; set; }
        /// <summary>
        /// 更新预留数据使用
        /// </summary>
        public List<ReserveChangeRow> ChangeRows { get; set; }
        /// <summary>
        /// 删除预留数据
        /// </summary>
        public List<ReleaseRowInfo> ReleaseRows { get; set; }
        /// <summary>
        /// Maps a string key to a list of field definitions; the constructor does not create it, so
        /// it is null unless assigned.
        /// </summary>
        public Dictionary<string, List<Kingdee.BOS.Core.Metadata.FieldElement.Field>> dicExceptFields
        {
            get;
            set;
        }
        /// <summary>
        /// A flag separate from dicExceptFields; it defaults to false while the dictionary defaults
        /// to null.
        /// </summary>
        public bool isExceptField { get; set; }

        /// <summary>
        /// 展开用料清单时，当遇到子项计划订单等特征物料时，是否只展开一层就停段展开
        /// 为True时 当遇到子项计划订单等特征物料时，只展开一层就停段展开
        /// 为False时 当遇到子项计划订单等特征物料时，按BOM（层，阶次）外协阶次以下继续展开
        /// </summary>
        public bool isExpandOne { get; set; }
    }
}
