/*
 * Data type of a workflow variable value, numbered from Text at zero.
 */
using System;

namespace Kingdee.BOS.Workflow.Models.EnumStatus
{
    public enum VariableValueType
    {
        Text = 0,
        DateTime = 1,
        Number = 2,
        Boolean = 3//布尔型数据在网关上传递的时候统一用字符串格式１或者０传递
    }
}
