/*
 * Raises reservation-engine events: each public entry point names an event by a time-point string
 * and hands over the rows that event works on. Every entry point goes through DoReserveLink. That
 * method builds a map of variable names to types and fills an OperateOption with the matching
 * values: context, the option itself, a plug-in proxy, a result object, and the caller's rows. The
 * policy list is built lazily on first use. It holds four plug-in elements followed by a default
 * element, unless a list was set through PolicyList. Each element is turned into a policy and run
 * by a BusinessPolicyEngine. The result is then read back from the option.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS;
using Kingdee.BOS.AppServer;
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.BusinessPolicyModel;
using Kingdee.BOS.Core.Objects;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm;
using IxbeNo.Core.MFG;
using IxbeNo.Core.MFG.PLN.Reserved;
using IxbeNo.Core.MFG.PLN.Reserved.ReserveArgs;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.BusinessFlow.ReserveLogic;
using IxbeNo.Core.MFG.PLN.Reserved.PlugIn;

namespace IxbeNo.MFG.PLN.App.Core.Reserve
{
    /// <summary>
    /// 预留引擎
    /// </summary>
    public class ReserveEngine : AppServerObject
    {
        /// <summary>
        /// Policy elements shared by every call on this instance. The field stays null until
        /// IniPolicyList runs or PolicyList is assigned, and DoReserveLink checks it for null on
        /// each call.
        /// </summary>
        private System.Collections.ObjectModel.Collection<AbstractReservePolicyElement> _policyList;

        #region Constructor
        /// <summary>
        /// Hands the context to AppServerObject; DoReserveLink later stores this.Context in the
        /// option under "Context".
        /// </summary>
        public ReserveEngine(Context ctx)
            : base(ctx)
        {
        }
        #endregion

        #region Properties
        /// <summary>
        /// Assigning a non-null collection before the first event replaces the built-in policy
        /// list, because IniPolicyList only builds when the field is null. Assigning null makes the
        /// next event rebuild the defaults.
        /// </summary>
        public System.Collections.ObjectModel.Collection<AbstractReservePolicyElement> PolicyList
        {
            get { return _policyList; }
            set { _policyList = value; }
        }
        #endregion

        /// <summary>
        /// Builds the default policy list only once per instance. The plug-in elements are added
        /// first and the default element last, and DoReserveLink passes them to the engine in that
        /// order. Each plug-in element wraps exactly one plug-in, named by an assembly-qualified
        /// string of the form "Namespace.Type,Assembly".
        /// </summary>
        protected void IniPolicyList()
        {
            if (_policyList == null)
            {
                _policyList = new System.Collections.ObjectModel.Collection<AbstractReservePolicyElement>();

                //客户产品锁库PlugIn
                _policyList.Add(new ReservePlugInPolicyElement()
                {
                    Plugs = new List<PlugIn>
                    {
                        CreatePlugIn("IxbeNo.MFG.PLN.App.Core.ReservePlugIn.UpdateSalOrderLockFlagPlugIn,IxbeNo.MFG.PLN.App.Core")
                    }
                });

                //有关预留检查PlugIn
                _policyList.Add(new ReservePlugInPolicyElement()
                {
                    Plugs = new List<PlugIn>
                    {
                        CreatePlugIn("IxbeNo.MFG.PLN.App.Core.ReservePlugIn.CleanMrpExceptionByReserveChange,IxbeNo.MFG.PLN.App.Core")
                    }
                });

                #region 预留规则2.0 插件

                //有静自动生成委外出库预留ＰｌｕｇＩｎ
                _policyList.Add(new ReservePlugInPolicyElement()
                {
                    Plugs = new List<PlugIn>
                    {
                        CreatePlugIn("IxbeNo.MFG.PLN.App.Core.ReservePlugIn.FeedMtrlOutStockReservePlugIn,IxbeNo.MFG.PLN.App.Core")
                    }
                });

                // Fourth plug-in element, added after the outsourcing stock-out element and before
                // the default element.
                _policyList.Add(new ReservePlugInPolicyElement()
                {
                    Plugs = new List<PlugIn>
                    {
                        CreatePlugIn("IxbeNo.MFG.PLN.App.Core.ReservePlugIn.GenInvQueryUpQtyData,IxbeNo.MFG.PLN.App.Core")
                    }
                });

                // The default element goes last, so it follows all four plug-in elements in the
                // sequence handed to the engine.
                _policyList.Add(new ReserveDefaultPolicyElement());
                #endregion 
            }
        }

        /// <summary>
        /// 获取用于触发预留引擎事件的标准插件
        /// </summary>
        /// <param name="pluginName"></param>
        /// <returns></returns>
        private PlugIn CreatePlugIn(string pluginName)
        {
            // Key and ClassName are both set to the same full type string, so that one string both
            // identifies and locates the plug-in. Every plug-in built here is enabled and uses
            // PlugInType 0.
            return new PlugIn()
            {
                IsEnabled = true,
                PlugInType = 0,
                Key = pluginName,
                ClassName = pluginName
            };
        }

        #region 预留引擎事件接口

        #region 预留生成
        /// <summary>
        /// 预留引擎 Creating时点 事件入口
        /// </summary>
        /// <param name="createArgs">运算结果集</param>
        /// <param name="option">Option实参</param>
        /// <returns>预留操作结果</returns>
        public ReserveOperationResult OnCreating(ReserveArgs<ReserveLinkSelectRow> createArgs, OperateOption option = null)
        {
            // Time point "Creating". The name "SelectRows" must be the same in the type map p and
            // in the option c, because the policies look the value up by that name.
            var result = this.DoReserveLink("Creating", option, (p, c) =>
            {
                //预设定变量类型
                p.Add("SelectRows", typeof(IEnumerable<ReserveLinkSelectRow>));
                //实参赋值
                c.SetVariableValue("SelectRows", createArgs.SelectRows);
            });

            // The result is whatever object the policies left under "ReserveOperationResult", or a
            // new successful result when none was left.
            return result;
        }
        #endregion

        /// <summary>
        /// 预留引擎 OnReserveBillCreating时点 事件入口
        /// </summary>
        /// <param name="ReserveBillDataSet">创建预留单的数据集</param>
        /// <param name="option">Option实参</param>
        /// <returns>预留操作结果</returns>
        public ReserveOperationResult OnReserveBillCreating(IEnumerable<DynamicObject> ReserveBillDataSet, OperateOption option = null)
        {
            // Time point "ReserveBillCreating". The bill data set is passed as given under
            // "ReserveBillData".
            var result = this.DoReserveLink("ReserveBillCreating", option, (p, c) =>
            {
                //预设定变量类型
                p.Add("ReserveBillData", typeof(IEnumerable<DynamicObject>));
                //实参赋值
                c.SetVariableValue("ReserveBillData", ReserveBillDataSet);
            });

            // Same result handling as every other entry point, since all of them return
            // DoReserveLink's value unchanged.
            return result;
        }

        /// <summary>
        /// 预留引擎 OnReserveViewCreating时点 事件入口
        /// </summary>
        /// <param name="reserveViewDataSet">预留视图生成数据集</param>
        /// <param name="option">Option实参</param>
        /// <returns></returns>
        public ReserveOperationResult OnReserveViewCreating(IEnumerable<DynamicObject> reserveViewDataSet, OperateOption option = null)
        {
            // Time point "ReserveViewCreating", with the view data registered under
            // "ReserveViewDataSet".
            var result = this.DoReserveLink("ReserveViewCreating", option, (p, c) =>
            {
                //预设定变量类型
                p.Add("ReserveViewDataSet", typeof(IEnumerable<DynamicObject>));
                //实参赋值
                c.SetVariableValue("ReserveViewDataSet", reserveViewDataSet);
            });

            return result;
        }
        /// <summary>
        /// 预留引擎 OnReserveViewEditting时点 事件入口
        /// </summary>
        /// <param name="reserveLinkEditData">预留视图编辑界面数据</param>
        /// <param name="option">预留视图实参数</param>
        /// <returns></returns>
        public ReserveOperationResult OnReserveViewEditting(IEnumerable<DynamicObject> reserveLinkEditData, OperateOption option = null)
        {
            // The time-point string handed to the policies is "ReserveViewEditing", not the
            // method's name. Policies match on this string.
            var result = this.DoReserveLink("ReserveViewEditing", option, (p, c) =>
            {
                //预设定变量类型
                p.Add("ReserveLinkEditData", typeof(IEnumerable<DynamicObject>));
                //实参赋值
                c.SetVariableValue("ReserveLinkEditData", reserveLinkEditData);
            });

            // Returns the outcome of the "ReserveViewEditing" run.
            return result;
        }       

        #region 预留分配
        /// <summary>
        /// 预留分配事件入口
        /// </summary>
        /// <param name="OpArgs">运算参数</param>
        /// <param name="option">Option实参</param>
        /// <returns>预留操作结果</returns>
        public ReserveOperationResult OnConvert(ReserveConvertArgs OpArgs, OperateOption option = null)
        {
            // Time point "Converting". It registers four variables: the selected rows, the field
            // mappings, the target entry key, and the target bill's BusinessInfo.
            var result = this.DoReserveLink("Converting", option, (p, c) =>
            {
                //预设定变量类型
                p.Add("ConvertRows", typeof(IEnumerable<ConvertSelectRow>));
                // Each Add fails with an ArgumentException if the name is already in p. In the
                // shown flow p holds only the four shared names at this point.
                p.Add("MapFields", typeof(IEnumerable<ParmValue>));
                p.Add("TargetEntryKey", typeof(string));
                p.Add("TargetBusinessInfo", typeof(BusinessInfo));

                //实参赋值
                c.SetVariableValue("ConvertRows", OpArgs.SelectRows);
                // Values are copied straight from OpArgs, so any of them can be null if the caller
                // left it unset. The types were registered above whatever the value.
                c.SetVariableValue("MapFields", OpArgs.MapFields);
                c.SetVariableValue("TargetEntryKey", OpArgs.TargetEntryKey);
                c.SetVariableValue("TargetBusinessInfo", OpArgs.TargetBusinessInfo);
            });

            // Returns the "Converting" outcome.
            return result;
        }

        #region 下游RLB生成

        /// <summary>
        /// 设置下游RLB分配数的预留引擎入口 
        /// </summary>
        /// <param name="OpArgs"></param>
        /// <param name="option"></param>
        /// <returns></returns>
        public ReserveOperationResult ReserveLinkOnDemandConvert(ReserveConvertArgs OpArgs, OperateOption option = null)
        {
            // Time point "DemandConvert". It carries the same four conversion variables as
            // OnConvert.
            var result = this.DoReserveLink("DemandConvert", option, (p, c) =>
            {
                //检测是否已有变量，有的话则先清除
                if (p.ContainsKey("ConvertRows"))
                {
                    // Dictionary.Add throws on a duplicate key. Removing any existing entry first
                    // means the Add calls below succeed whatever p already holds.
                    p.Remove("ConvertRows");
                }

                if (p.ContainsKey("MapFields"))
                {
                    p.Remove("MapFields");
                }

                if (p.ContainsKey("TargetEntryKey"))
                {
                    p.Remove("TargetEntryKey");
                }

                if (p.ContainsKey("TargetBusinessInfo"))
                {
                    p.Remove("TargetBusinessInfo");
                }

                //预设定变量类型
                p.Add("ConvertRows", typeof(IEnumerable<ConvertSelectRow>));
                // Registered only after the removals above, so each name appears once in the type
                // map.
                p.Add("MapFields", typeof(IEnumerable<ParmValue>));
                p.Add("TargetEntryKey", typeof(string));
                p.Add("TargetBusinessInfo", typeof(BusinessInfo));

                //实参赋值
                c.SetVariableValue("ConvertRows", OpArgs.SelectRows);
                // Same value mapping as OnConvert: SelectRows becomes "ConvertRows", and the other
                // three properties keep their names.
                c.SetVariableValue("MapFields", OpArgs.MapFields);
                c.SetVariableValue("TargetEntryKey", OpArgs.TargetEntryKey);
                c.SetVariableValue("TargetBusinessInfo", OpArgs.TargetBusinessInfo);
            });

            // Returns the "DemandConvert" outcome.
            return result;
        }

        #endregion

        /// <summary>
        /// 从“调拨订单”直接生成“直接调拨单”
        /// </summary>
        /// <param name="OpArgs"></param>
        /// <param name="option"></param>
        /// <returns></returns>
        public ReserveOperationResult OnTransStockConvert(ReserveConvertArgs OpArgs, OperateOption option = null)
        {
            // Time point "TransStockConverting". The variables are the same as OnConvert's and are
            // added without the removal guard, so a duplicate name in p would make Add throw.
            var result = this.DoReserveLink("TransStockConverting", option, (p, c) =>
            {

                //预设定变量类型
                p.Add("ConvertRows", typeof(IEnumerable<ConvertSelectRow>));
                // Same three extra conversion variables as the other converting entry points.
                p.Add("MapFields", typeof(IEnumerable<ParmValue>));
                p.Add("TargetEntryKey", typeof(string));
                p.Add("TargetBusinessInfo", typeof(BusinessInfo));

                //实参赋值
                c.SetVariableValue("ConvertRows", OpArgs.SelectRows);
                // Values come from OpArgs in the same layout as OnConvert.
                c.SetVariableValue("MapFields", OpArgs.MapFields);
                c.SetVariableValue("TargetEntryKey", OpArgs.TargetEntryKey);
                c.SetVariableValue("TargetBusinessInfo", OpArgs.TargetBusinessInfo);
            });

            // Returns the "TransStockConverting" outcome.
            return result;
        }

        /// <summary>
        /// 从“库存调拨单”直接生成下游单据
        /// </summary>
        /// <param name="OpArgs"></param>
        /// <param name="option"></param>
        /// <returns></returns>
        public ReserveOperationResult OnInvSupplyConvert(ReserveConvertArgs OpArgs, OperateOption option = null)
        {
            // Time point "InvSupplyConverting". It clears any existing entries for the four names
            // before registering them, just as ReserveLinkOnDemandConvert does.
            var result = this.DoReserveLink("InvSupplyConverting", option, (p, c) =>
            {
                //检测是否已有变量，有的话则先清除
                if (p.ContainsKey("ConvertRows"))
                {
                    // Without this removal, the Add for "ConvertRows" below would throw if the
                    // name were already present.
                    p.Remove("ConvertRows");
                }

                if (p.ContainsKey("MapFields"))
                {
                    p.Remove("MapFields");
                }

                if (p.ContainsKey("TargetEntryKey"))
                {
                    p.Remove("TargetEntryKey");
                }

                if (p.ContainsKey("TargetBusinessInfo"))
                {
                    p.Remove("TargetBusinessInfo");
                }

                //预设定变量类型
                p.Add("ConvertRows", typeof(IEnumerable<ConvertSelectRow>));
                // The names and types are the same as in the other conversion entry points, so the
                // same policies can read them.
                p.Add("MapFields", typeof(IEnumerable<ParmValue>));
                p.Add("TargetEntryKey", typeof(string));
                p.Add("TargetBusinessInfo", typeof(BusinessInfo));

                //实参赋值
                c.SetVariableValue("ConvertRows", OpArgs.SelectRows);
                // Values are copied from OpArgs unchanged.
                c.SetVariableValue("MapFields", OpArgs.MapFields);
                c.SetVariableValue("TargetEntryKey", OpArgs.TargetEntryKey);
                c.SetVariableValue("TargetBusinessInfo", OpArgs.TargetBusinessInfo);
            });

            // Returns the "InvSupplyConverting" outcome.
            return result;
        }

        #endregion

        #region 预留反分配
        /// <summary>
        /// 预留反分配事件入口
        /// </summary>
        /// <param name="unConvertArgs">运算参数</param>
        /// <param name="option">Option实参</param>
        /// <returns></returns>
        public ReserveOperationResult OnUnConvert(ReserveArgs<OriBillInfo> unConvertArgs, OperateOption option = null)
        {
            // Time point "UnConverting". The original-bill rows are registered under
            // "ConvertRowInfos", which differs from the "ConvertRows" name the converting entry
            // points use.
            var result = this.DoReserveLink("UnConverting", option, (p, c) =>
            {
                //预设定变量类型
                p.Add("ConvertRowInfos", typeof(IEnumerable<OriBillInfo>));

                //实参赋值
                c.SetVariableValue("ConvertRowInfos", unConvertArgs.SelectRows);
            });

            // Returns the "UnConverting" outcome.
            return result;
        }
        #endregion

        /// <summary>
        /// 取消预留OnRelease
        /// </summary>
        /// <param name="releaseLinkArg"></param>
        /// <param name="option"></param>
        /// <returns></returns>
        public ReserveOperationResult OnRelease(ReserveArgs<ReleaseRowInfo> releaseLinkArg, OperateOption option = null)
        {
            // Time point "Releasing". The rows are stored under "CloseRows", and a bool flag
            // "IsReleaseStrongReserve" is always given a value by one of the two branches below.
            var result = this.DoReserveLink("Releasing", option, (p, c) =>
            {
                //预设定变量类型
                p.Add("CloseRows", typeof(IEnumerable<ReleaseRowInfo>));
                // The flag is registered as bool, so the value stored in either branch must be a
                // bool.
                p.Add("IsReleaseStrongReserve", typeof(bool));

                //实参赋值
                c.SetVariableValue("CloseRows", releaseLinkArg.SelectRows);
                // The flag comes only from the ReserveReleaseArgs subtype. A plain
                // ReserveArgs<ReleaseRowInfo> has no such property, so it falls through to false.
                if (releaseLinkArg is ReserveReleaseArgs)
                {
                    // For example, a ReserveReleaseArgs with IsReleaseStrongInv true sets the flag
                    // to true.
                    c.SetVariableValue("IsReleaseStrongReserve", (releaseLinkArg as ReserveReleaseArgs).IsReleaseStrongInv);
                }
                else
                {
                    // Any other argument type sets the flag to false.
                    c.SetVariableValue("IsReleaseStrongReserve", false);
                }
            });

            // Returns the "Releasing" outcome.
            return result;
        }

        /// <summary>
        /// 通过更新仓库发出量释放上游的强制491,495预留关系
        /// </summary>
        /// <param name="outStockArgs">运算结果集</param>
        /// <returns></returns>
        public ReserveOperationResult OnReleaseByOutStock(ReserveArgs<ConvertRowInfo> outStockArgs, OperateOption option = null)
        {
            // Time point "OutStock". The rows are stored under the key "ReleaseByOutSotck" exactly
            // as spelled, and policies must read that exact key.
            var result = this.DoReserveLink("OutStock", option, (p, c) =>
            {
                //预设定变量类型
                p.Add("ReleaseByOutSotck", typeof(IEnumerable<ConvertRowInfo>));

                //实参赋值
                c.SetVariableValue("ReleaseByOutSotck", outStockArgs.SelectRows);
            });

            // Returns the "OutStock" outcome.
            return result;
        }

        /// <summary>
        /// 分拆抓取预留关系 OnGrabReserveLink
        /// </summary>
        /// <param name="grabpArgs">抓取预留关系运算结果集</param>
        /// <param name="option">实参</param>
        /// <returns></returns>
        public ReserveOperationResult OnGrabpReserveLink(ReserveArgs<SupplySplitRow> grabpArgs, OperateOption option = null)
        {
            // Time point "GrabReserveLink", with the split supply rows under "GrabpSupplyRow".
            var result = this.DoReserveLink("GrabReserveLink", option, (p, c) =>
            {
                //预设定变量类型
                p.Add("GrabpSupplyRow", typeof(IEnumerable<SupplySplitRow>));

                //实参赋值
                c.SetVariableValue("GrabpSupplyRow", grabpArgs.SelectRows);
            });

            // Returns the "GrabReserveLink" outcome.
            return result;
        }

        #region 预留编辑

        /// <summary>
        /// 来源单据变更量直接影响现存预留关系入口
        /// </summary>
        /// <param name="bizBillChangeArgs">业务单据变更数据集</param>
        /// <param name="option">实参</param>
        /// <returns></returns>
        public ReserveOperationResult OnBizBillChange(ReserveArgs<ReserveChangeRow> bizBillChangeArgs, OperateOption option = null)
        {
            // Time point "Editing". The changed business-bill rows are registered under
            // "BizBillChangeRows".
            var result = this.DoReserveLink("Editing", option, (p, c) =>
            {
                //预设定变量类型
                p.Add("BizBillChangeRows", typeof(IEnumerable<ReserveChangeRow>));

                //实参赋值
                c.SetVariableValue("BizBillChangeRows", bizBillChangeArgs.SelectRows);
            });

            // Returns the "Editing" outcome.
            return result;
        }
        #endregion

        #region 预留解锁

        /// <summary>
        /// 通过取消更新仓库发出量解除上游强制预留关系的锁定OnUnLockByOutStock
        /// </summary>
        /// <param name="unlockByOutStockArgs">取消更新仓库发出量运算结果集</param>
        /// <returns></returns>
        public ReserveOperationResult OnUnlockByOutStock(ReserveArgs<ConvertRowInfo> unlockByOutStockArgs, OperateOption option = null)
        {
            // Time point "UnlockByOutStock". The rows are stored under "UnLockByOutSotckInfo",
            // spelled as it stands.
            var result = this.DoReserveLink("UnlockByOutStock", option, (p, c) =>
            {
                //预设定变量类型
                p.Add("UnLockByOutSotckInfo", typeof(IEnumerable<ConvertRowInfo>));

                //实参赋值
                c.SetVariableValue("UnLockByOutSotckInfo", unlockByOutStockArgs.SelectRows);
            });

            // Returns the "UnlockByOutStock" outcome.
            return result;
        }
        #endregion

        /// <summary>
        /// 当组件关闭时，以组件到得需求以及BOM组件用料清单中的用量计算应当释放的强预留
        /// </summary>
        /// <param name="releaseChildDemandArgs">关闭的子需求关闭的基本数量</param>
        /// <returns></returns>
        public ReserveOperationResult OnReleaseChildDemand(ReserveArgs<BomChildDemandInfo> releaseChildDemandArgs, OperateOption option = null)
        {
            // Time point "ReleaseChildDemand", with the closed child-demand rows under
            // "ChildDemandReleaseRows".
            var result = this.DoReserveLink("ReleaseChildDemand", option, (p, c) =>
            {
                //预设定变量类型
                p.Add("ChildDemandReleaseRows", typeof(IEnumerable<BomChildDemandInfo>));

                //实参赋值
                c.SetVariableValue("ChildDemandReleaseRows", releaseChildDemandArgs.SelectRows);
            });

            // Returns the "ReleaseChildDemand" outcome.
            return result;
        }

        /// <summary>
        /// 释放弱预留关系OnReleaseWeakSupply
        /// </summary>
        /// <param name="releaseWeakSupplyArgs">释放弱预留关系运算结果集</param>
        /// <returns></returns>
        public ReserveOperationResult OnReleaseWeakSupply(ReserveArgs<ReleaseRowInfo> releaseWeakSupplyArgs, OperateOption option = null)
        {
            // Time point "ReleaseWeakSupply". Unlike the other release entry points, it registers
            // no "IsReleaseStrongReserve" flag.
            var result = this.DoReserveLink("ReleaseWeakSupply", option, (p, c) =>
            {
                //预设定变量类型
                p.Add("ReleaseSupplyInfo", typeof(IEnumerable<ReleaseRowInfo>));

                //实参赋值
                c.SetVariableValue("ReleaseSupplyInfo", releaseWeakSupplyArgs.SelectRows);
            });

            // Returns the "ReleaseWeakSupply" outcome.
            return result;
        }
        /// <summary>
        /// 释放前推预留（用于需求方）
        /// </summary>
        /// <param name="releaseLinkArg"></param>
        /// <param name="option"></param>
        /// <returns></returns>
        public ReserveOperationResult OnReleaseForward(ReserveArgs<ReleaseRowInfo> releaseLinkArg, OperateOption option = null)
        {
            // Time point "ReleaseForward". The variables and the flag rule are the same as
            // OnRelease's; only the time-point string differs.
            var result = this.DoReserveLink("ReleaseForward", option, (p, c) =>
            {
                //预设定变量类型
                p.Add("CloseRows", typeof(IEnumerable<ReleaseRowInfo>));
                p.Add("IsReleaseStrongReserve", typeof(bool));

                //实参赋值
                c.SetVariableValue("CloseRows", releaseLinkArg.SelectRows);
                // Same subtype test as OnRelease: the flag is true only for a ReserveReleaseArgs
                // whose IsReleaseStrongInv is true.
                if (releaseLinkArg is ReserveReleaseArgs)
                {
                    c.SetVariableValue("IsReleaseStrongReserve", (releaseLinkArg as ReserveReleaseArgs).IsReleaseStrongInv);
                }
                else
                {
                    c.SetVariableValue("IsReleaseStrongReserve", false);
                }
            });

            // Returns the "ReleaseForward" outcome.
            return result;
        }
        /// <summary>
        /// 释放后推（用于供应方）
        /// </summary>
        /// <param name="releaseLinkArg"></param>
        /// <param name="option"></param>
        /// <returns></returns>
        public ReserveOperationResult OnReleaseBackward(ReserveArgs<ReleaseRowInfo> releaseLinkArg, OperateOption option = null)
        {
            // Time point "ReleaseBackward", with the same "CloseRows" and flag layout as
            // OnRelease.
            var result = this.DoReserveLink("ReleaseBackward", option, (p, c) =>
            {
                //预设定变量类型
                p.Add("CloseRows", typeof(IEnumerable<ReleaseRowInfo>));
                p.Add("IsReleaseStrongReserve", typeof(bool));

                //实参赋值
                c.SetVariableValue("CloseRows", releaseLinkArg.SelectRows);
                // Same subtype test decides the strong-reserve flag.
                if (releaseLinkArg is ReserveReleaseArgs)
                {
                    c.SetVariableValue("IsReleaseStrongReserve", (releaseLinkArg as ReserveReleaseArgs).IsReleaseStrongInv);
                }
                else
                {
                    c.SetVariableValue("IsReleaseStrongReserve", false);
                }
            });

            // Returns the "ReleaseBackward" outcome.
            return result;
        }

        /// <summary>
        /// 选单前推
        /// </summary>
        /// <param name="releaseLinkArg"></param>
        /// <param name="option"></param>
        /// <returns></returns>
        public ReserveOperationResult OnReleaseForwardBySelBill(ReserveArgs<ReleaseRowInfo> releaseLinkArg, OperateOption option = null)
        {
            // Time point "ReleaseForwardBySelBill", with the same "CloseRows" and flag layout as
            // OnRelease.
            var result = this.DoReserveLink("ReleaseForwardBySelBill", option, (p, c) =>
            {
                //预设定变量类型
                p.Add("CloseRows", typeof(IEnumerable<ReleaseRowInfo>));
                p.Add("IsReleaseStrongReserve", typeof(bool));

                //实参赋值
                c.SetVariableValue("CloseRows", releaseLinkArg.SelectRows);
                // Same subtype test decides the strong-reserve flag.
                if (releaseLinkArg is ReserveReleaseArgs)
                {
                    c.SetVariableValue("IsReleaseStrongReserve", (releaseLinkArg as ReserveReleaseArgs).IsReleaseStrongInv);
                }
                else
                {
                    c.SetVariableValue("IsReleaseStrongReserve", false);
                }
            });

            // Returns the "ReleaseForwardBySelBill" outcome.
            return result;
        }

        /// <summary>
        /// OnGetDSBySelBill
        /// </summary>
        /// <param name="releaseLinkArg"></param>
        /// <param name="option"></param>
        /// <returns></returns>
        public ReserveOperationResult OnGetDSBySelBill(ReserveArgs<ReleaseRowInfo> releaseLinkArg, OperateOption option = null)
        {
            // Time point "GetDSBySelBill". It sets the same variables as OnRelease plus an extra
            // "IsSelBillGetDS" value.
            var result = this.DoReserveLink("GetDSBySelBill", option, (p, c) =>
            {
                //预设定变量类型
                p.Add("CloseRows", typeof(IEnumerable<ReleaseRowInfo>));
                p.Add("IsReleaseStrongReserve", typeof(bool));

                //实参赋值
                c.SetVariableValue("CloseRows", releaseLinkArg.SelectRows);
                if (releaseLinkArg is ReserveReleaseArgs)
                {
                    c.SetVariableValue("IsReleaseStrongReserve", (releaseLinkArg as ReserveReleaseArgs).IsReleaseStrongInv);
                }
                else
                {
                    c.SetVariableValue("IsReleaseStrongReserve", false);
                }

                // This value is set on the option only and has no entry in the type map p. Its
                // value is always true for this entry point.
                c.SetVariableValue("IsSelBillGetDS", true);//选单生成的标识
            });

            // Returns the "GetDSBySelBill" outcome.
            return result;
        }
        #endregion

        #region 预留引擎实现

        /// <summary>
        /// 处理预留引起的操作
        /// </summary>
        /// <param name="timePoint">时点</param>
        /// <param name="option">Option实参</param>
        /// <param name="setVariables">预设变量类型及Option实参赋值的委托</param>
        /// <returns>预留操作结果</returns>
        private ReserveOperationResult DoReserveLink(string timePoint, OperateOption option, Action<Dictionary<string, Type>, OperateOption> setVariables)
        {
            // 预设变量类型集合
            Dictionary<string, Type> per = new Dictionary<string, Type>();

            // 变量集合
            Dictionary<string, Type> def = new Dictionary<string, Type>();

            #region 统一变量
            // These four shared names are registered before setVariables runs, so a callback that
            // adds one of them again makes Add throw. The second map, def, stays empty and is
            // passed to the engine as given.
            per.Add("Context", typeof(Context));
            per.Add("Option", typeof(OperateOption));
            per.Add("EventProxy", typeof(ReserveLinkPlugInProxy));
            per.Add("ReserveOperationResult", typeof(ReserveOperationResult));
            // With no caller option, a fresh one is created. A caller-supplied option is changed
            // in place: the four shared values and the callback's values overwrite anything stored
            // under the same names.
            if (option == null)
            {
                option = OperateOption.Create();
            }
            option.SetVariableValue("Context", this.Context);
            // The option stores a reference to itself, so policies can reach it through the
            // "Option" variable.
            option.SetVariableValue("Option", option);
            // A new proxy is created on every call, so no proxy state carries over between events.
            option.SetVariableValue("EventProxy", new ReserveLinkPlugInProxy());
            // The result starts as successful. Any earlier result kept in a reused option under
            // this name is replaced here.
            option.SetVariableValue("ReserveOperationResult", new ReserveOperationResult() { IsSuccess = true });
            #endregion

            // 赋值
            if (setVariables != null)
            {
                // The callback adds variable types to per and the matching values to option. Both
                // must use the same names.
                setVariables(per, option);
            }

            //初始化策略集合
            if (_policyList == null)
            {
                // This runs before the policies are built from the list. The Select that follows
                // is lazy, so CreateConvertPolicy is called on each element only when the engine
                // enumerates the sequence.
                IniPolicyList();
            }

            // 根据策略集合构造实际的策略集合
            IEnumerable<IBusinessPolicy> policys = _policyList.Select(p => p.CreateConvertPolicy());
            //预留引擎
            var engine = new BusinessPolicyEngine(policys, timePoint, per, def);
            //执行预留操作引擎
            engine.Do(option);

            //获取返回值
            var result = option.GetVariableValue<ReserveOperationResult>("ReserveOperationResult", null);
            // GetVariableValue falls back to null when nothing is stored under the name. In that
            // case a fresh successful result is created instead of returning null.
            if (result == null)
            {
                // So a run whose policies removed or cleared the result variable reports IsSuccess
                // = true.
                result = new ReserveOperationResult() { IsSuccess = true };
            }

            // The caller gets either the object the policies worked on or this default. It is
            // never null.
            return result;
        }
        #endregion
    }
}
