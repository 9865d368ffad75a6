/*
 * Gives OperateOption typed get and set extension pairs, each reading or writing one named
 * variable in the option's variable store. Through them, code across an operation shares flags
 * such as warning suppression, validation, redo ids, import and workflow markers without repeating
 * key strings. A setter and its getter only meet when they use the identical key string. Getters
 * return a fixed value for a null option, and setters then do nothing, except three setters that
 * throw ArgumentNullException. The value returned for a null option is not always the same as the
 * default passed for an unset key.
 */
using Kingdee.BOS.Orm;
using Kingdee.BOS.Util;
using Kingdee.BOS.Workflow.Interface;
using System;
using System.Collections.Generic;

namespace Kingdee.BOS.Util
{
    /// <summary>
    /// OperateOption扩展
    /// </summary>
    public static class OperateOptionUtils
    {
        /// <summary>
        /// 获取提示忽略
        /// </summary>
        /// <param name="option"></param>
        /// <returns></returns>
        public static bool GetIgnoreWarning(this OperateOption option)
        {
            // A null option reads as false, the same as the default passed for an unset
            // IgnoreWarning.
            if (option == null)
            {
                return false;
            }

            // The type argument is inferred from the bool default, so the variable is read as
            // bool.
            return option.GetVariableValue("IgnoreWarning", false);
        }
        /// <summary>
        /// 获取提示信息
        /// </summary>
        /// <param name="option"></param>
        /// <returns></returns>
        public static bool GetNotShowConfirmInfo(this OperateOption option)
        {
            if (option == null)
            {
                return false;
            }

            // Pairs with SetNotShowConfirmInfo, which writes this same key.
            return option.GetVariableValue("NotShowConfirmInfo", false);
        }

        /// <summary>
        /// 设置忽略提示
        /// </summary>
        /// <param name="option"></param>
        /// <param name="ignoreWarning"></param>
        public static void SetIgnoreWarning(this OperateOption option, bool ignoreWarning)
        {
            // Setters in this group silently do nothing on a null option, so the caller gets
            // neither an error nor a stored value.
            if (option == null)
            {
                return;
            }

            option.SetVariableValue("IgnoreWarning", ignoreWarning);
        }

        /// <summary>
        /// 不显示确认信息
        /// </summary>
        /// <param name="option"></param>
        /// <param name="isConfirm"></param>
        public static void SetNotShowConfirmInfo(this OperateOption option, bool isConfirm)
        {
            if (option == null)
            {
                return;
            }

            option.SetVariableValue("NotShowConfirmInfo", isConfirm);
        }

        /// <summary>
        ///  仅进行验证操作
        /// </summary>
        /// <param name="option"></param>
        /// <param name="onlyValidate"></param>
        public static void SetOnlyValidate(this OperateOption option, bool onlyValidate)
        {
            if (option == null)
            {
                return;
            }

            // Read back by GetOnlyValidate. Only the key string ties the two together, so changing
            // it on one side breaks the pair.
            option.SetVariableValue("OnlyValidate", onlyValidate);
        }


        /// <summary>
        /// 获取是否进行仅验证操作
        /// </summary>
        /// <param name="option"></param>
        /// <returns></returns>
        public static bool GetOnlyValidate(this OperateOption option)
        {
            if (option == null)
            {
                return false;
            }

            return option.GetVariableValue<bool>("OnlyValidate", false);
        }

        /// <summary>
        /// 变量: 验证标记
        /// </summary>
        /// <param name="option"></param>
        /// <param name="validateFlag"></param>
        public static void SetValidateFlag(this OperateOption option, bool validateFlag)
        {
            if (option == null)
            {
                return;
            }

            option.SetVariableValue("ValidateFlag", validateFlag);
        }


        /// <summary>
        /// 获取验证标记
        /// </summary>
        /// <param name="option"></param>
        /// <returns></returns>
        public static bool GetValidateFlag(this OperateOption option)
        {
            // A null option reads as false, yet the default passed for an unset ValidateFlag is
            // true, so these two cases give different answers.
            if (option == null)
            {
                return false;
            }

            // With true as the default, validation counts as on unless SetValidateFlag(false) was
            // called.
            return option.GetVariableValue<bool>("ValidateFlag", true);
        }

        /// <summary>
        /// BOS 内部变量: 验证标记
        /// </summary>
        /// <param name="option"></param>
        /// <param name="validateFlag"></param>
        public static void SetBOSValidateFlag(this OperateOption option, bool validateFlag)
        {
            if (option == null)
            {
                return;
            }

            option.SetVariableValue("BOSValidateFlag", validateFlag);
        }

        /// <summary>
        /// BOS内部获取验证标记
        /// </summary>
        /// <param name="option"></param>
        /// <returns></returns>
        public static bool GetBOSValidateFlag(this OperateOption option)
        {
            if (option == null)
            {
                return false;
            }

            // BOSValidateFlag is a separate key from ValidateFlag with the same split: false for a
            // null option, true as the default when unset.
            return option.GetVariableValue<bool>("BOSValidateFlag", true);
        }

        /// <summary>
        /// 对其转换结果单据重新进行下推，不对上游单据标记转换状态
        /// </summary>
        /// <param name="option"></param>
        /// <param name="operateResultForwardDoFlag"></param>
        public static void SetOperateResultForwardDoFlag(this OperateOption option, bool operateResultForwardDoFlag)
        {
            if (option == null)
            {
                return;
            }

            // Pairs with GetOperateResultForwardDoFlag, whose default for an unset key is false.
            option.SetVariableValue("OperateResultForwardDoFlag", operateResultForwardDoFlag);
        }

        /// <summary>
        /// 获取对其转换结果单据重新进行下推标记
        /// </summary>
        /// <param name="option"></param>
        /// <returns></returns>
        public static bool GetOperateResultForwardDoFlag(this OperateOption option)
        {
            if (option == null)
            {
                return false;
            }

            return option.GetVariableValue<bool>("OperateResultForwardDoFlag", false);
        }
        /// <summary>
        /// 设置操作参数
        /// </summary>
        /// <param name="option"></param>
        /// <param name="operationParameter"></param>
        public static void SetOperationParameter(this OperateOption option, IOperationParameter operationParameter)
        {
            if (option == null)
            {
                return;
            }

            // Stores an IOperationParameter object rather than a flag, and GetOperationParameter
            // reads it back as that interface type.
            option.SetVariableValue("OperationParameter", operationParameter);
        }

        /// <summary>
        /// 获取操作参数
        /// </summary>
        /// <param name="option"></param>
        /// <returns></returns>
        public static IOperationParameter GetOperationParameter(this OperateOption option)
        {
            if (option == null)
            {
                return null;
            }

            IOperationParameter operationParameter;
            // The bool result of the Try call is not checked. The out value is returned as the
            // call set it, whether or not the key was found.
            option.TryGetVariableValue<IOperationParameter>("OperationParameter", out operationParameter);
            return operationParameter;
        }

        /// <summary>
        /// Redo ids are held as a string array under the RedoIds key, which GetRedoIds, SetRedoIds
        /// and ClearRedoIds all share.
        /// </summary>
        public static string[] GetRedoIds(this OperateOption option)
        {
            if (option == null)
            {
                return null;
            }

            string[] ids;
            // As in GetOperationParameter, the found or not-found result is ignored and ids is
            // returned as the call set it.
            option.TryGetVariableValue("RedoIds", out ids);
            return ids;
        }

        public static void SetRedoIds(this OperateOption option, string[] ids)
        {
            if (option == null)
            {
                return;
            }

            // A null ids array is written as is, with the same effect as ClearRedoIds.
            option.SetVariableValue("RedoIds", ids);
        }

        public static void ClearRedoIds(this OperateOption option)
        {
            if (option == null)
            {
                return;
            }

            // Clearing writes null under the key rather than removing it.
            option.SetVariableValue("RedoIds", null);
        }

        public static bool GetIsThrowValidationInfo(this OperateOption option)
        {
            if (option == null)
            {
                return false;
            }

            // The key is IsThrowValidation, without the Info suffix that the method names carry.
            return option.GetVariableValue<bool>("IsThrowValidation", false);
        }

        public static void SetIsThrowValidationInfo(this OperateOption option, bool isThrowValidation)
        {
            if (option == null)
            {
                return;
            }

            option.SetVariableValue("IsThrowValidation", isThrowValidation);
        }

        public static bool GetCacheMetadata(this OperateOption option)
        {
            // Unlike most getters here, a null option reads as true, matching the default for an
            // unset key, so metadata caching counts as on unless turned off.
            if (option == null) return true;
            return option.GetVariableValue("CacheMetadata", true);
        }

        public static void SetCacheMetadata(this OperateOption option, bool value)
        {
            // Throws ArgumentNullException on a null option instead of ignoring it, as
            // SetNeedInvokeAfterSave and SetThrowExceptionWhenNotFind also do.
            if (option == null) throw new ArgumentNullException("option");
            option.SetVariableValue("CacheMetadata", value);
        }

        public static void SetNeedInvokeAfterSave(this OperateOption option, bool value)
        {
            if (option == null) throw new ArgumentNullException("option");
            // The key has a leading underscore, _NeedInvokeAfterSave, and the getter must match it
            // exactly.
            option.SetVariableValue("_NeedInvokeAfterSave", value);
        }

        public static bool GetNeedInvokeAfterSave(this OperateOption option)
        {
            // A null option and the default for an unset key both give true.
            if (option == null) return true;
            return option.GetVariableValue("_NeedInvokeAfterSave", true);
        }

        public static bool GetThrowExceptionWhenNotFind(this OperateOption option)
        {
            if (option == null) return true;
            // True for a null option and as the unset default, so only an explicit
            // SetThrowExceptionWhenNotFind(false) makes this false.
            return option.GetVariableValue("ThrowExceptionWhenNotFind", true);
        }

        public static void SetThrowExceptionWhenNotFind(this OperateOption option, bool value)
        {
            if (option == null) throw new ArgumentNullException("option");
            option.SetVariableValue("ThrowExceptionWhenNotFind", value);
        }

        /// <summary>
        /// 设置忽略范围的加载验证
        /// </summary>
        public static void SetIgnoreScopeValidateFlag(this OperateOption option, bool value)
        {
            if (option == null) return;
            // The stored key ends in Flg, not Flag, and GetIgnoreScopeValidateFlag uses the same
            // spelling.
            option.SetVariableValue("IgnoreScopeValidateFlg", value);
        }

        /// <summary>
        /// 获取是否忽略范围的加载验证
        /// </summary>
        public static bool GetIgnoreScopeValidateFlag(this OperateOption option)
        {
            if (option == null) return false;
            return option.GetVariableValue("IgnoreScopeValidateFlg", false);
        }

        /// <summary>
        /// 设置导入标识
        /// </summary>
        public static void SetIsFromImport(this OperateOption option, bool value)
        {
            if (option == null) return;
            // The import flag and the import build type use underscore-wrapped keys that the
            // getters must repeat exactly.
            option.SetVariableValue("_OperationIsFromImport_", value);
        }

        /// <summary>
        /// 获取是否导入
        /// </summary>
        public static bool GetIsFromImport(this OperateOption option)
        {
            if (option == null) return false;
            return option.GetVariableValue("_OperationIsFromImport_", false);
        }

        /// <summary>
        /// 设置导入构造类型
        /// </summary>
        public static void SetImportBuildType(this OperateOption option, int value)
        {
            if (option == null) return;
            option.SetVariableValue("_OperationImportBuildType_", value);
        }

        /// <summary>
        /// 获取导入构造类型
        /// </summary>
        public static int GetImportBuildType(this OperateOption option)
        {
            // The build type is stored as int, and 0 comes back for a null option and is the
            // default for an unset key.
            if (option == null) return 0;
            return option.GetVariableValue("_OperationImportBuildType_", 0);
        }

        /// <summary>
        /// 设置工作流提交操作
        /// </summary>
        public static void SetWorkflowSubmitOperation(this OperateOption option, string value)
        {
            if (option == null) return;
            option.SetVariableValue("_WorkflowSubmitOperation_", value);
        }

        /// <summary>
        /// 获取工作流提交操作
        /// </summary>
        public static string GetWorkflowSubmitOperation(this OperateOption option)
        {
            // Both workflow operation getters return an empty string rather than null for a null
            // option, and pass an empty string as the unset default.
            if (option == null) return "";
            return option.GetVariableValue("_WorkflowSubmitOperation_", "");
        }

        /// <summary>
        /// 设置工作流撤销操作
        /// </summary>
        public static void SetWorkflowCancelOperation(this OperateOption option, string value)
        {
            if (option == null) return;
            option.SetVariableValue("_WorkflowCancelOperation_", value);
        }

        /// <summary>
        /// 获取工作流撤销操作
        /// </summary>
        public static string GetWorkflowCancelOperation(this OperateOption option)
        {
            if (option == null) return "";
            return option.GetVariableValue("_WorkflowCancelOperation_", "");
        }

        /// <summary>
        /// 获取禁止保存弹性域的属性
        /// </summary>
        public static bool GetForbidSaveFlexData(this OperateOption option)
        {
            if (option == null) return false;
            return option.GetVariableValue("ForbidSaveFlexData", false);
        }

        /// <summary>
        /// 设置禁止保存弹性域的属性
        /// </summary>
        public static void SetForbidSaveFlexData(this OperateOption option, bool forbidSaveFlexData)
        {
            if (option == null) return;
            // Pairs with GetForbidSaveFlexData, whose null-option result and unset default are
            // both false.
            option.SetVariableValue("ForbidSaveFlexData", forbidSaveFlexData);
        }

        /// <summary>
        /// 设置分录删除行操作
        /// </summary>
        public static void SetEntryDeleteRowsOperation(this OperateOption option, int[] value)
        {
            if (option == null) return;
            option.SetVariableValue("_EntryDeleteRowsOperation_", value);
        }

        /// <summary>
        /// 获取分录删除行操作
        /// </summary>
        public static int[] GetEntryDeleteRowsOperation(this OperateOption option)
        {
            // Each fallback is a new empty array, so for a null option the caller can loop over
            // the result without a null check.
            if (option == null) return new int[] { };
            return option.GetVariableValue("_EntryDeleteRowsOperation_", new int[] { });
        }

        /// <summary>
        /// 设置Hash256签名
        /// </summary>
        public static void SetHash256Signatures(this OperateOption option, Dictionary<int, string> hashSignatures)
        {
            if (option == null) return;
            option.SetVariableValue("_Hash256SignaturesOperation_", hashSignatures);
        }

        /// <summary>
        /// 获取Hash256签名
        /// </summary>
        public static Dictionary<int, string> GetHash256Signatures(this OperateOption option)
        {
            // On a null option the returned dictionary is new and attached to nothing, so entries
            // added to it are not kept. Signatures have to be stored through SetHash256Signatures.
            if (option == null) return new Dictionary<int, string>();
            return option.GetVariableValue("_Hash256SignaturesOperation_", new Dictionary<int, string>());
        }

        /// <summary>
        /// 设置是否清理缓存标志
        /// </summary>
        /// <param name="option"></param>
        /// <param name="flag"></param>
        public static void SetClearCacheFlag(this OperateOption option, bool flag)
        {
            if (option == null) return;
            option.SetVariableValue("_ClearCacheFlagOperation_", flag);
        }

        /// <summary>
        /// 获取是否清理缓存标志
        /// </summary>
        /// <param name="option"></param>
        /// <returns></returns>
        public static bool GetClearCacheFlag(this OperateOption option)
        {
            // True for a null option and as the unset default, so the flag reads as set unless
            // SetClearCacheFlag(false) was called.
            if (option == null) return true;
            return option.GetVariableValue("_ClearCacheFlagOperation_", true);
        }

        /// <summary>
        /// 是否在工作流中执行
        /// </summary>
        /// <param name="option"></param>
        /// <returns></returns>
        public static bool GetIsWFInvokeFlag(this OperateOption option)
        {
            // A null option means the operation is not treated as running inside a workflow.
            if (option == null) return false;

            // 在这个里面说明在工作流中执行
            var wfActivityInstance = option.GetVariableValue<ObjectActivityInstanceCollection>("_WfActivityInstance_", null);
            // Any stored activity instance collection is enough to answer true, and its contents
            // are not inspected.
            if (wfActivityInstance != null)
            {
                return true;
            }

            // 自动执行时从远程过来，不能判定_WfActivityInstance_是为true，使用此参数标识在工作流中执行
            return option.GetVariableValue("_IsWFInvokeFlag_", false);

        }

        /// <summary>
        /// 设置是否不写操作日志
        /// </summary>
        /// <param name="option"></param>
        /// <param name="notWriteOperationLogFlag"></param>
        public static void SetNotWriteOperationLogFlag(this OperateOption option, bool notWriteOperationLogFlag)
        {
            if (option == null) return;
            option.SetVariableValue("NotWriteOperationLogFlag", notWriteOperationLogFlag);
        }

        /// <summary>
        /// 设置是否显示提示标志
        /// </summary>
        /// <param name="option"></param>
        /// <param name="flag"></param>
        public static void SetShowWarningFlag(this OperateOption option, bool flag)
        {
            if (option == null) return;
            option.SetVariableValue("_ShowWarningFlagOperation_", flag);
        }

        /// <summary>
        /// 获取是否显示提示标志
        /// </summary>
        /// <param name="option"></param>
        /// <returns></returns>
        public static bool GetShowWarningFlag(this OperateOption option)
        {
            if (option == null) return false;
            // False for a null option and as the unset default, so warnings count as shown only
            // after SetShowWarningFlag(true).
            return option.GetVariableValue("_ShowWarningFlagOperation_", false);
        }
        /// <summary>
        /// 是否忽略登录后检验
        /// </summary>
        /// <param name="option"></param>
        /// <returns></returns>
        public static bool GetIgnoreValidateLimit(this OperateOption option)
        {
            if (option == null) return false;
            // A null option and the unset default both give false, so the post-login check is kept
            // unless SetIgnoreValidateLimit(true) was called.
            return option.GetVariableValue("_IgnoreValidateLimit_", false);
        }
        /// <summary>
        /// 设置是否忽略登录后检验
        /// </summary>
        /// <param name="option"></param>
        /// <param name="flag"></param>
        public static void SetIgnoreValidateLimit(this OperateOption option, bool flag)
        {
            if (option == null) return;
            option.SetVariableValue("_IgnoreValidateLimit_", flag);
        }

        /// <summary>
        /// 设置工作流是否为自动执行标识
        /// </summary>
        public static void SetWFIsAutoExecuteFlag(this OperateOption option, bool flag)
        {
            if (option == null) return;
            option.SetVariableValue("WFIsAutoExecuteFlag", flag);
        }

        /// <summary>
        /// 获取工作流是否为自动执行标识
        /// </summary>
        /// <returns></returns>
        public static bool GetWFIsAutoExecuteFlag(this OperateOption option)
        {
            if (option == null) return false;
            // False by default, so an operation counts as automatically executed by a workflow
            // only after SetWFIsAutoExecuteFlag(true).
            return option.GetVariableValue("WFIsAutoExecuteFlag", false);
        }

        /// <summary>
        /// 设置自定义Web API参数
        /// </summary>
        /// <param name="customParams"></param>
        public static void SetWebApiCustomParams(this OperateOption option, Dictionary<string, object> customParams)
        {
            if (option == null) return;
            option.SetVariableValue("_WebAPICustomParamsOption_", customParams);
        }

        /// <summary>
        /// 获取自定义Web API参数
        /// </summary>
        /// <returns></returns>
        public static Dictionary<string, object> GetWebApiCustomParams(this OperateOption option)
        {
            // A null option yields a new empty dictionary, so callers can look up entries without
            // a null check. Changes to that dictionary are not stored anywhere.
            if (option == null) return new Dictionary<string, object>();
            return option.GetVariableValue("_WebAPICustomParamsOption_", new Dictionary<string, object>());
        }
    }
}
