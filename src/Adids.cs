/// <summary>
/// The game's store identifiers.
/// </summary>
public class Adids
{
	public const string PACKAGE_NAME = "com.example.robotfamily";
}
