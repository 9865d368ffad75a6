using System;
using System.Collections.Generic;

namespace Kingdee.BOS.Workflow.Interface
{
    /// <summary>
    /// 自定义参与者必须实现的接口
    /// </summary>
    public interface ICustomizeMemberPlugIn
    {
        /// <summary>
        /// 参与者表单Id集合
        /// </summary>
        List<String> ParticipantFormIds { get; }
    }
}
