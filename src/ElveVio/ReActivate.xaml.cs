/*
 * Reactivates a code from the current and a new password, then sets up the main window from the
 * licence state read back through DNA_Param. It is opened either from a TForm_AC or from the
 * Activation window. On success it closes form if that is set, and otherwise active, so at least
 * one of them must be non-null. Closing without success either just closes this window or ends the
 * whole process.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using TorvaTo;
using System.Security.Cryptography;

namespace ElveVio
{
    /// <summary>
    /// Interaction logic for ReActivate.xaml
    /// </summary>
    public partial class ReActivate : System.Windows.Window
    {
        string Activation_Code;
        TorvaTo.MainWindow m_mainWindow = null;
        private TForm_AC form = null;
        string statusMsg;
        Activation active;
        /// <summary>
        /// Activation passes null for Form, so in that case Activated is the window closed on
        /// success.
        /// </summary>
        public ReActivate(string activation_Code, MainWindow mainWindow, TForm_AC Form,Activation Activated)
        {
            InitializeComponent();
            Activation_Code = activation_Code;
            m_mainWindow = mainWindow;
            form =Form;
            active = Activated;
        }

        /// <summary>
        /// With EVAL_CODE "1" or a non-empty ACTIVATION_CODE, the window simply closes. With
        /// neither set, dismissing it kills the process.
        /// </summary>
        private void Close (object sender, RoutedEventArgs e)
        {
            statusMsg = softworkz.DNA.DNA_Param("ACTIVATION_CODE");
            if (softworkz.DNA.DNA_Param("EVAL_CODE") == "1")
            {
                this.Close();
            }
            else
            {

                if (statusMsg != "")
                {
                    this.Close();
                }
                else
                {
                    Process.GetCurrentProcess().Kill();
                }
            }

        }

        private void Re_Activate(object sender, RoutedEventArgs e)
        {
            int id;
            // Both fields must be filled before any call is made; text is not trimmed, so spaces
            // count as input.
            if ((string.IsNullOrEmpty(Current_Password.Text)) || (string.IsNullOrEmpty(New_Password.Text)))
            {
                Messages mgs = new Messages();
                mgs.Message.Content = "Current password and new password cannot be blank";
                mgs.ShowDialog();
            }
            else
            {
                id = softworkz.DNA.DNA_Reactivate(HelloWorld.HWorld.ProductKey, Activation_Code, Current_Password.Text, New_Password.Text);
                // Returns 7 and 17 each show their message and keep the window open. Every other
                // value falls through to the state check below.
                if (id== 7)
                {
                    Messages pwd = new Messages();
                    pwd.Message.Content = "Invalid Password";
                    pwd.ShowDialog();
                }
                else if (id == 17)
                {
                    Messages pwd = new Messages();
                    pwd.Message.Content = "This password has already been used";
                    pwd.ShowDialog();
                }
                else
                {
                    statusMsg = softworkz.DNA.DNA_Param("ACTIVATION_CODE");
                    // An EVAL_CODE of "1" shows the header, act and trial controls on the main
                    // window.
                    if (softworkz.DNA.DNA_Param("EVAL_CODE") == "1")
                    {
                        m_mainWindow.header.Visibility = System.Windows.Visibility.Visible;
                        m_mainWindow.act.Visibility = System.Windows.Visibility.Visible;
                        // EXPIRY_DATE must match MM/dd/yyyy exactly, or ParseExact throws. The
                        // label shows the day without a leading zero, the month name from the
                        // current culture, then the year.
                        DateTime expDate = DateTime.ParseExact(softworkz.DNA.DNA_Param("EXPIRY_DATE"), "MM/dd/yyyy", CultureInfo.InvariantCulture);
                        m_mainWindow.trial.Content = "Free 14 day trial expires on " + expDate.Day + " " + expDate.ToString("MMMM") + " " + expDate.Year;
                        // This window closes first, then its caller, and the main window is shown
                        // last.
                        this.Close();
                        if(form != null)
                        {
                            form.Close();
                        }
                        else
                        {
                            active.Close();
                        }

                        m_mainWindow.Show();
                    }
                    else
                    {
                        // Outside evaluation, a non-empty ACTIVATION_CODE hides the trial
                        // controls. An empty one does nothing, and this window stays open.
                        if (statusMsg != "")
                        {
                            m_mainWindow.header.Visibility = System.Windows.Visibility.Collapsed;
                            m_mainWindow.act.Visibility = System.Windows.Visibility.Collapsed;
                            this.Close();
                            if (form != null)
                            {
                                form.Close();
                            }
                            else
                            {
                                active.Close();
                            }
                            m_mainWindow.Show();
                        }
                    }
                }

            }
        }

        private void Forgot_Password(object sender, RoutedEventArgs e)
        {
            // The returned id is ignored; the confirmation always follows the call.
            int id = softworkz.DNA.DNA_SendPassword(HelloWorld.HWorld.ProductKey, Activation_Code);

            Messages msg = new Messages();
            msg.Message.Content = "Password sent";
            msg.ShowDialog();
        }


    }
}
