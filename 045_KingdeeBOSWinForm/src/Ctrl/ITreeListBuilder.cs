/*
 * Declares contracts for filling a TreeList from metadata designer models; the extended form fills
 * one tree from several models, with optional entity and field predicates.
 */
using DevExpress.XtraTreeList;
using Kingdee.BOS.Core.Designer;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using System;

namespace Kingdee.BOS.WinForm.Ctrl
{

    public interface ITreeListBuilder
    {
        void FillTreeList(TreeList treeList, IMetaDataDesignerModel model);

        /// <summary>
        /// This returns a predicate rather than a bool, so a caller can fetch it once and test many
        /// items.
        /// </summary>
        Func<T, bool> IsVisible<T>();

        Func<T, bool> IsEnabled<T>();

    }

    public interface ITreeListBuilderEx : ITreeListBuilder
    {
        void FillTreeListWithMultiModel(TreeList treeList, IMetaDataDesignerModel[] models,
            Func<Entity, bool> entityPredicate = null,
            Func<Field, bool> fieldPredicate = null);
    }
}
