/*
 * Shows one round toggle button per CPU core in a grid of at most eight columns, each checked when
 * the given affinity mask has that core's bit set. GetAffinity turns the buttons' current checked
 * states back into a mask.
 */
using CoreRemoteController.SRC.Pages.Views.Controls;
using Microsoft.Maui.Graphics;

namespace CoreRemoteController.SRC.Pages.Views.Settings.ThirdApp;

public partial class AffinityPropertyView : ContentView
{
	private int m_Affinity;
	private int m_CoreCount;
	private List<CheckedButton> m_Cores = [];

	public AffinityPropertyView()
	{
		InitializeComponent();
	}

	public AffinityPropertyView(int p_Affinity, int p_CoreCount) : this()
	{
		m_Affinity = p_Affinity;
		m_CoreCount = p_CoreCount;

		int MaxInRow = 8;

		for (int core = 0; core < p_CoreCount; core++)
		{
			//Set the Max Grid Colum Count to Max 8
			if (core < MaxInRow)
				grdAffinity.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(1, GridUnitType.Star) });

			// A row is added at cores 0, 8, 16 and so on. With 10 cores there are two rows, so
			// cores 8 and 9 go to row 1, columns 0 and 1.
			if (core % MaxInRow == 0)
				grdAffinity.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(1, GridUnitType.Star) });

			// Shift binds tighter than &, so this keeps bit `core` of the mask. For mask 5 and
			// core 2 it gives 4, so that button starts checked.
			int AffValue = 1 << core & p_Affinity;

			CheckedButton btn = CreateButton(core, AffValue != 0);
			m_Cores.Add(btn);
			Grid.SetColumn(btn, core % MaxInRow);
			Grid.SetRow(btn, core / MaxInRow);
			grdAffinity.Children.Add(btn);
		}
	}

	private CheckedButton CreateButton(int p_CoreID, bool p_CPUUsed)
	{
		CheckedButton btn = new CheckedButton()
		{
			BackgroundColor = Colors.Black,
			Text = "●",
			FontSize = 50,
		};

		btn.Margin = 10;
		btn.CheckedColor = Application.Current.Resources["CoreColorGold"] as Color;
		btn.CheckedColorText = Application.Current.Resources["CoreColorGold"] as Color;
		btn.UnCheckedColor = Application.Current.Resources["CoreColorLightGray"] as Color;
		btn.UnCheckedColorText = Application.Current.Resources["CoreColorLightGray"] as Color;
		btn.IsChecked = p_CPUUsed;
		btn.CornerRadius = 50;

		return btn;
	}

	public int GetAffinity()
	{
		int aff = 0;
		// Button i sets bit i, so cores 0 and 2 checked give 5. After the parameterless
		// constructor the core count is 0, so the result is 0.
		for (int i = 0; i < m_CoreCount; i++)
		{
			if (m_Cores[i].IsChecked)
				aff |= 1 << i;
		}
		return aff;
	}
}
