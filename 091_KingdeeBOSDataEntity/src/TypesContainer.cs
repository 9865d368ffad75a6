/*
 * Resolves class names to Type objects and creates instances of them, caching each successful
 * resolution in a process-wide dictionary. GetOrRegister checks the cache first, then Resolve
 * tries the runtime's own lookup. Next it loads the named assembly, by name and then by probing
 * for a DLL on disk, and finally scans assemblies already loaded. Both CreateInstance overloads go
 * through GetOrRegister and throw TypeLoadException when nothing is found.
 */
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Reflection;

namespace Kingdee.BOS
{
    /// <summary>
    /// The registry through which the platform finds classes by name ("Namespace.Type, Assembly" or a
    /// plain full name): each name is resolved once and kept in typesDict (the hot plug-in loader
    /// replaces entries there).
    /// </summary>
    public static class TypesContainer
    {
        /// <summary>
        /// Keys are the caller's exact string, compared ordinally, so "A.B" and " A.B " are
        /// separate entries even though both resolve to the same type after trimming.
        /// </summary>
        private static readonly ConcurrentDictionary<string, Type> typesDict = new ConcurrentDictionary<string, Type>(StringComparer.Ordinal);

        /// <summary>The type of that name; null when no assembly holds it.</summary>
        public static Type GetOrRegister(string className)
        {
            if (string.IsNullOrWhiteSpace(className))
            {
                return null;
            }
            Type type;
            // Only hits are ever stored, so a name that failed to resolve is searched again,
            // assemblies and disk included, on every call.
            if (typesDict.TryGetValue(className, out type))
            {
                return type;
            }
            type = Resolve(className.Trim());
            if (type != null)
            {
                // This is an indexer write rather than TryAdd, so if two threads resolve the same
                // name at once, the last one to finish sets the entry.
                typesDict[className] = type;
            }
            return type;
        }

        /// <summary>An instance of the named class (public parameterless constructor).</summary>
        public static T CreateInstance<T>(string className)
        {
            Type type = GetOrRegister(className);
            if (type == null)
            {
                throw new TypeLoadException(string.Format("The class {0} was not found.", className));
            }
            // Throws MissingMethodException when there is no public parameterless constructor, and
            // InvalidCastException when the type is not assignable to T.
            return (T)Activator.CreateInstance(type);
        }

        public static object CreateInstance(string className, params object[] args)
        {
            Type type = GetOrRegister(className);
            if (type == null)
            {
                throw new TypeLoadException(string.Format("The class {0} was not found.", className));
            }
            // The runtime picks the constructor whose parameters fit the run-time types of args;
            // with no args the parameterless one is used.
            return Activator.CreateInstance(type, args);
        }

        private static Type Resolve(string className)
        {
            // Handles assembly-qualified names and types in the core library or the calling
            // assembly; false makes a miss return null instead of throwing.
            Type type = Type.GetType(className, false);
            if (type != null)
            {
                return type;
            }
            string typeName = className;
            string assemblyName = null;
            int comma = FindAssemblySeparator(className);
            // A comma at position 0 is not treated as a separator, so the whole string stays the
            // type name and only the loaded-assembly scan runs, unfiltered.
            if (comma > 0)
            {
                typeName = className.Substring(0, comma).Trim();
                assemblyName = className.Substring(comma + 1).Trim();
            }
            if (!string.IsNullOrEmpty(assemblyName))
            {
                Assembly asm = LoadAssembly(assemblyName);
                if (asm != null)
                {
                    type = asm.GetType(typeName, false);
                    if (type != null)
                    {
                        return type;
                    }
                }
            }
            foreach (Assembly asm in AppDomain.CurrentDomain.GetAssemblies())
            {
                // When an assembly is given, only assemblies whose simple name matches are
                // searched, ignoring case and any version or key parts; when none is given, every
                // loaded assembly is searched.
                if (assemblyName != null && !string.Equals(asm.GetName().Name, new AssemblyName(assemblyName).Name, StringComparison.OrdinalIgnoreCase))
                {
                    continue;
                }
                type = asm.GetType(typeName, false);
                if (type != null)
                {
                    return type;
                }
            }
            return null;
        }

        /// <summary>Position of the comma between type name and assembly (commas inside generic brackets are skipped).</summary>
        private static int FindAssemblySeparator(string name)
        {
            int depth = 0;
            for (int i = 0; i < name.Length; i++)
            {
                char c = name[i];
                // Example: in "List`1[[A, B]], mscorlib" the comma inside the brackets is at depth
                // 2 and is skipped, and the index of the comma after "]]" is returned; -1 means
                // there is no top-level comma.
                if (c == '[') depth++;
                else if (c == ']') depth--;
                else if (c == ',' && depth == 0) return i;
            }
            return -1;
        }

        private static Assembly LoadAssembly(string assemblyName)
        {
            try
            {
                // Load failures of any kind are swallowed so that the disk probe below still runs.
                return Assembly.Load(assemblyName);
            }
            catch (Exception)
            {
            }
            // Not found by the loader: look beside the running assemblies (bin folder of the host).
            string simpleName = assemblyName.Split(',')[0].Trim();
            // Directories are tried in order: application base, private search path, then the
            // folder of this class's assembly; null or empty entries are skipped.
            foreach (string dir in new[] { AppDomain.CurrentDomain.BaseDirectory, AppDomain.CurrentDomain.RelativeSearchPath, Path.GetDirectoryName(typeof(TypesContainer).Assembly.Location) })
            {
                if (string.IsNullOrEmpty(dir))
                {
                    continue;
                }
                // In each directory both Name.dll and bin/Name.dll are tried, and the first
                // existing file that loads is returned.
                foreach (string candidate in new[] { Path.Combine(dir, simpleName + ".dll"), Path.Combine(dir, "bin", simpleName + ".dll") })
                {
                    if (File.Exists(candidate))
                    {
                        try
                        {
                            return Assembly.LoadFrom(candidate);
                        }
                        catch (Exception)
                        {
                        }
                    }
                }
            }
            // Null makes Resolve fall back to scanning loaded assemblies.
            return null;
        }
    }
}
