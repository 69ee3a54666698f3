using System;
using System.IO;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;
using System.Reflection;

namespace CaldaVan.CommonUtil {
    /// <summary>
    /// Builds a dictionary of messages indexed by type based on the
    /// current set of loaded assemblies.
    /// </summary>
    /// <remarks>To use this dictionary you must build it first.
    /// You only need to build the dictionary once.</remarks>
    public class MessageDictionary {
        /// <summary>
        /// Static, so every instance shares one table. Only the first constructed instance fills
        /// it; later instances find it non-null and skip building.
        /// </summary>
        static Dictionary<short, Type> dictionary;

        /// <summary>
        /// Held while the table is built, so instances created on several threads at once build
        /// it only once and none of them sees it half built.
        /// </summary>
        static readonly object buildLock = new object();

        /// <summary>
        /// Static like the table they describe, so every instance shares them.
        /// </summary>
        static List<Assembly> productAssemblies;
        static List<string> processedAssemblyNames;
        static List<string> failedAssemblyNames;

        /// <summary>
        /// Logger is used for debugging.
        /// </summary>
        public LoggerBase Logger { get; set; }

        /// <summary>
        /// A list of loaded assemblies which are built
        /// by the same product that loaded this assembly.
        /// </summary>
        /// <remarks>List is builty by Build() function.</remarks>
        public List<Assembly> ProductAssemblies { get { return productAssemblies; } set { productAssemblies = value; } }

        /// <summary>
        /// A list of assembly names that have been processed.
        /// </summary>
        public List<string> ProcessedAssemblyNames { get { return processedAssemblyNames; } set { processedAssemblyNames = value; } }

        /// <summary>
        /// A list of assembly names that have failed.
        /// </summary>
        public List<string> FailedAssemblyNames { get { return failedAssemblyNames; } set { failedAssemblyNames = value; } }

        /// <summary>
        /// Dictionary of types indexed by message type.
        /// </summary>
        public Dictionary<short, Type> Dictionary {
            get { return dictionary; }
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <remarks>The constructor builds the dictionary.</remarks>
        /// <param name="logger">Write debug information.</param>
        public MessageDictionary(LoggerBase logger = null) {
            Logger = logger;
            Build();
        }

        /// <summary>
        /// Get the types in an assembly that carry the message attribute.
        /// </summary>
        private static IEnumerable<Type> GetTypesWithMessageAttribute(Assembly assembly) {
            // GetTypes can fail partway when some types cannot load. The types that did load are
            // still scanned, so one broken type does not hide the others.
            Type[] types;
            try {
                types = assembly.GetTypes();
            }
            catch(ReflectionTypeLoadException exception) {
                StringBuilder sb = new StringBuilder(1024);
                sb.Append(exception);
                for(int i = 0; i < exception.LoaderExceptions.Length; ++i)
                    sb.AppendFormat("\n  LoaderExceptions[{0}]={1}", i, exception.LoaderExceptions[i]);

                Debug.Print(sb.ToString());
                // Entries for types that failed to load are null here, which is why the loop below
                // skips nulls.
                types = exception.Types;
            }
            foreach(var type in types)
                if(type != null && type.GetCustomAttributes(typeof(MessageAttribute), true).Length > 0)
                    yield return type;
        }

        /// <summary>
        /// iterate through product assemblies to build dictionary of message types.
        /// </summary>
        private void Build() {
            lock(buildLock) {
                // A table left by an earlier instance is reused as is, with the lists that built it.
                if(dictionary != null)
                    return;

                if(Logger != null)
                    Logger.Write("MessageDictionary:");

                dictionary = new Dictionary<short, Type>();

                ProductAssemblies = new List<Assembly>(GetLoadedProductAssemblies());

                // keep track of assemblies that we've processed to avoid
                // getting caught in cycles.
                ProcessedAssemblyNames = new List<string>();
                FailedAssemblyNames = new List<string>();

                // first, add the messages from assemblies that we know about.
                foreach(var assembly in ProductAssemblies)
                    BuildFromAssembly(assembly);
            }
        }

        /// <summary>
        /// Force messages to be built from an assembly, specifed by the name as a string.
        /// </summary>
        /// <param name="dllName">Name of the assembly to load.</param>
        public void BuildFromAssembly(string dllName) {
            AssemblyName assemblyName = new AssemblyName(dllName);
            BuildFromAssembly(assemblyName);
        }

        /// <summary>
        /// Force messages to be built from an assembly, specifed by the name.
        /// </summary>
        /// <param name="assemblyName">Name of the assembly to load.</param>
        public void BuildFromAssembly(AssemblyName assemblyName) {
            string assemblyFullName = assemblyName == null ? null : assemblyName.FullName;

            // Names that failed once are never retried. This keeps a missing reference from being
            // probed again on every scan.
            if(assemblyName == null || FailedAssemblyNames.Contains(assemblyFullName))
                return;

            var loadedAssemblies = GetLoadedProductAssemblies().ToArray();
            try {
                Assembly assembly = null;
                // An assembly already loaded is used first, matched by full name. Only after that
                // is the product loader tried, then Assembly.Load.
                foreach(var a in loadedAssemblies)
                    if(a.FullName == assemblyFullName) {
                        assembly = a;
                        break;
                    }

                if(assembly == null)
                    assembly = ProductInfo.Current.LoadAssemblyFromName(assemblyName, ResolveProductAssemblyOptions.Default);

                if(assembly == null)
                    assembly = Assembly.Load(assemblyName);

                if(assembly == null)
                    throw new FileLoadException(string.Format("Unable to load assembly from name: {0}", assemblyName));

                // Load failures are recorded only for the exception types caught below. Duplicate
                // or missing message type exceptions from the scan are not caught here, so they
                // still reach the caller.
                BuildFromAssembly(assembly);
            }
            catch(ArgumentNullException) {
                FailedAssemblyNames.Add(assemblyFullName);
            }
            catch(FileNotFoundException) {
                FailedAssemblyNames.Add(assemblyFullName);
            }
            catch(FileLoadException) {
                FailedAssemblyNames.Add(assemblyFullName);
            }
            catch(BadImageFormatException) {
                FailedAssemblyNames.Add(assemblyFullName);
            }

        }

        /// <summary>
        /// Force messages to be build from an assembly, specified by an Assembly object.
        /// </summary>
        /// <param name="assembly">Assembly containing messages.</param>
        public void BuildFromAssembly(Assembly assembly) {
            // Assemblies are marked as processed before their references are followed. Cyclic
            // references therefore end here instead of recursing forever.
            if(ProcessedAssemblyNames.Contains(assembly.FullName))
                return;

            ProcessedAssemblyNames.Add(assembly.FullName);

            foreach(Type type in GetTypesWithMessageAttribute(assembly)) {
                FieldInfo typeFieldInfo = null;
                foreach(FieldInfo field in type.GetFields())
                    if(field.Name == "MessageType") {
                        typeFieldInfo = field;
                        break;
                    }
                if(typeFieldInfo != null) {
                    // MessageType must be a public static short field. Any other field type makes
                    // this cast throw InvalidCastException.
                    short messageType = (short)typeFieldInfo.GetValue(null);
                    // Each code maps to exactly one class. A second class with the same code stops
                    // the build with an exception.
                    if(dictionary.ContainsKey(messageType))
                        throw new DuplicateMessageTypeException();

                    if(Logger != null)
                        Logger.Write("\t" + type.FullName + " (" + messageType + ")");

                    dictionary.Add(messageType, type);
                }
                else
                    throw new NoMessageTypeException();
            }

            // look through referenced assemblies for messages.
            foreach(var assemblyName in assembly.GetReferencedAssemblies())
                BuildFromAssembly(assemblyName);
        }


        /// <summary>
        /// Get a list of assemblies that were built with the same product
        /// key as this assembly, and which are loaded in the current AppDomain.
        /// </summary>
        public static IEnumerable<Assembly> GetLoadedProductAssemblies() {
            Assembly executingAssembly = Assembly.GetExecutingAssembly();
            var executingAssemblyName = executingAssembly.GetName();
            var publicKey = executingAssemblyName.GetPublicKey();

            var loadedAssemblies = AppDomain.CurrentDomain.GetAssemblies();
            foreach(var assembly in loadedAssemblies) {
                var assemblyName = assembly.GetName();
                var assemblyPublicKey = assemblyName.GetPublicKey();
                // Key arrays are compared by content. An assembly with no key yields an empty
                // array, and that only matches when this assembly is also unsigned.
                if(publicKey.SequenceEqual(assemblyPublicKey)) // Also checks for empty vectors
                    yield return assembly;
            }
        }

        /// <summary>
        /// Get a message of the specified type.
        /// </summary>
        /// <returns>An object of the specified message type.</returns>
        /// <param name="message">Message whose MessageType is used
        /// to find a message class in the dictionary.</param>
        public object GetMessageOfType(MessageBase message) {
            // MessageDictionary.Build() uses GetLoadedProductAssemblies(), which uses
            // the public key of the current executing assembly to find assemblies that
            // were build together.
            try {
                Type messageType;
                // An unknown code returns the generic message unchanged, not null.
                if(!dictionary.TryGetValue(message.Type, out messageType))
                    return (message);

                var constructorArgTypes = new Type[] { typeof(MessageBase) };
                // The specific class needs a public constructor taking one MessageBase. If it
                // lacks one, the constructor here is null, Invoke throws, and the catch returns
                // the original message.
                ConstructorInfo constructor = messageType.GetConstructor(constructorArgTypes);
                object[] constructorArgs = { message };
                return constructor.Invoke(constructorArgs);
            }
            catch {
                // if any error occurred (admittedly not a picky way to find out,) return the original
                // message. it will probably be of little value, but will prevent a crash.
                return (message);
            }
        }
    }
}
