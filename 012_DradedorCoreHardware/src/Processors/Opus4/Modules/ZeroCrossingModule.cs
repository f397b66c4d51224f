/*
 * Turns zero crossing metadata into register values in a ZeroCrossingParameterSet. It reads enable
 * flags and timing from the filter bank and noise reduction parameter sets, and band edge
 * frequencies from ProgramBankInternals. It first sets a downsampling factor for all twelve
 * channels, then fills detector fields for channels 0 to 5 only, zeroing every field of a channel
 * that is off. Those two parameter sets must be filled before this runs, since their values are
 * only read here. It may also write 10000 Hz into internals, so internals changes as well as zcPs.
 */
using System;
using Dradedor.Core.Hardware.Processors.Opus4.Metadata;
using Dradedor.Core.Hardware.Processors.Opus4.ParameterSets;
using Dradedor.Core.Utility.Common;

namespace Dradedor.Core.Hardware.Processors.Opus4.Modules
{
	internal class ZeroCrossingModule
	{
		#region Methods
		/// <summary>
		/// Throws ArgumentException when an enabled channel's combined factor is above 7; by then,
		/// the channels before it have already been written to zcPs.
		/// </summary>
		internal static void Assemble(ZeroCrossingMetadata zcMd, ProgramBankInternals internals, FilterBankParameterSet fbPs,
			NoiseReductionParameterSet nrPs, ZeroCrossingParameterSet zcPs)
		{
			int k;  //Helper variable to iterate over the 12 channels and calculate temporal variables;

			// Calculate the delays of each channel introduced by zero crossing detector (ZcDsFactor)
			// Because ZCD introduces the same delay as the switched NR module (default; see NR module)
			int[] DS_fac = new int[12];
			int[] Rate_fac = new int[12];
			int[] Rate_NR_fac = new int[12];

			for (k = 0; k < 12; k++)
			{
				DS_fac[k] = fbPs.DSFactor[k].Get();
				Rate_fac[k] = fbPs.UpdateRatesI[k].Get();
				// The NR update rates have only six entries, so channels 6 to 11 reuse the rate of
				// channel k-6.
				if (k < 6) { Rate_NR_fac[k] = nrPs.UpdateRates[k].Get(); }// Must be done to calculate delay introduced by ZCD
				else { Rate_NR_fac[k] = nrPs.UpdateRates[k - 6].Get(); }
			}

			for (k = 0; k < 12; k++)
			{
				if ((fbPs.EnableChannels[k].Get() == true) && (zcPs.CsssEn[k].Get() == true)) //ZCD is enabled
				{
					if (nrPs.NrEnabled[k].Get() == true)
					{ // Calculate with NR estimation channel delay introduced by ZCD
						// Each factor is stored minus one, so the terms are multiplied as value+1
						// and one is subtracted at the end; for example, DS 1, rate 1 and NR rate
						// 0 give 2*2*1-1 = 3.
						zcPs.ZcDsFactor[k].Set((DS_fac[k] + 1) * (Rate_fac[k] + 1) * (Rate_NR_fac[k] + 1) - 1);
					}
					else
					{ // Calculate without NR estimation channel delay introduced by ZCD
						// Without NR, the NR rate term drops out: DS 1 and rate 2 give 2*3-1 = 5.
						zcPs.ZcDsFactor[k].Set((DS_fac[k] + 1) * (Rate_fac[k] + 1) - 1);
					}

					// A limit of 7 means the product of the value+1 terms can be at most 8.
					if (zcPs.ZcDsFactor[k].Get() > 7) { throw new ArgumentException("Timing in FilterBankParameterSet or ZeroCrossingParameterSet is wrong!"); }
				}
				else
				{
					// A channel with its filter bank channel or CsssEn off gets factor 0.
					zcPs.ZcDsFactor[k].Set(0);
				}
			}

			// Assemble ZCD parameters excluding cardinal frequency functions

			for (k = 0; k < 6; k++)
			{
				// Detector settings are made only for the first six channels; k+1 below reaches at
				// most channel 6, so it stays inside the twelve-element arrays.
				if ((fbPs.EnableChannels[k].Get() == true) && (zcPs.CsssEn[k].Get() == true))
				{
					// The operation mode's enum value becomes the selector. The levels add up:
					// above 0 sets ZcTauUp, above 1 adds beta, and above 2 adds onset, inhibition
					// and both thresholds.
					zcPs.ZcSel[k].Set((int)zcMd.OperationModes[k]);

					if (zcPs.ZcSel[k].Get() > 0)
					{
						// Target channels that have not step up condition work with upward frequency of next channel as cardinal frequency (partially overlap)
						if (fbPs.EnableChannels[k + 1].Get() == false)
						{   // Unused up and down frequencies are proposed to be set to 10kHz    
							// Writes into the shared internals, so the next-channel frequencies
							// read below become 10000 Hz.
							internals.FUp_Hz[k + 1] = 10000;
							internals.FDown_Hz[k + 1] = 10000;
						}

						// Calculate Filter frequency:
						// May have been calculated above by the other modules
						switch (zcMd.LimitationModes[k])
						{
							case ZcLimitationMode.Upperbound:
								// 20000 divided by this channel's upper edge, rounded down; for
								// example, FUp 2574 Hz gives floor(7.77) = 7.
								zcPs.ZcTauUp[k].Set((int)Math.Floor(20000.0 / internals.FUp_Hz[k]));
								break;
							case ZcLimitationMode.CenterFrequencyNextChannel:
								// 40000 over (FDown + FUp) of the next channel equals 20000 over
								// that channel's mean frequency; for example, 2574 and 3483 give
								// floor(40000/6057) = 6.
								zcPs.ZcTauUp[k].Set((int)Math.Floor(40000.0D / ((internals.FDown_Hz[k + 1])
									+ (internals.FUp_Hz[k + 1]))));
								break;
							case ZcLimitationMode.UpperboundNextChannel:
								zcPs.ZcTauUp[k].Set((int)Math.Floor(20000.0 / internals.FUp_Hz[k + 1]));
								break;
							case ZcLimitationMode.FsHalf:
								// A fixed value of 2; a limitation mode not listed here leaves
								// ZcTauUp as it was.
								zcPs.ZcTauUp[k].Set(2);
								break;
						}

						// Capped at 255; an upper edge of 50 Hz would give 400 and is cut to 255.
						if (zcPs.ZcTauUp[k].Get() > 255) { zcPs.ZcTauUp[k].Set(255); }

						// Calculate frequency weighting beta for online smoothing: 
						if (zcPs.ZcSel[k].Get() > 1)
						{
							float Beta;
							// A cubic in the channel index. k=0 gives 32/128 = 0.25, k=1 gives
							// (32-16)/128 = 0.125, k=2 gives 10/128, k=3 gives 6/128, k=4 gives
							// -4/128 and k=5 gives -28/128.
							Beta = (32.0F - (k / 3.0F) * (71.0F - k * (27.0F - 4.0F * k))) / 128.0F;
							// Adds 1/128 if channel 11 is on and 2/128 if channel 10 is on, so at
							// most 3/128 more.
							Beta += (Convert.ToInt32(fbPs.EnableChannels[11].Get()) + 2 * Convert.ToInt32(fbPs.EnableChannels[10].Get())) / 128.0F;
							// Soft doubles beta and Strong halves it; any other mode leaves it as
							// it is.
							switch (zcMd.SmoothingModes[k])
							{
								case ZcSmoothingMode.Soft:
									Beta = Beta * 2.0F;
									break;
								case ZcSmoothingMode.Strong:
									Beta = Beta * (1.0F / 2.0F);
									break;
							}
							// Passed to Constrain with the field's own MinimumValue and
							// MaximumValue, which matters for the negative values at k=4 and k=5.
							zcPs.ZcBeta[k].Set(
								NumericalUtility.Constrain(Beta, zcPs.ZcBeta[k].MinimumValue, zcPs.ZcBeta[k].MaximumValue)
							);

							if (zcPs.ZcSel[k].Get() > 2)
							{
								int temp;
								// Converts milliseconds to cycles of the band's mean frequency and
								// rounds half up. For example, 2 ms at 999 and 1383 Hz gives
								// floor(0.5 + 2*2382/2000) = 2, which is then passed to Constrain
								// with a lower bound of 3.
								temp = (int)Math.Floor(0.5 + zcMd.OnsetTimeInMs[k] * (internals.FUp_Hz[k] + internals.FDown_Hz[k])
									/ 2000.0);
								zcPs.ZcStimOnset[k].Set(NumericalUtility.Constrain(temp, 3, zcPs.ZcStimOnset[k].MaximumValue));

								// The same conversion, applied to the inhibition time.
								temp = (int)Math.Floor(0.5 + zcMd.InhibitionTimeInMs[k] * (internals.FUp_Hz[k] + internals.FDown_Hz[k])
									/ 2000.0);
								zcPs.ZcStimInhib[k].Set(NumericalUtility.Constrain(temp, 3, zcPs.ZcStimInhib[k].MaximumValue));

								// Onset sets ZcEnvThr to 0 and ZcDenvThr to 20, 24 or 28.
								// HighAmplitude sets ZcEnvThr to 40, 42 or 44 and ZcDenvThr to 0.
								// The combined mode sets lower values for both: 30, 32 or 34, and
								// 14, 16 or 18. A threshold or event mode not listed here leaves
								// its field as it was.
								switch (zcMd.SignalEventModes[k])
								{
									case ZcSignalEventMode.Onset:
										zcPs.ZcEnvThr[k].Set(0);
										switch (zcMd.SignalEventOnsetThresholds[k])
										{
											case ZcSignalEventOnsetThreshold.Low:
												zcPs.ZcDenvThr[k].Set(20);
												break;
											case ZcSignalEventOnsetThreshold.Middle:
												zcPs.ZcDenvThr[k].Set(24);
												break;
											case ZcSignalEventOnsetThreshold.High:
												zcPs.ZcDenvThr[k].Set(28);
												break;
										}
										break;
									case ZcSignalEventMode.HighAmplitude:
										switch (zcMd.SignalEventAmplitudeThresholds[k])
										{
											case ZcSignalEventAmplitudeThreshold.Low:
												zcPs.ZcEnvThr[k].Set(40);
												break;
											case ZcSignalEventAmplitudeThreshold.Middle:
												zcPs.ZcEnvThr[k].Set(42);
												break;
											case ZcSignalEventAmplitudeThreshold.High:
												zcPs.ZcEnvThr[k].Set(44);
												break;
										}
										zcPs.ZcDenvThr[k].Set(0);
										break;
									case ZcSignalEventMode.OnsetHighAmplitude:
										switch (zcMd.SignalEventAmplitudeThresholds[k])
										{
											case ZcSignalEventAmplitudeThreshold.Low:
												zcPs.ZcEnvThr[k].Set(30);
												break;
											case ZcSignalEventAmplitudeThreshold.Middle:
												zcPs.ZcEnvThr[k].Set(32);
												break;
											case ZcSignalEventAmplitudeThreshold.High:
												zcPs.ZcEnvThr[k].Set(34);
												break;
										}
										switch (zcMd.SignalEventOnsetThresholds[k])
										{
											case ZcSignalEventOnsetThreshold.Low:
												zcPs.ZcDenvThr[k].Set(14);
												break;
											case ZcSignalEventOnsetThreshold.Middle:
												zcPs.ZcDenvThr[k].Set(16);
												break;
											case ZcSignalEventOnsetThreshold.High:
												zcPs.ZcDenvThr[k].Set(18);
												break;
										}
										break;
								}
							}
							else
							{
								// Selector 2 keeps ZcTauUp and beta but zeroes the four event
								// fields.
								zcPs.ZcStimInhib[k].Set(0);
								zcPs.ZcStimOnset[k].Set(0);
								zcPs.ZcEnvThr[k].Set(0);
								zcPs.ZcDenvThr[k].Set(0);
							}
						}
						else
						{
							// Selector 1 keeps only ZcTauUp.
							zcPs.ZcBeta[k].Set(0);
							zcPs.ZcStimInhib[k].Set(0);
							zcPs.ZcStimOnset[k].Set(0);
							zcPs.ZcEnvThr[k].Set(0);
							zcPs.ZcDenvThr[k].Set(0);
						}
					}
					else
					{
						// A selector of 0 or below zeroes every field except ZcSel.
						zcPs.ZcTauUp[k].Set(0);
						zcPs.ZcBeta[k].Set(0);
						zcPs.ZcStimInhib[k].Set(0);
						zcPs.ZcStimOnset[k].Set(0);
						zcPs.ZcEnvThr[k].Set(0);
						zcPs.ZcDenvThr[k].Set(0);
					}
				}
				else
				{
					// For a channel that is off, all seven fields, ZcSel included, are zeroed
					// whatever the metadata says.
					zcPs.ZcSel[k].Set(0);
					zcPs.ZcTauUp[k].Set(0);
					zcPs.ZcBeta[k].Set(0);
					zcPs.ZcStimInhib[k].Set(0);
					zcPs.ZcStimOnset[k].Set(0);
					zcPs.ZcEnvThr[k].Set(0);
					zcPs.ZcDenvThr[k].Set(0);
				}
			}
		}
		#endregion Methods
	}
}
