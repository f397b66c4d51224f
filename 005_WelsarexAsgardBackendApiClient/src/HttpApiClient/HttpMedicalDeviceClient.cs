/*
 * Wraps the backend's MedicalDevices REST resource in typed async calls, each building a relative
 * URL and passing it to the shared IAsyncRestfulClient held by the base class. Methods keyed by a
 * numeric id reject values of zero or below before any request is made, so bad ids fail locally
 * with ArgumentException instead of reaching the server. Single-device updates go through the
 * batch update, and the picture calls target an ActivePicture sub-path of one device.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Welsarex.Asgard.Backend.ApiClient.AbstractionLayer;
using Welsarex.Asgard.Backend.Models.DTO;

namespace Welsarex.Asgard.Backend.ApiClient.HttpApiClient
{
	class HttpMedicalDeviceClient : HttpBaseClient, IMedicalDeviceClient
	{
		public HttpMedicalDeviceClient(IAsyncRestfulClient client) : base(client)
		{
		}

        /// <summary>
        /// Posts the device to the collection URL and returns the server's deserialized reply, with
        /// no local checks on the argument.
        /// </summary>
        public async Task<MedicalDevice> CreateMedicalDevice(MedicalDevice medicalDevice)
        {
            var url = "MedicalDevices";
            var result = await Client.Post<MedicalDevice>(url, medicalDevice);
            return result;
        }

        public async Task<MedicalDevice> GetMedicalDevice(long id)
		{
			if (id <= 0)
			{
				throw new ArgumentException("id must be > 0");
			}

			var url = string.Format("MedicalDevices/{0}", id);
			var medicalDevice = await Client.Get<MedicalDevice>(url);
			return medicalDevice;
		}

		public async Task<MedicalDevice> GetMedicalDevice(string serialNumber)
		{
			if (string.IsNullOrEmpty(serialNumber))
			{
				throw new ArgumentException("serialNumber must not be null or empty");
			}

			// The serial number travels as a query parameter, not a path segment, e.g. "AB12"
			// gives "MedicalDevices?serialNumber=AB12".
			var url = "MedicalDevices?serialNumber=" + serialNumber;
			var medicalDevice = await Client.Get<MedicalDevice>(url);
			return medicalDevice;
		}

		public async Task<MedicalDevice> UpdateMedicalDevice(MedicalDevice medicalDevice)
		{
			if (medicalDevice == null)
			{
				throw new ArgumentNullException("medicalDevice");
			}

		    // Wraps the single device in a one-element array so it shares the batch PUT;
		    // FirstOrDefault yields the default value if the server returns an empty sequence.
		    var returnedMedicalDevices = await UpdateMedicalDevices(new []{ medicalDevice });
		    return returnedMedicalDevices.FirstOrDefault();
		}

		public async Task<System.Collections.Generic.IEnumerable<MedicalDevice>> UpdateMedicalDevices(System.Collections.Generic.IEnumerable<MedicalDevice> medicalDevices)
		{
			// An empty sequence is treated like null and reported as ArgumentNullException.
			if (medicalDevices == null || !medicalDevices.Any())
			{
				throw new ArgumentNullException("medicalDevices");
			}

			var url = "MedicalDevices/";
			var returnedMedicalDevices = await Client.Put<System.Collections.Generic.IEnumerable<MedicalDevice>>(url, medicalDevices);
			return returnedMedicalDevices;
		}

    
		public async Task<bool> DeleteMedicalDevice(long medicalDeviceId)
		{
			if (medicalDeviceId <= 0)
			{
				throw new ArgumentException("medicalDeviceId must be > 0");
			}

			var url = string.Format("MedicalDevices/{0}", medicalDeviceId);
			var result = await Client.Delete(url);
			return result;
		}

		public async Task<long> SetActivePicture(long medicalDeviceId, string image)
		{
			if(medicalDeviceId <= 0)
			{
				throw new ArgumentException("medicalDeviceId must be > 0");
			}

			var url = string.Format("MedicalDevices/{0}/ActivePicture", medicalDeviceId);
			// Posts the image string as the body and reads a long from the response.
			var result = await Client.Post<string, long>(url, image);
			return result;
		}

		public async Task<string> GetActivePicture(long medicalDeviceId)
		{
		    if (medicalDeviceId <= 0)
		    {
		        throw new ArgumentException("medicalDeviceId must be > 0");
            }

		    var url = string.Format("MedicalDevices/{0}/ActivePicture", medicalDeviceId);
		    var base64EncodedPicture = await Client.Get<string>(url);
		    return base64EncodedPicture;
        }
	}
}
