/*
 * Builds and keeps the one canvas item that shows an element clip in the preview editor. When the
 * base asks for canvas items, the clip's animation properties are read, a cached PNG of the
 * element is found or requested, and the item is sized, moved, scaled, rotated, flipped and faded
 * from those values. Later edits go both ways: the parameterless GetProperty reads the item's
 * layout back into a ResizeEditPropertiesModel, and SetProperty pushes one onto the item. The
 * item's ChangedCompleted event is passed on to the base.
 */
using GalaSoft.MvvmLight.Messaging;
using MovieMaker.Common.Utls;
using MovieMaker.Controls;
using MovieMaker.Models.Interfaces;
using MovieMaker.Models.JsonModels;
using MovieMaker.Models.Model.PropertyEditModel;
using MovieMaker.PropertyEditModule.Components.FontPropertyEdit;
using MovieMaker.UICommon.Helper;
using MovieMaker.Utils;
using System;
using System.Collections.Generic;
using System.IO;

namespace MovieMaker.PropertyEditModule.Components.ElementEdit
{
    /// <summary>
    /// 元素编辑管理器
    /// </summary>
    public class ElementEditManagement : DiagramEditBase
    {
        #region 公开属性

        /// <summary>
        /// 元素项
        /// </summary>
        private ElementCanvasItem elementCanvasItem;

        /// <summary>
        /// 元素项
        /// </summary>
        public ElementCanvasItem ElementCanvasItem
        {
            get { return elementCanvasItem; }
        }

        #endregion

        #region 构造方法

        /// <summary>
        /// 元素编辑器初始化
        /// </summary>
        /// <param name="timeLineItem">时间线数据</param>
        /// <param name="in_logger">日志</param>
        public ElementEditManagement(ITimeLineItem timeLineItem, LogFactory.ITF.ILog in_logger)
            : base(timeLineItem,in_logger)
        {
        }
        #endregion

        #region 重写方法
        /// <summary>
        /// 获取图层项
        /// </summary>
        /// <param name="contentBase">添加对象</param>
        /// <returns>对象列表</returns>
        protected override List<CanvasItem> GetCanvasItem(ContentBase contentBase)
        {
            // Rebuilds elementCanvasItem and then wraps it. If the content is not an
            // AddClipContent, the initializer returns early and the list holds whatever the field
            // held before.
            this.InitElementCanvasItem(contentBase);
            return new List<CanvasItem>() { elementCanvasItem };
        }

        /// <summary>
        /// 设置叠加层级
        /// </summary>
        /// <param name="startIndex">起始叠加层</param>
        public override void SetZIndex(int startIndex)
        {
            // The base runs first. Each item in canvasItemList then gets the next Z index, so
            // startIndex 5 with two items gives 5 and 6.
            base.SetZIndex(startIndex);
            int nZIndex = startIndex;
            foreach (CanvasItem canvasItem in this.canvasItemList)
            {
                System.Windows.Controls.Panel.SetZIndex(canvasItem, nZIndex++);
            }
        }

        /// <summary>
        /// 获得属性
        /// </summary>
        /// <param name="contentBase">添加对象</param>
        /// <returns>属性值</returns>
        public override object GetProperty(ContentBase contentBase)
        {
            // A content that is not an AddClipContent reaches the helper as null.
            return ElementHelper.GetAnimationProperty(contentBase as AddClipContent);
        }

        #endregion
        #region 私有方法

        private void InitElementCanvasItem(ContentBase contentBase)
        {

            AddClipContent contentClip = contentBase as AddClipContent;
            if (contentClip == null)
            {
                m_logger.Log(LogFactory.LogType.DEBUG, "init elements fail,clip is empty.");
                return;
            }
            // These stored animation values supply the scale, offset, rotation, flip and alpha
            // applied to the new item below.
            ResizeEditPropertiesModel module = this.GetProperty(contentClip) as ResizeEditPropertiesModel;
            elementCanvasItem = new ElementCanvasItem();
            // The handler is attached by name so Dispose can detach the same delegate.
            elementCanvasItem.ChangedCompleted += Item_ChangedCompleted;
            var img = GetElementImage(contentClip);
            // The image is set only when the cache file is really on disk. Without it, the item
            // still gets its layout and opacity.
            if (System.IO.File.Exists(img))
            {
                elementCanvasItem.SetElement(img);
            }
            // Passes the clip's raw width and height together with the module's scale, offset,
            // rotation and flip flags.
            elementCanvasItem.Setlocation(contentClip.RawModel.Width, contentClip.RawModel.Height, module.Scale_X, module.Scale_Y, module.Transform_X, module.Transform_Y, module.Rotate, module.Flip_H, module.Flip_V);

            elementCanvasItem.SetOpacity(module.Alpha);
        }

        private void Item_ChangedCompleted(object sender, EventArgs e)
        {
            base.RunChangedCompleted(sender, e);
        }



        /// <summary>
        /// The cache path is TimeLineCachePath/Elements/&lt;ID&gt;.png, and the folder is created
        /// when it is missing. A thumbnail is requested only when that file is absent, so later
        /// calls reuse it. The path is returned even if no file was produced.
        /// </summary>
        private string GetElementImage(AddClipContent content)
        {
            string cacheElementPath = Path.Combine(PathUtils.TimeLineCachePath, "Elements");
            if (!Directory.Exists(cacheElementPath))
            {
                Directory.CreateDirectory(cacheElementPath);
            }
            string cachePath = System.IO.Path.Combine(cacheElementPath, content.RawModel.ID + ".png");
            if (!System.IO.File.Exists(cachePath))
            {
                ApiClient.UpdateThumbImage(content.RawModel.ThumbPosition, cachePath, content.RawModel.Width, content.RawModel.Height, content.RawModel);
            }
            return cachePath;
        }

        #endregion

        /// <summary>
        /// The base is disposed first. The handler is then detached before the item is disposed,
        /// and the null checks cover the case where no item was built.
        /// </summary>
        protected override void Dispose(bool dispose)
        {
            base.Dispose(dispose);
            if (this.elementCanvasItem != null)
            {
                this.elementCanvasItem.ChangedCompleted -= Item_ChangedCompleted;
            }
            this.elementCanvasItem?.Dispose();
        }

        /// <summary>
        /// Reads the current layout and opacity back from the item, so the item must already be built.
        /// </summary>
        public override object GetProperty()
        {
            return new ResizeEditPropertiesModel()
            {
                Flip_H = elementCanvasItem.Flip_H,
                Flip_V = elementCanvasItem.Flip_V,
                Scale_X = elementCanvasItem.ScaleX,
                Scale_Y = elementCanvasItem.ScaleY,
                Transform_X = elementCanvasItem.TransformX,
                Transform_Y = elementCanvasItem.TransformY,
                Rotate = elementCanvasItem.Rotate,
                Alpha = elementCanvasItem.Opacity
            };
        }

        /// <summary>
        /// Input that is not a ResizeEditPropertiesModel is ignored. Alpha is not applied here.
        /// UpdateLayoutLocation runs once, after every value has been assigned.
        /// </summary>
        public override void SetProperty(object property)
        {
            var module = property as ResizeEditPropertiesModel;
            if (module != null)
            {
                this.elementCanvasItem.Flip_H = module.Flip_H;
                this.elementCanvasItem.Flip_V = module.Flip_V;
                this.elementCanvasItem.ScaleX = module.Scale_X;
                this.elementCanvasItem.ScaleY = module.Scale_Y;
                this.elementCanvasItem.TransformX = module.Transform_X;
                this.elementCanvasItem.TransformY = module.Transform_Y;
                this.elementCanvasItem.Rotate = module.Rotate;
                this.elementCanvasItem.UpdateLayoutLocation();
            }
        }
    }
}
