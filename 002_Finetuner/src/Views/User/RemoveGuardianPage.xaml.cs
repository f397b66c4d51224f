/*
 * Builds the page's XAML elements, then binds them to a view model made from the given user and
 * the analytics service resolved from App.Services.
 */
using Finetuner.Models;
using Finetuner.ViewModels.User;
using Finetuner.Views.Base;
using Welsarex.Core;
using Welsarex.Priririo.Finetuner.Core.Analytics;

namespace Finetuner.Views.User
{
    public partial class RemoveGuardianPage : BaseContentPage
    {
        public RemoveGuardianPage(FinetunerUser user) : base(false)
        {
            InitializeComponent();
            // Setting the context after InitializeComponent lets the bindings just created resolve
            // against this view model.
            BindingContext = new RemoveGuardianViewModel(user,
                App.Services.FindService<IAnalyticsService>()
                );
        }
    }
}
