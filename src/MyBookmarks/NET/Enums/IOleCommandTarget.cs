/*
 * COM interop declarations for the IUnknown-based IOleCommandTarget and IServiceProvider
 * interfaces, matched to native objects by their GUIDs, for querying and executing commands and
 * for requesting services.
 */
using System;
using System.Runtime.InteropServices;

namespace MyBookmarks.NET.Enums
{ 
    [ComImport, 
    Guid("b722bccb-4e68-101b-a2bc-00aa00404770"),
    InterfaceType(ComInterfaceType.InterfaceIsIUnknown)] 
    public interface IOleCommandTarget 
    { 
    /// <summary>
    /// Members must keep the native vtable order; reordering them would call the wrong native slot.
    /// </summary>
    void QueryStatus(ref Guid pguidCmdGroup, uint cCmds, [MarshalAs(UnmanagedType.LPArray, SizeConst = 0)] OLECMD[] prgCmds, ref OLECMDTEXT CmdText); 
    void Exec(ref Guid pguidCmdGroup, uint nCmdId, uint nCmdExecOpt, ref object pvaIn, ref object pvaOut); 
    }

    [ComImport(), 
    Guid("6d5140c1-7436-11ce-8034-00aa006009fa"), 
    InterfaceType(ComInterfaceType.InterfaceIsIUnknown)] 
    interface IServiceProvider 
    { 
    [return: MarshalAs(UnmanagedType.IUnknown)] 
    object QueryService(ref Guid guidService, ref Guid riid); 
    } 
}
