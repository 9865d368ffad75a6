/*
 * Gives typed, named access to a DynamicObject whose type describes the t_sec_user table. The
 * static constructor builds one DynamicObjectType and registers one DynamicProperty per column,
 * keeping each in a static field. Every instance property then reads or writes its value through
 * that shared descriptor on base.DataEntity, which is built from the object handed to the
 * constructor. Instances come from Create, which makes a fresh object of UserType, or from
 * wrapping an existing DynamicObject with the constructor or the implicit conversion. The runtime
 * runs the static constructor before any static field is first read, so the descriptors are in
 * place before Create or any accessor uses them.
 */
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using System;
using System.Data;

namespace Kingdee.BOS.BusinessEntity
{
    /// <summary>
    /// This class attribute carries the same t_sec_user alias that the static constructor passes to
    /// the DynamicObjectType it builds, and the accessors below work only through that built type.
    /// </summary>
    [DataEntityType(Alias="t_sec_user")]
    [Serializable]
    public class User : DynamicObjectView
    {
        /// <summary>
        /// These status codes are const, so the compiler copies their values into calling code, and
        /// reading them does not trigger the static constructor; changing a value means recompiling
        /// the callers.
        /// </summary>
        public const string USER_FFORBIDSTATUS_VALIDATED = "A";

        public const string USER_FFORBIDSTATUS_DISABLED = "B";

        /// <summary>
        /// These codes are the strings "1" and "2", not integers, so they compare equal only to
        /// string values such as the string-typed columns below.
        /// </summary>
        public const string USER_INNER = "1";

        public const string USER_EXTERNAL = "2";

        /// <summary>
        /// This is the metadata shared by every User instance. Create builds new objects from it,
        /// and the static constructor registers every descriptor below on it.
        /// </summary>
        public static readonly DynamicObjectType UserType;

        /// <summary>
        /// Each descriptor is assigned once in the static constructor. Unlike the readonly fields
        /// further down, these fields can be reassigned, and an accessor uses whichever descriptor
        /// the field holds at the moment it runs.
        /// </summary>
        public static DynamicProperty UserIDProperty;

        public static DynamicProperty OrgIDProperty;

        public static DynamicProperty PhoneProperty;

        public static DynamicProperty UserNameProperty;

        public static DynamicProperty PrimaryGroupProperty;

        public static DynamicProperty DescriptionProperty;

        public static DynamicProperty WeiboAccontProperty;

        public static DynamicProperty RegStateProperty;

        public static DynamicProperty AccessTokenProperty;

        public static DynamicProperty TokenSecretProperty;

        public static DynamicProperty WeiboUserIdProperty;

        public static DynamicProperty UserAccountProperty;

        public static DynamicProperty ForbiddenProperty;

        public static DynamicProperty SafeModeProperty;

        public static DynamicProperty UserTypeProperty;

        public static DynamicProperty CustIDProperty;

        public static DynamicProperty EmpIDProperty;

        public static DynamicProperty SupplierIDProperty;

        public static DynamicProperty PWDValiddayProperty;

        public static DynamicProperty UInvaliddateProperty;

        /// <summary>
        /// These readonly descriptors can be assigned only inside the static constructor, and each
        /// one is set there.
        /// </summary>
        public static readonly DynamicProperty UserCategoryProperty;

        public static readonly DynamicProperty IsLockProperty;

        public static readonly DynamicProperty UnlockTimeProperty;

        public static readonly DynamicProperty PwdValidDateProperty;

        public static readonly DynamicProperty PwdModifyValidDateProperty;

        public static readonly DynamicProperty IsSystemGenProperty;

        public static readonly DynamicProperty LoginCountProperty;

        public static readonly DynamicProperty ErrorCountProperty;

        public static readonly DynamicProperty PasswordProperty;

        /// <summary>
        /// This descriptor is registered under the name FMEMO with no alias attribute, and the Salt
        /// accessor reads and writes that slot.
        /// </summary>
        public static DynamicProperty SaltProperty;

        /// <summary>
        /// This descriptor is registered as FDYNAMICPASSWORDID with type int and is exposed through
        /// the DynamicPasswordId property.
        /// </summary>
        public static DynamicProperty DynamicPasswordProperty;

        public static DynamicProperty UserEmailProperty;

        /// <summary>
        /// The constructor passes obj to the base view, and nothing here checks its type or
        /// contents, so a mismatch shows up only later, when an accessor casts a stored value.
        /// </summary>
        public User(DynamicObject obj) : 
                base(obj)
        {
        }

        /// <summary>
        /// Builds a new DynamicObject from UserType and wraps it in a User. Reading User.UserType
        /// here makes sure the static constructor has run first.
        /// </summary>
        public static User Create()
        {
            User result = new User(new DynamicObject(User.UserType));
            return result;
        }

        /// <summary>
        /// Allows a DynamicObject to be assigned directly to a User variable. Each conversion
        /// creates a new User instance around the given object.
        /// </summary>
        public static implicit operator User(DynamicObject obj)
        {
            User result = new User(obj);
            return result;
        }

        /// <summary>
        /// Unboxes the stored value to long, which matches the long registration of UserID. A
        /// stored null would throw when unboxed, and so would a value boxed as int.
        /// </summary>
        public long UserID
        {
            get
            {
                return ((long)(User.UserIDProperty.GetValue(base.DataEntity)));
            }
            set
            {
                User.UserIDProperty.SetValue(base.DataEntity, value);
            }
        }

        /// <summary>
        /// Unboxes to int, so the slot must hold a boxed int. A null or a long there would throw on
        /// the cast.
        /// </summary>
        public int OrgID
        {
            get
            {
                return ((int)(User.OrgIDProperty.GetValue(base.DataEntity)));
            }
            set
            {
                User.OrgIDProperty.SetValue(base.DataEntity, value);
            }
        }

        public string Phone
        {
            get
            {
                return ((string)(User.PhoneProperty.GetValue(base.DataEntity)));
            }
            set
            {
                User.PhoneProperty.SetValue(base.DataEntity, value);
            }
        }

        /// <summary>
        /// The registration maps this property to the column alias FName, not to a column named
        /// after the property.
        /// </summary>
        public string UserName
        {
            get
            {
                return ((string)(User.UserNameProperty.GetValue(base.DataEntity)));
            }
            set
            {
                User.UserNameProperty.SetValue(base.DataEntity, value);
            }
        }

        /// <summary>
        /// Unboxed as int in the same way as OrgID, so a null stored in the slot throws instead of
        /// returning zero.
        /// </summary>
        public int PrimaryGroup
        {
            get
            {
                return ((int)(User.PrimaryGroupProperty.GetValue(base.DataEntity)));
            }
            set
            {
                User.PrimaryGroupProperty.SetValue(base.DataEntity, value);
            }
        }

        public string Description
        {
            get
            {
                return ((string)(User.DescriptionProperty.GetValue(base.DataEntity)));
            }
            set
            {
                User.DescriptionProperty.SetValue(base.DataEntity, value);
            }
        }

        /// <summary>
        /// The property name WeiboAccont maps to the column alias FMBACCONT.
        /// </summary>
        public string WeiboAccont
        {
            get
            {
                return ((string)(User.WeiboAccontProperty.GetValue(base.DataEntity)));
            }
            set
            {
                User.WeiboAccontProperty.SetValue(base.DataEntity, value);
            }
        }

        /// <summary>
        /// Unboxed as bool, so the slot must hold true or false. A null there throws on the cast.
        /// </summary>
        public bool RegState
        {
            get
            {
                return ((bool)(User.RegStateProperty.GetValue(base.DataEntity)));
            }
            set
            {
                User.RegStateProperty.SetValue(base.DataEntity, value);
            }
        }

        public string AccessToken
        {
            get
            {
                return ((string)(User.AccessTokenProperty.GetValue(base.DataEntity)));
            }
            set
            {
                User.AccessTokenProperty.SetValue(base.DataEntity, value);
            }
        }

        public string TokenSecret
        {
            get
            {
                return ((string)(User.TokenSecretProperty.GetValue(base.DataEntity)));
            }
            set
            {
                User.TokenSecretProperty.SetValue(base.DataEntity, value);
            }
        }

        public string WeiboUserId
        {
            get
            {
                return ((string)(User.WeiboUserIdProperty.GetValue(base.DataEntity)));
            }
            set
            {
                User.WeiboUserIdProperty.SetValue(base.DataEntity, value);
            }
        }

        public string UserAccount
        {
            get
            {
                return ((string)(User.UserAccountProperty.GetValue(base.DataEntity)));
            }
            set
            {
                User.UserAccountProperty.SetValue(base.DataEntity, value);
            }
        }

        /// <summary>
        /// Any string can be set here, read from and written to FFORBIDSTATUS. Nothing in this
        /// accessor limits it to the USER_FFORBIDSTATUS constants.
        /// </summary>
        public string Forbidden
        {
            get
            {
                return ((string)(User.ForbiddenProperty.GetValue(base.DataEntity)));
            }
            set
            {
                User.ForbiddenProperty.SetValue(base.DataEntity, value);
            }
        }

        /// <summary>
        /// This property is registered as Nullable&lt;int&gt;, so the cast returns null for a
        /// stored null instead of throwing, unlike the plain int properties.
        /// </summary>
        public Nullable<int> SafeMode
        {
            get
            {
                return ((Nullable<int>)(User.SafeModeProperty.GetValue(base.DataEntity)));
            }
            set
            {
                User.SafeModeProperty.SetValue(base.DataEntity, value);
            }
        }

        /// <summary>
        /// The property is called UserTypeValue because the static field UserType already uses that
        /// name in this class. It reads the descriptor registered as UserType, whose column alias
        /// is FUserType.
        /// </summary>
        public string UserTypeValue
        {
            get
            {
                return ((string)(User.UserTypeProperty.GetValue(base.DataEntity)));
            }
            set
            {
                User.UserTypeProperty.SetValue(base.DataEntity, value);
            }
        }

        /// <summary>
        /// Like EmpID and SupplierID below, this is a Nullable&lt;int&gt;, so null means no linked
        /// record and passes through the cast unchanged.
        /// </summary>
        public Nullable<int> CustID
        {
            get
            {
                return ((Nullable<int>)(User.CustIDProperty.GetValue(base.DataEntity)));
            }
            set
            {
                User.CustIDProperty.SetValue(base.DataEntity, value);
            }
        }

        public Nullable<int> EmpID
        {
            get
            {
                return ((Nullable<int>)(User.EmpIDProperty.GetValue(base.DataEntity)));
            }
            set
            {
                User.EmpIDProperty.SetValue(base.DataEntity, value);
            }
        }

        public Nullable<int> SupplierID
        {
            get
            {
                return ((Nullable<int>)(User.SupplierIDProperty.GetValue(base.DataEntity)));
            }
            set
            {
                User.SupplierIDProperty.SetValue(base.DataEntity, value);
            }
        }

        /// <summary>
        /// This value is kept as a string rather than a number or a date, and no parsing or range
        /// check happens here.
        /// </summary>
        public string PWDValidday
        {
            get
            {
                return ((string)(User.PWDValiddayProperty.GetValue(base.DataEntity)));
            }
            set
            {
                User.PWDValiddayProperty.SetValue(base.DataEntity, value);
            }
        }

        /// <summary>
        /// This value is stored and returned as a string, with no date conversion, so callers must
        /// parse it themselves.
        /// </summary>
        public string UInvaliddate
        {
            get
            {
                return ((string)(User.UInvaliddateProperty.GetValue(base.DataEntity)));
            }
            set
            {
                User.UInvaliddateProperty.SetValue(base.DataEntity, value);
            }
        }

        public string UserCategory
        {
            get
            {
                return ((string)(User.UserCategoryProperty.GetValue(base.DataEntity)));
            }
            set
            {
                User.UserCategoryProperty.SetValue(base.DataEntity, value);
            }
        }

        /// <summary>
        /// This property is registered under the name FIsLock with an empty attribute array, so it
        /// sets no alias. The bool unboxing fails if the slot holds null.
        /// </summary>
        public bool IsLock
        {
            get
            {
                return ((bool)(User.IsLockProperty.GetValue(base.DataEntity)));
            }
            set
            {
                User.IsLockProperty.SetValue(base.DataEntity, value);
            }
        }

        /// <summary>
        /// DateTime is not nullable here, so the cast needs a boxed DateTime in the slot, and a
        /// stored null would throw.
        /// </summary>
        public DateTime UnlockTime
        {
            get
            {
                return ((DateTime)(User.UnlockTimeProperty.GetValue(base.DataEntity)));
            }
            set
            {
                User.UnlockTimeProperty.SetValue(base.DataEntity, value);
            }
        }

        /// <summary>
        /// Same rule as UnlockTime: the slot must hold a boxed DateTime, because this getter has no
        /// nullable fallback.
        /// </summary>
        public DateTime PwdValidDate
        {
            get
            {
                return ((DateTime)(User.PwdValidDateProperty.GetValue(base.DataEntity)));
            }
            set
            {
                User.PwdValidDateProperty.SetValue(base.DataEntity, value);
            }
        }

        public DateTime PwdModifyValidDate
        {
            get
            {
                return ((DateTime)(User.PwdModifyValidDateProperty.GetValue(base.DataEntity)));
            }
            set
            {
                User.PwdModifyValidDateProperty.SetValue(base.DataEntity, value);
            }
        }

        public bool IsSystemGen
        {
            get
            {
                return ((bool)(User.IsSystemGenProperty.GetValue(base.DataEntity)));
            }
            set
            {
                User.IsSystemGenProperty.SetValue(base.DataEntity, value);
            }
        }

        /// <summary>
        /// Unboxed as int. Nothing here increments the count, so callers read it, change it and set
        /// it back.
        /// </summary>
        public int LoginCount
        {
            get
            {
                return ((int)(User.LoginCountProperty.GetValue(base.DataEntity)));
            }
            set
            {
                User.LoginCountProperty.SetValue(base.DataEntity, value);
            }
        }

        /// <summary>
        /// Like LoginCount, this is a plain int, and any change has to be made by the caller
        /// through the setter.
        /// </summary>
        public int ErrorCount
        {
            get
            {
                return ((int)(User.ErrorCountProperty.GetValue(base.DataEntity)));
            }
            set
            {
                User.ErrorCountProperty.SetValue(base.DataEntity, value);
            }
        }

        /// <summary>
        /// The value is returned and stored as it is. This accessor does no hashing, encoding or
        /// comparison.
        /// </summary>
        public string Password
        {
            get
            {
                return ((string)(User.PasswordProperty.GetValue(base.DataEntity)));
            }
            set
            {
                User.PasswordProperty.SetValue(base.DataEntity, value);
            }
        }

        public string Salt
        {
            get
            {
                return ((string)(User.SaltProperty.GetValue(base.DataEntity)));
            }
            set
            {
                User.SaltProperty.SetValue(base.DataEntity, value);
            }
        }

        /// <summary>
        /// The property name differs from its descriptor, DynamicPasswordProperty, whose registered
        /// name is FDYNAMICPASSWORDID. The value is unboxed as int.
        /// </summary>
        public int DynamicPasswordId
        {
            get
            {
                return ((int)(User.DynamicPasswordProperty.GetValue(base.DataEntity)));
            }
            set
            {
                User.DynamicPasswordProperty.SetValue(base.DataEntity, value);
            }
        }

        /// <summary>
        /// This property maps to the column alias FEmail.
        /// </summary>
        public string UserEmail
        {
            get
            {
                return ((string)(User.UserEmailProperty.GetValue(base.DataEntity)));
            }
            set
            {
                User.UserEmailProperty.SetValue(base.DataEntity, value);
            }
        }

        /// <summary>
        /// Runs once, before the first static member access. It must create UserType before the
        /// first RegisterSimpleProperty call, because every registration below is made on that
        /// type.
        /// </summary>
        static User()
        {
            // Builds the type named User, passing null for the next two arguments and the default
            // flag, with an attribute that repeats the class's t_sec_user alias.
            User.UserType = new DynamicObjectType("User", null, null, default(DataEntityTypeFlag), new object[] {
                        new DataEntityTypeAttribute { Alias = "t_sec_user" }});
            // UserID is the only registration whose SimplePropertyAttribute is built with the
            // argument true. Every other attribute in this constructor uses the parameterless
            // constructor plus an Alias.
            User.UserIDProperty = User.UserType.RegisterSimpleProperty("UserID", typeof(long), null, false, new object[] {
                        new SimplePropertyAttribute(true) { Alias = "FUserID" }});
            // Each registration passes the property name, the CLR type, null, false and an
            // attribute array. The Alias in the attribute names the column, here FOrgID.
            User.OrgIDProperty = User.UserType.RegisterSimpleProperty("OrgID", typeof(int), null, false, new object[] {
                        new SimplePropertyAttribute { Alias = "FOrgID" }});
            User.PhoneProperty = User.UserType.RegisterSimpleProperty("Phone", typeof(string), null, false, new object[] {
                        new SimplePropertyAttribute { Alias = "FPhone" }});
            User.UserNameProperty = User.UserType.RegisterSimpleProperty("UserName", typeof(string), null, false, new object[] {
                        new SimplePropertyAttribute { Alias = "FName" }});
            User.PrimaryGroupProperty = User.UserType.RegisterSimpleProperty("PrimaryGroup", typeof(int), null, false, new object[] {
                        new SimplePropertyAttribute { Alias = "FPrimaryGroup" }});
            User.DescriptionProperty = User.UserType.RegisterSimpleProperty("Description", typeof(string), null, false, new object[] {
                        new SimplePropertyAttribute { Alias = "FDescription" }});
            User.WeiboAccontProperty = User.UserType.RegisterSimpleProperty("WeiboAccont", typeof(string), null, false, new object[] {
                        new SimplePropertyAttribute { Alias = "FMBACCONT" }});
            User.RegStateProperty = User.UserType.RegisterSimpleProperty("RegState", typeof(bool), null, false, new object[] {
                        new SimplePropertyAttribute { Alias = "FRegState" }});
            User.AccessTokenProperty = User.UserType.RegisterSimpleProperty("AccessToken", typeof(string), null, false, new object[] {
                        new SimplePropertyAttribute { Alias = "FAccessToken" }});
            User.TokenSecretProperty = User.UserType.RegisterSimpleProperty("TokenSecret", typeof(string), null, false, new object[] {
                        new SimplePropertyAttribute { Alias = "FTokenSecret" }});
            User.WeiboUserIdProperty = User.UserType.RegisterSimpleProperty("WeiboUserId", typeof(string), null, false, new object[] {
                        new SimplePropertyAttribute { Alias = "FWeiboUserId" }});
            User.UserAccountProperty = User.UserType.RegisterSimpleProperty("UserAccount", typeof(string), null, false, new object[] {
                        new SimplePropertyAttribute { Alias = "FUserAccount" }});
            User.ForbiddenProperty = User.UserType.RegisterSimpleProperty("Forbidden", typeof(string), null, false, new object[] {
                        new SimplePropertyAttribute { Alias = "FFORBIDSTATUS" }});
            // Registered with typeof(Nullable<int>), which lets the SafeMode getter cast a stored
            // null to null.
            User.SafeModeProperty = User.UserType.RegisterSimpleProperty("SafeMode", typeof(Nullable<int>), null, false, new object[] {
                        new SimplePropertyAttribute { Alias = "FSafeMode" }});
            User.UserTypeProperty = User.UserType.RegisterSimpleProperty("UserType", typeof(string), null, false, new object[] {
                        new SimplePropertyAttribute { Alias = "FUserType" }});
            User.CustIDProperty = User.UserType.RegisterSimpleProperty("CustID", typeof(Nullable<int>), null, false, new object[] {
                        new SimplePropertyAttribute { Alias = "FCustID" }});
            User.EmpIDProperty = User.UserType.RegisterSimpleProperty("EmpID", typeof(Nullable<int>), null, false, new object[] {
                        new SimplePropertyAttribute { Alias = "FEmpID" }});
            User.SupplierIDProperty = User.UserType.RegisterSimpleProperty("SupplierID", typeof(Nullable<int>), null, false, new object[] {
                        new SimplePropertyAttribute { Alias = "FSupplierID" }});
            User.PWDValiddayProperty = User.UserType.RegisterSimpleProperty("PWDValidday", typeof(string), null, false, new object[] {
                        new SimplePropertyAttribute { Alias = "FPWDValidday" }});
            User.UInvaliddateProperty = User.UserType.RegisterSimpleProperty("UInvaliddate", typeof(string), null, false, new object[] {
                        new SimplePropertyAttribute { Alias = "FUInvaliddate" }});
            User.UserCategoryProperty = User.UserType.RegisterSimpleProperty("UserCategory", typeof(string), null, false, new object[] {
                        new SimplePropertyAttribute { Alias = "FUserCategory" }});
            // From here, most registered names start with F. FIsLock, FUnlockTime, FIsSystemGen,
            // FErrorCount, FPassword, FMEMO and FDYNAMICPASSWORDID pass an empty attribute array
            // and so carry no alias.
            User.IsLockProperty = User.UserType.RegisterSimpleProperty("FIsLock", typeof(bool), null, false, new object[0]);
            User.UnlockTimeProperty = User.UserType.RegisterSimpleProperty("FUnlockTime", typeof(DateTime), null, false, new object[0]);
            // PwdValidDate and PwdModifyValidDate are registered under F-prefixed names and also
            // set an alias equal to that name.
            User.PwdValidDateProperty = User.UserType.RegisterSimpleProperty("FPwdValidDate", typeof(DateTime), null, false, new object[] {
                        new SimplePropertyAttribute { Alias = "FPwdValidDate" }});
            User.PwdModifyValidDateProperty = User.UserType.RegisterSimpleProperty("FPwdModifyValidDate", typeof(DateTime), null, false, new object[] {
                        new SimplePropertyAttribute { Alias = "FPwdModifyValidDate" }});
            User.IsSystemGenProperty = User.UserType.RegisterSimpleProperty("FIsSystemGen", typeof(bool), null, false, new object[0]);
            // FLoginCount likewise sets an alias identical to its registered name.
            User.LoginCountProperty = User.UserType.RegisterSimpleProperty("FLoginCount", typeof(int), null, false, new object[] {
                        new SimplePropertyAttribute { Alias = "FLoginCount" }});
            User.ErrorCountProperty = User.UserType.RegisterSimpleProperty("FErrorCount", typeof(int), null, false, new object[0]);
            User.PasswordProperty = User.UserType.RegisterSimpleProperty("FPassword", typeof(string), null, false, new object[0]);
            // The Salt descriptor is registered under the name FMEMO.
            User.SaltProperty = User.UserType.RegisterSimpleProperty("FMEMO", typeof(string), null, false, new object[0]);
            User.DynamicPasswordProperty = User.UserType.RegisterSimpleProperty("FDYNAMICPASSWORDID", typeof(int), null, false, new object[0]);
            // UserEmail, registered last, uses a plain name with the alias FEmail, in the same
            // style as the registrations before FIsLock.
            User.UserEmailProperty = User.UserType.RegisterSimpleProperty("UserEmail", typeof(string), null, false, new object[] {
                        new SimplePropertyAttribute { Alias = "FEmail" }});
        }
    }
}
