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
    /// A panel's save goes from UpdatePropertyManager through ApiClient to the host's path, after
    /// the preview is paused.
    /// </summary>
    public class SavePathTests
    {
        [Fact]
        public void TextEditIsSentAfterAPause()
        {
            var host = new RecordingHost();
            var clip = new AddClipContent { ID = "caption" };
            var item = new TimeLineItem { TimeLineItemType = TimeLineItemType.Text, ContentData = clip };
            var src = new TextEditPropertiesModel("<html>a</html>", "<html>a</html>");
            var dest = new TextEditPropertiesModel("<html>b</html>", "<html>b</html>") { TimeLineItem = item };

            new UpdatePropertyManager().SaveProperties(src, dest);

            Assert.Equal(new[] { "Preview.MainPreviewStatus", "Preview.PauseMainPreview", "Project.TextEdit" }, host.Paths);
            var sent = Assert.IsType<TextEditEntity>(host.Requests.Last().Data);
            Assert.Same(clip, sent.ClipContent);
            Assert.Same(src, sent.SrcEditProperties);
            Assert.Same(dest, sent.DesEditProperties);
        }
    }
}
