/*
 * Lets the user request an evaluation code by email: Request checks the address, calls the licence
 * service only when the address passes, and shows each outcome in a modal Messages dialog.
 */
using System.Text.RegularExpressions;
using System.Windows;

namespace ElveVio
{
    /// <summary>
    /// Interaction logic for EvalCode.xaml
    /// </summary>
    public partial class EvalCode : Window
    {
        public EvalCode()
        {
            InitializeComponent();
        }

        /// <summary>
        /// An empty address is reported as blank before the pattern is tried.
        /// </summary>
        private void Request(object sender, RoutedEventArgs e)
        {
            Messages message = new Messages();
            if (string.IsNullOrEmpty(Email.Text))
            {
                message.Message.Content = "Email address cannot be blank";
            }
            else if (!Regex.IsMatch(Email.Text, HelloWorld.HWorld.regex_email_string))
            {
                message.Message.Content = "Invalid email address";
            }
            else
            {
                // The licence service reads 0 as success.
                int status = softworkz.DNA.DNA_RequestEvalCode(HelloWorld.HWorld.ProductKey, Email.Text);
                message.Message.Content = status == 0 ? "Evaluation code sent" : "Evaluation code could not be sent";
            }
            message.ShowDialog();
        }

        private void Close(object sender, RoutedEventArgs e)
        {
            // Without arguments this binds to Window.Close, not to this two-argument handler, so
            // it does not call itself.
            this.Close();
        }
    }
}
