/*
 * Exposes the Java object com/calvolor/j2xx/FT_EEPROM_232H, a subtype of FT_EEPROM, as a managed
 * class whose properties read and write the Java object's public fields directly through JNI. No
 * values are copied or held on the managed side; each get or set goes to the live Java field on
 * Handle. Every field access first makes sure its static field ID is resolved against class_ref,
 * so the first touch of any property also resolves the class. Construction either adopts an
 * existing reference or builds a new Java object. Managed subclasses are routed to their own Java
 * type, so field IDs looked up here apply to subclass instances too.
 */
using System;
using Android.Runtime;
using Java.Lang;

namespace Com.Calvolor.J2xx {
    /// <summary>
    /// The EEPROM for an FT232H device
    /// </summary>
    [Register("com/calvolor/j2xx/FT_EEPROM_232H", DoNotGenerateAcw = true)]
    public partial class FT_EEPROM_232H : FT_EEPROM {
        /// <summary>
        /// One cached JNI field ID per bound Java field. IntPtr.Zero means "not yet looked up". A
        /// getter and a setter of the same property share one slot, so whichever runs first does
        /// the lookup and the other reuses it.
        /// </summary>
        static IntPtr AL_DriveCurrent_jfieldId;

        static IntPtr AL_SchmittInput_jfieldId;

        static IntPtr AL_SlowSlew_jfieldId;

        static IntPtr BL_DriveCurrent_jfieldId;

        static IntPtr BL_SchmittInput_jfieldId;

        static IntPtr BL_SlowSlew_jfieldId;

        static IntPtr CBus0_jfieldId;

        static IntPtr CBus1_jfieldId;

        static IntPtr CBus2_jfieldId;

        static IntPtr CBus3_jfieldId;

        static IntPtr CBus4_jfieldId;

        static IntPtr CBus5_jfieldId;

        static IntPtr CBus6_jfieldId;

        static IntPtr CBus7_jfieldId;

        static IntPtr CBus8_jfieldId;

        static IntPtr CBus9_jfieldId;

        static IntPtr FIFO_jfieldId;

        static IntPtr FIFOTarget_jfieldId;

        static IntPtr FT1248_jfieldId;

        static IntPtr FT1248ClockPolarity_jfieldId;

        static IntPtr FT1248FlowControl_jfieldId;

        static IntPtr FT1248LSB_jfieldId;

        static IntPtr FastSerial_jfieldId;

        static IntPtr LoadD2XX_jfieldId;

        static IntPtr LoadVCP_jfieldId;

        static IntPtr PowerSaveEnable_jfieldId;

        static IntPtr UART_jfieldId;

        /// <summary>
        /// `new` hides the member of the same name reached from FT_EEPROM. This type therefore
        /// caches the subclass's own Java class, and field IDs such as CBus0 are resolved against
        /// FT_EEPROM_232H rather than the base class.
        /// </summary>
        internal static new IntPtr java_class_handle;
        /// <summary>
        /// Resolves the Java class "com/calvolor/j2xx/FT_EEPROM_232H" once and stores it in
        /// java_class_handle. Later calls return the cached reference. Every field and method ID in
        /// this class is looked up against it.
        /// </summary>
        internal static new IntPtr class_ref {
            get {
                return JNIEnv.FindClass ("com/calvolor/j2xx/FT_EEPROM_232H", ref java_class_handle);
            }
        }

        /// <summary>
        /// Reports this wrapper's own Java class and managed type to the Java.Lang.Object
        /// machinery, so instances are identified as FT_EEPROM_232H rather than as FT_EEPROM.
        /// </summary>
        protected override IntPtr ThresholdClass {
            get { return class_ref; }
        }

        protected override global::System.Type ThresholdType {
            get { return typeof (FT_EEPROM_232H); }
        }

        /// <summary>
        /// Protected so that managed subclasses can also wrap an existing Java reference. No Java
        /// object is created here; transfer decides who owns the passed reference.
        /// </summary>
        protected FT_EEPROM_232H (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {
        }

        static IntPtr id_ctor;

        /// <summary>
        /// Create a new instance of FT_EEPROM_232H.
        /// </summary>
        [Register (".ctor", "()V", "")]
        public FT_EEPROM_232H () : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer) {
            // A handle that is already set means a Java object is bound, and building another
            // would replace it, so the constructor returns at once.
            if (Handle != IntPtr.Zero)
                return;

            try {
                // For a managed subclass, the Java object is created from the subclass's own
                // registered Java type using the "()V" signature. The cached id_ctor belongs to
                // FT_EEPROM_232H and is not used on this path.
                if (GetType () != typeof (FT_EEPROM_232H)) {
                    SetHandle (
                            JNIEnv.StartCreateInstance (GetType (), "()V"),
                            JniHandleOwnership.TransferLocalRef);
                    JNIEnv.FinishCreateInstance (Handle, "()V");
                    return;
                }
                // Only the exact FT_EEPROM_232H type reaches this point. The "<init>" ID is looked
                // up once and reused by every later direct construction.
                if (id_ctor == IntPtr.Zero)
                    id_ctor = JNIEnv.GetMethodID (class_ref, "<init>", "()V");
                // Allocation and construction are split into two calls. The handle is set between
                // them, so it is already attached when FinishCreateInstance runs the Java
                // constructor.
                SetHandle (
                        JNIEnv.StartCreateInstance (class_ref, id_ctor),
                        JniHandleOwnership.TransferLocalRef);
                JNIEnv.FinishCreateInstance (Handle, class_ref, id_ctor);
            } finally {
            }
        }

        /// <summary>
        /// Driving strength on C bus
        /// </summary>
        [Register  ("AL_DriveCurrent")]
        public sbyte ALDriveCurrent {
            // Resolves the Java byte field ("B") on first use, then reads it from this instance's
            // object. Java bytes are signed, so a stored bit pattern of 0xC8 comes back as -56.
            get {
                if (AL_DriveCurrent_jfieldId == IntPtr.Zero)
                    AL_DriveCurrent_jfieldId = JNIEnv.GetFieldID (class_ref, "AL_DriveCurrent", "B");
                return JNIEnv.GetByteField  (Handle, AL_DriveCurrent_jfieldId);
            }
            // Writes the sbyte straight into the Java byte field. There is no range check beyond
            // sbyte's own -128..127.
            set {
                if (AL_DriveCurrent_jfieldId == IntPtr.Zero)
                    AL_DriveCurrent_jfieldId = JNIEnv.GetFieldID (class_ref, "AL_DriveCurrent", "B");
                JNIEnv.SetField (Handle, AL_DriveCurrent_jfieldId, value);
            }
        }

        /// <summary>
        /// Use Schmitt input
        /// </summary>
        [Register  ("AL_SchmittInput")]
        public bool ALSchmittInput {
            // "Z" is the JNI descriptor for a Java boolean, which maps directly onto the C# bool
            // returned here.
            get {
                if (AL_SchmittInput_jfieldId == IntPtr.Zero)
                    AL_SchmittInput_jfieldId = JNIEnv.GetFieldID (class_ref, "AL_SchmittInput", "Z");
                return JNIEnv.GetBooleanField  (Handle, AL_SchmittInput_jfieldId);
            }
            // The new value is written to the Java object at once, with no managed copy kept; a
            // later get reads it back from Java.
            set {
                if (AL_SchmittInput_jfieldId == IntPtr.Zero)
                    AL_SchmittInput_jfieldId = JNIEnv.GetFieldID (class_ref, "AL_SchmittInput", "Z");
                JNIEnv.SetField (Handle, AL_SchmittInput_jfieldId, value);
            }
        }

        /// <summary>
        /// Use slow slew
        /// </summary>
        [Register  ("AL_SlowSlew")]
        public bool ALSlowSlew {
            // Same lazy lookup pattern as the other properties: the first get or set fills
            // AL_SlowSlew_jfieldId, and every later access skips GetFieldID.
            get {
                if (AL_SlowSlew_jfieldId == IntPtr.Zero)
                    AL_SlowSlew_jfieldId = JNIEnv.GetFieldID (class_ref, "AL_SlowSlew", "Z");
                return JNIEnv.GetBooleanField  (Handle, AL_SlowSlew_jfieldId);
            }
            set {
                if (AL_SlowSlew_jfieldId == IntPtr.Zero)
                    AL_SlowSlew_jfieldId = JNIEnv.GetFieldID (class_ref, "AL_SlowSlew", "Z");
                JNIEnv.SetField (Handle, AL_SlowSlew_jfieldId, value);
            }
        }

        /// <summary>
        /// Driving strength on C bus
        /// </summary>
        [Register  ("BL_DriveCurrent")]
        public sbyte BLDriveCurrent {
            // Byte field, read as signed. A value written as -1 is held in Java as the bit pattern
            // 0xFF and reads back as -1.
            get {
                if (BL_DriveCurrent_jfieldId == IntPtr.Zero)
                    BL_DriveCurrent_jfieldId = JNIEnv.GetFieldID (class_ref, "BL_DriveCurrent", "B");
                return JNIEnv.GetByteField  (Handle, BL_DriveCurrent_jfieldId);
            }
            set {
                if (BL_DriveCurrent_jfieldId == IntPtr.Zero)
                    BL_DriveCurrent_jfieldId = JNIEnv.GetFieldID (class_ref, "BL_DriveCurrent", "B");
                JNIEnv.SetField (Handle, BL_DriveCurrent_jfieldId, value);
            }
        }

        /// <summary>
        /// Use Schmitt input
        /// </summary>
        [Register  ("BL_SchmittInput")]
        public bool BLSchmittInput {
            // Boolean field read live from the Java object on every call; nothing is cached except
            // the field ID.
            get {
                if (BL_SchmittInput_jfieldId == IntPtr.Zero)
                    BL_SchmittInput_jfieldId = JNIEnv.GetFieldID (class_ref, "BL_SchmittInput", "Z");
                return JNIEnv.GetBooleanField  (Handle, BL_SchmittInput_jfieldId);
            }
            set {
                if (BL_SchmittInput_jfieldId == IntPtr.Zero)
                    BL_SchmittInput_jfieldId = JNIEnv.GetFieldID (class_ref, "BL_SchmittInput", "Z");
                JNIEnv.SetField (Handle, BL_SchmittInput_jfieldId, value);
            }
        }

        /// <summary>
        /// Use slow slew
        /// </summary>
        [Register  ("BL_SlowSlew")]
        public bool BLSlowSlew {
            // The field ID is resolved against class_ref, so it names the field on FT_EEPROM_232H.
            // Subclass instances created through the constructor share the same ID.
            get {
                if (BL_SlowSlew_jfieldId == IntPtr.Zero)
                    BL_SlowSlew_jfieldId = JNIEnv.GetFieldID (class_ref, "BL_SlowSlew", "Z");
                return JNIEnv.GetBooleanField  (Handle, BL_SlowSlew_jfieldId);
            }
            set {
                if (BL_SlowSlew_jfieldId == IntPtr.Zero)
                    BL_SlowSlew_jfieldId = JNIEnv.GetFieldID (class_ref, "BL_SlowSlew", "Z");
                JNIEnv.SetField (Handle, BL_SlowSlew_jfieldId, value);
            }
        }

        /// <summary>
        /// Mode of C0
        /// </summary>
        [Register  ("CBus0")]
        public sbyte CBus0 {
            // The ten CBus0..CBus9 properties are identical apart from the field name. Each reads
            // its own Java byte field with its own cached ID, and each returns a signed sbyte.
            get {
                if (CBus0_jfieldId == IntPtr.Zero)
                    CBus0_jfieldId = JNIEnv.GetFieldID (class_ref, "CBus0", "B");
                return JNIEnv.GetByteField  (Handle, CBus0_jfieldId);
            }
            // Any sbyte is accepted and stored as is; nothing here limits which mode values may be
            // written.
            set {
                if (CBus0_jfieldId == IntPtr.Zero)
                    CBus0_jfieldId = JNIEnv.GetFieldID (class_ref, "CBus0", "B");
                JNIEnv.SetField (Handle, CBus0_jfieldId, value);
            }
        }

        /// <summary>
        /// Mode of C1
        /// </summary>
        [Register  ("CBus1")]
        public sbyte CBus1 {
            // Byte descriptor "B" must match the Java field's type. If the names or descriptors
            // drifted apart, GetFieldID would fail on the first access rather than at
            // construction.
            get {
                if (CBus1_jfieldId == IntPtr.Zero)
                    CBus1_jfieldId = JNIEnv.GetFieldID (class_ref, "CBus1", "B");
                return JNIEnv.GetByteField  (Handle, CBus1_jfieldId);
            }
            set {
                if (CBus1_jfieldId == IntPtr.Zero)
                    CBus1_jfieldId = JNIEnv.GetFieldID (class_ref, "CBus1", "B");
                JNIEnv.SetField (Handle, CBus1_jfieldId, value);
            }
        }

        /// <summary>
        /// Mode of C2
        /// </summary>
        [Register  ("CBus2")]
        public sbyte CBus2 {
            // First access resolves the field ID, and each later access only performs the read
            // through Handle.
            get {
                if (CBus2_jfieldId == IntPtr.Zero)
                    CBus2_jfieldId = JNIEnv.GetFieldID (class_ref, "CBus2", "B");
                return JNIEnv.GetByteField  (Handle, CBus2_jfieldId);
            }
            set {
                if (CBus2_jfieldId == IntPtr.Zero)
                    CBus2_jfieldId = JNIEnv.GetFieldID (class_ref, "CBus2", "B");
                JNIEnv.SetField (Handle, CBus2_jfieldId, value);
            }
        }

        /// <summary>
        /// Mode of C3
        /// </summary>
        [Register  ("CBus3")]
        public sbyte CBus3 {
            // Reads the Java byte as sbyte. A Java value of 3 returns 3, while values with the
            // high bit set come back negative.
            get {
                if (CBus3_jfieldId == IntPtr.Zero)
                    CBus3_jfieldId = JNIEnv.GetFieldID (class_ref, "CBus3", "B");
                return JNIEnv.GetByteField  (Handle, CBus3_jfieldId);
            }
            set {
                if (CBus3_jfieldId == IntPtr.Zero)
                    CBus3_jfieldId = JNIEnv.GetFieldID (class_ref, "CBus3", "B");
                JNIEnv.SetField (Handle, CBus3_jfieldId, value);
            }
        }

        /// <summary>
        /// Mode of C4
        /// </summary>
        [Register  ("CBus4")]
        public sbyte CBus4 {
            // Getter and setter share CBus4_jfieldId, so the lookup cost is paid once whichever is
            // called first.
            get {
                if (CBus4_jfieldId == IntPtr.Zero)
                    CBus4_jfieldId = JNIEnv.GetFieldID (class_ref, "CBus4", "B");
                return JNIEnv.GetByteField  (Handle, CBus4_jfieldId);
            }
            set {
                if (CBus4_jfieldId == IntPtr.Zero)
                    CBus4_jfieldId = JNIEnv.GetFieldID (class_ref, "CBus4", "B");
                JNIEnv.SetField (Handle, CBus4_jfieldId, value);
            }
        }

        /// <summary>
        /// Mode of C5
        /// </summary>
        [Register  ("CBus5")]
        public sbyte CBus5 {
            // Same per-pin pattern: the ID is cached in its own static slot, and the value is read
            // from this object.
            get {
                if (CBus5_jfieldId == IntPtr.Zero)
                    CBus5_jfieldId = JNIEnv.GetFieldID (class_ref, "CBus5", "B");
                return JNIEnv.GetByteField  (Handle, CBus5_jfieldId);
            }
            set {
                if (CBus5_jfieldId == IntPtr.Zero)
                    CBus5_jfieldId = JNIEnv.GetFieldID (class_ref, "CBus5", "B");
                JNIEnv.SetField (Handle, CBus5_jfieldId, value);
            }
        }

        /// <summary>
        /// Mode of C6
        /// </summary>
        [Register  ("CBus6")]
        public sbyte CBus6 {
            // Signed byte read through JNI; -128 through 127 is the full range a caller can see.
            get {
                if (CBus6_jfieldId == IntPtr.Zero)
                    CBus6_jfieldId = JNIEnv.GetFieldID (class_ref, "CBus6", "B");
                return JNIEnv.GetByteField  (Handle, CBus6_jfieldId);
            }
            set {
                if (CBus6_jfieldId == IntPtr.Zero)
                    CBus6_jfieldId = JNIEnv.GetFieldID (class_ref, "CBus6", "B");
                JNIEnv.SetField (Handle, CBus6_jfieldId, value);
            }
        }

        /// <summary>
        /// Mode of C7
        /// </summary>
        [Register  ("CBus7")]
        public sbyte CBus7 {
            // The lookup uses the exact Java name "CBus7", so renaming the managed property does
            // not affect binding, but renaming the Java field would.
            get {
                if (CBus7_jfieldId == IntPtr.Zero)
                    CBus7_jfieldId = JNIEnv.GetFieldID (class_ref, "CBus7", "B");
                return JNIEnv.GetByteField  (Handle, CBus7_jfieldId);
            }
            set {
                if (CBus7_jfieldId == IntPtr.Zero)
                    CBus7_jfieldId = JNIEnv.GetFieldID (class_ref, "CBus7", "B");
                JNIEnv.SetField (Handle, CBus7_jfieldId, value);
            }
        }

        /// <summary>
        /// Mode of C8
        /// </summary>
        [Register  ("CBus8")]
        public sbyte CBus8 {
            // Cached-ID read of the Java byte field, identical to the other CBus properties apart
            // from the name.
            get {
                if (CBus8_jfieldId == IntPtr.Zero)
                    CBus8_jfieldId = JNIEnv.GetFieldID (class_ref, "CBus8", "B");
                return JNIEnv.GetByteField  (Handle, CBus8_jfieldId);
            }
            set {
                if (CBus8_jfieldId == IntPtr.Zero)
                    CBus8_jfieldId = JNIEnv.GetFieldID (class_ref, "CBus8", "B");
                JNIEnv.SetField (Handle, CBus8_jfieldId, value);
            }
        }

        /// <summary>
        /// Mode of C9
        /// </summary>
        [Register  ("CBus9")]
        public sbyte CBus9 {
            // Last of the CBus byte fields. Like the rest, it returns whatever byte the Java
            // object currently holds.
            get {
                if (CBus9_jfieldId == IntPtr.Zero)
                    CBus9_jfieldId = JNIEnv.GetFieldID (class_ref, "CBus9", "B");
                return JNIEnv.GetByteField  (Handle, CBus9_jfieldId);
            }
            set {
                if (CBus9_jfieldId == IntPtr.Zero)
                    CBus9_jfieldId = JNIEnv.GetFieldID (class_ref, "CBus9", "B");
                JNIEnv.SetField (Handle, CBus9_jfieldId, value);
            }
        }

        /// <summary>
        /// FIFO enable
        /// </summary>
        [Register  ("FIFO")]
        public bool Fifo {
            // The managed name Fifo differs from the Java field name "FIFO"; only the string
            // passed to GetFieldID decides which field is read.
            get {
                if (FIFO_jfieldId == IntPtr.Zero)
                    FIFO_jfieldId = JNIEnv.GetFieldID (class_ref, "FIFO", "Z");
                return JNIEnv.GetBooleanField  (Handle, FIFO_jfieldId);
            }
            set {
                if (FIFO_jfieldId == IntPtr.Zero)
                    FIFO_jfieldId = JNIEnv.GetFieldID (class_ref, "FIFO", "Z");
                JNIEnv.SetField (Handle, FIFO_jfieldId, value);
            }
        }

        /// <summary>
        /// FIFO target enable
        /// </summary>
        [Register  ("FIFOTarget")]
        public bool FIFOTarget {
            // Boolean field with its own cached ID, read directly from the Java object on every
            // call.
            get {
                if (FIFOTarget_jfieldId == IntPtr.Zero)
                    FIFOTarget_jfieldId = JNIEnv.GetFieldID (class_ref, "FIFOTarget", "Z");
                return JNIEnv.GetBooleanField  (Handle, FIFOTarget_jfieldId);
            }
            set {
                if (FIFOTarget_jfieldId == IntPtr.Zero)
                    FIFOTarget_jfieldId = JNIEnv.GetFieldID (class_ref, "FIFOTarget", "Z");
                JNIEnv.SetField (Handle, FIFOTarget_jfieldId, value);
            }
        }

        /// <summary>
        /// FT1248 mode
        /// </summary>
        [Register  ("FT1248")]
        public bool Ft1248 {
            // The managed name Ft1248 maps to the Java field "FT1248"; the lookup string, not the
            // property name, selects the field.
            get {
                if (FT1248_jfieldId == IntPtr.Zero)
                    FT1248_jfieldId = JNIEnv.GetFieldID (class_ref, "FT1248", "Z");
                return JNIEnv.GetBooleanField  (Handle, FT1248_jfieldId);
            }
            set {
                if (FT1248_jfieldId == IntPtr.Zero)
                    FT1248_jfieldId = JNIEnv.GetFieldID (class_ref, "FT1248", "Z");
                JNIEnv.SetField (Handle, FT1248_jfieldId, value);
            }
        }

        /// <summary>
        /// FT1248 Clock polarity
        /// </summary>
        [Register  ("FT1248ClockPolarity")]
        public bool FT1248ClockPolarity {
            // Each boolean flag keeps a separate static ID slot, so resolving one flag does not
            // resolve any other.
            get {
                if (FT1248ClockPolarity_jfieldId == IntPtr.Zero)
                    FT1248ClockPolarity_jfieldId = JNIEnv.GetFieldID (class_ref, "FT1248ClockPolarity", "Z");
                return JNIEnv.GetBooleanField  (Handle, FT1248ClockPolarity_jfieldId);
            }
            set {
                if (FT1248ClockPolarity_jfieldId == IntPtr.Zero)
                    FT1248ClockPolarity_jfieldId = JNIEnv.GetFieldID (class_ref, "FT1248ClockPolarity", "Z");
                JNIEnv.SetField (Handle, FT1248ClockPolarity_jfieldId, value);
            }
        }

        /// <summary>
        /// FT1248 flow control
        /// </summary>
        [Register  ("FT1248FlowControl")]
        public bool FT1248FlowControl {
            // Reads the current Java value on every call. Changes made on the Java side are seen
            // at once, because no managed copy is kept.
            get {
                if (FT1248FlowControl_jfieldId == IntPtr.Zero)
                    FT1248FlowControl_jfieldId = JNIEnv.GetFieldID (class_ref, "FT1248FlowControl", "Z");
                return JNIEnv.GetBooleanField  (Handle, FT1248FlowControl_jfieldId);
            }
            set {
                if (FT1248FlowControl_jfieldId == IntPtr.Zero)
                    FT1248FlowControl_jfieldId = JNIEnv.GetFieldID (class_ref, "FT1248FlowControl", "Z");
                JNIEnv.SetField (Handle, FT1248FlowControl_jfieldId, value);
            }
        }

        /// <summary>
        /// FT1248 bit significance
        /// </summary>
        [Register  ("FT1248LSB")]
        public bool Ft1248lsb {
            // The managed name Ft1248lsb maps to the Java field "FT1248LSB". The value is a plain
            // boolean read through the cached ID.
            get {
                if (FT1248LSB_jfieldId == IntPtr.Zero)
                    FT1248LSB_jfieldId = JNIEnv.GetFieldID (class_ref, "FT1248LSB", "Z");
                return JNIEnv.GetBooleanField  (Handle, FT1248LSB_jfieldId);
            }
            set {
                if (FT1248LSB_jfieldId == IntPtr.Zero)
                    FT1248LSB_jfieldId = JNIEnv.GetFieldID (class_ref, "FT1248LSB", "Z");
                JNIEnv.SetField (Handle, FT1248LSB_jfieldId, value);
            }
        }

        /// <summary>
        /// Fast Serial enable
        /// </summary>
        [Register  ("FastSerial")]
        public bool FastSerial {
            // Same lazy lookup: FastSerial_jfieldId stays zero until the first get or set, then
            // holds the resolved ID.
            get {
                if (FastSerial_jfieldId == IntPtr.Zero)
                    FastSerial_jfieldId = JNIEnv.GetFieldID (class_ref, "FastSerial", "Z");
                return JNIEnv.GetBooleanField  (Handle, FastSerial_jfieldId);
            }
            set {
                if (FastSerial_jfieldId == IntPtr.Zero)
                    FastSerial_jfieldId = JNIEnv.GetFieldID (class_ref, "FastSerial", "Z");
                JNIEnv.SetField (Handle, FastSerial_jfieldId, value);
            }
        }

        /// <summary>
        /// D2XX driver is loaded
        /// </summary>
        [Register  ("LoadD2XX")]
        public bool LoadD2XX {
            // Reads the boolean stored in the Java object; this property itself does not load or
            // check any driver.
            get {
                if (LoadD2XX_jfieldId == IntPtr.Zero)
                    LoadD2XX_jfieldId = JNIEnv.GetFieldID (class_ref, "LoadD2XX", "Z");
                return JNIEnv.GetBooleanField  (Handle, LoadD2XX_jfieldId);
            }
            set {
                if (LoadD2XX_jfieldId == IntPtr.Zero)
                    LoadD2XX_jfieldId = JNIEnv.GetFieldID (class_ref, "LoadD2XX", "Z");
                JNIEnv.SetField (Handle, LoadD2XX_jfieldId, value);
            }
        }

        /// <summary>
        /// VCP driver is loaded
        /// </summary>
        [Register  ("LoadVCP")]
        public bool LoadVCP {
            get {
                if (LoadVCP_jfieldId == IntPtr.Zero)
                    LoadVCP_jfieldId = JNIEnv.GetFieldID (class_ref, "LoadVCP", "Z");
                return JNIEnv.GetBooleanField  (Handle, LoadVCP_jfieldId);
            }
            // Writes the flag into the Java field only. Any effect on a device depends on other
            // code that later uses this object.
            set {
                if (LoadVCP_jfieldId == IntPtr.Zero)
                    LoadVCP_jfieldId = JNIEnv.GetFieldID (class_ref, "LoadVCP", "Z");
                JNIEnv.SetField (Handle, LoadVCP_jfieldId, value);
            }
        }

        /// <summary>
        /// Power saving enable
        /// </summary>
        [Register  ("PowerSaveEnable")]
        public bool PowerSaveEnable {
            // Boolean read through the cached field ID, with the ID resolved against class_ref on
            // first use.
            get {
                if (PowerSaveEnable_jfieldId == IntPtr.Zero)
                    PowerSaveEnable_jfieldId = JNIEnv.GetFieldID (class_ref, "PowerSaveEnable", "Z");
                return JNIEnv.GetBooleanField  (Handle, PowerSaveEnable_jfieldId);
            }
            set {
                if (PowerSaveEnable_jfieldId == IntPtr.Zero)
                    PowerSaveEnable_jfieldId = JNIEnv.GetFieldID (class_ref, "PowerSaveEnable", "Z");
                JNIEnv.SetField (Handle, PowerSaveEnable_jfieldId, value);
            }
        }

        /// <summary>
        /// UART enable
        /// </summary>
        [Register  ("UART")]
        public bool Uart {
            // Last bound field. The managed name Uart maps to the Java field "UART", read as a
            // boolean through its own cached ID.
            get {
                if (UART_jfieldId == IntPtr.Zero)
                    UART_jfieldId = JNIEnv.GetFieldID (class_ref, "UART", "Z");
                return JNIEnv.GetBooleanField  (Handle, UART_jfieldId);
            }
            // Writes straight to the Java field, sharing UART_jfieldId with the getter so only one
            // lookup ever happens.
            set {
                if (UART_jfieldId == IntPtr.Zero)
                    UART_jfieldId = JNIEnv.GetFieldID (class_ref, "UART", "Z");
                JNIEnv.SetField (Handle, UART_jfieldId, value);
            }
        }

    }
}
