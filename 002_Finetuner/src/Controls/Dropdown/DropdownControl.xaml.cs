/*
 * A dropdown built on a collapsible card: the card's header shows the selected item or a
 * placeholder, and its body lists the other items through otherItems. Most of the bindable
 * properties send their change callbacks to Update. Update rebuilds the header from a template and
 * refilters the list so that it leaves out the selected item. Picking an item runs SelectCommand,
 * which stores the selection, refreshes, collapses the card and then passes the item to
 * SelectedItemChangedCommand. IsExpanded is kept in step with the card both ways: the property's
 * value is copied to the card, and the card's events write it back.
 */
using System;
using System.Linq;
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Finetuner.Controls.Dropdown
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class DropdownControl : ContentView
    {
        public static readonly BindableProperty ItemsProperty = BindableProperty.Create(
            nameof(Items), typeof(System.Collections.Generic.IEnumerable<object>), typeof(DropdownControl), null,
            BindingMode.OneWay, null, OnItemsPropertyChanged
        );

        /// <summary>
        /// Shared by Items, PlaceholderDataTemplate and SelectedItemDataTemplate, so a change to
        /// any of them rebuilds both the header and the list.
        /// </summary>
        private static void OnItemsPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var dropdown = (DropdownControl) bindable;
            dropdown.Update();
        }

        public System.Collections.Generic.IEnumerable<object> Items
        {
            get => (System.Collections.Generic.IEnumerable<object>) GetValue(ItemsProperty);
            set => SetValue(ItemsProperty, value);
        }

        public static readonly BindableProperty PlaceholderDataTemplateProperty = BindableProperty.Create(
            nameof(PlaceholderDataTemplate), typeof(DataTemplate), typeof(DropdownControl), null,
            BindingMode.OneWay, null, OnItemsPropertyChanged
        );

        public DataTemplate PlaceholderDataTemplate
        {
            get => (DataTemplate) GetValue(PlaceholderDataTemplateProperty);
            set => SetValue(PlaceholderDataTemplateProperty, value);
        }

        public static readonly BindableProperty SelectedItemDataTemplateProperty = BindableProperty.Create(
            nameof(SelectedItemDataTemplate), typeof(DataTemplate), typeof(DropdownControl), null,
            BindingMode.OneWay, null, OnItemsPropertyChanged
        );

        public DataTemplate SelectedItemDataTemplate
        {
            get => (DataTemplate) GetValue(SelectedItemDataTemplateProperty);
            set => SetValue(SelectedItemDataTemplateProperty, value);
        }

        public static readonly BindableProperty ItemDataTemplateProperty = BindableProperty.Create(
            nameof(ItemDataTemplate), typeof(DataTemplate), typeof(DropdownControl), null,
            BindingMode.OneWay, null, OnItemDataTemplatePropertyChanged
        );

        /// <summary>
        /// The list's template is assigned before Update, so the refiltered items render with the
        /// new template.
        /// </summary>
        private static void OnItemDataTemplatePropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var dropdown = (DropdownControl) bindable;
            dropdown.otherItems.ItemTemplate = newValue as DataTemplate;
            dropdown.Update();
        }

        public DataTemplate ItemDataTemplate
        {
            get => (DataTemplate) GetValue(ItemDataTemplateProperty);
            set => SetValue(ItemDataTemplateProperty, value);
        }

        /// <summary>
        /// TwoWay, so a selection made through SelectCommand flows back to the bound source.
        /// </summary>
        public static readonly BindableProperty SelectedItemProperty = BindableProperty.Create(
            nameof(SelectedItem), typeof(object), typeof(DropdownControl), null,
            BindingMode.TwoWay, null, OnSelectedItemPropertyChanged
        );

        private static void OnSelectedItemPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var dropdown = (DropdownControl) bindable;
            dropdown.Update();
        }

        public object SelectedItem
        {
            get => GetValue(SelectedItemProperty);
            set => SetValue(SelectedItemProperty, value);
        }

        /// <summary>
        /// Has no change callback; it is only read when an item is picked.
        /// </summary>
        public static readonly BindableProperty SelectedItemChangedCommandProperty = BindableProperty.Create(
            nameof(SelectedItemChangedCommand), typeof(ICommand), typeof(DropdownControl), null,
            BindingMode.OneWay, null
        );

        public ICommand SelectedItemChangedCommand
        {
            get => (ICommand) GetValue(SelectedItemChangedCommandProperty);
            set => SetValue(SelectedItemChangedCommandProperty, value);
        }

        public static readonly BindableProperty CardBackgroundColorProperty = BindableProperty.Create(
            nameof(CardBackgroundColor), typeof(Color), typeof(DropdownControl), null,
            BindingMode.OneWay, null, OnCardBackgroundColorPropertyChanged
        );

        /// <summary>
        /// Only a Color value reaches the frame; any other value leaves the frame's current
        /// background as it is.
        /// </summary>
        private static void OnCardBackgroundColorPropertyChanged(BindableObject bindable, object oldValue,
            object newValue)
        {
            if (newValue is Color color)
            {
                var dropdown = (DropdownControl) bindable;
                dropdown.frame.BackgroundColor = color;
            }
        }

        public Color CardBackgroundColor
        {
            get => (Color) GetValue(CardBackgroundColorProperty);
            set => SetValue(CardBackgroundColorProperty, value);
        }

        public static readonly BindableProperty IsExpandedProperty = BindableProperty.Create(
            nameof(IsExpanded), typeof(bool), typeof(DropdownControl), null,
            BindingMode.OneWay, null, OnIsExpandedPropertyChanged
        );

        private static void OnIsExpandedPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var dropdown = (DropdownControl) bindable;
            dropdown.collapsableCard.IsExpanded = (bool) newValue;
        }

        public bool IsExpanded
        {
            get => (bool) GetValue(IsExpandedProperty);
            set => SetValue(IsExpandedProperty, value);
        }

        public ICommand SelectCommand { get; }

        /// <summary>
        /// The empty delegates mean the events can be raised without a null check.
        /// </summary>
        public event EventHandler Expanded = delegate { };
        public event EventHandler Collapsed = delegate { };

        public DropdownControl()
		{
			InitializeComponent();

		    SelectCommand = new Command(OnSelectCommand);

            collapsableCard.Expanded += OnCollapsableCardExpanded;
		    collapsableCard.Collapsed += OnCollapsableCardCollapsed;
		}

        /// <summary>
        /// Writing IsExpanded reruns OnIsExpandedPropertyChanged only if the value differs, which
        /// copies it back to the card.
        /// </summary>
        private void OnCollapsableCardExpanded(object sender, EventArgs e)
        {
            IsExpanded = true;
            Expanded(sender, e);
        }

        private void OnCollapsableCardCollapsed(object sender, EventArgs e)
        {
            IsExpanded = false;
            Collapsed(sender, e);
        }

        private void OnSelectCommand(object parameter)
        {
            // Setting SelectedItem triggers Update through its callback only when the value
            // changes. The explicit Update also covers picking the item that is already selected.
            SelectedItem = parameter;
            Update();

            collapsableCard.Collapse();
            // Runs last, so the command's handler sees the new SelectedItem and the collapse
            // request already made.
            ExecuteCommand(SelectedItemChangedCommand, parameter);
        }

        /// <summary>
        /// A missing command, or one whose CanExecute returns false, is skipped without any error.
        /// </summary>
        private void ExecuteCommand(ICommand command, object parameter)
        {
            if (command == null)
                return;

            if (!command.CanExecute(parameter))
                return;

            command.Execute(parameter);
        }

        private void Update()
        {
            // Does nothing until the items, the item template and the selected-item template are
            // all set, so bindings can arrive in any order. The last of them to arrive triggers
            // the full build. The placeholder template is optional.
            if (Items == null || ItemDataTemplate == null || SelectedItemDataTemplate == null)
                return;

            if (SelectedItem == null)
            {
                if (PlaceholderDataTemplate != null)
                {
                    // A new view is created from the template on every call, replacing the
                    // previous header.
                    var placeholderView = (View) PlaceholderDataTemplate.CreateContent();
                    collapsableCard.HeaderView = placeholderView;
                }
                else
                {
                    collapsableCard.HeaderView = null;
                }
            }
            else
            {
                var selectedView = (View) SelectedItemDataTemplate.CreateContent();
                // Binds the header view to the selected item, so the template's bindings resolve
                // against it.
                selectedView.BindingContext = SelectedItem;
                collapsableCard.HeaderView = selectedView;
            }

            if (Items == null)
            {
                otherItems.ItemsSource = null;
            }
            else
            {
                // The != test on object compares references, so only the same instance is filtered
                // out. For example, with Items {A, B, C} and B selected, the list shows {A, C},
                // while an equal but distinct copy of B would stay. ToArray takes a snapshot, so
                // later changes to the source collection show up only after the next Update.
                otherItems.ItemsSource = Items
                    .Where(item => item != SelectedItem)
                    .ToArray();
            }
        }
    }
}
