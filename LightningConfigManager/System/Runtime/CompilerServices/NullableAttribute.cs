#pragma warning disable CS0436 // The type 'NullableAttribute' in '' conflicts with the imported type 'NullableAttribute' in ''. Using the type defined in ''.

namespace System.Runtime.CompilerServices
{
    /// <summary>
    /// Indicates that the attributed item (field, parameter, property, delegate) expects instances of the type it is
    /// attached to (and possibly type arguments or array elements) to be or to not be null. This corresponds to the 'is null'
    /// and 'is not null' states for flow state.
    /// </summary>
    /// <remarks>
    /// This is an attribute used when the language feature Null Tracking analysis is enabled.
    /// </remarks>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Event | AttributeTargets.Parameter | AttributeTargets.ReturnValue | AttributeTargets.GenericParameter, AllowMultiple = false, Inherited = false)]
    internal sealed class NullableAttribute : Attribute
    {
        // This attribute is used to represent the nullability of
        // reference types in method signatures.
        // Non-reference types are not annotated and a NullableAttribute is not generated.
        // From a numerical (bits set) point of view, currently the only
        // values used are 1 and 2, which implies 'ref readonly' fields/parameters
        // are not encoded correctly. However, since the attribute (and related attributes)
        // are never persisted, we can update them in the future if need be.
        public readonly byte[] NullableFlags = new byte[] { };

        /// <summary>
        /// Single-flag form, which applies one state to the whole type: 0 oblivious, 1 not null, 2
        /// may be null.
        /// </summary>
        public NullableAttribute(byte value)
        {
            NullableFlags = new byte[] { value };
        }

        /// <summary>
        /// Per-position form: one byte for each type and each nested type argument or element, in
        /// the order they appear in the signature.
        /// </summary>
        public NullableAttribute(byte[] values)
        {
            NullableFlags = values;
        }
    }
}
#pragma warning restore CS0436 // The type 'NullableAttribute' in '' conflicts with the imported type 'NullableAttribute' in ''. Using the type defined in ''.
