/// <summary>
/// Data the platform defines for a game: achievements and items.
/// </summary>
public interface IdrData
{
	int id { get; }
	string name { get; }
	string description { get; }
}
