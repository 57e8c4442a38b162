/*
 * Tests for UpdatePropertyManager.SaveProperties. Each test passes an old edit model and a new one
 * whose TimeLineItem sets the item type and content, then checks what a RecordingHost captured.
 * The checks cover sending nothing, the contents of a speed request, and the host paths called in
 * order.
 */
using System.Linq;
using MovieMaker.Bridge;
using MovieMaker.Models;
using MovieMaker.Models.JsonModels;
using MovieMaker.Models.Model.EnumType;
using MovieMaker.Models.Model.PropertyEditModel;
using Xunit;

namespace MovieMaker.PropertyEditModule.Tests
{
    /// <summary>
    /// What the save path sends, or keeps back, for the edits it is given.
    /// </summary>
    public class SaveRuleTests
    {
        /// <summary>
        /// xUnit builds a new class instance for each test, so every test starts with its own
        /// manager.
        /// </summary>
        private readonly UpdatePropertyManager _manager = new UpdatePropertyManager();

        /// <summary>
        /// The item's type and content are what the save path looks at on the destination model.
        /// </summary>
        private static TimeLineItem Item(TimeLineItemType type, ContentBase content)
        {
            return new TimeLineItem { TimeLineItemType = type, ContentData = content };
        }

        [Fact]
        public void AnUnchangedEditSendsNothing()
        {
            var host = new RecordingHost();
            var dest = new ResizeEditPropertiesModel(true, false, 30, 1.5, 1.5, 0.1, 0, 1) { TimeLineItem = Item(TimeLineItemType.Animation, new AddClipContent()) };

            // The old and new models have identical constructor arguments, so there is no
            // difference to send.
            _manager.SaveProperties(new ResizeEditPropertiesModel(true, false, 30, 1.5, 1.5, 0.1, 0, 1), dest);

            Assert.Empty(host.Requests);
        }

        [Fact]
        public void TheSpeedRequestCarriesTheNewSpeedAndWhetherTheDirectionChanged()
        {
            var host = new RecordingHost();
            var item = Item(TimeLineItemType.Media, new AddClipContent());

            // Speed goes from 1.0 to 2.0 and reverse from false to true, so the request should
            // carry Speed 2.0 and Reverse true.
            _manager.SaveProperties(new SpeedEditPropertiesModel(1.0, false, false), new SpeedEditPropertiesModel(2.0, true, false) { TimeLineItem = item });
            // Reverse is true before and after, so Reverse is false even though speed changes to
            // 4.0.
            _manager.SaveProperties(new SpeedEditPropertiesModel(1.0, true, false), new SpeedEditPropertiesModel(4.0, true, false) { TimeLineItem = item });

            var sent = host.Requests.Select(r => r.Data).OfType<MedisSpeedReverseEntity>().ToList();
            Assert.Equal(new[] { 2.0, 4.0 }, sent.Select(s => s.Speed));
            Assert.Equal(new[] { true, false }, sent.Select(s => s.Reverse));
        }

        [Fact]
        public void MusicAndTransitionEditsWithoutTheirOwnContentSendNothing()
        {
            var host = new RecordingHost();
            var clip = new AddClipContent();

            // The volume ("1" to "0.5") and duration (1 to 2) both change, but the item holds a
            // plain AddClipContent rather than music or transition content.
            _manager.SaveProperties(new AudioEditPropertiesModel(0, 0, "1"), new AudioEditPropertiesModel(0, 0, "0.5") { TimeLineItem = Item(TimeLineItemType.Music, clip) });
            _manager.SaveProperties(new TransitionPropertiesModel(1, TransitionType.FadeThrough, false), new TransitionPropertiesModel(2, TransitionType.FadeThrough, false) { TimeLineItem = Item(TimeLineItemType.Transition, clip) });

            Assert.Empty(host.Requests);
        }

        [Fact]
        public void ABasicEditOfContentThatIsNotAClipPausesAndSendsNothing()
        {
            var host = new RecordingHost();
            // Brightness 20 differs from the default old model, but the content is an
            // AudioClipContent, not a clip.
            var dest = new MedisBasicEditPropertiesModel { Brightness = 20, TimeLineItem = Item(TimeLineItemType.Media, new AudioClipContent()) };

            _manager.SaveProperties(new MedisBasicEditPropertiesModel(), dest);

            // The status query comes first, then the pause, and no property request follows.
            Assert.Equal(new[] { "Preview.MainPreviewStatus", "Preview.PauseMainPreview" }, host.Paths);
        }
    }
}
