/*
 * A star-shaped template element built on RectangleElement. It keeps its settings as strings in
 * Params, saves undo data before each change, and raises change notifications for dependent
 * properties. It also creates its StarElementControl view lazily, bound to itself. The aspect lock
 * is copied into KeepExternalAspectRatio when set and again in ReInit, and layer export labels the
 * base rectangle layer as a star.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.Linq.Expressions;
using System.Windows;
using System.Windows.Media;
using CommunityToolkit.Mvvm.Messaging;
using dslrBooth.Core.Classes;
using dslrBooth.Localization.Classes;
using Helpers.Classes.EventPreferences;
using Color = System.Windows.Media.Color;
using PathGeometry = System.Windows.Media.PathGeometry;

namespace dslrBooth.Core.Template;

public class StarElement : RectangleElement
{
    private FrameworkElement? _control;

    public override bool IsCopyToClipboardAllowed => true;

    public override FrameworkElement? Control
    {
        get
        {
            // The view is built once, on first read, and then reused; DataContext and Tag both
            // point back to this element.
            if (_control is null)
            {
                _control = new StarElementControl();
                _control.DataContext = this;
                _control.Tag = this;
            }

            return _control;
        }
        set => _control = value;
    }

    public override int Thickness
    {
        get => GetInt(nameof(Thickness));
        set
        {
            SaveUndoData(x => x.Thickness, value);
            // Written with invariant culture, so the stored text does not depend on the current
            // locale.
            Params[nameof(Thickness)] = value.ToString(CultureInfo.InvariantCulture);
            NotifyPropertyChanged(nameof(Thickness));
            NotifyPropertyChanged(nameof(ThicknessTransformed));
            InvalidatePreviewIfIsIndesign();
        }
    }

    /// <summary>
    /// Thickness scaled for rendering; for example, Thickness 1 gives 0.1 and 25 gives 2.5.
    /// </summary>
    public double ThicknessTransformed => Thickness / 10d;

    public override bool KeepAspect
    {
        get => Params[nameof(KeepAspect)] == "True";
        set
        {
            SaveUndoData(x => x.KeepAspect, value);
            KeepExternalAspectRatio = value;
            // Aspect is height over width, so the default 200 by 200 size gives 1.0.
            if (KeepExternalAspectRatio) Aspect = 1.0 * Height / Width;
            Params[nameof(KeepAspect)] = value.ToString();
            NotifyPropertyChanged(nameof(KeepAspect));
            NotifyPropertyChanged(nameof(Stretch));
            NotifyPropertyChanged(nameof(Height));
            InvalidatePreviewIfIsIndesign();
        }
    }

    public override void ReInit()
    {
        // Syncs KeepExternalAspectRatio and Aspect from the stored flag, as the KeepAspect setter
        // does, but saves no undo data.
        KeepExternalAspectRatio = KeepAspect;
        if (KeepExternalAspectRatio) Aspect = 1.0 * Height / Width;
    }

    public StarElement()
    {
        Name = TemplateEditorText.Instance.TemplateEditorAddButton_Star;
        NodeName = NodeNameForStar;
        Width = 200;
        Height = 200;
        BackgroundColor = "#FFFFFFFF";
        Color = "Black";
        Thickness = 1;
        KeepAspect = true;
        FrameSupport = false;
        IsEyeDropperSupported = true;
        IsDeletable = true;
    }

    public override LBLayer ConvertToLBLayer()
    {
        var layer = base.ConvertToLBLayer();
        // Only the layer type is changed; every other layer field comes from the rectangle
        // conversion.
        layer.Type = NodeNameForStar;
        return layer;
    }
}
