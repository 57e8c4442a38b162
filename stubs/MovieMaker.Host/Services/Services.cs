// Stand-in for the host's services (Infrastructure.Interfaces, RatioService, GAService, Bll.Services,
// DataCache.Interfaces): the project, element placement, usage records, LUT files, media
// information and the system fonts.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using MovieMaker.Models;
using MovieMaker.Models.CustomerListBoxModel;

namespace MovieMaker.Infrastructure.Interfaces
{
    public interface IProjectManager
    {
        ProjectInfo CurrentProject { get; }
    }

    /// <summary>What the user does in the editor; the module only hands it on.</summary>
    public interface IUserOperateData
    {
    }

    public class ProjectInfo
    {
        public AspectRatio AspectRatio { get; set; }
    }

    public class AspectRatio
    {
        public AspectRatio(int ratioX, int ratioY)
        {
            RatioX = ratioX;
            RatioY = ratioY;
        }

        public int RatioX { get; }
        public int RatioY { get; }
    }

    /// <summary>The open project; the editor's project is not rebuilt, so it is a new 16:9 one.</summary>
    public class ProjectManager : IProjectManager
    {
        public ProjectInfo CurrentProject { get; } = new ProjectInfo { AspectRatio = new AspectRatio(16, 9) };
    }

    public class UserOperateData : IUserOperateData
    {
    }
}

namespace MovieMaker.RatioService
{
    public interface IElementConverter
    {
        Point ConverterToOffsetPercent(Size baseSize, Size itemSize, Point displayPosition);

        Point CalcElementScaleXY(Size itemSize, Size elementSize);

        Point CalcAnimationUIBasicScale(Size originalSize, Size aspectRatio);

        Rect ConverterToDisplay(Size baseSize, Size elementSize, Point basePosition, Point scale);
    }

    /// <summary>
    /// An element sits by the offset of its centre from the frame's centre, as fractions of the
    /// frame, and by its scale from its basic size, which is its pixel size in a 1080-line frame.
    /// </summary>
    public class ElementConverter : IElementConverter
    {
        private const double ReferenceHeight = 1080;

        public Point ConverterToOffsetPercent(Size baseSize, Size itemSize, Point displayPosition)
        {
            return new Point((displayPosition.X + itemSize.Width / 2 - baseSize.Width / 2) / baseSize.Width,
                (displayPosition.Y + itemSize.Height / 2 - baseSize.Height / 2) / baseSize.Height);
        }

        public Point CalcElementScaleXY(Size itemSize, Size elementSize)
        {
            return new Point(itemSize.Width / elementSize.Width, itemSize.Height / elementSize.Height);
        }

        public Point CalcAnimationUIBasicScale(Size originalSize, Size aspectRatio)
        {
            double frameWidth = ReferenceHeight * aspectRatio.Width / aspectRatio.Height;
            return new Point(originalSize.Width / frameWidth, originalSize.Height / ReferenceHeight);
        }

        public Rect ConverterToDisplay(Size baseSize, Size elementSize, Point basePosition, Point scale)
        {
            double width = elementSize.Width * scale.X, height = elementSize.Height * scale.Y;
            return new Rect((baseSize.Width - width) / 2 + basePosition.X * baseSize.Width,
                (baseSize.Height - height) / 2 + basePosition.Y * baseSize.Height, width, height);
        }
    }
}

namespace MovieMaker.GAService.ITF
{
    public interface IGAService
    {
        void RecordBehavior(object behavior);
    }

    /// <summary>The usage analytics are not rebuilt: a record is only traced.</summary>
    public class GATraceService : IGAService
    {
        public void RecordBehavior(object behavior)
        {
            Trace.WriteLine($"behavior: {behavior.GetType().Name}");
        }
    }
}

namespace MovieMaker.GAService.Models.Export
{
    public class Select3dlut
    {
    }

    public class Basicapplytoall
    {
    }
}

namespace MovieMaker.Bll.Services
{
    public static class CubeLUTFilesService
    {
        public const string NoneLut = "None";

        /// <summary>The folder of the user's .cube files.</summary>
        public static string LutFolder { get; set; } = Path.Combine(Path.GetTempPath(), "MovieMaker", "LUT");

        /// <summary>Each .cube file of the folder, by name.</summary>
        public static Dictionary<string, string> GetCache()
        {
            return Directory.Exists(LutFolder)
                ? Directory.GetFiles(LutFolder, "*.cube").ToDictionary(f => Path.GetFileNameWithoutExtension(f), f => f)
                : new Dictionary<string, string>();
        }
    }

    public static class MediaInfoHelper
    {
        public static bool ContainAudio(MaterialModel raw)
        {
            return raw?.HasAudio ?? false;
        }
    }
}

namespace MovieMaker.DataCache.Interfaces
{
    public interface ISystemFont
    {
        IEnumerable<CoustomerComboBoxItem> GetSystemFont();
    }

    public class SystemFont : ISystemFont
    {
        public IEnumerable<CoustomerComboBoxItem> GetSystemFont()
        {
            return Fonts.SystemFontFamilies.OrderBy(f => f.Source).Select(f => new CoustomerComboBoxItem(f.Source, f.Source)).ToList();
        }
    }
}
