/*
 * Parameterless delegate returning an IJsonWrapper, the LitJson wrapper interface.
 */
using LitJson;

public delegate IJsonWrapper WrapperFactory ();
