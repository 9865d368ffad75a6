/*
 * Carries the data objects to each plug-in's BeforeTrans, together with a cancel flag and a
 * message. Cancel starts out false.
 */
using System;
using System.Collections.Generic;
using Kingdee.BOS.Orm.DataEntity;

namespace Kingdee.BOS.Core.Language.PlugIn.Args
{
    /// <summary>
    /// 多语言翻译服务插件事件参数
    /// </summary>
   public class BeforeTransEventArgs : EventArgs
   {
       public IEnumerable<DynamicObject> DataObjects;

       public bool Cancel;

       public string CancelMessage;

       public BeforeTransEventArgs()
       {
           Cancel = false;
       }
   }
}
