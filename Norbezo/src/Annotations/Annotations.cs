using System;
using System.Diagnostics.CodeAnalysis;

namespace Norbezo.Annotations
{
    /// <summary>
    /// Conditions that a marked parameter is asserted to satisfy
    /// </summary>
    [SuppressMessage("ReSharper", "UnusedMember.Global")]
    public enum AssertionConditionType
    {
        /// <summary>
        /// Indicates that the marked parameter should be evaluated to true.
        /// </summary>
        IS_TRUE,
        /// <summary>
        /// Indicates that the marked parameter should be evaluated to false
        /// </summary>
        IS_FALSE,
        /// <summary>
        /// Indicates that the marked parameter should be evaluated to null value
        /// </summary>
        IS_NULL,
        /// <summary>
        /// Indicates that the marked parameter should be evaluated to not null value
        /// </summary>
        IS_NOT_NULL
    }

    /// <summary>
    /// Indicates how method invocation affects content of the collection
    /// </summary>
    [Flags]
    public enum CollectionAccessType
    {
        /// <summary>Method does not use or modify content of the collection</summary>
        None = 0,
        /// <summary>Method only reads content of the collection but does not modify it</summary>
        Read = 1,
        /// <summary>Method can change content of the collection but does not add new elements</summary>
        ModifyExistingContent = 2,
        /// <summary>Method can add new elements to the collection</summary>
        UpdatedContent = ModifyExistingContent | 4
    }

    /// <summary>
    /// Kinds of implicit use. Values are powers of two, so they combine.
    /// </summary>
    [SuppressMessage("ReSharper", "UnusedMember.Global")]
    [Flags]
    public enum ImplicitUseKindFlags
    {
        /// <summary>
        /// Declared before the members it uses, which C# allows: 1 | 2 | 4 = 7.
        /// </summary>
        Default = Access | Assign | InstantiatedWithFixedConstructorSignature,
        /// <summary>Class/Method/field/property/event accessed... somehow</summary>
        Access = 1,
        /// <summary>Field/property assigned somewhere</summary>
        Assign = 2,
        /// <summary>Class instantiated with fixed (well-known) constructor signature somewhere</summary>
        InstantiatedWithFixedConstructorSignature = 4,
        /// <summary>Class instantiated somehow</summary>
        InstantiatedNoFixedConstructorSignature = 8,
    }

    /// <summary>
    /// Which parts of a marked entity count as implicitly used.
    /// </summary>
    [SuppressMessage("ReSharper", "UnusedMember.Global")]
    [Flags]
    public enum ImplicitUseTargetFlags
    {
        /// <summary>
        /// Equals Itself, value 1.
        /// </summary>
        Default = Itself,
        /// <summary>
        /// Only the marked entity, not its members.
        /// </summary>
        Itself = 1,
        /// <summary>Members of entity marked with attribute</summary>
        Members = 2,
        /// <summary>Entity marked with attribute and all its members</summary>
        WithMembers = Itself | Members
    }

}
