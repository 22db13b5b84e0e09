using System;
using UnityEngine;

namespace ProtectedVariables
{
    /// <summary>
    /// Obfuscated long held in memory.
    /// </summary>
    [Serializable]
    public struct ProtectedLong : IEquatable<ProtectedLong>, IFormattable, IProtected
    {
        //PRIVATE
        [SerializeField] private long _key1;
        [SerializeField] private long _key2;

        /// <summary>
        /// Get decrypted long from Memory or set long and encrypt it in memory.<para />
        /// 从内存中获取解密的 long 或设置 long 并在内存中加密。<para/>
        /// メモリから復号化された long を取得するか、long を設定してメモリで暗号化します。
        /// </summary>
        public long Value
        {
            // Every read decrypts from both long keys; no field holds the plain long.
            get => Protector.DecryptLong(_key1, _key2);
            set => Protector.EncryptLong(value, out _key1, out _key2);
        }
        
        /// <summary>
        /// Create new ProtectedLong/创建一个新的 ProtectedLong/新しい ProtectedLong を作成<para />
        /// Parameter/参数/Parameter
        /// </summary>
        public ProtectedLong(long value)
        {
            // Both fields must be assigned before a struct constructor may call the Value setter,
            // which then overwrites them.
            _key1 = 0;
            _key2 = 0;
            Value = value;
        }

        public void ReEncrypt()
        {
            // Forces random keys for this call only and restores the caller's setting afterwards.
            // Value is read before the keys are replaced, so the number is kept. On a struct copy,
            // only the copy is re-keyed.
            var initial = Protector.RandomKeys;
            Protector.RandomKeys = true;
            Protector.EncryptLong(Value, out _key1, out _key2);
            Protector.RandomKeys = initial;     
        }

        public static implicit operator ProtectedLong(long value)
        {
            return new ProtectedLong(value);
        }

        // Convert to long
        public static implicit operator long(ProtectedLong ProtectedLong)
        {
            return ProtectedLong.Value;
        }
        
        // ProtectedLong == ProtectedLong returns bool
        public static bool operator ==(ProtectedLong a, ProtectedLong b)
        {
            return a.Equals(b);
        }

        // ProtectedLong != ProtectedLong returns bool
        public static bool operator !=(ProtectedLong a, ProtectedLong b)
        {
            return !(a.Equals(b));
        }

        // ProtectedLong++
        public static ProtectedLong operator ++(ProtectedLong ProtectedLong)
        {
            // In an unchecked build long.MaxValue + 1 wraps to long.MinValue. x++ stores the
            // returned instance.
            return new ProtectedLong(ProtectedLong.Value + 1);
        }

        // ProtectedLong--
        public static ProtectedLong operator --(ProtectedLong ProtectedLong)
        {
            return new ProtectedLong(ProtectedLong.Value - 1);
        }

        // ProtectedLong + ProtectedLong
        public static ProtectedLong operator +(ProtectedLong a, ProtectedLong b)
        {
            return new ProtectedLong(a.Value + b.Value);
        }

        // ProtectedLong - ProtectedLong 
        public static ProtectedLong operator -(ProtectedLong a, ProtectedLong b)
        {
            return new ProtectedLong(a.Value - b.Value);
        }
        
        // long * ProtectedLong
        public static ProtectedLong operator *(ProtectedLong a, ProtectedLong b)
        {
            // Products past the long range wrap in an unchecked build: 2^32 * 2^32 gives 0.
            return new ProtectedLong(a.Value * b.Value);
        }

        // long / ProtectedLong
        public static ProtectedLong operator /(ProtectedLong a, ProtectedLong b)
        {
            // Truncates toward zero, so -7 / 2 gives -3. A zero divisor throws
            // DivideByZeroException.
            return new ProtectedLong(a.Value / b.Value);
        }
        
        /// <summary>
        /// Determine if ProtectedLong is equal by comparing values./通过比较值确定 ProtectedLong 是否相等./値を比較して ProtectedLong が等しいかどうかを判断する
        /// </summary>
        public bool Equals(ProtectedLong other)
        {
            // Compares decrypted values, never the keys.
            return Value == other.Value;
        }
        
        /// <summary>
        /// Determine if ProtectedLong is equal by comparing values./通过比较值确定 ProtectedLong 是否相等./値を比較して ProtectedLong が等しいかどうかを判断する
        /// </summary>
        public override bool Equals(object obj)
        {
            // A boxed plain long never matches, only a boxed ProtectedLong.
            return obj != null && (obj is ProtectedLong longObj && Equals(longObj));
        }

        /// <summary>
        /// Supports hashing, such as in a hash table./支持哈希，例如在哈希表中。/ハッシュテーブルなど、ハッシュをサポートします。
        /// </summary>
        public override int GetHashCode()
        {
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
            // The format applies to the decrypted long: "N0" turns 1234567 into "1,234,567" under
            // English conventions.
            return Value.ToString(format, formatProvider);
        }
    }
}
