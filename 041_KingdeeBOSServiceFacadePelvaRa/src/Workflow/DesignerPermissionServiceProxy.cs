/*
 * JSON-formatted client proxy that asks the server's designer permission service whether
 * permission items on a form are granted, with both answers arriving through callbacks.
 */
using System;
using System.Collections.Generic;

namespace Kingdee.BOS.ServiceFacade.PelvaRa.Workflow
{
    public class DesignerPermissionServiceProxy : BaseServiceProxy
    {
        protected override string ServiceName
        {
            get
            {
                return "Kingdee.BOS.ServiceFacade.ServicesStub.Workflow.DesignerPermissionService";
            }
        }

        public DesignerPermissionServiceProxy()
        {
            Format = MessageFormats.Json;
        }

        public void CheckPermission(string formId, List<string> permissionItems, System.Action<bool> callBack)
        {
            this.ExecuteService<bool>("CheckPermission", callBack, new object[] { formId, permissionItems });
        }

        /// <summary>
        /// Checks several items in one request. callBack gets a Dictionary&lt;string, bool&gt;
        /// instead of CheckPermission's single bool.
        /// </summary>
        public void CheckPermissions(string formId, IList<string> permissionItems, Action<Dictionary<string, bool>> callBack)
        {
            this.ExecuteService<Dictionary<string, bool>>("CheckPermissions", callBack, new object[] { formId, permissionItems });
        }
    }
}
