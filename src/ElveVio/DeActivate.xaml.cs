/*
 * Confirmation step before deactivation: keeps the activation code and, when confirmed, closes
 * itself and opens DeActivate_Win with the same code.
 */
using System.CodeDom;
using System.Net.Http;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Forms;
using TorvaTo;

namespace ElveVio
{
    public partial class DeActivate : System.Windows.Window
    {
        string activationCode;
        public DeActivate(string ActivationCode)
        {
            InitializeComponent();
            activationCode = ActivationCode;
        }

        /// <summary>
        /// Takes mouse event arguments, so it is wired to a mouse action rather than a button
        /// click.
        /// </summary>
        private void Close(object sender, MouseButtonEventArgs e)
        {
            this.Close();
        }

        private void DeActive(object sender, RoutedEventArgs e)
        {
            DeActivate_Win deAct = new DeActivate_Win(activationCode);
            this.Close();
            deAct.Show();
        }

        
    }
}
