// Stand-in for the host's bridge (MovieMaker.Bridge.Entry): routes each request by its path to a
// handler. The handlers registered here do the host's part in the plainest way: they keep the
// module's callbacks, answer for a preview that is not rebuilt, and apply each project edit to the
// clip's content as an editor would, log and announce it, and hand the content back to its panel.
// A host, the example or a test, may put its own handler on a path.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using MovieMaker.Models;
using MovieMaker.Models.Interfaces;
using MovieMaker.Models.JsonModels;
using MovieMaker.Models.Model;
using MovieMaker.Models.Model.EnumType;
using MovieMaker.Models.Model.PropertyEditModel;
using MovieMaker.Models.OperationFlow;
using MovieMaker.Models.PropertyEffects;
using MovieMaker.UICommon.EnumType;
using MovieMaker.UICommon.Unitity.Speed;
using GalaSoft.MvvmLight.Messaging;

namespace MovieMaker.Bridge
{
    public class Entry
    {
        private readonly Dictionary<string, Func<RequestEntity, object>> _handlers = new Dictionary<string, Func<RequestEntity, object>>();
        private readonly Dictionary<string, Action<ModulesStatusEntity>> _statusEvents = new Dictionary<string, Action<ModulesStatusEntity>>();

        public static Entry Instance { get; } = new Entry();

        /// <summary>The preview's state; the preview itself is not rebuilt.</summary>
        public PlayStatus PreviewStatus { get; private set; } = PlayStatus.stop;

        /// <summary>Raised with each edit sent on a Project path.</summary>
        public event Action<RequestEntity> ProjectEdited;

        /// <summary>The overlay callbacks that the module registered.</summary>
        public EditRegisterRequestEntity PreviewEdit { get; private set; }

        public Entry()
        {
            Register("ModulesStatus.AddStatusEvent", r => _statusEvents[((AddStatusEventEntity)r.Data).Modules] = ((AddStatusEventEntity)r.Data).ModulesEvent);
            Register("ModulesStatus.RemoveStatusEvent", r => _statusEvents.Remove(((RemoveStatusEventEntity)r.Data).Modules));
            Register("ModulesStatus.SelectedPreview", r => SelectPreview(((SelectedPreviewEntity)r.Data).SelectItem));
            Register("Preview.MainPreviewStatus", r => PreviewStatus);
            Register("Preview.PauseMainPreview", r => Pause((PauseRequestEntity)r.Data));
            Register("PreivewEdit.RegisterUpdateEdit", r => PreviewEdit = (EditRegisterRequestEntity)r.Data);
            Register("PreivewEdit.GetImageByPosition", r => WriteBlankImage((EditBackgroundEntity)r.Data));
            // An apply-to-all edit is applied to the edited clip alone, as the editor's timeline is
            // not rebuilt.
            Register("Project.SetMedisSpeedReverse", r => HandBack(r, ApplySpeed((MedisSpeedReverseEntity)r.Data), TimeLineTokenType.VideoSpeedEdit));
            Register("Project.SetMediaPicBscEffect", r => HandBack(r, ApplyBasic((MedisBscEffectEntity)r.Data), TimeLineTokenType.UpToBasic));
            Register("Project.SetMediaPicRotation", r => HandBack(r, ApplyRotation((MediaPicRotationEntity)r.Data), TimeLineTokenType.RotationEdit));
            Register("Project.SetMedisBscAudio", r => HandBack(r, ApplyClipAudio((MedisBscAudioEntity)r.Data), TimeLineTokenType.UpToMusic));
            Register("Project.AudioEdit", r => HandBack(r, ApplyMusic((AudioEditEntity)r.Data), TimeLineTokenType.PreviewExtremeToStart));
            Register("Project.TransitionEdit", r => HandBack(r, ApplyTransition((TransitionEditEntity)r.Data), TimeLineTokenType.TransitionProperty));
            Register("Project.AnimationEdit", r =>
            {
                ApplyAnimation((AnimationEditEntity)r.Data);
                return OnProjectEdit(r);
            });
            // The caption's HTML files already hold the edit.
            Register("Project.TextEdit", OnProjectEdit);
        }

        public void Register(string path, Func<RequestEntity, object> handler)
        {
            _handlers[path] = handler;
        }

        public ResponseEntity CallApi(RequestEntity request)
        {
            return new ResponseEntity
            {
                Data = _handlers.TryGetValue(request.Path, out var handler) ? handler(request) : null
            };
        }

        /// <summary>The timeline selects the item and tells every module.</summary>
        private object SelectPreview(ITimeLineItem item)
        {
            var status = new ModulesStatusEntity { Status = ModulesStatus.Unselect, SelectedContent = new List<ITimeLineItem> { item } };
            foreach (var statusEvent in _statusEvents.Values.ToList())
            {
                statusEvent(status);
            }
            return null;
        }

        /// <summary>The preview stops, and says so later from its own thread.</summary>
        private object Pause(PauseRequestEntity request)
        {
            PreviewStatus = PlayStatus.stop;
            Task.Run(() => request.ExecFinish?.Invoke());
            return null;
        }

        /// <summary>The renderer is not rebuilt: the frame asked for is a plain grey image of its size.</summary>
        private static object WriteBlankImage(EditBackgroundEntity request)
        {
            int width = Math.Max(1, request.Width), height = Math.Max(1, request.Height);
            var image = BitmapSource.Create(width, height, 96, 96, PixelFormats.Gray8, null, Enumerable.Repeat((byte)160, width * height).ToArray(), width);
            var encoder = new PngBitmapEncoder();
            encoder.Frames.Add(BitmapFrame.Create(image));
            using (var file = File.Create(request.ImageOutPath))
            {
                encoder.Save(file);
            }
            return null;
        }

        /// <summary>The editor's project is not rebuilt: the edit is logged and announced.</summary>
        private object OnProjectEdit(RequestEntity request)
        {
            Trace.TraceInformation($"{request.Path}: {request.Data}");
            ProjectEdited?.Invoke(request);
            return null;
        }

        /// <summary>After an edit is applied, the timeline sends the clip's content to the panel that loads from it.</summary>
        private object HandBack<T>(RequestEntity request, T content, TimeLineTokenType token)
        {
            OnProjectEdit(request);
            Messenger.Default.Send(content, token);
            return null;
        }

        /// <summary>The speed goes in front of the path as SpeedUtil reads it; the clip's frames then last Out - In + 1 over the speed.</summary>
        private static AddClipContent ApplySpeed(MedisSpeedReverseEntity edit)
        {
            var clip = edit.ClipContent;
            double speed = (SpeedUtil.Split(clip.Resource, out string path) < 0) != edit.Reverse ? -edit.Speed : edit.Speed;
            clip.Resource = speed == 1 ? path : speed.ToString(CultureInfo.InvariantCulture) + ":" + path;
            if (edit.DestModel.TimeLineItem is TimeLineItem item)
            {
                item.Duration = (int)Math.Round((int.Parse(clip.Out) - int.Parse(clip.In) + 1) / edit.Speed);
            }
            return clip;
        }

        /// <summary>
        /// The colour factors and the LUT go into the attributes, and an effect or motion filter that
        /// the edit no longer has leaves the clip. A picture shows for the edit's frames: its item
        /// and its out point move by the same number of frames.
        /// </summary>
        private static AddClipContent ApplyBasic(MedisBscEffectEntity edit)
        {
            var clip = edit.ClipContent;
            var model = edit.ChangePropertiesModel;
            clip.AttributeInfo.Contrast = model.Contrast;
            clip.AttributeInfo.Saturation = model.Saturation;
            clip.AttributeInfo.Brightness = model.Brightness;
            clip.AttributeInfo.LUT3D = model.LUTItem?.Label;
            clip.EffectIds.RemoveAll(e => (e.RawModel._Type == MaterialType.Filter && e.RawModel != model.EffectMaterialModel)
                || (e.RawModel._Type == MaterialType.MotionFilter && e.RawModel != model.MotionMaterialModel));
            if (model.IsPicture && model.TimeLineItem is TimeLineItem item)
            {
                clip.Out = (int.Parse(clip.Out) + (int)model.Frames - item.Duration).ToString();
                item.Duration = (int)model.Frames;
            }
            return clip;
        }

        private static AddClipContent ApplyRotation(MediaPicRotationEntity edit)
        {
            var model = edit.ChangePropertiesModel;
            var attributes = edit.ClipContent.AttributeInfo;
            attributes.FlipH = model.FlipH;
            attributes.FlipV = model.FlipV;
            attributes.FilterRotate = model.MediaRotation == 0 ? null : new EffectModel { Title = "rotate", Property = { ["transition.fix_rotate_x"] = model.MediaRotation } };
            return edit.ClipContent;
        }

        private static AddClipContent ApplyClipAudio(MedisBscAudioEntity edit)
        {
            ApplyAudio(edit.ClipContent.EffectIds, edit.ClipContent, edit.ChangePropertiesModel);
            return edit.ClipContent;
        }

        private static AudioClipContent ApplyMusic(AudioEditEntity edit)
        {
            ApplyAudio(edit.ClipContent.Effects, edit.ClipContent.ClipData, edit.DesEditProperties);
            return edit.ClipContent;
        }

        /// <summary>
        /// The fade in starts at the clip's In and the fade out ends at its Out, each dropped at no
        /// frames; the gain goes on the volume effect.
        /// </summary>
        private static void ApplyAudio(List<EffectModel> effects, AddClipContent clip, AudioEditPropertiesModel model)
        {
            int first = int.Parse(clip.In), last = int.Parse(clip.Out);
            effects.RemoveAll(e => e.Title.StartsWith("volumefade", StringComparison.OrdinalIgnoreCase));
            if (model.FadeInFrames > 0)
            {
                effects.Add(AudioEffect("volumefadein", first, first + model.FadeInFrames - 1));
            }
            if (model.FadeOutFrames > 0)
            {
                effects.Add(AudioEffect("volumefadeout", last - model.FadeOutFrames + 1, last));
            }
            var volume = effects.FirstOrDefault(e => e.Title.Equals("volume", StringComparison.OrdinalIgnoreCase));
            if (volume == null)
            {
                effects.Add(volume = AudioEffect("volume", first, last));
            }
            volume.Property["gain"] = model.Gain;
        }

        private static EffectModel AudioEffect(string title, int first, int last)
        {
            return new EffectModel { Title = title, In = first.ToString(), Out = last.ToString(), RawModel = new MaterialModel { ID = title, DisplayName = title } };
        }

        private static AddTransitionContent ApplyTransition(TransitionEditEntity edit)
        {
            edit.ClipContent.Duration = edit.DesEditProperties.Duration;
            edit.ClipContent.TransitionType = edit.DesEditProperties.TransitionType;
            return edit.ClipContent;
        }

        /// <summary>The element's placement goes into the attributes that the overlay lays it out from.</summary>
        private static void ApplyAnimation(AnimationEditEntity edit)
        {
            var model = edit.DesEditProperties;
            var attributes = edit.ClipContent.AttributeInfo = edit.ClipContent.AttributeInfo ?? new EffectAttributeModel();
            attributes.FlipH = model.Flip_H;
            attributes.FlipV = model.Flip_V;
            attributes.Rotate = model.Rotate;
            attributes.ScaleX = model.Scale_X;
            attributes.ScaleY = model.Scale_Y;
            attributes.TransformX = model.Transform_X;
            attributes.TransformY = model.Transform_Y;
            attributes.Alpha = model.Alpha;
        }
    }
}
