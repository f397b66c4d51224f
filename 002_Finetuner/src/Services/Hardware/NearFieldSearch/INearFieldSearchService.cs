/*
 * Contract for starting and stopping a near-field search for a medical device, with progress
 * reported through an event.
 */
using System;
using System.Threading.Tasks;
using Finetuner.Models;

namespace Finetuner.Services.Hardware.NearFieldSearch
{
	public interface INearFieldSearchService
	{
		Task Start(MedicalDevice medicalDevice);

		Task Stop();

		event EventHandler<NearFieldSearchEventArgs> ProgressChanged;
	}
}
