using System;
using System.Linq;

namespace ProtectedVariables
{
    /// <summary>
    /// Splits each value into key fields and rebuilds it from them: the first key is a non-zero
    /// key, the others the value XOR that key, so no field holds the plain value.
    /// </summary>
    public static class Protector
    {
        private static readonly Random Random = new Random();

        // The one key for the run, taken while RandomKeys is false.
        private static readonly byte[] HeldKey = Enumerable.Range(0, 8).Select(i => NewKeyByte()).ToArray();

        /// <summary>
        /// True: each Encrypt takes a fresh random key. False: each Encrypt takes the key held for
        /// the run, so equal values give equal fields.
        /// </summary>
        public static bool RandomKeys { get; set; } = true;

        // From 1 to 255, so no key, nor any byte of one, is 0.
        private static byte NewKeyByte() => (byte)Random.Next(1, 256);

        private static byte KeyByte(int index) => RandomKeys ? NewKeyByte() : HeldKey[index % HeldKey.Length];

        // Every byte is non-zero, so each narrower key cut from it is non-zero too.
        private static long Key()
        {
            long key = 0;
            for (var i = 0; i < 8; i++)
            {
                key |= (long)KeyByte(i) << (8 * i);
            }
            return key;
        }

        public static void EncryptBool(bool value, out bool key1, out bool key2)
        {
            key1 = (KeyByte(0) & 1) != 0;
            key2 = value ^ key1;
        }

        public static bool DecryptBool(bool key1, bool key2) => key1 ^ key2;

        public static void EncryptByte(byte value, out byte key1, out byte key2)
        {
            key1 = KeyByte(0);
            key2 = (byte)(value ^ key1);
        }

        public static byte DecryptByte(byte key1, byte key2) => (byte)(key1 ^ key2);

        public static void EncryptChar(char value, out char key1, out char key2)
        {
            key1 = (char)Key();
            key2 = (char)(value ^ key1);
        }

        public static char DecryptChar(char key1, char key2) => (char)(key1 ^ key2);

        public static void EncryptInt(int value, out int key1, out int key2)
        {
            key1 = (int)Key();
            key2 = value ^ key1;
        }

        public static int DecryptInt(int key1, int key2) => key1 ^ key2;

        public static void EncryptLong(long value, out long key1, out long key2)
        {
            key1 = Key();
            key2 = value ^ key1;
        }

        public static long DecryptLong(long key1, long key2) => key1 ^ key2;

        // On the float's bits, so NaN, -0f and the infinities come back exactly.
        public static void EncryptFloat(float value, out int key1, out int key2)
        {
            EncryptInt(BitConverter.SingleToInt32Bits(value), out key1, out key2);
        }

        public static float DecryptFloat(int key1, int key2) => BitConverter.Int32BitsToSingle(DecryptInt(key1, key2));

        // On all 128 bits of the decimal, as two 64-bit halves, so its sign and scale come back.
        public static void EncryptDecimal(decimal value, out long key1, out long key2, out long key3)
        {
            var bits = decimal.GetBits(value);
            key1 = Key();
            key2 = ((uint)bits[0] | ((long)bits[1] << 32)) ^ key1;
            key3 = ((uint)bits[2] | ((long)bits[3] << 32)) ^ key1;
        }

        public static decimal DecryptDecimal(long key1, long key2, long key3)
        {
            var low = key2 ^ key1;
            var high = key3 ^ key1;
            return new decimal(new[] { (int)low, (int)(low >> 32), (int)high, (int)(high >> 32) });
        }

        // A key byte for each element; null stays null.
        public static void EncryptByteArray(byte[] value, out byte[] key1, out byte[] key2)
        {
            if (value == null)
            {
                key1 = null;
                key2 = null;
                return;
            }
            key1 = new byte[value.Length];
            key2 = new byte[value.Length];
            for (var i = 0; i < value.Length; i++)
            {
                key1[i] = KeyByte(i);
                key2[i] = (byte)(value[i] ^ key1[i]);
            }
        }

        // Each read returns a new array.
        public static byte[] DecryptByteArray(byte[] key1, byte[] key2)
        {
            return key1?.Select((key, i) => (byte)(key ^ key2[i])).ToArray();
        }
    }
}
