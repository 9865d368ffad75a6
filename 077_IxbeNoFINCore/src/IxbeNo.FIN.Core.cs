/*
 * Helpers shared by finance plug-ins. Extension methods fill a common filter form's filter, sort
 * and column lists from a form's metadata, and open that filter form. Switch tables map source
 * bill keys to a currency type, an accounting-policy field key or an accounting-system field key,
 * and map subsystem IDs to permission item IDs and back. Expression text is normalized before the
 * platform's parser extracts variables, and collections or DataTables are grouped into
 * dictionaries. Parent-child pairs are scanned for nodes that sit in cycles. The only shared state
 * is the punctuation map chnMap, which is built on first use.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text;
using System.Text.RegularExpressions;
using Kingdee.BOS;
using Kingdee.BOS.Core.CommonFilter;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.ControlElement;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Util;
using IxbeNo.FIN.Core.Object;
using IxbeNo.FIN.Core.Object.CostItemMatchSet;

namespace IxbeNo.FIN.Core
{
    /// <summary>
    /// Static so that InitFilterFieldList, ShowFilterForm, Split and GetVisible can be called as
    /// extension methods on views, lists and dictionaries.
    /// </summary>
    public static class PublicFunction
    {
        /// <summary>
        /// Lookup table indexed by a punctuation character's code. Each slot holds the ASCII
        /// character that replaces it, and a zero slot means the character is kept. It is filled by
        /// the first ReplaceCHNToENGChar call and reused after that.
        /// </summary>
        private static char[] chnMap;

        #region  FilterForm

        /// <summary>
        /// 初始化过滤列表字段[初始化固定过滤和可以选择的过滤字段，根据业务对象的布局控制]
        /// </summary>
        /// <param name="filterView"></param>
        /// <param name="formmetadata"></param>
        /// <param name="filterMetaData"></param>
        /// <param name="fields"></param>
        /// <param name="isBindFilter"></param>
        /// <param name="isBindSort"></param>
        /// <param name="isBindHide"></param>
        public static void InitFilterFieldList(this IDynamicFormView filterView, FormMetadata formmetadata,
            FilterMetaData filterMetaData,
            List<Field> fields,
            bool isBindFilter = true,
            bool isBindSort = true,
            bool isBindHide = true)
        {
            #region 新增代码
            // The layout supplies each field's appearance, and the appearance alone decides below
            // whether the field becomes a filter, sort or column entry.
            LayoutInfo layoutInfo = formmetadata.GetLayoutInfo();
            // The cast requires the view's model to be a common filter model; any other model type
            // throws InvalidCastException here.
            ICommonFilterModelService filterModel = (ICommonFilterModelService)filterView.Model;

            // The metadata is assigned before any field is added, so the added filter fields are
            // built against it.
            filterModel.FilterObject.FilterMetaData = filterMetaData;

            foreach (var field in fields)
            {
                //代理字段的处理分支，其实是不应该出现代理字段的，但是为保险起见还是绑定
                if (field is ProxyField)
                {
                    // A proxy field ends the whole loop, so fields after it in the list are not
                    // bound at all.
                    break;
                }

                string key = field.Key;
                // The field must also be found by key in the form's business info; fields unknown
                // there are skipped without any entry.
                Field tempField = formmetadata.BusinessInfo.GetField(key);//从业务对象里边获取表单字段
                if (tempField == null)
                {
                    continue;
                }

                FieldAppearance appearance = layoutInfo.GetFieldAppearance(key);//从布局信息中获取字段的外观
                // A field with no appearance in the layout gets neither a filter, a sort nor a
                // column entry.
                if (appearance == null)
                {
                    continue;
                }
                if (appearance.IsFilterVisible())
                {
                    if (isBindFilter)
                    {
                        FilterField filterField;//初始化值的时候没有使用ToFilterField方法是因为如果使用该方法，需要手动填写字段的FilterEditor的FieldName属性。
                        // A base-data field is filtered on the referenced record's name. For a key
                        // FMaterialId the filter column becomes "FMaterialId.FName" with varchar
                        // storage, and the lookup field and source display name let the editor
                        // offer a lookup.
                        if (field is BaseDataField)//如果字段时基础资料，则过滤字段要构造以FName作为字段的过滤项
                        {
                            filterField = new FilterLookUpField();
                            ((FilterLookUpField)filterField).LookUpField = (ILookUpField)field;
                            ((FilterLookUpField)filterField).SrcFieldName = ((BaseDataField)field).SrcDisplayFieldName;
                            filterField.FieldType = SqlStorageType.SqlVarchar;
                            filterField.FieldName = field.Key + ".FName";
                        }
                        else
                        {
                            // A plain field filters on its own key and keeps its own storage type,
                            // cast to the SQL storage enum.
                            filterField = new FilterField();
                            filterField.FieldType = (SqlStorageType)field.FieldType;
                            filterField.FieldName = field.Key;
                        }

                        filterField.Caption = field.Name;
                        filterField.Key = field.Key;
                        filterField.EntityKey = field.EntityKey;
                        // The appearance's condition type chooses which group of comparison
                        // operators the filter row offers for this field.
                        filterField.CompareGroupID = appearance.Field.ConditionType;
                        filterField.Editor = appearance.CreateFilterEditorControl();

                        // The filter list is de-duplicated by FieldName because the entity
                        // overload calls this once per entity, so the first binding of a name
                        // wins. The sort and column lists have no such check.
                        if (
                            !filterModel.FilterObject.AllFilterFieldList.Exists(t => t.FieldName == filterField.FieldName))
                        {
                            filterModel.FilterObject.AddField(filterField);
                        }
                    }
                }
                if (appearance.IsSortVisible())
                {
                    if (isBindSort)
                    {
                        SortField sortField = new SortField();
                        sortField.Caption = field.Name;
                        sortField.FieldName = field.Key;
                        sortField.Key = field.Key;
                        // Sort and column entries take their entity key from the appearance, while
                        // the filter entry above uses field.EntityKey.
                        sortField.EntityKey = appearance.EntityKey;

                        filterModel.SortObject.AddField(sortField);
                    }
                }
                if (appearance.IsListVisible())
                {
                    if (isBindHide)
                    {
                        ColumnField hideField = new ColumnField();
                        hideField.Caption = field.Name;
                        hideField.Key = field.Key;
                        // The column entry uses field.FieldName, the stored column name; the
                        // filter and sort entries use field.Key.
                        hideField.FieldName = field.FieldName;
                        hideField.EntityKey = appearance.EntityKey;
                        // The column starts visible exactly when the layout marks it
                        // default-visible, and the same flag is kept as its default.
                        hideField.Visible = appearance.IsDefaultVisible();
                        hideField.DefaultVisible = appearance.IsDefaultVisible();
                        // ListTabIndex from the layout fixes the column's position in the column
                        // list.
                        hideField.ColIndex = appearance.Field.ListTabIndex;

                        filterModel.ColumnObject.AddField(hideField);
                    }
                }
            }
            #endregion

            if (isBindFilter)
            {
                // Null selects fields from all entities. When this runs inside the entity-list
                // overload, that overload sets its own key list afterwards and replaces this
                // value.
                filterModel.FilterObject.SetSelectEntity(null); //如果需要过滤头的过滤字段必须设置下面这个属性 
                //（SelectEntity表示选择了那个实体的过滤字段，值是实体的key，如果有多个实体用“，”分割，空的话设置NULL，会默认取全部的字段）
            }


            if (isBindSort)
            {
                filterModel.SortObject.SetSelectEntity(null);
            }

            if (isBindHide)
            {
                filterModel.ColumnObject.SetSelectEntity(null);
            }
        }

        /// <summary>
        /// 初始化过滤列表字段
        /// </summary>
        /// <param name="filterView"></param>
        /// <param name="formmetadata"></param>
        /// <param name="filterMetaData"></param>
        /// <param name="entities"></param>
        /// <param name="isBindFilter"></param>
        /// <param name="isBindSort"></param>
        /// <param name="isBindHide"></param>
        public static void InitFilterFieldList(this IDynamicFormView filterView, FormMetadata formmetadata,
            FilterMetaData filterMetaData,
            List<string> entities = null,
            bool isBindFilter = true,
            bool isBindSort = true,
            bool isBindHide = true)
        {
            // Keys are gathered as ",A,B," with a leading and a trailing comma, the form
            // SetSelectEntity is given below.
            string entitieKeys = "";
            ICommonFilterModelService filterModel = (ICommonFilterModelService)filterView.Model;
            // With entity keys only those entities are bound; with null or an empty list every
            // entry entity of the business info is bound.
            if (entities != null && entities.Count > 0)
            {
                Entity busEntity;
                foreach (var entity in entities)
                {
                    // Each found entity's fields go through the field-list overload, which ends by
                    // resetting the selected entity to null.
                    busEntity = formmetadata.BusinessInfo.GetEntity(entity);
                    if (busEntity != null)
                    {
                        InitFilterFieldList(filterView, formmetadata, filterMetaData, busEntity.Fields,
                            isBindFilter, isBindSort, isBindHide);
                    }
                    // The key is appended even when the entity was not found, so the
                    // selected-entity list can name entities that bound no fields.
                    entitieKeys += "," + entity;
                }
                // Inside this branch at least one key was appended, so this holds. For entities
                // FBillHead and FEntity the string becomes ",FBillHead,FEntity,".
                if (entitieKeys.Length > 0)
                {
                    entitieKeys += ",";
                    if (isBindFilter)
                    {
                        // This runs after all nested calls have set the selected entity to null,
                        // so the restriction to the listed entities is what remains.
                        filterModel.FilterObject.SetSelectEntity(entitieKeys);
                    }
                    if (isBindSort)
                    {
                        filterModel.SortObject.SetSelectEntity(entitieKeys);
                    }
                    if (isBindHide)
                    {
                        filterModel.ColumnObject.SetSelectEntity(entitieKeys);
                    }
                }
            }
            else
            {
                // Each entry entity's fields are bound in turn, and each call leaves the selected
                // entity at null, meaning all entities.
                foreach (var entity in formmetadata.BusinessInfo.Entrys)
                {
                    InitFilterFieldList(filterView, formmetadata, filterMetaData, entity.Fields,
                        isBindFilter, isBindSort, isBindHide);
                }
            }

        }

        /// <summary>
        /// 显示过滤表单
        /// </summary>
        /// <param name="view"></param>
        /// <param name="hostFormId"></param>
        /// <param name="inputParam"></param>
        /// <param name="action"></param>
        /// <param name="filterFormId"></param>
        /// <param name="showType"></param>
        public static void ShowFilterForm(this IDynamicFormView view, string hostFormId, object inputParam, Action<FormResult> action, string filterFormId = "", ShowType showType = ShowType.Default)
        {
            // A null view does nothing and the callback is never invoked.
            if (view == null)
            {
                return;
            }
            if (String.IsNullOrWhiteSpace(filterFormId))
            {
                // Without an explicit filter form id, the filter object configured on the host
                // form's business info is shown.
                filterFormId = view.BillBusinessInfo.GetForm().FilterObject;
            }

            // The input parameter travels to the filter form through the view's session under the
            // SHOWFORMPARAM key, so it must be stored before ShowForm opens the form.
            view.Session[SystemProfileKeyConst.SHOWFORMPARAM] = inputParam;
            FilterShowParameter showParameter = new FilterShowParameter();
            showParameter.FormId = filterFormId;
            showParameter.BillFormId = hostFormId;
            // Setting the parent page id ties the filter form to this view's page.
            showParameter.ParentPageId = view.PageId; //设置父页面的Id
            showParameter.OpenStyle.ShowType = showType;
            // When the filter form closes, the caller's action sees the result first, and only
            // then is the session entry cleared.
            view.ShowForm(showParameter, result =>
            {
                action.Invoke(result);
                view.Session[SystemProfileKeyConst.SHOWFORMPARAM] = null;
            });
        }




        /// <param name="strQuerySQLSelect">查询sql中Select(...)AS TableName，SELECT与FROM中间的部分</param>
        /// <param name="StrQuerySQLFields">与Select中的字段排序相对应的字段</param>
        /// <param name="strFiter">字段名称</param>
        /// <returns></returns>
        public static string GetArrySQLSelect(string strQuerySQLSelect, string StrQuerySQLFields, string strFiter)
        {
            // Both lists are split on every comma, and the select item at position i is paired
            // with the field name at position i, so neither list may hold commas inside one item.
            string[] strWuliao = strQuerySQLSelect.Split(new char[] { ',' });
            string[] StrSorts = StrQuerySQLFields.Split(new char[] { ',' });

            int I = 0;

            for (int p = 0; p < StrSorts.Length; p++)
            {
                // The field name is compared ignoring case, and the first match wins.
                if (StrSorts[p].Equals(strFiter,StringComparison.OrdinalIgnoreCase))//考虑大小写的情况
                {
                    I = p;
                    break;
                }
            }

            int musubject;
            // The upper-cased copy is used only to find " AS " whatever its case; the text is cut
            // from the original item. For "t.FQty * 2 as FAmount", IndexOf returns 10 and the
            // result is "t.FQty * 2".
            string itemp = strWuliao[I].ToUpperInvariant();
            // Each select item needs a space-delimited AS alias; without one IndexOf returns -1
            // and Substring throws ArgumentOutOfRangeException.
            musubject = itemp.IndexOf(" AS ");
            string iSelect = strWuliao[I].Substring(0, musubject);

            return iSelect;
        }

        #endregion


        #region  FilterForm

        /// <summary>
        /// 获取单据的源单外币类型
        /// </summary>
        /// <param name="sourceBillKey"></param>
        /// <returns></returns>
        public static EnuSourceBillCyType GetSourceBillCyType(string sourceBillKey)
        {
            // Lower-casing makes the match case-insensitive, so every case label below is written
            // in lower case. A null key throws here.
            sourceBillKey = sourceBillKey.ToLowerInvariant();
            switch (sourceBillKey)
            {
                case "cn_bankacntbalinit"://银行存款余额调节表
                case "cn_bankacntbal"://银行存款余额调节表
                case "cn_cashbalance"://库存现金余额调节表
                case "cn_cashbalinit"://库存现金余额调节表
                case "cn_otherrcvpaybill": //其他收付款单
                case "hr_pa_feeallocate"://费用分摊
                // The decorated key produced by GetSpacalBillFormKey is matched too, in lower
                // case, and falls into the same category as the plain key.
                case "hr_pa_feeallocate|-1,-1,-1@hr|pa"://费用分摊
                    return EnuSourceBillCyType.CyOnly;
                case "stk_miscellaneous": //简单杂项
                case "stk_misdelivery": //复杂杂项
                case "stk_transferout": //调拨出库
                case "stk_transferin": //调拨入库
                case "stk_transferdirect": //直接调拨
                case "stk_assembledapp": //组装拆卸申请单
                case "stk_stockcountgain": //盘点盘盈入库
                case "stk_stockcountloss": //盘点盘亏出库
                case "prd_pickmtrl": //生产领料单
                case "prd_feedmtrl": //生产补料单
                case "prd_returnmtrl"://生产退料单
                case "prd_instock"://完工入库单
                case "sub_pickmtrl"://委外领料单
                case "sub_feedmtrl"://委外补料单
                case "sub_returnmtrl"://委外退料单
                case "fa_adjust": //固定资产调整单
                case "fa_change": //固定资产变动单
                case "fa_card": //固定资产卡片
                case "fa_disposal": //固定资产处置单
                case "stk_stockconvert": //形态转换单
                case "stk_lotadjust": //物料批号调整单
                case "stk_statusconvert": //库存状态调整单
                case "sp_pickmtrl": //标准工序委外领料
                case "sp_returnmtrl": //标准工序委外退料
                case "sp_instock": //标准工序委外加工入库
                case "fa_balance":
                case "hs_inivbalancevoucher":
                case "cb_initbalancevoucher":
                case "cb_initprocostadjvoucher":
                case "v_cb_matallocrevinsend":
                case "v_cb_matallocrevuninsend":
                case "v_cb_matalloccrossorg":
                case "v_cb_expallocrevinsend":
                case "v_cb_expallocrevuninsend":
                case "v_cb_expalloccrossorg":
                case "rem_transferdirect":	// 直接调拨
                case "rem_instock":	// 完工入库
                case "rem_outstock":	// 销售出库
                case "rem_pickmtrl":	// 生产/委外领料
                case "rem_returnmtrl":	// 生产/委外退料
                    return EnuSourceBillCyType.CyForOnly;
                case "sal_outstock": //销售出库单
                case "sal_returnstock": //销售退货单
                case "cn_banktransbill": //银行转账
                case "ar_receivable": //应收单
                case "ar_receivebill": //收款单
                case "ar_refundbill": //退款单
                case "ar_otherrecable": //其他应收单
                case "ar_match": //应收匹配单
                case "ap_payable": //应付单
                case "ap_paybill": //付款单
                case "ap_refundbill": //退款单
                case "ap_otherpayable": //其他应付单
                case "ap_match": //应付匹配单
                case "stk_instock": //采购入库单
                case "pur_mrb": //采购退料单
                case "hs_adjustmentbill":// 成本调整单
                case "iv_purexpinv":
                case "iv_purchaseic":
                case "iv_purchaseoc":
                case "iv_salesic":
                case "iv_salesoc":
                case "ar_contactbal":
                case "ap_contactbal":
                case "pur_receivebill":
                case "ar_innerrecclear":
                case "ap_innerpayclear":
                case "er_expensetransfer":
                case "pur_propertyconvert":
                case "sc_fundsup":
                case "sc_fundsdown":
                case "cn_cashaccessbill":
                case "cn_billpaysettle":
                case "cn_billrecsettle":
                case "bas_cmpschemedata":
                    return EnuSourceBillCyType.Both;
                // Any key not listed, including a blank one, is reported as UnKnown rather than
                // raising an error.
                default:
                    return EnuSourceBillCyType.UnKnown;
            }

        }

        /// <summary>
        /// 是否期初单据
        /// </summary>
        /// <param name="sourceBillKey"></param>
        /// <returns></returns>
        public static bool IsIniBalanceBill(string sourceBillKey)
        {
            // Seven keys are compared ignoring case, so mixed spellings such as "AP_ContactBal"
            // still match their upper-case forms.
            return sourceBillKey.EqualsIgnoreCase("AR_CONTACTBAL") ||
                   sourceBillKey.EqualsIgnoreCase("AP_ContactBal") ||
                   sourceBillKey.EqualsIgnoreCase("CN_CASHBALANCE") ||
                   sourceBillKey.EqualsIgnoreCase("CN_BANKACNTBAL") ||
                   sourceBillKey.EqualsIgnoreCase("FA_BALANCE") ||
                   sourceBillKey.EqualsIgnoreCase("HS_InivBalanceVoucher") ||
                   sourceBillKey.EqualsIgnoreCase("CB_INITBALANCEVOUCHER");
        }

        /// <summary>
        /// 获取表达式中的变量
        /// </summary>
        /// <param name="express"></param>
        /// <returns>返回变量数组，格式：key.字段.UseDataBase(算价方案).数据库对象名</returns>
        public static string[] GetExprVariables(string express)
        {
            // Blank input returns an empty array, whereas a parse failure below returns null, so
            // callers can receive either.
            if (string.IsNullOrWhiteSpace(express))
            {
                return new string[] { };
            }
            // Normalization runs first so the parser sees ASCII punctuation and plain comparisons
            // instead of the custom operators.
            express = GetSpecalExpress(express);
            string[] vars = null;
            try
            {
                string convertExpress = express;
                // Each quoted literal in the form 'yyyy-MM-dd HH:mm:ss' is located so that its
                // surrounding {ts ...} escape can be removed, leaving only the quoted text for the
                // parser.
                MatchCollection matDatetimes = Regex.Matches(convertExpress, @"('\d{4}-\d{2}-\d{2} \d{2}:\d{2}:\d{2}')");
                foreach (System.Text.RegularExpressions.Match matItem in matDatetimes)
                {
                    convertExpress = convertExpress.Replace("{ts" + matItem.Groups[0].Value + "}", matItem.Groups[0].Value);
                }
                // Variables are extracted by the platform's expression parser from the rewritten
                // text.
                vars = Kingdee.BOS.Core.Util.CalcExprParser.GetExprVariables(convertExpress, true);

            }
            catch (Exception)
            {
                //不处理
            }
            // vars is still null here if the parser threw, because the exception is swallowed.
            return vars;
        }

        /// <summary>
        /// Each rewrite is a plain text replacement, and the order matters. " Not Like " is handled
        /// before the generic like rule; if that rule ran first, " Not Like " would become " Not =
        /// ".
        /// </summary>
        public static string GetSpecalExpress(string express, bool isNeedConvertPunct = true)
        {
            if (string.IsNullOrWhiteSpace(express)) { return string.Empty; }

            if (isNeedConvertPunct)
                express = ReplaceCHNToENGChar(express);

            var tmpFmla = new StringBuilder(express);

            // Both prefixes are removed before the later "||" rewrite, so their own "||" never
            // turns into " + ".
            tmpFmla.Replace("FromBaseData||", "");
            tmpFmla.Replace("ExpressCal||", "");
            // @Null and @NotNull become comparisons against an empty string literal.
            tmpFmla.Replace(" @Null", " = '' ");
            tmpFmla.Replace(" @NotNull", " <> '' ");
            tmpFmla.Replace(" Not Like ", " = ");
            tmpFmla.Replace(" @Like", " = ");
            // StringBuilder.Replace is case-sensitive, so a regex with IgnoreCase is used to catch
            // any remaining " like " in any letter case.
            tmpFmla = new StringBuilder(Regex.Replace(tmpFmla.ToString(), " like ", " = ", RegexOptions.IgnoreCase));
            tmpFmla.Replace("@AutoCal", "");
            // The N prefix of a Unicode string literal is dropped only when it follows a space or
            // a comma, leaving an ordinary quoted literal.
            tmpFmla.Replace(" N'", " '");
            tmpFmla.Replace(",N'", ",'");
            // Only the upper-case spellings IS NULL and IS NOT NULL are rewritten.
            tmpFmla.Replace("IS NULL", " = NULL");
            tmpFmla.Replace("IS NOT NULL", "!= NULL");
            // "||" concatenation is turned into "+".
            tmpFmla.Replace("||", " + ");
            // Carriage returns, line feeds and tabs are deleted rather than replaced by spaces, so
            // two tokens separated only by a line break run together.
            tmpFmla.Replace("\r", "");
            tmpFmla.Replace("\n", "");
            tmpFmla.Replace("\t", "");
            return tmpFmla.ToString();
        }

        /// <summary>
        /// 特点规则的解释公式
        /// </summary>
        /// <param name="express"></param>
        /// <returns></returns>
        public static string GetSpecalExpressExpanation(string express, bool isNeedConvertPunct = true)
        {
            // Blank input returns an empty string.
            if (string.IsNullOrWhiteSpace(express)) { return string.Empty; }

            if (isNeedConvertPunct)
                express = ReplaceCHNToENGChar(express);

            var tmpFmla = new StringBuilder(express);

            // Apart from the optional punctuation conversion, the only change is removing every
            // "@@D." prefix.
            tmpFmla.Replace("@@D.", "");
            return tmpFmla.ToString();
        }

        /// <summary>
        /// 存储反特殊业务的单据标识
        /// </summary>
        /// <param name="strBill"></param>
        /// <returns></returns>
        public static string UnGetSpacalBillFormKey(string strBill)
        {
            // Null or empty input comes back unchanged. This reverses GetSpacalBillFormKey, and
            // every key other than the decorated one passes through unchanged.
            if (string.IsNullOrEmpty(strBill)) { return strBill; }

            //则OpenFormSource传： HR_PA_FeeAllocate
            if (strBill.EqualsIgnoreCase(@"HR_PA_FeeAllocate|-1,-1,-1@HR|PA"))
                return @"HR_PA_FeeAllocate";
            return strBill;
        }

        /// <summary>
        /// 存储特殊业务的单据标识
        /// </summary>
        /// <param name="strBill"></param>
        /// <returns></returns>
        public static string GetSpacalBillFormKey(string strBill)
        {
            // Inverse of UnGetSpacalBillFormKey: only the plain key is decorated, matched ignoring
            // case, and anything else is returned as given.
            if (string.IsNullOrEmpty(strBill)) { return strBill; }

            //则OpenFormSource传： HR_PA_FeeAllocate|-1,-1,-1@HR|PA
            if (strBill.EqualsIgnoreCase(@"HR_PA_FeeAllocate"))
                return @"HR_PA_FeeAllocate|-1,-1,-1@HR|PA";
            return strBill;
        }

        /// <summary>
        /// 获取单据的会计政策取值的 业务对象字段Key
        /// </summary>
        /// <param name="sourceBillKey">源单标识</param>
        /// <param name="strMainEntryKey">源单实体标识</param>
        /// <returns></returns>
        public static string GetBillFormAcctPolicyFieldKey(string sourceBillKey, string strMainEntryKey = "")
        {
            // A blank bill key yields an empty field key, the same result as an unknown key.
            if (string.IsNullOrWhiteSpace(sourceBillKey)) { return "";}
            // strMainEntryKey matters only for FA_CARD, FA_DISPOSAL, FA_CHANGE and FA_BATCHCHANGE.
            // For those four it must not be null, because it is upper-cased. For example, FA_CARD
            // with "FCardVchInfo" gives "FVCHACCTPOLICYID", while the default "" gives
            // "FACCTPOLICYID".
            switch (sourceBillKey.ToUpperInvariant())
            {
                case "FA_CARD": // 固定资产卡片
                    return strMainEntryKey.ToUpperInvariant() =="FCARDVCHINFO" ? "FVCHACCTPOLICYID" : "FACCTPOLICYID";
                    
                case "FA_ADJUST": //固定资产调整单
                case "FA_BALANCE"://固定资产系统初始化
                    return "FAcctPolicyID";
                case "FA_DISPOSAL": //固定资产处置单
                    return strMainEntryKey.ToUpperInvariant() == "FDISPOSALVCHENTRY" ? "FVchAcctPolicyId" : "FPolicyId";

                case "FA_CHANGE": //固定资产变动单
                case "FA_BATCHCHANGE":// 固定资产批量变动
                    return strMainEntryKey.ToUpperInvariant() == "FVCHINFOENTITY" ? "FVchAcctPolicyId" : "FPreAcctPolicyID";
                    
                case "HS_INIVBALANCEVOUCHER":// 系统初始化
                    return @"FACCTPOLICYID";
                case "HS_ADJUSTMENTBILL":// 成本调整单
                    return @"FACCTPOLICYID";
                case "V_CB_MATALLOCREVINSEND":// 暂估材料
                    return @"FACCTPOLICYID";
                case "V_CB_MATALLOCREVUNINSEND":// 未暂估材料：未暂估回冲（红字发出）
                    return @"FACCTPOLICYID";
                case "V_CB_MATALLOCCROSSORG":// 跨组织物料分配
                    return @"FACCTPOLICYID";
                case "V_CB_EXPALLOCREVINSEND":// 暂估费用
                    return @"FACCTPOLICYID";
                case "V_CB_EXPALLOCREVUNINSEND":// 未暂估费用
                    return @"FACCTPOLICYID";
                case "V_CB_EXPALLOCCROSSORG":// 跨组织费用分配
                    return @"FACCTPOLICYID";
                case "CB_INITPROCOSTADJVOUCHER":// 期初在产品成本调整
                    return @"FACCTPOLICYID";
                case "CB_COMPLETIONCOSTQTYAMT":// 分批完工产品成本结转
                    return @"FACCTPOLICYID";
                default:
                    return "";
            }
        }
        
        /// <summary>
        /// 获取单据的会计体系取值的 业务对象字段Key
        /// </summary>
        /// <param name="sourceBillKey"></param>
        /// <returns></returns>
        public static string GetBillFormAcctSysFieldKey(string sourceBillKey)
        {
            if (string.IsNullOrWhiteSpace(sourceBillKey)) { return ""; }
            // Keys are matched ignoring case and unknown keys give "". Some returned keys carry
            // surrounding spaces, for example " FACCOUNTSYSTEM ", so they drop straight into SQL
            // text but need trimming before being compared with a field key.
            switch (sourceBillKey.ToUpperInvariant())
            {
                case "AP_PAYABLE": //应付单
                case "AP_PAYBILL": //付款单
                case "AP_REFUNDBILL": //退款单
                case "AR_RECEIVABLE": //应收单
                case "AR_RECEIVEBILL": //收款单
                case "AR_REFUNDBILL": //退款单
                case "AP_HOOKPAYABLE"://预付转应付单
                case "AR_HOOKRECEIVABLE"://预收转应付单
                    return @" FACCOUNTSYSTEM ";
                case "HS_ADJUSTMENTBILL":// 成本调整单
                    return @" FACCTGSYSTEMID";
                case "AR_INNERRECCLEAR":// 应收冲销
                case "AP_INNERPAYCLEAR":// 应付冲销
                    return @"FACCTSYSTEMID";
                case "HS_INIVBALANCEVOUCHER":// 系统初始化 ,2021-06-17 特殊情况  FAcctgSysId
                    return @" FAcctgSysId  ";
                case "V_CB_MATALLOCREVUNINSEND":// 未暂估材料：未暂估回冲（红字发出）
                    return @"FACCTSYSTEMID";
                case "V_CB_MATALLOCCROSSORG":// 跨组织物料分配
                    return @"FACCTSYSTEMID";
                case "V_CB_EXPALLOCREVUNINSEND":// 未暂估费用
                    return @"FACCTSYSTEMID";
                case "V_CB_EXPALLOCCROSSORG":// 跨组织费用分配
                    return @"FACCTSYSTEMID";
                case "IOS_APSETTLEMENT"://应付发票结算差异
                case "IOS_ARSETTLEMENT"://应收发票结算差异
                case "IOS_APSETTLEMENTEXP"://应付发票结算差异
                case "IOS_ARSETTLEMENTEXP"://应收发票结算差异
                case "IOS_APSETTLEMENTFA"://应付发票结算差异
                case "IOS_ARSETTLEMENTFA"://应收发票结算差异
                    return @"FACCTSYSTEMID";
                case "CB_INITPROCOSTADJVOUCHER":// 期初在产品成本调整
                case "CB_ENDPROCOSTADJVOUCHER":// 期末在产品成本调整
                case "V_CB_EXPALLOCREVINSEND":// 暂估费用
                case "V_CB_MATALLOCREVINSEND":// 暂估材料
                case "CB_COMPLETIONCOST":// 分批完工产品成本结转
                case "CB_COMPLETIONCOSTQTYAMT":// 分批完工产品成本结转
                    return @"FACCTGSYSTEMID";
                default:
                    return "";
            }
            

        }

        /// <summary>
        /// 特殊标点字符转换常规标点符号
        /// </summary>
        /// <returns></returns>
        private static char[] GetChnAndEngMap()
        {
            // src and dest are parallel strings of 23 characters each: the character dest[i] is
            // replaced by src[i].
            var src = "`!$^()_\\[]:;''<>?,./ \"\"";
            var dest = "·！￥…（）—、【】：；‘’《》？，。、 “”";
            var cmaxV = from p in dest.ToCharArray() select (int)p;
            // The array is sized to the highest code in dest plus one, so every dest character can
            // index it directly; the full-width characters make it tens of thousands of slots
            // long.
            var len = cmaxV.Max() + 1;
            var result = new char[len];
            var idx = 0;
            foreach (var k in cmaxV)
            {
                // Slots not written stay at the zero char, which ReplaceCHNToENGChar treats as
                // "keep". The character 、 occurs twice in dest, so its later pairing with '/'
                // overwrites the earlier '\'.
                result[k] = src[idx];
                idx++;
            }
            return result;
        }

        /// <summary>
        /// 特殊标点字符转换常规标点符号
        /// </summary>
        /// <param name="input"></param>
        /// <returns></returns>
        private static string ReplaceCHNToENGChar(string input)
        {
            // Built lazily on first use and kept for all later calls.
            if (chnMap == null)
                chnMap = GetChnAndEngMap();

            // Input must not be null. Its callers pass it only after a blank check.
            var ca = input.ToCharArray();
            for (var i = 0; i < ca.Length; i++)
                if (ca[i] < chnMap.Length && (int)chnMap[ca[i]] != 0)
                    ca[i] = chnMap[ca[i]];
            return new string(ca);
        }

        #endregion

        #region   此处写数据请求的头部等处理

        /// <summary>
        /// 交换数据取数的表名
        /// </summary>
        /// <param name="startPeriod">起始会计期间</param>
        /// <param name="endPeriod">结束会计期间</param>
        /// <param name="curPeriod">当前会计期间</param>
        /// <param name="curTableName">当前表明</param>
        /// <param name="historyTableName">历史表名</param>
        /// <param name="viewName">取数视图</param>
        /// <returns>具体表名</returns>
        public static string ExchangeHistoryTable(YearPeriod startPeriod, YearPeriod endPeriod, YearPeriod curPeriod, string curTableName, string historyTableName, string viewName)
        {
            // Periods are compared as (Year, Period) pairs. With the current period at year Y,
            // period 5: a start at Y/5 or later reads the current table, a range Y/3 to Y/4 reads
            // the history table, and a range Y/3 to Y/6 spans both and reads the view.
            if (startPeriod.Year > curPeriod.Year || (startPeriod.Year == curPeriod.Year && startPeriod.Period >= curPeriod.Period))
                return curTableName;
            if (endPeriod.Year < curPeriod.Year || (endPeriod.Year == curPeriod.Year && endPeriod.Period < curPeriod.Period))
                return historyTableName;

            return viewName;
        }

        /// <summary>
        /// 交换数据取数的表名
        /// </summary>
        /// <param name="selectPeriod">选择的会计期间</param>
        /// <param name="curPeriod">当前会计期间</param>
        /// <param name="curTableName">当前表明</param>
        /// <param name="historyTableName">历史表名</param>
        /// <param name="viewName">取数视图</param>
        /// <returns>具体表名</returns>
        public static string ExchangeHistoryTable(YearPeriod selectPeriod, YearPeriod curPeriod, string curTableName, string historyTableName, string viewName)
        {
            // Start and end are the same period here, so the view is never chosen: a period at or
            // after the current one reads the current table, and any earlier one reads the history
            // table.
            return ExchangeHistoryTable(selectPeriod, selectPeriod, curPeriod, curTableName, historyTableName, viewName);
        }

        #endregion

        #region 权限处理

        /// <summary>
        /// 根根系统子系统标识获取授权子系统ID
        /// </summary>
        /// <param name="permissionItemID"></param>
        /// <returns></returns>
        public static List<string> GetSubSystemIDByPermissionItem(string permissionItemID)
        {
            // An unknown permission item returns an empty list, never null.
            var strSysID = new List<string>();
            // Matching is exact and case-sensitive. One permission item can map to several
            // subsystem IDs; the group that adds "20" through "IOS" yields eleven.
            switch (permissionItemID)
            {
                case "CreateVoucher_AP":
                case "23d70e1db8f048779d1db26a4cb305d4"://应付管理
                case "e219f481a1bb4550bb1dd90a5946bccc":
                case "4b772576a87949bd94d77effe60c68eb":
                    strSysID.Add("6");
                    break;
                case "CreateVoucher_AR":
                case "ac6abbd4fb16424aa2f39475f80fee32": //应收管理
                case "407f9da5a1f94ec4b2722812a4fcd620":
                case "dad658c8446242bbad4860a6e6238307":
                    strSysID.Add("5");
                    break;
                case "CreateVoucher_Cash":
                case "378fc63dfdd04607aa8067e4166ff596"://出纳管理
                case "d0c9b218e1f740d38402c00997e23839":
                case "75e55ba4aa254d6b826b78080a62d6da":
                    strSysID.Add("8");
                    break;
                case "CreateVoucher_FA":
                case "37c472e6688440caa7be35490f303147"://固定资产
                case "452c2a5affdd46a992feea356417f601":
                case "cbef3826e5c44da9a1e09c36919fb614":
                    strSysID.Add("FA");
                    break;
                case "0f49f64f11554c92a0238993ec8264cb":
                case "e6728929c20e44c8aab733409a9c1091":
                case "a673ec01d1674d21a7fed4ae96e8a22b":
                case "b85d4f0569a948cfbac76443004145d2":
                    strSysID.Add("PA");
                    break;
                case "CreateVoucher_HS":
                case "3862fbc745814b96a49953e4d1f6f3bc"://核算系统
                case "2388a18b53c44f4f9c3104b7cfc9bb76":
                case "12fafd8c7b94421590a501d6c7502c8d":
                    strSysID.Add("20");
                    strSysID.Add("21");
                    strSysID.Add("22");
                    strSysID.Add("23");
                    strSysID.Add("25");
                    strSysID.Add("47");
                    strSysID.Add("SUB");
                    strSysID.Add("SP");
                    strSysID.Add("SCXSC");
                    strSysID.Add("SFC");
                    strSysID.Add("IOS");
                    break;
                case "CreateVoucher_IV":
                case "b9561d7373f9468ba14722176a30d7d1":
                case "cbb571ff522d40d0a7d6ea33c896d003"://独立存货
                case "6c2652193a9f4e1581f98e3eed76ca96":
                    strSysID.Add("IV"); //独立存货
                    break;
                case "3c5f0de874334b2ebfecb6febeea409d":
                case "f6eeaa5b841e45d4b3ea11e19d8ae6ea":
                case "c469154146a141b2af8638ccf5f2fb2f":
                case "b5db2c89f7bb45d295a6e4a9f17838d0":
                    strSysID.Add("CB"); //分期成本
                    break;
                case "CreateVoucher_ER":
                case "0050569440d0ba2d11e33d635c5ac838":
                case "0050569440d0ba2d11e33d6277043342":
                case "0050569440d0ba2d11e33d613ca48a0d":
                    strSysID.Add("ER");
                    strSysID.Add("ERX");
                    break;
                case "6431504593e28d2211e367afca8c9a38":
                case "6431504593e28d2211e367aff5314a80":
                case "6431504593e28d2211e367b097608f2c":
                case "6431504593e28d2211e367b083a57af6":
                    strSysID.Add("SC");
                    break;
                case "578f287c99e527":
                case "578f3c2799e536":
                case "578f3eeb99e53a":
                case "578f3ff099e53e":
                    strSysID.Add("6002");
                    break;
                case "613b221c4f9057":
                case "613eb7dafca210":
                case "613eb696fca1fd":
                case "613b22df4f905b":
                    strSysID.Add("6113345b25b6e7");
                    break;
            }
            return strSysID;
        }

        /// <summary>
        /// 根据子系统标识获取授权子系统ID
        /// </summary>
        /// <param name="subSystemID"></param>
        /// <returns></returns>
        public static String GetPermissionItemBySubSystemID(String subSystemID)
        {
            // Several subsystem IDs map back to one permission item, and an unknown ID returns an
            // empty string.
            switch (subSystemID)
            {
                case "6":
                    return "23d70e1db8f048779d1db26a4cb305d4";
                case "5":
                    return "ac6abbd4fb16424aa2f39475f80fee32";
                case "8":
                    return "378fc63dfdd04607aa8067e4166ff596";
                case "FA":
                    return "37c472e6688440caa7be35490f303147";
                case "PA":
                    return "e6728929c20e44c8aab733409a9c1091";
                case "20":
                case "21":
                case "22":
                case "23":
                case "25":
                case "47":
                case "SUB":
                case "SP":
                case "SCXSC":
                case "IOS":
                    return "3862fbc745814b96a49953e4d1f6f3bc";
                case "IV":
                    return "b9561d7373f9468ba14722176a30d7d1";
                case "CB":
                    return "f6eeaa5b841e45d4b3ea11e19d8ae6ea";
                case "ER":
                case "ERX":
                    return "0050569440d0ba2d11e33d635c5ac838";
                case "SC":
                    return "6431504593e28d2211e367aff5314a80";
                case "6113345b25b6e7":
                    return "613eb7dafca210";
                default:
                    return String.Empty;
            }
        }

        /// <summary>
        /// 根据子系统标识获取业务凭证权限编码ID
        /// </summary>
        /// <param name="subSystemID"></param>
        /// <returns></returns>
        public static String GetBusinessVchPermissionBySubSysID(String subSystemID)
        {
            // Unlike GetPermissionItemBySubSystemID, an unmatched subsystem ID does not yield an
            // empty string but falls back to a fixed permission item.
            switch (subSystemID)
            {
                case "6":
                    return "e219f481a1bb4550bb1dd90a5946bccc";
                case "5":
                    return "407f9da5a1f94ec4b2722812a4fcd620";
                case "8":
                    return "d0c9b218e1f740d38402c00997e23839";
                case "FA":
                    return "452c2a5affdd46a992feea356417f601";
                case "PA":
                    return "a673ec01d1674d21a7fed4ae96e8a22b";
                case "20":
                case "21":
                case "22":
                case "23":
                case "25":
                case "47":
                case "SUB":
                case "SP":
                case "SCXSC":
                case "IOS":
                    return "2388a18b53c44f4f9c3104b7cfc9bb76";
                case "IV":
                    return "cbb571ff522d40d0a7d6ea33c896d003";
                case "CB":
                    return "c469154146a141b2af8638ccf5f2fb2f";
                case "ER":
                case "ERX":
                    return "0050569440d0ba2d11e33d6277043342";
                case "SC":
                    return "6431504593e28d2211e367b097608f2c";
                case "6113345b25b6e7":
                    return "613eb696fca1fd";
                default:
                    return "6e44119a58cb4a8e86f6c385e14a17ad";//总账权限
            }
        }

        /// <summary>
        /// 根据子系统标识获取生成凭证
        /// </summary>
        /// <param name="subSystemID"></param>
        /// <returns></returns>
        public static String GetCreateVoucherPermissionBySubSysID(String subSystemID)
        {
            // Returns either a named CreateVoucher_* item or an ID string, depending on the
            // subsystem; an unmatched ID falls back to a fixed item rather than an empty string.
            switch (subSystemID)
            {
                case "6":
                    return "CreateVoucher_AP";
                case "5":
                    return "CreateVoucher_AR";
                case "8":
                    return "CreateVoucher_Cash";
                case "FA":
                    return "CreateVoucher_FA";
                case "PA":
                    return "0f49f64f11554c92a0238993ec8264cb";
                case "20":
                case "21":
                case "22":
                case "23":
                case "25":
                case "47":
                case "SUB":
                case "SP":
                case "SCXSC":
                case "SFC":
                case "IOS":
                    return "CreateVoucher_HS";
                case "IV":
                    return "CreateVoucher_IV";
                case "CB":
                    return "3c5f0de874334b2ebfecb6febeea409d";
                case "ER":
                case "ERX":
                    return "CreateVoucher_ER";
                case "SC":
                    return "6431504593e28d2211e367afca8c9a38";
                case "6113345b25b6e7":
                    return "613b221c4f9057";
                default:
                    return "e8aae40da78845cfb232e5f9ae999d29";//总账权限
            }
        }

        #endregion


        #region 成本对象集关联
        /// <summary>
        /// 根据费用项目查询对应的成本项目（仅存货核算费用结转及资产核算成本费用结转使用）
        /// </summary>
        /// <param name="matchData"></param>
        /// <param name="expenseItemId">费用项目ID</param>
        /// <returns></returns>
        public static long GetCostItemIdByExpenseItemIdForHS(List<CostItemMatchSetForHS> matchData, long expenseItemId)
        {
            // Zero is the "not found" value for both a null or empty list and an expense item that
            // no set contains.
            var result = 0L;
            if (matchData == null || matchData.Count == 0)
                return result;
            // When several match sets list the same expense item, the first one in list order
            // supplies the cost item.
            var searchResult = matchData.Where(p => p.ExpenseItems.Any(r => r.Equals(expenseItemId))).FirstOrDefault();
            if (searchResult == null) return result;
            result = searchResult.CostItemId;
            return result;
        }
        #endregion 成本对象集关联

        #region 根据数据库不同获取开窗字段
        /// <summary>
        /// 根据数据库类型获取序列字段
        /// </summary>
        /// <param name="context">上下文</param>
        /// <param name="fid">主键Fid</param>
        /// <returns></returns>
        public static string GetIdentityString(Context context, string fid)
        {
            // Only Oracle, ALI and DM databases get the sequence column. For fid "FSeq" the result
            // is " ,KSQL_SEQ FSeq ", and the leading comma means it must follow an existing select
            // column.
            if (context.DatabaseType == DatabaseType.Oracle || context.DatabaseType == DatabaseType.ALI
                || context.DatabaseType == DatabaseType.DM)
            {
                return string.Format(" ,KSQL_SEQ {0} ", fid);
            }

            // Other databases get an empty string, so callers can append the result
            // unconditionally.
            return string.Empty;
        }
        #endregion
        /// <summary>
        /// 从动态实体集合中以对象属性值进行分组得到字典
        /// </summary>
        /// <typeparam name="T">对象类型</typeparam>
        /// <param name="dyDatas">动态实体集合</param>
        /// <param name="key">标识名</param>
        /// <returns>返回字典</returns>
        public static Dictionary<T, List<DynamicObject>> GetDictInfoFromDynamicObjData<T>(DynamicObjectCollection dyDatas, string key)
        {
            // Value types and string are converted with Convert.ChangeType, so for example an int
            // property can group under long keys; a null value then throws for a value-type T.
            // Other reference types are cast directly and must already be T.
            if (typeof(T).IsSubclassOf(typeof(ValueType)) || typeof(T).Equals(typeof(string)))
                return GetDictInfoFromDynamicObjData<T>(dyDatas, key, o => (T)Convert.ChangeType(o, typeof(T)));
            else
                return GetDictInfoFromDynamicObjData<T>(dyDatas, key, o => (T)o);
        }

        /// <summary>
        /// 从动态实体集合中分组得到字典
        /// </summary>
        /// <typeparam name="T">对象类型</typeparam>
        /// <param name="dyDatas">动态实体集合</param>
        /// <param name="key">标识名</param>
        /// <param name="fun">对象返回值</param>
        /// <returns>返回字典</returns>
        public static Dictionary<T, List<DynamicObject>> GetDictInfoFromDynamicObjData<T>(DynamicObjectCollection dyDatas, string key, Func<object, T> fun)
        {
            var result = new Dictionary<T, List<DynamicObject>>();
            // A null or empty collection yields an empty dictionary.
            if (ListUtils.IsEmpty(dyDatas)) return result;

            DynamicProperty dynamicProperty = null;

            // The property is looked up on the collection's item type once, rather than on each
            // object.
            dyDatas.DynamicCollectionItemPropertyType.Properties.TryGetValue(key, out dynamicProperty);

            // An unknown property name yields an empty dictionary rather than an exception.
            if (dynamicProperty == null) return result;

            T objKey = default(T);

            List<DynamicObject> tmpResult;

            foreach (var dyData in dyDatas)
            {
                // A null key returned by fun makes the dictionary lookup throw
                // ArgumentNullException.
                objKey = fun(dynamicProperty.GetValue(dyData));

                tmpResult = null;

                if (!result.TryGetValue(objKey, out tmpResult))
                {
                    tmpResult = new List<DynamicObject>();
                }

                tmpResult.Add(dyData);
                // Reassigning an existing key is harmless, and it is what stores a newly created
                // list. Objects keep their input order within each group.
                result[objKey] = tmpResult;
            }
            return result;
        }

        /// <summary>
        /// 从动态实体集合中按多个标识拼接的key分组得到字典
        /// 参考方法GetDictInfoFromDynamicObjData
        /// </summary>
        public static Dictionary<string, List<DynamicObject>> GetDictInfoFromDynamicObjDataByKeys(IEnumerable<DynamicObject> dyDatas, string[] keys, string joinstr = "&")
        {
            var result = new Dictionary<string, List<DynamicObject>>();
            // A null or empty sequence yields an empty dictionary.
            if (ListUtils.IsEmpty(dyDatas)) return result;

            var keyStr = string.Empty;

            List<DynamicObject> tmpResult;

            var listProperty = new List<DynamicProperty>();

            ///逻辑里，
            ///先取个值，得到所有的字段的DynamicProperty
            /////后面只是在遍历拼接key，然后把DynamicProperty的值加进去，key是拼接好的，object是DynamicProperty的值
            foreach (var item in keys)
            {
                DynamicProperty dynamicProperty = null;
                // Properties are resolved from the first object's type only, so every object must
                // share that type. Unknown names are dropped, and if none resolve, every object
                // falls into a single group.
                dyDatas.First().DynamicObjectType.Properties.TryGetValue(item, out dynamicProperty);
                if (dynamicProperty != null)
                {
                    listProperty.Add(dynamicProperty);
                }
            }

            List<string> tmpKeyStr = new List<string>();
            string objValue = "";
            foreach (var dyData in dyDatas)
            {
                ///取出拼接key
                tmpKeyStr = new List<string>();
                foreach (var dynamicProperty in listProperty)
                {
                    objValue = Convert.ToString(dynamicProperty.GetValueFast(dyData));
                    tmpKeyStr.Add(objValue);
                }
                // Values are joined in the order of keys. With keys FOrgId and FMaterialId holding
                // 1 and 100, the group key is "1&100", and a null value contributes nothing
                // between the separators.
                keyStr = string.Join(joinstr, tmpKeyStr);
                ///取体，取不到新建
                if (!result.TryGetValue(keyStr, out tmpResult))
                {
                    // Each new composite key starts a fresh list, and objects keep their input
                    // order within each group.
                    tmpResult = new List<DynamicObject>();
                }
                ///添加到List，添加到Result字典
                tmpResult.Add(dyData);
                result[keyStr] = tmpResult;
            }
            return result;
        }

        /// <summary>
        /// 从数据表中分组得到字典
        /// </summary>
        /// <param name="dt">fiedls中需要包含的列</param>
        /// <param name="keys">字段</param>
        /// <param name="joinstr">拼接key的字符</param>
        /// <returns>返回字典</returns>
        public static Dictionary<string, List<DataRow>> GetDictInfoFromDataTableByKeys(DataTable dt, string[] keys, string joinstr = "&")
        {
            var result = new Dictionary<string, List<DataRow>>();
            // A null table or a table without rows yields an empty dictionary.
            if (dt == null || dt.Rows.Count == 0)
                return result;

            var keyStr = string.Empty;

            // One buffer is reused for every row; string.Join copies its contents into a new
            // string, so reuse does not alter earlier keys.
            var tempKey = new string[keys.Length];

            foreach (DataRow row in dt.Rows)
            {
                for (int i = 0; i < keys.Length; i++)
                {
                    // Every key must name an existing column, or the row indexer throws. DBNull
                    // turns into an empty string, so a null and an empty value share a group.
                    tempKey[i] = row[keys[i]].ToString();
                }

                // With keys FOrgId and FDeptId holding 1 and 7, the row lands in group "1&7".
                keyStr = string.Join(joinstr, tempKey);

                if (result.ContainsKey(keyStr))
                    result[keyStr].Add(row);
                else
                    result[keyStr] = new List<DataRow>() { row };
            }
            return result;
        }

        /// <summary>
        /// 从数据表中分组得到字典
        /// </summary>
        /// <typeparam name="T">取值类型</typeparam>
        /// <param name="dt">fiedls中需要包含的列</param>
        /// <param name="key">字段</param>
        /// <returns>返回字典</returns>
        public static Dictionary<T, List<DataRow>> GetDictInfoFromDataTableByKey<T>(DataTable dt, string key)
        {
            var result = new Dictionary<T, List<DataRow>>();
            if (dt == null || dt.Rows.Count == 0)
                return result;

            var keyObj = default(T);

            bool isChangeConvert = false;

            // Value types and string are converted from the cell value with Convert.ChangeType;
            // any other T is cast directly, so the cell must already hold a T.
            if (typeof(T).IsSubclassOf(typeof(System.ValueType)) || typeof(T).Equals(typeof(string)))
            {
                isChangeConvert = true;
            }
            foreach (DataRow row in dt.Rows)
            {
                // The key column must exist in the table, or the row indexer throws.
                keyObj = isChangeConvert ? (T)Convert.ChangeType(row[key], typeof(T)) : (T)row[key];

                if (result.ContainsKey(keyObj))
                    result[keyObj].Add(row);
                else
                    result[keyObj] = new List<DataRow>() { row };
            }
            return result;
        }

        /// <summary>
        /// 集合分割
        /// </summary>
        /// <typeparam name="T">类型</typeparam>
        /// <param name="source">源集合</param>
        /// <param name="size">每组元素个数</param>
        /// <returns>返回分割集合数</returns>
        public static List<List<T>> Split<T>(this List<T> source, int size = 5000)
        {
            // A null source gives an empty list, as does an empty one.
            var result = new List<List<T>>();
            if (source == null) return result;
            // size must be positive; zero makes the division below throw DivideByZeroException.
            for (int i = 0; i * size < source.Count; i++)
            {
                var index = i * size;
                var remainLen = source.Count - index;

                // Full chunks take size items and the last takes the remainder. For 12001 items
                // with size 5000 the chunks hold 5000, 5000 and 2001.
                var tempSize = remainLen / size > 0 ? size : remainLen;

                var tempList = new List<T>();

                for (int j = 0; j < tempSize; j++)
                {
                    // Only the lists are new; the elements themselves are shared with the source.
                    tempList.Add(source[index + j]);
                }

                result.Add(tempList);
            }
            return result;
        }

        /// <summary>
        /// 深拷贝
        /// </summary>
        /// <param name="obj">需要拷贝的对象</param>
        /// <returns>返回新的副本对象</returns>
        public static object Clone(object obj)
        {
            // A deep copy is made by serializing to memory and reading it back, so every object in
            // the graph must be marked serializable or Serialize throws.
            MemoryStream memoryStream = new MemoryStream();
            BinaryFormatter binaryFormatter = new BinaryFormatter();
            binaryFormatter.Serialize(memoryStream, obj);
            // The stream is rewound so Deserialize reads from the start of what was just written.
            memoryStream.Position = 0;
            return binaryFormatter.Deserialize(memoryStream);
        }

        /// <summary>
        /// 填充下拉框的值
        /// </summary>
        /// <param name="view">上下文</param>
        /// <param name="controlName">控件名</param>
        /// <param name="values">下拉值集合</param>
        public static void FillComboFieldEditor(IDynamicFormView view, string controlName, List<string> values)
        {
            // Each string serves as the item's id, value and caption at once.
            var items = new List<EnumItem>();
            foreach (var p in values)
            {
                items.Add(CreateEnumItem(view, p, p));
            }

            // The editor is taken for row 0, and controlName must name a combo field editor,
            // because the as-cast yields null for anything else.
            ComboFieldEditor customProperty = view.GetFieldEditor(controlName, 0) as ComboFieldEditor;
            customProperty.SetComboItems(items);
        }

        /// <summary>
        /// 创建下拉需要的枚举值
        /// </summary>
        /// <param name="view"></param>
        /// <param name="key"></param>
        /// <param name="displayValue"></param>
        /// <returns></returns>
        public static EnumItem CreateEnumItem(IDynamicFormView view, object key, string displayValue)
        {
            // key fills both EnumId and Value. The view supplies only the context for the caption
            // locale.
            return CreateEnumItem(view.Context, key, key, displayValue);
        }

        /// <summary>
        /// 创建下拉需要的枚举值
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="key"></param>
        /// <param name="val"></param>
        /// <param name="displayValue"></param>
        /// <returns></returns>
        public static EnumItem CreateEnumItem(Context ctx, object key, object val, string displayValue)
        {
            // key and val must be non-null because ToString is called on them. The caption is
            // stored for the current user's locale only.
            return new EnumItem(new DynamicObject(EnumItem.EnumItemType))
            {
                EnumId = key.ToString(),
                Value = val.ToString(),
                Caption = new LocaleValue(displayValue, ctx.UserLocale.LCID)
            };
        }

        /// <summary>
        /// 为字典取值可见方法
        /// 依据key取出字典的value，如果key不存在，返回dafault的value值
        /// </summary>
        /// <typeparam name="K">字典key</typeparam>
        /// <typeparam name="T">字典value</typeparam>
        /// <param name="dictionary">需要取值的字典</param>
        /// <param name="dicKey">需要取值的key</param>
        /// <param name="defaultValue">需要取值的key不存在时返回的T用户可选的默认值</param>
        /// <returns>返回字典的属性value值</returns>
        public static T GetVisible<K, T>(this Dictionary<K, T> dictionary, K dicKey, T defaultValue = default(T))
        {
            // An empty dictionary returns the default without a lookup. For example, with {1:"a"},
            // GetVisible(2, "x") returns "x" and GetVisible(1, "x") returns "a".
            if (ListUtils.IsEmpty(dictionary)) return defaultValue;
            T dicValue;
            if (dictionary.TryGetValue(dicKey, out dicValue))
            {
                return dicValue;
            }

            return defaultValue;
        }

        /// <summary>
        /// 子实体上下移动行
        /// </summary>
        /// <param name="view">当前页面</param>
        /// <param name="strEntity">实体key</param>
        /// <param name="bIsDown">是否向下</param>
        public static void EntityRowMove(IDynamicFormView view, string strEntity, bool bIsDown = true)
        {
            Entity BusEntity = view.Model.BusinessInfo.GetEntryEntity(strEntity);
            DynamicObjectCollection rows = view.Model.GetEntityDataObject(BusEntity);
            int currentRowIndex = 0;
            DynamicObject currentData = null;
            // Without a current row in the entry there is nothing to move.
            if (!view.Model.TryGetEntryCurrentRow(strEntity, out currentData, out currentRowIndex)) return;
            int destRowIndex = 0; //目标行号

            if (bIsDown)
            {
                // Moving the last row down, or the first row up, leaves the grid unchanged.
                if (rows.Count == currentRowIndex + 1) return;
                destRowIndex = currentRowIndex + 1;
            }
            else
            {
                if (currentRowIndex == 0) return;
                destRowIndex = currentRowIndex - 1;
            }

            // Both rows are copied before any SetValue, because writing into the rows changes
            // them; without the copies the second write would put back the value just written.
            var currentObj = ObjectUtils.CreateCopy(currentData) as DynamicObject;
            var destObj = ObjectUtils.CreateCopy(rows[destRowIndex]) as DynamicObject;
            var tmpDynamicObject = rows[destRowIndex];

            if (tmpDynamicObject == null) return;

            string fieldKry = string.Empty;

            foreach (var field in BusEntity.Fields)
            {
                // Fields of type BasePropertyField are not written; only the other fields' values
                // are swapped.
                if (!(field is BasePropertyField))
                {
                    fieldKry = field.PropertyName;
                    // Rows stay in place in the collection; only their field values trade places
                    // through the model. Moving row 2 down swaps its values with row 3.
                    view.Model.SetValue(field.Key, currentObj[fieldKry], destRowIndex);
                    view.Model.SetValue(field.Key, destObj[fieldKry], currentRowIndex);
                }
            }
            // Focus moves to the destination row so the selection follows the moved data, and the
            // grid is then refreshed.
            view.SetEntityFocusRow(strEntity, destRowIndex);
            view.UpdateView(strEntity);
        }

        /// <summary>
        /// 将字符串类型的数字字段科学计数法转换为数值类型
        /// 如：1E+06 -＞ 1,000,000
        /// </summary>
        /// <param name="dt"></param>
        /// <param name="columns"></param>
        public static void ConvertScientificToDecimal(DataTable dt, params string[] columns)
        {
            // A null or empty table, or no column names, returns without change.
            if (dt == null || dt.Rows == null || dt.Rows.Count == 0 || columns == null || columns.Length == 0)
            {
                return;
            }

            foreach (var filed in columns)
            {
                // Names that are not columns of the table are skipped.
                if (!dt.Columns.Contains(filed))
                {
                    continue;
                }

                foreach (DataRow item in dt.Rows)
                {
                    var strValue = Convert.ToString(item[filed]);

                    // Only an upper-case "E" marks a value for conversion, so "1e+06" is left as
                    // it is.
                    if (strValue.Contains("E"))
                    {
                        decimal dec = 0;
                        // NumberStyles.Float accepts the exponent and the decimal point, and the
                        // null provider means the current culture. "1E+06" parses to 1000000; text
                        // that fails to parse keeps its value.
                        if (decimal.TryParse(strValue, System.Globalization.NumberStyles.Float, null, out dec))
                        {
                            // The decimal is written back and stored according to the column's
                            // type, so a string column receives its plain digits.
                            item[filed] = dec;
                        }
                    }
                }
            }
        }



        /// <summary>
        /// 获取层级全节点 - 只能用于防止死循环，不能用于查询路径
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="parentChildInfos"></param>
        /// <returns></returns>
        public static HashSet<T> GetNesting<T>(List<Tuple<T, T>> parentChildInfos)
        {
            // Two adjacency maps are built, parent to children and child to parents. Nodes with no
            // children or no parents are then peeled off until none are left to remove, so what
            // remains are nodes on a cycle or between cycles.
            Dictionary<T, List<T>> fatherChilds = new Dictionary<T, List<T>>();
            Dictionary<T, List<T>> childFathers = new Dictionary<T, List<T>>();

            var result = new HashSet<T>();
            if (parentChildInfos == null || parentChildInfos.Count == 0) return result;

            // Duplicate pairs are dropped first, because List.Remove removes only one occurrence
            // and a repeated edge would otherwise keep a link alive.
            parentChildInfos = parentChildInfos.Distinct().ToList();

            foreach (var item in parentChildInfos)
            {
                if (!fatherChilds.ContainsKey(item.Item1))
                {
                    var tmpResult = new List<T>();
                    fatherChilds.Add(item.Item1, tmpResult);
                }
                fatherChilds[item.Item1].Add(item.Item2);


                if (!childFathers.ContainsKey(item.Item2))
                {
                    var tmpResult = new List<T>();
                    childFathers.Add(item.Item2, tmpResult);
                }
                childFathers[item.Item2].Add(item.Item1);


                if (!result.Contains(item.Item1))
                    result.Add(item.Item1);
                if (!result.Contains(item.Item2))
                    result.Add(item.Item2);
            }

            // Rounds repeat while the previous round removed something. For edges A→B, B→C, C→B
            // and C→D, the first round removes A (no parent) and D (no child), the second round
            // removes nothing, and {B, C} is returned.
            var curResultCount = 0;
            while (curResultCount != result.Count())
            {
                // Removals are collected here and applied after the scan, because removing from a
                // HashSet while enumerating it throws.
                HashSet<T> needRemove = new HashSet<T>();

                curResultCount = result.Count();
                //移除父节点在kv中没有的叶子节点
                foreach (var k in result)
                {
                    // A node with no children is dropped and detached from each of its parents; a
                    // parent whose child list becomes empty loses its entry and turns childless
                    // for the next round.
                    if (!fatherChilds.ContainsKey(k))
                    {
                        if (!needRemove.Contains(k))
                            needRemove.Add(k);
                        if (childFathers.ContainsKey(k))
                        {
                            foreach (var childItem in childFathers[k])
                            {
                                if (fatherChilds.ContainsKey(childItem))
                                {
                                    fatherChilds[childItem].Remove(k);
                                    if (fatherChilds[childItem].Count == 0)
                                    {
                                        fatherChilds.Remove(childItem);
                                    }
                                }
                            }
                            childFathers.Remove(k);
                        }
                    }

                    // A node with no parents is dropped the same way, detaching it from its
                    // children.
                    if (!childFathers.ContainsKey(k))
                    {
                        if (!needRemove.Contains(k))
                            needRemove.Add(k);
                        if (fatherChilds.ContainsKey(k))
                        {
                            foreach (var fatherItem in fatherChilds[k])
                            {
                                if (childFathers.ContainsKey(fatherItem))
                                {
                                    childFathers[fatherItem].Remove(k);
                                    if (childFathers[fatherItem].Count == 0)
                                    {
                                        childFathers.Remove(fatherItem);
                                    }
                                }
                            }
                            fatherChilds.Remove(k);
                        }
                    }

                }

                // A self-pair such as (A, A) survives every round, because A is then its own
                // parent and child.
                result.RemoveWhere(p => needRemove.Contains(p));

            }
            return result;
        }

        /// <summary>
        /// 获取层级全节点 - 只能用于防止死循环，不能用于查询路径
        /// </summary>
        /// <param name="parentChildDics"></param>
        /// <returns></returns>
        public static List<long> GetNesting(List<Tuple<long, long>> parentChildDics)
        {
            //父子关系
            Dictionary<string, long> parentChildRelations = new Dictionary<string, long>(); //k=父_子
            // Each pair is recorded twice, as "parent_child" mapping to the child and as
            // "child_parent" mapping to the parent.
            Dictionary<string, long> childrenParentRelations = new Dictionary<string, long>(); //k=子_父

            var fatherId = 0L;
            var childId = 0L;
            var fatherChildKey = string.Empty;
            var childFatherKey = string.Empty;
            var levelNestingList = new List<long>();
            foreach (var matRelation in parentChildDics)
            {
                fatherId = matRelation.Item1;
                childId = matRelation.Item2;

                fatherChildKey = $"{fatherId}_{childId}";
                if (!parentChildRelations.ContainsKey(fatherChildKey))
                {
                    parentChildRelations.Add(fatherChildKey, childId);
                }
                childFatherKey = $"{childId}_{fatherId}";
                if (!childrenParentRelations.ContainsKey(childFatherKey))
                {
                    childrenParentRelations.Add(childFatherKey, fatherId);
                }

                // The condition reads childId through the lambda's captured variable, so each pass
                // sees the latest value. The walk follows the last child listed at each step.
                while (parentChildDics.Where(p => p.Item1.Equals(childId)).Count() > 0)
                {
                    // A node already walked ends the descent, which is what stops this loop on
                    // cyclic input.
                    if (levelNestingList.Contains(childId)) break;

                    // All pairs leaving the current node are recorded, and childId ends as the
                    // last one's child.
                    var childMatRelation = parentChildDics.Where(p => p.Item1.Equals(childId)).ToList();

                    fatherId = childId;
                    foreach (var childRelation in childMatRelation)
                    {
                        childId = childRelation.Item2;
                        fatherChildKey = $"{fatherId}_{childId}";
                        if (!parentChildRelations.ContainsKey(fatherChildKey))
                        {
                            parentChildRelations.Add(fatherChildKey, childId);
                        }
                        childFatherKey = $"{childId}_{fatherId}";
                        if (!childrenParentRelations.ContainsKey(childFatherKey))
                        {
                            childrenParentRelations.Add(childFatherKey, fatherId);
                        }
                    }

                    levelNestingList.Add(childId);
                }
            }

            var result = new List<long>();
            foreach (var relType in parentChildRelations)
            {
                // An entry counts only if the other map holds the same key with the same value,
                // which happens when both x→y and y→x were recorded, or x equals y. For pairs
                // (1,2), (2,1) and (2,3) the result is [2, 1].
                if (childrenParentRelations.Contains(relType) && !result.Contains(relType.Value))
                {
                    result.Add(relType.Value);
                }
            }

            return result;
        }


        /// <summary>
        /// 获取层级全节点 - 只能用于防止死循环，不能用于查询路径
        /// </summary>
        /// <param name="parentChildDics"></param>
        /// <returns></returns>
        public static List<long> GetNestingNew(List<Tuple<long, long>> parentChildDics)
        {
            // Each pair becomes a link from its parent to its child, with the child as the first
            // entry of RelationLink. GetNestingNodes then lengthens these links into paths.
            List<MaterialRelationNestLink> result = new List<MaterialRelationNestLink>();
            foreach (var item in parentChildDics)
            {
                MaterialRelationNestLink matRelationNestLink = new MaterialRelationNestLink();
                matRelationNestLink.PMsterId = item.Item1;
                matRelationNestLink.RelationLink.Add(item.Item2);
                matRelationNestLink.CMsterId = item.Item2;
                result.Add(matRelationNestLink);
            }
            // The links are extended in place, so result holds the grown paths afterwards.
            GetNestingNodes(result, false, 0);
            List<long> r = new List<long>();
            foreach (var item in result)
            {
                // A parent is kept when its path closed on itself or passed back through it. For
                // pairs (1,2), (2,3) and (3,1), every link's RelationLink grows to contain its own
                // parent, so 1, 2 and 3 are returned.
                if (!item.PMsterId.Equals(item.CMsterId) && !item.RelationLink.Contains(item.PMsterId))
                {
                    continue;
                }
                if (!r.Contains(item.PMsterId))
                {
                    r.Add(item.PMsterId);
                }
            }

            return r;
        }
        private static void GetNestingNodes(List<MaterialRelationNestLink> matNestList, bool isNesting, int curLevel)
        {
            foreach (var matNest in matNestList)
            {
                // These are the unclosed links that end where the current link starts. Each one is
                // extended to the current link's end and takes over the nodes it has not yet
                // listed.
                List<MaterialRelationNestLink> matNestLevelNodes = matNestList.Where(m => m.CMsterId.Equals(matNest.PMsterId) && m.PMsterId != m.CMsterId).ToList();
                if (matNestLevelNodes != null && matNestLevelNodes.Count > 0)
                {
                    // The flag is set when a predecessor is found, even if nothing changed, so
                    // recursion can continue until the cap.
                    isNesting = true;
                    foreach (var item in matNestLevelNodes)
                    {
                        item.CMsterId = matNest.CMsterId;
                        item.RelationLink.AddRange(matNest.RelationLink.Except(item.RelationLink));
                    }
                }
            }
            // Each level resets the flag to false and passes one more level, and recursion stops
            // after level 50.
            if (isNesting && curLevel < 50)
            {
                curLevel += 1;
                GetNestingNodes(matNestList, !isNesting, curLevel);
            }
        }
        /// <summary>
        /// 层级关系获取全节点
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="fatherChilds"></param>
        /// <returns></returns>
        public static HashSet<T> GetNodesRange<T>(Dictionary<T, List<T>> fatherChilds)
        {
            // Leaves are peeled level by level: a child that is not itself a parent is added to
            // the result and removed from its parents, and a parent left with no children becomes
            // a leaf in the next round. The parents are added at the end.
            HashSet<T> result = new HashSet<T>();

            HashSet<T> allNodes = new HashSet<T>();
            HashSet<T> needMovedNodes = new HashSet<T>();
            Dictionary<T, List<T>> childFatherRelations = new Dictionary<T, List<T>>();
            Dictionary<T, List<T>> fatherChildRelationDic = new Dictionary<T, List<T>>();

            foreach (var fatherChild in fatherChilds)
            {
                // Every parent starts with an empty working list, because the input lists are
                // copied here rather than changed.
                fatherChildRelationDic.Add(fatherChild.Key, new List<T>());
                foreach (var item in fatherChild.Value)
                {
                    if (!allNodes.Contains(item))
                    {
                        allNodes.Add(item);
                    }
                    if (!childFatherRelations.ContainsKey(item))
                    {
                        List<T> fathers = new List<T>();
                        childFatherRelations.Add(item, fathers);
                    }
                    childFatherRelations[item].Add(fatherChild.Key);

                    fatherChildRelationDic[fatherChild.Key].Add(item);
                }
            }
            var isMaxTry = false;
            // At most 100 rounds run, and each round peels one level of the hierarchy.
            for (var i = 0; i < 100; i++)
            {
                //遍历查找叶子节点
                foreach (var item in allNodes)
                {
                    // A node is a leaf once it no longer has an entry as a parent.
                    if (!fatherChildRelationDic.ContainsKey(item) && !result.Contains(item))
                    {
                        result.Add(item);
                        needMovedNodes.Add(item);
                    }
                }

                if (needMovedNodes.Count == 0)
                {
                    // When no leaf is left, a single remaining node, such as one in a self-pair,
                    // is tolerated. Two or more mean each remaining child still has children.
                    if (allNodes.Count <= 1) break;
                    isMaxTry = true;
                    break;
                }

                foreach (var item in needMovedNodes)
                {
                    // Each parent of the peeled leaf loses it, and a parent whose list becomes
                    // empty drops its entry and becomes a leaf in the next round.
                    foreach (var father in childFatherRelations[item])
                    {
                        if (fatherChildRelationDic.ContainsKey(father) && fatherChildRelationDic[father].Contains(item))
                        {
                            fatherChildRelationDic[father].Remove(item);
                        }
                        // This runs even when the first check failed. father always exists here
                        // because leaves are only ever attached to keys of fatherChilds, and only
                        // removed once.
                        if (fatherChildRelationDic[father].Count == 0)
                        {
                            // The parent's entry is removed once its last child is peeled, which
                            // is what lets it be found as a leaf in the next round.
                            fatherChildRelationDic.Remove(father);
                        }
                    }
                    allNodes.Remove(item);
                }

                if (allNodes.Count == 0) break;
                needMovedNodes = new HashSet<T>();
            }
            // An empty set signals a cycle, and it looks the same as the result for empty input.
            // For {A:[B,C], B:[D]}, C and D are peeled first, then B, and the result is {C, D, B,
            // A}.
            if (isMaxTry) return new HashSet<T>(); //环节点没有起点

            // Parents are added at the end, including roots that never appear as a child and were
            // therefore never in allNodes.
            foreach (var item in fatherChilds.Keys)
            {
                if (!result.Contains(item))
                {
                    result.Add(item);
                }
            }
            return result;
        }

        /// <summary>
        /// 获取小数点后的小数位数
        /// </summary>
        /// <param name="decimalV"></param>
        /// <returns></returns>
        public static int GetNumberOfDecimalPlaces(decimal decimalV)
        {
            // The text follows the current culture, so the fraction is found only where the
            // decimal separator is '.'; otherwise the split yields one part and 0 is returned.
            var s = decimalV.ToString().Split('.');
            if (s.Length == 2 && s[1].Length > 0)
            {
                // decimal keeps trailing zeros in its text, so the scan walks back from the last
                // digit past them. For 1.2300 it stops at '3' and returns 2.
                var len = s[1].Length - 1;
                do
                {
                    // The scan stops at the first non-zero digit from the right, which is the last
                    // significant decimal place.
                    if (s[1][len] != '0')
                        break;
                } while (len-- > 0);
                // If every digit is zero, len ends at -1 and the result is 0; for example 1.00
                // returns 0.
                return len + 1;
            }
            return 0;
        }
    }
}
