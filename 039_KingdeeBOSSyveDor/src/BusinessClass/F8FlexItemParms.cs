/*
 * Groups the options for one flex item: the item flex text, two control names, flags for
 * drop-down, multi-select, showing forbidden data and storing entity data, an accounting system
 * id, an accounting organization id and a row index. It has no logic of its own, and each property
 * reads and writes one private field.
 */
namespace Kingdee.BOS.SyveDor.BusinessClass
{
    public class F8FlexItemParms
    {
        #region 构造函数

        /// <summary>
        /// Assigns the same defaults that the field initializers already give: empty strings, false
        /// and zero. forbidData is the one field not set here, and it keeps its initializer value
        /// of false.
        /// </summary>
        public F8FlexItemParms()
        {
            this.itemFlex = string.Empty;
            this.itemFlexCtrl = string.Empty;
            this.itemFlexCtrlId = string.Empty;
            this.isDropDownList = false;
            this.multiSelect = false;
            this.isEntity = false;
            acctSystemID = 0;
            acctBookOrg = 0;
            this.rowIndex = 0;
        }

        #endregion

        #region 字段

        /// <summary>
        /// The string fields start as empty strings, not null, so ItemFlex and the two control
        /// properties read as "" until a caller sets them.
        /// </summary>
        private string itemFlex=string.Empty;
        private string itemFlexCtrl = string.Empty;
        private string itemFlexCtrlId = string.Empty;
        private bool isDropDownList = false;
        private bool multiSelect = false;
        private bool forbidData = false;
        private bool isEntity = false;
        /// <summary>
        /// 核算体系
        /// </summary>
        private long acctSystemID = 0;
        /// <summary>
        /// 核算组织
        /// </summary>
        private long acctBookOrg = 0;
        /// <summary>
        /// 行号
        /// </summary>
        private int rowIndex = 0; 
        /// <summary>
        /// 行号
        /// </summary>
        public int RowIndex
        {
            get { return rowIndex; }
            set { rowIndex = value; }
        }

        /// <summary>
        /// 核算组织
        /// </summary>
        public long AcctBookOrg
        {
            get { return acctBookOrg; }
            set { acctBookOrg = value; }
        }

        /// <summary>
        /// 核算体系
        /// </summary>
        public long AcctSystemID
        {
            get { return acctSystemID; }
            set { acctSystemID = value; }
        }

        /// <summary>
        /// 是否存储实体数据
        /// </summary>
        public bool IsEntity
        {
            get { return isEntity; }
            set { isEntity = value; }
        }



        #endregion

        #region 属性


        public string ItemFlex
        {
            get
            {
                return itemFlex;
            }

            set
            {
                itemFlex = value;
            }
        }

        /// <summary>
        /// Backed by itemFlexCtrl. The property name has an F8 prefix that the field lacks, so
        /// search for both names when tracing where the value is used.
        /// </summary>
        public string F8ItemFlexCtrl
        {
            get
            {
                return itemFlexCtrl;
            }

            set
            {
                itemFlexCtrl = value;
            }
        }
        /// <summary>
        /// Backed by itemFlexCtrlId, the id counterpart of F8ItemFlexCtrl.
        /// </summary>
        public string F8ItemFlexIdCtrl
        {
            get
            {
                return itemFlexCtrlId;
            }

            set
            {
                itemFlexCtrlId = value;
            }
        }

        public bool IsDropDownList
        {
            get
            { return isDropDownList; }
            set
            {
                isDropDownList = value;

            }
        }

        public bool MultiSelect
        {
            get
            { return multiSelect; }
            set
            { multiSelect = value; }
        }

        /// <summary>
        /// Backed by forbidData; because the property and field names differ, searching for the
        /// property name will not find the field.
        /// </summary>
        public bool IsShowForbidData
        {
            get
            { return forbidData; }
            set
            {
                forbidData = value;

            }
        }

        #endregion

 
    }
}
