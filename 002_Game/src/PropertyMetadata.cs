/*
 * Pairs a reflected member with its type and a field-or-property flag.
 */
#region Imports

using System;
using System.Reflection;

#endregion

internal struct PropertyMetadata {
    public MemberInfo Info;
    public bool       IsField;
    public Type       Type;
}
