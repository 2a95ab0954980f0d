/*
 * Exposes the native camera SDK's C exports to managed code as static cdecl P/Invoke methods, plus
 * a few managed wrappers that handle unmanaged memory. Most exports take an int handle and a
 * struct passed by reference, which the marshaler copies out to native memory and back after the
 * call. Most return an int, and the wrappers here compare it against the EError constants.
 * Quareren_DiscoverCameras2 copies the native linked list of discovery replies into an array and
 * then releases it. The Destrip and Denoise wrappers size a buffer to the managed struct, route it
 * through the generic GetInfo or SetInfo export with a DeviceConfigType tag, and free it.
 */
using System;
using System.Runtime.InteropServices;

namespace WpfSDK.SDKDef
{
    /// <summary>
    /// Every extern here resolves against QuarerenSDK.dll with CallingConvention.Cdecl, so the
    /// caller clears the stack. Declaring another export with a different convention would
    /// unbalance the stack after the call.
    /// </summary>
    public static class QuarerenSDK
    {
        /// <summary>
        /// The int result goes back to the caller unchecked. Any reading of it rests on the EError
        /// codes.
        /// </summary>
        [DllImport("QuarerenSDK.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int Quareren_InitSDK();

        /// <summary>
        /// Has no return value, so a failure during teardown cannot reach managed code through this
        /// call.
        /// </summary>
        [DllImport("QuarerenSDK.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void Quareren_FreeSDK();

        /// <summary>
        /// Takes three separate timeout values: connect, send and receive. The unit is whatever the
        /// native side expects; nothing in this code converts it.
        /// </summary>
        [DllImport("QuarerenSDK.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void Quareren_SetTimeout(int connectTimeout, int sendTimeout, int recvTimeout);

        /// <summary>
        /// The file name uses default DllImport string marshalling, not the UTF8Marshaler used by
        /// Quareren_SaveFrame and Quareren_BeginSave. Names with non-ASCII characters may therefore
        /// be encoded differently between these calls. The dfh and dfd pointers pass through
        /// untouched.
        /// </summary>
        [DllImport("QuarerenSDK.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int Quareren_ExportText(IntPtr dfh, IntPtr dfd, string fn);

        /// <summary>
        /// Both structs are passed by ref. The login request goes in, and CameraBasicInfo can be
        /// filled in by the native side and copied back into the caller's variable.
        /// </summary>
        [DllImport("QuarerenSDK.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int Quareren_Login(ref QuarerenLoginInfo loginInfo, ref CameraBasicInfo cameraBasicInfo);
        
        /// <summary>
        /// Same shape as Quareren_Login, but takes the QuarerenLoginInfoV2 layout. The two request
        /// structs are distinct types, so the marshaler sizes each one on its own.
        /// </summary>
        [DllImport("QuarerenSDK.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int Quareren_LoginV2(ref QuarerenLoginInfoV2 loginInfo, ref CameraBasicInfo cameraBasicInfo);

        /// <summary>
        /// Takes the same int userHandle that the configuration, control and file calls below
        /// receive.
        /// </summary>
        [DllImport("QuarerenSDK.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int Quareren_Logout(int userHandle);

        /// <summary>
        /// The file name goes through WpfSDK.SDKDef.UTF8Marshaler, which the marshaler finds by its
        /// fully qualified type name. Renaming or moving that class breaks this call at run time,
        /// not at compile time. withTemp is an int flag rather than a bool, so its size across the
        /// boundary is fixed at four bytes.
        /// </summary>
        [DllImport("QuarerenSDK.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int Quareren_SaveFrame(int userHandle, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "WpfSDK.SDKDef.UTF8Marshaler")] string fileName, int withTemp);

        /// <summary>
        /// The frame lands in the TempFrameFile struct passed by ref, not in a file on disk.
        /// </summary>
        [DllImport("QuarerenSDK.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int Quareren_SaveFrameToMem(int userHandle, ref TempFrameFile frameFile);

        /// <summary>
        /// Starts from a userHandle, and its int result is a separate value from the previewHandle
        /// that the stop, pause, save and display calls take.
        /// </summary>
        [DllImport("QuarerenSDK.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int Quareren_StartPreview(int userHandle, ref QuarerenPreviewInfo previewInfo);

        /// <summary>
        /// Same as Quareren_StartPreview with one extra int, tempScale, passed through without any
        /// check in this code.
        /// </summary>
        [DllImport("QuarerenSDK.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int Quareren_StartPreviewTempScale(int userHandle, ref QuarerenPreviewInfo previewInfo, int tempScale);

        /// <summary>
        /// Same as Quareren_StartPreview with one extra int, tempTransform, passed through without
        /// any check in this code.
        /// </summary>
        [DllImport("QuarerenSDK.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int Quareren_StartPreviewTempTransform(int userHandle, ref QuarerenPreviewInfo previewInfo, int tempTransform);

        /// <summary>
        /// Takes a QuarerenRtspInfo in place of a userHandle, so this preview path needs no prior
        /// login call in this code.
        /// </summary>
        [DllImport("QuarerenSDK.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int Quareren_StartPreviewRtsp(ref QuarerenRtspInfo rtspInfo, ref QuarerenPreviewInfo previewInfo);

        /// <summary>
        /// Takes a previewHandle, not a userHandle. Passing the login handle here would mix up two
        /// handle spaces.
        /// </summary>
        [DllImport("QuarerenSDK.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int Quareren_StopPreview(int previewHandle);

        /// <summary>
        /// pause is an int flag for the native side, not a managed bool.
        /// </summary>
        [DllImport("QuarerenSDK.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int Quareren_PausePreview(int previewHandle, int pause);

        /// <summary>
        /// The file name is marshalled as UTF-8, the same as in Quareren_SaveFrame. fileType is a
        /// plain int whose meanings are not defined in this file.
        /// </summary>
        [DllImport("QuarerenSDK.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int Quareren_BeginSave(int previewHandle, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "WpfSDK.SDKDef.UTF8Marshaler")] string fileName, int fileType);

        /// <summary>
        /// timeDelta is passed through unchanged. The file name uses the UTF8Marshaler, the same as
        /// the other save calls on a preview.
        /// </summary>
        [DllImport("QuarerenSDK.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int Quareren_BeginSaveStream(int previewHandle, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "WpfSDK.SDKDef.UTF8Marshaler")] string fileName, int timeDelta);

        /// <summary>
        /// Takes a fileType alongside the previewHandle. A caller would likely pass the value given
        /// to Quareren_BeginSave, though nothing here enforces that pairing.
        /// </summary>
        [DllImport("QuarerenSDK.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int Quareren_EndSave(int previewHandle, int fileType);

        /// <summary>
        /// The strech_control struct is passed by ref together with an int palette selector. Both
        /// go to the preview identified by previewHandle.
        /// </summary>
        [DllImport("QuarerenSDK.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int Quareren_PreviewSetImage(int previewHandle, ref strech_control strechControl, int paletteType);

        /// <summary>
        /// enable is an int flag, like the pause flag in Quareren_PausePreview.
        /// </summary>
        [DllImport("QuarerenSDK.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int Quareren_PreviewEnableMask(int previewHandle, int enable);

        /// <summary>
        /// Returns the head of a natively allocated linked list that the caller must release with
        /// DiscoverCamerasFree. Quareren_DiscoverCameras2 below handles both the walk and the
        /// release.
        /// </summary>
        [DllImport("QuarerenSDK.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr Quareren_DiscoverCameras(int discoverFlags);

        /// <summary>
        /// Must receive the head pointer returned by Quareren_DiscoverCameras, not a pointer to a
        /// later node. It is declared ref so the native side can write back to the caller's
        /// variable.
        /// </summary>
        [DllImport("QuarerenSDK.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void Quareren_DiscoverCamerasFree(ref IntPtr pp);

        /// <summary>
        /// A generic, untyped read. configType selects the block, and the native side receives a
        /// raw buffer plus its byte size. The typed wrappers below build on this with
        /// Marshal.SizeOf and a DeviceConfigType value.
        /// </summary>
        [DllImport("QuarerenSDK.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int Quareren_GetInfo(int userHandle, int configType, IntPtr data, int dataSize);

        /// <summary>
        /// The write counterpart of Quareren_GetInfo. data must already hold the marshalled struct,
        /// and dataSize must match its unmanaged size.
        /// </summary>
        [DllImport("QuarerenSDK.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int Quareren_SetInfo(int userHandle, int configType, IntPtr data, int dataSize);

        /// <summary>
        /// The Get and Set pairs from here on pass one struct by ref. A Get fills the caller's
        /// variable, and a Set sends its current contents. The marshaler copies in both directions
        /// for every call.
        /// </summary>
        [DllImport("QuarerenSDK.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int Quareren_GetCameraBasicInfo(int userHandle, ref CameraBasicInfo cameraBasicInfo);

        [DllImport("QuarerenSDK.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int Quareren_SetCameraBasicInfo(int userHandle, ref CameraBasicInfo cameraBasicInfo);

        [DllImport("QuarerenSDK.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int Quareren_GetCameraNetworkInfo(int userHandle, ref CameraNetworkInfo cameraNetworkInfo);

        [DllImport("QuarerenSDK.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int Quareren_SetCameraNetworkInfo(int userHandle, ref CameraNetworkInfo cameraNetworkInfo);

        /// <summary>
        /// The FPAInfo calls, including the AK, GD and CLW variants, add an int index next to the
        /// struct. The HK160 and UL variants further down take no index.
        /// </summary>
        [DllImport("QuarerenSDK.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int Quareren_GetFPAInfo(int userHandle, ref FPAInfo fpaInfo, int index);

        [DllImport("QuarerenSDK.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int Quareren_SetFPAInfo(int userHandle, ref FPAInfo fpaInfo, int index);

        [DllImport("QuarerenSDK.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int Quareren_GetFPAInfoAK(int userHandle, ref FPAInfoAK info, int index);

        [DllImport("QuarerenSDK.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int Quareren_SetFPAInfoAK(int userHandle, ref FPAInfoAK info, int index);

        [DllImport("QuarerenSDK.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int Quareren_GetFPAInfoGD(int userHandle, ref FPAInfoGD info, int index);

        [DllImport("QuarerenSDK.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int Quareren_SetFPAInfoGD(int userHandle, ref FPAInfoGD info, int index);

        [DllImport("QuarerenSDK.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int Quareren_GetFPAInfoCLW(int userHandle, ref FPAInfoCLW info, int index);

        [DllImport("QuarerenSDK.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int Quareren_SetFPAInfoCLW(int userHandle, ref FPAInfoCLW info, int index);

        [DllImport("QuarerenSDK.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int Quareren_GetFFCInfo(int userHandle, ref FFCInfo ffcInfo);

        [DllImport("QuarerenSDK.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int Quareren_SetFFCInfo(int userHandle, ref FFCInfo ffcInfo);

        [DllImport("QuarerenSDK.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int Quareren_GetTvoutInfo(int userHandle, ref TvoutInfo tvoutInfo);

        [DllImport("QuarerenSDK.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int Quareren_SetTvoutInfo(int userHandle, ref TvoutInfo tvoutInfo);

        [DllImport("QuarerenSDK.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int Quareren_GetFixInfo(int userHandle, ref FixInfo fixInfo);

        [DllImport("QuarerenSDK.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int Quareren_SetFixInfo(int userHandle, ref FixInfo fixInfo);

        [DllImport("QuarerenSDK.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int Quareren_GetCameraTimeInfo(int userHandle, ref CameraTimeInfo cameraTimeInfo);

        [DllImport("QuarerenSDK.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int Quareren_SetCameraTimeInfo(int userHandle, ref CameraTimeInfo cameraTimeInfo);

        [DllImport("QuarerenSDK.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int Quareren_GetGpioInfo(int userHandle, ref GpioInfo gpioInfo);

        [DllImport("QuarerenSDK.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int Quareren_SetGpioInfo(int userHandle, ref GpioInfo gpioInfo);

        [DllImport("QuarerenSDK.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int Quareren_GetSerialPortInfo(int userHandle, ref SerialPortInfo serialPortInfo);

        [DllImport("QuarerenSDK.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int Quareren_SetSerialPortInfo(int userHandle, ref SerialPortInfo serialPortInfo);

        [DllImport("QuarerenSDK.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int Quareren_GetCameraOSDInfo(int userHandle, ref CameraOSDInfo info);

        [DllImport("QuarerenSDK.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int Quareren_SetCameraOSDInfo(int userHandle, ref CameraOSDInfo info);

        /// <summary>
        /// This variant takes no index argument, unlike the FPAInfo, AK, GD and CLW calls above.
        /// </summary>
        [DllImport("QuarerenSDK.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int Quareren_GetFPAInfoHK160(int userHandle, ref FPAInfoHK160 info);

        [DllImport("QuarerenSDK.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int Quareren_SetFPAInfoHK160(int userHandle, ref FPAInfoHK160 info);

        [DllImport("QuarerenSDK.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int Quareren_GetFPAInfoUL(int userHandle, ref FPAInfoUL info);

        [DllImport("QuarerenSDK.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int Quareren_SetFPAInfoUL(int userHandle, ref FPAInfoUL info);

        /// <summary>
        /// Two overloads bind the same export. The ref Ctl form lets the marshaler lay out the
        /// struct. The IntPtr form at the next declaration passes a buffer the caller has already
        /// filled, for layouts that Ctl does not describe.
        /// </summary>
        [DllImport("QuarerenSDK.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int Quareren_SendControl(int userHandle, ref Ctl ctl);

        [DllImport("QuarerenSDK.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int Quareren_SendControl(int userHandle, IntPtr ctl);

        /// <summary>
        /// Mirrors the Quareren_SendControl overload pair, this time for the CtlX struct.
        /// </summary>
        [DllImport("QuarerenSDK.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int Quareren_SendControlX(int userHandle, ref CtlX ctlx);

        [DllImport("QuarerenSDK.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int Quareren_SendControlX(int userHandle, IntPtr ctlx);

        /// <summary>
        /// Passes the xxxserialportdata struct by ref as it stands. Its layout is left entirely to
        /// the struct declaration.
        /// </summary>
        [DllImport("QuarerenSDK.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int Quareren_WriteSerialPortData(int userHandle, ref xxxserialportdata spd);

        /// <summary>
        /// fn uses default string marshalling rather than UTF8Marshaler, like
        /// Quareren_DownloadFile.
        /// </summary>
        [DllImport("QuarerenSDK.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int Quareren_UploadFile(int userHandle, string fn, int fileType);

        [DllImport("QuarerenSDK.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int Quareren_DownloadFile(int userHandle, string fn, int fileType);

        [DllImport("QuarerenSDK.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int Quareren_GetCameraOutputInfo(int userHandle, ref CameraOutputInfo info);

        [DllImport("QuarerenSDK.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int Quareren_SetCameraOutputInfo(int userHandle, ref CameraOutputInfo info);

        [DllImport("QuarerenSDK.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int Quareren_GetCameraPluginInfo(int userHandle, ref CameraPluginInfo info);

        [DllImport("QuarerenSDK.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int Quareren_SetCameraPluginInfo(int userHandle, ref CameraPluginInfo info);

        /// <summary>
        /// memData and memSize describe a buffer that the caller owns. This code neither allocates
        /// nor frees it.
        /// </summary>
        [DllImport("QuarerenSDK.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int Quareren_UploadMem(int userHandle, int memType, IntPtr memData, int memSize);

        /// <summary>
        /// memSize is passed by ref, so the native side can both read it and write it back.
        /// </summary>
        [DllImport("QuarerenSDK.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int Quareren_DownloadMem(int userHandle, int memType, IntPtr memData, ref int memSize);

        /// <summary>
        /// Takes a typed ConfigIPReq by ref. Quareren_DiscoverConfigIP2 below binds the same export
        /// with a raw pointer.
        /// </summary>
        [DllImport("QuarerenSDK.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int Quareren_DiscoverConfigIP(ref ConfigIPReq req);

        /// <summary>
        /// Binds the same native export as Quareren_DiscoverConfigIP but takes a raw pointer, so
        /// the caller controls the layout of the request buffer.
        /// </summary>
        [DllImport("QuarerenSDK.dll", EntryPoint = "Quareren_DiscoverConfigIP", CallingConvention = CallingConvention.Cdecl)]
        public static extern int Quareren_DiscoverConfigIP2(IntPtr req);

        /// <summary>
        /// The returned array holds managed copies, so they stay valid after the native list is
        /// freed. If discovery returns IntPtr.Zero, the method returns an empty array and skips the
        /// free call.
        /// </summary>
        public static DiscoverCameraResp2[] Quareren_DiscoverCameras2(int discoverFlags)
        {
            System.Collections.Generic.List<DiscoverCameraResp2> discoverCameraResp2List = new System.Collections.Generic.List<DiscoverCameraResp2>();

            // pp keeps the head for the later free, while p advances through the list. Freeing
            // with the advanced p would hand the native side a node other than the head.
            IntPtr pp = Quareren_DiscoverCameras(discoverFlags);
            IntPtr p = pp;
            while (p != IntPtr.Zero)
            {
                // PtrToStructure copies the node into a managed DiscoverCameraResp2, and its pNext
                // field gives the next node's address. For example, with three nodes the loop adds
                // three entries and stops when the third node's pNext is IntPtr.Zero.
                DiscoverCameraResp2 discoverCameraResp2 = (DiscoverCameraResp2)Marshal.PtrToStructure(p, typeof(DiscoverCameraResp2));
                discoverCameraResp2List.Add(discoverCameraResp2);
                p = discoverCameraResp2.pNext;
            }
            // Runs after the walk has finished, because every node is read before the list is
            // released. Reading pNext after the free would touch released memory.
            if (pp != IntPtr.Zero)
            {
                Quareren_DiscoverCamerasFree(ref pp);
            }
            return discoverCameraResp2List.ToArray();
        }

        /// <summary>
        /// The buffer size comes from the managed layout of IRDestripConfig, so it must match what
        /// the native side expects for DeviceConfigType_DestripInfo. The caller's bin is
        /// overwritten only when the call returns EError_None. On any other code, the value passed
        /// in is left as it was.
        /// </summary>
        public static int Quareren_GetDestripInfo(int userHandle, ref IRDestripConfig bin)
        {
            int error;
            int size = Marshal.SizeOf<IRDestripConfig>();
            // When allocation fails, the method returns EError_NoMemory without calling the native
            // side, and bin stays unchanged.
            IntPtr ptr = Win32Helper.malloc((uint)size);
            if (IntPtr.Zero == ptr)
            {
                return EError.EError_NoMemory;
            }
            error = Quareren_GetInfo(userHandle, (int)DeviceConfigType.DeviceConfigType_DestripInfo, ptr, size);
            if (EError.EError_None == error)
            {
                bin = Marshal.PtrToStructure<IRDestripConfig>(ptr);
            }
            // The buffer is freed on both the success path and the error path. It only lives for
            // the duration of this method.
            Win32Helper.free(ptr);

            return error;
        }

        /// <summary>
        /// Copies bin into a fresh unmanaged buffer and sends it with the DestripInfo tag. The
        /// native status comes back unchanged, and bin is not modified even though it is passed by
        /// ref.
        /// </summary>
        public static int Quareren_SetDestripInfo(int userHandle, ref IRDestripConfig bin)
        {
            int size = Marshal.SizeOf<IRDestripConfig>();
            IntPtr ptr = Win32Helper.malloc((uint)size);
            if (IntPtr.Zero == ptr)
            {
                return EError.EError_NoMemory;
            }
            // fDeleteOld is false because the buffer was just allocated and holds no earlier
            // structure. Passing true would make the marshaler try to free whatever the
            // uninitialized memory happens to contain.
            Marshal.StructureToPtr(bin, ptr, false);
            int error = Quareren_SetInfo(userHandle, (int)DeviceConfigType.DeviceConfigType_DestripInfo, ptr, size);
            Win32Helper.free(ptr);

            return error;
        }

        /// <summary>
        /// Same flow as Quareren_GetDestripInfo, but with IRDenoiseConfig and the DenoiseInfo tag.
        /// bin is filled only on EError_None, and the buffer is freed in every case after
        /// allocation.
        /// </summary>
        public static int Quareren_GetDenoiseInfo(int userHandle, ref IRDenoiseConfig bin)
        {
            int error;
            int size = Marshal.SizeOf<IRDenoiseConfig>();
            IntPtr ptr = Win32Helper.malloc((uint)size);
            if (IntPtr.Zero == ptr)
            {
                return EError.EError_NoMemory;
            }
            error = Quareren_GetInfo(userHandle, (int)DeviceConfigType.DeviceConfigType_DenoiseInfo, ptr, size);
            if (EError.EError_None == error)
            {
                bin = Marshal.PtrToStructure<IRDenoiseConfig>(ptr);
            }
            Win32Helper.free(ptr);

            return error;
        }

        /// <summary>
        /// Same flow as Quareren_SetDestripInfo, but with IRDenoiseConfig and the DenoiseInfo tag.
        /// EError_NoMemory is returned before any native call if allocation fails.
        /// </summary>
        public static int Quareren_SetDenoiseInfo(int userHandle, ref IRDenoiseConfig bin)
        {
            int size = Marshal.SizeOf<IRDenoiseConfig>();
            IntPtr ptr = Win32Helper.malloc((uint)size);
            if (IntPtr.Zero == ptr)
            {
                return EError.EError_NoMemory;
            }
            Marshal.StructureToPtr(bin, ptr, false);
            int error = Quareren_SetInfo(userHandle, (int)DeviceConfigType.DeviceConfigType_DenoiseInfo, ptr, size);
            Win32Helper.free(ptr);

            return error;
        }
    }

    /// <summary>
    /// Holds the status codes as plain int constants rather than an enum, so they can be compared
    /// directly with the int results of the native calls. Zero means success and every failure code
    /// is negative. The codes are grouped into ranges: general errors near zero, socket errors from
    /// -100 upward, file errors from -200 upward, and encoder/muxer errors from -300 upward. The
    /// values are not contiguous, so a code that lies between two constants has no name here.
    /// </summary>
    public class EError
    {
        /// <summary>
        /// 成功
        /// </summary>
        public const int EError_None = 0;
        /// <summary>
        /// 内部错误
        /// </summary>
        public const int EError_InternalError = -1;
        /// <summary>
        /// 不被支持
        /// </summary>
        public const int EError_NotSupported = -2;
        /// <summary>
        /// 未实现
        /// </summary>
        public const int EError_NotImplemented = -3;
        /// <summary>
        /// SDK未初始化
        /// </summary>
        public const int EError_SDKUninited = -4;
        /// <summary>
        /// 没有可用内存
        /// </summary>
        public const int EError_NoMemory = -5;
        /// <summary>
        /// 没有可用句柄
        /// </summary>
        public const int EError_NoHandle = -6;
        /// <summary>
        /// 当前操作不被允许
        /// </summary>
        public const int EError_InvalidState = -7;
        /// <summary>
        /// 无效的参数
        /// </summary>
        public const int EError_InvalidArgs = -8;
        /// <summary>
        /// 无效的响应
        /// </summary>
        public const int EError_InvalidResp = -9;
        /// <summary>
        /// 无效的句柄
        /// </summary>
        public const int EError_InvalidHandle = -10;
        /// <summary>
        /// 无效的数据
        /// </summary>
        public const int EError_InvalidData = -11;
        /// <summary>
        /// 预览创建缓冲区失败
        /// </summary>
        public const int EError_PreviewCreateBuffer = -12;
        /// <summary>
        /// 预览输入回调失败
        /// </summary>
        public const int EError_PreviewOpenInput = -13;
        /// <summary>
        /// 预览输出回调失败
        /// </summary>
        public const int EError_PreviewOpenDisplay = -14;
        /// <summary>
        /// 预览修复开始
        /// </summary>
        public const int EError_PreviewRecoverBegin = -17;
        /// <summary>
        /// 预览修复完成
        /// </summary>
        public const int EError_PreviewRecoverEnd = -18;
        /// <summary>
        /// socket无法打开
        /// </summary>
        public const int EError_SocketOpen = -100;
        /// <summary>
        /// socket无法连接
        /// </summary>
        public const int EError_SocketConn = -99;
        /// <summary>
        /// socket发送失败
        /// </summary>
        public const int EError_SocketSend = -98;
        /// <summary>
        /// socket接收失败
        /// </summary>
        public const int EError_SocketRecv = -97;
        /// <summary>
        /// socket配置失败
        /// </summary>
        public const int EError_SocketConfig = -96;
        /// <summary>
        /// socket数据错误
        /// </summary>
        public const int EError_SocketData = -95;
        /// <summary>
        /// 文件无法打开
        /// </summary>
        public const int EError_FileOpen = -200;
        /// <summary>
        /// 文件无法关闭
        /// </summary>
        public const int EError_FileClose = -199;
        /// <summary>
        /// 文件无法读取
        /// </summary>
        public const int EError_FileRead = -198;
        /// <summary>
        /// 文件无法写入
        /// </summary>
        public const int EError_FileWrite = -197;
        /// <summary>
        /// 文件到达尾部
        /// </summary>
        public const int EError_FileEOF = -196;
        /// <summary>
        /// 文件类型错误
        /// </summary>
        public const int EError_FileType = -195;
        /// <summary>
        /// 文件数据错误
        /// </summary>
        public const int EError_FileData = -194;
        /// <summary>
        /// FFMPEG编码错误
        /// </summary>
        public const int EError_FfmpegEncode = -300;
        /// <summary>
        /// FFMPEG解码错误
        /// </summary>
        public const int EError_FfmpegDecode = -299;
        /// <summary>
        /// FFMPEG封装器打开失败
        /// </summary>
        public const int EError_FfmpegMuxOpen = -298;
        /// <summary>
        /// FFMPEG封装写入失败
        /// </summary>
        public const int EError_FfmpegMuxWrite = -297;
        /// <summary>
        /// FFMPEG封装关闭失败
        /// </summary>
        public const int EError_FfmpegMuxClose = -296;
        /// <summary>
        /// FFMPEG解封装打开失败
        /// </summary>
        public const int EError_FfmpegDemuxOpen = -295;
        /// <summary>
        /// FFMPEG解封装读取失败
        /// </summary>
        public const int EError_FfmpegDemuxRead = -294;
        /// <summary>
        /// FFMPEG解封装关闭失败
        /// </summary>
        public const int EError_FfmpegDemuxClose = -293;
    }
}
