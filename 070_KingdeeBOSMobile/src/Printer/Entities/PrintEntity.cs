/*
 * One printer output line made of three ordered element lists: header, body and footer.
 * ToJSONArray flattens them into one JSON array in that order. It tags header and footer elements
 * through their Format before asking each element for its bind JSON.
 */
using Kingdee.BOS.JSON;
using Kingdee.BOS.Mobile.Printer.Common;
using Kingdee.BOS.Util;
using System.Collections.Generic;

namespace Kingdee.BOS.Mobile.Printer.Entities
{
    /// <summary>
    /// 打印实体类,对应于打印机上每一行打印信息.
    /// </summary>
    public class PrintEntity
    {
        /// <summary>
        /// 页头内容
        /// </summary>
        private List<IPrintElement> _header = new List<IPrintElement>();

        /// <summary>
        /// 详细项目
        /// </summary>
        private List<IPrintElement> _elementCollection = new List<IPrintElement>();

        /// <summary>
        /// 页尾内容
        /// </summary>
        private List<IPrintElement> _footer = new List<IPrintElement>();

        /// <summary>
        /// 页头内容
        /// </summary>
        public List<IPrintElement> Header {
            get {
                return _header;
            }
            set {
                _header = value;
            }
        }

        /// <summary>
        /// 详细项目
        /// </summary>
        public List<IPrintElement> ElementCollection {
            get {
                return _elementCollection;
            }
            set {
                _elementCollection = value;
            }
        }

        /// <summary>
        /// 页尾内容
        /// </summary>
        public List<IPrintElement> Footer {
            get {
                return _footer;
            }
            set {
                _footer = value;
            }
        }
         
        /// <summary>
        /// 获取每一行打印元素的JSON集合
        /// </summary>
        /// <returns></returns>
        public JSONArray ToJSONArray() {
            // One shared, empty PrintBindValueArgs is passed to every element.
            JSONArray ret = new JSONArray();
            PrintBindValueArgs arg = new PrintBindValueArgs();
            if (!ListUtils.IsEmpty(this.Header)) {
                foreach (IPrintElement item in this.Header) {
                    // Writes "hftype" into the element's own Format. The tag stays after the call,
                    // and an element in both header and footer ends up tagged "footer".
                    item.Format.Put("hftype", "header");
                    ret.Add(item.GetBindValue(arg));
                }
            }

            //打印详细内容
            if (!ListUtils.IsEmpty(this.ElementCollection)) {
                foreach (IPrintElement item in this.ElementCollection) {
                    // Body elements get no "hftype" tag, so the client can tell them apart from
                    // header and footer items.
                    ret.Add(item.GetBindValue(arg));
                }
            }

            //页尾内容
            if (!ListUtils.IsEmpty(this.Footer)) {
                foreach (IPrintElement item in this.Footer) {
                    item.Format.Put("hftype", "footer");
                    ret.Add(item.GetBindValue(arg));
                }
            }

            // Items appear in header, body, footer order, which is the order the client prints
            // them.
            return ret;
        }

    }
}
