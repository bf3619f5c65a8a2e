// Stands in for the audio server PC's ICoreAudioServerThirdPartyServices (a device, not rebuilt
// here): starts and stops the installed application batches, remote desktop and remote help, and
// installs, removes, updates, orders and links applications, all in the server state.
using CommonNetCore.AppManager;
using CommonNetCore.CommunicationInterfaces.GRPCServices;
using CommonNetCore.CommunicationInterfaces.GRPCServices.ServerDevice;
using CommonNetCore.CommunicationInterfaces.GRPCServices.ThirdParty;
using CommonNetCore.Settings;
using CommonNetCore.UTILS;
using Grpc.Core;
using ProtoBuf.Grpc;

namespace CoreAudioServer
{
    public class ThirdPartyServices(ServerState p_State) : ICoreAudioServerThirdPartyServices
    {
        private static ValueTask<T> Done<T>(T p_Value) => ValueTask.FromResult(p_Value);
        private static RpcException Refused(StatusCode p_Code, string p_Message) => new RpcException(new Status(p_Code, p_Message));
        private ThirdpartySettings Apps => p_State.Apps;

        public IAsyncEnumerable<GRPCThirdApplicationState> OnApplictionStateChanged()
        {
            p_State.EnsureUp();
            // Only changes: what runs at the connect is in the server setup the client reads.
            return p_State.AppStateChanged.Read(Array.Empty<GRPCThirdApplicationState>);
        }

        /// <summary>Runs the batch, ending the one running before.</summary>
        private void Run(ApplicationBatch p_Batch)
        {
            ApplicationBatch? previous;
            lock (p_State.Lock)
            {
                previous = p_State.Running;
                Apps.RunningApplicatonBatch = p_Batch;
            }
            if (previous != null) p_State.PublishAppState(previous, ApplicationStates.Terminatied);
            p_State.PublishAppState(p_Batch, ApplicationStates.Running);
            Console.WriteLine("CoreAudioServer: running " + p_Batch.Name);
        }

        public async ValueTask<GRPCSimpleBool> StartApplication(string p_BatchName)
        {
            p_State.EnsureUp();
            ApplicationBatch batch;
            lock (p_State.Lock) batch = Apps.GetInstalledBatch(p_BatchName);
            if (batch == null || batch.Batch.Count == 0) return new GRPCSimpleBool(false);
            Run(batch);
            await Task.Delay(p_State.Settings.StartTime);
            return new GRPCSimpleBool(true);
        }

        public ValueTask<GRPCSimpleBool> StartWebApplication(string p_Url)
        {
            p_State.EnsureUp();
            ApplicationBatch browser;
            lock (p_State.Lock) browser = Apps.InstalledBatches.FirstOrDefault(b => b.IsWebApp());
            // Only the allowed websites open, in the installed browser batch.
            if (browser == null || !AllowedWebsites.Websites.Values.Any(v => v.ToString() == p_Url)) return Done(new GRPCSimpleBool(false));
            Run(browser);
            Console.WriteLine("CoreAudioServer: website " + p_Url);
            return Done(new GRPCSimpleBool(true));
        }

        public ValueTask<GRPCSimpleBool> ReStartApplication()
        {
            p_State.EnsureUp();
            ApplicationBatch running;
            lock (p_State.Lock) running = p_State.Running;
            if (running == null) return Done(new GRPCSimpleBool(false));
            p_State.PublishAppState(running, ApplicationStates.Running);
            Console.WriteLine("CoreAudioServer: restarted " + running.Name);
            return Done(new GRPCSimpleBool(true));
        }

        public ValueTask<GRPCSimpleBool> StopApplication()
        {
            p_State.EnsureUp();
            ApplicationBatch running;
            lock (p_State.Lock)
            {
                running = p_State.Running;
                Apps.RunningApplicatonBatch = null;
            }
            if (running == null) return Done(new GRPCSimpleBool(false));
            p_State.PublishAppState(running, ApplicationStates.Terminatied);
            Console.WriteLine("CoreAudioServer: stopped " + running.Name);
            return Done(new GRPCSimpleBool(true));
        }

        public ValueTask<GRPCSimpleBool> StartLocalRDPApp()
        {
            p_State.EnsureUp();
            lock (p_State.Lock) p_State.RDPIsRunning = true;
            return Done(new GRPCSimpleBool(true));
        }

        public ValueTask<GRPCSimpleBool> StopRDPApp()
        {
            p_State.EnsureUp();
            lock (p_State.Lock)
            {
                bool wasRunning = p_State.RDPIsRunning;
                p_State.RDPIsRunning = false;
                return Done(new GRPCSimpleBool(wasRunning));
            }
        }

        public ValueTask<string> StartRemoteRDPApp()
        {
            p_State.EnsureUp();
            lock (p_State.Lock)
            {
                // The remote-help ID: nine digits from the control card's MAC address.
                string mac = p_State.ControlNetwork()?.ServerMACAddress ?? p_State.Data.ServerName;
                ulong id = mac.Aggregate(1469598103934665603UL, (h, c) => (h ^ c) * 1099511628211UL) % 900_000_000UL + 100_000_000UL;
                p_State.RDPIsRunning = true;
                return Done($"{id / 1_000_000} {id / 1000 % 1000:000} {id % 1000:000}");
            }
        }

        public ValueTask<GRPCSimpleBool> ReorderApplication(List<string> p_BatchNames)
        {
            p_State.EnsureUp();
            lock (p_State.Lock)
            {
                var names = p_BatchNames ?? new List<string>();
                if (names.Count != Apps.InstalledBatches.Count || names.Distinct().Count() != names.Count || names.Any(n => Apps.GetInstalledBatch(n) == null))
                    return Done(new GRPCSimpleBool(false));
                Apps.InstalledBatches = names.Select(Apps.GetInstalledBatch).ToList();
                for (int i = 0; i < Apps.InstalledBatches.Count; i++) Apps.InstalledBatches[i].StartNumber = i + 1;
            }
            p_State.PublishSetup();
            return Done(new GRPCSimpleBool(true));
        }

        public ValueTask<List<ApplicationBatch>> GetCoreSupportedApplications()
        {
            p_State.EnsureUp();
            lock (p_State.Lock) return Done(p_State.Data.SupportedApplications.Select(ServerState.Clone).ToList());
        }

        private void RequireSSD(string p_What)
        {
            if (p_State.Data.SystemInfo.RunningSystemMode != OpMode.SSD)
                throw Refused(StatusCode.FailedPrecondition, p_What + " can only be performed in SSD mode.");
        }

        private ApplicationBatch Supported(string p_Name) => p_State.Data.SupportedApplications.FirstOrDefault(b => b.Name == p_Name);

        /// <summary>A Microsoft Store application is installed through the store's own window.</summary>
        private static bool NeedsDesktop(ApplicationBatch p_Batch) => p_Batch.Batch.Any(a => a.IsMSStoreApp);

        public IAsyncEnumerable<ServerProgressMessage> InstallApplication(ApplicationBatch p_Batch, CallContext p_Context = default)
        {
            p_State.EnsureUp();
            ApplicationBatch source;
            lock (p_State.Lock)
            {
                RequireSSD("The installation");
                source = Supported(p_Batch?.Name) ?? throw Refused(StatusCode.NotFound, $"{p_Batch?.UIName} is not a supported application.");
                if (Apps.GetInstalledBatch(source.Name) != null) throw Refused(StatusCode.AlreadyExists, $"{source.UIName} is already installed.");
            }
            return p_State.Progress(new[] { $"Downloading {source.UIName} {source.Version} ...", $"Installing {source.UIName} ...", "Registering the application ..." }, () =>
            {
                ApplicationBatch installed = ServerState.Clone(source);
                installed.StartNumber = Apps.InstalledBatches.Count + 1;
                Apps.InstalledBatches.Add(installed);
                p_State.PublishSetup();
                return $"{source.UIName} {source.Version} installed.";
            }, NeedsDesktop(source), p_Context.CancellationToken);
        }

        public IAsyncEnumerable<ServerProgressMessage> UnInstallApplication(ApplicationBatch p_Batch, CallContext p_Context = default)
        {
            p_State.EnsureUp();
            ApplicationBatch installed;
            lock (p_State.Lock)
                installed = Apps.GetInstalledBatch(p_Batch?.Name) ?? throw Refused(StatusCode.NotFound, $"{p_Batch?.UIName} is not installed.");
            return p_State.Progress(new[] { $"Closing {installed.UIName} ...", $"Uninstalling {installed.UIName} ...", "Removing its files ..." }, () =>
            {
                if (p_State.Running?.Name == installed.Name)
                {
                    Apps.RunningApplicatonBatch = null;
                    p_State.PublishAppState(installed, ApplicationStates.Terminatied);
                }
                Apps.RemoveBatch(installed.Name);
                // Linked batches made with it go too.
                Apps.InstalledBatches.RemoveAll(b => b.LinkedBatch && b.Batch.Any(a => installed.Batch.Any(i => i.Name == a.Name)));
                if (Apps.AutoStartBatchName == installed.Name) Apps.AutoStartBatchName = null;
                p_State.PublishSetup();
                return $"{installed.UIName} uninstalled.";
            }, NeedsDesktop(installed), p_Context.CancellationToken);
        }

        public IAsyncEnumerable<ServerProgressMessage> UpdateApplication(ApplicationBatch p_Batch, CallContext p_Context = default)
        {
            p_State.EnsureUp();
            ApplicationBatch installed, source;
            lock (p_State.Lock)
            {
                RequireSSD("The application update");
                installed = Apps.GetInstalledBatch(p_Batch?.Name) ?? throw Refused(StatusCode.NotFound, $"{p_Batch?.UIName} is not installed.");
                source = Supported(installed.Name) ?? throw Refused(StatusCode.NotFound, $"No update source for {installed.UIName}.");
            }
            return p_State.Progress(new[] { $"Downloading {source.UIName} {source.Version} ...", $"Closing {installed.UIName} ...", $"Updating {installed.Version} to {source.Version} ..." }, () =>
            {
                foreach (ApplicationDescriptor app in installed.Batch)
                    app.Version = source.GetApp(app.Name)?.Version ?? app.Version;
                p_State.PublishSetup();
                return $"{installed.UIName} updated to {installed.Version}.";
            }, NeedsDesktop(source), p_Context.CancellationToken);
        }

        public ValueTask<string> IsUpTodate(ApplicationBatch p_Batch)
        {
            p_State.EnsureUp();
            lock (p_State.Lock) return Done(Supported(p_Batch?.Name)?.Version ?? "");
        }

        public ValueTask<GRPCSimpleBool> CreateLinkedApplicationBatch(List<ApplicationDescriptor> p_Applications)
        {
            p_State.EnsureUp();
            lock (p_State.Lock)
            {
                var apps = (p_Applications ?? new()).Select(a => Apps.InstalledBatches.Where(b => !b.LinkedBatch)
                                                     .Select(b => b.GetApp(a?.Name)).FirstOrDefault(x => x != null)).ToList();
                if (apps.Count < 2 || apps.Any(a => a == null) || apps.Select(a => a.Name).Distinct().Count() != apps.Count)
                    return Done(new GRPCSimpleBool(false));
                string name = string.Join("+", apps.Select(a => a.Name));
                if (Apps.GetInstalledBatch(name) != null) return Done(new GRPCSimpleBool(false));
                var linked = new ApplicationBatch(name, string.Join(" + ", apps.Select(a => a.UIName)))
                {
                    BatchDescriptor = "Linked: " + string.Join(", ", apps.Select(a => a.UIName)),
                    LinkedBatch = true,
                    StartNumber = Apps.InstalledBatches.Count + 1,
                    Batch = apps.Select(ServerState.Clone).ToList()
                };
                Apps.InstalledBatches.Add(linked);
            }
            p_State.PublishSetup();
            return Done(new GRPCSimpleBool(true));
        }
    }
}
