/*
 * Shows near-field search progress as a progress bar alongside a user image and a device image,
 * all driven by bindable properties. Each property's changed callback casts the bindable back to
 * this control and pushes the new value onto a named child element from the XAML. Progress changes
 * also flip the device image's animation on or off, unless a three-second throttle reports that it
 * is throttling.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Finetuner.Utils;

namespace Finetuner.Controls.NearFieldSearchProgressBar
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NearFieldSearchProgressBar : ContentView
    {
        public static readonly BindableProperty UserImageSourceProperty = BindableProperty.Create(nameof(UserImageSource), typeof(ImageSource), typeof(NearFieldSearchProgressBar), null, BindingMode.OneWay, propertyChanged: OnUserImageSourcePropertyChanged);

        public ImageSource UserImageSource
        {
            get => (ImageSource) GetValue(UserImageSourceProperty);
            set => SetValue(UserImageSourceProperty, value);
        }

        private static void OnUserImageSourcePropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var progressBar = (NearFieldSearchProgressBar) bindable;
            // A string value is treated as a file path and loaded with ImageSource.FromFile; any
            // other value is cast to ImageSource unchanged.
            progressBar.UserImage.Source = newValue is string ? ImageSource.FromFile((string) newValue) : (ImageSource) newValue;
        }
        
        public static readonly BindableProperty DeviceImageSourceProperty = BindableProperty.Create(nameof(DeviceImageSource), typeof(ImageSource), typeof(NearFieldSearchProgressBar), null, BindingMode.OneWay, propertyChanged: OnDeviceImageSourcePropertyChanged);

        public ImageSource DeviceImageSource
        {
            get => (ImageSource) GetValue(DeviceImageSourceProperty);
            set => SetValue(DeviceImageSourceProperty, value);
        }

        private static void OnDeviceImageSourcePropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var progressBar = (NearFieldSearchProgressBar) bindable;
            // Unlike the user image, no string conversion happens here; the value is cast straight
            // to ImageSource.
            progressBar.DeviceImage.ImageSource = (ImageSource) newValue;
        }

        public static readonly BindableProperty ProgressProperty = BindableProperty.Create(nameof(Progress), typeof(double), typeof(NearFieldSearchProgressBar), null, BindingMode.OneWay, propertyChanged: OnProgressPropertyChanged);

        public double Progress
        {
            get => (double) GetValue(ProgressProperty);
            set => SetValue(ProgressProperty, value);
        }

        private static void OnProgressPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var progressBar = (NearFieldSearchProgressBar) bindable;
            // The inner bar is updated before the throttle check, so the progress shown stays
            // current even when the animation toggle is skipped.
            progressBar.ProgressBar.Progress = (double) newValue;
            if (progressBar.animationThrottle.IsThrottling()) return;
            // Each unthrottled progress change inverts the animation flag, so successive such
            // changes alternate it on, off, on.
            progressBar.DeviceImage.IsAnimated = !progressBar.DeviceImage.IsAnimated;
        }
        
        /// <summary>
        /// One throttle per control instance, shared by all progress changes and built with a 3000
        /// ms window.
        /// </summary>
        readonly Throttle animationThrottle = new Throttle(TimeSpan.FromMilliseconds(3000));
        public NearFieldSearchProgressBar()
        {
            // Creates the XAML children (UserImage, DeviceImage, ProgressBar) that the changed
            // callbacks write to; field initializers such as the throttle run before this.
            InitializeComponent();
        }
    }
}
