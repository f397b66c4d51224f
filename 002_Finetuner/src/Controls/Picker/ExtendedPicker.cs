/*
 * Subclasses the Xamarin.Forms Picker without adding any behaviour.
 */
using Xamarin.Forms;

namespace Finetuner.Controls.Picker
{
    public class ExtendedPicker : Xamarin.Forms.Picker
    {
        public ExtendedPicker()
        {
        }
    }
}
