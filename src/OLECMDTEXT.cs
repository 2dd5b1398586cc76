using System.Runtime.InteropServices;

/// <summary>
/// The native command-text structure that QueryStatus fills: flags, characters written, buffer
/// size, then the first character of the text.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
public struct OLECMDTEXT{public uint cmdtextf;public uint cwActual;public uint cwBuf;public char rgwz;}
