/*
 * Tells the player's Movement when it enters or leaves this ladder's trigger.
 */
using UnityEngine;

using Survival.Views;

namespace Survival.Controllers
{

	public class LadderController : MonoBehaviour
	{
		Movement _player;

		private void OnTriggerEnter( Collider other )
		{
			if ( other.tag == "Player" )
			{
				_player = other.GetComponent<Movement>();
				_player.EnterLadder( this.gameObject );
			}
		}

		private void OnTriggerExit( Collider other )
		{
			if ( other.tag == "Player" )
			{
				_player = other.GetComponent<Movement>();
				_player.ExitLadder( this.gameObject );
			}
		}

		private void OnDestroy()
		{
			// The Unity null check skips a destroyed player; otherwise a ladder removed while in
			// use still releases the player.
			if ( _player )
			{ 
				_player.ExitLadder( this.gameObject );
			}
		}
	}
}
