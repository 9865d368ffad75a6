/*
 * Builds, once per service configuration and bill metadata, six reader delegates that pull supply
 * values (material, BOM, auxiliary property, plan tracking number, supply date and base-unit
 * supply quantity) out of a bill's head row and detail row. Each setter resolves its configured
 * field key against the metadata. It then decides, at construction time, which row the delegate
 * reads from, based on whether the field belongs to a detail entity, a sub-head entity or the
 * head. When the key resolves to no field, the delegate returns a fixed default instead, so
 * callers can invoke all six without null checks. Every call passes the head row and the current
 * detail row.
 */
using Kingdee.BOS.Core.Metadata.BusinessService;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using IxbeNo.MFG.App;
using System;
using System.Linq;

namespace IxbeNo.MFG.PLN.App.Core.AppBusinessService
{
    /// <summary>
    /// 在获取带出字段值时，事先获取值Handle
    /// </summary>
    class MapValueHandle
    {
        /// <summary>
        /// Field lookup and the choice of row happen here once, so each later delegate call is only
        /// a property read on an already-chosen row.
        /// </summary>
        public MapValueHandle(UpdateReserveLinkBusinessServiceMeta serviceConfig, Kingdee.BOS.Core.Metadata.BusinessInfo info)
        {
            // The setters are independent and each assigns only its own property, so their order
            // does not matter. All six must still run, because each delegate property has a
            // private setter and would otherwise stay null.
            SetMaterialHandle(serviceConfig, info);
            SetSupplyBomFieldHandle(serviceConfig, info);
            SetAuxpropFieldHandle(serviceConfig, info);
            SetMtoNoFieldHandle(serviceConfig, info);
            SetSupplyDateFieldHandle(serviceConfig, info);
            SetBaseSupplyQtyFieldHandle(serviceConfig, info);
        }

        /// <summary>
        /// 供应物料处理方法
        /// </summary>
        public Func<DynamicObject, DynamicObject, long> GetSupplyMaterialFieldValue { get; private set; }
        
        /// <summary>
        /// 供应物料BOM处理方法
        /// </summary>
        public Func<DynamicObject, DynamicObject, long> GetSupplyBomFieldValue { get; private set; }

        /// <summary>
        /// 供应物料辅助属性处理方法
        /// </summary>
        public Func<DynamicObject, DynamicObject, long> GetSupplyAuxpropFieldValue { get; private set; }

        /// <summary>
        /// 供应物料计划跟踪号处理方法
        /// </summary>
        public Func<DynamicObject, DynamicObject, string> GetSupplyMtoNoFieldValue { get; private set; }

        /// <summary>
        /// 供应物料供应时间处理方法
        /// </summary>
        public Func<DynamicObject, DynamicObject, DateTime?> GetSupplyDateFieldValue { get; private set; }

        /// <summary>
        /// 供应物料基本单位供应数量处理方法
        /// </summary>
        public Func<DynamicObject, DynamicObject, decimal> GetBaseSupplyQtyFieldValue { get; private set; }

        /// <summary>
        /// 供应物料基本单位供应数量处理方法
        /// </summary>
        /// <param name="serviceConfig"></param>
        /// <param name="info"></param>
        private void SetBaseSupplyQtyFieldHandle(UpdateReserveLinkBusinessServiceMeta serviceConfig, Kingdee.BOS.Core.Metadata.BusinessInfo info)
        {
            Field fld = info.GetField(serviceConfig.BaseSupplyQtyField);
            // A null result means the configured quantity field is not on this bill, and the
            // delegate then always reports zero.
            if(fld == null)
            {
                // This zero cannot be told apart from a real zero quantity read from a bill.
                GetBaseSupplyQtyFieldValue = (headRow, entryRow) => new decimal(0);
                return;
            }

            // The property is resolved from the field key together with its entity key, so it fits
            // the row object of that entity; it is captured by whichever delegate is chosen below.
            var dp = MFGBillFieldLinkUtil.GetFieldDynamicProperty(fld.Key, info, fld.EntityKey);

            // 判断字段是否是分录字段
            if (fld.Entity is EntryEntity)
            {
                // Convert.ToDecimal turns a stored 12.5 into 12.5m and a null into 0.
                GetBaseSupplyQtyFieldValue = (headRow, entryRow) => Convert.ToDecimal(dp.GetValueFast(entryRow));
            } 
            else if(fld.Entity is SubHeadEntity)
            {
                // 判断字段是否是单据体字段
                GetBaseSupplyQtyFieldValue = (headRow, entryRow) => {
                    decimal returnValue = new decimal(0);
                    // Sub-head data hangs off the head row as a collection named after the entity,
                    // so entryRow is ignored in this branch.
                    var subEntryRows = (DynamicObjectCollection)headRow[fld.Entity.EntryName];
                    if (subEntryRows != null)
                    {
                        // Only the first sub-head row counts: with rows holding 3 and 5 the result
                        // is 3.
                        returnValue = Convert.ToDecimal(dp.GetValueFast(subEntryRows.FirstOrDefault()));
                    }
                    
                    // A missing collection leaves the initial zero.
                    return returnValue;
                };
            }
            else 
            {
                // 如果是表头字段，则直接取表头的值
                GetBaseSupplyQtyFieldValue = (headRow, entryRow) => Convert.ToDecimal(dp.GetValueFast(headRow));
            }
        }

        /// <summary>
        /// 供应物料供应时间处理方法
        /// </summary>
        /// <param name="serviceConfig"></param>
        /// <param name="info"></param>
        private void SetSupplyDateFieldHandle(UpdateReserveLinkBusinessServiceMeta serviceConfig, Kingdee.BOS.Core.Metadata.BusinessInfo info)
        {
            // 供应时间
            Field fld = info.GetField(serviceConfig.SupplyDateField);
            if(fld == null)
            {
                // With no date field configured, today's date is used with the time part cut off,
                // so a call at 15:40 yields midnight of the same day.
                GetSupplyDateFieldValue = (headRow, entryRow) => System.DateTime.Now.Date;
                return;
            }

            // The reader below separates detail rows, sub-header rows and header rows, so each
            // date field is read from the row of its own entity.
            DynamicProperty dp = MFGBillFieldLinkUtil.GetFieldDynamicProperty(fld.Key, info, fld.EntityKey);

            // 判断字段是否是分录字段
            if (fld.Entity is EntryEntity)
            {
                // 如果是分录字段，则直接取分录的值
                GetSupplyDateFieldValue = (headRow, entryRow) => (DateTime?)dp.GetValueFast(entryRow);
            }
            else if (fld.Entity is SubHeadEntity)
            {
                // 单据子表头字段，取子表头第一行的值
                GetSupplyDateFieldValue = (headRow, entryRow) => {
                    // Same sub-head lookup as the quantity reader, but a missing or empty
                    // collection gives null here rather than a default value.
                    var subEntryRows = (DynamicObjectCollection)headRow[fld.Entity.EntryName];
                    DynamicObject subRow = subEntryRows == null ? null : subEntryRows.FirstOrDefault();
                    // The nullable cast lets a stored null come back as null instead of failing to
                    // unbox.
                    return subRow == null ? null : (DateTime?)dp.GetValueFast(subRow);
                };
            }
            else
            {
                // 如果是表头字段，则直接取表头的值
                GetSupplyDateFieldValue = (headRow, entryRow) => (DateTime?)dp.GetValueFast(headRow);
            }
        }

        /// <summary>
        /// 供应物料计划跟踪号
        /// </summary>
        /// <param name="serviceConfig"></param>
        /// <param name="info"></param>
        private void SetMtoNoFieldHandle(UpdateReserveLinkBusinessServiceMeta serviceConfig, Kingdee.BOS.Core.Metadata.BusinessInfo info)
        {
            // 供应计划跟踪号
            Field fld = info.GetField(serviceConfig.SupplyMtoNoField);
            if (fld == null)
            {
                // Empty string rather than null, so callers comparing tracking numbers need no
                // null check.
                GetSupplyMtoNoFieldValue = (headRow, entryRow) => string.Empty;
                return;
            }

            // Unlike the quantity and date readers there is no sub-head branch: any non-detail
            // field, including one on a sub-head entity, is read from the head row.
            DynamicProperty dp = MFGBillFieldLinkUtil.GetFieldDynamicProperty(fld.Key, info, fld.EntityKey);
            // 判断字段是否是分录字段
            if (fld.Entity is EntryEntity)
            {
                GetSupplyMtoNoFieldValue = (headRow, entryRow) => {
                    string value = (string)dp.GetValueFast(entryRow);
                    // Whitespace-only values such as "  " also become empty, so blank and missing
                    // tracking numbers compare equal; other values are returned untrimmed.
                    if (string.IsNullOrWhiteSpace(value))
                        value = string.Empty;
                    return value;
                };
            }
            else
            {
                // 如果是表头字段，则直接取表头的值
                GetSupplyMtoNoFieldValue = (headRow, entryRow) =>
                {
                    // Head-row variant with the same blank-to-empty rule as the detail branch.
                    string value = (string)dp.GetValueFast(headRow);
                    if (string.IsNullOrWhiteSpace(value))
                        value = string.Empty;
                    return value;
                };
            }
        }

        /// <summary>
        /// 供应物料辅助属性
        /// </summary>
        /// <param name="serviceConfig"></param>
        /// <param name="info"></param>
        private void SetAuxpropFieldHandle(UpdateReserveLinkBusinessServiceMeta serviceConfig, Kingdee.BOS.Core.Metadata.BusinessInfo info)
        {
            // 供应辅助属性
            var fld = (RelatedFlexGroupField)info.GetField(serviceConfig.SupplyAuxpropField);
            // The cast above requires the configured field to be a RelatedFlexGroupField or
            // absent; a field of another type makes construction throw InvalidCastException.
            if (fld == null)
            {
                // Zero stands for no auxiliary property.
                GetSupplyAuxpropFieldValue = (headRow, entryRow) => 0;
                return;
            }

            // The reference-id property is read instead of the related object, which is why the
            // delegate returns a long.
            var dp = fld.RefIDDynamicProperty;


            // 判断字段是否是分录字段
            if (fld.Entity is EntryEntity)
            {
                // As with the tracking number, sub-head fields are not special-cased and fall to
                // the head-row branch.
                GetSupplyAuxpropFieldValue = (headRow, entryRow) => (long)dp.GetValueFast(entryRow);
            }
            else
            {
                // 如果是表头字段，则直接取表头的值
                GetSupplyAuxpropFieldValue = (headRow, entryRow) => (long)dp.GetValueFast(headRow);
            }
        }

        /// <summary>
        /// 供应物料Bom处理方法
        /// </summary>
        /// <param name="serviceConfig"></param>
        /// <param name="info"></param>
        private void SetSupplyBomFieldHandle(UpdateReserveLinkBusinessServiceMeta serviceConfig, Kingdee.BOS.Core.Metadata.BusinessInfo info)
        {
            // 供应BOM
            var fld = (BaseDataField)info.GetField(serviceConfig.SupplyBomField);
            // The BaseDataField cast means a configured field of another type throws during
            // construction rather than on first read.
            if (fld == null)
            {
                // Zero stands for no BOM.
                GetSupplyBomFieldValue = (headRow, entryRow) => 0;
                return;
            }

            // Only the referenced BOM's id is read, not the BOM object itself.
            var dp = fld.RefIDDynamicProperty;
            
            // 判断字段是否是分录字段
            if (fld.Entity is EntryEntity)
            {
                // Detail-level BOM fields give each detail row its own value; a head-level field
                // gives every row of the bill the same id.
                GetSupplyBomFieldValue = (headRow, entryRow) => (long)dp.GetValueFast(entryRow);
            }
            else
            {
                // 如果是表头字段，则直接取表头的值
                GetSupplyBomFieldValue = (headRow, entryRow) => (long)dp.GetValueFast(headRow);
            }
        }

        /// <summary>
        /// 供应物料处理方法
        /// </summary>
        /// <param name="serviceConfig"></param>
        /// <param name="info"></param>
        private void SetMaterialHandle(UpdateReserveLinkBusinessServiceMeta serviceConfig, Kingdee.BOS.Core.Metadata.BusinessInfo info)
        {
            // 供应物料
            var fld = (BaseDataField)info.GetField(serviceConfig.SupplyMaterialField);
            // Same precondition as the BOM reader: the configured material field must be a
            // BaseDataField or absent.
            if (fld == null)
            {
                // Zero stands for no material.
                GetSupplyMaterialFieldValue = (headRow, entryRow) => 0;
                return;
            }

            // The id property of the material reference is captured once and reused on every call.
            var dp = fld.RefIDDynamicProperty;

            // 判断字段是否是分录字段
            if (fld.Entity is EntryEntity)
            {
                // Reads the current detail row, so two detail rows with different materials return
                // different ids from one delegate.
                GetSupplyMaterialFieldValue = (headRow, entryRow) => (long)dp.GetValueFast(entryRow);
            }
            else
            {
                // 如果是表头字段，则直接取表头的值
                GetSupplyMaterialFieldValue = (headRow, entryRow) => (long)dp.GetValueFast(headRow);
            }
        }
    }
}
