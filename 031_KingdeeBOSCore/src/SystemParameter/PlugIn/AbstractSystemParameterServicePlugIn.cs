using System;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.SystemParameter.PlugIn.Args;

namespace Kingdee.BOS.Core.SystemParameter.PlugIn
{
  /// <summary>
  /// 抽象服务插件
  /// </summary>
  public abstract class AbstractSystemParameterServicePlugIn : ISystemParameterServicePlugIn
  {
    #region 公共
    /// <summary>
    /// 业务对象信息
    /// </summary>
    public BusinessInfo BusinessInfo { get; private set; }

    /// <summary>
    /// 单据体
    /// </summary>
    public DynamicObject[] DynamicObjects { get; set; }

    /// <summary>
    /// 设置上下文
    /// </summary>
    /// <param name="ctx"></param>
    /// <param name="businessInfo"></param>
    /// <param name="modelType"></param>
    public void SetContext(Context ctx, BusinessInfo businessInfo, Type modelType)
    {
      // The model type is stored but not read anywhere in this class.
      this.BusinessInfo = businessInfo;
      this.Context = ctx;
      this._modelType = modelType;
    }

    private Type _modelType;
    #endregion

    /// <summary>
    /// 上下文
    /// </summary>
    public Context Context { get; set; }

    #region 模型相关

    /// <summary>
    /// 获取单据模型
    /// </summary>
    public IDynamicFormModel GetModel(DynamicObject obj)
    {
      // Always returns null, whatever object is passed in.
      return null;
    }

    #endregion


    #region 校验事件

    /// <summary>
    /// 校验界面处理前（初始化校验处理器）
    /// </summary>
    /// <param name="e"></param>
    public virtual void BeforeVerify(BeforeVerifyEventArgs e)
    {

    }

    /// <summary>
    /// 校验方法
    /// </summary>
    /// <param name="e"></param>
    public virtual void Verify(VerifyEventArgs e)
    {

    }

    #endregion

    #region 保存事件

    /// <summary>
    /// 保存前
    /// </summary>
    /// <param name="e"></param>
    public virtual void BeforeSave(BeforeSaveEventArgs e)
    {

    }

    /// <summary>
    /// 保存失败
    /// </summary>
    /// <param name="e"></param>
    public virtual void SaveBillFailed(SaveBillFailedEventArgs e)
    {

    }

    /// <summary>
    /// 保存后
    /// </summary>
    /// <param name="e"></param>
    public virtual void AfterSave(AfterSaveEventArgs e)
    {
      
    }
    #endregion
  }
}
