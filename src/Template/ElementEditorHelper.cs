/*
 * Copies a color picker button's eyedropper on/off state onto an element.
 */
using Helpers.Classes;

namespace dslrBooth.Core.Template;

public class ElementEditorHelper
{
    #region EyeDropper methods

    public static void IsEyeDropperActivatedChanged(BaseElement baseElement, object sender,
        ColorPicker.EventArgs<bool> e)
    {
        if (e.Value)
        {
            // While the eyedropper is on, the element holds the button's standard picker. The
            // sender must be a ColorPickerButton, or the cast throws.
            baseElement.EyeDropperColorPicker = ((ColorPickerControls.Pickers.ColorPickerButton)sender).ColorPickerStandard;
            baseElement.IsEyeDropperActivated = true;
        }
        else
        {
            baseElement.IsEyeDropperActivated = false;
            baseElement.EyeDropperColorPicker = null;
        }
    }
    #endregion
}
