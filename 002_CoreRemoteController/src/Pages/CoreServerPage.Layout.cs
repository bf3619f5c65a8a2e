/*
 * Builds the server page's visual tree in code: a header with status buttons, oscillator clock
 * buttons and server time, a device-info panel, and a reorderable grid of installed applications.
 * Most controls bind to paths under ConnectedServerDeviceDescriptor or ConnectedServersetup on the
 * binding context, and take styles, colors and converters from application resources.
 * InitializeComponent registers the named controls in a name scope so the orientation visual
 * states can target them by name. Every size allocation calls OrderAppsPerWidth, which picks one
 * of those states by width.
 */
namespace CoreRemoteController.SRC.Pages;

using CommonNetCore.AppManager;

public partial class CoreServerPage : ContentPage
{
    private Button btnSettings;
    private ImageButton imgSystemMode;
    private Label lblServerTime;
    private StackLayout slDeviceInfo;
    private CollectionView cowApplications;
    /// <summary>
    /// Span starts at 3; the landscape state sets it to 4 through its registered name.
    /// </summary>
    private GridItemsLayout ButtonsLayout;
    private Button btnSaveAppOrder;

    public bool IsLandscape { get; set; } = false;
    public bool UseSimpleList = true;
    /// <summary>
    /// Only width decides, not height: 600 selects LandscapeServerPage, while exactly 500 selects
    /// portrait.
    /// </summary>
    public void OrderAppsPerWidth(double width)
    {
        // Determine if the orientation is landscape or portrait
        if (width > 500)
        {
            // Landscape orientation
            VisualStateManager.GoToState(this, "LandscapeServerPage");
            IsLandscape = true;
        }
        else
        {
            // Portrait orientation
            VisualStateManager.GoToState(this, "PortraitServerPage");
            IsLandscape = false;
        }
        cowApplications.ItemsLayout = ButtonsLayout;
    }

    private void ELogClick(object? sender, EventArgs e)
    {

    }

    private void CLogClick(object? sender, EventArgs e)
    {

    }

    private void SettingsClick(object? sender, EventArgs e)
    {

    }

    /// <summary>
    /// The lookup happens at call time, so each key used must already exist in application
    /// resources when InitializeComponent runs.
    /// </summary>
    private static object StaticResource(string key) => Application.Current!.Resources[key];

    /// <summary>
    /// Text color follows the temperature through ClockTempColorConverter, and border color follows
    /// the lock or reference flag through SelectedColorConverter.
    /// </summary>
    private static Button CreateClockButton(int column, string text, string temperaturePath, string borderPath)
    {
        var button = new Button
        {
            Text = text,
            HorizontalOptions = LayoutOptions.Center,
            BorderWidth = 2,
            Margin = new Thickness(2),
            FontSize = 30,
            FontAttributes = FontAttributes.Bold,
        };
        Grid.SetColumn(button, column);
        button.SetBinding(Button.TextColorProperty, new Binding(temperaturePath, converter: (IValueConverter)StaticResource("ClockTempColorConverter")));
        button.SetBinding(Button.BorderColorProperty, new Binding(borderPath, converter: (IValueConverter)StaticResource("SelectedColorConverter")));
        button.BackgroundColor = (Color)StaticResource("CoreColorMidleGray");
        return button;
    }

    private static Label CreateCaptionLabel(int column)
    {
        var label = new Label
        {
            VerticalOptions = LayoutOptions.Start,
            HorizontalOptions = LayoutOptions.Start,
            FontSize = 15,
            TextColor = (Color)StaticResource("CoreColorGray"),
        };
        Grid.SetColumn(label, column);
        return label;
    }

    private static Label CreateValueLabel(int column, string path, string? stringFormat = null)
    {
        var label = new Label
        {
            VerticalOptions = LayoutOptions.End,
            FontSize = 20,
        };
        Grid.SetColumn(label, column);
        label.SetBinding(Label.TextProperty, new Binding(path, stringFormat: stringFormat));
        label.TextColor = (Color)StaticResource("CoreColorGray");
        return label;
    }

    /// <summary>
    /// Caption and value labels with the same column index share one cell; the caption sits at the
    /// top (Start) and the value at the bottom (End).
    /// </summary>
    private static Grid CreateDeviceInfoGrid() => new Grid
    {
        HorizontalOptions = LayoutOptions.FillAndExpand,
        VerticalOptions = LayoutOptions.FillAndExpand,
        ColumnDefinitions =
        {
            new ColumnDefinition(GridLength.Star),
            new ColumnDefinition(GridLength.Star),
        },
    };

    /// <summary>
    /// Rows are a 70-unit header, auto device info, a star application list and an auto row.
    /// btnSaveAppOrder is also placed in row 2, so it overlays the top of the list when shown.
    /// </summary>
    [System.Diagnostics.CodeAnalysis.MemberNotNull(nameof(btnSettings), nameof(imgSystemMode), nameof(lblServerTime), nameof(slDeviceInfo), nameof(cowApplications), nameof(ButtonsLayout), nameof(btnSaveAppOrder))]
    private void InitializeComponent()
    {
        Microsoft.Maui.Controls.Internals.INameScope nameScope = new Microsoft.Maui.Controls.Internals.NameScope();
        Microsoft.Maui.Controls.Internals.NameScope.SetNameScope(this, nameScope);

        BackgroundColor = Colors.Black;

        // Status buttons
        btnSettings = new Button
        {
            Style = (Style)StaticResource("CoreImageButton"),
            Background = new SolidColorBrush(new Color(0.0627451f, 0.0627451f, 0.0627451f, 1f)),
            BorderColor = (Color)StaticResource("CoreColorGold"),
            BorderWidth = 1,
            VerticalOptions = LayoutOptions.Center,
            Text = "Server",
            FontSize = 15,
            Margin = new Thickness(2, 0, 0, 0),
            ImageSource = ImageSource.FromFile("mp_settings.png"),
            StyleId = "btnSettings",
        };
        Grid.SetColumn(btnSettings, 4);
        btnSettings.Clicked += btnSettings_Clicked;

        imgSystemMode = new ImageButton
        {
            Source = ImageSource.FromFile("mp_ssd.png"),
            BackgroundColor = (Color)StaticResource("CoreColorGold"),
            StyleId = "imgSystemMode",
        };
        Grid.SetColumn(imgSystemMode, 1);

        var networkButton = new ImageButton { Source = ImageSource.FromFile("mp_network.png") };
        Grid.SetColumn(networkButton, 2);
        networkButton.SetBinding(VisualElement.BackgroundColorProperty, new Binding("ConnectedServerDeviceDescriptor.NetworkInfo.IsNetworkUp", converter: (IValueConverter)StaticResource("SelectedColorConverter")));

        var onlineButton = new ImageButton { Source = ImageSource.FromFile("mp_online.png") };
        Grid.SetColumn(onlineButton, 3);
        onlineButton.SetBinding(VisualElement.BackgroundColorProperty, new Binding("ConnectedServerDeviceDescriptor.NetworkInfo.IsOnline", converter: (IValueConverter)StaticResource("SelectedColorConverter")));

        var statusGrid = new Grid
        {
            Margin = new Thickness(0, 2, 0, 3),
            BackgroundColor = (Color)StaticResource("CoreColorDarkGray"),
            ColumnSpacing = 2,
            ColumnDefinitions =
            {
                new ColumnDefinition(new GridLength(0)),
                new ColumnDefinition(new GridLength(50)),
                new ColumnDefinition(new GridLength(50)),
                new ColumnDefinition(new GridLength(50)),
                new ColumnDefinition(GridLength.Auto),
            },
        };
        Grid.SetColumn(statusGrid, 0);
        statusGrid.Children.Add(btnSettings);
        statusGrid.Children.Add(imgSystemMode);
        statusGrid.Children.Add(networkButton);
        statusGrid.Children.Add(onlineButton);

        // Clock oscillators
        var refClockButton = CreateClockButton(0, "Int 10",
            "ConnectedServerDeviceDescriptor.SystemControllerInfo.RefOcxoStatus.Temperature",
            "ConnectedServerDeviceDescriptor.SystemControllerInfo.RefOcxoStatus.ExtRef");
        refClockButton.Triggers.Add(new DataTrigger(typeof(Button))
        {
            Binding = new Binding("ConnectedServerDeviceDescriptor.SystemControllerInfo.RefOcxoStatus.ExtRef"),
            Value = "True",
            Setters =
            {
                new Setter { Property = Button.TextProperty, Value = "Ext 10" },
                new Setter { Property = Button.TextColorProperty, Value = StaticResource("CoreColorWhiteGray") },
            },
        });

        var clock20Button = CreateClockButton(1, "20",
            "ConnectedServerDeviceDescriptor.SystemControllerInfo.Ocxo20MHZStatus.Temperature",
            "ConnectedServerDeviceDescriptor.SystemControllerInfo.Ocxo20MHZStatus.IsLocked");
        var clock24Button = CreateClockButton(2, "24",
            "ConnectedServerDeviceDescriptor.SystemControllerInfo.Ocxo24MHZStatus.Temperature",
            "ConnectedServerDeviceDescriptor.SystemControllerInfo.Ocxo24MHZStatus.IsLocked");
        var clock25Button = CreateClockButton(3, "25",
            "ConnectedServerDeviceDescriptor.SystemControllerInfo.Ocxo25MHZStatus.Temperature",
            "ConnectedServerDeviceDescriptor.SystemControllerInfo.Ocxo25MHZStatus.IsLocked");

        var clockGrid = new Grid
        {
            ColumnDefinitions =
            {
                new ColumnDefinition(GridLength.Star),
                new ColumnDefinition(GridLength.Star),
                new ColumnDefinition(GridLength.Star),
                new ColumnDefinition(GridLength.Star),
            },
        };
        Grid.SetColumn(clockGrid, 1);
        clockGrid.SetBinding(VisualElement.IsVisibleProperty, new Binding("ConnectedServerDeviceDescriptor.SystemControllerInfo.Name", converter: (IValueConverter)StaticResource("ObjectToBoolConverter")));
        clockGrid.Children.Add(refClockButton);
        clockGrid.Children.Add(clock20Button);
        clockGrid.Children.Add(clock24Button);
        clockGrid.Children.Add(clock25Button);

        // Server time
        var serverTimeCaption = new Label
        {
            Margin = new Thickness(0, 0, 10, 0),
            VerticalOptions = LayoutOptions.CenterAndExpand,
            HorizontalOptions = LayoutOptions.EndAndExpand,
            FontSize = 20,
            Text = "Server Time",
            TextColor = (Color)StaticResource("CoreColorGray"),
        };

        lblServerTime = new Label
        {
            Margin = new Thickness(0, 0, 10, 0),
            VerticalOptions = LayoutOptions.CenterAndExpand,
            HorizontalOptions = LayoutOptions.EndAndExpand,
            FontAttributes = FontAttributes.Bold,
            FontSize = new OnIdiom<double> { Desktop = 25, Tablet = 20, Phone = 18 },
            StyleId = "lblServerTime",
        };
        lblServerTime.SetBinding(Label.TextProperty, new Binding("ConnectedServerDeviceDescriptor.DeviceInfo.ServerDateTimestamp", stringFormat: "{0 :yyyy\\.MM\\.dd  HH\\:mm\\:ss}"));
        lblServerTime.TextColor = (Color)StaticResource("CoreColorGold");

        var serverTimeLayout = new StackLayout
        {
            VerticalOptions = LayoutOptions.FillAndExpand,
            HorizontalOptions = LayoutOptions.FillAndExpand,
        };
        Grid.SetColumn(serverTimeLayout, 2);
        serverTimeLayout.Children.Add(serverTimeCaption);
        serverTimeLayout.Children.Add(lblServerTime);

        var headerGrid = new Grid
        {
            Margin = new Thickness(5, 2, 5, 3),
            BackgroundColor = (Color)StaticResource("CoreColorDarkGray"),
            ColumnDefinitions =
            {
                new ColumnDefinition(GridLength.Star),
                new ColumnDefinition(GridLength.Auto),
                new ColumnDefinition(GridLength.Star),
            },
        };
        Grid.SetRow(headerGrid, 0);
        headerGrid.Children.Add(statusGrid);
        headerGrid.Children.Add(clockGrid);
        headerGrid.Children.Add(serverTimeLayout);

        // Device info
        var cpuCaption = CreateCaptionLabel(0);
        cpuCaption.Text = "CPU:";
        var freeMemCaption = CreateCaptionLabel(1);
        freeMemCaption.Text = "FREE MEM:";

        var performanceGrid = CreateDeviceInfoGrid();
        performanceGrid.Children.Add(cpuCaption);
        performanceGrid.Children.Add(CreateValueLabel(0, "ConnectedServerDeviceDescriptor.PerformnaceInfo.CPUUsage", "{0:0.00} %"));
        performanceGrid.Children.Add(freeMemCaption);
        performanceGrid.Children.Add(CreateValueLabel(1, "ConnectedServerDeviceDescriptor.PerformnaceInfo.FreeMem", "{0:0.00} Gb"));

        var networkCardCaption = CreateCaptionLabel(0);
        networkCardCaption.SetBinding(Label.TextProperty, new Binding("ConnectedServerDeviceDescriptor.NetworkInfo.ServerNetworkCardName"));
        var startupCaption = CreateCaptionLabel(1);
        startupCaption.Text = "STARTUP:";

        var networkGrid = CreateDeviceInfoGrid();
        networkGrid.Children.Add(networkCardCaption);
        networkGrid.Children.Add(CreateValueLabel(0, "ConnectedServerDeviceDescriptor.NetworkInfo.ServerIPAddress", "{0}"));
        networkGrid.Children.Add(startupCaption);
        networkGrid.Children.Add(CreateValueLabel(1, "ConnectedServersetup.ThirdpartySettings.AutoStartBatch.UIName"));

        slDeviceInfo = new StackLayout
        {
            Margin = new Thickness(5, 2, 5, 2),
            BackgroundColor = (Color)StaticResource("CoreColorDarkGray"),
            StyleId = "slDeviceInfo",
        };
        Grid.SetRow(slDeviceInfo, 1);
        slDeviceInfo.Children.Add(performanceGrid);
        slDeviceInfo.Children.Add(networkGrid);

        // Installed applications
        ButtonsLayout = new GridItemsLayout(ItemsLayoutOrientation.Vertical)
        {
            Span = 3,
            VerticalItemSpacing = 5,
            HorizontalItemSpacing = 5,
        };

        cowApplications = new CollectionView
        {
            SelectionMode = SelectionMode.None,
            CanReorderItems = true,
            VerticalOptions = LayoutOptions.FillAndExpand,
            HorizontalOptions = LayoutOptions.FillAndExpand,
            StyleId = "cowApplications",
        };
        Grid.SetRow(cowApplications, 2);
        cowApplications.ReorderCompleted += CollectionView_ReorderCompleted;
        cowApplications.SetBinding(ItemsView.ItemsSourceProperty, new Binding("ConnectedServersetup.ThirdpartySettings.InstalledBatches"));
        cowApplications.ItemTemplate = (DataTemplate)Resources["ThirdPartyAppTemplateSelector"];
        cowApplications.ItemsLayout = ButtonsLayout;

        btnSaveAppOrder = new Button
        {
            Style = (Style)StaticResource("CoreImageButton"),
            IsVisible = false,
            Text = "Save the new application order",
            VerticalOptions = LayoutOptions.Start,
            HorizontalOptions = LayoutOptions.FillAndExpand,
            StyleId = "btnSaveAppOrder",
        };
        Grid.SetRow(btnSaveAppOrder, 2);
        btnSaveAppOrder.Clicked += btnSaveAppOrder_Clicked;

        var rootGrid = new Grid
        {
            RowDefinitions =
            {
                new RowDefinition(new GridLength(70)),
                new RowDefinition(GridLength.Auto),
                new RowDefinition(GridLength.Star),
                new RowDefinition(GridLength.Auto),
            },
        };
        rootGrid.Children.Add(headerGrid);
        rootGrid.Children.Add(slDeviceInfo);
        rootGrid.Children.Add(cowApplications);
        rootGrid.Children.Add(btnSaveAppOrder);

        nameScope.RegisterName("btnSettings", btnSettings);
        nameScope.RegisterName("imgSystemMode", imgSystemMode);
        nameScope.RegisterName("lblServerTime", lblServerTime);
        nameScope.RegisterName("slDeviceInfo", slDeviceInfo);
        nameScope.RegisterName("cowApplications", cowApplications);
        nameScope.RegisterName("ButtonsLayout", ButtonsLayout);
        nameScope.RegisterName("btnSaveAppOrder", btnSaveAppOrder);

        // Orientation states
        var landscapeState = new VisualState { Name = "LandscapeServerPage" };
        landscapeState.StateTriggers.Add(new OrientationStateTrigger { Orientation = Microsoft.Maui.Devices.DisplayOrientation.Landscape });
        landscapeState.Setters.Add(new Setter { TargetName = "lblServerTime", Property = Label.FontSizeProperty, Value = (double)new OnIdiom<double> { Desktop = 25, Tablet = 25, Phone = 18 } });
        landscapeState.Setters.Add(new Setter { TargetName = "slDeviceInfo", Property = VisualElement.HeightRequestProperty, Value = 50d });
        landscapeState.Setters.Add(new Setter { TargetName = "slDeviceInfo", Property = StackLayout.OrientationProperty, Value = StackOrientation.Horizontal });
        landscapeState.Setters.Add(new Setter { TargetName = "btnSettings", Property = VisualElement.HeightRequestProperty, Value = (double)new OnIdiom<double> { Default = 50, Phone = 50 } });
        landscapeState.Setters.Add(new Setter { TargetName = "ButtonsLayout", Property = GridItemsLayout.SpanProperty, Value = (int)new OnIdiom<int> { Default = 4 } });

        var portraitState = new VisualState { Name = "PortraitServerPage" };
        portraitState.StateTriggers.Add(new OrientationStateTrigger { Orientation = Microsoft.Maui.Devices.DisplayOrientation.Portrait });
        portraitState.Setters.Add(new Setter { TargetName = "lblServerTime", Property = Label.FontSizeProperty, Value = (double)new OnIdiom<double> { Desktop = 25, Tablet = 18, Phone = 14 } });
        portraitState.Setters.Add(new Setter { TargetName = "slDeviceInfo", Property = VisualElement.HeightRequestProperty, Value = (double)new OnIdiom<double> { Default = 50, Phone = 100 } });
        portraitState.Setters.Add(new Setter { TargetName = "slDeviceInfo", Property = StackLayout.OrientationProperty, Value = (StackOrientation)new OnIdiom<StackOrientation> { Default = StackOrientation.Horizontal, Phone = StackOrientation.Vertical } });

        var orientationGroup = new VisualStateGroup();
        orientationGroup.States.Add(landscapeState);
        orientationGroup.States.Add(portraitState);
        VisualStateManager.GetVisualStateGroups(this).Add(orientationGroup);

        Content = rootGrid;
    }

    /// <summary>
    /// This runs on each layout pass, so the visual state follows the new width after a resize or
    /// rotation.
    /// </summary>
    protected override void OnSizeAllocated(double width, double height)
    {
        // The width and height of the page or view has been calculated
        base.OnSizeAllocated(width, height);
        OrderAppsPerWidth(width);
    }
}
