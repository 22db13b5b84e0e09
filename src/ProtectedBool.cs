/*
 * Holds a bool as two serialized key fields that Protector encodes on each write and decodes on
 * each read. Conversions, operators, equality and hashing all work on the decoded Value, and each
 * operator result is a freshly encoded instance.
 */
using System;
using System.Runtime;
using UnityEngine;

namespace ProtectedVariables
{
    // Main differences from built in bool type:
    //  - Slightly slower
    //  - Value is encrypted so can't be detected by memory hacking tools
    [Serializable]
    public struct ProtectedBool : IEquatable<ProtectedBool>, IProtected
    {
        [SerializeField] private bool _key1;
        [SerializeField] private bool _key2;

        public bool Value
        {
            get => Protector.DecryptBool(_key1, _key2);
            set => Protector.EncryptBool(value, out _key1, out _key2);
        }

        public ProtectedBool(bool value)
        {
            // Both keys must be assigned before the Value setter runs, since a struct constructor
            // cannot call an instance member until every field is set.
            _key1 = false;
            _key2 = false;
            Value = value;
        }

        public void ReEncrypt()
        {
            // Forces random keys for this one encoding, then restores the caller's setting so
            // later encodings keep their mode.
            bool origRandom = Protector.RandomKeys;
            Protector.RandomKeys = true;
            Protector.EncryptBool(Value, out _key1, out _key2);
            Protector.RandomKeys = origRandom;
        }
        
        public static implicit operator ProtectedBool(bool value) => new ProtectedBool(value);
        public static implicit operator bool(ProtectedBool ProtectedBool) => ProtectedBool.Value;

        public static bool operator ==(ProtectedBool a, ProtectedBool b) => a.Equals(b);

        public static bool operator !=(ProtectedBool a, ProtectedBool b) => !a.Equals(b);

        public static ProtectedBool operator !(ProtectedBool ProtectedBool) => new ProtectedBool(!ProtectedBool.Value);

        public static ProtectedBool operator &(ProtectedBool a, ProtectedBool b) => new ProtectedBool(a.Value & b.Value);

        public static ProtectedBool operator |(ProtectedBool a, ProtectedBool b) => new ProtectedBool(a.Value | b.Value);

        /// <summary>
        /// Compares decoded values, not keys, so two instances holding the same bool under
        /// different keys are equal and hash alike.
        /// </summary>
        public bool Equals(ProtectedBool other) => Value == other.Value;

        public override bool Equals(object obj)
        {
            if (obj == null)
                return false;

            return obj is ProtectedBool && Equals((ProtectedBool) obj);
        }

        public override int GetHashCode() => Value.GetHashCode();

        public override string ToString() => Value.ToString();
    }
}
