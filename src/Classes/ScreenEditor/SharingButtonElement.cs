/*
 * The base for sharing-screen buttons. It keeps font family, size and style in the Params
 * dictionary under sharing-specific keys, and falls back to Settings values when a key is missing
 * or empty. Each setter stores the value, raises change notifications and invalidates the designer
 * preview, so bindings and the preview stay in step. ResetToDefault restores the default style, a
 * fixed height and a width that depends on whether sharing labels are shown, then rebuilds the
 * icon preview.
 */
using System;
using System.Globalization;
using System.Linq.Expressions;
using Helpers.Classes;
using Helpers.Classes.EventPreferences;
using dslrBooth.Core.Template;

namespace dslrBooth.Core.Classes.ScreenEditor
{
    public class SharingButtonElement : StartSessionButtonElement
    {
        #region constants

        private const string SharingFontFamilyKey = "SharingFontFamily";
        private const string SharingFontSizeKey = "SharingFontSize";
        private const string SharingFontStyleKey = "SharingFontStyle";
        public const int SharingButtonsHeight = 117;
        public const int SharingButtonsWithoutTextWidth = 117;
        public const int SharingButtonsWithTextWidth = 400;

        #endregion

        #region properties 

        public override int IconPreviewElementWidth
        {
            get
            {
                // With the default style the icon preview is square, so its width follows Height.
                // Otherwise it uses Width. For a 400 by 117 button this gives 117 with the default
                // style and 400 without it.
                if (IsDefaultStyleEnabled)
                {
                    return Height;
                }

                return Width;
            }
        }

        public override string FontFamily
        {
            get
            {
                // A missing key and an empty string both count as unset. Storing an empty value
                // therefore makes the getter return the Settings default again.
                if (!Params.ContainsKey(SharingFontFamilyKey) || string.IsNullOrEmpty(Params[SharingFontFamilyKey]))
                {
                    return Settings.Instance.SharingButtonsFontFamily;
                }

                return Params[SharingFontFamilyKey];
            }
            set
            {
                // The font name passes through ReplaceUnavailableFontIfNecessary first, so both
                // SaveUndoData and Params receive the replaced name rather than the raw input.
                var cleanValue = BaseElement.ReplaceUnavailableFontIfNecessary(value);
                SaveUndoData(x => x.FontFamily, cleanValue);
                Params[SharingFontFamilyKey] = cleanValue;
                NotifyPropertyChanged("FontFamily");
                InvalidatePreviewIfIsIndesign();
            }
        }

        public override string FontSize
        {
            get
            {
                if (!Params.ContainsKey(SharingFontSizeKey) || string.IsNullOrEmpty(Params[SharingFontSizeKey]))
                {
                    return Settings.Instance.SharingButtonsFontSize.ToString(CultureInfo.InvariantCulture);
                }

                return Params[SharingFontSizeKey];
            }
            set
            {
                SaveUndoData(x => x.FontSize, value);
                Params[SharingFontSizeKey] = value;
                NotifyPropertyChanged("FontSize");
                // FontSizeAsDouble is computed from FontSize, so it needs its own notification
                // before bindings to it will refresh.
                NotifyPropertyChanged("FontSizeAsDouble");
                InvalidatePreviewIfIsIndesign();
            }
        }

        public double FontSizeAsDouble
        {
            get
            {
                // A FontSize string that does not parse under the invariant culture, such as
                // "large", gives 25 instead of throwing.
                try
                {
                    return double.Parse(FontSize, CultureInfo.InvariantCulture);
                }
                catch (Exception )
                {
                    return 25d;
                }


            }
            set => FontSize = value.ToString(CultureInfo.InvariantCulture);
        }

        public override string FontStyle
        {
            get
            {
                if (!Params.ContainsKey(SharingFontStyleKey) || string.IsNullOrEmpty(Params[SharingFontStyleKey]))
                {
                    return Settings.Instance.SharingButtonsFontStyle;
                }

                return Params[SharingFontStyleKey];
            }
            set
            {
                SaveUndoData(x => x.FontStyle, value);
                Params[SharingFontStyleKey] = value;
                NotifyPropertyChanged("FontStyle");
                InvalidatePreviewIfIsIndesign();
            }
        }

        #endregion

        /// <summary>
        /// resets this object back to its default settings
        /// </summary>
        public override void ResetToDefault()
        {
            IsDefaultStyleEnabled = true;
            // The height is always 117. The width is 400 when labels are shown and 117 when they
            // are not, so the button is square only when it shows the icon alone.
            Height = SharingButtonsHeight;

            if (Settings.Instance.SharingShowLabels)
            {
                Width = SharingButtonsWithTextWidth;
            }
            else
            {
                Width = SharingButtonsWithoutTextWidth;
            }

            KeepAspect = true;
            FontFamily = DefaultFontFamily;
            FontSize = DefaultFontSize;
            ImagePath = string.Empty;
            IsPreviewUpdatedWithLastEdits = false;

            UpdateIconPreview();
        }
    }
}
