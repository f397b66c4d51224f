/*
 * Builds one goal card's view tree in code and returns it as the data template's content. A padded
 * ContentView wraps a styled Frame. The Frame holds a two-row Grid: a top grid with achievement
 * stars above a circular progress bar, and a description label below it. Each value is bound
 * against the item's binding context. Resources and named references are resolved through
 * ProvideMarkupValue. That method passes along the chain of parent elements, so each call lists
 * the target element first and then its ancestors outward.
 */
using System.Reflection;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;
using Xamarin.Forms.Xaml.Internals;

namespace Finetuner.Views.Statistics
{
	public partial class StatisticsPage : Finetuner.Views.Base.BaseContentPage
	{
		private sealed partial class GoalCardTemplate
		{
			internal object LoadDataTemplate()
			{
				ContentView _ContentView = new ContentView();
				// A fresh scope is attached to the root so that names resolved while building
				// belong to this card instance.
				NameScope _NameScope = new NameScope();
				NameScope.SetNameScope(_ContentView, _NameScope);
				_ContentView.Padding = new Thickness(22, 0, 22, 0);

				// Goal card
				Frame _Frame = new Frame();
				_Frame.Style = (Style)ProvideMarkupValue(
					new StaticResourceExtension { Key = "CardFrameStyle" },
					VisualElement.StyleProperty, _NameScope, _Frame, _ContentView);
				_Frame.Padding = new Thickness(0);

				// No names are registered in the fresh scope, so the named layout must be found
				// through the scopes of the parent objects supplied to the lookup.
				object _CardsStackLayout = ProvideMarkupValue(
					new ReferenceExtension { Name = "dataLoggingCardsStackLayout" },
					typeof(BindingExtension).GetRuntimeProperty("Source"), _NameScope, _Frame, _ContentView);
				// Ties the card's width to that layout's current Width, so the card re-measures
				// whenever the layout resizes.
				_Frame.SetBinding(VisualElement.WidthRequestProperty, new Binding("Width", source: _CardsStackLayout));

				IValueConverter _Converter = (IValueConverter)ProvideMarkupValue(
					new StaticResourceExtension { Key = "dataLoggingTypeToActiveGoalCardConverter" },
					typeof(BindingExtension).GetRuntimeProperty("Converter"), _NameScope, _Frame, _ContentView);
				// AutomationId is derived from the item's TargetDataType via the converter rather
				// than being fixed, giving each card type its own identifier.
				_Frame.SetBinding(Element.AutomationIdProperty, new Binding("TargetDataType", converter: _Converter));

				Grid _Grid = new Grid();
				_Grid.RowSpacing = 5;
				// Star heights share the space left after RowSpacing. For example, a 105-unit grid
				// leaves 100, split 60 and 40.
				_Grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(60, GridUnitType.Star) });
				_Grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(40, GridUnitType.Star) });

				Grid _Grid1 = new Grid();
				_Grid1.Margin = new Thickness(20, 10, 20, 0);
				Grid.SetRow(_Grid1, 0);
				// The 35/30/35 split keeps column 1 centred, and both the stars and the progress
				// bar sit in that column.
				_Grid1.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(35, GridUnitType.Star) });
				_Grid1.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(30, GridUnitType.Star) });
				_Grid1.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(35, GridUnitType.Star) });
				_Grid1.RowDefinitions.Add(new RowDefinition { Height = new GridLength(30, GridUnitType.Star) });
				_Grid1.RowDefinitions.Add(new RowDefinition { Height = new GridLength(70, GridUnitType.Star) });

				global::Finetuner.Views.Statistics.ExtractedViews.Goal.AchievementStars _AchievementStars = new global::Finetuner.Views.Statistics.ExtractedViews.Goal.AchievementStars();
				_AchievementStars.SetValue(Grid.RowProperty, 0);
				_AchievementStars.SetValue(Grid.ColumnProperty, 1);
				_AchievementStars.SetBinding(global::Finetuner.Views.Statistics.ExtractedViews.Goal.AchievementStars.AchievementLevelProperty, new Binding("AchievementLevel"));
				_Grid1.Children.Add(_AchievementStars);

				global::Finetuner.Controls.ProgressBars.CircularProgressBar _CircularProgressBar = new global::Finetuner.Controls.ProgressBars.CircularProgressBar();
				_CircularProgressBar.SetValue(Grid.RowProperty, 1);
				_CircularProgressBar.SetValue(Grid.ColumnProperty, 1);
				_CircularProgressBar.SetValue(global::Finetuner.Controls.ProgressBars.CircularProgressBar.ProgressBarThicknessProperty, 8d);
				// The bar's maximum is the daily target and its value is the current average, so
				// the fill shows progress toward the goal.
				_CircularProgressBar.SetBinding(global::Finetuner.Controls.ProgressBars.CircularProgressBar.MaximumValueProperty, new Binding("TargetAverageValueHoursPerDay"));
				_CircularProgressBar.SetBinding(global::Finetuner.Controls.ProgressBars.CircularProgressBar.ValueProperty, new Binding("CurrentAverageUsageInHours"));
				_Grid1.Children.Add(_CircularProgressBar);
				_Grid.Children.Add(_Grid1);

				Label _Label = new Label();
				_Label.SetValue(Grid.RowProperty, 1);
				_Label.Margin = new Thickness(20, 0, 20, 10);
				_Label.HorizontalTextAlignment = TextAlignment.Center;
				_Label.SetBinding(Label.TextProperty, new Binding("GoalDescription"));
				_Label.FontFamily = (string)ProvideMarkupValue(
					new StaticResourceExtension { Key = "OpenSansRegular" },
					Label.FontFamilyProperty, _NameScope, _Label, _Grid, _Frame, _ContentView);
				_Label.FontSize = 15;
				_Label.TextColor = (Color)ProvideMarkupValue(
					new StaticResourceExtension { Key = "TintInactiveColor" },
					Label.TextColorProperty, _NameScope, _Label, _Grid, _Frame, _ContentView);
				_Grid.Children.Add(_Label);

				_Frame.Content = _Grid;
				_ContentView.Content = _Frame;
				return _ContentView;
			}

			/// <summary>
			/// Resolves a markup extension outside the XAML loader. It concatenates the passed
			/// elements, innermost first, with parentValues, so lookups walk from the target
			/// outward to the enclosing objects.
			/// </summary>
			private object ProvideMarkupValue(IMarkupExtension extension, object targetProperty, INameScope nameScope, params object[] elements)
			{
				object[] parents = new object[elements.Length + parentValues.Length];
				elements.CopyTo(parents, 0);
				parentValues.CopyTo(parents, elements.Length);

				// The same provider is registered under both service types.
				// StaticResourceExtension reads the target and parents, and ReferenceExtension
				// needs the reference lookup that this provider also supplies.
				SimpleValueTargetProvider valueTargetProvider = new SimpleValueTargetProvider(parents, targetProperty, nameScope);
				XamlServiceProvider serviceProvider = new XamlServiceProvider();
				serviceProvider.Add(typeof(IProvideValueTarget), valueTargetProvider);
				serviceProvider.Add(typeof(IReferenceProvider), valueTargetProvider);
				return extension.ProvideValue(serviceProvider);
			}
		}
	}
}
