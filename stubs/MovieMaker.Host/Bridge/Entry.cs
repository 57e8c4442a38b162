// Stand-in for the host's bridge (MovieMaker.Bridge.Entry): routes each request by its path to a
// handler. The handlers registered here do the host's part in the plainest way: they keep the
// module's callbacks, answer for a preview that is not rebuilt, and log and announce the project
// edits that an editor would apply. A host, the example or a test, may put its own handler on a
// path.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using MovieMaker.Models.Interfaces;
using MovieMaker.Models.Model.EnumType;
using MovieMaker.Models.OperationFlow;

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
            foreach (var path in new[] { "SetMedisSpeedReverse", "SetMediaPicBscEffect", "SetMediaPicRotation", "SetMedisBscAudio", "AnimationEdit", "TextEdit", "TransitionEdit", "AudioEdit" })
            {
                Register("Project." + path, OnProjectEdit);
            }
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

        /// <summary>The renderer is not rebuilt: the frame asked for is a blank image of its size.</summary>
        private static object WriteBlankImage(EditBackgroundEntity request)
        {
            int width = Math.Max(1, request.Width), height = Math.Max(1, request.Height);
            var image = BitmapSource.Create(width, height, 96, 96, PixelFormats.Bgra32, null, new byte[width * height * 4], width * 4);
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
    }
}
