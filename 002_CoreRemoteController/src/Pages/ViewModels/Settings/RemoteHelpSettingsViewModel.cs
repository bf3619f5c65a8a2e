/*
 * Backs the remote help settings page. On creation it checks that the connected server's user
 * settings hold both a user name and a mail address; if either is empty, it shows a notice and
 * navigates back. Two relay commands each ask for confirmation through the dialog service, then
 * run a gRPC call inside GlobalModel.Instance.GRPC.CallFunction. One starts a remote desktop
 * session and mails its ID to support; the other mails the typed remarks to the user's own
 * address. Both report their outcome through RemoteHelpSucces.
 */
using CoreRemoteController.SRC.Models;
using CoreRemoteController.SRC.Pages.Views;
using CoreRemoteController.SRC.Pages.Views.Settings;
using CoreRemoteController.SRC.Utils;

using System;
using System.Threading;

using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;

using CommonNetCore.CommunicationInterfaces.GRPCServices.ServerDevice;

namespace CoreRemoteController.SRC.Pages.ViewModels.Settings
{
    public partial class RemoteHelpSettingsViewModel : SettingsViewModel, iBaseQuerryViewModel, ISettingsUILoader
    {
        #region Collections & Properties

        /// <summary>
        /// The toolkit generates a public RemoteHelpTitle property from this field, dropping the m_
        /// prefix; the fields below get their properties the same way.
        /// </summary>
        [ObservableProperty]
        private string m_RemoteHelpTitle = "Remote Help";

        /// <summary>
        /// SendEmail reads RemoteHelpDescription as the remarks it mails, so this default text is
        /// sent unless the property is changed first.
        /// </summary>
        [ObservableProperty]
        private string m_RemoteHelpDescription = "Send an email or request remote assistance.";

        /// <summary>
        /// Stays empty until a command succeeds, then holds either the remote assistance message or
        /// the reply string returned by SendMail.
        /// </summary>
        [ObservableProperty]
        private string m_RemoteHelpSucces = "";


        [ObservableProperty]
        private BaseQuerryViewModel m_QuerryViewModel;

        private MenuNavigationService m_NavigateService;

        #endregion

        #region constructors and destructors

        public RemoteHelpSettingsViewModel(MenuNavigationService p_NavigateService)
        {
            m_NavigateService = p_NavigateService;
            LoadfromUISetup();
            // This assigns the field rather than the generated property, so no change notification
            // fires, which does no harm during construction.
            m_QuerryViewModel = new BaseQuerryViewModel("Write a letter or request remote assistance.", "BACK");
            // Hands this instance to the query view model through the iBaseQuerryViewModel
            // interface, which this class implements with the OK, No and Cancel methods below.
            m_QuerryViewModel.SetBaseQuerryViewModelInterface(this);

            // A null or empty value in either field is enough to leave the page. Both are read
            // only here at construction, so later changes to the user settings are not rechecked.
            if (string.IsNullOrEmpty(GlobalModel.Instance.ConnectedServersetup.DeviceSettings.UserSettings.UserMail) ||
                string.IsNullOrEmpty(GlobalModel.Instance.ConnectedServersetup.DeviceSettings.UserSettings.UserName))
            {
                // The message box is dispatched to the UI thread rather than awaited, so the
                // constructor returns before the box appears.
                Shell.Current.Dispatcher.Dispatch(async () =>
                {
                    await GlobalModel.Instance.DialogService.ShowMessageBoxAsync("Missing data",
                    "To send an email, please fill in the user details. Username and mail are required.", "OK", null, "Cancel", false, false);
                    // Navigates back whichever button was pressed, since the dialog result is
                    // discarded.
                    m_NavigateService.NavigateBack();
                });
               
            }
        }

        #endregion

        #region methods

        #region overrides

        public void LoadfromUISetup()
        {
        }

        public void UpdateUISetup()
        {
        }

        /// <summary>
        /// OK and Cancel both leave the page, while NoCommand does nothing.
        /// </summary>
        public async void OKCommand()
        {
            m_NavigateService.NavigateBack();
        }

        public void NoCommand()
        {
        }

        public void CancelCommand()
        {
            m_NavigateService.NavigateBack();

        }

        #endregion

        #region commands


        [RelayCommand]
        public async void RequestRemoteAssistance()
        {
            // Any result other than OK ends the command without contacting the server.
            var result = await GlobalModel.Instance.DialogService.ShowMessageBoxAsync("Start Remote Assistance", "Are you sure you want to initiate a request for remote assistance ?", "OK", null, "Cancel", false, false);
            if (result == QueryViewResult.OK)
            {
                await GlobalModel.Instance.GRPC.CallFunction(async () =>
                {
                    // A null or empty ID means no mail is sent and RemoteHelpSucces keeps its
                    // previous value.
                    var remoteID = await GlobalModel.Instance.GRPC.ThirdParty.StartRemoteRDPApp();
                    if (!string.IsNullOrEmpty(remoteID))
                    {
                        // The body is built from name, mail and ID. For example, name N, mail M
                        // and ID 7 give "Remote request from N - M", a newline, then "Remote
                        // Request ID : 7".
                        await GlobalModel.Instance.GRPC.ServerSetup.SendMail(new EmailContent("support@helpdesk.example",
                        "Remote request from " + GlobalModel.Instance.ConnectedServersetup.DeviceSettings.UserSettings.UserName + " - " + GlobalModel.Instance.ConnectedServersetup.DeviceSettings.UserSettings.UserMail + Environment.NewLine + 
                        "Remote Request ID : " + remoteID,
                        "Start Remote Assistance : "));
                        RemoteHelpSucces = "The remote assistance has been successfully started." +
                            "Please wait until our colleague gets the server up and running." +
                            "Your remote assistant ID is :" + remoteID;

                    }
                });
            }
        }

        [RelayCommand]
        public async void SendEmail()
        {
            var result = await GlobalModel.Instance.DialogService.ShowMessageBoxAsync("Request Remote Assistance", "Are you sure you want to send the email ?", "OK", null, "Cancel", false, false);
            if (result == QueryViewResult.OK)
            {
                CancellationTokenSource tokenSource = new CancellationTokenSource();
                // The popup receives only the token, so cancelling it after the call is the signal
                // that sending has finished.
                GlobalModel.Instance.DialogService.ShowProgressIndicatorPopup("SEND EMAIL ...", "Sending email to support@helpdesk.example;",tokenSource.Token);
                await GlobalModel.Instance.GRPC.CallFunction(async () =>
                {
                    // Each carriage return is replaced by the platform newline. For example,
                    // "a\rb" becomes "a", a newline, then "b".
                    var remarks = RemoteHelpDescription.Replace("\r", Environment.NewLine);
                    var mailBody = "Dear " + GlobalModel.Instance.ConnectedServersetup.DeviceSettings.UserSettings.UserName + " !" + Environment.NewLine + "Thank you for contacting us. We have received your message and will start processing it soon."
                        +Environment.NewLine + Environment.NewLine + " \" " +
                        remarks + " \"";
                    // The mail goes to the user's own address, with a greeting by user name
                    // followed by the remarks in quotes.
                    var reply = await GlobalModel.Instance.GRPC.ServerSetup.SendMail(new EmailContent(GlobalModel.Instance.ConnectedServersetup.DeviceSettings.UserSettings.UserMail,
                    mailBody,
                    "Request Remote Assistance"));
                    // The server's reply string is shown exactly as returned.
                    RemoteHelpSucces = reply;
                });
                // This is reached only after the awaited CallFunction task completes.
                tokenSource.Cancel();
            }

           


        }

        #endregion

        #endregion
    }
}
