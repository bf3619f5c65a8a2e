/*
 * A slider that reports its value to a bindable command. When a drag ends, the current Value is
 * sent to ValueChangedCommand if the command accepts it. Zero or negative values are never sent,
 * and a null command is ignored.
 */
using System.Windows.Input;

namespace CoreRemoteController.SRC.Pages.Views.Controls;

public partial class BindableSlider : Slider
{
	#region Private methods

	/// <summary>
	/// Runs once per finished drag, so the command sees only the end position. For example,
	/// dragging from 10 to 40 executes once with 40; releasing at 0 sends nothing.
	/// </summary>
	private void BindableSlider_DragCompleted(object? sender, EventArgs e)
	{
		if (Value > 0 && ValueChangedCommand != null && ValueChangedCommand.CanExecute(Value))
		{
			ValueChangedCommand.Execute(Value);
		}
	}

	/// <summary>
	/// Same checks as the drag handler, but it uses the event's NewValue rather than reading Value.
	/// </summary>
	private void OnSliderValueChanged(object? sender, ValueChangedEventArgs e)
	{
		if (e.NewValue > 0 && ValueChangedCommand != null && ValueChangedCommand.CanExecute(e.NewValue))
		{
			ValueChangedCommand.Execute(e.NewValue);
		}
	}

	#endregion

	#region CONSTRUCTORS

	public BindableSlider()
	{
		DragCompleted += BindableSlider_DragCompleted;
	}
	#endregion

	#region Public properties

	/// <summary>
	/// There is no change callback, because the command is read again at each drag end; a rebinding
	/// takes effect on the next drag.
	/// </summary>
	public static readonly BindableProperty ValueChangedCommandProperty = BindableProperty.Create(nameof(ValueChangedCommand), typeof(ICommand), typeof(BindableSlider), null, propertyChanged: null, defaultBindingMode: BindingMode.OneWay);

	public ICommand ValueChangedCommand
	{
		get { return (ICommand)GetValue(ValueChangedCommandProperty); }
		set { SetValue(ValueChangedCommandProperty, value); }
	}

	#endregion
}
