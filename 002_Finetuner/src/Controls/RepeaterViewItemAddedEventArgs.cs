using System;
using Xamarin.Forms;

namespace Finetuner.Controls
{
    /// <summary>
    /// Event arguments holding the <see cref="Xamarin.Forms.View"/> and its model for when an item is added
    /// to the repeater view collection.
    /// </summary>
    public class RepeaterViewItemAddedEventArgs : EventArgs
    {
        private readonly View view;
        private readonly object model;
        /// <summary>
        /// Both the added view and the model it was created for are fixed at construction.
        /// </summary>
        public RepeaterViewItemAddedEventArgs(View view, object model)
        {
            this.view = view;
            this.model = model;
        }
    }
}
