/*
 * A modal message box: callers set the Content of its Message control and call ShowDialog, and its
 * Close handler shuts the window.
 */
using System.Windows;

namespace ElveVio
{
    /// <summary>
    /// Interaction logic for Messages.xaml
    /// </summary>
    public partial class Messages : Window
    {
        public Messages()
        {
            InitializeComponent();
        }

        private void Close(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
