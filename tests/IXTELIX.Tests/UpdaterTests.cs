/*
 * Runs PmcUpdater against a local updater endpoint, uploading generated package files from a temp
 * directory that each test instance creates and deletes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using BriviVia;
using Xunit;

namespace IXTELIX.Tests
{
    /// <summary>
    /// Tests in one xUnit collection never run in parallel with each other.
    /// </summary>
    [Collection("stand-in")]
    public class UpdaterTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so every test gets its own GUID-named
        /// directory.
        /// </summary>
        private readonly string dir = Path.Combine(Path.GetTempPath(), "pmiu-" + Guid.NewGuid());

        public UpdaterTests()
        {
            Directory.CreateDirectory(dir);
        }

        public void Dispose()
        {
            Directory.Delete(dir, true);
        }

        private string Package(string name)
        {
            string path = Path.Combine(dir, name);
            // 3 * 1048576 + 17 = 3145745 bytes, which is not a whole number of mebibytes; seed 5
            // gives the same bytes on every run.
            var bytes = new byte[3 * 1048576 + 17];
            new Random(5).NextBytes(bytes);
            File.WriteAllBytes(path, bytes);
            return path;
        }

        [Fact]
        public void UpdateThroughSpecificUpdater()
        {
            var updater = new PmcUpdater();
            Assert.True(updater.ConnectToSpecificPmcUpdater("127.0.0.1"));
            Assert.Equal(PmcUpdateResult.SUCCESSFUL, updater.UpdatePmcToEnd(Package("fw.pmiu"), out string detail));
            Assert.Equal("Update successful", detail);

            // Only the file extension differs from the successful call, so this failure comes from
            // the .pmiu name check.
            Assert.Equal(PmcUpdateResult.FAILED, updater.UpdatePmcToEnd(Package("fw.zip"), out detail));
            Assert.Contains("File must be .pmiu file", detail);
            updater.DiconnectUpdater();
        }

        [Fact]
        public void ScanAndWholeProcedure()
        {
            var updater = new PmcUpdater();
            Assert.Equal(UpdaterConnectionRtn.CONNECTION_AVAILABLE, updater.ScanAllPmcUpdaters(out List<IPEndPoint> found));
            Assert.Contains(found, ep => ep.Port == 6666);
            Assert.Equal(PmcUpdateResult.SUCCESSFUL, updater.UpdatePmcWholeProcedure(Package("fw.pmiu"), out string detail));
            Assert.Equal("Update successful", detail);
            updater.DiconnectUpdater();
        }
    }
}
