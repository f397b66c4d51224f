/*
 * A card view that shows an image, a title and two optional lines of text, each held in a bindable
 * property so it can be set from XAML or bound to data. Each property has a static change callback
 * that casts the bindable back to this control and copies the new value onto a named child element
 * created by InitializeComponent. The image, title, subtitle and sub-subtitle are written to
 * diamondImage, titleLabel, subTitleLabel and subSubTitleLabel, and the colour goes to
 * subSubTitleLabel. The two subtitle callbacks also show or hide their label, based on whether the
 * text is empty.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Finetuner.Controls.Cards
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MedicalDeviceControl : ContentView
    {
        public static readonly BindableProperty ImageSourceProperty = 
            BindableProperty.Create("ImageSource", typeof(string), typeof(MedicalDeviceControl), null, BindingMode.OneWay, null, OnImageSourceChanged);
        
        /// <summary>
        /// The string is taken as a file name and wrapped with ImageSource.FromFile, so the image
        /// only changes when the bound value changes.
        /// </summary>
        private static void OnImageSourceChanged(BindableObject bindable, object oldValue, object newValue)
        {
            MedicalDeviceControl control = (MedicalDeviceControl)bindable;
            control.diamondImage.Source = Xamarin.Forms.ImageSource.FromFile((string)newValue);
        }

        public string ImageSource
        {
            get => (string)GetValue(ImageSourceProperty);
            set { SetValue(ImageSourceProperty, value); }
        }

        public static readonly BindableProperty TitleProperty =
            BindableProperty.Create("Title", typeof(string), typeof(MedicalDeviceControl), "", BindingMode.OneWay, null, OnTitlePropertyChanged);

        private static void OnTitlePropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            MedicalDeviceControl control = (MedicalDeviceControl)bindable;
            control.titleLabel.Text = (string)newValue;
        }

        public string Title
        {
            get => (string)GetValue(TitleProperty);
            set { SetValue(TitleProperty, value); }
        }

        public static readonly BindableProperty SubTitleProperty =
            BindableProperty.Create("SubTitle", typeof(string), typeof(MedicalDeviceControl), null, BindingMode.OneWay, null, OnSubTitlePropertyChanged);

        /// <summary>
        /// The label text is cleared when a value is removed and replaced when one is added.
        /// Visibility is then read back from SubTitle, which already holds newValue when this runs.
        /// For example, going from "A" to null leaves the text null and the label hidden, and going
        /// from "A" to "" hides it as well.
        /// </summary>
        private static void OnSubTitlePropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            MedicalDeviceControl control = (MedicalDeviceControl)bindable;

            if (oldValue != null)
            {
                control.subTitleLabel.Text = null;
            }

            if (newValue != null)
            {
                control.subTitleLabel.Text = (string)newValue;
            }

            control.subTitleLabel.IsVisible = !String.IsNullOrEmpty(control.SubTitle);
        }

        public string SubTitle
        {
            get => (string)GetValue(SubTitleProperty);
            set { SetValue(SubTitleProperty, value); }
        }

        public static readonly BindableProperty SubSubTitleProperty =
            BindableProperty.Create("SubSubTitle", typeof(string), typeof(MedicalDeviceControl), null, BindingMode.OneWay, null, OnSubSubTitlePropertyChanged);

        /// <summary>
        /// Uses the same clear, set and show-or-hide steps as the subtitle callback, but on
        /// subSubTitleLabel.
        /// </summary>
        private static void OnSubSubTitlePropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            MedicalDeviceControl control = (MedicalDeviceControl)bindable;

            if (oldValue != null)
            {
                control.subSubTitleLabel.Text = null;
            }

            if (newValue != null)
            {
                control.subSubTitleLabel.Text = (string)newValue;
            }

            control.subSubTitleLabel.IsVisible = !String.IsNullOrEmpty(control.SubSubTitle);
        }

        public string SubSubTitle
        {
            get => (string)GetValue(SubSubTitleProperty);
            set { SetValue(SubSubTitleProperty, value); }
        }

        public static readonly BindableProperty SubSubTitleColorProperty =
            BindableProperty.Create("SubSubTitleColor", typeof(Color), typeof(MedicalDeviceControl), null, BindingMode.OneWay, null, OnSubSubTitleColorPropertyChanged);

        /// <summary>
        /// Only the sub-subtitle label takes this colour; the title and subtitle labels keep
        /// theirs.
        /// </summary>
        private static void OnSubSubTitleColorPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            MedicalDeviceControl control = (MedicalDeviceControl)bindable;

            if (newValue != null)
            {
                control.subSubTitleLabel.TextColor = (Color)newValue;
            }
        }

        public Color SubSubTitleColor
        {
            get => (Color)GetValue(SubSubTitleColorProperty);
            set { SetValue(SubSubTitleColorProperty, value); }
        }
        
        
        public MedicalDeviceControl()
        {
            InitializeComponent();

            // Starts hidden because visibility is otherwise only updated inside the SubSubTitle
            // change callback, so the label appears only after a non-empty value is assigned.
            this.subSubTitleLabel.IsVisible = false;
        }
    }
}
