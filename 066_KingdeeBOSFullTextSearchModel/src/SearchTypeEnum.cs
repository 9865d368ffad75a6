/*
 * Lists the five search categories and adds a GetDesc extension that turns each one into a caption
 * loaded through ResManager by text, resource key and subsystem.
 */
using System.Linq;
using Kingdee.BOS.Resource;

namespace Kingdee.BOS.FullTextSearch.Model
{
    public enum SearchTypeEnum
    {

        All = 0,

        AppMenu = 1,

        BillForm = 2,

        BaseForm = 3,

        Help = 4,

    }



    public static class SearchTypeEnumDesc
    {

        /// <summary>
        /// Each defined member is tested in order and returns its localized caption. Any other
        /// value, such as a cast integer like (SearchTypeEnum)9, reaches the final throw instead of
        /// returning null.
        /// </summary>
        public static string GetDesc(this SearchTypeEnum st)
        {
            if (st == SearchTypeEnum.All)
            {
                return ResManager.LoadKDString("全部", "00221621030031961", SubSystemType.BOS);
            }
            else if (st == SearchTypeEnum.AppMenu)
            {
                return ResManager.LoadKDString("应用菜单", "00221621030031962", SubSystemType.BOS);
            }
            else if (st == SearchTypeEnum.BillForm)
            {
                return ResManager.LoadKDString("单据", "00221621030031963", SubSystemType.BOS);
            }
            else if (st == SearchTypeEnum.BaseForm)
            {
                return ResManager.LoadKDString("基础资料", "00221621030031964", SubSystemType.BOS);
            }
            else if (st == SearchTypeEnum.Help)
            {
                return ResManager.LoadKDString("社区知识", "00221621030033990", SubSystemType.BOS);
            }
            throw new KDException("", ResManager.LoadKDString("未知的搜索类型", "00221621030031960", SubSystemType.BOS));
        }
    }

}
