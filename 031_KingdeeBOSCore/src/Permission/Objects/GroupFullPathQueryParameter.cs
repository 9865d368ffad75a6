/*
 * Carries the settings for looking up the full paths of group nodes, adding the ids of the groups
 * to look up to the group tree settings it inherits. Each of the five constructors hands its
 * arguments unchanged to the base constructor with the same parameters. They differ only in
 * whether the group field is given as an object, given by key or left out, and whether a parent
 * group id is passed.
 */
using System;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Util;

namespace Kingdee.BOS.Core.Permission.Objects
{
    /// <summary>
    /// None of the constructors sets GroupIds, so it stays null until the caller assigns it. The
    /// parentGroupId overloads add no state of their own here, and the value goes only to the base
    /// class.
    /// </summary>
    public class GroupFullPathQueryParameter : GroupTreeParameter
    {
        /// <summary>
        /// 需要查询的分组节点内码集
        /// </summary>
        public Int64[] GroupIds { get; set; }

        /// <summary>
        /// 查询分组的主实体字段构造函数
        /// </summary>
        /// <param name="businessInfo">查询分组的主实体</param>
        public GroupFullPathQueryParameter(BusinessInfo businessInfo)
            : base(businessInfo)
        {
        }

        /// <summary>
        /// 查询分组的分录实体分组字段构造函数
        /// </summary>
        /// <param name="businessInfo">查询分组的分录实体</param>
        /// <param name="groupField">分组字段</param>
        public GroupFullPathQueryParameter(BusinessInfo businessInfo, GroupField groupField)
            : base(businessInfo, groupField)
        {
        }
        /// <summary>
        /// 查询分组的分录实体分组字段构造函数
        /// </summary>
        /// <param name="businessInfo">查询分组的分录实体</param>
        /// <param name="groupField">分组字段</param>
        public GroupFullPathQueryParameter(BusinessInfo businessInfo, GroupField groupField, long parentGroupId)
            : base(businessInfo, groupField, parentGroupId)
        {
        }

        /// <summary>
        /// 查询分组的分录实体分组字段Key构造函数
        /// </summary>
        /// <param name="businessInfo">查询分组的分录实体</param>
        /// <param name="groupFieldkey">分组字段Key</param>
        public GroupFullPathQueryParameter(BusinessInfo businessInfo, string groupFieldkey)
            : base(businessInfo, groupFieldkey)
        {
        }
        /// <summary>
        /// 查询分组的分录实体分组字段Key构造函数
        /// </summary>
        /// <param name="businessInfo">查询分组的分录实体</param>
        /// <param name="groupFieldkey">分组字段Key</param>
        public GroupFullPathQueryParameter(BusinessInfo businessInfo, string groupFieldkey, long parentGroupId)
            : base(businessInfo, groupFieldkey, parentGroupId)
        {
        }
    }
}
