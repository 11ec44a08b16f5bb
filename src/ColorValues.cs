/// <summary>
/// Indexes colour channels: R, G, B and A as 0 to 3, then hue, saturation and value.
/// </summary>
public enum ColorValues
{
    R = 0,
    G,
    B,
    A,
    Hue,
    Saturation,
    Value
};
