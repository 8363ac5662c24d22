/*
 * Checks the client's FTP transfers against a live server whose root folder these tests also read
 * and write directly, so uploads are verified on disk and downloads are staged there. xUnit builds
 * a new instance for every test, so the constructor restores the shared CONSTANT login and creates
 * the remote upload folder before each one. Two tests drive ZipJob and UploadJob through
 * TestEnvironment.Run the way polling does. The rest call FtpHelper or FTPConnection directly to
 * cover passive and active data connections and resumed transfers.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using FTPClient;
using ICSharpCode.SharpZipLib.Zip;
using Transcoding.ClassLib;
using Transcoding.Utility;
using Xunit;

namespace Transcoding.Tests
{
    /// <summary>
    /// Transfers against the FTP server that tests/run starts on 127.0.0.1:21.
    /// </summary>
    public class FtpTransferTests
    {
        /// <summary>
        /// The server-side path of the FTP root; assertions read uploaded files here instead of
        /// over FTP.
        /// </summary>
        private readonly string ftpRoot = TestEnvironment.FtpRoot;

        public FtpTransferTests()
        {
            TestEnvironment.PrepareProgramFolder();
            TestEnvironment.LogInToFtp();
            // Makes sure the remote upload folder exists on the server's disk.
            Directory.CreateDirectory(Path.Combine(ftpRoot, CONSTANT.FTPREMOTEPATH));
        }

        [Fact]
        public void ZipsAndUploadsNewFilesToServerUploadFolder()
        {
            string source = TestEnvironment.NewFolder();
            File.WriteAllText(Path.Combine(source, "a.mp4"), "first video");
            // 300000 bytes of a repeating pattern, a much larger entry than the text file.
            File.WriteAllBytes(Path.Combine(source, "b.mov"), Enumerable.Range(0, 300000).Select(i => (byte)(i * 7)).ToArray());
            string id = Guid.NewGuid().ToString();

            var zipJob = new ZipJob(Directory.GetFiles(source).ToList(), id, false, "");
            TestEnvironment.Run(zipJob);
            Assert.True(zipJob.IsCompleted);
            var uploadJob = new UploadJob(id);
            TestEnvironment.Run(uploadJob);

            Assert.True(uploadJob.IsCompleted, uploadJob.ErrorMsg);
            using (var zip = new ZipFile(Path.Combine(ftpRoot, "uploaded", id + ".zip")))
            {
                // Entry names are sorted before comparing, so the order of entries in the zip does
                // not matter.
                Assert.Equal(new[] { "a.mp4", "b.mov" }, zip.Cast<ZipEntry>().Select(e => e.Name).OrderBy(n => n));
                Assert.Equal(new FileInfo(Path.Combine(source, "b.mov")).Length, zip.GetEntry("b.mov").Size);
            }
            // A successful upload leaves no zip behind in Temp.
            Assert.False(File.Exists(TestEnvironment.TempFolder + "\\" + id + ".zip"));
        }

        [Fact]
        public void UploadWithWrongPasswordSetsErrorAndKeepsZipThenPollingRetriesIt()
        {
            string id = Guid.NewGuid().ToString();
            string zipPath = TestEnvironment.TempFolder + "\\" + id + ".zip";
            File.WriteAllText(zipPath, "zip");
            var uploadJob = new UploadJob(id);
            // Only the password is changed, and only after the job is built. The finally block
            // restores the login even if the wait throws, so later tests see the right one.
            CONSTANT.FTPPASSWORD = "wrong-password";
            try
            {
                uploadJob.DoJobAsync();
                // Waits up to 100 × 100 ms = 10 s for an error, then 500 ms more before checking
                // the job's final state.
                for (int i = 0; i < 100 && string.IsNullOrEmpty(uploadJob.ErrorMsg); i++) Thread.Sleep(100);
                Thread.Sleep(500);
            }
            finally
            {
                TestEnvironment.LogInToFtp();
            }

            // 530 is the FTP reply to a rejected login, and the error text starts with the
            // server's reply code.
            Assert.StartsWith("530", uploadJob.ErrorMsg);
            Assert.False(uploadJob.IsCompleted);
            // The zip stays in Temp, so the retry still has something to upload.
            Assert.True(File.Exists(zipPath));
            Assert.False(File.Exists(Path.Combine(ftpRoot, "uploaded", id + ".zip")));

            // The next polls start the failed job again, now with the right password.
            TestEnvironment.Run(uploadJob, 10);
            Assert.True(uploadJob.IsCompleted, uploadJob.ErrorMsg);
            Assert.Equal("zip", File.ReadAllText(Path.Combine(ftpRoot, "uploaded", id + ".zip")));
        }

        [Fact]
        public void ListsUserDownloadFolderWithSizes()
        {
            // The user's download folder as a server path, built from CONSTANT parts; the same
            // string is joined under ftpRoot to stage the files on disk.
            string folder = CONSTANT.FTP_ROOTPATH + "tester01/" + CONSTANT.FTPREMOTEDOWNLOADPATH + "/tester01";
            string local = Path.Combine(ftpRoot, folder);
            // A subfolder that must not show up in the listing.
            Directory.CreateDirectory(Path.Combine(local, "older"));
            File.WriteAllBytes(Path.Combine(local, "r1.zip"), new byte[10]);
            // A non-ASCII name with a space checks that such a name comes back whole.
            File.WriteAllBytes(Path.Combine(local, "结果 2.zip"), new byte[12345]);

            Dictionary<string, long> files = FtpHelper.GetFileList(folder);

            // Only files appear, keyed by bare name with their byte sizes; the folder is absent.
            Assert.Equal(new Dictionary<string, long> { { "r1.zip", 10 }, { "结果 2.zip", 12345 } }, files);
        }

        [Fact]
        public void ActiveModeListsFolder()
        {
            Directory.CreateDirectory(Path.Combine(ftpRoot, "active"));
            File.WriteAllBytes(Path.Combine(ftpRoot, "active", "x.zip"), new byte[7]);
            var ftp = new FTPConnection();
            try
            {
                // In active mode the server connects back to a port the client listens on.
                ftp.Open("127.0.0.1", CONSTANT.FTPPORT, TestEnvironment.FtpUser, TestEnvironment.FtpPassword, FTPMode.Active);
                Assert.Equal(7, ftp.GetFileList("active")["x.zip"]);
            }
            finally
            {
                ftp.Close();
            }
        }

        [Fact]
        public void ResumesPartialDownloadAndPartialUpload()
        {
            byte[] content = Enumerable.Range(0, 100000).Select(i => (byte)(i % 251)).ToArray();
            // A fresh remote folder per run keeps leftovers from earlier runs from changing the
            // offsets.
            string remoteDir = "resume-" + Guid.NewGuid().ToString("N");
            Directory.CreateDirectory(Path.Combine(ftpRoot, remoteDir));
            File.WriteAllBytes(Path.Combine(ftpRoot, remoteDir, "server.bin"), content);
            string local = TestEnvironment.NewFolder();
            // The partial copies hold zeros, so only a resumed transfer keeps them.
            File.WriteAllBytes(Path.Combine(local, "server.bin"), new byte[30000]);
            File.WriteAllBytes(Path.Combine(local, "client.bin"), content);
            File.WriteAllBytes(Path.Combine(ftpRoot, remoteDir, "client.bin"), new byte[20000]);
            var ftp = new FTPConnection();
            try
            {
                ftp.Open("127.0.0.1", CONSTANT.FTPPORT, TestEnvironment.FtpUser, TestEnvironment.FtpPassword, FTPMode.Passive);

                // 30000 bytes are already local, so 70000 are fetched and appended after them.
                ftp.GetResumingFile(remoteDir + "/server.bin", Path.Combine(local, "server.bin"));
                Assert.Equal(new byte[30000].Concat(content.Skip(30000)), File.ReadAllBytes(Path.Combine(local, "server.bin")));
                Assert.Equal(content.Length, ftp.TotalStreamLength);
                // Completed counts from the 30000 already present, so it ends at 100000 like the
                // total.
                Assert.Equal(content.Length, ftp.CompletedStreamLength);

                // The server copy holds 20000 bytes, so the upload seeks past them and appends the
                // other 80000.
                ftp.SendResumingFile(Path.Combine(local, "client.bin"), remoteDir);
                Assert.Equal(new byte[20000].Concat(content.Skip(20000)), File.ReadAllBytes(Path.Combine(ftpRoot, remoteDir, "client.bin")));
                Assert.Equal(content.Length, ftp.TotalStreamLength);
                Assert.Equal(content.Length, ftp.CompletedStreamLength);
            }
            finally
            {
                ftp.Close();
            }
        }
    }
}
