/*
 * Checks the three config sources that ConfigFactory creates. The XML source carries values
 * through Import and Export, the registry source sets, reads and clears a key, and the app.config
 * source reads appSettings but refuses writes. A key is a backslash path: an XML Region Path of Ui
 * holding an Entry named Width is read as Ui\Width.
 */
namespace Branetor.Common.Tests
{
    using System;
    using System.IO;
    using Xunit;

    public class ConfigTests
    {
        [Fact]
        public void XmlRoundTripsThroughImportAndExport()
        {
            // A GUID-named folder keeps one run's files apart from another's; it is removed at the
            // end.
            string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            string file = Path.Combine(folder, "config.xml");
            string exported = Path.Combine(folder, "exported.xml");
            File.WriteAllText(file, "<Configuration><Region Path=\"Ui\"><Entry Key=\"Width\" Value=\"640\" /></Region></Configuration>");
            IConfigSource config = ConfigFactory.Create(ConfigSource.Xml);
            string value;

            Assert.True(config.Import(file));
            Assert.True(config.Get("Ui\\Width", out value));
            Assert.Equal("640", value);
            Assert.True(config.Set("Net\\Host", "localhost"));
            Assert.True(config.Exists("Net\\Host"));
            Assert.True(config.Set("Net\\Port", "8080"));
            // Only Net\Host is cleared; Net\Port stays and must appear in the export.
            config.Clear("Net\\Host");
            Assert.False(config.Exists("Net\\Host"));
            Assert.False(config.Get("Net\\Host", out value));
            Assert.True(config.Export(exported));

            File.WriteAllText(file, "<Settings />");
            // A file whose root is not Configuration is expected to make Import return false.
            Assert.False(config.Import(file));
            IConfigSource reloaded = ConfigFactory.Create(ConfigSource.Xml);
            // A fresh source reads the export, so Ui\Width from the import and Net\Port set later
            // must both have been written out.
            Assert.True(reloaded.Import(exported));
            Assert.True(reloaded.Get("Net\\Port", out value));
            Assert.Equal("8080", value);
            Assert.True(reloaded.Exists("Ui\\Width"));
            Directory.Delete(folder, true);
        }

        [Fact]
        public void RegistrySetsGetsAndClearsValues()
        {
            // The GUID makes the key new on every run, so Get starts out false.
            string key = "Test" + Guid.NewGuid().ToString("N") + "\\Colour";
            IConfigSource config = ConfigFactory.Create(ConfigSource.Registry);
            string value;

            Assert.False(config.Get(key, out value));
            Assert.True(config.Set(key, "blue"));
            Assert.True(config.Exists(key));
            Assert.True(config.Get(key, out value));
            Assert.Equal("blue", value);
            config.Clear(key);
            Assert.False(config.Exists(key));
        }

        [Fact]
        public void AppConfigReadsAppSettingsAndRefusesSet()
        {
            IConfigSource config = ConfigFactory.Create(ConfigSource.AppConfig);
            string value;
            // Expects an appSettings entry named Greeting holding this text.
            Assert.True(config.Get("Greeting", out value));
            Assert.Equal("Hello from app.config", value);
            Assert.False(config.Set("Greeting", "changed"));
            // The factory returns null for a value none of its cases name, and the test expects
            // that for default(ConfigSource).
            Assert.Null(ConfigFactory.Create(default(ConfigSource)));
        }
    }
}
