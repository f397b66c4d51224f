/*
 * Exposes the Java class com/calvolor/j2xx/FT_EEPROM_245R to C# as a subclass of FT_EEPROM. It
 * maps five signed-byte fields and eleven boolean fields of the Java object to read-write
 * properties. On first use, each property accessor looks up its JNI field ID and stores it in a
 * matching static field. It then reads or writes that field directly on the Java object that
 * Handle refers to. Every lookup goes through class_ref, which resolves the Java class by name and
 * caches it. The nested CBUS class wraps the Java inner class FT_EEPROM_245R$CBUS with the same
 * lookup and construction pattern, but maps no fields.
 */
using System;
using Android.Runtime;

namespace Com.Calvolor.J2xx
{
	// Metadata.xml XPath class reference: path="/api/package[@name='com.calvolor.j2xx']/class[@name='FT_EEPROM_245R']"

	[global::Android.Runtime.RegisterAttribute ("com/calvolor/j2xx/FT_EEPROM_245R", DoNotGenerateAcw = true)]
	public class FT_EEPROM_245R : global::Com.Calvolor.J2xx.FT_EEPROM {
		/// <summary>
		/// Maps the Java byte field CBus0 (JNI signature "B") to a C# sbyte, so values run from
		/// -128 to 127; a Java byte holding 0xFF reads back as -1.
		/// </summary>
		[global::Android.Runtime.RegisterAttribute ("CBus0")]
		public sbyte CBus0 {
			get {
				// The field ID is looked up only while the cached value is still zero, and later
				// calls reuse CBus0_jfieldId. The getter and setter share that cache, so whichever
				// runs first fills it.
				if (CBus0_jfieldId == IntPtr.Zero)
					CBus0_jfieldId = JNIEnv.GetFieldID (class_ref, "CBus0", "B");
				// Reads the live Java field on every call; no copy of the value is kept on the C#
				// side.
				return JNIEnv.GetByteField (Handle, CBus0_jfieldId);
			}
			set {
				if (CBus0_jfieldId == IntPtr.Zero)
					CBus0_jfieldId = JNIEnv.GetFieldID (class_ref, "CBus0", "B");
				// Writes straight through to the Java field; this C# object stores nothing.
				JNIEnv.SetField (Handle, CBus0_jfieldId, value);
			}
		}

		/// <summary>
		/// Same lookup-then-access pattern as CBus0, for the Java byte field CBus1, with its ID
		/// cached in CBus1_jfieldId.
		/// </summary>
		[global::Android.Runtime.RegisterAttribute ("CBus1")]
		public sbyte CBus1 {
			get {
				if (CBus1_jfieldId == IntPtr.Zero)
					CBus1_jfieldId = JNIEnv.GetFieldID (class_ref, "CBus1", "B");
				return JNIEnv.GetByteField (Handle, CBus1_jfieldId);
			}
			set {
				if (CBus1_jfieldId == IntPtr.Zero)
					CBus1_jfieldId = JNIEnv.GetFieldID (class_ref, "CBus1", "B");
				JNIEnv.SetField (Handle, CBus1_jfieldId, value);
			}
		}

		/// <summary>
		/// Java byte field CBus2, with its ID cached in CBus2_jfieldId.
		/// </summary>
		[global::Android.Runtime.RegisterAttribute ("CBus2")]
		public sbyte CBus2 {
			get {
				if (CBus2_jfieldId == IntPtr.Zero)
					CBus2_jfieldId = JNIEnv.GetFieldID (class_ref, "CBus2", "B");
				return JNIEnv.GetByteField (Handle, CBus2_jfieldId);
			}
			set {
				if (CBus2_jfieldId == IntPtr.Zero)
					CBus2_jfieldId = JNIEnv.GetFieldID (class_ref, "CBus2", "B");
				JNIEnv.SetField (Handle, CBus2_jfieldId, value);
			}
		}

		/// <summary>
		/// Java byte field CBus3, with its ID cached in CBus3_jfieldId.
		/// </summary>
		[global::Android.Runtime.RegisterAttribute ("CBus3")]
		public sbyte CBus3 {
			get {
				if (CBus3_jfieldId == IntPtr.Zero)
					CBus3_jfieldId = JNIEnv.GetFieldID (class_ref, "CBus3", "B");
				return JNIEnv.GetByteField (Handle, CBus3_jfieldId);
			}
			set {
				if (CBus3_jfieldId == IntPtr.Zero)
					CBus3_jfieldId = JNIEnv.GetFieldID (class_ref, "CBus3", "B");
				JNIEnv.SetField (Handle, CBus3_jfieldId, value);
			}
		}

		/// <summary>
		/// Java byte field CBus4, the last of the five byte-valued properties.
		/// </summary>
		[global::Android.Runtime.RegisterAttribute ("CBus4")]
		public sbyte CBus4 {
			get {
				if (CBus4_jfieldId == IntPtr.Zero)
					CBus4_jfieldId = JNIEnv.GetFieldID (class_ref, "CBus4", "B");
				return JNIEnv.GetByteField (Handle, CBus4_jfieldId);
			}
			set {
				if (CBus4_jfieldId == IntPtr.Zero)
					CBus4_jfieldId = JNIEnv.GetFieldID (class_ref, "CBus4", "B");
				JNIEnv.SetField (Handle, CBus4_jfieldId, value);
			}
		}

		/// <summary>
		/// Maps the Java boolean field ExternalOscillator (JNI signature "Z") to a C# bool. The
		/// boolean properties that follow use the same pattern, each with its own static ID field.
		/// </summary>
		[global::Android.Runtime.RegisterAttribute ("ExternalOscillator")]
		public bool ExternalOscillator {
			get {
				if (ExternalOscillator_jfieldId == IntPtr.Zero)
					ExternalOscillator_jfieldId = JNIEnv.GetFieldID (class_ref, "ExternalOscillator", "Z");
				// GetBooleanField returns the Java field's current value each time, so a change
				// made on the Java side shows up here.
				return JNIEnv.GetBooleanField (Handle, ExternalOscillator_jfieldId);
			}
			set {
				if (ExternalOscillator_jfieldId == IntPtr.Zero)
					ExternalOscillator_jfieldId = JNIEnv.GetFieldID (class_ref, "ExternalOscillator", "Z");
				JNIEnv.SetField (Handle, ExternalOscillator_jfieldId, value);
			}
		}

		/// <summary>
		/// Java boolean field HighIO, with its ID cached in HighIO_jfieldId.
		/// </summary>
		[global::Android.Runtime.RegisterAttribute ("HighIO")]
		public bool HighIO {
			get {
				if (HighIO_jfieldId == IntPtr.Zero)
					HighIO_jfieldId = JNIEnv.GetFieldID (class_ref, "HighIO", "Z");
				return JNIEnv.GetBooleanField (Handle, HighIO_jfieldId);
			}
			set {
				if (HighIO_jfieldId == IntPtr.Zero)
					HighIO_jfieldId = JNIEnv.GetFieldID (class_ref, "HighIO", "Z");
				JNIEnv.SetField (Handle, HighIO_jfieldId, value);
			}
		}

		/// <summary>
		/// InvertCTS through InvertTXD each map one Java boolean field of the same name. The field
		/// name string and the "Z" signature must match the Java declaration exactly, or GetFieldID
		/// fails.
		/// </summary>
		[global::Android.Runtime.RegisterAttribute ("InvertCTS")]
		public bool InvertCTS {
			get {
				if (InvertCTS_jfieldId == IntPtr.Zero)
					InvertCTS_jfieldId = JNIEnv.GetFieldID (class_ref, "InvertCTS", "Z");
				return JNIEnv.GetBooleanField (Handle, InvertCTS_jfieldId);
			}
			set {
				if (InvertCTS_jfieldId == IntPtr.Zero)
					InvertCTS_jfieldId = JNIEnv.GetFieldID (class_ref, "InvertCTS", "Z");
				JNIEnv.SetField (Handle, InvertCTS_jfieldId, value);
			}
		}

		[global::Android.Runtime.RegisterAttribute ("InvertDCD")]
		public bool InvertDCD {
			get {
				if (InvertDCD_jfieldId == IntPtr.Zero)
					InvertDCD_jfieldId = JNIEnv.GetFieldID (class_ref, "InvertDCD", "Z");
				return JNIEnv.GetBooleanField (Handle, InvertDCD_jfieldId);
			}
			set {
				if (InvertDCD_jfieldId == IntPtr.Zero)
					InvertDCD_jfieldId = JNIEnv.GetFieldID (class_ref, "InvertDCD", "Z");
				JNIEnv.SetField (Handle, InvertDCD_jfieldId, value);
			}
		}

		[global::Android.Runtime.RegisterAttribute ("InvertDSR")]
		public bool InvertDSR {
			get {
				if (InvertDSR_jfieldId == IntPtr.Zero)
					InvertDSR_jfieldId = JNIEnv.GetFieldID (class_ref, "InvertDSR", "Z");
				return JNIEnv.GetBooleanField (Handle, InvertDSR_jfieldId);
			}
			set {
				if (InvertDSR_jfieldId == IntPtr.Zero)
					InvertDSR_jfieldId = JNIEnv.GetFieldID (class_ref, "InvertDSR", "Z");
				JNIEnv.SetField (Handle, InvertDSR_jfieldId, value);
			}
		}

		[global::Android.Runtime.RegisterAttribute ("InvertDTR")]
		public bool InvertDTR {
			get {
				if (InvertDTR_jfieldId == IntPtr.Zero)
					InvertDTR_jfieldId = JNIEnv.GetFieldID (class_ref, "InvertDTR", "Z");
				return JNIEnv.GetBooleanField (Handle, InvertDTR_jfieldId);
			}
			set {
				if (InvertDTR_jfieldId == IntPtr.Zero)
					InvertDTR_jfieldId = JNIEnv.GetFieldID (class_ref, "InvertDTR", "Z");
				JNIEnv.SetField (Handle, InvertDTR_jfieldId, value);
			}
		}

		[global::Android.Runtime.RegisterAttribute ("InvertRI")]
		public bool InvertRI {
			get {
				if (InvertRI_jfieldId == IntPtr.Zero)
					InvertRI_jfieldId = JNIEnv.GetFieldID (class_ref, "InvertRI", "Z");
				return JNIEnv.GetBooleanField (Handle, InvertRI_jfieldId);
			}
			set {
				if (InvertRI_jfieldId == IntPtr.Zero)
					InvertRI_jfieldId = JNIEnv.GetFieldID (class_ref, "InvertRI", "Z");
				JNIEnv.SetField (Handle, InvertRI_jfieldId, value);
			}
		}

		[global::Android.Runtime.RegisterAttribute ("InvertRTS")]
		public bool InvertRTS {
			get {
				if (InvertRTS_jfieldId == IntPtr.Zero)
					InvertRTS_jfieldId = JNIEnv.GetFieldID (class_ref, "InvertRTS", "Z");
				return JNIEnv.GetBooleanField (Handle, InvertRTS_jfieldId);
			}
			set {
				if (InvertRTS_jfieldId == IntPtr.Zero)
					InvertRTS_jfieldId = JNIEnv.GetFieldID (class_ref, "InvertRTS", "Z");
				JNIEnv.SetField (Handle, InvertRTS_jfieldId, value);
			}
		}

		[global::Android.Runtime.RegisterAttribute ("InvertRXD")]
		public bool InvertRXD {
			get {
				if (InvertRXD_jfieldId == IntPtr.Zero)
					InvertRXD_jfieldId = JNIEnv.GetFieldID (class_ref, "InvertRXD", "Z");
				return JNIEnv.GetBooleanField (Handle, InvertRXD_jfieldId);
			}
			set {
				if (InvertRXD_jfieldId == IntPtr.Zero)
					InvertRXD_jfieldId = JNIEnv.GetFieldID (class_ref, "InvertRXD", "Z");
				JNIEnv.SetField (Handle, InvertRXD_jfieldId, value);
			}
		}

		[global::Android.Runtime.RegisterAttribute ("InvertTXD")]
		public bool InvertTXD {
			get {
				if (InvertTXD_jfieldId == IntPtr.Zero)
					InvertTXD_jfieldId = JNIEnv.GetFieldID (class_ref, "InvertTXD", "Z");
				return JNIEnv.GetBooleanField (Handle, InvertTXD_jfieldId);
			}
			set {
				if (InvertTXD_jfieldId == IntPtr.Zero)
					InvertTXD_jfieldId = JNIEnv.GetFieldID (class_ref, "InvertTXD", "Z");
				JNIEnv.SetField (Handle, InvertTXD_jfieldId, value);
			}
		}

		/// <summary>
		/// LoadVCP is the last mapped boolean field, with its ID cached in LoadVCP_jfieldId like
		/// the others.
		/// </summary>
		[global::Android.Runtime.RegisterAttribute ("LoadVCP")]
		public bool LoadVCP {
			get {
				if (LoadVCP_jfieldId == IntPtr.Zero)
					LoadVCP_jfieldId = JNIEnv.GetFieldID (class_ref, "LoadVCP", "Z");
				return JNIEnv.GetBooleanField (Handle, LoadVCP_jfieldId);
			}
			set {
				if (LoadVCP_jfieldId == IntPtr.Zero)
					LoadVCP_jfieldId = JNIEnv.GetFieldID (class_ref, "LoadVCP", "Z");
				JNIEnv.SetField (Handle, LoadVCP_jfieldId, value);
			}
		}

		/// <summary>
		/// Holds the JNI class reference once FindClass has filled it; it starts as IntPtr.Zero.
		/// </summary>
		internal static IntPtr java_class_handle;
		/// <summary>
		/// FindClass takes java_class_handle by ref, so the first call stores the class it finds
		/// and later calls return the stored reference. Every field and constructor ID in this
		/// class is resolved against this value.
		/// </summary>
		internal static IntPtr class_ref {
			get {
				return JNIEnv.FindClass ("com/calvolor/j2xx/FT_EEPROM_245R", ref java_class_handle);
			}
		}

		/// <summary>
		/// Supplies this type's Java class to the interop base class, paired with ThresholdType
		/// below.
		/// </summary>
		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		/// <summary>
		/// Returns typeof(FT_EEPROM_245R) rather than GetType(), so an instance of a subclass still
		/// reports this class here.
		/// </summary>
		protected override global::System.Type ThresholdType {
			get { return typeof (FT_EEPROM_245R); }
		}

		/// <summary>
		/// Cached method ID of the Java no-argument constructor, filled the first time an object of
		/// exactly this type is constructed.
		/// </summary>
		static IntPtr id_ctor;

		/// <summary>
		/// Wraps an existing Java object reference without creating a new one; transfer states how
		/// ownership of javaReference passes to this wrapper.
		/// </summary>
		protected FT_EEPROM_245R (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}

		// Metadata.xml XPath constructor reference: path="/api/package[@name='com.calvolor.j2xx']/class[@name='FT_EEPROM_245R']/constructor[@name='FT_EEPROM_245R' and count(parameter)=0]"
		[global::Android.Runtime.RegisterAttribute (".ctor", "()V", "")]
		public unsafe FT_EEPROM_245R () : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// The base was given IntPtr.Zero, so Handle is normally zero here. If it is already
			// set, a Java object exists and creating a second one is skipped.
			if (Handle != IntPtr.Zero)
				return;

			try {
				// For a C# subclass, the Java instance is created from the runtime type, so the
				// Java side matches the subclass. The return then skips the exact-type path.
				if (GetType () != typeof (FT_EEPROM_245R)) {
					SetHandle (
							JNIEnv.StartCreateInstance (GetType (), "()V", new JValue[]{}),
							JniHandleOwnership.TransferLocalRef);
					JNIEnv.FinishCreateInstance (Handle, "()V", new JValue[]{});
					return;
				}

				// Exact-type path: looks up the "()V" constructor once and reuses the ID from
				// id_ctor afterwards.
				if (id_ctor == IntPtr.Zero)
					id_ctor = JNIEnv.GetMethodID (class_ref, "<init>", "()V");
				SetHandle (
						JNIEnv.StartCreateInstance (class_ref, id_ctor, new JValue[]{}),
						JniHandleOwnership.TransferLocalRef);
				// SetHandle binds the new local reference between the start and finish calls, so
				// the wrapper already owns it when the constructor call completes.
				JNIEnv.FinishCreateInstance (Handle, class_ref, id_ctor, new JValue[]{});
			} finally {
			}
		}

		/// <summary>
		/// Cached JNI field IDs, one per property. Each starts as IntPtr.Zero and is set by the
		/// first get or set of its property.
		/// </summary>
		static IntPtr CBus0_jfieldId;

		static IntPtr CBus1_jfieldId;

		static IntPtr CBus2_jfieldId;

		static IntPtr CBus3_jfieldId;

		static IntPtr CBus4_jfieldId;

		/// <summary>
		/// IDs for the eleven boolean fields, filled lazily in the same way.
		/// </summary>
		static IntPtr ExternalOscillator_jfieldId;

		static IntPtr HighIO_jfieldId;

		static IntPtr InvertCTS_jfieldId;

		static IntPtr InvertDCD_jfieldId;

		static IntPtr InvertDSR_jfieldId;

		static IntPtr InvertDTR_jfieldId;

		static IntPtr InvertRI_jfieldId;

		static IntPtr InvertRTS_jfieldId;

		static IntPtr InvertRXD_jfieldId;

		static IntPtr InvertTXD_jfieldId;

		static IntPtr LoadVCP_jfieldId;

		/// <summary>
		/// Wraps the Java nested class FT_EEPROM_245R$CBUS. It is sealed and exposes nothing beyond
		/// construction and class lookup.
		/// </summary>
		[global::Android.Runtime.RegisterAttribute ("com/calvolor/j2xx/FT_EEPROM_245R$CBUS", DoNotGenerateAcw=true)]
		public sealed class CBUS : global::Java.Lang.Object {


			/// <summary>
			/// This cache is separate from the outer class's java_class_handle because it names a
			/// different Java class.
			/// </summary>
			internal static IntPtr java_class_handle;
			internal static IntPtr class_ref {
				get {
					return JNIEnv.FindClass ("com/calvolor/j2xx/FT_EEPROM_245R$CBUS", ref java_class_handle);
				}
			}

			protected override IntPtr ThresholdClass {
				get { return class_ref; }
			}

			protected override global::System.Type ThresholdType {
				get { return typeof (CBUS); }
			}

			static IntPtr id_ctor;

			/// <summary>
			/// Internal, so only code in this assembly can wrap an existing CBUS reference.
			/// </summary>
			internal CBUS (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
			{
			}

			// Metadata.xml XPath constructor reference: path="/api/package[@name='com.calvolor.j2xx']/class[@name='FT_EEPROM_245R.CBUS']/constructor[@name='CBUS' and count(parameter)=0]"
			[global::Android.Runtime.RegisterAttribute (".ctor", "()V", "")]
			public unsafe CBUS () : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
			{
				// Same guard as the outer constructor: an already-set Handle means the Java object
				// exists.
				if (Handle != IntPtr.Zero)
					return;

				try {
					if (GetType () != typeof (CBUS)) {
						SetHandle (
								JNIEnv.StartCreateInstance (GetType (), "()V", new JValue[]{}),
								JniHandleOwnership.TransferLocalRef);
						JNIEnv.FinishCreateInstance (Handle, "()V", new JValue[]{});
						return;
					}

					// Caches the nested class's no-argument constructor ID in CBUS's own id_ctor,
					// which is separate from the outer class's field of the same name.
					if (id_ctor == IntPtr.Zero)
						id_ctor = JNIEnv.GetMethodID (class_ref, "<init>", "()V");
					SetHandle (
							JNIEnv.StartCreateInstance (class_ref, id_ctor, new JValue[]{}),
							JniHandleOwnership.TransferLocalRef);
					// As in the outer constructor, the handle is bound before FinishCreateInstance
					// runs the Java constructor on it.
					JNIEnv.FinishCreateInstance (Handle, class_ref, id_ctor, new JValue[]{});
				} finally {
				}
			}
		}
	}
}
