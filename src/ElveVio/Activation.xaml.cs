/*
 * Collects an activation code, checks it with DNA_Query against the product key, and opens either
 * Validate_Activation or ReActivate depending on the number returned. It passes the main window
 * and itself on, so the next window can close this one later.
 */
using System.CodeDom;
using System.Net.Http;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using TorvaTo;

namespace ElveVio
{
    /// <summary>
    /// Interaction logic for Activation.xaml
    /// </summary>
    public partial class Activation : System.Windows.Window
    {
        /// <summary>
        /// Never used here except to hand on to the follow-up windows.
        /// </summary>
        TorvaTo.MainWindow m_mainWindow = null;
        public Activation(MainWindow mainWindow)
        {
            InitializeComponent();
            m_mainWindow = mainWindow;
        }

        private void Activate(object sender, RoutedEventArgs e)
        {
            int myReturn = 0;
            // The query runs before the blank check, so it is made even for an empty code. Its
            // result is only acted on when the text is non-empty.
            myReturn = softworkz.DNA.DNA_Query(HelloWorld.HWorld.ProductKey, ActivationCode.Text);

            if (!string.IsNullOrEmpty(ActivationCode.Text))
            {
                if (myReturn == 8)
                {
                    Validate_Activation Validate = new Validate_Activation(ActivationCode.Text, m_mainWindow,null,this);
                    Validate.Show();
                }
                // For a non-empty code, any return other than 8 or 9 leaves this window open with
                // no message.
                if (myReturn == 9)
                {
                    ReActivate reactivate = new ReActivate(ActivationCode.Text, m_mainWindow,null,this);
                    reactivate.Show();
                }
            }
            else
            {
                Messages message = new Messages();
                message.Message.Content = "Activation Code Cannot be Blank!";
                message.ShowDialog();
            }


        }

        private void Close(object sender, RoutedEventArgs e)
        {
            
                this.Close();
            
        }
    }
}
