using UnityEngine;

/// <summary>
/// A layout's controller: GameManager calls Init when the layout is shown, Process every frame
/// while it is current, and Release before it is hidden.
/// </summary>
public class BaseController : MonoBehaviour
{
	public virtual void Init()
	{
	}

	public virtual void Release()
	{
	}

	public virtual void Process()
	{
	}
}
