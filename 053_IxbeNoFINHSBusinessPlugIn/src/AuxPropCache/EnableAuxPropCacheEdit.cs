/*
 * Switches the cache behind AuxPropCacheServiceHelper on or off, and refreshes its data, from a
 * small settings form. Opening the form first runs a view-only license check. Once the model data
 * exists, three buttons get the blue style and BandStatus matches the form to the current enabled
 * state. Each finished Enable, UNEnable or UpdateAllData operation calls the matching service
 * method and shows a message. The first two also re-run BandStatus so the buttons match the new
 * state.
 */
using System;
using System.ComponentModel;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Resource;
using Kingdee.BOS.VerificationHelper;
using Kingdee.BOS.VerificationHelper.Verifiers;
using IxbeNo.FIN.ServiceHelper;

namespace IxbeNo.FIN.HS.Business.PlugIn.AuxPropCache
{
    // Token: 0x0200017B RID: 379
    [Description("启用辅助属性缓存管理")]
    public class EnableAuxPropCacheEdit : AbstractDynamicFormPlugIn
    {
        // Token: 0x0600134D RID: 4941 RVA: 0x00134673 File Offset: 0x00132873
        public override void PreOpenForm(PreOpenFormEventArgs e)
        {
            // The license check gets the context and the form caption and runs before the base
            // handling.
            LicenseVerifier.CheckViewOnlyOperation(e.Context, e.OpenParameter.Caption);
            base.PreOpenForm(e);
        }

        // Token: 0x0600134E RID: 4942 RVA: 0x00134690 File Offset: 0x00132890
        public override void AfterCreateModelData(EventArgs e)
        {
            base.AfterCreateModelData(e);
            Button button = View.GetControl<Button>("FDisEnable");
            button.SetCustomPropertyValue("StyleKey", "BlueButtonStyle");
            Button button2 = View.GetControl<Button>("FEnable");
            button2.SetCustomPropertyValue("StyleKey", "BlueButtonStyle");
            Button button3 = View.GetControl<Button>("FUpdateAllData");
            button3.SetCustomPropertyValue("StyleKey", "BlueButtonStyle");
            // BandStatus writes FEnableStatus into the model, so it can only run here, after the
            // model data has been created.
            this.BandStatus();
        }

        // Token: 0x0600134F RID: 4943 RVA: 0x00134774 File Offset: 0x00132974
        public override void AfterDoOperation(AfterDoOperationEventArgs e)
        {
            base.AfterDoOperation(e);
            string operation;
            int num;
            int count;
            // Operation codes are matched exactly and case-sensitively. A null code or any other
            // operation does nothing beyond the base handling.
            if ((operation = e.Operation.Operation) != null)
            {
                if (operation == "Enable")
                {
                    // The count returned by the service is shown in the success message through
                    // the {0} placeholder.
                    num = AuxPropCacheServiceHelper.EnableAuxPropCache(base.Context);
                    this.View.ShowMessage(string.Format(ResManager.LoadKDString("启用辅助属性缓存成功，本次共获取数据{0}条！", "0034861000023140", SubSystemType.FIN, new object[0]), num));
                    this.BandStatus();
                    return;
                }
                if (operation == "UNEnable")
                {
                    AuxPropCacheServiceHelper.DisEnableAuxPropCache(base.Context);
                    // This message has no placeholder, so Format gets an empty argument array.
                    this.View.ShowMessage(string.Format(ResManager.LoadKDString("反启用辅助属性缓存成功！", "0034861000023141", SubSystemType.FIN, new object[0]), new object[0]));
                    this.BandStatus();
                    return;
                }
                if (operation == "UpdateAllData")
                {
                    // Unlike the other two branches, this one does not call BandStatus, so the
                    // status field and button visibility stay as they were.
                    count = AuxPropCacheServiceHelper.UpdateAllAuxPropCacheData(base.Context);
                    this.View.ShowMessage(string.Format(ResManager.LoadKDString("获取辅助属性缓存成功，本次共获取数据{0}条！", "0034861000023142", SubSystemType.FIN, new object[0]), count));
                    return;
                }
            }
        }

        // Token: 0x06001350 RID: 4944 RVA: 0x001348AC File Offset: 0x00132AAC
        private void BandStatus()
        {
            // The enabled state is asked of the service on every call rather than kept on the
            // form. When it is on, FEnableStatus is "1", FEnable is hidden, and FDisEnable and
            // FUpdateAllData are shown.
            if (AuxPropCacheServiceHelper.IsEnableAuxPropCache(base.Context))
            {
                this.View.Model.SetValue("FEnableStatus", "1");
                this.View.StyleManager.SetVisible("FEnable", "visable", false);
                this.View.StyleManager.SetVisible("FDisEnable", "visable", true);
                this.View.StyleManager.SetVisible("FUpdateAllData", "visable", true);
                return;
            }
            // When it is off, FEnableStatus is "0" and only FEnable is shown, so FUpdateAllData
            // cannot be clicked while the cache is off.
            this.View.Model.SetValue("FEnableStatus", "0");
            this.View.StyleManager.SetVisible("FEnable", "visable", true);
            this.View.StyleManager.SetVisible("FDisEnable", "visable", false);
            this.View.StyleManager.SetVisible("FUpdateAllData", "visable", false);
        }
    }
}
