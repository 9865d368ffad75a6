using Kingdee.BOS.Orm.DataEntity;

namespace Kingdee.BOS.Core.Metadata.PreInsertData.Warn
{
    /// <summary>
    /// 预警对象
    /// </summary>
    [System.Serializable]
    public class WarnObject : AbstractPreInsertData
    {
        /// <summary>
        /// 编码
        /// </summary>
        [SimplePropertyAttribute]
        public string Number { get; set; }
    }
}
