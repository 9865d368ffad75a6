/*
 * Holds what a plan-object selection returns: the loaded bills, the rows picked in the dynamic
 * list, and the target view. IsValidRow lets callers keep only picked entries.
 */
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Orm.DataEntity;
using System;
using System.Collections.Generic;
using System.Linq;

namespace IxbeNo.MFG.PLN.Business.PlugIn.DynamicForm.WizardForm
{
    /// <summary>
    /// 选择计划对象的选择条件
    /// </summary>
    [Serializable]
    public class SelPlanObjContext
    {
        /// <summary>
        /// 选择的行
        /// </summary>
        public IEnumerable<DynamicObject> SelDataEntities { get; set; }

        /// <summary>
        /// 动态列表的选择行
        /// </summary>
        public IEnumerable<ListSelectedRow> SelListRows { get; set; }
        /// <summary>
        /// 计划对象界面
        /// </summary>
        public IDynamicFormView View { get; set; }

        /// <summary>
        /// 行是否有效
        /// </summary>
        /// <param name="billPkId"></param>
        /// <param name="entityPkId"></param>
        /// <returns></returns>
        public bool IsValidRow(string billPkId, string entityPkId)
        {
            // Matches on bill key, and on entry key unless the picked row's entry key is blank,
            // which accepts every entry of that bill.
            return SelListRows.FirstOrDefault(row => row.PrimaryKeyValue == billPkId && (row.EntryPrimaryKeyValue == entityPkId || string.IsNullOrWhiteSpace(row.EntryPrimaryKeyValue))) != null;
        }

    }
}
