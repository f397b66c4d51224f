/*
 * Event handler signature for pin events, taking a sender and PinArgs.
 */
using System;

namespace Finetuner.Controls
{
    public delegate void PinEventHandler(Object sender, PinArgs args);
}
