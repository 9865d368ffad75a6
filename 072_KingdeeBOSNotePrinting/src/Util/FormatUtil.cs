/*
 * Turns a raw field value into its print display value. The conversion is chosen by the runtime
 * type of the field's appearance. Single- and multi-select combo values become localized captions,
 * bill status codes become status names, and decimals become precision-aware strings. Integers and
 * all other fields go to the platform's FormatListCellValue. Results can be a string, a
 * List<LocaleValue> or the untouched value, so callers must handle every shape. Decimals take one
 * of three paths: precision not controlled (shows the value's own digits), a display format
 * string, or formatting driven by the control field with the view's region.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Core.Util;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;

namespace Kingdee.BOS.NotePrinting.Util
{
  /// <summary>
  /// 格式化工具
  /// </summary>
  internal static class FormatUtil
  {
    /// <summary>
    /// Suffix appended to a control field's key to name the precision property for quantity fields.
    /// </summary>
    private const string QTYPRECISION = "U";

    /// <summary>
    /// Suffix for the precision property of fields that are neither quantity nor amount.
    /// </summary>
    private const string PRICEPRECISION = "P";

    /// <summary>
    /// Suffix for the precision property of amount fields.
    /// </summary>
    private const string AMOUNTPRECISION = "A";

    /// <summary>
    /// 通过表面特征格式化值
    /// </summary>
    /// <param name="fieldApp"></param>
    /// <param name="value"></param>
    /// <param name="view"></param>
    /// <returns></returns>
    internal static object FormatValue(FieldAppearance fieldApp, object value, IDynamicFormView view)
    {
      // A missing appearance prints as an empty string, whatever the value.
      if (fieldApp == null) return string.Empty;

      // The combo branches compare exact runtime types, so a subclass of these appearances that is
      // not named here skips the combo handling.
      if (fieldApp.GetType() == typeof (MulComboFieldAppearance))
      {
        return MultiComboAppFormatValue((MulComboFieldAppearance) fieldApp, value);
      }
      else if (fieldApp.GetType() == typeof (ComboFieldAppearance) ||
               fieldApp.GetType() == typeof (PrivateComboFieldAppearance))
      {
        return ComboAppFormatValue((ComboFieldAppearance) fieldApp, value);
      }
      else if (fieldApp is IntegerFieldAppearance)
      {
        // Integers use the platform's own list-cell formatting with no data row.
        return fieldApp.FormatListCellValue(value, view, null);
      }
      else if (fieldApp is DecimalFieldAppearance)
      {
        // 使用本地代码进行格式化
        return DecimalAppFormatValue(fieldApp as DecimalFieldAppearance, value, view);
      }
      else if (fieldApp is BillStatusFieldAppearance)
      {
        // Returns the status caption wrapped in a list, or the default formatting when no status
        // matches.
        return BillStatusFieldAppFormatValue(fieldApp, value, view);
      }
      return fieldApp.FormatListCellValue(value, view, null);
    }

    /// <summary>
    /// 单据状态字段表面特征格式化值
    /// </summary>
    /// <param name="fieldApp"></param>
    /// <param name="value"></param>
    /// <param name="view"></param>
    /// <returns></returns>
    private static object BillStatusFieldAppFormatValue(FieldAppearance fieldApp, object value, IDynamicFormView view)
    {
      LocaleValue statusName = null;
      // Assumes the appearance's field is a BillStatusField.
      var items = (fieldApp.Field as BillStatusField).StatusItems;
      if (items == null)
      {
        return fieldApp.FormatListCellValue(value, view, null);
      }

      foreach (var validStatus in items)
      {
        if (validStatus == null)
        {
          continue;
        }

        // The value is compared as a string against each status value; the first match wins.
        if (validStatus.StatusValue == ObjectUtils.Object2String(value))
        {
          statusName = validStatus.StatusName;
          break;
        }
      }

      if (statusName == null)
      {
        return fieldApp.FormatListCellValue(value, view, null);
      }

      // Wrapped in a list, the same shape that combo captions are returned in.
      return new List<LocaleValue>() { statusName };
    }

    // ---------------------------------------------------  以下是根据原系统进行的正式的格式化值的处理过程
    #region 格式化精度处理

    /// <summary>
    /// 下拉格式化
    /// </summary>
    /// <param name="fieldApp"></param>
    /// <param name="value"></param>
    /// <returns></returns>
    private static object ComboAppFormatValue(ComboFieldAppearance fieldApp, object value)
    {
      // Null and DBNull both print blank.
      if (value == null || value is DBNull)
      {
        return string.Empty;
      }
      string fieldAppValue = value.ToString();
      ComboField appComboField = fieldApp.Field as ComboField;
      // Without an enum object there are no captions, so the raw value prints as text.
      if (appComboField == null || appComboField.EnumObject == null)
      {
        return fieldAppValue;
      }
      LocaleValue comboCaption = GetComboCaptionByVal(appComboField, fieldAppValue);
      // An editable combo can hold typed text, so an unmatched value is shown as stored. A
      // non-editable combo shows blank for a value with no caption.
      if (appComboField.IsCanEdit)
      {
        if (ListUtils.IsEmpty(comboCaption))
          return fieldAppValue;
      }
      else
      {
        if (ListUtils.IsEmpty(comboCaption))
          return string.Empty;
      }

      return new List<LocaleValue>() { comboCaption };

    }

    /// <summary>
    /// 多选下拉表面特征格式化值
    /// </summary>
    /// <param name="fieldApp"></param>
    /// <param name="value"></param>
    /// <returns></returns>
    private static object MultiComboAppFormatValue(MulComboFieldAppearance fieldApp, object value)
    {
      if (value == null || value is DBNull)
      {
        return string.Empty;
      }

      MulComboField appComboField = fieldApp.Field as MulComboField;
      if (appComboField == null)
      {
        return value;
      }

      // Stored selections are comma-separated. For "A,B", where only A has the caption "Red", the
      // result is ["Red", "B"].
      string[] valueArray = value.ToString().Split(new char[] { ',' });
      var captionList = new List<LocaleValue>();
      bool hasConvert = false;
      foreach (var innerVal in valueArray)
      {
        LocaleValue caption = GetComboCaptionByVal(appComboField, innerVal);
        if (caption == null)
        {
          captionList.Add(new LocaleValue(innerVal));
        }
        else
        {
          hasConvert = true;
          captionList.Add(caption);
        }
      }
      // If no part matched a caption, the original value is returned unchanged rather than the
      // list of raw parts.
      if (!hasConvert)
        return value;

      return captionList; ;
    }

    /// <summary>
    /// 根据下拉列表的值获取下拉列表本地化显示文本
    /// </summary>
    /// <param name="field"></param>
    /// <param name="value"></param>
    /// <returns></returns>
    private static LocaleValue GetComboCaptionByVal(ComboField field, string value)
    {
      // Values are compared trimmed and ignoring case. The first matching item's caption is
      // returned, or null if none matches.
      LocaleValue caption = ((EnumObject)field.EnumObject).Items.Where(v1 =>
      {
        return
          StringUtils.EqualsIgnoreCase(
            v1.Value.Trim(), value.ToString().Trim());
      }).Select(v1 => v1.Caption).FirstOrDefault();

      return caption;
    }

    /// <summary>
    /// 对带精度的数量、金额单价处理
    /// 对数量、金额、单价都能处理：根据列的desc中的列所处的表得到精度
    /// </summary>
    /// <param name="decimalApp"></param>
    /// <param name="value"></param>
    /// <param name="view"></param>
    /// <returns></returns>
    private static string DecimalAppFormatValue(DecimalFieldAppearance decimalApp, object value, IDynamicFormView view)
    {
      // Blank input prints blank. Anything else must convert to decimal, or Convert.ToDecimal
      // throws.
      if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(value)) return string.Empty;
      decimal decimalVal = Convert.ToDecimal(value);
      // Only quantity fields can turn precision control off; every other decimal field is treated
      // as controlled.
      bool isCtrlPrec = true;
      if (decimalApp.Field is QtyField)
      {
        isCtrlPrec = (decimalApp.Field as QtyField).IsControlPrecision;
      }
      if (!isCtrlPrec)
      {
        return FormatValueWhileUnControlPrecision(decimalApp, view, decimalVal);
      }
      else if (!decimalApp.Field.IsUseRegion && !ObjectUtils.IsNullOrEmptyOrWhiteSpace(decimalApp.DisplayFormatString))
      {
        // The display format string applies only when the field does not follow region settings
        // and the string is non-blank.
        return FormatByDisplayFormatStr(decimalApp, view, decimalVal);
      }
      else
      {
        int point = 0;
        // The control field decides the digit count; the lambda turns that count into format
        // arguments using the view's region.
        string newFormatVal = decimalApp.Field.FormatListCellValueByControlField(decimalVal, view.Model, null,
          (digits) => new NumberFormatArgs(view.Context.Region, digits), out point);

        return newFormatVal;
      }
    }

    /// <summary>
    /// 使用系统进行对当前值进行格式化
    /// 用于当运行时纬控制精度为false的时候进行的格式化，精度也按照实际值进行显示
    /// 刀片分录的明细CUS汇总不控制字段的精度，应该与非刀片的显示一致
    /// </summary>
    /// <param name="fieldApp"></param>
    /// <param name="view"></param>
    /// <param name="decimalVal"></param>
    /// <returns></returns>
    private static string FormatValueWhileUnControlPrecision(DecimalFieldAppearance fieldApp, IDynamicFormView view, decimal decimalVal)
    {
      // Zero prints blank unless the field is set to show zeros.
      if (!fieldApp.Field.IsZeroShow() && decimalVal == 0) return string.Empty;

      // "#0.##########" keeps up to ten decimals and drops trailing zeros, so 12.500 becomes
      // "12.5".
      string reallyPrecisionVal = GetReallyPrecisionString(decimalVal.ToString("#0.##########"));

      //获取运行时纬实际精度
      int reallyPrecision = 0;

      // The "#0" pattern puts a digit before any point, so the index is above 0 when decimals
      // exist; whole numbers keep precision 0.
      if (reallyPrecisionVal.IndexOf('.') > 0)
      {
        // For "12.5": length 4, point at index 2, so precision 4 - 3 = 1.
        reallyPrecision = reallyPrecisionVal.Length - (reallyPrecisionVal.IndexOf('.') + 1);
      }
      //根据运行时纬实际精度格式化当前值得个数
      reallyPrecisionVal = FieldFormatterUtil.GetDecimalFormatString(decimalVal,
        new NumberFormatArgs(view.Context.Region, reallyPrecision));

      return reallyPrecisionVal;
    }
    /// <summary>
    /// 获得实际运行时纬的精度
    /// </summary>
    /// <param name="strvalue"></param>
    /// <returns></returns>
    private static string GetReallyPrecisionString(string strvalue)
    {
      // Maps an empty string to "0" so the point search always gets a number.
      if (strvalue.Length == 0)
      {
        return "0";
      }
      return strvalue;
    }

    /// <summary>
    /// 默认按照显示的格式化字符串的规则进行格式化, 如果数据是0，并且不能显示0，就裁减
    /// 所有控制字段的精度的格式化（除了金额、数量、单价之外的）
    /// </summary>
    /// <param name="fieldApp"></param>
    /// <param name="view"></param>
    /// <param name="decimalVal"></param>
    /// <returns></returns>
    private static string FormatByDisplayFormatStr(DecimalFieldAppearance fieldApp, IDynamicFormView view, decimal decimalVal)
    {
      // Zero prints blank unless the field shows zeros.
      if (!fieldApp.Field.IsZeroShow() && decimalVal == 0) return string.Empty;
      string newFormatVal = decimalVal.ToString(fieldApp.DisplayFormatString);
      // In a list view whose zero-display parameter is on, the formatted string is passed through
      // GetNoZeroString.
      if (view is IListView && ParameterUtils.ZeroDisp((IListView)view))
      {
        newFormatVal = FieldFormatterUtil.GetNoZeroString(newFormatVal);
      }
      return newFormatVal;
    }

    /// <summary>
    /// 小数点格式化
    /// </summary>
    /// <param name="fieldApp"></param>
    /// <param name="value"></param>
    /// <param name="dataObj"></param>
    /// <param name="view"></param>
    /// <returns></returns>
    private static string FormataValueDefault(DecimalFieldAppearance fieldApp, object value, DynamicObject dataObj, IDynamicFormView view)
    {
      // Formats through FormatByField, then applies GetNoZeroString for list views when zero
      // display or display-by-real-precision is set.
      if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(value)) return string.Empty;
      decimal decimalVal = Convert.ToDecimal(value);
      string newFormatVal = FormatByField(fieldApp.Field, decimalVal, dataObj, view);

      if (view is IListView && (ParameterUtils.ZeroDisp((IListView)view) || fieldApp.Field.DisplayByReallyPrecision))
      {
        newFormatVal = FieldFormatterUtil.GetNoZeroString(newFormatVal);
      }
      return newFormatVal;
    }

    /// <summary>
    /// 根据小数点类型字符串获取格式化后的值
    /// </summary>
    /// <param name="field"></param>
    /// <param name="decimalVal"></param>
    /// <param name="dataObj"></param>
    /// <param name="view"></param>
    /// <returns></returns>
    private static string FormatByField(DecimalField field, decimal decimalVal, DynamicObject dataObj, IDynamicFormView view)
    {
      if (field == null) return string.Empty;
      // Only a base-data control field can carry a per-row precision property.
      BaseDataField controlField = field.ControlField as BaseDataField;
      //处理智能编码型的物料的小数精度
      if (controlField != null)
      {
        // For a quantity field whose control field key is "F1", the key is "F1_U".
        string precPptKey = GetPrecisionPropertyKey(field, controlField);
        // dataObj must not be null here, because its type's properties are read.
        if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(precPptKey) && dataObj.DynamicObjectType.Properties.ContainsKey(precPptKey))
        {
          // Starts from the field's scale. TryParse overwrites it only for a non-null value, and
          // sets it to 0 when parsing fails.
          int precision = field.FieldScale;
          object precValue = dataObj[precPptKey];
          if (precValue != null) int.TryParse(precValue.ToString(), out precision);
          //在编码字段下，不使用当前的精度设置
          NumberFormatArgs numberFormatArgs = new NumberFormatArgs(view.Context.Region, field.FieldScale);
          // Formats with the field's own FieldScale and the view's region.
          return field.GetFormatString(decimalVal, numberFormatArgs);
        }
      }

      // Used when there is no base-data control field or the row lacks the precision property.
      return FormatDecimalFieldDefault(field, decimalVal, view);
    }

    /// <summary>
    /// 获取控制精度的属性字段的字符串
    /// </summary>
    /// <param name="field"></param>
    /// <param name="controlField"></param>
    /// <returns></returns>
    private static string GetPrecisionPropertyKey(DecimalField field, BaseDataField controlField)
    {
      // Picks the suffix by field kind: quantity uses U, amount uses A, and every other decimal
      // field uses P.
      if (field is QtyField)
      {
        return string.Format("{0}_{1}", controlField.Key, QTYPRECISION);
      }
      else if (field is AmountField)
      {
        return string.Format("{0}_{1}", controlField.Key, AMOUNTPRECISION);
      }
      else
      {
        return string.Format("{0}_{1}", controlField.Key, PRICEPRECISION);
      }
    }

    /// <summary>
    /// 按照字段小数点位数格式化小数点类型值
    /// </summary>
    /// <param name="field"></param>
    /// <param name="value"></param>
    /// <param name="view"></param>
    /// <returns></returns>
    private static string FormatDecimalFieldDefault(DecimalField field, decimal value, IDynamicFormView view)
    {
      // Zero prints blank unless the field shows zeros; otherwise the value is formatted to
      // FieldScale digits in the view's region.
      if (!field.IsZeroShow() && value == 0) return string.Empty;
      NumberFormatArgs args = new NumberFormatArgs(view.Context.Region, field.FieldScale);
      return field.GetFormatString(value, args);
    }
    #endregion
  }
}
