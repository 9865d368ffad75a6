/*
 * Builds a RequestExtractor over the request's posted form fields and records whether the body is
 * URL-encoded form data.
 */
using Kingdee.BOS.ServiceFacade.BrariRia;
using System;
using System.Web;

namespace Kingdee.BOS.ServiceFacade.KDServiceFx
{
    public class FormRequestExtractor : RequestExtractor
    {
        internal FormRequestExtractor(HttpRequest request) : base(request.Form)
        {
            // A prefix match lets "application/x-www-form-urlencoded; charset=utf-8" still set the
            // flag, while multipart bodies leave it false.
            if (request.ContentType.StartsWith("application/x-www-form-urlencoded"))
            {
                this.UrlForm_Encode = true;
            }
            else
            {
                this.UrlForm_Encode = false;
            }
        }
    }

}
