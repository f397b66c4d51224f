/*
 * Shows app information by loading the page's compiled XAML and then binding it to a view model
 * built from the assembly service and the localization service.
 */
using Welsarex.Core;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Finetuner.Services.AssemblyService;
using Finetuner.Views.Base;
using Finetuner.ViewModels.SettingsVM.Preferences;

namespace Finetuner.Views.Settings.Preferences
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AppInformationPage : BaseContentPage
    {
        public AppInformationPage() : base(false)
        {
            // The XAML elements must exist before the binding context is set, so their bindings
            // pick up the view model.
            InitializeComponent();

            // Binding Context
            BindingContext = new AppInformationViewModel(App.Services.FindService<IAssemblyManagementService>(), DependencyService.Get<Services.Localization.ILocalize>());
        }
    }
}
