using CoreRemoteController.SRC.Models;
using System.ComponentModel.Design;
using System.Diagnostics.CodeAnalysis;

namespace CoreRemoteController.SRC.Pages.Views;

[ExcludeFromCodeCoverage]
public partial class BaseQueryView : ContentView
{
    /// <summary>
    /// The result of the popup
    /// </summary>
    public QueryViewResult Result;


    /// <summary>
    /// Property for setting the derived users control
    /// </summary>
    public View DerivedContent
    {
        set
        {
            // Put usercontrol in middle row
            gridMain.Add(value, 0, 2);
        }
    }


    /// <summary>
    /// Constructor
    /// </summary>
    public BaseQueryView()
    {
        InitializeComponent();
    }


    /// <summary>
    /// Cancel button is pressed
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    protected virtual async void ButtonCancel_Clicked(object sender, EventArgs e)
    {
        Result = QueryViewResult.Cancel;
    }


    /// <summary>
    /// No button is pressed
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    protected virtual async void ButtonNo_Clicked(object sender, EventArgs e)
    {
        Result = QueryViewResult.No;
    }


    /// <summary>
    /// Ok button is pressed
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    protected virtual async void ButtonOK_Clicked(object sender, EventArgs e)
    {
        Result = QueryViewResult.OK;
    }
}
