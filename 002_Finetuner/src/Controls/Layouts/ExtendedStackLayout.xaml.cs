/*
 * Renders each element of ItemsSource as a view inside the inner stackLayout, built from
 * ItemTemplate or else from ItemTemplateSelector, with an optional SeparatorItemTemplate view
 * between neighbouring items. Setting the ItemsSource reference or any template property calls
 * UpdateStackLayout, which clears and rebuilds every child. When the source raises
 * CollectionChanged, OnItemsSourceChanged appends only the new views for adds at the end and
 * rebuilds for anything else. Both build paths take internalLock, so a rebuild and an append never
 * interleave on the same Children list.
 */
using Finetuner.Extensions;
using System;
using System.Collections;
using System.Collections.Specialized;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Finetuner.Controls.Layouts
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ExtendedStackLayout : ContentView
    {
		#region Members

		/// <summary>
		/// Shared by UpdateStackLayout and UpdateStackLayoutNewItems; whichever holds it owns
		/// stackLayout.Children until it finishes.
		/// </summary>
		private readonly object internalLock = new object();

		#endregion Members

		#region Constructor

		public ExtendedStackLayout()
		{
			InitializeComponent();
		}

		#endregion Constructor

		#region Private methods

		/// <summary>
		/// Property values are read once into locals so the whole pass uses one consistent set.
		/// With no template of either kind, or a null source, it returns before Clear, so rows
		/// already shown stay in place.
		/// </summary>
		private void UpdateStackLayout()
		{
			lock (this.internalLock)
			{
				var currentItemTemplate = this.ItemTemplate;
				var currentItemTemplateSelector = this.ItemTemplateSelector;
				var currentItemsSource = this.ItemsSource;
				var currentSeparatorItemTemplate = this.SeparatorItemTemplate;

				if (currentItemTemplate == null && currentItemTemplateSelector == null)
					return;

				if (currentItemsSource == null)
					return;

				this.stackLayout.Children.Clear();

				// index counts the items added so far, and a separator follows an item only while
				// index is below numberOfItems. With 3 items the children are item, separator,
				// item, separator, item, which is 5 in all.
				var index = 0;
				var numberOfItems = currentItemsSource.Count();

				foreach (var item in currentItemsSource)
				{
					View content = null;

					// ItemTemplate takes precedence, and the selector is asked per item only when
					// ItemTemplate is null.
					if (currentItemTemplate != null)
					{
						content = currentItemTemplate.CreateContent() as View;
					} 
					else if (currentItemTemplateSelector != null)
					{
						// No container is passed to SelectTemplate, so the selector must decide
						// from the item alone.
						var currentTemplate = currentItemTemplateSelector.SelectTemplate(item, null);
						content = currentTemplate.CreateContent() as View;
					} 
					else
					{
						throw new Exception("Internal exception: ItemTemplate and ItemTemplateSelector are null.");
					}

					content.BindingContext = item;

					this.stackLayout.Children.Add(content);
					index += 1;

					if (currentSeparatorItemTemplate != null)
					{
						if (index < numberOfItems)
						{
							var separator = currentSeparatorItemTemplate.CreateContent() as View;
							this.stackLayout.Children.Add(separator);
						}
					}
				}
			}
		}

		/// <summary>
		/// Appends views for newItems after the existing children without clearing. Each separator
		/// goes before its new item, and only if a child already exists, so the first row of an
		/// empty layout gets none and the item, separator, item pattern from UpdateStackLayout
		/// continues.
		/// </summary>
		private void UpdateStackLayoutNewItems(IList newItems)
		{
			lock (this.internalLock)
			{
				var currentItemTemplate = this.ItemTemplate;
				var currentItemTemplateSelector = this.ItemTemplateSelector;
				var currentSeparatorItemTemplate = this.SeparatorItemTemplate;

				if (currentItemTemplate == null && currentItemTemplateSelector == null)
					return;

				foreach (var newItem in newItems)
				{
					if (currentSeparatorItemTemplate != null)
					{
						if (this.stackLayout.Children.Count > 0)
						{
							var separator = currentSeparatorItemTemplate.CreateContent() as View;
							this.stackLayout.Children.Add(separator);
						}
					}

					View content = null;

					if (currentItemTemplate != null)
					{
						content = currentItemTemplate.CreateContent() as View;
					}
					else if (currentItemTemplateSelector != null)
					{
						var currentTemplate = currentItemTemplateSelector.SelectTemplate(newItem, null);
						content = currentTemplate.CreateContent() as View;
					}
					else
					{
						throw new Exception("Internal exception: ItemTemplate and ItemTemplateSelector are null.");
					}

					content.BindingContext = newItem;

					this.stackLayout.Children.Add(content);
				}
			}
		}

		#endregion Private methods

		#region Events

		/// <summary>
		/// Only Add at the end is applied incrementally; other Adds, Remove, Replace, Move and Reset
		/// rebuild all rows.
		/// </summary>
		private void OnItemsSourceChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			// Example: the source now holds 5 items and 2 were added at index 3, so 3 + 2 = 5 >= 5
			// and only those 2 are appended. One item added at index 1 gives 2 < 5 and forces a
			// rebuild. A negative NewStartingIndex reports no position and is also treated as an
			// append.
			if (e.Action == NotifyCollectionChangedAction.Add
				&& (e.NewStartingIndex < 0 || this.ItemsSource == null
					|| e.NewStartingIndex + e.NewItems.Count >= this.ItemsSource.Count()))
			{
				UpdateStackLayoutNewItems(e.NewItems);
			}
			else
			{
				UpdateStackLayout();
			}
		}

		#endregion Events

		#region Bindings

		public static readonly BindableProperty ItemsSourceProperty = BindableProperty.Create("ItemsSource", typeof(IEnumerable), typeof(ExtendedStackLayout), default(IEnumerable), BindingMode.TwoWay, null, propertyChanged: OnItemsSourcePropertyChanged);

		public IEnumerable ItemsSource
		{
			get { return (IEnumerable)GetValue(ItemsSourceProperty); }
			set { SetValue(ItemsSourceProperty, value); }
		}

		/// <summary>
		/// Moves the CollectionChanged subscription from the old source to the new one, then
		/// rebuilds. A source without INotifyCollectionChanged is drawn once and not tracked after
		/// that.
		/// </summary>
		private static void OnItemsSourcePropertyChanged(BindableObject bindable, object oldValue, object newValue)
		{
			var source = (ExtendedStackLayout)bindable;

			if (oldValue is INotifyCollectionChanged oldObservableCollection)
				oldObservableCollection.CollectionChanged -= source.OnItemsSourceChanged;

			if (newValue is INotifyCollectionChanged newObservableCollection)
			{
				// Removing before adding leaves exactly one subscription even if this handler was
				// already attached, so each change is handled once.
				newObservableCollection.CollectionChanged -= source.OnItemsSourceChanged;
				newObservableCollection.CollectionChanged += source.OnItemsSourceChanged;
			}

			source.UpdateStackLayout();
		}

		public static readonly BindableProperty ItemTemplateProperty = BindableProperty.Create("ItemTemplate", typeof(DataTemplate), typeof(ExtendedStackLayout), default(DataTemplate), BindingMode.TwoWay, null, propertyChanged: OnItemTemplatePropertyChanged);

		public DataTemplate ItemTemplate
		{
			get { return (DataTemplate)GetValue(ItemTemplateProperty); }
			set { SetValue(ItemTemplateProperty, value); }
		}

		/// <summary>
		/// Every row is rebuilt because the existing views were created from the previous template.
		/// </summary>
		private static void OnItemTemplatePropertyChanged(BindableObject bindable, Object oldValue, Object newValue)
		{
			var source = (ExtendedStackLayout)bindable;

			source.UpdateStackLayout();
		}

		public static readonly BindableProperty ItemTemplateSelectorProperty = BindableProperty.Create("ItemTemplateSelector", typeof(DataTemplateSelector), typeof(ExtendedStackLayout), default(DataTemplateSelector), BindingMode.TwoWay, null, propertyChanged: OnItemTemplateSelectorPropertyChanged);

		public DataTemplateSelector ItemTemplateSelector
		{
			get { return (DataTemplateSelector)GetValue(ItemTemplateSelectorProperty); }
			set { SetValue(ItemTemplateSelectorProperty, value); }
		}

		private static void OnItemTemplateSelectorPropertyChanged(BindableObject bindable, Object oldValue, Object newValue)
		{
			var source = (ExtendedStackLayout)bindable;

			source.UpdateStackLayout();
		}

		public static readonly BindableProperty SeparatorItemTemplateProperty = BindableProperty.Create("SeparatorItemTemplate", typeof(DataTemplate), typeof(ExtendedStackLayout), default(DataTemplate), BindingMode.TwoWay, null, propertyChanged: OnSeparatorItemTemplatePropertyChanged);

		public DataTemplate SeparatorItemTemplate
		{
			get { return (DataTemplate)GetValue(SeparatorItemTemplateProperty); }
			set { SetValue(SeparatorItemTemplateProperty, value); }
		}

		/// <summary>
		/// Setting this to null rebuilds the rows with no separators between them.
		/// </summary>
		private static void OnSeparatorItemTemplatePropertyChanged(BindableObject bindable, Object oldValue, Object newValue)
		{
			var source = (ExtendedStackLayout)bindable;

			source.UpdateStackLayout();
		}

		public static readonly BindableProperty SpacingProperty = BindableProperty.Create("Spacing", typeof(double), typeof(ExtendedStackLayout), default(double), BindingMode.TwoWay, null, propertyChanged: OnSpacingPropertyChanged);

		public double Spacing
		{
			get { return (double)GetValue(SpacingProperty); }
			set { SetValue(SpacingProperty, value); }
		}

		private static void OnSpacingPropertyChanged(BindableObject bindable, Object oldValue, Object newValue)
		{
			var source = (ExtendedStackLayout)bindable;

			if (newValue == null)
				source.stackLayout.Spacing = 0;
			else
				source.stackLayout.Spacing = (double)newValue;
		}

		#endregion Bindings
	}
}
