/*
 * Lets the user pick a JPG or PNG for the ImageElement bound as DataContext and applies it to that
 * element. The constructor creates ChooseImageCommand before InitializeComponent, so the command
 * already exists when the XAML is loaded. ChooseImage checks the extension and size, assigns the
 * path, confirms that a bitmap results, and then resizes, reinitialises and refreshes the preview.
 * Each rejection goes through ShowWarningMessageAction. Eye-dropper toggles are handed to
 * ElementEditorHelper together with the bound element.
 */
using CommunityToolkit.Mvvm.Input;
using ColorPicker;
using Helpers;
using dslrBooth.Localization.Classes;
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Controls;
using System.Windows.Forms;

namespace dslrBooth.Core.Template
{
    /// <summary>
    /// Interaction logic for ImageElementEditControl.xaml
    /// </summary>
    public partial class ImageElementEditControl : System.Windows.Controls.UserControl
    {
        public RelayCommand ChooseImageCommand { get; set; }

        /// <summary>
        /// Receives warning text to show the user. Every call uses ?.Invoke, so when this is left
        /// null, warnings are silently dropped.
        /// </summary>
        public Action<string> ShowWarningMessageAction { get; set; }

        public ImageElementEditControl()
        {
            ChooseImageCommand = new RelayCommand(ChooseImage);
            this.InitializeComponent();
        }

        private void StrokeColorPickerButton_IsEyeDropperActivatedChanged(object sender, EventArgs<bool> e)
        {
            // DataContext must be a BaseElement, because the cast throws otherwise.
            ElementEditorHelper.IsEyeDropperActivatedChanged((BaseElement)DataContext, sender, e);
        }

        private void ChooseImage()
        {
            // Nothing happens when the bound object is not an ImageElement.
            if (DataContext is ImageElement ie)
            {
                string filter = GlobalText.Instance.OpenFileDialogFilter_Image_files + " (*.jpg, *.png)|*.jpg;*.png";
                // The returned path is checked against this list after the dialog closes, using
                // the lower-cased extension. So "A.PNG" passes, while ".jpeg" falls through to the
                // supported-types warning.
                var fileformats = new List<string> { ".jpg", ".png" };
                using (OpenFileDialog fileChooser = new OpenFileDialog { Filter = filter, Multiselect = false })
                {
                    if (fileChooser.ShowDialog() == DialogResult.OK)
                    {
                        try
                        {
                            // Multiselect is off, so the first name is the only one.
                            var path = fileChooser.FileNames[0];
                            var ext = Path.GetExtension(path).ToLower();
                            if (fileformats.Contains(ext))
                            {
                                // A file over 10, as GetFileSizeInMB reports it, is rejected
                                // before ImagePath changes.
                                if (DirectoryUtility.GetFileSizeInMB(path) > 10)
                                {
                                    ShowWarningMessageAction?.Invoke(GlobalText.Instance.Error_Message_The_selected_image_is_too_large);
                                    return;
                                }
                                // The path is assigned before the check below; an unreadable
                                // file puts the previous path back.
                                var previousImagePath = ie.ImagePath;
                                ie.ImagePath = path;
                                // A null BitmapImage after the assignment counts as an unreadable
                                // image.
                                if (ie.BitmapImage == null)
                                {
                                    ie.ImagePath = previousImagePath;
                                    string message = GlobalText.Instance.AssetManagerLabel_Supported_file_types.Replace("{extensions}", "JPG/PNG");
                                    ShowWarningMessageAction?.Invoke(message);
                                    return;
                                }
                                else
                                {
                                    // Runs only for a loadable bitmap: the size follows the image,
                                    // then the element is reinitialised, and the preview flag is
                                    // cleared before UpdatePreview is called.
                                    ie.AdjustSizeBasedOnImage(ie.BitmapImage, 0, 0);
                                    ie.ReInit();
                                    ie.IsPreviewUpdatedWithLastEdits = false;
                                    ie.UpdatePreview();
                                }
                            }
                            else
                            {
                                string message = GlobalText.Instance.AssetManagerLabel_Supported_file_types.Replace("{extensions}", "JPG/PNG");
                                ShowWarningMessageAction?.Invoke(message);
                            }
                        }
                        catch (Exception)
                        {
                            // Any exception in the steps above produces the same supported-types
                            // warning.
                            string message = GlobalText.Instance.AssetManagerLabel_Supported_file_types.Replace("{extensions}", "JPG/PNG");
                            ShowWarningMessageAction?.Invoke(message);
                        }
                    }
                }
            }
        }
    }
}
