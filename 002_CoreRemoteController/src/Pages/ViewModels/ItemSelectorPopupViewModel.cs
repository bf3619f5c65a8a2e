/*
 * Holds the choices and an action caption for a selection popup. SelectedItemName and
 * SelectedObject read through SelectedItem and give null while nothing is selected.
 */
using CommunityToolkit.Mvvm.ComponentModel;

namespace CoreRemoteController.SRC.Pages.ViewModels;

public partial class ItemSelectorPopupViewModel : BasePopupQuerryViewModel
{
    [ObservableProperty]
    private List<PopupItemViewModel> _Items;

    [ObservableProperty]
    private string _ItemFunction;

    /// <summary>
    /// A plain property: assigning it raises no change notification, so bindings to the two derived
    /// properties below do not refresh on their own.
    /// </summary>
    public PopupItemViewModel SelectedItem { get; set; }

    public string SelectedItemName => SelectedItem?.Name;

    public object SelectedObject => SelectedItem?.Item;

    public ItemSelectorPopupViewModel(string p_Title, List<PopupItemViewModel> p_Items, string p_OK=null, string p_No=null, string p_Cancel="Cancel", string p_ItemFunction="Select", bool p_CloseOutside=false) : base(p_Title, p_OK, p_No, p_Cancel, p_CloseOutside)
    {
        Items = p_Items;
        ItemFunction = p_ItemFunction;
    }
}
