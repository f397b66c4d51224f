using Finetuner.Configuration.CommunicationInterface;
using Finetuner.Models;
using Welsarex.Priririo.Finetuner.Core.Hardware.Processors.Common;

namespace Finetuner.ViewModels.ChangeActiveProcessor
{
  /// <summary>
  /// Read-only snapshot of a MedicalDevice for the selection list. Id, Side, Name, SerialNumber and
  /// communication interfaces are copied once at construction, so later device changes do not show
  /// up. Icon stays settable.
  /// </summary>
  public class SelectableProcessor : BaseDataObject
  {
    private bool isSelected;

    public long Id { get; }

    public Side Side { get; }

    public string Name { get; }
    public string SerialNumber { get; }
    public CommunicationInterface CommunicationInterfaces { get; }
    public string Icon { get; set; }

    public bool IsSelected
    {
      get => isSelected;
      // SetObservableProperty raises change notification so the bound row redraws when selection
      // moves.
      set => SetObservableProperty(ref isSelected, value);
    }

    public SelectableProcessor(MedicalDevice processor)
    {
      Id = processor.Id;
      Side = processor.Side;
      Name = processor.Name;
      SerialNumber = processor.SerialNumber;
      CommunicationInterfaces = processor.CommunicationInterfaces;
      Icon = processor.Icon;
    }
  }
}
