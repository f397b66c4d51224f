/*
 * A Grid subclass whose shown code adds nothing beyond an empty constructor.
 */
using Xamarin.Forms;

namespace Finetuner.Controls
{
    public class GridInterceptTouch : Grid
    {
        public GridInterceptTouch()
        {
        }
    }
}
