/*
 * Shows a running spinner while IsBusy is true and hides it otherwise. The property callback keeps
 * the view's visibility, its enabled state and the inner spinner's IsRunning in step with that one
 * flag.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Finetuner.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SpinnerControl : ContentView
    {
        public static readonly BindableProperty IsBusyProperty = BindableProperty.Create(
           propertyName: "IsBusy",
           returnType: typeof(bool),
           declaringType: typeof(SpinnerControl),
           defaultValue: false,
           defaultBindingMode: BindingMode.OneWay, propertyChanged: OnIsBusyPropertyChanged);

        /// <summary>
        /// Runs only when IsBusy actually changes value, so while it stays at the default false the
        /// view keeps its initial state.
        /// </summary>
        static void OnIsBusyPropertyChanged(BindableObject bindable, object oldvalue, object newvalue)
        {
            var spinner = (SpinnerControl)bindable;
            bool loading = (bool)newvalue;
            spinner.IsEnabled = loading;
            spinner.IsVisible = loading;
            spinner.spinner.IsRunning = loading;
        }

        public bool IsBusy
        {
            get => (bool)GetValue(IsBusyProperty);
            set => SetValue(IsBusyProperty, value);
        }

        public SpinnerControl()
        {
            InitializeComponent();
        }
    }
}
