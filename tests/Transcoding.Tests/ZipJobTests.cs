/*
 * Covers two zip cases. A ZipJob whose zip path in Temp cannot be written must not report
 * completion. An empty subfolder must not make either of ZipHelper's two zip methods fail:
 * ZipRenderFiles leaves the folder out, while ZipManualUploadFiles writes it as a folder entry.
 */
using System;
using System.IO;
using System.Linq;
using ICSharpCode.SharpZipLib.Zip;
using Transcoding.ClassLib;
using Transcoding.Utility;
using Xunit;

namespace Transcoding.Tests
{
    public class ZipJobTests
    {
        public ZipJobTests()
        {
            TestEnvironment.PrepareProgramFolder();
        }

        [Fact]
        public void ZipThatCannotBeWrittenIsNotMarkedCompleted()
        {
            string source = TestEnvironment.NewFolder();
            File.WriteAllText(Path.Combine(source, "a.mp4"), "video");
            string id = Guid.NewGuid().ToString();
            // A folder stands where the zip would be written.
            Directory.CreateDirectory(TestEnvironment.TempFolder + "\\" + id + ".zip");

            var zipJob = new ZipJob(Directory.GetFiles(source).ToList(), id, false, "");
            // After 3 s of polling, the job must still not be complete.
            TestEnvironment.Run(zipJob, 3);

            Assert.False(zipJob.IsCompleted);
        }

        [Fact]
        public void EmptySubfolderIsAFolderEntryNotAFailure()
        {
            string source = TestEnvironment.NewFolder();
            File.WriteAllText(Path.Combine(source, "a.mp4"), "video");
            Directory.CreateDirectory(Path.Combine(source, "empty"));
            string rendered = Path.Combine(TestEnvironment.NewFolder(), "rendered.zip");
            string manual = Path.Combine(TestEnvironment.NewFolder(), "manual.zip");
            var zipHelper = new ZipHelper();

            // Returns true even though an empty folder sits among the sources, and the zip holds
            // only the file.
            Assert.True(zipHelper.ZipRenderFiles(rendered, "", 6, "", new[] { source }));
            using (var zip = new ZipFile(rendered))
            {
                Assert.Equal(new[] { "a.mp4" }, zip.Cast<ZipEntry>().Select(e => e.Name));
            }

            Assert.True(zipHelper.ZipManualUploadFiles(manual, source, 6, "", new[] { source }, false));
            using (var zip = new ZipFile(manual))
            {
                Assert.Equal("a.mp4", zip.Cast<ZipEntry>().Single(e => e.IsFile).Name);
                // A folder entry name may end in either separator, so both are trimmed before
                // comparing.
                Assert.Equal("empty", zip.Cast<ZipEntry>().Single(e => e.IsDirectory).Name.Trim('/', '\\'));
            }
        }
    }
}
