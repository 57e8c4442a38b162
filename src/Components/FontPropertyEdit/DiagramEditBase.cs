/*
 * Abstract base for an editor tied to one time-line clip. The constructor takes the clip's content
 * as a ContentBase and asks the subclass, through GetCanvasItem, for the canvas items that show
 * it. Most editing members are empty virtual hooks that subclasses override. Subclasses report
 * back through the protected Run* helpers, which pass the call on to the public events.
 * SetSelectionItem passes a chosen item to SetSelectedItem and then raises SelectionItemChanged.
 * Dispose releases the canvas items and the content together, and only when it is called
 * explicitly.
 */
using MovieMaker.Controls;
using MovieMaker.LogFactory;
using MovieMaker.LogFactory.ITF;
using MovieMaker.Models.Interfaces;
using MovieMaker.Models.JsonModels;
using MovieMaker.Models.Model;
using System;
using System.Collections.Generic;
using System.Windows;

namespace MovieMaker.PropertyEditModule.Components.FontPropertyEdit
{
    public abstract class DiagramEditBase : IEditManage, IDisposable
    {
        /// <summary>
        /// First z-index for the editor's items; SetZIndex stores it here so subclasses can read
        /// it.
        /// </summary>
        protected int startZIndex = 0;

        /// <summary>
        /// 当前时间轴片段
        /// </summary>
        ITimeLineItem currentTimeLineItem;
        public ITimeLineItem CurrentTimeLineItem
        {
            get { return currentTimeLineItem; }
        }

        /// <summary>
        /// 显示在画面上的item <see cref="ContentBase"/>类型
        /// </summary>
        protected ContentBase contentBase;
        public ContentBase CurrentClipContent
        {
            get { return contentBase; }
        }

        /// <summary>
        /// 画布显示的画面元素
        /// </summary>
        protected List<CanvasItem> canvasItemList;
        public List<CanvasItem> CanvasItems
        {
            get { return canvasItemList; }
        }

        public event EventHandler SelectionItemChanged;

        /// <summary>
        /// 画面元素动画，文字选择范围发生改变
        /// </summary>
        public event EventHandler TextSelectionChanged;

        /// <summary>
        /// 画面元素动画，文字内容发生改变
        /// </summary>
        public event EventHandler FontItemLayoutChanged;

        public event EventHandler ChangedCompleted;

        protected ILog m_logger;

        /// <summary>
        /// GetCanvasItem is a virtual call made from this constructor, so an override runs before
        /// the derived constructor body and cannot rely on fields that body sets.
        /// </summary>
        public DiagramEditBase(ITimeLineItem timeLineItem, ILog in_logger)
        {
            m_logger = in_logger;

            currentTimeLineItem = timeLineItem;
            // This is null when the clip is null or when its ContentData is not a ContentBase; in
            // either case GetCanvasItem receives null and must handle it.
            contentBase = timeLineItem?.ContentData as ContentBase;

            canvasItemList = new List<CanvasItem>();
            canvasItemList = GetCanvasItem(this.contentBase);


        }

        /// <summary>
        /// 元素动画，文字选择范围发生改变
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void RunTextSelectionChanged(object sender, EventArgs e)
        {
            TextSelectionChanged?.Invoke(sender, e);
        }

        /// <summary>
        /// 元素动画，文字内容发生改变
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void RunFontItemLayoutChanged(object sender, EventArgs e)
        {
            FontItemLayoutChanged?.Invoke(sender, e);
        }

        protected void RunChangedCompleted(object sender, EventArgs e)
        {
            ChangedCompleted?.Invoke(sender, e);
        }

        /// <summary>
        /// 设置选择的对象
        /// 重写此虚方法不需要调用基本SetSelectionItem方法
        /// </summary>
        /// <param name="canvasItem"></param>
        protected virtual void SetSelectedItem(CanvasItem canvasItem)
        {

        }

        /// <summary>
        /// The base version ignores both callbacks; they only have an effect when a subclass
        /// overrides this method.
        /// </summary>
        public virtual void SetResetEvent(Action resetBegin, Action resetEnd)
        {

        }

        public virtual void SetZIndex(int startIndex)
        {
            startZIndex = startIndex;
        }

        public abstract object GetProperty();

        public abstract void SetProperty(object property);

        /// <summary>
        /// The base version returns null for any content unless a subclass overrides it.
        /// </summary>
        public virtual object GetProperty(ContentBase content)
        {
            return null;
        }

        public virtual void Reset()
        {

        }

        /// <summary>
        /// 选择文字
        /// </summary>
        /// <param name="startLineIndex">开始字符经过的行数</param>
        /// <param name="charAtStartLine">开始字符在行中的位置</param>
        /// <param name="endLineIndex">结束字符经过的行数</param>
        /// <param name="charAtEndLine">结束字符在行中的位置</param>
        public virtual void SetSelectionText(int startLineIndex, int charAtStartLine, int endLineIndex, int charAtEndLine)
        {
        }

        /// <summary>
        /// 添加文字
        /// </summary>
        /// <param name="startLineIndex">开始字符经过的行数</param>
        /// <param name="caretPointAtLine">开始字符在行中的位置</param>
        /// <param name="value">添加的内容</param>
        public virtual void AddText(int startLineIndex, int caretPointAtLine, string value)
        {
        }

        /// <summary>
        /// 移除文字
        /// </summary>
        /// <param name="startLineIndex">开始字符经过的行数</param>
        /// <param name="charAtStartLine">开始字符在行中的位置</param>
        /// <param name="endLineIndex">结束字符经过的行数</param>
        /// <param name="charAtEndLine">结束字符在行中的位置</param>
        public virtual void RemoveText(int startLineIndex, int charAtStartLine, int endLineIndex, int charAtEndLine)
        {
        }

        /// <summary>
        /// 保存文字
        /// </summary>
        /// <returns></returns>
        public virtual bool SaveText()
        {
            // The base version reports false unless a subclass overrides it.
            return false;
        }

        /// <summary>
        /// Only CanvasItem arguments are acted on; null or any other type is ignored and raises no
        /// event. The override runs before SelectionItemChanged, so handlers already see the new
        /// selection state.
        /// </summary>
        public void SetSelectionItem(object item)
        {
            if (item is CanvasItem canvasItem)
            {
                SetSelectedItem(canvasItem);
                SelectionItemChanged?.Invoke(this, new EventArgs());
            }
        }

        /// <summary>
        /// Standard dispose pattern: the managed cleanup runs here, and the finalizer is then
        /// suppressed because it has nothing left to do.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// The finalizer passes false, so it releases nothing; items and content are freed only
        /// through Dispose().
        /// </summary>
        ~DiagramEditBase()
        {
            Dispose(false);
        }

        protected virtual void Dispose(bool dispose)
        {
            if (dispose)
            {
                // Each canvas item is disposed before the list is cleared and dropped; the
                // null-conditional calls make a second Dispose skip the list.
                this.canvasItemList?.ForEach(k => { k.Dispose(); });
                this.canvasItemList?.Clear();
                this.canvasItemList = null;

                // The clip content is disposed together with the editor, so it must not be used
                // through the clip after this point; the clip reference itself is only set to
                // null.
                this.contentBase?.Dispose();
                this.currentTimeLineItem = null;
            }
        }

        /// <summary>
        /// Builds the canvas items for the given content; the constructor calls it once and its
        /// result becomes CanvasItems.
        /// </summary>
        protected abstract List<CanvasItem> GetCanvasItem(ContentBase contentBase);
    }
}
