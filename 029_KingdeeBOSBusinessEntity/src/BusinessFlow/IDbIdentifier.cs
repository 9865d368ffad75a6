using System.Collections.Concurrent;

namespace Kingdee.BOS.BusinessEntity.BusinessFlow
{
    /// <summary>
    /// DbIdentifier标识
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public interface IDbIdentifier<T> where T : IDbIdentifier<T>
    {
        /// <summary>
        /// 所属表
        /// </summary>
        string Tbl { get; set; }

        /// <summary>
        /// 所属账套
        /// </summary>
        long EId { get; set; }

        /// <summary>
        /// 包含所属账套
        /// </summary>
        string CId { get; }

        /// <summary>
        /// 相等判定
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        bool Equals(T obj);

        /// <summary>
        /// 克隆对象
        /// </summary>
        /// <returns></returns>
        T Clone();
    }
}
