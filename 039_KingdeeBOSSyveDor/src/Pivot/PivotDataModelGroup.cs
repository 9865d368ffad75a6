using System;
using System.Collections.Generic;

namespace Kingdee.BOS.SyveDor.Pivot
{
    /// <summary>
    /// 透视分析结果集合
    /// </summary>
    [Serializable]
    public class PivotDataModelGroup : IEnumerable<PivotDataModel>
    {
        /// <summary>
        /// 透视数据集
        /// </summary>
        List<PivotDataModel> _datas = new List<PivotDataModel>();

        /// <summary>
        /// 新增新的报表
        /// </summary>
        /// <param name="data"></param>
        public void Add(PivotDataModel data)
        {
            // Null and duplicate models are accepted.
            this._datas.Add(data);
        }

        /// <summary>
        /// 新增新的报表
        /// </summary>
        /// <param name="datas"></param>
        public void Add(List<PivotDataModel> datas)
        {
            // A null list throws.
            foreach (PivotDataModel data in datas)
                this.Add(data);
        }

        /// <summary> 
        /// 插入到指定位置    
        /// </summary>
        /// <param name="index">索引</param>
        /// <param name="data"></param> 
        public void Insert(int index, PivotDataModel data)
        {
            // An out-of-range index throws ArgumentOutOfRangeException.
            this._datas.Insert(index, data);
        }

        /// <summary>
        /// 移除出集合
        /// </summary>
        /// <param name="data">表结果集合</param>
        public void Remove(PivotDataModel data)
        {
            // An absent model is ignored.
            this._datas.Remove(data);
        }

        /// <summary>
        /// 移除出集合
        /// </summary>
        /// <param name="i">索引</param>
        public void Remove(int i)
        {
            // An index at or past the count is ignored. A negative index still reaches RemoveAt
            // and throws.
            if (i < DimensionCount)
            {
                this._datas.RemoveAt(i);
            }
        }

        /// <summary>
        /// 清空
        /// </summary>
        public void Clear()
        {
            this._datas.Clear();
        }

        /// <summary>
        /// 根据索引获得表格数据集
        /// </summary>
        /// <param name="i"></param>
        /// <returns></returns>
        public PivotDataModel this[int i]
        {
            // An out-of-range index throws.
            get { return this._datas[i]; }
        }

        /// <summary>
        /// 维度个数
        /// </summary>
        public int DimensionCount
        {
            // Number of models held in the group.
            get { return this._datas.Count; }
        }

        /// <summary>
        /// 返回迭代器
        /// </summary>
        /// <returns></returns>
        public IEnumerator<PivotDataModel> GetEnumerator()
        {
            // Iterates the live list lazily, so changing the group during enumeration throws.
            foreach (PivotDataModel model in _datas)
            {
                yield return model;
            }
        }

        /// <summary>
        /// 返回迭代器
        /// </summary>
        /// <returns></returns>
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            foreach (PivotDataModel model in _datas)
            {
                yield return model;
            }
        }
    }
}
