/// <summary>
/// Ordered movement states from idle through running, plus jumping, numbered zero to four.
/// </summary>
public enum CharacterState
{
	Idle = 0,
	Walking = 1,
	Trotting = 2,
	Running = 3,
	Jumping = 4
}
