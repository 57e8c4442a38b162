/*
 * Manages two DiagramCanvas instances. The visible one shows editable overlays for the timeline
 * items handed over by the preview side. The virtual one only builds a text editor for an item
 * that has no edit object yet. The constructor registers EditProperty through ApiClient. Each
 * EditProperty call disposes the previous edit objects, builds one per text or local-resource
 * item, adds their canvas items and restores a single selection. Canvas selection changes flow
 * back into RefreshEdit and ApiClient.SelectedClipContent. The SelectionChanged handler is
 * detached while the canvas is rebuilt.
 */
using MovieMaker.Controls;
using MovieMaker.DependencyInjection;
using MovieMaker.LogFactory;
using MovieMaker.LogFactory.ITF;
using MovieMaker.Models.Interfaces;
using MovieMaker.Models.Model.EnumType;
using MovieMaker.PropertyEditModule.Components.ElementEdit;
using MovieMaker.PropertyEditModule.Components.FontPropertyEdit;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;

namespace MovieMaker.PropertyEditModule
{
    public class DiagramCanvasManagement : IPreviewEditOperate
    {
        private ILog _Logger;
        /// <summary>
        /// One edit object per timeline item currently shown on _DiagramCanvas. Lookups by canvas
        /// item or by timeline item search this list, and it is disposed and emptied on each
        /// rebuild and on Clear.
        /// </summary>
        private List<DiagramEditBase> _EditManagementList;
        private DiagramCanvas _DiagramCanvas;
        /// <summary>
        /// Holds at most the canvas items of the one text editor last built by
        /// CreateTextEditManagement, which clears it first.
        /// </summary>
        private DiagramCanvas _VirtualDiagramCanvas;

        /// <summary>
        /// 实际编辑预览
        /// </summary>
        public object PreviewEditElement => _DiagramCanvas;

        /// <summary>
        /// 仅仅用于创建编辑界面
        /// </summary>
        public object VirualEditElement => _VirtualDiagramCanvas;

        public DiagramCanvasManagement()
        {
            _Logger = ApplicationServiceExtensions.GetService<ILog>(System.Windows.Application.Current);
            _EditManagementList = new List<DiagramEditBase>();
            // A Transparent brush, unlike a null background, makes the whole canvas area
            // hit-testable, which SetSelectedOfMouse relies on through InputHitTest.
            _DiagramCanvas = new DiagramCanvas()
            {
                ClipToBounds = true,
                SnapsToDevicePixels = true,
                Background = Brushes.Transparent
            };

            _VirtualDiagramCanvas = new DiagramCanvas()
            {
                ClipToBounds = true,
                SnapsToDevicePixels = true
            };

            // The background callback marshals SetBackgroundImg onto the canvas's dispatcher,
            // while EditProperty is registered without marshalling.
            ApiClient.AddUpdatePreviewEditEvent(EditProperty, (file) =>
            {
                _DiagramCanvas.Dispatcher.Invoke(() =>
                {
                    _DiagramCanvas.SetBackgroundImg(file);
                });
            });
        }

        /// <summary>
        /// 属性选中发生变化
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DiagramCanvas_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The as-cast gives null for a selection that is not a CanvasItem; RefreshEdit then
            // returns at once, and UpdateSelectedEdit finds no matching edit object.
            var item = e.SelectItem as CanvasItem;
            RefreshEdit(item);

            if (_DiagramCanvas.Children.Count > 0)
            {
                UpdateSelectedEdit(item);
            }
        }

        /// <summary>
        /// 编辑数据销毁
        /// </summary>
        private void EditDataDispose()
        {
            // Canvas items are removed before the edit objects that own them are disposed. The
            // virtual canvas's selected item is disposed on its own, because its text editor is
            // never put into _EditManagementList.
            _DiagramCanvas.ClearAll();
            _DiagramCanvas.SelectedItem = null;

            _EditManagementList?.ForEach(k => k.Dispose());
            _EditManagementList?.Clear();

            _VirtualDiagramCanvas.SelectedItem?.Dispose();
            _VirtualDiagramCanvas.SelectedItem = null;
            _VirtualDiagramCanvas.ClearAll();
        }

        /// <summary>
        /// 编辑属性
        /// </summary>
        /// <param name="editItems"></param>
        private void EditProperty(IList<ITimeLineItem> editItems, IList<ITimeLineItem> selectionItemList)
        {
            // A null selection list leaves the current overlay untouched. An empty or null edit
            // list still clears everything and leaves SelectionChanged detached until the next
            // non-empty load.
            if (selectionItemList == null)
            {
                return;
            }

            #region 
            // Detached before the rebuild, so clearing items and setting SelectedItem inside
            // LoadEdit do not run DiagramCanvas_SelectionChanged; it is reattached only when items
            // were loaded.
            _DiagramCanvas.SelectionChanged -= DiagramCanvas_SelectionChanged;

            EditDataDispose();
            if (editItems != null && editItems.Count > 0)
            {
                LoadEdit(editItems, selectionItemList);
                _DiagramCanvas.UpdateItemLayOut();
                _DiagramCanvas.SelectionChanged += DiagramCanvas_SelectionChanged;
            }
            #endregion

            // Because the handler was detached when LoadEdit set SelectedItem, the restored single
            // selection is passed to RefreshEdit here instead.
            if (selectionItemList != null && selectionItemList.Count == 1 && _DiagramCanvas.SelectedItem != null)
            {
                RefreshEdit(_DiagramCanvas.SelectedItem);
            }
        }

        private void LoadEdit(IList<ITimeLineItem> editItems, IList<ITimeLineItem> selectionItemList)
        {
            var selectionItems = new List<CanvasItem>();
            // Z-order rises by 10 for each loaded edit object in list order: the first gets 10 and
            // the second 20, so later items get higher values.
            int zIndex = 0;
            foreach (ITimeLineItem item in editItems)
            {
                var contentData = item.ContentData;
                DiagramEditBase editManagement = null;
                // Only LocalResoure and TextResoure items get edit objects; any other type leaves
                // editManagement null and is skipped.
                if (item.TimeLineItemType == TimeLineItemType.LocalResoure)
                {
                    editManagement = new ElementEditManagement(item, _Logger);
                }
                else if (item.TimeLineItemType == TimeLineItemType.TextResoure)
                {
                    editManagement = new TextEditManagement(item, _Logger);
                    ((TextEditManagement)editManagement).SetResetEvent(() =>
                    {
                        _DiagramCanvas.SelectionChanged -= DiagramCanvas_SelectionChanged;
                    }, () =>
                    {
                        _DiagramCanvas.SelectionChanged += DiagramCanvas_SelectionChanged;
                    });
                }
                // Edit objects without canvas items are not added to the canvas or to the list.
                if (editManagement != null && editManagement.CanvasItems.Count > 0)
                {
                    zIndex += 10;
                    editManagement.SetZIndex(zIndex);
                    foreach (var canvasItem in editManagement.CanvasItems)
                    {
                        _DiagramCanvas.AddItem(canvasItem);
                    }
                    _EditManagementList.Add(editManagement);
                    // A selection is restored only when exactly one item is selected and it is
                    // this one; its first canvas item stands for it.
                    if (selectionItemList != null && selectionItemList.Count == 1 && selectionItemList.Contains(item))
                    {
                        selectionItems.Add(editManagement.CanvasItems.FirstOrDefault());
                    }
                }
            }
            // If no item matched, SelectedItem stays at the null set by EditDataDispose.
            if (selectionItems.Count == 1)
            {
                var selectionItem = selectionItems.FirstOrDefault();
                _DiagramCanvas.SelectedItem = selectionItem;
            }
        }

        /// <summary>
        /// 后台属性被修改
        /// </summary>
        /// <param name="selectionItem"></param>
        private void RefreshEdit(CanvasItem selectionItem)
        {
            if (selectionItem == null)
            {
                return;
            }

            // The layout location is updated first. The owning edit object is then found by
            // reference among each object's canvas items, and an item with no owner only gets its
            // layout updated.
            selectionItem.UpdateLayoutLocation();
            var editManagement = _EditManagementList.FirstOrDefault(t => t.CanvasItems.Exists(k => k == selectionItem));
            if (editManagement != null)
            {
                editManagement.SetSelectionItem(selectionItem);
            }
        }

        /// <summary>
        /// 更新选择的编辑
        /// </summary>
        /// <param name="canvasItem"></param>
        private void UpdateSelectedEdit(CanvasItem canvasItem)
        {
            // Reports the owning edit object's timeline item, not the canvas item, to the
            // module-status side.
            var editManagement = _EditManagementList.FirstOrDefault(t => t.CanvasItems.Exists(k => k == canvasItem));
            if (editManagement != null)
            {
                ApiClient.SelectedClipContent(editManagement.CurrentTimeLineItem);
            }
        }

        /// <summary>
        /// 创建编辑区域
        /// </summary>
        /// <param name="timeLineItem"></param>
        /// <returns></returns>
        private TextEditManagement CreateTextEditManagement(ITimeLineItem timeLineItem)
        {
            // Removes any earlier editor's items and the selection, so the virtual canvas holds
            // only the editor built here.
            _VirtualDiagramCanvas.Children.Clear();
            _VirtualDiagramCanvas.SelectedItem = null;

            TextEditManagement editManagement = null;
            if (timeLineItem.TimeLineItemType == TimeLineItemType.TextResoure)
            {
                editManagement = new TextEditManagement(timeLineItem, _Logger);
                if (editManagement.CanvasItems.Count > 0)
                {
                    var selectionItem = editManagement.CanvasItems.FirstOrDefault();
                    _VirtualDiagramCanvas.AddRange(editManagement.CanvasItems);
                    _VirtualDiagramCanvas.SelectedItem = selectionItem;
                    // ApplyTemplate builds the item's visual template at once, before
                    // SetSelectionItem runs, instead of waiting for a layout pass.
                    selectionItem.ApplyTemplate();
                    editManagement.SetSelectionItem(selectionItem);
                }
                else
                {
                    // On failure the editor without canvas items is still returned to the caller.
                    _Logger.Log(LogType.ERROR, $"create text edit mange fail. item count:{editManagement.CanvasItems.Count}");
                }

                _VirtualDiagramCanvas.UpdateItemLayOut();
            }
            return editManagement;
        }

        /// <summary>
        /// 创建元素编辑
        /// </summary>
        /// <param name="timeLineItem"></param>
        /// <returns></returns>
        private ElementEditManagement CreateElementEditManagement(ITimeLineItem timeLineItem)
        {
            // Unlike the text path, the element editor is created without adding its items to any
            // canvas.
            ElementEditManagement editManagement = null;
            if (timeLineItem.TimeLineItemType == TimeLineItemType.LocalResoure)
            {
                editManagement = new ElementEditManagement(timeLineItem, _Logger);
            }
            return editManagement;
        }

        #region 对外接口  
        /// <summary>
        /// 设置外边距
        /// </summary>
        /// <param name="left"></param>
        /// <param name="top"></param>
        /// <param name="right"></param>
        /// <param name="bottom"></param>
        public void SetMargin(double left, double top, double right, double bottom)
        {
            _DiagramCanvas.Margin = new Thickness(left, top, right, bottom);
        }

        /// <summary>
        /// 设置大小
        /// </summary>
        /// <param name="width"></param>
        /// <param name="height"></param>
        public void SetBounds(int width, int height)
        {
            // Both canvases get the same bounds.
            _DiagramCanvas?.SetBounds(width, height);
            _VirtualDiagramCanvas?.SetBounds(width, height);
        }

        /// <summary>
        /// 根据鼠标位置选中
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        public void SetSelectedOfMouse(double x, double y)
        {
            if (_DiagramCanvas.Children.Count == 0)
            {
                return;
            }

            // x and y are screen coordinates. PointFromScreen converts them to canvas coordinates
            // and requires the canvas to be connected to a presentation source. InputHitTest then
            // returns the topmost element hit.
            Point pControl = _DiagramCanvas.PointFromScreen(new Point(x, y));
            var element = _DiagramCanvas.InputHitTest(pControl) as FrameworkElement;
            // The hit element's DataContext, not the element itself, must be the CanvasItem; a hit
            // on anything else changes nothing.
            if (element?.DataContext is CanvasItem canvasItem)
            {
                _DiagramCanvas.SelectedItem = canvasItem;
            }
        }

        /// <summary>
        /// 设置背景来
        /// </summary>
        /// <param name="backimage"></param>
        public void SetBackground(string backimage)
        {
            _DiagramCanvas.SetBackgroundImg(backimage);
        }

        /// <summary>
        /// 清理
        /// </summary>
        public void Clear()
        {
            // Unlike EditDataDispose, this leaves the handler detached, disposes the visible
            // canvas's selected item, clears the background image and does not touch the virtual
            // canvas.
            _DiagramCanvas.ClearAll();
            _DiagramCanvas.SelectionChanged -= DiagramCanvas_SelectionChanged;
            _DiagramCanvas.SelectedItem?.Dispose();
            _DiagramCanvas.SelectedItem = null;
            _EditManagementList?.ForEach(k => k.Dispose());
            _EditManagementList?.Clear();
            _DiagramCanvas.SetBackgroundImg(string.Empty);
        }

        /// <summary>
        /// 获取编辑管理
        /// </summary>
        /// <param name="timeLineItem"></param>
        /// <returns></returns>
        public IEditManage GetEditManage(ITimeLineItem timeLineItem)
        {
            // Matches by timeline item reference. An existing editor with no selected canvas item
            // gets its first item selected. Otherwise a new editor is built for text or
            // local-resource items, and other types return null. New editors are not added to
            // _EditManagementList, so repeated calls for an item that is not on the canvas build a
            // new one each time.
            var editManagement = _EditManagementList.FirstOrDefault(k => k.CurrentTimeLineItem == timeLineItem);
            if (editManagement != null)
            {
                if (!editManagement.CanvasItems.Exists(t => t.Selected))
                {
                    var selectionItem = editManagement.CanvasItems.FirstOrDefault();
                    editManagement.SetSelectionItem(selectionItem);
                }
            }
            else
            {
                if (timeLineItem.TimeLineItemType == TimeLineItemType.TextResoure)
                {
                    editManagement = CreateTextEditManagement(timeLineItem);
                }
                else if (timeLineItem.TimeLineItemType == TimeLineItemType.LocalResoure)
                {
                    editManagement = CreateElementEditManagement(timeLineItem);
                }
            }
            return editManagement;
        }

        #endregion
    }
}
