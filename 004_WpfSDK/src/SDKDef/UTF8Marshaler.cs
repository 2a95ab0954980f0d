/*
 * Converts between managed strings and NUL-terminated UTF-8 native buffers for P/Invoke.
 * GetInstance hands out one shared instance whatever cookie it is given. Strings going native get
 * an AllocHGlobal buffer, which CleanUpNativeData later releases with FreeHGlobal, so the two must
 * stay paired. Native data coming back is read byte by byte up to the first zero and then decoded.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;

namespace WpfSDK.SDKDef
{
    public class UTF8Marshaler : ICustomMarshaler
    {
        private static UTF8Marshaler instance = new UTF8Marshaler();

        public void CleanUpManagedData(object managedObj)
        {
            return;
        }

        public void CleanUpNativeData(IntPtr pNativeData)
        {
            Marshal.FreeHGlobal(pNativeData);
        }

        public int GetNativeDataSize()
        {
            // -1 tells the marshaler that the native size is not fixed.
            return -1;
        }

        public IntPtr MarshalManagedToNative(object managedObj)
        {
            if (managedObj == null)
                return IntPtr.Zero;
            // Only strings can be marshaled. Any other non-null type throws.
            if (!(managedObj is string))
                throw new InvalidOperationException();

            byte[] utf8bytes = Encoding.UTF8.GetBytes(managedObj as string);
            // The extra byte holds the terminating zero written below. For example, "é" encodes to
            // 2 bytes, so 3 are allocated.
            IntPtr utf8ptr = Marshal.AllocHGlobal(utf8bytes.Length + 1);

            Marshal.Copy(utf8bytes, 0, utf8ptr, utf8bytes.Length);
            Marshal.WriteByte(utf8ptr, utf8bytes.Length, 0);

            return utf8ptr;
        }

        public object MarshalNativeToManaged(IntPtr pNativeData)
        {
            if (pNativeData == IntPtr.Zero)
                return null;

            List<byte> lb = new List<byte>();
            int nIndex = 0;

            // There is no length limit, so the pointer must lead to NUL-terminated data. An empty
            // native string yields "".
            while (true)
            {
                byte bRead = Marshal.ReadByte(pNativeData, nIndex);
                if (bRead == 0)
                    break;

                lb.Add(bRead);
                nIndex++;
            }
            return Encoding.UTF8.GetString(lb.ToArray(), 0, lb.Count);
        }


        public static ICustomMarshaler GetInstance(string cookie)
        {
            return instance;
        }
    }

}
