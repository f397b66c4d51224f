using System.Threading.Tasks;
using Welsarex.Core;
using Welsarex.Priririo.Finetuner.Core.Hardware.Processors.Data;

namespace Welsarex.Priririo.Finetuner.Core.Hardware.Processors
{
    /// <summary>
    /// Turns the compressed, encrypted patient data image of an Asp2 processor into patient information.
    /// </summary>
    public interface IAsp2PatientDataExtractor : IService
    {
        Task<IProcessorPatientInformation> Extract(byte[] patientDataImage);
    }
}
