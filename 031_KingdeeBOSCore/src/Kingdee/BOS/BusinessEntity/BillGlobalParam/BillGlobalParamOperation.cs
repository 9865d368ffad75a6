/*
 * Typed view over a DynamicObject describing an operation entry, reading and writing
 * OperationCode, OperationName and IsValidate by property name. The implicit conversion lets a
 * DynamicObject be used where this type is expected. The explicit IComparable implementation gives
 * sorts an order.
 */
using Kingdee.BOS.Orm.DataEntity;
using System;

namespace Kingdee.BOS.BusinessEntity.BillGlobalParam
{
	/// <summary>
	/// 界面操控对象
	/// </summary>
	[Serializable]   
    public class BillGlobalParamOperation : DynamicObjectView,IComparable<BillGlobalParamOperation>
	{
        /// <summary>
        /// 隐式转换DynamicObject
        /// </summary>
        /// <param name="obj">动态对象</param>
        /// <returns>界面操控对象</returns> 
        public static implicit operator BillGlobalParamOperation(DynamicObject obj)
        {
            // Each conversion wraps the object in a new view.
            return new BillGlobalParamOperation(obj);
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="obj">动态对象</param>
        public BillGlobalParamOperation(DynamicObject obj) : base(obj)
        {
          
        }

        /// <summary>
        /// 界面操控编码
        /// </summary>
        public string OperationCode
        {
            get
            {

				// A missing code reads as an empty string, so CompareTo never calls a method on a
				// null code.
				if (base.DataEntity["OperationCode"] != null)
				{
					return base.DataEntity["OperationCode"].ToString();
				}

				return "";
			}
            set
            {
	            base.DataEntity["OperationCode"] = value;
            }
        }

        /// <summary>
        /// 界面操控名称
        /// </summary>
        public string OperationName
        {
            get
            {
                // 'as string' yields null both when the value is missing and when it is not a
                // string.
                return base.DataEntity["OperationName"] as string;
            }
            set
            {
                base.DataEntity["OperationName"] = value;
            }
        }

        /// <summary>
        /// 界面操控是否校验权限
        /// </summary>
        public bool IsValidate
        {
            get
            {
                // A missing value reads as false.
                return base.DataEntity["IsValidate"] != null && Convert.ToBoolean(base.DataEntity["IsValidate"]);
            }
            set
            {
	            base.DataEntity["IsValidate"] = value;
            }
        }

        /// <summary>
        /// 比较
        /// </summary>
        /// <param name="other">界面操控对象</param>
        /// <returns>比较结果</returns>
        int IComparable<BillGlobalParamOperation>.CompareTo(BillGlobalParamOperation other)
        {
            // Orders by code first, then by the flag when the codes are equal.
            int result = OperationCode.CompareTo(other.OperationCode);
            // Boolean CompareTo puts false before true, so among equal codes unchecked operations
            // sort first.
            return result != 0 ? result : IsValidate.CompareTo(other.IsValidate);
        }

	}
	 
}
