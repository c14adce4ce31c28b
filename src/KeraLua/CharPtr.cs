/*
 * Wraps a native char pointer and turns the bytes it points to into .NET strings. ToString without
 * a length reads a zero-terminated ANSI string, and ToString with a length copies exactly that
 * many bytes. StringFromNativeUtf8 decodes UTF-8 from a raw pointer. A zero pointer gives an empty
 * string instead of a read.
 */
using System;
using System.Linq;
using System.Text;
using System.Runtime.InteropServices;

namespace KeraLua
{
    public struct CharPtr
    {
        IntPtr str;

        public CharPtr(IntPtr ptrString)
        {
            // Zeroes the struct before setting its only field.
            this = new CharPtr();
            str = ptrString;
        }

        public static implicit operator CharPtr(IntPtr ptr) {
            return new CharPtr(ptr);
        }

        public static String StringFromNativeUtf8(IntPtr nativeUtf8, int len = 0) {
            // With len 0, the length is found by scanning to the first zero byte; a non-zero len
            // copies exactly that many bytes, embedded zeros included.
            if (len == 0)
                for (; Marshal.ReadByte(nativeUtf8, len) != 0; ++len) ;

            if (len == 0)
                return String.Empty;

            byte[] buffer = new byte[len];
            Marshal.Copy(nativeUtf8, buffer, 0, buffer.Length);
            return Encoding.UTF8.GetString(buffer, 0, len);
        }

        static private String PointerToString(IntPtr ptr)
        {
            return Marshal.PtrToStringAnsi(ptr);
        }

        static private String PointerToString(IntPtr ptr, int length)
        {
            return Marshal.PtrToStringAnsi(ptr, length);
        }

        static private Byte[] PointerToBuffer(IntPtr ptr, int length)
        {
            byte[] data = new byte[length];
            Marshal.Copy(ptr, data, 0, length);
            return data;
        }

        public override String ToString()
        {
            if (str == IntPtr.Zero)
                return String.Empty;
            return PointerToString(str);
        }

        public String ToString(int length)
        {
            if (str == IntPtr.Zero)
                return String.Empty;

            byte[] data = PointerToBuffer(str, length);

            // When the first four bytes match this signature, each byte becomes one char of the
            // same value, so binary data keeps every byte, zeros included; any other buffer goes
            // through ANSI conversion.
            if (length > 3 && data[0] == 27 && data[1] == 76 && data[2] == 117 && data[3] == 97) {
                StringBuilder builder = new StringBuilder(length);
                foreach (byte item in data) {
                    builder.Append((char) item);
                }
                return builder.ToString();
            }
            return PointerToString(str, length);
        }
    }
}
