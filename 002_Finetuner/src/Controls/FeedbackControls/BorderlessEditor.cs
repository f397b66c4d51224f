/*
 * Editor subclass that adds no members or behaviour of its own.
 */
using Xamarin.Forms;

namespace Finetuner.Controls.FeedbackControls
{
    public class BorderlessEditor : Editor
    {
        public BorderlessEditor()
        {
        }
    }
}
