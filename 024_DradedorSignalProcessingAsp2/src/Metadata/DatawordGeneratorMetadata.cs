/*
 * Declares a class with no members, so its instances carry no settings.
 */
namespace Dradedor.SignalProcessing.Asp2.Metadata
{
    public class DatawordGeneratorMetadata
    {
    }
}
