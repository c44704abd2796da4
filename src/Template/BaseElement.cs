using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Xml;
using ColorPicker;
using ColorPickerControls.Pickers;
using dslrBooth.Core.Classes;
using dslrBooth.Localization.Classes;
using Helpers.Classes;
using Helpers.Classes.EventPreferences;
using MonitoredUndo;

namespace dslrBooth.Core.Template;

/// <summary>
/// All persisted state lives in Params as strings; the typed properties read and write those
/// entries, which Save, Load and CopyTo move as a whole.
/// </summary>
public class BaseElement : BaseClass, IElement, ISupportsUndo

/// <summary>
/// Base class for all elements that can be used on templates,
/// This class manages the visibility, position, scale and shadow effect of an element on a template. 
/// </summary>
{
    public const string NodeNameForBrowseButton = "BrowseButton";
    public const string NodeNameForGuestQRCode = "GuestQRCode";
    public const string NodeNameForImage = "Image";
    public const string NodeNameForSharingBackButton = "SharingBackButton";
    public const string NodeNameForSharingDoneButton = "SharingDoneButton";
    public const string NodeNameForSharingEmailButton = "SharingEmailButton";
    public const string NodeNameForSharingPhotos = "SharingPhotos";
    public const string NodeNameForSharingOriginals = "SharingOriginals";
    public const string NodeNameForSharingPrintButton = "SharingPrintButton";
    public const string NodeNameForSharingQRCode = "SharingQRCode";
    public const string NodeNameForSharingRetakeButton = "SharingRetakeButton";
    public const string NodeNameForSharingScanQRButton = "SharingScanQRButton";
    public const string NodeNameForSharingSMSButton = "SharingSMSButton";
    public const string NodeNameForSharingWhatsAppButton = "SharingWhatsAppButton";
    public const string NodeNameForSharingTwitterButton = "SharingTwitterButton";
    public const string NodeNameForSharingFinalPhotoVideo = "SharingFinalPhotoVideo";
    public const string NodeNameForStartBoomerangSessionButton = "StartBoomerangSessionButton";
    public const string NodeNameForStartGIFSessionButton = "StartGIFSessionButton";
    public const string NodeNameForStartPrintSessionButton = "StartPrintSessionButton";
    public const string NodeNameForStartVideoSessionButton = "StartVideoSessionButton";
    public const string NodeNameForStartLiveView = "StartLiveView";
    public const string NodeNameForUnlockButton = "UnlockButton";
    public const string NodeNameForEllipse = "Ellipse";
    public const string NodeNameForLine = "Line";
    public const string NodeNameForPhoto = "Photo";
    public const string NodeNameForQrCode = "QrCode";
    public const string NodeNameForRectangle = "Rectangle";
    public const string NodeNameForStar = "Star";
    public const string NodeNameForText = "Text";
    public const string NodeNameForUserDataElement = "UserDataElement";
    public const string NodeNameForScanToPayQRCode = "ScanToPayQRCode";
    public const string NodeNameForBackgroundImage = "BackgroundImage";
    private bool _isVisible;
    private bool _isNameEditable;
    private bool _isDeletable;
    private bool _isIndesign;
    private bool _isKeepAspectVisible;
    private bool _isSelected;
    private bool _isLocked;
    private bool _dragInProgress;
    private bool _isOnScreenTemplate;
    private bool _isShownOnTopOfStartScreenVideo;
    private bool _isEyeDropperActivated;

    /// <summary>
    /// Node anme in template config file
    /// </summary>
    public string NodeName { get; set; }

    public string Name
    {
        // Indexes Params directly, so a missing "Name" key throws; the constructor always creates
        // it.
        get => Params["Name"];
        set
        {
            // Must run before Params changes, because SaveUndoData reads the old value back
            // through the property getter.
            SaveUndoData(x => x.Name, value);
            Params["Name"] = value;
            NotifyPropertyChanged("Name");
        }
    }

    public bool ArePaymentsSuccessfullyConfiguredAndEnabled =>
        Settings.Instance.Payments.ArePaymentsSuccessfullyConfigured &&
        Settings.Instance.Payments.ArePaymentsEnabled;

    public bool NotArePaymentsSuccessfullyConfiguredAndEnabled => !ArePaymentsSuccessfullyConfiguredAndEnabled;

    /// <summary>
    ///     This property is set to true from controls that are used in the template editor.
    ///     Controls that are not used in the template editor should ignore that property
    ///     and just regenerate always.
    /// </summary>
    public bool IsPreviewUpdatedWithLastEdits { get; set; }

    public void InvalidatePreviewIfIsIndesign()
    {
        if (IsIndesign) IsPreviewUpdatedWithLastEdits = false;
    }

    public string BackgroundColor
    {
        // A missing key reads as transparent without being stored; a present one is rewritten in
        // normalized hex form by the read itself.
        get => ReturnHexColorValue(nameof(BackgroundColor));
        set
        {
            SaveUndoData(x => x.BackgroundColor, value);
            // Stored as #AARRGGBB; text that cannot be parsed is stored as opaque white.
            Params["BackgroundColor"] = ColorStrings.ConverToHex(value);
            NotifyPropertyChanged(nameof(BackgroundColor));
            InvalidatePreviewIfIsIndesign();
        }
    }

    public bool IsVisible
    {
        get
        {
            // Only the exact text "True" (as written by bool.ToString) counts; a missing key or
            // any other text reads as hidden.
            if (Params.ContainsKey("IsVisible")) return Params["IsVisible"] == true.ToString();

            return false;
        }
        set
        {
            SaveUndoData(x => x.IsVisible, value);
            Params["IsVisible"] = value.ToString();
            _isVisible = value;
            NotifyPropertyChanged("IsVisible");
        }
    }

    /// <summary>
    ///     Allows editing the element name --> default is true, except for specific element types.
    /// </summary>
    public bool IsNameEditable
    {
        get => _isNameEditable;
        set
        {
            _isNameEditable = value;
            NotifyPropertyChanged("IsNameEditable");
        }
    }

    public bool IsDeletable
    {
        get => _isDeletable;
        set
        {
            _isDeletable = value;
            NotifyPropertyChanged("IsDeletable");
        }
    }

    public virtual bool IsIndesign
    {
        get => _isIndesign;
        set
        {
            _isIndesign = value;
            NotifyPropertyChanged("IsIndesign");
            NotifyPropertyChanged("NotIsIndesign");
        }
    }

    public bool IsKeepAspectVisible
    {
        get => _isKeepAspectVisible;
        set
        {
            _isKeepAspectVisible = value;
            NotifyPropertyChanged("IsKeepAspectVisible");
        }
    }

    public bool NotIsIndesign => !IsIndesign;

    /// <summary>
    ///     Is element selected
    /// </summary>
    public virtual bool IsSelected
    {
        get => _isSelected;
        set
        {
            _isSelected = value;
            NotifyPropertyChanged("IsSelected");
        }
    }

    public bool IsLocked
    {
        // Not recorded for undo and does not invalidate the preview.
        get => Params.ContainsKey("IsLocked") && Params["IsLocked"] == "True";
        set
        {
            Params["IsLocked"] = value.ToString();
            NotifyPropertyChanged("IsLocked");
        }
    }

    /// <summary>
    /// Locations and size of an element are fixed --> default is false
    /// </summary>
    public virtual bool AreLocationAndSizeFixed => false;

    /// <summary>
    /// Indicates if the value in the current ClipboardControl element should be copied to the clipboard if this element is set as the InputElement on element binding (= ClipboardControl.InputElement property is not Null).
    /// </summary>
    public virtual bool IsCopyToClipboardAllowed => false;

    /// <summary>
    /// The onscreen template for which this element property view is used
    /// </summary>
    public bool IsOnScreenTemplate
    {
        get => _isOnScreenTemplate;
        set
        {
            _isOnScreenTemplate = value;
            NotifyPropertyChanged(nameof(IsOnScreenTemplate));
        }
    }

    public bool IsShownOnTopOfStartScreenVideo
    {
        get => _isShownOnTopOfStartScreenVideo;
        set
        {
            _isShownOnTopOfStartScreenVideo = value;
            NotifyPropertyChanged(nameof(IsShownOnTopOfStartScreenVideo));
        }
    }

    /// <summary>
    ///     Free any unmanaged resources (in base class only a placeholder)
    /// </summary>
    public virtual void FreeResources()
    {
    }

    /// <summary>
    ///     Copy this element
    /// </summary>
    /// <param name="element">Distination element</param>
    public void CopyTo(BaseElement element)
    {
        // Cleared first so keys that the source lacks do not survive, and so Add never meets a
        // duplicate key. This bypasses the setters: no undo entries and no change notifications.
        element.Params.Clear();

        foreach (var s in Params) element.Params.Add(s.Key, s.Value);
    }

    /// <summary>
    ///     Return the bounding rect of the element in relation to the main window.
    /// </summary>
    public Rect TransformedBounds => Control
        .TransformToVisual(Application.Current.MainWindow)
        .TransformBounds(new Rect(0.0, 0.0, Control.ActualWidth, Control.ActualHeight));

    /// <summary>
    /// If true, the element will have a margin to show all of his contents (smaller than it's actual size)
    /// </summary>
    public bool AllowOverFlow { get; set; }

    /// <summary>
    /// The object visualization
    /// </summary>
    public virtual FrameworkElement Control { get; set; }

    public virtual FrameworkElement EditControl { get; set; }

    /// <summary>
    /// Element Parameter
    /// </summary>
    public Dictionary<string, string> Params { get; set; }

    /// <summary>
    /// Element Top Position
    /// </summary>
    public int Top
    {
        // GetInt yields 0 for a missing or non-integer entry.
        get => GetInt("Top");
        set
        {
            SaveUndoData(x => x.Top, value);
            // Invariant culture keeps the saved text identical on every system locale.
            Params["Top"] = value.ToString(CultureInfo.InvariantCulture);
            NotifyPropertyChanged("Top");
        }
    }

    /// <summary>
    /// Element Left Position
    /// </summary>
    public int Left
    {
        get => GetInt("Left");
        set
        {
            SaveUndoData(x => x.Left, value);
            Params["Left"] = value.ToString(CultureInfo.InvariantCulture);
            NotifyPropertyChanged("Left");
        }
    }

    /// <summary>
    /// Used only while editing to prevent the change notification from changing the aspect ratio
    /// before the full change is applied.
    /// </summary>
    public virtual int HeightEdit
    {
        get => Height;
        set
        {
            // Out-of-range values are dropped, not clamped; a bound of 0 disables that check.
            if (MaxHeight > 0 && value > MaxHeight) return;
            if (MinHeight > 0 && value < MinHeight) return;

            var height = value;
            // Limited to the space below Top, e.g. parent height 1000 and Top 800 allow at most
            // 200.
            if (Parent != null) height = Math.Min(height, Parent.Height - Top);

            // Aspect is height divided by width. Example: Aspect 0.5 and height 100 give width
            // 200; with parent width 1000 and Left 900, width drops to 100 and height becomes
            // round(100 * 0.5) = 50.
            if (KeepExternalAspectRatio && Aspect != 0)
            {
                var width = (int)Math.Round(height * (1.0 / Aspect));
                if (Parent != null && width > Parent.Width - Left)
                {
                    width = Parent.Width - Left;

                    height = (int)Math.Round(width * Aspect);
                }

                // Width is written before Height, and each setter records its own undo entry.
                Width = width;
            }

            Height = height;
            NotifyPropertyChanged("HeightEdit");
            NotifyPropertyChanged("Height");
        }
    }

    /// <summary>
    /// Element Height
    /// </summary>
    public virtual int Height
    {
        get => GetInt("Height");
        set
        {
            SaveUndoData(x => x.Height, value);
            Params["Height"] = value.ToString(CultureInfo.InvariantCulture);
            NotifyPropertyChanged("Height");
            NotifyPropertyChanged("HeightDividedBy2");
            NotifyPropertyChanged("HeightEdit");
            NotifyPropertyChanged("RenderedHeight");
            InvalidatePreviewIfIsIndesign();
        }
    }

    /// <summary>
    /// Height that this element is actually occupying. This might be smaller than the actual height, when
    /// using properties like strecth to keep aspect ratio.
    /// </summary>
    public virtual int RenderedHeight => Height;

    public int HeightDividedBy2 => Height / 2;

    /// <summary>
    /// Used only while editing to prevent the change notification from changing the aspect ratio
    /// before the full change is applied.
    /// </summary>
    public virtual int WidthEdit
    {
        get => Width;
        set
        {
            if (MaxWidth > 0 && value > MaxWidth) return;
            if (MinWidth > 0 && value < MinWidth) return;

            var width = value;
            // Limited to the space right of Left, e.g. parent width 1000 and Left 700 allow at
            // most 300.
            if (Parent != null) width = Math.Min(width, Parent.Width - Left);

            if (KeepExternalAspectRatio && Aspect != 0)
            {
                // Example: Aspect 0.5 and width 300 give height 150; if only 100 remain below Top,
                // height becomes 100 and width round(100 / 0.5) = 200.
                var height = (int)Math.Round(width * Aspect);
                if (Parent != null && height > Parent.Height - Top)
                {
                    height = Parent.Height - Top;

                    width = (int)Math.Round(height * (1.0 / Aspect));
                }

                Height = height;
            }

            Width = width;
            NotifyPropertyChanged("WidthEdit");
            NotifyPropertyChanged("Width");
        }
    }

    /// <summary>
    /// Element opacity
    /// </summary>
    public int Opacity
    {
        get => GetInt("Opacity");
        set
        {
            // Percentage, not clamped to 0..100, and not recorded for undo.
            Params["Opacity"] = value.ToString(CultureInfo.InvariantCulture);
            NotifyPropertyChanged("Opacity");
            NotifyPropertyChanged("OpacityValue");
            InvalidatePreviewIfIsIndesign();
        }
    }

    /// <summary>
    /// Maps the 0..100 percentage to WPF's 0..1 range, e.g. 75 becomes 0.75.
    /// </summary>
    public virtual double OpacityValue => Opacity / 100.0;

    /// <summary>
    /// Element Width
    /// </summary>
    public virtual int Width
    {
        get => GetInt("Width");
        set
        {
            SaveUndoData(x => x.Width, value);
            Params["Width"] = value.ToString(CultureInfo.InvariantCulture);
            NotifyPropertyChanged("Width");
            NotifyPropertyChanged("WidthEdit");
            InvalidatePreviewIfIsIndesign();
        }
    }

    public int Rotation
    {
        get => GetInt("Rotation");
        set
        {
            var rota = value;
            // Wraps only once: 370 becomes 10 and -400 becomes -40, but 725 stays 365. Inputs from
            // -719 to 719 end up between -359 and 359. Undo records the wrapped value.
            if (rota >= 360) rota -= 360;

            if (rota <= -360) rota += 360;

            SaveUndoData(x => x.Rotation, rota);
            Params["Rotation"] = rota.ToString(CultureInfo.InvariantCulture);
            NotifyPropertyChanged("Rotation");
        }
    }

    public int ZIndex
    {
        get => GetInt("ZIndex");
        set
        {
            SaveUndoData(x => x.ZIndex, value);
            Params["ZIndex"] = value.ToString(CultureInfo.InvariantCulture);
            NotifyPropertyChanged("ZIndex");

            // Lets listeners on the template see the ordering change as well.
            if (Parent != null) Parent.NotifyPropertyChanged("ZIndex");
        }
    }

    public ITemplate Parent { get; set; }

    /// <summary>
    /// If true, the element will keep it's aspect ratio in any situation.
    /// </summary>
    public bool KeepExternalAspectRatio { get; set; }

    /// <summary>
    /// The aspect ratio we are keeping in the external aspect property: KeepExternalAspectRatio
    /// If KeepAspect is true (the actual element property), you can always change one
    /// dimension only (width or height)
    /// </summary>
    public double Aspect { get; set; }

    /// <summary>
    /// Keep element aspect
    /// </summary>
    public virtual bool KeepAspect { get; set; }

    public virtual bool IsRotationVisible => true;

    public virtual bool IsBaseElementEditControlVisible => true;

    /// <summary>
    /// Minimum width of the element. 0 means NO minimum.
    /// </summary>
    public virtual int MinWidth => 0;

    /// <summary>
    /// Initial width of the element
    /// </summary>
    public virtual int DefaultWidth => 200;

    public virtual int DefaultHeight => 200;

    /// <summary>
    /// Maximum width of the element. 0 means NO maximum.
    /// </summary>
    public virtual int MaxWidth => 0;

    public virtual int MinHeight => 0;

    /// <summary>
    /// Maximum height of the element. 0 means NO maximum.
    /// </summary>
    public virtual int MaxHeight => 0;

    ///<summary>
    ///Indicates if the element has an EyeDropper button in its edit panel that allows to pick a color from this or from another object on boarder.
    ///</summary>
    public bool IsEyeDropperSupported { get; set; }

    ///<summary>
    ///Indicates if the internal element generator eventhandler is added to the property change event of the element
    ///</summary>
    public bool IsPropertyChangedEventHandledAdded { get; set; }

    /// <summary>
    /// The instance of the ColorPickerButton control in the element edit panel
    /// This property is only populated if IsEyeDropperSupported = true
    /// This is implemented as object to avoid a dependency to the ColorPickerControls library.
    /// </summary>
    public object EyeDropperColorPicker { get; set; }

    public bool IsEyeDropperActivated
    {
        get => _isEyeDropperActivated;
        set
        {
            _isEyeDropperActivated = value;
            NotifyPropertyChanged("IsEyeDropperActivated");
        }
    }

    public virtual bool IsThemeColorUsed => false;

    //Only needed if you want to save changes in layout
    private object _layoutData;

    public object LayoutData
    {
        get => _layoutData;
        set
        {
            _layoutData = value;
            NotifyPropertyChanged("LayoutData");
        }
    }

    #region Constructor

    /// <summary>
    /// Params must exist before any setter runs. Parent is still null here, so none of these
    /// assignments record undo entries.
    /// </summary>
    public BaseElement()
    {
        Params = new Dictionary<string, string>();
        Name = "";
        IsNameEditable = true;
        IsVisible = true;

        Opacity = 100;

        //Default shadow settings

        ShadowEnabled = false;
        // Stored as "#FF000000" through ColorStrings.
        ShadowColor = "Black";
        ShadowDepth = 10;
        ShadowRadius = 20;
        ShadowDirection = -45;

        IsEyeDropperSupported = false;
        IsPropertyChangedEventHandledAdded = false;
        IsDeletable = true;

        IsKeepAspectVisible = true;
    }

    #endregion Constructor

    #region Save and Load

    /// <summary>
    /// Saves the element to memory
    /// </summary>
    /// <param name="doc">XmlDocument</param>
    public virtual XmlNode Save(XmlDocument doc)
    {
        // Each Params entry becomes an attribute; a key that is not a valid XML name makes
        // CreateAttribute throw.
        var node = doc.CreateElement(NodeName);

        foreach (var s in Params) node.Attributes.Append(CreateAttribute(doc, s.Key, s.Value));

        return node;
    }

    /// <summary>
    /// Laods an element from config file node
    /// </summary>
    /// <param name="node">XmlNode</param>
    public virtual void Load(XmlNode node)
    {
        if (node.Attributes != null)
        {
            // Merges into the existing Params: keys absent from the node keep their constructor
            // defaults.
            foreach (XmlAttribute attribute in node.Attributes)
                Params[attribute.Name] = attribute.Value;

            // A node without IsVisible loads as visible, unlike the getter's false for a missing
            // key.
            if (!Params.ContainsKey("IsVisible")) Params["IsVisible"] = true.ToString();
        }

        // Runs after the parameters are in place so subclasses derive state from the loaded
        // values.
        ReInit();
    }

    public virtual void LoadFromLayer(LBLayer layer)
    {
        // int.Parse uses the current culture and throws on non-integer text. Size is set before
        // KeepAspect so an aspect captured from Height and Width uses the loaded size.
        Left = int.Parse(layer.LeftX);
        Top = int.Parse(layer.TopY);
        Name = layer.Name;
        ZIndex = int.Parse(layer.OrderIndex);
        Rotation = int.Parse(layer.Rotation);
        Width = int.Parse(layer.Width);
        Height = int.Parse(layer.Height);
        KeepAspect = layer.KeepAspect;

        //shadow setup
        ShadowEnabled = layer.IsDropShadowEnabled;
        ShadowColor = LBEventPreferences.ConvertRGBColorToARGB(layer.ShadowColor);

        ShadowDirection = (int)layer.ShadowAngle;
        ShadowDepth = (int)layer.ShadowDistance;
        ShadowRadius = (int)layer.ShadowSpread;
        // A layer without opacity loads fully opaque.
        Opacity = layer.Opacity.GetValueOrDefault(100);
        ReInit();
    }

    public static XmlAttribute CreateAttribute(XmlDocument doc, string name, string val)
    {
        var att = doc.CreateAttribute(name);
        att.Value = val;
        return att;
    }

    public void RefreshValues()
    {
        NotifyPropertyChanged("Width");
        NotifyPropertyChanged("WidthEdit");
        NotifyPropertyChanged("Height");
        NotifyPropertyChanged("HeightEdit");
        NotifyPropertyChanged("Top");
        NotifyPropertyChanged("Left");
    }

    public virtual void ReInit()
    {
    }

    /// <summary>
    /// Gets an integer from the parameters
    /// </summary>
    /// <param name="s">name of the parameter</param>
    /// <returns>Parameters value</returns>
    protected int GetInt(string s)
    {
        // TryParse uses the current culture; missing or unparsable text leaves 0.
        var i = 0;
        if (Params.ContainsKey(s)) int.TryParse(Params[s], out i);
        return i;
    }

    #endregion

    #region Undo Service

    public virtual void SaveUndoData(Expression<Func<BaseElement, object>> propertyRefExpr, object newval)
    {
        // Without a parent nothing is recorded, which covers construction and preview clones.
        if (Parent == null) return;

        if (Parent.IsUndoServiceRequired)
        {
            var propName = GetPropertyNameCore(propertyRefExpr.Body);
            // Reflection on the runtime type, so overridden properties report their own current
            // value.
            var oldvalue = GetType().GetProperty(propName).GetValue(this, null);

            // Boxed values compare by value; an unchanged value produces no undo entry.
            if (!oldvalue.Equals(newval))
                DefaultChangeFactory.Current.OnChanging(this, propName, oldvalue, newval, "Property changed " + propName);
        }
    }

    protected string GetPropertyNameCore(System.Linq.Expressions.Expression propertyRefExpr)
    {
        if (propertyRefExpr == null) throw new ArgumentNullException("propertyRefExpr", "propertyRefExpr is null.");

        // Lambdas returning value-type properties as object are wrapped in a Convert node, e.g. x
        // => x.Top, so the member is unwrapped here.
        var memberExpr = propertyRefExpr as MemberExpression;
        if (memberExpr == null)
        {
            var unaryExpr = propertyRefExpr as UnaryExpression;
            if (unaryExpr != null && unaryExpr.NodeType == ExpressionType.Convert)
                memberExpr = unaryExpr.Operand as MemberExpression;
        }

        if (memberExpr != null && memberExpr.Member.MemberType == MemberTypes.Property) return memberExpr.Member.Name;

        throw new ArgumentException("No property reference expression was found.", "propertyRefExpr");
    }

    public object GetUndoRoot() => Parent;

    #endregion

    #region Shadow

    public bool ShadowEnabled
    {
        // Throws if the key is missing; the constructor always sets it.
        get => Params["ShadowEnabled"] == "True";
        set
        {
            SaveUndoData(x => x.ShadowEnabled, value);
            Params["ShadowEnabled"] = value.ToString();
            NotifyPropertyChanged("ShadowEnabled");
            NotifyPropertyChanged("ShadowOpacity");
            InvalidatePreviewIfIsIndesign();
        }
    }

    public int ShadowOpacity
    {
        get
        {
            // The shadow is hidden during a drag whatever ShadowEnabled says; the 0 or 1 is used
            // as an opacity.
            if (DragInProgress) return 0;
            return ShadowEnabled ? 1 : 0;
        }
    }

    public virtual bool DragInProgress
    {
        get => _dragInProgress;
        set
        {
            _dragInProgress = value;
            NotifyPropertyChanged("DragInProgress");
            NotifyPropertyChanged("ShadowOpacity");
        }
    }

    public string ShadowColor
    {
        get => ReturnHexColorValue("ShadowColor");
        set
        {
            SaveUndoData(x => x.ShadowColor, value);
            Params["ShadowColor"] = ColorStrings.ConverToHex(value);
            NotifyPropertyChanged("ShadowColor");
            InvalidatePreviewIfIsIndesign();
        }
    }

    public int ShadowDepth
    {
        get => GetInt("ShadowDepth");
        set
        {
            SaveUndoData(x => x.ShadowDepth, value);
            Params["ShadowDepth"] = value.ToString(CultureInfo.InvariantCulture);
            NotifyPropertyChanged("ShadowDepth");
            InvalidatePreviewIfIsIndesign();
        }
    }

    public int ShadowRadius
    {
        get => GetInt("ShadowRadius");
        set
        {
            SaveUndoData(x => x.ShadowRadius, value);
            Params["ShadowRadius"] = value.ToString(CultureInfo.InvariantCulture);
            NotifyPropertyChanged("ShadowRadius");
            InvalidatePreviewIfIsIndesign();
        }
    }

    public int ShadowDirection
    {
        get => GetInt("ShadowDirection");
        set
        {
            SaveUndoData(x => x.ShadowDirection, value);
            Params["ShadowDirection"] = value.ToString(CultureInfo.InvariantCulture);
            NotifyPropertyChanged("ShadowDirection");
            InvalidatePreviewIfIsIndesign();
        }
    }

    #endregion

    #region Scene

    public string ReturnHexColorValue(string key)
    {
        // A missing key reports transparent without adding the key.
        if (!Params.ContainsKey(key))
            return ColorStrings.ConverToHex("Transparent");
        // Reading has a side effect: the stored text is replaced by its #AARRGGBB form, which
        // later Saves write out.
        Params[key] = ColorStrings.ConverToHex(Params[key]);
        return Params[key];
    }

    private BitmapSource _preview;

    public BitmapSource Preview
    {
        get => _preview;
        set
        {
            _preview = value;
            NotifyPropertyChanged("Preview");
        }
    }

    /// <summary>
    /// Hook for subclasses to copy state not kept in Params onto the preview clone before layout
    /// and rendering.
    /// </summary>
    public virtual void SetValuesBeforeUpdatePreview(BaseElement elementForPreview)
    {
        // do nothing here!
    }

    /// <summary>
    ///     This method gets persistant element parameters from this class
    ///     and injects them to a new generated clone of the this element
    ///     The new element gets prepared for rendering in the template items control of the template editor surface
    /// </summary>
    public void UpdatePreview()
    {
        try
        {
            var doc = new XmlDocument();

            // Saves persistent element parameters from this class
            var xn = Save(doc);

            // Create a new Element from the current element and initialize it with them
            var el = (BaseElement)Activator.CreateInstance(GetType()); // Generates a new element of the same type 
            // The clone has no Parent, so loading and the resets below record no undo entries.
            el.Load(xn); // Load's it with the parameters from the current element
            el.IsIndesign = true;
            SetValuesBeforeUpdatePreview(el);

            // RenderTargetBitmap needs a positive size, so a zero-sized element gets no preview.
            if (el.Width == 0 || el.Height == 0)
            {
                Preview = null;
                return;
            }

            // Renders the element unrotated at the origin.
            el.Rotation = 0;
            el.Left = 0;
            el.Top = 0;

            el.Control.LayoutTransform = null;

            // The clone is in no visual tree, so size, measure and arrange are forced by hand;
            // without them ActualWidth stays 0 and nothing is drawn.
            el.Control.Width = el.Width;
            el.Control.Height = el.Height;
            el.Control.UpdateLayout();
            el.Control.Margin = new Thickness(0, 0, 0, 0);
            var size = new Size(el.Width, el.Height);
            el.Control.Measure(size);
            el.Control.Arrange(new Rect(size));
            el.Control.UpdateLayout();

            // At 96 DPI one pixel equals one device-independent unit, so the bitmap is exactly
            // Width × Height pixels.
            var renderBitmap = new RenderTargetBitmap(el.Width, el.Height, 96, 96, PixelFormats.Pbgra32);

            // draw the subcontrols into a DrawingContext
            renderBitmap.Render(el.Control);

            Preview = renderBitmap;
        }
        catch (Exception)
        {
        }
        finally
        {
            // Set even when rendering fails; the exception is swallowed and the earlier Preview
            // stays in place.
            IsPreviewUpdatedWithLastEdits = true;
        }
    }

    #endregion

    public virtual LBLayer ConvertToLBLayer()
    {
        // Normalized to hex before conversion so named colours also convert.
        var color = LBEventPreferences.ConvertARGBColorToRGB(ColorStrings.ConverToHex(ShadowColor));

        // Field mapping mirrors LoadFromLayer; numbers are written with the invariant culture.
        return new LBLayer
        {
            LeftX = Left.ToString(CultureInfo.InvariantCulture),
            TopY = Top.ToString(CultureInfo.InvariantCulture),
            Name = Name,
            Type = NodeName,
            OrderIndex = ZIndex.ToString(CultureInfo.InvariantCulture),
            Rotation = Rotation.ToString(CultureInfo.InvariantCulture),
            Width = Width.ToString(CultureInfo.InvariantCulture),
            Height = Height.ToString(CultureInfo.InvariantCulture),
            KeepAspect = KeepAspect,
            IsDropShadowEnabled = ShadowEnabled,
            ShadowColor = color,
            ShadowAngle = ShadowDirection,
            ShadowDistance = ShadowDepth,
            ShadowSpread = ShadowRadius,
            Opacity = Opacity
        };
    }

    public static string ReplaceUnavailableFontIfNecessary(string fontName)
    {
        // Null or empty falls back to Arial.
        if (string.IsNullOrEmpty(fontName)) return "Arial";

        var replacementMap = new Dictionary<string, string>
        {
            { "Helvetica", "Arial" },
            { "Cursive", "Comic Sans MS" }
        };

        // The lookup is case-sensitive, e.g. "helvetica" passes through unchanged.
        return replacementMap.TryGetValue(fontName, out var replacement) ? replacement : fontName;
    }
}
