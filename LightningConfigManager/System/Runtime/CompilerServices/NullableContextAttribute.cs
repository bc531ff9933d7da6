#pragma warning disable CS0436 // The type 'NullableContextAttribute' in '' conflicts with the imported type 'NullableContextAttribute' in ''. Using the type defined in ''.
namespace System.Runtime.CompilerServices
{
    /// <summary>
    /// Specifies the default nullability context for all langauge constructs in the module.
    /// </summary>
    /// <remarks>
    /// This is an attribute used when the language feature Null Tracking analysis is enabled.
    /// </remarks>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Method | AttributeTargets.Interface | AttributeTargets.Delegate, AllowMultiple = false, Inherited = false)]
    internal sealed class NullableContextAttribute : Attribute
    {
        // This attribute is used to specify the default nullability
        // for all reference types declared in the class and its members.
        // It could be used anywhere a type specification is found. When
        // encountering a type specification, the flag selected is the one
        // found in the closest encapsulation (i.e. the member, else the containing class).
        // In the case it is not found in the containing class, the assembly should be checked
        // and lastly the module.
        // From a numerical (bits set) point of view, currently the only
        // values used are 1 and 2, which implies 'ref readonly' fields/parameters
        // are not encoded correctly. However, since the attribute (and related attributes)
        // are never persisted, we can update them in the future if need be.
        public readonly byte Flag = 0;

        /// <summary>
        /// Sets the default nullability (0 oblivious, 1 not null, 2 may be null) for members that
        /// carry no NullableAttribute of their own.
        /// </summary>
        public NullableContextAttribute(byte value)
        {
            Flag = value;
        }
    }
}
#pragma warning restore CS0436 // The type 'NullableContextAttribute' in '' conflicts with the imported type 'NullableContextAttribute' in ''. Using the type defined in ''.
