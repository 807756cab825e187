/*
 * Clickable description anchor whose name comes from serialization or SetName; a pointer press
 * fires DescriptionClick with this object. Calculate measures the _target rect plus gaps, and Draw
 * slides _target along its top or bottom edge toward the point in _centerVect before converting
 * that local point through _rectTransform into a world position.
 */
using InteractableDescription.Enums;
using InteractableDescription.Signals;
using UnityEngine;
using UnityEngine.EventSystems;
using Zenject;

namespace InteractableDescription.Views
{
    public class ObjectDescription : BaseObjectDescription, IPointerDownHandler
    {
        [SerializeField] private string _name;
        public override ObjectDescriptionType Type => ObjectDescriptionType.Standart;
        public override string Name => _name;

        [Inject] private DescriptionClick _onClick;

        public void SetName(string name)
        {
            _name = name;
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            _onClick.Fire(this);
        }

        protected override void Calculate()
        {
            var width = _target.rect.size.x / 2;
            var height = _target.rect.size.y / 2;

            var leftDownRectVect = new Vector2(-width, -height);
            var rightUpRectVect = new Vector2(width, height);

            // Cosine between the rect diagonal and the right axis; for a 200×100 target it is
            // about 0.894.
            _dotUD = Vector3.Dot(rightUpRectVect.normalized, Vector3.right);
            _dotUDFull = _dotUD * 2f;

            _vectMin = new Vector3(leftDownRectVect.x - _gapX, leftDownRectVect.y - _gapY, 0);
            _vectMax = new Vector3(rightUpRectVect.x + _gapX, rightUpRectVect.y + _gapY, 0);

            // The full edge length, 2 × (half width + _gapX), added to the left corner as a
            // fraction in Draw.
            _vector3Left = new Vector3(_vectMax.x * 2f, 0);

            _leftUp = new Vector3(leftDownRectVect.x - _gapX, rightUpRectVect.y + _gapY);
            _leftDown = new Vector3(leftDownRectVect.x - _gapX, leftDownRectVect.y - _gapY);

            Draw();
            _onScaled();
        }

        protected override void Draw()
        {
            var position = _centerVect - transform.position;
            var dotVect = Vector3.Dot(position.normalized, Vector3.right);

            // The top edge when _centerVect lies above this object, the bottom edge otherwise.
            _currentSide = position.y > 0 ? _leftUp : _leftDown;

            // A vertical direction gives 0.5, the middle of the edge (x = 0); cosines beyond
            // ±_dotUD overshoot the corners.
            var precent = (dotVect + _dotUD) / _dotUDFull;
            _currentPosition = _currentSide + _vector3Left * precent;
            // Keeps the point _offsetX inside each end of the widened edge.
            _currentPosition.x = Mathf.Clamp(_currentPosition.x, _vectMin.x + _offsetX, _vectMax.x - _offsetX);

            _target.position = _rectTransform.TransformPoint(_currentPosition);
        }
    }
}
