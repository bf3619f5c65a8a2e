/*
 * Empty base that gives view models the toolkit's property-change notification.
 */
using CommunityToolkit.Mvvm.ComponentModel;

namespace CoreRemoteController.SRC.Pages.ViewModels;

public class BaseViewModel : ObservableObject
{
}
