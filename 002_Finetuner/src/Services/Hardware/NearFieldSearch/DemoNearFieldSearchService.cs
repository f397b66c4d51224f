using System;
using System.Threading;
using System.Threading.Tasks;
using Finetuner.Models;
using Welsarex.Core;

namespace Finetuner.Services.Hardware.NearFieldSearch
{
	/// <summary>
	/// Demo search: the processor seems to come nearer, from -95 dBm by 3 dBm every half second
	/// up to -50 dBm, until Stop is called.
	/// </summary>
	public class DemoNearFieldSearchService : Service, INearFieldSearchService
	{
		private CancellationTokenSource cancellation;

		public event EventHandler<NearFieldSearchEventArgs> ProgressChanged;

		public Task Start(MedicalDevice medicalDevice)
		{
			cancellation?.Cancel();
			cancellation = new CancellationTokenSource();
			_ = Run(cancellation.Token);
			return Task.CompletedTask;
		}

		public Task Stop()
		{
			cancellation?.Cancel();
			return Task.CompletedTask;
		}

		private async Task Run(CancellationToken token)
		{
			for (int sample = 1; !token.IsCancellationRequested; sample++)
			{
				int rssi = Math.Min(-50, -95 + 3 * (sample - 1));
				ProgressChanged?.Invoke(this, new NearFieldSearchEventArgs(NearFieldSearchService.Normalize(rssi), rssi, sample));
				try
				{
					await Task.Delay(500, token);
				}
				catch (TaskCanceledException)
				{
					return;
				}
			}
		}
	}
}
