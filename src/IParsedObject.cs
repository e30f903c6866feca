/// <summary>
/// Marks an object built from a row of a data file, so the parsers can hand back one list type.
/// </summary>
public interface IParsedObject
{
}
