/*
 * Keeps the app-wide state in one lazily created GlobalModel. InitModel builds the server list,
 * the connection page model, an empty device descriptor and server setup, and the loaded client
 * setup. It then creates the discovery manager and the gRPC client and fetches platform services
 * from DependencyService. The fields marked ObservableProperty become generated properties that
 * raise change notifications for bindings. The gRPC listeners write the received descriptor and
 * setup here, and pages read them.
 */
using System.Collections.ObjectModel;
using System.Runtime.CompilerServices;
using CommonNetCore.CommunicationInterfaces.GRPCServices.ThirdParty;
using CommonNetCore.CommunicationInterfaces.UDP;
using CommonNetCore.Devices;
using CommunityToolkit.Mvvm.ComponentModel;
using CoreRemoteController.SRC.Communication;
using CoreRemoteController.SRC.Communication.UDP;
using CoreRemoteController.SRC.Pages.Models;
using CoreRemoteController.SRC.Utils;

namespace CoreRemoteController.SRC.Models
{
    public partial class GlobalModel : ObservableObject, IDisposable
    {
        private bool disposedValue;
        /// <summary>
        /// Backing store for Instance; Dispose sets it to null.
        /// </summary>
        private static GlobalModel? m_instance;

        [ObservableProperty]
        private Microsoft.Maui.Graphics.Color m_TestColor;

        [ObservableProperty]
        private bool m_TestBool;

        /// <summary>
        /// Filled from DependencyService, which yields null when no implementation is registered.
        /// </summary>
        public INetworkService? PlatformNetworkService;

        [ObservableProperty]
        private ObservableCollection<ServerInfo> _ServersInfo;

        [ObservableProperty]
        ServerConnectionPageModel _ServerConnectionPageModel;

        /// <summary>
        /// Replaced wholesale by each descriptor the device-state stream receives.
        /// </summary>
        [ObservableProperty]
        ServerDeviceDescriptor _ConnectedServerDeviceDescriptor;

        [ObservableProperty]
        ClientSetup _ClientSetup;

        [ObservableProperty]
        CommonNetCore.Settings.ServerSetup _ConnectedServersetup;

        #region Public Modeles
        public static GlobalModel Instance
        {
            get
            {
                // Created on first access, so building the model also starts server discovery.
                if (m_instance == null)
                {
                    m_instance = new GlobalModel();
                }
                return m_instance;
            }
        }

        /// <summary>
        /// Raised by the gRPC listener for every received descriptor, even when the generated
        /// property saw no change.
        /// </summary>
        public event Action? ConnectedServerDeviceDescriptorChanged;

        public void OnConnectedServerDeviceDescriptorChanged()
        {
            ConnectedServerDeviceDescriptorChanged?.Invoke();
        }

        public GRPC GRPC { get; set; }
        public GRPCManager GRPCManager { get; private set; }
        public iExternalAppHandler ExternalAppLauncher { get; private set; }
        public IFileSystemHelper FileSystemHelper { get; private set; }
        public iWindowControl WindowControl { get; private set; }
        public IDialogService DialogService { get; set; }
        public ITouchService TouchService { get; set; }

        #endregion
        public GlobalModel()
        {
            InitModel();
        }

        public void InitModel()
        {
            ServersInfo = new ObservableCollection<ServerInfo>();
            ServerConnectionPageModel = new ServerConnectionPageModel();
            ConnectedServerDeviceDescriptor = new ServerDeviceDescriptor();
            ConnectedServersetup = new CommonNetCore.Settings.ServerSetup();

            // Loaded before the communication objects are created, so they can read client
            // settings.
            ClientSetup = ClientSetup.Load();

            // Android filters multicast unless a lock is held: it is taken before discovery starts.
            DependencyService.Get<iMulticastEnabler>()?.EnableMulticast();
            // Constructing the manager starts multicast listening and the sender at once.
            GRPCManager = new GRPCManager();
            GRPC = new GRPC();
            // Platform services come last. Any service that is not registered stays null, which is
            // why callers use WindowControl with a null check.
            ExternalAppLauncher = DependencyService.Get<iExternalAppHandler>();
            WindowControl = DependencyService.Get<iWindowControl>();
            DialogService = DependencyService.Get<IDialogService>();
            FileSystemHelper = DependencyService.Get<IFileSystemHelper>();
            PlatformNetworkService = DependencyService.Get<INetworkService>();
        }

        #region IDisposible implementations
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    // The reply listener is stopped and the static reference cleared; the next
                    // Instance access builds a fresh model and restarts discovery.
                    GRPCManager?.StopMulticastServerCallback();
                    m_instance = null;
                }

                disposedValue = true;
            }
        }

        public void Dispose()
        {
            // Do not change this code. Put cleanup code in 'Dispose(bool disposing)' method
            Dispose(disposing: true);
            GC.SuppressFinalize(this);
        }
        #endregion
    }
}
