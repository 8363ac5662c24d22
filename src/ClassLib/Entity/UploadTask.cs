/*
 * Holds upload data as plain get/set properties over private fields: an id, a target root path, a
 * start time, a status and a message string, with no checks, defaults or change notification.
 */
using System;
using System.Security.Cryptography;
using Transcoding.ClassLib;

namespace Transcoding.ClassLib.Entity
{
    public class UploadTask
    {
        private string _id;
        private string _targetRootPath;
        private DateTime _startTime;
        private UploadStatus _status;
        private string _instantMessaging;

        public string ID { get => _id; set => _id = value; }
        public string TargetRootPath { get => _targetRootPath; set => _targetRootPath = value; }
        public DateTime StartTime { get => _startTime; set => _startTime = value; }
        public UploadStatus Status { get => _status; set => _status = value; }
        public string InstantMessaging { get => _instantMessaging; set => _instantMessaging = value; }
    }
}
