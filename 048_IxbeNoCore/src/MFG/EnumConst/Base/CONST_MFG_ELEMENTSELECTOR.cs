/*
 * Holds string keys for an element selector form: two parameter keys, the header entity with its
 * tree view field and node-text field, and a search control used to filter the tree. All members
 * are const strings.
 */
namespace IxbeNo.Core.MFG.EnumConst.Base
{
    /// <summary>元素选择器主单据FORM表单常量Key定义。属性元素选择时通用</summary>
    public static class CONST_MFG_ELEMENTSELECTOR
    {
        /// <summary>表单Key</summary>
        public const string PARAMKEY_FormId = "FormId";//动态表单标识,标识调用此控件的业务表单Id
        /// <summary>选择模式</summary>
        public const string PARAMKEY_SelMode = "SelMode";//选用模式

        /// <summary>单据常量表Key定义</summary>
        public static class CONST_FBillHead
        {
            public const string ENTITY_FBillHead = "FBillHead";//分录标识
            public const string ENTITY_ORM_Kc7f65001 = "Kc7f65001";//分录ORM键            
            public const string KEY_FTreeView = "FTreeView";//分录体唯一标识FLD名
            /// <summary>
            /// The node text follows the field and ORM pairing, with "FNodeName" against
            /// "NodeName".
            /// </summary>
            public const string KEY_FNodeName = "FNodeName";//节点文本FLD名
            public const string ORM_NodeName = "NodeName";//节点文本Orm名
        }
        /// <summary>Control区域表单常量Key定义</summary>
        public static class CONST_FControl
        {
            public const string KEY_FSearch = "FSearch";//树形文本过滤控件
        }
    }
}
