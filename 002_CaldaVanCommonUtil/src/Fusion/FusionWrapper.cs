using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using CaldaVan.CommonUtil.FusionApi;

namespace CaldaVan.CommonUtil.Fusion
{
    /// <summary>
    /// Provides static methods related to fusion functionality.
    /// </summary>
    public static class FusionWrapper
    {
        /// <summary>
        /// Returns an enumerator of <see cref="AssemblyName"/> cached.
        /// </summary>
        /// <param name="precompiledCache">
        /// <see langword="true"/> to include precompiled (ngen) assemblies; otherwise, <see langword="false"/>.
        /// The default is <see langword="false"/>.
        /// </param>
        /// <param name="globalAssemblyCache">
        /// <see langword="true"/> to include global assemblies; otherwise, <see langword="false"/>.
        /// The default is <see langword="true"/>.
        /// </param>
        /// <param name="downloadCache">
        /// <see langword="true"/> to include assemblies in the download cache; otherwise, <see langword="false"/>.
        /// The default is <see langword="false"/>.
        /// </param>
        /// <remarks>
        /// For enumeration criteria, see the description of the parameters above.
        /// </remarks>
        /// <seealso cref="EnumCachedAssemblyNames(string,bool,bool,bool,bool,bool,bool)"/>
        /// <seealso cref="EnumCachedComAssemblyNames(ASM_CACHE_FLAGS)"/>
        public static IEnumerable<AssemblyName> EnumCachedAssemblyNames(
            bool precompiledCache = false, bool globalAssemblyCache = true, bool downloadCache = false)
        {
            // No flag set leaves None, and what the cache returns for None is decided by the
            // native API.
            ASM_CACHE_FLAGS cacheFlags = ASM_CACHE_FLAGS.None;
            if (precompiledCache)
            {
                cacheFlags |= ASM_CACHE_FLAGS.ZAP;
            }
            if (globalAssemblyCache)
            {
                cacheFlags |= ASM_CACHE_FLAGS.GAC;
            }
            if (downloadCache)
            {
                cacheFlags |= ASM_CACHE_FLAGS.DOWNLOAD;
            }

            // Display all the information.
            ASM_DISPLAY_FLAGS displayFlags = ASM_DISPLAY_FLAGS.FULL;

            // The helper's native enumerator is released only if the enumeration is read to the
            // end. Disposing this iterator early ends the helper without that release.
            using (IEnumerator<IAssemblyName> enumerator = EnumCachedComAssemblyNames(cacheFlags).GetEnumerator())
            {
                while (enumerator.MoveNext())
                {
                    IAssemblyName assemblyName = enumerator.Current;
                    AssemblyName clrAssemblyName = ToAssemblyName(assemblyName, displayFlags);
                    yield return clrAssemblyName;
                }
            }
        }

        /// <summary>
        /// Returns an enumerator of <see cref="AssemblyName"/> from the specified assembly name.
        /// </summary>
        /// <param name="assemblyName">The assembly name.</param>
        /// <param name="setDefaultValues">
        /// <see langword="true"/> to set default values of the assembly name that has not been specified in <paramref name="assemblyName"/>; otherwise, <see langword="false"/>.
        /// The default is <see langword="true"/>.
        /// </param>
        /// <param name="parseDisplayName">
        /// <see langword="true"/> to parse <paramref name="assemblyName"/> as an assembly display name; otherwise, <see langword="false"/>.
        /// The default is <see langword="false"/>.
        /// </param>
        /// <param name="verifyFriendAssemblyName">
        /// <see langword="true"/> to verify the format of <paramref name="assemblyName"/>; otherwise, <see langword="false"/>.
        /// The default is <see langword="false"/>.
        /// </param>
        /// <param name="precompiledCache">
        /// <see langword="true"/> to include precompiled (ngen) assemblies; otherwise, <see langword="false"/>.
        /// The default is <see langword="false"/>.
        /// </param>
        /// <param name="globalAssemblyCache">
        /// <see langword="true"/> to include global assemblies; otherwise, <see langword="false"/>.
        /// The default is <see langword="true"/>.
        /// </param>
        /// <param name="downloadCache">
        /// <see langword="true"/> to include assemblies in the download cache; otherwise, <see langword="false"/>.
        /// The default is <see langword="false"/>.
        /// </param>
        /// <remarks>
        /// <para>
        /// For enumeration criteria, see the description of the parameters above.
        /// </para>
        /// <para>
        /// | Parameter                  | Original                                | Passed as   |<br/>
        /// | -------------------------- | --------------------------------------- | ----------- |<br/>
        /// | <paramref name="setDefaultValues"/> | CANOF_SET_DEFAULT_VALUES                | CreateFlags |<br/>
        /// | <paramref name="parseDisplayName"/> | CANOF_PARSE_DISPLAY_NAME                | CreateFlags |<br/>
        /// | <paramref name="verifyFriendAssemblyName"/>         | CANOF_VERIFY_FRIEND_ASSEMBLY_NAME       | CreateFlags |<br/>
        /// | <paramref name="precompiledCache"/>     | ASM_CACHE_ZAP                           | CacheFlags  |<br/>
        /// | <paramref name="globalAssemblyCache"/>  | ASM_CACHE_GAC                           | CacheFlags  |<br/>
        /// | <paramref name="downloadCache"/>        | ASM_CACHE_DOWNLOAD                      | CacheFlags  |
        /// </para>
        /// </remarks>
        public static IEnumerable<AssemblyName> EnumCachedAssemblyNames(
            string assemblyName, bool setDefaultValues = true, bool parseDisplayName = false, bool verifyFriendAssemblyName = false, bool precompiledCache = false, bool globalAssemblyCache = true, bool downloadCache = false)
        {
            // These flags only control how assemblyName is parsed into the query object;
            // cacheFlags below choose which caches are searched.
            CREATE_ASM_NAME_OBJ_FLAGS nameFlags = CREATE_ASM_NAME_OBJ_FLAGS.None;
            if (setDefaultValues)
            {
                nameFlags |= CREATE_ASM_NAME_OBJ_FLAGS.SET_DEFAULT_VALUES;
            }
            if (parseDisplayName)
            {
                nameFlags |= CREATE_ASM_NAME_OBJ_FLAGS.PARSE_DISPLAY_NAME;
            }
            if (verifyFriendAssemblyName)
            {
                nameFlags |= CREATE_ASM_NAME_OBJ_FLAGS.VERIFY_FRIEND_ASSEMBLYNAME;
            }

            ASM_CACHE_FLAGS cacheFlags = ASM_CACHE_FLAGS.None;
            if (precompiledCache)
            {
                cacheFlags |= ASM_CACHE_FLAGS.ZAP;
            }
            if (globalAssemblyCache)
            {
                cacheFlags |= ASM_CACHE_FLAGS.GAC;
            }
            if (downloadCache)
            {
                cacheFlags |= ASM_CACHE_FLAGS.DOWNLOAD;
            }

            // Display all the information.
            ASM_DISPLAY_FLAGS displayFlags = ASM_DISPLAY_FLAGS.FULL;

            using (IEnumerator<IAssemblyName> enumerator = EnumCachedComAssemblyNames(assemblyName, nameFlags, cacheFlags).GetEnumerator())
            {
                while (enumerator.MoveNext())
                {
                    IAssemblyName curr = enumerator.Current;
                    AssemblyName assemblyNameObject = ToAssemblyName(curr, displayFlags);
                    yield return assemblyNameObject;
                }
            }
        }

        /// <summary>
        /// Returns an enumerator of COM <see cref="IAssemblyName"/> cached.
        /// </summary>
        /// <param name="cacheFlags">The cache flags. Combine these flags with the bitwise OR operator.</param>
        /// <exception cref="COMException">
        /// Any error (HRESULT value) returned by COM functions.
        /// </exception>
        /// <exception cref="InvalidOperationException">
        /// Unable to create an assembly cache enumerator.
        /// </exception>
        /// <seealso cref="EnumCachedAssemblyNames(bool,bool,bool)"/>
        internal static IEnumerable<IAssemblyName> EnumCachedComAssemblyNames(ASM_CACHE_FLAGS cacheFlags)
        {
            // The COM call runs on the first MoveNext, not when this method is called, because
            // this is an iterator; its exceptions appear at that point.
            IAssemblyEnum enumerator = null;
            IAssemblyName name = null;
            Native.CreateAssemblyEnum(out enumerator, IntPtr.Zero, IntPtr.Zero, cacheFlags, IntPtr.Zero);
            if (enumerator == null)
            {
                throw new InvalidOperationException("Unable to create assembly cache enumerator.");
            }

            while (true)
            {
                try
                {
                    // The previous item is released here, when the caller asks for the next one.
                    // So each yielded IAssemblyName is only valid until the caller advances the
                    // iteration, and a caller that keeps it must not use it after that.
                    if (name != null)
                    {
                        Marshal.ReleaseComObject(name);
                        name = null;
                    }
                    const uint dwFlags = 0; // Reserved. Must be 0.
                    enumerator.GetNextAssembly(
                        IntPtr.Zero,
                        out name,
                        dwFlags);
                }
                catch
                {
                    // On failure the half-filled item and the enumerator are released before the
                    // exception is passed on. Nothing else would release them once the iterator
                    // has failed.
                    if (name != null)
                    {
                        Marshal.ReleaseComObject(name);
                    }
                    Marshal.ReleaseComObject(enumerator);
                    throw;
                }

                // A null name means the enumeration is finished. The loop ends and the enumerator
                // is released below.
                if (name != null)
                {
                    yield return name;
                    continue;
                }
                break;
            }

            // This runs only when the enumeration is read to the end. If the caller stops early or
            // disposes the iterator, this line is skipped and the enumerator is left to the
            // runtime callable wrapper's finalization.
            Marshal.ReleaseComObject(enumerator);
        }

        /// <summary>
        /// Returns an enumerator of COM <see cref="IAssemblyName"/> from the specified assembly name.
        /// </summary>
        /// <param name="assemblyName">
        /// The fully qualified assembly name or display name of an assembly.
        /// </param>
        /// <param name="nameFlags">The assembly name parser flags. Combine these flags with the bitwise OR operator.</param>
        /// <param name="cacheFlags">The cache flags. Combine these flags with the bitwise OR operator.</param>
        /// <exception cref="COMException">
        /// Any error (HRESULT value) returned by COM functions.
        /// </exception>
        /// <exception cref="InvalidOperationException">
        /// Unable to create an assembly name or an assembly cache enumerator.
        /// </exception>
        /// <seealso cref="EnumCachedAssemblyNames(string,bool,bool,bool,bool,bool,bool)"/>
        internal static IEnumerable<IAssemblyName> EnumCachedComAssemblyNames(
            string assemblyName, CREATE_ASM_NAME_OBJ_FLAGS nameFlags, ASM_CACHE_FLAGS cacheFlags)
        {
            IAssemblyEnum enumerator = null;
            IAssemblyName name = null;
            // Display-name parsing, default values and friend-name checks all come from nameFlags.
            // The created name object is the filter passed to CreateAssemblyEnum.
            Native.CreateAssemblyNameObject(out name, assemblyName, nameFlags, IntPtr.Zero);
            if (name == null)
            {
                throw new InvalidOperationException("Unable to create assembly name to query from.");
            }

            try
            {
                // If creating the enumerator fails, the name object is released in the catch
                // below. If it succeeds, the name object is reused as the loop variable and is
                // released on the first call to get the next item.
                Native.CreateAssemblyEnum(out enumerator, IntPtr.Zero, name, cacheFlags, IntPtr.Zero);
                if (enumerator == null)
                {
                    throw new InvalidOperationException("Unable to create assembly cache enumerator.");
                }
            }
            catch
            {
                if (name != null)
                {
                    Marshal.ReleaseComObject(name);
                }
                throw;
            }

            while (true)
            {
                try
                {
                    // On the first pass, this releases the query name object created above. After
                    // that, it releases the item the caller has already received.
                    if (name != null)
                    {
                        Marshal.ReleaseComObject(name);
                        name = null;
                    }
                    const uint dwFlags = 0; // Reserved. Must be 0.
                    enumerator.GetNextAssembly(
                        IntPtr.Zero,
                        out name,
                        dwFlags);
                }
                catch
                {
                    if (name != null)
                    {
                        Marshal.ReleaseComObject(name);
                    }
                    Marshal.ReleaseComObject(enumerator);
                    throw;
                }

                if (name != null)
                {
                    yield return name;
                    continue;
                }
                break;
            }

            // This is reached only after the enumeration is read to the end. Stopping early skips
            // this release.
            Marshal.ReleaseComObject(enumerator);
        }

        /// <summary>
        /// Returns an enumerator of attribute from an identity enumerator, and then releases it if specified.
        /// </summary>
        /// <param name="enumerator">The enumerator of attribute.</param>
        /// <param name="release">
        /// <see langword="true"/> to release the enumerator; otherwise, <see langword="false"/>.
        /// The default is <see langword="true"/>.
        /// </param>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="enumerator"/> is <see langword="null"/>.
        /// </exception>
        /// <exception cref="COMException">
        /// Any error (HRESULT value) returned by COM functions.
        /// </exception>
        internal static IEnumerable<IDENTITY_ATTRIBUTE> EnumerateAttributes(this IEnumIDENTITY_ATTRIBUTE enumerator, bool release = true)
        {
            if (enumerator == null)
            {
                throw new ArgumentNullException("enumerator");
            }

            try
            {
                enumerator.Reset();
                // The one-element array is reused for every call. Each value is copied out by
                // yield return before the next call overwrites the slot.
                var attributes = new IDENTITY_ATTRIBUTE[1];
                // The loop goes on while exactly one attribute is returned; any other count ends
                // it. Reset runs first so enumeration always starts at the beginning, even on an
                // enumerator that was partly read.
                while (enumerator.Next(1, attributes) == 1)
                {
                    yield return attributes[0];
                }
                attributes = null;
            }
            finally
            {
                // This also runs when the caller disposes the iteration early, so with release
                // true the COM enumerator is released whichever way the enumeration ends.
                if (release)
                {
                    Marshal.ReleaseComObject(enumerator);
                }
            }
        }

        /// <summary>
        /// Gets an <see cref="IAssemblyName"/> object that is retrieved from a specified file.
        /// </summary>
        /// <param name="filePath">
        /// The fully qualified name of a file from which the <see cref="IAssemblyName"/> will be retrieved.
        /// </param>
        /// <returns>An <see cref="IAssemblyName"/> object that is retrieved from a specified file.</returns>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="filePath"/> is <see langword="null"/>.
        /// </exception>
        /// <exception cref="FileNotFoundException">
        /// <paramref name="filePath"/> is not found.
        /// </exception>
        /// <exception cref="ArgumentException">
        /// <paramref name="filePath"/> is empty.
        /// <para>-or-</para>
        /// <paramref name="filePath"/> contains invalid characters.
        /// </exception>
        /// <exception cref="ArgumentOutOfRangeException">
        /// <para>The length of <paramref name="filePath"/> exceeds the system-defined maximum length (260 characters).</para>
        /// <para>-or-</para>
        /// <para>It's not on a local computer.</para>
        /// </exception>
        /// <exception cref="COMException">
        /// Any error (HRESULT value) returned by COM functions.
        /// </exception>
        /// <exception cref="SecurityException">
        /// Querying for <see cref="AssemblyIdentity"/> for getting <see cref="AssemblyName"/> requires FileIOPermission.
        /// </exception>
        internal static T GetAssemblyIdentityFromFile<T>(string filePath) where T : class
        {
            Type type = typeof(T);
            // The interface ID comes from the GuidAttribute of T, so T must be a COM interface
            // type that the native function supports. Otherwise the cast or the native call fails.
            Guid riid = type.GUID;
            object obj;
            Native.GetAssemblyIdentityFromFile(filePath, ref riid, out obj);
            return (T)obj;
        }

        /// <summary>
        /// Gets an <see cref="IAssemblyName"/> object that is retrieved from a specified file.
        /// </summary>
        /// <param name="filePath">
        /// The fully qualified name of a file from which the <see cref="IAssemblyName"/> will be retrieved.
        /// </param>
        /// <param name="identity">An <see cref="IAssemblyName"/> object that is retrieved from a specified file.</param>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="filePath"/> is <see langword="null"/>.
        /// </exception>
        /// <exception cref="FileNotFoundException">
        /// <paramref name="filePath"/> is not found.
        /// </exception>
        /// <exception cref="ArgumentException">
        /// <paramref name="filePath"/> is empty.
        /// <para>-or-</para>
        /// <paramref name="filePath"/> contains invalid characters.
        /// </exception>
        /// <exception cref="ArgumentOutOfRangeException">
        /// <para>The length of <paramref name="filePath"/> exceeds the system-defined maximum length (260 characters).</para>
        /// <para>-or-</para>
        /// <para>It's not on a local computer.</para>
        /// </exception>
        /// <exception cref="COMException">
        /// Any error (HRESULT value) returned by COM functions.
        /// </exception>
        /// <exception cref="SecurityException">
        /// Querying for <see cref="AssemblyIdentity"/> for getting <see cref="AssemblyName"/> requires FileIOPermission.
        /// </exception>
        internal static void GetAssemblyIdentityFromFile<T>(string filePath, out T identity) where T : class
        {
            // identity is set to null first so the out parameter is assigned even if the call
            // below throws.
            identity = null;
            identity = GetAssemblyIdentityFromFile<T>(filePath);
        }

        /// <summary>
        /// Returns the path of an assembly from the cache.
        /// </summary>
        /// <param name="assemblyName">The <see cref="AssemblyName"/> to get its path from cache.</param>
        /// <param name="processor">
        /// The <see cref="ProcessorArchitecture"/> of an assembly.
        /// When <see langword="null"/>, the processor architecture of <paramref name="assemblyName"/> is used.
        /// The default is null.
        /// </param>
        /// <returns>The full path of an assembly.</returns>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="assemblyName"/> is <see langword="null"/>.
        /// </exception>
        /// <exception cref="ArgumentException">
        /// <paramref name="assemblyName"/> is a zero-length string.
        /// </exception>
        /// <exception cref="FormatException">
        /// <paramref name="assemblyName"/> is invalid.
        /// </exception>
        /// <exception cref="InvalidComObjectException">
        /// A COM object has no managed runtime callable wrapper (RCW).
        /// </exception>
        /// <exception cref="COMException">
        /// Any error (HRESULT value) returned by COM functions.
        /// </exception>
        /// <seealso cref="QueryAssemblyInfo(AssemblyName,bool,bool,ProcessorArchitecture?)"/>
        public static string GetAssemblyPath(
            AssemblyName assemblyName, ProcessorArchitecture? processor = null)
        {
            // An explicit processor overrides the architecture stored in assemblyName. When
            // assemblyName.ProcessorArchitecture is None, the query then falls back to the current
            // machine's architecture.
            ProcessorArchitecture processorArchitecture = processor ?? assemblyName.ProcessorArchitecture;
            return GetAssemblyPath(assemblyName.FullName, processorArchitecture);
        }

        /// <summary>
        /// Returns the path of an assembly from the cache.
        /// </summary>
        /// <param name="assemblyName">The display name of an assembly.</param>
        /// <param name="processor">
        /// The <see cref="ProcessorArchitecture"/> of an assembly.
        /// The string representation of <paramref name="processor"/> is appended in the end of
        /// <paramref name="assemblyName"/> as "processorArchitecture=x86" when the parameter value is
        /// <see cref="ProcessorArchitecture.X86"/>.
        /// </param>
        /// <returns>The full path of an assembly.</returns>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="assemblyName"/> is <see langword="null"/>.
        /// </exception>
        /// <exception cref="ArgumentException">
        /// <paramref name="assemblyName"/> is a zero-length string.
        /// </exception>
        /// <exception cref="FormatException">
        /// <paramref name="assemblyName"/> is invalid.
        /// </exception>
        /// <exception cref="InvalidComObjectException">
        /// A COM object has no managed runtime callable wrapper (RCW).
        /// </exception>
        /// <exception cref="COMException">
        /// Any error (HRESULT value) returned by COM functions.
        /// </exception>
        /// <seealso cref="QueryAssemblyInfo(string,bool,bool,ProcessorArchitecture)"/>
        public static string GetAssemblyPath(
            string assemblyName, ProcessorArchitecture processor = ProcessorArchitecture.None)
        {
            IAssemblyCache cache;
            Native.CreateAssemblyCache(out cache, 0);
            try
            {
                // The path is validated and the size is skipped; only AssemblyPath is used.
                AssemblyInfo assemblyInfo = QueryAssemblyInfo(cache, assemblyName, true, false, processor);
                return assemblyInfo.AssemblyPath;
            }
            finally
            {
                // The cache is created per call and always released, even when the query throws.
                Marshal.ReleaseComObject(cache);
            }
        }

        /// <summary>
        /// Returns information about the assembly from the assembly cache.
        /// </summary>
        /// <param name="assemblyName">The <see cref="AssemblyName"/> to be used for querying information from.</param>
        /// <param name="validate">
        /// <see langword="true"/> to validate the path for the assembly; otherwise, <see langword="false"/>.
        /// The default is <see langword="true"/>.
        /// </param>
        /// <param name="getSize">
        /// <see langword="true"/> to return the file size of the assembly in kilobytes; otherwise, <see langword="false"/>.
        /// The default is <see langword="false"/>.
        /// </param>
        /// <param name="processor">
        /// The <see cref="ProcessorArchitecture"/> of an assembly.
        /// When <see langword="null"/>, the processor architecture of <paramref name="assemblyName"/> is used.
        /// The default is null.
        /// </param>
        /// <returns>Information about the assembly.</returns>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="assemblyName"/> is <see langword="null"/>.
        /// </exception>
        /// <exception cref="ArgumentException">
        /// <paramref name="assemblyName"/> is a zero-length string.
        /// </exception>
        /// <exception cref="FormatException">
        /// <paramref name="assemblyName"/> is invalid.
        /// </exception>
        /// <exception cref="InvalidComObjectException">
        /// A COM object has no managed runtime callable wrapper (RCW).
        /// </exception>
        /// <exception cref="COMException">
        /// Any error (HRESULT value) returned by COM functions.
        /// </exception>
        public static AssemblyInfo QueryAssemblyInfo(
            AssemblyName assemblyName, bool validate = true, bool getSize = false, ProcessorArchitecture? processor = null)
        {
            // An explicit processor overrides the architecture stored in assemblyName, as in
            // GetAssemblyPath.
            ProcessorArchitecture processorArchitecture = processor ?? assemblyName.ProcessorArchitecture;
            return QueryAssemblyInfo(assemblyName.FullName, validate, getSize, processorArchitecture);
        }

        /// <summary>
        /// Returns information about the assembly from the assembly cache.
        /// </summary>
        /// <param name="assemblyName">The display name of an assembly.</param>
        /// <param name="validate">
        /// <see langword="true"/> to validate the path for the assembly; otherwise, <see langword="false"/>.
        /// The default is <see langword="true"/>.
        /// </param>
        /// <param name="getSize">
        /// <see langword="true"/> to return the file size of the assembly in kilobytes; otherwise, <see langword="false"/>.
        /// The default is <see langword="false"/>.
        /// </param>
        /// <param name="processor">
        /// The <see cref="ProcessorArchitecture"/> of an assembly.
        /// The string representation of <paramref name="processor"/> is appended in the end of
        /// <paramref name="assemblyName"/> as "processorArchitecture=x86" when the parameter value is
        /// <see cref="ProcessorArchitecture.X86"/>.
        /// </param>
        /// <returns>Information about the assembly.</returns>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="assemblyName"/> is <see langword="null"/>.
        /// </exception>
        /// <exception cref="ArgumentException">
        /// <paramref name="assemblyName"/> is a zero-length string.
        /// </exception>
        /// <exception cref="FormatException">
        /// <paramref name="assemblyName"/> is invalid.
        /// </exception>
        /// <exception cref="InvalidComObjectException">
        /// A COM object has no managed runtime callable wrapper (RCW).
        /// </exception>
        /// <exception cref="COMException">
        /// Any error (HRESULT value) returned by COM functions.
        /// </exception>
        public static AssemblyInfo QueryAssemblyInfo(
            string assemblyName, bool validate = true, bool getSize = false, ProcessorArchitecture processor = ProcessorArchitecture.None)
        {
            IAssemblyCache cache;
            Native.CreateAssemblyCache(out cache, 0);
            try
            {
                return QueryAssemblyInfo(cache, assemblyName, validate, getSize, processor);
            }
            finally
            {
                // The cache is created per call and released whether the query succeeds or throws.
                Marshal.ReleaseComObject(cache);
            }
        }

        /// <summary>
        /// Returns information about the assembly from the assembly cache.
        /// </summary>
        /// <param name="cache">The <see cref="IAssemblyCache"/> to query from.</param>
        /// <param name="assemblyName">The display name of an assembly.</param>
        /// <param name="validate">
        /// <see langword="true"/> to validate the path for the assembly; otherwise, <see langword="false"/>.
        /// The default is <see langword="true"/>.
        /// </param>
        /// <param name="getSize">
        /// <see langword="true"/> to return the file size of the assembly in kilobytes; otherwise, <see langword="false"/>.
        /// The default is <see langword="false"/>.
        /// </param>
        /// <param name="processor">
        /// The <see cref="ProcessorArchitecture"/> of an assembly.
        /// The string representation of <paramref name="processor"/> is appended in the end of
        /// <paramref name="assemblyName"/> as "processorArchitecture=x86" when the parameter value is
        /// <see cref="ProcessorArchitecture.X86"/>.
        /// </param>
        /// <returns>Information about the assembly.</returns>
        /// <exception cref="InvalidComObjectException">
        /// <paramref name="cache"/> is <see langword="null"/>.
        /// </exception>
        /// <exception cref="ArgumentException">
        /// <paramref name="assemblyName"/> is a zero-length string.
        /// </exception>
        /// <exception cref="FormatException">
        /// <paramref name="assemblyName"/> is invalid.
        /// </exception>
        /// <exception cref="COMException">
        /// Any error (HRESULT value) returned by COM functions.
        /// </exception>
        internal static AssemblyInfo QueryAssemblyInfo(
            IAssemblyCache cache, string assemblyName, bool validate = true, bool getSize = false, ProcessorArchitecture processor = ProcessorArchitecture.None)
        {
            // A null cache is reported as InvalidComObjectException, not ArgumentNullException, to
            // match the exception documented for a missing runtime callable wrapper.
            if (cache == null)
            {
                throw new InvalidComObjectException();
            }

            var finalAssemblyName = assemblyName;

            // Append string-valued "processorArchitecture" to the end of the assembly name when the
            // name does not specify one.
            ProcessorArchitecture processorArchitecture = processor;
            // None means "not given", so the current machine's architecture is used when the name
            // has no processorArchitecture of its own. If the name already has one and processor
            // is None, the name is left as it is and this local value is not applied.
            if (processorArchitecture == ProcessorArchitecture.None)
            {
                processorArchitecture = SystemInfo.Current.ProcessorArchitecture;
            }
            // The search is case-insensitive, so a name already carrying
            // "ProcessorArchitecture=MSIL" in any casing counts as specified; appending a second
            // key would give the cache a name with the attribute twice.
            if (assemblyName.IndexOf(@"processorArchitecture=", StringComparison.OrdinalIgnoreCase) < 0)
            {
                // Append the string to the end.
                finalAssemblyName += ", processorArchitecture=" + ToQueryProcessorArchitectureValue(processorArchitecture);
            }
            else if (processor != ProcessorArchitecture.None)
            {
                // Replace the existing string with the new one there is no direct way to modify "processorArchitecture" field.
                string subject = @"processorArchitecture=" + ToQueryProcessorArchitectureValue(processorArchitecture);
                finalAssemblyName = System.Text.RegularExpressions.Regex.Replace(finalAssemblyName, @"\bprocessorArchitecture=\w+\b", subject, System.Text.RegularExpressions.RegexOptions.IgnoreCase);
            }

            QueryAsmInfo_Flag flags = QueryAsmInfo_Flag.None;

            if (validate)
            {
                flags |= QueryAsmInfo_Flag.Validate;
            }

            if (getSize)
            {
                flags |= QueryAsmInfo_Flag.GetSize;
            }

            // The buffer is sized for 512 path characters before the call. The returned
            // AssemblyInfo holds finalAssemblyName, not the caller's name, so callers see the name
            // that was actually queried.
            var assemblyInfo = new ASSEMBLY_INFO(512);
            // Flags are built from validate and getSize only; with both false, None is passed and
            // only the lookup itself is done.
            cache.QueryAssemblyInfo(flags, finalAssemblyName, ref assemblyInfo);
            return new AssemblyInfo(finalAssemblyName, assemblyInfo);
        }

        /// <summary>
        /// Returns an new instance of AssemblyName from the specified <paramref name="instance"/> and
        /// <paramref name="displayFlags"/>.
        /// </summary>
        /// <param name="instance">The <see cref="IAssemblyName"/> from which a new instance of AssemblyName returns.</param>
        /// <param name="displayFlags">One of the enumeration values that specify which fields to print to name.</param>
        /// <returns>A new instance of AssemblyName.</returns>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="instance"/> is <see langword="null"/>.
        /// </exception>
        /// <exception cref="COMException">
        /// Any error (HRESULT value) returned by COM functions.
        /// </exception>
        internal static AssemblyName ToAssemblyName(IAssemblyName instance, ASM_DISPLAY_FLAGS displayFlags)
        {
            if (instance == null)
            {
                throw new ArgumentNullException("instance");
            }

            // The display name is read into a buffer of 1024 characters. A longer name makes
            // GetDisplayName fail, and that failure is not retried with a larger size.
            var sb = new StringBuilder(1024);
            uint size = (uint)sb.Capacity;
            instance.GetDisplayName(sb, ref size, displayFlags);
            // The AssemblyName constructor parses the display name, so a malformed name throws
            // here.
            return new AssemblyName(sb.ToString());
        }

        /// <summary>
        /// See <see cref="ProcessorArchitecture"/> field in <see cref="AssemblyName"/>.
        /// </summary>
        /// <param name="processor">Specifies a processor and its bit width.</param>
        /// <returns>A string representation of <see cref="ProcessorArchitecture"/>.</returns>
        public static string ToQueryProcessorArchitectureValue(ProcessorArchitecture processor)
        {
            // Values with no case, including None, give null. The query string then ends with
            // "processorArchitecture=" followed by nothing.
            switch (processor)
            {
                case ProcessorArchitecture.Amd64:
                    return "AMD64";
                case ProcessorArchitecture.IA64:
                    return "IA64";
                case ProcessorArchitecture.MSIL:
                    return "MSIL";
                case ProcessorArchitecture.X86:
                    // "x86" is lower case, unlike the other values, as the processorArchitecture
                    // attribute of assembly display names expects.
                    return "x86";
                default:
                    return null;
            }
        }
    }
}
