// Stand-in for the host's bridge requests (MovieMaker.Bridge): what the module sends with each path.
using System;
using System.Collections.Generic;
using MovieMaker.Models;
using MovieMaker.Models.Interfaces;
using MovieMaker.Models.JsonModels;
using MovieMaker.Models.Model.PropertyEditModel;
using MovieMaker.Models.OperationFlow;

namespace MovieMaker.Bridge
{
    public class RequestEntity
    {
        public string Path { get; set; }
        public object Data { get; set; }
    }

    public class ResponseEntity
    {
        public object Data { get; set; }
    }

    public class AddStatusEventEntity
    {
        public string Modules { get; set; }
        public Action<ModulesStatusEntity> ModulesEvent { get; set; }
    }

    public class RemoveStatusEventEntity
    {
        public string Modules { get; set; }
    }

    public class EditRegisterRequestEntity
    {
        /// <summary>Called with the overlay items and the selected ones.</summary>
        public Action<IList<ITimeLineItem>, IList<ITimeLineItem>> UpdateEditAction { get; set; }
        /// <summary>Called with the preview frame's image file.</summary>
        public Action<string> UpdateEditBackgroundAction { get; set; }
        public Func<string, double> GetSpeedValueFunc { get; set; }
        public Func<string, bool> GetRevertFunc { get; set; }
    }

    public class PauseRequestEntity
    {
        public bool NotifyStatus { get; set; }
        public Action ExecFinish { get; set; }
    }

    public class EditBackgroundEntity
    {
        public int Position { get; set; }
        public string ImageOutPath { get; set; }
        public int Width { get; set; }
        public int Height { get; set; }
        public MaterialModel MaterialModel { get; set; }
    }

    public class SelectedPreviewEntity
    {
        public ITimeLineItem SelectItem { get; set; }
    }

    public class MedisSpeedReverseEntity
    {
        public AddClipContent ClipContent { get; set; }
        public SpeedEditPropertiesModel SrcModel { get; set; }
        public SpeedEditPropertiesModel DestModel { get; set; }
        public double Speed { get; set; }
        /// <summary>True when the direction changed.</summary>
        public bool Reverse { get; set; }
    }

    public class MedisBscEffectEntity
    {
        public AddClipContent ClipContent { get; set; }
        public MedisBasicEditPropertiesModel SrcPropertiesModel { get; set; }
        public MedisBasicEditPropertiesModel ChangePropertiesModel { get; set; }
    }

    public class MediaPicRotationEntity
    {
        public AddClipContent ClipContent { get; set; }
        public MedisRotationEditPropertiesModel SrcPropertiesModel { get; set; }
        public MedisRotationEditPropertiesModel ChangePropertiesModel { get; set; }
    }

    public class MedisBscAudioEntity
    {
        public AddClipContent ClipContent { get; set; }
        public AudioEditPropertiesModel SrcPropertiesModel { get; set; }
        public AudioEditPropertiesModel ChangePropertiesModel { get; set; }
    }

    public class AnimationEditEntity
    {
        public AddClipContent ClipContent { get; set; }
        public ResizeEditPropertiesModel SrcEditProperties { get; set; }
        public ResizeEditPropertiesModel DesEditProperties { get; set; }
    }

    public class TextEditEntity
    {
        public AddClipContent ClipContent { get; set; }
        public TextEditPropertiesModel SrcEditProperties { get; set; }
        public TextEditPropertiesModel DesEditProperties { get; set; }
    }

    public class TransitionEditEntity
    {
        public AddTransitionContent ClipContent { get; set; }
        public TransitionPropertiesModel SrcEditProperties { get; set; }
        public TransitionPropertiesModel DesEditProperties { get; set; }
    }

    public class AudioEditEntity
    {
        public AudioClipContent ClipContent { get; set; }
        public AudioEditPropertiesModel SrcEditProperties { get; set; }
        public AudioEditPropertiesModel DesEditProperties { get; set; }
    }
}
