/*
 * Bundles the inputs for one formula calculation: data objects keyed by element id, formula items,
 * fixed constants, the activity data key, time-unit settings and the exception flag. The
 * constructor creates empty collections, so each Add method can append to its collection straight
 * away.
 */
using Kingdee.BOS.Orm.DataEntity;
using System.Collections.Generic;

namespace IxbeNo.Core.MFG.ENG.Formula
{
    /// <summary>
    /// 公式计算参数
    /// </summary>
    public class FormulaCalcParam
    {
        /// <summary>
        /// 数据对象列表[KEY:公式元素ID(程序内部规定),VALUE:动态对象]
        /// 动态对象key为业务对象编码
        /// </summary>
        public Dictionary<string, DynamicObject> CalcDatas { get; set; }

        /// <summary>
        /// 模型公式中定义的公式集
        /// </summary>
        public List<FormulaCalcItem> CalcItemList { get; set; }

        /// <summary>
        /// 固定常量的键值集
        /// </summary>
        public Dictionary<string, decimal> FixValues { get; set; }

        /// <summary>
        /// 计算数据对象集中，作业所在的元素的Key
        /// </summary>
        /// <remarks>存放时保存第一个key(有可能定额公式也会引用)，如果找不到从CalcDatas中取</remarks>
        public string CalcDataKeyForActivity { get; set; }

        /// <summary>
        /// 当前计算的业务单据是否需要进行时间单位转换
        /// </summary>
        public bool IsConvertTimeUnit { get; set; }

        /// <summary>
        /// 标准工时时间单位Id
        /// </summary>
        public long TimeUnitId { get; set; }

        /// <summary>
        /// 发生异常时是否抛出错误
        /// </summary>
        public bool IsThrowsException { get; set; }

        public FormulaCalcParam()
        {
            this.CalcDatas = new Dictionary<string, DynamicObject>();
            this.CalcItemList = new List<FormulaCalcItem>();
            this.FixValues = new Dictionary<string, decimal>();
            this.IsThrowsException = false;
        }

        public void AddCalcData(string key, DynamicObject value)
        {
            // Dictionary.Add throws ArgumentException on a duplicate key before the activity key
            // is touched, so a failed add leaves CalcDataKeyForActivity unchanged.
            this.CalcDatas.Add(key, value);

            // The activity key is filled only while it is still null, so a key set earlier, by
            // assignment or by a prior add, is kept; adding "A" and then "B" leaves it "A".
            if (this.CalcDataKeyForActivity == null)
            {
                this.CalcDataKeyForActivity = key;
            }
        }

        public void AddFormulaCalcItem(FormulaCalcItem element)
        {
            this.CalcItemList.Add(element);
        }

        public void AddFormulaCalcItem(int index, long formulaId = 0, string key = "")
        {
            // The new item has ResultValue 0 and no FormulaExpress; the list keeps insertion order
            // and is not sorted by Seq.
            this.CalcItemList.Add(new FormulaCalcItem
            {
                Seq = index,
                FormulaId = formulaId,
                ResultKey = key,
                ResultValue = 0
            });
        }

        public void AddFitValueItem(string key, decimal value)
        {
            // Duplicate keys throw here, as they do in CalcDatas.
            this.FixValues.Add(key, value);
        }
    }
}
