/*
 * Runs license checks through an external protection library and returns its int status codes.
 * DNA_MD5_Check compares the hash of the library DLL beside the executable with a stored hash.
 * DNA_ProtectionOK_API asks the library for the status of ProductKey. DNA_ProtectionOK_SOURCE
 * shows the activation dialog and queries the library with the code entered. SelectActivationCode
 * writes the static activationCode field through the UI dispatcher.
 */
using System;
using System.Windows.Forms;
using IxreTix;
using TorvaTo;
using softworkz;

namespace HelloWorld
{
    public class HWorld
    {
        private static String activationCode = null;

        public static String ProductKey = "YOUR_DNA_PRODUCT_KEY";
        private static String unShuffledMD5 = "5A304C147FCA8FD97D41CFDD149B92C7";
        /// <summary>
        /// Matches 1 to 50 characters, each a letter, digit, hyphen, plus sign or underscore.
        /// </summary>
        public static String regex_code_string = @"^([a-zA-Z0-9-+_]{1,50})$";
        public static String regex_password_string = @"(?=^.{8,16}$)((?=.*\d)|(?=.*\W+))(?![.\n])(?=.*[A-Z])(?=.*[a-z]).*$";
        public static String regex_email_string = @"\w+([-+.']\w+)*@\w+([-.]\w+)*\.\w+([-.]\w+)*";

        public static int DNA_MD5_Check()
        {
            String sDLLpath = System.Windows.Forms.Application.StartupPath + "\\DNA.DLL";
            String shuffled = softworkz.DNA.MD5File(sDLLpath);
            // An empty hash is taken to mean the file is missing; any other hash that differs from
            // unShuffledMD5 also returns Protection_INVALID.
            if (shuffled == "")
            {
                MessageBox.Show("DNA.DLL file was not found.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return (int)softworkz.DNA.DNA_STATUS.Protection_INVALID;
            }
            else if (shuffled != unShuffledMD5)
            {
                MessageBox.Show("DNA.DLL file does not exist.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return (int)softworkz.DNA.DNA_STATUS.Protection_INVALID;
            }
            return (int) softworkz.DNA.DNA_STATUS.Protection_OK;
        }
        public static int DNA_ProtectionOK_API()
        {
            int prodKind = 1;
            int statusCode = 0;
            statusCode = softworkz.DNA.DNA_ProtectionOK(ProductKey,prodKind, statusCode);
             return (statusCode);
        }
        public static int DNA_ProtectionOK_SOURCE(TorvaTo.MainWindow main)
        {
            string activationCode = null;
            string responseText;
            int statusCode = 0;

            ElveVio.TForm_AC aFormAC = new ElveVio.TForm_AC(main);

            // ShowDialog returns a nullable bool and only OK gives true, so a cancelled or closed
            // dialog skips the query and returns 0.
            if (aFormAC.ShowDialog() == true)
            {
                activationCode = aFormAC.ResponseText;
                statusCode = softworkz.DNA.DNA_Query(ProductKey,activationCode);
             }
            return (statusCode);

        }

        public void SelectActivationCode(string sourceName)
        {
            SelectMainSourceDelegate selectMainSourceDelegate = new SelectMainSourceDelegate(SelectMainSource);
            // Invoke runs SelectMainSource synchronously on the UI thread, so the static field is
            // set before this method returns.
            System.Windows.Application.Current.Dispatcher.Invoke(selectMainSourceDelegate, sourceName);
        }

        private delegate void SelectMainSourceDelegate(string sourceName);

        private void SelectMainSource(string sourceName)
        {
            activationCode = sourceName;
        }

    }
}
