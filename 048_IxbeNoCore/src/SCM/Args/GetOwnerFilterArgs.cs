namespace IxbeNo.Core.SCM.Args
{
    /// <summary>
    /// Carries which bill fields and entry rows hold the owner type and owner org, plus the
    /// relation type and scope used to build an owner filter between organizations.
    /// </summary>
    public class GetOwnerFilterArgs
    {
        /// <summary>
        /// 业务主体类型
        /// </summary>
        public string OwnerTypeIdFieldKey { get; set; }
        /// <summary>
        /// 业务主体
        /// </summary>
        public string OrgIdFieldKey { get; set; }
        /// <summary>
        /// 主体类型行号
        /// </summary>
        public int OwnerTypeIdRow { get; set; }
        /// <summary>
        /// 主体行号
        /// </summary>
        public int OrgIdRow { get; set; }
        /// <summary>
        /// 关系类型
        /// </summary>
        public string RelType { get; set; }
        /// <summary>
        /// 关系范围
        /// </summary>
        public string RelWay { get; set; }

        /// <summary>
        /// 获取组织间的关系
        /// </summary>
        /// <param name="ownertypefield">业务主体类型建</param>
        /// <param name="ownertyperow">主体类型行号</param>
        /// <param name="orgidfield">业务主体键</param>
        /// <param name="orgidrow">主体行号</param>
        /// <param name="reltype">关系类型值</param>
        /// <param name="relway">关系范围值</param>
        public GetOwnerFilterArgs(string ownertypefield, int ownertyperow, string orgidfield, int orgidrow,string reltype,string relway)
        {
            // Assigns the arguments exactly as passed, with no checks. Null keys and any row
            // value, including negative ones, are stored unchanged.
            this.OwnerTypeIdFieldKey = ownertypefield;
            this.OwnerTypeIdRow = ownertyperow;
            this.OrgIdFieldKey = orgidfield;
            this.OrgIdRow = orgidrow;
            this.RelType = reltype;
            this.RelWay = relway;
        }
    }
}
