/*
 * Registration dialog that shows the user code and takes a name and serial. When the stored
 * registration is already valid, it shows the saved name and key read-only and turns the validate
 * button into Close. Both the button and the Enter key reach the parameterless Validate_OnClick.
 * It accepts a serial that, once upper-cased, equals the key generated from the user code, then
 * saves the name and key to settings.
 */
using System.Diagnostics;
using System.Windows;
using System.Windows.Input;
using Bookmarks.NET.Properties;
using Bookmarks.NET.Support;

namespace Bookmarks.NET.Windows
{
    /// <summary>
    /// Interaction logic for Register.xaml
    /// </summary>
    public sealed partial class Register
    {
        private bool _isRegistered;
        public Register()
        {
            InitializeComponent();
            UserCode.Text = Registration.GetUserCode();
            _isRegistered = Registration.IsValidRegistrationInfo();
            ThemeManager.SetTheme(this, Settings.Default.Theme);

            if (_isRegistered)
            {
                RegName.Text = Settings.Default.RegistrationName;
                RegSerial.Text = Settings.Default.RegistrationKey;
                RegName.IsReadOnly = RegSerial.IsReadOnly = true;
                OrderForm.IsEnabled = false;
                Validate.Content = "Close";
            }
            AddEnterAsSaveCommand();

        }

        /// <summary>
        /// Binds Enter to ApplicationCommands.Save and handles Save by running validation, so
        /// pressing Enter in the window acts like clicking the validate button.
        /// </summary>
        private void AddEnterAsSaveCommand()
        {
            InputBinding enterBinding = new InputBinding(ApplicationCommands.Save,
                                                                new KeyGesture(Key.Return));
            InputBindings.Add(enterBinding);
            CommandBinding saveCommand = new CommandBinding(ApplicationCommands.Save);
            saveCommand.Executed += (object sender, ExecutedRoutedEventArgs e) => { Validate_OnClick(); };
            CommandBindings.Add(saveCommand);    
        }

        private void Validate_OnClick()
        {
            // Every branch reaches the break, so the loop body runs once.
            while (true)
            {
                if (_isRegistered)
                {
                    Close();
                }
                else if (RegSerial.Text.ToUpper() == Registration.GenerateKey(Registration.GetUserCode()))
                {
                    Settings.Default.RegistrationName = RegName.Text;
                    // The key is stored upper-cased, the same form that passed the comparison.
                    Settings.Default.RegistrationKey = RegSerial.Text.ToUpper();
                    Settings.Default.Save();
                    MessageBox.Show(Properties.Resources.Register_Validate_Confirmation, Properties.Resources.Register_Confirmation, MessageBoxButton.OK, MessageBoxImage.Asterisk);
                    Close();
                }
                else
                {
                    // On a mismatch the dialog stays open so another serial can be typed.
                    MessageBox.Show(Properties.Resources.Register_Validate_InvalidSerial, Properties.Resources.Register_Confirmation, MessageBoxButton.OK, MessageBoxImage.Hand);
                }
                break;
            }

        }

        private void Validate_OnClick(object sender, RoutedEventArgs e)
        {
            Validate_OnClick();
        }

        private void OrderForm_OnClick(object sender, RoutedEventArgs e)
        {
            string uri = Properties.Resources.NET_helpPurchaseLink;
            // The arguments passed with the purchase link are "order={" followed by the user code,
            // so code X gives "order={X".
            string args = "order={";
            Process.Start(uri, args + UserCode.Text);

        }
    }
}
