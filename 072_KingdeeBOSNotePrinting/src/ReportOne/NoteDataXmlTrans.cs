/*
 * Converts the data sources held by an IR1DataManager to and from XML, one Reference element per
 * DataExtend. ToXml writes each source's definition, info text, grouping, filter, process class
 * name, parameters and sort items as attributes and child elements of that Reference element.
 * FromXml reads the same layout back in one of two modes, chosen by whether ObjectSelector is set.
 * With a selector, sources the manager already holds are updated in place and unknown ones are
 * added. Without one, every Reference element is rebuilt as a new custom DataExtend and added to
 * the manager.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Xml;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.NotePrinting.Ctrl.Data.Modal.IO;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Data;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Model.IO;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Data;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Designer;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.Model;
using Kingdee.BOS.Util;

namespace Kingdee.BOS.NotePrinting.ReportOne
{
    /// <summary>
    /// 杂项声明--数据以及参数备选数据--设置文件的读取
    /// </summary>
    public class NoteDataXmlTrans : IDataXmlTrans
    {
        /// <summary>
        /// Only its nullness is checked here: it switches FromXml between updating existing sources
        /// and adding every source as new.
        /// </summary>
        private BusinessInfo _objectSelector;

        /// <summary>
        /// 对象选择器；设置后，从Xml载入时只更新已存在的数据源
        /// </summary>
        public BusinessInfo ObjectSelector
        {
            get { return _objectSelector; }
            set { _objectSelector = value; }
        }

        /// <summary>
        /// 将数据信息写入成Xml
        /// </summary>
        /// <param name="dm"></param>
        /// <param name="datasNode"></param>
        public void ToXml(IR1DataManager dm, XmlElement datasNode)
        {
            // Each DataExtend gets its own Reference child under datasNode, in the order the
            // manager returns them, so FromXml sees them in the same order.
            DataExtend[] exts = dm.GetDataExtends();
            for (int i = 0; i < exts.Length; i++)
            {
                XmlElement nodeData = datasNode.OwnerDocument.CreateElement("Reference");
                datasNode.AppendChild(nodeData);
                DataExtend ext = exts[i];
                //创建数据源定义相关的属性
                Def2Xml.MakeDefObj(ext, nodeData);

                // 创建数据描述文本
                string dataInfo = ext.getInfo();
                // The info attribute is always written, and both FromXml branches read it from
                // every Reference element without a null check, so the two methods depend on each
                // other for it.
                XmlAttribute datainfoAttr = nodeData.OwnerDocument.CreateAttribute("info");
                datainfoAttr.Value = dataInfo;
                nodeData.Attributes.Append(datainfoAttr);

                //创建数据分组内容
                if (ext.GroupBy.Count > 0)
                {
                    // GroupBy is saved as one comma-joined string, e.g. fields A and B become
                    // "A,B", which GroupFromXml splits back on commas; a field name that itself
                    // contains a comma would not survive the round trip.
                    XmlAttribute groupAttr = nodeData.OwnerDocument.CreateAttribute("GroupBy");
                    groupAttr.Value = String.Join(",", ext.GroupBy);
                    nodeData.Attributes.Append(groupAttr);
                    // GroupField and GroupStatType are written only inside the GroupBy branch, so
                    // a source with group fields but no GroupBy loses them on save.
                    if (ext.GroupFields.Count > 0)
                    {
                        XmlAttribute groupFiledAttr = nodeData.OwnerDocument.CreateAttribute("GroupField");
                        groupFiledAttr.Value = String.Join(",", ext.GroupFields);
                        nodeData.Attributes.Append(groupFiledAttr);

                        //只有当存在各分类字段的时候才有必要添加统计类型
                        XmlAttribute groupStatTypeAttr = nodeData.OwnerDocument.CreateAttribute("GroupStatType");
                        // The stat type is stored as its decimal text, which GroupFromXml parses
                        // back with int.TryParse.
                        groupStatTypeAttr.Value = ext.GroupStatType.ToString() ;
                        nodeData.Attributes.Append(groupStatTypeAttr);
                    }

                    // GroupFilter is also only written when GroupBy is non-empty; blank or
                    // whitespace filters are omitted entirely.
                    if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(ext.GroupFilter))
                    {
                        XmlAttribute groupFilterAttr = nodeData.OwnerDocument.CreateAttribute("GroupFilter");
                        groupFilterAttr.Value = ext.GroupFilter;
                        nodeData.Attributes.Append(groupFilterAttr);
                    }
                }


                //创建当前数据源的过滤条件
                FilterToXml(nodeData, ext.FilterString);

                // The process class name is an untyped property; its ToString text is saved, and
                // loading stores it back as a string.
                object processClassName = ext.GetProperty("processClassName");
                if (processClassName != null)
                {
                    XmlAttribute processClassNameAttr = nodeData.OwnerDocument.CreateAttribute("processClassName");
                    processClassNameAttr.Value = processClassName.ToString();
                    nodeData.Attributes.Append(processClassNameAttr);
                }

                // Params are written before Sorts, and each child element is only appended when it
                // has entries.
                ParamToXml(exts[i], nodeData);
                //拖动排序
                SortsToXml(R1PrintModelHelper.GetDataSorts(exts[i]), nodeData);
            }
        }

        /// <summary>
        ///     将排序信息转化为Xml
        ///     因为这些东西是保存在系统内置中的，即用户选择-确定以后才会存储到DataExtend中
        ///     因此，为了实现打印局部刷新能正常工作，需要将这些东西另外转化出
        /// </summary>
        /// <param name="sortsList"></param>
        /// <param name="nodeData"></param>
        private void SortsToXml(IList sortsList, XmlElement nodeData)
        {
            // The Sorts element is built first and attached only at the end if the list had any
            // items, so an empty sort list leaves no Sorts element.
            XmlElement nodeSorts = nodeData.OwnerDocument.CreateElement("Sorts");
            foreach (SystemR1PrintDataSortItem item in sortsList)
            {
                XmlElement sortItem = nodeData.OwnerDocument.CreateElement("Sort");
                nodeSorts.AppendChild(sortItem);

                XmlAttribute ndaSoField = nodeData.OwnerDocument.CreateAttribute("field");
                ndaSoField.Value = item.getSortField();
                sortItem.Attributes.Append(ndaSoField);

                XmlAttribute ndaSoType = nodeData.OwnerDocument.CreateAttribute("type");
                // Only type 1 is written as "descend"; every other value, including 0 or any
                // unexpected number, becomes "ascend", so e.g. a type of 2 reloads as 0.
                if (item.getSortType() == 1)
                {
                    ndaSoType.Value = "descend";
                }
                else
                {
                    ndaSoType.Value = "ascend";
                }
                sortItem.Attributes.Append(ndaSoType);

                //追加自定义排序标记
                if (!item.IsSystem)
                {
                    XmlAttribute custom = nodeData.OwnerDocument.CreateAttribute("custom");
                    custom.Value = "true";
                    sortItem.Attributes.Append(custom);
                }
            }
            // An item is marked custom="true" when it is not a system item; system items carry no
            // custom attribute, which the readers treat as system.
            if (sortsList.Count > 0)
            {
                nodeData.AppendChild(nodeSorts);
            }
        }

        /// <summary>
        /// 将参数列表信息转化为Xml
        /// </summary>
        /// <param name="dataExtend"></param>
        /// <param name="nodeData"></param>
        private void ParamToXml(DataExtend dataExtend, XmlElement nodeData)
        {
            // Two kinds of parameters share one Params element: DataParameterSource entries
            // written here as Param/Associate pairs, and parameter objects that write their own
            // element below.
            IList lst = dataExtend.GetParamSources();
            XmlElement nodeParams = nodeData.OwnerDocument.CreateElement("Params");
            foreach (object o in lst)
            {
                // Each entry in the list is cast directly, so the list is expected to hold only
                // DataParameterSource objects.
                DataParameterSource source = (DataParameterSource) o;
                XmlElement param = nodeData.OwnerDocument.CreateElement("Param");
                nodeParams.AppendChild(param);
                XmlElement associate = nodeData.OwnerDocument.CreateElement("Associate");
                param.AppendChild(associate);

                XmlAttribute paramName = nodeData.OwnerDocument.CreateAttribute("name");
                paramName.Value = source.GetParamName();
                param.Attributes.Append(paramName);

                // dataSourceID is omitted when there is no reference data name; ParamFromXml then
                // reads the missing attribute back as null.
                if (source.GetReferenceDataName() != null)
                {
                    XmlAttribute dataSourceID = nodeData.OwnerDocument.CreateAttribute("dataSourceID");
                    dataSourceID.Value = source.GetReferenceDataName();
                    associate.Attributes.Append(dataSourceID);
                }
                // The parameter value is stored as the Associate element's text rather than an
                // attribute.
                associate.InnerText = source.GetValue();
            }

            // A parameter object may return null from WriteXmlElement, in which case it is simply
            // not saved.
            foreach (AbstractDataExtendParamter p in dataExtend.GetParamterList())
            {
                XmlElement paramElement = p.WriteXmlElement(nodeData.OwnerDocument);
                if (paramElement == null) continue;
                nodeParams.AppendChild(paramElement);
            }

            // Params is attached only when at least one of the two lists is non-empty.
            if (lst.Count > 0 || dataExtend.GetParamterList().Count > 0)
            {
                nodeData.AppendChild(nodeParams);
            }
        }

        /// <summary>
        /// 将当前数据源定义附带的过滤字符串信息放置于XmlElment
        /// </summary>
        /// <param name="nodeData"></param>
        /// <param name="filterString"></param>
        private void FilterToXml(XmlElement nodeData, string filterString)
        {
            // A Filter element is always written, even for a source without a filter string, so
            // every saved Reference has one.
            XmlElement filterNode = nodeData.OwnerDocument.CreateElement("Filter");
            nodeData.AppendChild(filterNode);
            XmlAttribute text = filterNode.OwnerDocument.CreateAttribute("text");
            text.Value = filterString;
            filterNode.Attributes.Append(text);
        }


        /// <summary>
        /// 将Xml的节点信息装入dm管理对象中
        /// </summary>
        /// <param name="datasNode">存储的DataManager的数据据点</param>
        /// <param name="dm">DataManager管理对象</param>
        public void FromXml(XmlElement datasNode, IR1DataManager dm)
        {
            // With a selector, the manager's existing sources are kept and patched from XML;
            // without one, every Reference element creates a new source.
            if (null != _objectSelector)
            {
                foreach (XmlNode node in datasNode.SelectNodes("Reference"))
                {
                    XmlElement childNode = (XmlElement)node;
                    // Every Reference element is expected to carry a name attribute; the indexer
                    // returns null when it is absent.
                    string sourceName = childNode.Attributes["name"].Value;

                    DataExtend de = new DataExtend(DataSourceType.Custom);
                    Xml2Def.ParseDefObj(de, childNode);

                    string dataInfo = childNode.Attributes["info"].Value;
                    de.setInfo(dataInfo);

                    // The lookup uses the name set by ParseDefObj, and only an existing source
                    // receives the group, filter, sort and parameter data below.
                    DataExtend de2 = dm.GetDataExtend(de.Name);
                    if (null != de2)
                    {
                        //仅仅当存在
                        GroupFromXml(de2, childNode);
                        // On an existing source, only custom sort items are merged so sorts
                        // already set up in the manager are kept; see the three-argument
                        // SortsFromXml.
                        FilterFromXml(de2, childNode);
                        SortsFromXml(de2, childNode, true);
                        ParamFromXml(de2, childNode);
                    }
                    else
                    {
                        //当不存在时，要强制添加
                        dm.SetListenerUseful(false);
                        // A source missing from the manager is added with only what ParseDefObj
                        // and the info attribute supplied; its group, filter, parameter and sort
                        // data in the XML are not applied.
                        dm.AddData(de, null);
                        dm.SetListenerUseful(true);
                    }
                }
            }
            else
            {
                // errInfo is created but nothing in this branch appends to it or reads it.
                StringBuilder errInfo = new StringBuilder();
                foreach (XmlNode node in datasNode.SelectNodes("Reference"))
                {
                    XmlElement childNode = (XmlElement)node;
                    DataExtend dataExtend = new DataExtend(DataSourceType.Custom);
                    Xml2Def.ParseDefObj(dataExtend, childNode);

                    string dataInfo = childNode.Attributes["info"].Value;
                    dataExtend.setInfo(dataInfo);

                    GroupFromXml(dataExtend, childNode);

                    // agent is never assigned, so AddData always receives null here.
                    object agent = null;
                    if (childNode.Attributes["processClassName"] != null)
                    {
                        //设置子接口类名
                        dataExtend.SetProperty("processClassName", childNode.Attributes["processClassName"].Value);
                    }

                    // Unlike FilterFromXml, this reads the filter inline; a Filter element without
                    // a text attribute would fail at .Value.
                    XmlElement filter = childNode["Filter"];
                    if (null != filter)
                    {
                        string filterString = filter.Attributes["text"].Value;
                        dataExtend.FilterString = filterString;
                    }

                    ParamFromXml(dataExtend, childNode);
                    SortsFromXml(dataExtend, childNode);
                    // The listener flag is turned off only for the duration of the AddData call
                    // and turned back on afterwards.
                    dm.SetListenerUseful(false);
                    dm.AddData(dataExtend, agent);
                    dm.SetListenerUseful(true);
                }
            }
        }

        /// <summary>
        /// 从xml中获取数据集的GroupBy和GroupFileds
        /// </summary>
        /// <param name="dataExtend"></param>
        /// <param name="node"></param>
        private void GroupFromXml(DataExtend dataExtend, XmlElement node)
        {
            // Each group attribute is optional; when it is missing or empty the DataExtend keeps
            // whatever value it already had.
            if (node.Attributes["GroupBy"] != null)
            {
                string groupBys = node.Attributes["GroupBy"].Value;
                if (!string.IsNullOrEmpty(groupBys))
                {
                    // Splitting keeps empty pieces, so "A,,B" yields three entries, the middle one
                    // empty.
                    dataExtend.GroupBy = groupBys.Split(',').ToList();
                }
            }

            if (node.Attributes["GroupField"] != null)
            {
                string groupFields = node.Attributes["GroupField"].Value;
                if (!string.IsNullOrEmpty(groupFields))
                {
                    dataExtend.GroupFields = groupFields.Split(',').ToList();
                }
            }

            // The stat type is applied only when the attribute has text.
            if (node.Attributes["GroupStatType"] != null)
            {
                string groupstatType = node.Attributes["GroupStatType"].Value;
                if (!string.IsNullOrEmpty(groupstatType))
                {
                    int statType = -1;
                    // TryParse sets statType to 0 on failure, overwriting the -1 default, so a
                    // value such as "abc" loads as 0.
                    int.TryParse(groupstatType, out statType);
                    dataExtend.GroupStatType = statType;
                }
            }
            // Unlike the other group attributes, an empty GroupFilter is still assigned, replacing
            // any existing filter with an empty string.
            if (node.Attributes["GroupFilter"] != null)
            {
                dataExtend.GroupFilter = node.Attributes["GroupFilter"].Value;
            }
        }

        /// <summary>
        /// 从Xml中载入数据源的参数信息
        /// </summary>
        /// <param name="ext">数据源</param>
        /// <param name="nodeData">载入数据源的Xml</param>
        private void ParamFromXml(DataExtend ext, XmlElement nodeData)
        {
            // A source saved without parameters has no Params element, and loading leaves its
            // parameter list untouched.
            XmlElement nodeParams = nodeData["Params"];
            if (null == nodeParams) return;
            IList sources = ext.GetParamSources();
            foreach (XmlNode node in nodeParams.SelectNodes("Param"))
            {
                XmlElement nodeParam = (XmlElement)node;
                // The factory is tried first; a Param element that it turns into a parameter
                // object is skipped and not treated as a parameter source.
                AbstractDataExtendParamter p = DataExtendParamterFactory.CreateParamter(ext, nodeParam);
                if (null != p) continue;

                string paramName = nodeParam.Attributes["name"].Value;
                // Param elements with an empty name are ignored; a missing name attribute would
                // fail at .Value.
                if (string.IsNullOrEmpty(paramName)) continue;

                // An existing source with the same name is updated in place; otherwise a new one
                // is added to the list returned by GetParamSources, so duplicate Param names end
                // up writing to one source, the last one winning.
                DataParameterSource source = GetParamSourceFromList(sources, paramName);
                if (null == source)
                {
                    source = new DataParameterSource();
                    sources.Add(source);
                    source.SetParamName(paramName);
                }

                XmlElement nodeAssociate = nodeParam["Associate"];
                // The Associate child is required here; a missing dataSourceID gives a null
                // reference data name, matching how ToXml omits it.
                XmlAttribute dataSourceAttr = nodeAssociate.Attributes["dataSourceID"];
                string valueSource =
                    dataSourceAttr != null ? dataSourceAttr.Value : null;
                source.SetReferenceDataName(valueSource);
                source.SetValue(nodeAssociate.InnerText);
            }
        }

        /// <summary>
        /// 从参数源列表中查找指定名称的参数源
        /// </summary>
        /// <param name="list">参数源列表</param>
        /// <param name="name">参数名称</param>
        private static DataParameterSource GetParamSourceFromList(IList list, string name)
        {
            // Linear search by exact, case-sensitive name; the first match wins and null means no
            // match.
            foreach (object o in list)
            {
                DataParameterSource source = (DataParameterSource) o;
                if (source.Name == name)
                {
                    return source;
                }
            }
            return null;
        }

        /// <summary>
        /// 从Xml中载入数据源的排序信息
        /// </summary>
        /// <param name="ext">数据源</param>
        /// <param name="nodeData">载入数据源的Xml</param>
        private void SortsFromXml(DataExtend ext, XmlElement nodeData)
        {
            // Without a Sorts element nothing is changed; otherwise every Sort element is
            // appended, with no check for duplicate fields.
            XmlElement nodeSorts = nodeData["Sorts"];
            if (null == nodeSorts) return;
            foreach (XmlNode node in nodeSorts.SelectNodes("Sort"))
            {
                XmlElement childNode = (XmlElement) node;
                string sortField = childNode.Attributes["field"].Value;

                SystemR1PrintDataSortItem item = new SystemR1PrintDataSortItem();
                item.setSortField(sortField);
                string sortType = childNode.Attributes["type"].Value;
                // The type match is case-insensitive, so "DESCEND" gives 1, while "ascend" or any
                // other text gives 0.
                if (string.Compare("descend", sortType, true) == 0)
                {
                    item.setSortType(1);
                }
                else
                {
                    item.setSortType(0);
                }

                // Only the exact, case-sensitive text "true" marks a custom item; "True" or any
                // other value, or no attribute, makes it a system item.
                if (null != childNode.Attributes["custom"])
                {
                    item.IsSystem = !("true" == childNode.Attributes["custom"].Value);
                }
                else
                {
                    item.IsSystem = true;
                }
                // Items are appended to the list GetDataSorts returns, the same list ToXml reads
                // from when saving.
                IList
                    systemItems = R1PrintModelHelper.GetDataSorts(ext);
                systemItems.Add(item);
            }
        }

        /// <summary>
        /// 从Xml中获取指定数据源的排序信息
        /// </summary>
        /// <param name="ext">数据源</param>
        /// <param name="nodeData">具体数据源的Xml节点</param>
        /// <param name="onlyCustomField">为true的时候，只管理自定义字段，自动附加，以便刷新时可以带入。
        /// 数据面板中排序控件先初始化数据后，再调用此方法，若有同名排序
        /// 字段则只更新其排序方式</param>
        private void SortsFromXml(DataExtend ext, XmlElement nodeData, bool onlyCustomField)
        {
            // The Sort element parsing matches the two-argument overload; the behaviours differ
            // only after the item is built.
            XmlElement nodeSorts = nodeData["Sorts"];
            if (null == nodeSorts) return;
            foreach (XmlNode node in nodeSorts.SelectNodes("Sort"))
            {
                XmlElement childNode = (XmlElement) node;
                string sortField = childNode.Attributes["field"].Value;

                SystemR1PrintDataSortItem item = new SystemR1PrintDataSortItem();
                item.setSortField(sortField);
                string sortType = childNode.Attributes["type"].Value;
                if (string.Compare("descend", sortType, true) == 0)
                {
                    item.setSortType(1);
                }
                else
                {
                    item.setSortType(0);
                }

                if (null != childNode.Attributes["custom"])
                {
                    item.IsSystem = !("true" == childNode.Attributes["custom"].Value);
                }
                else
                {
                    item.IsSystem = true;
                }

                IList
                    systemItems = R1PrintModelHelper.GetDataSorts(ext);

                // With onlyCustomField, system items from the XML are discarded, and a custom item
                // whose field matches an existing entry only copies its sort type onto that entry,
                // e.g. an existing ascending "Qty" plus a saved custom descending "Qty" leaves one
                // descending "Qty".
                if (onlyCustomField)
                {
                    if (!item.IsSystem)
                    {
                        bool isExist = false;
                        // Only the first entry with a matching field is updated, then the search
                        // stops.
                        for (int i = 0; i < systemItems.Count; i++)
                        {
                            SystemR1PrintDataSortItem s = (SystemR1PrintDataSortItem)systemItems[i];
                            if (Ctrl.Common.Util.StringUtil.Equals(s.getSortField(),item.getSortField()))
                            {
                               s.setSortType(item.getSortType());
                                isExist = true;
                                break;
                            }
                        }

                        if (!isExist)
                        {
                            systemItems.Add(item);
                        }
                    }
                }
                else
                {
                    // With onlyCustomField false, every item is appended just as in the
                    // two-argument overload.
                    systemItems.Add(item);
                }
            }
        }

        /// <summary>
        /// 根据Xml文本载入数据源的过滤条件
        /// </summary>
        /// <param name="dataExtend">数据源</param>
        /// <param name="node">Xml节点</param>
        private void FilterFromXml(DataExtend dataExtend, XmlElement node)
        {
            // A missing Filter element leaves the existing filter string unchanged rather than
            // clearing it.
            XmlElement nodeFilter = node["Filter"];
            if (nodeFilter != null)
            {
                string text = nodeFilter.Attributes["text"].Value;
                dataExtend.FilterString = text;
            }
        }
    }
}
