/*
 * Exposes a Java object of class FT_EEPROM_X_Series to C# as a subclass of FT_EEPROM, and maps
 * each of its Java instance fields to a property that reads or writes that field through JNI. The
 * class reference, every field ID and the constructor method ID are looked up on first use and
 * kept in static fields, so all instances share them. Each property getter and setter runs the
 * same two steps: resolve the field ID if it is still zero, then call JNIEnv against this object's
 * Handle. Two nested sealed wrappers, CBUS and DRIVE_STRENGTH, bind nested Java classes with their
 * own class cache and constructor. All three types either wrap a Java reference they are handed or
 * create a new Java object through a no-argument constructor.
 */
using Android.Runtime;
using System;

namespace Com.Calvolor.J2xx
{
    /// <summary>
    /// Binds this managed type to the Java class named by the string. DoNotGenerateAcw tells the
    /// Android build not to emit a Java wrapper class, because the Java class already exists. The
    /// name must match the Java class exactly, with slashes between package parts.
    /// </summary>
    [Register("com/calvolor/j2xx/FT_EEPROM_X_Series", DoNotGenerateAcw=true)]
    public class FT_EEPROM_X_Series : FT_EEPROM
    {
        /// <summary>
        /// Holds one cached JNI field ID per bound Java field, static so every instance reuses it.
        /// IntPtr.Zero means "not looked up yet", and each accessor tests for it. An ID is only
        /// meaningful against the class it was resolved from, which here is always class_ref.
        /// </summary>
        static IntPtr
            AC_DriveCurrent_jfieldId, AC_SchmittInput_jfieldId,
            AC_SlowSlew_jfieldId, AD_DriveCurrent_jfieldId,
            AD_SchmittInput_jfieldId, AD_SlowSlew_jfieldId,
            A_DeviceTypeValue_jfieldId, A_LoadD2XX_jfieldId,
            A_LoadVCP_jfieldId, BCDDisableSleep_jfieldId,
            BCDEnable_jfieldId, BCDForceCBusPWREN_jfieldId,
            CBus0_jfieldId, CBus1_jfieldId, CBus2_jfieldId,
            CBus3_jfieldId, CBus4_jfieldId, CBus5_jfieldId,
            CBus6_jfieldId, FT1248ClockPolarity_jfieldId,
            FT1248FlowControl_jfieldId, FT1248LSB_jfieldId,
            I2CDeviceID_jfieldId, I2CDisableSchmitt_jfieldId,
            I2CSlaveAddress_jfieldId, InvertCTS_jfieldId, InvertDCD_jfieldId,
            InvertDSR_jfieldId, InvertDTR_jfieldId, InvertRI_jfieldId,
            InvertRTS_jfieldId, InvertRXD_jfieldId, InvertTXD_jfieldId,
            PowerSaveEnable_jfieldId, RS485EchoSuppress_jfieldId;

        // Metadata.xml XPath field reference: path="/api/package[@name='com.calvolor.j2xx']/class[@name='FT_EEPROM_X_Series']/field[@name='AC_DriveCurrent']"
        [Register ("AC_DriveCurrent")]
        public sbyte ACDriveCurrent {
            // The getter and the setter both carry the lookup, so whichever runs first resolves
            // the ID and the other reuses it. Removing the check from either one would leave that
            // path calling JNI with a zero ID.
            get {
                // GetFieldID takes the Java field name and its JNI type descriptor, where "B"
                // means Java byte. If either string stops matching the Java class, the failure
                // shows up on the first access of this property, not when the type loads.
                if (AC_DriveCurrent_jfieldId == IntPtr.Zero)
                    AC_DriveCurrent_jfieldId = JNIEnv.GetFieldID (class_ref, "AC_DriveCurrent", "B");
                // Java byte is signed, which is why the property is sbyte. A stored bit pattern
                // 0xFF reads back as -1, and a value of 200 cannot be held on either side.
                return JNIEnv.GetByteField (Handle, AC_DriveCurrent_jfieldId);
            }
            // Writes go straight into the Java object's field. Nothing is cached on the managed
            // side, so a later get always sees the Java value, including any change made from Java
            // code.
            set {
                if (AC_DriveCurrent_jfieldId == IntPtr.Zero)
                    AC_DriveCurrent_jfieldId = JNIEnv.GetFieldID (class_ref, "AC_DriveCurrent", "B");
                // The C# type of value picks the SetField overload, and here sbyte picks the Java
                // byte setter, which matches the "B" descriptor. Changing the property to byte or
                // int would pick a different overload that no longer fits the field ID.
                JNIEnv.SetField (Handle, AC_DriveCurrent_jfieldId, value);
            }
        }

        // Metadata.xml XPath field reference: path="/api/package[@name='com.calvolor.j2xx']/class[@name='FT_EEPROM_X_Series']/field[@name='AC_SchmittInput']"
        [Register ("AC_SchmittInput")]
        public bool ACSchmittInput {
            // Boolean fields use the descriptor "Z". Java boolean and C# bool map one to one, so
            // there is no range to check.
            get {
                if (AC_SchmittInput_jfieldId == IntPtr.Zero)
                    AC_SchmittInput_jfieldId = JNIEnv.GetFieldID (class_ref, "AC_SchmittInput", "Z");
                // GetBooleanField reads the Java boolean of this instance, named by Handle. The
                // object must still be attached to a Java instance for the read to work.
                return JNIEnv.GetBooleanField (Handle, AC_SchmittInput_jfieldId);
            }
            set {
                if (AC_SchmittInput_jfieldId == IntPtr.Zero)
                    AC_SchmittInput_jfieldId = JNIEnv.GetFieldID (class_ref, "AC_SchmittInput", "Z");
                // A bool value selects the boolean SetField overload, matching the "Z" descriptor
                // used for this ID.
                JNIEnv.SetField (Handle, AC_SchmittInput_jfieldId, value);
            }
        }

        // Metadata.xml XPath field reference: path="/api/package[@name='com.calvolor.j2xx']/class[@name='FT_EEPROM_X_Series']/field[@name='AC_SlowSlew']"
        [Register ("AC_SlowSlew")]
        public bool ACSlowSlew {
            // Has the same shape as the other boolean properties. Its own static ID is resolved
            // separately, so a first access here does a lookup even when other fields are already
            // cached.
            get {
                if (AC_SlowSlew_jfieldId == IntPtr.Zero)
                    AC_SlowSlew_jfieldId = JNIEnv.GetFieldID (class_ref, "AC_SlowSlew", "Z");
                return JNIEnv.GetBooleanField (Handle, AC_SlowSlew_jfieldId);
            }
            set {
                if (AC_SlowSlew_jfieldId == IntPtr.Zero)
                    AC_SlowSlew_jfieldId = JNIEnv.GetFieldID (class_ref, "AC_SlowSlew", "Z");
                JNIEnv.SetField (Handle, AC_SlowSlew_jfieldId, value);
            }
        }

        // Metadata.xml XPath field reference: path="/api/package[@name='com.calvolor.j2xx']/class[@name='FT_EEPROM_X_Series']/field[@name='AD_DriveCurrent']"
        [Register ("AD_DriveCurrent")]
        public sbyte ADDriveCurrent {
            // Is a second sbyte field with its own ID slot. Its sign rules are the same as
            // ACDriveCurrent, for example -128 to 127.
            get {
                if (AD_DriveCurrent_jfieldId == IntPtr.Zero)
                    AD_DriveCurrent_jfieldId = JNIEnv.GetFieldID (class_ref, "AD_DriveCurrent", "B");
                // Reads the byte field through AD_DriveCurrent_jfieldId. Copying the AC property
                // and forgetting to rename both the ID and the string would read the wrong Java
                // field without any error.
                return JNIEnv.GetByteField (Handle, AD_DriveCurrent_jfieldId);
            }
            set {
                if (AD_DriveCurrent_jfieldId == IntPtr.Zero)
                    AD_DriveCurrent_jfieldId = JNIEnv.GetFieldID (class_ref, "AD_DriveCurrent", "B");
                JNIEnv.SetField (Handle, AD_DriveCurrent_jfieldId, value);
            }
        }

        // Metadata.xml XPath field reference: path="/api/package[@name='com.calvolor.j2xx']/class[@name='FT_EEPROM_X_Series']/field[@name='AD_SchmittInput']"
        [Register ("AD_SchmittInput")]
        public bool ADSchmittInput {
            get {
                if (AD_SchmittInput_jfieldId == IntPtr.Zero)
                    AD_SchmittInput_jfieldId = JNIEnv.GetFieldID (class_ref, "AD_SchmittInput", "Z");
                return JNIEnv.GetBooleanField (Handle, AD_SchmittInput_jfieldId);
            }
            set {
                if (AD_SchmittInput_jfieldId == IntPtr.Zero)
                    AD_SchmittInput_jfieldId = JNIEnv.GetFieldID (class_ref, "AD_SchmittInput", "Z");
                JNIEnv.SetField (Handle, AD_SchmittInput_jfieldId, value);
            }
        }

        // Metadata.xml XPath field reference: path="/api/package[@name='com.calvolor.j2xx']/class[@name='FT_EEPROM_X_Series']/field[@name='AD_SlowSlew']"
        [Register ("AD_SlowSlew")]
        public bool ADSlowSlew {
            get {
                if (AD_SlowSlew_jfieldId == IntPtr.Zero)
                    AD_SlowSlew_jfieldId = JNIEnv.GetFieldID (class_ref, "AD_SlowSlew", "Z");
                return JNIEnv.GetBooleanField (Handle, AD_SlowSlew_jfieldId);
            }
            set {
                if (AD_SlowSlew_jfieldId == IntPtr.Zero)
                    AD_SlowSlew_jfieldId = JNIEnv.GetFieldID (class_ref, "AD_SlowSlew", "Z");
                JNIEnv.SetField (Handle, AD_SlowSlew_jfieldId, value);
            }
        }

        // Metadata.xml XPath field reference: path="/api/package[@name='com.calvolor.j2xx']/class[@name='FT_EEPROM_X_Series']/field[@name='A_DeviceTypeValue']"
        [Register ("A_DeviceTypeValue")]
        public short ADeviceTypeValue {
            // The Java short, descriptor "S", is a signed 16-bit value and maps to C# short. A
            // stored 0xFFFF reads back as -32768 + 32767 = -1, and the range is -32768 to 32767.
            get {
                if (A_DeviceTypeValue_jfieldId == IntPtr.Zero)
                    A_DeviceTypeValue_jfieldId = JNIEnv.GetFieldID (class_ref, "A_DeviceTypeValue", "S");
                // GetShortField must pair with the "S" descriptor. Calling it with an ID resolved
                // for another type gives undefined JNI behaviour, so the type, the descriptor and
                // the getter must change together.
                return JNIEnv.GetShortField (Handle, A_DeviceTypeValue_jfieldId);
            }
            set {
                if (A_DeviceTypeValue_jfieldId == IntPtr.Zero)
                    A_DeviceTypeValue_jfieldId = JNIEnv.GetFieldID (class_ref, "A_DeviceTypeValue", "S");
                // A short value selects the short setter overload. Passing an int expression would
                // need an explicit cast to short to keep this overload.
                JNIEnv.SetField (Handle, A_DeviceTypeValue_jfieldId, value);
            }
        }

        // Metadata.xml XPath field reference: path="/api/package[@name='com.calvolor.j2xx']/class[@name='FT_EEPROM_X_Series']/field[@name='A_LoadD2XX']"
        [Register ("A_LoadD2XX")]
        public bool ALoadD2XX {
            // Is a boolean field resolved as "Z". The C# name drops the underscore of the Java
            // name A_LoadD2XX, but only the string in GetFieldID decides which field is read.
            get {
                if (A_LoadD2XX_jfieldId == IntPtr.Zero)
                    A_LoadD2XX_jfieldId = JNIEnv.GetFieldID (class_ref, "A_LoadD2XX", "Z");
                return JNIEnv.GetBooleanField (Handle, A_LoadD2XX_jfieldId);
            }
            set {
                if (A_LoadD2XX_jfieldId == IntPtr.Zero)
                    A_LoadD2XX_jfieldId = JNIEnv.GetFieldID (class_ref, "A_LoadD2XX", "Z");
                JNIEnv.SetField (Handle, A_LoadD2XX_jfieldId, value);
            }
        }

        // Metadata.xml XPath field reference: path="/api/package[@name='com.calvolor.j2xx']/class[@name='FT_EEPROM_X_Series']/field[@name='A_LoadVCP']"
        [Register ("A_LoadVCP")]
        public bool ALoadVCP {
            // Same boolean pattern. This ID is cached apart from A_LoadD2XX, so the two fields
            // never share a lookup.
            get {
                if (A_LoadVCP_jfieldId == IntPtr.Zero)
                    A_LoadVCP_jfieldId = JNIEnv.GetFieldID (class_ref, "A_LoadVCP", "Z");
                return JNIEnv.GetBooleanField (Handle, A_LoadVCP_jfieldId);
            }
            set {
                if (A_LoadVCP_jfieldId == IntPtr.Zero)
                    A_LoadVCP_jfieldId = JNIEnv.GetFieldID (class_ref, "A_LoadVCP", "Z");
                JNIEnv.SetField (Handle, A_LoadVCP_jfieldId, value);
            }
        }

        // Metadata.xml XPath field reference: path="/api/package[@name='com.calvolor.j2xx']/class[@name='FT_EEPROM_X_Series']/field[@name='BCDDisableSleep']"
        [Register ("BCDDisableSleep")]
        public bool BCDDisableSleep {
            // Same boolean pattern, resolved lazily with "Z" against class_ref and kept in
            // BCDDisableSleep_jfieldId.
            get {
                if (BCDDisableSleep_jfieldId == IntPtr.Zero)
                    BCDDisableSleep_jfieldId = JNIEnv.GetFieldID (class_ref, "BCDDisableSleep", "Z");
                return JNIEnv.GetBooleanField (Handle, BCDDisableSleep_jfieldId);
            }
            set {
                if (BCDDisableSleep_jfieldId == IntPtr.Zero)
                    BCDDisableSleep_jfieldId = JNIEnv.GetFieldID (class_ref, "BCDDisableSleep", "Z");
                JNIEnv.SetField (Handle, BCDDisableSleep_jfieldId, value);
            }
        }

        // Metadata.xml XPath field reference: path="/api/package[@name='com.calvolor.j2xx']/class[@name='FT_EEPROM_X_Series']/field[@name='BCDEnable']"
        [Register ("BCDEnable")]
        public bool BCDEnable {
            // Same boolean pattern. Its cache slot is BCDEnable_jfieldId, which is set on the
            // first get or set.
            get {
                if (BCDEnable_jfieldId == IntPtr.Zero)
                    BCDEnable_jfieldId = JNIEnv.GetFieldID (class_ref, "BCDEnable", "Z");
                return JNIEnv.GetBooleanField (Handle, BCDEnable_jfieldId);
            }
            set {
                if (BCDEnable_jfieldId == IntPtr.Zero)
                    BCDEnable_jfieldId = JNIEnv.GetFieldID (class_ref, "BCDEnable", "Z");
                JNIEnv.SetField (Handle, BCDEnable_jfieldId, value);
            }
        }

        // Metadata.xml XPath field reference: path="/api/package[@name='com.calvolor.j2xx']/class[@name='FT_EEPROM_X_Series']/field[@name='BCDForceCBusPWREN']"
        [Register ("BCDForceCBusPWREN")]
        public bool BCDForceCBusPWREN {
            // Same boolean pattern. The property name and the Java field name are spelled the same
            // here, but the lookup still relies on the string literal alone.
            get {
                if (BCDForceCBusPWREN_jfieldId == IntPtr.Zero)
                    BCDForceCBusPWREN_jfieldId = JNIEnv.GetFieldID (class_ref, "BCDForceCBusPWREN", "Z");
                return JNIEnv.GetBooleanField (Handle, BCDForceCBusPWREN_jfieldId);
            }
            set {
                if (BCDForceCBusPWREN_jfieldId == IntPtr.Zero)
                    BCDForceCBusPWREN_jfieldId = JNIEnv.GetFieldID (class_ref, "BCDForceCBusPWREN", "Z");
                JNIEnv.SetField (Handle, BCDForceCBusPWREN_jfieldId, value);
            }
        }

        // Metadata.xml XPath field reference: path="/api/package[@name='com.calvolor.j2xx']/class[@name='FT_EEPROM_X_Series']/field[@name='CBus0']"
        [Register ("CBus0")]
        public sbyte CBus0 {
            // CBus0 through CBus6 are seven separate Java byte fields, each with its own ID slot.
            // Each one reads and writes as sbyte with the same sign handling, for example 0x80
            // reads as -128.
            get {
                if (CBus0_jfieldId == IntPtr.Zero)
                    CBus0_jfieldId = JNIEnv.GetFieldID (class_ref, "CBus0", "B");
                // Reads the signed byte stored in the Java field CBus0 of this instance.
                return JNIEnv.GetByteField (Handle, CBus0_jfieldId);
            }
            set {
                if (CBus0_jfieldId == IntPtr.Zero)
                    CBus0_jfieldId = JNIEnv.GetFieldID (class_ref, "CBus0", "B");
                JNIEnv.SetField (Handle, CBus0_jfieldId, value);
            }
        }

        // Metadata.xml XPath field reference: path="/api/package[@name='com.calvolor.j2xx']/class[@name='FT_EEPROM_X_Series']/field[@name='CBus1']"
        [Register ("CBus1")]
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

        // Metadata.xml XPath field reference: path="/api/package[@name='com.calvolor.j2xx']/class[@name='FT_EEPROM_X_Series']/field[@name='CBus2']"
        [Register ("CBus2")]
        public sbyte CBus2 {
            // Same sbyte pattern for the Java field CBus2, keyed by CBus2_jfieldId.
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

        // Metadata.xml XPath field reference: path="/api/package[@name='com.calvolor.j2xx']/class[@name='FT_EEPROM_X_Series']/field[@name='CBus3']"
        [Register ("CBus3")]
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

        // Metadata.xml XPath field reference: path="/api/package[@name='com.calvolor.j2xx']/class[@name='FT_EEPROM_X_Series']/field[@name='CBus4']"
        [Register ("CBus4")]
        public sbyte CBus4 {
            // Same sbyte pattern for CBus4. Keeping the number in the ID name, the string and the
            // property aligned prevents cross-wired fields.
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

        // Metadata.xml XPath field reference: path="/api/package[@name='com.calvolor.j2xx']/class[@name='FT_EEPROM_X_Series']/field[@name='CBus5']"
        [Register ("CBus5")]
        public sbyte CBus5 {
            get {
                if (CBus5_jfieldId == IntPtr.Zero)
                    CBus5_jfieldId = JNIEnv.GetFieldID (class_ref, "CBus5", "B");
                return JNIEnv.GetByteField (Handle, CBus5_jfieldId);
            }
            set {
                if (CBus5_jfieldId == IntPtr.Zero)
                    CBus5_jfieldId = JNIEnv.GetFieldID (class_ref, "CBus5", "B");
                JNIEnv.SetField (Handle, CBus5_jfieldId, value);
            }
        }

        // Metadata.xml XPath field reference: path="/api/package[@name='com.calvolor.j2xx']/class[@name='FT_EEPROM_X_Series']/field[@name='CBus6']"
        [Register ("CBus6")]
        public sbyte CBus6 {
            // Is the last of the seven byte fields, CBus6, and follows the identical lazy lookup
            // and signed read and write.
            get {
                if (CBus6_jfieldId == IntPtr.Zero)
                    CBus6_jfieldId = JNIEnv.GetFieldID (class_ref, "CBus6", "B");
                return JNIEnv.GetByteField (Handle, CBus6_jfieldId);
            }
            set {
                if (CBus6_jfieldId == IntPtr.Zero)
                    CBus6_jfieldId = JNIEnv.GetFieldID (class_ref, "CBus6", "B");
                JNIEnv.SetField (Handle, CBus6_jfieldId, value);
            }
        }

        // Metadata.xml XPath field reference: path="/api/package[@name='com.calvolor.j2xx']/class[@name='FT_EEPROM_X_Series']/field[@name='FT1248ClockPolarity']"
        [Register ("FT1248ClockPolarity")]
        public bool FT1248ClockPolarity {
            // Is a boolean field looked up as "Z". The C# property and the Java field share the
            // exact name FT1248ClockPolarity.
            get {
                if (FT1248ClockPolarity_jfieldId == IntPtr.Zero)
                    FT1248ClockPolarity_jfieldId = JNIEnv.GetFieldID (class_ref, "FT1248ClockPolarity", "Z");
                return JNIEnv.GetBooleanField (Handle, FT1248ClockPolarity_jfieldId);
            }
            set {
                if (FT1248ClockPolarity_jfieldId == IntPtr.Zero)
                    FT1248ClockPolarity_jfieldId = JNIEnv.GetFieldID (class_ref, "FT1248ClockPolarity", "Z");
                JNIEnv.SetField (Handle, FT1248ClockPolarity_jfieldId, value);
            }
        }

        // Metadata.xml XPath field reference: path="/api/package[@name='com.calvolor.j2xx']/class[@name='FT_EEPROM_X_Series']/field[@name='FT1248FlowControl']"
        [Register ("FT1248FlowControl")]
        public bool FT1248FlowControl {
            // Same boolean pattern, using the FT1248FlowControl_jfieldId slot.
            get {
                if (FT1248FlowControl_jfieldId == IntPtr.Zero)
                    FT1248FlowControl_jfieldId = JNIEnv.GetFieldID (class_ref, "FT1248FlowControl", "Z");
                return JNIEnv.GetBooleanField (Handle, FT1248FlowControl_jfieldId);
            }
            set {
                if (FT1248FlowControl_jfieldId == IntPtr.Zero)
                    FT1248FlowControl_jfieldId = JNIEnv.GetFieldID (class_ref, "FT1248FlowControl", "Z");
                JNIEnv.SetField (Handle, FT1248FlowControl_jfieldId, value);
            }
        }

        // Metadata.xml XPath field reference: path="/api/package[@name='com.calvolor.j2xx']/class[@name='FT_EEPROM_X_Series']/field[@name='FT1248LSB']"
        [Register ("FT1248LSB")]
        public bool Ft1248lsb {
            // The C# name Ft1248lsb differs in case from the Java field FT1248LSB. The lookup uses
            // only the string literal, so renaming the C# property is harmless, while changing the
            // string breaks the lookup.
            get {
                if (FT1248LSB_jfieldId == IntPtr.Zero)
                    FT1248LSB_jfieldId = JNIEnv.GetFieldID (class_ref, "FT1248LSB", "Z");
                return JNIEnv.GetBooleanField (Handle, FT1248LSB_jfieldId);
            }
            set {
                if (FT1248LSB_jfieldId == IntPtr.Zero)
                    FT1248LSB_jfieldId = JNIEnv.GetFieldID (class_ref, "FT1248LSB", "Z");
                JNIEnv.SetField (Handle, FT1248LSB_jfieldId, value);
            }
        }

        // Metadata.xml XPath field reference: path="/api/package[@name='com.calvolor.j2xx']/class[@name='FT_EEPROM_X_Series']/field[@name='I2CDeviceID']"
        [Register ("I2CDeviceID")]
        public int I2CDeviceID {
            // Java int, descriptor "I", is a signed 32-bit value, the same size and sign as C#
            // int. No narrowing or sign change happens in either direction.
            get {
                if (I2CDeviceID_jfieldId == IntPtr.Zero)
                    I2CDeviceID_jfieldId = JNIEnv.GetFieldID (class_ref, "I2CDeviceID", "I");
                // GetIntField pairs with the "I" descriptor, and the full 32-bit value of the Java
                // field is returned unchanged.
                return JNIEnv.GetIntField (Handle, I2CDeviceID_jfieldId);
            }
            set {
                if (I2CDeviceID_jfieldId == IntPtr.Zero)
                    I2CDeviceID_jfieldId = JNIEnv.GetFieldID (class_ref, "I2CDeviceID", "I");
                // An int value selects the int SetField overload, matching "I". Any C# int,
                // negative ones included, is stored as is.
                JNIEnv.SetField (Handle, I2CDeviceID_jfieldId, value);
            }
        }

        // Metadata.xml XPath field reference: path="/api/package[@name='com.calvolor.j2xx']/class[@name='FT_EEPROM_X_Series']/field[@name='I2CDisableSchmitt']"
        [Register ("I2CDisableSchmitt")]
        public bool I2CDisableSchmitt {
            // Is a boolean field with its own cached ID, I2CDisableSchmitt_jfieldId.
            get {
                if (I2CDisableSchmitt_jfieldId == IntPtr.Zero)
                    I2CDisableSchmitt_jfieldId = JNIEnv.GetFieldID (class_ref, "I2CDisableSchmitt", "Z");
                return JNIEnv.GetBooleanField (Handle, I2CDisableSchmitt_jfieldId);
            }
            set {
                if (I2CDisableSchmitt_jfieldId == IntPtr.Zero)
                    I2CDisableSchmitt_jfieldId = JNIEnv.GetFieldID (class_ref, "I2CDisableSchmitt", "Z");
                JNIEnv.SetField (Handle, I2CDisableSchmitt_jfieldId, value);
            }
        }

        // Metadata.xml XPath field reference: path="/api/package[@name='com.calvolor.j2xx']/class[@name='FT_EEPROM_X_Series']/field[@name='I2CSlaveAddress']"
        [Register ("I2CSlaveAddress")]
        public int I2CSlaveAddress {
            // Is a second 32-bit int field, using the same int getter and setter pairing as
            // I2CDeviceID.
            get {
                if (I2CSlaveAddress_jfieldId == IntPtr.Zero)
                    I2CSlaveAddress_jfieldId = JNIEnv.GetFieldID (class_ref, "I2CSlaveAddress", "I");
                return JNIEnv.GetIntField (Handle, I2CSlaveAddress_jfieldId);
            }
            set {
                if (I2CSlaveAddress_jfieldId == IntPtr.Zero)
                    I2CSlaveAddress_jfieldId = JNIEnv.GetFieldID (class_ref, "I2CSlaveAddress", "I");
                JNIEnv.SetField (Handle, I2CSlaveAddress_jfieldId, value);
            }
        }

        // Metadata.xml XPath field reference: path="/api/package[@name='com.calvolor.j2xx']/class[@name='FT_EEPROM_X_Series']/field[@name='InvertCTS']"
        [Register ("InvertCTS")]
        public bool InvertCTS {
            // The eight Invert properties, from CTS to TXD, are independent Java booleans. Each is
            // resolved and cached on its own first use.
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

        // Metadata.xml XPath field reference: path="/api/package[@name='com.calvolor.j2xx']/class[@name='FT_EEPROM_X_Series']/field[@name='InvertDCD']"
        [Register ("InvertDCD")]
        public bool InvertDCD {
            // Same boolean pattern for InvertDCD.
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

        // Metadata.xml XPath field reference: path="/api/package[@name='com.calvolor.j2xx']/class[@name='FT_EEPROM_X_Series']/field[@name='InvertDSR']"
        [Register ("InvertDSR")]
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

        // Metadata.xml XPath field reference: path="/api/package[@name='com.calvolor.j2xx']/class[@name='FT_EEPROM_X_Series']/field[@name='InvertDTR']"
        [Register ("InvertDTR")]
        public bool InvertDTR {
            // Same boolean pattern for InvertDTR, kept in InvertDTR_jfieldId.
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

        // Metadata.xml XPath field reference: path="/api/package[@name='com.calvolor.j2xx']/class[@name='FT_EEPROM_X_Series']/field[@name='InvertRI']"
        [Register ("InvertRI")]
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

        // Metadata.xml XPath field reference: path="/api/package[@name='com.calvolor.j2xx']/class[@name='FT_EEPROM_X_Series']/field[@name='InvertRTS']"
        [Register ("InvertRTS")]
        public bool InvertRTS {
            // Same boolean pattern for InvertRTS.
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

        // Metadata.xml XPath field reference: path="/api/package[@name='com.calvolor.j2xx']/class[@name='FT_EEPROM_X_Series']/field[@name='InvertRXD']"
        [Register ("InvertRXD")]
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

        // Metadata.xml XPath field reference: path="/api/package[@name='com.calvolor.j2xx']/class[@name='FT_EEPROM_X_Series']/field[@name='InvertTXD']"
        [Register ("InvertTXD")]
        public bool InvertTXD {
            // Same boolean pattern for InvertTXD, the last of the Invert fields.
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

        // Metadata.xml XPath field reference: path="/api/package[@name='com.calvolor.j2xx']/class[@name='FT_EEPROM_X_Series']/field[@name='PowerSaveEnable']"
        [Register ("PowerSaveEnable")]
        public bool PowerSaveEnable {
            // Same boolean pattern, resolved as "Z" and kept in PowerSaveEnable_jfieldId.
            get {
                if (PowerSaveEnable_jfieldId == IntPtr.Zero)
                    PowerSaveEnable_jfieldId = JNIEnv.GetFieldID (class_ref, "PowerSaveEnable", "Z");
                return JNIEnv.GetBooleanField (Handle, PowerSaveEnable_jfieldId);
            }
            set {
                if (PowerSaveEnable_jfieldId == IntPtr.Zero)
                    PowerSaveEnable_jfieldId = JNIEnv.GetFieldID (class_ref, "PowerSaveEnable", "Z");
                JNIEnv.SetField (Handle, PowerSaveEnable_jfieldId, value);
            }
        }

        // Metadata.xml XPath field reference: path="/api/package[@name='com.calvolor.j2xx']/class[@name='FT_EEPROM_X_Series']/field[@name='RS485EchoSuppress']"
        [Register ("RS485EchoSuppress")]
        public bool RS485EchoSuppress {
            // Is the last bound field, a Java boolean, and follows the same lazy lookup in both
            // accessors.
            get {
                if (RS485EchoSuppress_jfieldId == IntPtr.Zero)
                    RS485EchoSuppress_jfieldId = JNIEnv.GetFieldID (class_ref, "RS485EchoSuppress", "Z");
                return JNIEnv.GetBooleanField (Handle, RS485EchoSuppress_jfieldId);
            }
            set {
                if (RS485EchoSuppress_jfieldId == IntPtr.Zero)
                    RS485EchoSuppress_jfieldId = JNIEnv.GetFieldID (class_ref, "RS485EchoSuppress", "Z");
                JNIEnv.SetField (Handle, RS485EchoSuppress_jfieldId, value);
            }
        }

        /// <summary>
        /// Holds the Java class reference once FindClass has resolved it, and starts at
        /// IntPtr.Zero. Every field lookup, the constructor lookup and ThresholdClass go through
        /// class_ref, which reads and fills this slot.
        /// </summary>
        internal static IntPtr java_class_handle;
        internal static IntPtr class_ref {
            get {
                // FindClass with a ref argument looks the class up when java_class_handle is zero,
                // stores the result there, and returns the stored value on later calls. The Java
                // name uses slashes, not dots.
                return JNIEnv.FindClass ("com/calvolor/j2xx/FT_EEPROM_X_Series", ref java_class_handle);
            }
        }

        /// <summary>
        /// Gives the binding base class this type's Java class. Together with ThresholdType it
        /// marks where this binding sits in the hierarchy for an instance whose runtime type is a
        /// managed subclass.
        /// </summary>
        protected override IntPtr ThresholdClass {
            get { return class_ref; }
        }

        /// <summary>
        /// Reports the managed type paired with ThresholdClass. A managed subclass still reports
        /// FT_EEPROM_X_Series here, because this property is not overridden again in the shown
        /// code.
        /// </summary>
        protected override System.Type ThresholdType {
            get { return typeof (FT_EEPROM_X_Series); }
        }

        /// <summary>
        /// Wraps a Java reference that already exists instead of creating one. transfer tells the
        /// base class whether to take over that reference or leave its lifetime with the caller.
        /// </summary>
        protected FT_EEPROM_X_Series (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
        {
        }

        /// <summary>
        /// Caches the JNI method ID of the Java no-argument constructor. It is only used when the
        /// exact type being built is FT_EEPROM_X_Series.
        /// </summary>
        static IntPtr id_ctor;

        // Metadata.xml XPath constructor reference: path="/api/package[@name='com.calvolor.j2xx']/class[@name='FT_EEPROM_X_Series']/constructor[@name='FT_EEPROM_X_Series' and count(parameter)=0]"
        [Register (".ctor", "()V", "")]
        public FT_EEPROM_X_Series () : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
        {
            // Passing IntPtr.Zero to the base leaves Handle unset unless the base attached a Java
            // object on its own. In that case no second Java instance is created.
            if (Handle != IntPtr.Zero)
                return;

            try {
                // A managed subclass needs its own Java counterpart, so creation goes by the
                // runtime type instead of this class's constructor ID. Otherwise the Java object
                // would be a plain FT_EEPROM_X_Series with no link to the subclass.
                if (GetType () != typeof (FT_EEPROM_X_Series)) {
                    // StartCreateInstance returns a local reference to the new Java object.
                    // TransferLocalRef lets the base class take ownership of it, so Handle stays
                    // valid after this call returns.
                    SetHandle (JNIEnv.StartCreateInstance (GetType (), "()V"), JniHandleOwnership.TransferLocalRef);
                    // The Java constructor runs only after SetHandle has linked the object to this
                    // instance. That order lets calls made during Java construction find this
                    // managed object.
                    JNIEnv.FinishCreateInstance (Handle, "()V");
                    return;
                }
                // Resolves the constructor "()V", meaning no parameters and a void return, once
                // and keeps it in id_ctor. Later constructions reuse the cached ID.
                if (id_ctor == IntPtr.Zero)
                    id_ctor = JNIEnv.GetMethodID (class_ref, "<init>", "()V");
                // Uses the same two-step creation as the subclass path, but with the explicit
                // class and method ID. The reference is handed to SetHandle before the constructor
                // runs.
                SetHandle (JNIEnv.StartCreateInstance (class_ref, id_ctor), JniHandleOwnership.TransferLocalRef);
                JNIEnv.FinishCreateInstance (Handle, class_ref, id_ctor);
            } finally {
            }
        }

        /// <summary>
        /// Binds the Java nested class CBUS, whose binary name uses $ between the outer and inner
        /// class. Only construction and class identity are bound here, with no fields or methods.
        /// </summary>
        [Register ("com/calvolor/j2xx/FT_EEPROM_X_Series$CBUS", DoNotGenerateAcw=true)]
        public sealed class CBUS : Java.Lang.Object
        {
            /// <summary>
            /// This cache belongs to CBUS alone. Its name hides the outer class's
            /// java_class_handle, so inside CBUS, class_ref resolves the nested class and not
            /// FT_EEPROM_X_Series.
            /// </summary>
            internal static IntPtr java_class_handle;
            internal static IntPtr class_ref {
                get {
                    // The string must keep the $ form. Writing a dot or a slash before CBUS would
                    // name a different class, and the lookup would fail.
                    return JNIEnv.FindClass ("com/calvolor/j2xx/FT_EEPROM_X_Series$CBUS", ref java_class_handle);
                }
            }

            /// <summary>
            /// Reports the nested class rather than the outer one, so the base class treats CBUS as
            /// its own binding level.
            /// </summary>
            protected override IntPtr ThresholdClass {
                get { return class_ref; }
            }

            protected override System.Type ThresholdType {
                get { return typeof (FT_EEPROM_X_Series.CBUS); }
            }

            /// <summary>
            /// Is internal, unlike the outer class's protected wrapping constructor. Code outside
            /// this assembly can create a CBUS only through the no-argument constructor.
            /// </summary>
            internal CBUS (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
            {
            }

            /// <summary>
            /// Is the constructor ID for CBUS only. It is kept apart from the outer id_ctor because
            /// method IDs are tied to the class they were resolved from.
            /// </summary>
            static IntPtr id_ctor;

            // Metadata.xml XPath constructor reference: path="/api/package[@name='com.calvolor.j2xx']/class[@name='FT_EEPROM_X_Series.CBUS']/constructor[@name='FT_EEPROM_X_Series.CBUS' and count(parameter)=0]"
            [Register (".ctor", "()V", "")]
            public CBUS () : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
            {
                // Follows the same creation rules as the outer constructor: skip creation if a
                // Java object is already attached, otherwise create and link one.
                if (Handle != IntPtr.Zero)
                    return;

                try {
                    // CBUS is sealed, so in practice the runtime type equals CBUS and the
                    // class-and-ID path below is the one taken.
                    if (GetType () != typeof (FT_EEPROM_X_Series.CBUS)) {
                        SetHandle (JNIEnv.StartCreateInstance (GetType (), "()V"), JniHandleOwnership.TransferLocalRef);
                        JNIEnv.FinishCreateInstance (Handle, "()V");
                        return;
                    }
                    // Resolves "<init>" with signature "()V" on the CBUS class and reuses it for
                    // every later CBUS constructed.
                    if (id_ctor == IntPtr.Zero)
                        id_ctor = JNIEnv.GetMethodID (class_ref, "<init>", "()V");
                    SetHandle (JNIEnv.StartCreateInstance (class_ref, id_ctor), JniHandleOwnership.TransferLocalRef);
                    JNIEnv.FinishCreateInstance (Handle, class_ref, id_ctor);
                } finally {
                }
            }
        }

        /// <summary>
        /// Binds the Java nested class DRIVE_STRENGTH with the same structure as CBUS: its own
        /// class cache, thresholds and constructors, and no bound members.
        /// </summary>
        [Register ("com/calvolor/j2xx/FT_EEPROM_X_Series$DRIVE_STRENGTH", DoNotGenerateAcw=true)]
        public sealed class DRIVE_STRENGTH : Java.Lang.Object
        {
            /// <summary>
            /// Is the class cache for DRIVE_STRENGTH only, hiding the outer and CBUS slots of the
            /// same name within this type.
            /// </summary>
            internal static IntPtr java_class_handle;
            internal static IntPtr class_ref {
                get {
                    // Resolves the nested class by its $ binary name on first use and returns the
                    // cached reference afterwards.
                    return JNIEnv.FindClass ("com/calvolor/j2xx/FT_EEPROM_X_Series$DRIVE_STRENGTH", ref java_class_handle);
                }
            }

            protected override IntPtr ThresholdClass {
                get { return class_ref; }
            }

            /// <summary>
            /// Names DRIVE_STRENGTH as the managed type at this binding level, paired with its own
            /// class_ref.
            /// </summary>
            protected override System.Type ThresholdType {
                get { return typeof (FT_EEPROM_X_Series.DRIVE_STRENGTH); }
            }

            /// <summary>
            /// Wraps an existing Java DRIVE_STRENGTH reference. It is internal, like its
            /// counterpart in CBUS.
            /// </summary>
            internal DRIVE_STRENGTH (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
            {
            }

            static IntPtr id_ctor;

            // Metadata.xml XPath constructor reference: path="/api/package[@name='com.calvolor.j2xx']/class[@name='FT_EEPROM_X_Series.DRIVE_STRENGTH']/constructor[@name='FT_EEPROM_X_Series.DRIVE_STRENGTH' and count(parameter)=0]"
            [Register (".ctor", "()V", "")]
            public DRIVE_STRENGTH () : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
            {
                // If a Java object is already attached, the constructor returns at once and leaves
                // the existing Handle in place.
                if (Handle != IntPtr.Zero)
                    return;

                try {
                    // The subclass branch mirrors the outer constructor. Because the class is
                    // sealed, the exact-type path is what normally runs.
                    if (GetType () != typeof (FT_EEPROM_X_Series.DRIVE_STRENGTH)) {
                        SetHandle (JNIEnv.StartCreateInstance (GetType (), "()V"), JniHandleOwnership.TransferLocalRef);
                        JNIEnv.FinishCreateInstance (Handle, "()V");
                        return;
                    }
                    // Looks up the DRIVE_STRENGTH no-argument constructor once per process and
                    // stores it in this class's own id_ctor.
                    if (id_ctor == IntPtr.Zero)
                        id_ctor = JNIEnv.GetMethodID (class_ref, "<init>", "()V");
                    SetHandle (JNIEnv.StartCreateInstance (class_ref, id_ctor), JniHandleOwnership.TransferLocalRef);
                    // Runs the Java constructor on the object already linked by SetHandle. From
                    // then on, Handle refers to a fully constructed DRIVE_STRENGTH.
                    JNIEnv.FinishCreateInstance (Handle, class_ref, id_ctor);
                } finally {
                }
            }
        }
    }
}
