/*
 * Contract for view models that answer a question with OK, No or Cancel.
 */
namespace CoreRemoteController.SRC.Pages.ViewModels
{
    public interface iBaseQuerryViewModel
    {
        void OKCommand();
        void NoCommand();
        void CancelCommand();
    }
}
