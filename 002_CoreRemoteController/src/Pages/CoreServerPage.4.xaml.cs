/*
 * Loads the page's markup, logs the host name, and keeps a detailed-app view template.
 */
using System.Diagnostics;
using System.Net;

using CoreRemoteController.SRC.Pages.Views;
using Microsoft.Maui.Controls.Xaml;

namespace CoreRemoteController.SRC.Pages;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class CoreServerPage : ContentPage
{
    DataTemplate detailedAppViewTemplate = new(() => new DetailedThirdPartyAppView());
}
