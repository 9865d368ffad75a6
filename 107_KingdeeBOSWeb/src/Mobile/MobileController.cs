// Kingdee.BOS.Web (own logic): the page service of a mobile form page (see AbstractController). The views
// stand in the mobile web assembly above this one, so they are created by name: a mobile bill form gets
// the bill view, any other mobile form the plain mobile view.
using System;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Mobile.Metadata.FormElement;
using Kingdee.BOS.Util;
using Kingdee.BOS.Web.Core;

namespace Kingdee.BOS.Mobile.Web
{
    public class MobileController : AbstractController
    {
        public const string MobileViewTypeName = "Kingdee.BOS.Mobile.Web.MobileView,Kingdee.BOS.Mobile.Web";

        public const string MobileBillViewTypeName = "Kingdee.BOS.Mobile.Web.MobileBillView,Kingdee.BOS.Mobile.Web";

        protected override IDynamicFormView CreateView()
        {
            bool isBill = this.parameter.FormMetaData.BusinessInfo.GetForm() is MobileBillForm;
            return (IDynamicFormView)Activator.CreateInstance(TypesContainer.GetOrRegister(isBill ? MobileBillViewTypeName : MobileViewTypeName));
        }

        protected override IResourceServiceProvider GetServiceProvider()
        {
            return this.parameter.FormMetaData.BusinessInfo.GetForm().GetForgaldeRoProvider(true);
        }
    }
}
