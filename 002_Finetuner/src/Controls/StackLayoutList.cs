/*
 * Renders a bound list as a plain stack of views, one per item, each made from ItemTemplate with
 * the item as its binding context. A thin grey line can optionally be drawn between items. Setting
 * ItemsSource or ItemTemplate rebuilds all children from scratch. If the source raises collection
 * change events, the control subscribes and keeps the handler so it can detach it later; removals
 * then trigger a full rebuild rather than an edit of single children.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using Xamarin.Forms;

namespace Finetuner.Controls
{
    public class StackLayoutList : StackLayout
    {
        public static readonly BindableProperty ItemsSourceProperty = BindableProperty.Create(
            propertyName: "ItemsSource",
            returnType: typeof(IList),
            declaringType: typeof(StackLayoutList),
            propertyChanged: OnItemsSourceChanged);

        public IList ItemsSource
        {
            get => (IList)GetValue(ItemsSourceProperty);
            set => SetValue(ItemsSourceProperty, value);
        }

        /// <summary>
        /// Handler attached to the current source's CollectionChanged event; it is kept so the next
        /// ItemsSource change can detach it and the old collection stops driving this layout.
        /// </summary>
        private NotifyCollectionChangedEventHandler collectionChangedHandler;

        public static readonly BindableProperty HasSeperatorLineProperty = BindableProperty.Create(
            propertyName: "HasSeperatorLine",
            returnType: typeof(bool),
            declaringType: typeof(StackLayoutList),
            defaultValue: false);

        public bool HasSeperatorLine
        {
            get => (bool)GetValue(HasSeperatorLineProperty);
            set => SetValue(HasSeperatorLineProperty, value);
        }

        public static readonly BindableProperty ItemTemplateProperty = BindableProperty.Create(
            propertyName: "ItemTemplate",
            returnType: typeof(DataTemplate),
            declaringType: typeof(StackLayoutList),
            propertyChanged: OnItemTemplateChanged);

        /// <summary>
        /// A new template only rebuilds when there are items to show; with no source, nothing is
        /// built.
        /// </summary>
        private static void OnItemTemplateChanged(BindableObject pObj, object pOldVal, object pNewVal)
        {
            StackLayoutList layout = pObj as StackLayoutList;

            if (layout != null && layout.ItemsSource != null)
            {
                layout.BuildLayout();
            }
        }

        public DataTemplate ItemTemplate
        {
            get => (DataTemplate)GetValue(ItemTemplateProperty);
            set => SetValue(ItemTemplateProperty, value);
        }

        static void OnItemsSourceChanged(BindableObject pObj, object pOldVal, object pNewVal)
        {
            var layout = pObj as StackLayoutList;

            INotifyCollectionChanged newValueAsObservableCollection = pNewVal as INotifyCollectionChanged;
            INotifyCollectionChanged oldValueAsObservableCollection = pOldVal as INotifyCollectionChanged;

            // Detach from the old collection before subscribing to the new one, otherwise both
            // would trigger rebuilds.
            if (oldValueAsObservableCollection != null && layout?.collectionChangedHandler != null)
            {
                oldValueAsObservableCollection.CollectionChanged -= layout.collectionChangedHandler;
                layout.collectionChangedHandler = null;
            }

            if (newValueAsObservableCollection != null)
            {
                // The lambda captures layout, so events from the collection act on this control.
                NotifyCollectionChangedEventHandler handler = new NotifyCollectionChangedEventHandler((sender, e) =>
                {
                    switch (e.Action)
                    {
                        case NotifyCollectionChangedAction.Add:
                            // when items are added to observable collection and if theres no corresponding view creat one add it

                            foreach (var item in e.NewItems)
                            {
                                // A return here or below leaves the whole handler, so later items
                                // in the same event are not looked at.
                                foreach (var view in layout.ItemsSource.OfType<View>()) 
                                {
                                    if (view.BindingContext == item)
                                    {
                                        return; 
                                    }
                                }

                                // With no template, the handler stops without rebuilding.
                                View newView = (View)layout.ItemTemplate?.CreateContent();

                                if (newView == null)
                                {
                                    return;
                                }

                                newView.BindingContext = item;
                                layout.BuildLayout();
                            }

                            break;
                        case NotifyCollectionChangedAction.Remove:
                            // Remove rebuilds everything and only needs a template; ItemsSource
                            // already lacks the removed items when the event fires.
                            if (layout != null && layout.ItemTemplate != null) // to get rid of crash because oldItems is null witch is false and if you remove group throu selectgroup popup
                            {
                                layout.BuildLayout();
                            }
                            break;
                        // Replace and Move leave the current children unchanged until some later
                        // rebuild.
                        case NotifyCollectionChangedAction.Replace:
                            break;
                        case NotifyCollectionChangedAction.Move:
                            break;
                        case NotifyCollectionChangedAction.Reset:
                            // Reset only clears; children come back on the next rebuild, such as
                            // after a Remove.
                            layout.Children.Clear();
                            break;
                    }
                });

                newValueAsObservableCollection.CollectionChanged += handler;

                if (layout != null)
                {
                    layout.collectionChangedHandler = handler;
                }
            }

            // Build the views of the new source at once; a null source makes BuildLayout just
            // clear the children.
            if (layout != null && layout.ItemTemplate != null) // to get rid of crash because oldItems is null witch is false and if you remove group throu selectgroup popup
            {
                layout.BuildLayout();
            }
        }

        /// <summary>
        /// Recreates every child view from ItemsSource in order. ItemTemplate must be set whenever
        /// ItemsSource has items.
        /// </summary>
        void BuildLayout()
        {
            Children.Clear();

            if (ItemsSource == null)
            {
                return;
            }

            foreach (var item in ItemsSource)
            {
                View listItemView = (View)ItemTemplate.CreateContent();
                listItemView.BindingContext = item;
                Children.Add(listItemView);

                // Separators go between items, not after the last: with three items the children
                // are item, line, item, line, item.
                if (HasSeperatorLine && ItemsSource.IndexOf(item) != ItemsSource.Count - 1)
                {
                    BoxView line = new BoxView() { HeightRequest = 1, Margin = new Thickness(-20, 0, -20, 0), BackgroundColor = (Color)Xamarin.Forms.Application.Current.Resources["LightGrayColor"] };
                    Children.Add(line);
                }
            }
        }
    }
}
