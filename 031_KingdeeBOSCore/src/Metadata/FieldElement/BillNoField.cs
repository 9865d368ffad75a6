using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Orm.DataEntity;
using System;
using System.ComponentModel;

namespace Kingdee.BOS.Core.Metadata.FieldElement
{
   /// <summary>
   /// 单据编号字段
   /// </summary>
   [Serializable]
   public class BillNoField : TextField
   {
      /// <summary>
      /// Starts at the same value DefaultFunControl returns, so a new field agrees with the
      /// DefaultValue attribute until FunControl is set.
      /// </summary>
      int _funControl = 62575;
      /// <summary>
      /// An object constructor that is called when an object is created.
      /// </summary> 
      public BillNoField()
         : this("")
      {
      }

      /// <summary>
      /// An object constructor that is called when an object is created.
      /// </summary> 
      /// <param name="key">字段标识</param>
      public BillNoField(string key)
         : base(key)
      {
         this.ElementType = Kingdee.BOS.Core.Metadata.ElementMetadata.ElementType.ELEMENTTYPE_BILLNOFIELD;//代码性质 由父类改为当前类型
         // Runs after base(key), so it replaces whatever edit length the text field base set.
         this.Editlen = 30;    //单据编号默认改为30
      }

      /// <summary>
      /// 代码性质，单据编号默认设为12		
      /// </summary>
      [DefaultValue(Kingdee.BOS.Core.Metadata.ElementMetadata.ElementType.ELEMENTTYPE_BILLNOFIELD)]
      [SimpleProperty()]
      public override int ElementType
      {
         get
         {
            return base.ElementType;
         }
         set
         {
            base.ElementType = value;
         }
      }

      /// <summary>
      /// 编辑框长度，单据编号默认30
      /// </summary>	
      [SimpleProperty()]
      [DefaultValue(30)]
      public override int Editlen
      {
         // Auto-property overriding the base, so the value lives here and not in the base storage.
         get;
         set;
      }

      /// <summary>
      /// 特殊功能控制 
      /// </summary>	
      [SimpleProperty()]
      [DefaultValue(62575)]
      public override int FunControl
      {
         get { return _funControl; }
         set
         {
            // Unsupported flags are removed first and required flags added after, so a required
            // flag is never stripped by the filter.
            _funControl = this.FilterFunControl(value);
            //必含功能控制过滤
            _funControl = this.MustIncludeFunControl(_funControl);
           
         }
      }

      /// <summary>
      /// 默认的FunControl
      /// </summary>
      protected override int DefaultFunControl
      {
         get
         {
            return 62575;
         }
      }

      /// <summary>
      ///过滤FunControl，去除不支持的FunControl值
      /// </summary>
      /// <param name="funControl"></param>
      /// <returns></returns>
      protected override int FilterFunControl(int funControl)
      {
         //单据编号不支持的功能控制，若有，则过滤
         if ((funControl & Field.FUNCONTROL_CROSS_REPORT) == Field.FUNCONTROL_CROSS_REPORT)
         {
            // Subtracting is the same as clearing the bit only because the check above shows the
            // bit is set; without the check a cleared bit would be borrowed from higher bits.
            funControl -= Field.FUNCONTROL_CROSS_REPORT;
         }
         if ((funControl & Field.FUNCONTROL_SERIES_NEW_TOTE) == Field.FUNCONTROL_SERIES_NEW_TOTE)
         {
            funControl -= Field.FUNCONTROL_SERIES_NEW_TOTE;
         }
         if ((funControl & Field.FUNCONTROL_BULK_EDIT) == Field.FUNCONTROL_BULK_EDIT)
         {
            funControl -= Field.FUNCONTROL_BULK_EDIT;
         }
         // Flags not named above pass through unchanged; an input of zero returns zero.
         return funControl;
      }

   }
}
