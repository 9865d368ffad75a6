/*
 * Describes a signature control built on the picture control. It starts with element type 1090199?
 * no: element type 90199 and the image key "signature", and it adds a kdsign entry to the
 * picture's control JSON. SignCallBack takes the result returned by the signing form. It shows the
 * new image on the control and stores the image path and image data in the view session under keys
 * made from the control Key.
 */
using System;
using System.ComponentModel;
using System.Text;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;

namespace Kingdee.BOS.Core.Metadata.ControlElement
{
    /// <summary>
    /// 签名控件
    /// </summary>
    [Serializable]
    public class SignAppearance : PictureAppearance
    {
        /// <summary>
        /// 签名的默认图片
        /// </summary>
        private string _defaultImageKey = "signature";

        public SignAppearance():this("")
        { }

        public SignAppearance(string key):base(key)
        {
            this.ElementType = 90199;
            this.DisabledPostBack = false;
            // With this default key, the picture's CreateControl always sends ImageKey and its
            // base path for a new signature control.
            this.ImageKey = this._defaultImageKey;
        }

        /// <summary>
        /// 元素类型
        /// </summary>
        [SimpleProperty, DefaultValue(90199)]
        public override int ElementType
        {
            get => base.ElementType;
            set => base.ElementType = value;
        }

        public override JSONObject CreateControl()
        {
            JSONObject controlJSON = base.CreateControl();
            // The key is xxtype, not xtype, so the kdpicture xtype from the picture control stays
            // in place and kdsign is sent as a separate entry.
            controlJSON.Put("xxtype", "kdsign");
            return controlJSON;
        }

        /// <summary>
        /// The base bind state is returned unchanged.
        /// </summary>
        public override JSONObject GetBindStateCore(IDynamicFormView view)
        {
            JSONObject bindStateJSON = base.GetBindStateCore(view);
            return bindStateJSON;
        }

        /// <summary>
        /// Nothing happens unless ReturnData is a JSONObject. The image data entry in the session
        /// is cleared first, so an empty result leaves no data from an earlier signature.
        /// </summary>
        public void SignCallBack(IDynamicFormView view, FormResult formResult)
        {
            //签名回调
            if(formResult != null && formResult.ReturnData != null && formResult.ReturnData is JSONObject)
            {
                view.Session[this.Key + "_signImageData"] = string.Empty;
                JSONObject result = formResult.ReturnData as JSONObject;
                string newImagePath = result.GetString("signImagePath");
                if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(newImagePath))
                {
                    //空的则默认
                    newImagePath = this._defaultImageKey;
                }
                else
                {
                    // A path that is not empty gets the "../" prefix, so "upload/a.png" becomes
                    // "../upload/a.png". Only then is the image data saved as well.
                    newImagePath = "../" +  newImagePath;
                    view.Session[this.Key + "_signImageData"] = result.GetString("signImageData");
                }
                Control control = view.GetControl(this.Key);
                control.SetValue(newImagePath);
                view.UpdateView(this.Key);
                // The path is saved after the view update, and it is the default key when the
                // result had no path.
                view.Session[this.Key + "_signImagePath"] = newImagePath;

            }
        }
    }
}
