namespace Welsarex.Priririo.Finetuner.Core.Hardware.Processors
{
    /// <summary>
    /// A sound processor as a medical device: its data models and connection state.
    /// </summary>
    public interface IProcessor : IMedicalDevice
    {
    }
}
