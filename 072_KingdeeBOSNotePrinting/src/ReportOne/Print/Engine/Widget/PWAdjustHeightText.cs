/*
 * Outputs a text widget that can grow up to a set maximum height and carry text that does not fit
 * over to the next output. Executing chooses the text in priority order: first the context's blank
 * display text, then any leftover text stored in the context from the previous pass, then the
 * bound datasource value or the widget's own value run through a formula. It then clears the
 * leftover in the context. When height adjusting is on, it asks AdjustHeightRenderer where to cut
 * the text, resizes the output rectangle to the used height, and stores the text after the cut
 * back in the context as the new leftover.
 */
using System;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Common;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Engine.Widget.Datagrid.Context;
using Kingdee.BOS.Util;
using System.Drawing;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Utils;
using System.Text.RegularExpressions;
using Kingdee.BOS.Resource;

namespace Kingdee.BOS.NotePrinting.ReportOne.Print.Engine.Widget
{
    class PWAdjustHeightText : PWText, IAdjustHeightSupport
    {
        internal const string MarkThrowAway = "ThrowAway";

        private static readonly String PropKey_Remain = "Remain";
        /// <summary>
        /// Key under which the leftover text is stored in the context's extension properties.
        /// </summary>
        private static readonly String PropKey_RemainText = "RemainText";

        /// <summary>
        /// AdjustHeightText 是否调整高度
        /// </summary>
        private bool adjustHeight = false;
        /// <summary>
        /// AdjustHeightText 调整的最大高度
        /// </summary>
        private int maxHeight;
        /// <summary>
        /// AdjustHeightText 是否有剩余的内容未输出
        /// </summary>
        private bool contentRemain = false;

        /// <summary>
        /// 设置AdjustHeightText  是否调整文字高度
        /// </summary>
        /// <param name="isAdjustHeight">是否调整文字高度 true 调整 false 不调整</param>
        public void setAdjustHeight(bool isAdjustHeight)
        {
            this.adjustHeight = isAdjustHeight;
        }

        /// <summary>
        /// AdjustHeightText  是否调整文字高度
        /// </summary>
        /// <returns>是否调整文字高度 true 调整 false 不调整</returns>
        public bool isAdjustHeight()
        {
            return this.adjustHeight;
        }

        /// <summary>
        /// 设置AdjustHeightText 文字最大高度
        /// </summary>
        /// <param name="height">AdjustHeightText 文字高度</param>
        public void setMaxHeightToAdjust(int height)
        {
            this.maxHeight = height;
        }

        /// <summary>
        /// 获取AdjustHeightText 文字高度
        /// </summary>
        /// <returns>AdjustHeightText 文字高度</returns>
        public int getMaxHeightToAdjust()
        {
            return this.maxHeight;
        }

        /// <summary>
        /// 设置AdjustHeightText  是否有剩余的内容未输出
        /// </summary>
        /// <param name="isRemain"></param>
        public void setRemainContent(bool isRemain)
        {
            this.contentRemain = isRemain;
        }

        /// <summary>
        /// 是否有剩余的内容未输出
        /// </summary>
        /// <returns>AdjustHeightText 是否有剩余的内容未输出 true 是 false 否 </returns>
        public bool isRemainContent()
        {
            return this.contentRemain;
        }

        #region WinForm item-setting-panel

        /// <summary>
        /// This method does nothing, and the getter below always returns false.
        /// </summary>
        public void SetPictureNotAdjustHeight(bool result)
        {
        }
        public bool GetPicturNotAdjustHeight()
        {
            return false;
        }

        #endregion WinForm item-setting-panel

        /// <summary>
        /// 执行
        /// </summary>
        /// <param name="helper">执行参数</param>
        /// <param name="outputWidget">输出</param>
        protected override void Executing(IWidgetExecuteHelper helper, IPrintWidget outputWidget)
        {
            // Output widgets of any other type are skipped entirely, so the leftover state in the
            // context is not touched either.
            PWAdjustHeightText outputAdjustText = outputWidget as PWAdjustHeightText;
            if (null == outputAdjustText)
            {
                return;
            }
            ExecuteContext context = outputWidget.GetContext();
            if (null != context && !ObjectUtils.IsNullOrEmptyOrWhiteSpace(context.GetBlankDisplayText()))
            {
                SetBlankDisplayText(helper, outputAdjustText, context.GetBlankDisplayText());
            }
            else if (this.GetContextPropRemain())
            {
                // Leftover from the previous pass is output as is, with no datasource read,
                // formula or formatting.
                outputAdjustText.setOutputText(GetContextPropRemainText());
            }
            else
            {
                Object value = null;
                // An empty or whitespace datasource counts as unbound, and the widget's original
                // value is used instead.
                bool noBind = ObjectUtils.IsNullOrEmptyOrWhiteSpace(this.getDatasource());
                if (noBind)
                {
                    value = outputAdjustText.getOriValue();
                }
                else
                {
                    value = GetDataSourceVal(helper, outputAdjustText);
                }
                if (null != value)
                {
                    object calval = null;
                    if (noBind)
                    {
                        // Only unbound widgets go through the formula; a bound value always goes
                        // straight to formatting.
                        calval = GetFormulaResult(helper, outputAdjustText, value);
                    }
                    if (null == calval)
                    {
                        outputAdjustText.setOutputValue(value);
                        try
                        {
                            outputAdjustText.formatOutput();
                        }
                        catch (Exception ex)
                        {
                            // A formatting failure is rethrown with a localized prefix followed by
                            // the original message.
                            throw new Exception(ResManager.LoadKDString("请检测文本字段的格式是否正确,错误信息为:", "002024030027964", SubSystemType.NotePrint) + Environment.NewLine + ex.Message);
                        }
                    }
                    else
                    {
                        outputAdjustText.setValue(calval);
                    }
                }
            }
            // Clears the leftover before any new cut is computed, so no earlier remainder survives
            // when adjusting is off or the whole text fits.
            SetContextPropRemainText(false, null);
            ExecutingLongText(outputAdjustText, AdjustHeightParam.CreateAdjustHeightParam(helper));
        }

        private void ExecutingLongText(PWAdjustHeightText outputAdjustText, AdjustHeightParam param)
        {
            // With adjusting off, the text and rectangle stay exactly as set above.
            if (!outputAdjustText.isAdjustHeight())
            {
                return;
            }
            outputAdjustText.IsAdjustHeight = true;
            //影响高度计算的因素：
            //1、文本框设定宽度；
            //2、文本框设定高度；
            //3、文本框设定调整最大高度；
            //4、文本框内容；
            //5、文本框设定分页检查行数；
            //6、父级影响分页检查行数；
            //7、父级影响设定调整最大高度；
            //8、影响高度的其他因素，如打印机类型；
            int width = outputAdjustText.Rectangle.Width;
            // Heights are converted from the rectangle's lom units to pixels, and 1 is subtracted
            // from each.
            int oheight = (int)Kingdee.BOS.NotePrinting.ReportOne.Common.Utils.Util.lom2Pixel(outputAdjustText.Rectangle.Height) - 1;
            int bottomAdjust = (int)Kingdee.BOS.NotePrinting.ReportOne.Common.Utils.Util.lom2Pixel(outputAdjustText.getMaxHeightToAdjust() - 10) - 1;
            int limitedHeight = (int)Kingdee.BOS.NotePrinting.ReportOne.Common.Utils.Util.lom2Pixel(outputAdjustText.getMaxHeightToAdjust()) - 1;
            // Because of the shared minus 1, cutHeight equals lom2Pixel(max) minus lom2Pixel(max
            // minus 10) after integer truncation.
            int cutHeight = limitedHeight - bottomAdjust;
            int actualWidth = (int)Kingdee.BOS.NotePrinting.ReportOne.Common.Utils.Util.lom2Pixel(width);
            String text = outputAdjustText.getOutputText();
            //空串在换行计算中会被无效化为Null，无法计算空白文本，设置为" "
            if (String.IsNullOrEmpty(text))
            {
                text = " ";
            }
            //去掉文本中的"\r"标记
            if (!string.IsNullOrWhiteSpace(text))
            {
                string reg = @"\\r";
                // The verbatim pattern matches the two-character sequence of a backslash followed
                // by r, and every occurrence is removed.
                text = Regex.Replace(text, reg, "");
            }

            #region 获取展示区域
            String mainText = text;
            String subText = null;
            // The renderer is called with this template widget but with the output widget's style
            // and sizes.
            Result result = AdjustHeightRenderer.AdjustHeight((IAdjustHeightRenderSupport)this, mainText, StyleAccess.getStyle(outputAdjustText), oheight, bottomAdjust, actualWidth, param, cutHeight);
            if (result.IsTextCutOff)
            {
                int cutPosition = result.CutPosition;
                // CutPosition splits the text: "abcdef" with a CutPosition of 4 gives "abcd" as
                // output and "ef" as leftover.
                mainText = text.Substring(0, cutPosition);
                subText = text.Substring(cutPosition);
            }
            else
            {
                mainText = text;
                subText = null;
            }
            if (result.IsThrowAway)
            {
                // When the renderer marks the text as thrown away, the part after the cut is
                // output instead and nothing is carried over.
                mainText = subText;
                subText = null;
            }
            // UsedHeight is in pixels and is converted back to lom; when the text was cut,
            // cutHeight is subtracted from the result.
            int height = (int)Kingdee.BOS.NotePrinting.ReportOne.Common.Utils.Util.pixel2Lom(result.UsedHeight);
            if (result.IsTextCutOff)
            {
                height = height - cutHeight;
            }
            #endregion

            //输出到widget
            outputAdjustText.setOutputText(mainText);
            outputAdjustText.SetIsTextCutOff(result.IsTextCutOff);
            // The rectangle is reset to origin 0,0 and keeps the original width.
            outputAdjustText.Rectangle = new System.Drawing.Rectangle(0, 0, width, height);
            // The leftover is read back at the start of the next Executing call, in the remain
            // branch above.
            SetContextPropRemainText(subText != null, subText);
            outputAdjustText.setRemainContent(subText != null);
        }

        private bool GetContextPropRemain()
        {
            // The remain flag is read through GetRemain, not through an extension key.
            return GetContext().GetRemain();
        }

        private String GetContextPropRemainText()
        {
            return ObjectUtils.Object2String(GetContext().getExt(PropKey_RemainText));
        }

        private void SetContextPropRemainText(bool remain, String text)
        {
            GetContext().SetRemain(remain);
            GetContext().putExt(PropKey_RemainText, text);
        }
    }
}
