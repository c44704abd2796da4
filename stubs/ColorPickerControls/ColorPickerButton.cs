// Stands in for the ColorPickerControls library (not on the package registry): only the members
// the edit panels use. The button is a toggle: switching it on or off raises
// IsEyeDropperActivatedChanged with the new state.
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace ColorPicker
{
    public class EventArgs<T> : EventArgs
    {
        public EventArgs(T value)
        {
            Value = value;
        }

        public T Value { get; }
    }
}

namespace ColorPickerControls.Pickers
{
    /// <summary>
    /// The colour picker a ColorPickerButton carries; the edit panels hand it to the element
    /// while the eye-dropper is on.
    /// </summary>
    public class ColorPickerStandard : Control
    {
    }

    public class ColorPickerButton : ToggleButton
    {
        public ColorPickerStandard ColorPickerStandard { get; } = new ColorPickerStandard();

        public event EventHandler<ColorPicker.EventArgs<bool>> IsEyeDropperActivatedChanged;

        protected override void OnChecked(RoutedEventArgs e)
        {
            base.OnChecked(e);
            IsEyeDropperActivatedChanged?.Invoke(this, new ColorPicker.EventArgs<bool>(true));
        }

        protected override void OnUnchecked(RoutedEventArgs e)
        {
            base.OnUnchecked(e);
            IsEyeDropperActivatedChanged?.Invoke(this, new ColorPicker.EventArgs<bool>(false));
        }
    }
}
