/*
 * Switches a text element between a read-only label and an editable textbox, keeping the bound
 * TextElement's EditorMode flag in step. SetFocus enters edit mode and RemoveFocus leaves it. Both
 * queue their work on the dispatcher at ContextIdle priority, so it runs after the current input
 * and layout work. A double-click toggles the mode, but only when EditEnabled is set. Enter
 * commits the edit, Escape undoes it, and losing focus also ends editing. The DataContext must be
 * a TextElement whenever this queued work or the double-click handler runs.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;

namespace dslrBooth.Core.Template
{
    /// <summary>
    /// Interaction logic for TextElementControl.xaml
    /// </summary>
    public partial class TextElemetControl : UserControl
    {
        public TextElemetControl()
        {
            InitializeComponent();
            // This call is queued, so the control starts in display mode once the dispatcher goes
            // idle after construction.
            RemoveFocus();
        }

        public void SetFocus()
        {
            // Does nothing if the textbox already has keyboard focus.
            if (this.txt_edit.IsFocused == false)
            {
                this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.ContextIdle, new Action(delegate()
                {
                    this.ToolTip = "Double click or enter to finish editing";

                    // Hidden keeps the label's layout space, unlike Collapsed, so the control
                    // keeps its size while editing.
                    this.lbl_text.Visibility = System.Windows.Visibility.Hidden;
                    ((TextElement)this.DataContext).EditorMode = true;
                    this.txt_edit.Focus();
                }));             
            }
        }

        public void RemoveFocus()
        {
            this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.ContextIdle, new Action(delegate ()
            {
                this.ToolTip = "Double click to edit text";
                this.lbl_text.Visibility = System.Windows.Visibility.Visible;
                ((TextElement)this.DataContext).EditorMode = false;                
            }));
        }
             

        private void UserControl_GotFocus(object sender, RoutedEventArgs e)
        {
            this.SetFocus();
        }

        private void UserControl_PreviewMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (((TextElement)this.DataContext).EditEnabled == false)
            {
                return;
            }
            if(((TextElement)this.DataContext).EditorMode == false)
            {
                this.SetFocus();
            }
            else
            {
                this.RemoveFocus();
            }
        }

        private void txt_edit_LostFocus(object sender, RoutedEventArgs e)
        {
            this.RemoveFocus();
        }

        private void txt_edit_KeyDown(object sender, KeyEventArgs e)
        {
            if(e.Key == Key.Return)
            {
                this.RemoveFocus();
                e.Handled = true;
            }
            if(e.Key == Key.Escape)
            {
                // Undo reverts the textbox's most recent change before the control returns to
                // display mode.
                this.txt_edit.Undo();
                this.RemoveFocus();
                e.Handled = true;
            }
        }

        private void txt_edit_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
          
        }
    }
}
