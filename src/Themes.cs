/// <summary>
/// Visual themes; Colorful is first, so it is the default value.
/// </summary>
public enum Themes
{
    Colorful,
    GrayScale,
    Diamond
}
