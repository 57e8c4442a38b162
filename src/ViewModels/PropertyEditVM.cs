/*
 * Picks and owns the property editor shown for the timeline selection. An ApiClient status event
 * with the Unselect status passes the selected items to EditProperty. EditProperty first saves the
 * old editor if it reports edits, disposes it, and then builds an editor for the new selection.
 * That is a message editor for no items, several items or a lost clip, or a type-specific editor
 * for a single item. Image and title editors also get an edit manager from the preview.
 * SaveProperty lets a caller save the current editor without switching.
 */
using MovieMaker.Infrastructure.Interfaces;
using MovieMaker.LogFactory;
using MovieMaker.LogFactory.ITF;
using MovieMaker.Models;
using MovieMaker.Models.Interfaces;
using MovieMaker.Models.Model.EnumType;
using MovieMaker.Models.OperationFlow;
using MovieMaker.MVVM;
using MovieMaker.PropertyEditModule.ViewModels.ComponentViewModels;
using System;
using System.Collections.Generic;
using System.Linq;

namespace MovieMaker.PropertyEditModule.ViewModels
{
    /// <summary>
    /// 属性编辑VM
    /// </summary>
    public class PropertyEditVM : ViewModelBase
    {
        #region field
        /// <summary>
        /// Replaced in EditProperty and released in Dispose; the setter itself neither saves nor
        /// disposes the old value.
        /// </summary>
        private PropertyEditBase _currentEdit;
        private ILog _logger;
        private IUserOperateData _userOperateData;
        private IPreviewEditOperate _PreviewEdit;
        #endregion

        #region property

        public PropertyEditBase CurrentEdit
        {
            get { return _currentEdit; }
            set
            {
                SetProperty(ref _currentEdit, value);
            }
        }
        #endregion

        #region fun

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="logger"></param>
        /// <param name="userOperateData"></param>
        /// <param name="previewEdit"></param>
        public PropertyEditVM(ILog logger, IUserOperateData userOperateData, IPreviewEditOperate previewEdit)
        {
            _logger = logger;
            _userOperateData = userOperateData;
            _PreviewEdit = previewEdit;
            // Starts with the no-material message so the panel has content before any selection.
            // The field is set directly, so no change notification is raised.
            _currentEdit = new EmptyPropertyEditVM(EmptyType.NoMaterial, _logger);
            // Subscribes here; Dispose removes the handler.
            ApiClient.AddStatusEvent(OnStatusEvent);
        }
        /// <summary>
        /// Only the Unselect status changes the editor, and other statuses are ignored.
        /// </summary>
        private void OnStatusEvent(ModulesStatusEntity statusEntity)
        {
            if (statusEntity.Status == ModulesStatus.Unselect)
            {
                EditProperty(statusEntity.SelectedContent);
            }
        }
        /// <summary>
        /// 编辑属性
        /// </summary>
        /// <param name="contentBaseList"></param>
        public void EditProperty(IList<ITimeLineItem> contentBaseList)
        {

            if (CurrentEdit != null)
            {
                // A failing save or dispose is logged and the switch goes on; the old editor is
                // dropped in either case.
                try
                {
                    if (CurrentEdit.IsEditing)
                    {
                        CurrentEdit.SaveProperties();
                    }
                    CurrentEdit.Dispose();
                }
                catch (Exception ex)
                {
                    _logger.Log(LogType.Error, "Edit Dispose faild ", ex);
                }
                CurrentEdit = null;
            }

            // A null or empty list shows the no-material message.
            if (contentBaseList is null || contentBaseList.Count == 0)
                CurrentEdit = new EmptyPropertyEditVM(EmptyType.NoMaterial, _logger);
            else
            {
                if (contentBaseList.Count == 1)
                {
                    var currentItem = contentBaseList.FirstOrDefault();
                    _logger.Log(LogType.Info, $"Edit Property Type :{currentItem?.TimeLineItemType}");
                    // For a clip whose media is lost, ShowNotfoundPropertyEdit has already set the
                    // message editor, so no other editor is built.
                    if (!ShowNotfoundPropertyEdit(currentItem))
                    {
                        switch (currentItem?.TimeLineItemType)
                        {
                            case TimeLineItemType.Image:
                                // Image items are edited as elements through the edit manager that
                                // the preview returns for this item.
                                var elementEditManage = _PreviewEdit.GetEditManage(currentItem);
                                CurrentEdit = new ElementsPropertyEditVM(elementEditManage, currentItem, _logger);
                                break;
                            case TimeLineItemType.Title:
                                var textEditManage = _PreviewEdit.GetEditManage(currentItem);
                                CurrentEdit = new TextPropertyEditVM(textEditManage, currentItem, _logger);
                                break;
                            case TimeLineItemType.Media:
                            // Media, sound and edited items are sorted further by
                            // SetMediaAudioPropertyEdit.
                            case TimeLineItemType.Sound:
                            case TimeLineItemType.Edited:
                                SetMediaAudioPropertyEdit(currentItem);
                                break;
                            case TimeLineItemType.Transition:
                                CurrentEdit = new TransitionPropertyEditVM(currentItem, _logger);
                                break;
                            default:
                                CurrentEdit = new EmptyPropertyEditVM(EmptyType.NoMaterial, _logger);
                                break;
                        }
                    }
                }

                else if (contentBaseList.Count > 1)
                    CurrentEdit = new EmptyPropertyEditVM(EmptyType.MultipleSelected, _logger);
                else
                    CurrentEdit = new EmptyPropertyEditVM(EmptyType.NoMaterial, _logger);
            }
        }


        /// <summary>
        /// Media items are split on their raw category: pictures get the image editor and anything
        /// else gets the video editor. Sound items get the music editor.
        /// </summary>
        private void SetMediaAudioPropertyEdit(ITimeLineItem currentItem)
        {
            if (currentItem.TimeLineItemType == TimeLineItemType.Media)
            {
                if ((currentItem.ContentData as MovieMaker.Models.JsonModels.AddClipContent).RawModel.Category == MediaType.Pictures)
                {
                    CurrentEdit = new ImagePropertyEditVM(currentItem, _logger);
                }
                else
                {
                    CurrentEdit = new VideoPropertyEditVM(currentItem, _logger);
                }
            }
            if (currentItem.TimeLineItemType == TimeLineItemType.Sound)
            {
                CurrentEdit = new MusicPropertyEditVM(currentItem, _logger);
            }
        }

        /// <summary>
        /// Finds the clip data of either content kind, for audio through its ClipData, and sets the
        /// not-found message when the raw model is marked not found. Returns true only in that
        /// case; null items and other content kinds give false.
        /// </summary>
        private bool ShowNotfoundPropertyEdit(ITimeLineItem currentItem)
        {
            if (currentItem != null)
            {
                MovieMaker.Models.JsonModels.AddClipContent addClipContent = null;

                if (currentItem.ContentData is MovieMaker.Models.JsonModels.AddClipContent) addClipContent = currentItem.ContentData as MovieMaker.Models.JsonModels.AddClipContent;
                else if (currentItem.ContentData is MovieMaker.Models.JsonModels.AudioClipContent) addClipContent = (currentItem.ContentData as MovieMaker.Models.JsonModels.AudioClipContent).ClipData;

                if (addClipContent != null && addClipContent.RawModel.IsNotFound)
                {
                    CurrentEdit = new EmptyPropertyEditVM(EmptyType.Notfound, _logger);
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Saves whatever the current editor holds, whether or not it reports edits, and then logs
        /// its title.
        /// </summary>
        public void SaveProperty()
        {
            if (CurrentEdit != null)
            {
                CurrentEdit.SaveProperties();
                _logger.Log(LogType.Info, $"Save Property Type :{CurrentEdit.Title}");
            }
        }

        #endregion

        /// <summary>
        /// Removes the status handler and disposes the current editor without saving it.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            ApiClient.RemoveStatusEvent();
            CurrentEdit?.Dispose();
            CurrentEdit = null;
            base.Dispose(disposing);
        }
    }
}
