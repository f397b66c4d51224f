/*
 * Extends the map pin with an id, a medical device, and a flag marking pins that stand for a
 * cluster. It also offers a static great-circle distance in meters and chooses a pin image from
 * the device's type, processor type and side.
 */
using System;
using Finetuner.Models;
using Welsarex.Priririo.Finetuner.Core.HardwareManager.Scanner;
using Xamarin.Forms.Maps;
using Xamarin.Forms.Internals;

namespace Finetuner.Controls
{
    public class ExtendedPin : Pin
    {
        public ExtendedPin(string uniqueId, PinType type, Position position, string label, MedicalDevice medicalDevice, bool isClusterPin)
        {
            UniqueId = uniqueId;
            Type = type;
            Position = position;
            Label = label;
            MedicalDevice = medicalDevice;
            IsClusterPin = isClusterPin;
        }

        public string UniqueId { get; }
        public MedicalDevice MedicalDevice { get; }
        public bool IsClusterPin { get; }

        /// <summary>
        /// Uses the spherical law of cosines to get the central angle, then converts it: degrees
        /// times 60 nautical miles, times 1.1515 statute miles per nautical mile, times 1609.344
        /// meters per mile. For example, two equator points one degree of longitude apart give 1
        /// degree, about 69.09 miles, about 111,190 m.
        /// </summary>
        public static double Distance(Position position1, Position position2)
        {
            var theta = position1.Longitude - position2.Longitude;
            var d1 = Deg2Rad(position1.Latitude);
            var d2 = Deg2Rad(position2.Latitude);
            var dist1 = Math.Sin(d1);
            var dist2 = Math.Sin(d2);
            var cos1 = Math.Cos(d1);
            var cos2 = Math.Cos(d2);
            var cosTheta = Math.Cos(Deg2Rad(theta));
            var dist = dist1 * dist2 + cos1 * cos2 * cosTheta;
            // Rounding can push the cosine just past 1 for identical or nearly identical points.
            // Acos would then return NaN, so the value is clamped to [-1, 1] first.
            dist = Math.Acos(dist.Clamp(-1, 1));
            dist = Rad2Deg(dist);
            dist = dist * 60 * 1.1515;
            dist *= 1609.344;
            return dist;
        }

        private static double Deg2Rad(double degrees)
        {
            return degrees * Math.PI / 180.0;
        }

        private static double Rad2Deg(double radians)
        {
            return radians / Math.PI * 180.0;
        }

        /// <summary>
        /// MedicalDevice must not be null, because the constructor stores it unchecked.
        /// Non-processor devices get SonnetLeftFull.png regardless of the cluster flag.
        /// </summary>
        public string GetPinIcon() 
        {
            if(MedicalDevice.Type == MedicalDeviceType.Processor) 
            {
                if(IsClusterPin)
                {
                    return "CombinedFullSelected.png";
                }
                else 
                {
                    if(MedicalDevice.ProcessorType == ProcessorType.Opus3 || MedicalDevice.ProcessorType == ProcessorType.Opus4) 
                    {
                        // A device with Side.Right gets SonnetLeftFull.png, and any other side
                        // gets SonnetRightFull.png.
                        return MedicalDevice.Side == Welsarex.Priririo.Finetuner.Core.Hardware.Processors.Common.Side.Right ? "SonnetLeftFull.png" : "SonnetRightFull.png";
                    }
                    else 
                    {
                        return "Rondo3Full.png";
                    }
                }
            }
            else
            {
                return "SonnetLeftFull.png";
            }
        }
    }
}
