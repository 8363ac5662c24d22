/*
 * Checks that UnZipJob unpacks a zip waiting in Temp into a save folder that does not exist yet.
 * It also checks that entry subfolders are kept, that no entry lands above the save folder, and
 * that the zip is deleted when done. The zip is built here with SharpZipLib, and each entry's
 * content names the entry, so every file read back shows where it came from.
 */
using System.Collections.Generic;
using System.IO;
using System.Text;
using ICSharpCode.SharpZipLib.Zip;
using Transcoding.ClassLib;
using Xunit;

namespace Transcoding.Tests
{
    public class UnZipJobTests
    {
        public UnZipJobTests()
        {
            TestEnvironment.PrepareProgramFolder();
        }

        [Fact]
        public void UnpacksDownloadedZipIntoSaveFolderAndDeletesIt()
        {
            string zipPath = TestEnvironment.TempFolder + "\\result.zip";
            using (var zip = new ZipOutputStream(File.Create(zipPath)))
            {
                // "../escaped.txt" names a path one level above the save folder, and the last
                // assertion checks that nothing is written there.
                foreach (string name in new[] { "clip.mp4", "sub/clip.srt", "../escaped.txt" })
                {
                    zip.PutNextEntry(new ZipEntry(name));
                    byte[] data = Encoding.UTF8.GetBytes("data of " + name);
                    zip.Write(data, 0, data.Length);
                }
            }
            string parent = TestEnvironment.NewFolder();
            // Only the parent exists; the job has to create the save folder itself.
            string saveFolder = Path.Combine(parent, "save");

            // The completed list holds server paths; the job finds each zip by name in Temp.
            var job = new UnZipJob(new List<string> { "transcoding/user/download/user/result.zip" }, saveFolder);
            TestEnvironment.Run(job);

            Assert.True(job.IsCompleted);
            Assert.Equal("data of clip.mp4", File.ReadAllText(Path.Combine(saveFolder, "clip.mp4")));
            Assert.Equal("data of sub/clip.srt", File.ReadAllText(Path.Combine(saveFolder, "sub", "clip.srt")));
            Assert.False(File.Exists(Path.Combine(parent, "escaped.txt")));
            Assert.False(File.Exists(zipPath));
        }
    }
}
