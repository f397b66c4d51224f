/*
 * A card-stack view that takes a source of items, a template for each item and a template for
 * separators, and passes each one to the extendedStackLayout element declared in its XAML. Each
 * bindable property has a changed callback that copies the new value onto that inner element, so a
 * binding on this view reaches the inner layout without any other code.
 */
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Finetuner.Controls.Layouts;

namespace Finetuner.Controls.Cards
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CardStackLayout : ContentView
    {
        /// <summary>
        /// The default is null, and the changed callback does not fire for the default, so the
        /// inner layout keeps its own value until a source is assigned.
        /// </summary>
        public static readonly BindableProperty ItemsSourceProperty = BindableProperty.Create(
            "ItemsSource",
            typeof(IEnumerable<object>),
            typeof(CardStackLayout),
            null,
            BindingMode.OneWay,
            propertyChanged: OnItemsSourcePropertyChanged);

        private static void OnItemsSourcePropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            CardStackLayout cardStackLayout = (CardStackLayout)bindable;
            // Setting null on this property passes null through to the inner layout in the same
            // way as any other value.
            cardStackLayout.extendedStackLayout.ItemsSource = (IEnumerable<object>)newValue;
        }

        public IEnumerable<object> ItemsSource
        {
            get { return (IEnumerable<object>)GetValue(ItemsSourceProperty); }
            set { SetValue(ItemsSourceProperty, value); }
        }

        public static readonly BindableProperty ItemTemplateProperty = BindableProperty.Create(
            "ItemTemplate",
            typeof(DataTemplate),
            typeof(CardStackLayout),
            null,
            BindingMode.OneWay,
            propertyChanged: OnItemTemplatePropertyChanged);

        private static void OnItemTemplatePropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            CardStackLayout cardStackLayout = (CardStackLayout)bindable;
            cardStackLayout.extendedStackLayout.ItemTemplate = (DataTemplate)newValue;
        }

        public DataTemplate ItemTemplate
        {
            get { return (DataTemplate)GetValue(ItemTemplateProperty); }
            set { SetValue(ItemTemplateProperty, value); }
        }

        /// <summary>
        /// Works like ItemTemplate, but the value goes to the inner layout's SeparatorItemTemplate.
        /// </summary>
        public static readonly BindableProperty SeparatorItemTemplateProperty = BindableProperty.Create(
            "SeparatorItemTemplate",
            typeof(DataTemplate),
            typeof(CardStackLayout),
            null,
            BindingMode.OneWay,
            propertyChanged: OnSeparatorItemTemplatePropertyChanged);

        private static void OnSeparatorItemTemplatePropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            CardStackLayout cardStackLayout = (CardStackLayout)bindable;
            cardStackLayout.extendedStackLayout.SeparatorItemTemplate = (DataTemplate)newValue;
        }

        public DataTemplate SeparatorItemTemplate
        {
            get { return (DataTemplate)GetValue(SeparatorItemTemplateProperty); }
            set { SetValue(SeparatorItemTemplateProperty, value); }
        }

        public CardStackLayout()
        {
            // Must run before any property change, because it creates extendedStackLayout, and the
            // changed callbacks dereference it.
            InitializeComponent();
        }
    }
}
