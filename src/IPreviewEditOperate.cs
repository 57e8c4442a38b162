using MovieMaker.Models.Interfaces;

namespace MovieMaker.PropertyEditModule
{
    /// <summary>
    /// 编辑器管理器
    /// </summary>
    public interface IPreviewEditOperate
    {
        /// <summary>
        /// 编辑元素
        /// </summary>
        object PreviewEditElement { get; }

        /// <summary>
        /// A second edit element, exposed next to PreviewEditElement; its type is left open as
        /// object.
        /// </summary>
        object VirualEditElement { get; }

        /// <summary>
        /// 设置显示码感大小
        /// </summary>
        /// <param name="left">偏左距离</param>
        /// <param name="top">偏上距离</param>
        /// <param name="right">偏右距离</param>
        /// <param name="bottom">偏下距离</param>
        void SetMargin(double left, double top, double right, double bottom);

        /// <summary>
        /// 设置容器宽度高度
        /// </summary>
        /// <param name="width">宽度</param>
        /// <param name="height">高度</param>
        void SetBounds(int width, int height);
        
        /// <summary>
        /// 通过鼠标设置选中元素
        /// </summary>
        /// <param name="x">横坐标</param>
        /// <param name="y">纵坐标</param>
        void SetSelectedOfMouse(double x,double y);

        /// <summary>
        /// 设置编辑器的背景图
        /// </summary>
        /// <param name="backimage">图片地址</param>
        void SetBackground(string backimage);
        /// <summary>
        /// 清除
        /// </summary>
        void Clear();

        /// <summary>
        /// Returns the edit manager for the given timeline item, which then handles layering,
        /// property reads and writes, and change events.
        /// </summary>
        IEditManage GetEditManage(ITimeLineItem item);
    }
}
