/*
 * Transforms bytes reversibly with a repeating key. Encrypt XORs each byte with key[i %
 * key.Length] and adds the key length, wrapping at 256, and Decrypt subtracts the length before
 * applying the same XOR.
 */
using UnityEngine;

namespace XOR {
    public class XOREncryption {
        public static byte[] Encrypt(byte[] data, byte[] key) {
            byte[] dataOut = new byte[data.Length];

            for (int i = 0; i < data.Length; i++) {
                dataOut[i] = (byte)((data[i] ^ key[i % key.Length]) + key.Length);
            }
            return dataOut;
        }

        public static byte[] Decrypt(byte[] data, byte[] key) {
            byte[] dataOut = new byte[data.Length];

            for (int i = 0; i < data.Length; i++) {
                dataOut[i] = (byte)((data[i] - key.Length) ^ key[i % key.Length]);
            }

            return dataOut;
        }
    }
}
