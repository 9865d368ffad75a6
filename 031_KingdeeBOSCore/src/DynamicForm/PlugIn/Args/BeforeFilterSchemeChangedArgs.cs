/*
 * Event arguments raised before a filter scheme switch; the key, target scheme id and current
 * scheme are fixed at construction.
 */
using Kingdee.BOS.Core.CommonFilter;

namespace Kingdee.BOS.Core.DynamicForm.PlugIn.Args
{
    /// <summary>
    /// 过滤方案切换前触发事件参数定义
    /// </summary>
    public class BeforeFilterSchemeChangedArgs
    {
        public string Key { get; private set; }
        public string NewSchemeId { get; private set; }
        public SchemeEntity CurrSchemeEntity { get; private set; }

        /// <summary>
        /// 取消执行。
        /// </summary>
        public bool Cancel { get; set; }

        /// <summary>
        /// Cancel is not set here and so starts false.
        /// </summary>
        public BeforeFilterSchemeChangedArgs(string key, string newSchemeId, SchemeEntity currSchemeEntity)
        {
            this.Key = key;
            this.NewSchemeId = newSchemeId;
            this.CurrSchemeEntity = currSchemeEntity;
        }
    }
}
