/*
 * Supports the serial-number entry of a production report bill. CheckSN finds the material rows of
 * the bill that already hold a given serial number for the same material. GetSNFilter builds the
 * SQL condition that limits the serial numbers offered for the current report row to those of its
 * production order entry that this row has not already taken. Both read serial rows together with
 * their parent material rows, and rows are identified by Seq.
 */
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS;
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.Bill.PlugIn;
using Kingdee.BOS.Core.Bill.PlugIn.Args;
using Kingdee.BOS.Core.CommonFilter;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.Utils;
using IxbeNo.MFG.ServiceHelper;
using IxbeNo.MFG.ServiceHelper.PRD;

namespace IxbeNo.MFG.PRD.Business.PlugIn.Bill
{
    public partial class PRDReportBillEdit : BaseControlEdit
    {
        /// <summary>
        /// Returns the material-row Seq of each other serial row with the same serial number and
        /// material. For example, if serial A1 is on material row 1 (serial Seq 1) and on material
        /// row 3 (serial Seq 2) with the same material, checking row 1 gives [3]. The list is empty
        /// when nothing matches, and it repeats a Seq when one material row holds the number twice.
        /// </summary>
        private List<int> CheckSN(DynamicObject snNos, Dictionary<string, IGrouping<string, DynamicObject>> currentBillsnDics, string serialNo)
        {
            List<int> results = new List<int>();
            // currentBillsnDics is keyed by serial number, so the number is trimmed before the
            // lookup.
            string key = serialNo.Trim();
            
            // 获取物料ID和当前序列号的Seq
            long currentMaterialId = (snNos.Parent as DynamicObject).GetDynamicObjectItemValue<long>("MaterialId_Id");
            // A serial row is identified by the pair of its parent material Seq and its own Seq.
            // The comparison below uses the same pair to skip the row being checked.
            int currentMatSeq = (snNos.Parent as DynamicObject).GetDynamicObjectItemValue<int>("Seq");
            int currentSnSeq = snNos.GetDynamicValue<int>("Seq");
            
            if(currentBillsnDics.TryGetValue(key, out var detailSNItems))
            {
                foreach(DynamicObject detailSNItem in detailSNItems)
                {
                    // 获取业务单据行中序列号记录对应的物料ID
                    long detailMaterialId = (detailSNItem.Parent as DynamicObject).GetDynamicObjectItemValue<long>("MaterialId_Id");
                    
                    // 获取物料行和序列号的Seq
                    int matSeq = (detailSNItem.Parent as DynamicObject).GetDynamicObjectItemValue<int>("Seq");
                    int snSeq = detailSNItem.GetDynamicObjectItemValue<int>("Seq");
                    
                    // 当前行和业务单据行的序列号必须是不同的行
                    if(currentMatSeq != matSeq || currentSnSeq != snSeq)
                    {
                        // 只有当物料相同时,才认为序列号是重复的
                        if(currentMaterialId == detailMaterialId)
                        {
                            results.Add(matSeq);
                        }
                    }
                }
            }
            return results;
        }

        /// <summary>
        /// 获取序列号过滤条件（默认系统中已下达的序列号方式，精准过滤）
        /// </summary>
        /// <returns></returns>
        private string GetSNFilter()
        {
            string strFilter = string.Empty;
            // The serial subentity data is the one under the current report row, and its Parent is
            // that report row.
            var snEntity = View.BusinessInfo.Entrys.Where(en => en.Key.EqualsIgnoreCase("FSerialSubEntity")).FirstOrDefault();
            var snDyEntity = View.Model.GetEntityDataObject(snEntity);
            DynamicObject parentDynObj = snDyEntity.Parent as DynamicObject;
            
            // 获取当前汇报分录对应的生产订单分录ID
            long sourceID = parentDynObj.GetDynamicValue<long>("MoEntryId");
            // Without a production order entry the method returns an empty string. An order with
            // no selectable serial left yields " 1=0" instead.
            if (sourceID <= 0)
            {
                return strFilter;
            }
            
            // 根据生产订单分录ID获取序列号信息
            DynamicObjectCollection snInfo = MoSNServiceHelper.GetMoSNInfo(base.Context, new List<long>() { sourceID });
            
            // 可选的序列号
            List<long> orderSN = new List<long>();
            
            // 当前汇报分录关联的序列号
            List<long> currentUnOrderSN = new List<long>();
            
            // 当前单据已选取的序列号
            List<long> otherSN = new List<long>();
            
            if (!snInfo.IsEmpty())
            {
                // The list starts from every serial number recorded for the production order
                // entry.
                orderSN = snInfo.Select(en => en.GetDynamicValue<long>("FSERIALID")).ToList() ;
                long rptEntryId = parentDynObj.GetDynamicValue<long>("Id");
                
                // 当前汇报分录关联的序列号
                currentUnOrderSN = new List<long>();
                if (rptEntryId > 0)
                {
                    var parents = snInfo;
                    currentUnOrderSN = parents.Where(en => en.GetDynamicValue<long>("FRPTENTRYID") == rptEntryId).Select(en => en.GetDynamicValue<long>("FSERIALID")).ToList();
                }
                
                if (!currentUnOrderSN.IsEmpty())
                {
                    // 合并当前汇报分录关联的序列号
                    foreach (long id in currentUnOrderSN)
                    {
                        if (!orderSN.Contains(id))
                        {
                            orderSN.Add(id);
                        }
                    }
                }
                
                // 剔除当前序列号(已经选取过的)
                otherSN = new List<long>();
                if (!snDyEntity.IsEmpty())
                {
                    // Serial numbers already on this report row's serial subentity are removed so
                    // they are not offered again.
                    otherSN = snDyEntity.Select(en => en.GetDynamicValue<long>("SerialId_Id")).ToList();
                    foreach (long id in otherSN)
                    {
                        if (orderSN.Contains(id))
                        {
                            orderSN.Remove(id);
                        }
                    }
                }
            }
            
            if (!orderSN.IsEmpty())
            {
                // With ids 101 and 102 left, this gives " FSERIALID IN (101,102)". The leading
                // space lets the caller append the condition.
                strFilter = string.Format(" FSERIALID IN ({0})", string.Join(",", orderSN));
            }
            else
            {
                // An always-false condition, so the selection list shows no serial number.
                strFilter = " 1=0";
            }
            
            return strFilter;
        }
    }
}
