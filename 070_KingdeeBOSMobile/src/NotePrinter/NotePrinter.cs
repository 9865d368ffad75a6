/*
 * Represents the whole print canvas and builds the final JSON payload. The payload holds a "page"
 * object with the canvas size and copy count, then an "items" array holding each element's own
 * JSON in list order. Callers fill NotePrintElements first and call ToJSONObject afterwards,
 * because the list is read only at that point.
 */
using Kingdee.BOS;
using Kingdee.BOS.JSON;
using System.Collections.Generic;

namespace Kingdee.BOS.Mobile.NotePrinter
{
    /// <summary>
    /// 打印画布
    /// </summary>
    public class NotePrinter: INotePrintElement
    {
        public NotePrinter()
        {
        }

        /// <summary>
        /// 画布的宽度
        /// </summary>
        public virtual double Width { get; set; }

        /// <summary>
        /// 画布的高度
        /// </summary>
        public virtual double Height { get; set; }

        /// <summary>
        /// 打印份数
        /// </summary>
        public virtual int PrintCount
        {
            get
            {
                // A count of 0 is read as 1, so an unset printer asks for one copy.
                if (printCount == 0)
                    return 1;
                return printCount;
            }
            set
            {
                printCount = value;
            }
        }
        private int printCount;

        /// <summary>
        /// Public and mutable; the order of entries here is the order of the serialized items
        /// array.
        /// </summary>
        public List<INotePrintElement> NotePrintElements = new List<INotePrintElement>();

   
        /// <summary>
        /// 转换为json对象
        /// </summary>
        /// <returns></returns>
        public JSONObject ToJSONObject()
        {
            JSONObject returnVal = new JSONObject();

            JSONObject pageElement = new JSONObject();
            // Unlike the elements, the canvas size has no defaults, so an unset canvas writes 0
            // for both width and height.
            pageElement["width"] = Width;
            pageElement["height"] = Height;
            pageElement["printCount"] = PrintCount;

            returnVal.Put("page", pageElement);

            JSONArray items = new JSONArray();
            // Each element serializes itself through the interface, so every element type adds its
            // own keys.
            foreach (var item in NotePrintElements)
                items.Add(item.ToJSONObject());
            returnVal.Put("items", items);

            return returnVal;
        }

    }
}
