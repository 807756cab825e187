/*
 * Decides whether a construction can be placed at the aimed point and shows a right or wrong
 * preview. Show snaps the hit to the build grid relative to the BuildZero transform. It checks
 * support, basement, distance and free space, then caches the position, rotation and verdict.
 * Accept builds from that cached state, so it must follow a Show.
 */
using Acme.Helpers;
using Construct;

using Construct.Model;
using Survival.Controllers;
using Survival.Widgets;
using UnityEngine;
using Zenject;

namespace Survival.Windows
{
    public class BuilderPreviewManager
    {
        private readonly BuilderPreview _view;
        private readonly Building _building;
        private readonly Builder _builder;
        private readonly Coordinates _coordinates;
        private Air _placement;
        private Vector3 _position;
        private Quaternion _rotation;
        private Construction _construction;
        private bool _acceptable;
        private Transform _zero;
        private Vector3 _localPosition;

        public BuilderPreviewManager(BuilderPreview view, Building building, Builder builder, Coordinates coordinates, BuildZero zero)
        {
            _view = view;
            _building = building;
            _builder = builder;
            _coordinates = coordinates;
            _zero = zero.transform;
        }

        public bool Show(Vector3 position, Vector3 hit, Construction construction)
        {
            _acceptable = false;
            _construction = construction;
            _placement = _construction.Placement;
            // Ground and center pieces need a platform below them, and other placements need a
            // wall.
            var isBaseline = _placement == Air.Ground || _placement == Air.Center;
            _position = _coordinates.ToPosition(hit);
            var local = _zero.InverseTransformPoint(_position);
            _localPosition = local;
            var location = _coordinates.ToGrid(local);
            _rotation = _coordinates.Orientation(location);
            var hasSupport = false;
            // Pieces at grid level zero or below skip the support check when they sit on the
            // ground or are of the in-water type.
            if (location.Z <= 0 && (_construction.Placement == Air.Ground || _construction.SectionType == SectionType.InWater))
            {
                hasSupport = true;
            }
            else
            {
                // The section is looked up with the grid location and the yaw cast to whole
                // degrees.
                hasSupport = _builder.HasSupport(_construction.GetSection(location, (int) _rotation.eulerAngles.y),
                    _construction.SectionType);
            }

            var hasBasement = isBaseline ? _coordinates.IsPlatform(location) : _coordinates.IsWall(location);
            var distance = Vector3.Distance(position, _position);
            // Outside 0.4 to 4 units from the player, the preview is hidden and false is returned
            // with _acceptable left false. Example: a hit 5 units away hides it.
            if (distance < 0.4f || distance > 4)
            {
                _view.Hide();
                return false;
            }

            if (hasSupport && hasBasement && _building.IsEmpty(local, _placement))
            {
                _view.Right(_construction, _position, _rotation);
                _acceptable = true;
            }
            else
            {
                _view.Wrong(_construction, _position, _rotation);
            }

            return true;
        }

        public void Hide()
        {
            _view.Hide();
        }

        public bool Accept()
        {
            // A null result from Create also counts as a failed placement.
            return _acceptable && _builder.Create(_construction, _placement, _position, _localPosition, _rotation) != null;
        }
    }
}
