/*
 * Tests ConfigController's file naming, storing, listing, deleting, saving and reloading of
 * values, and the save that the finalizer makes when auto-save is on. xUnit builds a new instance
 * for each test. The constructor sets XDG_DATA_HOME before any controller is made, so saved files
 * land in a folder no other test sees. Dispose deletes that folder afterwards.
 */
using System;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using LcomKConfig;
using Xunit;

namespace LcomKConfig.Tests
{
    // Each test keeps its settings in a fresh local application data folder (XDG_DATA_HOME under Mono).
    public class ConfigControllerTests : IDisposable
    {
        /// <summary>
        /// Only a path is chosen here. The folder exists only once a test writes into it, which is
        /// why Dispose checks before deleting.
        /// </summary>
        private readonly string dataHome = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());

        public ConfigControllerTests()
        {
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", dataHome);
        }

        public void Dispose()
        {
            if (Directory.Exists(dataHome))
            {
                Directory.Delete(dataHome, true);
            }
        }

        [Fact]
        public void OpenNamesTheFileAfterUserAndPrefix()
        {
            ConfigController config = new ConfigController("Open", false);
            Assert.Equal(Environment.UserName, config.UserKeyName);
            Assert.StartsWith(dataHome, config.ConfigFileName);
            // For user "user1" and prefix "Open", the name ends in "user1.Open.CLU".
            Assert.EndsWith(Environment.UserName + ".Open.CLU", config.ConfigFileName);

            // a file that can't be loaded leaves both names empty and the controller in memory only
            Directory.CreateDirectory(Path.GetDirectoryName(config.ConfigFileName));
            // A second controller with the same prefix will read this unparsable file.
            File.WriteAllText(config.ConfigFileName, "not xml");
            ConfigController broken = new ConfigController("Open", false);
            Assert.Equal("", broken.UserKeyName);
            Assert.Equal("", broken.ConfigFileName);
            broken.setValue("a", "1");
            // With an empty file name, saving writes nothing, so the bad file keeps its text while
            // the values stay readable from memory.
            broken.ConfigSave();
            Assert.Equal("1", broken.getValue("a"));
            Assert.Equal("not xml", File.ReadAllText(config.ConfigFileName));
        }

        [Fact]
        public void StoreAndReadValues()
        {
            ConfigController config = new ConfigController("Store", false);
            config.setValue("a", "1");
            config.setValue("b", "2");
            // Setting "a" again replaces its value without adding an id. The empty id is ignored,
            // so the count stays 2.
            config.setValue("a", "3");
            config.setValue("", "x");
            Assert.Equal("3", config.getValue("a"));
            Assert.Equal("2", config.getValue("b"));
            Assert.Equal("", config.getValue("c"));
            Assert.Equal("", config.getValue(""));
            Assert.Equal(2, config.getIdCount());
        }

        [Fact]
        public void ListIdsInTheOrderAdded()
        {
            ConfigController config = new ConfigController("List", false);
            Assert.Equal(0, config.getIdCount());
            // With no ids, the list is null rather than empty.
            Assert.Null(config.getIdList());
            config.setValue("b", "1");
            config.setValue("a", "2");
            Assert.Equal(2, config.getIdCount());
            Assert.Equal(new[] { "b", "a" }, config.getIdList());
        }

        [Fact]
        public void DeleteOneIdOrAll()
        {
            ConfigController config = new ConfigController("Delete", false);
            config.setValue("a", "1");
            config.setValue("b", "2");
            config.setValue("c", "3");
            // Deleting an unknown id changes nothing.
            config.DeleteId("x");
            Assert.Equal(new[] { "a", "b", "c" }, config.getIdList());
            config.DeleteId("b");
            Assert.Equal(new[] { "a", "c" }, config.getIdList());
            config.DeleteAll();
            Assert.Equal(0, config.getIdCount());
            Assert.Null(config.getIdList());
        }

        [Fact]
        public void SaveAndLoadAgain()
        {
            ConfigController config = new ConfigController("Save", false);
            config.setValue("a", "1");
            config.ConfigSave();
            // A new controller with the same prefix reads the saved file. A different prefix gets
            // a different file and so no values.
            Assert.Equal("1", new ConfigController("Save", false).getValue("a"));
            Assert.Equal(0, new ConfigController("Other", false).getIdCount());

            // a file saved for another user loads with no values
            string xml = File.ReadAllText(config.ConfigFileName);
            // Putting another name in place of the user name stored as element text marks the file
            // as another user's.
            File.WriteAllText(config.ConfigFileName, xml.Replace(">" + Environment.UserName + "<", ">someone-else<"));
            Assert.Equal(0, new ConfigController("Save", false).getIdCount());
        }

        [Fact]
        public void AutoSaveWritesWhenFinalized()
        {
            Drop("On", true);
            string unsavedFile = Drop("Off", false);
            GC.Collect();
            // Both controllers are unreachable once Drop returns, so these calls run their
            // finalizers. Only the auto-save one writes a file.
            GC.WaitForPendingFinalizers();
            Assert.Equal("1", new ConfigController("On", false).getValue("a"));
            Assert.False(File.Exists(unsavedFile));

            // a save that fails while finalizing throws nothing, as that would end the program
            ConfigController blocked = new ConfigController("Blocked", true);
            blocked.setValue("a", "1");
            // A directory at the file path makes the save fail.
            Directory.CreateDirectory(blocked.ConfigFileName);
            // Calling Finalize directly lets any escaping exception fail the test here.
            typeof(ConfigController).GetMethod("Finalize", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(blocked, null);
            // This keeps the garbage collector from running the finalizer a second time.
            GC.SuppressFinalize(blocked);
        }

        /// <summary>
        /// Without inlining, the only reference stays in Drop's frame, which ends when Drop
        /// returns.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static string Drop(string prefix, bool autoSave)
        {
            ConfigController config = new ConfigController(prefix, autoSave);
            config.setValue("a", "1");
            return config.ConfigFileName;
        }
    }
}
