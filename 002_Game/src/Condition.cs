/// <summary>
/// Five cases for where a position sits: in an array, in an object, not a property, a property, or
/// a value.
/// </summary>
internal enum Condition
{
	InArray,
	InObject,
	NotAProperty,
	Property,
	Value
}
