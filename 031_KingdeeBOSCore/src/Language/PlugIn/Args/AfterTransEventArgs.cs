/*
 * Carries the translated data objects to each plug-in's AfterTrans, as a public field rather than
 * a property.
 */
using System;
using System.Collections.Generic;
using Kingdee.BOS.Orm.DataEntity;

namespace Kingdee.BOS.Core.Language.PlugIn.Args
{
    /// <summary>
    /// 多语言翻译服务插件事件参数
    /// </summary>
   public class AfterTransEventArgs : EventArgs
    {
        public IEnumerable<DynamicObject> DataObjects;
    }
}
