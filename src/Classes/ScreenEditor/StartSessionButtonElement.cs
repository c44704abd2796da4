using System;
using System.Linq.Expressions;
using System.Windows.Media.Imaging;
using dslrBooth.Core.Template;
using Helpers.Classes.EventPreferences;

namespace dslrBooth.Core.Classes.ScreenEditor
{
    /// <summary>
    /// Base of the screen designer's buttons: an image element with a label, a font and either
    /// the built-in default style or its own image. Its fixed name is the button's label unless
    /// a custom text is set. As in the theme layers, BackgroundColor is the label's colour.
    /// </summary>
    public class StartSessionButtonElement : ImageElement
    {
        private BitmapSource _iconPreview;
        private bool _isRenderingIconPreview;

        public StartSessionButtonElement()
        {
            IsNameEditable = false;
            IsDefaultStyleEnabled = true;
            BackgroundColor = "White";
            Width = DefaultWidth;
            Height = DefaultHeight;
        }

        public bool IsDefaultStyleEnabled
        {
            get => Params.ContainsKey("IsDefaultStyleEnabled") && Params["IsDefaultStyleEnabled"] == true.ToString();
            set
            {
                SaveUndoData(x => x.IsDefaultStyleEnabled, value);
                Params["IsDefaultStyleEnabled"] = value.ToString();
                NotifyPropertyChanged("IsDefaultStyleEnabled");
                InvalidatePreviewIfIsIndesign();
            }
        }

        public string DefaultFontFamily => "Segoe UI";

        public string DefaultFontSize => "24";

        public virtual string FontFamily
        {
            get => GetParamOrDefault("FontFamily", DefaultFontFamily);
            set => SetFontParam(x => x.FontFamily, "FontFamily", ReplaceUnavailableFontIfNecessary(value));
        }

        public virtual string FontSize
        {
            get => GetParamOrDefault("FontSize", DefaultFontSize);
            set => SetFontParam(x => x.FontSize, "FontSize", value);
        }

        public virtual string FontStyle
        {
            get => GetParamOrDefault("FontStyle", "Normal");
            set => SetFontParam(x => x.FontStyle, "FontStyle", value);
        }

        /// <summary>
        /// The text written on the button; it is also the theme layer's text.
        /// </summary>
        public string CustomText
        {
            get => GetParamOrDefault("CustomText", string.Empty);
            set
            {
                SaveUndoData(x => x.CustomText, value);
                Params["CustomText"] = value;
                NotifyPropertyChanged("CustomText");
                NotifyPropertyChanged("LabelText");
                InvalidatePreviewIfIsIndesign();
            }
        }

        public virtual string LabelText
        {
            get => string.IsNullOrEmpty(CustomText) ? Name : CustomText;
            set
            {
                CustomText = value;
                NotifyPropertyChanged("LabelText");
            }
        }

        /// <summary>
        /// Width of the icon preview; the height is always the element's height.
        /// </summary>
        public virtual int IconPreviewElementWidth => Width;

        /// <summary>
        /// The button drawn at IconPreviewElementWidth, for the designer's lists of buttons.
        /// </summary>
        public BitmapSource IconPreview
        {
            get => _iconPreview;
            set
            {
                _iconPreview = value;
                NotifyPropertyChanged("IconPreview");
            }
        }

        /// <summary>
        /// Back to the default style, size and font, without an own image.
        /// </summary>
        public virtual void ResetToDefault()
        {
            IsDefaultStyleEnabled = true;
            Width = DefaultWidth;
            Height = DefaultHeight;
            FontFamily = DefaultFontFamily;
            FontSize = DefaultFontSize;
            ImagePath = string.Empty;
            IsPreviewUpdatedWithLastEdits = false;

            UpdateIconPreview();
        }

        /// <summary>
        /// Renders the element's view into IconPreview through the element preview of
        /// UpdatePreview, with the preview copy's width set to IconPreviewElementWidth. Preview
        /// keeps its own image.
        /// </summary>
        public void UpdateIconPreview()
        {
            var preview = Preview;
            var isPreviewUpdatedWithLastEdits = IsPreviewUpdatedWithLastEdits;
            Preview = null;
            _isRenderingIconPreview = true;
            try
            {
                UpdatePreview();
                IconPreview = Preview;
            }
            finally
            {
                _isRenderingIconPreview = false;
                Preview = preview;
                IsPreviewUpdatedWithLastEdits = isPreviewUpdatedWithLastEdits;
            }
        }

        public override void SetValuesBeforeUpdatePreview(BaseElement elementForPreview)
        {
            base.SetValuesBeforeUpdatePreview(elementForPreview);
            if (_isRenderingIconPreview)
            {
                elementForPreview.Width = IconPreviewElementWidth;
            }
        }

        public override LBLayer ConvertToLBLayer()
        {
            var layer = base.ConvertToLBLayer();
            layer.Text = LabelText;
            layer.FontColor = LBEventPreferences.ConvertARGBColorToRGB(BackgroundColor);
            layer.FontStyle = FontFamily;
            layer.FontSize = FontSize;
            return layer;
        }

        /// <summary>
        /// Counterpart of ConvertToLBLayer. A layer image that is no local image file (the
        /// built-in icon names) means the default style.
        /// </summary>
        public override void LoadFromLayer(LBLayer layer)
        {
            base.LoadFromLayer(layer);
            CustomText = layer.Text;
            if (!string.IsNullOrEmpty(layer.FontColor))
            {
                BackgroundColor = LBEventPreferences.ConvertRGBColorToARGB(layer.FontColor);
            }
            if (!string.IsNullOrEmpty(layer.FontStyle))
            {
                FontFamily = layer.FontStyle;
            }
            if (!string.IsNullOrEmpty(layer.FontSize))
            {
                FontSize = layer.FontSize;
            }
            IsDefaultStyleEnabled = !LBEventPreferences.IsLocalImageFile(layer.ImagePath);
            ImagePath = IsDefaultStyleEnabled ? string.Empty : LBEventPreferences.GetEventAssetIdFromUri(layer.ImagePath);
        }

        public void SaveUndoData(Expression<Func<StartSessionButtonElement, object>> propertyRefExpr, object newval)
        {
            // Without a parent, no undo entry is made, but the property still changes.
            if (Parent == null) return;

            if (Parent.IsUndoServiceRequired)
            {
                var memberName = GetPropertyNameCore(propertyRefExpr.Body);
                var val = GetType().GetProperty(memberName).GetValue(this, null);
                MonitoredUndo.DefaultChangeFactory.Current.OnChanging(this, memberName, val, newval, "Property changed " + memberName);
            }
        }

        private string GetParamOrDefault(string key, string defaultValue)
        {
            return Params.ContainsKey(key) && !string.IsNullOrEmpty(Params[key]) ? Params[key] : defaultValue;
        }

        private void SetFontParam(Expression<Func<StartSessionButtonElement, object>> propertyRefExpr, string key, string value)
        {
            SaveUndoData(propertyRefExpr, value);
            Params[key] = value;
            NotifyPropertyChanged(key);
            InvalidatePreviewIfIsIndesign();
        }
    }
}
