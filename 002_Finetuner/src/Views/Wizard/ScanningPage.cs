/*
 * Xamarin.Forms wizard page that builds a ScanningViewModel from a dialog implementation and the
 * Bluetooth availability and analytics services found in App.Services, and binds to it. Appearing
 * loads the view model, disappearing unloads it, and the hardware back button is routed to its
 * OnCancel; exceptions from each are logged, not rethrown.
 */
using System;
using System.Diagnostics;
using Finetuner.ViewModels.Wizard;
using Finetuner.Helpers;
using Xamarin.Forms;
using Welsarex.Core;
using Finetuner.Controls;
using Finetuner.Services.Hardware.Bluetooth;
using Finetuner.Views.Base;
using Welsarex.Priririo.Finetuner.Core.Analytics;
using Welsarex.Core.Diagnostics.Loggers;
using Xamarin.Forms.Xaml;

namespace Finetuner.Views.Wizard {

	/// <summary>
	/// Page that displays the scanning page
	/// </summary>
	public partial class ScanningPage : BaseContentPage {

		/// <summary>
		/// Created once in the constructor; this one instance serves as binding context and
		/// receives all lifecycle calls.
		/// </summary>
		private readonly ScanningViewModel viewModel;

		/// <summary>
		/// Initializes a new instance of the <see cref="ScanningPage"/> class.
		/// </summary>
		public ScanningPage () : base(false) {
			this.InitializeComponent ();

			NavigationPage.SetBackButtonTitle(this, string.Empty);

			this.viewModel = new ScanningViewModel ( new Dialogs.CommunicationTypeSelection.CommunicationTypeSelectionDialogImplementation (),
                                                     App.Services.FindService<IBluetoothAvailabilityService> (),
													 App.Services.FindService<IAnalyticsService>() );
			this.BindingContext = this.viewModel;
		}

		protected override async void OnAppearing () {
			base.OnAppearing ();
			

            try{
                // The override is async void, so an uncaught exception here would not reach any
                // caller; it is logged instead.
                await this.viewModel.LoadAsync ( null );
            }
            catch (Exception e){
                PortableLogger.Instance.Error("ScanningPage", $"{e.Message}:{e.StackTrace}");
            }
        }

        protected override async void OnDisappearing () {
            try{
                await this.viewModel.UnloadAsync ( null );
            }
            catch (Exception e){
                PortableLogger.Instance.Error("ScanningPage", $"{e.Message}:{e.StackTrace}");
            }

            // Runs only after the unload has finished or failed, since it follows the await.
            base.OnDisappearing ();
        }

		protected override bool OnBackButtonPressed () {
            try{
                this.viewModel.OnCancel ();	
            }
            catch (Exception e){
                PortableLogger.Instance.Error("ScanningPage", $"{e.Message}:{e.StackTrace}");
            }
			// Returning true marks the back press as handled, so Xamarin.Forms does not pop the
			// page itself.
			return true;
		}
	}
}
