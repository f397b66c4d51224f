/*
 * Chooses between two values supplied by the caller, based on the platform IPlatformInfo reports:
 * the Android value or the iOS value, and an exception for any other platform.
 */
using System;

namespace Finetuner.Services.PlatformInfo
{
    public static class PlatformInfoExtensions
    {
        public static T ReturnForPlatform<T>(this IPlatformInfo platformInfo, T android , T iOS)
        {
            switch (platformInfo.Platform)
            {
                case Platform.Android:
                    return android;
                case Platform.iOS:
                    return iOS;              
                default:
                    throw new Exception("Invalid platform.");
            }
        }
    }
}
