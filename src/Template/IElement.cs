/*
 * Defines the contract every template element meets: WPF controls for display and editing,
 * position, size bounds and stacking order, state flags, XML save and load, and conversion to and
 * from LBLayer. Two enums beside it list element kinds and user-data fields.
 */
using Helpers.Classes.EventPreferences;
using System.Xml;

namespace dslrBooth.Core.Template
{
    public interface IElement
    {
        public string NodeName { get; set; }

        public string Name { get; set; }
        
        public bool IsIndesign { get; set; }
        public bool IsLocked { get; set; }
        public bool IsCopyToClipboardAllowed { get; }

        public int ZIndex { get; set; }

        public System.Windows.FrameworkElement Control { get; set; }

        public Core.Classes.ITemplate Parent { get; set; }
        public System.Windows.FrameworkElement EditControl { get; set; }

        /// <summary>
        /// Save creates its node from the passed XmlDocument, since an XmlNode can only be inserted
        /// into the document that created it.
        /// </summary>
        public XmlNode Save(XmlDocument doc);
        public void Load(XmlNode node);
        public void LoadFromLayer(LBLayer layer);

        public int Top { get; set; }
        public int Left { get; set; }
        public int MinWidth { get; }
        public int MaxWidth { get; }
        public int MinHeight { get; }
        public int MaxHeight { get; }
        public bool IsThemeColorUsed { get; }
        public bool IsSelected { get; set; }
        public bool IsPreviewUpdatedWithLastEdits { get; set; }
        public bool IsOnScreenTemplate { get; set; }
        public void UpdatePreview();
        public void FreeResources();

        public bool IsVisible { get; set; }
        public bool IsDeletable { get; set; }

        public object? LayoutData { get; set; }

        bool IsShownOnTopOfStartScreenVideo { get; set; }


        /// <summary>
        /// Counterpart to LoadFromLayer, turning the element back into an LBLayer.
        /// </summary>
        LBLayer ConvertToLBLayer();
    }

    public enum TemplateElement
    {
        /// <summary>
        /// None is 0, so it is the default of an unset TemplateElement.
        /// </summary>
        None,
        Image,
        Photo,
        Text,
        ImgeData,
        Line,
        Rectangle,
        Ellipse,
        Star,
        Shape,
        QrCode
        

    }

    public enum UserDataElementEnum
    {
        DateAndTime,
        Filename,
        Answer1,
        Answer2,
        Answer3,
        Answer4,
        Answer5,
        Signature,
        DateOnly,
        SessionNumber
    }
}
