using System.Windows.Controls;

namespace dslrBooth.Core.Template;

/// <summary>
/// Interaction logic for EllipseElementControl.xaml
/// </summary>
public partial class ElipseElementControl : UserControl
{
    #region Constructor

    /// <summary>
    /// Loads the XAML; EllipseElement supplies the DataContext.
    /// </summary>
    public ElipseElementControl()
    {
        InitializeComponent();
    }

    #endregion
}
