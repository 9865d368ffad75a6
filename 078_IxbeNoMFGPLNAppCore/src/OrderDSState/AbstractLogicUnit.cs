/*
 * Base class for a logic unit that runs an ordered list of data-fetch policies and reports
 * progress. Initialize resolves the shared services from the provider. It then looks up this
 * unit's runtime type in the ClassRegister, creates each listed policy by reflection in Seq order,
 * and initializes each one with the same provider. Do then runs the policies one after another.
 * Before each policy runs, Do writes its description to the shared TaskProgressItem, and after it
 * finishes, Do advances the progress value.
 */
using Kingdee.BOS;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG;
using IxbeNo.Core.MFG.Common;
using IxbeNo.Core.MFG.PLN.ParamOption;
using System;
using System.Collections.Generic;
using System.Linq;

namespace IxbeNo.MFG.PLN.App.Core.OrderDSState
{
    /// <summary>
    ///  数据用途：订单和需求数据回填
    /// </summary>
    public abstract class AbstractLogicUnit : ILogicUnit
    {
        #region 公共属性

        /// <summary>
        /// 当前服务提供器
        /// </summary>
        protected IExtendServiceProvider ExtendServiceProvider { get; private set; }

        /// <summary>
        /// 上下文对象
        /// </summary>
        protected Context Context { get; private set; }

        /// <summary>
        /// 订单（需求）状态表选项
        /// </summary>
        protected OrderDSStateOption ODSSOption { get; private set; }

        /// <summary>
        /// 类注册器
        /// </summary>
        protected ClassRegister Register { get; private set; }

        /// <summary>
        /// 数据抓取策略
        /// </summary>
        protected List<IDataPolicy> DataPolicys { get; private set; }

        /// <summary>
        /// 处理描述
        /// </summary>
        protected string Description { get; private set; }

        /// <summary>
        /// 任务进度显示项
        /// </summary>
        protected TaskProgressItem TPItem { get; private set; }

        #endregion

        #region 接口实现

        /// <summary>
        /// 初始化
        /// </summary>
        /// <param name="extendServiceProvider">服务提供器</param>
        /// <param name="description">描述</param>
        public void Initialize(IExtendServiceProvider extendServiceProvider, string description)
        {
            this.ExtendServiceProvider = extendServiceProvider;
            this.Context = this.ExtendServiceProvider.GetService<Context>();
            this.ODSSOption = this.ExtendServiceProvider.GetService<OrderDSStateOption>();
            this.TPItem = this.ExtendServiceProvider.GetService<TaskProgressItem>();
            this.Description = description;
            // Register must be set before the next call, because RegisterDataPolicys reads its
            // LogicUnits list.
            this.Register = this.ExtendServiceProvider.GetService<ClassRegister>();
            this.RegisterDataPolicys(this.DataPolicys);
        }

        /// <summary>
        /// 注册数据抓取策略
        /// </summary>
        /// <param name="dataPolicys"></param>
        private void RegisterDataPolicys(List<IDataPolicy> dataPolicys)
        {
            // The list is created anew on each Initialize, so policies from an earlier call are
            // dropped.
            this.DataPolicys = new List<IDataPolicy>();
            // Entries are matched by this object's runtime full type name, so each concrete
            // subclass needs its own entry; with no match luItem is null and reading its
            // DataPolicys throws.
            ClassRegister.LogicUnit luItem = this.Register.LogicUnits.FirstOrDefault(
                f => string.Equals(f.ImplClassFullName, this.GetType().FullName));
            // Sorting by Seq fixes the order in which Do later executes the policies.
            foreach (var item in luItem.DataPolicys.OrderBy(o => o.Seq))
            {
                try
                {
                    // The type is resolved from a "FullName,AssemblyName" string built from the
                    // register entry.
                    var dpCls = TypesContainer.GetOrRegister($"{item.ImplClassFullName},{item.AssemblyName}");
                    var dpImpl = Activator.CreateInstance(dpCls) as IDataPolicy;
                    // The instance is added before it is initialized, and each policy gets the
                    // same provider, so all policies share one Context and option object.
                    this.DataPolicys.Add(dpImpl);
                    dpImpl.Initialize(this.ExtendServiceProvider, item.Description);
                }
                catch (Exception ex) { throw ex; }
            }
        }
        #endregion

        #region 执行自定义操作
        /// <summary>
        /// 订单（需求）数据批量回填
        /// </summary>
        public virtual void Do()
        {
            // A null or empty policy list returns at once and leaves the progress display
            // untouched.
            if (ListUtils.IsEmpty(this.DataPolicys)) { return; }

            int seq = 0;
            // Integer division spreads 30 progress points over the policies, for example 4
            // policies give a step of 7, 28 in total, and more than 30 policies give a step of 0.
            int step = 30 / DataPolicys.Count;
            do
            {
                // The message is set before the policy runs, so the display names the policy that
                // is currently working.
                this.TPItem.Message = this.DataPolicys[seq].GetDescription();
                this.DataPolicys[seq].OnExecute();
                // Progress is added only after the policy returns; an exception in OnExecute stops
                // the loop before this line.
                this.TPItem.ProgressValue += step;
            } while (++seq < this.DataPolicys.Count);

        }

        /// <summary>
        /// 获取处理描述
        /// </summary>
        /// <returns></returns>
        public virtual string GetDescription()
        {
            return this.Description;
        }
        #endregion
    }
}
