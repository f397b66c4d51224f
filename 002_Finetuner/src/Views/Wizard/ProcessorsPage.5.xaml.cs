/*
 * Code-behind for a wizard page: constructing it builds the page's layout from its compiled XAML,
 * and it exposes a template that creates separator controls. Each read of that template property
 * returns a new DataTemplate instance.
 */
using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Services;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Finetuner.Controls.Cards;
using Finetuner.Controls.Entries.V2;
using Finetuner.Controls.ProcessingElements;
using Finetuner.Controls.ProcessingElements.Processors;
using Finetuner.Views.Base;
using Finetuner.Views.Utils;

namespace Finetuner.Views.Wizard
{
    [XamlCompilation(XamlCompilationOptions.Compile)]

    public partial class ProcessorsPage : BaseContentPage
    {
        #region private fields
        private bool _showScrollingHint;
        #endregion

        #region Construction
        /// <summary>
        /// Creates an instance of the view.
        /// </summary>
        public ProcessorsPage()
        {
            // Loads the XAML-defined layout and wires up its named elements, so nothing in this
            // page can use those elements before this call returns.
            InitializeComponent();
        }
        #endregion

        #region Templates
        /// <summary>
        /// Template that renders a separator between the listed elements.
        /// </summary>
        private DataTemplate SeparatorTemplate => new DataTemplate(() => new SeparatorControl());
        #endregion
    }
}
