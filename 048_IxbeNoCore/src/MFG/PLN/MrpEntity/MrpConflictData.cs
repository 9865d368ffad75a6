/*
 * Records one MRP conflict: the object that caused it, a message ready for display, and an id
 * fixed when the record is built. ToString combines the source and message into one localized
 * line.
 */
using System;
using Kingdee.BOS.Resource;

namespace IxbeNo.Core.MFG.PLN.MrpEntity
{
    /// <summary>
    /// M-MRP冲突数据对象
    /// </summary>
    [Serializable]
    public class MrpConflictData
    {
        /// <summary>
        /// 构建实例
        /// </summary>
        public MrpConflictData()
        {
            // Each instance gets a new id here, and the private setter keeps it fixed afterwards.
            this.Id = Kingdee.BOS.Util.SequentialGuid.NewGuid().ToString();
        }

        /// <summary>
        /// 标识
        /// </summary>
        public String Id { get; private set; }

        /// <summary>
        /// 产生冲突的数据源
        /// </summary>
        public Object Source { get; set; }

        /// <summary>
        /// 需要显示的冲突点
        /// </summary>
        /// <remarks>应该是格式化好直接用于显示</remarks>
        public String Message { get; set; }

        /// <summary>
        /// 重写<see cref="T:System.Object"/>的<see cref="M:System.Object.ToString"/>方法，返回当前的字符串表示形式。
        /// </summary>
        /// <returns>
        /// 返回实例字符串表示形式。
        /// </returns>
        public override String ToString()
        {
            // Loads the localized format text by its resource id, then puts Source in {0} and
            // Message in {1}. A null Source or Message formats as an empty string.
            return 
                String.Format(
                    ResManager.LoadKDString(
                    "冲突源：{0};冲突点：{1}",
                    "002405030021183",
                    SubSystemType.MFG, 
                    new object[0]
                    ),
                    this.Source,
                    this.Message
                );
        }
    }
}
