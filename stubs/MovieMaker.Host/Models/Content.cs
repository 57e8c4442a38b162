// Stand-in for the host's timeline data: materials, clip contents, effects and the timeline item.
using System;
using System.Collections.Generic;
using MovieMaker.Models.Interfaces;
using MovieMaker.Models.Model;
using MovieMaker.Models.Model.EnumType;
using MovieMaker.Models.PropertyEffects;

namespace MovieMaker.Models
{
    /// <summary>A material of the library: a media file, a template or an effect.</summary>
    public class MaterialModel
    {
        public string ID { get; set; }
        public string DisplayName { get; set; }
        /// <summary>Text such as <see cref="MediaType.Pictures"/>.</summary>
        public string Category { get; set; }
        public MaterialType _Type { get; set; }
        /// <summary>The material's file; for a caption, its template HTML.</summary>
        public string FilePath { get; set; }
        public int Width { get; set; }
        public int Height { get; set; }
        public int ThumbPosition { get; set; }
        public bool HasAudio { get; set; }
        public bool IsNotFound { get; set; }
    }

    public static class MediaType
    {
        public const string Pictures = "pictures";
    }

    /// <summary>The host's timeline item: a clip of some kind with its content.</summary>
    public class TimeLineItem : ITimeLineItem
    {
        public object ContentData { get; set; }
        public TimeLineItemType TimeLineItemType { get; set; }
        public int Maximum { get; set; }
        public int Duration { get; set; }
    }
}

namespace MovieMaker.Models.Interfaces
{
    public interface ITimeLineItem
    {
        object ContentData { get; }
        TimeLineItemType TimeLineItemType { get; }
        /// <summary>Frames the item may grow to.</summary>
        int Maximum { get; }
        /// <summary>Frames on the timeline.</summary>
        int Duration { get; }
    }
}

namespace MovieMaker.Models.JsonModels
{
    public class ContentBase : IDisposable
    {
        public string ID { get; set; }
        public MaterialModel RawModel { get; set; }

        /// <summary>
        /// The host's content releases its cached media here; the stand-in holds none.
        /// </summary>
        public void Dispose()
        {
        }
    }

    /// <summary>A clip: in and out are frame numbers of the material, both inclusive.</summary>
    public class AddClipContent : ContentBase
    {
        public string In { get; set; } = "0";
        public string Out { get; set; } = "0";
        /// <summary>A <see cref="ClipType"/> name.</summary>
        public string Type { get; set; } = ClipType.video.ToString();
        /// <summary>The material path, with an optional "speed:" prefix (negative is reversed).</summary>
        public string Resource { get; set; }
        public EffectAttributeModel AttributeInfo { get; set; }
        public List<EffectModel> EffectIds { get; set; } = new List<EffectModel>();
    }

    public class AudioClipContent : ContentBase
    {
        public AddClipContent ClipData { get; set; }
        public List<EffectModel> Effects { get; set; } = new List<EffectModel>();
    }

    public class AddTransitionContent : ContentBase
    {
        public TransitionType TransitionType { get; set; }
        /// <summary>Seconds.</summary>
        public double Duration { get; set; }
    }

    /// <summary>An effect on a clip over frames In to Out, with its parameters.</summary>
    public class EffectModel
    {
        public string Title { get; set; }
        public string In { get; set; } = "0";
        public string Out { get; set; } = "0";
        public MaterialModel RawModel { get; set; }
        public Dictionary<string, object> Property { get; set; } = new Dictionary<string, object>();
    }
}

namespace MovieMaker.Models.PropertyEffects
{
    /// <summary>A clip's picture attributes, and the placement of an overlay element.</summary>
    public class EffectAttributeModel
    {
        public float Contrast { get; set; }
        public float Saturation { get; set; }
        public float Brightness { get; set; }
        public string LUT3D { get; set; }
        public List<string> LUTS { get; set; } = new List<string>();
        public bool FlipH { get; set; }
        public bool FlipV { get; set; }
        public JsonModels.EffectModel FilterRotate { get; set; }
        public double Rotate { get; set; }
        public double ScaleX { get; set; } = 1;
        public double ScaleY { get; set; } = 1;
        public double TransformX { get; set; }
        public double TransformY { get; set; }
        public double Alpha { get; set; } = 1;
    }
}
