/*
 * Object that converts to and from DescriptiveData through a get/set pair.
 */
namespace Welsarex.Priririo.Finetuner.Core.Hardware.Processors.Opus3.Common
{
    public interface IDescriptiveDataObject
    {
        DescriptiveData GetDescriptiveData();

        void SetFromDescriptiveData(DescriptiveData descriptiveData);
    }
}
