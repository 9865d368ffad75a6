/*
 * Relation between two report tables, named by RelationName, that links a parent column to a child
 * column, each held as a WNField. The constructor leaves both columns null, and cloning goes
 * through ObjectUtils.CreateCopy.
 */
using System;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;

namespace Kingdee.BOS.Core.Metadata.WNReport.DS
{
    [Serializable]
    public class WNTableRelation : ICloneable
    {
        #region 属性
        /// <summary>
        /// 关系名称
        /// </summary>
        [SimpleProperty(true)]
        public string RelationName { get; set; }
        /// <summary>
        /// 父字段，为WNField最简化对象Hold
        /// </summary>
        [ComplexProperty()]
        public WNField ParentColumn { get; set; }
        /// <summary>
        /// 子字段，为WNField最简化对象Hold
        /// </summary>
        [ComplexProperty()]
        public WNField ChildColumn { get; set; }
        #endregion
        #region 构造器
        public WNTableRelation()
        {
        }
        #endregion

        public object Clone()
        {
            return ObjectUtils.CreateCopy(this);
        }
    }
}
