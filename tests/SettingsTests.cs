/*
 * Checks that Settings written by Save come back unchanged through Load, and that Load falls back
 * to defaults when no file exists.
 */
using System.IO;
using System.Windows.Forms;
using Xunit;

namespace Virtual_NumPad.Tests
{
    public class SettingsTests
    {
        [Fact]
        public void SavedSettingsLoadBackAndMissingFileGivesDefaults()
        {
            // The random folder does not exist yet, so this also checks that Save creates the
            // directory.
            string path = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName(), "settings.xml");
            new Settings { EnableHotKeys = true, NumPadKey = Keys.RShiftKey, Transparent = 0.4 }.Save(path);

            Settings loaded = Settings.Load(path);
            Assert.True(loaded.EnableHotKeys);
            Assert.Equal(Keys.RShiftKey, loaded.NumPadKey);
            Assert.Equal(0.4, loaded.Transparent);

            // No file exists at this path, so Load returns new Settings().
            Settings defaults = Settings.Load(path + ".none");
            Assert.False(defaults.EnableHotKeys);
            Assert.Equal(Keys.None, defaults.NumPadKey);
            Assert.Equal(0.8, defaults.Transparent);
        }
    }
}
