/*
 * Soundscape types: a struct of four float dimension scores, the names of those four dimensions,
 * and four profile quadrants.
 */
namespace Caldelor.Business.Mobile.Services.Surveys;

public struct SoundScapeDimensionsInput
{
    public float Pleasantness;
    public float Eventfulness;
    public float Livelyness;
    public float Calmness;
}

public enum SoundScapeProfileQuadrant
{
    Lively, Calm, Boring, Chaotic,
}

public enum SoundScapeDimensions
{
    Pleasantness,
    Eventfulness,
    Livelyness,
    Calmness,
}
