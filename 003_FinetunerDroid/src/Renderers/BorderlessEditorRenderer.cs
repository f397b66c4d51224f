/*
 * Replaces the native background of the shared Editor's Android text view with a transparent
 * colour drawable, so the text is shown with no visible frame.
 */
using System.ComponentModel;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Finetuner.Controls;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

namespace Finetuner.Droid.Renderers
{
    internal class BorderlessEditorRenderer : EditorRenderer
    {
        public BorderlessEditorRenderer(Context context) : base(context)
        {
        }

        protected override void OnElementChanged(ElementChangedEventArgs<Editor> e)
        {
            base.OnElementChanged(e);

            // Control is created by the base call above, so this check must run after it.
            if (Control != null)
            {
                Control.Background = new ColorDrawable(Android.Graphics.Color.Transparent);
            }
        }
    }
}
