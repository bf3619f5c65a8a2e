/*
 * Lets the user pick one installed application batch to launch with the connected server, or none,
 * and stores that choice in the connected server's third-party settings. The constructor reads the
 * current choice and the batch list from the global model. AppSelected and SelectNone change the
 * selection in memory only. OKCommand writes the chosen name back, saves and navigates back, while
 * CancelCommand navigates back without writing anything.
 */
using CommonNetCore.AppManager;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CoreRemoteController.SRC.Models;
using CoreRemoteController.SRC.Pages.ViewModels;
using CoreRemoteController.SRC.Pages.Views;
using CoreRemoteController.SRC.Pages.Views.Settings;
using CoreRemoteController.SRC.Utils;
using System;
using System.Collections.ObjectModel;
using System.Linq;

namespace CoreRemoteController.SRC.Pages.ViewModels.Settings.Server
{
    public partial class AutostartSettingsViewModel : SettingsViewModel, iBaseQuerryViewModel, ISettingsUILoader
    {
        [ObservableProperty]
        private string m_AutoStartBatchUIName;
        [ObservableProperty]
        private string m_AutoStartBatchName;
        [ObservableProperty]
        private ObservableCollection<ApplicationBatch> m_ApplicationBatches;
        [ObservableProperty]
        private BaseQuerryViewModel m_QuerryViewModel;
        private MenuNavigationService? m_navigationService;
        private ApplicationBatch? m_selectedApp = null;
        public AutostartSettingsViewModel(MenuNavigationService? navigationService) : base()
        {
            this.m_navigationService = navigationService;
            ApplicationBatches = new ObservableCollection<ApplicationBatch>();
            LoadfromUISetup();
            m_QuerryViewModel = new BaseQuerryViewModel("Select an application to start with the system .", "OK", null, "Cancel");
            m_QuerryViewModel.SetBaseQuerryViewModelInterface(this);
        }


        [RelayCommand]
        public  void AppSelected(ApplicationBatch? selected)
        {
            // A null selection leaves everything unchanged; otherwise every flag is cleared first,
            // so at most one batch is marked selected.
            if (selected != null)
            {
                foreach(var iBatch in this.m_ApplicationBatches)
                {
                    iBatch.IsSelected = false;
                }
                selected.IsSelected = true;
                AutoStartBatchUIName = "Autostart selected : " + (selected?.UIName?? "None");
                // This name, not the label, is what UpdateUISetup later writes into the settings.
                this.m_AutoStartBatchName = selected?.Name ?? "None";
            }
        }

        [RelayCommand]
        public void SelectNone()
        {
            // Stores the literal "None" as the batch name, the same value the screen uses to show
            // that nothing is chosen.
            AutoStartBatchName = "None";
            AutoStartBatchUIName = AutoStartBatchName;
            foreach (var iAPP in this.m_ApplicationBatches)
            {
                iAPP.IsSelected = false;
            }
        }

        #region SETTINGS CRUD MENU 
        public void CancelCommand()
        {
            this.m_navigationService.NavigateBack();


        }

        public void NoCommand()
        {
        }

        public async void OKCommand()
        {
            // Copies the chosen name into the global settings before saving so the save includes
            // it; navigating back only after the await keeps the page open until saving finishes.
            UpdateUISetup();
            await base.SaveSettings();
            this.m_navigationService.NavigateBack();

        }
        #endregion


        public void UpdateUISetup()
        {
            GlobalModel.Instance.ConnectedServersetup.ThirdpartySettings.AutoStartBatchName = AutoStartBatchName;
        }

        public  void LoadfromUISetup()
        {
            // Resolves the stored name to an installed batch; its UI name becomes the label, or
            // "None" when no batch matches.
            var autoApp  = GlobalModel.Instance.ConnectedServersetup.ThirdpartySettings.GetInstalledBatch(GlobalModel.Instance.ConnectedServersetup.ThirdpartySettings.AutoStartBatchName); 
            AutoStartBatchUIName = autoApp?.UIName?? "None";
            AutoStartBatchName = GlobalModel.Instance.ConnectedServersetup.ThirdpartySettings.AutoStartBatchName;
            // Rebuilds the list from the installed batches, skipping the one named "WWW" and
            // tolerating a null list.
            ApplicationBatches = new ObservableCollection<ApplicationBatch>();
            if (GlobalModel.Instance.ConnectedServersetup.ThirdpartySettings.InstalledBatches != null)
            {
                foreach (ApplicationBatch iApp in GlobalModel.Instance.ConnectedServersetup.ThirdpartySettings.InstalledBatches)
                {
                    if (iApp.Name != "WWW")
                        ApplicationBatches.Add(iApp);
                }
            }
            // The stored batch is matched again by name inside the filtered list so the instance
            // being shown gets its IsSelected flag; if the stored batch is the "WWW" one, no entry
            // is marked.
            if (AutoStartBatchUIName !="None")
                m_selectedApp = ApplicationBatches.Where(b => b.Name == autoApp!.Name).FirstOrDefault();
            if (m_selectedApp != null)
                m_selectedApp.IsSelected = true;

        }

    }
}
