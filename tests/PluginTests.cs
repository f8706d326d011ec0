/*
 * Checks PluginManager loading ILogger plugins from a folder: a type marked with Plugin gives one
 * entry holding the attribute's name and description and its file, a file already loaded is not
 * loaded twice, and with AutoLoad on a new file in the folder is picked up.
 */
namespace Branetor.Common.Tests
{
    using System;
    using System.IO;
    using System.Threading;
    using Xunit;

    /// <summary>
    /// The attribute supplies the Name and Description the test reads back.
    /// </summary>
    [Plugin(Name = "Recorder", Description = "Logs nowhere")]
    public class RecorderPlugin : ILogger
    {
        public void WriteLine(string message) { }
        public void Log(Exception ex) { }
    }

    public class PluginTests
    {
        [Fact]
        public void LoadsPluginsOnceAndWatchesForNewFiles()
        {
            string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            string assembly = typeof(RecorderPlugin).Assembly.Location;
            File.Copy(assembly, Path.Combine(folder, "First.dll"));
            // A file that is not an assembly lies beside the real one and must be skipped without
            // throwing.
            File.WriteAllText(Path.Combine(folder, "Broken.dll"), "not an assembly");

            PluginManager<ILogger> manager = new PluginManager<ILogger>();
            manager.PluginBasePath = folder;
            manager.LoadPlugins();
            // A second call adds nothing for a file already loaded, so exactly one plugin remains.
            manager.LoadPlugins();
            Plugin<ILogger> plugin = Assert.Single(manager.Plugins);
            Assert.Equal("Recorder", plugin.Name);
            Assert.Equal("Logs nowhere", plugin.Description);
            Assert.Equal(Path.Combine(folder, "First.dll"), plugin.Filename);
            Assert.Equal("RecorderPlugin", plugin.Item.GetType().Name);

            manager.AutoLoad = true;
            string staged = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".dll");
            // The copy is made outside the folder and then moved in, so the whole file appears at
            // once.
            File.Copy(assembly, staged);
            File.Move(staged, Path.Combine(folder, "Second.dll"));
            // Polls for up to ten seconds for the new file to be loaded.
            for (int i = 0; i < 100 && manager.Plugins.Count < 2; i++)
                Thread.Sleep(100);
            manager.AutoLoad = false;
            Assert.Equal(2, manager.Plugins.Count);
            Assert.Equal(Path.Combine(folder, "Second.dll"), manager.Plugins[1].Filename);
        }
    }
}
