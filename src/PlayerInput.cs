/*
 * Forwards jump events from the input manager to the player controller, and ignores them while
 * this component is disabled.
 */
using UnityEngine;

public class PlayerInput : MonoBehaviour
{
	public InputManager inputManager;
	public PlayerController playerController;

	private void Start()
	{
		inputManager.OnInputJump += OnInputJump;
	}

	private void Update()
	{

	}

	protected virtual void OnInputJump( Side side )
	{
		if( !enabled )
			return;
		playerController.jump( side );
	}
}
