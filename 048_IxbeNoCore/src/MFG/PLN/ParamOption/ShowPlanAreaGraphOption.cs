/*
 * Parameters for showing the plan area graph: production organizations, list mode, an area to
 * highlight and two display filters.
 */
using Kingdee.BOS.Orm;
using System.Collections.Generic;

namespace IxbeNo.Core.MFG.PLN.ParamOption
{

    public class ShowPlanAreaGraphOption
    {
        public OperateOption Option { get; set; }

        /// <summary>
        /// 生产组织集合
        /// </summary>
        public List<long> PrdOrgIds { get; set; }

        /// <summary>
        /// 是否切换到A模式界面
        /// </summary>
        public bool IsShowList { get; set; }

        /// <summary>
        /// 高亮显示指定的计划区（在指定了该参数的情况下，用不到跳转，因此会留TID检查窗体未
        /// 打开的情况，从而避免打开之后又跳转的复杂情况）
        /// </summary>
        public long CurrentPAId { get; set; }

        /// <summary>
        /// 锁定位置
        /// </summary>
        public bool IsShowByLockInfo { get; set; }

        /// <summary>
        /// 是否只显示现在可以使用的计划区，在采购员等只能修改使用计划区的情况使用
        /// </summary>
        public bool IsShowCanRunInfo { get; set; }

        /// <summary>
        /// PrdOrgIds is set to null, not to an empty list, so readers must handle null. CurrentPAId
        /// 0 and all-false flags match the type defaults.
        /// </summary>
        public ShowPlanAreaGraphOption()
        {
            this.Option = OperateOption.Create();
            this.IsShowList = false;
            this.IsShowByLockInfo = false;
            this.IsShowCanRunInfo = false;
            this.CurrentPAId = 0;
            this.PrdOrgIds = null;
        }
    }
}
