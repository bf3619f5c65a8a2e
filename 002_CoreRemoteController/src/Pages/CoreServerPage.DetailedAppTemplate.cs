/*
 * Keeps the detailed-app view template (the constructor is in CoreServerPage.cs).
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
