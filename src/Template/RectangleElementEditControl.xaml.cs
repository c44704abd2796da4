/*
 * Code-behind for the rectangle edit panel; both colour picker buttons hand their eyedropper
 * toggle to ElementEditorHelper along with the element bound as DataContext.
 */
using ColorPicker;
using ColorPickerControls.Pickers;
using System.Windows;
using System.Windows.Controls;

namespace dslrBooth.Core.Template
{
    /// <summary>
    /// Interaction logic for RectangleElementEditControl.xaml
    /// </summary>
    public partial class RectangleElementEditControl : UserControl
    {
        #region Constructors

        public RectangleElementEditControl()
        {
            this.InitializeComponent();
        }

        #endregion Constructors

        #region Event Handling

        private void BackgroundColorPickerButton_IsEyeDropperActivatedChanged(object sender, EventArgs<bool> e)
        {
            // The cast relies on RectangleElement.EditControl having set the element itself as
            // DataContext.
            ElementEditorHelper.IsEyeDropperActivatedChanged((BaseElement)this.DataContext, sender, e);
        }

        private void StrokeColorPickerButton_IsEyeDropperActivatedChanged(object sender, EventArgs<bool> e)
        {
            ElementEditorHelper.IsEyeDropperActivatedChanged((BaseElement)this.DataContext, sender, e);
        }

        #endregion Event Handling
    }
}
