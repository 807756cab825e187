/*
 * Quest anchor whose pointer press toggles visibility through the base class's Show and Dispose.
 * Unlike the other anchors it places _target on the left or right edge of its rect: the right edge
 * when the point in _centerVect lies to the right of this object, else the left, sliding
 * vertically with the angle of the direction.
 */
using InteractableDescription.Enums;
using InteractableDescription.Signals;
using UnityEngine;
using UnityEngine.EventSystems;
using Zenject;

namespace InteractableDescription.Views
{
    public class QuestObjectDescription : BaseObjectDescription, IPointerDownHandler
    {
        [Inject] private DescriptionClick _onClick;
        public override ObjectDescriptionType Type => ObjectDescriptionType.Quest;
        private string _name;
        public override string Name => _name;
        
        public void SetName(string name)
        {
            _name = name;
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            // IsVisible chooses the branch, so repeated presses alternate between Show and
            // Dispose.
            if (!IsVisible)
            {
                Show();
            }
            else
            {
                Dispose();
            }
        }

        protected override void Calculate()
        {
            var width = _target.rect.size.x / 2;
            var height = _target.rect.size.y / 2;

            var leftDownRectVect = new Vector2(-width, -height);
            var rightUpRectVect = new Vector2(width, height);

            // Cosine between the diagonal and the up axis: for a 200×100 target, with half sizes
            // 100 and 50, _dotRL ≈ 0.447 and _dotRLFull ≈ 0.894.
            _dotRL = Vector3.Dot(rightUpRectVect.normalized, Vector3.up);
            _dotUD = Vector3.Dot(rightUpRectVect.normalized, Vector3.right);

            _dotRLFull = _dotRL * 2f;
            _dotUDFull = _dotUD * 2f;

            _vectMin = new Vector3(leftDownRectVect.x - _gapX, leftDownRectVect.y - _gapY, 0);
            _vectMax = new Vector3(rightUpRectVect.x + _gapX, rightUpRectVect.y + _gapY, 0);

            // The full height of the widened rect, 2 × (half height + _gapY), added to a bottom
            // corner as a fraction in Draw.
            _vector3Up = new Vector3(0, _vectMax.y * 2f);
            _vector3Left = new Vector3(_vectMax.x * 2f, 0);

            _rightDown = new Vector3(rightUpRectVect.x + _gapX, leftDownRectVect.y - _gapY);
            _leftUp = new Vector3(leftDownRectVect.x - _gapX, rightUpRectVect.y + _gapY);
            _leftDown = new Vector3(leftDownRectVect.x - _gapX, leftDownRectVect.y - _gapY);

            Draw();
            _onScaled();
        }

        protected override void Draw()
        {
            var position = _centerVect - transform.position;
            var dotVect = Vector3.Dot(position.normalized, Vector3.up);

            _currentSide = position.x > 0 ? _rightDown : _leftDown;

            // A horizontal direction gives 0.5, which puts y at 0, the middle of the edge;
            // straight up gives about 1.62 in the 200×100 case, and the clamp keeps y _offsetY
            // inside the top.
            var precent = (dotVect + _dotRL) / _dotRLFull;
            _currentPosition = _currentSide + _vector3Up * precent;
            _currentPosition.y = Mathf.Clamp(_currentPosition.y, _vectMin.y + _offsetY, _vectMax.y - _offsetY);

            _target.position = _rectTransform.TransformPoint(_currentPosition);
        }
    }
}
