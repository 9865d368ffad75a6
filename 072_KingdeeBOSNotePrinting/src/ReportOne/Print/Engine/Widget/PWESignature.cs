/*
 * Fills a print widget's value with a list of electronic-signature entries for the bill being
 * printed. Executing acts only when the engine's helper is an R1PrintEngine.ExecuteHelper. For a
 * preview data provider, it builds numbered sample entries. For a query data provider, it reads
 * the bill's primary key from the main data source and asks the provider for signature info; if
 * that call throws, it logs the error and asks a workflow service proxy instead. Copy passes the
 * signature setting and the preview flag on to the copy, and CanPrint also honours NotShowInExport
 * during export runs.
 */
using System;
using System.Linq;
using Kingdee.BOS.Authentication;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Core.NotePrint;
using Kingdee.BOS.Log;
using Kingdee.BOS.NotePrinting.Ctrl.Print.UI.Component;
using Kingdee.BOS.NotePrinting.DataProvider;
using Kingdee.BOS.NotePrinting.ReportOne.Common;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Common;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.Element;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceFacade.PelvaRa;
using Kingdee.BOS.ServiceFacade.PelvaRa.Workflow;
using Kingdee.BOS.Util;

namespace Kingdee.BOS.NotePrinting.ReportOne.Print.Engine.Widget
{
    public class PWESignature : AbstractPrintWidget, IWidgetFieldOutPut
    {
        private object pValue;

        protected override void Executing(IWidgetExecuteHelper helper, IPrintWidget outputWidget)
        {
            // The direct cast throws if the output widget is not a PWESignature.
            PWESignature widget = (PWESignature)outputWidget; //当前pw
            ESignatureCell cell = WidgetContainer as ESignatureCell;
            // Tests the _executeHelper field rather than the helper parameter; with any other
            // helper type the value is left unchanged.
            if (_executeHelper is R1PrintEngine.ExecuteHelper)
            {
                var helper2 = _executeHelper as R1PrintEngine.ExecuteHelper;
                // Preview is detected by comparing the runtime type's full name of the data
                // provider.
                if (helper2.r1PrintEngine.CurrentRuntimeModel.DataProvider.GetType().FullName ==
                    "Kingdee.BOS.PrintDesigner.Actions.Operate.PreviewOperate+DataProvider")
                {
                    //预览时按设定数量生成示例节点
                    var testdata = Enumerable.Range(1, widget.ESignatureSetting.PreviewAmount)
                        .Select(index => new ESignatureInfo()
                        {
                            Text = ResManager.LoadKDString("节点", "002425000006718", SubSystemType.NotePrint) + index
                        }).ToList();
                    // A PreviewAmount of 3 gives three entries whose text is the localized label
                    // followed by 1, 2 and 3.
                    widget.setValue(testdata);
                    widget.IsPreview = true;
                }
                else if (helper2.r1PrintEngine.CurrentRuntimeModel.DataProvider is QureyDataProvider)
                {
                    var provider = helper2.r1PrintEngine.CurrentRuntimeModel.DataProvider as QureyDataProvider;
                    var form = provider.FormMetadata.BusinessInfo.GetForm();
                    // The bill id is the value of the form's primary-key field in the main data
                    // source, converted to a string.
                    var billId = ObjectUtils.Object2String(getFieldValue(helper2.r1PrintEngine.PaginationObject.MainDataSourceName
                        , form.PkFieldName).ToString());
                    try
                    {
                        var esignatures = provider.GetEsignatureInfos(billId, null);
                        widget.setValue(esignatures);
                    }
                    catch (Exception ex)
                    {
                        // Fallback path: the first error is logged, then the signatures are
                        // fetched with the context, form id and bill id. Any exception from this
                        // second call is not caught here.
                        Logger.Error("NotePrint", "PWESignature.Executing invoke error", ex);
                        var cli = new ProcInstServiceProxy();
                        var news = cli.GetPrcESignaturesByBillId(provider.Context, form.Id, billId);
                        widget.setValue(news);
                    }
                }
            }
        }

        public override IPrintWidget Copy()
        {
            var copy = base.Copy();
            // Only these two members are copied explicitly on top of base.Copy.
            var pw = (PWESignature)copy;
            pw.ESignatureSetting = ESignatureSetting;
            pw.IsPreview = IsPreview;
            return copy;
        }

        public override Object getValue()
        {
            // Returns whatever Executing stored, either the sample list or the provider's result.
            return pValue;
        }

        public override void setValue(Object value)
        {
            pValue = value;
        }

        private bool getFieldValueNotNull;

        private ESignatureObject esignatueBtn;

        public ESignatureObject ESignatureSetting
        {
            get { return esignatueBtn; }
            set { esignatueBtn = value; }
        }

        private bool isPreview;

        public bool IsPreview
        {
            get { return isPreview; }
            set { isPreview = value; }
        }

        public override bool CanPrint()
        {
            //是当前执行环境（屏显和打印） 是否导出运行时
            if (_executeHelper.GetIsExportRunTime())
            {
                return !NotShowInExport && IsPrintable;
            }
            return IsPrintable;
        }

        public bool GetFieldValueNotNull()
        {
            return this.getFieldValueNotNull;
        }

        public void SetFieldValue(object fieldValue)
        {
            // 调用公用的方法，给Widget赋值，通过设置代理方法（函数對象）的方式来实现给当前类中的变量赋值
            SetFieldValueUtil.WidgetSetFieldValue((IWidgetFieldOutPut)this, fieldValue, delegate (bool x) { this.getFieldValueNotNull = x; });
        }

        /// <summary>
        /// 设置文本值。供报表的取值使用
        /// </summary>
        /// <param name="arg">参数</param>
        public void SetFieldValue(SetFieldValueArg arg)
        {
            SetFieldValueUtil.WidgetSetFieldValue((IWidgetFieldOutPut)this, arg, delegate (bool x) { this.getFieldValueNotNull = x; });
        }
    }
}
