/*
 * Keeps an activity image turning under a message until the caller's token is cancelled, then
 * closes itself on the UI thread. Any button cancels the caller's token source and stops the
 * animation before the base handler runs.
 */
using CoreRemoteController.SRC.Pages.ViewModels;
namespace CoreRemoteController.SRC.Pages.PopUp;

public partial class ProgressIndicatorPopup : BasePopup
{
	CancellationTokenSource m_cancellationTokenSource;
	CancellationToken m_CancellToken;
	bool m_CloseByUser;

	public ProgressIndicatorPopup()
	{
		InitializeComponent();
	}
	public ProgressIndicatorPopup(ProgressIndicatorPopupViewModel p_ViewModel, CancellationTokenSource cancellationTokenSource, CancellationToken p_CancellToken):base( p_ViewModel )
	{
		InitializeComponent();

		BindingContext = p_ViewModel;
		m_cancellationTokenSource = cancellationTokenSource;
		m_CancellToken = p_CancellToken;
		// Stopping the animation on cancel makes the pending RotateTo return early, so the loop
		// rechecks the token at once rather than after up to 5000 ms.
		m_CancellToken.Register( () => PopUpCancelled() );


	Task.Factory.StartNew( async () =>
		{
			bool upCounting = true;
			while( !m_CancellToken.IsCancellationRequested && !m_CloseByUser )
			{
				// Swings between 0 and 720 degrees, two full turns each way, taking 5000 ms per
				// swing.
				await imgIndicator.RotateTo( upCounting ? 720 : 0, 5000, Easing.SinInOut );
				upCounting = !upCounting;
			}
			if( !m_CloseByUser )
			{
				// Close is dispatched when the loop has resumed off the UI thread.
				if( Dispatcher.IsDispatchRequired )
					Dispatcher.Dispatch( () => Close() );
				else
					Close();
			}
		} );
		 

		Color = new Color( 0, 0, 0, 220 );
	}

	void PopUpCancelled()
	{
		imgIndicator.CancelAnimations();
	}

	void UserCancel()
	{
		m_CloseByUser = true;
		m_cancellationTokenSource?.Cancel();
		imgIndicator.CancelAnimations();
	}

	protected override async void ButtonCancel_Clicked( object sender, EventArgs e )
	{
		UserCancel();

		base.ButtonCancel_Clicked( sender, e );
	}
	protected override async void ButtonNo_Clicked( object sender, EventArgs e )
	{
		UserCancel();

		base.ButtonNo_Clicked( sender, e );
	}
	protected override async void ButtonOK_Clicked( object sender, EventArgs e )
	{
		UserCancel();

		base.ButtonOK_Clicked( sender, e );
	}
}
