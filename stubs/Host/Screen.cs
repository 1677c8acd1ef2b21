// Stands in for the phone's screen and touch: shows the visible page as text and finds, taps, types
// into and ticks elements by their visible text.
using System.Reflection;
using System.Text;
using System.Windows.Input;

namespace Caldelor.Host;

public static class Screen
{
    /// <summary>The page the user sees: top modal, else the window's page, followed through navigation and tabs.</summary>
    public static Page TopPage(Window window, List<string>? path = null)
    {
        var page = window.Page!;
        var modals = page.Navigation.ModalStack;
        if (modals.Count > 0)
        {
            path?.Add($"modal {modals.Count}");
            page = modals[^1];
        }
        while (true)
        {
            switch (page)
            {
                case NavigationPage nav when nav.CurrentPage != null:
                    if (nav.Navigation.NavigationStack.Count > 1)
                        path?.Add("stack: " + string.Join(" > ", nav.Navigation.NavigationStack.Select(Title)));
                    page = nav.CurrentPage;
                    continue;
                case TabbedPage tabs when tabs.CurrentPage != null:
                    path?.Add("tabs: " + string.Join(" | ", tabs.Children.Select(p => p == tabs.CurrentPage ? $"*{Title(p)}*" : Title(p))));
                    page = tabs.CurrentPage;
                    continue;
                case FlyoutPage flyout:
                    page = flyout.Detail;
                    continue;
            }
            return page;
        }
    }

    static string Title(Page page) => !string.IsNullOrEmpty(page.Title) ? page.Title
        : page is NavigationPage { CurrentPage: { } current } ? Title(current) : page.GetType().Name;

    /// <summary>The visible screen as text: where the user is, then each visible text in tree order.</summary>
    public static string Render(Window window)
    {
        var path = new List<string>();
        var page = TopPage(window, path);
        var text = new StringBuilder($"=== {Title(page)} ({page.GetType().Name}) ===\n");
        foreach (var line in path) text.Append(line).Append('\n');
        foreach (var item in Items(page)) text.Append(item.Shown).Append('\n');
        return text.ToString();
    }

    record Item(Element Element, string Text, string Shown);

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
        void Add(string text, string shown) => items.Add(new Item(element, OneLine(text), OneLine(shown)));
        switch (element)
        {
            case Label label:
                var text = label.FormattedText?.ToString() ?? label.Text;
                // A text inside a tap target (a custom control's symbol or header) shows as a button.
                if (!string.IsNullOrWhiteSpace(text)) Add(text, SelfAndAncestors(label).Any(TapTarget) ? $"[{text}]" : text);
                return;
            case Button button:
                Add(button.Text, $"[{button.Text}]");
                return;
            case InputView input:
                var placeholder = (input as Entry)?.Placeholder ?? (input as Editor)?.Placeholder;
                Add(input.Text ?? "", $"<{placeholder}: {input.Text}>");
                return;
            case CheckBox box:
                Add("", box.IsChecked ? "[x]" : "[ ]");
                return;
            case RadioButton radio when radio.Content is string content:
                Add(content, (radio.IsChecked ? "(o) " : "( ) ") + content);
                return;
            case Switch toggle:
                Add("", toggle.IsToggled ? "[on]" : "[off]");
                return;
            case Slider slider:
                Add("slider", $"<slider {slider.Value:0.##} of {slider.Minimum:0.##}..{slider.Maximum:0.##}>");
                return;
            case Picker picker:
                var choices = Enumerable.Range(0, picker.Items.Count).Select(i => picker.Items[i]);
                Add(picker.Title, $"<{picker.Title}: {(picker.SelectedIndex >= 0 ? picker.Items[picker.SelectedIndex] : "")} ▾ {string.Join(" | ", choices)}>");
                return;
            case ImageButton image:
                var name = (image.Source as FileImageSource)?.File ?? "image";
                Add(name, $"[{name}]");
                return;
            case ProgressBar bar:
                Add("", $"<progress {bar.Progress:P0}>");
                return;
            case ActivityIndicator { IsRunning: true }:
                Add("", "(busy)");
                return;
        }
        if (IsCanvas(element)) items.Add(new Item(element, "", $"<plot {element.GetType().Name}>"));
        // A control of the app's own with a text and a tap target (a custom button) shows as one button.
        else if (TextOf(element) is { Length: > 0 } own && TapTarget(element))
        {
            Add(own, $"[{own}]");
            return;
        }
        foreach (var child in ((IVisualTreeElement)element).GetVisualChildren().OfType<Element>())
            Walk(child, items);
    }

    internal static bool IsCanvas(Element element)
    {
        for (var type = element.GetType(); type != null; type = type.BaseType)
            if (type.Name == "SKCanvasView") return true;
        return false;
    }

    static string? TextOf(Element element) =>
        element.GetType().GetProperty("Text", typeof(string))?.GetValue(element) as string;

    static ICommand? CommandOf(Element element) =>
        element.GetType().GetProperty("Command", typeof(ICommand))?.GetValue(element) as ICommand;

    static bool TapTarget(Element element) => CommandOf(element) != null
        || element is View view && view.GestureRecognizers.OfType<TapGestureRecognizer>().Any();

    /// <summary>The visible elements whose text is the given one, then those that contain it.</summary>
    static IEnumerable<Item> Find(Page page, string text, bool exact = false)
    {
        var items = Items(page);
        text = OneLine(text);
        var same = items.Where(i => string.Equals(i.Text, text, StringComparison.OrdinalIgnoreCase));
        return exact ? same : same.Concat(items.Where(i => i.Text.Contains(text, StringComparison.OrdinalIgnoreCase)));
    }

    // The tap a platform gesture handler would report (TapGestureRecognizer.SendTapped is internal).
    static void SendTapped(TapGestureRecognizer tap, View view) =>
        typeof(TapGestureRecognizer).GetMethod("SendTapped", BindingFlags.Instance | BindingFlags.NonPublic)!.Invoke(tap, [view, null]);

    static IEnumerable<Element> SelfAndAncestors(Element? element)
    {
        for (; element != null && element is not Page; element = element.Parent) yield return element;
    }

    /// <summary>Taps the element showing the text: a button, a link span, a tap target holding the text, or a tab by its title.</summary>
    public static string Tap(Window window, string text)
    {
        var page = TopPage(window);
        foreach (var item in Find(page, text, exact: true))
            if (TryTap(item, text) is { } tapped) return tapped;
        for (Element? up = page; up != null; up = up.Parent)
            if (up.Parent is TabbedPage tabs
                && tabs.Children.FirstOrDefault(p => string.Equals(Title(p), text, StringComparison.OrdinalIgnoreCase)) is { } tab)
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
            foreach (var span in formatted.Spans.Where(s => s.Text?.Contains(text, StringComparison.OrdinalIgnoreCase) == true))
                foreach (var tap in span.GestureRecognizers.OfType<TapGestureRecognizer>())
                {
                    SendTapped(tap, label);
                    return $"tapped link '{span.Text}'";
                }

        foreach (var element in SelfAndAncestors(item.Element))
        {
            switch (element)
            {
                case IButton button:
                    button.Clicked();
                    return $"tapped [{item.Text}]";
                case RadioButton radio:
                    radio.IsChecked = true;
                    return $"chose '{item.Text}'";
                case CheckBox box:
                    box.IsChecked = !box.IsChecked;
                    return $"ticked {(box.IsChecked ? "on" : "off")}";
            }
            if (element is View view && view.GestureRecognizers.OfType<TapGestureRecognizer>().ToList() is { Count: > 0 } taps)
            {
                foreach (var tap in taps) SendTapped(tap, view);
                return $"tapped [{item.Text}]";
            }
            if (CommandOf(element) is { } command)
            {
                var parameter = element.GetType().GetProperty("CommandParameter")?.GetValue(element);
                if (!command.CanExecute(parameter)) return $"'{item.Text}' is disabled";
                command.Execute(parameter);
                return $"tapped [{item.Text}]";
            }
        }
        return null;
    }

    /// <summary>
    /// Types into the entry whose placeholder or text matches and completes it (the keyboard's done key);
    /// or picks the choice of a picker by its title, or sets the slider ("slider").
    /// </summary>
    public static string Type(Window window, string target, string value)
    {
        var page = TopPage(window);
        foreach (var item in Items(page))
        {
            switch (item.Element)
            {
                case InputView input when Matches((input as Entry)?.Placeholder ?? (input as Editor)?.Placeholder, target) || Matches(input.Text, target):
                    input.Text = value;
                    if (input is Entry entry) ((IEntry)entry).Completed();
                    return $"typed '{value}'";
                case Picker picker when Matches(picker.Title, target):
                    var index = picker.Items.IndexOf(picker.Items.FirstOrDefault(i => Matches(i, value)) ?? "");
                    if (index < 0) throw new InvalidOperationException($"'{picker.Title}' offers no '{value}'");
                    picker.SelectedIndex = index;
                    return $"picked '{picker.Items[index]}'";
                case Slider slider when Matches(item.Text, target):
                    slider.Value = double.Parse(value, System.Globalization.CultureInfo.InvariantCulture);
                    return $"slid to {slider.Value}";
            }
        }
        throw new InvalidOperationException($"no visible entry, picker or slider shows '{target}'");
    }

    static bool Matches(string? text, string wanted) => text != null && OneLine(text).Contains(OneLine(wanted), StringComparison.OrdinalIgnoreCase);

    /// <summary>Toggles the check box (or switch) nearest to the visible text, e.g. the box beside its label.</summary>
    public static string Check(Window window, string text)
    {
        var page = TopPage(window);
        var item = Find(page, text).FirstOrDefault() ?? throw new InvalidOperationException($"nothing visible shows '{text}'");
        foreach (var element in SelfAndAncestors(item.Element))
        {
            var near = Items(element).Select(i => i.Element).FirstOrDefault(e => e is CheckBox or Switch or RadioButton);
            switch (near)
            {
                case CheckBox box: box.IsChecked = !box.IsChecked; return $"ticked {(box.IsChecked ? "on" : "off")}";
                case Switch toggle: toggle.IsToggled = !toggle.IsToggled; return $"switched {(toggle.IsToggled ? "on" : "off")}";
                case RadioButton radio: radio.IsChecked = true; return "chosen";
            }
        }
        throw new InvalidOperationException($"no check box near '{text}'");
    }

    /// <summary>The visible plots: every SKCanvasView on the shown page.</summary>
    public static IEnumerable<Element> Canvases(Window window) =>
        Items(TopPage(window)).Select(i => i.Element).Where(IsCanvas);
}
