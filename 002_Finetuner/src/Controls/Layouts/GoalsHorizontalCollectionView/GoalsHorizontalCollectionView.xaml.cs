/*
 * Hosts a horizontal list whose items are shown in the inner collectionView, plus a page indicator
 * that shows how far the list has been scrolled. ItemsSource and ItemTemplate are passed straight
 * through to collectionView. If the source raises collection-change notifications, the control
 * listens to them so it can reset the indicator's item count and visibility when items change.
 * While scrolling, the horizontal offset is mapped linearly onto a fractional item number between
 * 1 and the item count. In right-to-left flow that mapping runs the other way round.
 */
using System;
using System.Collections;
using System.Collections.Specialized;
using Finetuner.Extensions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Finetuner.Controls.Layouts.GoalsHorizontalCollectionView
{
    public partial class GoalsHorizontalCollectionView : ContentView
	{
		public static readonly BindableProperty ItemsSourceProperty = BindableProperty.Create(propertyName: "ItemsSource",
															returnType: typeof(IEnumerable),
															declaringType: typeof(GoalsHorizontalCollectionView),
															propertyChanged: OnItemsSourcePropertyChanged);

		public static readonly BindableProperty ItemTemplateProperty = BindableProperty.Create(propertyName: "ItemTemplate",
															returnType: typeof(DataTemplate),
															declaringType: typeof(GoalsHorizontalCollectionView),
															propertyChanged: OnItemTemplatePropertyChanged);

		public static readonly BindableProperty ItemWidthProperty = BindableProperty.Create(propertyName: "ItemWidth",
															returnType: typeof(double),
													        declaringType: typeof(GoalsHorizontalCollectionView));

		private static void OnItemsSourcePropertyChanged(BindableObject bindable, object oldValue, object newValue)
		{
			var controlInstance = ((GoalsHorizontalCollectionView)bindable);

			if (oldValue is INotifyCollectionChanged oldObservableCollection)
        	{
        		// Detaching from the old collection stops a replaced source from still resetting
        		// this control.
        		oldObservableCollection.CollectionChanged -= controlInstance.OnItemsSourceChanged;
        	}

	        if (newValue is INotifyCollectionChanged observableCollection)
	        {
	            // Removing the handler before adding it keeps this instance subscribed at most
	            // once to the same collection.
	            observableCollection.CollectionChanged -= controlInstance.OnItemsSourceChanged;
	            observableCollection.CollectionChanged += controlInstance.OnItemsSourceChanged;
	        }

	        // This runs on every assignment, including sources that raise no change notifications.
	        controlInstance.SetupCollectionViewAndPageIndictor();
		}

		private void OnItemsSourceChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			SetupCollectionViewAndPageIndictor();
		}

		/// <summary>
		/// Called whenever the source is assigned or changes, so the indicator's position is reset
		/// to its starting end each time.
		/// </summary>
		private void SetupCollectionViewAndPageIndictor()
		{
			var itemSource = ItemsSource;
			collectionView.ItemsSource = itemSource;

			dottedPageIndicator.NumberOfItems = itemSource.Count();
			// With zero or one item, the indicator is hidden.
			dottedPageIndicator.IsVisible = itemSource.Count() > 1;

			// Starts on item 1 in left-to-right flow and on the last item otherwise, which are the
			// values the scroll mapping gives at offset 0.
			dottedPageIndicator.ActiveItemNumber = Device.FlowDirection == FlowDirection.LeftToRight ? 1 : dottedPageIndicator.NumberOfItems;
		}

		public IEnumerable ItemsSource
		{
			get => (IEnumerable)GetValue(ItemsSourceProperty);
			set => SetValue(ItemsSourceProperty, value);
		}

		private static void OnItemTemplatePropertyChanged(BindableObject bindable, object oldValue, object newValue)
		{
			var controlInstance = ((GoalsHorizontalCollectionView) bindable);

			// The value is cast to DataTemplate, so only a DataTemplate or null can be bound here.
			controlInstance.collectionView.ItemTemplate = (DataTemplate) newValue;
		}

		public DataTemplate ItemTemplate
		{
			get => (DataTemplate)GetValue(ItemTemplateProperty);
			set => SetValue(ItemTemplateProperty, value);
		}

		public double ItemWidth
		{
			get => (double) GetValue(ItemWidthProperty);
			set => SetValue(ItemWidthProperty, value);
		}

        private bool IsLeftFlow => Device.FlowDirection == FlowDirection.LeftToRight;

		public GoalsHorizontalCollectionView ()
		{
			InitializeComponent ();

            var linearItemsLayout = new LinearItemsLayout(ItemsLayoutOrientation.Horizontal);            
            
            // Snap points are set only in left-to-right flow; in right-to-left the layout keeps
            // its defaults.
            if (IsLeftFlow)
            {
                linearItemsLayout.SnapPointsAlignment = SnapPointsAlignment.Start;
                linearItemsLayout.SnapPointsType = SnapPointsType.MandatorySingle;
            }

            collectionView.ItemsLayout = linearItemsLayout;
		}

		/// <summary>
		/// Example: ItemWidth 300 and 4 items give a maximum offset of 900. At offset 300,
		/// left-to-right gives 1 + 300·3/900 = 2. Right-to-left gives 4 + 300·(−3)/900 = 3.
		/// </summary>
		private void OnCollectionViewScrolled(object sender, ItemsViewScrolledEventArgs args)
		{
			if (ItemWidth < 0) return;

			var maxOffsetHorizontal = ItemWidth * (dottedPageIndicator.NumberOfItems - 1);

			// Zero comes from a single item or a zero width; returning here avoids dividing by
			// zero in the mapping.
			if (maxOffsetHorizontal.Equals(0)) return;

			var offset = args.HorizontalOffset;

			var mappedValue = MapValueFromOneRangeToAnother(offset, 0, maxOffsetHorizontal,
				Device.FlowDirection == FlowDirection.LeftToRight
					? 1
					: dottedPageIndicator.NumberOfItems,
				Device.FlowDirection == FlowDirection.LeftToRight
					? dottedPageIndicator.NumberOfItems
					: 1);

			dottedPageIndicator.ActiveItemNumber = mappedValue;
		}

		/// <summary>
		/// Plain linear interpolation with no clamping, so offsets outside 0..max give item numbers
		/// outside the destination range.
		/// </summary>
		private double MapValueFromOneRangeToAnother
			(double sourceRangeValue, double sourceRangeLeft, double sourceRangeRight, double destinationRangeLeft, double destinationRangeRight)
		{

			var numerator = (sourceRangeValue - sourceRangeLeft) * (destinationRangeRight - destinationRangeLeft);
			var denominator = sourceRangeRight - sourceRangeLeft;
			var result = destinationRangeLeft + (numerator / denominator);
			return result;
		}
	}
}
