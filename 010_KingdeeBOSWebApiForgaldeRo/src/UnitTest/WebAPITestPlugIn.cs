/*
 * Provides a unit test plug-in that deserializes a WebAPITestCollection through
 * WebAPITestDcxmlBinder, runs each case, and asserts its result with IsTrue, using the case's
 * ErrorMessage as the failure text. Subclasses pick the source by overriding WebAPITestFilePath or
 * WebAPITestData, and a non-empty file path wins over the string. CustomWebAPITestPlugin points at
 * a fixed file name and leaves the string source at its base value.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core.DynamicForm.PlugIn.UnitTest;
using Kingdee.BOS.Core.Metadata.ControlElement;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Serialization;
using Kingdee.BOS.Util;
using Kingdee.BOS.WebApi.ForgaldeRo;
using System;
using System.ComponentModel;

namespace Kingdee.BOS.WebApi.ForgaldeRo.UnitTest
{
    /// <summary>
    /// WebAPI测试方案抽象子类
    /// </summary>
    public abstract class WebAPITestPlugIn : AbstractUnitTestPlugIn
    {

        /// <summary>
        /// 返回WebAPI测试设计文件路径
        /// 设计文件路径格式参考:WebAPITest.xml文件
        /// WebAPITestFilePath
        /// 优先级高于WebAPITestData
        /// </summary>
        public virtual string WebAPITestFilePath
        {
            get
            {
                return null;
            }
        }

        /// <summary>
        /// 返回WebAPI设计xml字符
        /// 格式参考:WebAPITest.xml文件
        /// 优先级低于WebAPITestFilePath
        /// </summary>
        public virtual string WebAPITestData
        {
            get
            {
                return null;
            }
        }

        /// <summary>
        /// 测试WebAPI操作
        /// </summary>
        [TestMethodAttribute]
        [DisplayName("测试WebAPI操作")]
        public virtual void InvokeWebAPITest()
        {
            WebAPITestCollection testCollection = null;
            DcxmlBinder binder = new WebAPITestDcxmlBinder();
            DcxmlSerializer serializer = new DcxmlSerializer(binder);
            if (this.WebAPITestFilePath != null && this.WebAPITestFilePath != string.Empty)
            {
                //文件路径优先
                string filePath = AppDomain.CurrentDomain.BaseDirectory + "Bin" + (this.WebAPITestFilePath.StartsWith("\\") ? this.WebAPITestFilePath : ("\\" + this.WebAPITestFilePath));
                testCollection = (WebAPITestCollection)serializer.Deserialize(filePath, null);
            }
            else if (this.WebAPITestData != null && this.WebAPITestData != string.Empty)
            {
                //设计xml第二优先
                testCollection = (WebAPITestCollection)serializer.DeserializeFromString(this.WebAPITestData, null);
            }
            else
            {
                // With neither source set, the test aborts before any case runs.
                throw new ApplicationException(ResManager.LoadKDString("未配置测试数据。", "0022915000003769", SubSystemType.BD));
            }
            // Cases run in their listed order. ErrorMessage is read after Test, so it includes any
            // detail the failing call recorded.
            foreach (WebAPITest webAPITest in testCollection.InvokeList)
            {
                //执行单个webapi测试
                bool result = webAPITest.Test(this.View.Context);
                //判断测试结果
                this.IsTrue(result, webAPITest.ErrorMessage);
            }
        }
    }
        /// <summary>
    /// 自定义WebApi测试方案
    /// </summary>
    public class CustomWebAPITestPlugin : WebAPITestPlugIn
    {
        /// <summary>
        /// 返回WebAPI测试设计xml字符
        /// 格式参考:WebAPITest.xml文件
        /// 优先级低于WebAPITestFilePath
        /// </summary>
        public override string WebAPITestData
        {
            get
            {
                return base.WebAPITestData;
            }
        }

        /// <summary>
        /// 返回WebAPI测试设计文件路径
        /// 设计文件路径格式参考:WebAPITest.xml文件
        /// WebAPITestFilePath
        /// 优先级高于WebAPITestData
        /// </summary>
        public override string WebAPITestFilePath
        {
            get
            {
                // Relative to the Bin folder; InvokeWebAPITest adds the separating backslash.
                return "WebAPITest_BOS.xml";
            }
        }

    }
}
