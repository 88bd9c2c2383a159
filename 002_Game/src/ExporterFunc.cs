/*
 * Delegate shapes for callbacks that write an object to a LitJson JsonWriter, in an untyped and a
 * generic form.
 */
using LitJson;

#region Delegates
internal delegate void ExporterFunc(object obj, JsonWriter writer);
public delegate void ExporterFunc<T>(T obj, JsonWriter writer);
#endregion
