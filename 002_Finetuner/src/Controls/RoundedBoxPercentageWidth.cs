/*
 * Sizes a RoundedBox to a share of a width it is given. Whenever ParentWidth or Percentage
 * changes, the shared callback recomputes WidthRequest from both. The two can be set in any order,
 * since each change reads the current value of the other. Until both are set, one is still its
 * default of 0, so the width request stays 0.
 */
using Xamarin.Forms;

namespace Finetuner.Controls
{
    /// <summary>
    ///  the x% of the width of the parent
    /// </summary>
    public class RoundedBoxPercentageWidth : RoundedBox
    {
        public static readonly BindableProperty ParentWidthProperty = BindableProperty.Create(
            propertyName: "ParentWidth",
            returnType: typeof(double),
            declaringType: typeof(RoundedBoxPercentageWidth),
            defaultValue: default(double),
            defaultBindingMode: BindingMode.Default,
            propertyChanged: SizePropertiesChanged);

        public double ParentWidth
        {
            get => (double)GetValue(ParentWidthProperty);
            set => SetValue(ParentWidthProperty, value);
        }
        public static readonly BindableProperty PercentageProperty = BindableProperty.Create(
            propertyName: "Percentage",
            returnType: typeof(double),
            declaringType: typeof(RoundedBoxPercentageWidth),
            defaultValue: default(double),
            defaultBindingMode: BindingMode.Default,
            propertyChanged: SizePropertiesChanged);

        public double Percentage
        {
            get => (double)GetValue(PercentageProperty);
            set => SetValue(PercentageProperty, value);
        }

        private static void SizePropertiesChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var me = (RoundedBoxPercentageWidth)bindable;

            // Percentage is on a 0–100 scale: ParentWidth 300 and Percentage 25 give 300 * 25 /
            // 100 = 75.
            me.WidthRequest = me.ParentWidth * me.Percentage / 100;
        }
    }
}
