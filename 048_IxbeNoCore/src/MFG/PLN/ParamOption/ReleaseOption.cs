/*
 * Holds the settings for a release run: a default bill type for each release type, per-bill
 * maximum entry counts, purchase defaults and a progress item advanced as rows are handled.
 * DefaultBillType chooses the bill type from the releaseType variable in ActionOption.
 * AddActionRecord moves the progress forward by ActionRecord.
 */
using Kingdee.BOS.Orm;
using IxbeNo.Core.MFG.Common;
using static IxbeNo.Core.MFG.EnumConst.Enums;

namespace IxbeNo.Core.MFG.PLN.ParamOption
{

    public class ReleaseOption
    {
        /// <summary>
        /// StartNetCtrl is the only property given a non-default value. ActionOption stays null
        /// until it is set, and DefaultBillType dereferences it.
        /// </summary>
        public ReleaseOption()
        {
            // Defaults to true, while the other flags default to false.
            this.StartNetCtrl = true;
        }

        /// <summary>
        /// 相关配置
        /// </summary>
        public OperateOption ActionOption { get; set; }

        /// <summary>
        /// 处理行数
        /// </summary>
        public int ActionRecord { get; set; }

        /// <summary>
        /// 进度条对象
        /// </summary>
        public TaskProgressItem TaskProItem { get; set; }

        /// <summary>
        /// 是否自动下达
        /// </summary>
        public bool AutoRelease { get; set; }

        /// <summary>
        /// 是否生成网控生产订单
        /// </summary>
        public bool StartNetCtrl { get; set; }

        /// <summary>
        /// 根据传入的各类型对应的默认单据类型选择单据类型，默认为MO下达
        /// </summary>
        /// <returns></returns>
        public string DefaultBillType()
        {
            // The MO bill type is the fallback whenever no release type is read.
            string releaseBillType = this.MOBillType;

            Enu_ReleaseType type;
            // When TryGetVariableValue finds no readable releaseType it returns false, and the MO
            // type is kept. For example, with type SubRequest the result is SubRequestBillType.
            if (this.ActionOption.TryGetVariableValue("releaseType", out type))
            {
                switch (type)
                {
                    case Enu_ReleaseType.Mo:
                        releaseBillType = this.MOBillType;
                        break;
                    case Enu_ReleaseType.SubRequest:
                        releaseBillType = this.SubRequestBillType;
                        break;
                    case Enu_ReleaseType.PurChase:
                        releaseBillType = this.PurchaseBillType;
                        break;
                    case Enu_ReleaseType.OrgEnTrust:
                        releaseBillType = this.EntrustBillType;
                        break;
                    // Any other enum value also falls back to the MO bill type.
                    default:
                        releaseBillType = this.MOBillType;
                        break;
                }
            }
            return releaseBillType;
        }

        /// <summary>
        /// 增加已经处理行数
        /// </summary>
        public void AddActionRecord()
        {
            // Without a progress item nothing is recorded. Otherwise each call adds ActionRecord
            // to the progress value, e.g. ActionRecord 50 called three times adds 150.
            if (TaskProItem != null)
            {
                TaskProItem.ProgressValue += this.ActionRecord;
            }
        }

        /// <summary>
        /// 单据最大采购方案行数
        /// </summary>
        /// <value>The max pur entry count.</value>
        public int MaxPurEntryCount { get; set; }

        /// <summary>
        /// 单据最大生产方案行数
        /// </summary>
        public int MaxProEntryCount { get; set; }

        /// <summary>
        /// 单据最大委外方案行数
        /// </summary>
        public int MaxSubEntryCount { get; set; }

        /// <summary>
        /// 生产订单的单据类型
        /// </summary>
        public string MOBillType { get; set; }

        /// <summary>
        /// 组织间委托的单据类型
        /// </summary>
        public string EntrustBillType { get; set; }

        /// <summary>
        /// 采购申请的单据类型
        /// </summary>
        public string PurchaseBillType { get; set; }

        /// <summary>
        /// 委外申请单的单据类型
        /// </summary>
        public string SubRequestBillType { get; set; }

        /// <summary>
        /// 采购申请单的单据状态
        /// </summary>
        public string PurchaseStatus { get; set; }

        /// <summary>
        /// 是否处理采购代替料
        /// </summary>
        public bool IsCarryReplace { get; set; }

        /// <summary>
        /// 默认采购部门
        /// </summary>
        public long DefPurchaseDeptId { get; set; }

        /// <summary>
        /// 默认采购员
        /// </summary>
        public long DefPurchaseMan { get; set; }

        /// <summary>
        /// 按计划负责人指定采购部门和采购员
        /// </summary>
        public bool IsPurchaseManByPlan { get; set; }
    }
}
