/*
 * Renders a watermark container whose image follows the value of one form field. Each
 * StatusWaterMark pairs a status value with an image key. At binding time the field named by
 * ControlKey is read from the view's model and the matching image key is chosen. The JSON's
 * SourceUrl is then set either to a user-configured image or to a localized file path under a
 * fixed folder.
 */
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata.StatusElement;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;

namespace Kingdee.BOS.Core.Metadata.ControlElement
{
    /// <summary>
    /// 水印容器类
    /// </summary>
    [Serializable]
    public class WaterMarkAppearance : ContainerAppearance
    {
        #region 构造函数
        public WaterMarkAppearance()
            : this("")
        {
        }

        private List<StatusWaterMark> _waterMarks = new List<StatusWaterMark>();

        public WaterMarkAppearance(string key)
            : base(key)
        {
            this.ElementType = Kingdee.BOS.Core.Metadata.ElementMetadata.ElementType.ELEMENTTYPE_WATERMARK;
        }
        #endregion

        #region 属性

        /// <summary>
        /// 控件类型
        /// </summary>
        [SimpleProperty]
        [DefaultValue(Kingdee.BOS.Core.Metadata.ElementMetadata.ElementType.ELEMENTTYPE_WATERMARK)]
        public override int ElementType { get => base.ElementType; set => base.ElementType = value; }

        /// <summary>
        /// 界面初始化生成控件
        /// </summary>
        /// <returns> JSONObject</returns>
        public override JSONObject CreateControl() {
            // Keeps the container JSON and only sets the client control type.
            var jsonObject = base.CreateControl();
            jsonObject.Put("xtype", "kdwatermark");
            return jsonObject;
        }

        /// <summary>
        /// 单据头字段为水印
        /// </summary>
        [CollectionProperty(typeof(StatusWaterMark))]
        public List<StatusWaterMark> WaterMarks { get => _waterMarks; set => _waterMarks = value; }
        #endregion

        #region 方法
        private const string imgPath = @"./images/biz/default/Common/WaterMarks/";

        /// <summary>
        /// 将绑定值加载到界面
        /// </summary>
        /// <param name="view">控件所在表单视图</param>
        /// <returns>JSONObject</returns>
        public override JSONObject GetBindStateCore(IDynamicFormView view)
        {
            JSONObject jsonObj = base.GetBindStateCore(view);

            string imgFileName = string.Empty;
            string fieldValue = string.Empty;
            if (!string.IsNullOrWhiteSpace(this.ControlKey))
            {
                // fieldValue stays empty when ControlKey is blank, so only a watermark whose
                // StatusValue is the empty string can match.
                fieldValue = view.Model.GetValue(this.ControlKey).ToString();
            }

            // The loop does not stop at a match, so the last entry with an equal StatusValue wins;
            // string == compares ordinally and with case.
            foreach (var item in WaterMarks) {

                if (item.StatusValue == fieldValue) {

                    imgFileName = item.ImageKey;
                }
            }

            // 加载用户水印配置
            var waterMarkSetting = view.LoadWaterMarkSetting();
            if (waterMarkSetting != null && waterMarkSetting.Any()) {
                // Takes the first setting row whose FImageKey matches the chosen key without
                // regard to case and whose FLocaleId text equals the user's LCID.
                var img = waterMarkSetting.FirstOrDefault(col =>
                    StringUtils.EqualsIgnoreCase(imgFileName, ObjectUtils.GetString(col["FImageKey"])) && col["FLocaleId"].ToString().Equals(view.Context.UserLocale.LCID.ToString()));
                if (img != null)
                {
                    var pic = img["FImage"] as byte[];
                    if (pic != null && pic.Length > 0)
                    {
                        // The byte array itself goes into SourceUrl and the method returns here,
                        // skipping the file path.
                        jsonObj.Put("SourceUrl", img["FImage"]);
                        return jsonObj;
                    }
                }
            }
                                
            // For image key "Draft" and LCID 2052 the name becomes "Draft_2052.png" and SourceUrl
            // is the folder followed by it. With no match the name stays empty and SourceUrl is
            // just the folder path.
            if (!string.IsNullOrWhiteSpace(imgFileName)) {
                //加语言后缀
                imgFileName = $"{imgFileName}_{view.Context.UserLocale.LCID}.png";
            }

            jsonObj.Put("SourceUrl", $"{imgPath}{imgFileName}");
            return jsonObj;
        }
        #endregion


    }
}
