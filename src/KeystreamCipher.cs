using System;

/// <summary>
/// Stand-in: the keystream that ResourceStrings applies to its entries is not among these
/// sources, so nothing is decoded here and every call throws.
/// </summary>
static class KeystreamCipher
{
    internal static byte[] ApplyKeystream(byte[] key, byte[] data)
    {
        throw new NotSupportedException("The string keystream is not available in this build.");
    }
}
