/*
 * View for a star element; its constructor only loads the XAML layout.
 */
using System.Windows.Controls;

namespace dslrBooth.Core.Template;

public partial class StarElementControl : UserControl
{
    public StarElementControl()
    {
        InitializeComponent();
    }
}
