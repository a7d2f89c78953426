namespace Renderer
{
    /// <summary>
    /// The SpriteFonts, loaded as Content/fonts/&lt;name&gt;.
    /// </summary>
    public enum fonts { courier, kootenay, smallCourier, font5, Masterpiece, MONO, Font1, Script }
}
