/*
 * Exposes the fields of a Java object of class com/calvolor/j2xx/FT_EEPROM_4232H as C# properties
 * and lets C# code create that object. Each property reads or writes the Java field straight
 * through JNI on the object behind Handle, so no value is kept on the managed side. The JNI field
 * ID each property needs is looked up by name and type signature on first use and then kept in a
 * static shared by all instances. That lookup relies on class_ref, which finds the Java class once
 * and caches its handle. The nested DRIVE_STRENGTH type wraps a second Java class the same way but
 * offers only constructors.
 */
using System;
using Android.Runtime;

namespace Com.Calvolor.J2xx
{
	/// <summary>
	///  A mapping of the EEPROM structure of an FT4232H device. 
	/// </summary>
	[global::Android.Runtime.RegisterAttribute("com/calvolor/j2xx/FT_EEPROM_4232H", DoNotGenerateAcw=true)]
	public class FT_EEPROM_4232H : global::Com.Calvolor.J2xx.FT_EEPROM {
		/// <summary>
		/// Return := the AH_DriveCurrent
		/// </summary>
		/// <java-name>
		/// AH_DriveCurrent
		/// </java-name>
		[global::Android.Runtime.Register ("AH_DriveCurrent")]
		public sbyte AHDriveCurrent {
			// The getter gets its value in two steps: it makes sure the static field ID is
			// resolved, then asks JNI for the byte held by this particular Java object. The "B"
			// signature is a Java byte, which is signed, so it maps to sbyte; a stored bit pattern
			// of 0xFF therefore reads back as -1, not 255.
			get {
				// IntPtr.Zero means the field has not been looked up yet. Because the ID is
				// static, the first access from any instance resolves it and every later access
				// from any instance reuses it. A field name or signature that does not match the
				// Java class shows up only here, on first access.
				if (AH_DriveCurrent_jfieldId == IntPtr.Zero)
					AH_DriveCurrent_jfieldId = JNIEnv.GetFieldID (class_ref, "AH_DriveCurrent", "B");
				// Handle must refer to a live Java object at this point. Each read goes back to
				// Java, so a change made on the Java side is seen at once.
				return JNIEnv.GetByteField (Handle, AH_DriveCurrent_jfieldId);
			}
			// The setter repeats the same lazy lookup as the getter, because either one may be the
			// first to run.
			set {
				if (AH_DriveCurrent_jfieldId == IntPtr.Zero)
					AH_DriveCurrent_jfieldId = JNIEnv.GetFieldID (class_ref, "AH_DriveCurrent", "B");
				// The sbyte type of value selects the SetField overload that writes a Java byte,
				// which matches the "B" signature used in the lookup. Values from -128 to 127 are
				// stored unchanged.
				JNIEnv.SetField (Handle, AH_DriveCurrent_jfieldId, value);
			}
		}

		/// <summary>
		/// Return := the AH_LoadD2XX
		/// </summary>
		/// <java-name>
		/// AH_LoadD2XX
		/// </java-name>
		[global::Android.Runtime.Register ("AH_LoadD2XX")]
		public bool AHLoadD2XX {
			// Follows the same pattern as the drive-current property, but uses the "Z" signature,
			// so the Java boolean field maps directly to bool.
			get {
				if (AH_LoadD2XX_jfieldId == IntPtr.Zero)
					AH_LoadD2XX_jfieldId = JNIEnv.GetFieldID (class_ref, "AH_LoadD2XX", "Z");
				return JNIEnv.GetBooleanField (Handle, AH_LoadD2XX_jfieldId);
			}
			set {
				if (AH_LoadD2XX_jfieldId == IntPtr.Zero)
					AH_LoadD2XX_jfieldId = JNIEnv.GetFieldID (class_ref, "AH_LoadD2XX", "Z");
				// The bool overload of SetField is chosen here, which fits the "Z" signature.
				JNIEnv.SetField (Handle, AH_LoadD2XX_jfieldId, value);
			}
		}

		/// <summary>
		/// Return := the AH_LoadRI_RS485
		/// </summary>
		/// <java-name>
		/// AH_LoadRI_RS485
		/// </java-name>
		[global::Android.Runtime.Register ("AH_LoadRI_RS485")]
		public bool AHLoadRIRS485 {
			// Follows the same lazy-lookup pattern. The C# name drops the underscores of the Java
			// field name given in the lookup.
			get {
				if (AH_LoadRI_RS485_jfieldId == IntPtr.Zero)
					AH_LoadRI_RS485_jfieldId = JNIEnv.GetFieldID (class_ref, "AH_LoadRI_RS485", "Z");
				return JNIEnv.GetBooleanField (Handle, AH_LoadRI_RS485_jfieldId);
			}
			set {
				if (AH_LoadRI_RS485_jfieldId == IntPtr.Zero)
					AH_LoadRI_RS485_jfieldId = JNIEnv.GetFieldID (class_ref, "AH_LoadRI_RS485", "Z");
				JNIEnv.SetField (Handle, AH_LoadRI_RS485_jfieldId, value);
			}
		}

		/// <summary>
		/// Return := the AH_LoadVCP
		/// </summary>
		/// <java-name>
		/// AH_LoadVCP
		/// </java-name>
		[global::Android.Runtime.Register ("AH_LoadVCP")]
		public bool AHLoadVCP {
			get {
				if (AH_LoadVCP_jfieldId == IntPtr.Zero)
					AH_LoadVCP_jfieldId = JNIEnv.GetFieldID (class_ref, "AH_LoadVCP", "Z");
				return JNIEnv.GetBooleanField (Handle, AH_LoadVCP_jfieldId);
			}
			set {
				if (AH_LoadVCP_jfieldId == IntPtr.Zero)
					AH_LoadVCP_jfieldId = JNIEnv.GetFieldID (class_ref, "AH_LoadVCP", "Z");
				JNIEnv.SetField (Handle, AH_LoadVCP_jfieldId, value);
			}
		}

		/// <summary>
		/// Return := the AH_RI_TXDEN
		/// </summary>
		/// <java-name>
		/// AH_RI_TXDEN
		/// </java-name>
		[global::Android.Runtime.Register ("AH_RI_TXDEN")]
		public bool AhRiTxden {
			// The C# name is cased differently from its neighbours, but the Java field it reaches
			// is the one named in the lookup, AH_RI_TXDEN.
			get {
				if (AH_RI_TXDEN_jfieldId == IntPtr.Zero)
					AH_RI_TXDEN_jfieldId = JNIEnv.GetFieldID (class_ref, "AH_RI_TXDEN", "Z");
				return JNIEnv.GetBooleanField (Handle, AH_RI_TXDEN_jfieldId);
			}
			set {
				if (AH_RI_TXDEN_jfieldId == IntPtr.Zero)
					AH_RI_TXDEN_jfieldId = JNIEnv.GetFieldID (class_ref, "AH_RI_TXDEN", "Z");
				JNIEnv.SetField (Handle, AH_RI_TXDEN_jfieldId, value);
			}
		}

		/// <summary>
		/// Return := the AH_SchmittInput
		/// </summary>
		/// <java-name>
		/// AH_SchmittInput
		/// </java-name>
		[global::Android.Runtime.Register ("AH_SchmittInput")]
		public bool AHSchmittInput {
			get {
				if (AH_SchmittInput_jfieldId == IntPtr.Zero)
					AH_SchmittInput_jfieldId = JNIEnv.GetFieldID (class_ref, "AH_SchmittInput", "Z");
				return JNIEnv.GetBooleanField (Handle, AH_SchmittInput_jfieldId);
			}
			set {
				if (AH_SchmittInput_jfieldId == IntPtr.Zero)
					AH_SchmittInput_jfieldId = JNIEnv.GetFieldID (class_ref, "AH_SchmittInput", "Z");
				JNIEnv.SetField (Handle, AH_SchmittInput_jfieldId, value);
			}
		}

		/// <summary>
		/// Return := the AH_SlowSlew
		/// </summary>
		/// <java-name>
		/// AH_SlowSlew
		/// </java-name>
		[global::Android.Runtime.Register ("AH_SlowSlew")]
		public bool AHSlowSlew {
			get {
				if (AH_SlowSlew_jfieldId == IntPtr.Zero)
					AH_SlowSlew_jfieldId = JNIEnv.GetFieldID (class_ref, "AH_SlowSlew", "Z");
				return JNIEnv.GetBooleanField (Handle, AH_SlowSlew_jfieldId);
			}
			set {
				if (AH_SlowSlew_jfieldId == IntPtr.Zero)
					AH_SlowSlew_jfieldId = JNIEnv.GetFieldID (class_ref, "AH_SlowSlew", "Z");
				JNIEnv.SetField (Handle, AH_SlowSlew_jfieldId, value);
			}
		}

		/// <summary>
		/// Return := the AL_DriveCurrent
		/// </summary>
		/// <java-name>
		/// AL_DriveCurrent
		/// </java-name>
		[global::Android.Runtime.Register ("AL_DriveCurrent")]
		public sbyte ALDriveCurrent {
			// The seven AL_ properties repeat the AH_ set field for field: one byte-typed
			// drive-current field and six boolean fields, each with its own cached ID.
			get {
				if (AL_DriveCurrent_jfieldId == IntPtr.Zero)
					AL_DriveCurrent_jfieldId = JNIEnv.GetFieldID (class_ref, "AL_DriveCurrent", "B");
				return JNIEnv.GetByteField (Handle, AL_DriveCurrent_jfieldId);
			}
			set {
				if (AL_DriveCurrent_jfieldId == IntPtr.Zero)
					AL_DriveCurrent_jfieldId = JNIEnv.GetFieldID (class_ref, "AL_DriveCurrent", "B");
				JNIEnv.SetField (Handle, AL_DriveCurrent_jfieldId, value);
			}
		}

		/// <summary>
		/// Return := the AL_LoadD2XX
		/// </summary>
		/// <java-name>
		/// AL_LoadD2XX
		/// </java-name>
		[global::Android.Runtime.Register ("AL_LoadD2XX")]
		public bool ALLoadD2XX {
			get {
				if (AL_LoadD2XX_jfieldId == IntPtr.Zero)
					AL_LoadD2XX_jfieldId = JNIEnv.GetFieldID (class_ref, "AL_LoadD2XX", "Z");
				return JNIEnv.GetBooleanField (Handle, AL_LoadD2XX_jfieldId);
			}
			set {
				if (AL_LoadD2XX_jfieldId == IntPtr.Zero)
					AL_LoadD2XX_jfieldId = JNIEnv.GetFieldID (class_ref, "AL_LoadD2XX", "Z");
				JNIEnv.SetField (Handle, AL_LoadD2XX_jfieldId, value);
			}
		}

		/// <summary>
		/// Return := the AL_LoadRI_RS485
		/// </summary>
		/// <java-name>
		/// AL_LoadRI_RS485
		/// </java-name>
		[global::Android.Runtime.Register ("AL_LoadRI_RS485")]
		public bool ALLoadRIRS485 {
			get {
				if (AL_LoadRI_RS485_jfieldId == IntPtr.Zero)
					AL_LoadRI_RS485_jfieldId = JNIEnv.GetFieldID (class_ref, "AL_LoadRI_RS485", "Z");
				return JNIEnv.GetBooleanField (Handle, AL_LoadRI_RS485_jfieldId);
			}
			set {
				if (AL_LoadRI_RS485_jfieldId == IntPtr.Zero)
					AL_LoadRI_RS485_jfieldId = JNIEnv.GetFieldID (class_ref, "AL_LoadRI_RS485", "Z");
				JNIEnv.SetField (Handle, AL_LoadRI_RS485_jfieldId, value);
			}
		}

		/// <summary>
		/// Return := the AL_LoadVCP
		/// </summary>
		/// <java-name>
		/// AL_LoadVCP
		/// </java-name>
		[global::Android.Runtime.Register ("AL_LoadVCP")]
		public bool ALLoadVCP {
			get {
				if (AL_LoadVCP_jfieldId == IntPtr.Zero)
					AL_LoadVCP_jfieldId = JNIEnv.GetFieldID (class_ref, "AL_LoadVCP", "Z");
				return JNIEnv.GetBooleanField (Handle, AL_LoadVCP_jfieldId);
			}
			set {
				if (AL_LoadVCP_jfieldId == IntPtr.Zero)
					AL_LoadVCP_jfieldId = JNIEnv.GetFieldID (class_ref, "AL_LoadVCP", "Z");
				JNIEnv.SetField (Handle, AL_LoadVCP_jfieldId, value);
			}
		}

		/// <summary>
		/// Return := the AL_RI_TXDEN
		/// </summary>
		/// <java-name>
		/// AL_RI_TXDEN
		/// </java-name>
		[global::Android.Runtime.Register ("AL_RI_TXDEN")]
		public bool AlRiTxden {
			get {
				if (AL_RI_TXDEN_jfieldId == IntPtr.Zero)
					AL_RI_TXDEN_jfieldId = JNIEnv.GetFieldID (class_ref, "AL_RI_TXDEN", "Z");
				return JNIEnv.GetBooleanField (Handle, AL_RI_TXDEN_jfieldId);
			}
			set {
				if (AL_RI_TXDEN_jfieldId == IntPtr.Zero)
					AL_RI_TXDEN_jfieldId = JNIEnv.GetFieldID (class_ref, "AL_RI_TXDEN", "Z");
				JNIEnv.SetField (Handle, AL_RI_TXDEN_jfieldId, value);
			}
		}

		/// <summary>
		/// Return := the AL_SchmittInput
		/// </summary>
		/// <java-name>
		/// AL_SchmittInput
		/// </java-name>
		[global::Android.Runtime.Register ("AL_SchmittInput")]
		public bool ALSchmittInput {
			get {
				if (AL_SchmittInput_jfieldId == IntPtr.Zero)
					AL_SchmittInput_jfieldId = JNIEnv.GetFieldID (class_ref, "AL_SchmittInput", "Z");
				return JNIEnv.GetBooleanField (Handle, AL_SchmittInput_jfieldId);
			}
			set {
				if (AL_SchmittInput_jfieldId == IntPtr.Zero)
					AL_SchmittInput_jfieldId = JNIEnv.GetFieldID (class_ref, "AL_SchmittInput", "Z");
				JNIEnv.SetField (Handle, AL_SchmittInput_jfieldId, value);
			}
		}

		/// <summary>
		/// Return := the AL_SlowSlew
		/// </summary>
		/// <java-name>
		/// AL_SlowSlew
		/// </java-name>
		[global::Android.Runtime.Register ("AL_SlowSlew")]
		public bool ALSlowSlew {
			get {
				if (AL_SlowSlew_jfieldId == IntPtr.Zero)
					AL_SlowSlew_jfieldId = JNIEnv.GetFieldID (class_ref, "AL_SlowSlew", "Z");
				return JNIEnv.GetBooleanField (Handle, AL_SlowSlew_jfieldId);
			}
			set {
				if (AL_SlowSlew_jfieldId == IntPtr.Zero)
					AL_SlowSlew_jfieldId = JNIEnv.GetFieldID (class_ref, "AL_SlowSlew", "Z");
				JNIEnv.SetField (Handle, AL_SlowSlew_jfieldId, value);
			}
		}

		/// <summary>
		/// Return := the BH_DriveCurrent
		/// </summary>
		/// <java-name>
		/// BH_DriveCurrent
		/// </java-name>
		[global::Android.Runtime.Register ("BH_DriveCurrent")]
		public sbyte BHDriveCurrent {
			// The seven BH_ properties repeat the same set of fields once more, again with
			// separate static IDs.
			get {
				if (BH_DriveCurrent_jfieldId == IntPtr.Zero)
					BH_DriveCurrent_jfieldId = JNIEnv.GetFieldID (class_ref, "BH_DriveCurrent", "B");
				return JNIEnv.GetByteField (Handle, BH_DriveCurrent_jfieldId);
			}
			set {
				if (BH_DriveCurrent_jfieldId == IntPtr.Zero)
					BH_DriveCurrent_jfieldId = JNIEnv.GetFieldID (class_ref, "BH_DriveCurrent", "B");
				JNIEnv.SetField (Handle, BH_DriveCurrent_jfieldId, value);
			}
		}

		/// <summary>
		/// Return := the BH_LoadD2XX
		/// </summary>
		/// <java-name>
		/// BH_LoadD2XX
		/// </java-name>
		[global::Android.Runtime.Register ("BH_LoadD2XX")]
		public bool BHLoadD2XX {
			get {
				if (BH_LoadD2XX_jfieldId == IntPtr.Zero)
					BH_LoadD2XX_jfieldId = JNIEnv.GetFieldID (class_ref, "BH_LoadD2XX", "Z");
				return JNIEnv.GetBooleanField (Handle, BH_LoadD2XX_jfieldId);
			}
			set {
				if (BH_LoadD2XX_jfieldId == IntPtr.Zero)
					BH_LoadD2XX_jfieldId = JNIEnv.GetFieldID (class_ref, "BH_LoadD2XX", "Z");
				JNIEnv.SetField (Handle, BH_LoadD2XX_jfieldId, value);
			}
		}

		/// <summary>
		/// Return := the BH_LoadRI_RS485
		/// </summary>
		/// <java-name>
		/// BH_LoadRI_RS485
		/// </java-name>
		[global::Android.Runtime.Register ("BH_LoadRI_RS485")]
		public bool BHLoadRIRS485 {
			get {
				if (BH_LoadRI_RS485_jfieldId == IntPtr.Zero)
					BH_LoadRI_RS485_jfieldId = JNIEnv.GetFieldID (class_ref, "BH_LoadRI_RS485", "Z");
				return JNIEnv.GetBooleanField (Handle, BH_LoadRI_RS485_jfieldId);
			}
			set {
				if (BH_LoadRI_RS485_jfieldId == IntPtr.Zero)
					BH_LoadRI_RS485_jfieldId = JNIEnv.GetFieldID (class_ref, "BH_LoadRI_RS485", "Z");
				JNIEnv.SetField (Handle, BH_LoadRI_RS485_jfieldId, value);
			}
		}

		/// <summary>
		/// Return := the BH_LoadVCP
		/// </summary>
		/// <java-name>
		/// BH_LoadVCP
		/// </java-name>
		[global::Android.Runtime.Register ("BH_LoadVCP")]
		public bool BHLoadVCP {
			get {
				if (BH_LoadVCP_jfieldId == IntPtr.Zero)
					BH_LoadVCP_jfieldId = JNIEnv.GetFieldID (class_ref, "BH_LoadVCP", "Z");
				return JNIEnv.GetBooleanField (Handle, BH_LoadVCP_jfieldId);
			}
			set {
				if (BH_LoadVCP_jfieldId == IntPtr.Zero)
					BH_LoadVCP_jfieldId = JNIEnv.GetFieldID (class_ref, "BH_LoadVCP", "Z");
				JNIEnv.SetField (Handle, BH_LoadVCP_jfieldId, value);
			}
		}

		/// <summary>
		/// Return := the BH_RI_TXDEN
		/// </summary>
		/// <java-name>
		/// BH_RI_TXDEN
		/// </java-name>
		[global::Android.Runtime.Register ("BH_RI_TXDEN")]
		public bool BhRiTxden {
			get {
				if (BH_RI_TXDEN_jfieldId == IntPtr.Zero)
					BH_RI_TXDEN_jfieldId = JNIEnv.GetFieldID (class_ref, "BH_RI_TXDEN", "Z");
				return JNIEnv.GetBooleanField (Handle, BH_RI_TXDEN_jfieldId);
			}
			set {
				if (BH_RI_TXDEN_jfieldId == IntPtr.Zero)
					BH_RI_TXDEN_jfieldId = JNIEnv.GetFieldID (class_ref, "BH_RI_TXDEN", "Z");
				JNIEnv.SetField (Handle, BH_RI_TXDEN_jfieldId, value);
			}
		}

		/// <summary>
		/// Return := the BH_SchmittInput
		/// </summary>
		/// <java-name>
		/// BH_SchmittInput
		/// </java-name>
		[global::Android.Runtime.Register ("BH_SchmittInput")]
		public bool BHSchmittInput {
			get {
				if (BH_SchmittInput_jfieldId == IntPtr.Zero)
					BH_SchmittInput_jfieldId = JNIEnv.GetFieldID (class_ref, "BH_SchmittInput", "Z");
				return JNIEnv.GetBooleanField (Handle, BH_SchmittInput_jfieldId);
			}
			set {
				if (BH_SchmittInput_jfieldId == IntPtr.Zero)
					BH_SchmittInput_jfieldId = JNIEnv.GetFieldID (class_ref, "BH_SchmittInput", "Z");
				JNIEnv.SetField (Handle, BH_SchmittInput_jfieldId, value);
			}
		}

		/// <summary>
		/// Return := the BH_SlowSlew
		/// </summary>
		/// <java-name>
		/// BH_SlowSlew
		/// </java-name>
		[global::Android.Runtime.Register ("BH_SlowSlew")]
		public bool BHSlowSlew {
			get {
				if (BH_SlowSlew_jfieldId == IntPtr.Zero)
					BH_SlowSlew_jfieldId = JNIEnv.GetFieldID (class_ref, "BH_SlowSlew", "Z");
				return JNIEnv.GetBooleanField (Handle, BH_SlowSlew_jfieldId);
			}
			set {
				if (BH_SlowSlew_jfieldId == IntPtr.Zero)
					BH_SlowSlew_jfieldId = JNIEnv.GetFieldID (class_ref, "BH_SlowSlew", "Z");
				JNIEnv.SetField (Handle, BH_SlowSlew_jfieldId, value);
			}
		}

		/// <summary>
		/// Return := the BL_DriveCurrent
		/// </summary>
		/// <java-name>
		/// BL_DriveCurrent
		/// </java-name>
		[global::Android.Runtime.Register ("BL_DriveCurrent")]
		public sbyte BLDriveCurrent {
			// The BL_ properties complete the fourth set of seven fields, with the same types and
			// signatures as the AH_ set.
			get {
				if (BL_DriveCurrent_jfieldId == IntPtr.Zero)
					BL_DriveCurrent_jfieldId = JNIEnv.GetFieldID (class_ref, "BL_DriveCurrent", "B");
				return JNIEnv.GetByteField (Handle, BL_DriveCurrent_jfieldId);
			}
			set {
				if (BL_DriveCurrent_jfieldId == IntPtr.Zero)
					BL_DriveCurrent_jfieldId = JNIEnv.GetFieldID (class_ref, "BL_DriveCurrent", "B");
				JNIEnv.SetField (Handle, BL_DriveCurrent_jfieldId, value);
			}
		}

		/// <summary>
		/// Return := the BL_LoadD2XX
		/// </summary>
		/// <java-name>
		/// BL_LoadD2XX
		/// </java-name>
		[global::Android.Runtime.Register ("BL_LoadD2XX")]
		public bool BLLoadD2XX {
			get {
				if (BL_LoadD2XX_jfieldId == IntPtr.Zero)
					BL_LoadD2XX_jfieldId = JNIEnv.GetFieldID (class_ref, "BL_LoadD2XX", "Z");
				return JNIEnv.GetBooleanField (Handle, BL_LoadD2XX_jfieldId);
			}
			set {
				if (BL_LoadD2XX_jfieldId == IntPtr.Zero)
					BL_LoadD2XX_jfieldId = JNIEnv.GetFieldID (class_ref, "BL_LoadD2XX", "Z");
				JNIEnv.SetField (Handle, BL_LoadD2XX_jfieldId, value);
			}
		}

		/// <summary>
		/// Return := the BL_LoadRI_RS485
		/// </summary>
		/// <java-name>
		/// BL_LoadRI_RS485
		/// </java-name>
		[global::Android.Runtime.Register ("BL_LoadRI_RS485")]
		public bool BLLoadRIRS485 {
			get {
				if (BL_LoadRI_RS485_jfieldId == IntPtr.Zero)
					BL_LoadRI_RS485_jfieldId = JNIEnv.GetFieldID (class_ref, "BL_LoadRI_RS485", "Z");
				return JNIEnv.GetBooleanField (Handle, BL_LoadRI_RS485_jfieldId);
			}
			set {
				if (BL_LoadRI_RS485_jfieldId == IntPtr.Zero)
					BL_LoadRI_RS485_jfieldId = JNIEnv.GetFieldID (class_ref, "BL_LoadRI_RS485", "Z");
				JNIEnv.SetField (Handle, BL_LoadRI_RS485_jfieldId, value);
			}
		}

		/// <summary>
		/// Return := the BL_LoadVCP
		/// </summary>
		/// <java-name>
		/// BL_LoadVCP
		/// </java-name>
		[global::Android.Runtime.Register ("BL_LoadVCP")]
		public bool BLLoadVCP {
			get {
				if (BL_LoadVCP_jfieldId == IntPtr.Zero)
					BL_LoadVCP_jfieldId = JNIEnv.GetFieldID (class_ref, "BL_LoadVCP", "Z");
				return JNIEnv.GetBooleanField (Handle, BL_LoadVCP_jfieldId);
			}
			set {
				if (BL_LoadVCP_jfieldId == IntPtr.Zero)
					BL_LoadVCP_jfieldId = JNIEnv.GetFieldID (class_ref, "BL_LoadVCP", "Z");
				JNIEnv.SetField (Handle, BL_LoadVCP_jfieldId, value);
			}
		}

		/// <summary>
		/// Return := the BL_RI_TXDEN
		/// </summary>
		/// <java-name>
		/// BL_RI_TXDEN
		/// </java-name>
		[global::Android.Runtime.Register ("BL_RI_TXDEN")]
		public bool BlRiTxden {
			get {
				if (BL_RI_TXDEN_jfieldId == IntPtr.Zero)
					BL_RI_TXDEN_jfieldId = JNIEnv.GetFieldID (class_ref, "BL_RI_TXDEN", "Z");
				return JNIEnv.GetBooleanField (Handle, BL_RI_TXDEN_jfieldId);
			}
			set {
				if (BL_RI_TXDEN_jfieldId == IntPtr.Zero)
					BL_RI_TXDEN_jfieldId = JNIEnv.GetFieldID (class_ref, "BL_RI_TXDEN", "Z");
				JNIEnv.SetField (Handle, BL_RI_TXDEN_jfieldId, value);
			}
		}

		/// <summary>
		/// Return := the BL_SchmittInput
		/// </summary>
		/// <java-name>
		/// BL_SchmittInput
		/// </java-name>
		[global::Android.Runtime.Register ("BL_SchmittInput")]
		public bool BLSchmittInput {
			get {
				if (BL_SchmittInput_jfieldId == IntPtr.Zero)
					BL_SchmittInput_jfieldId = JNIEnv.GetFieldID (class_ref, "BL_SchmittInput", "Z");
				return JNIEnv.GetBooleanField (Handle, BL_SchmittInput_jfieldId);
			}
			set {
				if (BL_SchmittInput_jfieldId == IntPtr.Zero)
					BL_SchmittInput_jfieldId = JNIEnv.GetFieldID (class_ref, "BL_SchmittInput", "Z");
				JNIEnv.SetField (Handle, BL_SchmittInput_jfieldId, value);
			}
		}

		/// <summary>
		/// Return := the BL_SlowSlew
		/// </summary>
		/// <java-name>
		/// BL_SlowSlew
		/// </java-name>
		[global::Android.Runtime.Register ("BL_SlowSlew")]
		public bool BLSlowSlew {
			get {
				if (BL_SlowSlew_jfieldId == IntPtr.Zero)
					BL_SlowSlew_jfieldId = JNIEnv.GetFieldID (class_ref, "BL_SlowSlew", "Z");
				return JNIEnv.GetBooleanField (Handle, BL_SlowSlew_jfieldId);
			}
			set {
				if (BL_SlowSlew_jfieldId == IntPtr.Zero)
					BL_SlowSlew_jfieldId = JNIEnv.GetFieldID (class_ref, "BL_SlowSlew", "Z");
				JNIEnv.SetField (Handle, BL_SlowSlew_jfieldId, value);
			}
		}

		/// <summary>
		/// Return := the TPRDRV
		/// </summary>
		/// <java-name>
		/// TPRDRV
		/// </java-name>
		[global::Android.Runtime.Register ("TPRDRV")]
		public int Tprdrv {
			// The "I" signature is a Java int, so the full signed 32-bit range passes through
			// unchanged. Unlike the boolean and byte fields above, it uses GetIntField.
			get {
				if (TPRDRV_jfieldId == IntPtr.Zero)
					TPRDRV_jfieldId = JNIEnv.GetFieldID (class_ref, "TPRDRV", "I");
				return JNIEnv.GetIntField (Handle, TPRDRV_jfieldId);
			}
			set {
				if (TPRDRV_jfieldId == IntPtr.Zero)
					TPRDRV_jfieldId = JNIEnv.GetFieldID (class_ref, "TPRDRV", "I");
				// Writes the int through the int overload of SetField, which matches the "I"
				// signature.
				JNIEnv.SetField (Handle, TPRDRV_jfieldId, value);
			}
		}

		/// <summary>
		/// Holds the cached JNI reference to this Java class. The new modifier hides the base
		/// class's field of the same name, so this type keeps a class handle of its own instead of
		/// sharing the base one.
		/// </summary>
		internal static new IntPtr java_class_handle;
		/// <summary>
		/// Every GetFieldID and GetMethodID call in this class depends on this value.
		/// </summary>
		internal static new IntPtr class_ref {
			get {
				// FindClass is given the cache field by ref. When the cache is empty it performs
				// the lookup and stores the result, so the class is searched for only once.
				return JNIEnv.FindClass ("com/calvolor/j2xx/FT_EEPROM_4232H", ref java_class_handle);
			}
		}

		/// <summary>
		/// Reports the Java class this wrapper binds, for use by the base object machinery.
		/// </summary>
		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		/// <summary>
		/// Reports the managed type that matches ThresholdClass. A subclass still returns this
		/// type, which lets the base code tell a subclass apart from this exact type.
		/// </summary>
		protected override global::System.Type ThresholdType {
			get { return typeof (FT_EEPROM_4232H); }
		}

		/// <summary>
		/// This static and the others below are the JNI field IDs, one for each property. Each
		/// stays zero until its property is first read or written. They are not tied to any
		/// instance, since a field ID belongs to the class.
		/// </summary>
		static IntPtr AH_DriveCurrent_jfieldId;

		static IntPtr AL_DriveCurrent_jfieldId;

		static IntPtr AH_LoadD2XX_jfieldId;

		static IntPtr AH_LoadVCP_jfieldId;

		static IntPtr AL_LoadD2XX_jfieldId;

		static IntPtr AL_LoadVCP_jfieldId;

		static IntPtr BH_DriveCurrent_jfieldId;

		static IntPtr AH_LoadRI_RS485_jfieldId;

		static IntPtr AL_LoadRI_RS485_jfieldId;

		static IntPtr BH_LoadD2XX_jfieldId;

		static IntPtr BH_LoadVCP_jfieldId;

		static IntPtr AH_RI_TXDEN_jfieldId;

		static IntPtr AL_RI_TXDEN_jfieldId;

		static IntPtr BH_LoadRI_RS485_jfieldId;

		static IntPtr BL_DriveCurrent_jfieldId;

		static IntPtr BH_RI_TXDEN_jfieldId;

		static IntPtr AH_SchmittInput_jfieldId;

		static IntPtr AL_SchmittInput_jfieldId;

		static IntPtr BH_SchmittInput_jfieldId;

		static IntPtr BL_LoadD2XX_jfieldId;

		static IntPtr AH_SlowSlew_jfieldId;

		static IntPtr AL_SlowSlew_jfieldId;

		static IntPtr BH_SlowSlew_jfieldId;

		static IntPtr BL_LoadRI_RS485_jfieldId;

		static IntPtr BL_LoadVCP_jfieldId;

		static IntPtr BL_RI_TXDEN_jfieldId;

		static IntPtr BL_SchmittInput_jfieldId;

		static IntPtr BL_SlowSlew_jfieldId;

		/// <summary>
		/// This is the field ID for the int-typed TPRDRV field. It is resolved with the "I"
		/// signature.
		/// </summary>
		static IntPtr TPRDRV_jfieldId;

		/// <summary>
		/// Caches the method ID of the Java no-argument constructor. It is used only when the exact
		/// type FT_EEPROM_4232H is being constructed.
		/// </summary>
		static IntPtr id_ctor;

		/// <summary>
		/// Wraps a Java object that already exists. The transfer argument tells the base class
		/// whether to take over the reference, copy it, or leave it alone.
		/// </summary>
		protected FT_EEPROM_4232H (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}

		// Metadata.xml XPath constructor reference: path="/api/package[@name='com.calvolor.j2xx']/class[@name='FT_EEPROM_4232H']/constructor[@name='FT_EEPROM_4232H' and count(parameter)=0]"
		[global::Android.Runtime.RegisterAttribute (".ctor", "()V", "")]
		public FT_EEPROM_4232H () : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// A nonzero Handle here means the base constructor has already attached a Java object.
			// Creating a second one would orphan the first, so the constructor returns.
			if (Handle != IntPtr.Zero)
				return;

			// A managed subclass needs a Java object of its own matching Java type, not the plain
			// bound class. Creation is therefore driven by GetType() and the constructor
			// signature, not by the cached constructor ID.
			if (GetType () != typeof (FT_EEPROM_4232H)) {
				SetHandle (
						JNIEnv.StartCreateInstance (GetType (), "()V", new JValue [0]),
						JniHandleOwnership.TransferLocalRef);
				// The Java constructor is run only after SetHandle, so the managed wrapper is
				// already linked to the object when the constructor body executes.
				JNIEnv.FinishCreateInstance (Handle, "()V");
				return;
			}

			// The constructor method ID is looked up once, against class_ref, and kept for later
			// constructions.
			if (id_ctor == IntPtr.Zero)
				id_ctor = JNIEnv.GetMethodID (class_ref, "<init>", "()V");
			// TransferLocalRef hands the local reference returned by StartCreateInstance to this
			// wrapper, which is then responsible for it.
			SetHandle (
					JNIEnv.StartCreateInstance (class_ref, id_ctor, new JValue [0]),
					JniHandleOwnership.TransferLocalRef);
			// Completes construction by calling the resolved no-argument <init> on the object that
			// was just attached.
			JNIEnv.FinishCreateInstance (Handle, class_ref, id_ctor);
		}

		/// <summary>
		/// A sealed wrapper for the nested Java class FT_EEPROM_4232H$DRIVE_STRENGTH. The $ in the
		/// name is the JNI spelling of a nested class. It has no bound fields or methods, only the
		/// means to wrap or create an instance.
		/// </summary>
		[global::Android.Runtime.RegisterAttribute("com/calvolor/j2xx/FT_EEPROM_4232H$DRIVE_STRENGTH", DoNotGenerateAcw=true)]
		public sealed class DRIVE_STRENGTH : global::Java.Lang.Object {

			/// <summary>
			/// This nested type keeps its own class cache, separate from the outer type's.
			/// </summary>
			internal static new IntPtr java_class_handle;
			internal static new IntPtr class_ref {
				get {
					return JNIEnv.FindClass ("com/calvolor/j2xx/FT_EEPROM_4232H$DRIVE_STRENGTH", ref java_class_handle);
				}
			}

			protected override IntPtr ThresholdClass {
				get { return class_ref; }
			}

			protected override global::System.Type ThresholdType {
				get { return typeof (DRIVE_STRENGTH); }
			}

			/// <summary>
			/// Unlike the outer type, this wrapping constructor is internal, so only code in this
			/// assembly can wrap an existing reference as DRIVE_STRENGTH.
			/// </summary>
			internal DRIVE_STRENGTH (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
			{
			}

			// Metadata.xml XPath constructor reference: path="/api/package[@name='com.calvolor.j2xx']/class[@name='FT_EEPROM_4232H.DRIVE_STRENGTH']/constructor[@name='FT_EEPROM_4232H.DRIVE_STRENGTH' and count(parameter)=0]"
			[global::Android.Runtime.RegisterAttribute (".ctor", "()V", "")]
			public DRIVE_STRENGTH () : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
			{
				// The same steps as the outer constructor follow: return early if a handle already
				// exists, create by type for subclasses, otherwise use the cached constructor ID.
				if (Handle != IntPtr.Zero)
					return;

				// Because the class is sealed, this branch would be taken only if GetType()
				// differed from DRIVE_STRENGTH.
				if (GetType () != typeof (DRIVE_STRENGTH)) {
					SetHandle (
							JNIEnv.StartCreateInstance (GetType (), "()V", new JValue [0]),
							JniHandleOwnership.TransferLocalRef);
					JNIEnv.FinishCreateInstance (Handle, "()V");
					return;
				}

				// Inside the nested class this name resolves to its own static id_ctor, not the
				// outer one, so the two constructor IDs are never mixed.
				if (id_ctor == IntPtr.Zero)
					id_ctor = JNIEnv.GetMethodID (class_ref, "<init>", "()V");
				SetHandle (
						JNIEnv.StartCreateInstance (class_ref, id_ctor, new JValue [0]),
						JniHandleOwnership.TransferLocalRef);
				JNIEnv.FinishCreateInstance (Handle, class_ref, id_ctor);
			}

			/// <summary>
			/// This constructor ID belongs to the nested Java class. It is resolved against its own
			/// class_ref on the first parameterless construction.
			/// </summary>
			static IntPtr id_ctor;
		}
	}
}
