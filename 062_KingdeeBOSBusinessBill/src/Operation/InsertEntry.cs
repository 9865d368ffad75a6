/*
 * Inserts one new row into an entry grid at the focused position and refreshes the parts of the
 * view that depend on it. ExecuteOperation clamps the focus index to the existing rows. It blocks
 * insertion into a sub-entry whose parent has no current row. After creating the row, it refreshes
 * each child sub-entry. It then calls UpdateEntityProxyFields, which refreshes proxy fields tied
 * to the entity's fields or to its sequence field.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;

namespace Kingdee.BOS.Business.Bill.Operation
{
    /// <summary>
    /// 插入操作
    /// </summary>
    [System.ComponentModel.Description("插入分录行工具")]
    public class InsertEntry : AbstractEntryOperation
    {
        public override IFormOperation GetNewInstance()
        {
            return new InsertEntry();
        }

        /// <summary>
        /// 重新排序分录行
        /// </summary>
        private void ReSortEntryRow(Entity entity)
        {
            // Renumbers Seq from 1 in collection order, so three rows get 1, 2 and 3. It returns
            // early on a null or empty collection, or when the first row's type has no Seq
            // property.
            DynamicObjectCollection rows = this.View.Model.GetEntityDataObject(entity);
            DynamicObject row = null;
            if (rows != null)
            {
                int iRowCount = rows.Count();
                if (iRowCount == 0)
                {
                    return;
                }
                row = rows[0];
                if (!row.DynamicObjectType.Properties.ContainsKey("Seq"))
                {
                    return;
                }
                for (int iIndex = 0; iIndex < iRowCount; iIndex++)
                {
                    row = rows[iIndex];
                    row["Seq"] = iIndex + 1;
                }

            }
        }

        protected override bool ExecuteOperation()
        {
            try
            {
                int iCurrentFouccsRowIndex = 0;
                iCurrentFouccsRowIndex = this.View.GetControl<EntryGrid>(OperationObjectKey).GetFocusRowIndex();

                EntryEntity entryEntity = this.View.BusinessInfo.GetEntity(OperationObjectKey) as EntryEntity;

                // A focus index past the end is pulled back to the last row: with 4 rows and focus
                // 7, the row is created at index 3. An empty collection gives 0, and a focus of 0
                // or less is left unchanged.
                if (iCurrentFouccsRowIndex > 0)
                {
                    DynamicObjectCollection entityData = this.View.Model.GetEntityDataObject(entryEntity);
                    if (entityData != null && iCurrentFouccsRowIndex >= entityData.Count)
                    {
                        iCurrentFouccsRowIndex = entityData.Count == 0 ? 0 : entityData.Count - 1;
                    }
                }
                if (entryEntity is SubEntryEntity)
                {
                    // A value of -1 means the parent entry has no current row, so the insert is
                    // refused with an error.
                    int entryRowIndex = this.View.Model.GetEntryCurrentRowIndex(((SubEntryEntity)entryEntity).ParentEntityKey);
                    if (entryRowIndex == -1)
                    {
                        this.View.ShowErrMessage(ResManager.LoadKDString("子单据体所属的父单据体没有数据，无法插入行!", "002012030027228", SubSystemType.BASE));
                        return false;
                    }
                }
                this.View.Model.CreateNewEntryRow(entryEntity, iCurrentFouccsRowIndex);
                // Each child sub-entry's view is refreshed after the new row exists.
                foreach (SubEntryEntity childEntity in entryEntity.ChildEntitys)
                {
                    this.View.UpdateView(childEntity.Key);
                }

                UpdateEntityProxyFields(entryEntity);

                EntryGrid entryGrid = this.View.GetControl<EntryGrid>(OperationObjectKey);
                entryGrid.SetFilterString("");
                // Default focus is set to the same index the row was created at.
                entryGrid.SetDefaultFocusRowIndex(iCurrentFouccsRowIndex);
                return true;

            }
            catch (Exception ex)
            {
                this.View.ShowMessage(ex.Message);
                return false;
            }

        }

        /// <summary>
        /// Refreshes every ProxyField listed as a child of one of the entity's fields. It then
        /// refreshes any form field whose ControlFieldKey matches "entityKey.seqKey", ignoring
        /// case; an entity FEntity with sequence field FSeq gives "FEntity.FSeq".
        /// </summary>
        private void UpdateEntityProxyFields(Entity entity)
        {
            foreach (Field field in entity.Fields)
            {
                IEnumerable<Field> proxyFields = field.ChildrenFields.Where(p => p is ProxyField);
                foreach (ProxyField p in proxyFields)
                {
                    this.View.UpdateView(p.Key);
                }
            }

            string proxySeqKey = entity.Key + "." + entity.SeqFieldKey;
            List<Field> seqProxyFields = this.View.BusinessInfo.GetFieldList().Where(
                o => o.ControlFieldKey.EqualsIgnoreCase(proxySeqKey)).ToList();
            foreach (Field seqProxyField in seqProxyFields)
            {
                this.View.UpdateView(seqProxyField.Key);
            }
        }

    }


}
