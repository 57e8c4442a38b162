using System.Collections.Generic;
using System.Linq;
using MovieMaker.Bridge;
using MovieMaker.Models.Model.EnumType;
using Xunit;

// Every test that calls the host goes through the one Entry, so they run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace MovieMaker.PropertyEditModule.Tests
{
    /// <summary>
    /// Acts as the host on the preview and project paths: the preview is stopped, and every
    /// request on these paths is recorded in order.
    /// </summary>
    internal sealed class RecordingHost
    {
        public List<RequestEntity> Requests { get; } = new List<RequestEntity>();

        public IEnumerable<string> Paths => Requests.Select(r => r.Path);

        public RecordingHost()
        {
            Entry.Instance.Register("Preview.MainPreviewStatus", r => Record(r, PlayStatus.stop));
            Entry.Instance.Register("Preview.PauseMainPreview", r => Record(r, null));
            foreach (var path in new[] { "SetMedisSpeedReverse", "SetMediaPicBscEffect", "SetMediaPicRotation", "SetMedisBscAudio", "AnimationEdit", "TextEdit", "TransitionEdit", "AudioEdit" })
            {
                Entry.Instance.Register("Project." + path, r => Record(r, null));
            }
        }

        private object Record(RequestEntity request, object answer)
        {
            Requests.Add(request);
            return answer;
        }
    }
}
