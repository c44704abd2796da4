/*
 * Defines an ellipse template element on top of the rectangle element, with its own lazily built
 * view and aspect locking driven by the stored KeepAspect parameter.
 */
using System;
using dslrBooth.Localization.Classes;
using MonitoredUndo;
using System.Windows;
using Helpers.Classes;
using Helpers.Classes.EventPreferences;

namespace dslrBooth.Core.Template;

public class EllipseElement : RectangleElement
{
    #region Control

    private FrameworkElement _control;

    public override bool IsCopyToClipboardAllowed => true;

    public override FrameworkElement Control
    {
        get
        {
            // Built on first read and bound to this element through both DataContext and Tag;
            // later reads return the same instance.
            if (_control == null)
            {
                _control = new ElipseElementControl();
                _control.DataContext = this;
                _control.Tag = this;
            }

            return _control;
        }
        set => _control = value;
    }

    #endregion

    public override bool KeepAspect
    {
        // The constructor always stores KeepAspect, and Load only adds or overwrites entries, so
        // this lookup finds the key.
        get => Params["KeepAspect"] == "True";
        set
        {
            SaveUndoData(x => x.KeepAspect, value);
            KeepExternalAspectRatio = value;
            // The ratio is height over width at this moment: 300 high by 200 wide gives 1.5, which
            // HeightEdit and WidthEdit then preserve.
            if (KeepExternalAspectRatio) Aspect = (double)Height / Width; //keep this aspect ratio!
            Params["KeepAspect"] = value.ToString();
            NotifyPropertyChanged("KeepAspect");
            NotifyPropertyChanged("Height");
        }
    }

    public override void ReInit()
    {
        // Load and LoadFromLayer call this last, so the ratio reflects the loaded size rather than
        // the constructor's defaults.
        KeepExternalAspectRatio = KeepAspect;
        if (KeepExternalAspectRatio) Aspect = (double)Height / Width; //keep this aspect ratio!
    }

    #region Constructor

    public EllipseElement()
    {
        Name = TemplateEditorText.Instance.TemplateEditorAddButton_Ellipse;
        NodeName = NodeNameForEllipse;
        // Width and Height are set before KeepAspect, so the first captured ratio is 1.0.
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

    #endregion

    #region Load/Save

    public override LBLayer ConvertToLBLayer()
    {
        LBLayer layer = base.ConvertToLBLayer();
        layer.Type = NodeNameForEllipse;

        return layer;
    }

    #endregion
}
