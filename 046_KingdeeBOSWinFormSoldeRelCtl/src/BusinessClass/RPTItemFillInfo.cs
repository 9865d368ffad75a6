/*
 * Carries report-item data for a batch fill. RptItemFillInfo pairs a fill direction and an
 * auto-indent switch with a list of RptItemParams, one per item. RptItem is a separate holder
 * built in one constructor call. It keeps a subset of those fields and has no id or
 * new-row-or-column switch. None of these types check or change their values.
 */
using System.Collections.Generic;
using Kingdee.BOS.MeldaRo.Enums;

namespace Kingdee.BOS.WinForm.SoldeRelCtl.BusinessClass
{
    public class RptItemFillInfo
    {
        public GARTEDOREnums.KDBatchFillDirection BatchFillDirection { get; set; }

        public bool IsAutoIndent { get; set; }
        
        /// <summary>
        /// Null until a caller assigns a list, because nothing here creates it.
        /// </summary>
        public List<RptItemParams> ListRptItemParams { get; set; }
    }
    public class RptItemParams
    {
        public long RptItemID { get; set; }

        public string RptItemNumber { get; set; }

        public string RptItemName { get; set; }

        public string ItemShowName { get; set; }

        public string ItemTypeName { get; set; }

        public bool IsCalculate { get; set; }

        public string ItemDataSource { get; set; }

        public string ItemCellFormula { get; set; }

        /// <summary>
        /// RptItem has no field for this value or for RptItemID.
        /// </summary>
        public bool IsStartNewRowOrCol { get; set; }
    }

    public class RptItem
    {
        private string rptItemNumber;
        private string rptItemName;
        private string rptItemShowName;
        private string rptItemTypeName;
        private string rptItemDataSource;
        private string itemCellFormula;
        private bool rptItemIsCalculate;

        /// <summary>
        /// Arguments are stored in the order given: strDataType becomes ItemTypeName,
        /// strItemDataSource becomes ItemDataSource, strCellFormula becomes ItemCellFormula and
        /// blnItemIsCalculate becomes ItemIsCalculate. Swapping two string arguments therefore
        /// silently swaps the fields.
        /// </summary>
        public RptItem(string strNubmer, string strName, string strShwoName, string strDataType,
            string strItemDataSource, string strCellFormula, bool blnItemIsCalculate)
        {
            this.rptItemNumber = strNubmer;
            this.rptItemName = strName;
            this.rptItemShowName = strShwoName;
            this.rptItemTypeName = strDataType;
            this.rptItemDataSource = strItemDataSource;
            this.itemCellFormula = strCellFormula;
            this.rptItemIsCalculate = blnItemIsCalculate;
        }

        /// <summary>
        /// Each property below reads and writes its private field directly, so a value set after
        /// construction replaces the constructor's value with no checks.
        /// </summary>
        public string ItemNumber
        {
            get
            {
                return this.rptItemNumber;
            }
            set
            {
                this.rptItemNumber = value;
            }
        }

        public string ItemName
        {
            get
            {
                return this.rptItemName;
            }
            set
            {
                this.rptItemName = value;
            }
        }

        public string ItemShowName
        {
            get
            {
                return this.rptItemShowName;
            }
            set
            {
                this.rptItemShowName = value;
            }
        }


        public string ItemTypeName
        {
            get
            {
                return this.rptItemTypeName;
            }
            set
            {
                this.rptItemTypeName = value;
            }
        }

        public string ItemDataSource
        {
            get
            {
                return this.rptItemDataSource;
            }
            set
            {
                this.rptItemDataSource = value;
            }
        }

        public string ItemCellFormula
        {
            get
            {
                return this.itemCellFormula;
            }
            set
            {
                this.itemCellFormula = value;
            }
        }

        public bool ItemIsCalculate
        {
            get
            {
                return this.rptItemIsCalculate;
            }
            set
            {
                this.rptItemIsCalculate = value;
            }
        }

    }
}
