/*
 * Converts a SerializableDataBag tree to and from a framed binary stream. Serialize writes a
 * four-byte length placeholder, then the name string and the version byte, then the bag through
 * the recursive WriteDataBag. It then appends a CRC of everything after the prefix and patches the
 * prefix. Deserialize checks the length, verifies the CRC, rewinds to match name and version, then
 * rebuilds the tree through ReadDataBag and DeserializeArray. Both directions share the one-byte
 * TypeCode table, so the tags written must be the ones the read switches expect.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using Dradedor.Core.Utility.Common;

namespace Dradedor.Core.Hardware.Processors.DescriptiveData
{
	internal class DataBagBinarySerializer
	{
		/// <summary>
		/// Tags written as one byte before each primitive and before each array's elements; they
		/// are part of the stored format, so changing one breaks older data. Inside this class the
		/// name hides System.TypeCode, which is why ReadDataBag spells System.TypeCode out in full.
		/// </summary>
		private static class TypeCode
		{
			public const byte Array = 0x01;
			public const byte Boolean = 0x03;
			public const byte SByte = 0x05;
			public const byte Byte = 0x06;
			public const byte Int16 = 0x07;
			public const byte UInt16 = 0x08;
			public const byte Int32 = 0x09;
			public const byte UInt32 = 0x0A;
			public const byte Int64 = 0x0B;
			public const byte UInt64 = 0x0C;
			public const byte Single = 0x0D;
			public const byte Double = 0x0E;
			public const byte String = 0x12;
		}

		private static readonly Dictionary<byte, Type> codeToType = new Dictionary<byte, Type>()
		{
			{ TypeCode.Array, typeof(Array) },
			{ TypeCode.Boolean, typeof(Boolean) },
			{ TypeCode.SByte, typeof(SByte) },
			{ TypeCode.Byte, typeof(Byte) },
			{ TypeCode.Int16, typeof(Int16) },
			{ TypeCode.UInt16, typeof(UInt16) },
			{ TypeCode.Int32, typeof(Int32) },
			{ TypeCode.UInt32, typeof(UInt32) },
			{ TypeCode.Int64, typeof(Int64) },
			{ TypeCode.UInt64, typeof(UInt64) },
			{ TypeCode.Single, typeof(Single) },
			{ TypeCode.Double, typeof(Double) },
			{ TypeCode.String, typeof(String) }
		};

		/// <summary>
		/// Reverse of codeToType, used by WriteDataBag to tag a value by its runtime type;
		/// ToDictionary would throw at type initialization if two tags shared a type.
		/// </summary>
		private static readonly Dictionary<Type, byte> typeToCode =
			codeToType.ToDictionary(x => x.Value, x => x.Key);

		private const string name = "DataBagBinarySerializer";
		private const byte version = 1;
		/// <summary>
		/// Size of the Int32 length prefix, the offset where the name and the CRC coverage begin;
		/// Serialize and Deserialize use the literal 4 for this same offset.
		/// </summary>
		private const int dataOffset = 4;

		/// <summary>
		/// Needs an empty, readable and seekable stream at position 0, because sizes come from
		/// stream.Length and it seeks to absolute offsets. Disposing the BinaryWriter also closes
		/// the stream.
		/// </summary>
		public void Serialize(SerializableDataBag source, Stream stream)
		{
			// Data format, version 1:
			// - Length (of Data block) (Int32)
			// Start Data block
			// - Name of serializer (string: length as uint7, content: UTF-8 encoded string)
			// - Version of data format (byte)
			// - DataBag (SerializableDataBag)
			// End Data block
			// - CRC (ushort)

			using (var writer = new BinaryWriter(stream))
			{
				writer.Write(Int32.MinValue); // Placeholder
				// BinaryWriter stores a 7-bit encoded length, then UTF-8 bytes. The 23-character
				// name gives 1 + 23 bytes, so with the version byte the bag starts at offset 29.
				writer.Write(name);
				writer.Write(version);
				this.WriteDataBag(source, writer);
				if (stream.Length > Int32.MaxValue)
				{
					throw new ArgumentException("Data stream exceeds maximum size!");
				}
				// Everything after the prefix: name, version and bag, e.g. 24 + 1 + 100 = 125 for
				// a 100-byte bag.
				Int32 dataLength = (Int32)(stream.Length - 4);
				byte[] data = new byte[dataLength];
				stream.Seek(4, SeekOrigin.Begin);
				stream.Read(data, 0, dataLength);
				var hasher = new Crc16Ccitt();
				hasher.ComputeHash(data, 0, dataLength);
				writer.Write(hasher.Hash);
				// stream.Length now includes the CRC, so the patched prefix counts data block plus
				// CRC, e.g. 125 + 2 = 127 with a ushort CRC; Deserialize reads exactly that many
				// bytes.
				writer.Seek(0, SeekOrigin.Begin);
				writer.Write((Int32)(stream.Length - 4));
			}
		}

		/// <summary>
		/// Writes one bag depth-first: header, primitives, child count, then each child. Order and
		/// widths must match ReadDataBag, which reads the three header values as Int16 and both
		/// counts as UInt16.
		/// </summary>
		private void WriteDataBag(SerializableDataBag source, BinaryWriter writer)
		{
			writer.Write(source.TypeId);
			writer.Write(source.InternalId);
			writer.Write(source.Version);

			writer.Write(source.PrimitiveCount);
			var enumerator = source.PrimitiveEnumerator;
			while (enumerator.MoveNext())
			{
				var primitive = enumerator.Current;
				writer.Write(primitive.Key);
				Type valueType = primitive.Value.GetType();
				if (valueType.IsArray)
				{
					// Array layout after the key: tag 0x01, Int32 length, one element tag, then
					// the elements without tags of their own. A byte[] {7, 8} becomes 01 | 02 00
					// 00 00 | 06 | 07 08, little-endian.
					byte typeCode = TypeCode.Array;
					writer.Write(typeCode);

					Array array = ((Array)primitive.Value);
					writer.Write(array.Length);

					typeCode = DataBagBinarySerializer.typeToCode[valueType.GetElementType()];
					writer.Write(typeCode);
					for (int i = 0; i < array.Length; i++)
					{
						this.WritePrimitiveValue(writer, typeCode, array.GetValue(i));
					}
				}
				else
				{
					// A type absent from typeToCode makes this indexer throw KeyNotFoundException.
					byte typeCode = DataBagBinarySerializer.typeToCode[valueType];
					writer.Write(typeCode);
					this.WritePrimitiveValue(writer, typeCode, primitive.Value);
				}
			}

			writer.Write((ushort)source.Children.Count);
			foreach (var child in source.Children)
			{
				this.WriteDataBag(child, writer);
			}
		}

		public SerializableDataBag Deserialize(Stream stream)
		{
			Int32 dataLength;
			string streamName;
			byte streamVersion;

			using (var reader = new BinaryReader(stream))
			{
				dataLength = reader.ReadInt32();
				// Rejects non-positive lengths, including the Int32.MinValue placeholder left by a
				// write that never reached its patch, and lengths beyond the stream's size.
				if (dataLength <= 0 || dataLength > stream.Length)
				{
					throw new ArgumentException(string.Format(
						"Invalid data length ({0}) for deserialization!",
						dataLength));
				}

				// Reads the data block and its trailing CRC together. The check relies on the CRC
				// over data followed by its own correct CRC being zero, so any nonzero result is
				// treated as corruption.
				byte[] data = new byte[dataLength];
				reader.Read(data, 0, dataLength);
				var hasher = new Crc16Ccitt();
				hasher.ComputeHash(data);
				if (hasher.ToNumber() != 0)
				{
					throw new ArgumentException("Data stream has a CRC error!");
				}

				// The CRC pass consumed the block, so the stream is rewound to just after the
				// prefix; this needs a seekable stream.
				stream.Seek(4, SeekOrigin.Begin);
				streamName = reader.ReadString();
				streamVersion = reader.ReadByte();
				if (streamName != name || streamVersion != version)
				{
					throw new ArgumentException(string.Format(
						"Data is from an unknown serializer! Name: '{0}', version: '{1}' (My name: '{2}', version: '{3}')",
						streamName,
						streamVersion,
						name,
						version));
				}
				return this.ReadDataBag(reader);
			}
		}

		/// <summary>
		/// Reads one bag and recurses for its children. EnsureSufficientExecutionStack throws
		/// InsufficientExecutionStackException when the stack is nearly used up, so very deep
		/// nesting ends in a catchable exception instead of a stack overflow.
		/// </summary>
		private SerializableDataBag ReadDataBag(BinaryReader reader)
		{
			// - ID (Int16)
			// - Internal ID (Int16)
			// - Version (Int16)
			// - PrimitiveCount (ushort)
			// - Primitive content ...
			//   Array type:                 Other primitive type:
			//   - Key (ushort)              - Key (ushort)
			//   - Flag (1)                  - TypeCode
			//   - Length (Int32)            - Content
			//   - TypeCode
			//   - Content
			// - ChildrenCount (ushort)
			// - Child content ...
			//   - Content, as SerializableDataBag
			System.Runtime.CompilerServices.RuntimeHelpers.EnsureSufficientExecutionStack();
			Int16 id = reader.ReadInt16();
			Int16 internalId = reader.ReadInt16();
			Int16 version = reader.ReadInt16();
			var result = new SerializableDataBag(id, internalId, version);

			ushort primitiveCount = reader.ReadUInt16();
			for (ushort i = 0; i < primitiveCount; i++)
			{
				ushort key = reader.ReadUInt16();
				byte typeCode = reader.ReadByte();
				// Int32, Double and String pass an extra argument to AddPrimitive whose meaning
				// SerializableDataBag defines; an unknown tag throws ArgumentException.
				switch (typeCode)
				{
					case TypeCode.Array:
						this.DeserializeArray(reader, key, result);
						break;
					case TypeCode.Boolean:
						result.AddPrimitive(key, reader.ReadBoolean());
						break;
					case TypeCode.SByte:
						result.AddPrimitive(key, reader.ReadSByte());
						break;
					case (byte)TypeCode.Byte:
						result.AddPrimitive(key, reader.ReadByte());
						break;
					case TypeCode.Int16:
						result.AddPrimitive(key, reader.ReadInt16());
						break;
					case TypeCode.UInt16:
						result.AddPrimitive(key, reader.ReadUInt16());
						break;
					case TypeCode.Int32:
						result.AddPrimitive(key, reader.ReadInt32(), System.TypeCode.Int32);
						break;
					case TypeCode.UInt32:
						result.AddPrimitive(key, reader.ReadUInt32());
						break;
					case TypeCode.Int64:
						result.AddPrimitive(key, reader.ReadInt64());
						break;
					case TypeCode.UInt64:
						result.AddPrimitive(key, reader.ReadUInt64());
						break;
					case TypeCode.Single:
						result.AddPrimitive(key, reader.ReadSingle());
						break;
					case TypeCode.Double:
						result.AddPrimitive(key, reader.ReadDouble(), System.TypeCode.Double);
						break;
					case TypeCode.String:
						result.AddPrimitive(key, reader.ReadString(), -1);
						break;
					default:
						throw new ArgumentException(string.Format("Unexpected primitive type: {0}", typeCode));
				}
			}

			ushort childrenCount = reader.ReadUInt16();
			for (ushort i = 0; i < childrenCount; i++)
			{
				result.Children.Add(this.ReadDataBag(reader));
			}
			return result;
		}

		private void DeserializeArray(BinaryReader reader, ushort key, SerializableDataBag target)
		{
			var elementCount = reader.ReadInt32();
			byte typeCode = reader.ReadByte();
			// Every element occupies at least one byte, so the count cannot exceed the remaining data.
			if (elementCount < 0 || elementCount > reader.BaseStream.Length - reader.BaseStream.Position)
			{
				throw new ArgumentException(string.Format(
					"Invalid array length ({0}) for deserialization!",
					elementCount));
			}
			// An element tag missing from codeToType throws KeyNotFoundException here, before the
			// switch below is reached.
			Type elementType = codeToType[typeCode];
			Array array = Array.CreateInstance(elementType, elementCount);
			for (int i = 0; i < elementCount; i++)
			{
				switch (typeCode)
				{
					case TypeCode.Boolean:
						array.SetValue(reader.ReadBoolean(), i);
						break;
					case TypeCode.SByte:
						array.SetValue(reader.ReadSByte(), i);
						break;
					case (byte)TypeCode.Byte:
						array.SetValue(reader.ReadByte(), i);
						break;
					case TypeCode.Int16:
						array.SetValue(reader.ReadInt16(), i);
						break;
					case TypeCode.UInt16:
						array.SetValue(reader.ReadUInt16(), i);
						break;
					case TypeCode.Int32:
						array.SetValue(reader.ReadInt32(), i);
						break;
					case TypeCode.UInt32:
						array.SetValue(reader.ReadUInt32(), i);
						break;
					case TypeCode.Int64:
						array.SetValue(reader.ReadInt64(), i);
						break;
					case TypeCode.UInt64:
						array.SetValue(reader.ReadUInt64(), i);
						break;
					case TypeCode.Single:
						array.SetValue(reader.ReadSingle(), i);
						break;
					case TypeCode.Double:
						array.SetValue(reader.ReadDouble(), i);
						break;
					case TypeCode.String:
						array.SetValue(reader.ReadString(), i);
						break;
					default:
						throw new ArgumentException(string.Format("Unexpected primitive type: {0}", typeCode));
				}
			}
			target.AddPrimitive(key, array, elementType, -1);
		}

		/// <summary>
		/// Each cast unboxes, so the boxed value must be exactly the tagged type; WriteDataBag
		/// derives the tag from the value's own type, which keeps the two in step.
		/// </summary>
		private void WritePrimitiveValue(BinaryWriter writer, byte typeCode, object value)
		{
			switch (typeCode)
			{
				case TypeCode.Boolean:
					writer.Write((Boolean)value);
					break;
				case TypeCode.SByte:
					writer.Write((SByte)value);
					break;
				case TypeCode.Byte:
					writer.Write((Byte)value);
					break;
				case TypeCode.Int16:
					writer.Write((Int16)value);
					break;
				case TypeCode.UInt16:
					writer.Write((UInt16)value);
					break;
				case TypeCode.Int32:
					writer.Write((Int32)value);
					break;
				case TypeCode.UInt32:
					writer.Write((UInt32)value);
					break;
				case TypeCode.Int64:
					writer.Write((Int64)value);
					break;
				case TypeCode.UInt64:
					writer.Write((UInt64)value);
					break;
				case TypeCode.Single:
					writer.Write((Single)value);
					break;
				case TypeCode.Double:
					writer.Write((Double)value);
					break;
				case TypeCode.String:
					writer.Write((String)value);
					break;
				default:
					throw new ArgumentException(string.Format("Unexpected primitive type: {0}", typeCode));
			}
		}
	}
}
