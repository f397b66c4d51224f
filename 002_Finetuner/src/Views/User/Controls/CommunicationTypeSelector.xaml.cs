/*
 * Runs a two-button selector that chooses a CommunicationInterface value, either BluetoothLe or
 * WirelessRelay. A button tap writes the bindable CommunicationType and then passes the chosen
 * value to the bound CommunicationSelectedCommand. The property's change callback keeps the two
 * buttons' IsSelected flags in step. A value set through a binding changes only which button is
 * highlighted and does not run the command. Two string properties pass automation ids on to the
 * buttons.
 */
using System.Windows.Input;
using Finetuner.Configuration.CommunicationInterface;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Finetuner.Views.User.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CommunicationTypeSelector
    {
        public CommunicationTypeSelector()
        {
            // This must come before the Command assignments, because bluetoothButton and bleButton
            // are only created by InitializeComponent.
            InitializeComponent();

            bluetoothButton.Command = new Command(OnBluetoothButton);
            bleButton.Command = new Command(OnBleButton);
        }

        private void OnBleButton(object obj)
        {
            // Tapping the button that is already selected does nothing, so the command is not
            // raised again for a choice that did not change.
            if (CommunicationType == CommunicationInterface.BluetoothLe) return;

            // SetValue runs OnCommunicationTypePropertyChanged, so bleButton is already marked
            // selected by the time the command executes.
            CommunicationType = CommunicationInterface.BluetoothLe;
            // With no command bound, the tap still changes the selection.
            CommunicationSelectedCommand?.Execute(CommunicationInterface.BluetoothLe);
        }

        private void OnBluetoothButton(object obj)
        {
            // bluetoothButton stands for WirelessRelay, not BluetoothLe.
            if (CommunicationType == CommunicationInterface.WirelessRelay) return;

            CommunicationType = CommunicationInterface.WirelessRelay;
            CommunicationSelectedCommand?.Execute(CommunicationInterface.WirelessRelay);
        }

        /// <summary>
        /// The change callback lets a view model set which button is highlighted, and button taps
        /// write to the same property.
        /// </summary>
        public static readonly BindableProperty CommunicationTypeProperty = BindableProperty.Create(
            nameof(CommunicationType), typeof(CommunicationInterface), typeof(CommunicationTypeSelector), null,
            BindingMode.OneWay, propertyChanged: OnCommunicationTypePropertyChanged);

        public CommunicationInterface CommunicationType
        {
            get { return (CommunicationInterface) GetValue(CommunicationTypeProperty); }
            set { SetValue(CommunicationTypeProperty, value); }
        }

        private static void OnCommunicationTypePropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var control = (CommunicationTypeSelector) bindable;

            // Any value other than the two known ones falls to default, which highlights
            // bluetoothButton the same way WirelessRelay does. Exactly one button is left selected
            // in every case.
            switch (control.CommunicationType)
            {
                case CommunicationInterface.BluetoothLe:
                    control.bluetoothButton.IsSelected = false;
                    control.bleButton.IsSelected = true;
                    break;
                case CommunicationInterface.WirelessRelay:
                    control.bluetoothButton.IsSelected = true;
                    control.bleButton.IsSelected = false;
                    break;
                default:
                    control.bluetoothButton.IsSelected = true;
                    control.bleButton.IsSelected = false;
                    break;
            }
        }

        /// <summary>
        /// This property has no change callback, so its value is only read at tap time, inside
        /// OnBleButton and OnBluetoothButton.
        /// </summary>
        public static readonly BindableProperty CommunicationSelectedCommandProperty = BindableProperty.Create(
            nameof(CommunicationSelectedCommand), typeof(ICommand), typeof(CommunicationTypeSelector));

        public ICommand CommunicationSelectedCommand
        {
            get { return (ICommand) GetValue(CommunicationSelectedCommandProperty); }
            set { SetValue(CommunicationSelectedCommandProperty, value); }
        }

        public static readonly BindableProperty AudioLinkButtonAutomationIdProperty = BindableProperty.Create(
            nameof(AudioLinkButtonAutomationId), typeof(string), typeof(CommunicationTypeSelector), defaultValue: null, BindingMode.OneWay, null, OnAudioLinkButtonAutomationIdPropertyChanged);

        private static void OnAudioLinkButtonAutomationIdPropertyChanged(BindableObject bindable, object oldvalue, object newvalue)
        {
            var control = (CommunicationTypeSelector) bindable;

            // The AudioLink id goes to bluetoothButton, the WirelessRelay button.
            control.bluetoothButton.AutomationId = (string) newvalue;
        }

        public string AudioLinkButtonAutomationId
        {
            get { return (string)GetValue(AudioLinkButtonAutomationIdProperty); }
            set { SetValue(AudioLinkButtonAutomationIdProperty, value); }
        }

        public static readonly BindableProperty BleButtonAutomationIdProperty = BindableProperty.Create(
            nameof(BleButtonAutomationId), typeof(string), typeof(CommunicationTypeSelector), defaultValue: null, BindingMode.OneWay, null, OnBleButtonAutomationIdPropertyChanged);

        private static void OnBleButtonAutomationIdPropertyChanged(BindableObject bindable, object oldvalue, object newvalue)
        {
            var control = (CommunicationTypeSelector) bindable;

            // The id is forwarded unchanged, null included, to bleButton.
            control.bleButton.AutomationId = (string) newvalue;
        }

        public string BleButtonAutomationId
        {
            get { return (string)GetValue(BleButtonAutomationIdProperty); }
            set { SetValue(BleButtonAutomationIdProperty, value); }
        }
    }
}
