// Stand-in for the host's property models (MovieMaker.Models.Model.PropertyEditModel): what a
// panel sends to the host. Each compares by value over its own fields, so an unchanged edit is
// recognised; the timeline item is not part of the value.
using MovieMaker.Models.Base;
using MovieMaker.Models.Interfaces;
using MovieMaker.Models.Model.EnumType;

namespace MovieMaker.Models.Model.PropertyEditModel
{
    public abstract class AbstractPropertiesModel
    {
        public ITimeLineItem TimeLineItem { get; set; }
    }

    public class SpeedEditPropertiesModel : AbstractPropertiesModel
    {
        public SpeedEditPropertiesModel()
        {
        }

        public SpeedEditPropertiesModel(double speed, bool isReverse, bool isAudio)
        {
            MediaSpeed = speed;
            MediaIsReverse = isReverse;
            IsAudio = isAudio;
        }

        public double MediaSpeed { get; set; }
        public bool MediaIsReverse { get; set; }
        public bool IsAudio { get; set; }

        public override bool Equals(object obj) => obj is SpeedEditPropertiesModel o && (MediaSpeed, MediaIsReverse, IsAudio).Equals((o.MediaSpeed, o.MediaIsReverse, o.IsAudio));
        public override int GetHashCode() => (MediaSpeed, MediaIsReverse, IsAudio).GetHashCode();
    }

    public class MedisRotationEditPropertiesModel : AbstractPropertiesModel
    {
        public MedisRotationEditPropertiesModel(int rotation, bool flipH, bool flipV)
        {
            MediaRotation = rotation;
            FlipH = flipH;
            FlipV = flipV;
        }

        public int MediaRotation { get; set; }
        public bool FlipH { get; set; }
        public bool FlipV { get; set; }

        public override bool Equals(object obj) => obj is MedisRotationEditPropertiesModel o && (MediaRotation, FlipH, FlipV).Equals((o.MediaRotation, o.FlipH, o.FlipV));
        public override int GetHashCode() => (MediaRotation, FlipH, FlipV).GetHashCode();
    }

    public class MedisBasicEditPropertiesModel : AbstractPropertiesModel
    {
        public float Contrast { get; set; }
        public float Saturation { get; set; }
        public float Brightness { get; set; }
        public LabelledValue<string> LUTItem { get; set; }
        public MaterialModel EffectMaterialModel { get; set; }
        public MaterialModel MotionMaterialModel { get; set; }
        public bool IsPicture { get; set; }
        /// <summary>A picture's display time in frames.</summary>
        public double Frames { get; set; }
        public bool IsApplyAll { get; set; }

        public override bool Equals(object obj) => obj is MedisBasicEditPropertiesModel o
            && (Contrast, Saturation, Brightness, LUTItem, EffectMaterialModel, MotionMaterialModel, IsPicture, Frames, IsApplyAll)
            .Equals((o.Contrast, o.Saturation, o.Brightness, o.LUTItem, o.EffectMaterialModel, o.MotionMaterialModel, o.IsPicture, o.Frames, o.IsApplyAll));
        public override int GetHashCode() => (Contrast, Saturation, Brightness, LUTItem, IsPicture, Frames, IsApplyAll).GetHashCode();
    }

    public class AudioEditPropertiesModel : AbstractPropertiesModel
    {
        public AudioEditPropertiesModel(int fadeInFrames, int fadeOutFrames, string gain)
        {
            FadeInFrames = fadeInFrames;
            FadeOutFrames = fadeOutFrames;
            Gain = gain;
        }

        public int FadeInFrames { get; set; }
        public int FadeOutFrames { get; set; }
        /// <summary>A factor such as "0.5".</summary>
        public string Gain { get; set; }

        public override bool Equals(object obj) => obj is AudioEditPropertiesModel o && (FadeInFrames, FadeOutFrames, Gain).Equals((o.FadeInFrames, o.FadeOutFrames, o.Gain));
        public override int GetHashCode() => (FadeInFrames, FadeOutFrames, Gain).GetHashCode();
    }

    public class TransitionPropertiesModel : AbstractPropertiesModel
    {
        public TransitionPropertiesModel(double duration, TransitionType type, bool isApplyAll)
        {
            Duration = duration;
            TransitionType = type;
            IsApplyAll = isApplyAll;
        }

        public double Duration { get; set; }
        public TransitionType TransitionType { get; set; }
        public bool IsApplyAll { get; set; }

        public override bool Equals(object obj) => obj is TransitionPropertiesModel o && (Duration, TransitionType, IsApplyAll).Equals((o.Duration, o.TransitionType, o.IsApplyAll));
        public override int GetHashCode() => (Duration, TransitionType, IsApplyAll).GetHashCode();
    }

    /// <summary>A caption as the contents of its two HTML files.</summary>
    public class TextEditPropertiesModel : AbstractPropertiesModel
    {
        public TextEditPropertiesModel(string html, string fullscreenHtml)
        {
            Html = html;
            FullscreenHtml = fullscreenHtml;
        }

        public string Html { get; set; }
        public string FullscreenHtml { get; set; }

        public override bool Equals(object obj) => obj is TextEditPropertiesModel o && (Html, FullscreenHtml).Equals((o.Html, o.FullscreenHtml));
        public override int GetHashCode() => (Html, FullscreenHtml).GetHashCode();
    }

    /// <summary>An overlay element's placement: offsets are from the frame's centre, as fractions of it.</summary>
    public class ResizeEditPropertiesModel : AbstractPropertiesModel
    {
        public ResizeEditPropertiesModel()
        {
        }

        public ResizeEditPropertiesModel(bool flipH, bool flipV, double rotate, double scaleX, double scaleY, double transformX, double transformY, double alpha)
        {
            Flip_H = flipH;
            Flip_V = flipV;
            Rotate = rotate;
            Scale_X = scaleX;
            Scale_Y = scaleY;
            Transform_X = transformX;
            Transform_Y = transformY;
            Alpha = alpha;
        }

        public bool Flip_H { get; set; }
        public bool Flip_V { get; set; }
        public double Rotate { get; set; }
        public double Scale_X { get; set; } = 1;
        public double Scale_Y { get; set; } = 1;
        public double Transform_X { get; set; }
        public double Transform_Y { get; set; }
        public double Alpha { get; set; } = 1;

        public override bool Equals(object obj) => obj is ResizeEditPropertiesModel o
            && (Flip_H, Flip_V, Rotate, Scale_X, Scale_Y, Transform_X, Transform_Y, Alpha)
            .Equals((o.Flip_H, o.Flip_V, o.Rotate, o.Scale_X, o.Scale_Y, o.Transform_X, o.Transform_Y, o.Alpha));
        public override int GetHashCode() => (Flip_H, Flip_V, Rotate, Scale_X, Scale_Y, Transform_X, Transform_Y, Alpha).GetHashCode();
    }
}
