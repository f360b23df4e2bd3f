// Stand-in for ProGrids' Axis and SnapUnit enums (grid-snapping editor tool: plain).
namespace ProGrids
{
    /// <summary>An axis, positive or negative; None for no axis.</summary>
    public enum Axis
    {
        None = 0x0,
        X = 0x1,
        Y = 0x2,
        Z = 0x4,
        NegX = 0x8,
        NegY = 0x10,
        NegZ = 0x20
    }

    /// <summary>The units a grid snap value is given in.</summary>
    public enum SnapUnit
    {
        Meter,
        Centimeter,
        Millimeter,
        Inch,
        Foot,
        Yard,
        Parsec
    }
}
