/*
 * Projects four survey dimensions onto a 2D point, then reports the point's distance from the
 * origin and which quarter-turn sector it lies in.
 */
using System;
using System.Numerics;
namespace Caldelor.Business.Mobile.Services.Surveys
{
    public class SoundScapeProfile
    {
        private Vector2 _point;

        public float DistanceFromCenter => _point.Length();

        public SoundScapeProfileQuadrant Quadrant => GetQuadrant();

        public SoundScapeProfile(SoundScapeDimensionsInput input)
        {
            float diagonalWeight = (float)Math.Sqrt(0.5);
            _point.X = 0.5f * (input.Pleasantness + diagonalWeight * (input.Livelyness + input.Calmness));
            _point.Y = 0.5f * (input.Eventfulness + diagonalWeight * (input.Livelyness - input.Calmness));
        }

        private SoundScapeProfileQuadrant GetQuadrant()
        {
            // The angle is measured from +Y toward +X and mapped into [0, 1) of a turn. For
            // example, point (1, 0) gives 0.25 × 4 = quadrant 1.
            return (SoundScapeProfileQuadrant)Math.Floor(((Math.Atan2(_point.X, _point.Y) / Math.PI / 2.0 + 1.0) % 1.0 * 4.0));
        }
    }
}
