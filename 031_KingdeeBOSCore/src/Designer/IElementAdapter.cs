/*
 * Contract for adapters that expose a designer element's data together with its appearance and
 * element type, plus events for filtering design-time properties and reporting property changes;
 * AbstractElementAdapter implements it.
 */
using System.ComponentModel;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.ElementMetadata;

namespace Kingdee.BOS.Core.Designer
{
    /// <summary>
    /// 支持DataBingding的Element的数据封装接口.
    /// </summary>
    public partial interface IElementAdapter : IDataModel
    {
        /// <summary>
        /// 用于购成元素的数据封装.所有DataBinding实际与该对应Element的数据相关.
        /// </summary>
        Element Element { get; set; }
        /// <summary>
        /// DynamicPropertyDescriptor.IsReadOnly falls back to this when Element is null.
        /// </summary>
        Appearance Appearance { get; set; }

        ElementType ElementType { get; set; }

        /// <summary>
        /// 过滤支持设计时的Properties.本方法是用于给子类提供一个过滤的机制.
        /// </summary>
        event FilterPropertyHandle FilterProperty;
        event PropertyChangingHandle PropertyChanging;
        event PropertyChangedHandle PropertyChanged;
    }
}
