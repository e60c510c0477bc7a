using PatientBridge.Shared.Properties;
using System;
using System.IO;
using Xunit;

// The tests share the static user settings, so they run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace PatientBridge.Tests
{
    /// <summary>
    /// A fresh profile folder for each test, set as the program's ProfileSavePath.
    /// </summary>
    public abstract class ProfileFolder : IDisposable
    {
        protected readonly string Folder = Path.Combine(Path.GetTempPath(), "PatientBridgeTests", Guid.NewGuid().ToString());

        protected ProfileFolder()
        {
            Settings.Default.ProfileSavePath = Folder;
            Settings.Default.LastSelectedProfile = "";
        }

        public void Dispose()
        {
            if (Directory.Exists(Folder))
            {
                Directory.Delete(Folder, true);
            }
        }
    }
}
