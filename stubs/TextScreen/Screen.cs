// Stands in for the screen, mouse and keyboard of the device the app runs on (no display here):
// the text screen shared by the host stand-ins (WinUI, Android). It reads typed commands from
// stdin, one a line, runs each on the app's UI thread through its MAUI dispatcher, and prints in
// plain text what a person would see. After each command it prints "> done".
//
//   screen                 current page, open popups (the topmost last), open flyout, window state
//   click NAME|TEXT        button / image button / checked button (Pressed, Released, Clicked),
//                          check box, tapped view or label (TapGestureRecognizer), list item,
//                          flyout item; the topmost popup is searched first
//   type NAME TEXT         entry / editor text
//   pick NAME ITEM|INDEX   picker item or list selection
//   drag LIST FROM TO      reorder a list, then ReorderCompleted
//   slide NAME VALUE       slider value with drag started / completed
//   refresh NAME           pull to refresh
//   flyout                 open the flyout
//   stop / resume          window lifecycle through the host
//   wait SECONDS           let the UI thread run
//   quit                   close the window through the host and end
using System.Collections;
using System.Globalization;
using System.Reflection;
using CommunityToolkit.Maui.Views;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Dispatching;

namespace TextScreen;

/// <summary>What the host stand-in offers the text screen.</summary>
public sealed class ScreenHooks
{
    /// <summary>The window state line, e.g. "maximized, borderless, always on top".</summary>
    public Func<string>? WindowState { get; init; }
    /// <summary>Raises the window's Stopped (the window goes out of sight).</summary>
    public Action? Stop { get; init; }
    /// <summary>Raises the window's Resumed (the window comes back).</summary>
    public Action? Resume { get; init; }
    /// <summary>Closes the window and ends the UI thread's loop.</summary>
    public Action? Quit { get; init; }
    /// <summary>
    /// The platform's order of a button's events: WinUI raises Clicked before Released (the
    /// default), Android Released before Clicked.
    /// </summary>
    public bool ReleasedBeforeClicked { get; init; }
}

/// <summary>A command the screen cannot carry out (no such element, ...): printed as "error: ...".</summary>
public sealed class ScreenException(string message) : Exception(message);

public static class Screen
{
    static TextWriter s_Out = Console.Out;
    static readonly object s_Lock = new();

    /// <summary>
    /// Keeps the process's stdout for the screen alone and sends everything else written to the
    /// console to stderr. Hosts call it first thing.
    /// </summary>
    public static void TakeStdout()
    {
        lock (s_Lock)
        {
            s_Out = new StreamWriter(Console.OpenStandardOutput()) { AutoFlush = true };
            Console.SetOut(Console.Error);
        }
    }

    /// <summary>Prints one line of what the person sees (hosts print device messages through it).</summary>
    public static void Print(string line)
    {
        lock (s_Lock) s_Out.WriteLine(line);
    }

    /// <summary>
    /// Starts reading commands from input (else stdin) on a thread of its own; each runs on
    /// the UI thread of dispatcher. End of input counts as quit.
    /// </summary>
    public static Thread Start(IDispatcher dispatcher, ScreenHooks hooks, TextReader? input = null)
    {
        var thread = new Thread(() => Run(dispatcher, hooks, input ?? Console.In)) { Name = "TextScreen" };
        thread.Start();
        return thread;
    }

    static void Run(IDispatcher dispatcher, ScreenHooks hooks, TextReader input)
    {
        string? line;
        while ((line = input.ReadLine()) != null)
        {
            line = line.Trim();
            if (line.Length == 0 || line.StartsWith('#'))
                continue;
            var parts = line.Split(' ', 2, StringSplitOptions.TrimEntries);
            var command = parts[0].ToLowerInvariant();
            var rest = parts.Length > 1 ? parts[1] : "";
            try
            {
                switch (command)
                {
                    case "quit":
                        OnUi(dispatcher, () => { hooks.Quit?.Invoke(); return []; });
                        Print("> done");
                        return;
                    case "wait":
                        if (!double.TryParse(rest, NumberStyles.Float, CultureInfo.InvariantCulture, out var seconds))
                            throw new ScreenException("wait SECONDS");
                        Thread.Sleep(TimeSpan.FromSeconds(seconds));
                        break;
                    default:
                        foreach (var l in OnUi(dispatcher, () => Execute(command, rest, hooks)))
                            Print(l);
                        break;
                }
                // Lets what the command queued on the UI thread run before the next one.
                OnUi(dispatcher, () => []);
                OnUi(dispatcher, () => []);
            }
            catch (ScreenException e)
            {
                Print("error: " + e.Message);
            }
            Print("> done");
        }
        OnUi(dispatcher, () => { hooks.Quit?.Invoke(); return []; });
    }

    /// <summary>
    /// Runs work on the UI thread and waits for it. A ScreenException comes back here; any other
    /// exception stays on the UI thread, as an exception in the app's own code would.
    /// </summary>
    static List<string> OnUi(IDispatcher dispatcher, Func<List<string>> work)
    {
        var done = new TaskCompletionSource<List<string>>(TaskCreationOptions.RunContinuationsAsynchronously);
        bool queued = dispatcher.Dispatch(() =>
        {
            try { done.SetResult(work()); }
            catch (ScreenException e) { done.SetException(e); }
        });
        if (!queued)
            return [];
        try { return done.Task.GetAwaiter().GetResult(); }
        catch (ScreenException) { throw; }
    }

    static List<string> Execute(string command, string rest, ScreenHooks hooks)
    {
        var args = rest.Split(' ', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);
        switch (command)
        {
            case "screen":
                return ScreenLines(hooks);
            case "click":
                Click(Find(rest), hooks);
                return [];
            case "type":
                {
                    var p = rest.Split(' ', 2, StringSplitOptions.TrimEntries);
                    var node = Find(p[0]);
                    if (node.E is not InputView input)
                        throw new ScreenException($"{p[0]} takes no text");
                    input.Text = p.Length > 1 ? p[1] : "";
                    return [];
                }
            case "pick":
                {
                    var p = rest.Split(' ', 2, StringSplitOptions.TrimEntries);
                    if (p.Length < 2)
                        throw new ScreenException("pick NAME ITEM|INDEX");
                    Pick(Find(p[0]).E, p[1]);
                    return [];
                }
            case "drag":
                if (args.Length != 3 || !int.TryParse(args[1], out var from) || !int.TryParse(args[2], out var to))
                    throw new ScreenException("drag LIST FROM TO");
                Drag(Find(args[0]).E, from, to);
                return [];
            case "slide":
                {
                    if (args.Length != 2 || !double.TryParse(args[1], NumberStyles.Float, CultureInfo.InvariantCulture, out var value))
                        throw new ScreenException("slide NAME VALUE");
                    if (Find(args[0]).E is not Slider slider)
                        throw new ScreenException($"{args[0]} is no slider");
                    ISlider s = slider;
                    s.DragStarted();
                    slider.Value = value;
                    s.DragCompleted();
                    return [];
                }
            case "refresh":
                if (Find(rest).E is not RefreshView refresh)
                    throw new ScreenException($"{rest} cannot be refreshed");
                refresh.IsRefreshing = true;
                return [];
            case "flyout":
                if (Shell.Current == null)
                    throw new ScreenException("no flyout");
                Shell.Current.FlyoutIsPresented = true;
                return [];
            case "stop":
                hooks.Stop?.Invoke();
                return [];
            case "resume":
                hooks.Resume?.Invoke();
                return [];
            default:
                throw new ScreenException("unknown command " + command);
        }
    }

    // ---- what is on the screen --------------------------------------------------------------

    /// <summary>One visible element; Owner/Item are set inside a realised list item.</summary>
    sealed record Node(Element E, int Depth, string? Line, Element? Owner = null, object? Item = null, bool IsItem = false);

    static Window? MainWindow => Application.Current?.Windows.FirstOrDefault();

    static Page? CurrentPage() => MainWindow?.Page is Shell shell ? shell.CurrentPage : MainWindow?.Page;

    /// <summary>The open popup windows, the topmost last.</summary>
    static List<Popup> Popups()
    {
        lock (Popup.Shown) return Popup.Shown.ToList();
    }

    static List<string> ScreenLines(ScreenHooks hooks)
    {
        var lines = new List<string>();
        var page = CurrentPage();
        lines.Add("page: " + (page == null ? "(none)" : Title(page)));
        if (page != null)
            AddLines(lines, Walk(page, 1));
        foreach (var popup in Popups())
        {
            lines.Add("popup: " + popup.GetType().Name);
            AddLines(lines, Walk(popup, 1));
        }
        if (Shell.Current is { FlyoutIsPresented: true } shell)
        {
            lines.Add("flyout:");
            AddLines(lines, FlyoutNodes(shell));
        }
        if (hooks.WindowState != null)
            lines.Add("window: " + hooks.WindowState());
        return lines;
    }

    static string Title(Page page)
        => page.GetType().Name + (string.IsNullOrEmpty(page.Title) ? "" : $" \"{page.Title}\"");

    static void AddLines(List<string> lines, List<Node> nodes)
    {
        foreach (var n in nodes)
            if (n.Line != null)
                lines.Add(new string(' ', 2 * n.Depth) + n.Line);
    }

    /// <summary>What a person can reach now, nearest first: each open popup (the topmost first), then
    /// the flyout (when open) and the page.</summary>
    static IEnumerable<List<Node>> Reachable()
    {
        foreach (var popup in Enumerable.Reverse(Popups()))
            yield return Walk(popup, 0);
        var nodes = new List<Node>();
        if (Shell.Current is { FlyoutIsPresented: true } shell)
            nodes.AddRange(FlyoutNodes(shell));
        var page = CurrentPage();
        if (page != null)
            nodes.AddRange(Walk(page, 0));
        yield return nodes;
    }

    static List<Node> FlyoutNodes(Shell shell)
    {
        var nodes = new List<Node>();
        if (shell.FlyoutHeader is Element header)
        {
            nodes.Add(new Node(shell, 1, "header:"));
            nodes.AddRange(Walk(header, 2));
        }
        foreach (var item in shell.Items)
        {
            if (!item.IsVisible || !Shell.GetFlyoutItemIsVisible(item))
                continue;
            nodes.Add(new Node(item, 1, $"item: {item.Title}" + (shell.CurrentItem == item ? " (current)" : "")));
        }
        if (shell.FlyoutFooter is Element footer)
        {
            nodes.Add(new Node(shell, 1, "footer:"));
            nodes.AddRange(Walk(footer, 2));
        }
        return nodes;
    }

    static List<Node> Walk(Element root, int depth)
    {
        var nodes = new List<Node>();
        Walk(root, depth, nodes, null, null);
        return nodes;
    }

    static void Walk(Element e, int depth, List<Node> nodes, Element? owner, object? item)
    {
        if (e is VisualElement { IsVisible: false })
            return;
        if (e is Page or TemplatedView)
            NoteFieldNames(e);
        var line = Describe(e);
        nodes.Add(new Node(e, depth, line, owner, item));
        var d = line != null ? depth + 1 : depth;
        if (e is ItemsView)
        {
            int i = 0;
            foreach (var (it, view) in Realise(e))
            {
                nodes.Add(new Node(view, d, $"[{i++}]" + (IsSelected(e, it) ? " (selected)" : ""), e, it, true));
                Walk(view, d + 1, nodes, e, it);
            }
            return;
        }
        foreach (var child in Children(e))
            Walk(child, d, nodes, owner, item);
    }

    static IEnumerable<Element> Children(Element e)
    {
        if (e is IVisualTreeElement tree)
        {
            var children = tree.GetVisualChildren().OfType<Element>().ToList();
            if (children.Count > 0)
                return children;
        }
        Element? content = e switch
        {
            ContentPage p => p.Content,
            ContentView v => v.Content,
            Border b => b.Content as Element,
            ScrollView s => s.Content,
            _ => null,
        };
        if (content != null)
            return [content];
        return e is Layout layout ? layout.Children.OfType<Element>() : [];
    }

    static string? Name(Element e)
        => !string.IsNullOrEmpty(e.StyleId) ? e.StyleId : s_FieldNames.TryGetValue(e, out var field) ? field : null;

    static readonly System.Runtime.CompilerServices.ConditionalWeakTable<Element, string> s_FieldNames = new();

    /// <summary>
    /// Views a page or view of the app keeps in fields (made in code, no x:Name) go by the field's
    /// name, as x:Name would give them.
    /// </summary>
    static void NoteFieldNames(Element owner)
    {
        for (var type = owner.GetType(); type != null && type.Assembly != typeof(Element).Assembly; type = type.BaseType)
            foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                if (typeof(Element).IsAssignableFrom(field.FieldType) && field.GetValue(owner) is Element child && child != owner
                    && string.IsNullOrEmpty(child.StyleId) && !field.Name.Contains('<'))
                    s_FieldNames.AddOrUpdate(child, field.Name);
    }

    static string Quote(string? s) => "\"" + (s ?? "") + "\"";

    /// <summary>The element's line, or null for containers that show nothing of their own.</summary>
    static string? Describe(Element e)
    {
        var head = e.GetType().Name + (Name(e) is { } n ? " " + n : "");
        string disabled = e is VisualElement { IsEnabled: false } ? " (disabled)" : "";
        switch (e)
        {
            case Button b:
                return head + " " + Quote(b.Text) + CheckedText(b) + disabled;
            case ImageButton ib:
                return head + " " + ImageText(ib.Source) + disabled;
            case Label l:
                return string.IsNullOrEmpty(l.Text) && Name(e) == null ? null : head + " " + Quote(l.Text);
            case InputView input:
                return head + " = " + Quote(input.Text) + disabled;
            case Picker p:
                var items = PickerItems(p);
                var selected = p.SelectedIndex >= 0 && p.SelectedIndex < items.Count ? items[p.SelectedIndex] : null;
                return head + " = " + Quote(selected) + " [" + string.Join(" | ", items) + "]" + disabled;
            case Slider s:
                return head + " = " + s.Value.ToString(CultureInfo.InvariantCulture) + disabled;
            case CheckBox c:
                return head + (c.IsChecked ? " (checked)" : " (unchecked)") + disabled;
            case Image img:
                return img.Source == null ? null : head + " " + ImageText(img.Source);
            case RefreshView rv:
                return Name(e) == null ? null : head + (rv.IsRefreshing ? " (refreshing)" : "");
            case ItemsView:
                return head + $" ({Realise(e).Count} items)";
            case Page or Layout or ContentView or Border or ScrollView:
                return null;
            case View:
                return Name(e) == null ? null : head + disabled;
            default:
                return null;
        }
    }

    static string CheckedText(Element e)
    {
        // CheckedButton and the like: any button with a bool IsChecked.
        var prop = e.GetType().GetProperty("IsChecked", BindingFlags.Public | BindingFlags.Instance);
        return prop?.PropertyType == typeof(bool) ? ((bool)prop.GetValue(e)! ? " (checked)" : " (unchecked)") : "";
    }

    static string ImageText(ImageSource? source) => source switch
    {
        FileImageSource f => f.File,
        UriImageSource u => u.Uri?.ToString() ?? "",
        null => "",
        _ => source.GetType().Name,
    };

    /// <summary>The picker's texts (Items mirrors ItemsSource through ItemDisplayBinding).</summary>
    static List<string> PickerItems(Picker p) => p.Items.ToList();

    // ---- list items: realised through the list's item template -----------------------------

    static readonly System.Runtime.CompilerServices.ConditionalWeakTable<Element, List<(object Item, View View)>> s_Realised = new();

    /// <summary>
    /// One view per item, made from the list's ItemTemplate (or its DataTemplateSelector) with
    /// the item as BindingContext. Views are kept per item, so what was clicked stays the same
    /// view while the item stays in the list.
    /// </summary>
    static List<(object Item, View View)> Realise(Element list)
    {
        var old = s_Realised.TryGetValue(list, out var o) ? o : [];
        var realised = new List<(object, View)>();
        var source = ((ItemsView)list).ItemsSource;
        if (source != null)
        {
            foreach (var item in source)
            {
                var kept = old.FindIndex(x => ReferenceEquals(x.Item, item));
                if (kept >= 0)
                {
                    realised.Add(old[kept]);
                    old.RemoveAt(kept);
                    continue;
                }
                var view = MakeView(list, item);
                // The item first, then the list, as MAUI's item views do.
                view.BindingContext = item;
                view.Parent = list;
                realised.Add((item, view));
            }
        }
        s_Realised.AddOrUpdate(list, realised);
        return realised;
    }

    static View MakeView(Element list, object item)
    {
        var template = ((ItemsView)list).ItemTemplate;
        if (template is DataTemplateSelector selector)
            template = selector.SelectTemplate(item, list);
        return template?.CreateContent() as View ?? new Label { Text = item?.ToString() };
    }

    static bool IsSelected(Element list, object item) => list is SelectableItemsView s && Equals(s.SelectedItem, item);

    static void Select(Element list, object item)
    {
        if (list is not SelectableItemsView s || s.SelectionMode == SelectionMode.None)
            throw new ScreenException("the list has no selection");
        s.SelectedItem = item;
    }

    // ---- finding and acting -----------------------------------------------------------------

    /// <summary>
    /// The reachable element named key (x:Name / StyleId), else the one showing key
    /// as its text (exact, then ignoring case).
    /// </summary>
    static Node Find(string key)
    {
        if (string.IsNullOrEmpty(key))
            throw new ScreenException("no name given");
        foreach (var layer in Reachable())
        {
            // Among elements showing the same text, what can be clicked comes first.
            var nodes = layer.Where(n => !n.IsItem).OrderBy(n => n.E is IButtonController or BaseShellItem ? 0 : 1).ToList();
            var found = nodes.FirstOrDefault(n => Name(n.E) == key)
                ?? nodes.FirstOrDefault(n => string.Equals(TextOf(n.E), key, StringComparison.Ordinal))
                ?? nodes.FirstOrDefault(n => string.Equals(TextOf(n.E), key, StringComparison.OrdinalIgnoreCase));
            if (found != null)
                return found;
        }
        throw new ScreenException("nothing named or showing " + key);
    }

    static string? TextOf(Element e) => e switch
    {
        Button b => b.Text,
        Label l => l.Text,
        BaseShellItem s => s.Title,
        InputView i => i.Placeholder,
        _ => null,
    };

    static void Click(Node node, ScreenHooks hooks)
    {
        var e = node.E;
        if (e is VisualElement { IsEnabled: false })
            throw new ScreenException((Name(e) ?? TextOf(e)) + " is disabled");
        switch (e)
        {
            case BaseShellItem shellItem when Shell.Current is { } shell:
                ((IShellController)shell).OnFlyoutItemSelected(shellItem);
                return;
            case CheckBox c:
                c.IsChecked = !c.IsChecked;
                return;
            case IButtonController button:
                // As the platform does for a click, in its own order.
                button.SendPressed();
                if (hooks.ReleasedBeforeClicked)
                    button.SendReleased();
                button.SendClicked();
                if (!hooks.ReleasedBeforeClicked)
                    button.SendReleased();
                return;
        }
        // A tap: the nearest view (the element or one around it) with a tap recognizer.
        for (var x = e; x != null && x is not Page; x = x.Parent)
        {
            if (x is View view && view.GestureRecognizers.OfType<TapGestureRecognizer>().FirstOrDefault() is { } tap)
            {
                typeof(TapGestureRecognizer).GetMethod("SendTapped", BindingFlags.NonPublic | BindingFlags.Instance)!
                    .Invoke(tap, [view, null]);
                return;
            }
            if (x == node.Owner)
                break;
        }
        // Else a tap on a list item selects it.
        if (node.Owner != null)
        {
            Select(node.Owner, node.Item!);
            return;
        }
        throw new ScreenException("nothing to click at " + (Name(e) ?? TextOf(e)));
    }

    static void Pick(Element e, string choice)
    {
        if (e is Picker picker)
        {
            var items = PickerItems(picker);
            var index = items.FindIndex(i => i == choice);
            if (index < 0) index = items.FindIndex(i => string.Equals(i, choice, StringComparison.OrdinalIgnoreCase));
            if (index < 0 && int.TryParse(choice, out var n) && n >= 0 && n < items.Count) index = n;
            if (index < 0)
                throw new ScreenException($"{choice} is not in {Name(e)}");
            picker.SelectedIndex = index;
            return;
        }
        if (e is ItemsView)
        {
            var realised = Realise(e);
            var found = realised.FindIndex(r => r.Item?.ToString() == choice
                || Walk(r.View, 0).Any(n => TextOf(n.E) == choice || Describe(n.E)?.Contains(Quote(choice)) == true));
            if (found < 0 && int.TryParse(choice, out var n) && n >= 0 && n < realised.Count) found = n;
            if (found < 0)
                throw new ScreenException($"{choice} is not in {Name(e)}");
            Select(e, realised[found].Item);
            return;
        }
        throw new ScreenException($"{Name(e)} has nothing to pick");
    }

    static void Drag(Element e, int from, int to)
    {
        if (e is not ReorderableItemsView list || !list.CanReorderItems)
            throw new ScreenException($"{Name(e)} cannot be reordered");
        if (list.ItemsSource is not IList items || from < 0 || from >= items.Count || to < 0 || to >= items.Count)
            throw new ScreenException("no such item");
        var move = items.GetType().GetMethod("Move", [typeof(int), typeof(int)]);
        if (move != null)
            move.Invoke(items, [from, to]);
        else
        {
            var item = items[from];
            items.RemoveAt(from);
            items.Insert(to, item);
        }
        list.SendReorderCompleted();
    }
}
