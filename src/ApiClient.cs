/*
 * Wraps the property-edit module's outgoing requests. Nearly every method builds a RequestEntity
 * and sends it through Entry.Instance.CallApi, where a dotted Path string picks the handler and
 * Data carries the arguments. The property setters share one pattern. Each pauses the main preview
 * through Pause, takes the clip content from the destination model's timeline item, and sends the
 * source and destination models together. Pause reads the play state through GetPreviewStatus
 * before pausing. If playback was running, it raises a selection-edit refresh once the pause
 * completes.
 */
using MovieMaker.Bridge;
using MovieMaker.Models;
using MovieMaker.Models.JsonModels;
using MovieMaker.Models.Model.PropertyEditModel;
using MovieMaker.Models.OperationFlow;
using MovieMaker.UICommon.Unitity.Speed;
using System;
using System.Collections.Generic;
using System.Windows;

namespace MovieMaker.PropertyEditModule
{
    /// <summary>
    /// Holds only static methods and no fields, so each call builds a fresh request object.
    /// </summary>
    internal class ApiClient
    {
        /// <summary>
        /// Registers action under the fixed module name PropertyEditModule, so module-status
        /// changes are delivered to it.
        /// </summary>
        public static void AddStatusEvent(Action<ModulesStatusEntity> action)
        {
            Entry.Instance.CallApi(new RequestEntity
            {
                Path = "ModulesStatus.AddStatusEvent",
                Data = new AddStatusEventEntity
                {
                    Modules = "PropertyEditModule",
                    ModulesEvent = action
                }
            });
        }

        /// <summary>
        /// Identifies the registration only by the module name, so it needs no reference to the
        /// action passed to AddStatusEvent.
        /// </summary>
        public static void RemoveStatusEvent()
        {
            Entry.Instance.CallApi(new RequestEntity
            {
                Path = "ModulesStatus.RemoveStatusEvent",
                Data = new RemoveStatusEventEntity
                {
                    Modules = "PropertyEditModule"
                }
            });
        }

        /// <summary>
        /// 更新本地预览
        /// </summary>
        /// <param name="updateEditAction"></param>
        /// <param name="updateBackgroundAction"></param>
        public static void AddUpdatePreviewEditEvent(Action<IList<Models.Interfaces.ITimeLineItem>, IList<Models.Interfaces.ITimeLineItem>> updateEditAction, Action<string> updateBackgroundAction)
        {
            // Besides the two update callbacks, the request carries SpeedUtil.GetSpeedValue and
            // SpeedUtil.GetIsReverse as delegates, so the preview-edit side can query speed and
            // reverse state through this module's helper.
            var data = new EditRegisterRequestEntity
            {
                UpdateEditAction = updateEditAction,
                UpdateEditBackgroundAction = updateBackgroundAction,
                GetSpeedValueFunc = SpeedUtil.GetSpeedValue,
                GetRevertFunc = SpeedUtil.GetIsReverse
            };

            // DiagramCanvasManagement calls this from its constructor, passing its EditProperty
            // method and a callback that sets the canvas background.
            Entry.Instance.CallApi(new RequestEntity
            {
                Path = "PreivewEdit.RegisterUpdateEdit",
                Data = data
            });
        }

        /// <summary>
        /// 手动执行预览的重新编辑操作
        /// </summary>
        internal static void UpdateSelectionEdit()
        {
            // The payload is an empty string; only the EventCenterRaise token carries meaning for
            // whatever recipients listen on it.
            GalaSoft.MvvmLight.Messaging.Messenger.Default.Send<string>(string.Empty, Models.Model.EnumType.MessageTokenType.EventCenterRaise);
        }

        /// <summary>
        /// 暂停预览端播放进度
        /// </summary>
        public static void Pause(Action execFinish = null)
        {
            // Read before the pause request is sent, so the completion callback knows whether
            // playback was running.
            bool updateEdit = false;
            if (GetPreviewStatus() == Models.Model.EnumType.PlayStatus.Play)
            {
                updateEdit = true;
            }

            // The handler runs ExecFinish once the pause is done, and the code below does not
            // assume it runs on the UI thread.
            Entry.Instance.CallApi(new RequestEntity
            {
                Path = "Preview.PauseMainPreview",
                Data = new PauseRequestEntity
                {
                    NotifyStatus = true,
                    ExecFinish = () =>
                    {
                        // CheckAccess is true on the UI thread, where the work runs directly;
                        // otherwise Dispatcher.Invoke moves it to the UI thread and blocks until
                        // it finishes. Both branches refresh the selection edit only if playback
                        // had been running, then run the caller's execFinish. For example, a
                        // paused preview gives updateEdit false, so only execFinish runs.
                        if (Application.Current.Dispatcher.CheckAccess())
                        {
                            if (updateEdit)
                            {
                                UpdateSelectionEdit();
                            }
                            execFinish?.Invoke();
                        }
                        else
                        {
                            Application.Current.Dispatcher.Invoke(() =>
                            {
                                if (updateEdit)
                                {
                                    UpdateSelectionEdit();
                                }
                                execFinish?.Invoke();
                            });
                        }
                    }
                }
            });
        }

        /// <summary>
        /// 更新指定位置上的背景下
        /// </summary>
        /// <param name="position">当前的时间进度</param>
        /// <param name="imageOutPath">图片输出路径</param>
        /// <param name="width">宽度</param>
        /// <param name="height">高度</param>
        public static void UpdateThumbImage(int position, string imageOutPath, int width, int height, MaterialModel materialModel)
        {
            var data = new EditBackgroundEntity()
            {
                Position = position,
                ImageOutPath = imageOutPath,
                Width = width,
                Height = height,
                MaterialModel = materialModel
            };

            // The return value of CallApi is discarded here.
            Entry.Instance.CallApi(new RequestEntity
            {
                Path = "PreivewEdit.GetImageByPosition",
                Data = data
            });
        }

        #region 属性修改相关操作

        /// <summary>
        /// 视频速度和倒放
        /// </summary>
        public static void SetMediaSpeedAndReverse(SpeedEditPropertiesModel srcModel, SpeedEditPropertiesModel destModel)
        {
            // Pauses first, with no check on the model.
            Pause();
            // The as-cast yields null when ContentData is not an AddClipContent, and no early
            // return follows, so the request is still sent with that null.
            var clipContent = destModel.TimeLineItem.ContentData as AddClipContent;

            // Speed carries the destination's absolute speed, while Reverse only tells whether the
            // reverse flag differs between source and destination.
            var speedChange = destModel.MediaSpeed;
            // For example, source false and destination true gives true; both true gives false,
            // meaning the reverse state stays as it is.
            var isReverseChange = !(destModel.MediaIsReverse == srcModel.MediaIsReverse);
            var data = new MedisSpeedReverseEntity()
            {
                ClipContent = clipContent,
                SrcModel = srcModel,
                DestModel = destModel,
                Speed = speedChange,
                Reverse = isReverseChange
            };
            Entry.Instance.CallApi(new RequestEntity
            {
                Path = "Project.SetMedisSpeedReverse",
                Data = data
            });
        }

        /// <summary>
        /// 视频基础属性
        /// </summary>
        public static void SetMediaProperty(MedisBasicEditPropertiesModel srcModel, MedisBasicEditPropertiesModel destModel)
        {
            // Pause runs before the clip check, so the preview is paused even when the method
            // returns early. SetMediaRotate does the same, while the setters from
            // SetMediaPropertyOfAudio onward check first and skip the pause on a mismatch.
            Pause();
            // A null model, a null timeline item and content of another type all lead to the same
            // early return.
            var clipContent = destModel?.TimeLineItem?.ContentData as AddClipContent;
            if (clipContent == null)
            {
                return;
            }

            var data = new MedisBscEffectEntity()
            {
                ClipContent = clipContent,
                SrcPropertiesModel = srcModel,
                ChangePropertiesModel = destModel
            };
            Entry.Instance.CallApi(new RequestEntity
            {
                Path = "Project.SetMediaPicBscEffect",
                Data = data
            });
        }

        /// <summary>
        /// 视频旋转属性
        /// </summary>
        public static void SetMediaRotate(MedisRotationEditPropertiesModel srcModel, MedisRotationEditPropertiesModel destModel)
        {
            Pause();
            var clipContent = destModel?.TimeLineItem?.ContentData as AddClipContent;
            if (clipContent == null)
            {
                return;
            }

            var data = new MediaPicRotationEntity()
            {
                ClipContent = clipContent,
                SrcPropertiesModel = srcModel,
                ChangePropertiesModel = destModel
            };

            Entry.Instance.CallApi(new RequestEntity
            {
                Path = "Project.SetMediaPicRotation",
                Data = data
            });
        }

        /// <summary>
        /// 音频基础属性
        /// </summary>
        public static void SetMediaPropertyOfAudio(AudioEditPropertiesModel srcModel, AudioEditPropertiesModel destModel)
        {
            // The pattern match tests the type and binds clipContent in one step; a null anywhere
            // in the chain fails it and returns before pausing.
            if (!(destModel?.TimeLineItem?.ContentData is AddClipContent clipContent))
            {
                return;
            }

            Pause();
            var data = new MedisBscAudioEntity()
            {
                ClipContent = clipContent,
                SrcPropertiesModel = srcModel,
                ChangePropertiesModel = destModel
            };
            Entry.Instance.CallApi(new RequestEntity
            {
                Path = "Project.SetMedisBscAudio",
                Data = data
            });
        }

        /// <summary>
        /// 设置图片动画
        /// </summary>
        public static void SetAnimationProperty(ResizeEditPropertiesModel srcModel, ResizeEditPropertiesModel destModel)
        {
            if (!(destModel?.TimeLineItem?.ContentData is AddClipContent clipContent))
            {
                return;
            }

            Pause();
            var data = new AnimationEditEntity()
            {
                ClipContent = clipContent,
                SrcEditProperties = srcModel,
                DesEditProperties = destModel
            };
            Entry.Instance.CallApi(new RequestEntity
            {
                Path = "Project.AnimationEdit",
                Data = data
            });
        }

        /// <summary>
        /// 更改文字属性
        /// </summary>
        public static void SetTextProperty(TextEditPropertiesModel srcModel, TextEditPropertiesModel destModel)
        {
            if (!(destModel?.TimeLineItem?.ContentData is AddClipContent clipContent))
            {
                return;
            }

            Pause();
            var data = new TextEditEntity()
            {
                ClipContent = clipContent,
                SrcEditProperties = srcModel,
                DesEditProperties = destModel
            };
            Entry.Instance.CallApi(new RequestEntity
            {
                Path = "Project.TextEdit",
                Data = data
            });
        }

        /// <summary>
        /// 更改过渡特效
        /// </summary>
        public static void SetTransitionProperty(TransitionPropertiesModel srcModel, TransitionPropertiesModel destModel)
        {
            // Only items whose content is an AddTransitionContent pass this check; clip content is
            // rejected.
            if (!(destModel?.TimeLineItem?.ContentData is AddTransitionContent clipContent))
            {
                return;
            }

            Pause();
            var data = new TransitionEditEntity()
            {
                ClipContent = clipContent,
                SrcEditProperties = srcModel,
                DesEditProperties = destModel
            };
            Entry.Instance.CallApi(new RequestEntity
            {
                Path = "Project.TransitionEdit",
                Data = data
            });
        }

        /// <summary>
        /// 音乐音乐属性
        /// </summary>
        public static void SetAudioProperty(AudioEditPropertiesModel srcModel, AudioEditPropertiesModel destModel)
        {
            // Requires AudioClipContent, whereas SetMediaPropertyOfAudio, with the same model
            // type, requires AddClipContent.
            if (!((destModel?.TimeLineItem?.ContentData) is AudioClipContent clipContent))
            {
                return;
            }

            Pause();
            var data = new AudioEditEntity()
            {
                ClipContent = clipContent,
                SrcEditProperties = srcModel,
                DesEditProperties = destModel
            };

            Entry.Instance.CallApi(new RequestEntity
            {
                Path = "Project.AudioEdit",
                Data = data
            });
        }
        #endregion

        #region 全局预览快捷键操作
        /// <summary>
        /// 选中片段内容播放
        /// </summary>
        public static void SelectedClipContent(Models.Interfaces.ITimeLineItem item)
        {
            // DiagramCanvasManagement calls this when the canvas selection changes, passing the
            // edit object's timeline item.
            Entry.Instance.CallApi(new RequestEntity
            {
                Path = "ModulesStatus.SelectedPreview",
                Data = new SelectedPreviewEntity
                {
                    SelectItem = item
                }
            });
        }

        /// <summary>
        /// 获取预览状态
        /// </summary>
        public static Models.Model.EnumType.PlayStatus GetPreviewStatus()
        {
            // Data is unboxed straight to PlayStatus, so it must hold a boxed PlayStatus; a null
            // or another type throws at the cast.
            return (Models.Model.EnumType.PlayStatus)Entry.Instance.CallApi(new RequestEntity
            {
                Path = "Preview.MainPreviewStatus"
            }).Data;
        }
        #endregion
    }
}
