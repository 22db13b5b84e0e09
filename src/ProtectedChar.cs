using System;

namespace ProtectedVariables
{
    /// <summary>
    /// Obfuscated char held in memory.
    /// </summary>
    public struct ProtectedChar : IEquatable<ProtectedChar>, IProtected
    {
        //PRIVATE
        private char _key1;
        private char _key2;

        /// <summary>
        /// Get decrypted char from Memory or set char and encrypt it in memory.<para />
        /// 从内存中获取解密的 char 或设置 char 并在内存中加密。<para/>
        /// メモリから復号化された char を取得するか、char を設定してメモリで暗号化します。
        /// </summary>
        public char Value
        {
            // Each read decrypts afresh; no field holds the plain char.
            get => Protector.DecryptChar(_key1, _key2);
            set => Protector.EncryptChar(value, out _key1, out _key2);
        }
        
        /// <summary>
        /// Create new ProtectedChar/创建一个新的 ProtectedChar/新しい ProtectedChar を作成<para />
        /// Parameter/参数/Parameter
        /// </summary>
        public ProtectedChar(char value)
        {
            // These are placeholders so every field is assigned before the Value setter may run.
            // Any char would do, since the setter overwrites both.
            _key1 = '0';
            _key2 = '0';
            Value = value;
        }

        public void ReEncrypt()
        {
            // Forces random keys for this one call and then restores the caller's setting. Value
            // is read before the keys change, so the char is kept. On a copy of the struct, only
            // the copy is re-keyed.
            var initial = Protector.RandomKeys;
            Protector.RandomKeys = true;
            Protector.EncryptChar(Value, out _key1, out _key2);
            Protector.RandomKeys = initial;     
        }

        public static implicit operator ProtectedChar(char value)
        {
            return new ProtectedChar(value);
        }

        // Convert to char
        public static implicit operator char(ProtectedChar ProtectedChar)
        {
            return ProtectedChar.Value;
        }
        
        // ProtectedChar == ProtectedChar returns bool
        public static bool operator ==(ProtectedChar a, ProtectedChar b)
        {
            return a.Equals(b);
        }

        // ProtectedChar != ProtectedChar returns bool
        public static bool operator !=(ProtectedChar a, ProtectedChar b)
        {
            return !(a.Equals(b));
        }
        
        // ProtectedChar++
        public static ProtectedChar operator ++(ProtectedChar ProtectedChar)
        {
            // The arithmetic runs in int and is cast back, so char 65535 + 1 wraps to 0 unless
            // overflow is checked. x++ stores the returned instance.
            return new ProtectedChar((char)(ProtectedChar.Value + 1));
        }

        // ProtectedChar--
        public static ProtectedChar operator --(ProtectedChar ProtectedChar)
        {
            return new ProtectedChar((char)(ProtectedChar.Value - 1));
        }

        // ProtectedChar + ProtectedChar
        public static ProtectedChar operator +(ProtectedChar a, ProtectedChar b)
        {
            // This adds code units, not text: 'A' (65) + 'B' (66) gives code 131.
            return new ProtectedChar((char)(a.Value + b.Value));
        }

        // ProtectedChar - ProtectedChar
        public static ProtectedChar operator -(ProtectedChar a, ProtectedChar b)
        {
            return new ProtectedChar((char)(a.Value - b.Value));
        }
        
        // char * ProtectedChar
        public static ProtectedChar operator *(ProtectedChar a, ProtectedChar b)
        {
            // Only the low 16 bits of the product are kept, so 256 * 256 gives 0.
            return new ProtectedChar((char)(a.Value * b.Value));
        }
        
        // char / ProtectedChar
        public static ProtectedChar operator /(ProtectedChar a, ProtectedChar b)
        {
            // Truncating integer division. A zero divisor throws DivideByZeroException.
            return new ProtectedChar((char)(a.Value / b.Value));
        }

        /// <summary>
        /// Determine if ProtectedChar is equal by comparing values./通过比较值确定 ProtectedChar 是否相等./値を比較して ProtectedChar が等しいかどうかを判断する
        /// </summary>
        public bool Equals(ProtectedChar other)
        {
            // Compares decrypted chars, so equality does not depend on the keys.
            return Value == other.Value;
        }

        /// <summary>
        /// Determine if ProtectedChar is equal by comparing values./通过比较值确定 ProtectedChar 是否相等./値を比較して ProtectedChar が等しいかどうかを判断する
        /// </summary>
        public override bool Equals(object obj)
        {
            // A boxed plain char never matches, only a boxed ProtectedChar.
            return obj != null && (obj is ProtectedChar charObj && Equals(charObj));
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
    }
}
