// Stand-in for CommunityToolkit.Maui's AppThemeObject<T>, AppThemeObject and AppThemeColor: a value per app
// theme, handed out as a binding that follows Application.Current.RequestedTheme.
using System.ComponentModel;
using System.Globalization;

namespace CommunityToolkit.Maui;

public class AppThemeObject<T>
{
    public T Light { get; set; }
    public T Dark { get; set; }

    /// <summary>
    /// One-way binding that gives Dark while the app theme is dark and Light otherwise, and updates when the
    /// theme changes.
    /// </summary>
    public virtual BindingBase GetBinding() =>
        new Binding(nameof(AppThemeSource.Theme), BindingMode.OneWay, new ThemeValueConverter(this), source: AppThemeSource.Instance);

    sealed class ThemeValueConverter(AppThemeObject<T> owner) : IValueConverter
    {
        public object? Convert(object? value, Type targetType, object? parameter, CultureInfo culture) =>
            value is AppTheme.Dark ? owner.Dark : owner.Light;

        public object? ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture) =>
            throw new NotSupportedException();
    }
}

public class AppThemeObject : AppThemeObject<object>
{
}

public class AppThemeColor : AppThemeObject<Color>
{
}

/// <summary>
/// Binding source for the current app's RequestedTheme; Application raises no PropertyChanged for it, so this
/// relays RequestedThemeChanged of whichever application is current when the theme is read.
/// </summary>
sealed class AppThemeSource : INotifyPropertyChanged
{
    public static AppThemeSource Instance { get; } = new();
    public event PropertyChangedEventHandler? PropertyChanged;
    Application? _app;

    public AppTheme Theme
    {
        get
        {
            var app = Application.Current;
            if (app != _app)
            {
                if (_app != null)
                    _app.RequestedThemeChanged -= OnThemeChanged;
                _app = app;
                if (_app != null)
                    _app.RequestedThemeChanged += OnThemeChanged;
            }
            return app?.RequestedTheme ?? AppTheme.Unspecified;
        }
    }

    void OnThemeChanged(object? sender, AppThemeChangedEventArgs e) =>
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Theme)));
}
