/*
 * Declares two operations: saving translated text data objects against a BusinessInfo, and reading
 * a multi-language version string from installed package versions.
 */
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using System;
using System.Collections.Generic;

namespace Kingdee.BOS.Contracts.Language
{
    public interface ILangTextTranslateService
    {
        /// <summary>
        /// option defaults to null when omitted.
        /// </summary>
        IOperationResult Save(Context ctx, BusinessInfo info, DynamicObject[] dataObject , OperateOption option = null);
        
        /// <summary>
        /// Takes two contexts, dbCtx and mcCtx, plus a string-keyed map of Version values.
        /// </summary>
        string GetMulLangVersion(Context dbCtx, Context mcCtx , Dictionary<string, Version> installPkgs);    
    }
}
