/*
 * Extends RoundedBox with one bindable double, VisibleWidthPercentage, that starts at 100 and is
 * bound one way by default.
 */
using Xamarin.Forms;

namespace Finetuner.Controls
{
    public class RoundedBoxPartialWidth : RoundedBox
    {
        /// <summary>
        ///  in percentage how how wide the box will be initialized.
        /// </summary>
        public static readonly BindableProperty VisibleWidthPercentageProperty = BindableProperty.Create(
            propertyName: "VisibleWidthPercentage",
            returnType: typeof(double),
            declaringType: typeof(RoundedBoxPartialWidth),
            defaultValue: 100d,
            defaultBindingMode: BindingMode.OneWay);

        /// <summary>
        /// CLR wrapper over the bindable property; reads and writes go through GetValue and
        /// SetValue so bindings and styles see every change.
        /// </summary>
        public double VisibleWidthPercentage
        {
            get => (double)GetValue(VisibleWidthPercentageProperty);
            set => SetValue(VisibleWidthPercentageProperty, value);
        }
    }
}
