/*
 * Closes the dialog on cancel; on OK it copies the typed activation code into ResponseText and
 * sets DialogResult true, which also closes the window.
 */
using System;
using System.Windows;
using System.Windows.Forms;
using IxreTix;
using TorvaTo;

namespace ElveVio
{
    /// <summary>
    /// Interaction logic for TForm_AC.xaml
    /// </summary>
    public partial class TForm_AC : Window
    {
        private void Click_Close(object sender, RoutedEventArgs e)
        {
            Close();

        }

        private void Click_OK(object sender, RoutedEventArgs e)
        {
            ResponseText = ActivationCode.Text;
            DialogResult = true;
        }

    }
}
