/*
 * Collects one round for a golfer through a dialog and exposes it as Result when the primary
 * button is accepted. Hole count and green fee start from the current settings. Each selection or
 * fee change hides its error text and recomputes whether the primary button is enabled. The click
 * handler validates again, cancels the close on bad input, and builds the Round only on success.
 */
using ScoreSettle.Models;
using Microsoft.UI.Xaml.Controls;
namespace ScoreSettle.Dialogs;
public sealed partial class AddRoundDialog : ContentDialog
{
    public Round? Result { get; private set; }
    public AddRoundDialog(IEnumerable<Golfer> golfers, Golfer? preselected = null)
    {
        InitializeComponent();
        GolferCombo.ItemsSource = golfers.ToList();
        DatePicker.Date = DateTimeOffset.Now;
        var s = App.SettingsService.Current;
        // A default of 9 selects index 0; any other value selects index 1.
        HolesCombo.SelectedIndex = s.DefaultHoles == 9 ? 0 : 1;
        FeeBox.Value = (double)(s.DefaultHoles == 9 ? s.DefaultGreenFee9 : s.DefaultGreenFee);
        if (preselected is not null)
        {
            // Matches by Id rather than by reference, then locks the combo so the preselected
            // golfer cannot be changed.
            GolferCombo.SelectedItem = GolferCombo.Items.OfType<Golfer>().FirstOrDefault(g => g.Id == preselected.Id);
            GolferCombo.IsEnabled = false;
        }
        UpdatePrimaryButton();
    }
    private void GolferCombo_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
        GolferError.Visibility = Microsoft.UI.Xaml.Visibility.Collapsed;
        UpdatePrimaryButton();
    }
    private void HolesCombo_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
        var s = App.SettingsService.Current;
        var isNine = (HolesCombo.SelectedItem as ComboBoxItem)?.Tag?.ToString() == "9";
        var defaultFee = isNine ? s.DefaultGreenFee9 : s.DefaultGreenFee;
        // Only fills in a default when the fee is blank or zero, so a fee the user typed survives
        // switching hole count.
        if (double.IsNaN(FeeBox.Value) || FeeBox.Value == 0) FeeBox.Value = (double)defaultFee;
        UpdatePrimaryButton();
    }
    private void FeeBox_ValueChanged(NumberBox sender, NumberBoxValueChangedEventArgs args)
    {
        FeeError.Visibility = Microsoft.UI.Xaml.Visibility.Collapsed;
        UpdatePrimaryButton();
    }
    private void UpdatePrimaryButton()
    {
        // Requires a chosen golfer and a non-negative number; an empty NumberBox gives NaN and
        // disables the button.
        IsPrimaryButtonEnabled = GolferCombo.SelectedItem is Golfer && !double.IsNaN(FeeBox.Value) && FeeBox.Value >= 0;
    }
    private void OnPrimaryButtonClick(ContentDialog sender, ContentDialogButtonClickEventArgs args)
    {
        var valid = true;
        var golfer = GolferCombo.SelectedItem as Golfer;
        if (golfer is null) { GolferError.Visibility = Microsoft.UI.Xaml.Visibility.Visible; valid = false; }
        if (double.IsNaN(FeeBox.Value) || FeeBox.Value < 0) { FeeError.Visibility = Microsoft.UI.Xaml.Visibility.Visible; valid = false; }
        // Cancelling keeps the dialog open with the error text visible, and Result stays null.
        if (!valid) { args.Cancel = true; return; }
        var date = DatePicker.Date ?? DateTimeOffset.Now;
        var holes = (HolesCombo.SelectedItem as ComboBoxItem)?.Tag?.ToString() == "9" ? 9 : 18;
        // DateTime drops the offset; whitespace-only notes become null, others are trimmed.
        Result = new Round { GolferId = golfer!.Id, PlayedAt = date.DateTime, HolesPlayed = holes, GreenFee = (decimal)FeeBox.Value, Notes = string.IsNullOrWhiteSpace(NotesBox.Text) ? null : NotesBox.Text.Trim() };
    }
}
