/*
 * A non-deletable rectangle element for the final photo or video on the sharing screen. It holds a
 * display image, a template canvas and a flag for showing that canvas, and its constructor hides
 * the fill, stroke, shadow and aspect editors. When the designer refreshes its preview,
 * SetValuesBeforeUpdatePreview copies the image and the flag onto the preview element. The
 * preview's TemplateCanvas is set from TemplateCanvasForPreview, so it can differ from the canvas
 * this element shows.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using dslrBooth.Core.Controls.ScreenEditor;
using dslrBooth.Core.Template;
using dslrBooth.Localization.Classes;

namespace dslrBooth.Core.Classes.ScreenEditor
{
    public class SharingFinalPhotoVideoElement : RectangleElement
    {
        #region fields & properties

        private FrameworkElement _control;
        public override bool IsCopyToClipboardAllowed => false;

        public override FrameworkElement Control
        {
            get
            {
                if (_control == null)
                {
                    _control = new SharingFinalPhotoVideoElementControl { DataContext = this, Tag = this };
                }
                return _control;
            }
            set => _control = value;
        }

        public override int MinWidth => 300;

        public override int MinHeight => 300;

        private BitmapSource _displayImage;

        public BitmapSource DisplayImage
        {
            get => _displayImage;
            // DisplayImage and TemplateCanvas both call InvalidatePreviewIfIsIndesign when set.
            // IsTemplateCanvasVisible only raises a notification, so changing that flag by itself
            // does not request a preview refresh.
            set
            {
                _displayImage = value; 
                NotifyPropertyChanged("DisplayImage");
                InvalidatePreviewIfIsIndesign();

            }
        }

        private bool _isTemplateCanvasVisible;
        

        public bool IsTemplateCanvasVisible
        {
            get => _isTemplateCanvasVisible;
            set
            {
                _isTemplateCanvasVisible = value;

                NotifyPropertyChanged("IsTemplateCanvasVisible");

            }
        }

        /// <summary>
        /// A plain auto-property that raises no notification. In this class it is read only in
        /// SetValuesBeforeUpdatePreview, where it becomes the preview element's TemplateCanvas.
        /// </summary>
        public Canvas TemplateCanvasForPreview
        {
            get;
            set;
        }
       

        private Canvas _templateCanvas;

        public Canvas TemplateCanvas
        {
            get => _templateCanvas;
            set
            {
                _templateCanvas = value; 
                NotifyPropertyChanged("TemplateCanvas");
                InvalidatePreviewIfIsIndesign();

            }
        }

        #endregion
                
        public SharingFinalPhotoVideoElement()
        {
            Name = ScreenEditorText.Instance.ScreenEditorLabel_Final_Photo_Video_Uppercase;
            NodeName = NodeNameForSharingFinalPhotoVideo;
            Width = 300;
            Height = 300;
            BackgroundColor = "#FFFFFFFF";
            Color = "Black";
            Thickness = 0;
            KeepAspect = false;
            IsKeepAspectVisible = false;
            FrameSupport = false;
            IsEyeDropperSupported = false;
            IsDeletable = false;
            IsFillVisible = false;
            IsStrokeColorVisible = false;
            IsStrokeWidthVisible = false;
            ShadowEnabled = false;
            IsShadowEditorVisible = false;
        }

        public override void SetValuesBeforeUpdatePreview(BaseElement elementForPreview)
        {
            base.SetValuesBeforeUpdatePreview(elementForPreview);
            // The preview element must be a SharingFinalPhotoVideoElement. Any other BaseElement
            // throws InvalidCastException here, after the base values have already been copied.
            var tempElement = (SharingFinalPhotoVideoElement)elementForPreview;
            tempElement.DisplayImage = DisplayImage;
            tempElement.TemplateCanvas = TemplateCanvasForPreview;
            tempElement.IsTemplateCanvasVisible = IsTemplateCanvasVisible;
        }
    }
}
