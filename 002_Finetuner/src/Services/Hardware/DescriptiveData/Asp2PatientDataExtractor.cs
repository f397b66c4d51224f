using System.Threading.Tasks;
using Finetuner.Models;
using Finetuner.Services.DataStorage;
using Welsarex.Core;
using Welsarex.Priririo.Finetuner.Core.Hardware.Processors;
using Welsarex.Priririo.Finetuner.Core.Hardware.Processors.Data;

namespace Finetuner.Services.Hardware.DescriptiveData
{
    /// <summary>
    ///     Offers a convenient way to retrieve compressed and encrypted
    ///     <see cref="Welsarex.Priririo.Finetuner.Core.Hardware.Processors.Data.IProcessorPatientInformation" /> of an Asp2
    ///     <see cref="Welsarex.Priririo.Finetuner.Core.Hardware.Processors.ProcessorDevice" />
    /// </summary>
    internal class Asp2PatientDataExtractor : Service, IAsp2PatientDataExtractor
    {
        private readonly IFinetunerRestApi restApi;

        /// <summary>
        ///     Instantiates a new instance of the <see cref="Asp2PatientDataExtractor" />
        /// </summary>
        public Asp2PatientDataExtractor(IFinetunerRestApi restApi)
        {
            this.restApi = restApi;
        }

        /// <summary>
        ///     Extracts encrypted and compressed patient information from the given <see cref="byte" /> array
        /// </summary>
        /// <param name="patientDataImage"></param>
        /// <returns><see cref="Welsarex.Priririo.Finetuner.Core.Hardware.Processors.Data.IProcessorPatientInformation" /></returns>
        public async Task<IProcessorPatientInformation> Extract(byte[] patientDataImage)
        {
            // The decoding is done by the REST API, so extraction needs a backend connection.
            // Errors from that call are not caught here and reach the caller.
            var result = await restApi.GetProcessorPatientInformation(patientDataImage);
            // Converts the API response into the core library's patient information type.
            return ProcessorPatientInformationConverter.ToFineTunerCoreProcessorPatientInformation(result);
        }
    }
}
