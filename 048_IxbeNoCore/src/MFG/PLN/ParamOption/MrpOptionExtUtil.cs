/*
 * Extension methods on OperateOption that store and read named variables. One key controls whether
 * BOMs are expanded while plannable materials are fetched.
 */
using Kingdee.BOS.Orm;



namespace IxbeNo.Core.MFG.PLN.ParamOption
{
    public static class MrpOptionExtUtil
    {
        public class MrpOptionParamKeyConst
        {
            public static readonly string CST_IsBomExpandWhenGetMaterial = "_IsBomExpandWhenGetMaterial_";
        }

        /// <summary>
        /// 调用获取可计划物料的时候的时候是否需要展开BOM
        /// </summary>
        /// <param name="option"></param>
        /// <returns></returns>
        public static bool IsBomExpandWhenGetMaterial(this OperateOption option)
        {
            // Reads through GetOptionVariable with false as the default, so a null option or a
            // failing read yields false.
            return option.GetOptionVariable(
                MrpOptionParamKeyConst.CST_IsBomExpandWhenGetMaterial, false);
        }

        /// <summary>
        /// 调用获取可计划物料的时候的时候是否需要展开BOM
        /// </summary>
        /// <param name="option"></param>
        /// <returns></returns>
        public static void SetBomExpandWhenGetMaterial(this OperateOption option, bool isExpandBom)
        {
            // A null option is ignored silently: nothing is stored, and a later read returns
            // false.
            if (option == null)
            {
                return;
            }

            option.SetVariableValue(MrpOptionParamKeyConst.CST_IsBomExpandWhenGetMaterial, isExpandBom);
        }

        /// <summary>
        /// 获取OParamOption里面的管理参数
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="key"></param>
        /// <param name="defvalue"></param>
        /// <returns></returns>
        public static T GetOptionVariable<T>(this OperateOption option, string key, T defValue)
        {
            // Returns defValue when option is null or when GetVariableValue throws for any reason,
            // e.g. the stored value cannot be read as T. No exception from the read reaches the
            // caller.
            if (option == null)
            {
                return defValue;
            }

            var flag = defValue;
            try
            {
                flag = option.GetVariableValue<T>(key);
            }
            catch
            {
                flag = defValue;
            }

            return flag;
        }
    }
}
