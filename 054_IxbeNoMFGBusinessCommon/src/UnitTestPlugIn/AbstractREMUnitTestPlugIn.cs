/*
 * Plugin for material-requirement tests that owns a REMUnitTestUtil helper. InitData creates and
 * initializes it with the view context and the stock-lock flag. A test method ordered at
 * int.MaxValue cleans up the data afterwards.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core.DynamicForm.PlugIn.UnitTest;
using Kingdee.BOS.Orm.DataEntity;
using System.ComponentModel;

namespace IxbeNo.MFG.BusinessCommon.UnitTestPlugIn
{
    /// <summary>
    /// 物料需求领域单元测试插件！
    /// </summary>
    public class AbstractREMUnitTestPlugIn : AbstractMFGUnitTestPlugIn
    {
        /// <summary>
        /// Created lazily by the property, but InitData always replaces it with a freshly
        /// initialized instance.
        /// </summary>
        private REMUnitTestUtil util;

        /// <summary>
        /// 用于标识是否货位(仓库)加锁
        /// </summary>
        protected bool IsUseStockBill;

        /// <summary>
        /// 单据初始化
        /// </summary>
        public REMUnitTestUtil REMUnitTestUtil
        {
            get
            {
                // The lazy path copies context and flag but does not call Initialize, unlike
                // InitData.
                if (util == null)
                {
                    util = new REMUnitTestUtil()
                    {
                        Context = this.View.Context,
                        IsUseStockBill = this.IsUseStockBill
                    };
                }

                return util;
            }
        }

        public override void InitData()
        {
            base.InitData();
            // IsUseStockBill is copied at this point, so subclasses must set it before InitData
            // runs.
            util = new REMUnitTestUtil();
            util.Context = this.View.Context;
            util.IsUseStockBill = IsUseStockBill;
            util.Initialize();
        }

        /// <summary>
        /// 清理测试数据
        /// </summary>
        [TestMethod(int.MaxValue), Description("清理测试数据"), DisplayName("清理测试数据")]
        public void CleanUp()
        {
            // Uses the field directly. If InitData never ran, util is null and this throws.
            this.util.CleanUp();
        }
    }
}
