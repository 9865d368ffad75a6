/*
 * Describes a service data shape as an ordered list of named properties and turns that shape into
 * a real .NET class at run time. DTOType keeps the property list and a version counter that
 * RegisterProperty and DeleteProperty raise. Under DTOClassBuilder's single lock, its CLRType
 * getter compares the version, the name text and the property classes with those of the last
 * build, and asks Build for a new class when any of them differ. Build emits into one process-wide
 * dynamic module a public serializable data-contract class. It has a field-backed property for
 * each plain property and a forwarding property for each refer property that can reach its target.
 * Each build uses a fresh type name, because names in the module cannot be reused.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;
using System.Reflection.Emit;
using System.Runtime.Serialization;

namespace Kingdee.BOS.DataEntity.Metadata.Service
{
    /// <summary>
    /// The shape of the data a web service takes or gives: named properties (simple, key, complex,
    /// collection, refer) in registration order. CLRType is a class generated from that shape (a public
    /// property per DTO property, marked as data contract in ServiceNamespace); NewInstance makes one.
    /// </summary>
    [Serializable]
    [DataContract(Namespace = "http://schema.kingdee.example/servicetypes")]
    public class DTOType : TypeName
    {
        [DataMember]
        private List<DTOProperty> _properties = new List<DTOProperty>();
        [NonSerialized]
        private Type _clrType;
        [NonSerialized]
        private Type[] _builtWith;
        [NonSerialized]
        private string _builtName;
        /// <summary>
        /// _version rises on every add or delete. _builtVersion starts at -1, so it matches no
        /// version until the first build; these build fields are not serialized, so a deserialized
        /// type builds its class anew.
        /// </summary>
        [NonSerialized]
        private int _version;
        [NonSerialized]
        private int _builtVersion = -1;

        public DTOType()
        {
        }

        public DTOType(string name)
        {
            this.Name = name;
        }

        /// <summary>The inner object of a wrapper that output leaves out as an element of its own.</summary>
        [DataMember]
        public bool IgnoreElement { get; set; }

        /// <summary>The properties, in registration order (a copy: deleting while walking it is safe).</summary>
        public ReadOnlyCollection<DTOProperty> Properties
        {
            // ToArray takes the copy, so the read-only view does not follow later registrations.
            get { return new ReadOnlyCollection<DTOProperty>(this.PropertyList.ToArray()); }
        }

        private List<DTOProperty> PropertyList
        {
            // Deserialization that skips the constructor can leave the field null, so the list is
            // made on demand here.
            get { return this._properties ?? (this._properties = new List<DTOProperty>()); }
        }

        /// <summary>The property of that name (case ignored); a name the type does not have throws.</summary>
        public DTOProperty this[string name]
        {
            get
            {
                DTOProperty property = this.FindProperty(name);
                if (property == null)
                {
                    throw new KeyNotFoundException(string.Format("The DTO type {0} has no property {1}.", this.Name, name));
                }
                return property;
            }
        }

        internal DTOProperty FindProperty(string name)
        {
            // Scans the properties in registration order and returns the first whose name matches.
            // A null name finds nothing.
            return name == null ? null : this.PropertyList.FirstOrDefault(p => string.Equals(p.Name, name, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>A type with one simple property (none when propertyName is empty).</summary>
        public static DTOType CreateSimpleDTOType<T>(string typeName, string propertyName, string ns, string svcns)
        {
            DTOType type = new DTOType(typeName) { Namespace = ns, ServiceNamespace = svcns };
            if (!string.IsNullOrEmpty(propertyName))
            {
                type.RegisterSimpleProperty<T>(propertyName);
            }
            return type;
        }

        /// <summary>Adds a property; a second property of the same name (case ignored) throws.</summary>
        public DTOType RegisterProperty(DTOProperty property)
        {
            if (property == null)
            {
                throw new ArgumentNullException("property");
            }
            if (string.IsNullOrEmpty(property.Name))
            {
                throw new ArgumentException("A DTO property needs a name.", "property");
            }
            // Names are compared ignoring case, so registering Code after CODE throws.
            if (this.FindProperty(property.Name) != null)
            {
                throw new ArgumentException(string.Format("The DTO type {0} already has a property {1}.", this.Name, property.Name), "property");
            }
            this.PropertyList.Add(property);
            // Raising the version makes the next CLRType read build a new class.
            this._version++;
            return this;
        }

        public DTOType RegisterSimpleProperty(string name, Type clrType)
        {
            return this.RegisterProperty(new DTOSimpleProperty(name, clrType));
        }

        public DTOType RegisterSimpleProperty<T>(string name)
        {
            return this.RegisterSimpleProperty(name, typeof(T));
        }

        /// <summary>Adds the key property of the entity the DTO stands for.</summary>
        public DTOType RegisterPKProperty(string name, Type clrType)
        {
            return this.RegisterProperty(new DTOPKProperty(name, clrType));
        }

        /// <summary>Removes the property of that name (case ignored), if there is one.</summary>
        public void DeleteProperty(string name)
        {
            DTOProperty property = this.FindProperty(name);
            if (property != null)
            {
                this.PropertyList.Remove(property);
                // Only an actual removal raises the version, so deleting an unknown name keeps the
                // built class in use.
                this._version++;
            }
        }

        /// <summary>
        /// The generated class. It is made again when the properties, the name or the class of a
        /// property's DTO type changed since it was made.
        /// </summary>
        public Type CLRType
        {
            get
            {
                // One lock covers all DTO types. The monitor lets the same thread enter again, so
                // a CLRType read of another DTO type made while this one is worked out proceeds,
                // while other threads wait for the whole build.
                lock (DTOClassBuilder.SyncRoot)
                {
                    if (!DTOClassBuilder.Enter(this))
                    {
                        // The type holds itself (directly or further down): the inner one is a plain object.
                        return typeof(object);
                    }
                    try
                    {
                        // The property classes are read on every call because they can differ from
                        // those of the last build even when this type's list did not change. A
                        // property without a class counts as object.
                        Type[] propertyTypes = this.PropertyList.Select(p => p.CLRType ?? typeof(object)).ToArray();
                        string name = this.ToString();
                        // A build is forced by any of four checks: nothing built yet, properties
                        // added or removed, a different ToString text, or property classes that
                        // differ in order or value from the ones used last time.
                        if (this._clrType == null || this._builtVersion != this._version || this._builtName != name || !propertyTypes.SequenceEqual(this._builtWith))
                        {
                            this._clrType = DTOClassBuilder.Build(this, propertyTypes);
                            this._builtWith = propertyTypes;
                            this._builtVersion = this._version;
                            this._builtName = name;
                        }
                        return this._clrType;
                    }
                    finally
                    {
                        // Leave runs even when Build throws, so a failed build does not leave the
                        // type marked, where every later read would return object.
                        DTOClassBuilder.Leave(this);
                    }
                }
            }
        }

        /// <summary>A new, empty object of the generated class (complex properties are left null).</summary>
        public object NewInstance()
        {
            // Uses the public parameterless constructor that Build defines.
            return Activator.CreateInstance(this.CLRType);
        }
    }

    /// <summary>Makes the classes of DTO types in a dynamic assembly that lives with the process.</summary>
    internal static class DTOClassBuilder
    {
        /// <summary>
        /// Guards module, usedNames and building. CLRType holds this lock around every call to
        /// Build.
        /// </summary>
        internal static readonly object SyncRoot = new object();
        private static ModuleBuilder module;
        private static readonly HashSet<string> usedNames = new HashSet<string>(StringComparer.Ordinal);
        /// <summary>
        /// Holds the DTO types whose CLRType is being worked out on the current call chain.
        /// </summary>
        private static readonly HashSet<DTOType> building = new HashSet<DTOType>();

        internal static bool Enter(DTOType type)
        {
            return building.Add(type);
        }

        internal static void Leave(DTOType type)
        {
            building.Remove(type);
        }

        private static ModuleBuilder Module
        {
            get
            {
                if (module == null)
                {
                    // Run access means the assembly is never saved and lives until the process
                    // ends. It is made once, on the first build.
                    AssemblyBuilder asm = AppDomain.CurrentDomain.DefineDynamicAssembly(new AssemblyName("Kingdee.BOS.DataEntity.DTOClasses"), AssemblyBuilderAccess.Run);
                    module = asm.DefineDynamicModule("Kingdee.BOS.DataEntity.DTOClasses");
                }
                return module;
            }
        }

        private static string UniqueName(DTOType dt)
        {
            // A type named Order in namespace Sales becomes Sales.Order. Characters that have
            // meaning in type-name syntax, such as a space or a bracket, become underscores.
            string name = string.IsNullOrEmpty(dt.Name) ? "DTO" : dt.Name;
            name = string.IsNullOrEmpty(dt.Namespace) ? name : dt.Namespace + "." + name;
            foreach (char c in new[] { ',', '[', ']', '+', '&', '*', '\\', '`', ' ' })
            {
                name = name.Replace(c, '_');
            }
            string unique = name;
            // A name already used gets _1, _2 and so on: building Sales.Order three times gives
            // Sales.Order, Sales.Order_1 and Sales.Order_2. Names are never released, because the
            // module keeps every type it made.
            for (int i = 1; !usedNames.Add(unique); i++)
            {
                unique = name + "_" + i;
            }
            return unique;
        }

        internal static Type Build(DTOType dt, Type[] propertyTypes)
        {
            TypeBuilder tb = Module.DefineType(UniqueName(dt), TypeAttributes.Public | TypeAttributes.Class | TypeAttributes.Serializable);
            tb.DefineDefaultConstructor(MethodAttributes.Public);
            tb.SetCustomAttribute(DataContract(dt));
            // Properties is a copy in the same order as PropertyList, so properties[i] lines up
            // with the propertyTypes[i] that CLRType computed.
            IList<DTOProperty> properties = dt.Properties;
            Dictionary<string, MethodBuilder> getters = new Dictionary<string, MethodBuilder>(StringComparer.OrdinalIgnoreCase);
            List<int> refers = new List<int>();
            // Plain properties are defined first, so every refer property, whatever its position,
            // can find the getter of the property it reaches into.
            for (int i = 0; i < properties.Count; i++)
            {
                if (properties[i] is DTOReferProperty)
                {
                    refers.Add(i);
                    continue;
                }
                // The getter is kept under the property name with case ignored, matching
                // RegisterProperty, which also ignores case.
                getters[properties[i].Name] = DefineFieldProperty(tb, properties[i].Name, propertyTypes[i], i);
            }
            foreach (int i in refers)
            {
                DTOReferProperty refer = (DTOReferProperty)properties[i];
                MethodBuilder innerGetter = null;
                PropertyInfo target = null;
                // A refer property can forward only when it names a property defined in the first
                // pass whose class has a public instance property called ReferPropertyName.
                if (refer.ReferProperty != null && getters.TryGetValue(refer.ReferProperty.Name, out innerGetter))
                {
                    target = innerGetter.ReturnType.GetProperty(refer.ReferPropertyName ?? string.Empty, BindingFlags.Instance | BindingFlags.Public);
                }
                // The target must have exactly the refer property's class and both accessors. The
                // holder must be a reference type because the emitted code tests it against null.
                // Otherwise the refer property becomes an ordinary stored property.
                if (target != null && target.PropertyType == propertyTypes[i] && target.CanRead && target.CanWrite && !innerGetter.ReturnType.IsValueType)
                {
                    // Either way the data-member order is the registration index: for Id, Customer
                    // and CustName the orders are 0, 1 and 2, even though CustName is defined
                    // last.
                    DefineReferProperty(tb, refer.Name, propertyTypes[i], i, innerGetter, target);
                }
                else
                {
                    DefineFieldProperty(tb, refer.Name, propertyTypes[i], i);
                }
            }
            // CreateType finishes the class, and the type builder cannot be changed after this.
            return tb.CreateType();
        }

        private static CustomAttributeBuilder DataContract(DTOType dt)
        {
            List<PropertyInfo> names = new List<PropertyInfo>();
            List<object> values = new List<object>();
            // Name and Namespace are set only when they are given; otherwise the serializer's own
            // defaults for the class apply.
            if (!string.IsNullOrEmpty(dt.Name))
            {
                names.Add(typeof(DataContractAttribute).GetProperty("Name"));
                values.Add(dt.Name);
            }
            if (!string.IsNullOrEmpty(dt.ServiceNamespace))
            {
                names.Add(typeof(DataContractAttribute).GetProperty("Namespace"));
                values.Add(dt.ServiceNamespace);
            }
            return new CustomAttributeBuilder(typeof(DataContractAttribute).GetConstructor(Type.EmptyTypes), new object[0], names.ToArray(), values.ToArray());
        }

        private static CustomAttributeBuilder DataMember(string name, int order)
        {
            // Every member gets an explicit name and order, so the data contract keeps
            // registration order rather than the serializer's alphabetical default.
            return new CustomAttributeBuilder(typeof(DataMemberAttribute).GetConstructor(Type.EmptyTypes), new object[0],
                new[] { typeof(DataMemberAttribute).GetProperty("Name"), typeof(DataMemberAttribute).GetProperty("Order") },
                new object[] { name, order });
        }

        /// <summary>
        /// SpecialName marks these methods as property accessors, and HideBySig matches what
        /// compiled accessors carry.
        /// </summary>
        private const MethodAttributes AccessorAttributes = MethodAttributes.Public | MethodAttributes.SpecialName | MethodAttributes.HideBySig;

        private static MethodBuilder DefineFieldProperty(TypeBuilder tb, string name, Type type, int order)
        {
            // The backing field is private and is named after the property with an underscore in
            // front.
            FieldBuilder field = tb.DefineField("_" + name, type, FieldAttributes.Private);
            PropertyBuilder pb = tb.DefineProperty(name, PropertyAttributes.None, type, null);
            MethodBuilder getter = tb.DefineMethod("get_" + name, AccessorAttributes, type, Type.EmptyTypes);
            ILGenerator il = getter.GetILGenerator();
            il.Emit(OpCodes.Ldarg_0);
            il.Emit(OpCodes.Ldfld, field);
            il.Emit(OpCodes.Ret);
            MethodBuilder setter = tb.DefineMethod("set_" + name, AccessorAttributes, null, new[] { type });
            il = setter.GetILGenerator();
            il.Emit(OpCodes.Ldarg_0);
            il.Emit(OpCodes.Ldarg_1);
            il.Emit(OpCodes.Stfld, field);
            il.Emit(OpCodes.Ret);
            pb.SetGetMethod(getter);
            pb.SetSetMethod(setter);
            pb.SetCustomAttribute(DataMember(name, order));
            // The getter is returned so Build can find it again when wiring refer properties.
            return getter;
        }

        /// <summary>A property that reads and writes the property target of the object innerGetter gives (nothing when it has none).</summary>
        private static void DefineReferProperty(TypeBuilder tb, string name, Type type, int order, MethodBuilder innerGetter, PropertyInfo target)
        {
            PropertyBuilder pb = tb.DefineProperty(name, PropertyAttributes.None, type, null);
            MethodBuilder getter = tb.DefineMethod("get_" + name, AccessorAttributes, type, Type.EmptyTypes);
            ILGenerator il = getter.GetILGenerator();
            LocalBuilder inner = il.DeclareLocal(innerGetter.ReturnType);
            Label has = il.DefineLabel();
            il.Emit(OpCodes.Ldarg_0);
            il.Emit(OpCodes.Call, innerGetter);
            il.Emit(OpCodes.Stloc, inner);
            il.Emit(OpCodes.Ldloc, inner);
            il.Emit(OpCodes.Brtrue_S, has);
            // When the holder is null, the getter returns the default of the property class: a
            // zeroed value from a fresh local for value types, null otherwise. With CustName
            // forwarding to Customer.Name, reading CustName while Customer is null gives null.
            if (type.IsValueType)
            {
                LocalBuilder empty = il.DeclareLocal(type);
                il.Emit(OpCodes.Ldloca, empty);
                il.Emit(OpCodes.Initobj, type);
                il.Emit(OpCodes.Ldloc, empty);
            }
            else
            {
                il.Emit(OpCodes.Ldnull);
            }
            il.Emit(OpCodes.Ret);
            il.MarkLabel(has);
            il.Emit(OpCodes.Ldloc, inner);
            // Callvirt fits here because Build only forwards through a reference-type holder.
            il.Emit(OpCodes.Callvirt, target.GetGetMethod());
            il.Emit(OpCodes.Ret);
            MethodBuilder setter = tb.DefineMethod("set_" + name, AccessorAttributes, null, new[] { type });
            il = setter.GetILGenerator();
            inner = il.DeclareLocal(innerGetter.ReturnType);
            Label set = il.DefineLabel();
            il.Emit(OpCodes.Ldarg_0);
            il.Emit(OpCodes.Call, innerGetter);
            il.Emit(OpCodes.Stloc, inner);
            il.Emit(OpCodes.Ldloc, inner);
            // A null holder makes the setter return without storing, so writing CustName while
            // Customer is null has no effect.
            il.Emit(OpCodes.Brtrue_S, set);
            il.Emit(OpCodes.Ret);
            il.MarkLabel(set);
            il.Emit(OpCodes.Ldloc, inner);
            il.Emit(OpCodes.Ldarg_1);
            il.Emit(OpCodes.Callvirt, target.GetSetMethod());
            il.Emit(OpCodes.Ret);
            pb.SetGetMethod(getter);
            pb.SetSetMethod(setter);
            pb.SetCustomAttribute(DataMember(name, order));
        }
    }
}
