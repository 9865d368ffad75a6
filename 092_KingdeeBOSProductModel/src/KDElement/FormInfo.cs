using System;

namespace Kingdee.BOS.ProductModel.KDElement
{
    /// <summary>
    /// 产品模型中一个表单的节点信息
    /// </summary>
    [Serializable]
    public class FormInfo
    {
    }
}
