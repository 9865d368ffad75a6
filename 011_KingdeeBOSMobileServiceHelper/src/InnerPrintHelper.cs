/*
 * Turns a loaded print-format template object into printer output objects. CreatePrintEntity
 * builds header and footer string elements from the template's header/footer rows.
 * FormatPrintElement applies the template and its column rows to an element the caller supplies.
 * Both paths rely on formatPrintElement, which copies each non-empty template property whose name
 * begins with "com_" or with an element-specific prefix into the element's Format, with that
 * prefix removed. A null template yields an empty entity and leaves elements unchanged.
 */
using Kingdee.BOS.Mobile.Printer.Common;
using Kingdee.BOS.Mobile.Printer.Entities;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Util;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Kingdee.BOS.Mobile.ServiceHelper
{
    using Kingdee.BOS.Orm.DataEntity;

    /// <summary>
    /// 内部打印助手类
    /// </summary>
    class InnerPrintHelper
    {     

        /// <summary>
        /// The template passed in at construction. It is null when no template matched, and the
        /// public methods treat that as "no formatting".
        /// </summary>
        DynamicObject _formatDataObject = null;

        public InnerPrintHelper(DynamicObject formatConfig)
        {
            _formatDataObject= formatConfig;
        }

        /// <summary>
        /// 根据模板创建收银机打印对象
        /// </summary>
        public PrintEntity CreatePrintEntity()
        {
            PrintEntity pe = new PrintEntity();
            if (_formatDataObject == null)
            {
                return pe;
            }
            var hfEntry = _formatDataObject["PrintFormatHFEntry"] as DynamicObjectCollection;
            // Rows are sorted by FHFSeq so header and footer lines appear in the template's order.
            foreach (var d in hfEntry.OrderBy(w => w["FHFSeq"]))
            {
                var ps = new PrintStringEelement((d["FHFValue"] as string));
                var type = d["FHFType"];
                // Only a type whose text is exactly "1" becomes a footer line. A null type or any
                // other value lands in the header.
                if (type != null && type.ToString() == "1")//页脚
                {
                    pe.Footer.Add(ps);
                }
                else//页头
                {
                    pe.Header.Add(ps);
                }
                // Each header/footer element is formatted against its own row d rather than the
                // whole template, so only that row's "com_" and name-prefixed properties apply.
                formatPrintElement(ps, d);
            }
            return pe;
        }


        /// <summary>
        /// 格式化收银机打印对象
        /// </summary>
        public void FormatPrintElement(IPrintElement pe)
        {
            if (_formatDataObject != null)
            {
                // Template-level properties are applied first; the column rows below then add
                // their alignment and split-line settings.
                this.formatPrintElement(pe, _formatDataObject);
                var colEntry = _formatDataObject["PrintFormatColEntry"] as DynamicObjectCollection;
                if (!ListUtils.IsEmpty(colEntry))
                {
                    // Three parallel lists filled in FColSeq order, so index i in each resulting
                    // array describes the same column.
                    List<int> maxCounts = new List<int>();
                    List<string> aligns = new List<string>();
                    List<bool> splits = new List<bool>();
                    foreach (var d in colEntry.OrderBy(w => w["FColSeq"]))
                    {
                        maxCounts.Add(Convert.ToInt32(d["FColMaxCount"]));
                        // A blank alignment defaults to "0" and a blank split-line flag defaults
                        // to true. For example, a row with max count 12 and both other fields
                        // empty gives 12, "0" and true.
                        aligns.Add(ObjectUtils.IsNullOrEmptyOrWhiteSpace(d["FColTextAlignment"])?"0":d["FColTextAlignment"].ToString());
                        splits.Add(ObjectUtils.IsNullOrEmptyOrWhiteSpace(d["FColSplitLine"])?true:Convert.ToBoolean(d["FColSplitLine"]));
                      
                    }
                    // A columns element receives the full per-column arrays. Any other element
                    // takes only the first column's alignment and split flag, and only when it has
                    // a Format.
                    if((pe is PrintColumnsElement))
                    {
                        var pce = pe as PrintColumnsElement;
                        pce.ColsMaxCount = maxCounts.ToArray();
                        pce.ColsTextAlignment = aligns.ToArray();
                        pce.ColsSplitLine = splits.ToArray();
                    }
                    else
                    {
                        if(pe.Format!=null)
                        {
                            pe.Format.Put("TextAlignment", aligns.FirstOrDefault());
                            pe.Format.Put("SplitLine", splits.FirstOrDefault());
                        }
                    }
                }
            }
        }



        /// <summary>
        /// 根据收银机打印格式对象格式化打印对象
        /// </summary>
        private void formatPrintElement(IPrintElement  prtElement, DynamicObject formatObject)
        {
            if(prtElement==null || prtElement.Format==null || formatObject==null)
                return;
            // For an element named X, a property "X_Bold" is stored under the key "Bold". Column
            // elements always use the "str_" prefix whatever their name.
            string preFix = prtElement.Name + "_";
            if (prtElement is PrintColumnsElement)
            {
                preFix = "str_";
            }
            foreach (var item in formatObject.DynamicObjectType.Properties)
            {
                var v = item.GetValue(formatObject);
                // Empty values are skipped so they never write blank entries into the Format.
                if (!ObjectUtils.IsNullOrEmpty(v))
                {
                    if (item.Name.StartsWith("com_", StringComparison.OrdinalIgnoreCase))
                    {
                        string key = item.Name.Remove(0, 4);
                        prtElement.Format.Put(key, v);
                    }
                    if (item.Name.StartsWith(preFix, StringComparison.OrdinalIgnoreCase))
                    {
                        // Removes exactly the length of the matched prefix, keeping the rest of
                        // the property name as the key.
                        string key = item.Name.Remove(0, preFix.Count());
                        prtElement.Format.Put(key, v);
                    }
                }
            }
        }

    }
}
