using System.Windows;

namespace MovieMaker.PropertyEditModule.Primitives.LayoutConverter
{
    /// <summary>
    /// 编辑器布局转换器
    /// </summary>
    interface IMetaEditConverter
    {
        /// <summary>
        /// 获取用于缩放的基准大小
        /// </summary>
        /// <returns></returns>
        Size GetBasicSize();

        /// <summary>
        /// 根据在创作区里的大小，获取缩放点
        /// </summary>
        /// <param name="canvasSize">创作区大小</param>
        /// <returns>缩放点</returns>
        Point GetScalePoint(Size canvasSize);

        /// <summary>
        /// 将素材的布局信息转换为编辑区应显示样式
        /// </summary>
        /// <param name="canvasSize">创作区大小</param>
        /// <param name="metaSize">素材大小</param>
        /// <param name="offsetPercentPoint">素材在创作区的偏移量</param>
        /// <returns>应显示的布局</returns>
        Rect ConverterToDisplay(Size canvasSize, Size metaSize, Point offsetPercentPoint);

        /// <summary>
        ///  将素材的布局信息转化为真实位置百分比
        /// </summary>
        /// <param name="canvasSize">创作区大小</param>
        /// <param name="metaSize">素材大小</param>
        /// <param name="locationPoint">素材位置</param>
        /// <returns>位置百分比</returns>
        Point ConverterToOffsetPercent(Size canvasSize, Size metaSize, Point locationPoint);

        /// <summary>
        /// 将设定的缩放比例转化为基准大小
        /// </summary>
        /// <param name="canvasSize">创作区大小</param>
        /// <param name="metaSize">素材大小</param>
        /// <returns>缩放大小</returns>
        Size ConverterToBasicSize(Size canvasSize, Size metaSize);

        /// <summary>
        /// Gives a base point for a material, taking both its current size and its source size into
        /// account.
        /// </summary>
        Point ConverterToBasicPoint(Size canvasSize, Size metaSize, Size srcMetaSize);
    }
}
