/*
 * Untyped delegate converting one object into another, returned as object.
 */
#region Imports


#endregion


internal delegate object ImporterFunc(object input);
