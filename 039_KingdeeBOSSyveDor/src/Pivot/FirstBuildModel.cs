/*
 * Holds four rebuild flags for a pivot model: head periods, row and column dimensions, data, and
 * whether the data range changed. Callers set each flag separately, and IsRebuild reports whether
 * any of them is set.
 */
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.SyveDor.BusinessClass;

namespace Kingdee.BOS.SyveDor.Pivot
{
    public class FirstBuildModel
    {
        private bool _isRebuildHeadPeriod; //先完全替换模型一次
        private bool _isRebuildRowColDim; //再刷新维度模型
        private bool _isRebuildData; //再刷新数据部分
        private bool _isDataRangeChange; //数据区域是否有变化
        private bool _isRebuild; //表格是否需要刷新
       

        /// <summary>
        /// 是否需要重新创建头部期间数据
        /// </summary>
        public bool IsRebuildHeadPeriod
        {
            get { return _isRebuildHeadPeriod; }
            set { _isRebuildHeadPeriod = value; }
        }
        /// <summary>
        /// 是否需要重新创建行维度和列维度
        /// </summary>
        public bool IsRebuildRowColDim
        {
            get { return _isRebuildRowColDim; }
            set { _isRebuildRowColDim = value; }
        }

        /// <summary>
        /// 是否需要重新生成数据区域
        /// </summary>
        public bool IsRebuildData
        {
            get { return _isRebuildData; }
            set { _isRebuildData = value; }
        }


        /// <summary>
        /// 数据区域是否有变化
        /// </summary>
        public bool IsDataRangeChange
        {
            get { return _isDataRangeChange; }
            set { _isDataRangeChange = value; }
        }

        /// <summary>
        /// 是否被刷新过
        /// </summary>
        public bool IsRebuild
        {
            // Computed on every read as the OR of the four flags, so it turns true as soon as one
            // is set. For example, with only IsDataRangeChange true it returns true, and a new
            // instance returns false.
            get { return _isRebuildHeadPeriod || _isRebuildRowColDim || _isRebuildData || _isDataRangeChange; }
            set { _isRebuild = value; }
        }
    }
}
