/*
 * A reusable view that shows a text on the XAML-defined button and colours it by selection state.
 * Tapping it reports the control's Status value through the FeedbackButtonSelected delegate. Text,
 * FontFamily and FontSize are copied into the button by their change callbacks. The two colour
 * properties have no callbacks and are only read by ApplySelectionColor, which runs at
 * construction and whenever IsSelected changes or is set.
 */
using System;
using Finetuner.Services.Feedback.Models;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Finetuner.Controls.FeedbackControls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LabelSwitch : ContentView
    {
        /// <summary>
        /// Bindable properties do not raise propertyChanged for their default values, so the empty
        /// default never reaches the button and the button keeps its XAML text until Text is
        /// assigned.
        /// </summary>
        public static BindableProperty TextProperty = BindableProperty.Create(propertyName: "Text", returnType: typeof(string), declaringType: typeof(LabelSwitch), propertyChanged: OnTextPropertyChanged, defaultValue: "", defaultBindingMode: BindingMode.TwoWay);

        static void OnTextPropertyChanged(BindableObject bindable, object oldvalue, object newvalue)
        {
            var control = (LabelSwitch)bindable;
            // The callback writes to the button, so it relies on InitializeComponent having
            // already created it.
            control.button.Text = (string)newvalue;
        }

        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }



        /// <summary>
        /// There is no explicit default, so FontFamily starts as null. The button keeps its own
        /// font until a value is assigned.
        /// </summary>
        public static BindableProperty FontFamilyProperty = BindableProperty.Create(propertyName: "FontFamily", returnType: typeof(string), declaringType: typeof(LabelSwitch), propertyChanged: OnFontFamilyPropertyChanged, defaultBindingMode: BindingMode.TwoWay);

        static void OnFontFamilyPropertyChanged(BindableObject bindable, object oldvalue, object newvalue)
        {
            var control = (LabelSwitch)bindable;
            control.button.FontFamily = (string)newvalue;
        }

        public string FontFamily
        {
            get { return (string)GetValue(FontFamilyProperty); }
            set { SetValue(FontFamilyProperty, value); }
        }



        /// <summary>
        /// The 15.0 default is not pushed to the button. If FontSize is never set, the button keeps
        /// whatever size its XAML gives it, and reading FontSize still returns 15.0.
        /// </summary>
        public static BindableProperty FontSizeProperty = BindableProperty.Create(propertyName: "FontSize", returnType: typeof(double), declaringType: typeof(LabelSwitch), propertyChanged: OnFontSizePropertyChanged, defaultValue: 15.0, defaultBindingMode: BindingMode.TwoWay);

        static void OnFontSizePropertyChanged(BindableObject bindable, object oldvalue, object newvalue)
        {
            var control = (LabelSwitch)bindable;
            control.button.FontSize = (double)newvalue;
        }

        public double FontSize
        {
            get { return (double)GetValue(FontSizeProperty); }
            set { SetValue(FontSizeProperty, value); }
        }

        /// <summary>
        /// The registered name matches the CLR property spelled as it stands, so bindings by that
        /// name resolve. Without a change callback, a new colour is only shown at the next
        /// ApplySelectionColor call.
        /// </summary>
        public static BindableProperty NotSelectedTextColorProperty = BindableProperty.Create(propertyName: "NotSlectedTextColor", returnType: typeof(Color), declaringType: typeof(LabelSwitch), defaultValue: Color.FromHex("#9b9b9b"), defaultBindingMode: BindingMode.TwoWay);

        public Color NotSlectedTextColor
        {
            get { return (Color)GetValue(NotSelectedTextColorProperty); }
            set { SetValue(NotSelectedTextColorProperty, value); }
        }

        public static BindableProperty SelectedTextColorProperty = BindableProperty.Create(propertyName: "SelectedTextColor", returnType: typeof(Color), declaringType: typeof(LabelSwitch), defaultValue: Color.FromHex("#ff0000"), defaultBindingMode: BindingMode.TwoWay);

        public Color SelectedTextColor
        {
            get { return (Color)GetValue(SelectedTextColorProperty); }
            set { SetValue(SelectedTextColorProperty, value); }
        }

        public static BindableProperty IsSelectedProperty = BindableProperty.Create(propertyName: "IsSelected", returnType: typeof(bool), declaringType: typeof(LabelSwitch), propertyChanged: OnIsSelectedPropertyChanged, defaultValue: false, defaultBindingMode: BindingMode.TwoWay);

        static void OnIsSelectedPropertyChanged(BindableObject bindable, object oldvalue, object newvalue)
        {
            ((LabelSwitch)bindable).ApplySelectionColor();
        }

        private void ApplySelectionColor()
        {
            // If SelectedTextColor changes while IsSelected is true, the button keeps its old
            // colour until IsSelected is toggled or set again.
            button.TextColor = IsSelected ? SelectedTextColor : NotSlectedTextColor;
        }

        /// <summary>
        /// The colour is applied in this setter and whenever the value changes through a binding or
        /// SetValue.
        /// </summary>
        public bool IsSelected
        {
            get { return (bool)GetValue(IsSelectedProperty); }
            set
            {
                // Set the value first so the colour below follows the new state.
                SetValue(IsSelectedProperty, value);
                ApplySelectionColor();
            }
        }

        /// <summary>
        /// Nothing in this control reacts to Status changing. It is only read when the view is
        /// tapped.
        /// </summary>
        public static BindableProperty FeedbackStatusProperty = BindableProperty.Create(propertyName: "Status", returnType: typeof(FeedbackStatus), declaringType: typeof(LabelSwitch), defaultValue: FeedbackStatus.None, defaultBindingMode: BindingMode.TwoWay);

        public FeedbackStatus Status
        {
            get { return (FeedbackStatus)GetValue(FeedbackStatusProperty); }
            set { SetValue(FeedbackStatusProperty, value); }
        }

        /// <summary>
        /// The no-op default lets a tap be handled safely before any consumer assigns a handler.
        /// </summary>
        public FeedbackButtonSelectedDelegate FeedbackButtonSelected { get; set; } = new FeedbackButtonSelectedDelegate(_ => { });

        public LabelSwitch()
        {
            InitializeComponent();
            // This runs once so the initial false state shows NotSlectedTextColor, because the
            // IsSelected default never triggers its callback.
            ApplySelectionColor();
        }

        private void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            // The current Status is passed at tap time, so a later binding update changes what the
            // next tap reports.
            FeedbackButtonSelected(Status);
        }
    }
}
