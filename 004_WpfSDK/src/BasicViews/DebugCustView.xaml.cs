using MVVM;
using System;
using System.Windows;
using System.Windows.Controls;
using WpfSDK.SDKDef;

namespace WpfSDK.BasicViews
{
    /// <summary>
    /// The Custom tab: reads and writes the two custom blackbody memories (cust, cust2) of the camera.
    /// </summary>
    public partial class DebugCustView : UserControl
    {
        private int _userHandle = -1;

        public DebugCustView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Reads both memories; Set is enabled only for a memory that was read, so it writes over
        /// what the camera holds.
        /// </summary>
        public void Init(int userHandle, string softwareId)
        {
            _userHandle = userHandle;
            txtCust.Text = String.Format("{0}, {1}", xxxcameramem.cust, softwareId);
            txtCust2.Text = String.Format("{0}, {1}", xxxcameramem.cust2, softwareId);
            txtEcho.Text = "";
            btnSetCust.IsEnabled = custView.Get(_userHandle, (int)xxxcameramem.cust);
            btnSetCust2.IsEnabled = cust2View.Get(_userHandle, (int)xxxcameramem.cust2);
        }

        private void echo(string key, xxxcameramem mem, bool ok)
        {
            txtEcho.Text = String.Format("{0}, {1}, {2}", LanguageManager.GetValue(key), mem, LanguageManager.GetValue(ok ? "Success" : "Failure"));
        }

        private void btnGetCust_Click(object sender, RoutedEventArgs e)
        {
            bool ok = custView.Get(_userHandle, (int)xxxcameramem.cust);
            btnSetCust.IsEnabled |= ok;
            echo("Get", xxxcameramem.cust, ok);
        }

        private void btnSetCust_Click(object sender, RoutedEventArgs e)
        {
            echo("Set", xxxcameramem.cust, custView.Set(_userHandle, (int)xxxcameramem.cust));
        }

        private void btnGetCust2_Click(object sender, RoutedEventArgs e)
        {
            bool ok = cust2View.Get(_userHandle, (int)xxxcameramem.cust2);
            btnSetCust2.IsEnabled |= ok;
            echo("Get", xxxcameramem.cust2, ok);
        }

        private void btnSetCust2_Click(object sender, RoutedEventArgs e)
        {
            echo("Set", xxxcameramem.cust2, cust2View.Set(_userHandle, (int)xxxcameramem.cust2));
        }
    }
}
