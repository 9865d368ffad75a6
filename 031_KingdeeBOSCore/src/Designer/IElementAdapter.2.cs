using Kingdee.BOS.Core.Metadata.ElementMetadata;
namespace Kingdee.BOS.Core.Designer
{
    /// <summary>
    /// Joins a designer element to its metadata element and appearance for property editing.
    /// </summary>
    public interface IElementAdapter
    {
        ElementType ElementType { get; }

        Kingdee.BOS.Core.Metadata.Element Element { get; set; }
        Kingdee.BOS.Core.Metadata.Appearance Appearance { get; set; }

        object GetPropertyValue(string p);
        /// <summary>
        /// The meaning of p_2 is not shown; pass it on as the caller gives it.
        /// </summary>
        void SetPropertyValue(string p, object value, bool p_2);

        /// <summary>
        /// Lets listeners hide properties from the property grid.
        /// </summary>
        event FilterPropertyHandle FilterProperty;
        //
        // 摘要:
        //     属性修改事件
        event PropertyChangingHandle PropertyChanging;
        //
        // 摘要:
        //     属性修改后引发此事件
        event PropertyChangedHandle PropertyChanged;

        IDesignerModel Model { get; }
    }
}
