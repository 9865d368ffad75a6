using System;
using System.Collections.Generic;

namespace Kingdee.BOS.Core.MessageCenter.Variable
{
    /// <summary>
    /// 消息变量集合分组集合
    /// </summary>
    public class MessageVariableCollectionGroup : Dictionary<String, MessageVariableCollection>
    {
    }
}
