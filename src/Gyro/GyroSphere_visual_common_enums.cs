/*
 * Enumerates easing curve and wave shapes, edit spaces, triangulation patterns and UV mapping
 * modes.
 */
namespace Gyro
{
    /// <summary>
    /// Easing type of how the value changes in time
    /// </summary>
    public enum CurveType
    {
        /// <summary>
        /// Null is set to -1 so that Zero gets 0; default(CurveType) is therefore Zero, not Null.
        /// </summary>
        Null = -1,
        Zero,
        Linear,
        Cosine,
        Sine,
        EaseInSine,
        EaseOutSine,
        EaseInOutSine,
        EaseInQuad,
        EaseOutQuad,
        EaseInOutQuad,
        EaseInCubic,
        EaseOutCubic,
        EaseInOutCubic,
        EaseInQuart,
        EaseOutQuart,
        EaseInOutQuart,
        EaseInQuint,
        EaseOutQuint,
        EaseInOutQuint
    };

    public enum WaveType
    {
        /// <summary>
        /// As in CurveType, Null is -1, which makes Zero the default value.
        /// </summary>
        Null = -1,
        Zero,
        Linear,
        Sine,
        Quad,
        Cubic,
        Quart,
        Quint,
        ArcCos,
        ArcSin,
        CircleCos,
        CircleSin
    };

    public enum EditSpace
    {
        Pivot,
        Parent,
        World
    };

    public enum Triangulation
    {
        None,
        ZigZag,
        XCross
    };

    public enum UVMapping
    {
        None,
        Tiled,
        LengthwiseStreched,
        LengthwiseLeft,
        LengthwiseRight,
        LengthwiseCenter,
        VirtualCentered,
        FixedU
    };
}
