using System;
using Helpers.Classes.EventPreferences;

namespace dslrBooth.Core.Template
{
    /// <summary>
    /// A text filled in from the session (date, file name, answers, signature...). In the
    /// layout it shows the name of its kind, which is also how a theme layer carries the kind.
    /// </summary>
    public class UserDataElement : TextElement
    {
        public UserDataElement()
        {
            NodeName = NodeNameForUserDataElement;
            Name = NodeNameForUserDataElement;
            DataElementEnum = UserDataElementEnum.DateAndTime;
            FontColor = ColorStrings.Black;
        }

        public UserDataElementEnum DataElementEnum
        {
            get => Enum.TryParse(Text, out UserDataElementEnum kind) ? kind : UserDataElementEnum.DateAndTime;
            set
            {
                Text = value.ToString();
                NotifyPropertyChanged(nameof(DataElementEnum));
            }
        }

        /// <summary>
        /// The session fills the text in, so the user does not edit it.
        /// </summary>
        public override bool EditEnabled => false;

        public string FontColor
        {
            get => ReturnHexColorValue(nameof(FontColor));
            set
            {
                RecordUndo(nameof(FontColor), FontColor, ColorStrings.ConverToHex(value));
                Params[nameof(FontColor)] = ColorStrings.ConverToHex(value);
                NotifyPropertyChanged(nameof(FontColor));
                InvalidatePreviewIfIsIndesign();
            }
        }

        public override LBLayer ConvertToLBLayer()
        {
            var layer = base.ConvertToLBLayer();
            layer.FontColor = LBEventPreferences.ConvertARGBColorToRGB(FontColor);
            return layer;
        }

        public override void LoadFromLayer(LBLayer layer)
        {
            base.LoadFromLayer(layer);
            if (layer.FontColor != null)
                FontColor = LBEventPreferences.ConvertRGBColorToARGB(layer.FontColor);
        }
    }
}
