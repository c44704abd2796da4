/*
 * Models a template image element that either shows a picture file or acts as a numbered photo
 * placeholder. Most persisted state lives in the Params store as strings, and the persisted
 * setters record undo data first, then write, raise notifications for every dependent binding and
 * invalidate the design preview. The bitmap is decoded lazily from ImagePath on the first read of
 * BitmapImage, at a size picked by design mode and element type, and stays cached until the path
 * changes or resources are freed. With no image, PhotoNumber drives the label, a cycling
 * background colour and one of four silhouettes.
 */
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq.Expressions;
using System.Reflection;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Helpers.Classes.EventPreferences;
using ColorConverter = System.Windows.Media.ColorConverter;

namespace dslrBooth.Core.Template
{
    public class ImageElement : BaseElement
    {
        private static readonly log4net.ILog log = log4net.LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Default placeholder colours, picked by photo number in BackGroundColor; with 12 entries,
        /// photo 1 and photo 13 share the first colour.
        /// </summary>
        public static List<string> ColorSet = new()
        {
            "#FF90AD53",
            "#FF5E96BD",
            "#FFF0CC68",
            "#FFB060A1",
            "#FF6B9B9B",
            "#FFC49A6C",
            "#FFA8A0B5",
            "#FF5B7B9B",
            "#FF8B6B4B",
            "#FFD98B35",
            "#FF6B8595",
            "#FF7B9B95"
        };

        private System.Windows.FrameworkElement _control;
        private System.Windows.FrameworkElement _editControl;
        private bool _isImageLabelVisible;
        private int _imageNumberLabelScaleX;
        private string _backGroundColor;
        /// <summary>
        /// Cache filled by LoadBitmap and cleared by the ImagePath setter when the path changes, so
        /// a bitmap is only held after something has asked for it.
        /// </summary>
        private BitmapSource _bitmapImage;
        private bool _transparenClick;
        private bool _shadowEnabled;

        public override bool IsCopyToClipboardAllowed => true;

        public bool AllowPhotoNumbersHigherThan12 { get; set; }

        public ImageElement()
        {
            Name = Localization.Classes.TemplateEditorText.Instance.TemplateEditorAddButton_Image;
            NodeName = NodeNameForImage;
            Width = 300;
            Height = 300;
            Top = 100;
            Left = 100;
            ImagePath = "";
            KeepAspect = false;
            Thickness = 0;
            StrokeColor = "Black";
            AllowPhotoNumbersHigherThan12 = false; // Default value.
            IsEyeDropperSupported = true;
            IsImageLabelVisible = true;
            ImageNumberLabelScaleX = 1;
            IsDeletable = true;
        }

        /// <summary>
        /// The four silhouette flags depend on IsIndesign, so bindings must be told when it flips.
        /// </summary>
        public override bool IsIndesign
        {
            get => base.IsIndesign;
            set
            {
                base.IsIndesign = value;
                NotifyPropertyChanged("IsPhotoPlaceholderSilhouette1Visible");
                NotifyPropertyChanged("IsPhotoPlaceholderSilhouette2Visible");
                NotifyPropertyChanged("IsPhotoPlaceholderSilhouette3Visible");
                NotifyPropertyChanged("IsPhotoPlaceholderSilhouette4Visible");
            }
        }

        /// <summary>
        /// Sizes the element to the image's pixel size, shrinking proportionally when it exceeds
        /// the limits; a zero limit falls back to the parent template's width or height, so Parent
        /// is only read in that case.
        /// </summary>
        public void AdjustSizeBasedOnImage(BitmapSource image, int maxWidth = 0, int maxHeight = 0)
        {
            dslrBooth.Core.Classes.ITemplate parent = Parent;

            if (maxWidth == 0) maxWidth = parent.Width;
            if (maxHeight == 0) maxHeight = parent.Height;

            // If both width and height fit, simply assign them.   
            if (image.PixelWidth <= maxWidth && image.PixelHeight <= maxHeight)
            {
                Width = image.PixelWidth;
                Height = image.PixelHeight;
            }
            else
            {
                // Otherwise, we need to calculate proportions     
                double widthRatio = (double)maxWidth / image.PixelWidth;
                double heightRatio = (double)maxHeight / image.PixelHeight;

                // The smaller ratio wins so both sides fit: a 4000x3000 image in a 1200x1800 limit
                // gives ratios 0.3 and 0.6, so 0.3 is used and the element becomes 1200x900,
                // truncated to whole pixels.
                Width = (int)(image.PixelWidth * (widthRatio > heightRatio ? heightRatio : widthRatio));
                Height = (int)(image.PixelHeight * (widthRatio > heightRatio ? heightRatio : widthRatio));

            }
            // The new size already matches the image's proportions, so locking the aspect keeps it
            // that way on later resizes.
            KeepAspect = true;
        }

        /// <summary>
        /// Brings the runtime resize state back in line with the stored KeepAspect flag, for
        /// example after loading from a layer.
        /// </summary>
        public override void ReInit()
        {
            TransparenClick = true;

            KeepExternalAspectRatio = KeepAspect;
            if (KeepExternalAspectRatio)
            {
                // Aspect is height over width, so a 300x150 element stores 0.5.
                Aspect = (double)Height / Width;
            }
        }

        /// <summary>
        /// The view is created once on first access, bound to this element and tagged with it so
        /// the element can be found from the control.
        /// </summary>
        public override System.Windows.FrameworkElement Control
        {
            get
            {
                if (_control == null)
                {
                    _control = new ImageElementControl();

                    _control.DataContext = this;
                    _control.Tag = this;
                }
                return _control;
            }
            set => _control = value;
        }
        public override System.Windows.FrameworkElement EditControl
        {
            get
            {
                // The editor panel is only built in design mode; outside it this returns null
                // unless a control was created earlier or assigned.
                if (IsIndesign && _editControl == null)
                {
                    _editControl = new ImageElementEditControl();

                    _editControl.DataContext = this;
                }
                return _editControl;
            }
            set => _editControl = value;
        }

        /// <summary>
        /// Zero-based view of PhotoNumber for editors: edit value 0 means photo 1.
        /// </summary>
        public int EditPhotoNumber
        {
            get => PhotoNumber - 1;

            set => PhotoNumber = value + 1;

        }

        public int PhotoNumber
        {
            get => GetInt("PhotoNumber");
            // Without AllowPhotoNumbersHigherThan12, numbers above 12 wrap back into 1 to 12,
            // while numbers of 12 or less, including zero and negatives, are kept as given.
            set
            {
                var photoNumber = value;
                // Note: some templates have multiple sets of full frame photo subframes(i.e. up to 15 subframes !)
                if (AllowPhotoNumbersHigherThan12 == false &&
                    (photoNumber > 12))
                {
                    // 13 gives 12 % 12 + 1 = 1, 15 gives 3, and 24 gives 12.
                    photoNumber = (photoNumber - 1) % 12 + 1;
                }

                // Set the Undo value.
                SaveUndoData(x => x.PhotoNumber, photoNumber);
                // The element's name follows the number, so the label and name stay in step.
                Params["Name"] = "Photo " + photoNumber;
                Params["PhotoNumber"] = photoNumber.ToString(CultureInfo.InvariantCulture);

                NotifyPropertyChanged("PhotoNumber");

                // These need to be called since display model and UI are now out of sync.
                NotifyPropertyChanged("BitmapImage");
                NotifyPropertyChanged("ImageLabel");
                NotifyPropertyChanged("Name");
                NotifyPropertyChanged("Background");
                NotifyPropertyChanged("IsPhotoPlaceholderSilhouette1Visible");
                NotifyPropertyChanged("IsPhotoPlaceholderSilhouette2Visible");
                NotifyPropertyChanged("IsPhotoPlaceholderSilhouette3Visible");
                NotifyPropertyChanged("IsPhotoPlaceholderSilhouette4Visible");

                InvalidatePreviewIfIsIndesign();
            }
        }

        public string ImagePath
        {
            get => Params["ImagePath"];
            // SaveUndoData reads the current value by reflection, so it must run before Params is
            // overwritten to capture the old path.
            set
            {
                SaveUndoData(x => x.ImagePath, value);
                // The cached bitmap is dropped only when the path really changes, which makes
                // BitmapImage reload from the new file on its next read.
                if (!Params.ContainsKey("ImagePath") || Params["ImagePath"] != value)
                {
                    _bitmapImage = null;
                }
                Params["ImagePath"] = value;
                // When the name may be edited, it is taken from the file name without its
                // extension; clearing the path leaves the name unchanged.
                if (IsNameEditable &&
                    !string.IsNullOrEmpty(ImagePath))
                {
                    Name = Path.GetFileNameWithoutExtension(ImagePath);
                }

                NotifyPropertyChanged("ImagePath");
                NotifyPropertyChanged("ImageLabel");
                NotifyPropertyChanged("BitmapImage");
                NotifyPropertyChanged("Background");
                InvalidatePreviewIfIsIndesign();
            }
        }

        public bool IsImageAssetIdGenerated { get; set; }

        /// <summary>
        /// Returns false for start screen image or button files, judged by the file name of
        /// ImagePath, and for URLs under the screen editor theme asset prefix; otherwise true. Both
        /// prefix tests are ordinal and so case-sensitive, and a null or empty URL skips the URL
        /// test.
        /// </summary>
        public bool DoesAssetIdNeedToBeGenerated(string url)
        {
            if (Path.GetFileName(ImagePath).StartsWith(LBEventPreferences.StartScreenImageFileNamePrefix, System.StringComparison.Ordinal) ||
                Path.GetFileName(ImagePath).StartsWith(LBEventPreferences.StartScreenButtonPhotoFileNamePrefix, System.StringComparison.Ordinal))
            {
                return false;
            }

            if (!string.IsNullOrEmpty(url) &&
                url.StartsWith(LBEventPreferences.ScreenEditorThemeAssetUrlPrefix, System.StringComparison.Ordinal))
            {
                return false;
            }

            return true;
        }

        public override bool KeepAspect
        {
            // Stored as bool.ToString text, so only the exact string "True" counts, and a missing
            // key reads as false.
            get => Params.ContainsKey("KeepAspect") && Params["KeepAspect"] == "True";
            set
            {
                // Set the Undo value.
                SaveUndoData(x => x.KeepAspect, value);

                // We must match Height and Width with what the user sees at UI
                KeepExternalAspectRatio = value;
                // Turning the lock on captures the current height-to-width ratio as the one to
                // keep.
                if (KeepExternalAspectRatio)
                {
                    Aspect = (double)Height / Width;
                }

                // Stretch is derived from this flag, so its binding is refreshed too.
                Params["KeepAspect"] = value.ToString();
                NotifyPropertyChanged("KeepAspect");
                NotifyPropertyChanged("Stretch");
                InvalidatePreviewIfIsIndesign();
            }
        }

        /// <summary>
        /// Maps the aspect flag to a WPF stretch mode: Fill distorts the image to the element's
        /// box, Uniform keeps its proportions inside it.
        /// </summary>
        public virtual string Stretch
        {
            get
            {
                if (!KeepAspect)
                    return "Fill";

                return "Uniform";
            }
        }
        public bool IsImageLabelVisible
        {
            get => _isImageLabelVisible;
            set
            {
                _isImageLabelVisible = value;
                NotifyPropertyChanged("IsImageLabelVisible");
            }
        }

        public int ImageNumberLabelScaleX
        {
            get => _imageNumberLabelScaleX;
            set
            {
                _imageNumberLabelScaleX = value;
                NotifyPropertyChanged("ImageNumberLabelScaleX");
            }
        }

        /// <summary>
        /// Shows the photo number only for a placeholder, meaning PhotoNumber is positive and
        /// ImagePath is empty; otherwise the label is blank.
        /// </summary>
        public string ImageLabel
        {
            get
            {
                if (PhotoNumber > 0 &&
                    (string.IsNullOrEmpty(ImagePath) && !File.Exists(ImagePath)))
                {
                    return PhotoNumber.ToString();
                }
                return "";
            }
        }

        /// <summary>
        /// A null brush is returned for "Transparent" rather than a transparent one.
        /// </summary>
        public SolidColorBrush Background
        {
            get
            {
                if (BackGroundColor == "Transparent")
                    return null;

                return new SolidColorBrush((Color)ColorConverter.ConvertFromString(BackGroundColor));
            }
        }

        /// <summary>
        /// Silhouettes cycle every four photos in design mode: 1, 5 and 9 use silhouette 1, while
        /// 4, 8 and 12 use silhouette 4.
        /// </summary>
        public bool IsPhotoPlaceholderSilhouette1Visible
        {
            get => IsIndesign && PhotoNumber > 0 && (PhotoNumber % 4 == 1);
        }

        public bool IsPhotoPlaceholderSilhouette2Visible
        {
            get => IsIndesign && PhotoNumber > 0 && (PhotoNumber % 4 == 2);
        }

        public bool IsPhotoPlaceholderSilhouette3Visible
        {
            get => IsIndesign && PhotoNumber > 0 && (PhotoNumber % 4 == 3);
        }

        public bool IsPhotoPlaceholderSilhouette4Visible
        {
            get => IsIndesign && PhotoNumber > 0 && (PhotoNumber % 4 == 0);
        }

        /// <summary>
        /// An explicit colour wins; without one, a placeholder takes ColorSet[(PhotoNumber - 1) %
        /// 12], so photo 5 gets the fifth entry, and a non-placeholder is "Transparent".
        /// </summary>
        public string BackGroundColor
        {
            get
            {
                if (string.IsNullOrEmpty(_backGroundColor))
                {
                    if (PhotoNumber > 0)
                        return ColorSet[(PhotoNumber - 1) % ColorSet.Count];
                    return "Transparent";
                }
                return _backGroundColor;
            }
            set
            {
                // The value is stored after passing through ColorStrings.ConverToHex, and
                // Background is rebuilt from it.
                _backGroundColor = ColorStrings.ConverToHex(value);
                NotifyPropertyChanged("BackGroundColor");
                NotifyPropertyChanged("Background");
            }
        }

        public int Thickness
        {
            get => GetInt("Thickness");
            set
            {
                // Set the Undo value.
                SaveUndoData(x => x.Thickness, value);
                Params["Thickness"] = value.ToString(CultureInfo.InvariantCulture);
                NotifyPropertyChanged("Thickness");
                NotifyPropertyChanged("MarginForThickness");
            }
        }

        /// <summary>
        /// The negative thickness, so a 5-pixel stroke gives -5.
        /// </summary>
        public int MarginForThickness
        {
            get { return -Thickness; }
        }

        public string StrokeColor
        {
            get => ReturnHexColorValue("StrokeColor");
            set
            {
                // Set the Undo value.
                SaveUndoData(x => x.StrokeColor, value);
                Params["StrokeColor"] = ColorStrings.ConverToHex(value);
                NotifyPropertyChanged("StrokeColor");
            }
        }

        /// <summary>
        /// Set to true by ReInit; NoTransparenClick is its inverse and is notified alongside it.
        /// </summary>
        public bool TransparenClick
        {
            get => _transparenClick;
            set
            {
                _transparenClick = value;
                NotifyPropertyChanged("TransparenClick");
                NotifyPropertyChanged("NoTransparenClick");
            }
        }

        public bool NoTransparenClick
        {
            get => !TransparenClick;
        }

        public virtual bool IsStartScreenColorUsedAsBackground { get => false; }

        public BitmapSource BitmapImage
        {
            get
            {
                // Only load bitmaps if requested and then only buffer the bitmap as long we have to.
                // Should help massively with memory consumption
                if ((File.Exists(ImagePath)) && (_bitmapImage == null))
                {
                    // Loading only happens when the file exists and nothing is cached; if the file
                    // is missing, any existing cache is still returned.
                    LoadBitmap(ImagePath);
                }
                return _bitmapImage;
            }
            set
            {
                _bitmapImage = value;
                NotifyPropertyChanged("BitmapImage");
                InvalidatePreviewIfIsIndesign();
            }
        }

        /// <summary>
        /// Decodes the file at a size suited to the context and stores it through the BitmapImage
        /// setter so bindings and the preview update; any exception is logged and leaves the cache
        /// as it was.
        /// </summary>
        void LoadBitmap(string file)
        {
            try
            {
                BitmapSource image = null;

                // In place INDESIGN we always load a large image that can be quickly resized.
                if (IsIndesign)
                {
                    // Design mode always decodes with a 1920 width limit, so editor resizes can
                    // reuse one image instead of decoding again.
                    int maxWidth = 1920;

                    image = Helpers.Classes.WpfImageUtility.ToBitmapImageWaitForUnlock(file, maxWidth, false);
                }
                else if (this is PhotoElement)
                {
                    image = Helpers.Classes.WpfImageUtility.ToBitmapImageWaitForUnlock(file, 0, true);
                }
                else
                {
                    // Keep image ratio
                    System.Windows.Size size = Helpers.Classes.WpfImageUtility.GetImageSize(file); // should not make performance issue since it is just reading head of file, it won't load the full image
                    // Other elements decode at the element's width only when the file is wider,
                    // e.g. a 300-wide element with a 4000-pixel file is decoded at 300, while a
                    // smaller file is decoded at full size.
                    if (Width < size.Width)
                    {
                        image = Helpers.Classes.WpfImageUtility.ToBitmapImageWaitForUnlock(file, Width, true);
                    }
                    else
                    {
                        image = Helpers.Classes.WpfImageUtility.ToBitmapImageWaitForUnlock(file, 0, true);
                    }
                }

                if (image != null)
                {
                    // Freezing makes the bitmap immutable, so it can be read from threads other
                    // than the one that decoded it.
                    image.Freeze();
                    BitmapImage = image;
                }
                else
                {
                    _bitmapImage = null;
                }
            }
            catch (System.Exception e)
            {
                log.Error("Error load bitmap ", e);
            }
        }

        /// <summary>
        /// Reports a pending property change to the MonitoredUndo change factory, passing the
        /// current value read by reflection and the new one; does nothing without a parent template
        /// or when that parent does not need undo.
        /// </summary>
        public void SaveUndoData(Expression<System.Func<ImageElement, object>> propertyRefExpr, object newval)
        {
            if (Parent == null) return;

            if (Parent.IsUndoServiceRequired)
            {
                var memberName = GetPropertyNameCore(propertyRefExpr.Body);
                // The property name is resolved from the expression body and its present value
                // read by reflection, which is why callers invoke this before storing.
                var val = this.GetType().GetProperty(memberName).GetValue(this, null);
                MonitoredUndo.DefaultChangeFactory.Current.OnChanging(this, memberName, val, newval, "Property changed " + memberName);
            }
        }

        /// <summary>
        /// Clearing the path also drops the cached bitmap in the ImagePath setter, and this change
        /// goes through undo recording like any other path change.
        /// </summary>
        public override void FreeResources()
        {
            ImagePath = string.Empty;
            BitmapImage = null;
        }

        public override LBLayer ConvertToLBLayer()
        {
            LBLayer layer = base.ConvertToLBLayer();
            layer.Name = Name;
            string filename = System.IO.Path.GetFileName(ImagePath);
            // Only a bare file name is written, and only when LBEventPreferences treats it as a
            // local image file; otherwise the layer keeps whatever path the base conversion set.
            if (LBEventPreferences.IsLocalImageFile(filename))
            {
                layer.ImagePath = filename;
            }

            return layer;
        }

        /// <summary>
        /// ReInit runs after the base load so the restored KeepAspect flag also restores the aspect
        /// lock.
        /// </summary>
        public override void LoadFromLayer(LBLayer layer)
        {
            base.LoadFromLayer(layer);
            ReInit();
        }

    }
}
