/*
 * Checks that the assembly resolve handler returns a known library by its full name and returns
 * null for a name it does not know.
 */
using Costura;
using System;
using Xunit;

namespace MiroTro.Tests
{
    public class AssemblyLoaderTests
    {
        [Fact]
        public void ResolveAssemblyLoadsTableLibrariesFromTheLaunchersResources()
        {
            var assembly = AssemblyLoader.ResolveAssembly(null, new ResolveEventArgs("ICSharpCode.SharpZipLib, Version=1.3.2.10, Culture=neutral, PublicKeyToken=1b03e6acf1164f73"));

            Assert.NotNull(assembly);
            Assert.Equal("ICSharpCode.SharpZipLib", assembly.GetName().Name);
            // An empty Location means the assembly was loaded from bytes in memory, not from a
            // file on disk.
            Assert.Equal("", assembly.Location);

            Assert.Null(AssemblyLoader.ResolveAssembly(null, new ResolveEventArgs("Unknown.Library, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null")));
        }
    }
}
