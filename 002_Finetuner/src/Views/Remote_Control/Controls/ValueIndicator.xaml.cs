/*
 * Animates the inner indicator's Percentage whenever the bindable Value changes. The
 * property-changed callback hands the new and old values to SetValueAnimated. That method passes
 * both through NumericalUtility.Constrain with bounds 0 and 1, stops any running tween, and
 * animates from old to new times 100 over AnimationRate milliseconds.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Dradedor.Legacy.Core.Utility.Common;

namespace Finetuner.Views.Remote_Control.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ValueIndicator : ContentView
    {
        public ValueIndicator()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Abort and Commit share this name, so a new Value change cancels a tween that is still
        /// running.
        /// </summary>
        const string valueAnimationHandle = "ValueAnim";

        public static readonly BindableProperty ValueProperty = BindableProperty.Create(nameof(Value), typeof(double), typeof(ValueIndicator), 0.0, propertyChanged: ValuePropertyChanged);
        public double Value
        {
            get => (double)GetValue(ValueProperty);
            set => SetValue(ValueProperty, value);
        }
        static void ValuePropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var obj = (ValueIndicator)bindable;
            obj.SetValueAnimated((double)newValue, (double)oldValue);
        }



        public static readonly BindableProperty AnimationRateProperty = BindableProperty.Create(nameof(AnimationRate), typeof(int), typeof(ValueIndicator), defaultValue: 150);
        public int AnimationRate
        {
            get => (int)GetValue(AnimationRateProperty);
            set => SetValue(AnimationRateProperty, value);
        }

        void SetValueAnimated(double newValue, double oldValue)
        {
            newValue = NumericalUtility.Constrain(newValue, 0, 1);
            oldValue = NumericalUtility.Constrain(oldValue, 0, 1);

            // The new tween starts at oldValue, not at wherever the aborted tween stopped.
            indicator.AbortAnimation(valueAnimationHandle);

            var anim = new Animation((double v) => indicator.Percentage = v * 100, oldValue, newValue, easing: Easing.CubicInOut);
            // The frame rate is 16 / 2 = 8 ms. The length defaults to 150 ms.
            anim.Commit(indicator, valueAnimationHandle, 16 / 2, (uint)AnimationRate);
        }
    }
}
