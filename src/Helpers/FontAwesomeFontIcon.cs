namespace BookStore.Helpers
{
    /// <summary>
    /// Glyphs of the icon font (MaterialFontFamily).
    /// </summary>
    public static class FontAwesomeFontIcon
    {
        public const string Globe = "\uf0ac";
    }
}
