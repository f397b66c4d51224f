/*
 * Lets C# code use a Java USB device manager class and three of its nested classes through JNI, so
 * managed code can list devices, read per-device info nodes and open FT_Device objects. Nearly
 * every member takes one path: look up the Java class and the method or field ID once and keep
 * them in static fields, pack the arguments into a stack-allocated JValue array, call through
 * JNIEnv, and wrap any returned reference as a managed object that takes over the local reference.
 * Instance calls dispatch virtually when the object is exactly the bound type and nonvirtually
 * when it is a managed subclass. Most overridable members also have a static handler and n_
 * callback pair, named in their Register attribute, so Java can call back into a managed override.
 * GetInstance is the static entry point that yields a manager to call the rest on.
 */
using System;
using System.Text;

using Android.Runtime;
using Java.Lang;
using Java.IO;
using Android.Util;

namespace Com.Calvolor.J2xx
{
	// Metadata.xml XPath class reference: path="/api/package[@name='com.calvolor.j2xx']/class[@name='D2xxManager']"
	[global::Android.Runtime.Register ("com/calvolor/j2xx/D2xxManager", DoNotGenerateAcw=true)]
	public class D2xxManager : global::Java.Lang.Object
	{
		/// <summary>
		/// Cached JNI class reference for D2xxManager. It is filled by the first read of class_ref
		/// and then shared by every instance and static member of this type.
		/// </summary>
		internal static IntPtr java_class_handle;
		/// <summary>
		/// Passes the cache field by ref to FindClass, so only the first access resolves the Java
		/// class and later accesses get the stored handle back. Every method ID lookup below that
		/// uses class_ref depends on this.
		/// </summary>
		internal static IntPtr class_ref {
			get {
				return JNIEnv.FindClass ("com/calvolor/j2xx/D2xxManager", ref java_class_handle);
			}
		}

		/// <summary>
		/// Names the Java class this binding stands for. Instance methods call against it when the
		/// object is a managed subclass and must skip the subclass's override.
		/// </summary>
		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		/// <summary>
		/// The exact managed binding type. Each instance method compares GetType() with it to
		/// choose between a virtual and a nonvirtual JNI call.
		/// </summary>
		protected override global::System.Type ThresholdType {
			get { return typeof (D2xxManager); }
		}

		/// <summary>
		/// Wraps a Java object reference that already exists. The runtime uses it when a
		/// D2xxManager comes back from Java, as in GetInstance, and transfer says whether the new
		/// wrapper owns that reference.
		/// </summary>
		protected D2xxManager (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

		/// <summary>
		/// Calls Java addUsbDevice with one UsbDevice and returns its int result unchanged. The
		/// handler named in the Register attribute is what lets a managed subclass override this
		/// method.
		/// </summary>
		[global::Android.Runtime.Register ("addUsbDevice", "(Landroid/hardware/usb/UsbDevice;)I", "GetAddUsbDevice_Landroid_hardware_usb_UsbDevice_Handler")]
		public virtual unsafe int AddUsbDevice(global::Android.Hardware.Usb.UsbDevice p0)
		{
				// Method IDs are fetched once and kept in a static field. If two threads race
				// here, both store the ID of the same method, so the second lookup only repeats
				// the first.
				if (id_addUsbDevice_Landroid_hardware_usb_UsbDevice_ == IntPtr.Zero)
					id_addUsbDevice_Landroid_hardware_usb_UsbDevice_ = JNIEnv.GetMethodID (class_ref, "addUsbDevice", "(Landroid/hardware/usb/UsbDevice;)I");
			try {
				// One JValue slot per Java parameter, allocated on the stack so the call needs no
				// heap allocation or pinning. The pointer is valid only until this method returns.
				JValue* __args = stackalloc JValue [1];
				// The UsbDevice wrapper goes into the slot as its JNI object handle, not as a
				// managed reference.
				__args [0] = new JValue (p0);

				int __ret;
				// An object that is exactly D2xxManager has no managed override, so a plain
				// virtual call is used. For a managed subclass a virtual call would dispatch from
				// Java back into the override and loop, so the call is made nonvirtually against
				// ThresholdClass to reach the Java implementation.
				if (GetType () == ThresholdType)
					__ret = JNIEnv.CallIntMethod (Handle, id_addUsbDevice_Landroid_hardware_usb_UsbDevice_, __args);
				else
					__ret = JNIEnv.CallNonvirtualIntMethod  (Handle, ThresholdClass, 
							JNIEnv.GetMethodID (ThresholdClass, "addUsbDevice", "(Landroid/hardware/usb/UsbDevice;)I"), __args);
				// The Java int is returned as-is; the wrapper does not read it as a status or an
				// error.
				return __ret;
			} finally {
			}
		}

		/// <summary>
		/// Calls Java createDeviceInfoList with a Context and returns the int it reports. The ID
		/// caching and dispatch rule are the same as in AddUsbDevice.
		/// </summary>
		[global::Android.Runtime.Register ("createDeviceInfoList", "(Landroid/content/Context;)I", "GetCreateDeviceInfoList_Landroid_content_Context_Handler")]
		public virtual unsafe int CreateDeviceInfoList(global::Android.Content.Context p0)
		{
				if (id_createDeviceInfoList_Landroid_content_Context_ == IntPtr.Zero)
					id_createDeviceInfoList_Landroid_content_Context_ = JNIEnv.GetMethodID (class_ref, "createDeviceInfoList", "(Landroid/content/Context;)I");
			try {
				JValue* __args = stackalloc JValue [1];
				__args [0] = new JValue (p0);

				int __ret;
				// In the subclass branch, the method ID is looked up again from ThresholdClass on
				// every call instead of coming from the static cache, so that path pays one extra
				// lookup per call.
				if (GetType () == ThresholdType)
					__ret = JNIEnv.CallIntMethod (Handle, id_createDeviceInfoList_Landroid_content_Context_, __args);
				else
					__ret = JNIEnv.CallNonvirtualIntMethod  (Handle, ThresholdClass, 
							JNIEnv.GetMethodID (ThresholdClass, "createDeviceInfoList", "(Landroid/content/Context;)I"), __args);
				return __ret;
			} finally {
			}
		}

		/// <summary>
		/// Calls Java getDeviceInfoList with an int and an array of info nodes and returns Java's
		/// int result. p1 acts as an in-out buffer: Java works on a copy, and the copy is written
		/// back into p1 afterwards.
		/// </summary>
		[global::Android.Runtime.Register ("getDeviceInfoList", "(I[Lcom/calvolor/j2xx/D2xxManager$FtDeviceInfoListNode;)I", "GetGetDeviceInfoList_IarrayLcom_calvolor_j2xx_D2xxManager_FtDeviceInfoListNode_Handler")]
		public virtual unsafe int GetDeviceInfoList(int p0, global::Com.Calvolor.J2xx.D2xxManager.FtDeviceInfoListNode[] p1)
		{
				if (id_getDeviceInfoList_IarrayLcom_calvolor_j2xx_D2xxManager_FtDeviceInfoListNode_ == IntPtr.Zero)
					id_getDeviceInfoList_IarrayLcom_calvolor_j2xx_D2xxManager_FtDeviceInfoListNode_ = JNIEnv.GetMethodID (class_ref, "getDeviceInfoList", "(I[Lcom/calvolor/j2xx/D2xxManager$FtDeviceInfoListNode;)I");
			// Copies the managed array into a new Java array. Java sees only this copy, never p1
			// itself, which is why the write-back in finally is needed.
			IntPtr native_p1 = JNIEnv.NewArray (p1);
			try {
				JValue* __args = stackalloc JValue [2];
				// The int goes first and the array second, matching the order in the Java
				// signature (I[...)I.
				__args [0] = new JValue (p0);
				__args [1] = new JValue (native_p1);
				int __ret;
				// The same dispatch rule as the other instance methods: a virtual call with the
				// cached ID, or a nonvirtual call against ThresholdClass for subclasses.
				if (GetType () == ThresholdType)
					__ret = JNIEnv.CallIntMethod (Handle, id_getDeviceInfoList_IarrayLcom_calvolor_j2xx_D2xxManager_FtDeviceInfoListNode_, __args);
				else
					__ret = JNIEnv.CallNonvirtualIntMethod  (Handle, ThresholdClass, 
							JNIEnv.GetMethodID (ThresholdClass, "getDeviceInfoList", "(I[Lcom/calvolor/j2xx/D2xxManager$FtDeviceInfoListNode;)I"), __args);
				return __ret;
			} finally {
				// Runs even when the Java call throws. It copies the Java array's elements back
				// into p1, so slots that Java filled or replaced appear in the caller's array, and
				// then frees the local array reference. When p1 is null, nothing is copied or
				// deleted.
				if (p1 != null) {
					JNIEnv.CopyArray (native_p1, p1);
					JNIEnv.DeleteLocalRef (native_p1);
				}
			}
		}

		/// <summary>
		/// Calls Java getDeviceInfoListDetail with an int and returns the resulting node as a
		/// managed FtDeviceInfoListNode.
		/// </summary>
		[global::Android.Runtime.Register ("getDeviceInfoListDetail", "(I)Lcom/calvolor/j2xx/D2xxManager$FtDeviceInfoListNode;", "GetGetDeviceInfoListDetail_IHandler")]
		public virtual unsafe global::Com.Calvolor.J2xx.D2xxManager.FtDeviceInfoListNode GetDeviceInfoListDetail(int p0)
		{
				if (id_getDeviceInfoListDetail_I == IntPtr.Zero)
					id_getDeviceInfoListDetail_I = JNIEnv.GetMethodID (class_ref, "getDeviceInfoListDetail", "(I)Lcom/calvolor/j2xx/D2xxManager$FtDeviceInfoListNode;");
			try {
				JValue* __args = stackalloc JValue [1];
				__args [0] = new JValue (p0);

				// TransferLocalRef gives the new wrapper ownership of the local reference Java
				// returned, so nothing is left to free here. A null Java result becomes a null
				// wrapper.
				if (GetType () == ThresholdType)
					return global::Java.Lang.Object.GetObject<global::Com.Calvolor.J2xx.D2xxManager.FtDeviceInfoListNode> (JNIEnv.CallObjectMethod  (Handle, id_getDeviceInfoListDetail_I, __args), JniHandleOwnership.TransferLocalRef);
				else
					return global::Java.Lang.Object.GetObject<global::Com.Calvolor.J2xx.D2xxManager.FtDeviceInfoListNode> (JNIEnv.CallNonvirtualObjectMethod  (Handle, ThresholdClass, 
							JNIEnv.GetMethodID (ThresholdClass, "getDeviceInfoListDetail", "(I)Lcom/calvolor/j2xx/D2xxManager$FtDeviceInfoListNode;"), __args), JniHandleOwnership.TransferLocalRef);
			} finally {
			}
		}

		/// <summary>
		/// Holds the delegate built by GetGetVIDPIDHandler. It is created only once and stays
		/// referenced for as long as Java may call it.
		/// </summary>
		static Delegate cb_getVIDPID;
#pragma warning disable 0169
		/// <summary>
		/// Named in GetVIDPID's Register attribute. The runtime looks it up by that name when a
		/// managed subclass overrides GetVIDPID, then registers the returned delegate as the Java
		/// native method.
		/// </summary>
		static Delegate GetGetVIDPIDHandler ()
		{
			if (cb_getVIDPID == null)
				cb_getVIDPID = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetVIDPID);
			return cb_getVIDPID;
		}

		/// <summary>
		/// Runs when Java calls getVIDPID on an object whose managed type overrides GetVIDPID.
		/// </summary>
		static IntPtr n_GetVIDPID (IntPtr jnienv, IntPtr native__this)
		{
			// DoNotTransfer because native__this belongs to the JNI caller. The lookup finds the
			// managed object for it without taking over or freeing the reference.
			global::Com.Calvolor.J2xx.D2xxManager __this = global::Java.Lang.Object.GetObject<global::Com.Calvolor.J2xx.D2xxManager> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// Calls the possibly overridden managed GetVIDPID and converts the int[][] into a new
			// Java array. Its local reference is what Java receives as the return value.
			return JNIEnv.NewArray (__this.GetVIDPID ());
		}
#pragma warning restore 0169

		/// <summary>
		/// Returns Java's two-level int array as int[][]. Unlike the other methods here it takes no
		/// arguments, so no JValue array is built.
		/// </summary>
		[global::Android.Runtime.Register ("getVIDPID", "()[[I", "GetGetVIDPIDHandler")]
		public virtual int[][] GetVIDPID()
		{
			if (id_getVIDPID == IntPtr.Zero)
				id_getVIDPID = JNIEnv.GetMethodID (class_ref, "getVIDPID", "()[[I");
			// GetArray is given int[] as the element type, so each inner Java array becomes its
			// own managed int[]. TransferLocalRef frees the returned outer reference once the copy
			// is made.
			if (GetType () == ThresholdType)
				return (int[][]) JNIEnv.GetArray (JNIEnv.CallObjectMethod  (Handle, id_getVIDPID), JniHandleOwnership.TransferLocalRef, typeof (int[]));
			else
				return (int[][]) JNIEnv.GetArray (JNIEnv.CallNonvirtualObjectMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getVIDPID", "()[[I")), JniHandleOwnership.TransferLocalRef, typeof (int[]));
		}

		/// <summary>
		/// Static factory over Java getInstance. The empty third Register argument means there is
		/// no handler, because a static method cannot be overridden from managed code.
		/// </summary>
		[global::Android.Runtime.Register ("getInstance", "(Landroid/content/Context;)Lcom/calvolor/j2xx/D2xxManager;", "")]
		public unsafe static global::Com.Calvolor.J2xx.D2xxManager GetInstance(global::Android.Content.Context p0)
		{
				if (id_getInstance_Landroid_content_Context_ == IntPtr.Zero)
					id_getInstance_Landroid_content_Context_ = JNIEnv.GetStaticMethodID (class_ref, "getInstance", "(Landroid/content/Context;)Lcom/calvolor/j2xx/D2xxManager;");
			try {
				JValue* __args = stackalloc JValue [1];
				__args [0] = new JValue (p0);
				// Static calls go straight to class_ref with CallStaticObjectMethod, so there is
				// no virtual or nonvirtual choice. The returned reference is wrapped with
				// TransferLocalRef, and a null result gives null.
				var __rm = global::Java.Lang.Object.GetObject<global::Com.Calvolor.J2xx.D2xxManager> (JNIEnv.CallStaticObjectMethod  (class_ref, id_getInstance_Landroid_content_Context_, __args), JniHandleOwnership.TransferLocalRef);
				return __rm;
			} finally {
			}
		}

		/// <summary>
		/// Static property that calls Java getLibraryVersion on every read. Only the method ID is
		/// cached in managed code; the version value itself is not.
		/// </summary>
		public static int LibraryVersion {
			[Register ("getLibraryVersion", "()I", "GetGetLibraryVersionHandler")]
			get {
				if (id_getLibraryVersion == IntPtr.Zero)
					id_getLibraryVersion = JNIEnv.GetStaticMethodID (class_ref, "getLibraryVersion", "()I");
				return JNIEnv.CallStaticIntMethod  (class_ref, id_getLibraryVersion);
			}
		}

		/// <summary>
		/// Calls Java isFtDevice with a UsbDevice and returns its boolean. It follows the same ID
		/// caching and dispatch choice as AddUsbDevice.
		/// </summary>
		[global::Android.Runtime.Register ("isFtDevice", "(Landroid/hardware/usb/UsbDevice;)Z", "GetIsFtDevice_Landroid_hardware_usb_UsbDevice_Handler")]
		public virtual unsafe bool IsFtDevice(global::Android.Hardware.Usb.UsbDevice p0)
		{
				if (id_isFtDevice_Landroid_hardware_usb_UsbDevice_ == IntPtr.Zero)
					id_isFtDevice_Landroid_hardware_usb_UsbDevice_ = JNIEnv.GetMethodID (class_ref, "isFtDevice", "(Landroid/hardware/usb/UsbDevice;)Z");
			try {
				JValue* __args = stackalloc JValue [1];
				__args [0] = new JValue (p0);

				// JNI returns the Java boolean through CallBooleanMethod as a C# bool, so no
				// further conversion happens before it is returned.
				bool __ret;
				if (GetType () == ThresholdType)
					__ret = JNIEnv.CallBooleanMethod (Handle, id_isFtDevice_Landroid_hardware_usb_UsbDevice_, __args);
				else
					__ret = JNIEnv.CallNonvirtualBooleanMethod  (Handle, ThresholdClass, 
							JNIEnv.GetMethodID (ThresholdClass, "isFtDevice", "(Landroid/hardware/usb/UsbDevice;)Z"), __args);
				return __ret;
			} finally {
			}
		}

		/// <summary>
		/// Calls Java openByDescription with a Context and a string and wraps the returned
		/// reference as an FT_Device. A null Java result gives null.
		/// </summary>
		[global::Android.Runtime.Register ("openByDescription", "(Landroid/content/Context;Ljava/lang/String;)Lcom/calvolor/j2xx/FT_Device;", "GetOpenByDescription_Landroid_content_Context_Ljava_lang_String_Handler")]
		public virtual unsafe global::Com.Calvolor.J2xx.FT_Device OpenByDescription(global::Android.Content.Context p0, string p1)
		{
				if (id_openByDescription_Landroid_content_Context_Ljava_lang_String_ == IntPtr.Zero)
					id_openByDescription_Landroid_content_Context_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "openByDescription", "(Landroid/content/Context;Ljava/lang/String;)Lcom/calvolor/j2xx/FT_Device;");
			// The managed string is converted to a new Java string local reference before the try.
			// This is why the finally block must delete it, whether the call returns or throws.
			IntPtr native_p1 = JNIEnv.NewString (p1);
			try {
				JValue* __args = stackalloc JValue [2];
				__args [0] = new JValue (p0);
				__args [1] = new JValue (native_p1);
				// Both branches wrap the result with TransferLocalRef inside the try, so the
				// string's local reference is still alive while Java reads it.
				if (GetType () == ThresholdType)
					return global::Java.Lang.Object.GetObject<global::Com.Calvolor.J2xx.FT_Device> (JNIEnv.CallObjectMethod  (Handle, id_openByDescription_Landroid_content_Context_Ljava_lang_String_, __args), JniHandleOwnership.TransferLocalRef);
				else
					return global::Java.Lang.Object.GetObject<global::Com.Calvolor.J2xx.FT_Device> (JNIEnv.CallNonvirtualObjectMethod  (Handle, ThresholdClass, 
							JNIEnv.GetMethodID (ThresholdClass, "openByDescription", "(Landroid/content/Context;Ljava/lang/String;)Lcom/calvolor/j2xx/FT_Device;"), __args), JniHandleOwnership.TransferLocalRef);
			} finally {
				// Frees only the argument string. The returned FT_Device reference is already
				// owned by its wrapper.
				JNIEnv.DeleteLocalRef (native_p1);
			}
		}

		/// <summary>
		/// Overload that adds a DriverParameters argument. The three JValue slots carry Context,
		/// string and parameters in the order of the Java signature.
		/// </summary>
		[global::Android.Runtime.Register ("openByDescription", "(Landroid/content/Context;Ljava/lang/String;Lcom/calvolor/j2xx/D2xxManager$DriverParameters;)Lcom/calvolor/j2xx/FT_Device;", "GetOpenByDescription_Landroid_content_Context_Ljava_lang_String_Lcom_calvolor_j2xx_D2xxManager_DriverParameters_Handler")]
		public virtual unsafe global::Com.Calvolor.J2xx.FT_Device OpenByDescription(global::Android.Content.Context p0, string p1, global::Com.Calvolor.J2xx.D2xxManager.DriverParameters p2)
		{
				if (id_openByDescription_Landroid_content_Context_Ljava_lang_String_Lcom_calvolor_j2xx_D2xxManager_DriverParameters_ == IntPtr.Zero)
					id_openByDescription_Landroid_content_Context_Ljava_lang_String_Lcom_calvolor_j2xx_D2xxManager_DriverParameters_ = JNIEnv.GetMethodID (class_ref, "openByDescription", "(Landroid/content/Context;Ljava/lang/String;Lcom/calvolor/j2xx/D2xxManager$DriverParameters;)Lcom/calvolor/j2xx/FT_Device;");
			IntPtr native_p1 = JNIEnv.NewString (p1);
			try {
				JValue* __args = stackalloc JValue [3];
				__args [0] = new JValue (p0);
				__args [1] = new JValue (native_p1);
				// The DriverParameters wrapper is passed by its existing handle. Unlike the
				// string, it needs no local reference of its own, so only native_p1 is deleted
				// afterwards.
				__args [2] = new JValue (p2);
				if (GetType () == ThresholdType)
					return global::Java.Lang.Object.GetObject<global::Com.Calvolor.J2xx.FT_Device> (JNIEnv.CallObjectMethod  (Handle, id_openByDescription_Landroid_content_Context_Ljava_lang_String_Lcom_calvolor_j2xx_D2xxManager_DriverParameters_, __args), JniHandleOwnership.TransferLocalRef);
				else
					return global::Java.Lang.Object.GetObject<global::Com.Calvolor.J2xx.FT_Device> (JNIEnv.CallNonvirtualObjectMethod  (Handle, ThresholdClass, 
							JNIEnv.GetMethodID (ThresholdClass, "openByDescription", "(Landroid/content/Context;Ljava/lang/String;Lcom/calvolor/j2xx/D2xxManager$DriverParameters;)Lcom/calvolor/j2xx/FT_Device;"), __args), JniHandleOwnership.TransferLocalRef);
			} finally {
				JNIEnv.DeleteLocalRef (native_p1);
			}
		}

		/// <summary>
		/// Calls Java openByIndex with a Context and an int. The int goes into its JValue directly,
		/// so unlike the string overloads there is nothing to allocate or free.
		/// </summary>
		[global::Android.Runtime.Register ("openByIndex", "(Landroid/content/Context;I)Lcom/calvolor/j2xx/FT_Device;", "GetOpenByIndex_Landroid_content_Context_IHandler")]
		public virtual unsafe global::Com.Calvolor.J2xx.FT_Device OpenByIndex(global::Android.Content.Context p0, int p1)
		{
				if (id_openByIndex_Landroid_content_Context_I == IntPtr.Zero)
					id_openByIndex_Landroid_content_Context_I = JNIEnv.GetMethodID (class_ref, "openByIndex", "(Landroid/content/Context;I)Lcom/calvolor/j2xx/FT_Device;");
			try {
				JValue* __args = stackalloc JValue [2];
				__args [0] = new JValue (p0);
				__args [1] = new JValue (p1);
				if (GetType () == ThresholdType)
					return global::Java.Lang.Object.GetObject<global::Com.Calvolor.J2xx.FT_Device> (JNIEnv.CallObjectMethod  (Handle, id_openByIndex_Landroid_content_Context_I, __args), JniHandleOwnership.TransferLocalRef);
				else
					return global::Java.Lang.Object.GetObject<global::Com.Calvolor.J2xx.FT_Device> (JNIEnv.CallNonvirtualObjectMethod  (Handle, ThresholdClass, 
							JNIEnv.GetMethodID (ThresholdClass, "openByIndex", "(Landroid/content/Context;I)Lcom/calvolor/j2xx/FT_Device;"), __args), JniHandleOwnership.TransferLocalRef);
			} finally {
			}
		}

		/// <summary>
		/// The OpenByIndex overload with a DriverParameters argument in the third slot. Handles and
		/// ownership are the same as in the two-argument form.
		/// </summary>
		[global::Android.Runtime.Register ("openByIndex", "(Landroid/content/Context;ILcom/calvolor/j2xx/D2xxManager$DriverParameters;)Lcom/calvolor/j2xx/FT_Device;", "GetOpenByIndex_Landroid_content_Context_ILcom_calvolor_j2xx_D2xxManager_DriverParameters_Handler")]
		public virtual unsafe global::Com.Calvolor.J2xx.FT_Device OpenByIndex(global::Android.Content.Context p0, int p1, global::Com.Calvolor.J2xx.D2xxManager.DriverParameters p2)
		{
				if (id_openByIndex_Landroid_content_Context_ILcom_calvolor_j2xx_D2xxManager_DriverParameters_ == IntPtr.Zero)
					id_openByIndex_Landroid_content_Context_ILcom_calvolor_j2xx_D2xxManager_DriverParameters_ = JNIEnv.GetMethodID (class_ref, "openByIndex", "(Landroid/content/Context;ILcom/calvolor/j2xx/D2xxManager$DriverParameters;)Lcom/calvolor/j2xx/FT_Device;");
			try {
				JValue* __args = stackalloc JValue [3];
				__args [0] = new JValue (p0);
				__args [1] = new JValue (p1);
				__args [2] = new JValue (p2);
				if (GetType () == ThresholdType)
					return global::Java.Lang.Object.GetObject<global::Com.Calvolor.J2xx.FT_Device> (JNIEnv.CallObjectMethod  (Handle, id_openByIndex_Landroid_content_Context_ILcom_calvolor_j2xx_D2xxManager_DriverParameters_, __args), JniHandleOwnership.TransferLocalRef);
				else
					return global::Java.Lang.Object.GetObject<global::Com.Calvolor.J2xx.FT_Device> (JNIEnv.CallNonvirtualObjectMethod  (Handle, ThresholdClass, 
							JNIEnv.GetMethodID (ThresholdClass, "openByIndex", "(Landroid/content/Context;ILcom/calvolor/j2xx/D2xxManager$DriverParameters;)Lcom/calvolor/j2xx/FT_Device;"), __args), JniHandleOwnership.TransferLocalRef);
			} finally {
			}
		}

		/// <summary>
		/// Calls Java openByLocation with a Context and an int. Dispatch, wrapping and ownership of
		/// the result are as in OpenByIndex.
		/// </summary>
		[global::Android.Runtime.Register ("openByLocation", "(Landroid/content/Context;I)Lcom/calvolor/j2xx/FT_Device;", "GetOpenByLocation_Landroid_content_Context_IHandler")]
		public virtual unsafe global::Com.Calvolor.J2xx.FT_Device OpenByLocation(global::Android.Content.Context p0, int p1)
		{
				if (id_openByLocation_Landroid_content_Context_I == IntPtr.Zero)
					id_openByLocation_Landroid_content_Context_I = JNIEnv.GetMethodID (class_ref, "openByLocation", "(Landroid/content/Context;I)Lcom/calvolor/j2xx/FT_Device;");
			try {
				JValue* __args = stackalloc JValue [2];
				__args [0] = new JValue (p0);
				__args [1] = new JValue (p1);
				if (GetType () == ThresholdType)
					return global::Java.Lang.Object.GetObject<global::Com.Calvolor.J2xx.FT_Device> (JNIEnv.CallObjectMethod  (Handle, id_openByLocation_Landroid_content_Context_I, __args), JniHandleOwnership.TransferLocalRef);
				else
					return global::Java.Lang.Object.GetObject<global::Com.Calvolor.J2xx.FT_Device> (JNIEnv.CallNonvirtualObjectMethod  (Handle, ThresholdClass, 
							JNIEnv.GetMethodID (ThresholdClass, "openByLocation", "(Landroid/content/Context;I)Lcom/calvolor/j2xx/FT_Device;"), __args), JniHandleOwnership.TransferLocalRef);
			} finally {
			}
		}

		/// <summary>
		/// The OpenByLocation overload that also passes a DriverParameters handle, in the third
		/// slot.
		/// </summary>
		[global::Android.Runtime.Register ("openByLocation", "(Landroid/content/Context;ILcom/calvolor/j2xx/D2xxManager$DriverParameters;)Lcom/calvolor/j2xx/FT_Device;", "GetOpenByLocation_Landroid_content_Context_ILcom_calvolor_j2xx_D2xxManager_DriverParameters_Handler")]
		public virtual unsafe global::Com.Calvolor.J2xx.FT_Device OpenByLocation(global::Android.Content.Context p0, int p1, global::Com.Calvolor.J2xx.D2xxManager.DriverParameters p2)
		{
				if (id_openByLocation_Landroid_content_Context_ILcom_calvolor_j2xx_D2xxManager_DriverParameters_ == IntPtr.Zero)
					id_openByLocation_Landroid_content_Context_ILcom_calvolor_j2xx_D2xxManager_DriverParameters_ = JNIEnv.GetMethodID (class_ref, "openByLocation", "(Landroid/content/Context;ILcom/calvolor/j2xx/D2xxManager$DriverParameters;)Lcom/calvolor/j2xx/FT_Device;");
			try {
				JValue* __args = stackalloc JValue [3];
				__args [0] = new JValue (p0);
				__args [1] = new JValue (p1);
				__args [2] = new JValue (p2);
				if (GetType () == ThresholdType)
					return global::Java.Lang.Object.GetObject<global::Com.Calvolor.J2xx.FT_Device> (JNIEnv.CallObjectMethod  (Handle, id_openByLocation_Landroid_content_Context_ILcom_calvolor_j2xx_D2xxManager_DriverParameters_, __args), JniHandleOwnership.TransferLocalRef);
				else
					return global::Java.Lang.Object.GetObject<global::Com.Calvolor.J2xx.FT_Device> (JNIEnv.CallNonvirtualObjectMethod  (Handle, ThresholdClass, 
							JNIEnv.GetMethodID (ThresholdClass, "openByLocation", "(Landroid/content/Context;ILcom/calvolor/j2xx/D2xxManager$DriverParameters;)Lcom/calvolor/j2xx/FT_Device;"), __args), JniHandleOwnership.TransferLocalRef);
			} finally {
			}
		}

		/// <summary>
		/// Calls Java openBySerialNumber. Like OpenByDescription, it turns the string argument into
		/// a Java string local reference for the call and deletes it in finally.
		/// </summary>
		[global::Android.Runtime.Register ("openBySerialNumber", "(Landroid/content/Context;Ljava/lang/String;)Lcom/calvolor/j2xx/FT_Device;", "GetOpenBySerialNumber_Landroid_content_Context_Ljava_lang_String_Handler")]
		public virtual unsafe global::Com.Calvolor.J2xx.FT_Device OpenBySerialNumber(global::Android.Content.Context p0, string p1)
		{
				if (id_openBySerialNumber_Landroid_content_Context_Ljava_lang_String_ == IntPtr.Zero)
					id_openBySerialNumber_Landroid_content_Context_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "openBySerialNumber", "(Landroid/content/Context;Ljava/lang/String;)Lcom/calvolor/j2xx/FT_Device;");
			IntPtr native_p1 = JNIEnv.NewString (p1);
			try {
				JValue* __args = stackalloc JValue [2];
				__args [0] = new JValue (p0);
				__args [1] = new JValue (native_p1);
				if (GetType () == ThresholdType)
					return global::Java.Lang.Object.GetObject<global::Com.Calvolor.J2xx.FT_Device> (JNIEnv.CallObjectMethod  (Handle, id_openBySerialNumber_Landroid_content_Context_Ljava_lang_String_, __args), JniHandleOwnership.TransferLocalRef);
				else
					return global::Java.Lang.Object.GetObject<global::Com.Calvolor.J2xx.FT_Device> (JNIEnv.CallNonvirtualObjectMethod  (Handle, ThresholdClass, 
							JNIEnv.GetMethodID (ThresholdClass, "openBySerialNumber", "(Landroid/content/Context;Ljava/lang/String;)Lcom/calvolor/j2xx/FT_Device;"), __args), JniHandleOwnership.TransferLocalRef);
			} finally {
				JNIEnv.DeleteLocalRef (native_p1);
			}
		}

		/// <summary>
		/// The OpenBySerialNumber overload with DriverParameters. As in the two-argument form, only
		/// the string argument has a reference that needs freeing.
		/// </summary>
		[global::Android.Runtime.Register ("openBySerialNumber", "(Landroid/content/Context;Ljava/lang/String;Lcom/calvolor/j2xx/D2xxManager$DriverParameters;)Lcom/calvolor/j2xx/FT_Device;", "GetOpenBySerialNumber_Landroid_content_Context_Ljava_lang_String_Lcom_calvolor_j2xx_D2xxManager_DriverParameters_Handler")]
		public virtual unsafe global::Com.Calvolor.J2xx.FT_Device OpenBySerialNumber(global::Android.Content.Context p0, string p1, global::Com.Calvolor.J2xx.D2xxManager.DriverParameters p2)
		{
				if (id_openBySerialNumber_Landroid_content_Context_Ljava_lang_String_Lcom_calvolor_j2xx_D2xxManager_DriverParameters_ == IntPtr.Zero)
					id_openBySerialNumber_Landroid_content_Context_Ljava_lang_String_Lcom_calvolor_j2xx_D2xxManager_DriverParameters_ = JNIEnv.GetMethodID (class_ref, "openBySerialNumber", "(Landroid/content/Context;Ljava/lang/String;Lcom/calvolor/j2xx/D2xxManager$DriverParameters;)Lcom/calvolor/j2xx/FT_Device;");
			IntPtr native_p1 = JNIEnv.NewString (p1);
			try {
				JValue* __args = stackalloc JValue [3];
				__args [0] = new JValue (p0);
				__args [1] = new JValue (native_p1);
				__args [2] = new JValue (p2);
				if (GetType () == ThresholdType)
					return global::Java.Lang.Object.GetObject<global::Com.Calvolor.J2xx.FT_Device> (JNIEnv.CallObjectMethod  (Handle, id_openBySerialNumber_Landroid_content_Context_Ljava_lang_String_Lcom_calvolor_j2xx_D2xxManager_DriverParameters_, __args), JniHandleOwnership.TransferLocalRef);
				else
					return global::Java.Lang.Object.GetObject<global::Com.Calvolor.J2xx.FT_Device> (JNIEnv.CallNonvirtualObjectMethod  (Handle, ThresholdClass, 
							JNIEnv.GetMethodID (ThresholdClass, "openBySerialNumber", "(Landroid/content/Context;Ljava/lang/String;Lcom/calvolor/j2xx/D2xxManager$DriverParameters;)Lcom/calvolor/j2xx/FT_Device;"), __args), JniHandleOwnership.TransferLocalRef);
			} finally {
				JNIEnv.DeleteLocalRef (native_p1);
			}
		}

		/// <summary>
		/// Calls Java openByUsbDevice with a Context and a UsbDevice. Both slots hold handles that
		/// already exist, so no argument needs freeing after the call.
		/// </summary>
		[global::Android.Runtime.Register ("openByUsbDevice", "(Landroid/content/Context;Landroid/hardware/usb/UsbDevice;)Lcom/calvolor/j2xx/FT_Device;", "GetOpenByUsbDevice_Landroid_content_Context_Landroid_hardware_usb_UsbDevice_Handler")]
		public virtual unsafe global::Com.Calvolor.J2xx.FT_Device OpenByUsbDevice(global::Android.Content.Context p0, global::Android.Hardware.Usb.UsbDevice p1)
		{
				if (id_openByUsbDevice_Landroid_content_Context_Landroid_hardware_usb_UsbDevice_ == IntPtr.Zero)
					id_openByUsbDevice_Landroid_content_Context_Landroid_hardware_usb_UsbDevice_ = JNIEnv.GetMethodID (class_ref, "openByUsbDevice", "(Landroid/content/Context;Landroid/hardware/usb/UsbDevice;)Lcom/calvolor/j2xx/FT_Device;");
			try {
				JValue* __args = stackalloc JValue [2];
				__args [0] = new JValue (p0);
				__args [1] = new JValue (p1);
				if (GetType () == ThresholdType)
					return global::Java.Lang.Object.GetObject<global::Com.Calvolor.J2xx.FT_Device> (JNIEnv.CallObjectMethod  (Handle, id_openByUsbDevice_Landroid_content_Context_Landroid_hardware_usb_UsbDevice_, __args), JniHandleOwnership.TransferLocalRef);
				else
					return global::Java.Lang.Object.GetObject<global::Com.Calvolor.J2xx.FT_Device> (JNIEnv.CallNonvirtualObjectMethod  (Handle, ThresholdClass, 
							JNIEnv.GetMethodID (ThresholdClass, "openByUsbDevice", "(Landroid/content/Context;Landroid/hardware/usb/UsbDevice;)Lcom/calvolor/j2xx/FT_Device;"), __args), JniHandleOwnership.TransferLocalRef);
			} finally {
			}
		}

		/// <summary>
		/// The OpenByUsbDevice overload with a DriverParameters handle in the third slot.
		/// </summary>
		[global::Android.Runtime.Register ("openByUsbDevice", "(Landroid/content/Context;Landroid/hardware/usb/UsbDevice;Lcom/calvolor/j2xx/D2xxManager$DriverParameters;)Lcom/calvolor/j2xx/FT_Device;", "GetOpenByUsbDevice_Landroid_content_Context_Landroid_hardware_usb_UsbDevice_Lcom_calvolor_j2xx_D2xxManager_DriverParameters_Handler")]
		public virtual unsafe global::Com.Calvolor.J2xx.FT_Device OpenByUsbDevice(global::Android.Content.Context p0, global::Android.Hardware.Usb.UsbDevice p1, global::Com.Calvolor.J2xx.D2xxManager.DriverParameters p2)
		{
				if (id_openByUsbDevice_Landroid_content_Context_Landroid_hardware_usb_UsbDevice_Lcom_calvolor_j2xx_D2xxManager_DriverParameters_ == IntPtr.Zero)
					id_openByUsbDevice_Landroid_content_Context_Landroid_hardware_usb_UsbDevice_Lcom_calvolor_j2xx_D2xxManager_DriverParameters_ = JNIEnv.GetMethodID (class_ref, "openByUsbDevice", "(Landroid/content/Context;Landroid/hardware/usb/UsbDevice;Lcom/calvolor/j2xx/D2xxManager$DriverParameters;)Lcom/calvolor/j2xx/FT_Device;");
			try {
				JValue* __args = stackalloc JValue [3];
				__args [0] = new JValue (p0);
				__args [1] = new JValue (p1);
				__args [2] = new JValue (p2);
				if (GetType () == ThresholdType)
					return global::Java.Lang.Object.GetObject<global::Com.Calvolor.J2xx.FT_Device> (JNIEnv.CallObjectMethod  (Handle, id_openByUsbDevice_Landroid_content_Context_Landroid_hardware_usb_UsbDevice_Lcom_calvolor_j2xx_D2xxManager_DriverParameters_, __args), JniHandleOwnership.TransferLocalRef);
				else
					return global::Java.Lang.Object.GetObject<global::Com.Calvolor.J2xx.FT_Device> (JNIEnv.CallNonvirtualObjectMethod  (Handle, ThresholdClass, 
							JNIEnv.GetMethodID (ThresholdClass, "openByUsbDevice", "(Landroid/content/Context;Landroid/hardware/usb/UsbDevice;Lcom/calvolor/j2xx/D2xxManager$DriverParameters;)Lcom/calvolor/j2xx/FT_Device;"), __args), JniHandleOwnership.TransferLocalRef);
			} finally {
			}
		}

		/// <summary>
		/// Calls Java setVIDPID with two ints and returns its boolean directly from whichever
		/// dispatch branch runs.
		/// </summary>
		[global::Android.Runtime.Register ("setVIDPID", "(II)Z", "GetSetVIDPID_IIHandler")]
		public virtual unsafe bool SetVIDPID(int p0, int p1)
		{
				if (id_setVIDPID_II == IntPtr.Zero)
					id_setVIDPID_II = JNIEnv.GetMethodID (class_ref, "setVIDPID", "(II)Z");
			try {
				JValue* __args = stackalloc JValue [2];
				__args [0] = new JValue (p0);
				__args [1] = new JValue (p1);

				if (GetType () == ThresholdType)
					return JNIEnv.CallBooleanMethod  (Handle, id_setVIDPID_II, __args);
				else
					return JNIEnv.CallNonvirtualBooleanMethod  (Handle, ThresholdClass, 
							JNIEnv.GetMethodID (ThresholdClass, "setVIDPID", "(II)Z"), __args);
			} finally {
			}
		}

		/// <summary>
		/// Delegate cache for the setVIDPID callback. It is kept in a static field so the delegate
		/// stays alive once Java holds it.
		/// </summary>
		static Delegate cb_setVIDPID_II;
#pragma warning disable 0169
		/// <summary>
		/// Named by SetVIDPID's Register attribute. The Func type lists the JNIEnv pointer, the
		/// Java this reference, the two ints and the bool result, matching the Java (II)Z
		/// signature.
		/// </summary>
		static Delegate GetSetVIDPID_IIHandler ()
		{
			if (cb_setVIDPID_II == null)
				cb_setVIDPID_II = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, int, int, bool>) n_SetVIDPID_II);
			return cb_setVIDPID_II;
		}

		/// <summary>
		/// Java-to-managed entry for setVIDPID. The two ints arrive as plain values, and only the
		/// this reference needs turning into a managed object.
		/// </summary>
		static bool n_SetVIDPID_II (IntPtr jnienv, IntPtr native__this, int p0, int p1)
		{
			global::Com.Calvolor.J2xx.D2xxManager __this = global::Java.Lang.Object.GetObject<global::Com.Calvolor.J2xx.D2xxManager> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return __this.SetVIDPID (p0, p1);
		}
#pragma warning restore 0169

		/// <summary>
		/// Delegate cache for the addUsbDevice callback, built on first request by the handler
		/// below.
		/// </summary>
		static Delegate cb_addUsbDevice_Landroid_hardware_usb_UsbDevice_;
#pragma warning disable 0169
		/// <summary>
		/// The runtime finds this handler by the name given in AddUsbDevice's Register attribute.
		/// </summary>
		static Delegate GetAddUsbDevice_Landroid_hardware_usb_UsbDevice_Handler ()
		{
			if (cb_addUsbDevice_Landroid_hardware_usb_UsbDevice_ == null)
				cb_addUsbDevice_Landroid_hardware_usb_UsbDevice_ = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, int>) n_AddUsbDevice_Landroid_hardware_usb_UsbDevice_);
			return cb_addUsbDevice_Landroid_hardware_usb_UsbDevice_;
		}

		/// <summary>
		/// Runs when Java calls addUsbDevice on a managed subclass. It maps both the this reference
		/// and the UsbDevice argument to managed objects.
		/// </summary>
		static int n_AddUsbDevice_Landroid_hardware_usb_UsbDevice_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::Com.Calvolor.J2xx.D2xxManager __this = global::Java.Lang.Object.GetObject<global::Com.Calvolor.J2xx.D2xxManager> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// DoNotTransfer because Java still owns the argument reference. Taking ownership here
			// would free a reference Java goes on using.
			global::Android.Hardware.Usb.UsbDevice p0 = global::Java.Lang.Object.GetObject<global::Android.Hardware.Usb.UsbDevice> (native_p0, JniHandleOwnership.DoNotTransfer);
			int __ret = __this.AddUsbDevice (p0);
			return __ret;
		}
#pragma warning restore 0169

		/// <summary>
		/// Delegate cache for the createDeviceInfoList callback.
		/// </summary>
		static Delegate cb_createDeviceInfoList_Landroid_content_Context_;
#pragma warning disable 0169
		/// <summary>
		/// Registered under the name given in CreateDeviceInfoList's Register attribute.
		/// </summary>
		static Delegate GetCreateDeviceInfoList_Landroid_content_Context_Handler ()
		{
			if (cb_createDeviceInfoList_Landroid_content_Context_ == null)
				cb_createDeviceInfoList_Landroid_content_Context_ = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, int>) n_CreateDeviceInfoList_Landroid_content_Context_);
			return cb_createDeviceInfoList_Landroid_content_Context_;
		}

		/// <summary>
		/// Maps the Java this and Context references to managed objects without taking ownership,
		/// then returns the override's int to Java.
		/// </summary>
		static int n_CreateDeviceInfoList_Landroid_content_Context_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::Com.Calvolor.J2xx.D2xxManager __this = global::Java.Lang.Object.GetObject<global::Com.Calvolor.J2xx.D2xxManager> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::Android.Content.Context p0 = global::Java.Lang.Object.GetObject<global::Android.Content.Context> (native_p0, JniHandleOwnership.DoNotTransfer);
			int __ret = __this.CreateDeviceInfoList (p0);
			return __ret;
		}
#pragma warning restore 0169

		/// <summary>
		/// Delegate cache for the getDeviceInfoList callback.
		/// </summary>
		static Delegate cb_getDeviceInfoList_IarrayLcom_calvolor_j2xx_D2xxManager_FtDeviceInfoListNode_;
#pragma warning disable 0169
		/// <summary>
		/// Its Func type carries the int count as a plain int and the node array as a raw IntPtr,
		/// matching (I[...)I.
		/// </summary>
		static Delegate GetGetDeviceInfoList_IarrayLcom_calvolor_j2xx_D2xxManager_FtDeviceInfoListNode_Handler ()
		{
			if (cb_getDeviceInfoList_IarrayLcom_calvolor_j2xx_D2xxManager_FtDeviceInfoListNode_ == null)
				cb_getDeviceInfoList_IarrayLcom_calvolor_j2xx_D2xxManager_FtDeviceInfoListNode_ = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, int, IntPtr, int>) n_GetDeviceInfoList_IarrayLcom_calvolor_j2xx_D2xxManager_FtDeviceInfoListNode_);
			return cb_getDeviceInfoList_IarrayLcom_calvolor_j2xx_D2xxManager_FtDeviceInfoListNode_;
		}

		/// <summary>
		/// The reverse of GetDeviceInfoList. The Java array is read into a new managed array, the
		/// override fills or changes it, and the elements are copied back so the Java caller sees
		/// the changes in its own array.
		/// </summary>
		static int n_GetDeviceInfoList_IarrayLcom_calvolor_j2xx_D2xxManager_FtDeviceInfoListNode_ (IntPtr jnienv, IntPtr native__this, int p0, IntPtr native_p1)
		{
			global::Com.Calvolor.J2xx.D2xxManager __this = global::Java.Lang.Object.GetObject<global::Com.Calvolor.J2xx.D2xxManager> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// GetArray builds a managed FtDeviceInfoListNode array from the Java array.
			// DoNotTransfer leaves the array reference to Java.
			global::Com.Calvolor.J2xx.D2xxManager.FtDeviceInfoListNode[] p1 = (global::Com.Calvolor.J2xx.D2xxManager.FtDeviceInfoListNode[]) JNIEnv.GetArray (native_p1, JniHandleOwnership.DoNotTransfer, typeof (global::Com.Calvolor.J2xx.D2xxManager.FtDeviceInfoListNode));
			int __ret = __this.GetDeviceInfoList (p0, p1);
			// Skipped when p1 is null, which leaves the Java array as it was.
			if (p1 != null)
				JNIEnv.CopyArray (p1, native_p1);
			return __ret;
		}
#pragma warning restore 0169

		/// <summary>
		/// Delegate cache for the getDeviceInfoListDetail callback.
		/// </summary>
		static Delegate cb_getDeviceInfoListDetail_I;
#pragma warning disable 0169
		static Delegate GetGetDeviceInfoListDetail_IHandler ()
		{
			if (cb_getDeviceInfoListDetail_I == null)
				cb_getDeviceInfoListDetail_I = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, int, IntPtr>) n_GetDeviceInfoListDetail_I);
			return cb_getDeviceInfoListDetail_I;
		}

		/// <summary>
		/// Returns the override's node to Java through ToLocalJniHandle. That gives Java a new
		/// local reference while the managed wrapper keeps its own.
		/// </summary>
		static IntPtr n_GetDeviceInfoListDetail_I (IntPtr jnienv, IntPtr native__this, int p0)
		{
			global::Com.Calvolor.J2xx.D2xxManager __this = global::Java.Lang.Object.GetObject<global::Com.Calvolor.J2xx.D2xxManager> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return JNIEnv.ToLocalJniHandle (__this.GetDeviceInfoListDetail (p0));
		}
#pragma warning restore 0169

		/// <summary>
		/// Delegate cache for the isFtDevice callback.
		/// </summary>
		static Delegate cb_isFtDevice_Landroid_hardware_usb_UsbDevice_;
#pragma warning disable 0169
		static Delegate GetIsFtDevice_Landroid_hardware_usb_UsbDevice_Handler ()
		{
			if (cb_isFtDevice_Landroid_hardware_usb_UsbDevice_ == null)
				cb_isFtDevice_Landroid_hardware_usb_UsbDevice_ = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, bool>) n_IsFtDevice_Landroid_hardware_usb_UsbDevice_);
			return cb_isFtDevice_Landroid_hardware_usb_UsbDevice_;
		}

		/// <summary>
		/// Maps this and the UsbDevice argument without ownership and returns the managed bool
		/// straight to Java.
		/// </summary>
		static bool n_IsFtDevice_Landroid_hardware_usb_UsbDevice_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::Com.Calvolor.J2xx.D2xxManager __this = global::Java.Lang.Object.GetObject<global::Com.Calvolor.J2xx.D2xxManager> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::Android.Hardware.Usb.UsbDevice p0 = global::Java.Lang.Object.GetObject<global::Android.Hardware.Usb.UsbDevice> (native_p0, JniHandleOwnership.DoNotTransfer);
			bool __ret = __this.IsFtDevice (p0);
			return __ret;
		}
#pragma warning restore 0169

		/// <summary>
		/// Delegate cache for the two-argument openByDescription callback.
		/// </summary>
		static Delegate cb_openByDescription_Landroid_content_Context_Ljava_lang_String_;
#pragma warning disable 0169
		static Delegate GetOpenByDescription_Landroid_content_Context_Ljava_lang_String_Handler ()
		{
			if (cb_openByDescription_Landroid_content_Context_Ljava_lang_String_ == null)
				cb_openByDescription_Landroid_content_Context_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, IntPtr, IntPtr>) n_OpenByDescription_Landroid_content_Context_Ljava_lang_String_);
			return cb_openByDescription_Landroid_content_Context_Ljava_lang_String_;
		}

		/// <summary>
		/// Runs when Java calls openByDescription on a managed subclass. It maps the Context, reads
		/// the string, calls the override and returns a new local reference to the resulting
		/// FT_Device.
		/// </summary>
		static IntPtr n_OpenByDescription_Landroid_content_Context_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, IntPtr native_p1)
		{
			global::Com.Calvolor.J2xx.D2xxManager __this = global::Java.Lang.Object.GetObject<global::Com.Calvolor.J2xx.D2xxManager> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::Android.Content.Context p0 = global::Java.Lang.Object.GetObject<global::Android.Content.Context> (native_p0, JniHandleOwnership.DoNotTransfer);
			// GetString with DoNotTransfer copies the Java string into a managed string and leaves
			// the reference to Java, which still owns it.
			string p1 = JNIEnv.GetString (native_p1, JniHandleOwnership.DoNotTransfer);
			IntPtr __ret = JNIEnv.ToLocalJniHandle (__this.OpenByDescription (p0, p1));
			return __ret;
		}
#pragma warning restore 0169

		/// <summary>
		/// Delegate cache for the three-argument openByDescription callback.
		/// </summary>
		static Delegate cb_openByDescription_Landroid_content_Context_Ljava_lang_String_Lcom_calvolor_j2xx_D2xxManager_DriverParameters_;
#pragma warning disable 0169
		static Delegate GetOpenByDescription_Landroid_content_Context_Ljava_lang_String_Lcom_calvolor_j2xx_D2xxManager_DriverParameters_Handler ()
		{
			if (cb_openByDescription_Landroid_content_Context_Ljava_lang_String_Lcom_calvolor_j2xx_D2xxManager_DriverParameters_ == null)
				cb_openByDescription_Landroid_content_Context_Ljava_lang_String_Lcom_calvolor_j2xx_D2xxManager_DriverParameters_ = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, IntPtr, IntPtr, IntPtr>) n_OpenByDescription_Landroid_content_Context_Ljava_lang_String_Lcom_calvolor_j2xx_D2xxManager_DriverParameters_);
			return cb_openByDescription_Landroid_content_Context_Ljava_lang_String_Lcom_calvolor_j2xx_D2xxManager_DriverParameters_;
		}

		/// <summary>
		/// Same as the two-argument callback, plus one more DriverParameters reference mapped
		/// without ownership.
		/// </summary>
		static IntPtr n_OpenByDescription_Landroid_content_Context_Ljava_lang_String_Lcom_calvolor_j2xx_D2xxManager_DriverParameters_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, IntPtr native_p1, IntPtr native_p2)
		{
			global::Com.Calvolor.J2xx.D2xxManager __this = global::Java.Lang.Object.GetObject<global::Com.Calvolor.J2xx.D2xxManager> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::Android.Content.Context p0 = global::Java.Lang.Object.GetObject<global::Android.Content.Context> (native_p0, JniHandleOwnership.DoNotTransfer);
			string p1 = JNIEnv.GetString (native_p1, JniHandleOwnership.DoNotTransfer);
			global::Com.Calvolor.J2xx.D2xxManager.DriverParameters p2 = global::Java.Lang.Object.GetObject<global::Com.Calvolor.J2xx.D2xxManager.DriverParameters> (native_p2, JniHandleOwnership.DoNotTransfer);
			IntPtr __ret = JNIEnv.ToLocalJniHandle (__this.OpenByDescription (p0, p1, p2));
			return __ret;
		}
#pragma warning restore 0169

		/// <summary>
		/// Delegate cache for the two-argument openByIndex callback.
		/// </summary>
		static Delegate cb_openByIndex_Landroid_content_Context_I;
#pragma warning disable 0169
		static Delegate GetOpenByIndex_Landroid_content_Context_IHandler ()
		{
			if (cb_openByIndex_Landroid_content_Context_I == null)
				cb_openByIndex_Landroid_content_Context_I = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, int, IntPtr>) n_OpenByIndex_Landroid_content_Context_I);
			return cb_openByIndex_Landroid_content_Context_I;
		}

		/// <summary>
		/// The index arrives as a plain int. Only the Context needs mapping before the override is
		/// called.
		/// </summary>
		static IntPtr n_OpenByIndex_Landroid_content_Context_I (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, int p1)
		{
			global::Com.Calvolor.J2xx.D2xxManager __this = global::Java.Lang.Object.GetObject<global::Com.Calvolor.J2xx.D2xxManager> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::Android.Content.Context p0 = global::Java.Lang.Object.GetObject<global::Android.Content.Context> (native_p0, JniHandleOwnership.DoNotTransfer);
			// ToLocalJniHandle turns the managed FT_Device into a reference Java can take as the
			// method's return value.
			IntPtr __ret = JNIEnv.ToLocalJniHandle (__this.OpenByIndex (p0, p1));
			return __ret;
		}
#pragma warning restore 0169

		/// <summary>
		/// Delegate cache for the openByIndex callback that takes DriverParameters.
		/// </summary>
		static Delegate cb_openByIndex_Landroid_content_Context_ILcom_calvolor_j2xx_D2xxManager_DriverParameters_;
#pragma warning disable 0169
		static Delegate GetOpenByIndex_Landroid_content_Context_ILcom_calvolor_j2xx_D2xxManager_DriverParameters_Handler ()
		{
			if (cb_openByIndex_Landroid_content_Context_ILcom_calvolor_j2xx_D2xxManager_DriverParameters_ == null)
				cb_openByIndex_Landroid_content_Context_ILcom_calvolor_j2xx_D2xxManager_DriverParameters_ = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, int, IntPtr, IntPtr>) n_OpenByIndex_Landroid_content_Context_ILcom_calvolor_j2xx_D2xxManager_DriverParameters_);
			return cb_openByIndex_Landroid_content_Context_ILcom_calvolor_j2xx_D2xxManager_DriverParameters_;
		}

		/// <summary>
		/// Maps Context and DriverParameters without ownership, passes the int through, and returns
		/// a new local reference to the result.
		/// </summary>
		static IntPtr n_OpenByIndex_Landroid_content_Context_ILcom_calvolor_j2xx_D2xxManager_DriverParameters_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, int p1, IntPtr native_p2)
		{
			global::Com.Calvolor.J2xx.D2xxManager __this = global::Java.Lang.Object.GetObject<global::Com.Calvolor.J2xx.D2xxManager> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::Android.Content.Context p0 = global::Java.Lang.Object.GetObject<global::Android.Content.Context> (native_p0, JniHandleOwnership.DoNotTransfer);
			global::Com.Calvolor.J2xx.D2xxManager.DriverParameters p2 = global::Java.Lang.Object.GetObject<global::Com.Calvolor.J2xx.D2xxManager.DriverParameters> (native_p2, JniHandleOwnership.DoNotTransfer);
			IntPtr __ret = JNIEnv.ToLocalJniHandle (__this.OpenByIndex (p0, p1, p2));
			return __ret;
		}
#pragma warning restore 0169

		/// <summary>
		/// Delegate cache for the two-argument openByLocation callback.
		/// </summary>
		static Delegate cb_openByLocation_Landroid_content_Context_I;
#pragma warning disable 0169
		static Delegate GetOpenByLocation_Landroid_content_Context_IHandler ()
		{
			if (cb_openByLocation_Landroid_content_Context_I == null)
				cb_openByLocation_Landroid_content_Context_I = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, int, IntPtr>) n_OpenByLocation_Landroid_content_Context_I);
			return cb_openByLocation_Landroid_content_Context_I;
		}

		/// <summary>
		/// Mirrors the openByIndex callback: Context mapped, int passed through, result returned as
		/// a new local reference.
		/// </summary>
		static IntPtr n_OpenByLocation_Landroid_content_Context_I (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, int p1)
		{
			global::Com.Calvolor.J2xx.D2xxManager __this = global::Java.Lang.Object.GetObject<global::Com.Calvolor.J2xx.D2xxManager> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::Android.Content.Context p0 = global::Java.Lang.Object.GetObject<global::Android.Content.Context> (native_p0, JniHandleOwnership.DoNotTransfer);
			IntPtr __ret = JNIEnv.ToLocalJniHandle (__this.OpenByLocation (p0, p1));
			return __ret;
		}
#pragma warning restore 0169

		/// <summary>
		/// Delegate cache for the openByLocation callback with DriverParameters.
		/// </summary>
		static Delegate cb_openByLocation_Landroid_content_Context_ILcom_calvolor_j2xx_D2xxManager_DriverParameters_;
#pragma warning disable 0169
		static Delegate GetOpenByLocation_Landroid_content_Context_ILcom_calvolor_j2xx_D2xxManager_DriverParameters_Handler ()
		{
			if (cb_openByLocation_Landroid_content_Context_ILcom_calvolor_j2xx_D2xxManager_DriverParameters_ == null)
				cb_openByLocation_Landroid_content_Context_ILcom_calvolor_j2xx_D2xxManager_DriverParameters_ = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, int, IntPtr, IntPtr>) n_OpenByLocation_Landroid_content_Context_ILcom_calvolor_j2xx_D2xxManager_DriverParameters_);
			return cb_openByLocation_Landroid_content_Context_ILcom_calvolor_j2xx_D2xxManager_DriverParameters_;
		}

		/// <summary>
		/// The same steps as the openByIndex callback with parameters, using the OpenByLocation
		/// override.
		/// </summary>
		static IntPtr n_OpenByLocation_Landroid_content_Context_ILcom_calvolor_j2xx_D2xxManager_DriverParameters_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, int p1, IntPtr native_p2)
		{
			global::Com.Calvolor.J2xx.D2xxManager __this = global::Java.Lang.Object.GetObject<global::Com.Calvolor.J2xx.D2xxManager> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::Android.Content.Context p0 = global::Java.Lang.Object.GetObject<global::Android.Content.Context> (native_p0, JniHandleOwnership.DoNotTransfer);
			global::Com.Calvolor.J2xx.D2xxManager.DriverParameters p2 = global::Java.Lang.Object.GetObject<global::Com.Calvolor.J2xx.D2xxManager.DriverParameters> (native_p2, JniHandleOwnership.DoNotTransfer);
			IntPtr __ret = JNIEnv.ToLocalJniHandle (__this.OpenByLocation (p0, p1, p2));
			return __ret;
		}
#pragma warning restore 0169

		/// <summary>
		/// Delegate cache for the two-argument openBySerialNumber callback.
		/// </summary>
		static Delegate cb_openBySerialNumber_Landroid_content_Context_Ljava_lang_String_;
#pragma warning disable 0169
		static Delegate GetOpenBySerialNumber_Landroid_content_Context_Ljava_lang_String_Handler ()
		{
			if (cb_openBySerialNumber_Landroid_content_Context_Ljava_lang_String_ == null)
				cb_openBySerialNumber_Landroid_content_Context_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, IntPtr, IntPtr>) n_OpenBySerialNumber_Landroid_content_Context_Ljava_lang_String_);
			return cb_openBySerialNumber_Landroid_content_Context_Ljava_lang_String_;
		}

		/// <summary>
		/// Reads the serial string with DoNotTransfer, calls the override and hands Java a new
		/// local reference to the FT_Device.
		/// </summary>
		static IntPtr n_OpenBySerialNumber_Landroid_content_Context_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, IntPtr native_p1)
		{
			global::Com.Calvolor.J2xx.D2xxManager __this = global::Java.Lang.Object.GetObject<global::Com.Calvolor.J2xx.D2xxManager> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::Android.Content.Context p0 = global::Java.Lang.Object.GetObject<global::Android.Content.Context> (native_p0, JniHandleOwnership.DoNotTransfer);
			string p1 = JNIEnv.GetString (native_p1, JniHandleOwnership.DoNotTransfer);
			IntPtr __ret = JNIEnv.ToLocalJniHandle (__this.OpenBySerialNumber (p0, p1));
			return __ret;
		}
#pragma warning restore 0169

		/// <summary>
		/// Delegate cache for the openBySerialNumber callback with DriverParameters.
		/// </summary>
		static Delegate cb_openBySerialNumber_Landroid_content_Context_Ljava_lang_String_Lcom_calvolor_j2xx_D2xxManager_DriverParameters_;
#pragma warning disable 0169
		static Delegate GetOpenBySerialNumber_Landroid_content_Context_Ljava_lang_String_Lcom_calvolor_j2xx_D2xxManager_DriverParameters_Handler ()
		{
			if (cb_openBySerialNumber_Landroid_content_Context_Ljava_lang_String_Lcom_calvolor_j2xx_D2xxManager_DriverParameters_ == null)
				cb_openBySerialNumber_Landroid_content_Context_Ljava_lang_String_Lcom_calvolor_j2xx_D2xxManager_DriverParameters_ = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, IntPtr, IntPtr, IntPtr>) n_OpenBySerialNumber_Landroid_content_Context_Ljava_lang_String_Lcom_calvolor_j2xx_D2xxManager_DriverParameters_);
			return cb_openBySerialNumber_Landroid_content_Context_Ljava_lang_String_Lcom_calvolor_j2xx_D2xxManager_DriverParameters_;
		}

		/// <summary>
		/// Maps the Context, string and DriverParameters arguments without taking ownership of any
		/// of them.
		/// </summary>
		static IntPtr n_OpenBySerialNumber_Landroid_content_Context_Ljava_lang_String_Lcom_calvolor_j2xx_D2xxManager_DriverParameters_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, IntPtr native_p1, IntPtr native_p2)
		{
			global::Com.Calvolor.J2xx.D2xxManager __this = global::Java.Lang.Object.GetObject<global::Com.Calvolor.J2xx.D2xxManager> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::Android.Content.Context p0 = global::Java.Lang.Object.GetObject<global::Android.Content.Context> (native_p0, JniHandleOwnership.DoNotTransfer);
			string p1 = JNIEnv.GetString (native_p1, JniHandleOwnership.DoNotTransfer);
			global::Com.Calvolor.J2xx.D2xxManager.DriverParameters p2 = global::Java.Lang.Object.GetObject<global::Com.Calvolor.J2xx.D2xxManager.DriverParameters> (native_p2, JniHandleOwnership.DoNotTransfer);
			IntPtr __ret = JNIEnv.ToLocalJniHandle (__this.OpenBySerialNumber (p0, p1, p2));
			return __ret;
		}
#pragma warning restore 0169

		/// <summary>
		/// Delegate cache for the two-argument openByUsbDevice callback.
		/// </summary>
		static Delegate cb_openByUsbDevice_Landroid_content_Context_Landroid_hardware_usb_UsbDevice_;
#pragma warning disable 0169
		static Delegate GetOpenByUsbDevice_Landroid_content_Context_Landroid_hardware_usb_UsbDevice_Handler ()
		{
			if (cb_openByUsbDevice_Landroid_content_Context_Landroid_hardware_usb_UsbDevice_ == null)
				cb_openByUsbDevice_Landroid_content_Context_Landroid_hardware_usb_UsbDevice_ = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, IntPtr, IntPtr>) n_OpenByUsbDevice_Landroid_content_Context_Landroid_hardware_usb_UsbDevice_);
			return cb_openByUsbDevice_Landroid_content_Context_Landroid_hardware_usb_UsbDevice_;
		}

		/// <summary>
		/// Both object arguments, Context and UsbDevice, are mapped to managed objects that do not
		/// own the Java references.
		/// </summary>
		static IntPtr n_OpenByUsbDevice_Landroid_content_Context_Landroid_hardware_usb_UsbDevice_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, IntPtr native_p1)
		{
			global::Com.Calvolor.J2xx.D2xxManager __this = global::Java.Lang.Object.GetObject<global::Com.Calvolor.J2xx.D2xxManager> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::Android.Content.Context p0 = global::Java.Lang.Object.GetObject<global::Android.Content.Context> (native_p0, JniHandleOwnership.DoNotTransfer);
			global::Android.Hardware.Usb.UsbDevice p1 = global::Java.Lang.Object.GetObject<global::Android.Hardware.Usb.UsbDevice> (native_p1, JniHandleOwnership.DoNotTransfer);
			IntPtr __ret = JNIEnv.ToLocalJniHandle (__this.OpenByUsbDevice (p0, p1));
			return __ret;
		}
#pragma warning restore 0169

		/// <summary>
		/// Delegate cache for the openByUsbDevice callback with DriverParameters.
		/// </summary>
		static Delegate cb_openByUsbDevice_Landroid_content_Context_Landroid_hardware_usb_UsbDevice_Lcom_calvolor_j2xx_D2xxManager_DriverParameters_;
#pragma warning disable 0169
		static Delegate GetOpenByUsbDevice_Landroid_content_Context_Landroid_hardware_usb_UsbDevice_Lcom_calvolor_j2xx_D2xxManager_DriverParameters_Handler ()
		{
			if (cb_openByUsbDevice_Landroid_content_Context_Landroid_hardware_usb_UsbDevice_Lcom_calvolor_j2xx_D2xxManager_DriverParameters_ == null)
				cb_openByUsbDevice_Landroid_content_Context_Landroid_hardware_usb_UsbDevice_Lcom_calvolor_j2xx_D2xxManager_DriverParameters_ = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, IntPtr, IntPtr, IntPtr>) n_OpenByUsbDevice_Landroid_content_Context_Landroid_hardware_usb_UsbDevice_Lcom_calvolor_j2xx_D2xxManager_DriverParameters_);
			return cb_openByUsbDevice_Landroid_content_Context_Landroid_hardware_usb_UsbDevice_Lcom_calvolor_j2xx_D2xxManager_DriverParameters_;
		}

		/// <summary>
		/// Maps three object arguments without ownership and returns the override's FT_Device as a
		/// new local reference.
		/// </summary>
		static IntPtr n_OpenByUsbDevice_Landroid_content_Context_Landroid_hardware_usb_UsbDevice_Lcom_calvolor_j2xx_D2xxManager_DriverParameters_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, IntPtr native_p1, IntPtr native_p2)
		{
			global::Com.Calvolor.J2xx.D2xxManager __this = global::Java.Lang.Object.GetObject<global::Com.Calvolor.J2xx.D2xxManager> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::Android.Content.Context p0 = global::Java.Lang.Object.GetObject<global::Android.Content.Context> (native_p0, JniHandleOwnership.DoNotTransfer);
			global::Android.Hardware.Usb.UsbDevice p1 = global::Java.Lang.Object.GetObject<global::Android.Hardware.Usb.UsbDevice> (native_p1, JniHandleOwnership.DoNotTransfer);
			global::Com.Calvolor.J2xx.D2xxManager.DriverParameters p2 = global::Java.Lang.Object.GetObject<global::Com.Calvolor.J2xx.D2xxManager.DriverParameters> (native_p2, JniHandleOwnership.DoNotTransfer);
			IntPtr __ret = JNIEnv.ToLocalJniHandle (__this.OpenByUsbDevice (p0, p1, p2));
			return __ret;
		}
#pragma warning restore 0169

		/// <summary>
		/// Per-method JNI ID caches, each zero until its method's first call. Each is resolved
		/// against class_ref; the subclass branch never writes to them.
		/// </summary>
		private static IntPtr id_getLibraryVersion;
		private static IntPtr id_addUsbDevice_Landroid_hardware_usb_UsbDevice_;
		private static IntPtr id_createDeviceInfoList_Landroid_content_Context_;
		private static IntPtr id_getDeviceInfoList_IarrayLcom_calvolor_j2xx_D2xxManager_FtDeviceInfoListNode_;
		private static IntPtr id_getDeviceInfoListDetail_I;
		private static IntPtr id_getInstance_Landroid_content_Context_;
		private static IntPtr id_getVIDPID;
		private static IntPtr id_isFtDevice_Landroid_hardware_usb_UsbDevice_;
		private static IntPtr id_openByDescription_Landroid_content_Context_Ljava_lang_String_;
		private static IntPtr id_openByDescription_Landroid_content_Context_Ljava_lang_String_Lcom_calvolor_j2xx_D2xxManager_DriverParameters_;
		private static IntPtr id_openByIndex_Landroid_content_Context_I;
		private static IntPtr id_openByIndex_Landroid_content_Context_ILcom_calvolor_j2xx_D2xxManager_DriverParameters_;
		private static IntPtr id_openByLocation_Landroid_content_Context_I;
		private static IntPtr id_openByLocation_Landroid_content_Context_ILcom_calvolor_j2xx_D2xxManager_DriverParameters_;
		private static IntPtr id_openBySerialNumber_Landroid_content_Context_Ljava_lang_String_;
		private static IntPtr id_openBySerialNumber_Landroid_content_Context_Ljava_lang_String_Lcom_calvolor_j2xx_D2xxManager_DriverParameters_;
		private static IntPtr id_openByUsbDevice_Landroid_content_Context_Landroid_hardware_usb_UsbDevice_;
		private static IntPtr id_openByUsbDevice_Landroid_content_Context_Landroid_hardware_usb_UsbDevice_Lcom_calvolor_j2xx_D2xxManager_DriverParameters_;
		private static IntPtr id_setVIDPID_II;

		/// <summary>
		/// Protected, so only this type and its subclasses can read it. Being a C# const, its text
		/// is compiled into every place that uses it.
		/// </summary>
		[Register ("ACTION_USB_PERMISSION")]
		protected const string ActionUsbPermission = "com.calvolor.j2xx";

		/// <summary>
		/// The constants below carry the Register name of the Java static field each one mirrors.
		/// As C# consts their values are copied into calling assemblies at build time, so changing
		/// one here means rebuilding those callers.
		/// </summary>
		[Register ("CALVOLOR_BREAK_OFF")]
		public const int CalvolorBreakOff = 0;

		[Register ("CALVOLOR_BREAK_ON")]
		public const int CalvolorBreakOn = 16384;

		[Register ("FT_BI")]
		public const sbyte FtBi = 16;

		/// <summary>
		/// The bitmode values are 0, 1, 2, 4, 8, 16, 32 and 64: zero or a single bit each. For
		/// example, 2 | 8 gives 10, and both bits can be read back.
		/// </summary>
		[Register ("FT_BITMODE_ASYNC_BITBANG")]
		public const sbyte FtBitmodeAsyncBitbang = 1;

		[Register ("FT_BITMODE_CBUS_BITBANG")]
		public const sbyte FtBitmodeCbusBitbang = 32;

		[Register ("FT_BITMODE_FAST_SERIAL")]
		public const sbyte FtBitmodeFastSerial = 16;

		[Register ("FT_BITMODE_MCU_HOST")]
		public const sbyte FtBitmodeMcuHost = 8;

		[Register ("FT_BITMODE_MPSSE")]
		public const sbyte FtBitmodeMpsse = 2;

		[Register ("FT_BITMODE_RESET")]
		public const sbyte FtBitmodeReset = 0;

		[Register ("FT_BITMODE_SYNC_BITBANG")]
		public const sbyte FtBitmodeSyncBitbang = 4;

		[Register ("FT_BITMODE_SYNC_FIFO")]
		public const sbyte FtBitmodeSyncFifo = 64;

		[Register ("FT_CTS")]
		public const sbyte FtCts = 16;

		[Register ("FT_DATA_BITS_7")]
		public const sbyte FtDataBits7 = 7;

		[Register ("FT_DATA_BITS_8")]
		public const sbyte FtDataBits8 = 8;

		/// <summary>
		/// Bound as sbyte because the Java constant is a byte. -128 has the same bit pattern as an
		/// unsigned 128 but compares as negative, so test for it with equality or a mask rather
		/// than greater-than.
		/// </summary>
		[Register ("FT_DCD")]
		public const sbyte FtDcd = -128;

		/// <summary>
		/// Device type codes are plain ints. FtDevice232r and FtDevice245r both hold 5, so a value
		/// of 5 matches either name.
		/// </summary>
		[Register ("FT_DEVICE_2232")]
		public const int FtDevice2232 = 4;

		[Register ("FT_DEVICE_2232H")]
		public const int FtDevice2232h = 6;

		[Register ("FT_DEVICE_232B")]
		public const int FtDevice232b = 0;

		[Register ("FT_DEVICE_232H")]
		public const int FtDevice232h = 8;

		[Register ("FT_DEVICE_232R")]
		public const int FtDevice232r = 5;

		[Register ("FT_DEVICE_245R")]
		public const int FtDevice245r = 5;

		[Register ("FT_DEVICE_4222_0")]
		public const int FtDevice42220 = 10;

		[Register ("FT_DEVICE_4222_1_2")]
		public const int FtDevice422212 = 11;

		[Register ("FT_DEVICE_4222_3")]
		public const int FtDevice42223 = 12;

		[Register ("FT_DEVICE_4232H")]
		public const int FtDevice4232h = 7;

		[Register ("FT_DEVICE_8U232AM")]
		public const int FtDevice8u232am = 1;

		[Register ("FT_DEVICE_UNKNOWN")]
		public const int FtDeviceUnknown = 3;

		[Register ("FT_DEVICE_X_SERIES")]
		public const int FtDeviceXSeries = 9;

		[Register ("FT_DSR")]
		public const sbyte FtDsr = 32;

		/// <summary>
		/// The event values 1, 2, 4 and 8 are distinct single bits. FtEventRxchar |
		/// FtEventLineStatus is 5, and each bit can be tested separately with &amp;.
		/// </summary>
		[Register ("FT_EVENT_LINE_STATUS")]
		public const sbyte FtEventLineStatus = 4;

		[Register ("FT_EVENT_MODEM_STATUS")]
		public const sbyte FtEventModemStatus = 2;

		[Register ("FT_EVENT_REMOVED")]
		public const sbyte FtEventRemoved = 8;

		[Register ("FT_EVENT_RXCHAR")]
		public const sbyte FtEventRxchar = 1;

		[Register ("FT_FE")]
		public const sbyte FtFe = 8;

		[Register ("FT_FLAGS_HI_SPEED")]
		public const sbyte FtFlagsHiSpeed = 2;

		/// <summary>
		/// The two flag values 1 and 2 are separate bits, so a flags int of 3 has both set.
		/// </summary>
		[Register ("FT_FLAGS_OPENED")]
		public const sbyte FtFlagsOpened = 1;

		/// <summary>
		/// Flow-control values are short. 256, 512 and 1024 each set one bit above the low byte,
		/// and FtFlowNone is 0.
		/// </summary>
		[Register ("FT_FLOW_DTR_DSR")]
		public const short FtFlowDtrDsr = 512;

		[Register ("FT_FLOW_NONE")]
		public const short FtFlowNone = 0;

		[Register ("FT_FLOW_RTS_CTS")]
		public const short FtFlowRtsCts = 256;

		[Register ("FT_FLOW_XON_XOFF")]
		public const short FtFlowXonXoff = 1024;

		[Register ("FT_OE")]
		public const sbyte FtOe = 2;

		/// <summary>
		/// Parity values run 0 to 4 as separate codes rather than bits, so they are compared for
		/// equality, not combined.
		/// </summary>
		[Register ("FT_PARITY_EVEN")]
		public const sbyte FtParityEven = 2;

		[Register ("FT_PARITY_MARK")]
		public const sbyte FtParityMark = 3;

		[Register ("FT_PARITY_NONE")]
		public const sbyte FtParityNone = 0;

		[Register ("FT_PARITY_ODD")]
		public const sbyte FtParityOdd = 1;

		[Register ("FT_PARITY_SPACE")]
		public const sbyte FtParitySpace = 4;

		[Register ("FT_PE")]
		public const sbyte FtPe = 4;

		[Register ("FT_PURGE_RX")]
		public const sbyte FtPurgeRx = 1;

		[Register ("FT_PURGE_TX")]
		public const sbyte FtPurgeTx = 2;

		[Register ("FT_RI")]
		public const sbyte FtRi = 64;

		/// <summary>
		/// Stop-bit codes are 0 and 2, with no constant for 1.
		/// </summary>
		[Register ("FT_STOP_BITS_1")]
		public const sbyte FtStopBits1 = 0;

		[Register ("FT_STOP_BITS_2")]
		public const sbyte FtStopBits2 = 2;

		// Metadata.xml XPath class reference: path="/api/package[@name='com.calvolor.j2xx']/class[@name='D2xxManager.FtDeviceInfoListNode']"
		[global::Android.Runtime.Register ("com/calvolor/j2xx/D2xxManager$FtDeviceInfoListNode", DoNotGenerateAcw=true)]
		public class FtDeviceInfoListNode : global::Java.Lang.Object
		{
			/// <summary>
			/// Field IDs for the Java node's fields. Each is fetched the first time its property is
			/// read or written and reused afterwards.
			/// </summary>
			static IntPtr bcdDevice_jfieldId;
			static IntPtr breakOnParam_jfieldId;
			static IntPtr description_jfieldId;
			static IntPtr flags_jfieldId;
			static IntPtr handle_jfieldId;
			static IntPtr iSerialNumber_jfieldId;
			static IntPtr id_jfieldId;
			static IntPtr lineStatus_jfieldId;
			static IntPtr location_jfieldId;
			static IntPtr modemStatus_jfieldId;
			static IntPtr serialNumber_jfieldId;
			static IntPtr type_jfieldId;
			/// <summary>
			/// JNI class cache for this nested class, separate from the outer D2xxManager cache.
			/// </summary>
			internal static IntPtr java_class_handle;
			/// <summary>
			/// Constructor ID used only when the exact node type is created. Subclasses create by
			/// signature instead.
			/// </summary>
			static IntPtr id_ctor;

			// Metadata.xml XPath field reference: path="/api/package[@name='com.calvolor.j2xx']/class[@name='D2xxManager.FtDeviceInfoListNode']/field[@name='bcdDevice']"
			[Register ("bcdDevice")]
			public short BcdDevice {
				// Reads the Java short field directly from the object. There is no method call, so
				// no virtual dispatch happens and a subclass cannot intercept the read.
				get {
					if (bcdDevice_jfieldId == IntPtr.Zero)
						bcdDevice_jfieldId = JNIEnv.GetFieldID (class_ref, "bcdDevice", "S");
					return JNIEnv.GetShortField (Handle, bcdDevice_jfieldId);
				}
				set {
					if (bcdDevice_jfieldId == IntPtr.Zero)
						bcdDevice_jfieldId = JNIEnv.GetFieldID (class_ref, "bcdDevice", "S");
					// Writes straight into the Java object, so any Java code holding the same node
					// sees the new value at once.
					JNIEnv.SetField (Handle, bcdDevice_jfieldId, value);
				}
			}

			// Metadata.xml XPath field reference: path="/api/package[@name='com.calvolor.j2xx']/class[@name='D2xxManager.FtDeviceInfoListNode']/field[@name='breakOnParam']"
			[Register ("breakOnParam")]
			public int BreakOnParam {
				// Reads the int field breakOnParam, looking up its ID on first use like the other
				// fields.
				get {
					if (breakOnParam_jfieldId == IntPtr.Zero)
						breakOnParam_jfieldId = JNIEnv.GetFieldID (class_ref, "breakOnParam", "I");
					return JNIEnv.GetIntField (Handle, breakOnParam_jfieldId);
				}
				set {
					if (breakOnParam_jfieldId == IntPtr.Zero)
						breakOnParam_jfieldId = JNIEnv.GetFieldID (class_ref, "breakOnParam", "I");
					JNIEnv.SetField (Handle, breakOnParam_jfieldId, value);
				}
			}

			// Metadata.xml XPath field reference: path="/api/package[@name='com.calvolor.j2xx']/class[@name='D2xxManager.FtDeviceInfoListNode']/field[@name='description']"
			[Register ("description")]
			public string Description {
				get {
					if (description_jfieldId == IntPtr.Zero)
						description_jfieldId = JNIEnv.GetFieldID (class_ref, "description", "Ljava/lang/String;");
					// GetObjectField returns a new local reference to the Java string. GetString
					// with TransferLocalRef copies it into a managed string and frees the
					// reference, and a null field yields null.
					IntPtr __ret = JNIEnv.GetObjectField (Handle, description_jfieldId);
					return JNIEnv.GetString (__ret, JniHandleOwnership.TransferLocalRef);
				}
				set {
					if (description_jfieldId == IntPtr.Zero)
						description_jfieldId = JNIEnv.GetFieldID (class_ref, "description", "Ljava/lang/String;");
					// A new Java string is made for the value and deleted right after SetField.
					// The Java field then holds its own reference, so the local one is not needed.
					IntPtr native_value = JNIEnv.NewString (value);
					try {
						JNIEnv.SetField (Handle, description_jfieldId, native_value);
					} finally {
						JNIEnv.DeleteLocalRef (native_value);
					}
				}
			}

			// Metadata.xml XPath field reference: path="/api/package[@name='com.calvolor.j2xx']/class[@name='D2xxManager.FtDeviceInfoListNode']/field[@name='flags']"
			[Register ("flags")]
			public int Flags {
				// The flags int comes back as one value. The individual bits are not split out
				// here.
				get {
					if (flags_jfieldId == IntPtr.Zero)
						flags_jfieldId = JNIEnv.GetFieldID (class_ref, "flags", "I");
					return JNIEnv.GetIntField (Handle, flags_jfieldId);
				}
				set {
					if (flags_jfieldId == IntPtr.Zero)
						flags_jfieldId = JNIEnv.GetFieldID (class_ref, "flags", "I");
					JNIEnv.SetField (Handle, flags_jfieldId, value);
				}
			}

			// Metadata.xml XPath field reference: path="/api/package[@name='com.calvolor.j2xx']/class[@name='D2xxManager.FtDeviceInfoListNode']/field[@name='handle']"
			[Register ("handle")]
			public int Handle_ {
				// Reads the Java int field named handle. It is separate from the inherited Handle,
				// which is the JNI object reference that every accessor here passes.
				get {
					if (handle_jfieldId == IntPtr.Zero)
						handle_jfieldId = JNIEnv.GetFieldID (class_ref, "handle", "I");
					return JNIEnv.GetIntField (Handle, handle_jfieldId);
				}
				set {
					if (handle_jfieldId == IntPtr.Zero)
						handle_jfieldId = JNIEnv.GetFieldID (class_ref, "handle", "I");
					JNIEnv.SetField (Handle, handle_jfieldId, value);
				}
			}

			// Metadata.xml XPath field reference: path="/api/package[@name='com.calvolor.j2xx']/class[@name='D2xxManager.FtDeviceInfoListNode']/field[@name='iSerialNumber']"
			[Register ("iSerialNumber")]
			public sbyte ISerialNumber {
				// Java byte is signed, so this is bound as sbyte: a stored bit pattern of 200
				// reads back as -56.
				get {
					if (iSerialNumber_jfieldId == IntPtr.Zero)
						iSerialNumber_jfieldId = JNIEnv.GetFieldID (class_ref, "iSerialNumber", "B");
					return JNIEnv.GetByteField (Handle, iSerialNumber_jfieldId);
				}
				set {
					if (iSerialNumber_jfieldId == IntPtr.Zero)
						iSerialNumber_jfieldId = JNIEnv.GetFieldID (class_ref, "iSerialNumber", "B");
					JNIEnv.SetField (Handle, iSerialNumber_jfieldId, value);
				}
			}

			// Metadata.xml XPath field reference: path="/api/package[@name='com.calvolor.j2xx']/class[@name='D2xxManager.FtDeviceInfoListNode']/field[@name='id']"
			[Register ("id")]
			public int Id {
				// Reads the int field id through its cached field ID.
				get {
					if (id_jfieldId == IntPtr.Zero)
						id_jfieldId = JNIEnv.GetFieldID (class_ref, "id", "I");
					return JNIEnv.GetIntField (Handle, id_jfieldId);
				}
				set {
					if (id_jfieldId == IntPtr.Zero)
						id_jfieldId = JNIEnv.GetFieldID (class_ref, "id", "I");
					JNIEnv.SetField (Handle, id_jfieldId, value);
				}
			}

			// Metadata.xml XPath field reference: path="/api/package[@name='com.calvolor.j2xx']/class[@name='D2xxManager.FtDeviceInfoListNode']/field[@name='lineStatus']"
			[Register ("lineStatus")]
			public short LineStatus {
				// Line and modem status are Java shorts, read and written as signed 16-bit values.
				get {
					if (lineStatus_jfieldId == IntPtr.Zero)
						lineStatus_jfieldId = JNIEnv.GetFieldID (class_ref, "lineStatus", "S");
					return JNIEnv.GetShortField (Handle, lineStatus_jfieldId);
				}
				set {
					if (lineStatus_jfieldId == IntPtr.Zero)
						lineStatus_jfieldId = JNIEnv.GetFieldID (class_ref, "lineStatus", "S");
					JNIEnv.SetField (Handle, lineStatus_jfieldId, value);
				}
			}

			// Metadata.xml XPath field reference: path="/api/package[@name='com.calvolor.j2xx']/class[@name='D2xxManager.FtDeviceInfoListNode']/field[@name='location']"
			[Register ("location")]
			public int Location {
				// Reads the int field location. The code attaches no meaning to its value.
				get {
					if (location_jfieldId == IntPtr.Zero)
						location_jfieldId = JNIEnv.GetFieldID (class_ref, "location", "I");
					return JNIEnv.GetIntField (Handle, location_jfieldId);
				}
				set {
					if (location_jfieldId == IntPtr.Zero)
						location_jfieldId = JNIEnv.GetFieldID (class_ref, "location", "I");
					JNIEnv.SetField (Handle, location_jfieldId, value);
				}
			}

			// Metadata.xml XPath field reference: path="/api/package[@name='com.calvolor.j2xx']/class[@name='D2xxManager.FtDeviceInfoListNode']/field[@name='modemStatus']"
			[Register ("modemStatus")]
			public short ModemStatus {
				get {
					if (modemStatus_jfieldId == IntPtr.Zero)
						modemStatus_jfieldId = JNIEnv.GetFieldID (class_ref, "modemStatus", "S");
					return JNIEnv.GetShortField (Handle, modemStatus_jfieldId);
				}
				set {
					if (modemStatus_jfieldId == IntPtr.Zero)
						modemStatus_jfieldId = JNIEnv.GetFieldID (class_ref, "modemStatus", "S");
					JNIEnv.SetField (Handle, modemStatus_jfieldId, value);
				}
			}

			// Metadata.xml XPath field reference: path="/api/package[@name='com.calvolor.j2xx']/class[@name='D2xxManager.FtDeviceInfoListNode']/field[@name='serialNumber']"
			[Register ("serialNumber")]
			public string SerialNumber {
				get {
					if (serialNumber_jfieldId == IntPtr.Zero)
						serialNumber_jfieldId = JNIEnv.GetFieldID (class_ref, "serialNumber", "Ljava/lang/String;");
					// Same string handling as Description: the local reference is freed by
					// GetString, and a null field gives null.
					IntPtr __ret = JNIEnv.GetObjectField (Handle, serialNumber_jfieldId);
					return JNIEnv.GetString (__ret, JniHandleOwnership.TransferLocalRef);
				}
				set {
					if (serialNumber_jfieldId == IntPtr.Zero)
						serialNumber_jfieldId = JNIEnv.GetFieldID (class_ref, "serialNumber", "Ljava/lang/String;");
					// As in the Description setter, the temporary Java string is deleted in
					// finally even if SetField throws.
					IntPtr native_value = JNIEnv.NewString (value);
					try {
						JNIEnv.SetField (Handle, serialNumber_jfieldId, native_value);
					} finally {
						JNIEnv.DeleteLocalRef (native_value);
					}
				}
			}

			// Metadata.xml XPath field reference: path="/api/package[@name='com.calvolor.j2xx']/class[@name='D2xxManager.FtDeviceInfoListNode']/field[@name='type']"
			[Register ("type")]
			public int Type {
				// An int field that happens to be called Type. It does not replace GetType(),
				// which still returns the managed System.Type.
				get {
					if (type_jfieldId == IntPtr.Zero)
						type_jfieldId = JNIEnv.GetFieldID (class_ref, "type", "I");
					return JNIEnv.GetIntField (Handle, type_jfieldId);
				}
				set {
					if (type_jfieldId == IntPtr.Zero)
						type_jfieldId = JNIEnv.GetFieldID (class_ref, "type", "I");
					JNIEnv.SetField (Handle, type_jfieldId, value);
				}
			}

			/// <summary>
			/// Resolves and caches the node's Java class. All field and constructor IDs of this
			/// type are looked up against it.
			/// </summary>
			internal static IntPtr class_ref {
				get {
					return JNIEnv.FindClass ("com/calvolor/j2xx/D2xxManager$FtDeviceInfoListNode", ref java_class_handle);
				}
			}

			/// <summary>
			/// Used by the base class as the Java class of this binding. The node has no
			/// overridable methods, so dispatch code never consults it.
			/// </summary>
			protected override IntPtr ThresholdClass {
				get { return class_ref; }
			}

			protected override global::System.Type ThresholdType {
				get { return typeof (FtDeviceInfoListNode); }
			}

			/// <summary>
			/// Wraps an existing Java node, as when GetDeviceInfoListDetail turns a returned
			/// reference into a managed node.
			/// </summary>
			protected FtDeviceInfoListNode (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

			[Register (".ctor", "()V", "")]
			public FtDeviceInfoListNode () : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
			{
				// A nonzero Handle here means a Java object is already attached to this managed
				// object, so no second Java instance is created.
				if (Handle != IntPtr.Zero)
					return;

				// A managed subclass has its own Java class, so the instance is created from
				// GetType() and a signature instead of from class_ref.
				if (GetType () != typeof (FtDeviceInfoListNode)) {
					// StartCreateInstance allocates the Java object without running its
					// constructor, and SetHandle binds it first, so any call back into managed
					// code from the Java constructor already finds this object.
					// FinishCreateInstance then runs the constructor.
					SetHandle (
							JNIEnv.StartCreateInstance (GetType (), "()V"),
							JniHandleOwnership.TransferLocalRef);
					JNIEnv.FinishCreateInstance (Handle, "()V");
					return;
				}

				// Only the exact node type reaches this point. It uses the cached no-argument
				// constructor ID.
				if (id_ctor == IntPtr.Zero)
					id_ctor = JNIEnv.GetMethodID (class_ref, "<init>", "()V");
				SetHandle (
						JNIEnv.StartCreateInstance (class_ref, id_ctor),
						JniHandleOwnership.TransferLocalRef);
				JNIEnv.FinishCreateInstance (Handle, class_ref, id_ctor);
			}
		} /* class FtDeviceInfoListNode */

		// Metadata.xml XPath class reference: path="/api/package[@name='com.calvolor.j2xx']/class[@name='D2xxManager.D2xxException']"
		[global::Android.Runtime.Register ("com/calvolor/j2xx/D2xxManager$D2xxException", DoNotGenerateAcw=true)]
		public class D2xxException : global::Java.IO.IOException
		{
			/// <summary>
			/// JNI class cache for D2xxException. It derives from the IOException binding, so the
			/// exception can also be caught as Java.IO.IOException.
			/// </summary>
			internal static IntPtr java_class_handle;
			static IntPtr id_ctor;
			static IntPtr id_ctor_Ljava_lang_String_;

			internal static IntPtr class_ref {
				get {
					return JNIEnv.FindClass ("com/calvolor/j2xx/D2xxManager$D2xxException", ref java_class_handle);
				}
			}

			protected override IntPtr ThresholdClass {
				get { return class_ref; }
			}

			protected override global::System.Type ThresholdType {
				get { return typeof (D2xxException); }
			}

			/// <summary>
			/// Wraps an existing Java exception object, for example one surfaced from a Java call.
			/// </summary>
			protected D2xxException (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

			// Metadata.xml XPath constructor reference: path="/api/package[@name='com.calvolor.j2xx']/class[@name='D2xxManager.D2xxException']/constructor[@name='D2xxManager.D2xxException' and count(parameter)=0]"
			[Register (".ctor", "()V", "")]
			public D2xxException () : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
			{
				// Same early return as the node constructor: nothing is created when a Java object
				// is already attached.
				if (Handle != IntPtr.Zero)
					return;

				try {
					// Subclass path. It creates the subclass's Java class by signature, using the
					// same start-then-finish order as the node constructor.
					if (GetType () != typeof (D2xxException)) {
						SetHandle (
								JNIEnv.StartCreateInstance (GetType (), "()V"),
								JniHandleOwnership.TransferLocalRef);
						JNIEnv.FinishCreateInstance (Handle, "()V");
						return;
					}

					// Only the exact D2xxException type reaches here. It fills the no-argument
					// constructor ID on first use.
					if (id_ctor == IntPtr.Zero)
						id_ctor = JNIEnv.GetMethodID (class_ref, "<init>", "()V");
					SetHandle (
							JNIEnv.StartCreateInstance (class_ref, id_ctor),
							JniHandleOwnership.TransferLocalRef);
					JNIEnv.FinishCreateInstance (Handle, class_ref, id_ctor);
				} finally {
				}
			}

			// Metadata.xml XPath constructor reference: path="/api/package[@name='com.calvolor.j2xx']/class[@name='D2xxManager.D2xxException']/constructor[@name='D2xxManager.D2xxException' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
			[Register (".ctor", "(Ljava/lang/String;)V", "")]
			public unsafe D2xxException (string p0) : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
			{
				if (Handle != IntPtr.Zero)
					return;

				// The message becomes a Java string local reference that lives until finally. That
				// covers both creation paths, after which it is deleted.
				IntPtr native_p0 = JNIEnv.NewString (p0);
				try {
					JValue* __args = stackalloc JValue [1];
					__args [0] = new JValue (native_p0);
					// The subclass path passes the same JValue array, so the subclass's Java class
					// receives the message too.
					if (GetType () != typeof (D2xxException)) {
						SetHandle (
								JNIEnv.StartCreateInstance (GetType (), "(Ljava/lang/String;)V", __args),
								JniHandleOwnership.TransferLocalRef);
						JNIEnv.FinishCreateInstance (Handle, "(Ljava/lang/String;)V", __args);
						return;
					}

					// A separate cached ID for the string constructor, distinct from id_ctor for
					// the no-argument one.
					if (id_ctor_Ljava_lang_String_ == IntPtr.Zero)
						id_ctor_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "<init>", "(Ljava/lang/String;)V");
					SetHandle (
							JNIEnv.StartCreateInstance (class_ref, id_ctor_Ljava_lang_String_, __args),
							JniHandleOwnership.TransferLocalRef);
					JNIEnv.FinishCreateInstance (Handle, class_ref, id_ctor_Ljava_lang_String_, __args);
				} finally {
					JNIEnv.DeleteLocalRef (native_p0);
				}
			}
		}

		// Metadata.xml XPath class reference: path="/api/package[@name='com.calvolor.j2xx']/class[@name='D2xxManager.DriverParameters']"
		[global::Android.Runtime.Register ("com/calvolor/j2xx/D2xxManager$DriverParameters", DoNotGenerateAcw=true)]
		public class DriverParameters : global::Java.Lang.Object
		{
			/// <summary>
			/// JNI class cache for DriverParameters. All of its getter and setter method IDs are
			/// resolved against this class.
			/// </summary>
			internal static IntPtr java_class_handle;
			static IntPtr id_ctor;

			internal static IntPtr class_ref {
				get {
					return JNIEnv.FindClass ("com/calvolor/j2xx/D2xxManager$DriverParameters", ref java_class_handle);
				}
			}

			protected override IntPtr ThresholdClass {
				get { return class_ref; }
			}

			protected override global::System.Type ThresholdType {
				get { return typeof (DriverParameters); }
			}

			protected DriverParameters (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

			// Metadata.xml XPath constructor reference: path="/api/package[@name='com.calvolor.j2xx']/class[@name='D2xxManager.DriverParameters']/constructor[@name='D2xxManager.DriverParameters' and count(parameter)=0]"
			[Register (".ctor", "()V", "")]
			public DriverParameters () : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
			{
				if (Handle != IntPtr.Zero)
					return;

				try {
					// Subclass path of the no-argument constructor. It follows the same
					// start-then-finish creation order as the other nested classes.
					if (GetType () != typeof (DriverParameters)) {
						SetHandle (
								JNIEnv.StartCreateInstance (GetType (), "()V"),
								JniHandleOwnership.TransferLocalRef);
						JNIEnv.FinishCreateInstance (Handle, "()V");
						return;
					}

					// The exact DriverParameters type uses its cached constructor ID and creates
					// the Java object from class_ref.
					if (id_ctor == IntPtr.Zero)
						id_ctor = JNIEnv.GetMethodID (class_ref, "<init>", "()V");
					SetHandle (
							JNIEnv.StartCreateInstance (class_ref, id_ctor),
							JniHandleOwnership.TransferLocalRef);
					JNIEnv.FinishCreateInstance (Handle, class_ref, id_ctor);
				} finally {
				}
			}

			/// <summary>
			/// Delegate cache for the getBufferNumber callback. The handler below is named by the
			/// BufferNumber getter's Register attribute.
			/// </summary>
			static Delegate cb_getBufferNumber;
#pragma warning disable 0169
			static Delegate GetGetBufferNumberHandler ()
			{
				if (cb_getBufferNumber == null)
					cb_getBufferNumber = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, int>) n_GetBufferNumber);
				return cb_getBufferNumber;
			}

			/// <summary>
			/// Runs when Java calls getBufferNumber on a managed subclass, and returns the managed
			/// BufferNumber, which may be an override.
			/// </summary>
			static int n_GetBufferNumber (IntPtr jnienv, IntPtr native__this)
			{
				global::Com.Calvolor.J2xx.D2xxManager.DriverParameters __this = global::Java.Lang.Object.GetObject<global::Com.Calvolor.J2xx.D2xxManager.DriverParameters> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
				return __this.BufferNumber;
			}
#pragma warning restore 0169

			/// <summary>
			/// Read-only in C#: the Java getter is bound as a property. The matching setter stays a
			/// method, SetBufferNumber, because it returns bool and a C# property setter cannot.
			/// </summary>
			public virtual int BufferNumber {
				[Register ("getBufferNumber", "()I", "GetGetBufferNumberHandler")]
				get {
					if (id_getBufferNumber == IntPtr.Zero)
						id_getBufferNumber = JNIEnv.GetMethodID (class_ref, "getBufferNumber", "()I");
					// The same dispatch rule as the manager methods: virtual with the cached ID
					// for the exact type, nonvirtual against ThresholdClass for subclasses.
					if (GetType () == ThresholdType)
						return JNIEnv.CallIntMethod  (Handle, id_getBufferNumber);
					else
						return JNIEnv.CallNonvirtualIntMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getBufferNumber", "()I"));
				}
			}

			/// <summary>
			/// Delegate cache for the getMaxBufferSize callback.
			/// </summary>
			static Delegate cb_getMaxBufferSize;
#pragma warning disable 0169
			static Delegate GetGetMaxBufferSizeHandler ()
			{
				if (cb_getMaxBufferSize == null)
					cb_getMaxBufferSize = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, int>) n_GetMaxBufferSize);
				return cb_getMaxBufferSize;
			}

			/// <summary>
			/// Returns the managed MaxBufferSize to Java, so a managed override of the property
			/// answers Java callers as well.
			/// </summary>
			static int n_GetMaxBufferSize (IntPtr jnienv, IntPtr native__this)
			{
				global::Com.Calvolor.J2xx.D2xxManager.DriverParameters __this = global::Java.Lang.Object.GetObject<global::Com.Calvolor.J2xx.D2xxManager.DriverParameters> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
				return __this.MaxBufferSize;
			}
#pragma warning restore 0169

			/// <summary>
			/// Reads Java getMaxBufferSize. Any value limits are enforced by the Java setter, not
			/// by this getter.
			/// </summary>
			public virtual int MaxBufferSize {
				[Register ("getMaxBufferSize", "()I", "GetGetMaxBufferSizeHandler")]
				get {
					if (id_getMaxBufferSize == IntPtr.Zero)
						id_getMaxBufferSize = JNIEnv.GetMethodID (class_ref, "getMaxBufferSize", "()I");
					if (GetType () == ThresholdType)
						return JNIEnv.CallIntMethod  (Handle, id_getMaxBufferSize);
					else
						return JNIEnv.CallNonvirtualIntMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getMaxBufferSize", "()I"));
				}
			}

			/// <summary>
			/// Delegate cache for the getMaxTransferSize callback.
			/// </summary>
			static Delegate cb_getMaxTransferSize;
#pragma warning disable 0169
			static Delegate GetGetMaxTransferSizeHandler ()
			{
				if (cb_getMaxTransferSize == null)
					cb_getMaxTransferSize = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, int>) n_GetMaxTransferSize);
				return cb_getMaxTransferSize;
			}

			/// <summary>
			/// Java entry for getMaxTransferSize. It maps this without ownership and returns the
			/// managed property value.
			/// </summary>
			static int n_GetMaxTransferSize (IntPtr jnienv, IntPtr native__this)
			{
				global::Com.Calvolor.J2xx.D2xxManager.DriverParameters __this = global::Java.Lang.Object.GetObject<global::Com.Calvolor.J2xx.D2xxManager.DriverParameters> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
				return __this.MaxTransferSize;
			}
#pragma warning restore 0169

			/// <summary>
			/// Reads Java getMaxTransferSize, with the ID cached on first read.
			/// </summary>
			public virtual int MaxTransferSize {
				[Register ("getMaxTransferSize", "()I", "GetGetMaxTransferSizeHandler")]
				get {
					if (id_getMaxTransferSize == IntPtr.Zero)
						id_getMaxTransferSize = JNIEnv.GetMethodID (class_ref, "getMaxTransferSize", "()I");
					if (GetType () == ThresholdType)
						return JNIEnv.CallIntMethod  (Handle, id_getMaxTransferSize);
					else
						return JNIEnv.CallNonvirtualIntMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getMaxTransferSize", "()I"));
				}
			}

			/// <summary>
			/// Delegate cache for the getReadTimeout callback.
			/// </summary>
			static Delegate cb_getReadTimeout;
#pragma warning disable 0169
			static Delegate GetGetReadTimeoutHandler ()
			{
				if (cb_getReadTimeout == null)
					cb_getReadTimeout = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, int>) n_GetReadTimeout);
				return cb_getReadTimeout;
			}

			/// <summary>
			/// Java entry for getReadTimeout. It returns the managed ReadTimeout, so an override's
			/// value reaches Java.
			/// </summary>
			static int n_GetReadTimeout (IntPtr jnienv, IntPtr native__this)
			{
				global::Com.Calvolor.J2xx.D2xxManager.DriverParameters __this = global::Java.Lang.Object.GetObject<global::Com.Calvolor.J2xx.D2xxManager.DriverParameters> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
				return __this.ReadTimeout;
			}
#pragma warning restore 0169

			/// <summary>
			/// Returns the Java int unchanged. The code here attaches no unit or range to it.
			/// </summary>
			public virtual int ReadTimeout {
				[Register ("getReadTimeout", "()I", "GetGetReadTimeoutHandler")]
				get {
					if (id_getReadTimeout == IntPtr.Zero)
						id_getReadTimeout = JNIEnv.GetMethodID (class_ref, "getReadTimeout", "()I");
					if (GetType () == ThresholdType)
						return JNIEnv.CallIntMethod  (Handle, id_getReadTimeout);
					else
						return JNIEnv.CallNonvirtualIntMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getReadTimeout", "()I"));
				}
			}

			/// <summary>
			/// Calls Java setBufferNumber and returns its boolean. This wrapper does no range check
			/// of its own on p0, so callers should read the result to learn whether the value was
			/// taken.
			/// </summary>
			[global::Android.Runtime.Register ("setBufferNumber", "(I)Z", "GetSetBufferNumber_IHandler")]
			public virtual unsafe bool SetBufferNumber(int p0)
			{
					if (id_setBufferNumber_I == IntPtr.Zero)
						id_setBufferNumber_I = JNIEnv.GetMethodID (class_ref, "setBufferNumber", "(I)Z");
				try {
					JValue* __args = stackalloc JValue [1];
					__args [0] = new JValue (p0);

					if (GetType () == ThresholdType)
						return JNIEnv.CallBooleanMethod  (Handle, id_setBufferNumber_I, __args);
					else
						return JNIEnv.CallNonvirtualBooleanMethod  (Handle, ThresholdClass, 
								JNIEnv.GetMethodID (ThresholdClass, "setBufferNumber", "(I)Z"), __args);
				} finally {
				}
			}

			/// <summary>
			/// Delegate cache for the setBufferNumber callback.
			/// </summary>
			static Delegate cb_setBufferNumber_I;
#pragma warning disable 0169
			static Delegate GetSetBufferNumber_IHandler ()
			{
				if (cb_setBufferNumber_I == null)
					cb_setBufferNumber_I = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, int, bool>) n_SetBufferNumber_I);
				return cb_setBufferNumber_I;
			}

			/// <summary>
			/// Java entry for setBufferNumber. It passes the int to the managed method and returns
			/// that method's bool.
			/// </summary>
			static bool n_SetBufferNumber_I (IntPtr jnienv, IntPtr native__this, int p0)
			{
				global::Com.Calvolor.J2xx.D2xxManager.DriverParameters __this = global::Java.Lang.Object.GetObject<global::Com.Calvolor.J2xx.D2xxManager.DriverParameters> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
				return __this.SetBufferNumber (p0);
			}
#pragma warning restore 0169

			/// <summary>
			/// Calls Java setMaxBufferSize with one int and returns Java's boolean without checking
			/// p0.
			/// </summary>
			[global::Android.Runtime.Register ("setMaxBufferSize", "(I)Z", "GetSetMaxBufferSize_IHandler")]
			public virtual unsafe bool SetMaxBufferSize(int p0)
			{
					if (id_setMaxBufferSize_I == IntPtr.Zero)
						id_setMaxBufferSize_I = JNIEnv.GetMethodID (class_ref, "setMaxBufferSize", "(I)Z");
				try {
					JValue* __args = stackalloc JValue [1];
					__args [0] = new JValue (p0);

					if (GetType () == ThresholdType)
						return JNIEnv.CallBooleanMethod  (Handle, id_setMaxBufferSize_I, __args);
					else
						return JNIEnv.CallNonvirtualBooleanMethod  (Handle, ThresholdClass, 
								JNIEnv.GetMethodID (ThresholdClass, "setMaxBufferSize", "(I)Z"), __args);
				} finally {
				}
			}

			/// <summary>
			/// Delegate cache for the setMaxBufferSize callback.
			/// </summary>
			static Delegate cb_setMaxBufferSize_I;
#pragma warning disable 0169
			static Delegate GetSetMaxBufferSize_IHandler ()
			{
				if (cb_setMaxBufferSize_I == null)
					cb_setMaxBufferSize_I = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, int, bool>) n_SetMaxBufferSize_I);
				return cb_setMaxBufferSize_I;
			}

			/// <summary>
			/// Java entry for setMaxBufferSize, forwarding p0 to the possibly overridden managed
			/// method.
			/// </summary>
			static bool n_SetMaxBufferSize_I (IntPtr jnienv, IntPtr native__this, int p0)
			{
				global::Com.Calvolor.J2xx.D2xxManager.DriverParameters __this = global::Java.Lang.Object.GetObject<global::Com.Calvolor.J2xx.D2xxManager.DriverParameters> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
				return __this.SetMaxBufferSize (p0);
			}
#pragma warning restore 0169

			/// <summary>
			/// Calls Java setMaxTransferSize and returns whether Java reported success.
			/// </summary>
			[global::Android.Runtime.Register ("setMaxTransferSize", "(I)Z", "GetSetMaxTransferSize_IHandler")]
			public virtual unsafe bool SetMaxTransferSize(int p0)
			{
					if (id_setMaxTransferSize_I == IntPtr.Zero)
						id_setMaxTransferSize_I = JNIEnv.GetMethodID (class_ref, "setMaxTransferSize", "(I)Z");
				try {
					JValue* __args = stackalloc JValue [1];
					__args [0] = new JValue (p0);

					if (GetType () == ThresholdType)
						return JNIEnv.CallBooleanMethod  (Handle, id_setMaxTransferSize_I, __args);
					else
						return JNIEnv.CallNonvirtualBooleanMethod  (Handle, ThresholdClass, 
								JNIEnv.GetMethodID (ThresholdClass, "setMaxTransferSize", "(I)Z"), __args);
				} finally {
				}
			}

			/// <summary>
			/// Delegate cache for the setMaxTransferSize callback.
			/// </summary>
			static Delegate cb_setMaxTransferSize_I;
#pragma warning disable 0169
			static Delegate GetSetMaxTransferSize_IHandler ()
			{
				if (cb_setMaxTransferSize_I == null)
					cb_setMaxTransferSize_I = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, int, bool>) n_SetMaxTransferSize_I);
				return cb_setMaxTransferSize_I;
			}

			/// <summary>
			/// Java entry for setMaxTransferSize. Its bool result goes straight back to Java.
			/// </summary>
			static bool n_SetMaxTransferSize_I (IntPtr jnienv, IntPtr native__this, int p0)
			{
				global::Com.Calvolor.J2xx.D2xxManager.DriverParameters __this = global::Java.Lang.Object.GetObject<global::Com.Calvolor.J2xx.D2xxManager.DriverParameters> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
				return __this.SetMaxTransferSize (p0);
			}
#pragma warning restore 0169

			/// <summary>
			/// Calls Java setReadTimeout with an int and returns Java's boolean unchanged.
			/// </summary>
			[global::Android.Runtime.Register ("setReadTimeout", "(I)Z", "GetSetReadTimeout_IHandler")]
			public virtual unsafe bool SetReadTimeout(int p0)
			{
					if (id_setReadTimeout_I == IntPtr.Zero)
						id_setReadTimeout_I = JNIEnv.GetMethodID (class_ref, "setReadTimeout", "(I)Z");
				try {
					JValue* __args = stackalloc JValue [1];
					__args [0] = new JValue (p0);

					if (GetType () == ThresholdType)
						return JNIEnv.CallBooleanMethod  (Handle, id_setReadTimeout_I, __args);
					else
						return JNIEnv.CallNonvirtualBooleanMethod  (Handle, ThresholdClass, 
								JNIEnv.GetMethodID (ThresholdClass, "setReadTimeout", "(I)Z"), __args);
				} finally {
				}
			}

			/// <summary>
			/// Delegate cache for the setReadTimeout callback.
			/// </summary>
			static Delegate cb_setReadTimeout_I;
#pragma warning disable 0169
			static Delegate GetSetReadTimeout_IHandler ()
			{
				if (cb_setReadTimeout_I == null)
					cb_setReadTimeout_I = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, int, bool>) n_SetReadTimeout_I);
				return cb_setReadTimeout_I;
			}

			/// <summary>
			/// Java entry for setReadTimeout. It maps this without ownership and calls the managed
			/// SetReadTimeout.
			/// </summary>
			static bool n_SetReadTimeout_I (IntPtr jnienv, IntPtr native__this, int p0)
			{
				global::Com.Calvolor.J2xx.D2xxManager.DriverParameters __this = global::Java.Lang.Object.GetObject<global::Com.Calvolor.J2xx.D2xxManager.DriverParameters> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
				return __this.SetReadTimeout (p0);
			}
#pragma warning restore 0169

			/// <summary>
			/// Method ID caches for DriverParameters. Each is filled on first use against
			/// DriverParameters.class_ref and stays zero until then.
			/// </summary>
			static IntPtr id_getBufferNumber;
			static IntPtr id_getMaxBufferSize;
			static IntPtr id_getMaxTransferSize;
			static IntPtr id_getReadTimeout;
			static IntPtr id_setBufferNumber_I;
			static IntPtr id_setMaxBufferSize_I;
			static IntPtr id_setMaxTransferSize_I;
			static IntPtr id_setReadTimeout_I;
		} /* class DriverParameters */
	}
}
