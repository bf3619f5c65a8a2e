/*
 * Supplies the server page with a data template that renders each third-party application entry in
 * a template-driven list as a SimpleThirdPartyAppView.
 */
using CommunityToolkit.Mvvm.Input;
using Microsoft.Maui.Controls;
using CoreRemoteController.SRC.Pages.Views.Settings.Server;
using Microsoft.Maui.Storage;
using System.Text.Json;
using System.Security.Cryptography;
using CoreRemoteController.SRC.Pages.Views;
using System.Threading.Channels;

namespace CoreRemoteController.SRC.Pages;

public partial class CoreServerPage : ContentPage
{
    /// <summary>
    /// Each read of this property builds a new DataTemplate, and its factory creates a fresh
    /// SimpleThirdPartyAppView for every item the list renders.
    /// </summary>
    private DataTemplate ThirdPartyAppItemTemplate => new DataTemplate(() => new SimpleThirdPartyAppView());
}
