/// <summary>
/// Three play modes, stored as the ordinal values 0, 1 and 2.
/// </summary>
public enum GameMode
{
	Classic,
	NoStress,
	Challange
}
