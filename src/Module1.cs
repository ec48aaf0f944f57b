/*
 * Declares the C runtime calloc and free so Data3D can keep frequency-data buffers outside managed
 * memory.
 */
using System.Windows.Forms;
using System.Runtime.InteropServices;

unsafe partial class Module1
{
    [DllImport("msvcrt.dll", CallingConvention = CallingConvention.Cdecl)]
    public static extern void* calloc(uint num, uint size);

    [DllImport("msvcrt.dll", CallingConvention = CallingConvention.Cdecl)]
    public static extern void free(void* p);
}
