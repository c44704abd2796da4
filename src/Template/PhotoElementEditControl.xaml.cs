/*
 * An edit panel for photo elements: a browse button stores the chosen file's path on the bound
 * ImageElement, and eye-dropper toggles go to ElementEditorHelper.
 */
using Microsoft.Win32;
using System;
using System.Windows;
using System.Windows.Controls;
using ColorPicker;

namespace dslrBooth.Core.Template
{
    /// <summary>
    /// Interaction logic for PhotoElementEditControl.xaml
    /// </summary>
    public partial class PhotoElementEditControl : UserControl
    {
        public PhotoElementEditControl()
        {
            this.InitializeComponent();
        }

        private void btn_browse_Click(object sender, RoutedEventArgs e)
        {
            if (this.DataContext is ImageElement ie)
            {
                // The dialog opens on the current path and has no filter. ShowDialog returns
                // bool?, so only true applies the choice.
                OpenFileDialog fileChooser = new OpenFileDialog() { FileName = ie.ImagePath };
                if (fileChooser.ShowDialog() == true)
                {
                    ie.ImagePath = fileChooser.FileName;
                }
            }
        }

        private void StrokeColorPickerButton_IsEyeDropperActivatedChanged(object sender, EventArgs<bool> e)
        {
            ElementEditorHelper.IsEyeDropperActivatedChanged((BaseElement)DataContext, sender, e);
        }
    }
}
