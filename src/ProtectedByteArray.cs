using System;
using System.Linq;
using UnityEngine;

namespace ProtectedVariables
{
    /// <summary>
    /// Obfuscated byte[] held in memory.
    /// </summary>
    [Serializable]
    public struct ProtectedByteArray : IEquatable<ProtectedByteArray>, IProtected
    {
        //PRIVATE
        [SerializeField] private byte[] _key1;
        [SerializeField] private byte[] _key2;

        /// <summary>
        /// Get decrypted byte[] from Memory or set byte[] and encrypt it in memory.<para />
        /// 从内存中获取解密的 byte[] 或设置 byte[] 并在内存中加密。<para/>
        /// メモリから復号化されたbyte[]を取得するか、byte[]を設定してメモリで暗号化します。
        /// </summary>
        public byte[] Value
        {
            // Every read decrypts the whole array from the two key arrays.
            get => Protector.DecryptByteArray(_key1, _key2);
            set => Protector.EncryptByteArray(value, out _key1, out _key2);
        }
        
        /// <summary>
        /// Create new ProtectedByteArray/创建一个新的 ProtectedByteArray/新しい ProtectedByteArray を作成<para />
        /// Parameter/参数/Parameter
        /// </summary>
        public ProtectedByteArray(byte[] value)
        {
            // Both key arrays start null so that every field is assigned before the Value setter
            // runs, as a struct constructor requires.
            _key1 = null;
            _key2 = null;
            Value = value;
        }
        
        public void ReEncrypt()
        {
            // Forces random keys for this call only and restores the caller's setting afterwards.
            // Value is read before the key arrays are replaced, so the contents survive under new
            // keys.
            var initial = Protector.RandomKeys;
            Protector.RandomKeys = true;
            Protector.EncryptByteArray(Value, out _key1, out _key2);
            Protector.RandomKeys = initial;     
        }

        public static implicit operator ProtectedByteArray(byte[] value)
        {
            return new ProtectedByteArray(value);
        }

        // Convert to byte[]
        public static implicit operator byte[](ProtectedByteArray ProtectedByteArray)
        {
            return ProtectedByteArray.Value;
        }
        
        // ProtectedByteArray == ProtectedByteArray returns bool
        public static bool operator ==(ProtectedByteArray a, ProtectedByteArray b)
        {
            return a.Equals(b);
        }

        // ProtectedByteArray != ProtectedByteArray returns bool
        public static bool operator !=(ProtectedByteArray a, ProtectedByteArray b)
        {
            return !(a.Equals(b));
        }

        // byte[][index]
        public byte this[int index]
        {
            get
            {
                // Reading one element decrypts the whole array.
                return this.Value[index];
            }
            set
            {
                // The array is changed and then stored back through Value, so the keys are rebuilt
                // from the new contents. Each write costs a full decrypt and encrypt. Used on a
                // copy of the struct, only the copy's keys change.
                var array = this.Value;
                array[index] = value;
                this.Value = array;
            }
        }

        /// <summary>
        /// Determine if ProtectedByteArray is equal by comparing values./通过比较值确定 ProtectedByteArray 是否相等。/値を比較して ProtectedByteArray が等しいかどうかを判断する
        /// </summary>
        public bool Equals(ProtectedByteArray other)
        {
            var value = Value;
            var otherValue = other.Value;
            // Two null arrays are equal, and a null and a non-null array are not. Otherwise length
            // and every byte must agree: {1,2} equals {1,2} but not {1,2,0}.
            if (value == null || otherValue == null)
            {
                return value == otherValue;
            }
            return value.SequenceEqual(otherValue);
        }

        /// <summary>
        /// Determine if ProtectedByteArray is equal by comparing values./通过比较值确定 ProtectedByteArray 是否相等。/値を比較して ProtectedByteArray が等しいかどうかを判断する
        /// </summary>
        public override bool Equals(object obj)
        {
            // A boxed plain byte[] never matches, even with identical contents.
            return obj != null && (obj is ProtectedByteArray byteArrayObj && Equals(byteArrayObj));
        }

        /// <summary>
        /// Supports hashing, such as in a hash table./支持哈希，例如在哈希表中。/ハッシュテーブルなど、ハッシュをサポートします。
        /// </summary>
        public override int GetHashCode()
        {
            // Hashes the contents, as Equals compares them: an array hashes by reference.
            return Value.Aggregate(17, (hash, element) => hash * 31 + element);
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
