#region Header
/**
 * ImporterFunc.cs
 *   Convience delegate declaration for an Importer function from
 *   some type to another (JsonType -> ValueType).
 **/
#endregion

using System;

/// <summary>
/// Generic form of the importer delegate, converting a JSON-side value of type TJson into a TValue.
/// </summary>
public delegate TValue ImporterFunc<TJson, TValue> (TJson input);
