/*
 * Base class for a calculation step run by the engine. Initialize pulls the shared context objects
 * from the service provider, then finds this class's own entry in the implementation register and
 * creates its data policies in Seq order. Do runs the policies marked independent on their own
 * threads and waits for all of them, then runs the rest one after another in list order. AfterDo
 * refreshes database statistics for whatever tables a subclass names.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.Linq;
using System.Threading;

using Kingdee.BOS;
using Kingdee.BOS.Util;
using Kingdee.BOS.Core.Metadata.FieldElement;
using IxbeNo.Core.MFG;
using IxbeNo.Core.MFG.EnumConst;
using IxbeNo.MFG.App;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Core.Metadata.EntityElement;
using IxbeNo.MFG.Common.BusinessEntity.PLN;
using IxbeNo.Core.SCM;
using Kingdee.BOS.Log;
using Kingdee.BOS.Resource;
using IxbeNo.MFG.PLN.App.Core.MtrlDSDataSumCalc.DynamicMetaData;
using IxbeNo.MFG.PLN.App.Core.MtrlDSDataSumCalc.CalcContext;
using IxbeNo.MFG.PLN.App.Core.MtrlDSDataSumCalc.CalcUtil;


namespace IxbeNo.MFG.PLN.App.Core.MtrlDSDataSumCalc
{
    /// <summary>
    /// 抽象逻辑单元
    /// </summary>
    public abstract class AbstractCalcLogicUnit : ICalcLogicUnit
    {
        /// <summary>
        /// 物控核心扩展服务容器
        /// </summary>
        protected IExtendServiceProvider ExtendServiceProvider { get; private set; }

        /// <summary>
        /// 上下文
        /// </summary>
        protected Context Context { get; private set; }

        /// <summary>
        /// 计算数据上下文
        /// </summary>
        protected CalcDataContext CalcDataContext { get; private set; }

        /// <summary>
        /// 元数据上下文
        /// </summary>
        protected MetaDataContext MetaDataContext { get; private set; }

        /// <summary>
        /// 实现类注册管理
        /// </summary>
        protected CalcImplClassRegister Register { get; private set; }

        /// <summary>
        /// 数据策略
        /// </summary>
        protected List<ICalcDataPolicy> DataPolicys { get; private set; }

        /// <summary>
        /// 初始化
        /// </summary>
        public void Initialize(IExtendServiceProvider extendServiceProvider)
        {
            ExtendServiceProvider = extendServiceProvider;
            Context = ExtendServiceProvider.GetService<Context>();
            CalcDataContext = ExtendServiceProvider.GetService<CalcDataContext>();
            MetaDataContext = ExtendServiceProvider.GetService<MetaDataContext>();
            Register = ExtendServiceProvider.GetService<CalcImplClassRegister>();
            // Must come after Register is assigned, because the policy lookup reads
            // Register.LogicUnits.
            RegisterDataPolicys(this.DataPolicys);
        }

        /// <summary>
        /// 注册数据策略
        /// </summary>
        /// <param name="dataPolicys"></param>
        private void RegisterDataPolicys(List<ICalcDataPolicy> dataPolicys)
        {
            DataPolicys = new List<ICalcDataPolicy>();
            // The entry is matched by the runtime type's full name, so a subclass gets the
            // policies registered under its own class name.
            var lu = Register.LogicUnits.FirstOrDefault(f => string.Equals(f.ImplClassFullName, this.GetType().FullName));
            foreach (var tmp in lu.DataPolicys.OrderBy(o => o.Seq))
            {
                try
                {
                    // The type is resolved from "class full name,assembly name", the same format
                    // the engine uses for logic units.
                    var classType = TypesContainer.GetOrRegister(string.Format("{0},{1}", tmp.ImplClassFullName, tmp.AssemblyName));
                    var item = Activator.CreateInstance(classType) as ICalcDataPolicy;
                    // The policy is added to the list only after Initialize succeeds.
                    item.Initialize(ExtendServiceProvider);
                    this.DataPolicys.Add(item);
                }
                catch (Exception ex)
                {
                    // A policy that fails to load or initialize is logged and skipped, and the
                    // remaining policies still load.
                    Logger.Error("PLN", string.Format("{0},{1}", tmp.ImplClassFullName, tmp.AssemblyName), ex);
                }
            }
        }

        /// <summary>
        /// 执行
        /// </summary>
        public virtual void Do()
        {
            //并行：独立执行的数据策略
            var independentPolicys = this.DataPolicys.Where(w => w.IsIndependent());
            // Each independent policy gets a dedicated thread. Joining all of them means no
            // dependent policy starts until every independent one has finished.
            if (independentPolicys.Count() > 0)
            {
                var threads = new List<Thread>();
                foreach (var item in independentPolicys)
                {
                    Thread t = new Thread(new ThreadStart(item.Do));
                    threads.Add(t);
                    t.Start();
                }
                threads.ForEach(o => { o.Join(); });
            }
            //串行：非独立执行的数据策略
            var dependentPolicys = this.DataPolicys.Where(w => !w.IsIndependent());
            // Dependent policies run on the calling thread, in the Seq order set at registration.
            foreach (var item in dependentPolicys)
            {
                item.Do();
            }
        }

        /// <summary>
        /// Called by the engine directly after Do for each unit.
        /// </summary>
        public virtual void AfterDo()
        {
            //因每轮计算结束后，这些临时表都会被清空，在此处进行统计信息删除，不影响重算速度
            this.SetTableOptimization();
        }

        /// <summary>
        /// 优化表属性
        /// </summary>
        protected void SetTableOptimization()
        {
            var tables = GetOptimizationTableNames();
            // With the default null from GetOptimizationTableNames, or an empty set, no SQL is
            // built or executed.
            if (ListUtils.IsEmpty(tables))
            {
                return;
            }

            var itemSql = AppServiceContext.DBService.GetTableOptimizationSql(this.Context, tables, true, true, false);
            // Only the statistics part of the generated optimization SQL is executed.
            AppServiceContext.DBService.ExecuteBatch(this.Context, itemSql.StatisticsSql);
        }

        /// <summary>
        /// 需要统计信息优化的表名
        /// </summary>
        protected virtual HashSet<string> GetOptimizationTableNames()
        {
            // Subclasses override this to name the tables whose statistics should be refreshed,
            // and null turns the step off.
            return null;
        }
    }
}
