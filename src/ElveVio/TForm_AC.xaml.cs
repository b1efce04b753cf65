/*
 * Runs the license activation window, where the user types an activation code that is checked
 * against the product key through the licensing library. Depending on the status returned, it
 * opens either the Validate_Activation window or the ReActivate window and passes itself along, so
 * that window can close it later. Closing this window by any route queries the status again and
 * may end the whole process. The close button lets the app go on only if an evaluation flag or a
 * stored activation code exists. Other buttons open an evaluation code window and a purchase page.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using TorvaTo;
using System.Diagnostics;

namespace ElveVio
{
    /// <summary>
    /// Interaction logic for TForm_AC.xaml
    /// </summary>
    public partial class TForm_AC : Window
    {
        /// <summary>
        /// Main window handed on to the activation windows so they can show it once activation
        /// succeeds.
        /// </summary>
        MainWindow m_mainWindow;
        string statusMsg;
        public TForm_AC(MainWindow mainWindow)
        {
            InitializeComponent();
            m_mainWindow = mainWindow;
        }

        public string ResponseText
        {
            get { return ActivationCode.Text; }
            set { ActivationCode.Text = value; }
        }

        protected override void OnClosed(EventArgs e)
        {
            int status = 0;
            // Runs on every close, including the this.Close() calls made here and from
            // Validate_Activation; a status of 6 terminates the process instead of letting the app
            // continue.
            status = softworkz.DNA.DNA_Query(HelloWorld.HWorld.ProductKey, ActivationCode.Text);
            if (status == 6)
            {
                Process.GetCurrentProcess().Kill();
            }

        }

        private void Activate(object sender, RoutedEventArgs e)
        {
            int status = 0;
            // The query happens before the blank check; any status other than 8 or 9 opens no
            // window at all.
            status = softworkz.DNA.DNA_Query(HelloWorld.HWorld.ProductKey, ActivationCode.Text);
            if(string.IsNullOrEmpty(ActivationCode.Text) == false)
            {
                if(status == 8)
                {
                    // Passes itself as the form and null for the Activation window, so
                    // Validate_Activation closes this window on success.
                    Validate_Activation obj = new Validate_Activation(ActivationCode.Text, m_mainWindow, this, null);
                    obj.Show();
                }

                if(status == 9)
                {
                    ReActivate obj = new ReActivate(ActivationCode.Text, m_mainWindow, this, null);
                    obj.Show();
                }
            }
            else
            {
                Messages messages = new Messages();
                messages.Message.Content = "Activation code cannot be blank";
                messages.ShowDialog();
            }

        }

        private void Close(object sender, RoutedEventArgs e)
        {

            // With no evaluation flag and an empty stored activation code, the process is killed
            // rather than the window merely closed.
            statusMsg = softworkz.DNA.DNA_Param("ACTIVATION_CODE");
            if (softworkz.DNA.DNA_Param("EVAL_CODE")=="1")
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

        private void Eval_Code(object sender, RoutedEventArgs e)
        {
            EvalCode obj = new EvalCode();
            obj.Show();

        }

        private void BuyNow(object sender, RoutedEventArgs e)
        {
            Process.Start("http://www.vendor-site.example/features/wtb-software/");
        }
    }
}
