
/// <summary>
/// Marks a level component whose setup the level error checks look at. TCamera carries it; it
/// asks for no members.
/// </summary>
public interface IErrorCheckComponent
{
}
