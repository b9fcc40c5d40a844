using UnityEngine;

/// <summary>
/// Base of the components that run one server action through API_Access.
/// </summary>
public class API_ActionBase : MonoBehaviour
{
	/// <summary>
	/// Shows the busy indicator. Nested calls need as many endIndicator calls.
	/// </summary>
	protected void startIndicator()
	{
		Utility.startIndicator();
	}

	protected void endIndicator()
	{
		Utility.endIndicator();
	}
}
