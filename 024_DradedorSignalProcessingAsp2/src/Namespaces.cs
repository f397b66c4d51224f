// Namespaces that files name only in using lines; nothing in them is used.
namespace Dradedor.SignalProcessing.Asp2.AudioProcessing.Filters { }
namespace Dradedor.SignalProcessing.Asp2.DspFixedPointFormats { }
namespace Dradedor.SignalProcessing.Asp2.External { }
namespace Dradedor.SignalProcessing.Asp2.Image { }
namespace Dradedor.SignalProcessing.Asp2.Log { }
namespace Dradedor.SignalProcessing.Asp2.Types.DspSettings
{
    /// <summary>A range of DSP setting values; named only by the Rval alias of the setting modules.</summary>
    public class Range { }
}
