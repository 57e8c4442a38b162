using GalaSoft.MvvmLight.Messaging;
using MovieMaker.Models.Interfaces;
using MovieMaker.Models.JsonModels;
using System;

namespace MovieMaker.PropertyEditModule
{
    /// <summary>
    /// 编辑器管理器
    /// </summary>
    public interface IEditManage:IDisposable
    {
        /// <summary>
        /// The timeline item this editor was created for.
        /// </summary>
        ITimeLineItem CurrentTimeLineItem { get; }

        #region 方法

        /// <summary>
        /// 获得编辑器的属性值
        /// </summary>
        /// <param name="content">添加对象</param>
        /// <returns>编辑器的属性集合</returns>
        object GetProperty(ContentBase content);

        /// <summary>
        /// 获得编辑器的属性值
        /// </summary>
        /// <returns>编辑器的属性集合</returns>
        object GetProperty();

        /// <summary>
        /// 设置属性值
        /// </summary>
        /// <param name="property">属性集合</param>
        void SetProperty(object property);

        /// <summary>
        /// 设置叠加层
        /// </summary>
        /// <param name="startIndex">起始叠加层</param>
        void SetZIndex(int startIndex);


        /// <summary>
        /// 设置选中项
        /// </summary>
        /// <param name="canvasItem">需要选中的对象</param>
        void SetSelectionItem(object canvasItem);

        #endregion

        #region 公开事件

        /// <summary>
        /// 选中项发生改变
        /// </summary>
        event EventHandler SelectionItemChanged;

        /// <summary>
        /// 选中文本发生改变
        /// </summary>
        event EventHandler TextSelectionChanged;

        /// <summary>
        /// 布局已经发生改变
        /// </summary>
        event EventHandler FontItemLayoutChanged;

        /// <summary>
        /// 更改完成
        /// </summary>
        event EventHandler ChangedCompleted;

        #endregion

        #region 公开方法

        /// <summary>
        /// 设置重置前后的事件
        /// </summary>
        /// <param name="resetBegin">设置开始的方法</param>
        /// <param name="resetEnd">设置结束的方法</param>
        void SetResetEvent(Action resetBegin, Action resetEnd);

        /// <summary>
        /// 重置
        /// </summary>
        void Reset();

        /// <summary>
        /// A selection runs from a line and a character offset within it to an end line and an end
        /// offset.
        /// </summary>
        void SetSelectionText(int startLineIndex, int charAtStartLine, int endLineIndex, int charAtEndLine);

        /// <summary>
        /// Inserts the value at the caret offset on the given line.
        /// </summary>
        void AddText(int startLineIndex, int caretPointAtLine, string value);

        /// <summary>
        /// Removes the range using the same line and offset form as SetSelectionText.
        /// </summary>
        void RemoveText(int startLineIndex, int charAtStartLine, int endLineIndex, int charAtEndLine);

        /// <summary>
        /// 保存Caption
        /// </summary>
        /// <returns></returns>
        bool SaveText();
        #endregion
    }
}
