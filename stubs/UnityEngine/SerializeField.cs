// Stand-in for Unity's engine assembly (UnityEngine), which is not on these machines: only the
// SerializeField attribute that the protected structs put on their key fields.
using System;

namespace UnityEngine
{
    /// <summary>
    /// Marks a private field for Unity's serializer to save. Outside Unity it only marks.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }
}
