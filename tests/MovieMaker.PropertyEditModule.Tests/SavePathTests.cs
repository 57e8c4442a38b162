using System.Collections.Generic;
using System.Linq;
using MovieMaker.Models;
using MovieMaker.Models.JsonModels;
using MovieMaker.Models.Model.EnumType;
using MovieMaker.Models.Model.PropertyEditModel;
using Xunit;

namespace MovieMaker.PropertyEditModule.Tests
{
    /// <summary>
    /// A panel's save goes from UpdatePropertyManager through ApiClient to the host's path for its
    /// kind of item and model, after the preview is paused.
    /// </summary>
    public class SavePathTests
    {
        /// <summary>
        /// Each row holds the host path, the item type, the content, and then the panel's models
        /// before and after the edit. Music and transition rows need their own content kinds, while
        /// the others share one clip.
        /// </summary>
        public static IEnumerable<object[]> EditsOfEachPanel()
        {
            var clip = new AddClipContent { ID = "clip" };
            // Paths are compared as exact strings, spelling included.
            yield return new object[] { "Project.SetMedisSpeedReverse", TimeLineItemType.Media, clip, new SpeedEditPropertiesModel(1.0, false, false), new SpeedEditPropertiesModel(2.0, false, false) };
            yield return new object[] { "Project.SetMediaPicRotation", TimeLineItemType.Media, clip, new MedisRotationEditPropertiesModel(0, false, false), new MedisRotationEditPropertiesModel(90, true, false) };
            yield return new object[] { "Project.SetMediaPicBscEffect", TimeLineItemType.Media, clip, new MedisBasicEditPropertiesModel(), new MedisBasicEditPropertiesModel { Contrast = 10 } };
            yield return new object[] { "Project.SetMedisBscAudio", TimeLineItemType.Media, clip, new AudioEditPropertiesModel(0, 0, "1"), new AudioEditPropertiesModel(50, 25, "1") };
            yield return new object[] { "Project.AudioEdit", TimeLineItemType.Music, new AudioClipContent(), new AudioEditPropertiesModel(0, 0, "1"), new AudioEditPropertiesModel(0, 0, "0.5") };
            yield return new object[] { "Project.TransitionEdit", TimeLineItemType.Transition, new AddTransitionContent(), new TransitionPropertiesModel(1, TransitionType.FadeThrough, false), new TransitionPropertiesModel(1.5, TransitionType.FadeThrough, false) };
            yield return new object[] { "Project.AnimationEdit", TimeLineItemType.Animation, clip, new ResizeEditPropertiesModel(), new ResizeEditPropertiesModel { Rotate = 45 } };
            yield return new object[] { "Project.TextEdit", TimeLineItemType.Text, clip, new TextEditPropertiesModel("<html>a</html>", "<html>a</html>"), new TextEditPropertiesModel("<html>b</html>", "<html>b</html>") };
        }

        [Theory]
        [MemberData(nameof(EditsOfEachPanel))]
        public void AnEditIsSentOnItsPathWithTheContentAndBothModels(string path, TimeLineItemType type, ContentBase content, AbstractPropertiesModel src, AbstractPropertiesModel dest)
        {
            var host = new RecordingHost();
            // Only dest carries the timeline item, so the path is chosen from it and not from src.
            dest.TimeLineItem = new TimeLineItem { TimeLineItemType = type, ContentData = content };

            new UpdatePropertyManager().SaveProperties(src, dest);

            // The preview is queried and paused before the edit is sent, and nothing else is sent.
            Assert.Equal(new[] { "Preview.MainPreviewStatus", "Preview.PauseMainPreview", path }, host.Paths);
            var entity = host.Requests.Last().Data;
            // Reading every property by reflection lets one check serve each panel's request type.
            var sent = entity.GetType().GetProperties().Select(p => p.GetValue(entity)).ToList();
            Assert.Contains(content, sent);
            Assert.Contains(src, sent);
            Assert.Contains(dest, sent);
        }
    }
}
