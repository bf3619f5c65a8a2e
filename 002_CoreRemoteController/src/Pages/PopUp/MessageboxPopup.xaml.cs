/*
 * Shows a bold, centred message bound to the view model that BasePopup also receives.
 */
using CoreRemoteController.SRC.Pages.ViewModels;
namespace CoreRemoteController.SRC.Pages.PopUp;
public partial class MessageboxPopup : BasePopup
{
	public MessageboxPopup( MessageboxPopupViewModel p_MessageboxModel ):base( p_MessageboxModel )
	{
		InitializeComponent();

		BindingContext = p_MessageboxModel;
	}
}
