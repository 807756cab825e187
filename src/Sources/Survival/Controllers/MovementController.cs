/*
 * Turns player input into character motion on each step. Step runs Move, Footstep and Look against
 * the Movement view, then watches the view's swimming flag to fire the HideBeltBar and Swimming
 * signals and to total swim distance for statistics. Movement input is applied only while the last
 * state received through ScreenStateChange is ScreenState.Menu; a change to any other state zeroes
 * the velocity once. A target set by MoveTo is walked toward until manual input cancels it or the
 * character gets within one unit, at which point MovementFinish fires.
 */
using Survival.Signals;
using Survival.Views;
using UnityEngine;

namespace Survival.Controllers
{
    using System;
    using Acme.Joys;
    using Spreadsheets.Stepables;
    using Statistics.Signals;
    using Survival.Windows;
    using Zenject;

    public class MovementController : IStepable
    {
        private readonly JoysPlayer               _player;
        private readonly Settings                 _settings;
        private readonly Movement                 _view;
        private readonly HideBeltBar              _onHideBeltBar;
        private readonly Swimming                 _onSwimming;
        private readonly ScreenStateChange        _screenState;
        private readonly StatisticsAdd            _statisticsAdd;
        private readonly MovementFinish           _onMovementFinish;
        /// <summary>
        /// Kept between steps: x and z are rewritten from input on each Move, while y keeps
        /// accumulating gravity across frames until grounding or a jump resets it.
        /// </summary>
        private          Vector3                  _velocity      = Vector3.zero;
        private          float                    _nextFootstep;
        /// <summary>
        /// Vector3.zero here means no target, so a target exactly at the origin is treated as none.
        /// </summary>
        private          Vector3                  _target        = Vector3.zero;
        private          bool                     _swimming;
        /// <summary>
        /// Latches after a swim jump so only one jump fires per continuous overlap of the check
        /// sphere; it clears once the sphere stops overlapping.
        /// </summary>
        private          bool                     _jump;
        private          bool                     _isPause;
        private          float                    _swimDistance;
        private          Vector3                  _oldPosition;
        private          ScreenState              _opened;

        public MovementController(Movement view, Settings settings, JoysPlayer player, HideBeltBar onHideBeltBar, Swimming onSwimming,
                                  ScreenStateChange screenState, MovementFinish onMovementFinish, StatisticsAdd statisticsAdd)
        {
            _onHideBeltBar    = onHideBeltBar;
            _onSwimming       = onSwimming;
            _screenState      = screenState;
            _statisticsAdd    = statisticsAdd;
            _view             = view;
            _settings         = settings;
            _player           = player;
            _onMovementFinish = onMovementFinish;

            _screenState.Listen(OnScreenStateChange);
        }

        private void OnScreenStateChange(ScreenState state)
        {
            // Move reads this on every step, and only ScreenState.Menu lets input through.
            _opened = state;

            if (_opened != ScreenState.Menu)
            {
                // Pushing a zero velocity through the view once stops the character, since Move no
                // longer runs until the state returns to Menu.
                _velocity = Vector3.zero;
                _view.Move(ref _velocity);
            }
        }

        /// <summary>
        /// Reported as false unconditionally.
        /// </summary>
        public bool IsPaused => false;

        public void Step()
        {
            Move();
            Footstep();
            Look();
            bool swimming = _view.IsSwimming();

            // Only a change of state fires the signals, so they go out once on entering or leaving
            // water rather than every frame.
            if (_swimming != swimming)
            {
                _swimming = swimming;
                _onHideBeltBar.Fire(swimming);
                _onSwimming.Fire(swimming);
                // Resetting the reference point here keeps distance covered before the transition
                // out of the swim total.
                _oldPosition = _view.transform.position;
            }

            if (_swimming)
            {
                if (_view.transform.position != _oldPosition)
                {
                    _swimDistance += Vector3.Distance(_view.transform.position, _oldPosition);
                    _oldPosition = _view.transform.position;
                }
                // Distance is reported in chunks of at least one unit: at 0.4 per step nothing is
                // sent on the first two steps, then 1.2 is sent on the third.
                if (_swimDistance >= 1f)
                {
                    _statisticsAdd.Fire("player.swimDistance", _swimDistance);
                    _swimDistance = 0f;
                }
            }
        }

        private void Move()
        {
            if (_opened == ScreenState.Menu)
            {
                // On a ladder the walk speed is used even in water.
                float speed = _swimming && !_view.UseLadder
                                  ? _settings.Swiming
                                  : _settings.Walk;

                if (!_view.UseLadder)
                {
                    _velocity.x = _player.Sideways.Value*speed;
                    _velocity.z = _player.Straight.Value*speed;

                    if (_view.Grounded)
                    {
                        // A small constant downward velocity while grounded keeps the controller
                        // pressed to the surface instead of letting gravity build up.
                        _velocity.y = -_settings.AntiBumpFactor;

                        // When swimming and moving, an overlap of the sphere at the view position
                        // with Settings.Layer gives one upward impulse of Settings.Jump.
                        if (_swimming && _velocity.sqrMagnitude > 0)
                        {
                            if (Physics.CheckSphere(_view.Position, _settings.Radius, _settings.Layer))
                            {
                                if (!_jump)
                                {
                                    _velocity.y = _settings.Jump;
                                    _jump       = true;
                                }
                            }
                            else
                            {
                                _jump = false;
                            }
                        }
                    }
                    // Any sideways, forward or yaw input cancels an automatic walk to a target.
                    if (_velocity.x != 0 || _velocity.z != 0 || _player.Yaw.Value != 0)
                        _target = Vector3.zero;
                    // MoveToTarget runs only when there is no horizontal input this step, and it
                    // may set z itself.
                    if (_target != Vector3.zero && _velocity.x == 0 && _velocity.z == 0)
                        MoveToTarget(speed);
                    // Gravity is subtracted per second of frame time: with Gravity 20 and a 0.02 s
                    // frame, y drops by 0.4 on each frame.
                    _velocity.y -= _settings.Gravity*Time.deltaTime;
                }
                else
                {
                    // Near the foot of the ladder (under 0.4 above ground) and pulling back, the
                    // character moves along z with no vertical speed. Otherwise forward input
                    // becomes climbing speed on y. Gravity is not applied on a ladder.
                    if (_view.UseLadder && _view.GroundDistance < 0.4 && _player.Straight.Value < 0)
                    {
                        _velocity.z = _player.Straight.Value*speed;
                        _velocity.y = 0;
                    }
                    else
                    {
                        _velocity.y = _player.Straight.Value*speed;
                        _velocity.z = 0;
                    }
                    _velocity.x = _player.Sideways.Value*speed;
                }

                _view.Move(ref _velocity);
            }
        }

        public void LookAt(Vector3 point, float time)
        {
            // The view turns to face the point over the given time.
            _view.FocusOn(point, time);
        }

        public void MoveTo(Vector3 target)
        {
            // Move picks the target up on a later step, once there is no manual input.
            _target = target;
            LookAt(target, 0.5f);
        }

        private void MoveToTarget(float speed)
        {
            Vector3 position = _view.gameObject.transform.position;
            float   xDelta   = _target.x - position.x;
            float   zDelta   = _target.z - position.z;

            // Only horizontal distance counts: from (0,5,0) to a target at (0.6,0,0.6) the XZ
            // distance is about 0.85, so the walk finishes despite the height gap.
            if (new Vector2(xDelta, zDelta).magnitude < 1)
            {
                _onMovementFinish.Fire();
                _target = Vector3.zero;
                return;
            }

            // Only z is set; x keeps the zero sideways input already written in Move.
            _velocity.z = speed;
        }

        private void Footstep()
        {
            // Uses real time since startup, so footstep spacing ignores time scale. A sound plays
            // only when grounded, once the scheduled time has passed, and only if the view reports
            // a nonzero velocity.
            if (_view.Grounded && Time.realtimeSinceStartup - _nextFootstep > 0)
            {
                if (_view.Velocity.sqrMagnitude > 0)
                {
                    var    clip     = _swimming ? _settings.GetSwimming() : _settings.GetGround();
                    var    interval = _swimming ? _settings.Splash : _settings.Footstep;
                    // The interval comes from Splash or Footstep depending on swimming; both
                    // default to 0.6.
                    _nextFootstep = Time.realtimeSinceStartup + interval;
                    _view.Play(clip);
                }
            }
        }

        private void Look()
        {
            // Input is scaled by the per-axis factor and by the player's sensitivity; the clamp is
            // passed to the view along with the angle.
            _view.Yaw(_player.Yaw.Value*_settings.Yaw*_player.Sensitivity, _settings.YawClamp);
            _view.Pitch(_player.Pitch.Value*_settings.Pitch*_player.Sensitivity, _settings.PitchClamp);
        }

        [Serializable]
        public class Settings
        {
            public LayerMask   Layer;

            [Header("Moving")]
            public float       AntiBumpFactor = 0.75f;
            public float       Walk           = 2.0f;
            public float       Swiming        = 1.0f;
            public float       Jump           = 7.0f;
            public float       Gravity        = 20.0f;
            public float       Radius         = 0.5f;

            [SerializeField]
            private AudioClip[]  _water;
            [SerializeField]
            private AudioClip[]  _raft;

            [Header("Footsteps")]
            public float Footstep = 0.6f;
            public float Splash   = 0.6f;

            [Header("Looking")]
            public float       Yaw        = 6.0f;
            public float       Pitch      = 3.0f;
            public float       YawClamp   = 360;
            public float       PitchClamp = 90.0f;
           
            /// <summary>
            /// The int overload of Random.Range excludes its upper bound, so every drawn index is
            /// valid. An empty array still yields index 0, which is out of range and throws.
            /// </summary>
            public AudioClip GetGround() => _raft[UnityEngine.Random.Range(0, _raft.Length)];
            public AudioClip GetSwimming() => _water[UnityEngine.Random.Range(0, _water.Length)];
        }
    }
}
