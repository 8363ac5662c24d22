/*
 * Speaks FTP over one control connection to list folders, download, upload, delete files and make
 * or remove folders, with resumable transfers. Open must run first: it reads the greeting, logs in
 * and switches to binary type. Every later command goes through SendCommand, which writes one line
 * and reads the reply through ReadReply on the same reader. Each transfer opens its own data
 * connection with OpenDataConnection, drains or fills it through Copy, closes it, and then reads
 * the completion reply so that replies stay paired with commands. Copy updates the progress
 * counters TotalStreamLength and CompletedStreamLength, and it waits while IsSuspended is set.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace FTPClient
{
    /// <summary>
    /// FTP连接：控制连接上收发命令，数据连接按 FTPMode 走被动(PASV)或主动(PORT)模式，传输类型为二进制。
    /// </summary>
    public class FTPConnection
    {
        /// <summary>
        /// Null until Open and again after Close, which is how Close knows to do nothing on a
        /// second call.
        /// </summary>
        private TcpClient controlClient;
        /// <summary>
        /// All replies must be read through this one reader, because a StreamReader buffers ahead
        /// of the lines it has returned.
        /// </summary>
        private StreamReader reader;
        /// <summary>
        /// Commands are written straight to this stream, bypassing the reader.
        /// </summary>
        private NetworkStream controlStream;
        /// <summary>
        /// Set by Open; decides whether OpenDataConnection uses PASV or PORT.
        /// </summary>
        private FTPMode mode;

        /// <summary>
        /// 当前传输文件的总字节数
        /// </summary>
        public long TotalStreamLength { get; private set; }

        /// <summary>
        /// 当前传输已完成的字节数（续传时从已有字节数算起）
        /// </summary>
        public long CompletedStreamLength { get; private set; }

        /// <summary>
        /// 为 true 时传输暂停，直到置回 false
        /// </summary>
        public bool IsSuspended { get; set; }

        /// <summary>
        /// 连接并登录，设置二进制传输类型
        /// </summary>
        public void Open(string host, int port, string user, string password, FTPMode mode)
        {
            this.mode = mode;
            controlClient = new TcpClient(host, port);
            controlStream = controlClient.GetStream();
            reader = new StreamReader(controlStream, Encoding.UTF8);
            // The server speaks first, so its greeting must be consumed here or it would be read
            // as the reply to USER; a 4xx/5xx greeting throws.
            ReadReply();
            // A 3xx reply such as 331 asks for a password, while a 2xx reply means login is
            // already done without PASS; a rejected PASS such as 530 throws FTPException out of
            // Open.
            if (SendCommand("USER " + user).StartsWith("3"))
            {
                SendCommand("PASS " + password);
            }
            // Binary type keeps the bytes unchanged in transit, so sizes and resume offsets line
            // up with the local file.
            SetTransferType(FTPFileTransferType.Binary);
        }

        /// <summary>
        /// 退出并断开连接；未连接时什么也不做
        /// </summary>
        public void Close()
        {
            if (controlClient == null) return;
            try
            {
                if (controlClient.Connected) SendCommand("QUIT");
            }
            catch (Exception)
            {
                // 连接已断开时 QUIT 失败，照常释放
            }
            finally
            {
                controlClient.Close();
                // Clearing the field makes any later Close return at once.
                controlClient = null;
            }
        }

        /// <summary>
        /// 目录下的文件：文件名（不含目录部分）→ 大小
        /// </summary>
        public Dictionary<string, long> GetFileList(string path)
        {
            Dictionary<string, long> files = new Dictionary<string, long>();
            string listing;
            // The listing arrives on the data connection and is read to its end, which comes when
            // the server closes that connection.
            using (Socket data = OpenDataConnection("MLSD " + path))
            using (StreamReader dataReader = new StreamReader(new NetworkStream(data, true), Encoding.UTF8))
            {
                listing = dataReader.ReadToEnd();
            }
            // The completion reply is read only after the data connection is gone; without this
            // read it would be taken as the reply to the next command.
            ReadReply();
            // Empty lines are dropped, and both CRLF and bare LF line ends are accepted.
            foreach (string line in listing.Split(new[] { "\r\n", "\n" }, StringSplitOptions.RemoveEmptyEntries))
            {
                // 每行为 "fact=value;fact=value; name"
                int space = line.IndexOf(' ');
                // The first space ends the fact list, so a name with spaces stays whole:
                // "type=file;size=12345; 结果 2.zip" gives "结果 2.zip". A line with no space is
                // skipped.
                if (space < 0) continue;
                string name = line.Substring(space + 1);
                string type = string.Empty;
                long size = 0;
                foreach (string fact in line.Substring(0, space).Split(';'))
                {
                    string[] pair = fact.Split('=');
                    // The empty piece after the last ';' and any fact without exactly one '=' are
                    // skipped; a size that is not a number makes long.Parse throw.
                    if (pair.Length != 2) continue;
                    if (pair[0].Equals("type", StringComparison.OrdinalIgnoreCase)) type = pair[1].ToLower();
                    if (pair[0].Equals("size", StringComparison.OrdinalIgnoreCase)) size = long.Parse(pair[1]);
                }
                // Only type=file entries are kept, so dir, cdir and pdir entries are left out. The
                // name is cut after its last '/', a repeated name keeps the last size read, and a
                // file with no size fact maps to 0.
                if (type == "file") files[name.Substring(name.LastIndexOf('/') + 1)] = size;
            }
            return files;
        }

        /// <summary>
        /// 下载文件；本地已有部分时从其末尾续传
        /// </summary>
        public void GetResumingFile(string remoteFile, string localFile)
        {
            // If the server rejects SIZE, FTPException leaves here before the local file is
            // touched.
            TotalStreamLength = GetFileSize(remoteFile);
            // The local length is the resume point: with 30000 bytes on disk and 100000 on the
            // server, 70000 bytes are fetched. If the local file is as long or longer, nothing is
            // sent and CompletedStreamLength is left at the local length.
            long offset = File.Exists(localFile) ? new FileInfo(localFile).Length : 0;
            CompletedStreamLength = offset;
            if (offset >= TotalStreamLength) return;
            // Append mode writes after the existing bytes and creates the file if it is missing.
            using (FileStream fs = new FileStream(localFile, FileMode.Append, FileAccess.Write))
            {
                // REST makes the following RETR start at the offset; a fresh download skips it.
                if (offset > 0) SendCommand("REST " + offset);
                using (Socket data = OpenDataConnection("RETR " + remoteFile))
                using (NetworkStream ns = new NetworkStream(data, true))
                {
                    Copy(ns, fs);
                }
            }
            ReadReply();
        }

        /// <summary>
        /// 上传文件到 remoteDir/文件名；服务器上已有部分时从其末尾续传
        /// </summary>
        public void SendResumingFile(string localFile, string remoteDir)
        {
            // Trailing slashes are removed so that "dir/" and a local file a.zip give "dir/a.zip".
            string remoteFile = remoteDir.TrimEnd('/') + "/" + Path.GetFileName(localFile);
            long offset;
            try
            {
                // The server's current size is where the upload resumes.
                offset = GetFileSize(remoteFile);
            }
            catch (FTPException)
            {
                // 服务器上还没有这个文件
                offset = 0;
            }
            using (FileStream fs = new FileStream(localFile, FileMode.Open, FileAccess.Read))
            {
                TotalStreamLength = fs.Length;
                CompletedStreamLength = offset;
                // Skips the bytes the server already has: with 20000 on the server and 100000
                // locally, 80000 bytes are sent.
                fs.Seek(offset, SeekOrigin.Begin);
                // APPE appends to the remote file, or creates it, so the bytes already there are
                // kept.
                using (Socket data = OpenDataConnection("APPE " + remoteFile))
                using (NetworkStream ns = new NetworkStream(data, true))
                {
                    Copy(fs, ns);
                }
            }
            ReadReply();
        }

        /// <summary>
        /// Like every command here, a 4xx/5xx reply to DELE, RMD or MKD throws FTPException.
        /// </summary>
        public void DeleteFile(string remoteFile)
        {
            SendCommand("DELE " + remoteFile);
        }

        public void RemoveDir(string remoteDir)
        {
            SendCommand("RMD " + remoteDir);
        }

        public void MakeDir(string remoteDir)
        {
            SendCommand("MKD " + remoteDir);
        }

        private void SetTransferType(FTPFileTransferType type)
        {
            SendCommand(type == FTPFileTransferType.Binary ? "TYPE I" : "TYPE A");
        }

        private long GetFileSize(string remoteFile)
        {
            string reply = SendCommand("SIZE " + remoteFile);
            // The reply is code, space, number: "213 12345" gives 12345; text that is not a number
            // makes long.Parse throw.
            return long.Parse(reply.Substring(4).Trim());
        }

        private void Copy(Stream from, Stream to)
        {
            // Copies 8192-byte blocks until Read returns 0. A pause holds the block just read,
            // checking every 100 ms, until IsSuspended is false again. CompletedStreamLength grows
            // after each write, so it can be polled for progress during the transfer.
            byte[] buffer = new byte[8192];
            int count;
            while ((count = from.Read(buffer, 0, buffer.Length)) > 0)
            {
                while (IsSuspended) Thread.Sleep(100);
                to.Write(buffer, 0, count);
                CompletedStreamLength += count;
            }
        }

        /// <summary>
        /// 建立数据连接并发出传输命令，返回已连上的数据套接字
        /// </summary>
        private Socket OpenDataConnection(string command)
        {
            if (mode == FTPMode.Passive)
            {
                string reply = SendCommand("PASV");
                // Takes the six numbers inside the parentheses: for "227 Entering Passive Mode
                // (127,0,0,1,195,80)" the first four give host 127.0.0.1.
                string[] numbers = reply.Substring(reply.IndexOf('(') + 1).Split(')')[0].Split(',');
                string host = string.Join(".", numbers, 0, 4);
                // The port is high byte times 256 plus low byte: 195 * 256 + 80 = 50000.
                int port = int.Parse(numbers[4]) * 256 + int.Parse(numbers[5]);
                Socket data = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
                data.Connect(host, port);
                // If the server refuses the transfer command, the socket is closed before the
                // exception passes on.
                try
                {
                    SendCommand(command);
                }
                catch (Exception)
                {
                    data.Close();
                    throw;
                }
                return data;
            }
            IPAddress local = ((IPEndPoint)controlClient.Client.LocalEndPoint).Address;
            // Listens on the local address of the control connection; port 0 lets the system pick
            // a free port.
            TcpListener activeListener = new TcpListener(local, 0);
            activeListener.Start();
            try
            {
                int localPort = ((IPEndPoint)activeListener.LocalEndpoint).Port;
                // PORT sends the IPv4 address with commas and the port as two bytes: port 50000
                // goes out as 195,80.
                SendCommand(string.Format("PORT {0},{1},{2}", local.ToString().Replace('.', ','), localPort / 256, localPort % 256));
                SendCommand(command);
                // AcceptSocket blocks until the server connects for the transfer. The finally
                // block stops the listener whether or not this succeeds, and the accepted socket
                // goes to the caller.
                return activeListener.AcceptSocket();
            }
            finally
            {
                activeListener.Stop();
            }
        }

        /// <summary>
        /// 发送一条命令并读取应答；4xx/5xx 应答抛出 FTPException
        /// </summary>
        private string SendCommand(string command)
        {
            // Each command is one UTF-8 line ending in CRLF. The reply is read right away, so
            // calls on one connection must not overlap.
            byte[] bytes = Encoding.UTF8.GetBytes(command + "\r\n");
            controlStream.Write(bytes, 0, bytes.Length);
            return ReadReply();
        }

        private string ReadReply()
        {
            string line = reader.ReadLine();
            if (line == null) throw new FTPException("FTP连接已断开");
            string reply = line;
            // 多行应答以 "nnn-" 开始，以 "nnn " 结束
            if (line.Length > 3 && line[3] == '-')
            {
                // Example: after "211-Features", lines are gathered until one starts with "211 ",
                // and indented lines in between do not end it.
                string end = line.Substring(0, 3) + " ";
                do
                {
                    line = reader.ReadLine();
                    if (line == null) throw new FTPException("FTP连接已断开");
                    reply += "\n" + line;
                } while (!line.StartsWith(end));
            }
            // The first character of the first line decides failure. The exception carries the
            // whole reply, so its message starts with the code, e.g. "530".
            if (reply[0] == '4' || reply[0] == '5') throw new FTPException(reply);
            // Only the last line is returned, which for a single-line reply is the whole reply.
            // GetFileSize parses it from its fifth character, and the PASV branch from inside its
            // parentheses.
            return line;
        }
    }

    /// <summary>
    /// FTP服务器返回错误应答
    /// </summary>
    public class FTPException : Exception
    {
        public FTPException(string message) : base(message) { }
    }
}
