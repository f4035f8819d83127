/// <summary>
/// Implemented by what PauseManager pauses: Pause when the app leaves, Resume with the seconds away.
/// </summary>
public interface IPauseable
{
	void Pause();

	void Resume(float pauseDuration);
}
