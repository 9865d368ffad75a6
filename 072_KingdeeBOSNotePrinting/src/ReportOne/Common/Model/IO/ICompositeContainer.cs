/*
 * Extends ICompositeObject with sub-containers: children are added and removed per sub-container,
 * inset width and height are queried per sub-container in Lom units, and layoutAllSubContainer
 * lays out all of them.
 */
using Kingdee.BOS.NotePrinting.ReportOne.Common.Element;

namespace Kingdee.BOS.NotePrinting.ReportOne.Common.Model.IO
{
    public interface ICompositeContainer : ICompositeObject
    {
        IContainer[] getSubContainers();

        void addChild(IContainer subElement, IReportObject child);

        void removeChild(IContainer subElement, IReportObject child);

        //获取容器距离外层容器的边界尺寸、如果容器直接在Page的尺寸之下、那么返回的是Page距离页面边缘的尺寸
        int getSubContainerInsetsWidthLom(IContainer subElement);

        //获取容器距离外层容器的边界尺寸、如果容器直接在Page的尺寸之下、那么返回的是Page距离页面边缘的尺寸
        int getSubContainerInsetsHeightLom(IContainer subElement);

        void layoutAllSubContainer();
    }
}
