/*
 * Builds FormBusinessService rules for manufacturing forms and switches the visibility of
 * reservation-related fields, controls and menus. Each service factory puts its arguments into a
 * one-element JSONArray, attaches a localized description loaded through ResManager with the
 * user's LCID, and sets raise modes. Both reservation methods read the same dictionary, keyed by
 * Field, Control, BillMenu, ListMenu and EntityMenu. One writes integer Visible values into the
 * FormMetadata layout. The other sets boolean Visible on the controls of a live view. Two further
 * helpers build a '#'-joined bill key and resolve a field key that may point into a related flex
 * group.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.List;
using IxbeNo.Core.MFG.BizService.ServiceExpr;
using IxbeNo.Core.MFG.EntityHelper;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Util;

namespace IxbeNo.Core.MFG
{
    /// <summary>
    /// Stateless static helpers: every method works only on its arguments and the objects it
    /// creates.
    /// </summary>
    public static class MFGFormBusinessUtil
    {
        /// <summary>
        /// 根据工作日历服务名字
        /// </summary>
        public const string ServiceName_DateCalcWithWorkCal = "DateCalcWithWorkCal";

        /// <summary>
        /// 根据工作日历来计算的服务
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="expr"></param>
        /// <returns></returns>
        public static FormBusinessService CreateDateCalcWithWorkCalService(Kingdee.BOS.Context ctx, DateCalcByCalendarExpr expr)
        {
            JSONArray ps = new JSONArray();
            // The whole expression travels as one string element, produced by its ToString.
            ps.Add(expr.ToString());

            FormBusinessService svr = new FormBusinessService();
            // Name is set from ServiceName_DateCalcWithWorkCal, so code that looks the service up
            // by name can use the same constant.
            svr.Name = ServiceName_DateCalcWithWorkCal;
            svr.ClassName = "IxbeNo.MFG.BusinessCommon.BusinessService.DateCalcWithWorkCal,IxbeNo.MFG.BusinessCommon";
            svr.SetParameters(ps);
            // Besides ClassName, this rule also sets a PushClassName, another assembly-qualified
            // type name; neither lock rule below sets one.
            svr.PushClassName = "IxbeNo.MFG.App.ConvertService.DateCalcWithWorkCalService,IxbeNo.MFG.App";
            svr.Description = new LocaleValue(ResManager.LoadKDString("表单服务:根据工作日历进行日期计算!", "002405030002992", SubSystemType.MFG), ctx.UserLocale.LCID);
            // Only RaiseValueChanged is set here; unlike the lock rules, RaiseInitialized is left
            // at its default.
            svr.RaiseValueChanged = ServiceRaiseMode.OnEdit;

            return svr;
        }

        /// <summary>
        /// Example: (ctx, true, "FSrcBillType", "FSrcEntryId", "FQty", "FUnitId") yields the single
        /// parameter "1;FSrcBillType,FSrcEntryId;FQty,FUnitId". With no fields passed, the last
        /// group is empty and the string ends in ';'.
        /// </summary>
        public static FormBusinessService GetLockFieldEntityServiceRule(Kingdee.BOS.Context ctx, bool isSrcBillTypeFix, string srcFormIdFieldKey, string srcEntryIdFieldKey, params string[] fields)
        {
            //分录字段锁定服务的参数是用多个英文分号分隔，第一组参数是“是否限制源单类型”、“源单类型字段标识”和“源单行内码字段”，通过英文逗号分隔，第二组参数是本单需要锁定的字段
            string fieldVal = string.Format("{0};{1},{2};{3}",
                isSrcBillTypeFix ? "1" : "0",
                srcFormIdFieldKey,
                srcEntryIdFieldKey,
                string.Join(",", fields));
            JSONArray jsonParameters = new JSONArray();
            jsonParameters.Add(fieldVal);
            // The class name and the serialized JSON parameter array go straight into the
            // constructor rather than through SetParameters.
            FormBusinessService svr = new FormBusinessService("IxbeNo.MFG.BusinessCommon.BusinessService.ColumnFromSrcLock,IxbeNo.MFG.BusinessCommon", jsonParameters.ToJSONString());
            svr.Description = new LocaleValue(ResManager.LoadKDString("实体服务规则:根据源单信息锁定本单据字段!", "002405030002995", SubSystemType.MFG), ctx.UserLocale.LCID);
            // Raising on both initialization and value change means the lock is worked out when
            // the form opens and again when a field changes.
            svr.RaiseInitialized = ServiceRaiseMode.OnEdit;
            svr.RaiseValueChanged = ServiceRaiseMode.OnEdit;
            return svr;
        }

        public static FormBusinessService GetLockMtoNoFieldEntityServiceRule(Kingdee.BOS.Context ctx, string MaterialFieldKey, params string[] LocalFields)
        {
            // Produces "material;field1,field2", e.g. "FMaterialId;FMtoNo,FLot". The separators
            // match the lock rule above.
            var fielddesc = string.Format("{0};{1}", MaterialFieldKey, string.Join(",", LocalFields));
            JSONArray jsonParameters = new JSONArray();
            jsonParameters.Add(fielddesc);
            var svr = new FormBusinessService("IxbeNo.MFG.BusinessCommon.BusinessService.MtoNoFieldLock,IxbeNo.MFG.BusinessCommon",  jsonParameters.ToJSONString());
            svr.Description = new LocaleValue(ResManager.LoadKDString("实体服务规则:根据物料计划模式锁定MOTO号等字段!", "002405030026169", SubSystemType.MFG), ctx.UserLocale.LCID);
            svr.RaiseInitialized = ServiceRaiseMode.OnEdit;
            svr.RaiseValueChanged = ServiceRaiseMode.OnEdit;
            return svr;
        }

        /// <summary>
        /// 生成应用服务，用于变更联副产品信息
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        public static FormBusinessService GetCreateLCProductAppService(Kingdee.BOS.Context ctx)
        {
            JSONArray jsonParameters = new JSONArray();
            // The service takes no real argument, so the array carries one empty string.
            jsonParameters.Add("");

            // It is built with an empty class name, and ClassName is assigned a few lines later.
            FormBusinessService svr = new FormBusinessService("", jsonParameters.ToJSONString());
            svr.Description = new LocaleValue(ResManager.LoadKDString("应用层服务:创建生产订单指定分录关联的联副产品信息!", "002405030021182", SubSystemType.MFG), ctx.UserLocale.LCID);
            svr.ClassName = "IxbeNo.MFG.App.AppBizService.CreateLCProductAppService,IxbeNo.MFG.App";
            svr.RaiseInitialized = ServiceRaiseMode.OnEdit;
            svr.RaiseValueChanged = ServiceRaiseMode.OnEdit;
            return svr;
        }

        /// <summary>
        /// 更新预留功能在表单元数据中的属性
        /// </summary>
        /// <param name="formMetaData"></param>
        /// <param name="keys"></param>
        /// <param name="isEnableReserve"></param>
        public static void UpdateReserveEnable(FormMetadata formMetaData, Dictionary<string, List<string>> keys, bool isEnableReserve)
        {
            // A null metadata object or a null dictionary is a silent no-op, as is an empty
            // dictionary below. Keys other than the five handled ones are ignored.
            if (formMetaData == null || keys == null)
            {
                return;
            }

            if (ListUtils.IsEmpty(keys.Keys))
            {
                return;
            }

            List<string> lstKey = null;

            if (keys.TryGetValue("Field", out lstKey))  // 字段
            {
                foreach (var key in lstKey)
                {
                    // A field key may carry a "_"-suffix giving the Visible value to use when
                    // reservation is on. For example, "FReserveQty_3" gives view 3, while plain
                    // "FReserveQty" (or a key with more than one "_", such as "F_A_3") gives
                    // int.MaxValue.
                    var array = key.Split(new string[] { "_" }, StringSplitOptions.RemoveEmptyEntries);
                    var view = Convert.ToInt32(array.Count() == 2 ? array[1] : int.MaxValue.ToString());

                    // The first segment of the split is always taken as the field key, even when
                    // there was no suffix.
                    var fieldApperance = formMetaData.GetLayoutInfo().GetAppearance(array[0]);
                    if (isEnableReserve)
                    {
                        fieldApperance.Visible = view;
                    }
                    else
                    {
                        // When reservation is off, every listed field gets the fixed value 29,
                        // whatever its suffix.
                        fieldApperance.Visible = 29;
                    }
                }
            }

            lstKey = null;
            if (keys.TryGetValue("Control", out lstKey))  // 控件
            {
                lstKey.ForEach(o =>
                {
                    var appControl = formMetaData.GetLayoutInfo().GetControlAppearance(o);
                    // Controls and all three kinds of menu use -1 when enabled and 0 when
                    // disabled, unlike fields, which use the parsed value.
                    appControl.Visible = isEnableReserve ? -1 : 0;
                });
            }

            lstKey = null;
            if (keys.TryGetValue("BillMenu", out lstKey)) // 表头菜单功能
            {
                lstKey.ForEach(o =>
                {
                    var barMenuItem = formMetaData.GetLayoutInfo().GetFormAppearance().Menu.GetBarItem(o);
                    barMenuItem.Visible = isEnableReserve ? -1 : 0;
                });
            }

            lstKey = null;
            if (keys.TryGetValue("ListMenu", out lstKey)) // 列表菜单功能
            {
                lstKey.ForEach(o =>
                {
                    var barMenuItem = formMetaData.GetLayoutInfo().GetFormAppearance().ListMenu.GetBarItem(o);
                    barMenuItem.Visible = isEnableReserve ? -1 : 0;
                });
            }

            lstKey = null;
            if (keys.TryGetValue("EntityMenu", out lstKey))// 分录菜单功能
            {
                foreach (var key in lstKey)
                {
                    // Entry menu keys are written "entryKey_barItemKey". Keys that do not split
                    // into exactly two parts are skipped.
                    var array = key.Split(new string[] { "_" }, StringSplitOptions.RemoveEmptyEntries);
                    if (array.Count() == 2)
                    {
                        var entityMenu = formMetaData.GetLayoutInfo().GetEntryEntityAppearance(array[0]).Menu.GetBarItem(array[1]);
                        entityMenu.Visible = isEnableReserve ? -1 : 0;
                    }
                }
            }
        }

        /// <summary>
        /// 更新预留功能在元数据同时，关联修改界面参与绑定的菜单或者字段
        /// </summary>
        /// <param name="view">主界面或者动态表单</param>
        /// <param name="keys"></param>
        /// <param name="isEnableReserve"></param>
        public static void UpdateReserveEnableByView(IDynamicFormView view, Dictionary<string, List<string>> keys, bool isEnableReserve)   //编辑界面更新
        {
            // Applies the same dictionary to a view that is already open. Visible is a plain
            // boolean here, so field suffixes have no effect.
            if (view == null || keys == null)
            {
                return;
            }

            if (ListUtils.IsEmpty(keys.Keys))
            {
                return;
            }

            List<string> lstKey = null;
            // A list view only processes ListMenu. For any other view, ListMenu is ignored and the
            // other four groups are applied.
            if (view is IListView)  //列表界面设置
            {
                var lView = view as IListView;
                lstKey = null;
                if (keys.TryGetValue("ListMenu", out lstKey)) // 列表菜单功能
                {
                    foreach (var key in lstKey)
                    {
                        BarItemControl ctrol = lView.GetMainBarItem(key);
                        // Items the view cannot find are skipped instead of changed.
                        if (ctrol != null)
                        {
                            ctrol.Visible = isEnableReserve;
                        }
                    }
                }
            }
            else
            {
                if (keys.TryGetValue("Field", out lstKey))  // 字段
                {
                    foreach (var key in lstKey)
                    {
                        // Only the part before the first "_" is used, so "FReserveQty_3" is
                        // handled as "FReserveQty". Passing -1 as the row index asks for the
                        // field's editor without naming a row.
                        var array = key.Split(new string[] { "_" }, StringSplitOptions.RemoveEmptyEntries);
                        FieldEditor field = view.GetFieldEditor<FieldEditor>(array[0], -1);
                        if (field != null)
                        {
                            field.Visible = isEnableReserve;
                        }
                    }
                }

                lstKey = null;
                if (keys.TryGetValue("Control", out lstKey))  // 控件
                {
                    foreach (var key in lstKey)
                    {
                        Control ctrol = view.GetControl(key);
                        if (ctrol != null)
                        {
                            ctrol.Visible = isEnableReserve;
                        }
                    }
                }

                lstKey = null;
                if (keys.TryGetValue("BillMenu", out lstKey)) // 表头菜单功能
                {
                    foreach (var key in lstKey)
                    {
                        BarItemControl ctrol = view.GetMainBarItem(key);
                        if (ctrol != null)
                        {
                            ctrol.Visible = isEnableReserve;
                        }
                    }
                }

                lstKey = null;
                if (keys.TryGetValue("EntityMenu", out lstKey)) // 分录菜单功能
                {
                    foreach (var key in lstKey)
                    {
                        var array = key.Split(new string[] { "_" }, StringSplitOptions.RemoveEmptyEntries);
                        if (array.Count() == 2)
                        {
                            // The bar item is looked up by entry key and item key, matching the
                            // two-part form used in the metadata version.
                            BarItemControl barItem = view.GetBarItem(array[0], array[1]);
                            if (barItem != null)
                            {
                                barItem.Visible = isEnableReserve;
                            }
                        }
                    }
                }

            }
        }

        /// <summary>
        /// 获取单据唯一标识符
        /// </summary>
        /// <param name="fromId">来源单据类型</param>
        /// <param name="interId">单据内部序号</param>
        /// <param name="entryId">分录内部序号</param>
        /// <param name="entryKey">分录明细表单标识，单据内部序号记录对应多分录表单时，记录对应的分录明细表单标识</param>
        /// <returns></returns>
        public static string GetBillPkKey(string fromId, string interId, string entryId, string entryKey = "")
        {
            // Each part goes through OtherExtend.StringNullTrim before it is joined.
            fromId = OtherExtend.StringNullTrim(fromId);
            interId = OtherExtend.StringNullTrim(interId);
            entryId = OtherExtend.StringNullTrim(entryId);
            entryKey = OtherExtend.StringNullTrim(entryKey);

            // Always produces four '#'-separated segments, even when entryKey is empty. Example:
            // ("A", "100", "5") gives "A#100#5#".
            return string.Format("{0}#{1}#{2}#{3}", fromId, interId, entryId, entryKey);
        }

        public static Field GetFlexField( BusinessInfo billBusinessInfo, string auxFlexFieldKey)
        {
            Field auxFlexField = null;
            // A key starting with "$$" names a field inside a related flex group and has the form
            // "$$parent__FFchild". Example: "$$FAuxPropId__FF100001" gives fieldName "FAuxPropId",
            // then flexFieldKey "FF100001", which is looked up in the parent's
            // RelateFlexBusinessInfo.
            if (auxFlexFieldKey.StartsWith("$$"))
            {
                var fieldName = auxFlexFieldKey.Substring(2, auxFlexFieldKey.IndexOf("__") - 2);
                // The child key starts at the first "FF" in the whole string and runs to its end.
                var index = auxFlexFieldKey.IndexOf("FF");
                var flexFieldKey = auxFlexFieldKey.Substring(index, auxFlexFieldKey.Length - index);
                var relatedFlexField = billBusinessInfo.GetField(fieldName) as RelatedFlexGroupField;
                auxFlexField = relatedFlexField.RelateFlexBusinessInfo.GetField(flexFieldKey);
            }
            else
                auxFlexField = billBusinessInfo.GetField(auxFlexFieldKey);

            return auxFlexField;
        }
    }
}
