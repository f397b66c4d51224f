/*
 * Mirrors the fields of a Java object as C# properties, reading and writing them through JNI calls
 * on the object that Handle refers to. Each property looks up its JNI field ID the first time it
 * is used and stores it in a static slot that every instance shares. It then passes that ID with
 * Handle to a typed get or set call, so the signature letter given at lookup must match the
 * property's C# type. The public constructor creates the Java object behind the wrapper, and the
 * protected one takes over an existing reference. The nested DRIVE_STRENGTH class wraps a second
 * Java class with the same handle and construction steps and no fields.
 */
using System;
using Android.Runtime;

namespace Com.Calvolor.J2xx {
	// Metadata.xml XPath class reference: path="/api/package[@name='com.calvolor.j2xx']/class[@name='FT_EEPROM_2232H']"
	[global::Android.Runtime.Register ("com/calvolor/j2xx/FT_EEPROM_2232H", DoNotGenerateAcw=true)]
	public class FT_EEPROM_2232H : global::Com.Calvolor.J2xx.FT_EEPROM {

		/// <summary>
		/// Stores the Java class reference that JNIEnv.FindClass fills in on the first read of
		/// class_ref. It is declared new so it hides the base class's own slot, which lets this
		/// wrapper keep its own Java class rather than the parent's.
		/// </summary>
		internal new static IntPtr java_class_handle;
		/// <summary>
		/// Returns the Java class for this wrapper. FindClass writes its result into
		/// java_class_handle through the ref argument, so later reads reuse it instead of searching
		/// again. Every field-ID and constructor lookup below goes through this property.
		/// </summary>
		internal static IntPtr class_ref {
			get {
				return JNIEnv.FindClass ("com/calvolor/j2xx/FT_EEPROM_2232H", ref java_class_handle);
			}
		}

		/// <summary>
		/// Reports this wrapper's Java class to the base Java.Lang.Object machinery. It must stay
		/// paired with ThresholdType, which names the same binding on the C# side.
		/// </summary>
		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		/// <summary>
		/// Gives the C# counterpart of ThresholdClass. Both must refer to FT_EEPROM_2232H so the
		/// base class can tell this binding apart from types derived from it.
		/// </summary>
		protected override global::System.Type ThresholdType {
			get { return typeof (FT_EEPROM_2232H); }
		}

		/// <summary>
		/// Wraps an existing Java reference instead of creating a new object. The transfer argument
		/// decides whether the wrapper takes over the reference or leaves it with the caller.
		/// </summary>
		protected FT_EEPROM_2232H (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

		/// <summary>
		/// Caches the JNI method ID of the Java no-argument constructor. It is looked up on the
		/// first direct construction and reused after that; the subclass path never reads it.
		/// </summary>
		static IntPtr id_ctor;
		// Metadata.xml XPath constructor reference: path="/api/package[@name='com.calvolor.j2xx']/class[@name='FT_EEPROM_2232H']/constructor[@name='FT_EEPROM_2232H' and count(parameter)=0]"
		[Register (".ctor", "()V", "")]
		public unsafe FT_EEPROM_2232H () : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// The base call passes IntPtr.Zero, so a non-zero Handle here means a Java object is
			// already bound to this wrapper. In that case the constructor returns without creating
			// a second one.
			if (Handle != IntPtr.Zero)
				return;

			try {
				// A C# subclass needs a Java instance of its own runtime type, so creation goes by
				// GetType() and the "()V" signature instead of by this class's cached constructor
				// ID.
				if (GetType () != typeof (FT_EEPROM_2232H)) {
					SetHandle (
							JNIEnv.StartCreateInstance (GetType (), "()V"),
							JniHandleOwnership.TransferLocalRef);
					// Allocation and construction are separate steps. This call runs the Java
					// no-argument constructor on the instance whose local reference SetHandle has
					// just taken over.
					JNIEnv.FinishCreateInstance (Handle, "()V");
					return;
				}

				// Resolves the constructor ID against class_ref only once; every later direct
				// construction reuses the stored ID.
				if (id_ctor == IntPtr.Zero)
					id_ctor = JNIEnv.GetMethodID (class_ref, "<init>", "()V");
				// TransferLocalRef hands the new local reference to the wrapper. Handle must be
				// set before FinishCreateInstance, because that call reads Handle to find the
				// object it constructs.
				SetHandle (
						JNIEnv.StartCreateInstance (class_ref, id_ctor),
						JniHandleOwnership.TransferLocalRef);
				// Runs the Java no-argument constructor on the allocated object, using the cached
				// class and method ID.
				JNIEnv.FinishCreateInstance (Handle, class_ref, id_ctor);
			} finally {
			}
		}

		/// <summary>
		/// Holds the field ID for the Java byte field behind AHDriveCurrent; zero means it has not
		/// been looked up yet. A field ID depends only on the class, so one slot serves every
		/// instance.
		/// </summary>
		static IntPtr AH_DriveCurrent_jfieldId;
		// Metadata.xml XPath field reference: path="/api/package[@name='com.calvolor.j2xx']/class[@name='FT_EEPROM_2232H']/field[@name='AH_DriveCurrent']"
		[Register ("AH_DriveCurrent")]
		public sbyte AHDriveCurrent {
			// Looks up the ID with signature "B", a Java byte, on the first read, then reads the
			// field from this instance. Java bytes are signed, hence sbyte: the range is -128 to
			// 127, and the bit pattern 0x90 reads back as -112.
			get {
				if (AH_DriveCurrent_jfieldId == IntPtr.Zero)
					AH_DriveCurrent_jfieldId = JNIEnv.GetFieldID (class_ref, "AH_DriveCurrent", "B");
				return JNIEnv.GetByteField (Handle, AH_DriveCurrent_jfieldId);
			}
			// Repeats the getter's lazy lookup, since either accessor may run first. SetField
			// chooses its overload from the C# type of value, so an sbyte here goes to the
			// byte-field call that matches "B".
			set {
				if (AH_DriveCurrent_jfieldId == IntPtr.Zero)
					AH_DriveCurrent_jfieldId = JNIEnv.GetFieldID (class_ref, "AH_DriveCurrent", "B");
				try {
					JNIEnv.SetField (Handle, AH_DriveCurrent_jfieldId, value);
				} finally {
				}
			}
		}

		/// <summary>
		/// Holds the field ID for the Java boolean field behind AHSchmittInput, looked up with
		/// signature "Z" by whichever accessor runs first.
		/// </summary>
		static IntPtr AH_SchmittInput_jfieldId;
		// Metadata.xml XPath field reference: path="/api/package[@name='com.calvolor.j2xx']/class[@name='FT_EEPROM_2232H']/field[@name='AH_SchmittInput']"
		[Register ("AH_SchmittInput")]
		public bool AHSchmittInput {
			// Reads the boolean straight from the Java object. No copy is kept on the C# side, so
			// each read returns the field's value at the moment of the call.
			get {
				if (AH_SchmittInput_jfieldId == IntPtr.Zero)
					AH_SchmittInput_jfieldId = JNIEnv.GetFieldID (class_ref, "AH_SchmittInput", "Z");
				return JNIEnv.GetBooleanField (Handle, AH_SchmittInput_jfieldId);
			}
			// Writes straight into the Java field; the bool overload of SetField matches the "Z"
			// signature used at lookup.
			set {
				if (AH_SchmittInput_jfieldId == IntPtr.Zero)
					AH_SchmittInput_jfieldId = JNIEnv.GetFieldID (class_ref, "AH_SchmittInput", "Z");
				try {
					JNIEnv.SetField (Handle, AH_SchmittInput_jfieldId, value);
				} finally {
				}
			}
		}

		/// <summary>
		/// Follows the same pattern as AHSchmittInput: a lazily filled static ID for a "Z" field,
		/// shared by both accessors.
		/// </summary>
		static IntPtr AH_SlowSlew_jfieldId;
		// Metadata.xml XPath field reference: path="/api/package[@name='com.calvolor.j2xx']/class[@name='FT_EEPROM_2232H']/field[@name='AH_SlowSlew']"
		[Register ("AH_SlowSlew")]
		public bool AHSlowSlew {
			get {
				if (AH_SlowSlew_jfieldId == IntPtr.Zero)
					AH_SlowSlew_jfieldId = JNIEnv.GetFieldID (class_ref, "AH_SlowSlew", "Z");
				return JNIEnv.GetBooleanField (Handle, AH_SlowSlew_jfieldId);
			}
			set {
				if (AH_SlowSlew_jfieldId == IntPtr.Zero)
					AH_SlowSlew_jfieldId = JNIEnv.GetFieldID (class_ref, "AH_SlowSlew", "Z");
				try {
					JNIEnv.SetField (Handle, AH_SlowSlew_jfieldId, value);
				} finally {
				}
			}
		}

		/// <summary>
		/// Holds the ID for the AL_DriveCurrent byte field. As with AHDriveCurrent, values travel
		/// as sbyte, so 127 is the largest positive value that fits.
		/// </summary>
		static IntPtr AL_DriveCurrent_jfieldId;
		// Metadata.xml XPath field reference: path="/api/package[@name='com.calvolor.j2xx']/class[@name='FT_EEPROM_2232H']/field[@name='AL_DriveCurrent']"
		[Register ("AL_DriveCurrent")]
		public sbyte ALDriveCurrent {
			get {
				if (AL_DriveCurrent_jfieldId == IntPtr.Zero)
					AL_DriveCurrent_jfieldId = JNIEnv.GetFieldID (class_ref, "AL_DriveCurrent", "B");
				// Uses the same byte read as the other drive-current properties; a stored 0xFF
				// comes back as -1.
				return JNIEnv.GetByteField (Handle, AL_DriveCurrent_jfieldId);
			}
			set {
				if (AL_DriveCurrent_jfieldId == IntPtr.Zero)
					AL_DriveCurrent_jfieldId = JNIEnv.GetFieldID (class_ref, "AL_DriveCurrent", "B");
				try {
					JNIEnv.SetField (Handle, AL_DriveCurrent_jfieldId, value);
				} finally {
				}
			}
		}

		/// <summary>
		/// Holds the ID for the AL_SchmittInput boolean field.
		/// </summary>
		static IntPtr AL_SchmittInput_jfieldId;
		// Metadata.xml XPath field reference: path="/api/package[@name='com.calvolor.j2xx']/class[@name='FT_EEPROM_2232H']/field[@name='AL_SchmittInput']"
		[Register ("AL_SchmittInput")]
		public bool ALSchmittInput {
			get {
				if (AL_SchmittInput_jfieldId == IntPtr.Zero)
					AL_SchmittInput_jfieldId = JNIEnv.GetFieldID (class_ref, "AL_SchmittInput", "Z");
				return JNIEnv.GetBooleanField (Handle, AL_SchmittInput_jfieldId);
			}
			set {
				if (AL_SchmittInput_jfieldId == IntPtr.Zero)
					AL_SchmittInput_jfieldId = JNIEnv.GetFieldID (class_ref, "AL_SchmittInput", "Z");
				try {
					JNIEnv.SetField (Handle, AL_SchmittInput_jfieldId, value);
				} finally {
				}
			}
		}

		/// <summary>
		/// Holds the ID for the AL_SlowSlew boolean field, resolved by the first get or set.
		/// </summary>
		static IntPtr AL_SlowSlew_jfieldId;
		// Metadata.xml XPath field reference: path="/api/package[@name='com.calvolor.j2xx']/class[@name='FT_EEPROM_2232H']/field[@name='AL_SlowSlew']"
		[Register ("AL_SlowSlew")]
		public bool ALSlowSlew {
			get {
				if (AL_SlowSlew_jfieldId == IntPtr.Zero)
					AL_SlowSlew_jfieldId = JNIEnv.GetFieldID (class_ref, "AL_SlowSlew", "Z");
				return JNIEnv.GetBooleanField (Handle, AL_SlowSlew_jfieldId);
			}
			set {
				if (AL_SlowSlew_jfieldId == IntPtr.Zero)
					AL_SlowSlew_jfieldId = JNIEnv.GetFieldID (class_ref, "AL_SlowSlew", "Z");
				try {
					JNIEnv.SetField (Handle, AL_SlowSlew_jfieldId, value);
				} finally {
				}
			}
		}

		/// <summary>
		/// Holds the ID for the Java field A_FIFO. The C# name AFifo differs in casing, but the
		/// lookup uses the Java name exactly as registered.
		/// </summary>
		static IntPtr A_FIFO_jfieldId;
		// Metadata.xml XPath field reference: path="/api/package[@name='com.calvolor.j2xx']/class[@name='FT_EEPROM_2232H']/field[@name='A_FIFO']"
		[Register ("A_FIFO")]
		public bool AFifo {
			get {
				if (A_FIFO_jfieldId == IntPtr.Zero)
					A_FIFO_jfieldId = JNIEnv.GetFieldID (class_ref, "A_FIFO", "Z");
				return JNIEnv.GetBooleanField (Handle, A_FIFO_jfieldId);
			}
			set {
				if (A_FIFO_jfieldId == IntPtr.Zero)
					A_FIFO_jfieldId = JNIEnv.GetFieldID (class_ref, "A_FIFO", "Z");
				try {
					JNIEnv.SetField (Handle, A_FIFO_jfieldId, value);
				} finally {
				}
			}
		}

		/// <summary>
		/// Holds the ID for A_FIFOTarget, a boolean field looked up with "Z".
		/// </summary>
		static IntPtr A_FIFOTarget_jfieldId;
		// Metadata.xml XPath field reference: path="/api/package[@name='com.calvolor.j2xx']/class[@name='FT_EEPROM_2232H']/field[@name='A_FIFOTarget']"
		[Register ("A_FIFOTarget")]
		public bool AFIFOTarget {
			get {
				if (A_FIFOTarget_jfieldId == IntPtr.Zero)
					A_FIFOTarget_jfieldId = JNIEnv.GetFieldID (class_ref, "A_FIFOTarget", "Z");
				return JNIEnv.GetBooleanField (Handle, A_FIFOTarget_jfieldId);
			}
			set {
				if (A_FIFOTarget_jfieldId == IntPtr.Zero)
					A_FIFOTarget_jfieldId = JNIEnv.GetFieldID (class_ref, "A_FIFOTarget", "Z");
				try {
					JNIEnv.SetField (Handle, A_FIFOTarget_jfieldId, value);
				} finally {
				}
			}
		}

		/// <summary>
		/// Holds the ID for A_FastSerial, resolved lazily like every other field ID in this class.
		/// </summary>
		static IntPtr A_FastSerial_jfieldId;
		// Metadata.xml XPath field reference: path="/api/package[@name='com.calvolor.j2xx']/class[@name='FT_EEPROM_2232H']/field[@name='A_FastSerial']"
		[Register ("A_FastSerial")]
		public bool AFastSerial {
			get {
				if (A_FastSerial_jfieldId == IntPtr.Zero)
					A_FastSerial_jfieldId = JNIEnv.GetFieldID (class_ref, "A_FastSerial", "Z");
				return JNIEnv.GetBooleanField (Handle, A_FastSerial_jfieldId);
			}
			set {
				if (A_FastSerial_jfieldId == IntPtr.Zero)
					A_FastSerial_jfieldId = JNIEnv.GetFieldID (class_ref, "A_FastSerial", "Z");
				try {
					JNIEnv.SetField (Handle, A_FastSerial_jfieldId, value);
				} finally {
				}
			}
		}

		/// <summary>
		/// Holds the ID for A_LoadD2XX. The lookup string must keep the Java spelling exactly,
		/// because GetFieldID matches names and signatures literally.
		/// </summary>
		static IntPtr A_LoadD2XX_jfieldId;
		// Metadata.xml XPath field reference: path="/api/package[@name='com.calvolor.j2xx']/class[@name='FT_EEPROM_2232H']/field[@name='A_LoadD2XX']"
		[Register ("A_LoadD2XX")]
		public bool ALoadD2XX {
			get {
				if (A_LoadD2XX_jfieldId == IntPtr.Zero)
					A_LoadD2XX_jfieldId = JNIEnv.GetFieldID (class_ref, "A_LoadD2XX", "Z");
				return JNIEnv.GetBooleanField (Handle, A_LoadD2XX_jfieldId);
			}
			set {
				if (A_LoadD2XX_jfieldId == IntPtr.Zero)
					A_LoadD2XX_jfieldId = JNIEnv.GetFieldID (class_ref, "A_LoadD2XX", "Z");
				try {
					JNIEnv.SetField (Handle, A_LoadD2XX_jfieldId, value);
				} finally {
				}
			}
		}

		/// <summary>
		/// Holds the ID for A_LoadVCP, a "Z" field.
		/// </summary>
		static IntPtr A_LoadVCP_jfieldId;
		// Metadata.xml XPath field reference: path="/api/package[@name='com.calvolor.j2xx']/class[@name='FT_EEPROM_2232H']/field[@name='A_LoadVCP']"
		[Register ("A_LoadVCP")]
		public bool ALoadVCP {
			get {
				if (A_LoadVCP_jfieldId == IntPtr.Zero)
					A_LoadVCP_jfieldId = JNIEnv.GetFieldID (class_ref, "A_LoadVCP", "Z");
				return JNIEnv.GetBooleanField (Handle, A_LoadVCP_jfieldId);
			}
			set {
				if (A_LoadVCP_jfieldId == IntPtr.Zero)
					A_LoadVCP_jfieldId = JNIEnv.GetFieldID (class_ref, "A_LoadVCP", "Z");
				try {
					JNIEnv.SetField (Handle, A_LoadVCP_jfieldId, value);
				} finally {
				}
			}
		}

		/// <summary>
		/// Holds the ID for A_UART. Its C# property is AUart, while the lookup still names A_UART.
		/// </summary>
		static IntPtr A_UART_jfieldId;
		// Metadata.xml XPath field reference: path="/api/package[@name='com.calvolor.j2xx']/class[@name='FT_EEPROM_2232H']/field[@name='A_UART']"
		[Register ("A_UART")]
		public bool AUart {
			get {
				if (A_UART_jfieldId == IntPtr.Zero)
					A_UART_jfieldId = JNIEnv.GetFieldID (class_ref, "A_UART", "Z");
				return JNIEnv.GetBooleanField (Handle, A_UART_jfieldId);
			}
			set {
				if (A_UART_jfieldId == IntPtr.Zero)
					A_UART_jfieldId = JNIEnv.GetFieldID (class_ref, "A_UART", "Z");
				try {
					JNIEnv.SetField (Handle, A_UART_jfieldId, value);
				} finally {
				}
			}
		}

		/// <summary>
		/// Holds the ID for BH_DriveCurrent, the B-side counterpart of AHDriveCurrent, with the
		/// same signed byte range.
		/// </summary>
		static IntPtr BH_DriveCurrent_jfieldId;
		// Metadata.xml XPath field reference: path="/api/package[@name='com.calvolor.j2xx']/class[@name='FT_EEPROM_2232H']/field[@name='BH_DriveCurrent']"
		[Register ("BH_DriveCurrent")]
		public sbyte BHDriveCurrent {
			get {
				if (BH_DriveCurrent_jfieldId == IntPtr.Zero)
					BH_DriveCurrent_jfieldId = JNIEnv.GetFieldID (class_ref, "BH_DriveCurrent", "B");
				return JNIEnv.GetByteField (Handle, BH_DriveCurrent_jfieldId);
			}
			set {
				if (BH_DriveCurrent_jfieldId == IntPtr.Zero)
					BH_DriveCurrent_jfieldId = JNIEnv.GetFieldID (class_ref, "BH_DriveCurrent", "B");
				try {
					JNIEnv.SetField (Handle, BH_DriveCurrent_jfieldId, value);
				} finally {
				}
			}
		}

		/// <summary>
		/// Holds the ID for the BH_SchmittInput boolean field.
		/// </summary>
		static IntPtr BH_SchmittInput_jfieldId;
		// Metadata.xml XPath field reference: path="/api/package[@name='com.calvolor.j2xx']/class[@name='FT_EEPROM_2232H']/field[@name='BH_SchmittInput']"
		[Register ("BH_SchmittInput")]
		public bool BHSchmittInput {
			get {
				if (BH_SchmittInput_jfieldId == IntPtr.Zero)
					BH_SchmittInput_jfieldId = JNIEnv.GetFieldID (class_ref, "BH_SchmittInput", "Z");
				return JNIEnv.GetBooleanField (Handle, BH_SchmittInput_jfieldId);
			}
			set {
				if (BH_SchmittInput_jfieldId == IntPtr.Zero)
					BH_SchmittInput_jfieldId = JNIEnv.GetFieldID (class_ref, "BH_SchmittInput", "Z");
				try {
					JNIEnv.SetField (Handle, BH_SchmittInput_jfieldId, value);
				} finally {
				}
			}
		}

		/// <summary>
		/// Holds the ID for BH_SlowSlew, filled in by whichever accessor runs first.
		/// </summary>
		static IntPtr BH_SlowSlew_jfieldId;
		// Metadata.xml XPath field reference: path="/api/package[@name='com.calvolor.j2xx']/class[@name='FT_EEPROM_2232H']/field[@name='BH_SlowSlew']"
		[Register ("BH_SlowSlew")]
		public bool BHSlowSlew {
			get {
				if (BH_SlowSlew_jfieldId == IntPtr.Zero)
					BH_SlowSlew_jfieldId = JNIEnv.GetFieldID (class_ref, "BH_SlowSlew", "Z");
				return JNIEnv.GetBooleanField (Handle, BH_SlowSlew_jfieldId);
			}
			set {
				if (BH_SlowSlew_jfieldId == IntPtr.Zero)
					BH_SlowSlew_jfieldId = JNIEnv.GetFieldID (class_ref, "BH_SlowSlew", "Z");
				try {
					JNIEnv.SetField (Handle, BH_SlowSlew_jfieldId, value);
				} finally {
				}
			}
		}

		/// <summary>
		/// Holds the ID for the BL_DriveCurrent byte field, read and written as sbyte.
		/// </summary>
		static IntPtr BL_DriveCurrent_jfieldId;
		// Metadata.xml XPath field reference: path="/api/package[@name='com.calvolor.j2xx']/class[@name='FT_EEPROM_2232H']/field[@name='BL_DriveCurrent']"
		[Register ("BL_DriveCurrent")]
		public sbyte BLDriveCurrent {
			get {
				if (BL_DriveCurrent_jfieldId == IntPtr.Zero)
					BL_DriveCurrent_jfieldId = JNIEnv.GetFieldID (class_ref, "BL_DriveCurrent", "B");
				return JNIEnv.GetByteField (Handle, BL_DriveCurrent_jfieldId);
			}
			set {
				if (BL_DriveCurrent_jfieldId == IntPtr.Zero)
					BL_DriveCurrent_jfieldId = JNIEnv.GetFieldID (class_ref, "BL_DriveCurrent", "B");
				try {
					JNIEnv.SetField (Handle, BL_DriveCurrent_jfieldId, value);
				} finally {
				}
			}
		}

		/// <summary>
		/// Holds the ID for BL_SchmittInput, looked up with "Z".
		/// </summary>
		static IntPtr BL_SchmittInput_jfieldId;
		// Metadata.xml XPath field reference: path="/api/package[@name='com.calvolor.j2xx']/class[@name='FT_EEPROM_2232H']/field[@name='BL_SchmittInput']"
		[Register ("BL_SchmittInput")]
		public bool BLSchmittInput {
			get {
				if (BL_SchmittInput_jfieldId == IntPtr.Zero)
					BL_SchmittInput_jfieldId = JNIEnv.GetFieldID (class_ref, "BL_SchmittInput", "Z");
				return JNIEnv.GetBooleanField (Handle, BL_SchmittInput_jfieldId);
			}
			set {
				if (BL_SchmittInput_jfieldId == IntPtr.Zero)
					BL_SchmittInput_jfieldId = JNIEnv.GetFieldID (class_ref, "BL_SchmittInput", "Z");
				try {
					JNIEnv.SetField (Handle, BL_SchmittInput_jfieldId, value);
				} finally {
				}
			}
		}

		/// <summary>
		/// Holds the ID for the BL_SlowSlew boolean field.
		/// </summary>
		static IntPtr BL_SlowSlew_jfieldId;
		// Metadata.xml XPath field reference: path="/api/package[@name='com.calvolor.j2xx']/class[@name='FT_EEPROM_2232H']/field[@name='BL_SlowSlew']"
		[Register ("BL_SlowSlew")]
		public bool BLSlowSlew {
			get {
				if (BL_SlowSlew_jfieldId == IntPtr.Zero)
					BL_SlowSlew_jfieldId = JNIEnv.GetFieldID (class_ref, "BL_SlowSlew", "Z");
				return JNIEnv.GetBooleanField (Handle, BL_SlowSlew_jfieldId);
			}
			set {
				if (BL_SlowSlew_jfieldId == IntPtr.Zero)
					BL_SlowSlew_jfieldId = JNIEnv.GetFieldID (class_ref, "BL_SlowSlew", "Z");
				try {
					JNIEnv.SetField (Handle, BL_SlowSlew_jfieldId, value);
				} finally {
				}
			}
		}

		/// <summary>
		/// Holds the ID for B_FIFO, exposed in C# as BFifo.
		/// </summary>
		static IntPtr B_FIFO_jfieldId;
		// Metadata.xml XPath field reference: path="/api/package[@name='com.calvolor.j2xx']/class[@name='FT_EEPROM_2232H']/field[@name='B_FIFO']"
		[Register ("B_FIFO")]
		public bool BFifo {
			get {
				if (B_FIFO_jfieldId == IntPtr.Zero)
					B_FIFO_jfieldId = JNIEnv.GetFieldID (class_ref, "B_FIFO", "Z");
				return JNIEnv.GetBooleanField (Handle, B_FIFO_jfieldId);
			}
			set {
				if (B_FIFO_jfieldId == IntPtr.Zero)
					B_FIFO_jfieldId = JNIEnv.GetFieldID (class_ref, "B_FIFO", "Z");
				try {
					JNIEnv.SetField (Handle, B_FIFO_jfieldId, value);
				} finally {
				}
			}
		}

		/// <summary>
		/// Holds the ID for B_FIFOTarget, a boolean field.
		/// </summary>
		static IntPtr B_FIFOTarget_jfieldId;
		// Metadata.xml XPath field reference: path="/api/package[@name='com.calvolor.j2xx']/class[@name='FT_EEPROM_2232H']/field[@name='B_FIFOTarget']"
		[Register ("B_FIFOTarget")]
		public bool BFIFOTarget {
			get {
				if (B_FIFOTarget_jfieldId == IntPtr.Zero)
					B_FIFOTarget_jfieldId = JNIEnv.GetFieldID (class_ref, "B_FIFOTarget", "Z");
				return JNIEnv.GetBooleanField (Handle, B_FIFOTarget_jfieldId);
			}
			set {
				if (B_FIFOTarget_jfieldId == IntPtr.Zero)
					B_FIFOTarget_jfieldId = JNIEnv.GetFieldID (class_ref, "B_FIFOTarget", "Z");
				try {
					JNIEnv.SetField (Handle, B_FIFOTarget_jfieldId, value);
				} finally {
				}
			}
		}

		/// <summary>
		/// Holds the ID for B_FastSerial, resolved on first use.
		/// </summary>
		static IntPtr B_FastSerial_jfieldId;
		// Metadata.xml XPath field reference: path="/api/package[@name='com.calvolor.j2xx']/class[@name='FT_EEPROM_2232H']/field[@name='B_FastSerial']"
		[Register ("B_FastSerial")]
		public bool BFastSerial {
			get {
				if (B_FastSerial_jfieldId == IntPtr.Zero)
					B_FastSerial_jfieldId = JNIEnv.GetFieldID (class_ref, "B_FastSerial", "Z");
				return JNIEnv.GetBooleanField (Handle, B_FastSerial_jfieldId);
			}
			set {
				if (B_FastSerial_jfieldId == IntPtr.Zero)
					B_FastSerial_jfieldId = JNIEnv.GetFieldID (class_ref, "B_FastSerial", "Z");
				try {
					JNIEnv.SetField (Handle, B_FastSerial_jfieldId, value);
				} finally {
				}
			}
		}

		/// <summary>
		/// Holds the ID for B_LoadD2XX, whose Java name is kept verbatim in both lookups.
		/// </summary>
		static IntPtr B_LoadD2XX_jfieldId;
		// Metadata.xml XPath field reference: path="/api/package[@name='com.calvolor.j2xx']/class[@name='FT_EEPROM_2232H']/field[@name='B_LoadD2XX']"
		[Register ("B_LoadD2XX")]
		public bool BLoadD2XX {
			get {
				if (B_LoadD2XX_jfieldId == IntPtr.Zero)
					B_LoadD2XX_jfieldId = JNIEnv.GetFieldID (class_ref, "B_LoadD2XX", "Z");
				return JNIEnv.GetBooleanField (Handle, B_LoadD2XX_jfieldId);
			}
			set {
				if (B_LoadD2XX_jfieldId == IntPtr.Zero)
					B_LoadD2XX_jfieldId = JNIEnv.GetFieldID (class_ref, "B_LoadD2XX", "Z");
				try {
					JNIEnv.SetField (Handle, B_LoadD2XX_jfieldId, value);
				} finally {
				}
			}
		}

		/// <summary>
		/// Holds the ID for the B_LoadVCP boolean field.
		/// </summary>
		static IntPtr B_LoadVCP_jfieldId;
		// Metadata.xml XPath field reference: path="/api/package[@name='com.calvolor.j2xx']/class[@name='FT_EEPROM_2232H']/field[@name='B_LoadVCP']"
		[Register ("B_LoadVCP")]
		public bool BLoadVCP {
			get {
				if (B_LoadVCP_jfieldId == IntPtr.Zero)
					B_LoadVCP_jfieldId = JNIEnv.GetFieldID (class_ref, "B_LoadVCP", "Z");
				return JNIEnv.GetBooleanField (Handle, B_LoadVCP_jfieldId);
			}
			set {
				if (B_LoadVCP_jfieldId == IntPtr.Zero)
					B_LoadVCP_jfieldId = JNIEnv.GetFieldID (class_ref, "B_LoadVCP", "Z");
				try {
					JNIEnv.SetField (Handle, B_LoadVCP_jfieldId, value);
				} finally {
				}
			}
		}

		/// <summary>
		/// Holds the ID for B_UART, exposed as BUart.
		/// </summary>
		static IntPtr B_UART_jfieldId;
		// Metadata.xml XPath field reference: path="/api/package[@name='com.calvolor.j2xx']/class[@name='FT_EEPROM_2232H']/field[@name='B_UART']"
		[Register ("B_UART")]
		public bool BUart {
			get {
				if (B_UART_jfieldId == IntPtr.Zero)
					B_UART_jfieldId = JNIEnv.GetFieldID (class_ref, "B_UART", "Z");
				return JNIEnv.GetBooleanField (Handle, B_UART_jfieldId);
			}
			set {
				if (B_UART_jfieldId == IntPtr.Zero)
					B_UART_jfieldId = JNIEnv.GetFieldID (class_ref, "B_UART", "Z");
				try {
					JNIEnv.SetField (Handle, B_UART_jfieldId, value);
				} finally {
				}
			}
		}

		/// <summary>
		/// Holds the ID for PowerSaveEnable, a boolean field that belongs to neither the A group
		/// nor the B group.
		/// </summary>
		static IntPtr PowerSaveEnable_jfieldId;
		// Metadata.xml XPath field reference: path="/api/package[@name='com.calvolor.j2xx']/class[@name='FT_EEPROM_2232H']/field[@name='PowerSaveEnable']"
		[Register ("PowerSaveEnable")]
		public bool PowerSaveEnable {
			get {
				if (PowerSaveEnable_jfieldId == IntPtr.Zero)
					PowerSaveEnable_jfieldId = JNIEnv.GetFieldID (class_ref, "PowerSaveEnable", "Z");
				return JNIEnv.GetBooleanField (Handle, PowerSaveEnable_jfieldId);
			}
			set {
				if (PowerSaveEnable_jfieldId == IntPtr.Zero)
					PowerSaveEnable_jfieldId = JNIEnv.GetFieldID (class_ref, "PowerSaveEnable", "Z");
				try {
					JNIEnv.SetField (Handle, PowerSaveEnable_jfieldId, value);
				} finally {
				}
			}
		}

		/// <summary>
		/// Holds the ID for TPRDRV, the only field in this class looked up with "I", a 32-bit Java
		/// int.
		/// </summary>
		static IntPtr TPRDRV_jfieldId;
		// Metadata.xml XPath field reference: path="/api/package[@name='com.calvolor.j2xx']/class[@name='FT_EEPROM_2232H']/field[@name='TPRDRV']"
		[Register ("TPRDRV")]
		public int Tprdrv {
			// Reads the Java int as a C# int, which has the same 32-bit signed range, so no value
			// is narrowed or widened.
			get {
				if (TPRDRV_jfieldId == IntPtr.Zero)
					TPRDRV_jfieldId = JNIEnv.GetFieldID (class_ref, "TPRDRV", "I");
				return JNIEnv.GetIntField (Handle, TPRDRV_jfieldId);
			}
			// SetField picks its int overload from the type of value, which matches the "I"
			// signature used at lookup.
			set {
				if (TPRDRV_jfieldId == IntPtr.Zero)
					TPRDRV_jfieldId = JNIEnv.GetFieldID (class_ref, "TPRDRV", "I");
				try {
					JNIEnv.SetField (Handle, TPRDRV_jfieldId, value);
				} finally {
				}
			}
		}
		
		// Metadata.xml XPath class reference: path="/api/package[@name='com.calvolor.j2xx']/class[@name='FT_EEPROM_2232H$DRIVE_STRENGTH']"
		[global::Android.Runtime.Register ("com/calvolor/j2xx/FT_EEPROM_2232H$DRIVE_STRENGTH", DoNotGenerateAcw=true)]
		public sealed class DRIVE_STRENGTH : global::Java.Lang.Object {

			/// <summary>
			/// Holds the class reference for the nested Java class. It is kept apart from the outer
			/// class's handle because the nested class is a separate Java class.
			/// </summary>
			internal new static IntPtr java_class_handle;
			/// <summary>
			/// Resolves the nested class by its JNI name, where "$" separates the outer and nested
			/// class names.
			/// </summary>
			internal static IntPtr class_ref {
				get {
					return JNIEnv.FindClass ("com/calvolor/j2xx/FT_EEPROM_2232H$DRIVE_STRENGTH", ref java_class_handle);
				}
			}

			/// <summary>
			/// Reports the nested Java class to the base wrapper, paired with the ThresholdType
			/// below.
			/// </summary>
			protected override IntPtr ThresholdClass {
				get { return class_ref; }
			}

			/// <summary>
			/// Gives the C# type that matches ThresholdClass for this nested binding.
			/// </summary>
			protected override global::System.Type ThresholdType {
				get { return typeof (DRIVE_STRENGTH); }
			}

			/// <summary>
			/// Wraps an existing reference without creating a Java object. It is internal rather
			/// than protected because the class is sealed and cannot be derived from.
			/// </summary>
			internal DRIVE_STRENGTH (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

			/// <summary>
			/// Caches the nested class's own constructor ID, separate from the outer class's
			/// id_ctor.
			/// </summary>
			static IntPtr id_ctor;
			// Metadata.xml XPath constructor reference: path="/api/package[@name='com.calvolor.j2xx']/class[@name='FT_EEPROM_2232H$DRIVE_STRENGTH']/constructor[@name='FT_EEPROM_2232H.DRIVE_STRENGTH' and count(parameter)=0]"
			[Register (".ctor", "()V", "")]
			public unsafe DRIVE_STRENGTH () : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
			{
				// Returns early when a Java object is already bound, the same rule the outer
				// constructor follows.
				if (Handle != IntPtr.Zero)
					return;

				try {
					if (GetType () != typeof (DRIVE_STRENGTH)) {
						SetHandle (
								JNIEnv.StartCreateInstance (GetType (), "()V"),
									JniHandleOwnership.TransferLocalRef);
						JNIEnv.FinishCreateInstance (Handle, "()V");
						return;
					}

					// Looks up the no-argument constructor once against the nested class and
					// reuses it afterwards.
					if (id_ctor == IntPtr.Zero)
						id_ctor = JNIEnv.GetMethodID (class_ref, "<init>", "()V");
					// Hands ownership of the new local reference to the wrapper before the
					// constructor runs, so Handle is valid for the finish step.
					SetHandle (
							JNIEnv.StartCreateInstance (class_ref, id_ctor),
								JniHandleOwnership.TransferLocalRef);
					// Runs the nested class's Java no-argument constructor on the object just
					// allocated.
					JNIEnv.FinishCreateInstance (Handle, class_ref, id_ctor);
				} finally {
				}
			}

		}
	}
}
