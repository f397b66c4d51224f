using System;
using Xamarin.Forms;

namespace Finetuner.Controls.Buttons
{
    /// <summary>
    /// A button whose font size is kept as set (not scaled by the platform's text size); the
    /// platform renderer reports a touch that ends outside the button through SendCancelled.
    /// </summary>
    public class FixedButton : Button
    {
        public event EventHandler Cancelled;

        public void SendCancelled()
        {
            Cancelled?.Invoke(this, EventArgs.Empty);
        }
    }
}
