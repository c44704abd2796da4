/*
 * Code-behind for a shadow editor control: when the shadow color picker's eye dropper is toggled,
 * it hands its DataContext (cast to BaseElement) to a shared helper.
 */
using System.Windows;
using System.Windows.Controls;
using ColorPicker;
using dslrBooth.Core.Classes;
using dslrBooth.Localization.Classes;
using CommunityToolkit.Mvvm.Messaging;
using Helpers.Classes;

namespace dslrBooth.Core.Template;

public partial class ShadowEditor : ContentControl
{
    public ShadowEditor()
    {
        InitializeComponent();
    }

    private void ShadowColorPickerButton_IsEyeDropperActivatedChanged(object sender, EventArgs<bool> e)
    {
        ElementEditorHelper.IsEyeDropperActivatedChanged((BaseElement) DataContext, sender, e);
    }
}
