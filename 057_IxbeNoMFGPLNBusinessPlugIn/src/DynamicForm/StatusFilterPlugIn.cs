/*
 * Adjusts the status filters in a common filter dialog. When the loaded scheme is the default one,
 * the cancel, close and forbid status filters are preset to the value "A".
 */
using Kingdee.BOS.Core.CommonFilter;
using Kingdee.BOS.Core.CommonFilter.PlugIn;
using Kingdee.BOS.Core.CommonFilter.PlugIn.Args;
using Kingdee.BOS.Model.CommonFilter;
using Kingdee.BOS.Model.ListFilter;
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace IxbeNo.MFG.PLN.Business.PlugIn.DynamicForm
{
    /// <summary>
    /// 过滤方案修改
    /// </summary>
    /// <remarks>
    /// “方案名称”选择缺省值时，将弹出界面内的作废状态、关闭状态、禁用状态过滤框里的下拉选项“查询状态为A值的数据”默认为选中状态进行交互调整。
    /// </remarks>
    [Description("过滤界面缺省过滤方案作废状态、关闭状态、禁用状态调整插件")]
    public class StatusFilterPlugIn : AbstractCommonFilterPlugIn
    {
        public override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            var model = (ListFilterModel)(object)this.View.Model;
            if (model == null)
            {
                return;
            }
            // Schemes that are not the default keep their stored status filter values.
            if (model.SchemeEntity.DefaultFlag == DefualtSchemeEnum.Default)
            {
                var Setting= model.StatusFilterObject.Setting;
                foreach (Dictionary<string, object> item in Setting)
                {
                    // ContainsValue checks every value of the setting entry, so any entry holding
                    // one of the three field keys gets its Value overwritten with "A". Other
                    // entries are left as they are.
                    if(item.ContainsValue("FCANCELSTATUS"))
                    item["Value"] = "A";
                    if (item.ContainsValue("FCLOSESTATUS"))
                        item["Value"] = "A";
                    if (item.ContainsValue("FFORBIDSTATUS"))
                        item["Value"] = "A";
                }
            }
        }
    }
}
