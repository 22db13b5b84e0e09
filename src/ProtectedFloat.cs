using System;
using UnityEngine;

namespace ProtectedVariables
{
    /// <summary>
    /// Obfuscated float held in memory.
    /// </summary>
    [Serializable]
    public struct ProtectedFloat : IEquatable<ProtectedFloat>, IFormattable, IProtected
    {
        //PRIVATE
        [SerializeField] private int _key1;
        [SerializeField] private int _key2;

        /// <summary>
        /// Get decrypted float from Memory or set float and encrypt it in memory.<para />
        /// 从内存中获取解密的 float 或设置 float 并在内存中加密。<para/>
        /// メモリから復号化された float を取得するか、float を設定してメモリで暗号化します。
        /// </summary>
        public float Value
        {
            // Every read decrypts from both int keys; no field holds the plain float.
            get => Protector.DecryptFloat(_key1, _key2);
            set => Protector.EncryptFloat(value, out _key1, out _key2);
        }
        
        /// <summary>
        /// Create new ProtectedFloat/创建一个新的 ProtectedFloat/新しい ProtectedFloat を作成<para />
        /// Parameter/参数/Parameter
        /// </summary>
        public ProtectedFloat(float value)
        {
            // Every field must be assigned before the Value setter may run in a struct
            // constructor. The zeros are overwritten at once.
            _key1 = 0;
            _key2 = 0;
            Value = value;
        }

        public void ReEncrypt()
        {
            // Forces random keys for this call and restores the caller's setting after it. Value
            // is read before the keys are replaced, so the float is kept.
            var initial = Protector.RandomKeys;
            Protector.RandomKeys = true;
            Protector.EncryptFloat(Value, out _key1, out _key2);
            Protector.RandomKeys = initial;     
        }

        public static implicit operator ProtectedFloat(float value)
        {
            return new ProtectedFloat(value);
        }

        // Convert to float
        public static implicit operator float(ProtectedFloat ProtectedFloat)
        {
            return ProtectedFloat.Value;
        }
        
        // ProtectedFloat == ProtectedFloat returns bool
        public static bool operator ==(ProtectedFloat a, ProtectedFloat b)
        {
            return a.Equals(b);
        }

        // ProtectedFloat != ProtectedFloat returns bool
        public static bool operator !=(ProtectedFloat a, ProtectedFloat b)
        {
            return !(a.Equals(b));
        }

        // ProtectedFloat++
        public static ProtectedFloat operator ++(ProtectedFloat ProtectedFloat)
        {
            // Above 16777216 a float cannot hold every whole number, so 16777216f + 1 stays
            // 16777216f.
            return new ProtectedFloat(ProtectedFloat.Value + 1);
        }

        // ProtectedFloat--
        public static ProtectedFloat operator --(ProtectedFloat ProtectedFloat)
        {
            return new ProtectedFloat(ProtectedFloat.Value - 1);
        }

        // ProtectedFloat + ProtectedFloat
        public static ProtectedFloat operator +(ProtectedFloat a, ProtectedFloat b)
        {
            return new ProtectedFloat(a.Value + b.Value);
        }

        // ProtectedFloat - ProtectedFloat 
        public static ProtectedFloat operator -(ProtectedFloat a, ProtectedFloat b)
        {
            return new ProtectedFloat(a.Value - b.Value);
        }
        
        // float * ProtectedFloat
        public static ProtectedFloat operator *(ProtectedFloat a, ProtectedFloat b)
        {
            return new ProtectedFloat(a.Value * b.Value);
        }

        // float / ProtectedFloat
        public static ProtectedFloat operator /(ProtectedFloat a, ProtectedFloat b)
        {
            // Float division never throws: 1 / 0 gives PositiveInfinity and 0 / 0 gives NaN.
            return new ProtectedFloat(a.Value / b.Value);
        }

        /// <summary>
        /// Determine if ProtectedFloat is equal by comparing values./通过比较值确定 ProtectedFloat 是否相等./値を比較して ProtectedFloat が等しいかどうかを判断する
        /// </summary>
        public bool Equals(ProtectedFloat other)
        {
            // Uses float.Equals, so a NaN equals itself, as a hash key must, and 0f equals -0f.
            return Value.Equals(other.Value);
        }

        /// <summary>
        /// Determine if ProtectedFloat is equal by comparing values./通过比较值确定 ProtectedFloat 是否相等./値を比較して ProtectedFloat が等しいかどうかを判断する
        /// </summary>
        public override bool Equals(object obj)
        {
            // A boxed plain float never matches, only a boxed ProtectedFloat.
            return obj != null && (obj is ProtectedFloat floatObj && Equals(floatObj));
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
            // Uses the current culture, so 1.5 may print as "1,5".
            return Value.ToString();
        }
        
        /// <summary>
        /// Converts the value of the current instance to its equivalent string representation using the specified format and formatting information./使用指定的格式和格式信息将当前实例的值转换为其等效的字符串表示形式。/指定された形式と書式設定情報を使用して、現在のインスタンスの値をその文字列形式に変換します。
        /// </summary>
        public string ToString(string format, IFormatProvider formatProvider)
        {
            // The format applies to the decrypted float: "F2" turns 1.5 into "1.50".
            return Value.ToString(format, formatProvider);
        }
    }
}
