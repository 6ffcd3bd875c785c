/// <summary>
/// A panel that drGUIs draws over the dimmed screen.
/// </summary>
public interface IdrGUI
{
	void OnGUI();
}
