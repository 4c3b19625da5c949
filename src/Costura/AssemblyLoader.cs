/*
 * Resolves assemblies the runtime cannot find by loading them from this assembly's embedded
 * resources. Attach hooks ResolveAssembly onto the app domain's AssemblyResolve event once. Each
 * request is checked first against a cache of names that failed before, then against assemblies
 * already loaded, then against the resource tables filled in the static constructor. LoadStream
 * inflates resource names ending in .compressed and otherwise returns the raw resource stream. A
 * matching symbol resource is loaded alongside the assembly when one is registered.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Reflection;
using System.Threading;
using System.Globalization;

namespace Costura
{
    static class AssemblyLoader
    {
        /// <summary>
        /// Guards nullCache, because AssemblyResolve can be raised on several threads at once.
        /// </summary>
        private static object nullCacheLock = new object();
        /// <summary>
        /// Remembers requested full names that no resource could satisfy, so repeat requests return
        /// null without searching again.
        /// </summary>
        private static Dictionary<string, bool> nullCache = new Dictionary<string, bool>();
        /// <summary>
        /// Maps a simple assembly name to its resource name. The comparer ignores case, so the
        /// lowercased key built in ReadFromEmbeddedResources still matches entries such as
        /// CheetUtility.
        /// </summary>
        private static Dictionary<string, string> assemblyNames = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        /// <summary>
        /// Only SharpZipLib has a symbol entry, so only it is loaded together with its debug
        /// symbols.
        /// </summary>
        private static Dictionary<string, string> symbolNames = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        static AssemblyLoader()
        {
            assemblyNames.Add("CheetUtility", "CheetUtility.dll");
			assemblyNames.Add("Cheet.Core", "Cheet.Core.dll");
			assemblyNames.Add("Cheet.Wpf", "Cheet.Wpf.dll");
			assemblyNames.Add("ICSharpCode.SharpZipLib", "ICSharpCode.SharpZipLib.dll");
			symbolNames.Add("ICSharpCode.SharpZipLib", "ICSharpCode.SharpZipLib.pdb");
            assemblyNames.Add("Newtonsoft.Json", "Newtonsoft.Json.dll");
            assemblyNames.Add("RestSharp", "RestSharp.dll");
        }

        /// <summary>
        /// A null culture and the invariant culture both give an empty name, so
        /// ReadExistingAssembly treats them as equal.
        /// </summary>
        private static string CultureToString(CultureInfo culture)
        {
            if (culture == null)
            {
                return "";
            }

            return culture.Name;
        }

        /// <summary>
        /// Matches on simple name and culture only, ignoring version and public key, so an already
        /// loaded copy of any version is returned.
        /// </summary>
        private static Assembly ReadExistingAssembly(AssemblyName name)
        {
            foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                var assemblyName = assembly.GetName();

                if (string.Equals(assemblyName.Name, name.Name, StringComparison.InvariantCultureIgnoreCase) &&
                    string.Equals(CultureToString(assemblyName.CultureInfo), CultureToString(name.CultureInfo), StringComparison.InvariantCultureIgnoreCase))
                {
                    return assembly;
                }
            }

            return null;
        }

        private static void CopyTo(Stream source, Stream destination)
        {
            var buffer = new byte[81920];
            int read;

            while ((read = source.Read(buffer, 0, buffer.Length)) != 0)
            {
                destination.Write(buffer, 0, read);
            }
        }

        private static Stream LoadStream(string fullName)
        {
            Assembly thisAssembly = Assembly.GetExecutingAssembly();
            // A .compressed resource is inflated into a MemoryStream rewound to position 0. The
            // source streams are disposed on return, but the memory copy stays usable.
            if (fullName.EndsWith(".compressed"))
            {
                using (Stream stream = thisAssembly.GetManifestResourceStream(fullName))
                using (var compressStream = new DeflateStream(stream, CompressionMode.Decompress))
                {
                    var memStream = new MemoryStream();
                    CopyTo(compressStream, memStream);
                    memStream.Position = 0;
                    return memStream;
                }
            }

            // None of the names registered in the static constructor ends in .compressed, so they
            // all take this path.
            return thisAssembly.GetManifestResourceStream(fullName);
        }

        private static Stream LoadStream(Dictionary<string, string> resourceNames, string name)
        {
            string resourceName;
            if (resourceNames.TryGetValue(name, out resourceName))
            {
                return LoadStream(resourceName);
            }

            return null;
        }

        private static byte[] ReadStream(Stream stream)
        {
            byte[] buffer = new byte[stream.Length];
            stream.Read(buffer, 0, buffer.Length);
            return buffer;
        }

        private static Assembly ReadFromEmbeddedResources(Dictionary<string, string> assemblyNames, Dictionary<string, string> symbolNames, AssemblyName requestedAssemblyName)
        {
            // Example: a request for CheetUtility with culture de builds the key de.cheetutility,
            // while a culture-neutral request gives just cheetutility.
            var name = requestedAssemblyName.Name.ToLowerInvariant();

            if (requestedAssemblyName.CultureInfo != null && !string.IsNullOrEmpty(requestedAssemblyName.CultureInfo.Name))
            {
                name = requestedAssemblyName.CultureInfo.Name + "." + name;
            }

            byte[] assemblyBytes;
            using (var stream = LoadStream(assemblyNames, name))
            {
                if (stream == null)
                {
                    return null;
                }

                assemblyBytes = ReadStream(stream);
            }

            // Symbols are optional: when no symbol resource is registered or present, the assembly
            // is loaded from its bytes alone.
            using (var stream = LoadStream(symbolNames, name))
            {
                if (stream != null)
                {
                    var symbolBytes = ReadStream(stream);
                    return Assembly.Load(assemblyBytes, symbolBytes);
                }
            }

            return Assembly.Load(assemblyBytes);
        }

        public static Assembly ResolveAssembly(object sender, ResolveEventArgs e)
        {
            // The cache check runs under the lock but the search below runs outside it, so two
            // threads can search for the same name at once.
            lock (nullCacheLock)
            {
                if (nullCache.ContainsKey(e.Name))
                {
                    return null;
                }
            }

            var requestedAssemblyName = new AssemblyName(e.Name);

            // Returning a loaded match avoids loading a second copy of the same assembly into the
            // domain.
            var existingAssembly = ReadExistingAssembly(requestedAssemblyName);
            if (existingAssembly != null)
            {
                return existingAssembly;
            }

            var assembly = ReadFromEmbeddedResources(assemblyNames, symbolNames, requestedAssemblyName);
            if (assembly == null)
            {
                lock (nullCacheLock)
                {
                    // The name is recorded before the retargetable fallback, so it is not searched
                    // in resources again even when the default loader succeeds.
                    nullCache[e.Name] = true;
                }

                if ((requestedAssemblyName.Flags & AssemblyNameFlags.Retargetable) != 0)
                {
                    // Assemblies using Retargetable flag affect the assembly
                    // identity. The same library can have a different identity
                    // on each platform. For example, note the different version
                    // numbers on the identity of the System.Runtime assembly on
                    // .NET 4.5.2 and on a Windows Phone 8.1 app: 
                    // .NET 4.5.2: {System.Runtime, Version=2.0.5.0, ... PublicKeyToken=b03f5f7f11d50a3a}
                    // WP8.1: {System.Runtime, Version=3.0.1.0, ... PublicKeyToken=7cec85d7bea7798e}

                    // Because of this we are falling back to the default loader
                    return Assembly.Load(requestedAssemblyName);
                }
            }

            return assembly;
        }

        /// <summary>
        /// Set to 1 by the first Attach call, and only ever accessed through Interlocked.
        /// </summary>
        static int isAttached;

        public static void Attach()
        {
            // Exchange returns the previous value, so only the first caller subscribes the
            // handler, even when several callers run concurrently.
            if (Interlocked.Exchange(ref isAttached, 1) == 1)
            {
                return;
            }

            AppDomain.CurrentDomain.AssemblyResolve += ResolveAssembly;
        }
    }
}
