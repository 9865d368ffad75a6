using Kingdee.BOS;
using Kingdee.BOS.Orm.DataEntity;
using IxbeNo.Core.MFG.ENG.BomExpand.PlugIn.Args;
using IxbeNo.Core.MFG.ENG.ParamOption;

namespace IxbeNo.Core.MFG.ENG.BomExpand.PlugIn
{
    /// <summary>
    /// BOM拆解插件抽象类，所有BOM拆解插件必须继承此类
    /// </summary>
    public abstract class AbstractBomExpandMegaldeRoPlugIn : IBomExpandMegaldeRoPlugIn
    {
        /// <summary>
        /// 当前上下文
        /// </summary>
        public Context Context { get; private set; }

        /// <summary>
        /// BOM拆解参数
        /// </summary>
        public MemBomExpandOption BomExpandOption { get; private set; }

        /// <summary>
        /// 当前BOM拆解单据数据包
        /// </summary>
        public DynamicObject BomExpandBillDataObject { get; private set; }

        /// <summary>
        /// Private and unused by the code in this class, so the context properties are filled by
        /// the caller, for example through reflection. Until then they are null.
        /// </summary>
        private void SetContext(Context ctx, DynamicObject bomExpandDataObject, MemBomExpandOption option)
        {
            this.Context = ctx;
            this.BomExpandBillDataObject = bomExpandDataObject;
            this.BomExpandOption = option;
        }

        #region 选项卡设置事件
        /// <summary>
        /// 获取供应来源的选项卡信息时触发
        /// </summary>
        public virtual void OnGetSupplySourceInfo(SupplySourceInfoEventArgs e)
        {

        }

        /// <summary>
        /// 获取子项BOM事件(可以过滤出不需要拆解的子项，也可以新增需要拆解的子项)
        /// </summary>
        /// <param name="e"></param>
        public virtual void OnGetChildBomInfo(ChildBomInfoEventArgs e)
        {

        }

        /// <summary>
        /// BOM拆解结果生成之前触发
        /// </summary>
        /// <param name="e"></param>
        public virtual void BeforeCreateExpandResult(BeforeCreateResultRowEventArgs e)
        {

        }

        /// <summary>
        /// BOM拆解结果生成之后触发
        /// </summary>
        /// <param name="e"></param>
        public virtual void AfterCreateExpandResult(BomExpandDataEventArgs e)
        {

        }


        #endregion

        #region 数据策略

        /// <summary>
        /// BOM拆解初始化数据策略上下文后引发
        /// 1.设置映射器
        /// 2.设置Link数据包
        /// </summary>
        /// <param name="e"></param>
        public virtual void InitializeContext(InitializeDataPolicyEventArgs e)
        {

        }

        /// <summary>
        /// BOM拆解之前触发
        /// 一般为：准备数据
        /// </summary>
        /// <param name="e"></param>
        public virtual void BeforeBomExpand(BeforeBomExpandEventArgs e)
        {

        }

        /// <summary>
        /// BOM拆解之后触发
        /// 一般为：数据清理
        /// </summary>
        public virtual void AfterBomExpand(AfterBomExpandEventArgs e)
        {

        }

        /// <summary>
        /// 开始插入BOM到结果集
        /// 可以收集到将要插入的BOM
        /// </summary>
        /// <param name="e"></param>
        public virtual void BeforeAddBomToResult(BeforeAddBomToResultEventArgs e)
        {
        }

        /// <summary>
        /// 执行数据策略之前引发
        /// </summary>
        public virtual void BeforeExecuteDataPolicy(BeforeExecuteDataPolicyEventArgs e)
        {
        }

        /// <summary>
        /// 执行数据策略之后引发
        /// </summary>
        public virtual void AfterExecuteDataPolicy(AfterExecuteDataPolicyEventArgs e)
        {
        }
        #endregion

    }
}
