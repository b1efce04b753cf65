/*
 * Collects an email, a password and a password confirmation, then checks them in order: both
 * fields non-blank, email matching the pattern, and the two passwords equal ignoring case. It then
 * calls the licensing library's activate function with the product key and the activation code
 * received from its caller. A positive status reports an invalid code. Otherwise the stored
 * parameters decide how the main window is shown: an evaluation license makes the trial banner and
 * expiry text visible, and a full activation hides them. On either success path it closes
 * whichever caller opened it, TForm_AC or Activation, and then itself.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using TorvaTo;
using System.Text.RegularExpressions;


namespace ElveVio
{
    /// <summary>
    /// Interaction logic for Validate_Activation.xaml
    /// </summary>
    public partial class Validate_Activation : Window
    {

        public static string regex_email_string = @"\w+([-+.']\w+)*@\w+([-.]\w+)*\.\w+([-.]\w+)*";
        string Activation_Code;
        MainWindow m_mainWindow;
        /// <summary>
        /// The success paths close form when it is set and otherwise call active.Close(), so a
        /// caller must supply one of the two.
        /// </summary>
        TForm_AC form;
        Activation active;
        string statusMsg;
        public Validate_Activation(string activation_Code, MainWindow mainWindow, TForm_AC Form, Activation Activated)
        {
            InitializeComponent();
            Activation_Code = activation_Code;
            m_mainWindow = mainWindow;
            form = Form;
            active = Activated;
        }

        private void Close(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void Activate(object sender, RoutedEventArgs e)
        {

            if (string.IsNullOrEmpty(password.Text) || string.IsNullOrEmpty(email.Text))
            {
                Messages messages = new Messages();
                messages.Message.Content = "Email address and password cannot be blank";
                messages.ShowDialog();
            }
            else
            {
                if (Regex.IsMatch(email.Text, regex_email_string))
                {
                    // ToLower on both sides makes "Secret" and "secret" count as matching.
                    if (password.Text.ToLower().Equals(password_Copy.Text.ToLower()))
                    {
                        // A zero or negative status is treated as success; any positive value is
                        // reported as an invalid code, and this window closes without showing the
                        // main window.
                        int status = softworkz.DNA.DNA_Activate(HelloWorld.HWorld.ProductKey, Activation_Code, password.Text, email.Text);
                        if (status > 0)
                        {
                            Messages messages = new Messages();
                            messages.Message.Content = "Activation code is invalid";
                            messages.ShowDialog();
                            this.Close();
                        }
                        else
                        {
                            // An empty value here, together with EVAL_CODE not being "1", leaves
                            // the main window hidden and closes only this window.
                            statusMsg = softworkz.DNA.DNA_Param("ACTIVATION_CODE");
                            if (softworkz.DNA.DNA_Param("EVAL_CODE") == "1")
                            {
                                m_mainWindow.header.Visibility = Visibility.Visible;
                                m_mainWindow.act.Visibility = Visibility.Visible;
                                // EXPIRY_DATE must be in exact MM/dd/yyyy form or ParseExact
                                // throws FormatException; the label then shows the day number, the
                                // full month name in the current culture and the year.
                                DateTime date = System.DateTime.ParseExact(softworkz.DNA.DNA_Param("EXPIRY_DATE"), "MM/dd/yyyy", null);
                                m_mainWindow.trial.Content = "Free 14 day trial expires on " + date.Day + " " + date.ToString("MMMM") + " " + date.Year;
                                m_mainWindow.Show();
                                if (form != null)
                                {
                                    form.Close();
                                }
                                else
                                {
                                    active.Close();
                                }
                                this.Close();
                            }
                            else
                            {
                                if (statusMsg != "")
                                {
                                    // For a full license, the trial banner and the act control are
                                    // collapsed before the main window is shown.
                                    m_mainWindow.header.Visibility = Visibility.Collapsed;
                                    m_mainWindow.act.Visibility = Visibility.Collapsed;
                                    m_mainWindow.Show();
                                    if (form != null)
                                    {
                                        form.Close();
                                    }
                                    else
                                    {
                                        active.Close();
                                    }
                                    this.Close();
                                }
                                else
                                {
                                    // With neither the evaluation flag nor a stored code, only
                                    // this window closes and the caller stays open.
                                    this.Close();
                                }
                            }
                        }
                    }
                    else
                    {
                        Messages messages = new Messages();
                        messages.Message.Content = "Password doesn't match";
                        messages.ShowDialog();
                    }

                }
                else
                {
                    Messages messages = new Messages();
                    messages.Message.Content = "Invalid email address";
                    messages.ShowDialog();
                }
            }
        }
    }
}
