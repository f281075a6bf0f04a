using System;
using System.Runtime.InteropServices;

/// <summary>
/// The program's module of global functions.
/// </summary>
public static unsafe class Module1
{
    public static void Sleep(uint ms)
    {
        System.Threading.Thread.Sleep((int)ms);
    }

    /// <summary>
    /// Frees an object that was placed in native memory.
    /// </summary>
    public static void delete(void* obj)
    {
        Marshal.FreeHGlobal((IntPtr)obj);
    }

    public static int FreeLibrary(HINSTANCE__* library)
    {
        return HINSTANCE__.FreeLibrary(library);
    }

    /// <summary>
    /// Writes a parsed script to the console, one step a line, each nested step indented under its
    /// sequence.
    /// </summary>
    public static void xq(Node node, string indent)
    {
        for (; node != null; node = node.Next)
        {
            Console.WriteLine(indent + node);
            if (node.Type == Node.TYPE.SEQUENCE)
            {
                xq(node.Sequence, indent + "    ");
            }
        }
    }
}
