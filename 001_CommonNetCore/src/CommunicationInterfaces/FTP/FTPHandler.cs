/*
 * Wraps one asynchronous FluentFTP client for a single server. Most operations check IsConnected
 * first and return false, null or an empty list without contacting the server. When the library
 * throws, they log the message at error level and return false or null. Connect must run first,
 * because it builds the progress throttle that the file and directory transfers report through,
 * from whatever ReportCallback holds at that moment. One cancellation source, cancelled only in
 * Dispose, feeds most calls; the two single-item downloads take the caller's token instead, and
 * the listings take none.
 */
using CommonNetCore.Logwriter;
using FluentFTP;
using FluentFTP.Client.BaseClient;
using FluentFTP.Rules;
using System.Linq;
using System.Net;

namespace CommonNetCore.CommunicationInterfaces.FTP
{
    public class FTPHandler : IDisposable
    {
        /// <summary>
        /// Created once in the constructor with host and credentials; no connection is opened until
        /// Connect.
        /// </summary>
        AsyncFtpClient m_Client;
        /// <summary>
        /// Shared token for most calls; Dispose cancels it, which aborts any operation still
        /// awaiting on it.
        /// </summary>
        CancellationTokenSource m_ConnectionChangeCancel;
        FTPCallbback m_ProgressCallback;

        public AsyncFtpClient Client { get => m_Client; }

        /// <summary>
        /// Read only inside Connect, so assign it before connecting; a later assignment does not
        /// reach the throttle until Connect runs again.
        /// </summary>
        public Action<FtpProgress> ReportCallback;

        public FTPHandler(string p_Host, string p_User, string p_Pass)
        {
            m_Client = new AsyncFtpClient(p_Host)
            {
                Credentials = new NetworkCredential(p_User, p_Pass)
            };
            m_ConnectionChangeCancel = new CancellationTokenSource();
        }

        // The service account comes from the settings CORE_FTP_USER and CORE_FTP_PASSWORD, not from the code.
        public static FTPHandler GetCoreFTPHandler()
        {
            return new FTPHandler("ftp.files.example", Environment.GetEnvironmentVariable("CORE_FTP_USER"), Environment.GetEnvironmentVariable("CORE_FTP_PASSWORD"));
        }

        /// <summary>
        /// Also false when the client is null. Every operation but Connect checks this first.
        /// </summary>
        public bool IsConnected => m_Client?.IsConnected ?? false;

        public async Task<bool> Connect()
        {
            bool res = true;
            try
            {
                // Step 1 with logging on: a report at least one point past the last one passed on,
                // or at 100, reaches ReportCallback and writes a debug line. For example, 0.4, 0.9
                // and 1.2 yield one callback, at 1.2.
                m_ProgressCallback = new FTPCallbback(ReportCallback, 1, true);
                // AutoConnect lets the library try connection settings until one works; a failure
                // lands in the catch and yields false.
                await m_Client.AutoConnect(m_ConnectionChangeCancel.Token);
            }
            catch (Exception ex)
            {
                res = false;
                Logger.WriteLog(LogLevel.ERROR, ex.Message);

            }
            return res;
        }

        public async Task<bool> Disconnect()
        {
            bool res = true;
            try
            {
                // When not connected there is nothing to close, so the method returns true.
                if (IsConnected)
                {
                    await m_Client.Disconnect(m_ConnectionChangeCancel.Token);
                }
            }
            catch (Exception ex)
            {
                res = false;
                Logger.WriteLog(LogLevel.ERROR, ex.Message);
            }

            return res;
        }

        public async Task<bool> CreateDirectory(string p_Path, bool p_Force)
        {
            bool res = true;
            try
            {
                if (IsConnected)
                {
                    // With p_Force the library also creates missing parent directories.
                    await m_Client.CreateDirectory(p_Path, p_Force, m_ConnectionChangeCancel.Token);
                }
                else
                {
                    res = false;
                }
            }
            catch (Exception ex)
            {
                res = false;
                Logger.WriteLog(LogLevel.ERROR, ex.Message);
            }

            return res;
        }

        public async Task<bool> DeleteDirectory(string p_Path)
        {
            bool res = true;
            try
            {
                if (IsConnected)
                {
                    // The library removes the directory together with everything inside it.
                    await m_Client.DeleteDirectory(p_Path, m_ConnectionChangeCancel.Token);
                }
                else
                {
                    res = false;
                }
            }
            catch (Exception ex)
            {
                res = false;
                Logger.WriteLog(LogLevel.ERROR, ex.Message);
            }

            return res;
        }

        public async Task<bool> UploadDirectory(string p_LocalPath, string p_RemotePath, bool p_Force)
        {
            bool res = true;
            try
            {
                if (IsConnected)
                {
                    // Mirror mode makes the remote folder match the local one, so remote files
                    // absent locally are deleted. p_Force chooses between overwriting and skipping
                    // existing remote files. No checksum is verified and no rules filter the
                    // files.
                    await m_Client.UploadDirectory(p_LocalPath, p_RemotePath, FtpFolderSyncMode.Mirror, p_Force ? FtpRemoteExists.Overwrite : FtpRemoteExists.Skip, FtpVerify.None, null, m_ProgressCallback, m_ConnectionChangeCancel.Token);
                }
                else
                {
                    res = false;
                }
            }
            catch (Exception ex)
            {
                res = false;
                Logger.WriteLog(LogLevel.ERROR, ex.Message);
            }

            return res;
        }

        public async Task<bool> DownloadDirectory(string p_RemotePath, string p_LocalPath, bool p_Force)
        {
            bool res = true;
            try
            {
                if (IsConnected)
                {
                    // Same mirror behaviour in the other direction: the local folder is made to
                    // match the remote one. The library takes the local path first, so the
                    // arguments appear swapped relative to this method's parameters.
                    await m_Client.DownloadDirectory(p_LocalPath, p_RemotePath, FtpFolderSyncMode.Mirror, p_Force ? FtpLocalExists.Overwrite : FtpLocalExists.Skip, FtpVerify.None, null, m_ProgressCallback, m_ConnectionChangeCancel.Token);
                }
                else
                {
                    res = false;
                }
            }
            catch (Exception ex)
            {
                res = false;
                Logger.WriteLog(LogLevel.ERROR, ex.Message);
            }

            return res;
        }

        public async Task<bool> DeleteFile(string p_Path)
        {
            bool res = true;
            try
            {
                if (IsConnected)
                {
                    await m_Client.DeleteFile(p_Path, m_ConnectionChangeCancel.Token);
                }
                else
                {
                    res = false;
                }
            }
            catch (Exception ex)
            {
                res = false;
                Logger.WriteLog(LogLevel.ERROR, ex.Message);
            }

            return res;
        }

        public async Task<bool> UploadFile(string p_LocalPath, string p_RemotePath, bool p_Overwrite)
        {
            bool res = true;
            try
            {
                if (IsConnected)
                {
                    // The false argument turns off creating missing remote directories, so the
                    // target folder must already exist. With p_Overwrite false, an existing remote
                    // file is skipped and this method still returns true.
                    await m_Client.UploadFile(p_LocalPath, p_RemotePath, p_Overwrite ? FtpRemoteExists.Overwrite : FtpRemoteExists.Skip, false, FtpVerify.None, m_ProgressCallback, m_ConnectionChangeCancel.Token);
                }
                else
                {
                    res = false;
                }
            }
            catch (Exception ex)
            {
                res = false;
                Logger.WriteLog(LogLevel.ERROR, ex.Message);
            }

            return res;
        }

        public async Task<bool> UploadStream(Stream p_Stream, string p_RemotePath, bool p_Overwrite)
        {
            bool res = true;
            try
            {
                if (IsConnected)
                {
                    // Same rules as UploadFile, including no creation of remote directories, but
                    // the data is read from p_Stream.
                    await m_Client.UploadStream(p_Stream, p_RemotePath, p_Overwrite ? FtpRemoteExists.Overwrite : FtpRemoteExists.Skip, false, m_ProgressCallback, m_ConnectionChangeCancel.Token);

                }
                else
                {
                    res = false;
                }
            }
            catch (Exception ex)
            {
                res = false;
                Logger.WriteLog(LogLevel.ERROR, ex.Message);
            }

            return res;
        }

        public async Task<bool> DownloadFile(string p_RemotePath, string p_LocalPath, bool p_Force, CancellationToken p_CancelToken)
        {
            bool res = true;
            try
            {
                if (IsConnected)
                {
                    // Uses the caller's token rather than the shared one, so Dispose does not
                    // cancel this download. A cancelled download ends in the catch and returns
                    // false. With p_Force false, an existing local file is skipped and the method
                    // returns true.
                    await m_Client.DownloadFile(p_LocalPath, p_RemotePath, p_Force ? FtpLocalExists.Overwrite : FtpLocalExists.Skip, FtpVerify.None, m_ProgressCallback, p_CancelToken);
                }
                else
                {
                    res = false;
                }
            }
            catch (Exception ex)
            {
                res = false;
                Logger.WriteLog(LogLevel.ERROR, ex.Message);
            }
            return res;
        }

        public async Task<string> DownloadStreamAsString(string p_RemotePath, CancellationToken p_CancelToken)
        {
            try
            {
                if (IsConnected)
                {
                    using Stream stream = new MemoryStream();
                    // default is a restart position of zero, and null means no progress reports,
                    // so this download never reaches ReportCallback.
                    await m_Client.DownloadStream(stream, p_RemotePath, default, null, p_CancelToken);

                    // Reset the stream position to the beginning
                    stream.Position = 0;

                    // Read the stream contents as a string
                    using StreamReader reader = new(stream);
                    // StreamReader honours a byte order mark and otherwise decodes as UTF-8.
                    return reader.ReadToEnd();
                }
                else
                {
                    // null stands for both "not connected" and "failed", so callers cannot tell
                    // them apart from the result.
                    return null;
                }
            }
            catch (Exception ex)
            {
                Logger.WriteLog(LogLevel.ERROR, ex.Message);
                return null;
            }

        }
        /// <summary>
        /// Steps run in order: disconnect, cancel and release the shared token, then dispose the
        /// client. As the method is async void, its caller may resume before the later steps
        /// finish.
        /// </summary>
        public async void Dispose()
        {
            await Disconnect();
            m_ConnectionChangeCancel?.Cancel();
            m_ConnectionChangeCancel?.Dispose();
            m_Client?.Dispose();
        }

        public async Task<List<FtpListItem>> GetList(string p_Path)
        {
            // Stays empty when not connected or when the folder has no entries; only an exception
            // turns it to null.
            List<FtpListItem> res = new();
            FtpListItem[] _FtpListItems;
            try
            {
                if (IsConnected)
                {
                    // The listing takes no token, so neither Dispose nor a caller can cancel it.
                    _FtpListItems = await m_Client.GetListing(p_Path);

                    if (_FtpListItems != null && _FtpListItems.Length > 0)
                    {
                        res = _FtpListItems.ToList();
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.WriteLog(LogLevel.ERROR, ex.Message);
                // null tells a failed listing from an empty folder.
                res = null;
            }

            return res;
        }

        public async Task<List<FtpListItem>> GetFiles(string p_Path, bool p_Recursive = false)
        {
            List<FtpListItem> res = new();
            FtpListItem[] _FtpListItems;
            try
            {
                if (IsConnected)
                {
                    _FtpListItems = await m_Client.GetListing(p_Path);

                    if (_FtpListItems != null && _FtpListItems.Length > 0)
                    {
                        // Recursive mode walks directories depth first through this same method.
                        // Entries that are neither files nor directories are dropped.
                        if (p_Recursive)
                        {

                            foreach (FtpListItem item in _FtpListItems)
                            {
                                if (item.Type == FtpObjectType.Directory)
                                {
                                    // A failing subfolder returns null, and AddRange throws on
                                    // null. The outer catch then returns null too, so one failure
                                    // anywhere in the tree makes the whole result null.
                                    res.AddRange(await GetFiles(item.FullName, true));
                                }
                                else if (item.Type == FtpObjectType.File)
                                {
                                    res.Add(item);
                                }
                            }
                        }
                        else
                        {
                            // Non-recursive mode keeps only the files directly inside p_Path.
                            res.AddRange(_FtpListItems.Where((i) => i.Type == FtpObjectType.File));
                        }
                        
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.WriteLog(LogLevel.ERROR, ex.Message);
                // null tells a failed listing from an empty folder.
                res = null;
            }

            return res;
        }
    }
}
