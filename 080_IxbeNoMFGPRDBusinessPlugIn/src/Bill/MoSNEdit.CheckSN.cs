/*
 * Controls the serial-number sub-entries of a production order form. SetAuxSNTabVisible shows the
 * auxiliary serial tab and disables the serial toolbar buttons based on the stock parameter
 * ControlSerialNo and on whether rows already hold serials. CheckSN finds other serial rows in the
 * current bill that repeat a given serial number for the same material. The fields hold
 * per-instance state for the rest of the partial class.
 */
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using IxbeNo.BD.ServiceHelper;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.Utils;
using IxbeNo.MFG.ServiceHelper;
using System;
using System.Collections.Generic;
using System.Linq;

namespace IxbeNo.MFG.PRD.Business.PlugIn.Bill
{
    /// <summary>
    /// 生产订单序列号表体维护插件
    /// </summary>
    public partial class MoSNEdit : BaseControlEdit
    {
        private bool IsFirstIn = true;
        private List<long> delentryIds = new List<long>();
        private Dictionary<long, List<string>> mserila = new Dictionary<long, List<string>>();
        private Dictionary<string, DynamicObjectCollection> sResults = new Dictionary<string, DynamicObjectCollection>();
        private Dictionary<string, DynamicObjectCollection> tResults = new Dictionary<string, DynamicObjectCollection>();
        private List<DynamicObject> needValidateEntry = new List<DynamicObject>();

        private void SetAuxSNTabVisible()
        {
            // 启动辅助属性序列号，就允许录入。
            var mainOrgId = MFGBillUtil.GetMainOrgId<long>(this.View);
            // The ControlSerialNo flag is read per main organization of the bill and defaults to
            // false when the profile has no value.
            var controlSerialNo = MFGServiceHelper.GetSystemProfile<bool>(this.Context, mainOrgId, "STK_StockParameter", "ControlSerialNo", false);
            if (controlSerialNo)
            {
                // With serial control on, the tab is shown and the buttons keep their current
                // state, so nothing below runs.
                this.View.GetControl("FTab_AuxSN").Visible = true;
                return;
            }

            if (!controlSerialNo)
            {
                // With serial control off, serial rows cannot be added, deleted, chosen or looked
                // up, but the tab may still be shown so existing serials stay visible.
                this.View.GetBarItem("ToolBarSN", "tbNewSN").Enabled = false;
                this.View.GetBarItem("ToolBarSN", "tbDelSN").Enabled = false;
                this.View.GetBarItem("ToolBarSN", "tbChoseSN").Enabled = false;
                this.View.GetBarItem("ToolBarSN", "tbViewSNMainFile").Enabled = false;
            }

            // 如果单据有序列号的行，则显示序列号分录。
            Entity entity = this.View.BusinessInfo.Entrys.Where<Entity>(en => en.Key == "FTreeEntity").First();
            DynamicObjectCollection detailRows = this.View.Model.GetEntityDataObject(entity);
            // A bill with no detail rows still shows the tab, even though serial control is off.
            if (ListUtils.IsEmpty(detailRows))
            {
                // 如果没有行，则启动此参数就显示。
                this.View.GetControl("FTab_AuxSN").Visible = true;
                return;
            }

            // 如果有行，则看是否有序列号，显示序列号分录，否则仍不显示。
            foreach (var row in detailRows)
            {
                var snNos = row.GetDynamicValue<DynamicObjectCollection>("SerialSubEntity", null);
                // One detail row with serial sub-rows is enough to show the tab, so the loop stops
                // there.
                if (!ListUtils.IsEmpty(snNos))
                {
                    this.View.GetControl("FTab_AuxSN").Visible = true;
                    break;
                }
            }
        }

        /// <summary>
        /// Returns the parent row seqs of duplicates, or an empty list when the serial is not in
        /// currentBillsnDics. For example, serial "A1" on row 2, sub-row 1, material 100 returns
        /// [5] when the group also has row 5 with material 100, and ignores row 7 with material
        /// 200. A null serialNo throws.
        /// </summary>
        private List<int> CheckSN(DynamicObject snNos, Dictionary<string, IGrouping<string, DynamicObject>> currentBillsnDics, string serialNo)
        {
            var res = new List<int>();
            // The lookup key is trimmed, so the dictionary keys must be trimmed too.
            var key = serialNo.Trim();
            var materialId = (snNos.Parent as DynamicObject).GetDynamicObjectItemValue<long>("MaterialId_Id", 0L);
            var parentseq = (snNos.Parent as DynamicObject).GetDynamicObjectItemValue<int>("Seq", 0);
            var seq = snNos.GetDynamicValue<int>("Seq", 0);

            IGrouping<string, DynamicObject> group = null;
            if (currentBillsnDics.TryGetValue(key, out group))
            {
                foreach (var item in group)
                {
                    var t_materialId = (item.Parent as DynamicObject).GetDynamicObjectItemValue<long>("MaterialId_Id", 0L);
                    var t_parentSeq = (item.Parent as DynamicObject).GetDynamicObjectItemValue<int>("Seq", 0);
                    var t_seq = item.GetDynamicObjectItemValue<int>("Seq", 0);
                    // An entry with the same parent seq and sub-row seq is the row itself and is
                    // skipped.
                    if (parentseq != t_parentSeq || seq != t_seq)
                    {
                        if (materialId == t_materialId)
                        {
                            // The list can hold the same parent seq more than once when several of
                            // its sub-rows match.
                            res.Add(t_parentSeq);
                            continue;
                        }
                    }

                }
            }

            return res;
        }

        /// <summary>
        /// A composite key of serial, material and organization. As a struct, its default equality
        /// compares these fields by value.
        /// </summary>
        private struct groupKey
        {
            public string serialNo { get; set; }
            public long materialId { get; set; }
            public long orgId { get; set; }
        }
    }
}
