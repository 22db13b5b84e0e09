using System;
using UnityEngine;

namespace ProtectedVariables
{
    /// <summary>
    /// Obfuscated int held in memory.
    /// </summary>
    [Serializable]
    public struct ProtectedInt : IEquatable<ProtectedInt>, IFormattable, IProtected
    {
        //PRIVATE
        [SerializeField] private int _key1;
        [SerializeField] private int _key2;

        /// <summary>
        /// Get decrypted int from Memory or set int and encrypt it in memory.<para />
        /// 从内存中获取解密的 int 或设置 int 并在内存中加密。<para/>
        /// メモリから復号化された int を取得するか、int を設定してメモリで暗号化します。
        /// </summary>
        public int Value
        {
            // Every read decrypts afresh; no field holds the plain int.
            get => Protector.DecryptInt(_key1, _key2);
            set => Protector.EncryptInt(value, out _key1, out _key2);
        }
        
        /// <summary>
        /// Create new ProtectedInt/创建一个新的 ProtectedInt/新しい ProtectedInt を作成<para />
        /// Parameter/参数/Parameter
        /// </summary>
        public ProtectedInt(int value)
        {
            // A struct constructor must assign both fields before it calls the Value setter. The
            // zeros are replaced at once.
            _key1 = 0;
            _key2 = 0;
            Value = value;
        }

        public void ReEncrypt()
        {
            // Forces random keys for this one call and then restores the caller's setting. Value
            // is read before the keys are overwritten. Called on a copy, only the copy gets new
            // keys.
            var initial = Protector.RandomKeys;
            Protector.RandomKeys = true;
            Protector.EncryptInt(Value, out _key1, out _key2);
            Protector.RandomKeys = initial;     
        }

        public static implicit operator ProtectedInt(int value)
        {
            return new ProtectedInt(value);
        }

        // Convert to int
        public static implicit operator int(ProtectedInt ProtectedInt)
        {
            return ProtectedInt.Value;
        }
        
        // ProtectedInt == ProtectedInt returns bool
        public static bool operator ==(ProtectedInt a, ProtectedInt b)
        {
            return a.Equals(b);
        }

        // ProtectedInt != ProtectedInt returns bool
        public static bool operator !=(ProtectedInt a, ProtectedInt b)
        {
            return !(a.Equals(b));
        }

        // ProtectedInt++
        public static ProtectedInt operator ++(ProtectedInt ProtectedInt)
        {
            // In an unchecked build int.MaxValue + 1 wraps to int.MinValue. x++ stores the
            // returned new instance.
            return new ProtectedInt(ProtectedInt.Value + 1);
        }

        // ProtectedInt--
        public static ProtectedInt operator --(ProtectedInt ProtectedInt)
        {
            return new ProtectedInt(ProtectedInt.Value - 1);
        }

        // ProtectedInt + ProtectedInt
        public static ProtectedInt operator +(ProtectedInt a, ProtectedInt b)
        {
            return new ProtectedInt(a.Value + b.Value);
        }

        // ProtectedInt - ProtectedInt 
        public static ProtectedInt operator -(ProtectedInt a, ProtectedInt b)
        {
            return new ProtectedInt(a.Value - b.Value);
        }
        
        // int * ProtectedInt
        public static ProtectedInt operator *(ProtectedInt a, ProtectedInt b)
        {
            // 46341 * 46341 exceeds int.MaxValue and wraps to -2147479015 unless overflow is
            // checked.
            return new ProtectedInt(a.Value * b.Value);
        }

        // int / ProtectedInt
        public static ProtectedInt operator /(ProtectedInt a, ProtectedInt b)
        {
            // Truncates toward zero, so -7 / 2 gives -3. A zero divisor throws
            // DivideByZeroException.
            return new ProtectedInt(a.Value / b.Value);
        }

        /// <summary>
        /// Determine if ProtectedInt is equal by comparing values./通过比较值确定 ProtectedInt 是否相等./値を比較して ProtectedInt が等しいかどうかを判断する
        /// </summary>
        public bool Equals(ProtectedInt other)
        {
            // Compares decrypted values, so instances stay equal after either is re-encrypted.
            return Value == other.Value;
        }

        /// <summary>
        /// Determine if ProtectedInt is equal by comparing values./通过比较值确定 ProtectedInt 是否相等./値を比較して ProtectedInt が等しいかどうかを判断する
        /// </summary>
        public override bool Equals(object obj)
        {
            // A boxed plain int of the same value returns false.
            return obj != null && (obj is ProtectedInt intObj && Equals(intObj));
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
            // The format applies to the decrypted int: "D5" turns 42 into "00042".
            return Value.ToString(format, formatProvider);
        }
    }
}
