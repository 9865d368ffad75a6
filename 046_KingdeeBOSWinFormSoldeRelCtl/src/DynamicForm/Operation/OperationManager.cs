/*
 * Runs business operations for one piece of business metadata by resolving an operation object by
 * name and calling its DoOperation. CreateOperation builds each operation once and caches it per
 * manager, so repeated saves reuse the same SaveOperation instance. Save is the only public entry
 * and turns a missing operation into a failed result instead of returning null.
 */
using System.Collections.Generic;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;

namespace Kingdee.BOS.WinForm.SoldeRelCtl.DynamicForm.Operation
{
    /// <summary>
    /// 操作管理器
    /// </summary>
    public class OperationManager
    {
        private BusinessInfo _businessInfo;
        /// <summary>
        /// Cache keyed by the exact name passed in; the lookup is case-sensitive even though the
        /// switch below is not.
        /// </summary>
        private Dictionary<string, IOperation> _dctOperation = new Dictionary<string, IOperation>();

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="businessInfo"></param>
        public OperationManager(BusinessInfo businessInfo)
        {
            this._businessInfo = businessInfo;
        }

        /// <summary>
        /// 创建操作类(需要缓存)
        /// </summary>
        /// <param name="operationName"></param>
        /// <returns></returns>
        protected IOperation CreateOperation(string operationName)
        {
            if (_dctOperation.ContainsKey(operationName))
            {
                return _dctOperation[operationName];
            }
            IOperation operation = null;
            // Only "SAVE" is recognised, in any letter case; any other name leaves the operation
            // null.
            switch (operationName.ToUpperInvariant())
            {
                case "SAVE":
                    operation = new SaveOperation();
                    break;
            }
            // A null result is cached too, so later calls with the same name return null straight
            // from the cache without reaching the switch.
            this._dctOperation.Add(operationName, operation);
            return operation;
        }

        /// <summary>
        /// 执行保存操作
        /// </summary>
        /// <param name="dynamicObject">需要保存的动态类型</param>
        /// <returns></returns>
        public BizOperationResult Save(DynamicObject dynamicObject)
        {
            IOperation saveOp = CreateOperation("Save");
            // Covers an operation name the switch does not recognise; the caller gets a failed
            // result carrying a localized message rather than null.
            if (saveOp == null)
            {
                return new BizOperationResult(false, ResManager.LoadKDString("业务操作创建失败", "002417030020333", SubSystemType.KALI));
            }
            // The result comes from the operation itself, so its success flag and payload are
            // whatever SaveOperation leaves on its inherited result object.
            return saveOp.DoOperation(this._businessInfo, dynamicObject);
        }
    }
}
