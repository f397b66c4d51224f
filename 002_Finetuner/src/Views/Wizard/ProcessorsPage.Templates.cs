using Xamarin.Forms;

namespace Finetuner.Views.Wizard
{
    /// <summary>
    /// The item and separator loaders InitializeComponent (ProcessorsPage.Layout.cs) hands to its lists;
    /// each builds its view with the page's own builder of that item.
    /// </summary>
    public partial class ProcessorsPage
    {
        /// <summary>
        /// Each loader builds a new view per call. Its parentValues is filled after the
        /// DataTemplate exists, because that template is the array's first entry.
        /// </summary>
        private sealed class UnknownProcessorTemplate
        {
            internal object[] parentValues;
            internal ProcessorsPage root;

            internal object LoadDataTemplate() => root.CreateProcessorItemView();
        }

        private sealed class UnknownProcessorSeparatorTemplate
        {
            internal object[] parentValues;
            internal ProcessorsPage root;

            /// <summary>
            /// Builds the separator template and takes its content once per separator, so
            /// separators never share a view.
            /// </summary>
            internal object LoadDataTemplate() => root.CreateSeparatorTemplate().CreateContent();
        }

        private sealed class TroubleshootMessageTemplate
        {
            internal object[] parentValues;
            internal ProcessorsPage root;

            internal object LoadDataTemplate() => root.CreateMessageTemplate().CreateContent();
        }

        private sealed class KnownProcessorTemplate
        {
            internal object[] parentValues;
            internal ProcessorsPage root;

            internal object LoadDataTemplate() => root.CreateKnownProcessorView();
        }

        private sealed class KnownProcessorSeparatorTemplate
        {
            internal object[] parentValues;
            internal ProcessorsPage root;

            internal object LoadDataTemplate() => root.CreateSeparatorTemplate().CreateContent();
        }
    }
}
