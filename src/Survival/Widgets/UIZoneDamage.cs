/*
 * Shows a damage indicator on the side of the screen that faces the damage source. Act flattens
 * the player's forward vector and the direction to the hit point onto the ground plane. It then
 * picks the front, side or back indicator by the angle between them.
 */
using Survival.Views;
using UnityEngine;
using Zenject;

namespace Survival.Widgets
{
    public class UIZoneDamage : MonoBehaviour
    {
        [Inject] private Movement _player;
        
        [SerializeField] private UIAlphaDecaying _zoneFront;

        [SerializeField] private UIAlphaDecaying _zoneBack;

        [SerializeField] private UIAlphaDecaying _zoneRight;

        [SerializeField] private UIAlphaDecaying _zoneLeft;
        
        private float _angle;

        private Vector3 _forward;

        private Vector3 _direction;

        public void Act(float amount, Vector3 damage)
        {
            _forward = new Vector3(_player.transform.forward.x, 0f, _player.transform.forward.z);

            _direction = (damage - _player.transform.position).normalized;
            _direction.Set(_direction.x, 0f, _direction.z);
            
            // Up to 45 degrees counts as front, up to 135 as a side, and anything more as back. A
            // source straight above flattens to a zero vector, for which Vector3.Angle returns 0,
            // so it shows as front.
            _angle = Vector3.Angle(_forward, _direction);

            if (_angle <= 45f)
            {
                _zoneFront.Act(amount);
                return;
            }

            if (_angle <= 135f)
            {
                if (LeftOrRight(_direction, _forward) > 0f)
                {
                    _zoneRight.Act(amount);
                }
                else
                {
                    _zoneLeft.Act(amount);
                }

                return;
            }

            _zoneBack.Act(amount);
        }

        /// <summary>
        /// This is the y component of Cross(b, a), and a positive result means a lies to the right
        /// of b. Example: forward (0,0,1) and direction (1,0,0) give 1*1 - 0*0 = 1, so the right
        /// indicator is used.
        /// </summary>
        private static float LeftOrRight(Vector3 a, Vector3 b)
        {
            return a.x*b.z - a.z*b.x;
        }
    }
}
