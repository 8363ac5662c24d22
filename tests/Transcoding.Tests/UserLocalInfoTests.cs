/*
 * Checks that user data saved through UserLocalInfo loads back the way the program uses it after a
 * restart. UserLocalInfo puts the files in a folder named after CustomerInfo.UserInfo.UserName, so
 * each test sets a user first. The first test saves settings and task lists together with their
 * jobs, loads the lists back as ObservableCollection instead of List, and compares the fields. The
 * second saves a zip job marked as running and checks that the reloaded job still runs to
 * completion.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Collections.ObjectModel;
using System.Linq;
using Transcoding.ClassLib;
using Transcoding.Utility;
using Xunit;

namespace Transcoding.Tests
{
    public class UserLocalInfoTests
    {
        public UserLocalInfoTests()
        {
            TestEnvironment.PrepareProgramFolder();
        }

        [Fact]
        public void SavedSettingsAndTasksLoadBackAfterRestart()
        {
            // The user name becomes the folder that the files are saved under.
            CustomerInfo.UserInfo = new UserInfo { UserName = "tester01", account = "tester01" };
            var config = new TranscodingConfig
            {
                PathConfigList = new ObservableCollection<PathConfig> { new PathConfig { SourcePath = "C:\\videos", SavePath = "C:\\results", ServerPath = "tester01" } },
                SuffixFilter = "*.mp4",
                PollingCycle = 5
            };
            var files = new List<string> { "C:\\videos\\a.mp4" };
            var uploads = new List<TranscodingUploadTask>
            {
                new TranscodingUploadTask
                {
                    // Jobs are stored inside the tasks, so their own fields must survive saving
                    // too.
                    ID = "up-1", Status = UploadStatus.Uploading, TargetRootPath = "tester01",
                    AssetFileList = new List<Asset> { new Asset { Path = files[0], Size = 42 } },
                    ExtendInfo = new ExtendInfo { UserSID = "sid-1", UserName = "tester01" },
                    ZipJob = new ZipJob(files, "up-1"), UploadJob = new UploadJob("up-1")
                }
            };
            var serverFiles = new List<string> { "transcoding/tester01/download/tester01/r.zip" };
            var downloads = new List<TranscodingDownloadTask>
            {
                new TranscodingDownloadTask
                {
                    // A download task saved midway, at decompression, whose download and unzip
                    // jobs point at the same server path.
                    ID = "down-1", Status = DownloadStatus.DeCompression, ZipRootPath = "tester01", SavePath = "C:\\results",
                    DownloadFileList = new List<DownloadFile> { new DownloadFile { FilePath = serverFiles[0] } },
                    DownCompletFileList = serverFiles,
                    DownloadJob = new DownloadJob(serverFiles, "C:\\results", serverFiles),
                    UnZipJob = new UnZipJob(serverFiles, "C:\\results")
                }
            };

            // As the main window and the exit handler save them.
            Assert.True(UserLocalInfo<TranscodingConfig>.Save(config, CONSTANT.CONFIGURATION_LOACALFILENAME));
            Assert.True(UserLocalInfo<List<TranscodingUploadTask>>.Save(uploads, CONSTANT.USER_UPLOAD_TASK));
            Assert.True(UserLocalInfo<List<TranscodingDownloadTask>>.Save(downloads, CONSTANT.USER_DOWNLOAD_TASK));

            // As the main window loads them at start.
            var loadedConfig = UserLocalInfo<TranscodingConfig>.Load(CONSTANT.CONFIGURATION_LOACALFILENAME);
            // These are loaded as ObservableCollection though saved as List, so the stored form
            // must not depend on the collection type.
            var loadedUploads = UserLocalInfo<ObservableCollection<TranscodingUploadTask>>.Load(CONSTANT.USER_UPLOAD_TASK);
            var loadedDownloads = UserLocalInfo<ObservableCollection<TranscodingDownloadTask>>.Load(CONSTANT.USER_DOWNLOAD_TASK);

            PathConfig path = Assert.Single(loadedConfig.PathConfigList);
            Assert.Equal(new[] { "C:\\videos", "C:\\results", "tester01" }, new[] { path.SourcePath, path.SavePath, path.ServerPath });
            Assert.Equal("*.mp4", loadedConfig.SuffixFilter);
            Assert.Equal(5, loadedConfig.PollingCycle);

            TranscodingUploadTask upload = Assert.Single(loadedUploads);
            Assert.Equal(UploadStatus.Uploading, upload.Status);
            Assert.Equal(42, upload.AssetFileList.Single().Size);
            Assert.Equal("sid-1", upload.ExtendInfo.UserSID);
            // Casts to the concrete job classes check that each loaded job has the type it was
            // saved with and kept its fields.
            Assert.Equal(files, ((ZipJob)upload.ZipJob).FileNames);
            Assert.Equal("up-1", ((UploadJob)upload.UploadJob).FileName);

            TranscodingDownloadTask download = Assert.Single(loadedDownloads);
            Assert.Equal(DownloadStatus.DeCompression, download.Status);
            Assert.Equal(serverFiles[0], download.DownloadFileList.Single().FilePath);
            Assert.Equal(serverFiles, ((DownloadJob)download.DownloadJob).ServerFilePathList);
            Assert.Equal("C:\\results", ((UnZipJob)download.UnZipJob).UnZipDir);
            Assert.Equal(serverFiles, ((UnZipJob)download.UnZipJob).ZipFileList);
        }

        [Fact]
        public void JobRunningWhenTheProgramClosedRunsAgainAfterRestart()
        {
            CustomerInfo.UserInfo = new UserInfo { UserName = "tester01", account = "tester01" };
            string source = TestEnvironment.NewFolder();
            File.WriteAllText(Path.Combine(source, "a.mp4"), "video");
            string id = Guid.NewGuid().ToString();
            var uploads = new List<TranscodingUploadTask>
            {
                new TranscodingUploadTask { ID = id, Status = UploadStatus.Compression, ZipJob = new ZipJob(new List<string> { Path.Combine(source, "a.mp4") }, id) { IsRunning = true } }
            };
            // A name unique to this run keeps this file apart from the upload task list that the
            // other test saves for the same user.
            string name = CONSTANT.USER_UPLOAD_TASK + "-" + id;

            Assert.True(UserLocalInfo<List<TranscodingUploadTask>>.Save(uploads, name));
            IJob zipJob = UserLocalInfo<List<TranscodingUploadTask>>.Load(name).Single().ZipJob;
            // A running flag loaded from disk must not stop the job from starting; it gets 10 s to
            // finish.
            TestEnvironment.Run(zipJob, 10);

            Assert.True(zipJob.IsCompleted);
            // The zip lands in Temp under the task ID.
            Assert.True(File.Exists(TestEnvironment.TempFolder + "\\" + id + ".zip"));
        }
    }
}
