/*
 * Lays out one view per item of a bound collection side by side in a single-row grid, giving each
 * item its own column. Changing ItemsSource, raising its CollectionChanged event or toggling
 * EqualSpace triggers UpdateChildren. UpdateChildren clears every child and column definition and
 * then rebuilds them from the current items. Each view is created from ItemTemplate and takes its
 * item as BindingContext.
 */
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using Xamarin.Forms;

using static System.Collections.Specialized.NotifyCollectionChangedAction;
using static Xamarin.Forms.GridLength;

namespace Finetuner.Controls
{
    public class ExtendedRepeaterView : Grid
    {
        private static void OnItemsSourcePropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            ExtendedRepeaterView repeaterView = (ExtendedRepeaterView) bindable;

            // Detaching from the previous collection means changes to a collection that is no
            // longer bound do not rebuild this view.
            if (oldValue is INotifyCollectionChanged notifyCollection)
            {
                notifyCollection.CollectionChanged -= repeaterView.OnItemsSourceChanged;
            }

            if (newValue is INotifyCollectionChanged newNotifyCollection)
            {
                // Removing the handler before adding it keeps it attached at most once, so a
                // single change never causes two rebuilds.
                newNotifyCollection.CollectionChanged -= repeaterView.OnItemsSourceChanged;
                newNotifyCollection.CollectionChanged += repeaterView.OnItemsSourceChanged;
            }

            // Runs even when the new value is null or does not raise change events, so the grid
            // always matches the newly assigned source.
            repeaterView.UpdateChildren();
        }

        private void OnItemsSourceChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            UpdateChildren();
        }

        public static readonly BindableProperty ItemsSourceProperty = BindableProperty.Create(nameof(ItemsSource),
                                                                                              typeof(IEnumerable<object>),
                                                                                              typeof(ExtendedRepeaterView),
                                                                                              propertyChanged: OnItemsSourcePropertyChanged);
        public IEnumerable<object> ItemsSource
        {
            get
            {
                return (IEnumerable<object>) GetValue(ItemsSourceProperty);
            }
            set
            {
                SetValue(ItemsSourceProperty, value);
            }
        }

        public static readonly BindableProperty ItemTemplateProperty = BindableProperty.Create(nameof(ItemTemplate),
                                                                                               typeof(DataTemplate),
                                                                                               typeof(ExtendedRepeaterView));

        public DataTemplate ItemTemplate
        {
            get
            {
                return (DataTemplate) GetValue(ItemTemplateProperty);
            }
            set
            {
                SetValue(ItemTemplateProperty, value);
            }
        }

        private static void OnEqualSpacePropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            ExtendedRepeaterView repeaterView = (ExtendedRepeaterView) bindable;
            repeaterView.UpdateChildren();
        }

        /// <summary>
        /// Defaults to true, so columns share the width equally unless a binding sets this to
        /// false.
        /// </summary>
        public static readonly BindableProperty EqualSpaceProperty = BindableProperty.Create(nameof(EqualSpace),
                                                                                             typeof(bool),
                                                                                             typeof(ExtendedRepeaterView),
                                                                                             defaultValue: true,
                                                                                             propertyChanged: OnEqualSpacePropertyChanged);

        public bool EqualSpace
        {
            get
            {
                return (bool) GetValue(EqualSpaceProperty);
            }
            set
            {
                SetValue(EqualSpaceProperty, value);
            }
        }

        /// <summary>
        /// With zero spacing, equal columns split the full width with no gaps between items.
        /// </summary>
        public ExtendedRepeaterView()
        {
            ColumnSpacing = 0;
            RowSpacing    = 0;
        }

        private void UpdateChildren()
        {
            Children.Clear();
            ColumnDefinitions.Clear();

            // Copies the items into an array so the loops below see one fixed snapshot; a null
            // source becomes an empty array and leaves the grid with no columns.
            object[]     items       = ItemsSource?.ToArray() ?? new object[0];
            DataTemplate contentView = ItemTemplate;
            bool         equalSpace  = EqualSpace;

            void AddColumn()
            {
                // Star columns share the free width equally (three items each get a third), while
                // Auto columns size to their content.
                ColumnDefinitions.Add(new ColumnDefinition()
                {
                    Width = equalSpace ? Star : Auto
                });
            }

            foreach (object _ in items)
            {
                AddColumn();
            }

            for (int i = 0; i < items.Length; i += 1)
            {
                // The template's content is cast to View because Grid children must be views.
                View view = (View) contentView.CreateContent();
                view.BindingContext = items[i];
                // Places the view in column i of row 0, the column added for that item above.
                Children.Add(view, i, 0);
            }
        }
    }
}
