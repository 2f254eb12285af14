/*
 * Turns a SecureString back into an ordinary string, with null giving an empty string.
 */
using System;
using System.Runtime.InteropServices;
using System.Security;

namespace Lorvolin.Bus.Asx.FW.Common
{
    /// <summary>
    /// SecureString の変換
    /// </summary>
    public static class SecureStringConverter
    {
        /// <summary>
        /// SecureString を平文に戻す (null は空文字)
        /// </summary>
        public static string Decode(SecureString value)
        {
            if (value == null)
            {
                return string.Empty;
            }
            // The secret is copied into an unmanaged Unicode buffer and read into a managed
            // string; finally zeroes and frees the buffer even if the read throws.
            IntPtr ptr = Marshal.SecureStringToGlobalAllocUnicode(value);
            try
            {
                return Marshal.PtrToStringUni(ptr);
            }
            finally
            {
                Marshal.ZeroFreeGlobalAllocUnicode(ptr);
            }
        }
    }
}
