/// <summary>
/// A component of a pooled object that ObjectPoolManager resets when the object is returned, so the next
/// borrower gets it in its starting state.
/// </summary>
public interface IObjectPoolResetableObject
{
	void Reset();
}
