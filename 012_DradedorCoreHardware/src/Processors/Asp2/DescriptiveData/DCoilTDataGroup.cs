/*
 * Stores the three DCoilT switches (automatic power-off, link indicator light, status indicator
 * light) as versioned items in a DCoilT data group and rebuilds a DCoilTConfiguration from them.
 * The public constructor captures a configuration along with its creator and timestamps, and
 * CreateDataBag writes it. CreateFromImage parses an image back through the private constructor.
 */
using System;
using Dradedor.Core.Fitting.Contracts;
using Dradedor.Core.Fitting.Contracts.Configurations;
using Dradedor.Core.Hardware.Processors.DescriptiveData;
using Dradedor.Core.Utility.Common;
using Dradedor.Core.Utility.Common.KeyManagement;

namespace Dradedor.Core.Hardware.Processors.Asp2.DescriptiveData
{
    internal class DCoilTDataGroup : RootDataGroup
    {
        private readonly DataItem<bool> autoPowerOff;
        private readonly DataItem<bool> linkIndicatorLight;
        private readonly DataItem<bool> statusIndicatorLight;

        private static class Keys
        {
            public const UInt16 AutoPowerOff = 0x0000;
            public const UInt16 LinkIndicatorLight = 0x0001;
            public const UInt16 StatusIndicatorLight = 0x0002;
        }

        public DCoilTDataGroup(
            DCoilTConfiguration dCoilTConfiguration,
            ProductInformation creator, 
            DateTime creationTime, 
            DateTime lastModificationTime, 
            IAsymmetricKeyStore verificationKeyStore) : 
            base(DataGroupType.DCoilT, 
                creator, 
                creationTime, 
                lastModificationTime, 
                verificationKeyStore)
        {
            autoPowerOff = (dCoilTConfiguration.IsPowerOffEnabled, DescriptiveDataVersion.V1);
            linkIndicatorLight = (dCoilTConfiguration.IsLinkLedEnabled, DescriptiveDataVersion.V1);
            // The status light is the item added in V2; the other two date from V1.
            statusIndicatorLight = (dCoilTConfiguration.IsStatusLedEnabled, DescriptiveDataVersion.V2);
        }

        private DCoilTDataGroup(DataBag source, IAsymmetricKeyStore verificationKeyStore) : 
            base(source, DataGroupType.DCoilT, verificationKeyStore)
        {
            var b = source.GetPrimitive<bool>(Keys.AutoPowerOff);
            autoPowerOff = (b.value, b.version);

            b = source.GetPrimitive<bool>(Keys.LinkIndicatorLight);
            linkIndicatorLight = (b.value, b.version);

            // V1 images have no status-light item, so it defaults to false but is tagged V2, and
            // CreateDataBag then always writes it. For example, a V1 image with power-off on and
            // the link light off yields the switches true, false, false.
            if (source.Version == DescriptiveDataVersion.V1)
            {
                statusIndicatorLight = (false, DescriptiveDataVersion.V2);
            }
            else
            {
                b = source.GetPrimitive<bool>(Keys.StatusIndicatorLight);
                statusIndicatorLight = (b.value, b.version);
            }
        }

        public static DCoilTDataGroup CreateFromImage(byte[] image, IAsymmetricKeyStore verificationKeyStore)
        {
            var dataBag = new DataBagImageParser(verificationKeyStore).Parse(image);
            return new DCoilTDataGroup(dataBag, verificationKeyStore);
        }

        public DCoilTConfiguration CreateDCoilTConfiguration()
        {
            return new DCoilTConfiguration(
                autoPowerOff.Value,
                linkIndicatorLight.Value,
                statusIndicatorLight.Value);
        }

        /// <summary>
        /// Format version reported to the base class; the reading constructor compares a bag's
        /// version with V1 to decide whether the status item is present.
        /// </summary>
        protected override DescriptiveDataVersion Version => DescriptiveDataVersion.V2;

        protected override DataBag CreateDataBag()
        {
            var dataBag = base.CreateDataBag();

            dataBag.AddDataItem(Keys.AutoPowerOff, autoPowerOff);
            dataBag.AddDataItem(Keys.LinkIndicatorLight, linkIndicatorLight);
            dataBag.AddDataItem(Keys.StatusIndicatorLight, statusIndicatorLight);

            return dataBag;
        }
    }
}
