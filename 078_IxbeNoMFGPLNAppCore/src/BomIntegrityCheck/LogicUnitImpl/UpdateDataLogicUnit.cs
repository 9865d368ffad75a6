/*
 * Writes a fault message into every ResultInfo row that has none and copies that message to the
 * ResultData entries with the same material and aux property. It relies on ResultInfo rows with
 * loaded MaterialId and IntBomId objects, as CheckDataLogicUnit builds them.
 */
using System.Linq;
using Kingdee.BOS;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.MFG.App;
using IxbeNo.MFG.Common.BusinessEntity.ENG;

namespace IxbeNo.MFG.PLN.App.Core.BomIntegrityCheck.LogicUnitImpl
{
    /// <summary>
    /// 更新故障等级描述
    /// </summary>
    public class UpdateDataLogicUnit: AbstractCheckLogicUnit
    {
        public override void Do()
        {
            base.Do();
            UpdateCheckResultInfo();
        }

        /// <summary>
        /// 更新校验结果信息
        /// </summary>
        protected void UpdateCheckResultInfo()
        {
            // The key joins material id and aux-property id; for example, material 1001 with aux 0
            // gives "1001||0".
            var resultGroup = CheckOption.ResultData.GroupBy(g => $"{g.MaterialId}||{g.AuxProdId}").ToDictionary(d=>d.Key);
            foreach (DynamicObject row in CheckOption.ResultInfo)
            {
                string msg = DataEntityExtend.GetDynamicValue<string>(row, "FaultMessage", null);
                // Rows that already carry a message are skipped, and so are their ResultData
                // entries.
                if(!string.IsNullOrWhiteSpace(msg)) continue;

                DynamicObject mtrl = DataEntityExtend.GetDynamicValue<DynamicObject>(row, "MaterialId",null);
                // A missing material gives an empty number in the message.
                string number = mtrl == null ? string.Empty : DataEntityExtend.GetDynamicValue<string>(mtrl, "Number", null);
                DynamicObject bom = DataEntityExtend.GetDynamicValue<DynamicObject>(row, "IntBomId",null);
                // With a BOM the message reports an invalid BOM version; without one it says a
                // standard BOM is required.
                if (bom != null)
                {
                    string bomNumber = DataEntityExtend.GetDynamicValue<string>(bom, "Number", null);
                    msg = string.Format(ResManager.LoadKDString("物料{0}存在无效的（未审核或禁用）Bom版本{1}.",
                        "015094000025389", SubSystemType.MFG), number, bomNumber);
                }
                else
                {
                    msg = string.Format(ResManager.LoadKDString("物料{0}必须存在一个最新版本的用途不是组装/报价的标准BOM.",
                        "015099030051385", SubSystemType.MFG), number);
                }
                DataEntityExtend.SetDynamicObjectItemValue(row, "FaultMessage", msg);
                // Ids default to 0, so a row with no aux property gives "1001||0" and matches
                // entries whose AuxProdId is 0.
                string key = $@"{DataEntityExtend.GetDynamicValue<long>(row, "MaterialId_Id", 0)}||{DataEntityExtend.GetDynamicValue<long>(row, "AuxPropId_Id",0)}";
                if(resultGroup.TryGetValue(key, out var rows))
                {
                    foreach (var item in rows)
                    {
                        // Every entry in the group gets the same message, overwriting any earlier
                        // one.
                        item.FaultMessage = msg;
                    }
                }
            }
        }
    }
}
