/*
 * Description anchor that moves itself under the first Canvas found on Awake and fires
 * DescriptionClick when Show hands it a name and a description. Calculate and Draw place _target
 * on the top or bottom edge of its rect, depending on which side of this object the point in
 * _centerVect lies. Dispose hides the linked description.
 */
using InteractableDescription.Enums;
using InteractableDescription.Signals;
using UnityEngine;
using Zenject;

namespace InteractableDescription.Views
{
    public class LinkObjectDescription : BaseObjectDescription
    {
        [Inject] private DescriptionClick _onClick;
        private string _name;
        private BaseDescription _description;
        public override ObjectDescriptionType Type => ObjectDescriptionType.Link;
        public override string Name => _name;

        private void Awake()
        {
            // With worldPositionStays false, the local position, rotation and scale values are
            // kept relative to the new parent.
            transform.SetParent(FindObjectOfType<Canvas>().transform, false);
        }

        public void Show(string name, BaseDescription description)
        {
            _name = name;
            _description = description;
            _onClick.Fire(this);
        }

        protected override void Calculate()
        {
            var width = _target.rect.size.x / 2;
            var height = _target.rect.size.y / 2;

            var leftDownRectVect = new Vector2(-width, -height);
            var rightUpRectVect = new Vector2(width, height);

            // Cosine between the rect diagonal and the right axis: a 200×100 target gives half
            // sizes 100 and 50, so _dotUD ≈ 0.894 and _dotUDFull ≈ 1.789.
            _dotUD = Vector3.Dot(rightUpRectVect.normalized, Vector3.right);
            _dotUDFull = _dotUD * 2f;

            _vectMin = new Vector3(leftDownRectVect.x - _gapX, leftDownRectVect.y - _gapY, 0);
            _vectMax = new Vector3(rightUpRectVect.x + _gapX, rightUpRectVect.y + _gapY, 0);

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

            _currentSide = position.y > 0 ? _leftUp : _leftDown;

            // Maps the direction's cosine from [-_dotUD, _dotUD] onto [0, 1] along the edge:
            // straight up gives 0.5, the middle of the edge, while straight right gives about 1.06
            // for the 200×100 case and the clamp below pulls it back.
            var precent = (dotVect + _dotUD) / _dotUDFull;
            _currentPosition = _currentSide + _vector3Left * precent;
            _currentPosition.x = Mathf.Clamp(_currentPosition.x, _vectMin.x + _offsetX, _vectMax.x - _offsetX);

            _target.position = _rectTransform.TransformPoint(_currentPosition);
        }

        public override void Dispose()
        {
            _description.Hide();
        }
    }
}
