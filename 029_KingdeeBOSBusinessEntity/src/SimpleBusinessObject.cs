/*
 * Serializable summary of a business object: its internal id as a string, its name and its
 * product-model status.
 */
using System;
using Kingdee.BOS.Package.ProductModel;

namespace Kingdee.BOS.BusinessEntity
{
    /// <summary>
    /// 业务对象的简要信息（内码、名称、状态）
    /// </summary>
    [Serializable]
    public class SimpleBusinessObject
    {
        public string Id { get; set; }

        public string Name { get; set; }

        public BusinessObjectStatus Status { get; set; }
    }
}
