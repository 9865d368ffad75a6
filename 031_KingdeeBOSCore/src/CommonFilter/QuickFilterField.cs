/*
 * Names a field and a comparison type, which QuickFilterObject turns into one filter row.
 */
namespace Kingdee.BOS.Core.CommonFilter
{
    [System.Serializable]
    public class QuickFilterField
    {
        /// <summary>
        /// 字段名
        /// </summary>
        public string FieldName { get; set; }
        /// <summary>
        ///比较类型
        /// </summary>
        public string CompareType { get; set; }

        public QuickFilterField()
        {
        }
    }
}
