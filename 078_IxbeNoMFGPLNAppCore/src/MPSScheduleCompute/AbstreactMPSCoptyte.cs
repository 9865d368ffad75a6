/*
 * Runs a master production schedule computation as a three-level pipeline. A strategy reads the
 * enabled logic-unit rows of a compute model, and each logic unit reads its enabled data-policy
 * rows; both levels create their concrete types from type-name strings stored in those rows. Rows
 * are sorted by Seq before creation, so Seq sets the run order. All progress goes into one
 * MrpProgressData collection on the compute bill: the strategy gives each unit a percent range,
 * each unit gives its policies end points inside that range, and both levels append message rows.
 * Strategy Init must run before Run, and a unit's LogicUnitEntry must be set before its Init.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.PLN.ParamOption;
using IxbeNo.MFG.App;
using System;
using System.Collections.Generic;
using System.Linq;

namespace IxbeNo.MFG.PLN.App.Core.MPSScheduleCompute
{
    /// <summary>
    /// Subclasses are created by MPSComputeService from the model's Type string; Run walks
    /// LogicUnits in the order Init filled it.
    /// </summary>
    public abstract class AbstractMPSComputeStrategy
    {
        private List<AbstractMPSLogicUnit> logicUnits = new List<AbstractMPSLogicUnit>();
        public long MPSComputeModelId { get; set; }
        public DynamicObject MPSComputeModel { get; set; }

        protected List<AbstractMPSLogicUnit> LogicUnits { get => logicUnits; }

        public virtual void Init(Context ctx)
        {
            //初始化逻辑单元，获取逻辑单元类
            if (this.MPSComputeModelId <= 0)
            {
                // A missing or non-positive id falls back to model 1, and an MPSComputeModel that
                // is already assigned is kept rather than reloaded.
                this.MPSComputeModelId = 1;
            }
            if (this.MPSComputeModel == null)
            {
                var modelFormMeta = AppServiceContext.MetadataService.Load(ctx, "PLN_MPSComputeModel", true) as FormMetadata;
                this.MPSComputeModel = AppServiceContext.ViewService.LoadSingle(ctx, this.MPSComputeModelId, modelFormMeta.BusinessInfo.GetDynamicObjectType());
            }
            if (this.MPSComputeModel != null)
            {
                var logicUnit = this.MPSComputeModel.GetDynamicValue<DynamicObjectCollection>("PLN_MPSLOGICUNIT");
                //重新按顺序排列
                var logicUnitList = logicUnit.OrderBy(x => x.GetDynamicValue<long>("Seq", 0)).ToList();
                var index = 0.0m;
                // cnt counts every row, disabled ones included, while index only advances for
                // enabled rows, so each range is a slice of 100 measured against all rows.
                var cnt = logicUnit.Count;
                foreach (var entity in logicUnitList)
                {
                    var enable = entity.GetDynamicValue<bool>("IsEnable", false);
                    if (enable)
                    {
                        var type = entity.GetDynamicValue<string>("Type", null);
                        var u = this.GetLogicUnit(type);
                        u.LogicUnitEntry = entity;
                        //为每个逻辑分配进度条位置，百分数，
                        u.ProgressValue = Math.Ceiling(index * 100 / cnt);
                        // Start is ceiled and end floored from the same index. With cnt 3 the
                        // units get 0–33, 34–66 and 67–100; with cnt 4 they get 0–25, 25–50, 50–75
                        // and 75–100, so adjacent ranges either meet or leave a one-point gap.
                        u.MaxProgressValue = Math.Floor((++index) * 100 / cnt);
                        this.LogicUnits.Add(u);

                    }
                }
            }
        }
        public virtual IOperationResult Run(Context ctx, MPSComputeOption option)
        {
            IOperationResult result = new OperationResult();
            // Each unit's Init runs here, not in the strategy's Init, because it needs the
            // option's compute bill; it builds the unit's policy list before RunUnit.
            logicUnits.ForEach(u => { u.Init(ctx, option); u.RunUnit(); });
            result.IsSuccess = true;
            return result;
        }
        /// <summary>
        /// 根据类型初始化逻辑单元
        /// </summary>
        protected AbstractMPSLogicUnit GetLogicUnit(string type)
        {
            // When the created object does not derive from AbstractMPSLogicUnit, the as cast
            // returns null instead of throwing.
            var t = TypesContainer.GetOrRegister(type);
            if (t != null)
            {
                var u = Activator.CreateInstance(t);
                return u as AbstractMPSLogicUnit;
            }
            throw new KDException("MPSCompute", $"逻辑单元注册失败,程序路径:{type}");
        }
    }
    /// <summary>
    /// Base for one data-policy step. Subclasses override Run, and the owning logic unit supplies
    /// the source row, the end progress value and the shared progress collection before calling
    /// Init and RunPolicy.
    /// </summary>
    public abstract class AbstractMPSDataPolicy
    {
        private DynamicObjectCollection progressDatas;

        protected Context Context { get; set; }
        protected MPSComputeOption Option { get; set; }
        public DynamicObject DataPolicyEntry { get; set; }
        public decimal ProgressValue { get; set; }
        public DynamicObjectCollection ProgressDatas
        {
            get { return progressDatas; }
            set { progressDatas = value; }
        }
        public virtual void Init(Context ctx, MPSComputeOption option)
        {
            this.Context = ctx;
            this.Option = option;
        }
        public void RunPolicy()
        {
            this.Run();
        }
        public virtual void Run()
        {
        }
        protected void WriteProgressData(string msg)
        {
            // Progress logging is optional: when there is no progress collection, the message is
            // dropped.
            if (ProgressDatas == null)
            {
                return;
            }
            var row = new DynamicObject(ProgressDatas.DynamicCollectionItemPropertyType);
            row.SetDynamicObjectItemValue("Message", msg);
            // The value is this policy's fixed end point within its unit's range, not a running
            // value.
            row.SetDynamicObjectItemValue("Value", this.ProgressValue);
            //获取规则项的描述信息
            row.SetDynamicObjectItemValue("Type", this.DataPolicyEntry.GetDynamicValue<string>("Memo", null));
            ProgressDatas.Add(row);
        }
    }
    /// <summary>
    /// Groups the data policies of one model row and brackets their run with a start progress row
    /// and a finish progress row.
    /// </summary>
    public class AbstractMPSLogicUnit
    {
        private DynamicObject logicUnitEntry;
        private DynamicObjectCollection progressDatas;
        private List<AbstractMPSDataPolicy> dataPolicys = new List<AbstractMPSDataPolicy>();

        public Context Context { get; set; }
        public MPSComputeOption MPSComputeOption { get; set; }
        public DynamicObject LogicUnitEntry
        {
            get { return logicUnitEntry; }
            set
            {
                logicUnitEntry = value;
                if (logicUnitEntry != null)
                {
                    // Assigning a row also loads its child policy rows, which Init reads later.
                    // Assigning null leaves DataPolicyEntrys unchanged.
                    this.DataPolicyEntrys = value.GetDynamicValue<DynamicObjectCollection>("PLN_MPSDATAPOLICY");
                }
            }
        }
        public DynamicObjectCollection DataPolicyEntrys { get; set; }
        protected List<AbstractMPSDataPolicy> DataPolicys { get => dataPolicys; set => dataPolicys = value; }

        public DynamicObjectCollection ProgressDatas
        {
            get { return progressDatas; }
            set { progressDatas = value; }
        }
        public decimal ProgressValue { get; set; }
        public decimal MaxProgressValue { get; set; }

        public void Init(Context ctx, MPSComputeOption option)
        {
            this.Context = ctx;
            MPSComputeOption = option;
            // The collection is taken from the compute bill and handed to every policy, so all
            // progress rows land in one list.
            ProgressDatas = option.ComputeBillObject.GetDynamicValue<DynamicObjectCollection>("MrpProgressData", null);
            if (!ListUtils.IsEmpty(DataPolicyEntrys))
            {
                var policyList = DataPolicyEntrys.OrderBy(x => x.GetDynamicValue<long>("Seq", 0)).ToList();
                var index = 1.0m;
                var cnt = policyList.Count;
                foreach (var entity in policyList)
                {
                    var enable = entity.GetDynamicValue<bool>("IsEnable", false);
                    if (enable)
                    {
                        var type = entity.GetDynamicValue<string>("Type", null);
                        var p = this.GetPolicy(type);
                        // Each policy gets the end of its slice of the unit's range, rounded half
                        // away from zero. For a unit covering 34–66 with three policies:
                        // 34+32/3=44.67→45, 34+64/3=55.33→55, 34+96/3=66.
                        p.DataPolicyEntry = entity;
                        //每个子策略分配运算进度条位置(结束值)
                        p.ProgressValue = Math.Round(index * (MaxProgressValue - ProgressValue) / cnt + ProgressValue, MidpointRounding.AwayFromZero);
                        index++;
                        p.ProgressDatas = this.ProgressDatas;

                        this.DataPolicys.Add(p);
                    }
                }
            }

        }
        public void RunUnit()
        {
            // The start row carries the range start and the finish row the range end; policy rows
            // fall between them.
            this.WriteProgressData("开始执行", this.ProgressValue);
            this.Run();
            this.WriteProgressData("执行完成", this.MaxProgressValue);
        }
        public virtual void Run()
        {
            this.RunPolicys();
        }
        protected void WriteProgressData(string msg, decimal pgValue)
        {
            if (ProgressDatas == null)
            {
                return;
            }
            var row = new DynamicObject(ProgressDatas.DynamicCollectionItemPropertyType);
            row.SetDynamicObjectItemValue("Message", msg);
            row.SetDynamicObjectItemValue("Value", pgValue);
            //添加子项目描述信息
            row.SetDynamicObjectItemValue("Type", this.LogicUnitEntry.GetDynamicValue<string>("Memo", null));
            ProgressDatas.Add(row);
        }
        protected void RunPolicys()
        {
            // Policies run in Seq order, and each one is initialised just before it runs.
            DataPolicys.ForEach(p => { p.Init(Context, MPSComputeOption); p.RunPolicy(); });
        }
        /// <summary>
        /// 根据类型初始化数据策略
        /// </summary>
        protected AbstractMPSDataPolicy GetPolicy(string type)
        {
            var t = TypesContainer.GetOrRegister(type);
            if (t != null)
            {
                var u = Activator.CreateInstance(t);
                return u as AbstractMPSDataPolicy;
            }
            throw new KDException("MPSCompute", $"数据策略注册失败,程序路径:{type}");
        }
    }

}
