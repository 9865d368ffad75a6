// Kingdee.BOS.Web (own logic, written from its caller 005 Mobile/MobileWFProvider.cs ShowMkValue/InitCvpMkScheme): the
// data-masking (CVP MK) settings of one form's fields for a page: which fields are masked on a channel (form, export,
// print, Web API; the mobile/simple/new-page views count as the form channel), which may be shown unmasked on request,
// and the masked value (the field's mask type's rule services, in order). Same rules as Field.IsNeedMk and 072's MkHelper.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS.Core.Cvp.Mk;
using Kingdee.BOS.ServiceHelper.CvpManage;
using Kingdee.BOS.Util;

namespace Kingdee.BOS.Web.Utils
{
    public class CvpMkHelper
    {
        private readonly Context _ctx;

        private readonly Dictionary<string, CvpMkSchemeInfo> _schemes = new Dictionary<string, CvpMkSchemeInfo>(StringComparer.OrdinalIgnoreCase);

        private readonly ConcurrentDictionary<string, List<AbstractCvpMkService>> _services = new ConcurrentDictionary<string, List<AbstractCvpMkService>>();

        /// <summary>Loads the form's masking scheme (none when masking is switched off in the configuration).</summary>
        public CvpMkHelper(Context ctx, string formId)
        {
            this._ctx = ctx;
            this.FormId = formId;
            if (!KDConfiguration.Current.IsEnableCvpMk || string.IsNullOrWhiteSpace(formId))
            {
                return;
            }
            List<CvpMkSchemeInfo> schemes = CvpMkServiceHelper.GetMkScheme(ctx, formId);
            if (schemes == null)
            {
                return;
            }
            foreach (CvpMkSchemeInfo scheme in schemes)
            {
                if (scheme != null && !string.IsNullOrWhiteSpace(scheme.FieldKey))
                {
                    this._schemes[scheme.FieldKey] = scheme;
                }
            }
        }

        public string FormId { get; private set; }

        /// <summary>Whether the field's value is masked on this channel ("1" masked; on the form channel also "2", shown after a check).</summary>
        public bool IsNeedMk(string fieldKey, CvpMkShowType showType = CvpMkShowType.IsMkForm)
        {
            string mode = this.GetMode(fieldKey, showType);
            if (IsFormChannel(showType))
            {
                return mode == "1" || mode == "2";
            }
            return mode == "1";
        }

        /// <summary>Whether the field may be shown unmasked on request (its form-channel mode is "2", click to view).</summary>
        public bool IsShowMskData(string fieldKey, CvpMkShowType showType = CvpMkShowType.IsMkForm)
        {
            return IsFormChannel(showType) && this.GetMode(fieldKey, showType) == "2";
        }

        /// <summary>The value after the field's mask type's rules (unchanged when the field is not masked on this channel).</summary>
        public object GetMkValue(object inputData, string fieldKey, CvpMkShowType showType = CvpMkShowType.IsMkForm)
        {
            CvpMkSchemeInfo scheme;
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(inputData) || !this.IsNeedMk(fieldKey, showType)
                || !this._schemes.TryGetValue(fieldKey, out scheme) || string.IsNullOrWhiteSpace(scheme.MkType))
            {
                return inputData;
            }
            List<AbstractCvpMkService> services;
            if (!this._services.TryGetValue(scheme.MkType, out services))
            {
                CvpMkRuleInfo rule = CvpMkServiceHelper.GetMkRule(this._ctx, scheme.MkType);
                services = rule == null ? null : CvpMkServiceContainer.GetCvpMkServices(rule.MkRules);
                this._services[scheme.MkType] = services;
            }
            if (services == null || services.Count == 0)
            {
                return inputData;
            }
            return services.Aggregate(inputData, (current, s) => s.Execute(current));
        }

        private string GetMode(string fieldKey, CvpMkShowType showType)
        {
            CvpMkSchemeInfo scheme;
            if (string.IsNullOrWhiteSpace(fieldKey) || !this._schemes.TryGetValue(fieldKey, out scheme))
            {
                return null;
            }
            switch (showType)
            {
                case CvpMkShowType.IsMkExport:
                    return scheme.MkExport;
                case CvpMkShowType.IsMkPrint:
                    return scheme.MkPrint;
                case CvpMkShowType.IsMkWebApi:
                    return scheme.MkWebAPI;
                default:
                    return scheme.MkForm;
            }
        }

        private static bool IsFormChannel(CvpMkShowType showType)
        {
            return showType != CvpMkShowType.IsMkExport && showType != CvpMkShowType.IsMkPrint && showType != CvpMkShowType.IsMkWebApi;
        }
    }
}
