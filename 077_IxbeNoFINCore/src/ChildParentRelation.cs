namespace IxbeNo.FIN.Core
{
    #region 父子关系
    /// <summary>
    /// 父子关系
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public class ChildParentRelation<T>
    {
        /// <summary>
        /// 构造方法
        /// </summary>
        public ChildParentRelation() { }
        /// <summary>
        /// 赋值
        /// </summary>
        /// <param name="parentId"></param>
        /// <param name="childId"></param>
        public ChildParentRelation(T parentId, T childId)
        {
            // Per the property comment, a top node is stored with an empty ParentId.
            ParentId = parentId;
            ChildId = childId;
        }

        /// <summary>
        /// 直接上级结点ID,Top结点的父结点ID=空
        /// </summary>
        public T ParentId { get; set; }

        /// <summary>
        /// 结点ID
        /// </summary>             
        public T ChildId { get; set; }

    }

    #endregion
}
