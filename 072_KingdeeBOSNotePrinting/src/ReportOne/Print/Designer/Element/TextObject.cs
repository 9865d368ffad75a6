/*
 * The plain text element of the print designer. It starts with the default style aligned left and
 * draws through TextRenderer. Its text holds either a literal or an =-prefixed formula, and the
 * element switches between that and a data binding. Dropping a formula or a formula field clears
 * the data set, while dragging workflow fields can merge several of them into a single
 * GetMultiField formula after a yes/no prompt. ActionControlBindData then reports the bound field
 * or the fields named in the text, followed by currency data sources.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using Kingdee.BOS.NotePrinting.ZENTEDEX.Style;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Data;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Element;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Element.Grid.CellValue;
using Kingdee.BOS.NotePrinting.ReportOne.Common.GUI.Editor;
using Kingdee.BOS.NotePrinting.ReportOne.Common.GUI.Property;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Model.IO;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Renderer;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.GUI.FormulaTree;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.GUI.Property.Provider;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.Renderer;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Engine;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Engine.Function;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using KDMessageBox = Kingdee.BOS.WinForm.KDMessageBox;

namespace Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.Element
{
    public class TextObject : AbstractTextObject, IDragFormula
    {
        public TextObject()
        {
            // Only the horizontal alignment is changed from the default style attributes.
            StyleAttributes sa = Styles.getDefaultSA();
            sa.setHorizontalAlign(HorizontalAlignment.LEFT);
            SetStyleAttribute(sa);
        }

        protected override IReportObjectRenderer CreateRenderer()
        {
            return new TextRenderer();
        }

        public override string GetType()
        {
            return R1PrintConstant.Node_Text;
        }

        public override string GetIdPrefix()
        {
            return "text";
        }

        public override string GetTypePrompt()
        {
            return ResManager.LoadKDString("文本", "002024030006469", SubSystemType.NPRINT);
        }

        public override string[] GetPropertyPanelKeys(ICompositeObject co)
        {
            return new[]
            {
                R1PrintPropertyPanelProvider.TextData,
                R1PrintPropertyPanelProvider.TextFormat,
                R1PrintPropertyPanelProvider.Style,
                R1PrintPropertyPanelProvider.Border,
                R1PrintPropertyPanelProvider.ReportObjectCommon,
            };
        }

        public override bool IsCurrencyColumnSupport()
        {
            return false;
        }

        public void dropFormula(FormulaInfo info)
        {
            // A dropped formula replaces any binding: the data-set name is cleared first, so
            // isBindData turns false and the text becomes editable; the bound field itself is left
            // in place.
            if (isBindData())
            {
                GetDataSource().SetDs(null);
            }
            setText(info.getFormulaWithMark());
        }

        public bool isFormulaCanDrop()
        {
            return true;
        }

        public bool isAskClearContent()
        {
            // True when a drop would overwrite something: a binding or non-empty text.
            return isBindData() || !string.IsNullOrEmpty(getText());
        }

        public override void BindDraggedData(string dsName, Field mf, IElement subElement, System.Windows.Forms.Control ctrl,String promptTitle, object mouseEvent)
        {
            // Formula fields become text, not a binding; the page-number presets X/Y and X,Y are
            // swapped for localized GetPageNumber()/GetPageTotal() expressions, and every formula
            // text is prefixed with =.
            if (mf.IsFormula)
            {
                if (isBindData())
                {
                    GetDataSource().SetDs(null);
                }
                string name = mf.Name;

                if (mf.Name.Equals("X/Y"))
                {
                    name = ResManager.LoadKDString("第GetPageNumber()/GetPageTotal()页", "002024030006820", SubSystemType.NPRINT);
                }
                else if (mf.Name.Equals("X,Y"))
                {
                    name = ResManager.LoadKDString("第GetPageNumber()页，共GetPageTotal()页", "002024030006853", SubSystemType.NPRINT);
                }
                setText("=" + name);
            }
            else
            {
                // Only fields dragged from a data set whose name contains workflow. take the
                // merging paths below; all others use the base binding.
                if (dsName.Contains("workflow."))
                {
                    if (this.GetDataSource().GetDs() != null)//说明已配置数据源
                    {
                        // When the current binding is also a workflow field, Yes joins both into
                        // one formula and clears the binding: bound workflow.A with field X plus
                        // dragged workflow.B with field Y gives
                        // =GetMultiField(workflow.A_X,workflow.B_Y). No leaves everything
                        // unchanged.
                        if (this.GetDataSource().GetDs().Contains("workflow."))
                        {
                            string message = ResManager.LoadKDString("此控件已配置工作流数据源，是否继续添加？", "002024030024185", SubSystemType.NPRINT);
                            // The prompt asks whether to keep adding to an element that already
                            // has a workflow data source.
                            System.Windows.Forms.DialogResult dr = KDMessageBox.Show(message, "", System.Windows.Forms.MessageBoxButtons.YesNo);
                            if (dr == System.Windows.Forms.DialogResult.Yes)
                            {
                                //拼接字符串
                                string str = this.GetDataSource().GetDs() + "_" + this.GetBindField().GetField().Name + "," + dsName + "_" + mf.Name;
                                this.setText("=GetMultiField(" + str + ")");
                                GetDataSource().SetDs(null);
                                GetBindField().SetField(null);
                            }
                            else
                            {
                                return;
                            }
                        }
                        else//表头业务模型数据源替换
                        {
                            // A non-workflow binding is simply replaced by the dragged workflow
                            // field.
                            base.BindDraggedData(dsName, mf, subElement, ctrl, promptTitle, mouseEvent);
                        }
                    }
                    else//数据源未配置,直接拖工作流字段，添加function
                    {
                        if (this.getText().Contains("GetMultiField"))//用户已配置function直接工作流数据源拼接在后面,弹出提示
                        {
                            string message = ResManager.LoadKDString("此控件已配置工作流数据源，是否继续添加？", "002024030024185", SubSystemType.NPRINT);
                            System.Windows.Forms.DialogResult dr = KDMessageBox.Show(message, "", System.Windows.Forms.MessageBoxButtons.YesNo);
                            if (dr == System.Windows.Forms.DialogResult.Yes)
                            {
                                // Takes the text between the first pair of brackets, ASCII or
                                // full-width, and appends the new data-set_field pair; answering
                                // No leaves the text as it is.
                                Regex reg = new Regex(@"(?<=[(（])[^（）()]*(?=[)）])");
                                Match match = reg.Match(this.getText());
                                this.setText("=GetMultiField(" + match.Value + "," + dsName + "_" + mf.Name + ")");
                            }

                        }
                        else
                        {
                            // With no binding and no GetMultiField text yet, the first workflow
                            // field is bound normally.
                            base.BindDraggedData(dsName, mf, subElement, ctrl, promptTitle, mouseEvent);
                        }
                    }
                }
                else
                {
                    base.BindDraggedData(dsName, mf, subElement, ctrl, promptTitle, mouseEvent);
                }
                
            }
        }
        protected void BindWorkflowData(Field mf)
        {
            // Clears only the data-set name; the bound field and text stay as they are.
            GetDataSource().SetDs(null);
        }
        public override int ElementType
        {
            get { return 1; }
        }
        /// <summary>
        /// Same reporting as the barcode element, except that a bound field is passed along with
        /// its Field object.
        /// </summary>
        internal override void ActionControlBindData(IElement parent, Action<string, string, Field,bool> FieldAction)
        {
            //绑定关系为单值绑定关系
            if (GetBindField() != null && GetBindField().GetField() != null)
            {
                Field field=GetBindField().GetField();
                string name = field.Name;
                string dataSetID = GetDataSource().GetDs();
                FieldAction(dataSetID, name, field,false);
                
            }
            else
            {
                string text= getText();
                // Blank text or a null parse result returns at once, which also skips the currency
                // step at the end.
                if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(text))
                {
                    return;
                }
                var result = GetValueFunctionHelper.GetControlBindData(text);
                if (result == null)
                {
                    return;
                }
                foreach (var item in result)
                {
                    if (item == null)
                    {
                        continue;
                    }
                    var dataSetID = item.Item1;
                    // Each parsed pair is the data set, then the field name; null pairs and blank
                    // data sets are skipped.
                    if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(dataSetID))
                    {
                        continue;
                    }
                    var name = item.Item2;
                    DynamicField field = DynamicField.create(name,name);
                    FieldAction(dataSetID, name, field,false);
                }
            }
            // Runs after either branch unless one of the early returns above was taken.
            AddCurrencyDataSource(FieldAction);
        }
    }
}
