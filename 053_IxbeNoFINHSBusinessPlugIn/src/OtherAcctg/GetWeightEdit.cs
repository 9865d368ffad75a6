/*
 * Collects a source type, a matching way and a get mode for other inventory accounting, and on OK
 * returns them to the parent as a tuple before closing. A change of source type drives the
 * matching way: "1" sets it to "1" and leaves it editable, while "6", "7" and "8" force "2" and
 * disable its editor. Other source types leave the matching way unchanged.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using System;
using System.ComponentModel;

namespace IxbeNo.FIN.HS.Business.PlugIn.OtherAcctg
{
    [Description("其他存货核算获取权重")]
    public class GetWeightEdit : AbstractDynamicFormPlugIn
    {
        public override void ButtonClick(ButtonClickEventArgs e)
        {
            switch (e.Key.ToUpperInvariant())
            {
                case "FCMDOK":

                    var sourceType = Convert.ToString(View.Model.GetValue("FSourceTYpe"));
                    var matchingway = Convert.ToString(View.Model.GetValue("FMATCHINGWAY"));
                    var getMode = Convert.ToString(View.Model.GetValue("FGetMode"));
                    // The parent must unpack the tuple in this order: source type, matching way,
                    // get mode, each as a string.
                    Tuple<string, string, string> resultData = new Tuple<string, string, string>(sourceType, matchingway, getMode);

                    View.ReturnToParentWindow(resultData);
                    View.Close();
                    break;
                // Any other button is ignored here, so the dialog stays open.
                default:
                    break;
            }

        }

        public override void DataChanged(DataChangedEventArgs e)
        {
            base.DataChanged(e);
            var fieldKey = e.Field.Key.ToUpperInvariant();
            switch (fieldKey)
            {
                case "FSOURCETYPE":
                    var sourceType = Convert.ToString(e.NewValue);
                    switch (sourceType)
                    {
                        case "1":
                            View.Model.SetValue("FMatchingway", "1");
                            View.GetFieldEditor("FMatchingway", 0).Enabled = true;
                            break;
                        case "6":
                        case "7":
                        case "8":
                            View.Model.SetValue("FMatchingway", "2");
                            // Disabling after setting keeps the forced "2" from being edited; a
                            // later change back to "1" enables it again.
                            View.GetFieldEditor("FMatchingway", 0).Enabled = false;
                            break;
                    }
                    break;
            }
        }
    }
}
