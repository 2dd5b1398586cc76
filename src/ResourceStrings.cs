/*
 * Returns strings by integer id from an embedded resource, caching each one. The first call opens
 * the resource and reads a header that holds either one shared key or how entry keys are sized.
 * Each id is XORed into a stream offset, where the entry stores an optional key, a flagged length
 * and a payload passed through KeystreamCipher, then optionally mixed with the assembly's public
 * key token. Once StringCount distinct ids are cached, the stream is closed and later lookups skip
 * the lock.
 */
using System.Collections.Generic;
using System.Text;
using System.Reflection;
using System.IO;
using System.Resources;
using System.Runtime.CompilerServices;

static class ResourceStrings
{
    ////////////////////////////////////////
    // STRING DECRYPTION
    ////////////////////////////////////////

    // Assembly resource containing the encrypted strings
    static BinaryReader reader = null;
    // Key to decrypt the strings, shared by all of them
    static byte[] sharedKey = null;
    // Key length used when no shared key is stored
    static short keyLength = 0;
    static bool placeholderMode = false;
    static byte[] publicKeyToken = null;
    static bool allDecrypted = false;
    // Number of encrypted strings
    static readonly int StringCount = 150;

    static readonly Dictionary<int, string> cache = new Dictionary<int, string>(StringCount);

    [MethodImpl(MethodImplOptions.NoInlining)]
    internal static string GetString(int id)
    {
        // After every string is cached, an id never cached yields null, because TryGetValue leaves
        // its out value at default.
        if (allDecrypted)
        {
            string cached;
            cache.TryGetValue(id, out cached);
            return cached;
        }
        // All entries share one stream and one Position, so seeking and reading must not
        // interleave between threads.
        lock (cache)
        {
            string value;
            if (cache.TryGetValue(id, out value))
            {
                return value;
            }
            if (reader == null)
            {
                var asm = Assembly.GetExecutingAssembly();
                placeholderMode = false;

                // Get the resource stream containing all the encrypted strings
                reader = new BinaryReader(asm.GetManifestResourceStream("\u200A\u2008\u2009\u200A\u2007\u2003\u2003\u200A\u200B\u2001\u2005"));
                // A zero header length means no shared key; the next word then gives a fixed key
                // length, or -1 for a length stored per entry.
                short length = (short)(reader.ReadInt16() ^ -5642);
                if (length == 0)
                    keyLength = (short)(reader.ReadInt16() ^ 29191);
                else
                    sharedKey = reader.ReadBytes(length);
                var asmName = asm.GetName();
                // An empty token is turned into null, so the token mixing below runs only for an
                // assembly with a non-empty token.
                publicKeyToken = asmName.GetPublicKeyToken();
                if (null != publicKeyToken)
                {
                    if (0 == publicKeyToken.Length)
                        publicKeyToken = null;
                }
            }

            const int positionMask = 2008555633;
            // The offset is the id XOR the mask, so an id equal to the mask reads from offset 0.
            int position = (id ^ positionMask);
            reader.BaseStream.Position = position;

            byte[] key;
            if (sharedKey != null)
            {
                key = sharedKey;
            }
            else
            {
                short length;
                if (keyLength == -1)
                    length = (short)(reader.ReadInt16() ^ -12001 ^ position);
                else
                    length = keyLength;
                // A length of zero leaves the key null.
                if (length == 0)
                {
                    key = null;
                }
                else
                {
                    key = reader.ReadBytes(length);
                }
            }

            int strLen = reader.ReadInt32() ^ position ^ 2058620258;
            // The top bit flags one byte per character and is cleared to get the byte count; a
            // decoded 0x80000005 gives 5 bytes that become 5 characters.
            bool oneBytePerChar = (strLen & 0x80000000) != 0;

            if (oneBytePerChar)
            {
                strLen &= 0x7fffffff;
            }

            byte[] str = KeystreamCipher.ApplyKeystream(key, reader.ReadBytes(strLen));

            if (null != publicKeyToken != placeholderMode)
            {
                for (int i = 0; i < strLen; i++)
                {
                    // Token bytes repeat every 8 positions through i & 7, and each is rotated left
                    // by 3 bits before the XOR.
                    byte b1 = publicKeyToken[i & 7];
                    b1 = (byte) ((b1 << 3) | (b1 >> 5));
                    str[i] = (byte) (str[i] ^ b1);
                }
            }
            if (oneBytePerChar && !placeholderMode)
            {
                char[] chars = new char[strLen];
                for (int i = 0; i < strLen; i++)
                {
                    chars[i] = (char)str[i];
                }
                value = new string(chars);
            }
            else
            {
                // Without the flag, the bytes are read as UTF-16 little-endian, two per character.
                value = Encoding.Unicode.GetString(str, 0, str.Length);
            }
            if (placeholderMode)
            {
                value = (id + strLen ^ 936568).ToString("X");
            }
            // Interning makes equal results share one instance.
            value = string.Intern(value);
            cache.Add(id, value);

            // If all strings are decrypted, close the reader and total cleanup
            if (cache.Count == StringCount)
            {
                reader.Close();
                reader = null;
                publicKeyToken = null;
                sharedKey = null;
                // From here on GetString reads only the cache and never touches the stream again.
                allDecrypted = true;
            }
            return value;
        }
    }
}
