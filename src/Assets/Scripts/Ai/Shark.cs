/*
 * Drives a shark that circles SharkWaypoints, bites the player while the player is below y 0, and
 * at scheduled times swims to a nearby construction and removes it unless ApplyDamage ends the
 * raid first. Step is called from outside each frame (SharkManager forwards it). It runs Move and
 * Turn toward _target first, then picks a mode that only retargets, so movement always uses the
 * target chosen on the previous call. _delay holds the time the next raid starts, and pausing
 * carries the remaining seconds in _timerStoped. A new player gets no timed raid until the
 * _eventName statistic fires.
 */
using Survival.Signals;
using Construct.Intereface;
using Construct.Model;
using Markers.Models;
using Markers.Signals;
using Other;
using Setting.Models;
using Spreadsheets.Stepables;
using Statistics.Models;
using Statistics.Signals;
using Statistics;
using Survival.Components;

using Survival.Views;
using UnityEngine;
using Zenject;
using System.Linq;



namespace Survival.Ai
{
	public class Shark : MonoBehaviour
	{
		[SerializeField] private SharkWaypoints _area;
		/// <summary>
		/// Index into _area; NextPoint advances it with wrap-around and RandomPoint sets it at
		/// start.
		/// </summary>
		[SerializeField] private int             _currentWaypoint;

		/// <summary>
		/// Overwritten at runtime by ForceMove (3) and SlowMove (1), so the serialized value only
		/// matters until the first of those calls.
		/// </summary>
		[SerializeField] private float           _speedMax       = 3f;
		/// <summary>
		/// Acceleration per second is _moveSpeed * _forceSpeed; with the defaults that is 0.013, so
		/// going from 0 to 1 takes about 77 s.
		/// </summary>
		[SerializeField] private float           _moveSpeed      = .01f;
		/// <summary>
		/// Deceleration per second inside the stop distance; with 0.1, a speed of 3 drops to 0 in
		/// 30 s.
		/// </summary>
		[SerializeField] private float           _stopSpeed      = .1f;
		[SerializeField] private float           _forceSpeed     = 1.3f;
		[SerializeField] private float           _turnSpeed      = 6f;
		[SerializeField] private float           _firstEventTime = 420f;

		private CharacterController _character;

		private Vector3 _target;

		[Inject] private Movement _player;

		/// <summary>
		/// Damage amount sent with each bite.
		/// </summary>
		[SerializeField] private int _rate;

		[SerializeField] private Vector3 _offsetPosition;
		[SerializeField] private Vector3 _offsetRotation;

		/// <summary>
		/// _action is true once the shark has stopped at its construction and the destroy countdown
		/// runs; _event is true from the scheduled raid time until EndEvent.
		/// </summary>
		private bool  _action;
		private bool  _event;
		/// <summary>
		/// Seconds between raids, added to Time.time to schedule _delay.
		/// </summary>
		[SerializeField] private float _eventTime;
		/// <summary>
		/// Time.time at which the next raid starts; 0 makes a raid due on the next Step.
		/// </summary>
		private float _delay;

		private float _actualSpeed;

		/// <summary>
		/// Layers searched for constructions in Event.
		/// </summary>
		[SerializeField] private LayerMask _layer;

		[Inject] private Damage             _damage;
		[Inject] private DamageWithPosition _damageWithPosition;

		[Inject] private Pause _onPause;
		private          bool  _isPause;
		public           bool IsPaused => _isPause;

		[Inject] private StatisticsManager _statistics;

		[Inject] private StatisticEvent  _statisticEvent;
		private const    string          _eventName = "craft.item.WoodenSpear";

		[Inject] private StatisticsInc  _onStatisticsInc;
		[Inject] private Builder _builder;

		/// <summary>
		/// Construction targeted by the current raid; null while searching or after the raid ends.
		/// </summary>
		private ConstructionInstance _currentElement;

		[Inject] private ListenMarker   _listenMarker;
		[Inject] private UnlistenMarker _unlistenMarker;

		[Inject] private GameSettings _settings;
		[SerializeField] private AudioSource _audioSource;
		[SerializeField] private AudioClip   _soundEnter;
		[SerializeField] private AudioClip   _soundDestroy;

		/// <summary>
		/// Map marker shown during a raid; Step keeps its position in sync with the shark.
		/// </summary>
		private Marker  _sharkMarker;
		private Vector3 _moveDirection;

		/// <summary>
		/// Time of the last bite; bites are at least 2 s apart.
		/// </summary>
		private float _huntTime;
		private float _nextTime;

		/// <summary>
		/// Earliest time of the next vibration during a raid; _vibrateDelay spaces them 4 s apart.
		/// </summary>
		private float _vibrateTime;
		private float _vibrateDelay = 4f;

		private          void  Start()
		{
			_character = GetComponent<CharacterController>();

			RandomPoint();

			_actualSpeed = _speedMax;

			// Freezes the raid countdown. On pause the remaining seconds go to _timerStoped, and
			// on resume _delay is rebuilt from them. Example: with _delay 500, pausing at 450
			// saves 50, and resuming at 600 gives 650.
			_onPause.Listen(isPause =>
            {
                _isPause = isPause;
                if (_isPause)
                {
                    _audioSource.Pause();
                    _timerStoped = _delay - Time.time;
                }
                else
                {
                    _audioSource.UnPause();
                    _delay = Time.time + _timerStoped;
                }

            });

            var statisticEntry = _statistics.GetLocalEntry( _eventName );

            // A missing entry counts as an existing player. An entry with Total 0 or less marks a
            // new player, who gets no timed raid until the statistic fires.
            if ( statisticEntry == null || statisticEntry.Total > 0 )
            {
                _isNewPlayer = false;
                _delay       = Time.time + _eventTime;
            }
            else
            {
                SetNewPlayer();
            }

		}

		/// <summary>
		/// Seconds the shark stays at a construction before removing it; _destroyTimer counts this
		/// down.
		/// </summary>
		[SerializeField] private float _destroyTime;
		private float _destroyTimer;

		/// <summary>
		/// While _isNewPlayer is true, Step never sets _event from the timer.
		/// </summary>
		public void SetNewPlayer()
		{
			_statistics.Listen( _eventName );
            _statisticEvent.Listen( OnEvent );
            _isNewPlayer = true;
		}

		/// <summary>
		/// Clears the new-player flag and puts _eventTime into _timerStoped, which a later resume
		/// turns into _delay.
		/// </summary>
		public void StartEvent()
        {
            _isNewPlayer = false;
            _timerStoped = _eventTime;
        }

		private void OnEvent( string key, StatisticEntry entry )
		{
			// Reacts only to the _eventName key, then unlistens so this runs once.
			if ( key == _eventName )
			{
				StartEvent();
				_statistics.Unlisten( _eventName );
			}
		}

		public void Step()
		{
			Move();
			Turn();
            if (_sharkMarker != null)
            {
                _sharkMarker.Position = transform.position;
            }

            if (!_isNewPlayer) 
            {
                // A raid starts only after _delay has passed and the player is not new; _event
                // then stays true until EndEvent clears it.
                if (Time.time > _delay) _event = true;
            }

            if (!_event)
            {
                // Each call retargets the player while they are below the surface and the
                // waypoints otherwise.
                if (_player.transform.position.y < 0) Hunt();
                else Patrol();
            }
            else
            {
                if (!_action)
                {
                    // Event keeps searching or approaching until the shark halts at its
                    // construction, which sets _action.
                    Event();
                }
                if (_action)
                {
                    // The countdown only runs once _action is set; reaching 0 removes the
                    // construction in EndEvent.
                    if (_destroyTimer <= 0) EndEvent();
                    else
                    {
                        if (_vibrateTime < Time.time)
                        {
                            _settings.HandleVibration();
                            _vibrateTime = Time.time + _vibrateDelay;
                        }
                        _destroyTimer -= Time.deltaTime; 
                    } 
                } 
            }
		}

		/// <summary>
		/// Compared against the squared distance in Move, so a stop distance of 1 means 1 unit and
		/// 5 means about 2.24 units.
		/// </summary>
		private float _stopDistance;

		private void Hunt()
		{
			ForceMove();

			Target( _player.transform.position, 1f );

			// A bite needs the shark fully stopped within 1 unit of the player and more than 2 s
			// since the last bite; both damage signals carry the same rate.
			if ( _actualSpeed == 0 && _moveDirection.sqrMagnitude < 1f && Time.time - _huntTime > 2f )
			{
				_huntTime = Time.time;

				_damage.Fire( "Shark", _rate );
				_damageWithPosition.Fire( "Shark", _rate, transform.position );
			}
		}

		private void Patrol()
        {
            // Any raid marker is removed when patrolling resumes.
            DestroyMarker();
			SlowMove();
			// The squared distance of 10 switches waypoints within about 3.16 units.
			if ( _moveDirection.sqrMagnitude <= 10f ) NextPoint();
		}

		public void ApplyDamage()
		{
			// Clearing the element before EndEvent keeps the construction and counts only the
			// kill; the next raid is still rescheduled.
			_currentElement = null;
			_onStatisticsInc.Fire("player.sharkKills");
			EndEvent();
		}

		public void OnEvent()
		{
            // Starts a raid at once: _delay 0 makes Step set _event, and _destroyTimer is
            // preloaded.
            _destroyTimer = _destroyTime;
            _delay        = 0;
            _isNewPlayer  = false;
            Event();
        }

		private void Event()
		{
			if ( _currentElement == null )
			{
                // Searches a 200-unit sphere on _layer and keeps only colliders whose y is exactly
                // 0, then takes the nearest.
                var items = Physics.OverlapSphere( transform.position, 200, _layer );

                if ( items.Length > 0 )
				{
                    var finded = items.ToList().FindAll( f => f.transform.position.y == 0 );
                    var foundItems = finded.OrderBy( f => Vector3.Distance( f.transform.position, transform.position ) );
					var nearst     = foundItems.FirstOrDefault();

					if ( nearst != null )
					{
						// If that collider has no ConstructionInstance, _currentElement stays null
						// and the search repeats on the next Step.
						_currentElement = nearst.GetComponent<ConstructionInstance>();

						Target( nearst.transform.position, 5f );
						ForceMove();
					}
				}
            }
            else
            {
                // The destroy phase begins only when Move has brought the speed to 0, meaning the
                // shark has decelerated fully inside the 5 stop distance.
                if (!_action && _actualSpeed == 0) EventStart();
            }
		}

		private void EventStart()
        {
            _action = true;

            _audioSource.clip = _soundEnter;
            _audioSource.loop = true;
            _audioSource.Play();

            SetMarker();
            _destroyTimer = _destroyTime;
		}

		private void EndEvent()
        {
            // Looping is turned off so the enter clip ends after its current pass, while the
            // destroy sound plays over it.
            _audioSource.loop = false;
            _audioSource.PlayOneShot(_soundDestroy);


			if ( _currentElement != null )
			{
				_builder.RemoveObject( _currentElement.Uid );
                _currentElement = null;
                _onStatisticsInc.Fire("shark.destroyBuild");
            }
            // Schedules the next raid _eventTime seconds from now and returns to patrol.
            _delay = Time.time + _eventTime;
            _event = false;
            _action = false;
			
			NextPoint();
            SlowMove();
		}

		private void SetMarker()
        {
            // Only one marker exists at a time; repeated calls keep the existing one.
            if ( _sharkMarker == null )
            {
                _sharkMarker = new Marker("shark", "fin_quest", transform.position, 0.1f, false, true, null);
                _listenMarker.Fire(_sharkMarker);
            }
            
        }

        private void DestroyMarker()
        {
            if (_sharkMarker != null)
            {
                _unlistenMarker.Fire(_sharkMarker);
                _sharkMarker = null;
            }
        }

		private void Target( Vector3 target, float stopDistance )
		{
			// Flattening to y 0 makes distances horizontal even when the target is a submerged
			// player.
			target.y = 0;
			_target = target;
			
			_stopDistance = stopDistance;
		}

		private void Move()
		{
			_moveDirection = _target - transform.position;

			// The speed slows inside the stop distance and rises outside it, clamped to
			// 0.._speedMax, and it reaches 0 only through this deceleration.
			if ( _moveDirection.sqrMagnitude <= _stopDistance )
			{
				_actualSpeed -= _stopSpeed * Time.deltaTime;
				_actualSpeed =  Mathf.Clamp( _actualSpeed, 0, _speedMax );
			}
			else
			{
				_actualSpeed += _moveSpeed * _forceSpeed * Time.deltaTime;
				_actualSpeed =  Mathf.Clamp( _actualSpeed, 0, _speedMax );
			}

			var direction = _moveDirection.normalized;
			// The vertical part is dropped after normalizing, so the shark moves only
			// horizontally.
			direction.y = 0;
			
			_character.Move( direction * _actualSpeed * Time.deltaTime );
		}

	
		
		/// <summary>
		/// Lowering the cap to 1 clamps _actualSpeed on the next Move.
		/// </summary>
		private void ForceMove() => _speedMax = 3f;
		private void SlowMove() => _speedMax = 1f;

		private void Turn()
        {
            var rotation = Quaternion.LookRotation( _target - transform.position );
			// Each frame the shark turns by a fraction of Time.deltaTime * _turnSpeed toward the
			// target, for example 0.1 at 60 fps with 6.
			transform.rotation = Quaternion.Slerp( transform.rotation, rotation, Time.deltaTime * _turnSpeed );
		}
		public int CurrentWaypoint
		{
			get => _currentWaypoint;
			set => _currentWaypoint = value;
		}

		private void NextPoint()
		{
			// Wraps around: with 4 waypoints, index 3 goes to 0.
			_currentWaypoint = ( _currentWaypoint + 1 ) % _area.Length;
			Target( _area.GetPoint( _currentWaypoint ), 1f );
		}

		private void RandomPoint()
		{
			// Random.Range with ints excludes the upper bound, giving 0..Length-1, and the shark
			// is placed directly on that waypoint.
			_currentWaypoint = Random.Range( 0, _area.Length ) % _area.Length;
			Target( _area.GetPoint( _currentWaypoint ), 1f );
			transform.position = _target;
		}

		private void OnDrawGizmos()
		{
			Gizmos.DrawSphere( _target, 0.5f );
		}

		private float _timerStoped;
        private bool _isNewPlayer;
    }
}
