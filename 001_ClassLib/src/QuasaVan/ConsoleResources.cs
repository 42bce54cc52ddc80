/// <summary>
/// A plain pair of strings: a name and its value.
/// </summary>
internal struct ResourcePair
{
   public string Name, Value;
}
