namespace HtmlLabel.Forms.Plugin.Abstractions
{
    /// <summary>
    /// Label style options.
    /// </summary>
    public enum LabelStyle
    {
        /// <summary>
        /// Option to use Twitter link format.
        /// </summary>
        Twitter,
        /// <summary>
        /// Option to use clickable white links.
        /// </summary>
        Clickable,
        /// <summary>
        /// Options to use regular HTML format.
        /// </summary>
        Standard
    }
}
