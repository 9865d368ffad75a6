/*
 * Reads and writes a loop area report object as a DynamicList XML element, and each load step has
 * a matching save step. Loading builds the object from the factory, applies the common object
 * attributes, the orientation and three optional boolean flags, then loads the DynamicUnit child
 * into the area's loop container. The nested elements of that container are handed to the shared
 * reader. Transpose settings are read both from the element and from its data node, but they are
 * saved only under the data node. Saving writes the same attributes, then the unit with its size
 * and field value, and delegates the child elements to the shared writer.
 */
using Kingdee.BOS.NotePrinting.ReportOne.Common.Data;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Element;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Element.Factory;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Element.Grid.CellValue;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.Element.Loop;
using System;
using System.Xml;

namespace Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.Model.XmlTrans
{
    /// <summary>
    /// load/save LoopArea element
    /// </summary>
    public class LoopAreaXmlTrans : AbstractR1PrintXmlTrans
    {
        public LoopAreaXmlTrans(IAnObjectFactory factory)
            : base(factory)
        {
        }

        /// <summary>
        /// Element names match without regard to case, so dynamiclist and DYNAMICLIST are both
        /// accepted.
        /// </summary>
        protected override bool isMatch(XmlElement node)
        {
            return String.Compare("DynamicList", node.Name, true) == 0;
        }

        protected override IReportObject fromXml(XmlElement node)
        {
            // common
            LoopArea loopArea = (LoopArea)getFactory().create();
            loadObjectCommon(node, loopArea);
            loadTranspose(node, loopArea);
            // The orientation attribute is required: if it is missing, this lookup fails before
            // any flag is read. Any value other than horizontal loads as vertical repetition,
            // including vertical itself and any misspelling.
            string orientation = node.Attributes["orientation"].Value;

            loopArea.setRepeatHorizontal("horizontal" == orientation);
            // Each of the three flags is set only when its attribute is present, so an absent
            // attribute leaves the factory default in place. Only the exact lowercase string true
            // enables a flag.
            if (node.Attributes["adjustHeight"] != null)
            {
                loopArea.setAdjustHeight("true" == node.Attributes["adjustHeight"].Value);
            }
            if (node.Attributes["useOutWidth"] != null)
            {
                loopArea.setUseOutWidth("true" == node.Attributes["useOutWidth"].Value);
            }
            if (node.Attributes["blankRowStrategy"] != null)
            {
                loopArea.setBlankRowStrategy("true" == node.Attributes["blankRowStrategy"].Value);
            }
            //子元素
            // loop-unit
            XmlElement ndUnit = node["DynamicUnit"];
            // ndUnit is the first DynamicUnit child. Its size, value and nested elements are
            // loaded into the loop container that the area owns.
            loadUnit(ndUnit, loopArea);
            return loopArea;
        }

        protected override XmlElement loadDataNode(XmlElement nodeRo, IReportObject ro)
        {
            // The base class locates the data node, and the transpose settings under it are loaded
            // into the same model that fromXml may already have filled. Both calls replace the
            // flag and the field list, so whichever call runs last determines the result.
            XmlElement ndData = base.loadDataNode(nodeRo, ro);
            loadTranspose(ndData, (LoopArea)ro);
            return ndData;
        }

        /// <summary>
        /// Returns without touching the model when there is no Transpose child. Otherwise it always
        /// resets exceptZero, to false when the attribute is absent. It then replaces the field
        /// list with one Field for each Field child, in document order.
        /// </summary>
        private static void loadTranspose(XmlElement nodeParent, LoopArea loopArea)
        {
            XmlElement ndTranspose = nodeParent["Transpose"];
            if (ndTranspose == null)
            {
                return;
            }

            TransposeDataModel transpose = loopArea.getTransposeModel();
            bool isExceptZero = false;
            if (null != ndTranspose.Attributes["exceptZero"])
            {
                // Convert.ToBoolean accepts true or false in any letter case and throws
                // FormatException for any other text.
                isExceptZero = Convert.ToBoolean(ndTranspose.Attributes["exceptZero"].Value);
            }
            transpose.setExceptZero(isExceptZero);

            XmlNodeList ndListField = ndTranspose.SelectNodes("Field");
            int fieldCount = ndListField.Count;
            Field[] transposeFields = new Field[fieldCount];
            for (int j = 0; j < fieldCount; j++)
            {
                XmlElement ndField = (XmlElement)ndListField[j];
                // name is required on each Field. alias is optional and becomes null when absent,
                // which matches saveTranspose omitting an empty alias. Example: <Field
                // name="Qty"/> loads as Field.ValueOf("Qty", null).
                string fieldName = ndField.Attributes["name"].Value;
                string fieldAlias = ndField.Attributes["alias"] != null ? ndField.Attributes["alias"].Value : null;
                transposeFields[j] = Field.ValueOf(fieldName, fieldAlias);
            }
            transpose.setTransposeFields(transposeFields);
        }

        /// <summary>
        /// Fills the loop container in the same order that saveUnit writes it: common element
        /// attributes, integer width and height, the optional field value, then nested elements
        /// through the reader.
        /// </summary>
        private void loadUnit(XmlElement nodeUnit, LoopArea loopArea)
        {
            LoopContainer loopContainer = loopArea.getLoopContainer();
            loadElementCommon(nodeUnit, loopContainer);

            // width and height are required and must parse as integers; int.Parse throws on a
            // missing or non-numeric value.
            loopContainer.setWidthLom(int.Parse(nodeUnit.Attributes["width"].Value));
            loopContainer.setHeightLom(int.Parse(nodeUnit.Attributes["height"].Value));

            // value
            loadCellValue(nodeUnit, loopContainer);

            // render-container
            _r1Reader.LoadContainer(_r1Reader, nodeUnit, loopArea, loopContainer);
        }

        /// <summary>
        /// A Value element with type field produces a value built from its trimmed text. A Value
        /// element of any other type sets the container value to null. A missing Value element
        /// leaves the existing value unchanged.
        /// </summary>
        private static void loadCellValue(XmlElement nodeUnit, LoopContainer loopContainer)
        {
            XmlElement ndValue = nodeUnit["Value"];
            if (ndValue != null)
            {
                ICellValue cellValue = null;
                string cellType = ndValue.Attributes["type"].Value;
                if (cellType == "field")
                {
                    string fieldName = ndValue.InnerText.Trim();
                    cellValue = CellField.create(fieldName);
                }
                loopContainer.setValue(cellValue);
            }
        }

        #region save
        /// <summary>
        /// Selects this translator for saving any LoopArea, including subclasses.
        /// </summary>
        protected override bool isMatch(IReportObject ro)
        {
            return ro is LoopArea;
        }

        /// <summary>
        /// save LoopArea
        /// </summary>
        /// <param name="ro"></param>
        /// <param name="xml"></param>
        /// <returns></returns>
        protected override XmlElement toXml(IReportObject ro, XmlElement xml)
        {
            LoopArea loopArea = (LoopArea)ro;

            // common
            XmlElement nodeRo = xml.OwnerDocument.CreateElement("DynamicList");
            // orientation is always written, so the attribute that loading requires is present
            // when the element is read back.
            saveObjectCommon(ro, nodeRo);
            XmlAttribute orientation = xml.OwnerDocument.CreateAttribute("orientation");
            orientation.Value = loopArea.isRepeatHorizontal() ? "horizontal" : "vertical";
            nodeRo.Attributes.Append(orientation);
            // Flags are written only when true. On load a missing attribute leaves the default
            // untouched, so a false flag comes back false only if the factory default is false.
            if (loopArea.isAdjustHeight())
            {
                XmlAttribute adjustHeight = xml.OwnerDocument.CreateAttribute("adjustHeight");
                adjustHeight.Value = "true";
                nodeRo.Attributes.Append(adjustHeight);
            }
            if (loopArea.isUseOutWidth())
            {
                XmlAttribute adjustHeight = xml.OwnerDocument.CreateAttribute("useOutWidth");
                adjustHeight.Value = "true";
                nodeRo.Attributes.Append(adjustHeight);
            }
            if (loopArea.isBlankRowStrategy())
            {
                XmlAttribute adjustHeight = xml.OwnerDocument.CreateAttribute("blankRowStrategy");
                adjustHeight.Value = "true";
                nodeRo.Attributes.Append(adjustHeight);
            }

            // loop-unit
            saveUnit(loopArea, nodeRo);
            return nodeRo;
        }

        protected override XmlElement saveDataNode(IReportObject ro, XmlElement node)
        {
            XmlElement ndData = base.saveDataNode(ro, node);
            // Transpose is appended under the data node returned by the base, which is where
            // loadDataNode reads it back.
            saveTranspose(((LoopArea)ro).getTransposeModel(), ndData);
            return ndData;
        }

        private static void saveTranspose(TransposeDataModel model, XmlElement nodeParent)
        {
            // An invalid model writes nothing. No Transpose element then appears, and the loader
            // leaves the transpose model untouched.
            if (!model.isValid())
            {
                return;
            }

            XmlElement nodeTranspose = nodeParent.OwnerDocument.CreateElement("Transpose");
            nodeParent.AppendChild(nodeTranspose);
            if (model.isExceptZero())
            {
                XmlAttribute attrExceptZero = nodeTranspose.OwnerDocument.CreateAttribute("exceptZero");
                attrExceptZero.Value = "true";
                nodeTranspose.Attributes.Append(attrExceptZero);
            }
            Field[] transposeFields = model.getTransposeFields();
            // Writes one Field element per transpose field, in array order; alias is added only
            // when non-empty.
            for (int i = 0; i < transposeFields.Length; i++)
            {
                XmlElement nodeField = nodeTranspose.OwnerDocument.CreateElement("Field");
                nodeTranspose.AppendChild(nodeField);

                XmlAttribute attrFieldName = nodeField.OwnerDocument.CreateAttribute("name");
                attrFieldName.Value = transposeFields[i].Name;
                nodeField.Attributes.Append(attrFieldName);

                if (!String.IsNullOrEmpty(transposeFields[i].Alias))
                {
                    XmlAttribute attrFieldAlias = nodeField.OwnerDocument.CreateAttribute("alias");
                    attrFieldAlias.Value = transposeFields[i].Alias;
                    nodeField.Attributes.Append(attrFieldAlias);
                }
            }
        }

        /// <summary>
        /// Creates DynamicUnit under the DynamicList element and writes attributes in the order
        /// loadUnit reads them. It then lets the writer save the container's children inside that
        /// element.
        /// </summary>
        private void saveUnit(LoopArea loopArea, XmlElement node)
        {
            LoopContainer loopContainer = loopArea.getLoopContainer();
            XmlElement nodeUnit = node.OwnerDocument.CreateElement("DynamicUnit");
            node.AppendChild(nodeUnit);
            saveElementCommon(loopContainer, nodeUnit);

            XmlAttribute width = nodeUnit.OwnerDocument.CreateAttribute("width");
            width.Value = loopContainer.getWidthLom().ToString();
            nodeUnit.Attributes.Append(width);

            XmlAttribute height = nodeUnit.OwnerDocument.CreateAttribute("height");
            height.Value = loopContainer.getHeightLom().ToString();
            nodeUnit.Attributes.Append(height);
            // value
            saveCellValue(loopContainer, nodeUnit);

            _r1Writer.saveContainer(_r1Writer, loopContainer, nodeUnit);
        }

        /// <summary>
        /// Only a value whose getCellType returns 2 is saved. It is cast to Field and written as a
        /// Value element with type field, with the field name as its text. Other cell types write
        /// no Value element and so load back as no value.
        /// </summary>
        private static void saveCellValue(LoopContainer loopContainerl, XmlElement nodeUnit)
        {
            ICellValue cellValue = loopContainerl.getValue();
            if (cellValue != null)
            {
                XmlElement nodeValue = nodeUnit.OwnerDocument.CreateElement("Value");
                switch (cellValue.getCellType())
                {
                    case 2:
                        Field fieldValue = (Field)cellValue;
                        string value = fieldValue.Name;
                        XmlAttribute attrType = nodeValue.OwnerDocument.CreateAttribute("type");
                        attrType.Value = "field";
                        nodeValue.Attributes.Append(attrType);

                        nodeValue.InnerText = value;
                        nodeUnit.AppendChild(nodeValue);
                        break;
                    default:
                        break;
                }
            }
        }
        #endregion
    }
}
