/*
 * Exposes a Java class of integer constants, and the constant groups nested inside it, to C# code
 * as Xamarin.Android binding wrappers. Every value is a C# const, so reading one compiles the
 * number into the caller and runs no Java code. Each wrapper type also carries the JNI plumbing
 * needed to create or wrap a Java instance: a class reference found on first use, a cached
 * constructor method ID, ThresholdClass and ThresholdType overrides, and a create-then-construct
 * sequence. The nested types' public constructors take an FT_4222_Defines because their Java
 * constructors receive the enclosing object, so an outer instance must exist before a nested one
 * can be built.
 */
using System;
using Android.Runtime;

namespace Com.Calvolor.J2xx.Ft4222 {

	// Metadata.xml XPath class reference: path="/api/package[@name='com.calvolor.j2xx.ft4222']/class[@name='FT_4222_Defines']"
	[Register ("com/calvolor/j2xx/ft4222/FT_4222_Defines", DoNotGenerateAcw=true)]
	public class FT_4222_Defines : global::Java.Lang.Object {

		/// <summary>
		/// JNI method ID of the Java no-argument constructor. It is static, so all instances share
		/// it; it stays zero until the first direct construction of exactly FT_4222_Defines looks
		/// it up, and the subclass path never reads it. Among the constants declared below, each
		/// ChiptopDebugSet code pairs with the DebugReqRead code for the same register kind by
		/// value: ChiptopReg 1, UsbReg 2, OtpReg 3, Sfr 4. DebugReqChipStatus (0),
		/// DebugReqReadOtpData (5) and ChiptopDebugRequest (255) have no such partner.
		/// </summary>
		static IntPtr id_ctor;
		/// <summary>
		/// Storage that JNIEnv.FindClass fills with the Java class reference on first use. After
		/// that, reads of class_ref return the stored reference instead of searching for the class
		/// again. The nested types each declare their own field with this name, so each caches its
		/// own class.
		/// </summary>
		internal static IntPtr java_class_handle;
		/// <summary>
		/// Reference to the Java class this wrapper is bound to, named in JNI form with '/' between
		/// package parts. The string and the Register attribute on the class must name the same
		/// Java class, or the constructor ID looked up below would belong to a different class than
		/// the one the wrapper claims to be.
		/// </summary>
		internal static IntPtr class_ref {
			get {
				// The field is passed by ref so FindClass can store the result there and return
				// it; only the first call, when the field is still zero, performs a lookup.
				return JNIEnv.FindClass ("com/calvolor/j2xx/ft4222/FT_4222_Defines", ref java_class_handle);
			}
		}

		/// <summary>
		/// The Java.Lang.Object base reads this and ThresholdType to tell an instance of exactly
		/// this binding type from a managed subclass. It returns the declared class, not the
		/// runtime Java class of the object.
		/// </summary>
		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		/// <summary>
		/// Managed counterpart of ThresholdClass. When GetType() differs from this value, the
		/// object is a managed subclass, which has its own generated Java class.
		/// </summary>
		protected override global::System.Type ThresholdType {
			get { return typeof (FT_4222_Defines); }
		}

		/// <summary>
		/// Used by the runtime to wrap a Java object that already exists, for example one returned
		/// from a Java call. No Java object is created here. The transfer value tells the base
		/// whether the wrapper takes over the passed reference or leaves the caller's reference
		/// alone.
		/// </summary>
		protected FT_4222_Defines (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

		// Metadata.xml XPath constructor reference: path="/api/package[@name='com.calvolor.j2xx.ft4222']/class[@name='FT_4222_Defines']/constructor[@name='FT_4222_Defines' and count(parameter)=0]"
		[Register (".ctor", "()V", "")]
		public FT_4222_Defines ()
			: base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// The base call passes IntPtr.Zero, so Handle is normally still zero here. It is
			// already set only when the runtime bound a Java object before this body ran, and
			// creating another would leave one wrapper with two Java objects.
			if (Handle != IntPtr.Zero)
				return;

			// A managed subclass gets its own Java class, so the class_ref and id_ctor of this
			// type do not fit it. Creation then goes by runtime type with the "()V" signature, and
			// the cached method ID is neither read nor filled.
			if (GetType () != typeof (FT_4222_Defines)) {
				// StartCreateInstance allocates the Java object, and SetHandle binds it to this
				// wrapper before any Java constructor code runs, so Java calls made during
				// construction can already reach this managed peer. TransferLocalRef lets the
				// wrapper take over the local reference, so the object outlives the current JNI
				// frame.
				SetHandle (
						global::Android.Runtime.JNIEnv.StartCreateInstance (GetType (), "()V"),
						JniHandleOwnership.TransferLocalRef);
				// Runs the no-argument Java constructor on the object that was just allocated. The
				// return keeps the exact-type code below from creating a second object.
				global::Android.Runtime.JNIEnv.FinishCreateInstance (Handle, "()V");
				return;
			}

			// "<init>" with signature "()V" is the JNI name of the no-argument constructor. The ID
			// is looked up once and then reused by every later construction of this exact type.
			if (id_ctor == IntPtr.Zero)
				id_ctor = JNIEnv.GetMethodID (class_ref, "<init>", "()V");
			// Same allocate-then-bind step as the subclass path, but with this class's own
			// reference and cached constructor ID, so no type lookup by name is needed.
			SetHandle (
					global::Android.Runtime.JNIEnv.StartCreateInstance (class_ref, id_ctor),
					JniHandleOwnership.TransferLocalRef);
			// Completes construction. After this call Handle refers to a fully constructed Java
			// object owned by this wrapper.
			JNIEnv.FinishCreateInstance (Handle, class_ref, id_ctor);
		}

		// Metadata.xml XPath field reference: path="/api/package[@name='com.calvolor.j2xx.ft4222']/class[@name='FT_4222_Defines']/field[@name='CHIPTOP_DEBUG_REQUEST']"
		[Register ("CHIPTOP_DEBUG_REQUEST")]
		public const int ChiptopDebugRequest = 255;
		// Metadata.xml XPath field reference: path="/api/package[@name='com.calvolor.j2xx.ft4222']/class[@name='FT_4222_Defines']/field[@name='CHIPTOP_DEBUG_SET_CHIPTOP_REG']"
		[Register ("CHIPTOP_DEBUG_SET_CHIPTOP_REG")]
		public const int ChiptopDebugSetChiptopReg = 1;
		// Metadata.xml XPath field reference: path="/api/package[@name='com.calvolor.j2xx.ft4222']/class[@name='FT_4222_Defines']/field[@name='CHIPTOP_DEBUG_SET_OTP_REG']"
		[Register ("CHIPTOP_DEBUG_SET_OTP_REG")]
		public const int ChiptopDebugSetOtpReg = 3;
		// Metadata.xml XPath field reference: path="/api/package[@name='com.calvolor.j2xx.ft4222']/class[@name='FT_4222_Defines']/field[@name='CHIPTOP_DEBUG_SET_SFR']"
		[Register ("CHIPTOP_DEBUG_SET_SFR")]
		public const int ChiptopDebugSetSfr = 4;
		// Metadata.xml XPath field reference: path="/api/package[@name='com.calvolor.j2xx.ft4222']/class[@name='FT_4222_Defines']/field[@name='CHIPTOP_DEBUG_SET_USB_REG']"
		[Register ("CHIPTOP_DEBUG_SET_USB_REG")]
		public const int ChiptopDebugSetUsbReg = 2;
		// Metadata.xml XPath field reference: path="/api/package[@name='com.calvolor.j2xx.ft4222']/class[@name='FT_4222_Defines']/field[@name='DEBUG_REQ_CHIP_STATUS']"
		[Register ("DEBUG_REQ_CHIP_STATUS")]
		public const int DebugReqChipStatus = 0;
		// Metadata.xml XPath field reference: path="/api/package[@name='com.calvolor.j2xx.ft4222']/class[@name='FT_4222_Defines']/field[@name='DEBUG_REQ_READ_CHIPTOP_REG']"
		[Register ("DEBUG_REQ_READ_CHIPTOP_REG")]
		public const int DebugReqReadChiptopReg = 1;
		// Metadata.xml XPath field reference: path="/api/package[@name='com.calvolor.j2xx.ft4222']/class[@name='FT_4222_Defines']/field[@name='DEBUG_REQ_READ_OTP_DATA']"
		[Register ("DEBUG_REQ_READ_OTP_DATA")]
		public const int DebugReqReadOtpData = 5;
		// Metadata.xml XPath field reference: path="/api/package[@name='com.calvolor.j2xx.ft4222']/class[@name='FT_4222_Defines']/field[@name='DEBUG_REQ_READ_OTP_REG']"
		[Register ("DEBUG_REQ_READ_OTP_REG")]
		public const int DebugReqReadOtpReg = 3;
		// Metadata.xml XPath field reference: path="/api/package[@name='com.calvolor.j2xx.ft4222']/class[@name='FT_4222_Defines']/field[@name='DEBUG_REQ_READ_SFR']"
		[Register ("DEBUG_REQ_READ_SFR")]
		public const int DebugReqReadSfr = 4;
		// Metadata.xml XPath field reference: path="/api/package[@name='com.calvolor.j2xx.ft4222']/class[@name='FT_4222_Defines']/field[@name='DEBUG_REQ_READ_USB_REG']"
		[Register ("DEBUG_REQ_READ_USB_REG")]
		public const int DebugReqReadUsbReg = 2;

		// Metadata.xml XPath class reference: path="/api/package[@name='com.calvolor.j2xx.ft4222']/class[@name='FT_4222_Defines$CHIPTOP_CMD']"
		[Register ("com/calvolor/j2xx/ft4222/FT_4222_Defines$CHIPTOP_CMD", DoNotGenerateAcw=true)]
		public class CHIPTOP_CMD : global::Java.Lang.Object {
			// Metadata.xml XPath field reference: path="/api/package[@name='com.calvolor.j2xx.ft4222']/class[@name='FT_4222_Defines$CHIPTOP_CMD']/field[@name='CHIPTOP_DISABLE_BCD_DECTION']"
			[Register ("CHIPTOP_DISABLE_BCD_DECTION")]
			public const int ChiptopDisableBcdDection = 8;
			// Metadata.xml XPath field reference: path="/api/package[@name='com.calvolor.j2xx.ft4222']/class[@name='FT_4222_Defines$CHIPTOP_CMD']/field[@name='CHIPTOP_ENABLE_REMOTE_WAKE_UP']"
			[Register ("CHIPTOP_ENABLE_REMOTE_WAKE_UP")]
			public const int ChiptopEnableRemoteWakeUp = 6;
			// Metadata.xml XPath field reference: path="/api/package[@name='com.calvolor.j2xx.ft4222']/class[@name='FT_4222_Defines$CHIPTOP_CMD']/field[@name='CHIPTOP_ENABLE_SUSPEND_OUT']"
			[Register ("CHIPTOP_ENABLE_SUSPEND_OUT")]
			public const int ChiptopEnableSuspendOut = 7;
			// Metadata.xml XPath field reference: path="/api/package[@name='com.calvolor.j2xx.ft4222']/class[@name='FT_4222_Defines$CHIPTOP_CMD']/field[@name='CHIPTOP_GET_CHIPTOP_REG']"
			[Register ("CHIPTOP_GET_CHIPTOP_REG")]
			public const int ChiptopGetChiptopReg = 177;
			// Metadata.xml XPath field reference: path="/api/package[@name='com.calvolor.j2xx.ft4222']/class[@name='FT_4222_Defines$CHIPTOP_CMD']/field[@name='CHIPTOP_GET_CLK']"
			[Register ("CHIPTOP_GET_CLK")]
			public const int ChiptopGetClk = 4;
			// Metadata.xml XPath field reference: path="/api/package[@name='com.calvolor.j2xx.ft4222']/class[@name='FT_4222_Defines$CHIPTOP_CMD']/field[@name='CHIPTOP_GET_DESC_STRING']"
			[Register ("CHIPTOP_GET_DESC_STRING")]
			public const int ChiptopGetDescString = 176;
			// Metadata.xml XPath field reference: path="/api/package[@name='com.calvolor.j2xx.ft4222']/class[@name='FT_4222_Defines$CHIPTOP_CMD']/field[@name='CHIPTOP_GET_MODE']"
			[Register ("CHIPTOP_GET_MODE")]
			public const int ChiptopGetMode = 3;
			// Metadata.xml XPath field reference: path="/api/package[@name='com.calvolor.j2xx.ft4222']/class[@name='FT_4222_Defines$CHIPTOP_CMD']/field[@name='CHIPTOP_GET_OTP_REG']"
			[Register ("CHIPTOP_GET_OTP_REG")]
			public const int ChiptopGetOtpReg = 179;
			// Metadata.xml XPath field reference: path="/api/package[@name='com.calvolor.j2xx.ft4222']/class[@name='FT_4222_Defines$CHIPTOP_CMD']/field[@name='CHIPTOP_GET_OTP_TEST_BYTE']"
			[Register ("CHIPTOP_GET_OTP_TEST_BYTE")]
			public const int ChiptopGetOtpTestByte = 192;
			// Metadata.xml XPath field reference: path="/api/package[@name='com.calvolor.j2xx.ft4222']/class[@name='FT_4222_Defines$CHIPTOP_CMD']/field[@name='CHIPTOP_GET_SFR']"
			[Register ("CHIPTOP_GET_SFR")]
			public const int ChiptopGetSfr = 180;
			// Metadata.xml XPath field reference: path="/api/package[@name='com.calvolor.j2xx.ft4222']/class[@name='FT_4222_Defines$CHIPTOP_CMD']/field[@name='CHIPTOP_GET_STATUS']"
			[Register ("CHIPTOP_GET_STATUS")]
			public const int ChiptopGetStatus = 1;
			// Metadata.xml XPath field reference: path="/api/package[@name='com.calvolor.j2xx.ft4222']/class[@name='FT_4222_Defines$CHIPTOP_CMD']/field[@name='CHIPTOP_GET_USB_REG']"
			[Register ("CHIPTOP_GET_USB_REG")]
			public const int ChiptopGetUsbReg = 178;
			// Metadata.xml XPath field reference: path="/api/package[@name='com.calvolor.j2xx.ft4222']/class[@name='FT_4222_Defines$CHIPTOP_CMD']/field[@name='CHIPTOP_GET_USER_DATA_STATUS']"
			[Register ("CHIPTOP_GET_USER_DATA_STATUS")]
			public const int ChiptopGetUserDataStatus = 2;
			// Metadata.xml XPath field reference: path="/api/package[@name='com.calvolor.j2xx.ft4222']/class[@name='FT_4222_Defines$CHIPTOP_CMD']/field[@name='CHIPTOP_GET_VERSION']"
			[Register ("CHIPTOP_GET_VERSION")]
			public const int ChiptopGetVersion = 0;
			// Metadata.xml XPath field reference: path="/api/package[@name='com.calvolor.j2xx.ft4222']/class[@name='FT_4222_Defines$CHIPTOP_CMD']/field[@name='CHIPTOP_RESET']"
			[Register ("CHIPTOP_RESET")]
			public const int ChiptopReset = 128;
			// Metadata.xml XPath field reference: path="/api/package[@name='com.calvolor.j2xx.ft4222']/class[@name='FT_4222_Defines$CHIPTOP_CMD']/field[@name='CHIPTOP_SELECT_FUNCTION']"
			[Register ("CHIPTOP_SELECT_FUNCTION")]
			public const int ChiptopSelectFunction = 5;
			// Metadata.xml XPath field reference: path="/api/package[@name='com.calvolor.j2xx.ft4222']/class[@name='FT_4222_Defines$CHIPTOP_CMD']/field[@name='CHIPTOP_SET_BCD_DECTION_POLARITY']"
			[Register ("CHIPTOP_SET_BCD_DECTION_POLARITY")]
			public const int ChiptopSetBcdDectionPolarity = 9;
			// Metadata.xml XPath field reference: path="/api/package[@name='com.calvolor.j2xx.ft4222']/class[@name='FT_4222_Defines$CHIPTOP_CMD']/field[@name='CHIPTOP_SET_CLK']"
			[Register ("CHIPTOP_SET_CLK")]
			public const int ChiptopSetClk = 4;
			// Metadata.xml XPath field reference: path="/api/package[@name='com.calvolor.j2xx.ft4222']/class[@name='FT_4222_Defines$CHIPTOP_CMD']/field[@name='CHIPTOP_SET_CLK30K_TRIM_REG']"
			[Register ("CHIPTOP_SET_CLK30K_TRIM_REG")]
			public const int ChiptopSetClk30kTrimReg = 166;
			// Metadata.xml XPath field reference: path="/api/package[@name='com.calvolor.j2xx.ft4222']/class[@name='FT_4222_Defines$CHIPTOP_CMD']/field[@name='CHIPTOP_SET_DS_CTL0_REG']"
			[Register ("CHIPTOP_SET_DS_CTL0_REG")]
			public const int ChiptopSetDsCtl0Reg = 160;
			// Metadata.xml XPath field reference: path="/api/package[@name='com.calvolor.j2xx.ft4222']/class[@name='FT_4222_Defines$CHIPTOP_CMD']/field[@name='CHIPTOP_SET_DS_CTL1_REG']"
			[Register ("CHIPTOP_SET_DS_CTL1_REG")]
			public const int ChiptopSetDsCtl1Reg = 161;
			// Metadata.xml XPath field reference: path="/api/package[@name='com.calvolor.j2xx.ft4222']/class[@name='FT_4222_Defines$CHIPTOP_CMD']/field[@name='CHIPTOP_SET_DS_CTL2_REG']"
			[Register ("CHIPTOP_SET_DS_CTL2_REG")]
			public const int ChiptopSetDsCtl2Reg = 162;
			// Metadata.xml XPath field reference: path="/api/package[@name='com.calvolor.j2xx.ft4222']/class[@name='FT_4222_Defines$CHIPTOP_CMD']/field[@name='CHIPTOP_SET_INTERRUPT_LEVEL']"
			[Register ("CHIPTOP_SET_INTERRUPT_LEVEL")]
			public const int ChiptopSetInterruptLevel = 16;
			// Metadata.xml XPath field reference: path="/api/package[@name='com.calvolor.j2xx.ft4222']/class[@name='FT_4222_Defines$CHIPTOP_CMD']/field[@name='CHIPTOP_SET_OSC_TRIM0_REG']"
			[Register ("CHIPTOP_SET_OSC_TRIM0_REG")]
			public const int ChiptopSetOscTrim0Reg = 167;
			// Metadata.xml XPath field reference: path="/api/package[@name='com.calvolor.j2xx.ft4222']/class[@name='FT_4222_Defines$CHIPTOP_CMD']/field[@name='CHIPTOP_SET_OSC_TRIM1_REG']"
			[Register ("CHIPTOP_SET_OSC_TRIM1_REG")]
			public const int ChiptopSetOscTrim1Reg = 168;
			// Metadata.xml XPath field reference: path="/api/package[@name='com.calvolor.j2xx.ft4222']/class[@name='FT_4222_Defines$CHIPTOP_CMD']/field[@name='CHIPTOP_SET_PHY_ODT_REG']"
			[Register ("CHIPTOP_SET_PHY_ODT_REG")]
			public const int ChiptopSetPhyOdtReg = 170;
			// Metadata.xml XPath field reference: path="/api/package[@name='com.calvolor.j2xx.ft4222']/class[@name='FT_4222_Defines$CHIPTOP_CMD']/field[@name='CHIPTOP_SET_PHY_TXCTL_REG']"
			[Register ("CHIPTOP_SET_PHY_TXCTL_REG")]
			public const int ChiptopSetPhyTxctlReg = 169;
			// Metadata.xml XPath field reference: path="/api/package[@name='com.calvolor.j2xx.ft4222']/class[@name='FT_4222_Defines$CHIPTOP_CMD']/field[@name='CHIPTOP_SET_REG_TRIM_REG']"
			[Register ("CHIPTOP_SET_REG_TRIM_REG")]
			public const int ChiptopSetRegTrimReg = 165;
			// Metadata.xml XPath field reference: path="/api/package[@name='com.calvolor.j2xx.ft4222']/class[@name='FT_4222_Defines$CHIPTOP_CMD']/field[@name='CHIPTOP_SET_SR_CTL0_REG']"
			[Register ("CHIPTOP_SET_SR_CTL0_REG")]
			public const int ChiptopSetSrCtl0Reg = 163;
			// Metadata.xml XPath field reference: path="/api/package[@name='com.calvolor.j2xx.ft4222']/class[@name='FT_4222_Defines$CHIPTOP_CMD']/field[@name='CHIPTOP_SET_SR_CTL1_REG']"
			[Register ("CHIPTOP_SET_SR_CTL1_REG")]
			public const int ChiptopSetSrCtl1Reg = 164;
			// Metadata.xml XPath field reference: path="/api/package[@name='com.calvolor.j2xx.ft4222']/class[@name='FT_4222_Defines$CHIPTOP_CMD']/field[@name='CHIPTOP_WRITE_OTP_TEST_BYTE']"
			[Register ("CHIPTOP_WRITE_OTP_TEST_BYTE")]
			public const int ChiptopWriteOtpTestByte = 192;

			/// <summary>
			/// Cached ID of the one-argument constructor whose parameter is the outer class. Each
			/// nested type has its own static copy, so a lookup for one nested type does not fill
			/// another's. In the constants above, ChiptopGetClk and ChiptopSetClk share the value
			/// 4, and ChiptopGetOtpTestByte and ChiptopWriteOtpTestByte share 192, so one C# switch
			/// cannot list both names of a pair as separate case labels. The set-register codes run
			/// without gaps from 160 (DsCtl0) to 170 (PhyOdt), and the get-register codes from 176
			/// to 180.
			/// </summary>
			static IntPtr id_ctor_Lcom_calvolor_j2xx_ft4222_FT_4222_Defines_;
			/// <summary>
			/// Class reference cache for this nested type only. It is separate from the outer
			/// class's field of the same name and is filled the first time class_ref is read.
			/// </summary>
			internal static IntPtr java_class_handle;
			/// <summary>
			/// Resolves the nested Java class. The JNI name joins the outer and inner class with
			/// '$', the binary name Java uses for nested classes.
			/// </summary>
			internal static IntPtr class_ref {
				get {
					return JNIEnv.FindClass ("com/calvolor/j2xx/ft4222/FT_4222_Defines$CHIPTOP_CMD", ref java_class_handle);
				}
			}

			/// <summary>
			/// Reports the nested class as the threshold, so the base compares against this type
			/// and not against FT_4222_Defines.
			/// </summary>
			protected override IntPtr ThresholdClass {
				get { return class_ref; }
			}

			/// <summary>
			/// Compared with GetType() to detect managed subclasses of this nested type.
			/// </summary>
			protected override global::System.Type ThresholdType {
				get { return typeof (CHIPTOP_CMD); }
			}

			// Metadata.xml XPath constructor reference: path="/api/package[@name='com.calvolor.j2xx.ft4222']/class[@name='FT_4222_Defines$CHIPTOP_CMD']/constructor[@name='FT_4222_Defines.CHIPTOP_CMD' and count(parameter)=1 and parameter[1][@type='com.calvolor.j2xx.ft4222.FT_4222_Defines']]"
			[Register (".ctor", "(Lcom/calvolor/j2xx/ft4222/FT_4222_Defines;)V", "")]
			public unsafe CHIPTOP_CMD (global::Com.Calvolor.J2xx.Ft4222.FT_4222_Defines __self)
				: base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
			{
				// Constructing this wrapper creates a Java instance of the nested class. Java
				// passes the enclosing object to a non-static inner class as a constructor
				// argument, which is why the signature is
				// (Lcom/calvolor/j2xx/ft4222/FT_4222_Defines;)V and __self is required. As in
				// FT_4222_Defines, the method returns early when a Java object is already bound.
				if (Handle != IntPtr.Zero)
					return;

				// A one-element JNI argument array on the stack. It lives only until the method
				// returns, which is enough because both the allocation call and the constructor
				// call below use it before returning. Pointer use is why the constructor is marked
				// unsafe.
				JValue* __args = stackalloc JValue [1];
				// Puts the enclosing object into the argument slot. This is the argument that the
				// Java constructor signature requires.
				__args [0] = new JValue (__self);
				// Subclass path: the runtime type, not this binding type, decides which Java class
				// is instantiated, so the cached method ID below is not used.
				if (GetType () != typeof (CHIPTOP_CMD)) {
					// The signature is built at run time as "(L" + JNI name of
					// GetType().DeclaringType + ";)V". For example, a JNI name of
					// com/calvolor/j2xx/ft4222/FT_4222_Defines gives
					// "(Lcom/calvolor/j2xx/ft4222/FT_4222_Defines;)V", the same string used on the
					// exact-type path.
					SetHandle (
							global::Android.Runtime.JNIEnv.StartCreateInstance (GetType (), "(L" + JNIEnv.GetJniName (GetType ().DeclaringType) + ";)V", __args),
							JniHandleOwnership.TransferLocalRef);
					// Rebuilds the same signature string and runs the matching constructor with
					// the outer-object argument on the object bound just above.
					global::Android.Runtime.JNIEnv.FinishCreateInstance (Handle, "(L" + JNIEnv.GetJniName (GetType ().DeclaringType) + ";)V", __args);
					// Stops here so the exact-type path does not allocate a second Java object.
					return;
				}

				// Looks up the one-argument constructor once per process; later constructions of
				// this exact type reuse the stored ID.
				if (id_ctor_Lcom_calvolor_j2xx_ft4222_FT_4222_Defines_ == IntPtr.Zero)
					id_ctor_Lcom_calvolor_j2xx_ft4222_FT_4222_Defines_ = JNIEnv.GetMethodID (class_ref, "<init>", "(Lcom/calvolor/j2xx/ft4222/FT_4222_Defines;)V");
				// Allocates the nested-class instance and binds it to this wrapper before the Java
				// constructor runs, again taking over the local reference.
				SetHandle (
						global::Android.Runtime.JNIEnv.StartCreateInstance (class_ref, id_ctor_Lcom_calvolor_j2xx_ft4222_FT_4222_Defines_, __args),
						JniHandleOwnership.TransferLocalRef);
				// Runs the Java constructor with the enclosing object as its only argument,
				// completing the instance.
				JNIEnv.FinishCreateInstance (Handle, class_ref, id_ctor_Lcom_calvolor_j2xx_ft4222_FT_4222_Defines_, __args);
			}

			/// <summary>
			/// Wraps an existing Java CHIPTOP_CMD reference without calling any Java constructor,
			/// so no enclosing object is needed on this path.
			/// </summary>
			protected CHIPTOP_CMD (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}
		}

		// Metadata.xml XPath class reference: path="/api/package[@name='com.calvolor.j2xx.ft4222']/class[@name='FT_4222_Defines$FT4222_ClockRate']"
		[Register ("com/calvolor/j2xx/ft4222/FT_4222_Defines$FT4222_ClockRate", DoNotGenerateAcw=true)]
		public class FT4222_ClockRate : global::Java.Lang.Object {
			// Metadata.xml XPath field reference: path="/api/package[@name='com.calvolor.j2xx.ft4222']/class[@name='FT_4222_Defines$FT4222_ClockRate']/field[@name='SYS_CLK_24']"
			[Register ("SYS_CLK_24")]
			public const int SysClk24 = 1;
			// Metadata.xml XPath field reference: path="/api/package[@name='com.calvolor.j2xx.ft4222']/class[@name='FT_4222_Defines$FT4222_ClockRate']/field[@name='SYS_CLK_48']"
			[Register ("SYS_CLK_48")]
			public const int SysClk48 = 2;
			// Metadata.xml XPath field reference: path="/api/package[@name='com.calvolor.j2xx.ft4222']/class[@name='FT_4222_Defines$FT4222_ClockRate']/field[@name='SYS_CLK_60']"
			[Register ("SYS_CLK_60")]
			public const int SysClk60 = 0;
			// Metadata.xml XPath field reference: path="/api/package[@name='com.calvolor.j2xx.ft4222']/class[@name='FT_4222_Defines$FT4222_ClockRate']/field[@name='SYS_CLK_80']"
			[Register ("SYS_CLK_80")]
			public const int SysClk80 = 3;

			/// <summary>
			/// Constructor ID cache for FT4222_ClockRate. The clock constants above do not follow
			/// the numeric order of their names: SysClk60 is 0, SysClk24 is 1, SysClk48 is 2 and
			/// SysClk80 is 3. A zero-initialized int therefore already equals SysClk60.
			/// </summary>
			static IntPtr id_ctor_Lcom_calvolor_j2xx_ft4222_FT_4222_Defines_;
			/// <summary>
			/// Holds the FT4222_ClockRate class reference once class_ref has been read.
			/// </summary>
			internal static IntPtr java_class_handle;
			/// <summary>
			/// Resolves FT_4222_Defines$FT4222_ClockRate by its JNI binary name.
			/// </summary>
			internal static IntPtr class_ref {
				get {
					return JNIEnv.FindClass ("com/calvolor/j2xx/ft4222/FT_4222_Defines$FT4222_ClockRate", ref java_class_handle);
				}
			}

			/// <summary>
			/// Threshold class for FT4222_ClockRate wrappers.
			/// </summary>
			protected override IntPtr ThresholdClass {
				get { return class_ref; }
			}

			/// <summary>
			/// Managed threshold type; a different GetType() means a managed subclass.
			/// </summary>
			protected override global::System.Type ThresholdType {
				get { return typeof (FT4222_ClockRate); }
			}

			// Metadata.xml XPath constructor reference: path="/api/package[@name='com.calvolor.j2xx.ft4222']/class[@name='FT_4222_Defines$FT4222_ClockRate']/constructor[@name='FT_4222_Defines.FT4222_ClockRate' and count(parameter)=1 and parameter[1][@type='com.calvolor.j2xx.ft4222.FT_4222_Defines']]"
			[Register (".ctor", "(Lcom/calvolor/j2xx/ft4222/FT_4222_Defines;)V", "")]
			public unsafe FT4222_ClockRate (global::Com.Calvolor.J2xx.Ft4222.FT_4222_Defines __self)
				: base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
			{
				// Returns at once if a Java object was bound before this body ran, so no second
				// object is created.
				if (Handle != IntPtr.Zero)
					return;

				// Stack-allocated argument block for the single constructor parameter; valid only
				// during this call.
				JValue* __args = stackalloc JValue [1];
				// The enclosing FT_4222_Defines goes into the only argument slot.
				__args [0] = new JValue (__self);
				// Managed subclasses are created through their own Java class, found from the
				// runtime type.
				if (GetType () != typeof (FT4222_ClockRate)) {
					// Signature derived from the runtime type's declaring type; the object is
					// allocated and bound before construction.
					SetHandle (
							global::Android.Runtime.JNIEnv.StartCreateInstance (GetType (), "(L" + JNIEnv.GetJniName (GetType ().DeclaringType) + ";)V", __args),
							JniHandleOwnership.TransferLocalRef);
					// Invokes the constructor named by that derived signature with the
					// outer-object argument.
					global::Android.Runtime.JNIEnv.FinishCreateInstance (Handle, "(L" + JNIEnv.GetJniName (GetType ().DeclaringType) + ";)V", __args);
					// Prevents the exact-type allocation below from also running.
					return;
				}

				// The constructor ID is fetched only while the static field is still zero.
				if (id_ctor_Lcom_calvolor_j2xx_ft4222_FT_4222_Defines_ == IntPtr.Zero)
					id_ctor_Lcom_calvolor_j2xx_ft4222_FT_4222_Defines_ = JNIEnv.GetMethodID (class_ref, "<init>", "(Lcom/calvolor/j2xx/ft4222/FT_4222_Defines;)V");
				// Allocates the FT4222_ClockRate object and attaches it to this wrapper ahead of
				// its constructor.
				SetHandle (
						global::Android.Runtime.JNIEnv.StartCreateInstance (class_ref, id_ctor_Lcom_calvolor_j2xx_ft4222_FT_4222_Defines_, __args),
						JniHandleOwnership.TransferLocalRef);
				// Finishes construction with the cached ID and the enclosing object.
				JNIEnv.FinishCreateInstance (Handle, class_ref, id_ctor_Lcom_calvolor_j2xx_ft4222_FT_4222_Defines_, __args);
			}

			/// <summary>
			/// Rewraps an existing Java FT4222_ClockRate reference; no Java constructor runs.
			/// </summary>
			protected FT4222_ClockRate (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}
		}

		// Metadata.xml XPath class reference: path="/api/package[@name='com.calvolor.j2xx.ft4222']/class[@name='FT_4222_Defines$FT4222_FUNCTION']"
		[Register ("com/calvolor/j2xx/ft4222/FT_4222_Defines$FT4222_FUNCTION", DoNotGenerateAcw=true)]
		public class FT4222_FUNCTION : global::Java.Lang.Object {
			// Metadata.xml XPath field reference: path="/api/package[@name='com.calvolor.j2xx.ft4222']/class[@name='FT_4222_Defines$FT4222_FUNCTION']/field[@name='FT4222_I2C_MASTER']"
			[Register ("FT4222_I2C_MASTER")]
			public const int Ft4222I2cMaster = 1;
			// Metadata.xml XPath field reference: path="/api/package[@name='com.calvolor.j2xx.ft4222']/class[@name='FT_4222_Defines$FT4222_FUNCTION']/field[@name='FT4222_I2C_SLAVE']"
			[Register ("FT4222_I2C_SLAVE")]
			public const int Ft4222I2cSlave = 2;
			// Metadata.xml XPath field reference: path="/api/package[@name='com.calvolor.j2xx.ft4222']/class[@name='FT_4222_Defines$FT4222_FUNCTION']/field[@name='FT4222_SPI_MASTER']"
			[Register ("FT4222_SPI_MASTER")]
			public const int Ft4222SpiMaster = 3;
			// Metadata.xml XPath field reference: path="/api/package[@name='com.calvolor.j2xx.ft4222']/class[@name='FT_4222_Defines$FT4222_FUNCTION']/field[@name='FT4222_SPI_SLAVE']"
			[Register ("FT4222_SPI_SLAVE")]
			public const int Ft4222SpiSlave = 4;

			/// <summary>
			/// Constructor ID cache for FT4222_FUNCTION. Its four constants run from 1 (I2C master)
			/// to 4 (SPI slave) with no 0, so a zero-initialized int matches none of them, and each
			/// value is distinct, so all four can be switch labels.
			/// </summary>
			static IntPtr id_ctor_Lcom_calvolor_j2xx_ft4222_FT_4222_Defines_;
			/// <summary>
			/// Receives the FT4222_FUNCTION class reference from FindClass on first use.
			/// </summary>
			internal static IntPtr java_class_handle;
			/// <summary>
			/// JNI lookup of FT_4222_Defines$FT4222_FUNCTION, cached through the ref field.
			/// </summary>
			internal static IntPtr class_ref {
				get {
					return JNIEnv.FindClass ("com/calvolor/j2xx/ft4222/FT_4222_Defines$FT4222_FUNCTION", ref java_class_handle);
				}
			}

			/// <summary>
			/// Tells the base that FT4222_FUNCTION is the bound class.
			/// </summary>
			protected override IntPtr ThresholdClass {
				get { return class_ref; }
			}

			/// <summary>
			/// Type compared with GetType() to spot managed subclasses.
			/// </summary>
			protected override global::System.Type ThresholdType {
				get { return typeof (FT4222_FUNCTION); }
			}

			// Metadata.xml XPath constructor reference: path="/api/package[@name='com.calvolor.j2xx.ft4222']/class[@name='FT_4222_Defines$FT4222_FUNCTION']/constructor[@name='FT_4222_Defines.FT4222_FUNCTION' and count(parameter)=1 and parameter[1][@type='com.calvolor.j2xx.ft4222.FT_4222_Defines']]"
			[Register (".ctor", "(Lcom/calvolor/j2xx/ft4222/FT_4222_Defines;)V", "")]
			public unsafe FT4222_FUNCTION (global::Com.Calvolor.J2xx.Ft4222.FT_4222_Defines __self)
				: base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
			{
				// A handle already bound means the Java side exists; the constructor then does
				// nothing more.
				if (Handle != IntPtr.Zero)
					return;

				// Holds the one JNI argument; released automatically when the constructor returns.
				JValue* __args = stackalloc JValue [1];
				// Stores the outer instance as the constructor's sole argument.
				__args [0] = new JValue (__self);
				// For a managed subclass, the Java class comes from the runtime type instead of
				// class_ref.
				if (GetType () != typeof (FT4222_FUNCTION)) {
					// Builds the one-parameter signature from the declaring type's JNI name and
					// allocates and binds the object.
					SetHandle (
							global::Android.Runtime.JNIEnv.StartCreateInstance (GetType (), "(L" + JNIEnv.GetJniName (GetType ().DeclaringType) + ";)V", __args),
							JniHandleOwnership.TransferLocalRef);
					// Calls that constructor with the stored outer-object argument.
					global::Android.Runtime.JNIEnv.FinishCreateInstance (Handle, "(L" + JNIEnv.GetJniName (GetType ().DeclaringType) + ";)V", __args);
					// Exits so only one Java object is created for this wrapper.
					return;
				}

				// One-time lookup of the constructor ID for FT4222_FUNCTION.
				if (id_ctor_Lcom_calvolor_j2xx_ft4222_FT_4222_Defines_ == IntPtr.Zero)
					id_ctor_Lcom_calvolor_j2xx_ft4222_FT_4222_Defines_ = JNIEnv.GetMethodID (class_ref, "<init>", "(Lcom/calvolor/j2xx/ft4222/FT_4222_Defines;)V");
				// Allocation and binding for the exact type, using the cached class and method ID.
				SetHandle (
						global::Android.Runtime.JNIEnv.StartCreateInstance (class_ref, id_ctor_Lcom_calvolor_j2xx_ft4222_FT_4222_Defines_, __args),
						JniHandleOwnership.TransferLocalRef);
				// Runs the FT4222_FUNCTION constructor on the bound object.
				JNIEnv.FinishCreateInstance (Handle, class_ref, id_ctor_Lcom_calvolor_j2xx_ft4222_FT_4222_Defines_, __args);
			}

			/// <summary>
			/// Wraps an existing Java FT4222_FUNCTION reference with the given ownership and
			/// creates nothing.
			/// </summary>
			protected FT4222_FUNCTION (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}
		}

		// Metadata.xml XPath class reference: path="/api/package[@name='com.calvolor.j2xx.ft4222']/class[@name='FT_4222_Defines$FT4222_SPICPHA']"
		[Register ("com/calvolor/j2xx/ft4222/FT_4222_Defines$FT4222_SPICPHA", DoNotGenerateAcw=true)]
		public class FT4222_SPICPHA : global::Java.Lang.Object {
			// Metadata.xml XPath field reference: path="/api/package[@name='com.calvolor.j2xx.ft4222']/class[@name='FT_4222_Defines$FT4222_SPICPHA']/field[@name='CLK_LEADING']"
			[Register ("CLK_LEADING")]
			public const int ClkLeading = 0;

			// Metadata.xml XPath field reference: path="/api/package[@name='com.calvolor.j2xx.ft4222']/class[@name='FT_4222_Defines$FT4222_SPICPHA']/field[@name='CLK_TRAILING']"
			[Register ("CLK_TRAILING")]
			public const int ClkTrailing = 1;

			/// <summary>
			/// Constructor ID cache for FT4222_SPICPHA. The two constants above are ClkLeading 0
			/// and ClkTrailing 1, so a zero-initialized value means leading.
			/// </summary>
			static IntPtr id_ctor_Lcom_calvolor_j2xx_ft4222_FT_4222_Defines_;
			/// <summary>
			/// FT4222_SPICPHA's own class reference cache.
			/// </summary>
			internal static IntPtr java_class_handle;
			/// <summary>
			/// Resolves FT_4222_Defines$FT4222_SPICPHA the first time it is needed.
			/// </summary>
			internal static IntPtr class_ref {
				get {
					return JNIEnv.FindClass ("com/calvolor/j2xx/ft4222/FT_4222_Defines$FT4222_SPICPHA", ref java_class_handle);
				}
			}

			/// <summary>
			/// Declared Java class for the threshold check.
			/// </summary>
			protected override IntPtr ThresholdClass {
				get { return class_ref; }
			}

			/// <summary>
			/// Managed type used in the same check.
			/// </summary>
			protected override global::System.Type ThresholdType {
				get { return typeof (FT4222_SPICPHA); }
			}

			// Metadata.xml XPath constructor reference: path="/api/package[@name='com.calvolor.j2xx.ft4222']/class[@name='FT_4222_Defines$FT4222_SPICPHA']/constructor[@name='FT_4222_Defines.FT4222_SPICPHA' and count(parameter)=1 and parameter[1][@type='com.calvolor.j2xx.ft4222.FT_4222_Defines']]"
			[Register (".ctor", "(Lcom/calvolor/j2xx/ft4222/FT_4222_Defines;)V", "")]
			public unsafe FT4222_SPICPHA (global::Com.Calvolor.J2xx.Ft4222.FT_4222_Defines __self)
				: base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
			{
				// Skips creation when a Java object is already attached.
				if (Handle != IntPtr.Zero)
					return;

				// Single-slot JNI argument buffer on the stack.
				JValue* __args = stackalloc JValue [1];
				// The enclosing object fills that slot.
				__args [0] = new JValue (__self);
				// Subclass instances use their own generated Java class.
				if (GetType () != typeof (FT4222_SPICPHA)) {
					// Runtime-built signature; the object is allocated and bound before its
					// constructor runs.
					SetHandle (
							global::Android.Runtime.JNIEnv.StartCreateInstance (GetType (), "(L" + JNIEnv.GetJniName (GetType ().DeclaringType) + ";)V", __args),
							JniHandleOwnership.TransferLocalRef);
					// Constructs it with the outer-object argument.
					global::Android.Runtime.JNIEnv.FinishCreateInstance (Handle, "(L" + JNIEnv.GetJniName (GetType ().DeclaringType) + ";)V", __args);
					// Avoids a second allocation on the exact-type path.
					return;
				}

				// Fills the cached constructor ID only while it is still zero.
				if (id_ctor_Lcom_calvolor_j2xx_ft4222_FT_4222_Defines_ == IntPtr.Zero)
					id_ctor_Lcom_calvolor_j2xx_ft4222_FT_4222_Defines_ = JNIEnv.GetMethodID (class_ref, "<init>", "(Lcom/calvolor/j2xx/ft4222/FT_4222_Defines;)V");
				// Allocates and binds an exact FT4222_SPICPHA object.
				SetHandle (
						global::Android.Runtime.JNIEnv.StartCreateInstance (class_ref, id_ctor_Lcom_calvolor_j2xx_ft4222_FT_4222_Defines_, __args),
						JniHandleOwnership.TransferLocalRef);
				// Runs its constructor with the enclosing object.
				JNIEnv.FinishCreateInstance (Handle, class_ref, id_ctor_Lcom_calvolor_j2xx_ft4222_FT_4222_Defines_, __args);
			}

			/// <summary>
			/// Wraps an existing Java FT4222_SPICPHA reference; no construction happens.
			/// </summary>
			protected FT4222_SPICPHA (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}
		}

		// Metadata.xml XPath class reference: path="/api/package[@name='com.calvolor.j2xx.ft4222']/class[@name='FT_4222_Defines$FT4222_SPICPOL']"
		[Register ("com/calvolor/j2xx/ft4222/FT_4222_Defines$FT4222_SPICPOL", DoNotGenerateAcw=true)]
		public class FT4222_SPICPOL : global::Java.Lang.Object {
			// Metadata.xml XPath field reference: path="/api/package[@name='com.calvolor.j2xx.ft4222']/class[@name='FT_4222_Defines$FT4222_SPICPOL']/field[@name='CLK_IDLE_HIGH']"
			[Register ("CLK_IDLE_HIGH")]
			public const int ClkIdleHigh = 1;

			// Metadata.xml XPath field reference: path="/api/package[@name='com.calvolor.j2xx.ft4222']/class[@name='FT_4222_Defines$FT4222_SPICPOL']/field[@name='CLK_IDLE_LOW']"
			[Register ("CLK_IDLE_LOW")]
			public const int ClkIdleLow = 0;

			/// <summary>
			/// Constructor ID cache for FT4222_SPICPOL. ClkIdleLow is 0 and ClkIdleHigh is 1, so
			/// the value is 1 exactly when the name says high.
			/// </summary>
			static IntPtr id_ctor_Lcom_calvolor_j2xx_ft4222_FT_4222_Defines_;
			/// <summary>
			/// Class reference cache for FT4222_SPICPOL, filled on first class_ref access.
			/// </summary>
			internal static IntPtr java_class_handle;
			/// <summary>
			/// Looks up FT_4222_Defines$FT4222_SPICPOL.
			/// </summary>
			internal static IntPtr class_ref {
				get {
					return JNIEnv.FindClass ("com/calvolor/j2xx/ft4222/FT_4222_Defines$FT4222_SPICPOL", ref java_class_handle);
				}
			}

			/// <summary>
			/// Threshold class reported for this wrapper type.
			/// </summary>
			protected override IntPtr ThresholdClass {
				get { return class_ref; }
			}

			/// <summary>
			/// Threshold type reported for this wrapper type.
			/// </summary>
			protected override global::System.Type ThresholdType {
				get { return typeof (FT4222_SPICPOL); }
			}

			// Metadata.xml XPath constructor reference: path="/api/package[@name='com.calvolor.j2xx.ft4222']/class[@name='FT_4222_Defines$FT4222_SPICPOL']/constructor[@name='FT_4222_Defines.FT4222_SPICPOL' and count(parameter)=1 and parameter[1][@type='com.calvolor.j2xx.ft4222.FT_4222_Defines']]"
			[Register (".ctor", "(Lcom/calvolor/j2xx/ft4222/FT_4222_Defines;)V", "")]
			public unsafe FT4222_SPICPOL (global::Com.Calvolor.J2xx.Ft4222.FT_4222_Defines __self)
				: base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
			{
				// Already bound means already created; nothing more to do.
				if (Handle != IntPtr.Zero)
					return;

				// Stack memory for the one constructor argument.
				JValue* __args = stackalloc JValue [1];
				// Passes the outer instance as that argument.
				__args [0] = new JValue (__self);
				// The subclass branch selects the Java class by runtime type.
				if (GetType () != typeof (FT4222_SPICPOL)) {
					// Allocates through the runtime-derived signature and binds before
					// construction.
					SetHandle (
							global::Android.Runtime.JNIEnv.StartCreateInstance (GetType (), "(L" + JNIEnv.GetJniName (GetType ().DeclaringType) + ";)V", __args),
							JniHandleOwnership.TransferLocalRef);
					// Runs the matching constructor with the argument block.
					global::Android.Runtime.JNIEnv.FinishCreateInstance (Handle, "(L" + JNIEnv.GetJniName (GetType ().DeclaringType) + ";)V", __args);
					// Ends the subclass path.
					return;
				}

				// Constructor ID lookup, performed at most once while the field is nonzero
				// afterwards.
				if (id_ctor_Lcom_calvolor_j2xx_ft4222_FT_4222_Defines_ == IntPtr.Zero)
					id_ctor_Lcom_calvolor_j2xx_ft4222_FT_4222_Defines_ = JNIEnv.GetMethodID (class_ref, "<init>", "(Lcom/calvolor/j2xx/ft4222/FT_4222_Defines;)V");
				// Exact-type allocation bound to this wrapper before construction.
				SetHandle (
						global::Android.Runtime.JNIEnv.StartCreateInstance (class_ref, id_ctor_Lcom_calvolor_j2xx_ft4222_FT_4222_Defines_, __args),
						JniHandleOwnership.TransferLocalRef);
				// Completes the FT4222_SPICPOL construction.
				JNIEnv.FinishCreateInstance (Handle, class_ref, id_ctor_Lcom_calvolor_j2xx_ft4222_FT_4222_Defines_, __args);
			}

			/// <summary>
			/// Binds a wrapper to an existing Java FT4222_SPICPOL reference.
			/// </summary>
			protected FT4222_SPICPOL (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}
		}

		// Metadata.xml XPath class reference: path="/api/package[@name='com.calvolor.j2xx.ft4222']/class[@name='FT_4222_Defines$FT4222_SPIClock']"
		[Register ("com/calvolor/j2xx/ft4222/FT_4222_Defines$FT4222_SPIClock", DoNotGenerateAcw=true)]
		public class FT4222_SPIClock : global::Java.Lang.Object {
			// Metadata.xml XPath field reference: path="/api/package[@name='com.calvolor.j2xx.ft4222']/class[@name='FT_4222_Defines$FT4222_SPIClock']/field[@name='CLK_DIV_128']"
			[Register ("CLK_DIV_128")]
			public const int ClkDiv128 = 7;
			// Metadata.xml XPath field reference: path="/api/package[@name='com.calvolor.j2xx.ft4222']/class[@name='FT_4222_Defines$FT4222_SPIClock']/field[@name='CLK_DIV_16']"
			[Register ("CLK_DIV_16")]
			public const int ClkDiv16 = 4;
			// Metadata.xml XPath field reference: path="/api/package[@name='com.calvolor.j2xx.ft4222']/class[@name='FT_4222_Defines$FT4222_SPIClock']/field[@name='CLK_DIV_2']"
			[Register ("CLK_DIV_2")]
			public const int ClkDiv2 = 1;
			// Metadata.xml XPath field reference: path="/api/package[@name='com.calvolor.j2xx.ft4222']/class[@name='FT_4222_Defines$FT4222_SPIClock']/field[@name='CLK_DIV_256']"
			[Register ("CLK_DIV_256")]
			public const int ClkDiv256 = 8;
			// Metadata.xml XPath field reference: path="/api/package[@name='com.calvolor.j2xx.ft4222']/class[@name='FT_4222_Defines$FT4222_SPIClock']/field[@name='CLK_DIV_32']"
			[Register ("CLK_DIV_32")]
			public const int ClkDiv32 = 5;
			// Metadata.xml XPath field reference: path="/api/package[@name='com.calvolor.j2xx.ft4222']/class[@name='FT_4222_Defines$FT4222_SPIClock']/field[@name='CLK_DIV_4']"
			[Register ("CLK_DIV_4")]
			public const int ClkDiv4 = 2;
			// Metadata.xml XPath field reference: path="/api/package[@name='com.calvolor.j2xx.ft4222']/class[@name='FT_4222_Defines$FT4222_SPIClock']/field[@name='CLK_DIV_512']"
			[Register ("CLK_DIV_512")]
			public const int ClkDiv512 = 9;
			// Metadata.xml XPath field reference: path="/api/package[@name='com.calvolor.j2xx.ft4222']/class[@name='FT_4222_Defines$FT4222_SPIClock']/field[@name='CLK_DIV_64']"
			[Register ("CLK_DIV_64")]
			public const int ClkDiv64 = 6;

			// Metadata.xml XPath field reference: path="/api/package[@name='com.calvolor.j2xx.ft4222']/class[@name='FT_4222_Defines$FT4222_SPIClock']/field[@name='CLK_DIV_8']"
			[Register ("CLK_DIV_8")]
			public const int ClkDiv8 = 3;
			// Metadata.xml XPath field reference: path="/api/package[@name='com.calvolor.j2xx.ft4222']/class[@name='FT_4222_Defines$FT4222_SPIClock']/field[@name='CLK_NONE']"
			[Register ("CLK_NONE")]
			public const int ClkNone = 0;

			/// <summary>
			/// Constructor ID cache for FT4222_SPIClock. Each ClkDivN constant above equals the
			/// base-2 logarithm of N, so the divisor for a code v from 1 to 9 is 1 &lt;&lt; v:
			/// ClkDiv16 is 4 because 1 &lt;&lt; 4 is 16, and ClkDiv512 is 9 because 1 &lt;&lt; 9 is
			/// 512. ClkNone is 0 and has no divisor, so that formula would give 1 for it.
			/// </summary>
			static IntPtr id_ctor_Lcom_calvolor_j2xx_ft4222_FT_4222_Defines_;
			/// <summary>
			/// FT4222_SPIClock class reference, stored after the first lookup.
			/// </summary>
			internal static IntPtr java_class_handle;
			/// <summary>
			/// Resolves FT_4222_Defines$FT4222_SPIClock.
			/// </summary>
			internal static IntPtr class_ref {
				get {
					return JNIEnv.FindClass ("com/calvolor/j2xx/ft4222/FT_4222_Defines$FT4222_SPIClock", ref java_class_handle);
				}
			}

			/// <summary>
			/// Threshold Java class for FT4222_SPIClock.
			/// </summary>
			protected override IntPtr ThresholdClass {
				get { return class_ref; }
			}

			/// <summary>
			/// Threshold managed type for FT4222_SPIClock.
			/// </summary>
			protected override global::System.Type ThresholdType {
				get { return typeof (FT4222_SPIClock); }
			}

			// Metadata.xml XPath constructor reference: path="/api/package[@name='com.calvolor.j2xx.ft4222']/class[@name='FT_4222_Defines$FT4222_SPIClock']/constructor[@name='FT_4222_Defines.FT4222_SPIClock' and count(parameter)=1 and parameter[1][@type='com.calvolor.j2xx.ft4222.FT_4222_Defines']]"
			[Register (".ctor", "(Lcom/calvolor/j2xx/ft4222/FT_4222_Defines;)V", "")]
			public unsafe FT4222_SPIClock (global::Com.Calvolor.J2xx.Ft4222.FT_4222_Defines __self)
				: base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
			{
				// Returns without creating anything when a Java peer is already bound.
				if (Handle != IntPtr.Zero)
					return;

				// Argument buffer holding the outer object for the constructor call.
				JValue* __args = stackalloc JValue [1];
				// Stores the enclosing instance.
				__args [0] = new JValue (__self);
				// Managed subclass: instantiate its own Java class by runtime type.
				if (GetType () != typeof (FT4222_SPIClock)) {
					// Signature derived at run time; allocate, then bind before constructing.
					SetHandle (
							global::Android.Runtime.JNIEnv.StartCreateInstance (GetType (), "(L" + JNIEnv.GetJniName (GetType ().DeclaringType) + ";)V", __args),
							JniHandleOwnership.TransferLocalRef);
					// Calls the derived-signature constructor.
					global::Android.Runtime.JNIEnv.FinishCreateInstance (Handle, "(L" + JNIEnv.GetJniName (GetType ().DeclaringType) + ";)V", __args);
					// Returns so the exact-type code is skipped.
					return;
				}

				// Caches the FT4222_SPIClock constructor ID on first exact-type construction.
				if (id_ctor_Lcom_calvolor_j2xx_ft4222_FT_4222_Defines_ == IntPtr.Zero)
					id_ctor_Lcom_calvolor_j2xx_ft4222_FT_4222_Defines_ = JNIEnv.GetMethodID (class_ref, "<init>", "(Lcom/calvolor/j2xx/ft4222/FT_4222_Defines;)V");
				// Allocates and binds using the cached ID.
				SetHandle (
						global::Android.Runtime.JNIEnv.StartCreateInstance (class_ref, id_ctor_Lcom_calvolor_j2xx_ft4222_FT_4222_Defines_, __args),
						JniHandleOwnership.TransferLocalRef);
				// Runs the constructor with the enclosing object.
				JNIEnv.FinishCreateInstance (Handle, class_ref, id_ctor_Lcom_calvolor_j2xx_ft4222_FT_4222_Defines_, __args);
			}

			/// <summary>
			/// Rewraps an existing Java reference; used by the runtime, not for new objects.
			/// </summary>
			protected FT4222_SPIClock (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}
		}

		// Metadata.xml XPath class reference: path="/api/package[@name='com.calvolor.j2xx.ft4222']/class[@name='FT_4222_Defines$FT4222_SPIMode']"
		[Register ("com/calvolor/j2xx/ft4222/FT_4222_Defines$FT4222_SPIMode", DoNotGenerateAcw=true)]
		public class FT4222_SPIMode : global::Java.Lang.Object {
			// Metadata.xml XPath field reference: path="/api/package[@name='com.calvolor.j2xx.ft4222']/class[@name='FT_4222_Defines$FT4222_SPIMode']/field[@name='SPI_IO_DUAL']"
			[Register ("SPI_IO_DUAL")]
			public const int SpiIoDual = 2;
			// Metadata.xml XPath field reference: path="/api/package[@name='com.calvolor.j2xx.ft4222']/class[@name='FT_4222_Defines$FT4222_SPIMode']/field[@name='SPI_IO_NONE']"
			[Register ("SPI_IO_NONE")]
			public const int SpiIoNone = 0;
			// Metadata.xml XPath field reference: path="/api/package[@name='com.calvolor.j2xx.ft4222']/class[@name='FT_4222_Defines$FT4222_SPIMode']/field[@name='SPI_IO_QUAD']"
			[Register ("SPI_IO_QUAD")]
			public const int SpiIoQuad = 4;
			// Metadata.xml XPath field reference: path="/api/package[@name='com.calvolor.j2xx.ft4222']/class[@name='FT_4222_Defines$FT4222_SPIMode']/field[@name='SPI_IO_SINGLE']"
			[Register ("SPI_IO_SINGLE")]
			public const int SpiIoSingle = 1;

			/// <summary>
			/// Constructor ID cache for FT4222_SPIMode. SpiIoSingle, SpiIoDual and SpiIoQuad are 1,
			/// 2 and 4, equal to the count in each name and each a single distinct bit; SpiIoNone
			/// is 0.
			/// </summary>
			static IntPtr id_ctor_Lcom_calvolor_j2xx_ft4222_FT_4222_Defines_;
			/// <summary>
			/// FT4222_SPIMode class reference cache.
			/// </summary>
			internal static IntPtr java_class_handle;
			/// <summary>
			/// JNI lookup of FT_4222_Defines$FT4222_SPIMode.
			/// </summary>
			internal static IntPtr class_ref {
				get {
					return JNIEnv.FindClass ("com/calvolor/j2xx/ft4222/FT_4222_Defines$FT4222_SPIMode", ref java_class_handle);
				}
			}

			/// <summary>
			/// Java class used for the threshold comparison.
			/// </summary>
			protected override IntPtr ThresholdClass {
				get { return class_ref; }
			}

			/// <summary>
			/// Managed type used for the threshold comparison.
			/// </summary>
			protected override global::System.Type ThresholdType {
				get { return typeof (FT4222_SPIMode); }
			}

			// Metadata.xml XPath constructor reference: path="/api/package[@name='com.calvolor.j2xx.ft4222']/class[@name='FT_4222_Defines$FT4222_SPIMode']/constructor[@name='FT_4222_Defines.FT4222_SPIMode' and count(parameter)=1 and parameter[1][@type='com.calvolor.j2xx.ft4222.FT_4222_Defines']]"
			[Register (".ctor", "(Lcom/calvolor/j2xx/ft4222/FT_4222_Defines;)V", "")]
			public unsafe FT4222_SPIMode (global::Com.Calvolor.J2xx.Ft4222.FT_4222_Defines __self)
				: base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
			{
				// No work if the wrapper already has its Java object.
				if (Handle != IntPtr.Zero)
					return;

				// One JValue on the stack for the constructor argument.
				JValue* __args = stackalloc JValue [1];
				// The outer instance becomes that argument.
				__args [0] = new JValue (__self);
				// Subclass path chosen when the runtime type is not exactly FT4222_SPIMode.
				if (GetType () != typeof (FT4222_SPIMode)) {
					// Allocates by runtime type with the derived signature and binds the result.
					SetHandle (
							global::Android.Runtime.JNIEnv.StartCreateInstance (GetType (), "(L" + JNIEnv.GetJniName (GetType ().DeclaringType) + ";)V", __args),
							JniHandleOwnership.TransferLocalRef);
					// Constructs with the outer-object argument.
					global::Android.Runtime.JNIEnv.FinishCreateInstance (Handle, "(L" + JNIEnv.GetJniName (GetType ().DeclaringType) + ";)V", __args);
					// Skips the exact-type path.
					return;
				}

				// Resolves the constructor ID once and keeps it in the static field.
				if (id_ctor_Lcom_calvolor_j2xx_ft4222_FT_4222_Defines_ == IntPtr.Zero)
					id_ctor_Lcom_calvolor_j2xx_ft4222_FT_4222_Defines_ = JNIEnv.GetMethodID (class_ref, "<init>", "(Lcom/calvolor/j2xx/ft4222/FT_4222_Defines;)V");
				// Exact-type allocation, bound before its constructor runs.
				SetHandle (
						global::Android.Runtime.JNIEnv.StartCreateInstance (class_ref, id_ctor_Lcom_calvolor_j2xx_ft4222_FT_4222_Defines_, __args),
						JniHandleOwnership.TransferLocalRef);
				// Finishes the FT4222_SPIMode construction.
				JNIEnv.FinishCreateInstance (Handle, class_ref, id_ctor_Lcom_calvolor_j2xx_ft4222_FT_4222_Defines_, __args);
			}

			/// <summary>
			/// Existing-reference wrapper constructor; no Java constructor call.
			/// </summary>
			protected FT4222_SPIMode (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}
		}

		// Metadata.xml XPath class reference: path="/api/package[@name='com.calvolor.j2xx.ft4222']/class[@name='FT_4222_Defines$FT4222_STATUS']"
		[Register ("com/calvolor/j2xx/ft4222/FT_4222_Defines$FT4222_STATUS", DoNotGenerateAcw=true)]
		public class FT4222_STATUS : global::Java.Lang.Object {
			// Metadata.xml XPath field reference: path="/api/package[@name='com.calvolor.j2xx.ft4222']/class[@name='FT_4222_Defines$FT4222_STATUS']/field[@name='FT4222_CLK_NOT_SUPPORTED']"
			[Register ("FT4222_CLK_NOT_SUPPORTED")]
			public const int Ft4222ClkNotSupported = 1001;
			// Metadata.xml XPath field reference: path="/api/package[@name='com.calvolor.j2xx.ft4222']/class[@name='FT_4222_Defines$FT4222_STATUS']/field[@name='FT4222_DEVICE_LIST_NOT_READY']"
			[Register ("FT4222_DEVICE_LIST_NOT_READY")]
			public const int Ft4222DeviceListNotReady = 19;
			// Metadata.xml XPath field reference: path="/api/package[@name='com.calvolor.j2xx.ft4222']/class[@name='FT_4222_Defines$FT4222_STATUS']/field[@name='FT4222_DEVICE_NOT_FOUND']"
			[Register ("FT4222_DEVICE_NOT_FOUND")]
			public const int Ft4222DeviceNotFound = 2;
			// Metadata.xml XPath field reference: path="/api/package[@name='com.calvolor.j2xx.ft4222']/class[@name='FT_4222_Defines$FT4222_STATUS']/field[@name='FT4222_DEVICE_NOT_OPENED']"
			[Register ("FT4222_DEVICE_NOT_OPENED")]
			public const int Ft4222DeviceNotOpened = 3;
			// Metadata.xml XPath field reference: path="/api/package[@name='com.calvolor.j2xx.ft4222']/class[@name='FT_4222_Defines$FT4222_STATUS']/field[@name='FT4222_DEVICE_NOT_OPENED_FOR_ERASE']"
			[Register ("FT4222_DEVICE_NOT_OPENED_FOR_ERASE")]
			public const int Ft4222DeviceNotOpenedForErase = 8;
			// Metadata.xml XPath field reference: path="/api/package[@name='com.calvolor.j2xx.ft4222']/class[@name='FT_4222_Defines$FT4222_STATUS']/field[@name='FT4222_DEVICE_NOT_OPENED_FOR_WRITE']"
			[Register ("FT4222_DEVICE_NOT_OPENED_FOR_WRITE")]
			public const int Ft4222DeviceNotOpenedForWrite = 9;
			// Metadata.xml XPath field reference: path="/api/package[@name='com.calvolor.j2xx.ft4222']/class[@name='FT_4222_Defines$FT4222_STATUS']/field[@name='FT4222_DEVICE_NOT_SUPPORTED']"
			[Register ("FT4222_DEVICE_NOT_SUPPORTED")]
			public const int Ft4222DeviceNotSupported = 1000;
			// Metadata.xml XPath field reference: path="/api/package[@name='com.calvolor.j2xx.ft4222']/class[@name='FT_4222_Defines$FT4222_STATUS']/field[@name='FT4222_EEPROM_ERASE_FAILED']"
			[Register ("FT4222_EEPROM_ERASE_FAILED")]
			public const int Ft4222EepromEraseFailed = 13;
			// Metadata.xml XPath field reference: path="/api/package[@name='com.calvolor.j2xx.ft4222']/class[@name='FT_4222_Defines$FT4222_STATUS']/field[@name='FT4222_EEPROM_NOT_PRESENT']"
			[Register ("FT4222_EEPROM_NOT_PRESENT")]
			public const int Ft4222EepromNotPresent = 14;
			// Metadata.xml XPath field reference: path="/api/package[@name='com.calvolor.j2xx.ft4222']/class[@name='FT_4222_Defines$FT4222_STATUS']/field[@name='FT4222_EEPROM_NOT_PROGRAMMED']"
			[Register ("FT4222_EEPROM_NOT_PROGRAMMED")]
			public const int Ft4222EepromNotProgrammed = 15;
			// Metadata.xml XPath field reference: path="/api/package[@name='com.calvolor.j2xx.ft4222']/class[@name='FT_4222_Defines$FT4222_STATUS']/field[@name='FT4222_EEPROM_READ_FAILED']"
			[Register ("FT4222_EEPROM_READ_FAILED")]
			public const int Ft4222EepromReadFailed = 11;
			// Metadata.xml XPath field reference: path="/api/package[@name='com.calvolor.j2xx.ft4222']/class[@name='FT_4222_Defines$FT4222_STATUS']/field[@name='FT4222_EEPROM_WRITE_FAILED']"
			[Register ("FT4222_EEPROM_WRITE_FAILED")]
			public const int Ft4222EepromWriteFailed = 12;
			// Metadata.xml XPath field reference: path="/api/package[@name='com.calvolor.j2xx.ft4222']/class[@name='FT_4222_Defines$FT4222_STATUS']/field[@name='FT4222_EVENT_NOT_SUPPORTED']"
			[Register ("FT4222_EVENT_NOT_SUPPORTED")]
			public const int Ft4222EventNotSupported = 1021;
			// Metadata.xml XPath field reference: path="/api/package[@name='com.calvolor.j2xx.ft4222']/class[@name='FT_4222_Defines$FT4222_STATUS']/field[@name='FT4222_EXCEEDED_MAX_TRANSFER_SIZE']"
			[Register ("FT4222_EXCEEDED_MAX_TRANSFER_SIZE")]
			public const int Ft4222ExceededMaxTransferSize = 1010;
			// Metadata.xml XPath field reference: path="/api/package[@name='com.calvolor.j2xx.ft4222']/class[@name='FT_4222_Defines$FT4222_STATUS']/field[@name='FT4222_FAILED_TO_READ_DEVICE']"
			[Register ("FT4222_FAILED_TO_READ_DEVICE")]
			public const int Ft4222FailedToReadDevice = 1011;
			// Metadata.xml XPath field reference: path="/api/package[@name='com.calvolor.j2xx.ft4222']/class[@name='FT_4222_Defines$FT4222_STATUS']/field[@name='FT4222_FAILED_TO_WRITE_DEVICE']"
			[Register ("FT4222_FAILED_TO_WRITE_DEVICE")]
			public const int Ft4222FailedToWriteDevice = 10;
			// Metadata.xml XPath field reference: path="/api/package[@name='com.calvolor.j2xx.ft4222']/class[@name='FT_4222_Defines$FT4222_STATUS']/field[@name='FT4222_FUN_NOT_SUPPORT']"
			[Register ("FT4222_FUN_NOT_SUPPORT")]
			public const int Ft4222FunNotSupport = 1022;
			// Metadata.xml XPath field reference: path="/api/package[@name='com.calvolor.j2xx.ft4222']/class[@name='FT_4222_Defines$FT4222_STATUS']/field[@name='FT4222_GPIO_EXCEEDED_MAX_PORTNUM']"
			[Register ("FT4222_GPIO_EXCEEDED_MAX_PORTNUM")]
			public const int Ft4222GpioExceededMaxPortnum = 1014;
			// Metadata.xml XPath field reference: path="/api/package[@name='com.calvolor.j2xx.ft4222']/class[@name='FT_4222_Defines$FT4222_STATUS']/field[@name='FT4222_GPIO_INPUT_NOT_SUPPORTED']"
			[Register ("FT4222_GPIO_INPUT_NOT_SUPPORTED")]
			public const int Ft4222GpioInputNotSupported = 1020;
			// Metadata.xml XPath field reference: path="/api/package[@name='com.calvolor.j2xx.ft4222']/class[@name='FT_4222_Defines$FT4222_STATUS']/field[@name='FT4222_GPIO_NOT_SUPPORTED_IN_THIS_MODE']"
			[Register ("FT4222_GPIO_NOT_SUPPORTED_IN_THIS_MODE")]
			public const int Ft4222GpioNotSupportedInThisMode = 1013;
			// Metadata.xml XPath field reference: path="/api/package[@name='com.calvolor.j2xx.ft4222']/class[@name='FT_4222_Defines$FT4222_STATUS']/field[@name='FT4222_GPIO_OPENDRAIN_INVALID_IN_OUTPUTMODE']"
			[Register ("FT4222_GPIO_OPENDRAIN_INVALID_IN_OUTPUTMODE")]
			public const int Ft4222GpioOpendrainInvalidInOutputmode = 1018;
			// Metadata.xml XPath field reference: path="/api/package[@name='com.calvolor.j2xx.ft4222']/class[@name='FT_4222_Defines$FT4222_STATUS']/field[@name='FT4222_GPIO_PULLDOWN_INVALID_IN_INPUTMODE']"
			[Register ("FT4222_GPIO_PULLDOWN_INVALID_IN_INPUTMODE")]
			public const int Ft4222GpioPulldownInvalidInInputmode = 1017;

			// Metadata.xml XPath field reference: path="/api/package[@name='com.calvolor.j2xx.ft4222']/class[@name='FT_4222_Defines$FT4222_STATUS']/field[@name='FT4222_GPIO_PULLUP_INVALID_IN_INPUTMODE']"
			[Register ("FT4222_GPIO_PULLUP_INVALID_IN_INPUTMODE")]
			public const int Ft4222GpioPullupInvalidInInputmode = 1016;
			// Metadata.xml XPath field reference: path="/api/package[@name='com.calvolor.j2xx.ft4222']/class[@name='FT_4222_Defines$FT4222_STATUS']/field[@name='FT4222_GPIO_WRITE_NOT_SUPPORTED']"
			[Register ("FT4222_GPIO_WRITE_NOT_SUPPORTED")]
			public const int Ft4222GpioWriteNotSupported = 1015;
			// Metadata.xml XPath field reference: path="/api/package[@name='com.calvolor.j2xx.ft4222']/class[@name='FT_4222_Defines$FT4222_STATUS']/field[@name='FT4222_I2C_NOT_SUPPORTED_IN_THIS_MODE']"
			[Register ("FT4222_I2C_NOT_SUPPORTED_IN_THIS_MODE")]
			public const int Ft4222I2cNotSupportedInThisMode = 1012;
			// Metadata.xml XPath field reference: path="/api/package[@name='com.calvolor.j2xx.ft4222']/class[@name='FT_4222_Defines$FT4222_STATUS']/field[@name='FT4222_INSUFFICIENT_RESOURCES']"
			[Register ("FT4222_INSUFFICIENT_RESOURCES")]
			public const int Ft4222InsufficientResources = 5;
			// Metadata.xml XPath field reference: path="/api/package[@name='com.calvolor.j2xx.ft4222']/class[@name='FT_4222_Defines$FT4222_STATUS']/field[@name='FT4222_INTERRUPT_NOT_SUPPORTED']"
			[Register ("FT4222_INTERRUPT_NOT_SUPPORTED")]
			public const int Ft4222InterruptNotSupported = 1019;
			// Metadata.xml XPath field reference: path="/api/package[@name='com.calvolor.j2xx.ft4222']/class[@name='FT_4222_Defines$FT4222_STATUS']/field[@name='FT4222_INVAILD_FUNCTION']"
			[Register ("FT4222_INVAILD_FUNCTION")]
			public const int Ft4222InvaildFunction = 1008;
			// Metadata.xml XPath field reference: path="/api/package[@name='com.calvolor.j2xx.ft4222']/class[@name='FT_4222_Defines$FT4222_STATUS']/field[@name='FT4222_INVALID_ARGS']"
			[Register ("FT4222_INVALID_ARGS")]
			public const int Ft4222InvalidArgs = 16;
			// Metadata.xml XPath field reference: path="/api/package[@name='com.calvolor.j2xx.ft4222']/class[@name='FT_4222_Defines$FT4222_STATUS']/field[@name='FT4222_INVALID_BAUD_RATE']"
			[Register ("FT4222_INVALID_BAUD_RATE")]
			public const int Ft4222InvalidBaudRate = 7;
			// Metadata.xml XPath field reference: path="/api/package[@name='com.calvolor.j2xx.ft4222']/class[@name='FT_4222_Defines$FT4222_STATUS']/field[@name='FT4222_INVALID_HANDLE']"
			[Register ("FT4222_INVALID_HANDLE")]
			public const int Ft4222InvalidHandle = 1;
			// Metadata.xml XPath field reference: path="/api/package[@name='com.calvolor.j2xx.ft4222']/class[@name='FT_4222_Defines$FT4222_STATUS']/field[@name='FT4222_INVALID_PARAMETER']"
			[Register ("FT4222_INVALID_PARAMETER")]
			public const int Ft4222InvalidParameter = 6;
			// Metadata.xml XPath field reference: path="/api/package[@name='com.calvolor.j2xx.ft4222']/class[@name='FT_4222_Defines$FT4222_STATUS']/field[@name='FT4222_INVALID_POINTER']"
			[Register ("FT4222_INVALID_POINTER")]
			public const int Ft4222InvalidPointer = 1009;
			// Metadata.xml XPath field reference: path="/api/package[@name='com.calvolor.j2xx.ft4222']/class[@name='FT_4222_Defines$FT4222_STATUS']/field[@name='FT4222_IO_ERROR']"
			[Register ("FT4222_IO_ERROR")]
			public const int Ft4222IoError = 4;
			// Metadata.xml XPath field reference: path="/api/package[@name='com.calvolor.j2xx.ft4222']/class[@name='FT_4222_Defines$FT4222_STATUS']/field[@name='FT4222_IS_NOT_I2C_MODE']"
			[Register ("FT4222_IS_NOT_I2C_MODE")]
			public const int Ft4222IsNotI2cMode = 1004;
			// Metadata.xml XPath field reference: path="/api/package[@name='com.calvolor.j2xx.ft4222']/class[@name='FT_4222_Defines$FT4222_STATUS']/field[@name='FT4222_IS_NOT_SPI_MODE']"
			[Register ("FT4222_IS_NOT_SPI_MODE")]
			public const int Ft4222IsNotSpiMode = 1003;
			// Metadata.xml XPath field reference: path="/api/package[@name='com.calvolor.j2xx.ft4222']/class[@name='FT_4222_Defines$FT4222_STATUS']/field[@name='FT4222_IS_NOT_SPI_MULTI_MODE']"
			[Register ("FT4222_IS_NOT_SPI_MULTI_MODE")]
			public const int Ft4222IsNotSpiMultiMode = 1006;
			// Metadata.xml XPath field reference: path="/api/package[@name='com.calvolor.j2xx.ft4222']/class[@name='FT_4222_Defines$FT4222_STATUS']/field[@name='FT4222_IS_NOT_SPI_SINGLE_MODE']"
			[Register ("FT4222_IS_NOT_SPI_SINGLE_MODE")]
			public const int Ft4222IsNotSpiSingleMode = 1005;
			// Metadata.xml XPath field reference: path="/api/package[@name='com.calvolor.j2xx.ft4222']/class[@name='FT_4222_Defines$FT4222_STATUS']/field[@name='FT4222_NOT_SUPPORTED']"
			[Register ("FT4222_NOT_SUPPORTED")]
			public const int Ft4222NotSupported = 17;
			// Metadata.xml XPath field reference: path="/api/package[@name='com.calvolor.j2xx.ft4222']/class[@name='FT_4222_Defines$FT4222_STATUS']/field[@name='FT4222_OK']"
			[Register ("FT4222_OK")]
			public const int Ft4222Ok = 0;
			// Metadata.xml XPath field reference: path="/api/package[@name='com.calvolor.j2xx.ft4222']/class[@name='FT_4222_Defines$FT4222_STATUS']/field[@name='FT4222_OTHER_ERROR']"
			[Register ("FT4222_OTHER_ERROR")]
			public const int Ft4222OtherError = 18;
			// Metadata.xml XPath field reference: path="/api/package[@name='com.calvolor.j2xx.ft4222']/class[@name='FT_4222_Defines$FT4222_STATUS']/field[@name='FT4222_VENDER_CMD_NOT_SUPPORTED']"
			[Register ("FT4222_VENDER_CMD_NOT_SUPPORTED")]
			public const int Ft4222VenderCmdNotSupported = 1002;
			// Metadata.xml XPath field reference: path="/api/package[@name='com.calvolor.j2xx.ft4222']/class[@name='FT_4222_Defines$FT4222_STATUS']/field[@name='FT4222_WRONG_I2C_ADDR']"
			[Register ("FT4222_WRONG_I2C_ADDR")]
			public const int Ft4222WrongI2cAddr = 1007;

			/// <summary>
			/// Constructor ID cache for FT4222_STATUS. Ft4222Ok is 0; every other code lies in one
			/// of two gap-free ranges, 1 to 19 and 1000 to 1022, and no two codes are equal. So
			/// status != Ft4222Ok detects any failure, status &gt;= 1000 selects the upper group,
			/// and every name can be its own switch label. For example, Ft4222WrongI2cAddr is 1007.
			/// </summary>
			static IntPtr id_ctor_Lcom_calvolor_j2xx_ft4222_FT_4222_Defines_;
			/// <summary>
			/// FT4222_STATUS class reference, saved by FindClass.
			/// </summary>
			internal static IntPtr java_class_handle;
			/// <summary>
			/// Resolves FT_4222_Defines$FT4222_STATUS.
			/// </summary>
			internal static IntPtr class_ref {
				get {
					return JNIEnv.FindClass ("com/calvolor/j2xx/ft4222/FT_4222_Defines$FT4222_STATUS", ref java_class_handle);
				}
			}

			/// <summary>
			/// Reports FT4222_STATUS as the bound Java class.
			/// </summary>
			protected override IntPtr ThresholdClass {
				get { return class_ref; }
			}

			/// <summary>
			/// Reports FT4222_STATUS as the bound managed type.
			/// </summary>
			protected override global::System.Type ThresholdType {
				get { return typeof (FT4222_STATUS); }
			}

			// Metadata.xml XPath constructor reference: path="/api/package[@name='com.calvolor.j2xx.ft4222']/class[@name='FT_4222_Defines$FT4222_STATUS']/constructor[@name='FT_4222_Defines.FT4222_STATUS' and count(parameter)=1 and parameter[1][@type='com.calvolor.j2xx.ft4222.FT_4222_Defines']]"
			[Register (".ctor", "(Lcom/calvolor/j2xx/ft4222/FT_4222_Defines;)V", "")]
			public unsafe FT4222_STATUS (global::Com.Calvolor.J2xx.Ft4222.FT_4222_Defines __self)
				: base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
			{
				// Leaves at once when a Java object is already attached.
				if (Handle != IntPtr.Zero)
					return;

				// Stack-based argument array of length one.
				JValue* __args = stackalloc JValue [1];
				// Holds the enclosing object for the constructor.
				__args [0] = new JValue (__self);
				// A managed subclass is created through its own Java class.
				if (GetType () != typeof (FT4222_STATUS)) {
					// Derives the signature from the declaring type and allocates and binds the
					// object.
					SetHandle (
							global::Android.Runtime.JNIEnv.StartCreateInstance (GetType (), "(L" + JNIEnv.GetJniName (GetType ().DeclaringType) + ";)V", __args),
							JniHandleOwnership.TransferLocalRef);
					// Runs that constructor with the argument array.
					global::Android.Runtime.JNIEnv.FinishCreateInstance (Handle, "(L" + JNIEnv.GetJniName (GetType ().DeclaringType) + ";)V", __args);
					// Ends construction for subclasses.
					return;
				}

				// The constructor ID is looked up once and then reused.
				if (id_ctor_Lcom_calvolor_j2xx_ft4222_FT_4222_Defines_ == IntPtr.Zero)
					id_ctor_Lcom_calvolor_j2xx_ft4222_FT_4222_Defines_ = JNIEnv.GetMethodID (class_ref, "<init>", "(Lcom/calvolor/j2xx/ft4222/FT_4222_Defines;)V");
				// Allocates the exact FT4222_STATUS object and binds it.
				SetHandle (
						global::Android.Runtime.JNIEnv.StartCreateInstance (class_ref, id_ctor_Lcom_calvolor_j2xx_ft4222_FT_4222_Defines_, __args),
						JniHandleOwnership.TransferLocalRef);
				// Completes construction with the enclosing object.
				JNIEnv.FinishCreateInstance (Handle, class_ref, id_ctor_Lcom_calvolor_j2xx_ft4222_FT_4222_Defines_, __args);
			}

			/// <summary>
			/// Wraps a Java FT4222_STATUS reference that already exists.
			/// </summary>
			protected FT4222_STATUS (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}
		}

		// Metadata.xml XPath class reference: path="/api/package[@name='com.calvolor.j2xx.ft4222']/class[@name='FT_4222_Defines$GPIO_Dir']"
		[Register ("com/calvolor/j2xx/ft4222/FT_4222_Defines$GPIO_Dir", DoNotGenerateAcw=true)]
		public class GPIO_Dir : global::Java.Lang.Object {
			// Metadata.xml XPath field reference: path="/api/package[@name='com.calvolor.j2xx.ft4222']/class[@name='FT_4222_Defines$GPIO_Dir']/field[@name='GPIO_INPUT']"
			[Register ("GPIO_INPUT")]
			public const int GpioInput = 0;
			// Metadata.xml XPath field reference: path="/api/package[@name='com.calvolor.j2xx.ft4222']/class[@name='FT_4222_Defines$GPIO_Dir']/field[@name='GPIO_OUTPUT']"
			[Register ("GPIO_OUTPUT")]
			public const int GpioOutput = 1;

			/// <summary>
			/// Constructor ID cache for GPIO_Dir. GpioInput is 0 and GpioOutput is 1, so a
			/// zero-initialized value means input.
			/// </summary>
			static IntPtr id_ctor_Lcom_calvolor_j2xx_ft4222_FT_4222_Defines_;
			/// <summary>
			/// GPIO_Dir class reference cache.
			/// </summary>
			internal static IntPtr java_class_handle;
			/// <summary>
			/// Looks up FT_4222_Defines$GPIO_Dir on first use.
			/// </summary>
			internal static IntPtr class_ref {
				get {
					return JNIEnv.FindClass ("com/calvolor/j2xx/ft4222/FT_4222_Defines$GPIO_Dir", ref java_class_handle);
				}
			}

			/// <summary>
			/// Threshold Java class for GPIO_Dir.
			/// </summary>
			protected override IntPtr ThresholdClass {
				get { return class_ref; }
			}

			/// <summary>
			/// Threshold managed type for GPIO_Dir.
			/// </summary>
			protected override global::System.Type ThresholdType {
				get { return typeof (GPIO_Dir); }
			}

			// Metadata.xml XPath constructor reference: path="/api/package[@name='com.calvolor.j2xx.ft4222']/class[@name='FT_4222_Defines$GPIO_Dir']/constructor[@name='FT_4222_Defines.GPIO_Dir' and count(parameter)=1 and parameter[1][@type='com.calvolor.j2xx.ft4222.FT_4222_Defines']]"
			[Register (".ctor", "(Lcom/calvolor/j2xx/ft4222/FT_4222_Defines;)V", "")]
			public unsafe GPIO_Dir (global::Com.Calvolor.J2xx.Ft4222.FT_4222_Defines __self)
				: base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
			{
				// Returns early when a Java object is already bound.
				if (Handle != IntPtr.Zero)
					return;

				// One-slot JNI argument buffer.
				JValue* __args = stackalloc JValue [1];
				// Places the outer object in it.
				__args [0] = new JValue (__self);
				// Subclass creation goes through the runtime type.
				if (GetType () != typeof (GPIO_Dir)) {
					// Allocates with the derived signature and binds before construction.
					SetHandle (
							global::Android.Runtime.JNIEnv.StartCreateInstance (GetType (), "(L" + JNIEnv.GetJniName (GetType ().DeclaringType) + ";)V", __args),
							JniHandleOwnership.TransferLocalRef);
					// Constructs with the outer-object argument.
					global::Android.Runtime.JNIEnv.FinishCreateInstance (Handle, "(L" + JNIEnv.GetJniName (GetType ().DeclaringType) + ";)V", __args);
					// Prevents the exact-type path from running too.
					return;
				}

				// Looks up the GPIO_Dir constructor ID once.
				if (id_ctor_Lcom_calvolor_j2xx_ft4222_FT_4222_Defines_ == IntPtr.Zero)
					id_ctor_Lcom_calvolor_j2xx_ft4222_FT_4222_Defines_ = JNIEnv.GetMethodID (class_ref, "<init>", "(Lcom/calvolor/j2xx/ft4222/FT_4222_Defines;)V");
				// Allocates and binds an exact GPIO_Dir object.
				SetHandle (
						global::Android.Runtime.JNIEnv.StartCreateInstance (class_ref, id_ctor_Lcom_calvolor_j2xx_ft4222_FT_4222_Defines_, __args),
						JniHandleOwnership.TransferLocalRef);
				// Runs its constructor with the enclosing object.
				JNIEnv.FinishCreateInstance (Handle, class_ref, id_ctor_Lcom_calvolor_j2xx_ft4222_FT_4222_Defines_, __args);
			}

			/// <summary>
			/// Wraps an existing Java GPIO_Dir reference.
			/// </summary>
			protected GPIO_Dir (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}
		}

		// Metadata.xml XPath class reference: path="/api/package[@name='com.calvolor.j2xx.ft4222']/class[@name='FT_4222_Defines$GPIO_Output']"
		[Register ("com/calvolor/j2xx/ft4222/FT_4222_Defines$GPIO_Output", DoNotGenerateAcw=true)]
		public class GPIO_Output : global::Java.Lang.Object {
			// Metadata.xml XPath field reference: path="/api/package[@name='com.calvolor.j2xx.ft4222']/class[@name='FT_4222_Defines$GPIO_Output']/field[@name='GPIO_OUTPUT_HIGH']"
			[Register ("GPIO_OUTPUT_HIGH")]
			public const int GpioOutputHigh = 1;
			// Metadata.xml XPath field reference: path="/api/package[@name='com.calvolor.j2xx.ft4222']/class[@name='FT_4222_Defines$GPIO_Output']/field[@name='GPIO_OUTPUT_LOW']"
			[Register ("GPIO_OUTPUT_LOW")]
			public const int GpioOutputLow = 0;

			/// <summary>
			/// Constructor ID cache for GPIO_Output. GpioOutputLow is 0 and GpioOutputHigh is 1, so
			/// the constant equals the logic level in its name.
			/// </summary>
			static IntPtr id_ctor_Lcom_calvolor_j2xx_ft4222_FT_4222_Defines_;
			/// <summary>
			/// GPIO_Output class reference cache.
			/// </summary>
			internal static IntPtr java_class_handle;
			/// <summary>
			/// Resolves FT_4222_Defines$GPIO_Output.
			/// </summary>
			internal static IntPtr class_ref {
				get {
					return JNIEnv.FindClass ("com/calvolor/j2xx/ft4222/FT_4222_Defines$GPIO_Output", ref java_class_handle);
				}
			}

			/// <summary>
			/// Java class reported for the threshold check.
			/// </summary>
			protected override IntPtr ThresholdClass {
				get { return class_ref; }
			}

			/// <summary>
			/// Managed type reported for the threshold check.
			/// </summary>
			protected override global::System.Type ThresholdType {
				get { return typeof (GPIO_Output); }
			}

			// Metadata.xml XPath constructor reference: path="/api/package[@name='com.calvolor.j2xx.ft4222']/class[@name='FT_4222_Defines$GPIO_Output']/constructor[@name='FT_4222_Defines.GPIO_Output' and count(parameter)=1 and parameter[1][@type='com.calvolor.j2xx.ft4222.FT_4222_Defines']]"
			[Register (".ctor", "(Lcom/calvolor/j2xx/ft4222/FT_4222_Defines;)V", "")]
			public unsafe GPIO_Output (global::Com.Calvolor.J2xx.Ft4222.FT_4222_Defines __self)
				: base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
			{
				// Nothing to create if a Java object is already present.
				if (Handle != IntPtr.Zero)
					return;

				// Stack argument block for the one parameter.
				JValue* __args = stackalloc JValue [1];
				// Holds the enclosing instance.
				__args [0] = new JValue (__self);
				// The subclass branch picks the Java class from the runtime type.
				if (GetType () != typeof (GPIO_Output)) {
					// Runtime-built signature; allocate and bind.
					SetHandle (
							global::Android.Runtime.JNIEnv.StartCreateInstance (GetType (), "(L" + JNIEnv.GetJniName (GetType ().DeclaringType) + ";)V", __args),
							JniHandleOwnership.TransferLocalRef);
					// Constructor call with the outer object.
					global::Android.Runtime.JNIEnv.FinishCreateInstance (Handle, "(L" + JNIEnv.GetJniName (GetType ().DeclaringType) + ";)V", __args);
					// Returns after the subclass construction.
					return;
				}

				// One-time constructor ID lookup for GPIO_Output.
				if (id_ctor_Lcom_calvolor_j2xx_ft4222_FT_4222_Defines_ == IntPtr.Zero)
					id_ctor_Lcom_calvolor_j2xx_ft4222_FT_4222_Defines_ = JNIEnv.GetMethodID (class_ref, "<init>", "(Lcom/calvolor/j2xx/ft4222/FT_4222_Defines;)V");
				// Exact-type allocation bound to this wrapper.
				SetHandle (
						global::Android.Runtime.JNIEnv.StartCreateInstance (class_ref, id_ctor_Lcom_calvolor_j2xx_ft4222_FT_4222_Defines_, __args),
						JniHandleOwnership.TransferLocalRef);
				// Completes GPIO_Output construction.
				JNIEnv.FinishCreateInstance (Handle, class_ref, id_ctor_Lcom_calvolor_j2xx_ft4222_FT_4222_Defines_, __args);
			}

			/// <summary>
			/// Wraps an existing Java GPIO_Output reference without constructing.
			/// </summary>
			protected GPIO_Output (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}
		}

		// Metadata.xml XPath class reference: path="/api/package[@name='com.calvolor.j2xx.ft4222']/class[@name='FT_4222_Defines$GPIO_Port']"
		[Register ("com/calvolor/j2xx/ft4222/FT_4222_Defines$GPIO_Port", DoNotGenerateAcw=true)]
		public class GPIO_Port : global::Java.Lang.Object {
			// Metadata.xml XPath field reference: path="/api/package[@name='com.calvolor.j2xx.ft4222']/class[@name='FT_4222_Defines$GPIO_Port']/field[@name='GPIO_PORT0']"
			[Register ("GPIO_PORT0")]
			public const int GpioPort0 = 0;
			// Metadata.xml XPath field reference: path="/api/package[@name='com.calvolor.j2xx.ft4222']/class[@name='FT_4222_Defines$GPIO_Port']/field[@name='GPIO_PORT1']"
			[Register ("GPIO_PORT1")]
			public const int GpioPort1 = 1;
			// Metadata.xml XPath field reference: path="/api/package[@name='com.calvolor.j2xx.ft4222']/class[@name='FT_4222_Defines$GPIO_Port']/field[@name='GPIO_PORT2']"
			[Register ("GPIO_PORT2")]
			public const int GpioPort2 = 2;
			// Metadata.xml XPath field reference: path="/api/package[@name='com.calvolor.j2xx.ft4222']/class[@name='FT_4222_Defines$GPIO_Port']/field[@name='GPIO_PORT3']"
			[Register ("GPIO_PORT3")]
			public const int GpioPort3 = 3;

			/// <summary>
			/// Constructor ID cache for GPIO_Port. Each port constant equals the digit in its name,
			/// 0 to 3, so port n is the plain integer n and the four values are contiguous.
			/// </summary>
			static IntPtr id_ctor_Lcom_calvolor_j2xx_ft4222_FT_4222_Defines_;
			/// <summary>
			/// GPIO_Port class reference cache.
			/// </summary>
			internal static IntPtr java_class_handle;
			/// <summary>
			/// Resolves FT_4222_Defines$GPIO_Port.
			/// </summary>
			internal static IntPtr class_ref {
				get {
					return JNIEnv.FindClass ("com/calvolor/j2xx/ft4222/FT_4222_Defines$GPIO_Port", ref java_class_handle);
				}
			}

			/// <summary>
			/// Threshold Java class for GPIO_Port.
			/// </summary>
			protected override IntPtr ThresholdClass {
				get { return class_ref; }
			}

			/// <summary>
			/// Threshold managed type for GPIO_Port.
			/// </summary>
			protected override global::System.Type ThresholdType {
				get { return typeof (GPIO_Port); }
			}

			// Metadata.xml XPath constructor reference: path="/api/package[@name='com.calvolor.j2xx.ft4222']/class[@name='FT_4222_Defines$GPIO_Port']/constructor[@name='FT_4222_Defines.GPIO_Port' and count(parameter)=1 and parameter[1][@type='com.calvolor.j2xx.ft4222.FT_4222_Defines']]"
			[Register (".ctor", "(Lcom/calvolor/j2xx/ft4222/FT_4222_Defines;)V", "")]
			public unsafe GPIO_Port (global::Com.Calvolor.J2xx.Ft4222.FT_4222_Defines __self)
				: base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
			{
				// An attached Java object means construction already happened.
				if (Handle != IntPtr.Zero)
					return;

				// Single JNI argument on the stack.
				JValue* __args = stackalloc JValue [1];
				// The outer instance goes into it.
				__args [0] = new JValue (__self);
				// Managed subclasses use their own Java class.
				if (GetType () != typeof (GPIO_Port)) {
					// Allocates via the derived signature and binds before construction.
					SetHandle (
							global::Android.Runtime.JNIEnv.StartCreateInstance (GetType (), "(L" + JNIEnv.GetJniName (GetType ().DeclaringType) + ";)V", __args),
							JniHandleOwnership.TransferLocalRef);
					// Runs the constructor with the argument block.
					global::Android.Runtime.JNIEnv.FinishCreateInstance (Handle, "(L" + JNIEnv.GetJniName (GetType ().DeclaringType) + ";)V", __args);
					// Leaves before the exact-type path.
					return;
				}

				// Resolves and stores the GPIO_Port constructor ID on first need.
				if (id_ctor_Lcom_calvolor_j2xx_ft4222_FT_4222_Defines_ == IntPtr.Zero)
					id_ctor_Lcom_calvolor_j2xx_ft4222_FT_4222_Defines_ = JNIEnv.GetMethodID (class_ref, "<init>", "(Lcom/calvolor/j2xx/ft4222/FT_4222_Defines;)V");
				// Allocates and binds an exact GPIO_Port object.
				SetHandle (
						global::Android.Runtime.JNIEnv.StartCreateInstance (class_ref, id_ctor_Lcom_calvolor_j2xx_ft4222_FT_4222_Defines_, __args),
						JniHandleOwnership.TransferLocalRef);
				// Constructs it with the enclosing object.
				JNIEnv.FinishCreateInstance (Handle, class_ref, id_ctor_Lcom_calvolor_j2xx_ft4222_FT_4222_Defines_, __args);
			}

			/// <summary>
			/// Wraps an existing Java GPIO_Port reference.
			/// </summary>
			protected GPIO_Port (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}
		}

		// Metadata.xml XPath class reference: path="/api/package[@name='com.calvolor.j2xx.ft4222']/class[@name='FT_4222_Defines$GPIO_Tigger']"
		[Register ("com/calvolor/j2xx/ft4222/FT_4222_Defines$GPIO_Tigger", DoNotGenerateAcw=true)]
		public class GPIO_Tigger : global::Java.Lang.Object {
			// Metadata.xml XPath field reference: path="/api/package[@name='com.calvolor.j2xx.ft4222']/class[@name='FT_4222_Defines$GPIO_Tigger']/field[@name='GPIO_TRIGGER_FALLING']"
			[Register ("GPIO_TRIGGER_FALLING")]
			public const int GpioTriggerFalling = 2;
			// Metadata.xml XPath field reference: path="/api/package[@name='com.calvolor.j2xx.ft4222']/class[@name='FT_4222_Defines$GPIO_Tigger']/field[@name='GPIO_TRIGGER_LEVEL_HIGH']"
			[Register ("GPIO_TRIGGER_LEVEL_HIGH")]
			public const int GpioTriggerLevelHigh = 4;
			// Metadata.xml XPath field reference: path="/api/package[@name='com.calvolor.j2xx.ft4222']/class[@name='FT_4222_Defines$GPIO_Tigger']/field[@name='GPIO_TRIGGER_LEVEL_LOW']"
			[Register ("GPIO_TRIGGER_LEVEL_LOW")]
			public const int GpioTriggerLevelLow = 8;
			// Metadata.xml XPath field reference: path="/api/package[@name='com.calvolor.j2xx.ft4222']/class[@name='FT_4222_Defines$GPIO_Tigger']/field[@name='GPIO_TRIGGER_RISING']"
			[Register ("GPIO_TRIGGER_RISING")]
			public const int GpioTriggerRising = 1;

			/// <summary>
			/// Constructor ID cache for GPIO_Tigger. Its four trigger constants are 1, 2, 4 and 8,
			/// each a distinct single bit, so any OR of them is unique: GpioTriggerRising |
			/// GpioTriggerFalling is 3, and GpioTriggerLevelHigh | GpioTriggerLevelLow is 12.
			/// </summary>
			static IntPtr id_ctor_Lcom_calvolor_j2xx_ft4222_FT_4222_Defines_;
			/// <summary>
			/// GPIO_Tigger class reference cache.
			/// </summary>
			internal static IntPtr java_class_handle;
			/// <summary>
			/// Resolves FT_4222_Defines$GPIO_Tigger under that exact spelling.
			/// </summary>
			internal static IntPtr class_ref {
				get {
					return JNIEnv.FindClass ("com/calvolor/j2xx/ft4222/FT_4222_Defines$GPIO_Tigger", ref java_class_handle);
				}
			}

			/// <summary>
			/// Java class used as the threshold.
			/// </summary>
			protected override IntPtr ThresholdClass {
				get { return class_ref; }
			}

			/// <summary>
			/// Managed type used as the threshold.
			/// </summary>
			protected override global::System.Type ThresholdType {
				get { return typeof (GPIO_Tigger); }
			}

			// Metadata.xml XPath constructor reference: path="/api/package[@name='com.calvolor.j2xx.ft4222']/class[@name='FT_4222_Defines$GPIO_Tigger']/constructor[@name='FT_4222_Defines.GPIO_Tigger' and count(parameter)=1 and parameter[1][@type='com.calvolor.j2xx.ft4222.FT_4222_Defines']]"
			[Register (".ctor", "(Lcom/calvolor/j2xx/ft4222/FT_4222_Defines;)V", "")]
			public unsafe GPIO_Tigger (global::Com.Calvolor.J2xx.Ft4222.FT_4222_Defines __self)
				: base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
			{
				// Returns when a Java peer is already bound.
				if (Handle != IntPtr.Zero)
					return;

				// Argument buffer for the one constructor parameter.
				JValue* __args = stackalloc JValue [1];
				// Holds the outer instance.
				__args [0] = new JValue (__self);
				// Subclass path based on the runtime type.
				if (GetType () != typeof (GPIO_Tigger)) {
					// Derived signature; allocate and bind first.
					SetHandle (
							global::Android.Runtime.JNIEnv.StartCreateInstance (GetType (), "(L" + JNIEnv.GetJniName (GetType ().DeclaringType) + ";)V", __args),
							JniHandleOwnership.TransferLocalRef);
					// Then construct with the outer-object argument.
					global::Android.Runtime.JNIEnv.FinishCreateInstance (Handle, "(L" + JNIEnv.GetJniName (GetType ().DeclaringType) + ";)V", __args);
					// Stops after the subclass construction.
					return;
				}

				// The GPIO_Tigger constructor ID is looked up once.
				if (id_ctor_Lcom_calvolor_j2xx_ft4222_FT_4222_Defines_ == IntPtr.Zero)
					id_ctor_Lcom_calvolor_j2xx_ft4222_FT_4222_Defines_ = JNIEnv.GetMethodID (class_ref, "<init>", "(Lcom/calvolor/j2xx/ft4222/FT_4222_Defines;)V");
				// Exact-type allocation, bound before its constructor runs.
				SetHandle (
						global::Android.Runtime.JNIEnv.StartCreateInstance (class_ref, id_ctor_Lcom_calvolor_j2xx_ft4222_FT_4222_Defines_, __args),
						JniHandleOwnership.TransferLocalRef);
				// Completes construction with the enclosing object.
				JNIEnv.FinishCreateInstance (Handle, class_ref, id_ctor_Lcom_calvolor_j2xx_ft4222_FT_4222_Defines_, __args);
			}

			/// <summary>
			/// Wraps an existing Java GPIO_Tigger reference.
			/// </summary>
			protected GPIO_Tigger (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}
		}

		// Metadata.xml XPath class reference: path="/api/package[@name='com.calvolor.j2xx.ft4222']/class[@name='FT_4222_Defines$I2C_CMD']"
		[Register ("com/calvolor/j2xx/ft4222/FT_4222_Defines$I2C_CMD", DoNotGenerateAcw=true)]
		public class I2C_CMD : global::Java.Lang.Object {
			// Metadata.xml XPath field reference: path="/api/package[@name='com.calvolor.j2xx.ft4222']/class[@name='FT_4222_Defines$I2C_CMD']/field[@name='I2C_MASTER_GET_HS']"
			[Register ("I2C_MASTER_GET_HS")]
			public const int I2cMasterGetHs = 83;
			// Metadata.xml XPath field reference: path="/api/package[@name='com.calvolor.j2xx.ft4222']/class[@name='FT_4222_Defines$I2C_CMD']/field[@name='I2C_MASTER_GET_I2CMTP']"
			[Register ("I2C_MASTER_GET_I2CMTP")]
			public const int I2cMasterGetI2cmtp = 82;
			// Metadata.xml XPath field reference: path="/api/package[@name='com.calvolor.j2xx.ft4222']/class[@name='FT_4222_Defines$I2C_CMD']/field[@name='I2C_MASTER_GET_STATUS']"
			[Register ("I2C_MASTER_GET_STATUS")]
			public const int I2cMasterGetStatus = 80;
			// Metadata.xml XPath field reference: path="/api/package[@name='com.calvolor.j2xx.ft4222']/class[@name='FT_4222_Defines$I2C_CMD']/field[@name='I2C_MASTER_RESET']"
			[Register ("I2C_MASTER_RESET")]
			public const int I2cMasterReset = 81;
			// Metadata.xml XPath field reference: path="/api/package[@name='com.calvolor.j2xx.ft4222']/class[@name='FT_4222_Defines$I2C_CMD']/field[@name='I2C_MASTER_SET_HS']"
			[Register ("I2C_MASTER_SET_HS")]
			public const int I2cMasterSetHs = 83;
			// Metadata.xml XPath field reference: path="/api/package[@name='com.calvolor.j2xx.ft4222']/class[@name='FT_4222_Defines$I2C_CMD']/field[@name='I2C_MASTER_SET_I2CMTP']"
			[Register ("I2C_MASTER_SET_I2CMTP")]
			public const int I2cMasterSetI2cmtp = 82;
			// Metadata.xml XPath field reference: path="/api/package[@name='com.calvolor.j2xx.ft4222']/class[@name='FT_4222_Defines$I2C_CMD']/field[@name='I2C_MASTER_STATUS']"
			[Register ("I2C_MASTER_STATUS")]
			public const int I2cMasterStatus = 245;
			// Metadata.xml XPath field reference: path="/api/package[@name='com.calvolor.j2xx.ft4222']/class[@name='FT_4222_Defines$I2C_CMD']/field[@name='I2C_SLAVE_GET_I2CSADR']"
			[Register ("I2C_SLAVE_GET_I2CSADR")]
			public const int I2cSlaveGetI2csadr = 92;
			// Metadata.xml XPath field reference: path="/api/package[@name='com.calvolor.j2xx.ft4222']/class[@name='FT_4222_Defines$I2C_CMD']/field[@name='I2C_SLAVE_GET_STATUS']"
			[Register ("I2C_SLAVE_GET_STATUS")]
			public const int I2cSlaveGetStatus = 90;
			// Metadata.xml XPath field reference: path="/api/package[@name='com.calvolor.j2xx.ft4222']/class[@name='FT_4222_Defines$I2C_CMD']/field[@name='I2C_SLAVE_RESET']"
			[Register ("I2C_SLAVE_RESET")]
			public const int I2cSlaveReset = 91;

			// Metadata.xml XPath field reference: path="/api/package[@name='com.calvolor.j2xx.ft4222']/class[@name='FT_4222_Defines$I2C_CMD']/field[@name='I2C_SLAVE_SET_I2CSADR']"
			[Register ("I2C_SLAVE_SET_I2CSADR")]
			public const int I2cSlaveSetI2csadr = 92;

			/// <summary>
			/// Constructor ID cache for I2C_CMD. Several get and set codes above share one value:
			/// the HS pair is 83, the I2CMTP pair 82 and the I2CSADR pair 92, so a switch can name
			/// only one of each pair. Master codes sit at 80 to 83, slave codes at 90 to 92, and
			/// I2cMasterStatus is 245.
			/// </summary>
			static IntPtr id_ctor_Lcom_calvolor_j2xx_ft4222_FT_4222_Defines_;
			/// <summary>
			/// I2C_CMD class reference cache.
			/// </summary>
			internal static IntPtr java_class_handle;
			/// <summary>
			/// Resolves FT_4222_Defines$I2C_CMD.
			/// </summary>
			internal static IntPtr class_ref {
				get {
					return JNIEnv.FindClass ("com/calvolor/j2xx/ft4222/FT_4222_Defines$I2C_CMD", ref java_class_handle);
				}
			}

			/// <summary>
			/// Threshold Java class for I2C_CMD.
			/// </summary>
			protected override IntPtr ThresholdClass {
				get { return class_ref; }
			}

			/// <summary>
			/// Threshold managed type for I2C_CMD.
			/// </summary>
			protected override global::System.Type ThresholdType {
				get { return typeof (I2C_CMD); }
			}

			// Metadata.xml XPath constructor reference: path="/api/package[@name='com.calvolor.j2xx.ft4222']/class[@name='FT_4222_Defines$I2C_CMD']/constructor[@name='FT_4222_Defines.I2C_CMD' and count(parameter)=1 and parameter[1][@type='com.calvolor.j2xx.ft4222.FT_4222_Defines']]"
			[Register (".ctor", "(Lcom/calvolor/j2xx/ft4222/FT_4222_Defines;)V", "")]
			public unsafe I2C_CMD (global::Com.Calvolor.J2xx.Ft4222.FT_4222_Defines __self)
				: base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
			{
				// Already bound: return without creating.
				if (Handle != IntPtr.Zero)
					return;

				// One-element stack argument array.
				JValue* __args = stackalloc JValue [1];
				// Stores the enclosing object.
				__args [0] = new JValue (__self);
				// Managed subclasses use the runtime type's Java class.
				if (GetType () != typeof (I2C_CMD)) {
					// Allocates with the derived signature and binds.
					SetHandle (
							global::Android.Runtime.JNIEnv.StartCreateInstance (GetType (), "(L" + JNIEnv.GetJniName (GetType ().DeclaringType) + ";)V", __args),
							JniHandleOwnership.TransferLocalRef);
					// Runs the constructor with the outer-object argument.
					global::Android.Runtime.JNIEnv.FinishCreateInstance (Handle, "(L" + JNIEnv.GetJniName (GetType ().DeclaringType) + ";)V", __args);
					// Returns so no second object is created.
					return;
				}

				// Fetches the I2C_CMD constructor ID once.
				if (id_ctor_Lcom_calvolor_j2xx_ft4222_FT_4222_Defines_ == IntPtr.Zero)
					id_ctor_Lcom_calvolor_j2xx_ft4222_FT_4222_Defines_ = JNIEnv.GetMethodID (class_ref, "<init>", "(Lcom/calvolor/j2xx/ft4222/FT_4222_Defines;)V");
				// Allocates and binds the exact I2C_CMD object.
				SetHandle (
						global::Android.Runtime.JNIEnv.StartCreateInstance (class_ref, id_ctor_Lcom_calvolor_j2xx_ft4222_FT_4222_Defines_, __args),
						JniHandleOwnership.TransferLocalRef);
				// Finishes its construction.
				JNIEnv.FinishCreateInstance (Handle, class_ref, id_ctor_Lcom_calvolor_j2xx_ft4222_FT_4222_Defines_, __args);
			}

			/// <summary>
			/// Wraps an existing Java I2C_CMD reference.
			/// </summary>
			protected I2C_CMD (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}
		}

		// Metadata.xml XPath class reference: path="/api/package[@name='com.calvolor.j2xx.ft4222']/class[@name='FT_4222_Defines$I2C_MasterFlag']"
		[Register ("com/calvolor/j2xx/ft4222/FT_4222_Defines$I2C_MasterFlag", DoNotGenerateAcw=true)]
		public class I2C_MasterFlag : global::Java.Lang.Object {
			// Metadata.xml XPath field reference: path="/api/package[@name='com.calvolor.j2xx.ft4222']/class[@name='FT_4222_Defines$I2C_MasterFlag']/field[@name='NONE']"
			[Register ("NONE")]
			public const int None = 128;
			// Metadata.xml XPath field reference: path="/api/package[@name='com.calvolor.j2xx.ft4222']/class[@name='FT_4222_Defines$I2C_MasterFlag']/field[@name='Repeated_START']"
			[Register ("Repeated_START")]
			public const int RepeatedSTART = 3;
			// Metadata.xml XPath field reference: path="/api/package[@name='com.calvolor.j2xx.ft4222']/class[@name='FT_4222_Defines$I2C_MasterFlag']/field[@name='START']"
			[Register ("START")]
			public const int Start = 2;
			// Metadata.xml XPath field reference: path="/api/package[@name='com.calvolor.j2xx.ft4222']/class[@name='FT_4222_Defines$I2C_MasterFlag']/field[@name='START_AND_STOP']"
			[Register ("START_AND_STOP")]
			public const int StartAndStop = 6;
			// Metadata.xml XPath field reference: path="/api/package[@name='com.calvolor.j2xx.ft4222']/class[@name='FT_4222_Defines$I2C_MasterFlag']/field[@name='STOP']"
			[Register ("STOP")]
			public const int Stop = 4;

			/// <summary>
			/// Constructor ID cache for I2C_MasterFlag. The flags combine bitwise: StartAndStop is
			/// 6, which is Start (2) | Stop (4), and RepeatedSTART is 3, which is Start | 1. None
			/// is 128, not 0, so a zero-initialized value is not None.
			/// </summary>
			static IntPtr id_ctor_Lcom_calvolor_j2xx_ft4222_FT_4222_Defines_;
			/// <summary>
			/// I2C_MasterFlag class reference cache.
			/// </summary>
			internal static IntPtr java_class_handle;
			/// <summary>
			/// Resolves FT_4222_Defines$I2C_MasterFlag.
			/// </summary>
			internal static IntPtr class_ref {
				get {
					return JNIEnv.FindClass ("com/calvolor/j2xx/ft4222/FT_4222_Defines$I2C_MasterFlag", ref java_class_handle);
				}
			}

			/// <summary>
			/// Java class reported for the threshold check.
			/// </summary>
			protected override IntPtr ThresholdClass {
				get { return class_ref; }
			}

			/// <summary>
			/// Managed type reported for the threshold check.
			/// </summary>
			protected override global::System.Type ThresholdType {
				get { return typeof (I2C_MasterFlag); }
			}

			// Metadata.xml XPath constructor reference: path="/api/package[@name='com.calvolor.j2xx.ft4222']/class[@name='FT_4222_Defines$I2C_MasterFlag']/constructor[@name='FT_4222_Defines.I2C_MasterFlag' and count(parameter)=1 and parameter[1][@type='com.calvolor.j2xx.ft4222.FT_4222_Defines']]"
			[Register (".ctor", "(Lcom/calvolor/j2xx/ft4222/FT_4222_Defines;)V", "")]
			public unsafe I2C_MasterFlag (global::Com.Calvolor.J2xx.Ft4222.FT_4222_Defines __self)
				: base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
			{
				// Skips creation when a Java object is already bound.
				if (Handle != IntPtr.Zero)
					return;

				// Stack storage for the single argument.
				JValue* __args = stackalloc JValue [1];
				// The outer instance fills it.
				__args [0] = new JValue (__self);
				// Subclass creation uses the runtime type.
				if (GetType () != typeof (I2C_MasterFlag)) {
					// Derived signature; allocate and bind.
					SetHandle (
							global::Android.Runtime.JNIEnv.StartCreateInstance (GetType (), "(L" + JNIEnv.GetJniName (GetType ().DeclaringType) + ";)V", __args),
							JniHandleOwnership.TransferLocalRef);
					// Constructs with the argument array.
					global::Android.Runtime.JNIEnv.FinishCreateInstance (Handle, "(L" + JNIEnv.GetJniName (GetType ().DeclaringType) + ";)V", __args);
					// Returns after the subclass path.
					return;
				}

				// Looks up the I2C_MasterFlag constructor ID only once.
				if (id_ctor_Lcom_calvolor_j2xx_ft4222_FT_4222_Defines_ == IntPtr.Zero)
					id_ctor_Lcom_calvolor_j2xx_ft4222_FT_4222_Defines_ = JNIEnv.GetMethodID (class_ref, "<init>", "(Lcom/calvolor/j2xx/ft4222/FT_4222_Defines;)V");
				// Allocates and binds an exact instance.
				SetHandle (
						global::Android.Runtime.JNIEnv.StartCreateInstance (class_ref, id_ctor_Lcom_calvolor_j2xx_ft4222_FT_4222_Defines_, __args),
						JniHandleOwnership.TransferLocalRef);
				// Runs its constructor with the enclosing object.
				JNIEnv.FinishCreateInstance (Handle, class_ref, id_ctor_Lcom_calvolor_j2xx_ft4222_FT_4222_Defines_, __args);
			}

			/// <summary>
			/// Wraps an existing Java I2C_MasterFlag reference.
			/// </summary>
			protected I2C_MasterFlag (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}
		}

		// Metadata.xml XPath class reference: path="/api/package[@name='com.calvolor.j2xx.ft4222']/class[@name='FT_4222_Defines$SPI_CMD']"
		[Register ("com/calvolor/j2xx/ft4222/FT_4222_Defines$SPI_CMD", DoNotGenerateAcw=true)]
		public class SPI_CMD : global::Java.Lang.Object {
			// Metadata.xml XPath field reference: path="/api/package[@name='com.calvolor.j2xx.ft4222']/class[@name='FT_4222_Defines$SPI_CMD']/field[@name='SPI_GET_CONFIG']"
			[Register ("SPI_GET_CONFIG")]
			public const int SpiGetConfig = 64;
			// Metadata.xml XPath field reference: path="/api/package[@name='com.calvolor.j2xx.ft4222']/class[@name='FT_4222_Defines$SPI_CMD']/field[@name='SPI_GET_STATUS']"
			[Register ("SPI_GET_STATUS")]
			public const int SpiGetStatus = 65;
			// Metadata.xml XPath field reference: path="/api/package[@name='com.calvolor.j2xx.ft4222']/class[@name='FT_4222_Defines$SPI_CMD']/field[@name='SPI_SET_CLK']"
			[Register ("SPI_SET_CLK")]
			public const int SpiSetClk = 68;
			// Metadata.xml XPath field reference: path="/api/package[@name='com.calvolor.j2xx.ft4222']/class[@name='FT_4222_Defines$SPI_CMD']/field[@name='SPI_SET_CPHA']"
			[Register ("SPI_SET_CPHA")]
			public const int SpiSetCpha = 70;
			// Metadata.xml XPath field reference: path="/api/package[@name='com.calvolor.j2xx.ft4222']/class[@name='FT_4222_Defines$SPI_CMD']/field[@name='SPI_SET_CPOL']"
			[Register ("SPI_SET_CPOL")]
			public const int SpiSetCpol = 69;
			// Metadata.xml XPath field reference: path="/api/package[@name='com.calvolor.j2xx.ft4222']/class[@name='FT_4222_Defines$SPI_CMD']/field[@name='SPI_SET_IO']"
			[Register ("SPI_SET_IO")]
			public const int SpiSetIo = 66;
			// Metadata.xml XPath field reference: path="/api/package[@name='com.calvolor.j2xx.ft4222']/class[@name='FT_4222_Defines$SPI_CMD']/field[@name='SPI_SET_RESET_TRANSACTION']"
			[Register ("SPI_SET_RESET_TRANSACTION")]
			public const int SpiSetResetTransaction = 73;
			// Metadata.xml XPath field reference: path="/api/package[@name='com.calvolor.j2xx.ft4222']/class[@name='FT_4222_Defines$SPI_CMD']/field[@name='SPI_SET_RESTART_CONTROLLER']"
			[Register ("SPI_SET_RESTART_CONTROLLER")]
			public const int SpiSetRestartController = 74;
			// Metadata.xml XPath field reference: path="/api/package[@name='com.calvolor.j2xx.ft4222']/class[@name='FT_4222_Defines$SPI_CMD']/field[@name='SPI_SET_SLAVE_MAP']"
			[Register ("SPI_SET_SLAVE_MAP")]
			public const int SpiSetSlaveMap = 72;
			// Metadata.xml XPath field reference: path="/api/package[@name='com.calvolor.j2xx.ft4222']/class[@name='FT_4222_Defines$SPI_CMD']/field[@name='SPI_SET_SS']"
			[Register ("SPI_SET_SS")]
			public const int SpiSetSs = 67;
			// Metadata.xml XPath field reference: path="/api/package[@name='com.calvolor.j2xx.ft4222']/class[@name='FT_4222_Defines$SPI_CMD']/field[@name='SPI_SET_TURBO']"
			[Register ("SPI_SET_TURBO")]
			public const int SpiSetTurbo = 71;

			/// <summary>
			/// Constructor ID cache for SPI_CMD. Its eleven codes cover 64 to 74 with no gaps or
			/// repeats, one value per name, so every name can be a separate switch label.
			/// </summary>
			static IntPtr id_ctor_Lcom_calvolor_j2xx_ft4222_FT_4222_Defines_;
			/// <summary>
			/// SPI_CMD class reference cache.
			/// </summary>
			internal static IntPtr java_class_handle;
			/// <summary>
			/// Resolves FT_4222_Defines$SPI_CMD.
			/// </summary>
			internal static IntPtr class_ref {
				get {
					return JNIEnv.FindClass ("com/calvolor/j2xx/ft4222/FT_4222_Defines$SPI_CMD", ref java_class_handle);
				}
			}

			/// <summary>
			/// Threshold Java class for SPI_CMD.
			/// </summary>
			protected override IntPtr ThresholdClass {
				get { return class_ref; }
			}

			/// <summary>
			/// Threshold managed type for SPI_CMD.
			/// </summary>
			protected override global::System.Type ThresholdType {
				get { return typeof (SPI_CMD); }
			}

			// Metadata.xml XPath constructor reference: path="/api/package[@name='com.calvolor.j2xx.ft4222']/class[@name='FT_4222_Defines$SPI_CMD']/constructor[@name='FT_4222_Defines.SPI_CMD' and count(parameter)=1 and parameter[1][@type='com.calvolor.j2xx.ft4222.FT_4222_Defines']]"
			[Register (".ctor", "(Lcom/calvolor/j2xx/ft4222/FT_4222_Defines;)V", "")]
			public unsafe SPI_CMD (global::Com.Calvolor.J2xx.Ft4222.FT_4222_Defines __self)
				: base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
			{
				// Nothing to do if a Java object already exists for this wrapper.
				if (Handle != IntPtr.Zero)
					return;

				// JNI argument block of length one.
				JValue* __args = stackalloc JValue [1];
				// Holds the enclosing instance.
				__args [0] = new JValue (__self);
				// Managed subclasses go through their own Java class.
				if (GetType () != typeof (SPI_CMD)) {
					// Runtime signature; allocate and bind before construction.
					SetHandle (
							global::Android.Runtime.JNIEnv.StartCreateInstance (GetType (), "(L" + JNIEnv.GetJniName (GetType ().DeclaringType) + ";)V", __args),
							JniHandleOwnership.TransferLocalRef);
					// Constructor call with the outer object.
					global::Android.Runtime.JNIEnv.FinishCreateInstance (Handle, "(L" + JNIEnv.GetJniName (GetType ().DeclaringType) + ";)V", __args);
					// Ends the subclass path.
					return;
				}

				// The SPI_CMD constructor ID is resolved once.
				if (id_ctor_Lcom_calvolor_j2xx_ft4222_FT_4222_Defines_ == IntPtr.Zero)
					id_ctor_Lcom_calvolor_j2xx_ft4222_FT_4222_Defines_ = JNIEnv.GetMethodID (class_ref, "<init>", "(Lcom/calvolor/j2xx/ft4222/FT_4222_Defines;)V");
				// Exact-type allocation and binding.
				SetHandle (
						global::Android.Runtime.JNIEnv.StartCreateInstance (class_ref, id_ctor_Lcom_calvolor_j2xx_ft4222_FT_4222_Defines_, __args),
						JniHandleOwnership.TransferLocalRef);
				// Completes SPI_CMD construction.
				JNIEnv.FinishCreateInstance (Handle, class_ref, id_ctor_Lcom_calvolor_j2xx_ft4222_FT_4222_Defines_, __args);
			}

			/// <summary>
			/// Wraps an existing Java SPI_CMD reference.
			/// </summary>
			protected SPI_CMD (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}
		}

		// Metadata.xml XPath class reference: path="/api/package[@name='com.calvolor.j2xx.ft4222']/class[@name='FT_4222_Defines$SPI_DrivingStrength']"
		[Register ("com/calvolor/j2xx/ft4222/FT_4222_Defines$SPI_DrivingStrength", DoNotGenerateAcw=true)]
		public class SPI_DrivingStrength : global::Java.Lang.Object {
			// Metadata.xml XPath field reference: path="/api/package[@name='com.calvolor.j2xx.ft4222']/class[@name='FT_4222_Defines$SPI_DrivingStrength']/field[@name='DS_12MA']"
			[Register ("DS_12MA")]
			public const int Ds12ma = 2;
			// Metadata.xml XPath field reference: path="/api/package[@name='com.calvolor.j2xx.ft4222']/class[@name='FT_4222_Defines$SPI_DrivingStrength']/field[@name='DS_16MA']"
			[Register ("DS_16MA")]
			public const int Ds16ma = 3;
			// Metadata.xml XPath field reference: path="/api/package[@name='com.calvolor.j2xx.ft4222']/class[@name='FT_4222_Defines$SPI_DrivingStrength']/field[@name='DS_4MA']"
			[Register ("DS_4MA")]
			public const int Ds4ma = 0;
			// Metadata.xml XPath field reference: path="/api/package[@name='com.calvolor.j2xx.ft4222']/class[@name='FT_4222_Defines$SPI_DrivingStrength']/field[@name='DS_8MA']"
			[Register ("DS_8MA")]
			public const int Ds8ma = 1;

			/// <summary>
			/// Constructor ID cache for SPI_DrivingStrength. The strength codes rise with the
			/// milliamp figure in each name: a code v stands for 4 × (v + 1) mA, so Ds12ma is 2
			/// because 4 × 3 = 12, and Ds4ma is 0.
			/// </summary>
			static IntPtr id_ctor_Lcom_calvolor_j2xx_ft4222_FT_4222_Defines_;
			/// <summary>
			/// SPI_DrivingStrength class reference cache.
			/// </summary>
			internal static IntPtr java_class_handle;
			/// <summary>
			/// Resolves FT_4222_Defines$SPI_DrivingStrength.
			/// </summary>
			internal static IntPtr class_ref {
				get {
					return JNIEnv.FindClass ("com/calvolor/j2xx/ft4222/FT_4222_Defines$SPI_DrivingStrength", ref java_class_handle);
				}
			}

			/// <summary>
			/// Java class used for the threshold check.
			/// </summary>
			protected override IntPtr ThresholdClass {
				get { return class_ref; }
			}

			/// <summary>
			/// Managed type used for the threshold check.
			/// </summary>
			protected override global::System.Type ThresholdType {
				get { return typeof (SPI_DrivingStrength); }
			}

			// Metadata.xml XPath constructor reference: path="/api/package[@name='com.calvolor.j2xx.ft4222']/class[@name='FT_4222_Defines$SPI_DrivingStrength']/constructor[@name='FT_4222_Defines.SPI_DrivingStrength' and count(parameter)=1 and parameter[1][@type='com.calvolor.j2xx.ft4222.FT_4222_Defines']]"
			[Register (".ctor", "(Lcom/calvolor/j2xx/ft4222/FT_4222_Defines;)V", "")]
			public unsafe SPI_DrivingStrength (global::Com.Calvolor.J2xx.Ft4222.FT_4222_Defines __self)
				: base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
			{
				// Returns if a Java object is already attached.
				if (Handle != IntPtr.Zero)
					return;

				// Stack buffer for the constructor argument.
				JValue* __args = stackalloc JValue [1];
				// Stores the outer instance.
				__args [0] = new JValue (__self);
				// Subclass path selected by runtime type.
				if (GetType () != typeof (SPI_DrivingStrength)) {
					// Allocates via the derived signature and binds.
					SetHandle (
							global::Android.Runtime.JNIEnv.StartCreateInstance (GetType (), "(L" + JNIEnv.GetJniName (GetType ().DeclaringType) + ";)V", __args),
							JniHandleOwnership.TransferLocalRef);
					// Constructs with the outer-object argument.
					global::Android.Runtime.JNIEnv.FinishCreateInstance (Handle, "(L" + JNIEnv.GetJniName (GetType ().DeclaringType) + ";)V", __args);
					// Leaves before the exact-type path.
					return;
				}

				// Looks up the constructor ID once and caches it.
				if (id_ctor_Lcom_calvolor_j2xx_ft4222_FT_4222_Defines_ == IntPtr.Zero)
					id_ctor_Lcom_calvolor_j2xx_ft4222_FT_4222_Defines_ = JNIEnv.GetMethodID (class_ref, "<init>", "(Lcom/calvolor/j2xx/ft4222/FT_4222_Defines;)V");
				// Allocates and binds an exact SPI_DrivingStrength object.
				SetHandle (
						global::Android.Runtime.JNIEnv.StartCreateInstance (class_ref, id_ctor_Lcom_calvolor_j2xx_ft4222_FT_4222_Defines_, __args),
						JniHandleOwnership.TransferLocalRef);
				// Completes construction with the enclosing object.
				JNIEnv.FinishCreateInstance (Handle, class_ref, id_ctor_Lcom_calvolor_j2xx_ft4222_FT_4222_Defines_, __args);
			}

			/// <summary>
			/// Wraps an existing Java SPI_DrivingStrength reference.
			/// </summary>
			protected SPI_DrivingStrength (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}
		}

		// Metadata.xml XPath class reference: path="/api/package[@name='com.calvolor.j2xx.ft4222']/class[@name='FT_4222_Defines$SPI_SLAVE_CMD']"
		[Register ("com/calvolor/j2xx/ft4222/FT_4222_Defines$SPI_SLAVE_CMD", DoNotGenerateAcw=true)]
		public class SPI_SLAVE_CMD : global::Java.Lang.Object {
			// Metadata.xml XPath field reference: path="/api/package[@name='com.calvolor.j2xx.ft4222']/class[@name='FT_4222_Defines$SPI_SLAVE_CMD']/field[@name='FT4222_SPI_SLAVE_SYNC_WORD']"
			[Register ("FT4222_SPI_SLAVE_SYNC_WORD")]
			public const int Ft4222SpiSlaveSyncWord = 90;
			// Metadata.xml XPath field reference: path="/api/package[@name='com.calvolor.j2xx.ft4222']/class[@name='FT_4222_Defines$SPI_SLAVE_CMD']/field[@name='SPI_ACK']"
			[Register ("SPI_ACK")]
			public const int SpiAck = 132;
			// Metadata.xml XPath field reference: path="/api/package[@name='com.calvolor.j2xx.ft4222']/class[@name='FT_4222_Defines$SPI_SLAVE_CMD']/field[@name='SPI_MASTER_TRANSFER']"
			[Register ("SPI_MASTER_TRANSFER")]
			public const int SpiMasterTransfer = 128;
			// Metadata.xml XPath field reference: path="/api/package[@name='com.calvolor.j2xx.ft4222']/class[@name='FT_4222_Defines$SPI_SLAVE_CMD']/field[@name='SPI_SHART_SLAVE_TRANSFER']"
			[Register ("SPI_SHART_SLAVE_TRANSFER")]
			public const int SpiShartSlaveTransfer = 131;
			// Metadata.xml XPath field reference: path="/api/package[@name='com.calvolor.j2xx.ft4222']/class[@name='FT_4222_Defines$SPI_SLAVE_CMD']/field[@name='SPI_SHORT_MASTER_TRANSFER']"
			[Register ("SPI_SHORT_MASTER_TRANSFER")]
			public const int SpiShortMasterTransfer = 130;
			// Metadata.xml XPath field reference: path="/api/package[@name='com.calvolor.j2xx.ft4222']/class[@name='FT_4222_Defines$SPI_SLAVE_CMD']/field[@name='SPI_SLAVE_TRANSFER']"
			[Register ("SPI_SLAVE_TRANSFER")]
			public const int SpiSlaveTransfer = 129;

			/// <summary>
			/// Constructor ID cache for SPI_SLAVE_CMD. Apart from Ft4222SpiSlaveSyncWord (90), its
			/// codes fill 128 to 132 with no gaps: master transfer 128, slave transfer 129, short
			/// master 130, short slave 131 and acknowledge 132.
			/// </summary>
			static IntPtr id_ctor_Lcom_calvolor_j2xx_ft4222_FT_4222_Defines_;
			/// <summary>
			/// SPI_SLAVE_CMD class reference cache.
			/// </summary>
			internal static IntPtr java_class_handle;
			/// <summary>
			/// Resolves FT_4222_Defines$SPI_SLAVE_CMD.
			/// </summary>
			internal static IntPtr class_ref {
				get {
					return JNIEnv.FindClass ("com/calvolor/j2xx/ft4222/FT_4222_Defines$SPI_SLAVE_CMD", ref java_class_handle);
				}
			}

			/// <summary>
			/// Threshold Java class for SPI_SLAVE_CMD.
			/// </summary>
			protected override IntPtr ThresholdClass {
				get { return class_ref; }
			}

			/// <summary>
			/// Threshold managed type for SPI_SLAVE_CMD.
			/// </summary>
			protected override global::System.Type ThresholdType {
				get { return typeof (SPI_SLAVE_CMD); }
			}

			// Metadata.xml XPath constructor reference: path="/api/package[@name='com.calvolor.j2xx.ft4222']/class[@name='FT_4222_Defines$SPI_SLAVE_CMD']/constructor[@name='FT_4222_Defines.SPI_SLAVE_CMD' and count(parameter)=1 and parameter[1][@type='com.calvolor.j2xx.ft4222.FT_4222_Defines']]"
			[Register (".ctor", "(Lcom/calvolor/j2xx/ft4222/FT_4222_Defines;)V", "")]
			public unsafe SPI_SLAVE_CMD (global::Com.Calvolor.J2xx.Ft4222.FT_4222_Defines __self)
				: base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
			{
				// Already bound: skip creation.
				if (Handle != IntPtr.Zero)
					return;

				// One JValue on the stack for the argument.
				JValue* __args = stackalloc JValue [1];
				// Holds the enclosing object.
				__args [0] = new JValue (__self);
				// Subclasses are instantiated through their own Java class.
				if (GetType () != typeof (SPI_SLAVE_CMD)) {
					// Derived signature; allocate and bind before construction.
					SetHandle (
							global::Android.Runtime.JNIEnv.StartCreateInstance (GetType (), "(L" + JNIEnv.GetJniName (GetType ().DeclaringType) + ";)V", __args),
							JniHandleOwnership.TransferLocalRef);
					// Runs the matching constructor.
					global::Android.Runtime.JNIEnv.FinishCreateInstance (Handle, "(L" + JNIEnv.GetJniName (GetType ().DeclaringType) + ";)V", __args);
					// Returns after the subclass construction.
					return;
				}

				// Resolves the SPI_SLAVE_CMD constructor ID on first exact-type use.
				if (id_ctor_Lcom_calvolor_j2xx_ft4222_FT_4222_Defines_ == IntPtr.Zero)
					id_ctor_Lcom_calvolor_j2xx_ft4222_FT_4222_Defines_ = JNIEnv.GetMethodID (class_ref, "<init>", "(Lcom/calvolor/j2xx/ft4222/FT_4222_Defines;)V");
				// Allocates and binds the exact instance.
				SetHandle (
						global::Android.Runtime.JNIEnv.StartCreateInstance (class_ref, id_ctor_Lcom_calvolor_j2xx_ft4222_FT_4222_Defines_, __args),
						JniHandleOwnership.TransferLocalRef);
				// Finishes construction with the outer object.
				JNIEnv.FinishCreateInstance (Handle, class_ref, id_ctor_Lcom_calvolor_j2xx_ft4222_FT_4222_Defines_, __args);
			}

			/// <summary>
			/// Wraps an existing Java SPI_SLAVE_CMD reference.
			/// </summary>
			protected SPI_SLAVE_CMD (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}
		}

		// Metadata.xml XPath class reference: path="/api/package[@name='com.calvolor.j2xx.ft4222']/class[@name='FT_4222_Defines$SPI_SS']"
		[Register ("com/calvolor/j2xx/ft4222/FT_4222_Defines$SPI_SS", DoNotGenerateAcw=true)]
		public class SPI_SS : global::Java.Lang.Object {
			// Metadata.xml XPath field reference: path="/api/package[@name='com.calvolor.j2xx.ft4222']/class[@name='FT_4222_Defines$SPI_SS']/field[@name='SPI_SS_NEGTIVE']"
			[Register ("SPI_SS_NEGTIVE")]
			public const int SpiSsNegtive = 0;
			// Metadata.xml XPath field reference: path="/api/package[@name='com.calvolor.j2xx.ft4222']/class[@name='FT_4222_Defines$SPI_SS']/field[@name='SPI_SS_POSITIVE']"
			[Register ("SPI_SS_POSITIVE")]
			public const int SpiSsPositive = 1;

			/// <summary>
			/// Constructor ID cache for SPI_SS. SpiSsNegtive is 0 and SpiSsPositive is 1, so a
			/// zero-initialized value selects the negative setting.
			/// </summary>
			static IntPtr id_ctor_Lcom_calvolor_j2xx_ft4222_FT_4222_Defines_;
			/// <summary>
			/// SPI_SS class reference cache.
			/// </summary>
			internal static IntPtr java_class_handle;
			/// <summary>
			/// Resolves FT_4222_Defines$SPI_SS.
			/// </summary>
			internal static IntPtr class_ref {
				get {
					return JNIEnv.FindClass ("com/calvolor/j2xx/ft4222/FT_4222_Defines$SPI_SS", ref java_class_handle);
				}
			}

			/// <summary>
			/// Java class reported as the threshold.
			/// </summary>
			protected override IntPtr ThresholdClass {
				get { return class_ref; }
			}

			/// <summary>
			/// Managed type reported as the threshold.
			/// </summary>
			protected override global::System.Type ThresholdType {
				get { return typeof (SPI_SS); }
			}

			// Metadata.xml XPath constructor reference: path="/api/package[@name='com.calvolor.j2xx.ft4222']/class[@name='FT_4222_Defines$SPI_SS']/constructor[@name='FT_4222_Defines.SPI_SS' and count(parameter)=1 and parameter[1][@type='com.calvolor.j2xx.ft4222.FT_4222_Defines']]"
			[Register (".ctor", "(Lcom/calvolor/j2xx/ft4222/FT_4222_Defines;)V", "")]
			public unsafe SPI_SS (global::Com.Calvolor.J2xx.Ft4222.FT_4222_Defines __self)
				: base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
			{
				// Returns when the wrapper already has a Java object.
				if (Handle != IntPtr.Zero)
					return;

				// Single-slot stack argument buffer.
				JValue* __args = stackalloc JValue [1];
				// Puts the enclosing instance in it.
				__args [0] = new JValue (__self);
				// Subclass path chosen by runtime type.
				if (GetType () != typeof (SPI_SS)) {
					// Allocates with the derived signature and binds the object.
					SetHandle (
							global::Android.Runtime.JNIEnv.StartCreateInstance (GetType (), "(L" + JNIEnv.GetJniName (GetType ().DeclaringType) + ";)V", __args),
							JniHandleOwnership.TransferLocalRef);
					// Constructs with the outer-object argument.
					global::Android.Runtime.JNIEnv.FinishCreateInstance (Handle, "(L" + JNIEnv.GetJniName (GetType ().DeclaringType) + ";)V", __args);
					// Returns so the exact-type allocation is skipped.
					return;
				}

				// Looks up the SPI_SS constructor ID once.
				if (id_ctor_Lcom_calvolor_j2xx_ft4222_FT_4222_Defines_ == IntPtr.Zero)
					id_ctor_Lcom_calvolor_j2xx_ft4222_FT_4222_Defines_ = JNIEnv.GetMethodID (class_ref, "<init>", "(Lcom/calvolor/j2xx/ft4222/FT_4222_Defines;)V");
				// Allocates and binds an exact SPI_SS object.
				SetHandle (
						global::Android.Runtime.JNIEnv.StartCreateInstance (class_ref, id_ctor_Lcom_calvolor_j2xx_ft4222_FT_4222_Defines_, __args),
						JniHandleOwnership.TransferLocalRef);
				// Runs its constructor with the enclosing object, completing the instance.
				JNIEnv.FinishCreateInstance (Handle, class_ref, id_ctor_Lcom_calvolor_j2xx_ft4222_FT_4222_Defines_, __args);
			}

			/// <summary>
			/// Wraps an existing Java SPI_SS reference; no Java constructor runs.
			/// </summary>
			protected SPI_SS (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}
		}
	}
}
