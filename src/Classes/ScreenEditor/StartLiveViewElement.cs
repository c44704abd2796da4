/*
 * A non-deletable rectangle element for the live view on the start screen. It holds a display
 * image, a template canvas and a flag for showing the template during live view, and its
 * constructor hides the fill, stroke, shadow and aspect editors. When the designer refreshes its
 * preview, SetValuesBeforeUpdatePreview passes these to the preview element. The preview's
 * live-view canvas is taken from TemplateCanvasForLiveViewForPreview, so the preview can show a
 * different canvas from the one this element binds.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using dslrBooth.Core.Controls.ScreenEditor;
using dslrBooth.Core.Template;
using dslrBooth.Localization.Classes;

namespace dslrBooth.Core.Classes.ScreenEditor
{
    public class StartLiveViewElement : RectangleElement
    {
        #region fields

        private FrameworkElement _control;

        public override bool IsCopyToClipboardAllowed => false;

        #endregion

        public override FrameworkElement Control
        {
            get
            {
                if (_control == null)
                {
                    _control = new StartLiveViewElementControl { DataContext = this, Tag = this };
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
            // Setting DisplayImage or TemplateCanvasForLiveView also calls
            // InvalidatePreviewIfIsIndesign. IsShowTemplateDuringLiveViewEnabled only raises a
            // change notification, so toggling it alone does not request a refresh.
            set
            {
                _displayImage = value; 
                NotifyPropertyChanged("DisplayImage");
                InvalidatePreviewIfIsIndesign();

            }
        }


        /// <summary>
        /// A plain auto-property that raises no notification. In this class it is read only when
        /// values are copied to the preview element.
        /// </summary>
        public Canvas TemplateCanvasForLiveViewForPreview
        {
            get;
            set;
        }
       

        private Canvas _templateCanvasForLiveView;

        public Canvas TemplateCanvasForLiveView
        {
            get => _templateCanvasForLiveView;
            set
            {
                _templateCanvasForLiveView = value; 
                NotifyPropertyChanged("TemplateCanvasForLiveView");
                InvalidatePreviewIfIsIndesign();

            }
        }

        private bool _isShowTemplateDuringLiveViewEnabled;


        public bool IsShowTemplateDuringLiveViewEnabled
        {
            get => _isShowTemplateDuringLiveViewEnabled;
            set
            {
                _isShowTemplateDuringLiveViewEnabled = value;

                NotifyPropertyChanged("IsShowTemplateDuringLiveViewEnabled");

            }
        }

        public StartLiveViewElement()
        {
            Name = ScreenEditorText.Instance.ScreenEditorLabel_Live_view_Uppercase;
            NodeName = NodeNameForStartLiveView;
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
            // The preview element must be a StartLiveViewElement. Any other type throws
            // InvalidCastException here, after the base values are copied but before any of these
            // three values are.
            var tempElement = (StartLiveViewElement)elementForPreview;
            tempElement.TemplateCanvasForLiveView = TemplateCanvasForLiveViewForPreview;
            tempElement.DisplayImage = DisplayImage;
            tempElement.IsShowTemplateDuringLiveViewEnabled = IsShowTemplateDuringLiveViewEnabled;
        }
    }
}
