/*
 * Settings page that binds a view model built from app services, loads its data whenever the page
 * appears, and replaces normal back navigation with a jump to the remote control page. Failures in
 * both paths are logged, not rethrown.
 */
using System;
using Finetuner.ViewModels.SettingsVM.Preferences;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Finetuner.Services.BackendResources;
using Welsarex.Core.Diagnostics.Loggers;
using Finetuner.Services.Localization;
using Welsarex.Core;
using Welsarex.Priririo.Finetuner.Core.Analytics;

namespace Finetuner.Views.Settings.Preferences
{    
  [XamlCompilation( XamlCompilationOptions.Compile )]
  public partial class LinksKnowledgePage : Base.BaseContentPage
  {
    private readonly LinksKnowledgeViewModel viewModel;

    public LinksKnowledgePage()
      : base( false )
    {      
      InitializeComponent();
      this.viewModel = new LinksKnowledgeViewModel(App.Services.FindService<IBackendResourcesService>(),
                                                   DependencyService.Resolve<ILocalize>(),
                                                   App.Services.FindService<IAnalyticsService>());
      this.BindingContext = this.viewModel;
    }

    protected override async void OnAppearing()
    {
      try
      {
        // This handler is async void, so the catch keeps a load failure from escaping.
        // base.OnAppearing runs only after the load finishes or fails.
        await this.viewModel.LoadAsync( null );
      }
      catch ( Exception exc )
      {
        PortableLogger.Instance.Error( nameof( LinksKnowledgePage ), exc.Message + ":" + exc.StackTrace );
      }
      base.OnAppearing();
    }

    protected override bool OnBackButtonPressed()
    {
      try
      {
        // The detail page opens first, then the stack pops to root.
        this.viewModel.OpenDetailPage( typeof( RemoteControlPage ), null );
        this.viewModel.PopToRoot();
      }
      catch ( Exception exc )
      {
        PortableLogger.Instance.Error( nameof( LinksKnowledgePage ), exc.Message + ":" + exc.StackTrace );
      }
      // Returning true marks the back press as handled, so the default pop never runs, even when
      // the calls above threw.
      return true;
    }
  }
}
