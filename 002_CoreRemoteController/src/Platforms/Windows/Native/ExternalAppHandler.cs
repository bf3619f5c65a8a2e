/*
 * Decides how to open a remote-desktop session. When the connected server's IP matches an address
 * of this host, it unpins and minimizes its own window and launches nothing. Otherwise it looks
 * the package name up in a fixed name-to-executable map and starts that file if it exists. The
 * returned status tells the caller whether the launch succeeded, the tool must be installed, or
 * the name is not supported. Window changes go through one WindowControl created in the
 * constructor.
 */
using CoreRemoteController.SRC.Utils;
using CommonNetCore.UTILS;
using System.Net;
using CoreRemoteController.SRC.Models;

namespace CoreRemoteController.Platforms.Windows.Native
{
    public class ExternalAppHandler : iExternalAppHandler
    {
        private WindowControl m_windowControl;
        /// <summary>
        /// Lookups use the default comparer, so package names must match these keys exactly,
        /// including case.
        /// </summary>
        private readonly Dictionary<string, string> m_AppMapping = new Dictionary<string, string>
        {
            { "RUSTDESK", @"c:\Program Files\RustDesk\rustdesk.exe" }
        };

        public ExternalAppHandler()
        {
            m_windowControl = new WindowControl();
        }
 
        public ExternalAppLauncherStatus StopApp(string packageName)
        {
            return ExternalAppLauncherStatus.Success;
        }

        public ExternalAppLauncherStatus OpenApp(string packageName)
        {

            // The local-server check runs first, so a local server returns Success even for an
            // unmapped package name.
            if (VerifyLocalServerConnection())
            {
                // Unpins before minimizing; both calls do nothing when the main window has no
                // overlapped presenter.
                m_windowControl.SetAlwaysOnTop(false);
                m_windowControl.MinimizeWindow();
                return ExternalAppLauncherStatus.Success;
            }

            if (m_AppMapping.ContainsKey(packageName))
            {
                string packageFile = m_AppMapping[packageName];

                // A mapped name whose executable is missing reports InstallRequired, not
                // NotSupported.
                if (File.Exists(packageFile))
                {
                    ProcessUtils.StartAppProcess(packageFile, false, false, true);
                    return ExternalAppLauncherStatus.Success;
                }
                else
                {
                    return ExternalAppLauncherStatus.InstallRequired;
                }
            }
            else
            {
                return ExternalAppLauncherStatus.NotSupported;
            }
        }

        /// <summary>
        /// Windows has no store mapping for the remote-control applications.
        /// </summary>
        public ExternalAppLauncherStatus InstallStore(string packageName)
        {
            return ExternalAppLauncherStatus.NotSupported;
        }

        /// <summary>
        /// Starts the downloaded installer.
        /// </summary>
        public bool ExternalAppInstaller(string packagePath)
        {
            try
            {
                ProcessUtils.StartAppProcess(packagePath, false, false, true);
                return true;
            }
            catch (Exception ex)
            {
                Console.WriteLine("ExternalAppInstaller : " + ex.Message);
                return false;
            }
        }

        public static bool VerifyLocalServerConnection()
        {
            bool isLocal = false;
            string serverIP = GlobalModel.Instance.ConnectedServerDeviceDescriptor.NetworkInfo.ServerIPAddress;

            string hostName = Dns.GetHostName();
            Console.WriteLine(hostName);
            foreach (IPAddress localAddress in Dns.GetHostByName(hostName).AddressList)
            {
                if (serverIP == localAddress.ToString())
                {
                    isLocal = true;
                    break;
                }
            }

            return isLocal;
        }
    }
}
