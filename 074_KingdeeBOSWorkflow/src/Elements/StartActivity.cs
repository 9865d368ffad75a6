using System;
using Kingdee.BOS.Orm.DataEntity;

namespace Kingdee.BOS.Workflow.Elements
{
    /// <summary>
    /// 开始节点：每个流程有且只有一个，流程从这里进入
    /// </summary>
    [Serializable]
    [DataEntityType]
    public class StartActivity : NativeActivity
    {
        protected override NativeActivity CreateBlankTestElement()
        {
            return new StartActivity();
        }
    }
}
