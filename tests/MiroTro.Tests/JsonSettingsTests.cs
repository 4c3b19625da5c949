/*
 * Round-trips one value through a temporary JSON file, with each new JsonSettings instance reading
 * only what an earlier one saved.
 */
using MiroTro.Module.Settings.Helper;
using System.IO;
using Xunit;

namespace MiroTro.Tests
{
    public class JsonSettingsTests
    {
        [Fact]
        public void SavedValueIsReadBackFromTheFileUntilRemoved()
        {
            // A random file name means the first instance finds no file and starts empty.
            string file = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".json");
            try
            {
                var settings = new JsonSettings(file);
                Assert.Null(settings["LastNewsId"]);
                settings["LastNewsId"] = "42";
                settings.Save();

                var reloaded = new JsonSettings(file);
                Assert.Equal("42", reloaded["LastNewsId"]);
                Assert.Null(reloaded["UpdaterVersion"]);

                reloaded.RemoveSetting("LastNewsId");
                reloaded.Save();
                // A fresh instance shows that Save wrote the removal to the file.
                Assert.Null(new JsonSettings(file)["LastNewsId"]);
            }
            finally
            {
                File.Delete(file);
            }
        }
    }
}
