/*
 * Gives a routing operation row, held as a DynamicObject, typed properties for its operation id,
 * its comma-separated preceding operations and its row sequence number. Each getter reads the row
 * by field key and falls back to 0 or an empty string when the stored value is null. Each setter
 * writes straight back into the same row.
 */
using System;
using Kingdee.BOS.Orm.DataEntity;


namespace IxbeNo.MFG.Common.BusinessEntity.ENG
{
    /// <summary>
    /// 工艺路线工序行扩展视图
    /// </summary>
    public class RouteOperRowView : DynamicObjectView
    {
        /// <summary>
        /// 前置工序标识
        /// </summary>
        public const string FieldKey_PreOperIDS = "PREOPERIDS";
        /// <summary>
        /// 工序
        /// </summary>
        public const string FKEY_OPERID = "OPERID";
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="obj"></param>
        public RouteOperRowView(DynamicObject obj) : base(obj) { }

        /// <summary>
        /// 工序
        /// </summary>
        public int OperID
        {
            get
            {
                object _obj = this.DataEntity[FKEY_OPERID];
                // A null field reads as operation 0 instead of reaching Convert.ToInt32.
                if (_obj != null)
                {
                    return Convert.ToInt32(_obj);
                }
                else
                {
                    return 0;
                }
            }
            set { this.DataEntity[FKEY_OPERID] = value; }
        }
        /// <summary>
        /// 前置工序集合，以逗号分隔
        /// </summary>
        public string PreOperIDS
        {
            get
            {
                object _obj = this.DataEntity[FieldKey_PreOperIDS];
                // Null becomes an empty string, so callers get a string even when no preceding
                // operations are stored.
                if (_obj != null)
                {
                    return _obj.ToString();
                }
                else
                {
                    return "";
                }
            }
            set { this.DataEntity[FieldKey_PreOperIDS] = value; }
        }
        /// <summary>
        /// 行顺序号
        /// </summary>
        public int Index
        {
            get
            {
                // The sequence uses the literal key "Seq" rather than a constant. A null field
                // reads as 0.
                object _obj = this.DataEntity["Seq"];
                if (_obj != null)
                {
                    return Convert.ToInt32(_obj);
                }
                else
                {
                    return 0;
                }
            }
            set { this.DataEntity["Seq"] = value; }
        }
    }
}
