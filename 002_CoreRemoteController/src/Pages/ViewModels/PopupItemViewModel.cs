/*
 * Holds the observable name, payload object and selected flag for one entry in a popup list;
 * SelectedItemName and SelectedObject in the selector read Name and Item.
 */
using CommunityToolkit.Mvvm.ComponentModel;

namespace CoreRemoteController.SRC.Pages.ViewModels;

public partial class PopupItemViewModel : ObservableObject
{
    [ObservableProperty]
    private string _Name;

    [ObservableProperty]
    private object _Item;

    [ObservableProperty]
    bool m_Selected;

    /// <summary>
    /// Starts an entry with an empty name, no payload and not selected.
    /// </summary>
    public PopupItemViewModel()
    {
        Name = "";
        Item = null;
        Selected = false;
    }

    public PopupItemViewModel(string p_Name, object p_Object, bool p_Selected = false)
    {
        Name = p_Name;
        Item = p_Object;
        Selected = p_Selected;
    }
}
