/*
 * Declares delegate types for repeater item-added events and item-tapped selection events.
 */
using Finetuner.Controls;
using Xamarin.Forms;

namespace Finetuner.Controls
{
	public delegate void RepeaterViewItemAddedEventHandler(object sender, RepeaterViewItemAddedEventArgs args);

	public delegate void SelectedItemEventHandLer(object sender, ItemTappedEventArgs args);
}
