using Kingdee.BOS.Core;
using Kingdee.BOS.Util;
using System;
using Kingdee.BOS;
using Kingdee.BOS.Core.Util;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
namespace IxbeNo.FIN.Core.Object
{
    public partial class ScheduleInfo: IdView
    {

        #region DataEntityType
        protected static readonly DynamicObjectType ScheduleInfoType = new DynamicObjectType("ScheduleInfo", IdViewType, null, default(DataEntityTypeFlag),
            new DataEntityTypeAttribute { Alias = "T_FIN_ScheduleInfo" }
        );
        
        protected static readonly DynamicObjectType UserType = new DynamicObjectType("User", IdViewType, null, default(DataEntityTypeFlag),
            new DataEntityTypeAttribute { Alias = "T_SEC_user" }
        );
        

        public static readonly DynamicProperty FBEGINTIMEProperty = ScheduleInfoType.RegisterSimpleProperty("FBEGINTIME", typeof(DateTime?),null,false, 
                new SimplePropertyAttribute { Alias = "FBEGINTIME" }
                );
        
        public static readonly DynamicProperty FENDTIMEProperty = ScheduleInfoType.RegisterSimpleProperty("FENDTIME", typeof(DateTime?),null,false, 
                new SimplePropertyAttribute { Alias = "FENDTIME" }
                );
        
        public static readonly DynamicProperty FDIMENSIONIDProperty = ScheduleInfoType.RegisterSimpleProperty("FDIMENSIONID", typeof(long),null,false, 
                new SimplePropertyAttribute { Alias = "FDIMENSIONID" }
                );
        
        public static readonly DynamicProperty FPropertiesProperty = ScheduleInfoType.RegisterSimpleProperty("FProperties", typeof(string),null,false, 
                new SimplePropertyAttribute { Alias = "FPROPERTIES" }
                );
        
        public static readonly DynamicProperty FRESULTProperty = ScheduleInfoType.RegisterSimpleProperty("FRESULT", typeof(string),null,false, 
                new SimplePropertyAttribute { Alias = "FRESULT" }
                );
        
        public static readonly DynamicProperty FScheduleIdProperty = ScheduleInfoType.RegisterSimpleProperty("FScheduleId", typeof(string),null,false, 
                new SimplePropertyAttribute { Alias = "FSCHEDULEID" }
                );
        
        public static readonly DynamicProperty FSTATUSProperty = ScheduleInfoType.RegisterSimpleProperty("FSTATUS", typeof(string),null,false, 
                new SimplePropertyAttribute { Alias = "FSTATUS" }
                );
        
        public static readonly DynamicProperty FSUCCESSProperty = ScheduleInfoType.RegisterSimpleProperty("FSUCCESS", typeof(string),null,false, 
                new SimplePropertyAttribute { Alias = "FSUCCESS" }
                );
        
        public static readonly DynamicProperty FUserIdProperty = ScheduleInfoType.RegisterComplexProperty("FUserId", UserType, false, 
                new DbIgnoreAttribute());
        
        public static readonly DynamicProperty FUserId_IdProperty = ScheduleInfoType.RegisterSimpleProperty("FUserId_Id", typeof(long),null,false, 
                new SimplePropertyAttribute { Alias = "FUSERID" }
                );
        


        #endregion
    
        #region EntityAccessors
        
        public System.DateTime? FBEGINTIME
        {
            get { return FBEGINTIMEProperty.GetValue(this.DataEntity) as System.DateTime?; }
            set { this.SetValue(FBEGINTIMEProperty, "FBEGINTIME", this.DataEntity, value); }
        }
        
        public System.DateTime? FENDTIME
        {
            get { return FENDTIMEProperty.GetValue(this.DataEntity) as System.DateTime?; }
            set { this.SetValue(FENDTIMEProperty, "FENDTIME", this.DataEntity, value); }
        }
        
        public System.Int64 FDIMENSIONID
        {
            get { return (System.Int64)FDIMENSIONIDProperty.GetValue(this.DataEntity); }
            set { this.SetValue(FDIMENSIONIDProperty, "FDIMENSIONID", this.DataEntity, value); }
        }
        
        public string FProperties
        {
            get { return FPropertiesProperty.GetValue(this.DataEntity) as string; }
            set { this.SetValue(FPropertiesProperty, "FProperties", this.DataEntity, value); }
        }
        
        public string FRESULT
        {
            get { return FRESULTProperty.GetValue(this.DataEntity) as string; }
            set { this.SetValue(FRESULTProperty, "FRESULT", this.DataEntity, value); }
        }
        
        public string FScheduleId
        {
            get { return FScheduleIdProperty.GetValue(this.DataEntity) as string; }
            set { this.SetValue(FScheduleIdProperty, "FScheduleId", this.DataEntity, value); }
        }
        
        public string FSTATUS
        {
            get { return FSTATUSProperty.GetValue(this.DataEntity) as string; }
            set { this.SetValue(FSTATUSProperty, "FSTATUS", this.DataEntity, value); }
        }
        
        public string FSUCCESS
        {
            get { return FSUCCESSProperty.GetValue(this.DataEntity) as string; }
            set { this.SetValue(FSUCCESSProperty, "FSUCCESS", this.DataEntity, value); }
        }
        
        
        public ScheduleInfo.User FUserId
        {
            get { return (ScheduleInfo.User)(FUserIdProperty.GetValue(this.DataEntity) as DynamicObject); }
        }
        
        public System.Int64 FUserId_Id
        {
            get { return (System.Int64)FUserId_IdProperty.GetValue(this.DataEntity); }
            set { this.SetValue(FUserId_IdProperty, "FUserId", this.DataEntity, value); }
        }
        
        #endregion
    
        public class User: IdView
        {
            #region EntityAccessors
            
            public static readonly DynamicProperty NameProperty = UserType.RegisterSimpleProperty("Name", typeof(string),null,false, 
                    new SimplePropertyAttribute { Alias = "FNAME" }
                    );
            
            public string Name
            {
                get { return NameProperty.GetValue(this.DataEntity) as string; }
            }
            
            #endregion
            
            public User(DynamicObject obj): base(obj)
            {
            }

            public static implicit operator User(DynamicObject obj)
            {
                return obj != null ? new User(obj) : null;
            }
        }
    }
}
