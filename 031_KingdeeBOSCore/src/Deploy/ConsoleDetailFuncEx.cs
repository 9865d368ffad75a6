/*
 * Extends a console sub-function record with presentation data and derives text from it for
 * opening or labelling the function. Param packs FormId, ShowType and a formType keyword chosen
 * from the numeric Type into a JSON string. PublishTypeName and PageShowTypeName map the Type and
 * ShowType codes to localized labels. All three are computed on every read, so they follow any
 * change to Type, ShowType or FirstNonExtendObjectID.
 */
using Kingdee.BOS.JSON;
using Kingdee.BOS.Resource;
using System;

namespace Kingdee.BOS.Core.Deploy
{
    [Serializable]
    public class ConsoleDetailFuncEx : Metadata.SystemElement.ConsoleDetailFunc
    {
        /// <summary>
        /// 自定义参数
        /// </summary>
        public string CustomParams { get; set; }
        /// <summary>
        /// Passed unchanged into Param and matched by PageShowTypeName against "0" and "1".
        /// </summary>
        public string ShowType { get; set; }

        /// <summary>
        /// Type must be integer text: int.Parse throws for null or other text before any JSON is
        /// returned. A Type that matches none of the listed SubFuncViewType members produces JSON
        /// with only FormId and ShowType, and no formType key.
        /// </summary>
        public string Param
        {
            get
            {
                String strJson = String.Empty;
                JSONObject jsonObj = new JSONObject();
                // FormId is taken from FirstNonExtendObjectID, not from ObjectTypeId.
                jsonObj.Put("FormId", this.FirstNonExtendObjectID);
                jsonObj.Put("ShowType", this.ShowType);

                switch (int.Parse(this.Type))
                {
                    case (int)SubFuncViewType.FormView:
                        jsonObj.Put("formType", "bill");
                        break;
                    case (int)SubFuncViewType.ListView:
                        jsonObj.Put("formType", "list");
                        break;
                    case (int)SubFuncViewType.SimpleReport:
                        jsonObj.Put("formType", "sysreport");
                        break;
                    case (int)SubFuncViewType.MoveReport:
                        jsonObj.Put("formType", "movereport");
                        break;
                    case (int)SubFuncViewType.TreeReport:
                        jsonObj.Put("formType", "treereport");
                        break;
                    case (int)SubFuncViewType.SQLReport:
                        jsonObj.Put("formType", "sqlreport");
                        break;
                    case (int)SubFuncViewType.WNReport:
                        jsonObj.Put("formType", "wnreport");
                        break;
                    default:
                        break;
                }
                strJson = jsonObj.ToJSONString();
                return strJson;
            }
        }

        /// <summary>
        /// Matches Type as a string, so only exactly "0" to "4" and "7" get a label. Values such as
        /// "5", "6", " 1" or null all give an empty string.
        /// </summary>
        public string PublishTypeName
        {
            get
            {
                String typeName = "";
                switch (Type)
                {
                    case "0":
                        typeName = ResManager.LoadKDString("维护", "002022030011515", SubSystemType.FORM);
                        break;
                    case "1":
                        typeName = ResManager.LoadKDString("列表", "002022030011518", SubSystemType.FORM);
                        break;
                    case "2":
                        typeName = ResManager.LoadKDString("简单账表", "002024030032835", SubSystemType.FORM);
                        break;
                    case "3":
                        typeName = ResManager.LoadKDString("分页账表", "002024030032836", SubSystemType.FORM);
                        break;
                    case "4":
                        typeName = ResManager.LoadKDString("树形账表", "002024030032837", SubSystemType.FORM);
                        break;
                    case "7":
                        typeName = ResManager.LoadKDString("万能报表", "002024030028931", SubSystemType.FORM);
                        break;
                    default:
                        break;
                }
                return typeName;
            }
        }

        /// <summary>
        /// Only ShowType "0" and "1" have labels; any other value, including null, gives an empty
        /// string.
        /// </summary>
        public string PageShowTypeName
        {
            get
            {
                String typeName = "";
                switch (ShowType)
                {
                    case "0":
                        typeName = ResManager.LoadKDString("对话框", "002022030011530", SubSystemType.FORM);
                        break;
                    case "1":
                        typeName = ResManager.LoadKDString("新页签", "002022030011533", SubSystemType.FORM);
                        break;
                    default:
                        break;
                }
                return typeName;
            }
        }
        /// <summary>
        /// 可见性
        /// </summary>
        public int Visible { get; set; }
    }
}
