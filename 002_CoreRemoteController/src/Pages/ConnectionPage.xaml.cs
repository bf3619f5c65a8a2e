/*
 * Finds control servers on the local network and connects to the one the user selects. The
 * constructor shows the client version, build date and adapter IPs, then starts a timer that asks
 * GRPCManager to find servers every 10 seconds and, on Windows, tries the loopback address while
 * nothing is connected. The Find servers button sweeps host addresses 1 to 254 of each adapter's
 * subnet on a background task, pinging up to ten at a time and asking GRPCManager for server info
 * wherever a ping succeeds. Servers live in the shared ServerViewModels list; a successful connect
 * stops the timer and saves the server IP, and appearing again restarts it.
 */
using CoreRemoteController.SRC.Communication.UDP;
using CoreRemoteController.SRC.Models;
using CoreRemoteController.SRC.Pages.Views;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Devices;
using Microsoft.Maui.Networking;
using System.Net;
using System.Net.NetworkInformation;
using System.Reflection;
using CoreRemoteController.SRC.Pages.ViewModels;
using CoreRemoteController.SRC.Pages.ViewModels.Settings;

namespace CoreRemoteController.SRC.Pages
{
    public partial class ConnectionPage : ContentPage
    {
        /// <summary>
        /// Static, so every page instance shares one timer and each constructor replaces it; the
        /// static connect path stops it after a successful connection.
        /// </summary>
        private  static Timer m_Timer;
        /// <summary>
        /// Counts finished pings in the current subnet sweep; reset per subnet and incremented with
        /// Interlocked because the parallel workers share it.
        /// </summary>
        private int m_FinishedServer;
        /// <summary>
        /// Set once a loopback connection succeeds, which stops the timer from trying loopback
        /// again; the constructor resets it.
        /// </summary>
        private static bool m_LoopBackServerAvailable;

        public ConnectionPage()
        {
            this.InitializeComponent();


            // On Windows the version comes from the assembly file version attribute; other
            // platforms overwrite it with the app version string.
            var versionAttribute = Attribute.GetCustomAttribute(typeof(App).Assembly, typeof(AssemblyFileVersionAttribute)) as AssemblyFileVersionAttribute;
            string version = versionAttribute != null ? versionAttribute.Version : "";
            if (DeviceInfo.Platform != DevicePlatform.WinUI)
            {
                version = AppInfo.Current.VersionString;
            }
            // Example: "1.0.100.3600" gives 2000-01-01 plus 100 days, which is 2000-04-10, plus
            // 7200 seconds, so the label reads "2000.04.10".
            var dateTime = GetBuildDateOFVersionString(version);
            string textToShow = "Version: " + version + " - " + dateTime.ToString("yyyy.MM.dd");
            lblClientVersion.Text = textToShow;
            var ipList =GlobalModel.Instance.PlatformNetworkService.GeAdaptersIpAddress();
            if(ipList!=null)
            {
                lblClientIP.Text = "Client IPs:" + string.Join(" ; ", ipList);
            }

            m_LoopBackServerAvailable = false;
            this.Appearing += ConnectionPage_Appearing;

            // First tick after 2 seconds, then every 10 seconds, on a thread-pool thread.
            m_Timer = new Timer(TimerTask, null, 2000, 10000);


        }
        /// <summary>
        /// Splits on dots and reads the third part as days after 2000-01-01 and the fourth as a
        /// count that is doubled into seconds; fewer than four parts or a non-numeric part falls
        /// into the catch and returns 0001-01-01.
        /// </summary>
        public static DateTime GetBuildDateOFVersionString(string p_versionStr)
        {
            DateTime dateTime = new DateTime(1, 1, 1);
            try
            {
                string[] split = p_versionStr.Split(new char[] { '.' }, StringSplitOptions.RemoveEmptyEntries);
                int totalDays = Convert.ToInt32(split[2]);
                int totalSeconds = Convert.ToInt32(split[3]);
                DateTime start = new DateTime(2000, 1, 1);
                start = start.AddDays(totalDays);

                dateTime = start.AddSeconds(totalSeconds*2);
            }
            catch (Exception ex)
            {
            }

            return dateTime;
        }

            private async void ConnectionPage_Appearing(object? sender, EventArgs e)
        {
            // Re-arms polling, since a successful connect disabled the timer with Change(-1, -1).
            m_Timer.Change(2000, 10000);

            // The list is shown by the UI, so it is cleared on the main thread.
            MainThread.BeginInvokeOnMainThread(() =>
            {
                ClearServers();
            });

           

        }

        private static void ClearServers()
        {
            // Clears under GRPCManager's lock so the clear does not interleave with other code
            // holding that lock on the same list.
            lock (GRPCManager.Lock)
            {
                GlobalModel.Instance.ServerConnectionPageModel.ServerViewModels.Clear();
                GlobalModel.Instance.ServerConnectionPageModel.SelectedServerViewModel = null;
            }
        }

        private async void TimerTask(object state)
        {
           

            GlobalModel.Instance.GRPCManager.FindServers();

            // Loopback is tried only while disconnected, while the user has not disconnected on
            // purpose, and before any loopback connection has succeeded.
            if (GlobalModel.Instance.GRPC.Connected == false && GlobalModel.Instance.ServerConnectionPageModel.UserDisconect == false&&
                m_LoopBackServerAvailable==false)
            {
                TryConnectToLoopbackServer();
            }
            
        }

        public static void TryConnectToLoopbackServer()
        {
            // Windows only; the attempt is dispatched to the UI thread because it reads and
            // changes the shared server list and selection.
            if(GlobalModel.Instance.GRPC.Connected==false&& DeviceInfo.Current.Platform == DevicePlatform.WinUI)
            {
                Application.Current?.Dispatcher.Dispatch(() =>
                {
                    TryConnectToServer(IPAddress.Loopback.ToString());
                });
            }
        }

        /// <summary>
        /// A null or unparseable address does nothing. After a 300 ms ping succeeds and
        /// GetServerInfo returns, the list is searched by IP string; if no matching entry is there
        /// yet, nothing is selected or connected.
        /// </summary>
        public static void TryConnectToServer(string p_IpAddress)
        {
            if (p_IpAddress != null&&IPAddress.TryParse(p_IpAddress,out var ipAddress) )
            {
                var status = Ping(ipAddress, 300);
                if (status == IPStatus.Success)
                {
                    GlobalModel.Instance.GRPCManager.GetServerInfo(ipAddress);
                    var newServer = GlobalModel.Instance.ServerConnectionPageModel.ServerViewModels.Where(s => s.ServerIp == p_IpAddress).FirstOrDefault();
                    if (newServer != null)
                    {
                        GlobalModel.Instance.ServerConnectionPageModel.SelectedServerViewModel = newServer;
                        Application.Current?.Dispatcher.Dispatch(async () =>
                        {
                            await ConnectToSelectedServer();
                        });
                        
                    }
                }

            }
        }
        private async void btnConnect_Clicked(object? sender, EventArgs e)
        {
             
            await ConnectToSelectedServer();
             

        }

        private static async Task ConnectToSelectedServer()
        {
            try
            {
                // Navigates to settings before the connection attempt, whatever its result.
                SettingsPageViewModel.NavigateToSettings();
                if (await GlobalModel.Instance.GRPC.ConnectToServer())
                {
                    // Both -1 values disable the timer, so polling and loopback retries stop while
                    // connected.
                    m_Timer.Change(-1, -1);

                    GlobalModel.Instance.ClientSetup.LastConnectedServer = GlobalModel.Instance.ServerConnectionPageModel.SelectedServerViewModel?.ServerIp;
                    if(GlobalModel.Instance.ClientSetup.LastConnectedServer== IPAddress.Loopback.ToString())
                    {
                        m_LoopBackServerAvailable = true;
                    }
                    await GlobalModel.Instance.ClientSetup.SaveSetupAsync();

                }
                else
                {
                    // On failure the timer keeps running, so discovery and loopback retries go on.
                    await GlobalModel.Instance.DialogService.ShowMessageBoxAsync("Error", $"Connection failed to server");
                }

            }
            catch (Exception ex)
            {
                await GlobalModel.Instance.DialogService.ShowMessageBoxAsync("Error", $"Connection failed : {Environment.NewLine}{ex.Message}");
            }
        }

        private async void btnFindServers_Clicked(object? sender, EventArgs e)
        {
             

            ClearServers();
            var activeColor = (Color)Application.Current.Resources["CoreColorGray"];
            btnFindServers.TextColor = activeColor;
            brdSearchServer.Stroke = activeColor;
            // -18000 degrees over 50 seconds is fifty turns; the spin is cancelled once the sweep
            // ends.
            imgSeverSearching.RotateTo(-18000, 50000, Easing.SinInOut);
            btnFindServers.IsEnabled= false;
            // Ping.Send blocks, so the sweep runs off the UI thread and the button stays disabled
            // until it ends.
            await Task.Run(() =>
            {
                SearchServers();
            }
            );
            btnFindServers.IsEnabled= true;
            imgSeverSearching.CancelAnimations();
            lblStatus.Text = "...";
            var idleColor = (Color)Application.Current.Resources["CoreColorGold"];
            btnFindServers.TextColor = idleColor;
            brdSearchServer.Stroke = idleColor;
            }

        private void SearchServers()
        {
            var ipList = GlobalModel.Instance.PlatformNetworkService.GeAdaptersIpAddress();
            if (ipList != null)
            {
                // Adapters are scanned in descending string order of their addresses.
                foreach (string? ipStr in ipList.OrderByDescending(i=>i))
                {
                    if (ipStr != null)
                    {
                        var ipSplit = ipStr.Split(".");

                        // Expects dotted four-part IPv4 text; the last byte is replaced per host
                        // below.
                        var ipBytes = new Byte[] { Byte.Parse(ipSplit[0]), Byte.Parse(ipSplit[1]), Byte.Parse(ipSplit[2]), Byte.Parse(ipSplit[3]) };

                        ParallelOptions po = new ParallelOptions();
                        po.MaxDegreeOfParallelism = 10;
                        m_FinishedServer = 0;
                        Parallel.For(1, 255, po, (i) =>
                        {
                             

                            // Each worker copies the bytes so setting the last octet never touches
                            // the array the other workers share.
                            var ipClone = new byte[ipBytes.Length];
                            Array.Copy(ipBytes, ipClone, ipBytes.Length);
                            ipClone[3] = (byte)(i & 255);
                            IPAddress ip = new IPAddress(ipClone);
                            var status = Ping(ip, 300);
                            if (status == IPStatus.Success)
                            {
                                GlobalModel.Instance.GRPCManager.GetServerInfo(ip);
                            }

                            Interlocked.Increment(ref m_FinishedServer);
                            Dispatcher.Dispatch(() =>
                            {

                                // The count is read when the dispatched action runs and divided by
                                // 255, so after all 254 pings it shows 99.61%.
                                lblStatus.Text = "Searching : " + ((double)m_FinishedServer / 255 * 100).ToString("0.00") + "%";
                            });




                        });
                    }
                }
            }
        }

        /// <summary>
        /// A timeout of 0 uses Ping.Send's default-timeout overload; otherwise the timeout is in
        /// milliseconds.
        /// </summary>
        private static IPStatus Ping(IPAddress p_IPAddress, int timeout = 0)
        {
            using Ping p = new Ping();
            PingReply reply = null;
            if (timeout != 0)
            {
                reply = p.Send(p_IPAddress, timeout);
            }
            else
            {
                reply = p.Send(p_IPAddress);
            }

            return reply.Status;
           
        }

        /// <summary>
        /// Pull-to-refresh clears the list, starts a search, and hides the refresh spinner after a
        /// fixed 3 seconds.
        /// </summary>
        private async void Server_Refreshing(object sender, EventArgs e)
        {
           
            ClearServers();
            GlobalModel.Instance.GRPCManager.FindServers();
            await Task.Delay(3000);

            rfvServer.IsRefreshing = false;
             
        
        }
    }
}
