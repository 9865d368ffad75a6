using System.Collections.Generic;

namespace IxbeNo.Core.BD
{
    /// <summary>
    /// Carries one material and auxiliary-property pair into a mandatory-input check, and carries
    /// the outcome back out.
    /// </summary>
    public class AuxPtyMustInputValidateInfo
    {
        /// <summary>
        /// 物料Id
        /// </summary>
        public long MaterialId { get; set; }
        /// <summary>
        /// 辅助属性Id
        /// </summary>
        public long AuxPtyItemsId { get; set; }
        
        /// <summary>
        /// 是否全部辅助属性都已录入
        /// </summary>
        public bool IsAllInput { get; set; }
        /// <summary>
        /// 没有录入的辅助属性(key：属性Id value：属性全名)
        /// </summary>
        public List<KeyValuePair<long, string>> NoInputItems { get; set; }
        /// <summary>
        /// 其他信息对象，主要用于给回调方法传递业务对象等
        /// </summary>
        public object OtherInfo { get; set; }

        /// <summary>
        /// 辅助属性必录检查参数构造函数
        /// </summary>
        /// <param name="materialId">物料内码</param>
        /// <param name="auxPtyItemsId">辅助属性内码</param>
        /// <param name="otherInfo">业务对象内码（校验失败后会召会到回调处理）</param>
        public AuxPtyMustInputValidateInfo(long materialId, long auxPtyItemsId,object otherInfo = null)
        {
            MaterialId = materialId;
            AuxPtyItemsId = auxPtyItemsId;
            OtherInfo = otherInfo;
            // The check starts out assuming everything has been entered. Whatever runs the check
            // clears this flag and adds any missing items.
            IsAllInput = true;
            // The list is created here so callers can add to it or count it without a null test.
            NoInputItems = new List<KeyValuePair<long, string>>();
        }
    }
}
