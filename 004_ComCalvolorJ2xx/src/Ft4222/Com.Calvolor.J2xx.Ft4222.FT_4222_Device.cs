/*
 * Wraps a Java device class through JNI so .NET code can call its methods and fields, and so Java
 * can call back into .NET overrides of them. Each Java method or field is found once by name and
 * signature on the cached class handle, and its ID is stored in a static field. Each overridable
 * member also has a static handler and an n_ callback, both named in its Register attribute, which
 * Java uses when a .NET subclass overrides the member. Calls made from the exact bound type
 * dispatch virtually, while calls from a .NET subclass go non-virtually to the Java
 * implementation. An instance is built from an FT_Device wrapper, and the Java fields TAG and
 * mFtDev are read and written directly.
 */
using System;
using Android.Runtime;

namespace Com.Calvolor.J2xx.Ft4222
{
	/// <summary>
	/// <para>Device class for user to control FT4222 device. </para>
	/// </summary>
	[global::Android.Runtime.Register ("com/calvolor/j2xx/ft4222/FT_4222_Device", DoNotGenerateAcw=true)]
	public class FT_4222_Device : global::Java.Lang.Object {
		/// <summary>
		/// Field IDs for TAG and mFtDev are looked up lazily on first access, and IntPtr.Zero means
		/// not yet resolved. They are shared by every instance, because IDs belong to the class,
		/// not the object.
		/// </summary>
		static IntPtr TAG_jfieldId;
		static IntPtr mFtDev_jfieldId;

		/// <summary>
		/// Filled in by JNIEnv.FindClass through the ref argument on the first read of class_ref;
		/// later reads reuse the cached handle.
		/// </summary>
		internal static IntPtr java_class_handle;
		internal static IntPtr class_ref {
			get {
				return JNIEnv.FindClass ("com/calvolor/j2xx/ft4222/FT_4222_Device", ref java_class_handle);
			}
		}

		/// <summary>
		/// The Java class used as the lower bound for non-virtual calls made on behalf of .NET
		/// subclasses.
		/// </summary>
		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		/// <summary>
		/// Each member compares this with GetType() to decide whether the caller is this exact type
		/// or a .NET subclass.
		/// </summary>
		protected override global::System.Type ThresholdType {
			get { return typeof (FT_4222_Device); }
		}

		/// <summary>
		/// Used when wrapping an existing Java object. transfer says whether this wrapper takes
		/// over the reference or must leave it to the caller.
		/// </summary>
		protected FT_4222_Device (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

		/// <summary>
		/// Constructor ID, cached only on the exact-type path below; the subclass path resolves its
		/// constructor by signature on each construction.
		/// </summary>
		static IntPtr id_ctor_Lcom_calvolor_j2xx_FT_Device_;
		// Metadata.xml XPath constructor reference: path="/api/package[@name='com.calvolor.j2xx.ft4222']/class[@name='FT_4222_Device']/constructor[@name='FT_4222_Device' and count(parameter)=1 and parameter[1][@type='com.calvolor.j2xx.FT_Device']]"
		[Register (".ctor", "(Lcom/calvolor/j2xx/FT_Device;)V", "")]
		public unsafe FT_4222_Device (global::Com.Calvolor.J2xx.FT_Device p0) : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// A non-zero Handle means the base constructor already bound this wrapper to a Java
			// object, for example one created from the Java side, so creating a second Java
			// instance here would orphan one of them.
			if (Handle != IntPtr.Zero)
				return;

			// One JValue slot on the stack carries the FT_Device argument for the constructor
			// signature (Lcom/calvolor/j2xx/FT_Device;)V.
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (p0);
			// For a .NET subclass, the instance is created from the subclass's own Java peer type
			// rather than the bound class, so that Java-side dispatch can reach the subclass's
			// overrides.
			if (GetType () != typeof (FT_4222_Device)) {
				SetHandle (
						JNIEnv.StartCreateInstance (GetType (), "(Lcom/calvolor/j2xx/FT_Device;)V", __args),
						JniHandleOwnership.TransferLocalRef);
				// Creation is split so that SetHandle registers this wrapper before the Java
				// constructor runs. Virtual calls made from inside that constructor can then find
				// this .NET object.
				JNIEnv.FinishCreateInstance (Handle, "(Lcom/calvolor/j2xx/FT_Device;)V", __args);
				return;
			}

			// On the exact-type path, the constructor ID is resolved once and reused for every
			// later instance.
			if (id_ctor_Lcom_calvolor_j2xx_FT_Device_ == IntPtr.Zero)
				id_ctor_Lcom_calvolor_j2xx_FT_Device_ = JNIEnv.GetMethodID (class_ref, "<init>", "(Lcom/calvolor/j2xx/FT_Device;)V");
			SetHandle (
					JNIEnv.StartCreateInstance (class_ref, id_ctor_Lcom_calvolor_j2xx_FT_Device_, __args),
					JniHandleOwnership.TransferLocalRef);
			JNIEnv.FinishCreateInstance (Handle, class_ref, id_ctor_Lcom_calvolor_j2xx_FT_Device_, __args);
		}

		/// <summary>
		/// Reads and writes the Java field TAG directly, with no getter or setter on the Java side.
		/// </summary>
		[Register ("TAG")]
		protected string Tag {
			get {
				if (TAG_jfieldId == IntPtr.Zero)
					TAG_jfieldId = JNIEnv.GetFieldID (class_ref, "TAG", "Ljava/lang/String;");
				IntPtr __ret = JNIEnv.GetObjectField (Handle, TAG_jfieldId);
				// Takes ownership of the local reference returned by GetObjectField, so it is
				// released after conversion to a .NET string.
				return JNIEnv.GetString (__ret, JniHandleOwnership.TransferLocalRef);
			}
			set {
				if (TAG_jfieldId == IntPtr.Zero)
					TAG_jfieldId = JNIEnv.GetFieldID (class_ref, "TAG", "Ljava/lang/String;");
				// NewString creates a local reference. The finally block deletes it even if
				// SetField throws, so repeated sets do not fill the JNI local reference table.
				IntPtr native_value = JNIEnv.NewString (value);
				try {
					JNIEnv.SetField (Handle, TAG_jfieldId, native_value);
				} finally {
					JNIEnv.DeleteLocalRef (native_value);
				}
			}
		}

		/// <summary>
		/// Reads or replaces the FT_Device stored in the Java field mFtDev, which the constructor
		/// argument presumably fills.
		/// </summary>
		[Register ("mFtDev")]
		protected global::Com.Calvolor.J2xx.FT_Device MFtDev {
			get {
				if (mFtDev_jfieldId == IntPtr.Zero)
					mFtDev_jfieldId = JNIEnv.GetFieldID (class_ref, "mFtDev", "Lcom/calvolor/j2xx/FT_Device;");
				IntPtr __ret = JNIEnv.GetObjectField (Handle, mFtDev_jfieldId);
				// GetObject returns a .NET wrapper for the field's Java object, or null if the
				// field holds null.
				return global::Java.Lang.Object.GetObject<global::Com.Calvolor.J2xx.FT_Device> (__ret, JniHandleOwnership.TransferLocalRef);
			}
			set {
				if (mFtDev_jfieldId == IntPtr.Zero)
					mFtDev_jfieldId = JNIEnv.GetFieldID (class_ref, "mFtDev", "Lcom/calvolor/j2xx/FT_Device;");
				// ToLocalJniHandle makes a fresh local reference to value's Java object, released
				// right after the field is written.
				IntPtr native_value = JNIEnv.ToLocalJniHandle (value);
				try {
					JNIEnv.SetField (Handle, mFtDev_jfieldId, native_value);
				} finally {
					JNIEnv.DeleteLocalRef (native_value);
				}
			}
		}

		/// <summary>
		/// The callback delegate is created once and kept in a static field, so it stays alive for
		/// as long as Java may call it.
		/// </summary>
		static Delegate cb_getGpioDevice;
#pragma warning disable 0169
		/// <summary>
		/// The runtime calls this handler, named in the Register attribute of GpioDevice, when it
		/// binds the Java method to a .NET override. JNINativeWrapper wraps n_GetGpioDevice so that
		/// exceptions are handled at the JNI boundary.
		/// </summary>
		static Delegate GetGetGpioDeviceHandler ()
		{
			if (cb_getGpioDevice == null)
				cb_getGpioDevice = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetGpioDevice);
			return cb_getGpioDevice;
		}

		/// <summary>
		/// Entry point from Java. It finds the .NET peer without taking ownership of the borrowed
		/// this reference, reads the possibly overridden property, and returns a new local
		/// reference for Java.
		/// </summary>
		static IntPtr n_GetGpioDevice (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Calvolor.J2xx.Ft4222.FT_4222_Device __this = global::Java.Lang.Object.GetObject<global::Com.Calvolor.J2xx.Ft4222.FT_4222_Device> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return JNIEnv.ToLocalJniHandle (__this.GpioDevice);
		}
#pragma warning restore 0169

		static IntPtr id_getGpioDevice;
		/// <summary>
		/// Returns the GPIO interface wrapper obtained from the Java getGpioDevice method.
		/// </summary>
		public virtual unsafe global::Com.Calvolor.J2xx.Interfaces.IGpio GpioDevice {
			// Metadata.xml XPath method reference: path="/api/package[@name='com.calvolor.j2xx.ft4222']/class[@name='FT_4222_Device']/method[@name='getGpioDevice' and count(parameter)=0]"
			[Register ("getGpioDevice", "()Lcom/calvolor/j2xx/interfaces/Gpio;", "GetGetGpioDeviceHandler")]
			get {
				if (id_getGpioDevice == IntPtr.Zero)
					id_getGpioDevice = JNIEnv.GetMethodID (class_ref, "getGpioDevice", "()Lcom/calvolor/j2xx/interfaces/Gpio;");
				// For example, a subclass MyDevice whose GpioDevice override reads
				// base.GpioDevice: a virtual call would dispatch in Java back to n_GetGpioDevice,
				// into MyDevice's override, and recurse without end. The non-virtual call on
				// ThresholdClass reaches the Java body instead. That branch looks up the method ID
				// on every call rather than caching it.
				if (GetType () == ThresholdType)
					return global::Java.Lang.Object.GetObject<global::Com.Calvolor.J2xx.Interfaces.IGpio> (JNIEnv.CallObjectMethod  (Handle, id_getGpioDevice), JniHandleOwnership.TransferLocalRef);
				else
					return global::Java.Lang.Object.GetObject<global::Com.Calvolor.J2xx.Interfaces.IGpio> (JNIEnv.CallNonvirtualObjectMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getGpioDevice", "()Lcom/calvolor/j2xx/interfaces/Gpio;")), JniHandleOwnership.TransferLocalRef);
			}
		}

		/// <summary>
		/// Cached callback delegate for getI2cMasterDevice, built once by the handler below.
		/// </summary>
		static Delegate cb_getI2cMasterDevice;
#pragma warning disable 0169
		static Delegate GetGetI2cMasterDeviceHandler ()
		{
			if (cb_getI2cMasterDevice == null)
				cb_getI2cMasterDevice = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetI2cMasterDevice);
			return cb_getI2cMasterDevice;
		}

		/// <summary>
		/// Java-side entry for overrides of I2cMasterDevice. It converts the returned wrapper into
		/// a local reference for Java.
		/// </summary>
		static IntPtr n_GetI2cMasterDevice (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Calvolor.J2xx.Ft4222.FT_4222_Device __this = global::Java.Lang.Object.GetObject<global::Com.Calvolor.J2xx.Ft4222.FT_4222_Device> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return JNIEnv.ToLocalJniHandle (__this.I2cMasterDevice);
		}
#pragma warning restore 0169

		static IntPtr id_getI2cMasterDevice;
		/// <summary>
		/// Returns the I2C master interface from getI2cMasterDevice, using the same virtual or
		/// non-virtual choice as GpioDevice.
		/// </summary>
		public virtual unsafe global::Com.Calvolor.J2xx.Interfaces.II2cMaster I2cMasterDevice {
			// Metadata.xml XPath method reference: path="/api/package[@name='com.calvolor.j2xx.ft4222']/class[@name='FT_4222_Device']/method[@name='getI2cMasterDevice' and count(parameter)=0]"
			[Register ("getI2cMasterDevice", "()Lcom/calvolor/j2xx/interfaces/I2cMaster;", "GetGetI2cMasterDeviceHandler")]
			get {
				if (id_getI2cMasterDevice == IntPtr.Zero)
					id_getI2cMasterDevice = JNIEnv.GetMethodID (class_ref, "getI2cMasterDevice", "()Lcom/calvolor/j2xx/interfaces/I2cMaster;");
				if (GetType () == ThresholdType)
					return global::Java.Lang.Object.GetObject<global::Com.Calvolor.J2xx.Interfaces.II2cMaster> (JNIEnv.CallObjectMethod  (Handle, id_getI2cMasterDevice), JniHandleOwnership.TransferLocalRef);
				else
					return global::Java.Lang.Object.GetObject<global::Com.Calvolor.J2xx.Interfaces.II2cMaster> (JNIEnv.CallNonvirtualObjectMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getI2cMasterDevice", "()Lcom/calvolor/j2xx/interfaces/I2cMaster;")), JniHandleOwnership.TransferLocalRef);
			}
		}

		/// <summary>
		/// Cached callback delegate for getI2cSlaveDevice.
		/// </summary>
		static Delegate cb_getI2cSlaveDevice;
#pragma warning disable 0169
		static Delegate GetGetI2cSlaveDeviceHandler ()
		{
			if (cb_getI2cSlaveDevice == null)
				cb_getI2cSlaveDevice = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetI2cSlaveDevice);
			return cb_getI2cSlaveDevice;
		}

		/// <summary>
		/// Java-side entry for overrides of I2cSlaveDevice; ownership of this stays with the Java
		/// caller.
		/// </summary>
		static IntPtr n_GetI2cSlaveDevice (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Calvolor.J2xx.Ft4222.FT_4222_Device __this = global::Java.Lang.Object.GetObject<global::Com.Calvolor.J2xx.Ft4222.FT_4222_Device> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return JNIEnv.ToLocalJniHandle (__this.I2cSlaveDevice);
		}
#pragma warning restore 0169

		static IntPtr id_getI2cSlaveDevice;
		/// <summary>
		/// Returns the I2C slave interface from getI2cSlaveDevice, wrapped with TransferLocalRef so
		/// the returned local reference is released once wrapped.
		/// </summary>
		public virtual unsafe global::Com.Calvolor.J2xx.Interfaces.II2cSlave I2cSlaveDevice {
			// Metadata.xml XPath method reference: path="/api/package[@name='com.calvolor.j2xx.ft4222']/class[@name='FT_4222_Device']/method[@name='getI2cSlaveDevice' and count(parameter)=0]"
			[Register ("getI2cSlaveDevice", "()Lcom/calvolor/j2xx/interfaces/I2cSlave;", "GetGetI2cSlaveDeviceHandler")]
			get {
				if (id_getI2cSlaveDevice == IntPtr.Zero)
					id_getI2cSlaveDevice = JNIEnv.GetMethodID (class_ref, "getI2cSlaveDevice", "()Lcom/calvolor/j2xx/interfaces/I2cSlave;");
				if (GetType () == ThresholdType)
					return global::Java.Lang.Object.GetObject<global::Com.Calvolor.J2xx.Interfaces.II2cSlave> (JNIEnv.CallObjectMethod  (Handle, id_getI2cSlaveDevice), JniHandleOwnership.TransferLocalRef);
				else
					return global::Java.Lang.Object.GetObject<global::Com.Calvolor.J2xx.Interfaces.II2cSlave> (JNIEnv.CallNonvirtualObjectMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getI2cSlaveDevice", "()Lcom/calvolor/j2xx/interfaces/I2cSlave;")), JniHandleOwnership.TransferLocalRef);
			}
		}

		/// <summary>
		/// Cached callback delegate for isFT4222Device.
		/// </summary>
		static Delegate cb_isFT4222Device;
#pragma warning disable 0169
		static Delegate GetIsFT4222DeviceHandler ()
		{
			if (cb_isFT4222Device == null)
				cb_isFT4222Device = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, bool>) n_IsFT4222Device);
			return cb_isFT4222Device;
		}

		/// <summary>
		/// Returns the bool from the .NET property directly, because primitives need no handle
		/// conversion.
		/// </summary>
		static bool n_IsFT4222Device (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Calvolor.J2xx.Ft4222.FT_4222_Device __this = global::Java.Lang.Object.GetObject<global::Com.Calvolor.J2xx.Ft4222.FT_4222_Device> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return __this.IsFT4222Device;
		}
#pragma warning restore 0169

		static IntPtr id_isFT4222Device;
		/// <summary>
		/// Asks the Java object whether the underlying device is an FT4222, via the JNI boolean
		/// call for signature ()Z.
		/// </summary>
		public virtual unsafe bool IsFT4222Device {
			// Metadata.xml XPath method reference: path="/api/package[@name='com.calvolor.j2xx.ft4222']/class[@name='FT_4222_Device']/method[@name='isFT4222Device' and count(parameter)=0]"
			[Register ("isFT4222Device", "()Z", "GetIsFT4222DeviceHandler")]
			get {
				if (id_isFT4222Device == IntPtr.Zero)
					id_isFT4222Device = JNIEnv.GetMethodID (class_ref, "isFT4222Device", "()Z");
				if (GetType () == ThresholdType)
					return JNIEnv.CallBooleanMethod  (Handle, id_isFT4222Device);
				else
					return JNIEnv.CallNonvirtualBooleanMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "isFT4222Device", "()Z"));
			}
		}

		/// <summary>
		/// Cached callback delegate for getMaxBuckSize.
		/// </summary>
		static Delegate cb_getMaxBuckSize;
#pragma warning disable 0169
		static Delegate GetGetMaxBuckSizeHandler ()
		{
			if (cb_getMaxBuckSize == null)
				cb_getMaxBuckSize = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, int>) n_GetMaxBuckSize);
			return cb_getMaxBuckSize;
		}

		/// <summary>
		/// Java-side entry for overrides of the protected MaxBuckSize property.
		/// </summary>
		static int n_GetMaxBuckSize (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Calvolor.J2xx.Ft4222.FT_4222_Device __this = global::Java.Lang.Object.GetObject<global::Com.Calvolor.J2xx.Ft4222.FT_4222_Device> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return __this.MaxBuckSize;
		}
#pragma warning restore 0169

		static IntPtr id_getMaxBuckSize;
		/// <summary>
		/// Protected, so it is reachable only from this class and its subclasses. It returns the
		/// int from the Java getMaxBuckSize.
		/// </summary>
		protected virtual unsafe int MaxBuckSize {
			// Metadata.xml XPath method reference: path="/api/package[@name='com.calvolor.j2xx.ft4222']/class[@name='FT_4222_Device']/method[@name='getMaxBuckSize' and count(parameter)=0]"
			[Register ("getMaxBuckSize", "()I", "GetGetMaxBuckSizeHandler")]
			get {
				if (id_getMaxBuckSize == IntPtr.Zero)
					id_getMaxBuckSize = JNIEnv.GetMethodID (class_ref, "getMaxBuckSize", "()I");
				if (GetType () == ThresholdType)
					return JNIEnv.CallIntMethod  (Handle, id_getMaxBuckSize);
				else
					return JNIEnv.CallNonvirtualIntMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getMaxBuckSize", "()I"));
			}
		}

		/// <summary>
		/// Cached callback delegate for getSpiMasterDevice.
		/// </summary>
		static Delegate cb_getSpiMasterDevice;
#pragma warning disable 0169
		static Delegate GetGetSpiMasterDeviceHandler ()
		{
			if (cb_getSpiMasterDevice == null)
				cb_getSpiMasterDevice = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetSpiMasterDevice);
			return cb_getSpiMasterDevice;
		}

		/// <summary>
		/// Java-side entry for overrides of SpiMasterDevice, returning a new local reference to the
		/// result.
		/// </summary>
		static IntPtr n_GetSpiMasterDevice (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Calvolor.J2xx.Ft4222.FT_4222_Device __this = global::Java.Lang.Object.GetObject<global::Com.Calvolor.J2xx.Ft4222.FT_4222_Device> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return JNIEnv.ToLocalJniHandle (__this.SpiMasterDevice);
		}
#pragma warning restore 0169

		static IntPtr id_getSpiMasterDevice;
		/// <summary>
		/// Returns the SPI master interface from getSpiMasterDevice.
		/// </summary>
		public virtual unsafe global::Com.Calvolor.J2xx.Interfaces.ISpiMaster SpiMasterDevice {
			// Metadata.xml XPath method reference: path="/api/package[@name='com.calvolor.j2xx.ft4222']/class[@name='FT_4222_Device']/method[@name='getSpiMasterDevice' and count(parameter)=0]"
			[Register ("getSpiMasterDevice", "()Lcom/calvolor/j2xx/interfaces/SpiMaster;", "GetGetSpiMasterDeviceHandler")]
			get {
				if (id_getSpiMasterDevice == IntPtr.Zero)
					id_getSpiMasterDevice = JNIEnv.GetMethodID (class_ref, "getSpiMasterDevice", "()Lcom/calvolor/j2xx/interfaces/SpiMaster;");
				if (GetType () == ThresholdType)
					return global::Java.Lang.Object.GetObject<global::Com.Calvolor.J2xx.Interfaces.ISpiMaster> (JNIEnv.CallObjectMethod  (Handle, id_getSpiMasterDevice), JniHandleOwnership.TransferLocalRef);
				else
					return global::Java.Lang.Object.GetObject<global::Com.Calvolor.J2xx.Interfaces.ISpiMaster> (JNIEnv.CallNonvirtualObjectMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getSpiMasterDevice", "()Lcom/calvolor/j2xx/interfaces/SpiMaster;")), JniHandleOwnership.TransferLocalRef);
			}
		}

		/// <summary>
		/// Cached callback delegate for getSpiSlaveDevice.
		/// </summary>
		static Delegate cb_getSpiSlaveDevice;
#pragma warning disable 0169
		static Delegate GetGetSpiSlaveDeviceHandler ()
		{
			if (cb_getSpiSlaveDevice == null)
				cb_getSpiSlaveDevice = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetSpiSlaveDevice);
			return cb_getSpiSlaveDevice;
		}

		/// <summary>
		/// Java-side entry for overrides of SpiSlaveDevice.
		/// </summary>
		static IntPtr n_GetSpiSlaveDevice (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Calvolor.J2xx.Ft4222.FT_4222_Device __this = global::Java.Lang.Object.GetObject<global::Com.Calvolor.J2xx.Ft4222.FT_4222_Device> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return JNIEnv.ToLocalJniHandle (__this.SpiSlaveDevice);
		}
#pragma warning restore 0169

		static IntPtr id_getSpiSlaveDevice;
		/// <summary>
		/// Returns the SPI slave interface from getSpiSlaveDevice.
		/// </summary>
		public virtual unsafe global::Com.Calvolor.J2xx.Interfaces.ISpiSlave SpiSlaveDevice {
			// Metadata.xml XPath method reference: path="/api/package[@name='com.calvolor.j2xx.ft4222']/class[@name='FT_4222_Device']/method[@name='getSpiSlaveDevice' and count(parameter)=0]"
			[Register ("getSpiSlaveDevice", "()Lcom/calvolor/j2xx/interfaces/SpiSlave;", "GetGetSpiSlaveDeviceHandler")]
			get {
				if (id_getSpiSlaveDevice == IntPtr.Zero)
					id_getSpiSlaveDevice = JNIEnv.GetMethodID (class_ref, "getSpiSlaveDevice", "()Lcom/calvolor/j2xx/interfaces/SpiSlave;");
				if (GetType () == ThresholdType)
					return global::Java.Lang.Object.GetObject<global::Com.Calvolor.J2xx.Interfaces.ISpiSlave> (JNIEnv.CallObjectMethod  (Handle, id_getSpiSlaveDevice), JniHandleOwnership.TransferLocalRef);
				else
					return global::Java.Lang.Object.GetObject<global::Com.Calvolor.J2xx.Interfaces.ISpiSlave> (JNIEnv.CallNonvirtualObjectMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getSpiSlaveDevice", "()Lcom/calvolor/j2xx/interfaces/SpiSlave;")), JniHandleOwnership.TransferLocalRef);
			}
		}

		/// <summary>
		/// Cached callback delegate for cleanRxData.
		/// </summary>
		static Delegate cb_cleanRxData;
#pragma warning disable 0169
		static Delegate GetCleanRxDataHandler ()
		{
			if (cb_cleanRxData == null)
				cb_cleanRxData = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, bool>) n_CleanRxData);
			return cb_cleanRxData;
		}

		/// <summary>
		/// Java-side entry for overrides of CleanRxData, passing the bool result straight back.
		/// </summary>
		static bool n_CleanRxData (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Calvolor.J2xx.Ft4222.FT_4222_Device __this = global::Java.Lang.Object.GetObject<global::Com.Calvolor.J2xx.Ft4222.FT_4222_Device> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return __this.CleanRxData ();
		}
#pragma warning restore 0169

		static IntPtr id_cleanRxData;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.calvolor.j2xx.ft4222']/class[@name='FT_4222_Device']/method[@name='cleanRxData' and count(parameter)=0]"
		[Register ("cleanRxData", "()Z", "GetCleanRxDataHandler")]
		public virtual unsafe bool CleanRxData ()
		{
			if (id_cleanRxData == IntPtr.Zero)
				id_cleanRxData = JNIEnv.GetMethodID (class_ref, "cleanRxData", "()Z");
			if (GetType () == ThresholdType)
				return JNIEnv.CallBooleanMethod  (Handle, id_cleanRxData);
			else
				return JNIEnv.CallNonvirtualBooleanMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "cleanRxData", "()Z"));
		}

		/// <summary>
		/// Cached callback delegate for getClock, whose signature takes one byte array.
		/// </summary>
		static Delegate cb_getClock_arrayB;
#pragma warning disable 0169
		static Delegate GetGetClock_arrayBHandler ()
		{
			if (cb_getClock_arrayB == null)
				cb_getClock_arrayB = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, int>) n_GetClock_arrayB);
			return cb_getClock_arrayB;
		}

		/// <summary>
		/// The Java array is copied into a new .NET array before the override runs, and copied back
		/// afterwards. Writes made by a .NET override therefore reach the Java caller's array. A
		/// null array skips the copy back.
		/// </summary>
		static int n_GetClock_arrayB (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::Com.Calvolor.J2xx.Ft4222.FT_4222_Device __this = global::Java.Lang.Object.GetObject<global::Com.Calvolor.J2xx.Ft4222.FT_4222_Device> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			byte[] p0 = (byte[]) JNIEnv.GetArray (native_p0, JniHandleOwnership.DoNotTransfer, typeof (byte));
			int __ret = __this.GetClock (p0);
			if (p0 != null)
				JNIEnv.CopyArray (p0, native_p0);
			return __ret;
		}
#pragma warning restore 0169

		/// <summary>
		/// Cached ID for getClock with signature ([B)I.
		/// </summary>
		static IntPtr id_getClock_arrayB;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.calvolor.j2xx.ft4222']/class[@name='FT_4222_Device']/method[@name='getClock' and count(parameter)=1 and parameter[1][@type='byte[]']]"
		[Register ("getClock", "([B)I", "GetGetClock_arrayBHandler")]
		public virtual unsafe int GetClock (byte[] p0)
		{
			if (id_getClock_arrayB == IntPtr.Zero)
				id_getClock_arrayB = JNIEnv.GetMethodID (class_ref, "getClock", "([B)I");
			IntPtr native_p0 = JNIEnv.NewArray (p0);
			try {
				JValue* __args = stackalloc JValue [1];
				__args [0] = new JValue (native_p0);
				int __ret;
				if (GetType () == ThresholdType)
					__ret = JNIEnv.CallIntMethod  (Handle, id_getClock_arrayB, __args);
				else
					__ret = JNIEnv.CallNonvirtualIntMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getClock", "([B)I"), __args);
				return __ret;
			} finally {
				// Runs in finally, so p0 receives whatever Java wrote into the array even if the
				// call throws. The local array reference is then freed so it does not leak.
				if (p0 != null) {
					JNIEnv.CopyArray (native_p0, p0);
					JNIEnv.DeleteLocalRef (native_p0);
				}
			}
		}

		/// <summary>
		/// Cached callback delegate for init.
		/// </summary>
		static Delegate cb_init;
#pragma warning disable 0169
		static Delegate GetInitHandler ()
		{
			if (cb_init == null)
				cb_init = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, int>) n_Init);
			return cb_init;
		}

		/// <summary>
		/// Java-side entry for overrides of Init, returning the override's int result to Java.
		/// </summary>
		static int n_Init (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Calvolor.J2xx.Ft4222.FT_4222_Device __this = global::Java.Lang.Object.GetObject<global::Com.Calvolor.J2xx.Ft4222.FT_4222_Device> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return __this.Init ();
		}
#pragma warning restore 0169

		static IntPtr id_init;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.calvolor.j2xx.ft4222']/class[@name='FT_4222_Device']/method[@name='init' and count(parameter)=0]"
		[Register ("init", "()I", "GetInitHandler")]
		public virtual unsafe int Init ()
		{
			if (id_init == IntPtr.Zero)
				id_init = JNIEnv.GetMethodID (class_ref, "init", "()I");
			if (GetType () == ThresholdType)
				return JNIEnv.CallIntMethod  (Handle, id_init);
			else
				return JNIEnv.CallNonvirtualIntMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "init", "()I"));
		}

		/// <summary>
		/// Cached callback delegate for setClock, whose signature takes one byte.
		/// </summary>
		static Delegate cb_setClock_B;
#pragma warning disable 0169
		static Delegate GetSetClock_BHandler ()
		{
			if (cb_setClock_B == null)
				cb_setClock_B = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, sbyte, int>) n_SetClock_B);
			return cb_setClock_B;
		}

		/// <summary>
		/// Java bytes arrive as sbyte, so the override sees the signed value.
		/// </summary>
		static int n_SetClock_B (IntPtr jnienv, IntPtr native__this, sbyte p0)
		{
			global::Com.Calvolor.J2xx.Ft4222.FT_4222_Device __this = global::Java.Lang.Object.GetObject<global::Com.Calvolor.J2xx.Ft4222.FT_4222_Device> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return __this.SetClock (p0);
		}
#pragma warning restore 0169

		static IntPtr id_setClock_B;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.calvolor.j2xx.ft4222']/class[@name='FT_4222_Device']/method[@name='setClock' and count(parameter)=1 and parameter[1][@type='byte']]"
		[Register ("setClock", "(B)I", "GetSetClock_BHandler")]
		public virtual unsafe int SetClock (sbyte p0)
		{
			if (id_setClock_B == IntPtr.Zero)
				id_setClock_B = JNIEnv.GetMethodID (class_ref, "setClock", "(B)I");
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (p0);
			if (GetType () == ThresholdType)
				return JNIEnv.CallIntMethod  (Handle, id_setClock_B, __args);
			else
				return JNIEnv.CallNonvirtualIntMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "setClock", "(B)I"), __args);
		}

	}
}
