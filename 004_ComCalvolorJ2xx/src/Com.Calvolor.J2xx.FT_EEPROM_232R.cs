/*
 * Exposes a Java object holding 232R EEPROM settings to .NET as a managed wrapper whose properties
 * read and write the Java object's public fields through JNI. The Java class is looked up through
 * class_ref and kept in java_class_handle, and each property looks up its field ID on first use
 * and keeps it in a static for later calls. Constructors either wrap an existing Java reference or
 * allocate a new Java object and run its no-argument constructor. The nested CBUS wrapper binds an
 * inner Java class in the same way but exposes only constructors.
 */
using Android.Runtime;
using Java.Interop;
using System;

namespace Com.Calvolor.J2xx
{
	/// <summary>
	/// Binds this type to the Java class com/calvolor/j2xx/FT_EEPROM_232R. DoNotGenerateAcw stops the
	/// build from emitting a Java callable wrapper, so the Java class must already exist in the
	/// bound library.
	/// </summary>
	[global::Android.Runtime.RegisterAttribute ("com/calvolor/j2xx/FT_EEPROM_232R", DoNotGenerateAcw=true)]
	public class FT_EEPROM_232R : global::Com.Calvolor.J2xx.FT_EEPROM {
		/// <summary>
		/// Per-class JNI field IDs, one per property, shared by every instance; each stays
		/// IntPtr.Zero until its property is first read or written, which triggers the GetFieldID
		/// lookup.
		/// </summary>
		static IntPtr CBus0_jfieldId;
		static IntPtr CBus1_jfieldId;
		static IntPtr CBus2_jfieldId;
		static IntPtr CBus3_jfieldId;
		static IntPtr CBus4_jfieldId;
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
		/// Declared with new so this binding keeps its own Java class handle instead of sharing the
		/// one the base wrapper uses for its own class.
		/// </summary>
		internal static new IntPtr java_class_handle;
		internal static IntPtr class_ref {
			get {
				// Passes java_class_handle by reference so the lookup can store the found class
				// there, letting later calls reuse it.
				return JNIEnv.FindClass ("com/calvolor/j2xx/FT_EEPROM_232R", ref java_class_handle);
			}
		}

		/// <summary>
		/// Tells the binding runtime which Java class this wrapper stands for, so class-level
		/// lookups resolve against this class and not the base class.
		/// </summary>
		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		/// <summary>
		/// Pairs with ThresholdClass by naming the managed type that matches that Java class.
		/// </summary>
		protected override global::System.Type ThresholdType {
			get { return typeof (FT_EEPROM_232R); }
		}

		/// <summary>
		/// Method ID of the Java no-argument constructor, looked up on the first direct
		/// construction and reused after that.
		/// </summary>
		static IntPtr id_ctor;

		/// <summary>
		/// Used to wrap a Java object that already exists; transfer decides whether this wrapper
		/// takes over the given reference or leaves it with the caller.
		/// </summary>
		protected FT_EEPROM_232R (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
		{}

		[global::Android.Runtime.RegisterAttribute (".ctor", "()V", "")]
		public unsafe FT_EEPROM_232R () : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// If a handle was already set before the body runs, the Java peer exists and creating
			// another would leave two objects for one wrapper.
			if (Handle != IntPtr.Zero)
				return;

			try {
				// A managed subclass needs a Java object of its own generated class, so creation
				// goes by runtime type and signature, not by this class's constructor ID.
				if (GetType () != typeof (FT_EEPROM_232R)) {
					// TransferLocalRef lets the wrapper take over the local reference returned by
					// the allocation so it is not left dangling.
					SetHandle (
							JNIEnv.StartCreateInstance (GetType (), "()V"),
							JniHandleOwnership.TransferLocalRef);
					// The object is allocated and bound to this wrapper first; only then does the
					// Java constructor run on it.
					JNIEnv.FinishCreateInstance (Handle, "()V");
					return;
				}

				// Lazy lookup: only the first direct construction pays for resolving the
				// constructor ID.
				if (id_ctor == IntPtr.Zero)
					id_ctor = JNIEnv.GetMethodID (class_ref, "<init>", "()V");
				SetHandle (
						JNIEnv.StartCreateInstance (class_ref, id_ctor),
						JniHandleOwnership.TransferLocalRef);
				// Runs the no-argument Java constructor on the object allocated just above,
				// finishing construction.
				JNIEnv.FinishCreateInstance (Handle, class_ref, id_ctor);
			} finally {
			}
		}

		/// <summary>
		/// Java byte fields use the signature "B" and map to sbyte, so values run from -128 to 127;
		/// a Java byte holding 0xFF reads here as -1.
		/// </summary>
		[global::Android.Runtime.RegisterAttribute ("CBus0")]
		public unsafe sbyte CBus0 {
			get {
				// Resolves the field ID on the first get or set of this property; every later
				// access skips the lookup.
				if (CBus0_jfieldId == IntPtr.Zero)
					CBus0_jfieldId = JNIEnv.GetFieldID (class_ref, "CBus0", "B");
				try {
					// Reads the field straight from the Java object behind Handle, so each get
					// reflects the current Java value and nothing is cached on the managed side.
					return JNIEnv.GetByteField (Handle, CBus0_jfieldId);
				} finally {
				}
			}
			set {
				if (CBus0_jfieldId == IntPtr.Zero)
					CBus0_jfieldId = JNIEnv.GetFieldID (class_ref, "CBus0", "B");
				try {
					// Writes straight into the Java object; the new value is visible at once to
					// Java code holding the same object.
					JNIEnv.SetField (Handle, CBus0_jfieldId, value);
				} finally {
				}
			}
		}

		/// <summary>
		/// Same lazy-ID byte access as CBus0, bound to the Java field CBus1.
		/// </summary>
		[global::Android.Runtime.RegisterAttribute ("CBus1")]
		public unsafe sbyte CBus1 {
			get {
				if (CBus1_jfieldId == IntPtr.Zero)
					CBus1_jfieldId = JNIEnv.GetFieldID (class_ref, "CBus1", "B");
				try {
					return JNIEnv.GetByteField (Handle, CBus1_jfieldId);
				} finally {
				}
			}
			set {
				if (CBus1_jfieldId == IntPtr.Zero)
					CBus1_jfieldId = JNIEnv.GetFieldID (class_ref, "CBus1", "B");
				try {
					JNIEnv.SetField (Handle, CBus1_jfieldId, value);
				} finally {
				}
			}
		}

		/// <summary>
		/// Same lazy-ID byte access as CBus0, bound to the Java field CBus2.
		/// </summary>
		[global::Android.Runtime.RegisterAttribute ("CBus2")]
		public unsafe sbyte CBus2 {
			get {
				if (CBus2_jfieldId == IntPtr.Zero)
					CBus2_jfieldId = JNIEnv.GetFieldID (class_ref, "CBus2", "B");
				try {
					return JNIEnv.GetByteField (Handle, CBus2_jfieldId);
				} finally {
				}
			}
			set {
				if (CBus2_jfieldId == IntPtr.Zero)
					CBus2_jfieldId = JNIEnv.GetFieldID (class_ref, "CBus2", "B");
				try {
					JNIEnv.SetField (Handle, CBus2_jfieldId, value);
				} finally {
				}
			}
		}

		/// <summary>
		/// Same lazy-ID byte access as CBus0, bound to the Java field CBus3.
		/// </summary>
		[global::Android.Runtime.RegisterAttribute ("CBus3")]
		public unsafe sbyte CBus3 {
			get {
				if (CBus3_jfieldId == IntPtr.Zero)
					CBus3_jfieldId = JNIEnv.GetFieldID (class_ref, "CBus3", "B");
				try {
					return JNIEnv.GetByteField (Handle, CBus3_jfieldId);
				} finally {
				}
			}
			set {
				if (CBus3_jfieldId == IntPtr.Zero)
					CBus3_jfieldId = JNIEnv.GetFieldID (class_ref, "CBus3", "B");
				try {
					JNIEnv.SetField (Handle, CBus3_jfieldId, value);
				} finally {
				}
			}
		}

		/// <summary>
		/// Same lazy-ID byte access as CBus0, bound to the Java field CBus4.
		/// </summary>
		[global::Android.Runtime.RegisterAttribute ("CBus4")]
		public unsafe sbyte CBus4 {
			get {
				if (CBus4_jfieldId == IntPtr.Zero)
					CBus4_jfieldId = JNIEnv.GetFieldID (class_ref, "CBus4", "B");
				try {
					return JNIEnv.GetByteField (Handle, CBus4_jfieldId);
				} finally {
				}
			}
			set {
				if (CBus4_jfieldId == IntPtr.Zero)
					CBus4_jfieldId = JNIEnv.GetFieldID (class_ref, "CBus4", "B");
				try {
					JNIEnv.SetField (Handle, CBus4_jfieldId, value);
				} finally {
				}
			}
		}

		/// <summary>
		/// Java boolean fields use the signature "Z"; reads and writes go through the boolean field
		/// accessors on the live Java object.
		/// </summary>
		[global::Android.Runtime.RegisterAttribute ("ExternalOscillator")]
		public unsafe bool ExternalOscillator {
			get {
				if (ExternalOscillator_jfieldId == IntPtr.Zero)
					ExternalOscillator_jfieldId = JNIEnv.GetFieldID (class_ref, "ExternalOscillator", "Z");
				try {
					return JNIEnv.GetBooleanField (Handle, ExternalOscillator_jfieldId);
				} finally {
				}
			}
			set {
				if (ExternalOscillator_jfieldId == IntPtr.Zero)
					ExternalOscillator_jfieldId = JNIEnv.GetFieldID (class_ref, "ExternalOscillator", "Z");
				try {
					JNIEnv.SetField (Handle, ExternalOscillator_jfieldId, value);
				} finally {
				}
			}
		}

		/// <summary>
		/// Boolean field HighIO, resolved and accessed the same way as ExternalOscillator.
		/// </summary>
		[global::Android.Runtime.RegisterAttribute ("HighIO")]
		public unsafe bool HighIO {
			get {
				if (HighIO_jfieldId == IntPtr.Zero)
					HighIO_jfieldId = JNIEnv.GetFieldID (class_ref, "HighIO", "Z");
				try {
					return JNIEnv.GetBooleanField (Handle, HighIO_jfieldId);
				} finally {
				}
			}
			set {
				if (HighIO_jfieldId == IntPtr.Zero)
					HighIO_jfieldId = JNIEnv.GetFieldID (class_ref, "HighIO", "Z");
				try {
					JNIEnv.SetField (Handle, HighIO_jfieldId, value);
				} finally {
				}
			}
		}

		/// <summary>
		/// Boolean field InvertCTS, accessed with the same lazy field-ID pattern.
		/// </summary>
		[global::Android.Runtime.RegisterAttribute ("InvertCTS")]
		public unsafe bool InvertCTS {
			get {
				if (InvertCTS_jfieldId == IntPtr.Zero)
					InvertCTS_jfieldId = JNIEnv.GetFieldID (class_ref, "InvertCTS", "Z");
				try {
					return JNIEnv.GetBooleanField (Handle, InvertCTS_jfieldId);
				} finally {
				}
			}
			set {
				if (InvertCTS_jfieldId == IntPtr.Zero)
					InvertCTS_jfieldId = JNIEnv.GetFieldID (class_ref, "InvertCTS", "Z");
				try {
					JNIEnv.SetField (Handle, InvertCTS_jfieldId, value);
				} finally {
				}
			}
		}

		/// <summary>
		/// Boolean field InvertDCD, accessed with the same lazy field-ID pattern.
		/// </summary>
		[global::Android.Runtime.RegisterAttribute ("InvertDCD")]
		public unsafe bool InvertDCD {
			get {
				if (InvertDCD_jfieldId == IntPtr.Zero)
					InvertDCD_jfieldId = JNIEnv.GetFieldID (class_ref, "InvertDCD", "Z");
				try {
					return JNIEnv.GetBooleanField (Handle, InvertDCD_jfieldId);
				} finally {
				}
			}
			set {
				if (InvertDCD_jfieldId == IntPtr.Zero)
					InvertDCD_jfieldId = JNIEnv.GetFieldID (class_ref, "InvertDCD", "Z");
				try {
					JNIEnv.SetField (Handle, InvertDCD_jfieldId, value);
				} finally {
				}
			}
		}

		/// <summary>
		/// Boolean field InvertDSR, accessed with the same lazy field-ID pattern.
		/// </summary>
		[global::Android.Runtime.RegisterAttribute ("InvertDSR")]
		public unsafe bool InvertDSR {
			get {
				if (InvertDSR_jfieldId == IntPtr.Zero)
					InvertDSR_jfieldId = JNIEnv.GetFieldID (class_ref, "InvertDSR", "Z");
				try {
					return JNIEnv.GetBooleanField (Handle, InvertDSR_jfieldId);
				} finally {
				}
			}
			set {
				if (InvertDSR_jfieldId == IntPtr.Zero)
					InvertDSR_jfieldId = JNIEnv.GetFieldID (class_ref, "InvertDSR", "Z");
				try {
					JNIEnv.SetField (Handle, InvertDSR_jfieldId, value);
				} finally {
				}
			}
		}

		/// <summary>
		/// Boolean field InvertDTR, accessed with the same lazy field-ID pattern.
		/// </summary>
		[global::Android.Runtime.RegisterAttribute ("InvertDTR")]
		public unsafe bool InvertDTR {
			get {
				if (InvertDTR_jfieldId == IntPtr.Zero)
					InvertDTR_jfieldId = JNIEnv.GetFieldID (class_ref, "InvertDTR", "Z");
				try {
					return JNIEnv.GetBooleanField (Handle, InvertDTR_jfieldId);
				} finally {
				}
			}
			set {
				if (InvertDTR_jfieldId == IntPtr.Zero)
					InvertDTR_jfieldId = JNIEnv.GetFieldID (class_ref, "InvertDTR", "Z");
				try {
					JNIEnv.SetField (Handle, InvertDTR_jfieldId, value);
				} finally {
				}
			}
		}

		/// <summary>
		/// Boolean field InvertRI, accessed with the same lazy field-ID pattern.
		/// </summary>
		[global::Android.Runtime.RegisterAttribute ("InvertRI")]
		public unsafe bool InvertRI {
			get {
				if (InvertRI_jfieldId == IntPtr.Zero)
					InvertRI_jfieldId = JNIEnv.GetFieldID (class_ref, "InvertRI", "Z");
				try {
					return JNIEnv.GetBooleanField (Handle, InvertRI_jfieldId);
				} finally {
				}
			}
			set {
				if (InvertRI_jfieldId == IntPtr.Zero)
					InvertRI_jfieldId = JNIEnv.GetFieldID (class_ref, "InvertRI", "Z");
				try {
					JNIEnv.SetField (Handle, InvertRI_jfieldId, value);
				} finally {
				}
			}
		}

		/// <summary>
		/// Boolean field InvertRTS, accessed with the same lazy field-ID pattern.
		/// </summary>
		[global::Android.Runtime.RegisterAttribute ("InvertRTS")]
		public unsafe bool InvertRTS {
			get {
				if (InvertRTS_jfieldId == IntPtr.Zero)
					InvertRTS_jfieldId = JNIEnv.GetFieldID (class_ref, "InvertRTS", "Z");
				try {
					return JNIEnv.GetBooleanField (Handle, InvertRTS_jfieldId);
				} finally {
				}
			}
			set {
				if (InvertRTS_jfieldId == IntPtr.Zero)
					InvertRTS_jfieldId = JNIEnv.GetFieldID (class_ref, "InvertRTS", "Z");
				try {
					JNIEnv.SetField (Handle, InvertRTS_jfieldId, value);
				} finally {
				}
			}
		}

		/// <summary>
		/// Boolean field InvertRXD, accessed with the same lazy field-ID pattern.
		/// </summary>
		[global::Android.Runtime.RegisterAttribute ("InvertRXD")]
		public unsafe bool InvertRXD {
			get {
				if (InvertRXD_jfieldId == IntPtr.Zero)
					InvertRXD_jfieldId = JNIEnv.GetFieldID (class_ref, "InvertRXD", "Z");
				try {
					return JNIEnv.GetBooleanField (Handle, InvertRXD_jfieldId);
				} finally {
				}
			}
			set {
				if (InvertRXD_jfieldId == IntPtr.Zero)
					InvertRXD_jfieldId = JNIEnv.GetFieldID (class_ref, "InvertRXD", "Z");
				try {
					JNIEnv.SetField (Handle, InvertRXD_jfieldId, value);
				} finally {
				}
			}
		}

		/// <summary>
		/// Boolean field InvertTXD, accessed with the same lazy field-ID pattern.
		/// </summary>
		[global::Android.Runtime.RegisterAttribute ("InvertTXD")]
		public unsafe bool InvertTXD {
			get {
				if (InvertTXD_jfieldId == IntPtr.Zero)
					InvertTXD_jfieldId = JNIEnv.GetFieldID (class_ref, "InvertTXD", "Z");
				try {
					return JNIEnv.GetBooleanField (Handle, InvertTXD_jfieldId);
				} finally {
				}
			}
			set {
				if (InvertTXD_jfieldId == IntPtr.Zero)
					InvertTXD_jfieldId = JNIEnv.GetFieldID (class_ref, "InvertTXD", "Z");
				try {
					JNIEnv.SetField (Handle, InvertTXD_jfieldId, value);
				} finally {
				}
			}
		}

		/// <summary>
		/// Boolean field LoadVCP, the last field wrapper here, accessed with the same lazy field-ID
		/// pattern.
		/// </summary>
		[global::Android.Runtime.RegisterAttribute ("LoadVCP")]
		public unsafe bool LoadVCP {
			get {
				if (LoadVCP_jfieldId == IntPtr.Zero)
					LoadVCP_jfieldId = JNIEnv.GetFieldID (class_ref, "LoadVCP", "Z");
				try {
					return JNIEnv.GetBooleanField (Handle, LoadVCP_jfieldId);
				} finally {
				}
			}
			set {
				if (LoadVCP_jfieldId == IntPtr.Zero)
					LoadVCP_jfieldId = JNIEnv.GetFieldID (class_ref, "LoadVCP", "Z");
				try {
					JNIEnv.SetField (Handle, LoadVCP_jfieldId, value);
				} finally {
				}
			}
		}

		/// <summary>
		/// Binds the inner Java class FT_EEPROM_232R$CBUS; the $ in the JNI name marks a nested
		/// class.
		/// </summary>
		[global::Android.Runtime.RegisterAttribute ("com/calvolor/j2xx/FT_EEPROM_232R$CBUS", DoNotGenerateAcw=true)]
		public sealed class CBUS : global::Java.Lang.Object {

			/// <summary>
			/// Hides the inherited handle so CBUS keeps its own class reference, apart from both
			/// Java.Lang.Object and the outer class.
			/// </summary>
			internal new static IntPtr java_class_handle;
			internal static new IntPtr class_ref {
				get {
					return JNIEnv.FindClass ("com/calvolor/j2xx/FT_EEPROM_232R$CBUS", ref java_class_handle);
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
			/// Internal, so only code in this assembly can wrap an existing Java CBUS reference
			/// directly.
			/// </summary>
			internal CBUS (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
			{}

			[global::Android.Runtime.RegisterAttribute (".ctor", "()V", "")]
			public unsafe CBUS () : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
			{
				// Returns early when a Java peer is already attached, matching the outer class's
				// constructor.
				if (Handle != IntPtr.Zero)
					return;

				try {
					if (GetType () != typeof (CBUS)) {
						SetHandle (
								JNIEnv.StartCreateInstance (GetType (), "()V"),
								JniHandleOwnership.TransferLocalRef);
						JNIEnv.FinishCreateInstance (Handle, "()V");
						return;
					}

					// Looks up the CBUS no-argument constructor once and keeps it in the nested
					// class's own id_ctor.
					if (id_ctor == IntPtr.Zero)
						id_ctor = JNIEnv.GetMethodID (class_ref, "<init>", "()V");
					SetHandle (
							JNIEnv.StartCreateInstance (class_ref, id_ctor),
							JniHandleOwnership.TransferLocalRef);
					// Runs the Java constructor on the freshly allocated CBUS object after it has
					// been bound to this wrapper.
					JNIEnv.FinishCreateInstance (Handle, class_ref, id_ctor);
				} finally {
				}
			}

		}
	}
}
