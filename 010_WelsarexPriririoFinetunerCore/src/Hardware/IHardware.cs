/*
 * Named hardware service with an id and a version that raises property-change notifications.
 */
using Welsarex.Core;
using System;
using System.ComponentModel;

namespace Welsarex.Priririo.Finetuner.Core.Hardware
{
    public interface IHardware : IService, INamed, INotifyPropertyChanged
    {
        string Id { get; }
        string Version { get; }
    }
}
