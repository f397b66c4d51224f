namespace Dradedor.Core.Pift.Services
{
    /// <summary>
    /// Represents the method that handles the <see cref="PiftService.UpdateProgress"/> event.
    /// </summary>
    /// <param name="source">The source of the event.</param>
    /// <param name="e">A <see cref="PiftEventArgs"/> that contains the event data.</param>
    public delegate void PiftEventHandler(object source, PiftEventArgs e);
}
