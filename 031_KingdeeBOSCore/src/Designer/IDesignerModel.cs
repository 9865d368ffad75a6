/*
 * Designer model contract exposing the context, the designed elements, a designer-to-metadata key
 * map, element types by id, the domain model, layout info, and changed and busy flags.
 */
using System.Collections.Generic;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.ControlElement;
using Kingdee.BOS.Core.Metadata.ElementMetadata;
using Kingdee.BOS.Core.Metadata.FieldElement;

namespace Kingdee.BOS.Core.Designer
{
    public interface IDesignerModel
    {
        Context Context { get; }

        /// <summary>
        /// Elements come back as plain objects, so callers must cast them to their element types.
        /// </summary>
        List<object> GetElements();

        /// <summary>
        /// 获取设计器Key与元数据Key映射，如&lt;Page.LNo,Lable1.Key&gt;
        /// </summary>
        /// <returns></returns>
        Dictionary<string, string> GetKeyMap();

        /// <summary>
        /// 获取元素类型
        /// </summary>
        /// <param name="elementTypeId">例如：label/FLabel</param>
        /// <returns></returns>
        ElementType GetElementType(int elementTypeId);

        /// <summary>
        /// 获取无数元数据类型
        /// </summary>
        DomainModel DomainModel { get; }

        /// <summary>
        /// AnyChanged and IsBusy are plain read-write flags; whoever sets them decides what they
        /// mean.
        /// </summary>
        bool AnyChanged { get; set; }

        bool IsBusy { get; set; }

        LayoutInfo GetLayoutInfo();
    }
}
