using System;
using UnityEngine;

namespace ProtectedVariables
{
    /// <summary>
    /// Obfuscated decimal held in memory.
    /// </summary>
    [Serializable]
    public struct ProtectedDecimal : IEquatable<ProtectedDecimal>, IFormattable, IProtected
    {
        //PRIVATE
        [SerializeField] private long _key1;
        [SerializeField] private long _key2;
        [SerializeField] private long _key3;

        /// <summary>
        /// Get decrypted decimal from Memory or set decimal and encrypt it in memory.<para />
        /// 从内存中获取解密的 decimal 或设置 decimal 并在内存中加密。<para/>
        /// メモリから復号化された decimal を取得するか、decimal を設定してメモリで暗号化します。
        /// </summary>
        public decimal Value
        {
            // Every read decrypts from all three keys; no field holds the plain decimal.
            get => Protector.DecryptDecimal(_key1, _key2, _key3);
            set => Protector.EncryptDecimal(value, out _key1, out _key2, out _key3);
        }
        
        /// <summary>
        /// Create new ProtectedDecimal/创建一个新的 ProtectedDecimal/新しい ProtectedDecimal を作成<para />
        /// Parameter/参数/Parameter
        /// </summary>
        public ProtectedDecimal(decimal value)
        {
            // A struct constructor must assign all three fields before the Value setter can be
            // called. The setter overwrites them.
            _key1 = 0;
            _key2 = 0;
            _key3 = 0;
            Value = value;
        }

        public void ReEncrypt()
        {
            // Forces random keys for this call only and restores the caller's setting afterwards.
            // Value is read before the three keys are replaced, so the number and its scale carry
            // over.
            var initial = Protector.RandomKeys;
            Protector.RandomKeys = true;
            Protector.EncryptDecimal(Value, out _key1, out _key2, out _key3);
            Protector.RandomKeys = initial;     
        }

        public static implicit operator ProtectedDecimal(decimal value)
        {
            return new ProtectedDecimal(value);
        }

        // Convert to decimal
        public static implicit operator decimal(ProtectedDecimal ProtectedDecimal)
        {
            return ProtectedDecimal.Value;
        }
        
        // ProtectedDecimal == ProtectedDecimal returns bool
        public static bool operator ==(ProtectedDecimal a, ProtectedDecimal b)
        {
            return a.Equals(b);
        }

        // ProtectedDecimal != ProtectedDecimal returns bool
        public static bool operator !=(ProtectedDecimal a, ProtectedDecimal b)
        {
            return !(a.Equals(b));
        }

        // ProtectedDecimal++
        public static ProtectedDecimal operator ++(ProtectedDecimal ProtectedDecimal)
        {
            // Decimal arithmetic is always checked, so stepping past decimal.MaxValue throws
            // OverflowException rather than wrapping.
            return new ProtectedDecimal(ProtectedDecimal.Value + 1);
        }

        // ProtectedDecimal--
        public static ProtectedDecimal operator --(ProtectedDecimal ProtectedDecimal)
        {
            return new ProtectedDecimal(ProtectedDecimal.Value - 1);
        }
        
        // ProtectedDecimal + ProtectedDecimal
        public static ProtectedDecimal operator +(ProtectedDecimal a, ProtectedDecimal b)
        {
            return new ProtectedDecimal(a.Value + b.Value);
        }

        // ProtectedDecimal - ProtectedDecimal 
        public static ProtectedDecimal operator -(ProtectedDecimal a, ProtectedDecimal b)
        {
            return new ProtectedDecimal(a.Value - b.Value);
        }
        
        // decimal * ProtectedDecimal
        public static ProtectedDecimal operator *(ProtectedDecimal a, ProtectedDecimal b)
        {
            // The scale of the product is the sum of the operand scales: 1.5m * 2m gives 3.0m.
            // Out-of-range results throw OverflowException.
            return new ProtectedDecimal(a.Value * b.Value);
        }

        // decimal / ProtectedDecimal
        public static ProtectedDecimal operator /(ProtectedDecimal a, ProtectedDecimal b)
        {
            // A zero divisor throws DivideByZeroException. 1m / 3m rounds to
            // 0.3333333333333333333333333333.
            return new ProtectedDecimal(a.Value / b.Value);
        }

        /// <summary>
        /// Determine if ProtectedDecimal is equal by comparing values./通过比较值确定 ProtectedDecimal 是否相等./値を比較して ProtectedDecimal が等しいかどうかを判断する
        /// </summary>
        public bool Equals(ProtectedDecimal other)
        {
            // Compares numeric values, so 1.0m equals 1.00m although their scales differ.
            return Value == other.Value;
        }

        /// <summary>
        /// Determine if ProtectedDecimal is equal by comparing values./通过比较值确定 ProtectedDecimal 是否相等./値を比較して ProtectedDecimal が等しいかどうかを判断する
        /// </summary>
        public override bool Equals(object obj)
        {
            // A boxed plain decimal returns false even when the values match.
            return obj != null && (obj is ProtectedDecimal decimalObj && Equals(decimalObj));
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
            // Keeps the scale and uses the current culture, so 1.50m prints as "1.50" or "1,50".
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
