using System;
using UnityEngine;

namespace ProtectedVariables
{
    /// <summary>
    /// Obfuscated byte held in memory.
    /// </summary>
    [Serializable]
    public struct ProtectedByte : IEquatable<ProtectedByte>, IFormattable, IProtected
    {
        //PRIVATE
        [SerializeField] private byte _key1;
        [SerializeField] private byte _key2;

        /// <summary>
        /// Get decrypted Byte from Memory or set Byte and encrypt it in memory.<para />
        /// 从内存中获取解密的 Byte 或设置 Byte 并在内存中加密。<para/>
        /// メモリから復号化された バイト を取得するか、バイトを設定してメモリで暗号化します。
        /// </summary>
        public byte Value
        {
            // Each read decrypts afresh from the two keys; no field ever holds the plain byte.
            get => Protector.DecryptByte(_key1, _key2);
            set => Protector.EncryptByte(value, out _key1, out _key2);
        }
        
        /// <summary>
        /// Create new ProtectedByte/创建一个新的 ProtectedByte/新しい ProtectedByte を作成<para />
        /// Parameter/参数/Parameter
        /// </summary>
        public ProtectedByte(byte value)
        {
            // A struct constructor must assign every field before it can call an instance member
            // such as the Value setter. The setter replaces these zeros at once.
            _key1 = 0;
            _key2 = 0;
            Value = value;
        }
        
        public void ReEncrypt()
        {
            // Forces random keys for this one call and then restores the caller's setting. Value
            // is read before the keys are overwritten, so the same number is kept under new keys.
            // On a copy of the struct, only the copy changes.
            var initial = Protector.RandomKeys;
            Protector.RandomKeys = true;
            Protector.EncryptByte(Value, out _key1, out _key2);
            Protector.RandomKeys = initial;     
        }

        public static implicit operator ProtectedByte(byte value)
        {
            return new ProtectedByte(value);
        }

        // Convert to byte
        public static implicit operator byte(ProtectedByte ProtectedByte)
        {
            return ProtectedByte.Value;
        }
        
        // ProtectedByte == ProtectedByte returns bool
        public static bool operator ==(ProtectedByte a, ProtectedByte b)
        {
            return a.Equals(b);
        }

        // ProtectedByte != ProtectedByte returns bool
        public static bool operator !=(ProtectedByte a, ProtectedByte b)
        {
            return !(a.Equals(b));
        }

        // ProtectedByte++
        public static ProtectedByte operator ++(ProtectedByte ProtectedByte)
        {
            // The sum is computed as int and cast back, so 255 + 1 wraps to 0 unless the build
            // checks overflow. The operand is left untouched; x++ stores the new instance.
            return new ProtectedByte((byte)(ProtectedByte.Value + 1));
        }

        // ProtectedByte--
        public static ProtectedByte operator --(ProtectedByte ProtectedByte)
        {
            // 0 - 1 wraps to 255 in the same way.
            return new ProtectedByte((byte)(ProtectedByte.Value - 1));
        }

        // ProtectedByte + ProtectedByte
        public static ProtectedByte operator +(ProtectedByte a, ProtectedByte b)
        {
            return new ProtectedByte((byte)(a.Value + b.Value));
        }

        // ProtectedByte - ProtectedByte
        public static ProtectedByte operator -(ProtectedByte a, ProtectedByte b)
        {
            return new ProtectedByte((byte)(a.Value - b.Value));
        }
        
        // byte * ProtectedByte
        public static ProtectedByte operator *(ProtectedByte a, ProtectedByte b)
        {
            // 16 * 16 = 256 is cast back to 0.
            return new ProtectedByte((byte)(a.Value * b.Value));
        }
        
        // byte / ProtectedByte
        public static ProtectedByte operator /(ProtectedByte a, ProtectedByte b)
        {
            // Integer division truncates, so 7 / 2 gives 3. A zero divisor throws
            // DivideByZeroException.
            return new ProtectedByte((byte)(a.Value / b.Value));
        }

        /// <summary>
        /// Determine if ProtectedByte is equal by comparing values./通过比较值确定 ProtectedByte 是否相等./値を比較して ProtectedByte が等しいかどうかを判断する
        /// </summary>
        public bool Equals(ProtectedByte other)
        {
            // Compares decrypted values, not keys, so two instances stay equal after either is
            // re-encrypted.
            return Value == other.Value;
        }

        /// <summary>
        /// Determine if ProtectedByte is equal by comparing values./通过比较值确定 ProtectedByte 是否相等./値を比較して ProtectedByte が等しいかどうかを判断する
        /// </summary>
        public override bool Equals(object obj)
        {
            // Only a boxed ProtectedByte can match. A boxed plain byte of the same value returns
            // false.
            return obj != null && (obj is ProtectedByte byteObj && Equals(byteObj));
        }

        /// <summary>
        /// Supports hashing, such as in a hash table./支持哈希，例如在哈希表中。/ハッシュテーブルなど、ハッシュをサポートします。
        /// </summary>
        public override int GetHashCode()
        {
            // Hashes the plain value, so equal instances hash alike whatever their keys.
            return Value.GetHashCode();
        }
        
        /// <summary>
        /// Converts the value of the current instance to its equivalent string representation by using formatting conventions for a specified culture./使用指定区域性的格式约定将当前实例的值转换为其等效的字符串表示形式。/特定のカルチャの書式設定規則を使用して、現在のインスタンスの値をその文字列形式に変換します。
        /// </summary>
        public override string ToString()
        {
            return Value.ToString();
        }
        
        /// <summary>
        /// Converts the value of the current instance to its equivalent string representation using the specified format and formatting information./使用指定的格式和格式信息将当前实例的值转换为其等效的字符串表示形式。/指定された形式と書式設定情報を使用して、現在のインスタンスの値をその文字列形式に変換します。
        /// </summary>
        public string ToString(string format, IFormatProvider formatProvider)
        {
            return Value.ToString(format, formatProvider);
        }
    }
}
