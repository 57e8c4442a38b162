namespace MovieMaker.PropertyEditModule.Components.FontPropertyEdit
{
    /// <summary>
    /// 字体属性
    /// </summary>
    public enum FontProperty : byte
    {
        /// <summary>
        /// 字体
        /// </summary>
        FontFamily,
        /// <summary>
        /// 字体大小
        /// </summary>
        FontSize,
        /// <summary>
        /// 行间距
        /// </summary>
        FontLineSpacing,
        /// <summary>
        /// 是否粘体
        /// </summary>
        FontIsBold,
        /// <summary>
        /// 是否是斜体
        /// </summary>
        FontIsItalic,
        /// <summary>
        /// 对齐方式
        /// </summary>
        FontAlignment,
        /// <summary>
        /// 前景色
        /// </summary>
        Foreground,
        /// <summary>
        /// 背景色
        /// </summary>
        Background
    }
}
