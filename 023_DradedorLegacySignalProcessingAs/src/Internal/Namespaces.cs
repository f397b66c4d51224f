// Namespaces the modules name in using lines; their types stand in Modules and ParameterSets.
namespace Dradedor.Legacy.SignalProcessing.Asp2.Internal.Band { }
namespace Dradedor.Legacy.SignalProcessing.Asp2.Parameters { }
