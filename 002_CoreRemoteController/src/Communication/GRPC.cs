/*
 * Holds the client side of a gRPC connection to one selected audio server. ConnectToServer opens a
 * channel, creates the four service proxies and starts three server-streaming listeners. It then
 * checks the server with Hello before marking the connection live. The listeners copy each
 * received device descriptor and server setup into GlobalModel.Instance, and they switch between
 * the third-party application page and the core server page as the server reports application
 * state. All listeners share one cancellation source, which DisconnectFromServer cancels before it
 * shuts the channel down. CallFunction runs other calls only while the channel is usable.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
using CommonNetCore.CommunicationInterfaces.GRPCServices;
using CommonNetCore.CommunicationInterfaces.GRPCServices.ServerDevice;
using CommonNetCore.CommunicationInterfaces.GRPCServices.ThirdParty;
using CommonNetCore.Logwriter;
using CoreRemoteController.SRC.Models;
using Grpc.Core;
using Grpc.Net.Client;
using ProtoBuf.Grpc.Client;
using System.Threading.Tasks;
using System;
using System.Net.Http;
using CommonNetCore.Devices;
using CoreRemoteController.SRC.Pages.Models;
using CoreRemoteController.SRC.Pages;
using CoreRemoteController.SRC.Pages.ViewModels;

namespace CoreRemoteController.SRC.Communication
{
    public class GRPC : INotifyPropertyChanged
    {
        private bool m_Connected = false;
        /// <summary>
        /// One source feeds the token to all three listeners. ConnectToServer creates it before the
        /// listeners start, and DisconnectFromServer cancels and disposes it.
        /// </summary>
        private CancellationTokenSource? m_cancellationTokenSource;
        /// <summary>
        /// Each stream field is assigned inside its listener task just before that task enumerates
        /// it.
        /// </summary>
        private IAsyncEnumerable<ServerDeviceDescriptor>? m_responseRefreshServerDeviceSates;
        private IAsyncEnumerable<GRPCThirdApplicationState>? m_responseThirdPartyAppStateChanged;
        private IAsyncEnumerable<CommonNetCore.Settings.ServerSetup>? m_responseServerSetupChanged;

        /// <summary>
        /// Static, so every GRPC instance shares this channel; each ConnectToServer call replaces
        /// it.
        /// </summary>
        public static GrpcChannel? GrpcComChannel { get; private set; }

        public ICoreAudioServerDeviceServices? ServerDeviceControl { get; internal set; }

        public ICoreAudioServerSetupServices? ServerSetup { get; internal set; }

        public ICoreAudioServerDeviceStreamServices? ServerDeviceCallbackControl { get; internal set; }

        public ICoreAudioServerThirdPartyServices? ThirdParty { get; internal set; }

        public bool Connected
        {
            get { return m_Connected; }
            set
            {
                // Raises PropertyChanged only on a real change, so setting false twice notifies
                // bindings once.
                if (m_Connected != value)
                {
                    m_Connected = value;
                    PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Connected)));
                }
            }
        }
        public bool RDPRuning { get
            {
                // While disconnected this reports false, whatever the last received descriptor
                // says.
                if (m_Connected)
                {
                    return GlobalModel.Instance.ConnectedServerDeviceDescriptor.RDPIsRunning;
                }
                else
                {
                    return false;
                }
            }
        }

        public event PropertyChangedEventHandler? PropertyChanged;

        public GRPC()
        {
            Connected = false;
        }

        private void Instance_PropertyChanged(object? sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(GlobalModel.ConnectedServerDeviceDescriptor))
            {
                PropertyChanged?.Invoke(this, e);
            }
        }

        /// <summary>
        /// Runs until the server ends the stream, the token is cancelled or the call fails;
        /// cancellation surfaces as an exception and is logged like any other error.
        /// </summary>
        private async Task CallbackRefreshServerDeviceSates(CancellationToken token)
        {
            try
            {
                await foreach (var sd in m_responseRefreshServerDeviceSates.WithCancellation(token))
                {
                    GlobalModel.Instance.ConnectedServerDeviceDescriptor = sd;
                    // The descriptor is stored and then the plain event is raised. Subscribers are
                    // therefore notified for every received descriptor, even one the generated
                    // property setter judged equal to the old value.
                    GlobalModel.Instance.OnConnectedServerDeviceDescriptorChanged();
                }
                Console.WriteLine("Server closed the service : CallbackRefreshServerDeviceSates");
            }
            catch (Exception ex)
            {
                Console.WriteLine("Server error (CallbackRefreshServerDeviceSates) " + ex.Message);
            }
        }

        /// <summary>
        /// Turns application-state messages into navigation. Running shows the third-party page,
        /// and terminated, process-terminated or failed-to-run states go back to the core server
        /// page. Any other state is ignored.
        /// </summary>
        private async Task CallbackOnApllicationStateChanged(CancellationToken token)
        {
            try
            {
                await foreach (var appState in m_responseThirdPartyAppStateChanged.WithCancellation(token))
                {
                    switch (appState.States)
                    {
                        case ApplicationStates.Running:
                            GlobalModel.Instance.ConnectedServersetup.ThirdpartySettings.RunningApplicatonBatch = appState.App;
                            ShowRunningAppByName();
                            break;
                        case ApplicationStates.ProsessTerminated:
                        case ApplicationStates.Terminatied:
                        case ApplicationStates.ErrorOnRun:
                            GlobalModel.Instance.ConnectedServersetup.ThirdpartySettings.RunningApplicatonBatch = null;
                            // The stream is read off the UI thread, so navigation and window calls
                            // are posted to the main thread.
                            MainThread.BeginInvokeOnMainThread(async () =>
                            {
                                if(Shell.Current.CurrentPage.GetType() == typeof(ThirdPartyApplicationPage)){
                                    // The "///" prefix makes an absolute Shell route, which
                                    // replaces the navigation stack instead of pushing onto it.
                                    await Shell.Current.GoToAsync("///" + nameof(CoreServerPage));                                    
                                }
                                if (GlobalModel.Instance.WindowControl != null)
                                {
                                    GlobalModel.Instance.WindowControl.MaximizeWindow();
                                    // Always-on-top is restored only when no debugger is attached,
                                    // so a debugging session keeps access to other windows.
                                    if (!System.Diagnostics.Debugger.IsAttached)
                                    {                                        
                                        GlobalModel.Instance.WindowControl?.SetAlwaysOnTop(true);
                                    }
                                }
                            });
                            break;                        
                        default:
                            break;
                    }
                }
                Console.WriteLine("Server closed the service : CallbackOnApllicationStateChanged");
            }
            catch (Exception ex)
            {
                Console.WriteLine("Server error (CallbackOnApllicationStateChanged) " + ex.Message);
            }
        }

        
        public void ShowRunningAppByName()
        {
            // Marshalled to the main thread because the caller is a stream listener. The type
            // check keeps repeated Running messages from stacking the same page twice.
            MainThread.BeginInvokeOnMainThread(async () =>
            {
                if (Shell.Current.CurrentPage.GetType() != typeof(ThirdPartyApplicationPage))
                {
                    // A relative route, so the page is pushed on top of the current one.
                    await Shell.Current.GoToAsync(nameof(ThirdPartyApplicationPage));
                }
            });
        }

        private async Task CallbackRefreshServerSetup(CancellationToken token)
        {
            try
            {
                await foreach (var setup in m_responseServerSetupChanged.WithCancellation(token))
                {
                    // Each message replaces the whole setup object held by GlobalModel.
                    GlobalModel.Instance.ConnectedServersetup = setup;
                }
                Console.WriteLine("Server closed the service : CallbackRefreshServerSetup");
            }
            catch (Exception ex)
            {
                Console.WriteLine("Server error (CallbackRefreshServerSetup) " + ex.Message);
            }
        }

        /// <summary>
        /// Connect to server services for remote controll on server
        /// </summary>
        /// <returns>Connected to server: true / false</returns>
        public async Task<bool> ConnectToServer()
        {
            // Stays true unless Hello answers false or any step throws.
            bool v_Return = true;
            try
            {
                // The keep-alive pings every 60 s with a 30 s timeout, and the infinite idle
                // timeout keeps the connection pooled. Multiple HTTP/2 connections let the three
                // long-lived streams and the unary calls open extra connections once one
                // connection's stream limit is reached.
                var customHandler = new SocketsHttpHandler
                {
                    KeepAlivePingDelay = TimeSpan.FromSeconds(60),
                    KeepAlivePingTimeout = TimeSpan.FromSeconds(30),
                    PooledConnectionIdleTimeout = Timeout.InfiniteTimeSpan,
                    EnableMultipleHttp2Connections = true
                };

                var options = new GrpcChannelOptions
                {
                    HttpHandler = customHandler,
                };

                // Requires a server to be selected on the connection page; if none is, the
                // exception is caught below and false is returned.
                ServerConnectionControlViewModel v_Server = GlobalModel.Instance.ServerConnectionPageModel.SelectedServerViewModel;
                //Setup grpc connection
                string serverAddress = $"http://{v_Server.ServerIp}:{ServerNetworkDeviceInfo.GRPCServicePort}";
                GrpcComChannel = GrpcChannel.ForAddress(serverAddress, options);
                // The proxies are stored on the global GRPC instance, which is where the rest of
                // the app reads them.
                GlobalModel.Instance.GRPC.ServerDeviceControl = GrpcClientFactory.CreateGrpcService<ICoreAudioServerDeviceServices>(GrpcComChannel);
                GlobalModel.Instance.GRPC.ServerSetup = GrpcClientFactory.CreateGrpcService<ICoreAudioServerSetupServices>(GrpcComChannel);
                GlobalModel.Instance.GRPC.ServerDeviceCallbackControl = GrpcClientFactory.CreateGrpcService<ICoreAudioServerDeviceStreamServices>(GrpcComChannel);
                GlobalModel.Instance.GRPC.ThirdParty = GrpcClientFactory.CreateGrpcService<ICoreAudioServerThirdPartyServices>(GrpcComChannel);
                
                // Must exist before RegisterToCallbacks, because each listener reads its token as
                // soon as it starts.
                m_cancellationTokenSource = new CancellationTokenSource();

                //Register to server callback servives
                await RegisterToCallbacks();

                //GetServerSetup
                GlobalModel.Instance.ConnectedServersetup = await GlobalModel.Instance.GRPC.ServerSetup.GetServerSetup();
                
                // The server setup fetched just above decides the window mode here, so it has to
                // be loaded before this check.
                if ((await GlobalModel.Instance.GRPC.ServerDeviceControl.Hello()).Value)
                {
                    //Change kiosk mode based on receved deviceSettings
                    if (GlobalModel.Instance.ConnectedServersetup.DeviceSettings.CoreUISetup.SurfaceAdminMode)
                    {
                        // Admin mode releases always-on-top so other desktop windows can be
                        // reached.
                        GlobalModel.Instance.WindowControl?.SetAlwaysOnTop(false);
                    }
                    else
                    {
                        if (!System.Diagnostics.Debugger.IsAttached)
                        {                            
                            GlobalModel.Instance.WindowControl?.SetAlwaysOnTop(true);
                        }
                    }
                    // Connected becomes true only on a positive Hello; a false answer returns false.
                    GlobalModel.Instance.GRPC.Connected = true;
                }
                else
                {
                    v_Return = false;
                }
            }
            catch (Exception ex)
            {
                // Any failure in channel creation, registration, setup retrieval or Hello is
                // logged and reported as false.
                Console.WriteLine(Logger.CreateExceptionMessage(ex, nameof(ConnectToServer)));
                v_Return = false;
            }
            if (!v_Return)
            {
                // A failed connect stops the listeners it started and releases its channel, so
                // none of them can later tear down the next connection.
                DisconnectFromServer(GlobalModel.Instance.ServerConnectionPageModel.UserDisconect);
            }
            return v_Return;
        }

        /// <summary>
        /// Calls the supplied action depending on the connection state
        /// </summary>
        /// <param name="p_Action"></param>
        /// <returns></returns>
        public async Task CallFunction(Func<Task> p_Action)
        {
            try
            {
                // The action runs only while the channel is Connecting or Ready. With no channel
                // it does nothing, and an Idle, TransientFailure or Shutdown channel is torn down
                // instead.
                switch (GrpcComChannel?.State)
                {
                    case null:
                        break;
                    case ConnectivityState.Connecting:
                    case ConnectivityState.Ready:
                        // The action is awaited, so its exceptions land in the catch below.
                        await p_Action();
                        break;
                    case ConnectivityState.Idle:
                    case ConnectivityState.TransientFailure:
                    case ConnectivityState.Shutdown:
                        DisconnectFromServer();
                        break;
                    default:
                        break;
                }
            }
            catch (Exception ex)
            {
                // Errors from the action are shown to the user, not rethrown.
                await GlobalModel.Instance.DialogService.ShowMessageBoxAsync("GRPC ERROR", ex.Message);
            }
        }

        /// <summary>
        /// Shows the closed-connection message first and only then clears Connected, so bindings
        /// update after the user dismisses the dialog.
        /// </summary>
        public async Task ShowDisconnectFromServer()
        {
            await GlobalModel.Instance.DialogService.ShowMessageBoxAsync("GRPC ERROR", "Server connection is closed!");
            GlobalModel.Instance.GRPC.Connected = false;
        }

        #region private funtions

        /// <summary>
        /// Register to call back service from server using registered GRPC channel
        /// </summary>
        /// <returns></returns>
        private async Task RegisterToCallbacks()
        {
            // StartNew with an async lambda returns a task of a task. The await finishes once the
            // lambda reaches its first pending await, so each listener keeps running in the
            // background while registration moves on.
            await Task.Factory.StartNew(async () =>
            {
                //Get the sateam cq changes
                CancellationToken token = m_cancellationTokenSource.Token;
                m_responseRefreshServerDeviceSates = GlobalModel.Instance.GRPC.ServerDeviceCallbackControl.RefreshServerDeviceSates();
                await CallbackRefreshServerDeviceSates(token);
                // When the device-state stream ends or fails on its own, the whole connection is
                // torn down with UserDisconect set to true; after a disconnect it is already down.
                if (!token.IsCancellationRequested)
                    DisconnectFromServer(true);
            });
            await Task.Factory.StartNew(async () =>
            {
                //Get the sateam cq changes
                m_responseThirdPartyAppStateChanged = GlobalModel.Instance.GRPC.ThirdParty.OnApplictionStateChanged();
                await CallbackOnApllicationStateChanged(m_cancellationTokenSource.Token);
            });
            await Task.Factory.StartNew(async () =>
            {
                //Get the sateam cq changes
                m_responseServerSetupChanged = GlobalModel.Instance.GRPC.ServerSetup.OnServerSetupChanged();
                await CallbackRefreshServerSetup(m_cancellationTokenSource.Token);
            });
        }
        
        /// <summary>
        /// Disconnect to server.Cancel regisrations of CallbackServices
        /// </summary>
        public async void DisconnectFromServer(bool p_UserRestart = false)
        {
            try
            {
                // Cancel first so the listeners stop reading, then dispose the source and shut
                // down the channel.
                m_cancellationTokenSource?.Cancel();
                m_cancellationTokenSource?.Dispose();
                await GrpcComChannel?.ShutdownAsync();
            }
            catch (Exception ex)
            {
                Console.WriteLine("Disconnect error : " + ex.Message);
            }
            finally
            {
                // The finally block runs even when shutdown fails, so the connected state and UI
                // are always reset.
                GrpcComChannel?.Dispose();
                GlobalModel.Instance.ServerConnectionPageModel.UserDisconect = p_UserRestart;
                GlobalModel.Instance.GRPC.Connected = false;
                // Closing the flyout is dispatched because this method can be reached from a
                // listener thread.
                Shell.Current.Dispatcher.Dispatch(() =>
                {
                    Shell.Current.FlyoutIsPresented = false; // Close the flyout menu
                });
            }
        }
        #endregion
    }
}
