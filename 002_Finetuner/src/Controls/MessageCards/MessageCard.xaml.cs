/*
 * A reusable card view with Title and Subtitle string properties that are bindable and two-way by
 * default. Each property's change callback copies the new value into a label from the XAML markup.
 * It hides that label when the text is null, empty or whitespace.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Finetuner.Controls.MessageCards
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MessageCard : ContentView
	{
		public static readonly BindableProperty TitleProperty = BindableProperty.Create(
            propertyName: "Title",
            returnType: typeof(string),
            declaringType: typeof(MessageCard),
            defaultValue: default(string),
            defaultBindingMode: BindingMode.TwoWay,
            propertyChanged: OnTitlePropertyChanged);

        /// <summary>
        /// Runs only when the value actually changes, so a card whose Title is never set keeps the
        /// label's markup state.
        /// </summary>
        private static void OnTitlePropertyChanged(BindableObject bindable, object oldvalue, object newvalue)
        {
            var card = (MessageCard)bindable;
            // The "as" cast turns a non-string value into null, which hides the label.
            var title = newvalue as string;
            card.titleLabel.Text = title;
            // For example, "  " is written to the label, but the label stays hidden.
            card.titleLabel.IsVisible = !string.IsNullOrWhiteSpace(title);
        }

        public string Title
        {
            get { return (string)GetValue(TitleProperty); }
            set { SetValue(TitleProperty, value); }
        }

        public static readonly BindableProperty SubtitleProperty = BindableProperty.Create(
            propertyName: "Subtitle",
            returnType: typeof(string),
            declaringType: typeof(MessageCard),
            defaultValue: default(string),
            defaultBindingMode: BindingMode.TwoWay,
            propertyChanged: OnSubtitlePropertyChanged);

        /// <summary>
        /// Applies the same show-or-hide rule as Title, to subtitleLabel.
        /// </summary>
        private static void OnSubtitlePropertyChanged(BindableObject bindable, object oldvalue, object newvalue)
        {
            var card = (MessageCard)bindable;
            var subtitle = newvalue as string;
            card.subtitleLabel.Text = subtitle;
            card.subtitleLabel.IsVisible = !string.IsNullOrWhiteSpace(subtitle);
        }

        public string Subtitle
        {
            get { return (string)GetValue(SubtitleProperty); }
            set { SetValue(SubtitleProperty, value); }
        }

        public MessageCard ()
		{
			// This must run before any property is set, because the callbacks dereference the
			// named labels it creates.
			InitializeComponent ();
		}
	}
}
