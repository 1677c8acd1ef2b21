// Stands in for the phone's screen and touch: shows the visible page as text and finds, taps, types
// into and ticks elements by their visible text.
using System.Reflection;
using System.Windows.Input;
using SkiaSharp.Views.Maui.Controls;

namespace Caldelor.Host;

public static class Screen
{
    record Item(Element Element, string Text, string Shown);

    /// <summary>The page the user sees: top modal, else the window's page, followed through navigation and tabs.</summary>
    public static Page TopPage(Window window, List<string>? path = null)
    {
        var page = window.Page!;
        if (page.Navigation.ModalStack is { Count: > 0 } modals)
        {
            path?.Add($"modal {modals.Count}");
            page = modals[^1];
        }
        while (true)
        {
            if (page is NavigationPage { CurrentPage: { } top } nav)
            {
                if (nav.Navigation.NavigationStack.Count > 1) path?.Add("stack: " + string.Join(" > ", nav.Navigation.NavigationStack.Select(Title)));
                page = top;
            }
            else if (page is TabbedPage { CurrentPage: { } tab } tabs)
            {
                path?.Add("tabs: " + string.Join(" | ", tabs.Children.Select(p => p == tab ? $"*{Title(p)}*" : Title(p))));
                page = tab;
            }
            else return page;
        }
    }

    static string Title(Page page) => !string.IsNullOrEmpty(page.Title) ? page.Title
        : page is NavigationPage { CurrentPage: { } top } ? Title(top) : page.GetType().Name;

    /// <summary>The visible screen as text: where the user is, then each visible text in tree order.</summary>
    public static string Render(Window window)
    {
        var path = new List<string>();
        var page = TopPage(window, path);
        return string.Join('\n', new[] { $"=== {Title(page)} ({page.GetType().Name}) ===" }.Concat(path).Concat(Items(page).Select(i => i.Shown))) + "\n";
    }

    static List<Item> Items(Element root)
    {
        var items = new List<Item>();
        Walk(root, items);
        return items;
    }

    static string OneLine(string? text) => string.Join(' ', (text ?? "").Split((char[]?)null, StringSplitOptions.RemoveEmptyEntries));

    static void Walk(Element element, List<Item> items)
    {
        if (element is VisualElement { IsVisible: false }) return;
        void Add(string? text, string shown) => items.Add(new Item(element, OneLine(text), OneLine(shown)));
        switch (element)
        {
            case Label label:
                var text = label.FormattedText?.ToString() ?? label.Text;
                // A text inside a tap target (a custom control's symbol or header) shows as a button.
                if (!string.IsNullOrWhiteSpace(text)) Add(text, SelfAndAncestors(label).Any(TapTarget) ? $"[{text}]" : text);
                return;
            case Button button: Add(button.Text, $"[{button.Text}]"); return;
            case Entry entry: Add(entry.Text, $"<{entry.Placeholder}: {entry.Text}>"); return;
            case CheckBox box: Add("", box.IsChecked ? "[x]" : "[ ]"); return;
            case Slider slider: Add("slider", $"<slider {slider.Value:0.##} of {slider.Minimum:0.##}..{slider.Maximum:0.##}>"); return;
            case Picker picker:
                Add(picker.Title, $"<{picker.Title}: {picker.SelectedItem} ▾ {string.Join(" | ", picker.Items)}>");
                return;
            case ProgressBar bar: Add("", $"<progress {bar.Progress:P0}>"); return;
            case ActivityIndicator { IsRunning: true }: Add("", "(busy)"); return;
        }
        if (element is SKCanvasView) Add("", $"<plot {element.GetType().Name}>");
        // A control of the app's own with a text and a tap target (a custom button) shows as one button.
        else if (element.GetType().GetProperty("Text", typeof(string))?.GetValue(element) is string { Length: > 0 } own && TapTarget(element))
        {
            Add(own, $"[{own}]");
            return;
        }
        foreach (var child in ((IVisualTreeElement)element).GetVisualChildren().OfType<Element>())
            Walk(child, items);
    }

    static ICommand? CommandOf(Element element) =>
        element.GetType().GetProperty("Command", typeof(ICommand))?.GetValue(element) as ICommand;

    static bool TapTarget(Element element) =>
        CommandOf(element) != null || element is View view && view.GestureRecognizers.OfType<TapGestureRecognizer>().Any();

    static IEnumerable<Element> SelfAndAncestors(Element? element)
    {
        for (; element != null && element is not Page; element = element.Parent) yield return element;
    }

    static bool Matches(string? text, string wanted) => text != null && OneLine(text).Contains(OneLine(wanted), StringComparison.OrdinalIgnoreCase);

    /// <summary>The visible elements whose text is the given one, then (unless exact) those that contain it.</summary>
    static IEnumerable<Item> Find(Page page, string text, bool exact = false)
    {
        var items = Items(page);
        var same = items.Where(i => string.Equals(i.Text, OneLine(text), StringComparison.OrdinalIgnoreCase));
        return exact ? same : same.Concat(items.Where(i => Matches(i.Text, text)));
    }

    /// <summary>Taps the element showing the text: a button, a link span, a tap target holding the text, or a tab by its title.</summary>
    public static string Tap(Window window, string text)
    {
        var page = TopPage(window);
        foreach (var item in Find(page, text, exact: true))
            if (TryTap(item, text) is { } tapped) return tapped;
        for (Element? up = page; up != null; up = up.Parent)
            if (up.Parent is TabbedPage tabs && tabs.Children.FirstOrDefault(p => string.Equals(Title(p), text, StringComparison.OrdinalIgnoreCase)) is { } tab)
            {
                tabs.CurrentPage = tab;
                return $"selected tab {Title(tab)}";
            }
        foreach (var item in Find(page, text))
            if (TryTap(item, text) is { } tapped) return tapped;
        throw new InvalidOperationException($"nothing tappable shows '{text}'");
    }

    static string? TryTap(Item item, string text)
    {
        if (item.Element is Label { FormattedText: { } formatted } label)
            foreach (var span in formatted.Spans.Where(s => Matches(s.Text, text)))
                foreach (var tap in span.GestureRecognizers.OfType<TapGestureRecognizer>())
                {
                    SendTapped(tap, label);
                    return $"tapped link '{span.Text}'";
                }
        foreach (var element in SelfAndAncestors(item.Element))
        {
            if (element is IButton button)
                button.Clicked();
            else if (element is View view && view.GestureRecognizers.OfType<TapGestureRecognizer>().ToList() is { Count: > 0 } taps)
                taps.ForEach(tap => SendTapped(tap, view));
            else if (CommandOf(element) is { } command)
            {
                var parameter = element.GetType().GetProperty("CommandParameter")?.GetValue(element);
                if (!command.CanExecute(parameter)) return $"'{item.Text}' is disabled";
                command.Execute(parameter);
            }
            else continue;
            return $"tapped [{item.Text}]";
        }
        return null;
    }

    // The tap a platform gesture handler would report (TapGestureRecognizer.SendTapped is internal).
    static void SendTapped(TapGestureRecognizer tap, View view) =>
        typeof(TapGestureRecognizer).GetMethod("SendTapped", BindingFlags.Instance | BindingFlags.NonPublic)!.Invoke(tap, [view, null]);

    /// <summary>
    /// Types into the entry whose placeholder or text matches and completes it (the keyboard's done key);
    /// or picks a picker's choice by the picker's title, or sets the slider ("slider").
    /// </summary>
    public static string Type(Window window, string target, string value)
    {
        foreach (var item in Items(TopPage(window)))
            switch (item.Element)
            {
                case Entry entry when Matches(entry.Placeholder, target) || Matches(entry.Text, target):
                    entry.Text = value;
                    ((IEntry)entry).Completed();
                    return $"typed '{value}'";
                case Picker picker when Matches(picker.Title, target):
                    var choice = picker.Items.FirstOrDefault(i => Matches(i, value)) ?? throw new InvalidOperationException($"'{picker.Title}' offers no '{value}'");
                    picker.SelectedIndex = picker.Items.IndexOf(choice);
                    return $"picked '{choice}'";
                case Slider slider when Matches(item.Text, target):
                    slider.Value = double.Parse(value, System.Globalization.CultureInfo.InvariantCulture);
                    return $"slid to {slider.Value}";
            }
        throw new InvalidOperationException($"no visible entry, picker or slider shows '{target}'");
    }

    /// <summary>Toggles the check box nearest to the visible text, e.g. the box beside its label.</summary>
    public static string Check(Window window, string text)
    {
        var item = Find(TopPage(window), text).FirstOrDefault() ?? throw new InvalidOperationException($"nothing visible shows '{text}'");
        var box = SelfAndAncestors(item.Element).Select(e => Items(e).Select(i => i.Element).OfType<CheckBox>().FirstOrDefault()).FirstOrDefault(b => b != null)
            ?? throw new InvalidOperationException($"no check box near '{text}'");
        box.IsChecked = !box.IsChecked;
        return $"ticked {(box.IsChecked ? "on" : "off")}";
    }

    /// <summary>The visible plots: every SKCanvasView on the shown page.</summary>
    public static IEnumerable<SKCanvasView> Canvases(Window window) => Items(TopPage(window)).Select(i => i.Element).OfType<SKCanvasView>();
}
