/*
 * A view for one server connection that holds a selection flag and sets its font size when it is
 * built: 12 by default, or 20 on tablets.
 */
using CoreRemoteController.SRC.Pages.ViewModels;
using CoreRemoteController.SRC.Models;
using CommunityToolkit.Maui.Views;
using Microsoft.Maui;
using System.Diagnostics.CodeAnalysis;
using CommonNetCore.AppManager;
using Microsoft.Maui.Devices;
using Microsoft.VisualBasic;

namespace CoreRemoteController.SRC.Pages.Views
{
    [ExcludeFromCodeCoverage]
    public partial class ServerConnectionControlView : ContentView
    {
        bool m_Selected = false;

        int m_Fontsize = 12;


        /// <summary>
        /// Constructor
        /// </summary>
        public ServerConnectionControlView()
        {
            InitializeComponent();
            m_Fontsize = 12;
            // The device idiom is read only once, here, so the font size stays fixed for the life
            // of the view.
            if (DeviceInfo.Idiom == DeviceIdiom.Tablet)
                m_Fontsize = 20;

            Selected = false;

        }


        /// <summary>
        /// Getter and Setter for selection
        /// </summary>
        public bool Selected
        {
            get { return m_Selected; }
            set { m_Selected = value; }
        }
    }
}
