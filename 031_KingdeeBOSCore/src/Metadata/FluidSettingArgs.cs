using System;
using Kingdee.BOS.JSON;

namespace Kingdee.BOS.Core.Metadata
{
    /// <summary>
    /// 页面样式查询条件
    /// </summary>
    [Serializable]
    public class FluidSettingArgs
    {
        /// <summary>
        /// These fields start as a single space, and the setters turn null or blank values into a
        /// space, so lookups never see null or "".
        /// </summary>
        private string _TargetLayoutId = " ";
        private string _RefrenceFormId = " ";
        private string _CustomKey = " ";

        /// <summary>
        /// constructer
        /// </summary>
        public FluidSettingArgs()
        {
            // These calls repeat the field defaults through the setters, so the space rule holds
            // from construction on.
            CustomKey = " ";
            TargetLayoutId = " ";
            RefrenceFormId = " ";
        }

        /// <summary>
        /// 目标参照类型Id，参照需查询布局的视图类型Id
        /// </summary>
        public string TargetFormId { get; set; }

        /// <summary>
        /// 获取参数字体的样式参数（以单据样式为准）
        /// </summary>
        public string TargetLayoutId
        {
            get
            {
                return this._TargetLayoutId;
            }
            set
            {
                if (string.IsNullOrWhiteSpace(value))
                {
                    this._TargetLayoutId = " ";
                    return;
                }
                this._TargetLayoutId = value;
            }
        }

        /// <summary>
        /// 业务类型
        /// </summary>
        public string BizType { get; set; }

        /// <summary>
        /// 是否仅包含指定的用户(默认false ，管理员编辑的是默认的样式，这时候不用传用户Id；)
        /// /当前读取是仅传入 ApplyTo 节点+userId 的个性化样式，和 默认的两个数据，其他忽略。管理员编辑时
        /// </summary>
        public bool CurrentUserOnly { get; set; }


        /// <summary>
        /// 自定义键主要是自定义用
        /// </summary>
        public string CustomKey
        {
            get
            {
                return this._CustomKey;
            }
            set
            {
                if (string.IsNullOrWhiteSpace(value))
                {
                    this._CustomKey = " ";
                    return;
                }
                this._CustomKey = value;
            }
        }

        /// <summary>
        /// 当前适用的节点
        /// </summary>
        public FluidSettingApplyTo ApplyTo { get; set; }

        /// <summary>
        /// 当是CurrentUserOnly为true 且应用节点为默认时候需要传入userId 默认为0
        /// </summary>
        public int CreatorId { get; set; }


        /// <summary>
        /// 参照来源类型ID（通过特性控制，当前没有特性则参照传输 TargetFormId）
        /// </summary>
        public string RefrenceFormId
        {
            get
            {
                return this._RefrenceFormId;
            }
            set
            {
                if (string.IsNullOrWhiteSpace(value))
                {
                    this._RefrenceFormId = " ";
                    return;
                }
                this._RefrenceFormId = value;

            }
        }

        /// <summary>
        /// The need to show config result
        /// </summary>
        public bool IsShowConfig { get; set; }
    }

    /// <summary>
    /// 构建样式查询参数条件
    /// </summary>
    [Serializable]
    public class FluidFormArgs
    {
        /// <summary>
        /// default constructer
        /// </summary>
        public FluidFormArgs()
        {

        }

        /// <summary>
        /// constructer  with params
        /// </summary>
        /// <param name="formId">formId</param>
        /// <param name="seqStart">seqStart</param>
        public FluidFormArgs(string formId, int seqStart = 0)
        {
            TargetFormId = formId;
            // seqStart defaults to 0; the property comment gives -10 for bills and 9 for lists.
            SeqStart = seqStart;
        }

        /// <summary>
        /// 样式序号开始 -开始序号目前控制仅基础数据类型正常显示（当前是单据用-10 列表用9/其他暂时没用）
        /// </summary>
        public int SeqStart { get; set; }

        /// <summary>
        /// 多语言Id,没有传入 已执行线程语言为准
        /// </summary>
        public int LocaleId { get; set; }

        /// <summary>
        /// 目标类型
        /// </summary>
        public string TargetFormId { get; set; }
    }
}
