/*
 * Describes an embedded office-document control. CreateControl derives a document id from the key
 * and uses GetOfficeDocType to map the numeric OfficeDocType to a type string. GetBindValue
 * extends the base bind payload with a createNewDocument entry.
 */
using Kingdee.BOS.JSON;
using Kingdee.BOS.Orm.DataEntity;
using System;
using System.ComponentModel;

namespace Kingdee.BOS.Core.Metadata.ControlElement
{
    [Serializable]
    public class OfficeCtrlAppearance : ControlAppearance
    {
        /// <summary>
        /// These are the accepted OfficeDocType codes; each one maps to a document type string in
        /// GetOfficeDocType.
        /// </summary>
        private const int WORD_DOCUMENT_VALUE = 0;
        private const int EXCEL_SHEET_VALUE = 1;
        private const int WPS_DOCUMENT_VALUE = 2;
        private const int ET_WORKBOOK_VALUE = 3;

        public OfficeCtrlAppearance()
            : this("")
        { }

        public OfficeCtrlAppearance(string key)
            : base(key)
        {
            ElementType = 1018;
        }

        [DefaultValue(1018), SimpleProperty]
        public override int ElementType
        {
            get
            {
                return base.ElementType;
            }
            set
            {
                base.ElementType = value;
            }
        }

        [SimpleProperty]
        public int OfficeDocType { get; set; }

        public override JSONObject CreateControl()
        {
            JSONObject ctrl = base.CreateControl();
            ctrl.Put("xtype", "kdoffice");
            // For example, key "contract" gives officeId "DOC_CONTRACT". Keys that differ only in
            // case give the same id.
            ctrl.Put("officeId", "DOC_" + Key.ToUpperInvariant());
            ctrl.Put("docType", this.GetOfficeDocType());
            ctrl.Put("text", Caption.ToString());
            return ctrl;
        }

        /// <summary>
        /// Maps OfficeDocType values 0 to 3 to their type strings. Any other value, such as 4 or
        /// -1, yields an empty string rather than null.
        /// </summary>
        private string GetOfficeDocType()
        {
            string doctype = null;
            switch (this.OfficeDocType)
            {
                case WORD_DOCUMENT_VALUE:
                    doctype = "Word.Document";
                    break;
                case EXCEL_SHEET_VALUE:
                    doctype = "Excel.Sheet";
                    break;
                case WPS_DOCUMENT_VALUE:
                    doctype = "WPS.Document";
                    break;
                case ET_WORKBOOK_VALUE:
                    doctype = "ET.WorkBook";
                    break;
                default:
                    doctype = "";
                    break;
            }
            return doctype;
        }

        public override JSONObject GetBindValue(ControlBindValueArgs arg)
        {
            JSONObject oleObject = base.GetBindValue(arg);
            // Adds createNewDocument with a null value on top of whatever the base bind value
            // holds.
            oleObject.Put("createNewDocument", null);
            return oleObject;
        }
    }
}
