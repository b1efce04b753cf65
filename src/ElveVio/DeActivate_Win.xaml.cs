/*
 * Asks for a password and calls DNA_Deactivate with the product key and that password. A result of
 * 0 ends the process at once. Any other result shows an error and keeps the window open for
 * another try.
 */
using System.CodeDom;
using System.Diagnostics;
using System.Net.Http;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using TorvaTo;

namespace ElveVio
{
    /// <summary>
    /// Interaction logic for DeActivate_Win.xaml
    /// </summary>
    public partial class DeActivate_Win : System.Windows.Window
    {
        /// <summary>
        /// Used only to request a password reminder, not for deactivation itself.
        /// </summary>
        string activationCode;
        public DeActivate_Win(string ActivationCode)
        {
            InitializeComponent();
            activationCode = ActivationCode;
        }

        private void DeActive(object sender, RoutedEventArgs e)
        {
            int id = softworkz.DNA.DNA_Deactivate(HelloWorld.HWorld.ProductKey, Password.Text);
            if (id == 0)
            {
                // Kill stops the process outright, so no window closing handlers run.
                Process.GetCurrentProcess().Kill();
            }
            else
            {
                Messages pwd = new Messages();
                pwd.Message.Content = "Invalid Password!";
                pwd.ShowDialog();
            }
        }

        private void Close(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void Forgot_Password(object sender, RoutedEventArgs e)
        {
            // The return value is not checked, so "Password Sent" appears whatever the call
            // returned.
            int id = softworkz.DNA.DNA_SendPassword(HelloWorld.HWorld.ProductKey, activationCode);

            Messages msg = new Messages();
            msg.Message.Content = "Password Sent";
            msg.ShowDialog();
        }


    }
}
