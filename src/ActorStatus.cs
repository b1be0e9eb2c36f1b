/// <summary>
/// An actor's state, set by say's task, walking steps and setIdle.
/// </summary>
public enum ActorStatus
{
	Idle,
	Walking,
	Talking
}
