/*
 * Chooses the allocator for the current form. The assistant-data detail form gets an
 * AssistDataAllocate. Any other form looks up a factory by its ElementType in a table: 400 gives
 * base-data allocation and 100 gives bill allocation. Every other element type returns null, which
 * leaves AbstractAllocate without an allocator.
 */
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Util;
using System;
using System.Collections.Generic;

namespace Kingdee.BOS.Business.Bill.Operation
{
    /// <summary>
    /// 分配操作
    /// </summary>
    public class Allocate : AbstractAllocate
    {
        /// <summary>
        /// 单据类型 OR操作数的多态函数
        /// </summary>
        private Dictionary<int, Func<IAllocate>> dctAllocate = new Dictionary<int, Func<IAllocate>>();

        /// <summary>
        /// 初始化
        /// </summary>
        public Allocate()
        {
            // Keys are form element types; each value builds a new allocator when it is called.
            dctAllocate.Add(400, AllocateBaseData);
            dctAllocate.Add(100, AllocateBill);
        }

        protected override IAllocate GetAllocate()
        {
            // The form id is compared case-insensitively and checked before the element-type
            // table, so this form always gets the assistant-data allocator.
            if (StringUtils.EqualsIgnoreCase(this.View.BillBusinessInfo.GetForm().Id, "BOS_ASSISTANTDATA_DETAIL"))
            {
                AssistDataAllocate assistDataAllocate = new AssistDataAllocate(this.View, this);
                return assistDataAllocate;
            }
            if (dctAllocate.ContainsKey(this.View.BillBusinessInfo.GetForm().ElementType))
            {
                // Each call creates a fresh allocator bound to the current view and to this
                // operation.
                return dctAllocate[this.View.BillBusinessInfo.GetForm().ElementType]();
            }
            return null;
        }

        /// <summary>
        /// 基础资料分配
        /// </summary>
        /// <returns></returns>
        private IAllocate AllocateBaseData()
        {
            BaseDataAllocate baseDataAllocate = new BaseDataAllocate(this.View, this);
            return baseDataAllocate;
        }

        /// <summary>
        /// 单据分配
        /// </summary>
        /// <returns></returns>
        private IAllocate AllocateBill()
        {
            BillAllocate billAllocate = new BillAllocate(this.View, this);
            return billAllocate;
        }

        /// <summary>
        /// Each new instance fills its own factory table in the constructor.
        /// </summary>
        public override IFormOperation GetNewInstance()
        {
            return new Allocate();
        }
    }
}
