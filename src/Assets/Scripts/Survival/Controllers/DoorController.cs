/*
 * Swings a door away from the player while IPlayerDetect reports the player present, and swings it
 * back to its starting rotation otherwise.
 */
using UnityEngine;
using Zenject;

using Construct;
using Construct.Model;

namespace Survival.Controllers
{
	public class DoorController : MonoBehaviour, IPlayerDetect
	{
		[SerializeField] private float _openAngle;
		[SerializeField] private float _step;
		[SerializeField] private float _closeSpeed;
		[Inject] private Building _building;

		private Vector3 _worldForward;
		private Vector3 _worldBack;

		private Quaternion _defaultRotate;

		private Vector3 _localPoint;
		private bool _collide;

		private bool _isPlayerStay;

		Transform _player;

		private void Start()
		{
			_defaultRotate = transform.localRotation;

			// Local probe points on either side of the door, converted to world space once at
			// start; they do not follow later movement.
			var forward = new Vector3(0.5f, -1f, .4f);
			var back = new Vector3(-0.5f, -1f, .4f);

			_worldForward = transform.TransformPoint(forward);
			_worldBack = transform.TransformPoint(back);

		}

		private void OnTriggerEnter( Collider other )
		{

			if ( other.CompareTag( "Player" ) )
			{
				_player = other.transform;
				_localPoint = transform.InverseTransformPoint( _player.position );

				// Opening is allowed only if the building cell on the side opposite the player is
				// empty.
				if ( _localPoint.x < 0 )
                {
					if ( _building.IsEmpty( _worldForward, Air.Center ) ) _collide = true;
                }
                else 
                {
					if ( _building.IsEmpty( _worldBack, Air.Center ) ) _collide = true;
				}
			}
			
		}

		private void OnTriggerExit( Collider other )
		{

			if ( other.CompareTag( "Player" ) ) 
			{ 
				_player		= null;
				_collide	= false; 
			}
		}

		private void Update()
		{
			if ( !_isPlayerStay )
			{
				// Without the player the door returns toward the default at _closeSpeed degrees
				// per second.
				if ( transform.localRotation != _defaultRotate )
					transform.localRotation =	Quaternion.RotateTowards(	transform.localRotation
                                                                      , _defaultRotate
																	  , _closeSpeed * Time.deltaTime );

				return;
			}

			if ( _collide )
			{
				_localPoint = transform.InverseTransformPoint( _player.position );

				// Rotates by _step each frame, not scaled by time, in the direction that depends
				// on the player's side.
				if ( _localPoint.x < 0 )
				{
					// localEulerAngles.y is 0..360, so a negative swing shows as 270..360. With
					// _openAngle 90, the door turns positively from 350 (that is, -10) or 45 and
					// stops at 90.
					if ( transform.localEulerAngles.y < _openAngle || transform.localEulerAngles.y > 270 )
						transform.Rotate( Vector3.up,	_step );
				}
				else
				{
					// This mirrors the other side: with _openAngle 90 it turns negatively from 10
					// or 300 and stops at 270, that is -90.
					if ( transform.localEulerAngles.y > 360 - _openAngle || transform.localEulerAngles.y < 90 )
						transform.Rotate( Vector3.up,	-_step );
				}

			}



		}

		public void PlayerDetect( bool result )
        {
			// Set by the player-detection caller; false makes Update close the door.
			_isPlayerStay = result;
        }
	}
}
