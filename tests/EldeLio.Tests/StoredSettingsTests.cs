using System;
using System.IO;
using EldeLio.AppUtils;
using EldeLio.Models.GridObjects;
using EldeLio.Utils;
using Xunit;

namespace EldeLio.Tests
{
    [CollectionDefinition("HomeFolder", DisableParallelization = true)]
    public class HomeFolderCollection { }

    // Remember me: AppCache saves the settings file in the Personal folder with the password encrypted
    // and gives it back decrypted when it loads it, however often the settings are saved in between.
    [Collection("HomeFolder")]
    public class StoredSettingsTests : IDisposable
    {
        readonly string m_oldHome = Environment.GetEnvironmentVariable("HOME");
        readonly string m_home = Path.Combine(Path.GetTempPath(), "eldelio-tests-" + Guid.NewGuid().ToString("N"));

        public StoredSettingsTests()
        {
            Directory.CreateDirectory(m_home);
            Environment.SetEnvironmentVariable("HOME", m_home);
            // The Personal folder is $HOME/Documents on this platform; it must exist to be used.
            Directory.CreateDirectory(Environment.GetFolderPath(Environment.SpecialFolder.Personal, Environment.SpecialFolderOption.DoNotVerify));
        }

        public void Dispose()
        {
            Environment.SetEnvironmentVariable("HOME", m_oldHome);
            Directory.Delete(m_home, true);
        }

        [Fact]
        public void RememberedPassword_IsStoredEncryptedAndLoadedBack()
        {
            string folder = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
            Assert.StartsWith(m_home, folder);
            AppCache.Settings.UserName = "anna";
            AppCache.Settings.Password = "pässword 1!";
            AppCache.SaveSettings();
            AppCache.LoadSettings();
            AppCache.SaveSettings();

            string file = File.ReadAllText(Path.Combine(folder, "EvteVikClient.cfg"));
            Assert.DoesNotContain("pässword", file);

            AppCache.LoadSettings();
            Assert.Equal("anna", AppCache.Settings.UserName);
            Assert.Equal("pässword 1!", AppCache.Settings.Password);
        }

        [Fact]
        public void ObjectToken_GivesTheKeyBack()
        {
            var item = new NetworkHealthGridItem();
            Assert.Equal(4711L, item.GetPKey(item.GetToken(4711)));
            Assert.Null(item.GetPKey(""));
        }
    }
}
