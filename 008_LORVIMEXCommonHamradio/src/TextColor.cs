namespace LORVIMEX.Common.Hamradio
{
    /// <summary>
    /// Colour of the text drawn on a QSL card; stored in settings by name.
    /// </summary>
    public enum TextColor
    {
        White,
        Red,
        Blue,
        Black,
        Yellow,
        Green
    }
}
