/*
 * Keeps the server connection page's state: an observable list of server entries, the selected
 * entry, and a disconnect flag that only code in the same assembly can set. The list is created
 * empty, and entries are appended through AddServerView while holding GRPCManager.Lock.
 */
using System.Collections.ObjectModel;
using CommunityToolkit.Mvvm.ComponentModel;
using CoreRemoteController.SRC.Communication.UDP;
using CoreRemoteController.SRC.Pages.ViewModels;

namespace CoreRemoteController.SRC.Pages.Models
{
    /// <summary>
    /// Class <c>ServerConnectionPageModel</c> represent Server Connection Page Model. Page Model for Server Connection Page.
    /// </summary>
    public partial class ServerConnectionPageModel : ObservableObject
    {
        /// <summary>
        /// Observable Collection to store ServerConnectionControlViewModel objects.
        /// ServerConnectionControlViewModel is a ViewModel for ServerConnectionControl,
        /// it used for the creation of UI elements in Server Connection Page bound to this view model.
        /// </summary>
        [ObservableProperty]
        private ObservableCollection<ServerConnectionControlViewModel> _ServerViewModels;

        /// <summary>
        /// Selected View Model of the Server.
        /// Be careful when setting this view model.
        /// </summary>
        [ObservableProperty]
        private ServerConnectionControlViewModel _SelectedServerViewModel;

        /// <summary>
        /// Flag to signal user disconnecting from previoisly connected server.
        /// </summary>
        public bool UserDisconect { get; internal set; }

        /// <summary>
        /// Constructor.
        /// </summary>
        public ServerConnectionPageModel()
        {
            // Assigning through the generated property rather than the field raises a
            // property-changed notification, so the page shows an empty list until AddServerView
            // runs.
            ServerViewModels = new ObservableCollection<ServerConnectionControlViewModel>();
        }

        /// <summary>
        /// Add server view to the observable collection ServerViewModels.
        /// </summary>
        /// <param name="p_ServerView">Server Connection Control View Model to be added to the Server view models.</param>
        public void AddServerView(ServerConnectionControlViewModel p_ServerView)
        {
            // Code that locks the same GRPCManager.Lock object cannot read or change
            // ServerViewModels while this add runs.
            lock (GRPCManager.Lock)
            {
                // Duplicates are not checked, so adding the same view model twice lists it twice;
                // CollectionChanged fires on the calling thread.
                ServerViewModels.Add(p_ServerView);
            }
        }
    }
}
