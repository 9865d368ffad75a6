/*
 * Holds string keys for a form that lists conflicting bills: a parameter key for the calling form,
 * the header entity with its table name and paired field and ORM keys, the toolbar and its items,
 * and a bill control. Every member is a const string, so its value is compiled into each caller
 * and a change only reaches callers after they are rebuilt.
 */
namespace IxbeNo.Core.MFG.EnumConst.Base
{
    /// <summary>BOS冲突时表单常量Key定义</summary>
    public static class CONST_MFG_BUSINESSCONFLICT
    {
        //动态表单标识,标识调用此控件的业务表单Id            
        public const string KEY_FFormId = "FFormId";
        /// <summary>单据常量表Key定义</summary>
        public static class CONST_FBillHead
        {
            public const string ENTITY_FBillHead = "FBillHead";//分录标识
            public const string ENTITY_ORM_BillHead = "BillHead";//分录ORM键            
            public const string ENTITY_TABLE_T_MFG_BUSINESSCONFLICT = "T_MFG_BUSINESSCONFLICT";//单据内容表名
            /// <summary>
            /// KEY_FID has no ORM_ partner, unlike the keys that follow it.
            /// </summary>
            public const string KEY_FID = "FID";//动态表单内表ID（表头）
            /// <summary>
            /// From here fields come in pairs: the KEY_ value is the ORM_ value with an F prefix,
            /// for example "FBizFormId" against "BizFormId". Both halves of a pair should be
            /// changed together when renaming.
            /// </summary>
            public const string KEY_FBizFormId = "FBizFormId";//需求单据Id
            public const string ORM_BizFormId = "BizFormId";//需求单据Id
            public const string KEY_FBizInterId = "FBizInterId";//需求单据内码
            public const string ORM_BizInterId = "BizInterId";//需求单据内码
            public const string KEY_FBizEntryId = "FBizEntryId";//需求单据分录ID
            public const string ORM_BizEntryId = "BizEntryId";//需求单据分录ID

            /// <summary>
            /// Both names in each conflict pair use the same spelling, Confilct, and the two
            /// strings have to stay identical apart from the F prefix.
            /// </summary>
            public const string KEY_FConfilctFormId = "FConfilctFormId";//冲突单据Id
            public const string ORM_ConfilctFormId = "ConfilctFormId";//冲突单据Id
            public const string KEY_FConfilctId = "FConfilctId";//冲突单据内码
            public const string ORM_ConfilctId = "ConfilctId";//冲突单据内码
            public const string KEY_FConfilctEntryId = "FConfilctEntryId";//冲突单据分录ID
            public const string ORM_ConfilctEntryId = "ConfilctEntryId";//冲突单据分录ID

            public const string KEY_FConfilctBillNo = "FConfilctBillNo";//冲突单据编号
            public const string ORM_ConfilctBillNo = "ConfilctBillNo";//冲突单据编号
            public const string KEY_FConfilctSeq = "FConfilctSeq";//冲突单据序号
            public const string ORM_ConfilctSeq = "ConfilctSeq";//冲突单据序号

            public const string KEY_FCreatorId = "FCreatorId";//创建人
            public const string ORM_CreatorId = "CreatorId";//创建人
        }
        /// <summary>Menu区域表单常量Key定义</summary>
        public static class CONST_FMenuList
        {
            /// <summary>
            /// ToolBar names the bar itself, and the tb-prefixed keys below name items on it.
            /// </summary>
            public const string KEY_ToolBar = "ToolBar";//菜单栏
            public const string KEY_tbFilter = "tbFilter";//过滤
            public const string KEY_tbDelete = "tbDelete";//删除
            public const string KEY_tbRefresh = "tbRefresh";//刷新
            public const string KEY_tbClose = "tbClose";//关闭
        }

        /// <summary>Control区域表单常量Key定义</summary>
        public static class CONST_FControl
        {
            public const string KEY__Bill = "_Bill";//单据
        }
    }
}
