/*
 * Filters the shortage entry and builds an error text for it. MergeErrorMsg turns per-bill lists
 * of encoded change markers into localized lines asking the user to refresh, and appends them to a
 * caller's StringBuilder. HideZoreQtyRowOnLackEntryByUserParam and RecoveryLackEntryData share the
 * lackEntityDataTmpStock field. The first saves all FLackEntity rows there and drops rows with
 * zero LackQty when the user parameter asks for it; the second puts the saved rows back. Hiding
 * must run before recovery, or recovery does nothing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Kingdee.BOS;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Core.Bill.PlugIn;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata.EntityElement;
using IxbeNo.Core.MFG.Utils;
using IxbeNo.Core.MFG.BizService;
using IxbeNo.Core.MFG.EntityHelper;
using Kingdee.BOS.Resource;

namespace IxbeNo.MFG.PRD.Business.PlugIn.Bill
{
    /// <summary>
    /// 缺料分析单表单插件
    /// </summary>
    public partial class LackBillEdit : AbstractBillPlugIn
    {
        private List<string> supply = new List<string>()
        {
            "FMoSupplyed",
            "FPurSupplyed",
            "FSubPurSupplyed"
        };

        private List<string> match = new List<string>()
        {
            "FMatchInMoStk",
            "FMatchPurInStk",
            "FMatchSubInStk"
        };

        private List<string> ignorePropertyOnCopy = new List<string>()
        {
            "PrdOrgId", "PrdOrgId_Id",
            "BillType", "BillType_Id",
            "Date",
            "CreatorId", "ModifierId", "ApproverId", "ForbidderId", "CreatorId_Id", "ModifierId_Id", "ApproverId_Id", "ForbidderId_Id",
            "CreateDate", "ModifyDate", "ApproveDate", "ForbidDate",
            "ForbidStatus", "DocumentStatus"
        };

        private string entryFAuxPropId = "FAuxPropIdLackMo";
        /// <summary>
        /// Generated once for each plugin instance, so the value stays fixed for the life of this
        /// form.
        /// </summary>
        private string pageId = SequentialGuid.NewGuid().ToString();
        private StringBuilder lastlySelectedMoIds = new StringBuilder();


        /// <summary>
        /// Keys are bill numbers and values are markers. A marker that starts with "@@@@" carries
        /// text that goes straight into a "please refresh" message; any other non-blank marker is
        /// read as material@...@property. Each bill gives at most one block of text, and nothing is
        /// appended when no bill has a non-empty marker.
        /// </summary>
        private void MergeErrorMsg(Dictionary<string, List<string>> msgDatas, StringBuilder errorMsg)
        {
            if (ListUtils.IsEmpty<KeyValuePair<string, List<string>>>(msgDatas))
            {
                return;
            }
            // Keep only bills whose list has at least one value other than the empty string.
            IEnumerable<KeyValuePair<string, List<string>>> source = from i in msgDatas
                                                                     where !ListUtils.IsEmpty<string>(i.Value.Except(new List<string>
                                                                     {
                                                                         string.Empty
                                                                     }))
                                                                     select i;
            if (ListUtils.IsEmpty<KeyValuePair<string, List<string>>>(source))
            {
                return;
            }
            IEnumerable<string> enumerable = source.Select(delegate (KeyValuePair<string, List<string>> s)
            {
                IEnumerable<string> refreshMsgs = from i in s.Value
                                                  where i.StartsWith("@@@@")
                                                  select i;
                if (!ListUtils.IsEmpty<string>(refreshMsgs))
                {
                    // Each "@@@@" marker becomes its own line, with the prefix stripped; for
                    // example "@@@@X" puts X after the bill number.
                    IEnumerable<string> list = Enumerable.ToList<string>(refreshMsgs).Select(delegate (string i)
                    {
                        return string.Format(ResManager.LoadKDString("单据编号为“{0}”{1}，请先进行刷新操作", "015078030041524", SubSystemType.MFG), s.Key, i.Replace("@@@@", ""));
                    });
                    IEnumerable<string> propChangeMsgs = s.Value.Except(refreshMsgs).Except(new List<string>
                    {
                        string.Empty
                    });
                    if (ListUtils.IsEmpty<string>(propChangeMsgs))
                    {
                        return string.Join("\n", list);
                    }
                    // Splitting on '@' takes the first part as the material number and the last
                    // part as the property name, so "M01@Qty" gives M01 and Qty, and a marker with
                    // no '@' gives the same text for both.
                    var changedProps = from a in propChangeMsgs
                                  let array = a.Split(new char[]
                                  {
                                      '@'
                                  })
                                  select new { MaterialNumber = Enumerable.First<string>(array), PropName = Enumerable.Last<string>(array) };
                    // Only the material number of the first changed marker is shown; property
                    // names from all markers are de-duplicated and comma-joined. For example,
                    // markers "M01@Qty" and "M02@Qty" produce one line naming M01 and Qty.
                    string value = string.Format(ResManager.LoadKDString("单据编号为“{0}”，产品编码为“{1}”的分录中“{2}”字段的值已发生变化，请先进行刷新操作", "015078000021392", SubSystemType.MFG), s.Key, changedProps.FirstOrDefault().MaterialNumber, string.Join(",", Enumerable.Distinct<string>(from x in changedProps
                                                                                                                                                                                                                                                          select x.PropName)));
                    return string.Join("\n", list) + "\n" + value;
                }
                // With no refresh markers, blank and whitespace-only markers are dropped; a bill
                // with nothing left yields an empty string, which is removed below.
                IEnumerable<string> notEmptyMsgs = from i in s.Value
                                                   where !i.IsNullOrEmptyOrWhiteSpace()
                                                   select i;
                if (ListUtils.IsEmpty<string>(notEmptyMsgs))
                {
                    return string.Empty;
                }
                var changedFields = from f in notEmptyMsgs
                              let array = f.Split(new char[]
                              {
                                  '@'
                              })
                              select new { MaterialNumber = Enumerable.First<string>(array), PropName = Enumerable.Last<string>(array) };
                // Unlike the refresh branch, property names here are joined without removing
                // duplicates.
                return string.Format(ResManager.LoadKDString("单据编号为“{0}”，产品编码为“{1}”的分录中“{2}”字段的值已发生变化，请先进行刷新操作", "015078000021392", SubSystemType.MFG), s.Key, changedFields.FirstOrDefault().MaterialNumber, string.Join(",", from x in changedFields
                                                                                                                                                                                                                                            select x.PropName));
            });
            if (ListUtils.IsEmpty<string>(enumerable))
            {
                return;
            }
            // Empty per-bill results are removed so they don't add blank lines to errorMsg.
            List<string> billMsgs = Enumerable.ToList<string>(enumerable);
            billMsgs.RemoveAll(delegate (string i)
            {
                return StringUtils.EqualsIgnoreCase(i, string.Empty);
            });
            if (ListUtils.IsEmpty<string>(billMsgs))
            {
                return;
            }
            billMsgs.ForEach(delegate (string i)
            {
                errorMsg.AppendLine(i);
            });
        }

        /// <summary>
        /// Business service used for this form; GetNewInstance returns a fresh object of the same
        /// type each time it is called.
        /// </summary>
        private class DefaultFormBusinessService : AbstractMfgDynForgaldeRo
        {
            public override IFormBusinessSercice GetNewInstance()
            {
                return new LackBillEdit.DefaultFormBusinessService();
            }
        }

        private void HideZoreQtyRowOnLackEntryByUserParam()
        {
            // The old snapshot is cleared first, so a later recovery cannot restore rows saved on
            // an earlier run when the parameter is now off or the entry is empty.
            lackEntityDataTmpStock = null;
            // The user parameter defaults to false, and in that case all rows stay visible.
            if (!(MFGBillUtil.GetUserParam<bool>(base.View, "OnlyShowNotZoreData", false)))
            {
                return;
            }
            Entity entity = this.View.BusinessInfo.GetEntity("FLackEntity");
            DynamicObjectCollection entityDataObject = this.Model.GetEntityDataObject(entity);
            if (!ListUtils.IsEmpty<DynamicObject>(entityDataObject) )
            {
                // The snapshot is a separate collection holding the same row objects, so clearing
                // or removing rows from the model does not empty it.
                lackEntityDataTmpStock = new DynamicObjectCollection(entity.DynamicObjectType, null);
                foreach (DynamicObject item in entityDataObject)
                {
                    lackEntityDataTmpStock.Add(item);
                }
            }

            // The matches are copied into a list first, because removing rows from the live
            // collection while enumerating it would fail.
            List<DynamicObject> list = Enumerable.ToList<DynamicObject>(Enumerable.Where<DynamicObject>(entityDataObject, delegate (DynamicObject o)
            {
                return IxbeNo.Core.MFG.EntityHelper.DataEntityExtend.GetDynamicValue<decimal>(o, "LackQty", 0) == 0;
            }));
            foreach (DynamicObject zeroLackRow in list)
            {
                entityDataObject.Remove(zeroLackRow);
                            
            }
            // Rows are renumbered from 1 so Seq has no gaps. For example, LackQty 5, 0, 3 leaves
            // two rows with Seq 1 and 2.
            int num = 0;
            foreach (DynamicObject keptRow in entityDataObject)
            {
                IxbeNo.Core.MFG.EntityHelper.DataEntityExtend.SetDynamicObjectItemValue(keptRow, "Seq", ++num);
            }
            base.View.UpdateView("FLackEntity");
        }

        /// <summary>
        /// Puts back every row saved by the hide step, in its original order. It does nothing when
        /// no snapshot exists, and it does not refresh the grid itself.
        /// </summary>
        private void RecoveryLackEntryData()
        {
            if (ListUtils.IsEmpty<DynamicObject>(lackEntityDataTmpStock))
            {
                return;
            }
            Entity entity = this.View.BusinessInfo.GetEntity("FLackEntity");
            DynamicObjectCollection entityDataObject = this.Model.GetEntityDataObject(entity);
            // The live collection is cleared before re-adding, so the visible rows are not
            // duplicated.
            entityDataObject.Clear();
            foreach (DynamicObject item in lackEntityDataTmpStock)
            {
                entityDataObject.Add(item);
            }
        }
    }
}
