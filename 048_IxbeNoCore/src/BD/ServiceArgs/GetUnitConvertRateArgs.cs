using System;
namespace IxbeNo.Core.BD.ServiceArgs
{
    /// <summary>
    /// 获取对应单位对应换算率
    /// </summary>
    [Serializable]
    public class GetUnitConvertRateArgs
    {
        ///<summary>
        /// 目标资源主键
        /// 当传入PrimaryKey时候，IsMasterId为OptInDefault，以PrimaryKey作为物料
        ///</summary>
        public long PrimaryKey { get; set; }

        /// <summary>
        /// 物料Id
        /// </summary>
        public long MasterId { get; set; }

        /// <summary>
        /// 物料Id，请用MasterId代替，因为MasterId使用了缓存
        /// </summary>
        [Obsolete("请用MasterId属性代替，因为MasterId使用了缓存，可以提升性能。")]
        public long MaterialId { get; set; }

        /// <summary>
        /// 源始单位Id
        /// </summary>
        public long SourceUnitId { get; set; }

        /// <summary>
        /// 目标单位Id
        /// </summary>
        public long DestUnitId { get; set; }
    }

}
