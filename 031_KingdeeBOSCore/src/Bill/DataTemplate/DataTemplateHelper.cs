/*
 * Groups a business object's entries by parent key so that TemplateDataBuilder can walk them as a
 * tree. FindSubEntitys first refills this thread's list of link entity keys from the form's
 * LinkSet. It then skips the header entity and every entry that CheckEntity rejects, filing
 * subentry entries under their ParentEntityKey and all other entries under the header key.
 * CheckEntity reads the list that GetLinkEntityKey last filled, so that call has to come first.
 */
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Kingdee.BOS.Core.Bill.DataTemplate
{
    public static class DataTemplateHelper
    {
        /// <summary>
        /// Parent key for every kept entry that is not a subentry entry; callers reach these
        /// entries only by looking up this exact key.
        /// </summary>
        private static string headEntityKey = "FBillHead";

        /// <summary>
        /// This list is kept per thread and rebuilt for each business object, so link entry keys
        /// gathered from one business object do not exclude entries of later ones.
        /// </summary>
        [ThreadStatic]
        static List<string> linkEntityKeys = new List<string>();

        

        /// <summary>
        /// 根据单据查找所有的下级分录
        /// </summary>
        /// <param name="businessInfo"></param>
        /// <returns></returns>
        public static System.Collections.Generic.Dictionary<string, System.Collections.Generic.List<Entity>> FindSubEntitys(BusinessInfo businessInfo)
        {
            GetLinkEntityKey(businessInfo);
            Dictionary<string, List<Entity>> dctSubEntitys = new Dictionary<string, List<Entity>>();
            string paretEntityKey;
            foreach (Entity entity in businessInfo.Entrys)
            {
                if (entity is HeadEntity)
                {
                    continue;
                }
                if (CheckEntity(entity)==false)
                {
                    continue;
                }
                paretEntityKey = headEntityKey;
                if (entity is SubEntryEntity)
                {
                    // A subentry whose ParentEntityKey is K lands in the list under K, beside the
                    // other subentries of K, in the order of Entrys.
                    paretEntityKey = ((SubEntryEntity)entity).ParentEntityKey;
                }
                    
                // Lists are created only when a first child arrives, so a parent with no kept
                // children has no key in the result and callers must test ContainsKey.
                if (!dctSubEntitys.ContainsKey(paretEntityKey))
                {
                    dctSubEntitys[paretEntityKey] = new List<Entity>();
                }
                dctSubEntitys[paretEntityKey].Add(entity);
            }
            return dctSubEntitys;
        }

        /// <summary>
        /// 获取链接子表中的子表KEY集合
        /// </summary>
        /// <param name="businessInfo"></param>
        private static void GetLinkEntityKey(BusinessInfo businessInfo)
        {
            //LinkEntitys 分录标签中指定的业务只支持数据模型
            linkEntityKeys = new List<string>();
            LinkTableSet linkTableSet = businessInfo.GetForm().LinkSet;
            foreach (LinkEntity entityInfo in linkTableSet.LinkEntitys)
            {
                // A key that appears twice in LinkEntitys is stored once.
                if (!linkEntityKeys.Contains(entityInfo.Key))
                {
                    linkEntityKeys.Add(entityInfo.Key);
                }
            }
        }

        /// <summary>
        /// 判断节点类型不保存
        /// 1、甘特图节点
        /// 2、进度节点
        /// 3、链接子表
        /// </summary>
        /// <param name="entity"></param>
        /// <returns></returns>
        private static bool CheckEntity(Entity entity)
        {
            if (entity is GanttChartEntity || entity is ScheduleChartEntity)
            {
                return false;
            }

            if (linkEntityKeys.Contains(entity.Key))
            {
                return false;
            }
            return true;
        }
    }
}
