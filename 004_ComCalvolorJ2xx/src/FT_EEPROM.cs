/*
 * Exposes two Java classes to C# by reading and writing their public fields through JNI, with
 * FT_EEPROM_2232D extending FT_EEPROM. Each property getter or setter first resolves a JNI field
 * ID by name and type signature, caches it in a static, then reads or writes that field on the
 * Java object behind Handle. Field IDs and class references are static, so every instance of a
 * class shares them, and whichever accessor runs first does the lookup. Each no-argument
 * constructor creates the Java object. The protected constructor wraps a Java object that already
 * exists.
 */
using System;
using Android.Runtime;

namespace Com.Calvolor.J2xx
{
	// Metadata.xml XPath class reference: path="/api/package[@name='com.calvolor.j2xx']/class[@name='FT_EEPROM']"
	[global::Android.Runtime.Register("com/calvolor/j2xx/FT_EEPROM", DoNotGenerateAcw=true)]
	public class FT_EEPROM : global::Java.Lang.Object {
		/// <summary>
		/// Each *_jfieldId starts as IntPtr.Zero, meaning not yet looked up. It is filled on the
		/// first get or set of its property and reused by all instances from then on.
		/// </summary>
		static IntPtr DeviceType_jfieldId;
		static IntPtr Manufacturer_jfieldId;
		static IntPtr MaxPower_jfieldId;
		static IntPtr Product_jfieldId;
		static IntPtr ProductId_jfieldId;
		static IntPtr PullDownEnable_jfieldId;
		static IntPtr RemoteWakeup_jfieldId;
		static IntPtr SelfPowered_jfieldId;
		static IntPtr SerNumEnable_jfieldId;
		static IntPtr SerialNumber_jfieldId;
		static IntPtr VendorId_jfieldId;
		/// <summary>
		/// Filled by JNIEnv.FindClass through class_ref on first use and passed back by ref on
		/// later calls, so the class is looked up by name only once.
		/// </summary>
		internal static IntPtr java_class_handle;
		/// <summary>
		/// Method ID of the Java no-argument constructor. It is looked up only when the exact type
		/// FT_EEPROM is constructed, because subclasses take the type-based path.
		/// </summary>
		static IntPtr id_ctor;

		// Metadata.xml XPath field reference: path="/api/package[@name='com.calvolor.j2xx']/class[@name='FT_EEPROM']/field[@name='DeviceType']"
		[Register("DeviceType")]
		public unsafe short DeviceType {
			// "S" is the JNI signature for a Java short, so the field is a signed 16-bit value in
			// the range -32768..32767.
			get {
				try {
					if (DeviceType_jfieldId == IntPtr.Zero)
						DeviceType_jfieldId = JNIEnv.GetFieldID (class_ref, "DeviceType", "S");
					return JNIEnv.GetShortField (Handle, DeviceType_jfieldId);
				} finally {
				}
			}
			// Shares the cached ID with the getter. A name or signature mismatch fails here just
			// as it would in the getter, because the lookup is identical.
			set {
				try {
					if (DeviceType_jfieldId == IntPtr.Zero)
						DeviceType_jfieldId = JNIEnv.GetFieldID (class_ref, "DeviceType", "S");
					JNIEnv.SetField (Handle, DeviceType_jfieldId, value);
				} finally {
				}
			}
		}
		// Metadata.xml XPath field reference: path="/api/package[@name='com.calvolor.j2xx']/class[@name='FT_EEPROM']/field[@name='Manufacturer']"
		[Register("Manufacturer")]
		public unsafe string Manufacturer {
			get {
				try {
					if (Manufacturer_jfieldId == IntPtr.Zero)
						Manufacturer_jfieldId = JNIEnv.GetFieldID (class_ref, "Manufacturer", "Ljava/lang/String;");
					// GetObjectField returns a JNI local reference. Passing TransferLocalRef hands
					// that reference to GetString, which converts it to a C# string and releases
					// it, so the getter leaves no local reference behind.
					IntPtr __ret = JNIEnv.GetObjectField (Handle, Manufacturer_jfieldId);
					return JNIEnv.GetString (__ret, JniHandleOwnership.TransferLocalRef);
				} finally {
				}
			}
			set {
				// The field ID is resolved before NewString. A failed lookup therefore throws
				// before any local reference exists, and nothing needs releasing.
				if (Manufacturer_jfieldId == IntPtr.Zero)
					Manufacturer_jfieldId = JNIEnv.GetFieldID (class_ref, "Manufacturer", "Ljava/lang/String;");
				// NewString makes a new Java string as a local reference. SetField stores that
				// reference in the field, after which the local copy is no longer needed.
				IntPtr native_value = JNIEnv.NewString (value);
				try {
					JNIEnv.SetField (Handle, Manufacturer_jfieldId, native_value);
				} finally {
					// Runs even if SetField throws. Without it, each set would leak a local
					// reference, and repeated sets in one native frame could exhaust the JNI local
					// reference table.
					JNIEnv.DeleteLocalRef (native_value);
				}
			}
		}
		// Metadata.xml XPath field reference: path="/api/package[@name='com.calvolor.j2xx']/class[@name='FT_EEPROM']/field[@name='MaxPower']"
		[Register("MaxPower")]
		public unsafe short MaxPower {
			get {
				try {
					if (MaxPower_jfieldId == IntPtr.Zero)
						MaxPower_jfieldId = JNIEnv.GetFieldID (class_ref, "MaxPower", "S");
					// Same signed short handling as DeviceType. A stored bit pattern of 0xFFFF
					// reads back as -1, not 65535.
					return JNIEnv.GetShortField (Handle, MaxPower_jfieldId);
				} finally {
				}
			}
			set {
				try {
					if (MaxPower_jfieldId == IntPtr.Zero)
						MaxPower_jfieldId = JNIEnv.GetFieldID (class_ref, "MaxPower", "S");
					JNIEnv.SetField (Handle, MaxPower_jfieldId, value);
				} finally {
				}
			}
		}
		// Metadata.xml XPath field reference: path="/api/package[@name='com.calvolor.j2xx']/class[@name='FT_EEPROM']/field[@name='Product']"
		[Register("Product")]
		public unsafe string Product {
			get {
				try {
					if (Product_jfieldId == IntPtr.Zero)
						Product_jfieldId = JNIEnv.GetFieldID (class_ref, "Product", "Ljava/lang/String;");
					// Same ownership pattern as Manufacturer: the local reference from
					// GetObjectField is consumed by GetString.
					IntPtr __ret = JNIEnv.GetObjectField (Handle, Product_jfieldId);
					return JNIEnv.GetString (__ret, JniHandleOwnership.TransferLocalRef);
				} finally {
				}
			}
			set {
				if (Product_jfieldId == IntPtr.Zero)
					Product_jfieldId = JNIEnv.GetFieldID (class_ref, "Product", "Ljava/lang/String;");
				// Creates a temporary Java string for this one SetField call. The finally block
				// below deletes it.
				IntPtr native_value = JNIEnv.NewString (value);
				try {
					JNIEnv.SetField (Handle, Product_jfieldId, native_value);
				} finally {
					JNIEnv.DeleteLocalRef (native_value);
				}
			}
		}
		// Metadata.xml XPath field reference: path="/api/package[@name='com.calvolor.j2xx']/class[@name='FT_EEPROM']/field[@name='ProductId']"
		[Register("ProductId")]
		public unsafe short ProductId {
			get {
				try {
					if (ProductId_jfieldId == IntPtr.Zero)
						ProductId_jfieldId = JNIEnv.GetFieldID (class_ref, "ProductId", "S");
					// Java has no unsigned short. A 16-bit value above 32767 arrives negative: for
					// example, 40000 is stored as 40000 - 65536 = -25536. Callers that need the
					// unsigned value can cast the result to ushort.
					return JNIEnv.GetShortField (Handle, ProductId_jfieldId);
				} finally {
				}
			}
			set {
				try {
					if (ProductId_jfieldId == IntPtr.Zero)
						ProductId_jfieldId = JNIEnv.GetFieldID (class_ref, "ProductId", "S");
					// To store a value above 32767, pass its signed form: for example,
					// (short)unchecked((ushort)40000) yields -25536, which keeps the same 16 bits.
					JNIEnv.SetField (Handle, ProductId_jfieldId, value);
				} finally {
				}
			}
		}
		// Metadata.xml XPath field reference: path="/api/package[@name='com.calvolor.j2xx']/class[@name='FT_EEPROM']/field[@name='PullDownEnable']"
		[Register("PullDownEnable")]
		public unsafe bool PullDownEnable {
			get {
				try {
					if (PullDownEnable_jfieldId == IntPtr.Zero)
						PullDownEnable_jfieldId = JNIEnv.GetFieldID (class_ref, "PullDownEnable", "Z");
					// "Z" is the JNI signature for a Java boolean. GetBooleanField converts the
					// JNI jboolean into a C# bool.
					return JNIEnv.GetBooleanField (Handle, PullDownEnable_jfieldId);
				} finally {
				}
			}
			set {
				try {
					if (PullDownEnable_jfieldId == IntPtr.Zero)
						PullDownEnable_jfieldId = JNIEnv.GetFieldID (class_ref, "PullDownEnable", "Z");
					JNIEnv.SetField (Handle, PullDownEnable_jfieldId, value);
				} finally {
				}
			}
		}
		// Metadata.xml XPath field reference: path="/api/package[@name='com.calvolor.j2xx']/class[@name='FT_EEPROM']/field[@name='RemoteWakeup']"
		[Register("RemoteWakeup")]
		public unsafe bool RemoteWakeup {
			get {
				try {
					if (RemoteWakeup_jfieldId == IntPtr.Zero)
						RemoteWakeup_jfieldId = JNIEnv.GetFieldID (class_ref, "RemoteWakeup", "Z");
					// Same boolean field pattern as PullDownEnable, with its own cached ID.
					return JNIEnv.GetBooleanField (Handle, RemoteWakeup_jfieldId);
				} finally {
				}
			}
			set {
				try {
					if (RemoteWakeup_jfieldId == IntPtr.Zero)
						RemoteWakeup_jfieldId = JNIEnv.GetFieldID (class_ref, "RemoteWakeup", "Z");
					JNIEnv.SetField (Handle, RemoteWakeup_jfieldId, value);
				} finally {
				}
			}
		}
		// Metadata.xml XPath field reference: path="/api/package[@name='com.calvolor.j2xx']/class[@name='FT_EEPROM']/field[@name='SelfPowered']"
		[Register("SelfPowered")]
		public unsafe bool SelfPowered {
			get {
				try {
					if (SelfPowered_jfieldId == IntPtr.Zero)
						SelfPowered_jfieldId = JNIEnv.GetFieldID (class_ref, "SelfPowered", "Z");
					// Each boolean property keeps a separate static ID, because an ID is tied to
					// one field name.
					return JNIEnv.GetBooleanField (Handle, SelfPowered_jfieldId);
				} finally {
				}
			}
			set {
				try {
					if (SelfPowered_jfieldId == IntPtr.Zero)
						SelfPowered_jfieldId = JNIEnv.GetFieldID (class_ref, "SelfPowered", "Z");
					JNIEnv.SetField (Handle, SelfPowered_jfieldId, value);
				} finally {
				}
			}
		}
		// Metadata.xml XPath field reference: path="/api/package[@name='com.calvolor.j2xx']/class[@name='FT_EEPROM']/field[@name='SerNumEnable']"
		[Register("SerNumEnable")]
		public unsafe bool SerNumEnable {
			get {
				try {
					if (SerNumEnable_jfieldId == IntPtr.Zero)
						SerNumEnable_jfieldId = JNIEnv.GetFieldID (class_ref, "SerNumEnable", "Z");
					// Resolved against FT_EEPROM's class_ref, so it also works on FT_EEPROM_2232D
					// instances: JNI field IDs from a superclass apply to subclass objects.
					return JNIEnv.GetBooleanField (Handle, SerNumEnable_jfieldId);
				} finally {
				}
			}
			set {
				try {
					if (SerNumEnable_jfieldId == IntPtr.Zero)
						SerNumEnable_jfieldId = JNIEnv.GetFieldID (class_ref, "SerNumEnable", "Z");
					JNIEnv.SetField (Handle, SerNumEnable_jfieldId, value);
				} finally {
				}
			}
		}
		// Metadata.xml XPath field reference: path="/api/package[@name='com.calvolor.j2xx']/class[@name='FT_EEPROM']/field[@name='SerialNumber']"
		[Register("SerialNumber")]
		public unsafe string SerialNumber {
			get {
				try {
					if (SerialNumber_jfieldId == IntPtr.Zero)
						SerialNumber_jfieldId = JNIEnv.GetFieldID (class_ref, "SerialNumber", "Ljava/lang/String;");
					// The Java field may hold any string. The C# value mirrors it at the time of
					// the call and does not track later changes on the Java side.
					IntPtr __ret = JNIEnv.GetObjectField (Handle, SerialNumber_jfieldId);
					return JNIEnv.GetString (__ret, JniHandleOwnership.TransferLocalRef);
				} finally {
				}
			}
			set {
				if (SerialNumber_jfieldId == IntPtr.Zero)
					SerialNumber_jfieldId = JNIEnv.GetFieldID (class_ref, "SerialNumber", "Ljava/lang/String;");
				IntPtr native_value = JNIEnv.NewString (value);
				try {
					// Same create, store and delete sequence as the other string setters.
					JNIEnv.SetField (Handle, SerialNumber_jfieldId, native_value);
				} finally {
					JNIEnv.DeleteLocalRef (native_value);
				}
			}
		}
		// Metadata.xml XPath field reference: path="/api/package[@name='com.calvolor.j2xx']/class[@name='FT_EEPROM']/field[@name='VendorId']"
		[Register("VendorId")]
		public unsafe short VendorId {
			get {
				try {
					if (VendorId_jfieldId == IntPtr.Zero)
						VendorId_jfieldId = JNIEnv.GetFieldID (class_ref, "VendorId", "S");
					// Same signedness as ProductId: a 16-bit value above 32767 reads back
					// negative.
					return JNIEnv.GetShortField (Handle, VendorId_jfieldId);
				} finally {
				}
			}
			set {
				try {
					if (VendorId_jfieldId == IntPtr.Zero)
						VendorId_jfieldId = JNIEnv.GetFieldID (class_ref, "VendorId", "S");
					JNIEnv.SetField (Handle, VendorId_jfieldId, value);
				} finally {
				}
			}
		}

		/// <summary>
		/// Every field and constructor lookup in FT_EEPROM goes through this property. It uses the
		/// JNI class name with slashes, and java_class_handle keeps the result across calls.
		/// </summary>
		internal static IntPtr class_ref {
			get {
				return JNIEnv.FindClass ("com/calvolor/j2xx/FT_EEPROM", ref java_class_handle);
			}
		}

		/// <summary>
		/// The Java.Lang.Object base uses this to learn which Java class this binding level stands
		/// for. Each level returns its own class.
		/// </summary>
		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		/// <summary>
		/// Pairs with ThresholdClass. It reports the managed type for the same binding level, which
		/// is FT_EEPROM here even when the instance is a subclass.
		/// </summary>
		protected override global::System.Type ThresholdType {
			get { return typeof (FT_EEPROM); }
		}

		/// <summary>
		/// Wraps an existing Java object instead of creating one. The transfer argument tells the
		/// base class how to treat ownership of javaReference.
		/// </summary>
		protected FT_EEPROM (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

		// Metadata.xml XPath constructor reference: path="/api/package[@name='com.calvolor.j2xx']/class[@name='FT_EEPROM']/constructor[@name='FT_EEPROM' and count(parameter)=0]"
		[Register (".ctor", "()V", "")]
		public unsafe FT_EEPROM ()
			: base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// The base call passes IntPtr.Zero, so Handle is normally still zero here. If a handle
			// is already set, a second Java object must not be created for the same managed peer.
			if (Handle != IntPtr.Zero)
				return;

			try {
				// A managed subclass must get an instance of its own Java counterpart class, not
				// plain FT_EEPROM. The type-based StartCreateInstance finds that class from
				// GetType(), and FinishCreateInstance then runs its "()V" constructor.
				if (GetType () != typeof (FT_EEPROM)) {
					// SetHandle must run before FinishCreateInstance, because FinishCreateInstance
					// reads Handle to call the constructor on the newly allocated object.
					SetHandle (
							JNIEnv.StartCreateInstance (GetType (), "()V"),
							JniHandleOwnership.TransferLocalRef);
					JNIEnv.FinishCreateInstance (Handle, "()V");
					// Returns so that the exact-type path below, which would create a plain
					// FT_EEPROM, does not also run.
					return;
				}

				// Only the exact type reaches this point, so id_ctor always refers to FT_EEPROM's
				// own constructor.
				if (id_ctor == IntPtr.Zero)
					id_ctor = JNIEnv.GetMethodID (class_ref, "<init>", "()V");
				// The two steps are split: StartCreateInstance yields the new object's reference,
				// which SetHandle adopts under TransferLocalRef. FinishCreateInstance then invokes
				// the constructor through the cached method ID.
				SetHandle (
						JNIEnv.StartCreateInstance (class_ref, id_ctor),
						JniHandleOwnership.TransferLocalRef);
				JNIEnv.FinishCreateInstance (Handle, class_ref, id_ctor);
			} finally {
			}
		}
	}

	/// <summary>
	/// Wrapper class for D2XX FT_EEPROM_2232D type.
	/// </summary>
	/// <remarks>
	/// Wrapper class for D2XX FT_EEPROM_2232D type.
	/// </remarks>
	[global::Android.Runtime.Register("com/calvolor/j2xx/FT_EEPROM_2232D", DoNotGenerateAcw=true)]
	public class FT_EEPROM_2232D : global::Com.Calvolor.J2xx.FT_EEPROM {
		/// <summary>
		/// Separate caches from the base class. These IDs are resolved against FT_EEPROM_2232D's
		/// class_ref and cover only the A_ and B_ fields declared there.
		/// </summary>
		static IntPtr A_FIFO_jfieldId;
		static IntPtr A_FIFOTarget_jfieldId;
		static IntPtr A_FastSerial_jfieldId;
		static IntPtr A_HighIO_jfieldId;
		static IntPtr A_LoadD2XX_jfieldId;
		static IntPtr A_LoadVCP_jfieldId;
		static IntPtr A_UART_jfieldId;
		/// <summary>
		/// The B_ fields mirror the seven A_ fields one for one. Each side has its own properties
		/// and cached IDs, so a change to one side does not touch the other.
		/// </summary>
		static IntPtr B_FIFO_jfieldId;
		static IntPtr B_FIFOTarget_jfieldId;
		static IntPtr B_FastSerial_jfieldId;
		static IntPtr B_HighIO_jfieldId;
		static IntPtr B_LoadD2XX_jfieldId;
		static IntPtr B_LoadVCP_jfieldId;
		static IntPtr B_UART_jfieldId;
		/// <summary>
		/// The new modifier hides the base java_class_handle. This class therefore caches its own
		/// class reference, while inherited members keep using FT_EEPROM's.
		/// </summary>
		internal static new IntPtr java_class_handle;
		/// <summary>
		/// Also hides the base id_ctor, so the two classes never share a constructor method ID.
		/// </summary>
		static IntPtr id_ctor;

		// Metadata.xml XPath field reference: path="/api/package[@name='com.calvolor.j2xx']/class[@name='FT_EEPROM_2232D']/field[@name='A_FIFO']"
		[Register("A_FIFO")]
		public unsafe bool AFifo {
			get {
				try {
					if (A_FIFO_jfieldId == IntPtr.Zero)
						A_FIFO_jfieldId = JNIEnv.GetFieldID (class_ref, "A_FIFO", "Z");
					// Reads the Java boolean field "A_FIFO" from this object, using the ID cached
					// on first access.
					return JNIEnv.GetBooleanField (Handle, A_FIFO_jfieldId);
				} finally {
				}
			}
			set {
				try {
					if (A_FIFO_jfieldId == IntPtr.Zero)
						A_FIFO_jfieldId = JNIEnv.GetFieldID (class_ref, "A_FIFO", "Z");
					// Writes straight into the Java object's field. No managed copy is kept, so
					// the next get reads back whatever the Java side holds.
					JNIEnv.SetField (Handle, A_FIFO_jfieldId, value);
				} finally {
				}
			}
		}
		// Metadata.xml XPath field reference: path="/api/package[@name='com.calvolor.j2xx']/class[@name='FT_EEPROM_2232D']/field[@name='A_FIFOTarget']"
		[Register("A_FIFOTarget")]
		public unsafe bool AFIFOTarget {
			get {
				try {
					if (A_FIFOTarget_jfieldId == IntPtr.Zero)
						A_FIFOTarget_jfieldId = JNIEnv.GetFieldID (class_ref, "A_FIFOTarget", "Z");
					// Same boolean pattern, for the A_FIFOTarget field.
					return JNIEnv.GetBooleanField (Handle, A_FIFOTarget_jfieldId);
				} finally {
				}
			}
			set {
				try {
					if (A_FIFOTarget_jfieldId == IntPtr.Zero)
						A_FIFOTarget_jfieldId = JNIEnv.GetFieldID (class_ref, "A_FIFOTarget", "Z");
					JNIEnv.SetField (Handle, A_FIFOTarget_jfieldId, value);
				} finally {
				}
			}
		}
		// Metadata.xml XPath field reference: path="/api/package[@name='com.calvolor.j2xx']/class[@name='FT_EEPROM_2232D']/field[@name='A_FastSerial']"
		[Register("A_FastSerial")]
		public unsafe bool AFastSerial {
			get {
				try {
					if (A_FastSerial_jfieldId == IntPtr.Zero)
						A_FastSerial_jfieldId = JNIEnv.GetFieldID (class_ref, "A_FastSerial", "Z");
					return JNIEnv.GetBooleanField (Handle, A_FastSerial_jfieldId);
				} finally {
				}
			}
			set {
				try {
					if (A_FastSerial_jfieldId == IntPtr.Zero)
						A_FastSerial_jfieldId = JNIEnv.GetFieldID (class_ref, "A_FastSerial", "Z");
					JNIEnv.SetField (Handle, A_FastSerial_jfieldId, value);
				} finally {
				}
			}
		}
		// Metadata.xml XPath field reference: path="/api/package[@name='com.calvolor.j2xx']/class[@name='FT_EEPROM_2232D']/field[@name='A_HighIO']"
		[Register("A_HighIO")]
		public unsafe bool AHighIO {
			get {
				try {
					if (A_HighIO_jfieldId == IntPtr.Zero)
						A_HighIO_jfieldId = JNIEnv.GetFieldID (class_ref, "A_HighIO", "Z");
					// Uses this class's class_ref, because the field exists only on
					// FT_EEPROM_2232D.
					return JNIEnv.GetBooleanField (Handle, A_HighIO_jfieldId);
				} finally {
				}
			}
			set {
				try {
					if (A_HighIO_jfieldId == IntPtr.Zero)
						A_HighIO_jfieldId = JNIEnv.GetFieldID (class_ref, "A_HighIO", "Z");
					JNIEnv.SetField (Handle, A_HighIO_jfieldId, value);
				} finally {
				}
			}
		}
		// Metadata.xml XPath field reference: path="/api/package[@name='com.calvolor.j2xx']/class[@name='FT_EEPROM_2232D']/field[@name='A_LoadD2XX']"
		[Register("A_LoadD2XX")]
		public unsafe bool ALoadD2XX {
			get {
				try {
					if (A_LoadD2XX_jfieldId == IntPtr.Zero)
						A_LoadD2XX_jfieldId = JNIEnv.GetFieldID (class_ref, "A_LoadD2XX", "Z");
					return JNIEnv.GetBooleanField (Handle, A_LoadD2XX_jfieldId);
				} finally {
				}
			}
			set {
				try {
					if (A_LoadD2XX_jfieldId == IntPtr.Zero)
						A_LoadD2XX_jfieldId = JNIEnv.GetFieldID (class_ref, "A_LoadD2XX", "Z");
					JNIEnv.SetField (Handle, A_LoadD2XX_jfieldId, value);
				} finally {
				}
			}
		}
		// Metadata.xml XPath field reference: path="/api/package[@name='com.calvolor.j2xx']/class[@name='FT_EEPROM_2232D']/field[@name='A_LoadVCP']"
		[Register("A_LoadVCP")]
		public unsafe bool ALoadVCP {
			get {
				try {
					if (A_LoadVCP_jfieldId == IntPtr.Zero)
						A_LoadVCP_jfieldId = JNIEnv.GetFieldID (class_ref, "A_LoadVCP", "Z");
					// Each A_ property is independent. Setting one never changes another on the
					// managed side.
					return JNIEnv.GetBooleanField (Handle, A_LoadVCP_jfieldId);
				} finally {
				}
			}
			set {
				try {
					if (A_LoadVCP_jfieldId == IntPtr.Zero)
						A_LoadVCP_jfieldId = JNIEnv.GetFieldID (class_ref, "A_LoadVCP", "Z");
					JNIEnv.SetField (Handle, A_LoadVCP_jfieldId, value);
				} finally {
				}
			}
		}
		// Metadata.xml XPath field reference: path="/api/package[@name='com.calvolor.j2xx']/class[@name='FT_EEPROM_2232D']/field[@name='A_UART']"
		[Register("A_UART")]
		public unsafe bool AUart {
			get {
				try {
					if (A_UART_jfieldId == IntPtr.Zero)
						A_UART_jfieldId = JNIEnv.GetFieldID (class_ref, "A_UART", "Z");
					return JNIEnv.GetBooleanField (Handle, A_UART_jfieldId);
				} finally {
				}
			}
			set {
				try {
					if (A_UART_jfieldId == IntPtr.Zero)
						A_UART_jfieldId = JNIEnv.GetFieldID (class_ref, "A_UART", "Z");
					JNIEnv.SetField (Handle, A_UART_jfieldId, value);
				} finally {
				}
			}
		}
		// Metadata.xml XPath field reference: path="/api/package[@name='com.calvolor.j2xx']/class[@name='FT_EEPROM_2232D']/field[@name='B_FIFO']"
		[Register("B_FIFO")]
		public unsafe bool BFifo {
			get {
				try {
					if (B_FIFO_jfieldId == IntPtr.Zero)
						B_FIFO_jfieldId = JNIEnv.GetFieldID (class_ref, "B_FIFO", "Z");
					// The B_ counterpart of AFifo. It reads field "B_FIFO" through its own cached
					// ID.
					return JNIEnv.GetBooleanField (Handle, B_FIFO_jfieldId);
				} finally {
				}
			}
			set {
				try {
					if (B_FIFO_jfieldId == IntPtr.Zero)
						B_FIFO_jfieldId = JNIEnv.GetFieldID (class_ref, "B_FIFO", "Z");
					JNIEnv.SetField (Handle, B_FIFO_jfieldId, value);
				} finally {
				}
			}
		}
		// Metadata.xml XPath field reference: path="/api/package[@name='com.calvolor.j2xx']/class[@name='FT_EEPROM_2232D']/field[@name='B_FIFOTarget']"
		[Register("B_FIFOTarget")]
		public unsafe bool BFIFOTarget {
			get {
				try {
					if (B_FIFOTarget_jfieldId == IntPtr.Zero)
						B_FIFOTarget_jfieldId = JNIEnv.GetFieldID (class_ref, "B_FIFOTarget", "Z");
					return JNIEnv.GetBooleanField (Handle, B_FIFOTarget_jfieldId);
				} finally {
				}
			}
			set {
				try {
					if (B_FIFOTarget_jfieldId == IntPtr.Zero)
						B_FIFOTarget_jfieldId = JNIEnv.GetFieldID (class_ref, "B_FIFOTarget", "Z");
					JNIEnv.SetField (Handle, B_FIFOTarget_jfieldId, value);
				} finally {
				}
			}
		}
		// Metadata.xml XPath field reference: path="/api/package[@name='com.calvolor.j2xx']/class[@name='FT_EEPROM_2232D']/field[@name='B_FastSerial']"
		[Register("B_FastSerial")]
		public unsafe bool BFastSerial {
			get {
				try {
					if (B_FastSerial_jfieldId == IntPtr.Zero)
						B_FastSerial_jfieldId = JNIEnv.GetFieldID (class_ref, "B_FastSerial", "Z");
					// Same boolean pattern, for the B_FastSerial field.
					return JNIEnv.GetBooleanField (Handle, B_FastSerial_jfieldId);
				} finally {
				}
			}
			set {
				try {
					if (B_FastSerial_jfieldId == IntPtr.Zero)
						B_FastSerial_jfieldId = JNIEnv.GetFieldID (class_ref, "B_FastSerial", "Z");
					JNIEnv.SetField (Handle, B_FastSerial_jfieldId, value);
				} finally {
				}
			}
		}
		// Metadata.xml XPath field reference: path="/api/package[@name='com.calvolor.j2xx']/class[@name='FT_EEPROM_2232D']/field[@name='B_HighIO']"
		[Register("B_HighIO")]
		public unsafe bool BHighIO {
			get {
				try {
					if (B_HighIO_jfieldId == IntPtr.Zero)
						B_HighIO_jfieldId = JNIEnv.GetFieldID (class_ref, "B_HighIO", "Z");
					return JNIEnv.GetBooleanField (Handle, B_HighIO_jfieldId);
				} finally {
				}
			}
			set {
				try {
					if (B_HighIO_jfieldId == IntPtr.Zero)
						B_HighIO_jfieldId = JNIEnv.GetFieldID (class_ref, "B_HighIO", "Z");
					JNIEnv.SetField (Handle, B_HighIO_jfieldId, value);
				} finally {
				}
			}
		}
		// Metadata.xml XPath field reference: path="/api/package[@name='com.calvolor.j2xx']/class[@name='FT_EEPROM_2232D']/field[@name='B_LoadD2XX']"
		[Register("B_LoadD2XX")]
		public unsafe bool BLoadD2XX {
			get {
				try {
					if (B_LoadD2XX_jfieldId == IntPtr.Zero)
						B_LoadD2XX_jfieldId = JNIEnv.GetFieldID (class_ref, "B_LoadD2XX", "Z");
					// Same boolean pattern, for the B_LoadD2XX field.
					return JNIEnv.GetBooleanField (Handle, B_LoadD2XX_jfieldId);
				} finally {
				}
			}
			set {
				try {
					if (B_LoadD2XX_jfieldId == IntPtr.Zero)
						B_LoadD2XX_jfieldId = JNIEnv.GetFieldID (class_ref, "B_LoadD2XX", "Z");
					JNIEnv.SetField (Handle, B_LoadD2XX_jfieldId, value);
				} finally {
				}
			}
		}
		// Metadata.xml XPath field reference: path="/api/package[@name='com.calvolor.j2xx']/class[@name='FT_EEPROM_2232D']/field[@name='B_LoadVCP']"
		[Register("B_LoadVCP")]
		public unsafe bool BLoadVCP {
			get {
				try {
					if (B_LoadVCP_jfieldId == IntPtr.Zero)
						B_LoadVCP_jfieldId = JNIEnv.GetFieldID (class_ref, "B_LoadVCP", "Z");
					return JNIEnv.GetBooleanField (Handle, B_LoadVCP_jfieldId);
				} finally {
				}
			}
			set {
				try {
					if (B_LoadVCP_jfieldId == IntPtr.Zero)
						B_LoadVCP_jfieldId = JNIEnv.GetFieldID (class_ref, "B_LoadVCP", "Z");
					JNIEnv.SetField (Handle, B_LoadVCP_jfieldId, value);
				} finally {
				}
			}
		}
		// Metadata.xml XPath field reference: path="/api/package[@name='com.calvolor.j2xx']/class[@name='FT_EEPROM_2232D']/field[@name='B_UART']"
		[Register("B_UART")]
		public unsafe bool BUart {
			get {
				try {
					if (B_UART_jfieldId == IntPtr.Zero)
						B_UART_jfieldId = JNIEnv.GetFieldID (class_ref, "B_UART", "Z");
					// The last of the fourteen boolean fields declared on this class. The
					// remaining properties come from FT_EEPROM.
					return JNIEnv.GetBooleanField (Handle, B_UART_jfieldId);
				} finally {
				}
			}
			set {
				try {
					if (B_UART_jfieldId == IntPtr.Zero)
						B_UART_jfieldId = JNIEnv.GetFieldID (class_ref, "B_UART", "Z");
					JNIEnv.SetField (Handle, B_UART_jfieldId, value);
				} finally {
				}
			}
		}

		/// <summary>
		/// Hides FT_EEPROM.class_ref. Unqualified uses inside this class resolve here, while
		/// inherited properties still look up their IDs through the base class_ref.
		/// </summary>
		internal static new IntPtr class_ref {
			get {
				return JNIEnv.FindClass ("com/calvolor/j2xx/FT_EEPROM_2232D", ref java_class_handle);
			}
		}

		/// <summary>
		/// Returns this subclass's Java class. It overrides the base value so the Java.Lang.Object
		/// machinery sees FT_EEPROM_2232D for this binding level.
		/// </summary>
		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		/// <summary>
		/// Reports FT_EEPROM_2232D as the managed type matching ThresholdClass above.
		/// </summary>
		protected override global::System.Type ThresholdType {
			get { return typeof (FT_EEPROM_2232D); }
		}

		/// <summary>
		/// Forwards to the wrapping constructor of FT_EEPROM, so the handle and ownership rules are
		/// the same as for the base class.
		/// </summary>
		protected FT_EEPROM_2232D (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

		// Metadata.xml XPath constructor reference: path="/api/package[@name='com.calvolor.j2xx']/class[@name='FT_EEPROM_2232D']/constructor[@name='FT_EEPROM_2232D' and count(parameter)=0]"
		[Register (".ctor", "()V", "")]
		public unsafe FT_EEPROM_2232D ()
			: base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// Checked again after the base constructor, which is the wrapping one with
			// IntPtr.Zero. It does not create a Java object itself, so creation happens only here.
			if (Handle != IntPtr.Zero)
				return;

			try {
				// Managed types derived from FT_EEPROM_2232D get their own Java peer through the
				// type-based creation path, as in the base class.
				if (GetType () != typeof (FT_EEPROM_2232D)) {
					SetHandle (
							JNIEnv.StartCreateInstance (GetType (), "()V"),
							JniHandleOwnership.TransferLocalRef);
					JNIEnv.FinishCreateInstance (Handle, "()V");
					return;
				}

				// Uses this class's hidden id_ctor, so the constructor is resolved on
				// FT_EEPROM_2232D and not on FT_EEPROM.
				if (id_ctor == IntPtr.Zero)
					id_ctor = JNIEnv.GetMethodID (class_ref, "<init>", "()V");
				SetHandle (
						JNIEnv.StartCreateInstance (class_ref, id_ctor),
						JniHandleOwnership.TransferLocalRef);
				// Runs the Java no-argument constructor on the object just adopted by SetHandle.
				// Calling it before SetHandle would leave Handle zero.
				JNIEnv.FinishCreateInstance (Handle, class_ref, id_ctor);
			} finally {
			}
		}
	}
}
