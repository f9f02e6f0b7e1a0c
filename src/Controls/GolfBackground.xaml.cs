/*
 * Paints a layered golf-course scene with colours chosen by two inputs, the selected style and the
 * element's current light or dark theme. Any change to either input goes through ApplyColors,
 * which checks the theme and then hands off to the painter for the chosen style. Each painter
 * replaces the fills of named scene shapes and the pole stroke with new brushes. All colours are
 * built from byte channels with alpha placed first, so a Rgb value is always fully opaque.
 */
using Microsoft.UI;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Media;
using Windows.UI;

namespace ScoreSettle.Controls;

public enum GolfBackgroundStyle
{
    Fairway,
    Dusk,
}

public sealed partial class GolfBackground : UserControl
{
    /// <summary>
    /// Backing value for GolfStyle; it starts as the enum default, Fairway, until a caller sets it.
    /// </summary>
    private GolfBackgroundStyle _style;

    public GolfBackgroundStyle GolfStyle
    {
        get => _style;
        // The setter repaints at once, with no equality check, so assigning the current value
        // still rebuilds every brush.
        set { _style = value; ApplyColors(); }
    }

    public GolfBackground()
    {
        InitializeComponent();
        // Runs after InitializeComponent because the named shapes it fills only exist once the
        // markup is loaded.
        ApplyColors();
    }

    /// <summary>
    /// Theme-change handler that repaints so the palette follows a light/dark switch.
    /// </summary>
    private void OnActualThemeChanged(FrameworkElement sender, object args) => ApplyColors();

    private void ApplyColors()
    {
        var dark = ActualTheme == ElementTheme.Dark;

        // Any value other than Dusk, including an out-of-range cast, falls through to the Fairway
        // palette.
        if (_style == GolfBackgroundStyle.Dusk)
            ApplyDusk(dark);
        else
            ApplyFairway(dark);
    }

    private void ApplyFairway(bool dark)
    {
        if (dark)
        {
            SetSkyGradient(Rgb(8, 18, 28), Rgb(18, 38, 28));
            SunDisc.Fill    = SolidBrush(Rgba(200, 220, 255, 30));
            FarHill.Fill    = SolidBrush(Rgb(18, 52, 28));
            MidGreen.Fill   = SolidBrush(Rgb(25, 72, 38));
            NearFairway.Fill = SolidBrush(Rgb(33, 88, 48));
            FairwayStripe.Fill = SolidBrush(Rgb(44, 108, 60));
            SetPole(Rgba(255, 255, 255, 180));
            FlagHead.Fill = SolidBrush(Rgb(210, 55, 55));
        }
        else
        {
            SetSkyGradient(Rgb(172, 220, 248), Rgb(220, 242, 255));
            SunDisc.Fill    = SolidBrush(Rgba(255, 242, 140, 210));
            FarHill.Fill    = SolidBrush(Rgb(105, 175, 108));
            MidGreen.Fill   = SolidBrush(Rgb(67, 160, 71));
            NearFairway.Fill = SolidBrush(Rgb(56, 142, 60));
            FairwayStripe.Fill = SolidBrush(Rgb(81, 168, 85));
            SetPole(Rgba(255, 255, 255, 220));
            FlagHead.Fill = SolidBrush(Rgb(220, 50, 50));
        }
    }

    private void ApplyDusk(bool dark)
    {
        if (dark)
        {
            SetSkyGradient(Rgb(35, 15, 55), Rgb(65, 30, 20));
            SunDisc.Fill    = SolidBrush(Rgba(255, 165, 60, 160));
            FarHill.Fill    = SolidBrush(Rgb(35, 58, 22));
            MidGreen.Fill   = SolidBrush(Rgb(46, 75, 28));
            NearFairway.Fill = SolidBrush(Rgb(56, 90, 34));
            FairwayStripe.Fill = SolidBrush(Rgb(70, 112, 42));
            SetPole(Rgba(255, 210, 120, 200));
            FlagHead.Fill = SolidBrush(Rgb(255, 140, 0));
        }
        else
        {
            SetSkyGradient(Rgb(255, 195, 90), Rgb(255, 140, 50));
            SunDisc.Fill    = SolidBrush(Rgba(255, 248, 180, 240));
            FarHill.Fill    = SolidBrush(Rgb(85, 128, 42));
            MidGreen.Fill   = SolidBrush(Rgb(105, 155, 52));
            NearFairway.Fill = SolidBrush(Rgb(90, 138, 45));
            FairwayStripe.Fill = SolidBrush(Rgb(118, 172, 62));
            SetPole(Rgba(255, 255, 255, 220));
            FlagHead.Fill = SolidBrush(Rgb(220, 50, 50));
        }
    }

    private void SetSkyGradient(Color top, Color bottom)
    {
        // A fresh brush is built on every call; points (0,0) to (0,1) are relative to the fill
        // area, giving a top-to-bottom gradient.
        var brush = new LinearGradientBrush
        {
            StartPoint = new Windows.Foundation.Point(0, 0),
            EndPoint   = new Windows.Foundation.Point(0, 1),
        };
        brush.GradientStops.Add(new GradientStop { Color = top,    Offset = 0.0 });
        brush.GradientStops.Add(new GradientStop { Color = bottom, Offset = 1.0 });
        SkyRect.Fill = brush;
    }

    private void SetPole(Color color) => FlagPole.Stroke = SolidBrush(color);

    private static SolidColorBrush SolidBrush(Color c) => new(c);
    /// <summary>
    /// Forces alpha 255 and reorders to ARGB, e.g. Rgb(8, 18, 28) becomes FromArgb(255, 8, 18, 28).
    /// </summary>
    private static Color Rgb(byte r, byte g, byte b) => Color.FromArgb(255, r, g, b);
    private static Color Rgba(byte r, byte g, byte b, byte a) => Color.FromArgb(a, r, g, b);
}
