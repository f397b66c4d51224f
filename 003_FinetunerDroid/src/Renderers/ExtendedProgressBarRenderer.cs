/*
 * Styles progress bars whose element is an ExtendedProgressBar by swapping in a layer drawable
 * from resources and colouring its fill with ProgressColor; other progress bars keep their default
 * look. On API 21 and later the fill colour goes through ProgressTintList. On older versions a
 * colour filter is instead applied to a mutated copy of the drawable, which is then set back on
 * the control.
 */
namespace Finetuner.Droid.Renderers
{
    using Android.Content;
    using Android.Content.Res;
    using Android.Graphics;
    using Android.Graphics.Drawables;
    using Android.Support.V7.Content.Res;
    using Finetuner.Controls;
    using Xamarin.Forms.Platform.Android;
    using ColorExtension = Xamarin.Forms.Platform.Android.ColorExtensions;

    public class ExtendedProgressBarRenderer : ProgressBarRenderer
    {
        /// <summary>
        /// Evaluated once per process, because ProgressTintList exists only from API level 21.
        /// </summary>
        private static readonly bool _isTintSupported = (int)global::Android.OS.Build.VERSION.SdkInt >= 21;

        public ExtendedProgressBarRenderer(Context context)
            : base(context)
        {
        }

        protected override void OnElementChanged(ElementChangedEventArgs<Xamarin.Forms.ProgressBar> e)
        {
            base.OnElementChanged(e);

            if (this.Element is ExtendedProgressBar view)
            {
                var progressDrawable = AppCompatResources.GetDrawable(this.Context, Resource.Drawable.layer_progress);
                this.Control.ProgressDrawable = progressDrawable;

                this.Control.ProgressDrawable.SetColorFilter(ColorExtension.ToAndroid(view.BackColor), PorterDuff.Mode.Dst);

                // Set progress fill colour
                if (_isTintSupported)
                {
                    this.Control.ProgressTintList = ColorStateList.ValueOf(ColorExtension.ToAndroid(view.ProgressColor));
                }
                else
                {
                    // Mutate stops the filter from affecting other drawables loaded from the same
                    // resource, which otherwise share state.
                    var drawable = this.Control.ProgressDrawable.Mutate();
                    drawable.SetColorFilter(ColorExtension.ToAndroid(view.ProgressColor), PorterDuff.Mode.Dst);
                    this.Control.ProgressDrawable = drawable;
                }
            }
        }
    }
}
