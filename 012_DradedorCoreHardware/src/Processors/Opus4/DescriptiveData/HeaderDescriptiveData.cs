using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

using JetBrains.Annotations;

using Dradedor.Core.Hardware.Processors.DescriptiveData;
using Dradedor.Core.Utility;

using ConfigurationBlocksList =
   System.Collections.Generic.IReadOnlyCollection<(Dradedor.Core.Hardware.Processors.Opus4.DescriptiveData.DescriptiveDataType type,
   int location, int length)>;

namespace Dradedor.Core.Hardware.Processors.Opus4.DescriptiveData
{
   /// <summary>
   /// Header block that records, for each data block of the stored configuration, its type, byte
   /// offset and size, and exposes them grouped by purpose as DataBlockInfo values.
   /// </summary>
   public class HeaderDescriptiveData : BlockRootDescriptiveData
   { 
      #region Nested Types
      private static class Keys
      {
         /// <summary>
         ///   Serializable name for <see cref="DataBlockTypes" />.
         /// </summary>
         public const ushort DataBlockTypes = 0;

         /// <summary>
         ///   Serializable name for <see cref="DataBlockOffsets" />.
         /// </summary>
         public const ushort DataBlockOffsets = 1;

         /// <summary>
         ///   Serializable name for <see cref="DataBlockSizes" />.
         /// </summary>
         public const ushort DataBlockSizes = 2;
      }
      #endregion

      #region Public Interface

      #region New Public Data Members

      /// <summary>
      ///   Maximum size for opus4 user header data block.
      /// </summary>
      public static readonly int MaxSize = Opus4DescriptiveData.Blocks[0].Item1;
      #endregion

      #region New Public Methods

      /// <summary>
      ///   Constructs new header descriptive data object.
      /// </summary>
      /// <seealso cref="Deserialize" />
      public HeaderDescriptiveData(
         string softwareProduct,
         string softwareVersion,
         DateTime creationTimestamp,
         DateTime modificationTimestamp,
         string hardwareProduct,
         string hardwareVersion,
         string hardwareSerialNumber,
         [CanBeNull] ConfigurationBlocksList dataBlocks = null)
         // ReSharper disable once ExplicitCallerInfoArgument
         : base(DescriptiveDataType.Header, DescriptiveDataVersion.V1, softwareProduct, softwareVersion,
            creationTimestamp, modificationTimestamp, hardwareProduct, hardwareVersion, hardwareSerialNumber)
      {
         // Without a block list, the field initialisers stay in effect: types and offsets from
         // Opus4DescriptiveData.Blocks and all sizes zero. PrepareDataBlockInfos is not called, so
         // the grouped info properties stay null.
         if (dataBlocks == null)
            return;
         // The list must have exactly one entry per block in Opus4DescriptiveData.Blocks, because
         // PrepareDataBlockInfos reads fixed indices from the Opus4DataBlocks values.
         if (dataBlocks.Count != Opus4DescriptiveData.Blocks.Count)
            throw new ArgumentOutOfRangeException($"Unexpected number of descriptive data blocks! Expected: {Opus4DescriptiveData.Blocks.Count} Found: {dataBlocks.Count}.");

         this.dataBlockTypes = dataBlocks.Select(b => b.type).ToArray();
         this.dataBlockOffsets = dataBlocks.Select(b => b.location).ToArray();
         this.dataBlockSizes = dataBlocks.Select(b => b.length).ToArray();

         PrepareDataBlockInfos();
      }

      /// <summary>
      ///   Deserializes serializable binary data block into descriptive data object.
      /// </summary>
      /// <seealso cref="HeaderDescriptiveData(SerializableDataBag)" />
      public static HeaderDescriptiveData Deserialize(byte[] image)
      {
         // The whole image is read as one serialized bag, and the header must be the root bag of
         // that image.
         using (var imageStream = new MemoryStream(image))
         {
            var serializer = new DataBagBinarySerializer();
            SerializableDataBag storage = serializer.Deserialize(imageStream);
            return new HeaderDescriptiveData(storage);
         }
      }

      /// <summary>
      ///   Data block types in preconfiguration data.
      /// </summary>
      public IReadOnlyList<DescriptiveDataType> DataBlockTypes
      {
         get
         {
            return dataBlockTypes;
         }
      }

      /// <summary>
      ///   Data block locations in preconfiguration data.
      /// </summary>
      public IReadOnlyList<int> DataBlockOffsets
      {
         get
         {
            return dataBlockOffsets;
         }
      }

      /// <summary>
      ///   Data block sizes in preconfiguration data.
      /// </summary>
      public IReadOnlyList<int> DataBlockSizes
      {
         get
         {
            return dataBlockSizes;
         }
      }

      /// <summary>
      ///   Meta-data of Patient data block in preconfiguration.
      /// </summary>
      public DataBlockInfo PatientData { get; private set; }

      /// <summary>
      ///   Meta-data of Configuration data block in preconfiguration.
      /// </summary>
      public DataBlockInfo ConfigurationData { get; private set; }

      /// <summary>
      ///   Meta-data of AsmConfiguration data block in preconfiguration.
      /// </summary>
      public IReadOnlyList<DataBlockInfo> AsmConfigurationData { get; private set; }

      /// <summary>
      ///   Meta-data of Fitting data block in preconfiguration.
      /// </summary>
      public IReadOnlyList<DataBlockInfo> FittingData { get; private set; }

      /// <summary>
      ///   Meta-data of Audiogram data block in preconfiguration.
      /// </summary>
      public IReadOnlyList<DataBlockInfo> AudiogramData { get; private set; }

      /// <summary>
      ///   Meta-data of DCoilT data block in preconfiguration.
      /// </summary>
      public DataBlockInfo DCoilTData { get; private set; }
      #endregion

      #region Overriden Methods

      internal override SerializableDataBag CreateSerializableDataBag()
      {
         SerializableDataBag target = base.CreateSerializableDataBag();

         target.AddPrimitive(Keys.DataBlockTypes, dataBlockTypes, typeof(DescriptiveDataType));
         target.AddPrimitive(Keys.DataBlockOffsets, dataBlockOffsets, typeof(int));
         target.AddPrimitive(Keys.DataBlockSizes, dataBlockSizes, typeof(int));
         return target;
      }

      #endregion      
      #endregion

      #region Internal Interface

      /// <summary>
      ///   Constructs descriptive data object initialized from serializable binary data block.
      /// </summary>
      /// <seealso cref="Deserialize" />
      private HeaderDescriptiveData(SerializableDataBag source)
         : base(source, DescriptiveDataType.Header)
      {
         if (source.Version == 1)
         {
            // Stored arrays replace the defaults from the initialisers. An array shorter than the
            // block table makes PrepareDataBlockInfos fail with an index error.
            source.CopyPrimitive(Keys.DataBlockTypes, ref dataBlockTypes);
            source.CopyPrimitive(Keys.DataBlockOffsets, ref dataBlockOffsets);
            source.CopyPrimitive(Keys.DataBlockSizes, ref dataBlockSizes);
         }
         else
         {
            throw new NotSupportedException("Descriptive data version not supported.");
         }

         PrepareDataBlockInfos();
      }

      /// <summary>
      /// Each property reads the sizes and offsets at the index given by its Opus4DataBlocks value,
      /// so that enum must follow the order of Opus4DescriptiveData.Blocks.
      /// </summary>
      private void PrepareDataBlockInfos()
      {
         PatientData = CreateInfo((int) Opus4DataBlocks.Patient);
         ConfigurationData = CreateInfo((int) Opus4DataBlocks.Configuration);
         AsmConfigurationData = CreateMapBasedInfos((int) Opus4DataBlocks.AsmConfiguration1);
         FittingData = CreateMapBasedInfos((int) Opus4DataBlocks.Fitting1);
         AudiogramData = CreateMapBasedInfos((int) Opus4DataBlocks.Audiogram1);
         DCoilTData = CreateInfo((int) Opus4DataBlocks.DCoilT);
      }

      /// <summary>
      /// Builds infos for four consecutive block indices starting at the first one; for example, a
      /// first index of 5 covers blocks 5 to 8. The layout must place those four blocks next to
      /// each other.
      /// </summary>
      private DataBlockInfo[] CreateMapBasedInfos(int firstBlockIndex)
      {
         const int numberOfInfos = 4;
         var infos = new DataBlockInfo[numberOfInfos];

         for (int i = 0; i < numberOfInfos; i++)
            infos[i] = CreateInfo(firstBlockIndex + i);

         return infos;
      }

      private DataBlockInfo CreateInfo(int blockIndex)
      {
         // DataBlockInfo takes the size first and the offset second, the reverse of the order
         // offsets and sizes appear in the header keys.
         return new DataBlockInfo(DataBlockSizes[blockIndex], DataBlockOffsets[blockIndex]);
      }

      /// <summary>
      ///   Data block types in preconfiguration data.
      /// </summary>
      [NotNull]
      private readonly DescriptiveDataType[] dataBlockTypes = Opus4DescriptiveData.Blocks.Select(b => b.Item3).ToArray();

      /// <summary>
      ///   Data block locations in preconfiguration data.
      /// </summary>
      [NotNull]
      private readonly int[] dataBlockOffsets = Opus4DescriptiveData.Blocks.Select(b => b.Item1).ToArray();

      /// <summary>
      ///   Data block sizes in preconfiguration data.
      /// </summary>
      [NotNull]
      private readonly int[] dataBlockSizes = new int[Opus4DescriptiveData.Blocks.Count];
      #endregion
   }
}
